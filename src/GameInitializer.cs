/*
 * On scene awake, caps the frame rate at 60 and passes the inspector-assigned characters and GUI
 * assets to the static game and GUI state. It then sizes the main camera from that state and
 * removes only this component.
 */
using UnityEngine;

public class GameInitializer : MonoBehaviour {
	public GUISkin GuiSkin;
	public GameObject[] Characters;
	public Dialogue DialogueController;
	public Texture2D WhiteSquare;
	public Color SelectedTextColor = Color.red;

	private void Awake() {
		Application.targetFrameRate = 60;
		
		GameState.Initialize(Characters);
		GUIState.Initialize(GuiSkin, DialogueController, SelectedTextColor, WhiteSquare);
		Camera.main.rect = GUIState.CameraDisplay;
	}
	
	private void Start() {
		Destroy(this);
	}
}
