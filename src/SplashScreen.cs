/*
 * Shows a series of logo textures over a black screen and then activates MainMenu. Each logo fades
 * in, holds and fades out, each phase lasting FadeTime. The whole sequence is skipped when
 * GameState.ShowSplashScreen is false. Start precomputes centred rects, Update advances the timer
 * and phase, and OnGUI draws the black screen and then the logo with the current alpha.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour {

    #region Properties
    public Texture2D BlackScreen;
    public Texture2D[] Screens;
    public float FadeTime;
    public GameObject MainMenu;

    // Fade
    private float _timer;
    private float _alpha;

    // Draw
    private int _currentScreen;
    private Rect[] _rectsLogos;
    private Rect _rectFullScreen;

    // Fade
    private bool _isFadingIn = true;
    /// <summary>
    /// The two flags encode three phases: both true means fading in, only _isSteady true means
    /// holding, and both false means fading out.
    /// </summary>
    private bool _isSteady = true;
    #endregion

    /* Called when enabled or when the level is loaded */
	private void Start()
    {
        if (!GameState.ShowSplashScreen)
        {
            this.MainMenu.SetActive(true);
            // Destroy(this) removes only this component, not the GameObject.
            Destroy(this);
        }
        else
        {
            _rectFullScreen = GUIState.FullScreenRect();
            _rectsLogos = new Rect[Screens.Length];
            for (int i = 0; i < _rectsLogos.Length; i++)
            {
                _rectsLogos[i] = GetCenteredRect(Screens[i]);
            }
        }
    }

    /* Resizes images accordingly */
    public static Rect GetCenteredRect(Texture2D texture)
    {
        // Example: on an 800-wide screen a 400×200 texture has a ratio of 0.5 and gets w 533.3 and
        // h 266.7, while a square texture gets 320×320; either is centred on screen.
        float pixelRatio = (float)texture.height / texture.width;
        float w;
        if (pixelRatio < .95f)
        {
            w = GUIState.ScreenWidth / 1.5f;
        }
        else
        {
            w = GUIState.ScreenWidth / 2.5f; 
        }
        float h = w * pixelRatio;
        return new Rect(GUIState.ScreenX + GUIState.ScreenWidth / 2 - w / 2, GUIState.ScreenY + GUIState.ScreenHeight / 2 - h / 2, w, h);
    }

    /* Time-dependent updates */
    private void Update()
    {
        _timer += Time.deltaTime;
        // Each phase lasts FadeTime, so a FadeTime of 1 shows each logo for 3 s.
        if (_timer >= FadeTime)
        {
            _timer = 0;
            if (_isFadingIn)
            {
                _isFadingIn = false;
            }
            else if (_isSteady)
            {
                _isSteady = false;
            }
            else
            {
                _currentScreen++;
                if (_currentScreen >= Screens.Length)
                {
                    // Cleared so the splash is skipped the next time Start runs.
                    GameState.ShowSplashScreen = false;
                    this.MainMenu.SetActive(true);
                    Destroy(this);
                }
                else
                {
                    _isFadingIn = true;
                    _isSteady = true;
                }
            }
        }

        // During the hold phase alpha keeps the last value set while fading in.
        if (_isFadingIn)
        {
            _alpha = _timer / FadeTime;
        }
        else if (!_isSteady)
        {
            _alpha = 1 - _timer / FadeTime;
        }
    }

    /* Performs drawing */
    void OnGUI()
    {
        GUI.depth = 2;
        // The black screen is drawn first so the logo's fade blends against it.
        GUI.DrawTexture(_rectFullScreen, BlackScreen);
        GUI.color = new Color(1, 1, 1, _alpha);
        GUI.DrawTexture(_rectsLogos[_currentScreen], Screens[_currentScreen]);
        GUI.color = new Color(1, 1, 1, 1);
    }
}
