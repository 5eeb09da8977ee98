/*
 * Runs the title flow: a splash image with a blinking prompt, then a five-row main menu over a
 * background. Any direction or activate input leaves the splash, and Back on the menu returns to
 * it. Start lays the rows out and enables continue only when a save file exists. Up and Down skip
 * disabled rows, and Input_Activate acts on the highlighted row's text. Options and credits swap
 * object activation, and a new game over an existing save is confirmed through ConfirmScreen while
 * this component is disabled.
 */
using UnityEngine;

/// <summary>
/// Main menu screen.
/// </summary>
[RequireComponent(typeof(ConfirmScreen))]
[RequireComponent(typeof(MenuInputController))]
public class MainMenuScreen : MonoBehaviour 
{
	#region Editor Properties

	public Texture2D SplashBackground;

	public Texture2D MainBackground;

	public float BlinkTime = 0.5f;
	
	public string VersionNumber = "0.1";

	public GameObject Options;

	public GameObject Credits;

	public AudioClip MainMenuSong;


	#endregion
	
	#region Private Data Members

	bool _showingSplash = true;

	Rect _rectSplash;

	Rect _rectMain;

	Rect _rectPressSpace;

	Rect _rectVersionNumber;
	
	Rect[] _rectMenuItems;

	string[] _menuItems = new string[] { "continue", "new game", "options", "credits", "exit"};

	/// <summary>
	/// Parallel to _menuItems; continue starts disabled and Start enables it when a save exists.
	/// </summary>
	bool[] _menuItemsEnabled = new bool[] { false, true, true, true, true };

	int _currentItem;
	
	float _blinkTimer;
	
	bool _showBlink = true;

	#endregion

	#region Properties
	#endregion

	#region Public Methods

	void Start()
	{
		_rectSplash = SplashScreen.GetCenteredRect(SplashBackground);

		// The main background uses the same centred rect as the splash.
		_rectMain = _rectSplash;

		_rectPressSpace = new Rect(
							GUIState.ScreenX,
							GUIState.ScreenY + GUIState.ScreenHeight * 4 / 5,
							GUIState.ScreenWidth,
							GUIState.TitleFontSize);

		 // A fixed 200-pixel-wide label two thirds across, two regular font sizes above the bottom
		 // edge.
		 _rectVersionNumber = new Rect(
							GUIState.ScreenX + GUIState.ScreenWidth * 2 / 3, 
							GUIState.ScreenY + GUIState.ScreenHeight - GUIState.RegularFontSize*2, 
							200, 
							GUIState.RegularFontSize * 2);

		_blinkTimer = 0;

		_rectMenuItems = new Rect[_menuItems.Length];

		// Rows are laid out upward from the prompt row: the last row sits where the prompt was and
		// each earlier one MenuFontSize higher.
		float currentY = _rectPressSpace.y;
		for( int i = _rectMenuItems.Length-1; i >= 0; --i )
		{
			_rectMenuItems[i] = new Rect(GUIState.ScreenX, currentY, GUIState.ScreenWidth, GUIState.MenuFontSize*1.5f);
			currentY -= GUIState.MenuFontSize;
		}

		if( SaveLoadController.DoesSaveFileExist() )
		{
			_menuItemsEnabled[0] = true;
			_currentItem = 0;
		}
		else
		{
			// Without a save the highlight starts on new game, skipping the disabled first row.
			_currentItem = 1;
		}

	}

	void OnEnable()
	{
		// Restarts the looping menu song every time this object becomes active again, e.g. when
		// coming back from options or credits.
		GameState.PlaySong(MainMenuSong, true);
	}
	
	void Update()
	{
		if( _showingSplash )
		{
			_blinkTimer += Time.deltaTime;
			
			// Toggles the prompt every BlinkTime seconds, e.g. 0.5 seconds shown, then 0.5 hidden.
			if( _blinkTimer >= BlinkTime )
			{
				_showBlink = !_showBlink;
				_blinkTimer = 0;
			}
		}
	}


