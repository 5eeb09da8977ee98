/*
 * Keeps a level populated: Start spawns NumToSpawnAtLoad random enemies, then Update spawns
 * another after each random delay from TimeBetweenSpawns while the live count is under
 * MaxEnemiesAtOnce. Each spawned enemy reports back through DeathHook on death or despawn, which
 * lowers the count and lets the timer run again.
 */
using UnityEngine;

public class EnemySpawnController : MonoBehaviour
{
    public Transform[] SpawnPoints;
    public GameObject[] EnemiesToSpawn;
    public int MaxEnemiesAtOnce;
    public Vector2 TimeBetweenSpawns;
    public int NumToSpawnAtLoad = 1;

    private float _spawnTime;
    private float _timer;

    public int CurrentEnemyCount
    {
        get; 
        private set;
    }

    protected virtual void Start()
    {
        for (int i = 0; i < NumToSpawnAtLoad; ++i)
        {
            SpawnRandomEnemy();    
        }

        RestartSpawnTimer();
    }

    private void Update()
	{
	    // At the cap the timer pauses rather than resets, so the next spawn can follow soon after
	    // a slot frees up.
	    if (CurrentEnemyCount < MaxEnemiesAtOnce)
	    {
	        _timer += Time.deltaTime;

	        if (_timer >= _spawnTime)
	        {
	            SpawnRandomEnemy();
	            RestartSpawnTimer();
	        }
	    }
	}

    private void RestartSpawnTimer()
    {
        _spawnTime = Random.Range(TimeBetweenSpawns.x, TimeBetweenSpawns.y);
        _timer = 0;
    }

    private void SpawnRandomEnemy()
    {
        int index = Random.Range(0, EnemiesToSpawn.Length);
        int spawnPointIndex;

        if (SpawnPoints.Length > 1)
        {
            float widthToViewPos;
            int firstIndex = Random.Range(0, SpawnPoints.Length);
            int tries = 0;

            // Checks each point once from a random one until one is off screen horizontally; with
            // every point on screen, the last one checked is used.
            do
            {
                // With three points and a first pick of 2, the order tried is 2, 0, 1.
                spawnPointIndex = (firstIndex + tries) % SpawnPoints.Length;
                widthToViewPos = Camera.main.WorldToViewportPoint(SpawnPoints[spawnPointIndex].position).x;
            }
            while(widthToViewPos > 0.0f && widthToViewPos < 1.0f && ++tries < SpawnPoints.Length);
        }
        else
        {
            // With a single point this picks index 0.
            spawnPointIndex = Random.Range(0, SpawnPoints.Length);    
        }

        GameObject ai = (GameObject)Instantiate(EnemiesToSpawn[index], 
            SpawnPoints[spawnPointIndex].position, Quaternion.identity);
        ai.GetComponent<AI>().SubscribeToDeath(DeathHook);
        ai.GetComponent<AI>().SubscribeToDeSpawn(DeathHook);

        ++CurrentEnemyCount;
    }

    public void SpawnEnemy(GameObject enemy)
    {
        // Spawns at the prefab's own position and rotation, not at a spawn point.
        GameObject theEnemy = Instantiate(enemy) as GameObject;
        theEnemy.GetComponent<AI>().SubscribeToDeath(DeathHook);
        theEnemy.GetComponent<AI>().SubscribeToDeSpawn(DeathHook);
        ++CurrentEnemyCount;
    }

    public void DeathHook()
    {
        CurrentEnemyCount--;

        // An enemy that despawns and then dies reports twice; the clamp keeps the count from going
        // below zero.
        if (CurrentEnemyCount < 0)
        {
            CurrentEnemyCount = 0;
        }
    }

    public void KillAllEnemiesInLevel()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (var enemy in enemies)
        {
            // Deals 1000 damage to each object still tagged "Enemy"; dead enemies have already
            // been untagged by Hook_Die.
            enemy.GetComponent<Health>().TakeDamage(1000);
        }
    }
}
