/*
 * Spawns a random number of enemies near itself at start and counts their deaths. When the last
 * one dies, it runs its own death hooks and destroys itself, so subscribers treat the group as one
 * enemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class MultipleEnemySpawner : AI {
	public GameObject EnemyToSpawn;

	public int MinToSpawn = 3;
	public int MaxToSpawn = 5;
	public float MaxDistanceFromCenter = 1f;

	private int _numAlive;

	protected override void Awake() {
		deathHooks = new List<System.Action>();
		despawnHooks = new List<System.Action>();
	}

	protected override void Start () {
		base.Start();
		// Integer Random.Range excludes its upper bound, hence the +1: the defaults 3 and 5 give
		// 3, 4 or 5.
		int toSpawn = Random.Range(MinToSpawn, MaxToSpawn + 1);
		_numAlive = toSpawn;
		for (int i = 0; i < toSpawn; i++) {
			// Offsets are along x only, up to MaxDistanceFromCenter on either side.
			float xOffset = Random.Range(0, MaxDistanceFromCenter);
			if (Random.Range(0, 2) < 1) {
				xOffset *= -1;
			}
			GameObject tempObj = (GameObject)Instantiate(EnemyToSpawn, transform.position + (Vector3.right * xOffset), Quaternion.identity);
			tempObj.GetComponent<AI>().SubscribeToDeath(SpawnHasDied);
		}
	}

	// do nothing because there is no sprite
	protected override void FixedUpdate() {}

	public void SpawnHasDied() {
		--_numAlive;
		if (_numAlive <= 0) {
			foreach (System.Action action in deathHooks) {
				action();
			}
			Destroy(gameObject);
		}
	}
}
