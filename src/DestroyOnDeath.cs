using UnityEngine;

/// <summary>
/// Destroys the listed objects when the health owner dies.
/// </summary>
[RequireComponent(typeof(Health))]
public class DestroyOnDeath : MonoBehaviour {

    // objects destroyed!
    public GameObject[] ObjectsToDestroy;

    // when triggered (use with EventTrigger), destroys the objects in the list
    void Hook_Die()
    {
        // A null entry is passed straight to Destroy, and the loop keeps going.
        foreach (GameObject obj in ObjectsToDestroy)
        {
            Destroy(obj);
        }
    }
}
