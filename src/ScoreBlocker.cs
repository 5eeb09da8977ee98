using UnityEngine;

/// <summary>
/// Solid wall that blocks the player until the score and the optional item are both met.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class ScoreBlocker : MonoBehaviour {

    // score required to get past this blocker
    public int RequiredScore;
    // dialogue shown when score is insufficient
    public string Dialogue = "kill more monsters before continuing!";
    // remove entirely after the player passes through (or merely set IsTrigger)
    public bool DestroyWhenDone = true;
    // an optional item required to pass through
    public string RequiredItem = string.Empty;

	// Use this for initialization
	void Start () {
        // The collider starts solid so OnCollisionEnter2D fires; a trigger would not report
        // collisions.
        GetComponent<BoxCollider2D>().isTrigger = false;
        // The IgnoreEnemy layer is assumed to let enemies pass while only the player is stopped.
        gameObject.layer = LayerMask.NameToLayer("IgnoreEnemy");
	}

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            if (GameState.Score < RequiredScore)
            {
                GUIState.ShowDialogue(Dialogue);
            }
            else if (!string.IsNullOrEmpty(RequiredItem) && !GameState.HasItem(RequiredItem))
            {
                GUIState.ShowDialogue(Dialogue);
            }
            else if (DestroyWhenDone)
            {
                Destroy(gameObject);
            }
            else
            {
                // Becoming a trigger lets the player walk through; removing only this component
                // keeps the object and stops these checks from running again.
                GetComponent<BoxCollider2D>().isTrigger = true;
                Destroy(this);
            }
        }
    }
}
