/*
 * Controls an enemy that sits invulnerable as stone until the player comes within ActiveRange on
 * x. It then wakes, walks toward the player, attacks at close range, and turns back to stone when
 * the player leaves. After each mode switch, Update idles for StoneModeTransitionTime. On death it
 * records itself in GameState so it does not spawn again in that scene.
 */
using UnityEngine;

public class StoneDemonAI : AI {
	public Vector2 MoveSpeed = new Vector2(0.75f, 1f);
	public float ActiveRange = 5f;
	public float StoneModeTransitionTime = 0.5f;

	public AudioClip AwakeSound;

	private float _attackRange = 1.5f;

	private float _distanceToPlayer;
	
	private bool _isStone;
	private bool _isTransitioning;
	private bool _firstAwake;
	private float _timerTransition;

	private Health _health;

	protected override void Start() {
		// This check runs before base.Start, so an already defeated demon never initialises.
		if (GameState.HasObjectAlreadySpawned(gameObject)) {
			Destroy(gameObject);
			enabled = false;
			return;
		}

		base.Start();
		_health = GetComponent<Health>();
		SetStoneMode(true);
		_isTransitioning = false;
		movementController.SetMaxSpeed(Random.Range(MoveSpeed.x, MoveSpeed.y));
		_firstAwake = true;
	}
	
	void Update () {
		if (_isTransitioning) {
			_timerTransition += Time.deltaTime;
			if (_timerTransition >= StoneModeTransitionTime) {
				_isTransitioning = false;
				_timerTransition = 0f;
			}
		} else {
			_distanceToPlayer = transform.position.x - player.transform.position.x;
			if (Mathf.Abs(_distanceToPlayer) <= ActiveRange) {
				if (_isStone) {
					SetStoneMode(false);
				} else if (attackController.IsAttacking()) {
					// continue facing direction of player during attack
					float dir = -1f * _distanceToPlayer / Mathf.Abs(_distanceToPlayer);
					movementController.FaceDirectionOfMove(dir);
				} else if (Mathf.Abs(_distanceToPlayer) > _attackRange) {
					// dir is -1 or 1 toward the player. The distance cannot be zero here, because
					// this branch needs it to exceed _attackRange.
					float dir = -1f * _distanceToPlayer / Mathf.Abs(_distanceToPlayer);
					movementController.Move(dir, false, false);
				} else {
					// Within 1.5 units on x it stands still and attacks.
					movementController.Move(0f, false, false);
					attackController.BasicAttack();
				}
			} else if (!_isStone) {
				movementController.Move(0f, false, false);
				SetStoneMode(true);
			} 
		}
	}

	protected override void Hook_TakeDamage() {
		if (!_isStone) {
			// Hits only flash red while awake; in stone mode health is set invulnerable.
			GetComponent<ColorFlash>().QuickFlash(Color.red);
		}
	}

	protected override void Hook_Die() {
		GameState.DoNotSpawnAgain(gameObject);
		base.Hook_Die();
	}

	private void SetStoneMode(bool enabled) {
		_isStone = enabled;
		_health.SetInvulnerable(enabled);
		animator.SetBool("IsStone", enabled);
		_isTransitioning = true;

		// The awake sound plays only the first time it leaves stone mode.
		if (!enabled && _firstAwake) {
			GameState.PlaySound(AwakeSound);
			_firstAwake = false;
		}
	}
}
