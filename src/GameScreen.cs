/*
 * Base for menu-style screens that draw a semi-transparent background over the display area;
 * derived screens override Start and OnGUI and call these versions.
 */
using UnityEngine;

[RequireComponent(typeof(MenuInputController))]
public class GameScreen : MonoBehaviour
{
    public Texture2D Background;
    public float BackgroundFadeAmount = 0.75f;

    protected Rect _rectBackground;

    /// <summary>
    /// Reads the display area from GUIState, so GUIState.Initialize must run first.
    /// </summary>
    protected virtual void Start()
    {
        _rectBackground = GUIState.FullScreenRect();
    }
    
    /// <summary>
    /// Depth -1 draws above depth-0 GUI; the color is set back to opaque white so later drawing is
    /// not tinted.
    /// </summary>
    protected virtual void OnGUI()
    {
        GUI.depth = -1;
        GUI.skin = GUIState.GuiSkin;
        GUI.color = new Color(1, 1, 1, BackgroundFadeAmount);
        GUI.DrawTexture(_rectBackground, Background);
        GUI.color = new Color(1, 1, 1, 1);
    }
}
