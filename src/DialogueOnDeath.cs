using UnityEngine;

/// <summary>
/// Shows dialogue when its owner dies, either right away or once the object is destroyed.
/// </summary>
public class DialogueOnDeath : MonoBehaviour {

    // bang.
    private bool _hasDied;

    // what gets said... upon death...
    public string Dialogue = "enter dialogue here";
    // if true, shows dialogue when destroyed.  otherwise, shows immediately on death
    public bool Delay = true;

    private void OnDestroy()
    {
        // _hasDied keeps scene unload or other destroys without a death from showing the text.
        if (Delay && _hasDied)
        {
            GUIState.ShowDialogue(Dialogue);
        }
    }

    // called on death--note that the destroy event will then be triggered
    protected void Hook_Die()
    {
        if (!Delay)
        {
            GUIState.ShowDialogue(Dialogue);
        }
        _hasDied = true;
    }
}
