/*
 * Draws a text label that rises from a world position and fades out, then destroys its own
 * GameObject. GUIState.ShowFadingMessage creates the object and calls NewMessage to set the text,
 * position, color, duration and rise height.
 */
using UnityEngine;

public class FadingMessage : MonoBehaviour
{
    private string _message;
    private Rect _rectMessage;
    private Vector3 _location;
    private Color _color;
    private float _timer;
    private float _duration;
    private float _height;

    void Update()
    {
        _timer += Time.deltaTime;
        if (_timer < _duration)
        {
            _color.a = 1 - _timer / _duration;

            // Recomputed each frame so the label follows the camera. GUI y runs down from the top
            // while screen-space y runs up, hence Screen.height minus y. With duration 1 and
            // height 200, the label is 100 pixels up at half alpha after 0.5 seconds.
            Vector3 screenpoint = Camera.main.WorldToScreenPoint(_location);

            _rectMessage = new Rect(screenpoint.x - GUIState.FadingMessageWidth / 2, Screen.height - screenpoint.y - (_timer * _height / _duration), GUIState.FadingMessageWidth, GUIState.MenuFontSize * 2);
        }
        else
        {
            Destroy(gameObject);
        }

    }
    void OnGUI()
    {
        GUI.skin = GUIState.GuiSkin;

        // A lower depth draws over GUI at the default depth of 0.
        GUI.depth = -1;
        GUI.color = _color;
        GUI.skin.label.fontSize = GUIState.MenuFontSize;
        GUI.skin.label.alignment = TextAnchor.LowerCenter;
        GUI.Label(_rectMessage, _message);

        // GUI.color is global, so it is reset for later OnGUI calls.
        GUI.color = Color.white;
        GUIState.ResetLabel();

    }

    public void NewMessage(string message, Vector3 location, Color color, float duration = 1, float height = 200)
    {
        _message = message;
        _location = location;
        _color = color;
        _duration = duration;
        _height = height;
    }
}
