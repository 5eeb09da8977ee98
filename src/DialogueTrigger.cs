/*
 * Shows its dialogue when the player enters the trigger. With PlayOnce, the object is recorded
 * through GameState on first use and then destroyed, and Start destroys it on later loads instead
 * of arming the collider.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class DialogueTrigger : MonoBehaviour {

    // statement
    public string Dialogue = "enter dialogue here";
    // NPCs/specialized only
    public bool PlayOnce = true;

	// Use this for initialization
	void Start () {
        if (PlayOnce && GameState.HasObjectAlreadySpawned(gameObject))
        {
            Destroy(gameObject);
        }
        else
        {
            GetComponent<BoxCollider2D>().isTrigger = true;
        }
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            GUIState.ShowDialogue(Dialogue);
            if (PlayOnce)
            {
                GameState.DoNotSpawnAgain(gameObject);
                Destroy(gameObject);
            }
        }
    }
}
