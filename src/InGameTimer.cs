using UnityEngine;

/// <summary>
/// Counts whole seconds down from DurationSeconds and, once past zero, runs Finished, then fades
/// the clock out and destroys its own GameObject.
/// </summary>
public class InGameTimer : MonoBehaviour {

    // displays the time remaining on the screen
    public bool DisplayTimer = true;
    // the amount of time the player has before the level closes
    public int DurationSeconds = 60;

    // objects that will be activated when the timer is up
    public GameObject[] ObjectsToActivate;

    // objects that will be destroyed when the timer is up
    public GameObject[] ObjectsToDestroy;

    // causes a particular particle to be spawned when an object is destroyed
    public GameObject DestroyParticles;

    // dialogue that will be shown when the timer is up
    public string[] PostTimerDialogue;

    // how long it takes to fade out once the timer is up
    public float FadeOutTime = 2f;

    // the text being displayed
    private string _timerDisplay;

    // the seconds currently remaining
    private int _currentSeconds;

    // timer counter
    private float _timer;

    // used to set the rectangle for the time
    private Rect _rectTimer;

    // is the timer currently fading
    private bool _isFading;

    // the color of the timer's text
    private Color _currentColor;

	// Use this for initialization
	void Start () {
        // With DisplayTimer off, _timerDisplay is never set, but OnGUI also skips drawing, so it
        // is never read.
        _currentSeconds = DurationSeconds;
        if (DisplayTimer)
        {
            UpdateDisplay();
        }
        _timer = 0f;
        _rectTimer = new Rect(GUIState.ScreenX + GUIState.ScreenWidth / 3f,
                              GUIState.ScreenY + GUIState.ScreenHeight / 20f,
                              GUIState.ScreenWidth / 3f,
                              GUIState.MenuFontSize * 4.5f);
        _currentColor = GUIState.SelectedItemColor;
        // A zero duration finishes at once in Start instead of counting a second past zero.
        if (DurationSeconds == 0)
        {
            Finished();
        }
    }
	
	// Update is called once per frame
	void Update () {
        if (!_isFading)
        {
            _timer += Time.deltaTime;
            // At most one second is taken per frame, and the leftover fraction is kept so the
            // count does not drift.
            if (_timer >= 1f)
            {
                _timer--;
                _currentSeconds--;
                // Finished runs when the count drops below zero, not at zero, so "0:00" stays up
                // for a whole second; DurationSeconds of 60 fires after about 61 seconds.
                if (_currentSeconds < 0)
                {
                    Finished();
                }
                else if (DisplayTimer)
                {
                    UpdateDisplay();
                }
            }
        }
        else
        {
            // Fading uses unscaled time, so it still completes if Time.timeScale is zero, for
            // example while dialogue pauses the game.
            _timer += Time.unscaledDeltaTime;
            // Alpha falls linearly from 1 to 0; with FadeOutTime 2 it is 0.5 after one second.
            _currentColor.a = 1f - _timer/FadeOutTime;
            if (_timer >= FadeOutTime)
            {
                Destroy(this.gameObject);
            }
        }
	}

    // displays the time remaining
    private void OnGUI()
    {
        if (DisplayTimer)
        {
            GUI.skin = GUIState.GuiSkin;
            GUI.skin.label.alignment = TextAnchor.UpperCenter;
            GUI.skin.label.fontSize = GUIState.MenuFontSize * 3;
            GUI.skin.label.normal.textColor = _currentColor;
            GUI.Label(_rectTimer, _timerDisplay);
            GUIState.ResetLabel();
        }
    }

    // updates the clock display
    private void UpdateDisplay()
    {
        // 125 seconds gives minutes 2 and seconds 5, shown as "2:05".
        int minutes = _currentSeconds / 60;
        int seconds = _currentSeconds % 60;
        _timerDisplay = minutes + ":";
        if (seconds < 10)
        {
            _timerDisplay += "0";
        }
        _timerDisplay += seconds;
    }

    // timer is finished; activate and destroy necessary objects, then show dialogue
    private void Finished()
    {
        // Each array element must be assigned; a null entry throws here and stops every step after
        // it.
        foreach (GameObject obj in ObjectsToActivate)
        {
            obj.SetActive(true);
        }
        foreach (GameObject obj in ObjectsToDestroy)
        {
            if (DestroyParticles != null)
            {
                Instantiate(DestroyParticles, obj.transform.position, Quaternion.identity);
            }
            Destroy(obj);
        }
        foreach (string dialogue in PostTimerDialogue)
        {
            GUIState.ShowDialogue(dialogue);
        }
        // _timer is reset so the fade starts at full alpha and lasts FadeOutTime from this moment.
        _timer = 0f;
        _isFading = true;
    }
}
