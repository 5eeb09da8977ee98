/*
 * Final results screen: it dims the view with a half-transparent black overlay, shows a title, a
 * description and a final score that counts up to GameState.Score, and plays its music. Either
 * back or activate input sets the saved level back to Level1, saves, exits and removes the screen.
 */
using UnityEngine;

[RequireComponent(typeof(MenuInputController))]
public class EndGame : MonoBehaviour
{
    public AudioClip FinalScreenMusic;

    public string Title = "Congratulations!";
    public string Description = "You defeated the 3 evils and rescued your friends. Select continue from the main menu to start over with all unlocked characters still available!";
    public Color ScoreColor = new Color(1.0f, 0.5f, 0.5f);

    private float _timer;
    private Color _currentColor;
    private Rect _rectFullscreen;
    private Rect _rectTitle;
    private Rect _rectScoreLabel;
    private Rect _rectScore;
    private Rect _rectDescription;
    private int _score;

    private void Start()
    {
        _currentColor = new Color(0f, 0f, 0f, 0.5f);
        _rectFullscreen = GUIState.FullScreenRect();
        _rectTitle = new Rect(GUIState.ScreenX, GUIState.ScreenY, GUIState.ScreenWidth, GUIState.ScreenHeight / 3);
        _rectDescription = new Rect(GUIState.ScreenX, GUIState.ScreenY + (GUIState.ScreenHeight * 1.75f / 3f), GUIState.ScreenWidth, GUIState.ScreenHeight / 3);
        _rectScoreLabel = new Rect(GUIState.ScreenX + GUIState.LargeSpace, GUIState.ScreenY + (GUIState.ScreenHeight / 3), GUIState.ScreenWidth / 2, GUIState.MenuFontSize * 1.5f);
        _rectScore = new Rect(_rectScoreLabel.x + _rectScoreLabel.width, _rectScoreLabel.y, _rectScoreLabel.width, _rectScoreLabel.height);

        _score = 0;
    }

    /// <summary>
    /// OnEnable runs before Start on first activation, so the alpha set here matches Start's; on a
    /// later re-enable it restores the overlay, sets time scale back to 1, resets the input delay
    /// and restarts the music.
    /// </summary>
    private void OnEnable()
    {
        LoadBackground();    
    }

    private void LoadBackground()
    {
        _currentColor.a = 0.5f;
        Time.timeScale = 1f;
        GetComponent<MenuInputController>().ResetInputDelay();
        GameState.PlaySong(FinalScreenMusic, true);
    }

    private void Update()
    {
        if (_score < GameState.Score)
        {
            // Climbs 11 per frame and clamps: a score of 100 shows 11, 22, ... 99, then 100 on the
            // tenth frame.
            _score += 11;

            if (_score > GameState.Score)
            {
                _score = GameState.Score;
            }
        }
    }

    private void OnGUI()
    {
        GUI.skin = GUIState.GuiSkin;
        GUI.color = _currentColor;
        GUI.DrawTexture(_rectFullscreen, GUIState.WhiteSquare);
        GUI.color = GUIState.SelectedItemColor;
        // These settings change the shared skin's label style and stay in effect after this call.
        GUI.skin.label.fontSize = GUIState.TitleFontSize;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;
        GUI.Label(_rectTitle, Title);
        GUI.skin.label.fontSize = GUIState.MenuFontSize;
        GUI.Label(_rectDescription, Description);
        // The label is right-aligned and the value left-aligned in adjacent half-width boxes, so
        // the two read as one line.
        GUI.skin.label.alignment = TextAnchor.MiddleRight;
        GUI.Label(_rectScoreLabel, "final score: ");
        GUI.color = ScoreColor;
        GUI.skin.label.alignment = TextAnchor.MiddleLeft;
        GUI.Label(_rectScore, " " + _score);
        GUI.color = Color.white;
    }

    private void Input_Back()
    {
        Finished();    
    }

    private void Input_Activate()
    {
        Finished();    
    }

    private void Finished()
    {
        GameState.CurrentLevelName = MajorLevel.Level1.ToString();
        GameState.SaveAndExit();
        Destroy(gameObject);
    }
}
