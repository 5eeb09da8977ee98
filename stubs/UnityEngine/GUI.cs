// Stand-in for Unity's immediate-mode GUI: nothing is drawn; each call is recorded for the frame
// so the example can print the screen's text and tests can read it (Host.Gui).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.white;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    /// <summary>One recorded GUI call: what it was, where, its text and the colours it had.</summary>
    public sealed class GuiCall
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public Texture Texture;
        public Color Color;
        public Color TextColor;
        public TextAnchor Alignment;
        public int FontSize;
        public override string ToString() { return Kind + " " + Text; }
    }

    public static class GUI
    {
        private static readonly GUISkin _defaultSkin = new GUISkin();
        private static GUISkin _skin = _defaultSkin;
        internal static readonly List<GuiCall> calls = new List<GuiCall>();

        public static GUISkin skin { get { return _skin; } set { _skin = value ?? _defaultSkin; } }
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }

        internal static void BeginFrame() { calls.Clear(); }
        internal static void BeginCall() { _skin = _defaultSkin; color = Color.white; depth = 0; }

        private static void Record(string kind, Rect rect, string text, Texture texture)
        {
            calls.Add(new GuiCall
            {
                Kind = kind, Rect = rect, Text = text, Texture = texture, Color = color,
                TextColor = _skin.label.normal.textColor, Alignment = _skin.label.alignment, FontSize = _skin.label.fontSize
            });
        }

        public static void Label(Rect position, string text) { Record("Label", position, text, null); }
        public static void Box(Rect position, string text) { Record("Box", position, text, null); }
        public static void DrawTexture(Rect position, Texture image) { Record("DrawTexture", position, null, image); }
    }
}
