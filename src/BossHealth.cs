/*
 * Boss health bar drawn near the top of the screen: the border spans the middle third of the
 * width, and the filled part shrinks as Hook_TakeDamage reads the Health component. Hook_Die
 * removes the bar.
 */
using UnityEngine;

[RequireComponent(typeof(Health))]
public class BossHealth : MonoBehaviour
{
    public Color BarColor = Color.red;

    private Rect _rectBorder;
    private Rect _rectCurrentHealth;
    private Health _health;

    private void Start()
    {
        _health = GetComponent<Health>();
        _rectBorder = new Rect(GUIState.ScreenX + GUIState.ScreenWidth / 3, GUIState.ScreenY + GUIState.ScreenHeight / 20, GUIState.ScreenWidth / 3, GUIState.LargeSpace / 1.5f);
        _rectCurrentHealth = new Rect(_rectBorder.x, _rectBorder.y, _rectBorder.width, _rectBorder.height);
    }

    private void OnGUI()
    {
        GUI.skin = GUIState.GuiSkin;
        GUI.color = BarColor;
        GUI.DrawTexture(_rectCurrentHealth, GUIState.WhiteSquare);
        GUI.color = Color.white;
        GUI.Box(_rectBorder, string.Empty);
    }

    public void Hook_TakeDamage()
    {
        // For example, 30 of 100 health leaves the fill at 0.3 of the border width.
        float healthPercent = (float)_health.CurrentHealth / _health.MaxHealth;

        _rectCurrentHealth.width = _rectBorder.width * healthPercent;
    }

    public void Hook_Die()
    {
        Destroy(this);
    }
}
