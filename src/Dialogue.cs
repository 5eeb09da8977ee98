/*
 * Shows queued dialogue lines one at a time in a box while the game is paused. AddMessage, reached
 * through GUIState.ShowDialogue, disables player input, queues the line, pauses time and enables
 * this component. Update waits InputDelay real seconds, then drops the front line on each action
 * button press. When the queue empties, it restores player input and the saved time scale and
 * disables itself, which also stops OnGUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class Dialogue : MonoBehaviour
{
    public Color TextColor;
    public Texture2D Backdrop;
    public float InputDelay = 1;

    private Queue<string> _messages;

    private Rect _rectBorder;
    private Rect _rectMessage;
    private float _timerInput;
    private bool _canInput;
    /// <summary>
    /// The time scale in effect before the pause; it is kept while further messages arrive.
    /// </summary>
    private float _originalTimescale;


    public bool FirstLoaded { get; set; }

    /// <summary>
    /// Persists across scene loads and starts disabled, so nothing is drawn until a message is
    /// added.
    /// </summary>
    void Start()
    {
        _messages = new Queue<string>();

        _rectBorder = new Rect(GUIState.ScreenX + GUIState.ScreenWidth / 4, GUIState.ScreenY + GUIState.ScreenHeight / 5, GUIState.ScreenWidth / 2, GUIState.ScreenHeight / 3);
        _rectMessage = new Rect(_rectBorder.x + GUIState.SmallSpace, _rectBorder.y + GUIState.SmallSpace, _rectBorder.width - GUIState.SmallSpace * 2, _rectBorder.height - GUIState.SmallSpace * 2);
        
        DontDestroyOnLoad(gameObject);
        enabled = false;
    }
    void Update()
    {
        if (!_canInput)
        {
            // Unscaled time is needed because the time scale is 0 while a message shows.
            _timerInput += Time.unscaledDeltaTime;
            if (_timerInput >= InputDelay)
            {
                _canInput = true;
            }
        }
        else if(AnyActionButtonPressed())
        {
            // Removes the line currently shown, so OnGUI shows the next one.
            _messages.Dequeue();
            if (_messages.Count <= 0)
            {
                GameState.Player.GetComponent<CharacterInputController>().enabled = true;
                Time.timeScale = _originalTimescale;
                enabled = false;
            }
            
        }

    }

    bool AnyActionButtonPressed()
    {
        return CrossPlatformInputManager.GetButtonDown("Jump") ||
                   CrossPlatformInputManager.GetButtonDown("Attack") ||
                   CrossPlatformInputManager.GetButtonDown("Special");
    }
    void OnGUI()
    {
        GUI.skin = GUIState.GuiSkin;
        
        GUI.DrawTexture(_rectBorder, Backdrop);
        GUI.Box(_rectBorder, string.Empty);

        GUI.skin.label.normal.textColor = TextColor;
        GUI.skin.label.fontSize = GUIState.MenuFontSize;
        GUI.skin.label.alignment = TextAnchor.MiddleCenter;

        // Peek reads the front line without removing it; only a button press in Update removes it.
        GUI.Label(_rectMessage, _messages.Peek());

        GUIState.ResetLabel();
    }

    public void AddMessage(string message)
    {
        GameState.Player.GetComponent<CharacterInputController>().enabled = false;
        _messages.Enqueue(message);

        enabled = true;
        _canInput = false;
        _timerInput = 0f;

        // The scale is saved only when the game is not already paused, so a second message
        // arriving during the pause does not overwrite the saved value with 0.
        if (Time.timeScale > 0)
        {
            _originalTimescale = Time.timeScale;
            Time.timeScale = 0;
        }
            
    }

}
