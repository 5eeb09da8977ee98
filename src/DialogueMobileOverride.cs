using UnityEngine;

/// <summary>
/// Swaps in NewDialogue on the DialogueTrigger, then removes itself.
/// </summary>
[RequireComponent(typeof(DialogueTrigger))]
public class DialogueMobileOverride : MonoBehaviour {

    // on mobile, just clobber whatever dialogue is supposed to show up with this
    public string NewDialogue = "this will replace on mobile";

	// Use this for initialization
	void Start () {
        // This only changes the text if Start runs before the player reaches the trigger.
        GetComponent<DialogueTrigger>().Dialogue = NewDialogue;
        Destroy(this);
	}
}
