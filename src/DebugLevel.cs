/*
 * Awake wires a scene-placed Player into GameState, the main camera's follow and HUD, and this
 * object's DebugHelper. It then reports the level as loaded.
 */
using UnityEngine;

public class DebugLevel : Level
{
	public GameObject Player;

	void Awake()
	{
		GameState.Player = Player;
		GameState.SetCamera(Camera.main.GetComponent<CameraFollow>());
		Player.GetComponent<Power>().InGameHUD = Camera.main.GetComponent<InGameHUD>();
		GetComponent<DebugHelper>().Player = Player;
		GetComponent<DebugHelper>().EnemySpawnController = (GameObject.Find("enemyspawncontroller")).GetComponent<EnemySpawnController>();


		GameState.DoneLoadingLevel(this);
	}
}