	void OnGUI()
	{
		GUI.skin = GUIState.GuiSkin;

		if( _showingSplash )
		{
			GUI.DrawTexture(_rectSplash, SplashBackground);
			
			if( _showBlink )
			{
				GUI.skin.label.alignment = TextAnchor.MiddleCenter;
				GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
				GUI.Label(_rectPressSpace, "press any button");	
				GUIState.ResetLabel();
			}
		}
		else // main menu
		{
			GUI.DrawTexture(_rectMain, MainBackground);

			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.skin.label.fontSize = GUIState.MenuFontSize;

			for( int i = 0; i < _menuItems.Length; ++i )
			{
				// The highlight colour takes precedence over the disabled grey.
				if (_currentItem == i)
				{
					GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
				} 
				else if (!_menuItemsEnabled[i]) 
				{
					GUI.skin.label.normal.textColor = Color.grey;
				}
				else
				{
					GUI.skin.label.normal.textColor = Color.white;
				}
				
				GUI.Label(_rectMenuItems[i], _menuItems[i]);	
			}
			
			GUI.skin.label.fontSize = GUIState.RegularFontSize;
			GUI.skin.label.normal.textColor = Color.white;
			GUI.Label(_rectVersionNumber, "v " + VersionNumber);

			GUIState.ResetLabel();
		}
		
	}
	
	#endregion
	
	#region Private Methods

	void SelectCurrentItem()
	{
		string menuItem = _menuItems[_currentItem];
		if (menuItem == "continue") 
		{
			GameState.ContinueSavedGame();
        } 
		else if (menuItem == "new game") 
		{
			if (SaveLoadController.DoesSaveFileExist()) 
			{
				GetComponent<ConfirmScreen>().Show("delete current saved game and start a new game?", GameState.StartNewGame, ToggleEnable);
				// Disabling this component stops its Update and OnGUI, and the enabled checks keep
				// the menu from moving or activating while the dialog is open. ToggleEnable is
				// also passed to Show so the dialog can switch the component back on.
				ToggleEnable();
			} 
			else 
			{
				GameState.StartNewGame();
			}
        } 
		else if( menuItem == "options")
		{
			ShowOptions();
		}
		else if( menuItem == "credits" )
		{
			ShowCredits();
		}
		else if( menuItem == "exit" )
		{
			Application.Quit();
		}
	}

	void ToggleEnable()
	{
		enabled = !enabled;
	}

	void ShowOptions()
	{
		Options.SetActive(true);
		gameObject.SetActive(false);
	}

	void ShowCredits()
	{
		Credits.SetActive(true);
		gameObject.SetActive(false);
	}

	#endregion

	#region Input Methods

	public void Input_Up()
	{
		if( enabled && !_showingSplash )
		{
			// Walks up past disabled rows. Example with continue disabled and new game
			// highlighted: the index drops to 0, then -1, and the second loop climbs back to 1.
			do
			{
				_currentItem--;
			} 
			while( _currentItem >= 0 && !_menuItemsEnabled[_currentItem]);

			if( _currentItem < 0 )
			{
				do
				{
					_currentItem++;
				} 
				while( _currentItem < 0 || !_menuItemsEnabled[_currentItem]);
			}
		}
		else
		{
			// On the splash this leaves it; while disabled with the menu up it changes nothing
			// visible.
			_showingSplash = false;
		}
	}
	
	public void Input_Down()
	{
		if (enabled && !_showingSplash) 
		{
			// Walks down past disabled rows; running off the end steps back once to the last row.
			do {
				_currentItem++;
			} while (_currentItem < _menuItems.Length && !_menuItemsEnabled [_currentItem]);

			if (_currentItem >= _menuItems.Length) 
			{
				do {
					_currentItem--;
				} while (_currentItem >= _menuItems.Length && !_menuItemsEnabled [_currentItem]);
			}
		}
		else
		{
			_showingSplash = false;
		}
	}
	
	public void Input_Left()
	{
		if( _showingSplash )
		{
			_showingSplash = false;
		}
	}
	
	public void Input_Right()
	{
		if( _showingSplash )
		{
			_showingSplash = false;
		}
	}
	
	public void Input_Activate()
	{
		if( enabled )
		{
			if( !_showingSplash )
			{
				SelectCurrentItem();
			}
			else
			{
				_showingSplash = false;
			}
		}
	}
	
	public void Input_Back()
	{
		if( enabled && !_showingSplash)
		{
			_showingSplash = true;
		}
		else
		{
			_showingSplash = false;
		}
	}

	#endregion

}
