/*
 * Passes each line to GUIState.ShowDialogue in array order when the player enters the trigger.
 * With PlayOnce, GameState records the object on first use and it is destroyed; Start then
 * destroys it on later loads instead of making its collider a trigger.
 */
using System;
using UnityEngine;

public class MultiLineDialogueTrigger : MonoBehaviour
{

    // lines
    public string[] Dialogues;
    // NPCs/specialized only
    public bool PlayOnce = true;

    // Use this for initialization
    void Start()
    {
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
            foreach (string dialogue in Dialogues)
            {
                GUIState.ShowDialogue(dialogue);
            }
            if (PlayOnce)
            {
                GameState.DoNotSpawnAgain(gameObject);
                Destroy(gameObject);
            }
        }
    }
}
