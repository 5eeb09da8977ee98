/*
 * Shows one intro panel. A full-screen colour first fades away, then a bordered box shows each
 * dialogue line in turn. After the last line a colour fades in over the screen, and the panel asks
 * its IntroScreen to move on. Update advances whichever fade is running, and OnGUI draws either
 * the overlay or the dialogue box. Input_Activate, reached by message from the required
 * MenuInputController, steps the dialogue only between fades. SetIntroManager must be called
 * before the fade-out finishes.
 */
using UnityEngine;

/// <summary>
/// Intro Scene. A single panel in the intro screen.
/// </summary>
[RequireComponent(typeof(MenuInputController))]
public class IntroScene : MonoBehaviour
{
	#region Editor Properties

	public string[] Dialogues;
	
	public float FadeInTime = 2.0f;
	
	public float FadeOutTime = 2.0f;
	
	public Color FadeInColor = Color.black;
	
	public Color FadeOutColor = Color.black;

	public AudioClip FadeOutSound;

	#endregion
	
	#region Private Data Members

	IntroScreen _introManager;
	
	int _currentDialogue;
	
	Rect _rectFullscreen;

	Rect _rectBorder;

	Rect _rectMessage;
	
	bool _isFadingIn;
	
	bool _isFadingOut;
	
	float _timer;
	
	float _duration;
	
	Color _currentColor;
	#endregion
	
	#region Properties
	#endregion
	
	#region Public Methods

	void Start()
	{
		_currentDialogue = 0;

		_isFadingIn = false;
		_isFadingOut = false;
		_timer = 0;

		_rectFullscreen = GUIState.FullScreenRect();

		_rectBorder = new Rect(
			GUIState.ScreenX + GUIState.ScreenWidth / 4, 
			GUIState.ScreenHeight / 5, 
			GUIState.ScreenWidth / 2, 
			GUIState.ScreenHeight / 3);

		_rectMessage = new Rect(
			_rectBorder.x + GUIState.SmallSpace, 
			_rectBorder.y + GUIState.SmallSpace,
			_rectBorder.width - GUIState.SmallSpace * 2,
			_rectBorder.height - GUIState.SmallSpace * 2);

		FadeIn();
	}

	void Update()
	{
		if( _isFadingIn )
		{
			_timer += Time.deltaTime;

			// Example: with FadeInTime 2, after 0.5 seconds alpha is 0.75, so the overlay clears
			// to reveal the panel.
			_currentColor.a = 1.0f - _timer / _duration;

			if( _timer >= _duration )
			{
				_isFadingIn = false;
				_currentColor.a = 0;
			}
		}
		else if( _isFadingOut )
		{
			_timer += Time.deltaTime;
			
			// Alpha climbs from 0 to 1, covering the panel before the hand-off.
			_currentColor.a = _timer / _duration;
			
			if( _timer >= _duration )
			{
				_isFadingOut = false;
				// The manager deactivates its current panel and either activates the next or loads
				// the level.
				_introManager.TransitionToNextScene();
			}
		}
	}

	void OnGUI()
	{
		// While either fade runs only the overlay is drawn, so the dialogue never shows under a
		// fade.
		if (!_isFadingIn && !_isFadingOut) 
		{
			
			GUI.skin = GUIState.GuiSkin;

			GUI.color = Color.black;
			GUI.DrawTexture(_rectBorder, GUIState.WhiteSquare);
			GUI.color = Color.white;

			GUI.Box(_rectBorder, string.Empty);

			GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
			GUI.skin.label.fontSize = GUIState.MenuFontSize;
			GUI.skin.label.alignment = TextAnchor.MiddleCenter;
			
			GUI.Label(_rectMessage, Dialogues[_currentDialogue]);

			GUIState.ResetLabel();
		}
		else
		{
			GUI.color = _currentColor;
			GUI.DrawTexture(_rectFullscreen, GUIState.WhiteSquare);
			GUI.color = Color.white;
		}
	}

	void OnEnable()
	{
		// Each activation restarts the fade-in; _currentDialogue is reset only in Start.
		FadeIn();
	}
	
	#endregion

	#region Private Methods
	
	void Input_Activate()
	{
		if (!_isFadingIn && !_isFadingOut) 
		{
			_currentDialogue++;
			
			// From here the index can equal Dialogues.Length; OnGUI then draws the fade-out
			// overlay instead of reading the array.
			if (_currentDialogue >= Dialogues.Length) 
			{
				FadeOut();
			}
		}
	}

	void FadeIn()
	{
		_isFadingIn = true;
		_currentColor = FadeInColor;
		_duration = FadeInTime;
		_timer = 0;
	}
	
	void FadeOut()
	{
		if(FadeOutSound)
		{
			GameState.PlaySound(FadeOutSound);
		}

		_isFadingOut = true;
		_currentColor = FadeOutColor;
		_duration = FadeOutTime;
		_timer = 0;
	}

	public void SetIntroManager(IntroScreen manager)
	{
		_introManager = manager;
	}
	
	#endregion

}
