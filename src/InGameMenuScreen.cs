/*
 * Runs the pause menu: a centred box with resume, options and save-and-exit rows, driven by Input_
 * messages with the names MenuInputController sends. Start sizes the box from the row count and
 * stacks the rows inside it. OnEnable moves the highlight back to the first row each time the menu
 * opens, and Input_Activate acts on the highlighted row's text.
 */
using UnityEngine;

/// <summary>
/// In game menu screen.
/// </summary>
public class InGameMenuScreen : GameScreen 
{
	#region Editor Properties
	#endregion

	#region Private Data Members

	Rect _rectBox;
	
	Rect[] _rectsMenuItems;

	string[] _menuItems = new string[] {"resume", "options", "save and exit"};

	int _currentItem;
	#endregion
	
	#region Properties

	public GameObject OptionsScreen;
	#endregion

	#region Public Methods

	protected override void Start()
	{
		base.Start();

		float itemHeight = GUIState.MenuFontSize * 1.5f;
		// Leaves room for every row plus SmallSpace above and below; the box is then centred
		// vertically on that height.
		float boxHeight = itemHeight * _menuItems.Length + GUIState.SmallSpace * 2;

		_rectBox = new Rect(
			GUIState.ScreenX + GUIState.ScreenWidth / 3,
			GUIState.ScreenY + GUIState.ScreenHeight / 2 - boxHeight / 2,
			GUIState.ScreenWidth / 3,
			boxHeight);

		// set the items
		_rectsMenuItems = new Rect[_menuItems.Length];
		float currentY = _rectBox.y + GUIState.SmallSpace;
		for(int i = 0; i < _rectsMenuItems.Length; ++i)
		{
			_rectsMenuItems[i] = new Rect(_rectBox.x, currentY, _rectBox.width, itemHeight);
			currentY += itemHeight;
		}

		_currentItem = 0;
	}

	void OnEnable()
	{
		_currentItem = 0;
	}

	protected override void OnGUI()
	{
		base.OnGUI ();

		GUI.Box(_rectBox, string.Empty);

		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.skin.label.fontSize = GUIState.MenuFontSize;

		// Only the highlighted row changes text colour, and white is restored right after so later
		// labels are unaffected.
		for(int i = 0; i < _menuItems.Length; ++i)
		{
			if(_currentItem == i)
			{
				GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
			}
			
			GUI.Label(_rectsMenuItems[i], _menuItems[i]);

			if(_currentItem == i)
			{
				GUI.skin.label.normal.textColor = Color.white;
			}
		}
		
		GUIState.ResetLabel();

	}

	public void Input_Up()
	{
		// Up and Down clamp at the ends rather than wrapping.
		_currentItem--;

		if( _currentItem < 0 )
		{
			_currentItem = 0;
		}
	}

	public void Input_Down()
	{
		_currentItem++;
		
		if( _currentItem >= _menuItems.Length )
		{
			_currentItem = _menuItems.Length - 1;
		}
	}

	public void Input_Activate()
	{
		string menuItem = _menuItems[_currentItem];
		// Dispatch compares against the _menuItems strings, so renaming a row means changing both
		// places.
		if (menuItem == "resume")
		{
			GameState.ToggleInGameMenu();
        } 
		else if (menuItem == "options") 
		{
			ShowOptions();
        } 
		else if (menuItem == "save and exit") 
		{
			// Sets normal game speed directly, because this path leaves without going through
			// ToggleInGameMenu.
			Time.timeScale = 1.0f;
			GameState.SaveAndExit();
		}
	}

	public void Input_Back()
	{
		GameState.ToggleInGameMenu();
	}
	
	#endregion

	#region Private Methods
	
	void ShowOptions()
	{
		// Hands control to the options screen by swapping which object is active.
		OptionsScreen.SetActive(true);

		gameObject.SetActive(false);
	}
	#endregion

}
