/*
 * Runs the options box: two settings, sound and gamma, each holding a value from 0 to 10, plus a
 * back row. Start lays out a label column and a value column and loads the current values from
 * GameState. Left and Right change the highlighted setting and write it straight back to
 * GameState. Leaving through the back row or the Back input saves the options and reactivates
 * PreviousScreen.
 */
using UnityEngine;

/// <summary>
/// Options screen.
/// </summary>
public class OptionsScreen : GameScreen 
{
	#region Editor Properties
	#endregion

	#region Private Data Members

	Rect _rectBox;

	string[] _menuItems = new string[] {"sound", "gamma", "back"};
	
	/// <summary>
	/// Entries line up with the first entries of _menuItems; these initial values only size the
	/// value column, and Start replaces them with GameState's.
	/// </summary>
	int[] _menuValues = new int[] {10, 5};

	Rect[] _rectsMenuItems;

	Rect[] _rectsMenuValues;

	int _currentItem;
	#endregion

	#region Properties

	public GameObject PreviousScreen;
	#endregion

	#region Public Methods
	
	protected override void Start()
	{
		base.Start();

		float itemHeight = GUIState.MenuFontSize * 1.5f;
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
			// Labels take the left three fifths of the box and are drawn right-aligned, so each
			// label's colon meets its value.
			_rectsMenuItems[i] = new Rect(_rectBox.x, currentY, _rectBox.width * 3.0f / 5.0f, itemHeight);
			currentY += itemHeight;
		}

		_rectsMenuValues = new Rect[_menuValues.Length];
		currentY = _rectsMenuItems[0].y;
		for(int i = 0; i < _rectsMenuValues.Length; ++i)
		{
			// Value cells fill the remaining two fifths, on the same row as their label.
			_rectsMenuValues[i] = new Rect(_rectsMenuItems[i].x + _rectsMenuItems[i].width, currentY, _rectBox.width - _rectsMenuItems[i].width, _rectsMenuItems[i].height);
			currentY += itemHeight;
		}

		_currentItem = 0;

		// Loaded after the layout because only the array length matters for sizing.
		_menuValues = new int[] { GameState.Volume, GameState.Brightness };
	}

	void OnEnable()
	{
		_currentItem = 0;
	}

	protected override void OnGUI()
	{
		base.OnGUI ();

		GUI.Box(_rectBox, string.Empty);

		GUI.skin.label.alignment = TextAnchor.UpperRight;
		GUI.skin.label.fontSize = GUIState.MenuFontSize;
		
		// Rows that have a value get a colon; the rows after them, here only back, are drawn
		// plain.
		for(int i = 0; i < _menuValues.Length; ++i)
		{
			if(_currentItem == i)
			{
				GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
			}
			
			GUI.Label(_rectsMenuItems[i], _menuItems[i] + ": ");
			
			if(_currentItem == i)
			{
				GUI.skin.label.normal.textColor = Color.white;
			}
		}

		for(int i = _menuValues.Length; i < _menuItems.Length; ++i)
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

		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		for(int i = 0; i < _menuValues.Length; ++i)
		{
			if(_currentItem == i)
			{
				GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
			}
			
			GUI.Label(_rectsMenuValues[i], _menuValues[i].ToString());
			
			if(_currentItem == i)
			{
				GUI.skin.label.normal.textColor = Color.white;
			}
		}
	}

	public void Input_Up()
	{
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

	public void Input_Left()
	{
		// On the back row no case matches, so Left does nothing.
		switch(_menuItems[_currentItem])
		{
			case "sound":
				ChangeSoundValue(-1);
				break;
			case "gamma":
				ChangeGammaValue(-1);
				break;
		}
	}
	
	public void Input_Right()
	{
		switch(_menuItems[_currentItem])
		{
			case "sound":
				ChangeSoundValue(1);
				break;
			case "gamma":
				ChangeGammaValue(1);
				break;
		}
	}
	
	public void Input_Activate()
	{
		// Only the back row reacts to activation; the settings change through Left and Right.
		switch(_menuItems[_currentItem])
		{
			case "back":
				GoBack();
				break;
		}
	}
	
	public void Input_Back()
	{
		GoBack();
	}

	
	#endregion

	#region Private Methods
	
	void ChangeSoundValue(int delta)
	{
		// Clamped to 0..10, e.g. sound at 10 plus 1 stays 10 and GameState.Volume is written
		// again.
		_menuValues[0] = Mathf.Clamp(_menuValues[0] + delta, 0, 10);
		GameState.Volume = _menuValues[0];
	}

	void ChangeGammaValue(int delta)
	{
		_menuValues[1] = Mathf.Clamp(_menuValues[1] + delta, 0, 10);
		GameState.Brightness = _menuValues[1];
	}

	void GoBack()
	{
		// Options are saved on every exit from this screen, since value changes only update
		// GameState.
		SaveLoadController.SaveOptions();

		// Returns to whichever object PreviousScreen references and hides this one.
		PreviousScreen.SetActive(true);
		gameObject.SetActive(false);
	}
	#endregion

}
