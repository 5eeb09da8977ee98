/*
 * Shows a fading-in death message over a background and waits for the Attack button to continue.
 * Update raises a shared gray level and alpha from 0 toward 1 over FadeInTime, and OnGUI applies
 * that value through GUI.color, so background and text fade together. Input is accepted once
 * InputDelay seconds have passed or the fade has finished, after which GameState.ContinueFromDeath
 * takes over.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class DeathScreen : MonoBehaviour
{
    public Texture2D BackgroundTexture;
    public Color TextColor;
    public float FadeInTime = 2;
    public float InputDelay = 1;

    private Rect _rectTitle;
    private Rect _rectSubTitle;
    private Rect _rectBackground;
    private Color _currentColor;
    public float _fadeTimer;
    private bool _fadingIn = true;



    void Start()
    {
        _rectBackground = new Rect(GUIState.ScreenX, GUIState.ScreenY, GUIState.ScreenWidth, GUIState.ScreenHeight);
        _rectTitle = new Rect(GUIState.ScreenX, GUIState.ScreenY + (GUIState.ScreenHeight / 4), GUIState.ScreenWidth, GUIState.TitleFontSize);
        _rectSubTitle = new Rect(GUIState.ScreenX, GUIState.ScreenY + GUIState.ScreenHeight / 2, GUIState.ScreenWidth, GUIState.RegularFontSize * 2);

        // Fully transparent, so nothing shows before the first Update.
        _currentColor = new Color(0, 0, 0, 0);
    }
    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("Attack"))
        {
            // Either condition lets input through, so an InputDelay longer than the fade still
            // ends when the fade ends.
            if ((_fadeTimer >= InputDelay) || (!_fadingIn))
            {
                GameState.ContinueFromDeath();
            }
        }
        if (_fadingIn)
        {

            _fadeTimer += Time.deltaTime;

            // Fade fraction, e.g. FadeInTime 2 at time scale 1 gives 0.5 after one second. Because
            // deltaTime is already scaled, dividing by timeScale keeps the fade's real-time length
            // at FadeInTime.
            float sc = _fadeTimer / (FadeInTime * Time.timeScale);
            _currentColor = new Color(sc, sc, sc, sc);
            if (sc >= 1)
            {
                _fadingIn = false;
            }
        }

    }
    void OnGUI()
    {
        GUI.skin = GUIState.GuiSkin;

        // Tints the texture and the labels drawn after it.
        GUI.color = _currentColor;
        GUI.DrawTexture(_rectBackground, BackgroundTexture);

        GUI.skin.label.fontSize = GUIState.TitleFontSize;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.skin.label.normal.textColor = TextColor;
        GUI.Label(_rectTitle, "you are dead");

        GUI.skin.label.fontSize = GUIState.RegularFontSize;
        GUI.Label(_rectSubTitle, "press a to continue");

        GUI.skin.label.alignment = TextAnchor.UpperLeft;

        GUIState.ResetLabel();
    }
}
