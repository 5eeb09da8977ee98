using UnityEngine;

/// <summary>
/// Switches sets of objects off and on when the player enters.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class OnOffTrigger : MonoBehaviour {

    // objects that will be turned off
    public GameObject[] ObjectsToTurnOff;
    // objects that will be turned on
    public GameObject[] ObjectsToTurnOn;

    // whether to destroy this trigger once both toggles have been turned on
    public bool PlayOnce;

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Off runs before on, so an object in both lists ends up active.
        if (other.CompareTag("Player"))
        {
            TurnObjectsOff();
            TurnObjectsOn();
            // Unlike the dialogue triggers, nothing is recorded in GameState, so the trigger is
            // back after the scene reloads.
            if (PlayOnce)
            {
                Destroy(gameObject);
            }
        }
    }

    // turns off all objects that need to be turned off :O
    private void TurnObjectsOff()
    {
        foreach (GameObject obj in ObjectsToTurnOff)
        {
            obj.SetActive(false);
        }
    }

    // turns on all objects that need to be turned on!
    private void TurnObjectsOn()
    {
        foreach (GameObject obj in ObjectsToTurnOn)
        {
            obj.SetActive(true);
        }
    }
}
