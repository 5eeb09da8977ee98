using UnityEngine;

/// <summary>
/// Score pickup that grants points, an optional item, and optional text, and is recorded so it
/// never comes back.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class ScoreTrigger : MonoBehaviour {

    // pickup score value
    public int ScoreValue = 100;
    // particles spawned on trigger
    public GameObject PickupParticles;
    // how many particles are spawned
    public int NumOfParticles = 100;
    // whether this bad boy can only be spawned once
    public bool SpawnOnce = true;
    // if this item is gained on pickup
    public string GainItem = string.Empty;
    // if any text needs to be shown on pickup
    public string PickupText = string.Empty;

	// Use this for initialization
	private void Start () {
        if (SpawnOnce && GameState.HasObjectAlreadySpawned(gameObject))
        {
            // The no-argument Destroy below also removes the parent, so a pickup nested in a
            // holder vanishes along with it.
            Destroy();
        }
        else
        {
            GetComponent<BoxCollider2D>().isTrigger = true;
        }
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // The score is added before the item and text, so the message always shows the full
            // ScoreValue.
            GameState.IncrementScore(ScoreValue);
            GUIState.ShowFadingMessage("+" + ScoreValue, transform.position, GUIState.SelectedItemColor, 3f, 200f);
            if (!string.IsNullOrEmpty(GainItem))
            {
                GameState.GainItem(GainItem);
            }
            if (!string.IsNullOrEmpty(PickupText))
            {
                GUIState.ShowDialogue(PickupText);
            }
            if (PickupParticles != null)
            {
                Instantiate(PickupParticles, transform.position, Quaternion.identity);
            }
            // Recorded on every pickup, even when SpawnOnce is false; only the check in Start
            // looks at SpawnOnce.
            GameState.DoNotSpawnAgain(gameObject);
            Destroy();
        }
    }

    // destroys the parent if one exists; otherwise, destroys itself!  HORRAH
    private void Destroy()
    {
        // Removes the whole parent, with any siblings, when this object is nested.
        if (transform.parent != null)
        {
            Destroy(transform.parent.gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
