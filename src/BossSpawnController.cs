/*
 * Runs the base spawner's load-time spawns, then destroys its own object.
 */
using UnityEngine;

public class BossSpawnController : EnemySpawnController 
{
    protected override void Start()
    {
        base.Start();
        Destroy(gameObject);
    }
}
