/*
 * Holds GUI settings and layout values shared by all screens: the skin, font sizes and a display
 * area inside the window. Initialize must run before any screen reads these values, because
 * screens compute their rects from them in Start. Screens change the shared skin's label style
 * while drawing and call ResetLabel afterwards. The class also routes dialogue lines to one
 * Dialogue and spawns fading messages.
 */
using UnityEngine;

public static class GUIState
{
    private static Dialogue _dialogue;

    /// <summary>
    /// Normalized display area: 20% in from the left, 10% down from the top, 60% wide and 80% tall.
    /// </summary>
    public static Rect CameraDisplay;
    public static GUISkin GuiSkin { get;  private set; }
    public static int TitleFontSize { get; private set; }
    public static int MenuFontSize { get; private set; }
    public static int RegularFontSize { get; private set; }
    private static Rect RectFullScreen;
    public static float SmallSpace { get; private set; }
    public static float LargeSpace { get; private set; }
    public static float ScreenWidth;
    public static float ScreenHeight;
    public static float ScreenX;
    public static float ScreenY;
    public static float FadingMessageWidth { get; private set; }
    public static Color SelectedItemColor { get; private set; }
    public static Texture2D WhiteSquare { get; private set; }

    public static void Initialize(GUISkin skin, Dialogue dialogue, Color selectedItemColor, Texture2D whiteSquare)
    {
        GuiSkin = skin;
        // Sizes scale with window height using integer division, e.g. at 1080 pixels they are 108,
        // 43 and 36.
        TitleFontSize = Screen.height / 10;
        MenuFontSize = Screen.height / 25;
        RegularFontSize = Screen.height / 30;
        SmallSpace = RegularFontSize;
        LargeSpace = TitleFontSize;
        SelectedItemColor = selectedItemColor;
        _dialogue = dialogue;
        WhiteSquare = whiteSquare;

        CameraDisplay = new Rect(0.2f, 0.1f, 0.6f, 0.8f);
        // At 1920×1080 this gives x 384, y 108, width 1152 and height 864.
        RectFullScreen = new Rect(Screen.width * CameraDisplay.x, Screen.height * CameraDisplay.y, Screen.width * CameraDisplay.width, Screen.height * CameraDisplay.height);
        ScreenWidth = RectFullScreen.width;
        ScreenHeight = RectFullScreen.height;
        ScreenX = RectFullScreen.x;
        ScreenY = RectFullScreen.y;
        FadingMessageWidth = ScreenWidth / 4;
    }
    /// <summary>
    /// Restores the label style that screens change on the shared skin.
    /// </summary>
    public static void ResetLabel()
    {
        GuiSkin.label.alignment = TextAnchor.UpperLeft;
        GuiSkin.label.normal.textColor = Color.white;
        GuiSkin.label.fontSize = GUIState.RegularFontSize;
    }

    public static Rect FullScreenRect()
    {
        return RectFullScreen;
    }

    /// <summary>
    /// Centers a texture at its own pixel size; the halves use integer division.
    /// </summary>
    public static Rect GetCenteredRect(Texture2D textureToCenter)
    {
        return new Rect(Screen.width / 2 - textureToCenter.width / 2, Screen.height / 2 - textureToCenter.height / 2, textureToCenter.width, textureToCenter.height);
    }
    /// <summary>
    /// Fits the width to at most 10/12 of the window height and never more than the texture's own
    /// width, keeping the aspect ratio. For example, a 2000×1000 texture at 1080 pixels high
    /// becomes 900×450.
    /// </summary>
    public static Rect GetCenteredRectNormalized(Texture2D textureToCenter)
    {
        float yToXRatio = (float)textureToCenter.height / textureToCenter.width;
        float w = Screen.height * 10f / 12f;
        if (w > textureToCenter.width)
        {
            w = textureToCenter.width;
        }
        float h = w * yToXRatio;
        return new Rect(Screen.width / 2 - w / 2.0f, Screen.height / 2 - h / 2.0f, w, w * yToXRatio);
    }

    public static void ShowDialogue(string line)
    {
        // Relies on Initialize having stored a Dialogue.
        _dialogue.AddMessage(line);
    }

    /// <summary>
    /// Displays a message that floats up from the position of the sender for the specified amount of time.
    /// </summary>
    /// <param name="message">The displayed message</param>
    /// <param name="location">The world position that the message appears</param>
    /// <param name="color">The text color</param>
    /// <param name="duration">The amount of time, in seconds, that the message fades</param>
    public static void ShowFadingMessage(string message, Vector3 location, Color color, float duration = 1, float height = 200)
    {
        // Each message gets its own GameObject, which destroys itself when its fade ends.
        GameObject fadingMessageGO = new GameObject("message");
        FadingMessage fm = fadingMessageGO.AddComponent<FadingMessage>();
        fm.NewMessage(message, location, color,duration, height);
    }
}
