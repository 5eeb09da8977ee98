using UnityEngine;

[RequireComponent(typeof(Health))]
public class EnableOnDeath : MonoBehaviour {

    // things that are needed by thanos.
    public GameObject[] ObjectsToEnable;

    // when triggered (use with EventTrigger), enables the objects in the list
    void Hook_Die()
    {
        foreach (GameObject obj in ObjectsToEnable)
        {
            obj.SetActive(true);
        }
    }
}
