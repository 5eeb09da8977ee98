/*
 * Provides a keyboard debug panel. Key 1 toggles the help box drawn in OnGUI. Only while that box
 * is shown do keys 2 to 6 act on the Player's Health and Power, on the enemy spawner and on
 * GameState.
 */
using UnityEngine;

public class DebugHelper : MonoBehaviour
{
	public GameObject Player;
	public EnemySpawnController EnemySpawnController;

	private bool _showControls = false;

	string _controls = "debug controls:\n1: hide controls" +
	                                "\n2: take 5 damage" +
	                                "\n3: heal 5 damage" +
	                                "\n4:toggle enemies" +
	                                "\n5: fill power bar" +
	                                "\n6: select character";
	void Update()
	{
		if (_showControls)
		{
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				_showControls = false;
			}

			if (Input.GetKeyDown(KeyCode.Alpha2))
			{
				Player.GetComponent<Health>().TakeDamage(5);
			}

			if (Input.GetKeyDown(KeyCode.Alpha3))
			{
				Player.GetComponent<Health>().Heal(5);
			}

			if (Input.GetKeyDown(KeyCode.Alpha4))
			{
				ToggleEnemies();
			}

			if (Input.GetKeyDown(KeyCode.Alpha5))
			{
				Player.GetComponent<Power>().FillBar(true);
			}

			if (Input.GetKeyDown(KeyCode.Alpha6))
			{
				GameState.ContinueSavedGame();
			}
		}
		else
		{
			if (Input.GetKeyDown(KeyCode.Alpha1))
			{
				_showControls = true;
			}
		}
	}

	private void ToggleMeleeRanged()
	{
		CharacterAttackController attackController = Player.GetComponent<CharacterAttackController>();

		// switch between melee and ranged
		AttackLogic currentLogic = attackController.AttackLogicHandler;
		// This is an exact type comparison, so a subclass of MeleeAttackLogic counts as non-melee
		// and is switched to the melee component. The new handler is then initialized with the
		// controller's AttackDamage.
		if (currentLogic.GetType().Equals(typeof(MeleeAttackLogic)))
		{
			attackController.AttackLogicHandler = Player.GetComponent<RangedAttackLogic>();
		}
		else
		{
			attackController.AttackLogicHandler = Player.GetComponent<MeleeAttackLogic>();
		}

		attackController.AttackLogicHandler.Initialize(attackController.AttackDamage);
	}

	private void ToggleEnemies()
	{
		// With no spawner assigned, key 4 does nothing.
		if (EnemySpawnController == null)
		{
			return;
		}

		// Enemies are removed only when spawning is being turned off. Turning it back on just
		// re-enables the component.
		if (EnemySpawnController.enabled)
		{
			EnemySpawnController.KillAllEnemiesInLevel();
		}

		EnemySpawnController.enabled = !EnemySpawnController.enabled;
	}

	void OnGUI()
	{
		GUI.skin = GUIState.GuiSkin;

		if (_showControls)
		{
			GUI.Box(new Rect(0, 0, 200, 200), _controls);
		}
		else
		{
			GUI.Box(new Rect(0, 0, 200, 50), "press 1 to show debug controls");
		}
	}
}
