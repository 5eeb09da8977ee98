/*
 * Shows a series of dialogue lines in a centred box between full-screen colour fades. It fades in
 * on Start and again on every OnEnable. While no fade is running, Input_Activate advances the
 * lines and starts a fade-out after the last one. Update drives the timer of whichever fade is
 * active, and the end of the fade-out calls TransitionToNextScene on the OuttroScreen given
 * through SetOuttroManager. OnGUI draws either the dialogue box or the fade overlay.
 */
using UnityEngine;

[RequireComponent(typeof(MenuInputController))]
public class OuttroScene : MonoBehaviour {

    #region Properties
    public string[] Dialogues;

    public float FadeInTime = 2f;
    public float FadeOutTime = 2f;
    public Color FadeInColor = Color.black;
    public Color FadeOutColor = Color.black;

    private OuttroScreen _outtroManager;
    private int _currentDialogue;

    // UI
    private Rect _rectFullscreen;
    private Rect _rectBorder;
    private Rect _rectMessage;

    // Fading
    private bool _isFadingIn;
    private bool _isFadingOut;
    private float _timer;
    private float _duration;
    private Color _currentColor;
    #endregion

    /* Called when enabled or when the level is loaded */
    private void Start () {
        _currentDialogue = 0;

        _isFadingIn = false;
        _isFadingOut = false;

        _timer = 0;

        _rectFullscreen = GUIState.FullScreenRect();
        // The box spans half the screen width and is centred horizontally. Example: with ScreenX 0
        // on an 800×600 screen it is (200, 120, 400, 200).
        _rectBorder = new Rect(GUIState.ScreenX + GUIState.ScreenWidth/4, GUIState.ScreenHeight/5, GUIState.ScreenWidth/2, GUIState.ScreenHeight/3);
        // The message sits inside the border, inset by SmallSpace on every side.
        _rectMessage = new Rect(_rectBorder.x + GUIState.SmallSpace, _rectBorder.y + GUIState.SmallSpace, _rectBorder.width - GUIState.SmallSpace * 2, _rectBorder.height - GUIState.SmallSpace * 2);

        FadeIn();
    }
	
	/* Time-dependent updates */
	private void Update () {
	    if (_isFadingIn)
        {
            _timer += Time.deltaTime;
            // Example: with a FadeInTime of 2, alpha is 0.75 at 0.5 s.
            _currentColor.a = (1 - _timer / _duration);
            if (_timer >= _duration)
            {
                _isFadingIn = false;
                // Alpha is set to exactly 0, because the last step may overshoot the duration.
                _currentColor.a = 0;
            }
        }
        else if (_isFadingOut)
        {
            _timer += Time.deltaTime;
            _currentColor.a = _timer / _duration;
            if (_timer >= _duration)
            {
                _isFadingOut = false;
                // Needs SetOuttroManager to have been called first.
                _outtroManager.TransitionToNextScene();
            }
        }
	}

    /* Performs drawing */
    void OnGUI() {
        // The dialogue is drawn only while no fade is running, so the index equal to
        // Dialogues.Length during the fade-out is never read.
        if (!_isFadingIn && !_isFadingOut)
        {
            GUI.skin = GUIState.GuiSkin;
            GUI.color = Color.black;
            GUI.DrawTexture(_rectBorder, GUIState.WhiteSquare);
            GUI.color = Color.white;
            GUI.Box(_rectBorder, string.Empty);

            // These settings change the shared skin's label style; ResetLabel is called after
            // drawing.
            GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
            GUI.skin.label.fontSize = GUIState.MenuFontSize;
            GUI.skin.label.alignment = TextAnchor.MiddleCenter;
            GUI.Label(_rectMessage, this.Dialogues[_currentDialogue]);
            GUIState.ResetLabel();
        }
        else
        {
            GUI.color = _currentColor;
            GUI.DrawTexture(_rectFullscreen, GUIState.WhiteSquare);
            GUI.color = Color.white;
        }
    }

    /* Called when re-enabled */
    private void OnEnable()
    {
        FadeIn();
    }

    /* Input method */
    private void Input_Activate()
    {
        // Input during a fade is ignored.
        if (!_isFadingIn && !_isFadingOut)
        {
            _currentDialogue++;
            if (_currentDialogue >= this.Dialogues.Length)
            {
                FadeOut();
            }
        }
    }

    /* Fade methods */
    private void FadeIn()
    {
        _isFadingIn = true;
        _currentColor = FadeInColor;
        _duration = FadeInTime;
        // Resetting the timer restarts the fade from the beginning.
        _timer = 0.0f;
    }

    private void FadeOut()
    {
        _isFadingOut = true;
        _currentColor = FadeOutColor;
        _duration = FadeOutTime;
        _timer = 0.0f;
    }

    #region Accessors/Mutators
    public void SetOuttroManager(OuttroScreen manager)
    {
        _outtroManager = manager;
    }
    #endregion
}
