using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns random prefabs at random points every TimeBetweenSpawns.x to .y seconds, keeping at most
/// MaxObjectsAtOnce alive; zero or less means no limit.
/// </summary>
public class TimedObjectSpawner : MonoBehaviour {

    // possible spawn points
    public Transform[] SpawnPoints;
    // objects that will be spawned
    public GameObject[] ObjectsToSpawn;
    // max number that can be spawned at once
    public int MaxObjectsAtOnce = 1;
    // to be used for keeping track of max number of spawned objects
    private int _currentObjectCount;
    // min and max times between spawns
    public Vector2 TimeBetweenSpawns = new Vector2(1f,2f);
    // timer...
    private float _timer;
    // instantaneous time to spawn next item
    private float _spawnTime;
    // Game Objects that we spawned
    private List<GameObject> _spawnedObjects;

	// Use this for initialization
	void Start () {
        _spawnedObjects = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
        // _spawnTime starts at 0, so the first spawn happens on the first frame.
        _timer += Time.deltaTime;
        if (_timer >= _spawnTime)
        {
            // At the cap, a spawned object counts as gone once Unity reports it destroyed, which
            // compares equal to null.
            if (MaxObjectsAtOnce > 0 && _spawnedObjects.Count >= MaxObjectsAtOnce)
            {
                // find the first that is null/destroyed
                int nullIndex = -1;
                for (int ndx = 0; ndx < _spawnedObjects.Count; ndx++)
                {
                    if (_spawnedObjects[ndx] == null)
                    {
                        nullIndex = ndx;
                        break;
                    }
                }

                // if an index to a null thing is found, remove it from the list and spawn a new object
                if (nullIndex >= 0)
                {
                    // Only one dead entry is replaced per tick, so the alive count never goes over
                    // the cap.
                    _spawnedObjects.RemoveAt(nullIndex);
                    SpawnRandomItem();
                }

                // The timer restarts even when nothing was free, so the next check waits a full
                // interval.
                RestartTimer();
            }
            else
            {
                SpawnRandomItem();
                RestartTimer();
            }
        }
	}

    private void RestartTimer()
    {
        _timer = 0f;
        // The float overload of Random.Range includes both ends, so the wait is anywhere in [x,
        // y].
        _spawnTime = UnityEngine.Random.Range(TimeBetweenSpawns.x, TimeBetweenSpawns.y);
    }

    // spawns a random item at a random spawn location
    private void SpawnRandomItem()
    {
        // The int overload excludes the maximum, so every index is valid; an empty array throws at
        // the index below.
        int objectToSpawn = UnityEngine.Random.Range(0, ObjectsToSpawn.Length);
        int spawnLocation = UnityEngine.Random.Range(0, SpawnPoints.Length);
        GameObject newObject = (GameObject)Instantiate(ObjectsToSpawn[objectToSpawn],
                                                       SpawnPoints[spawnLocation].position,
                                                       Quaternion.identity);
        _spawnedObjects.Add(newObject);
    }
}
