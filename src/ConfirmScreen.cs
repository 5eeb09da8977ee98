/*
 * Shows a modal yes/no dialog. Show stores a title and two callbacks and enables the component,
 * and OnEnable then resets the highlight and the input delay. Update counts unscaled time, so the
 * delay also elapses while Time.timeScale is zero. Until the delay elapses, Activate is ignored,
 * while Up, Down and Back still work. Picking an item or pressing Back disables the component
 * before running the matching callback. The layout is computed once in Start.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(MenuInputController))]
public class ConfirmScreen : GameScreen
{
	private Rect _rectBox;
	private Rect _rectTitle;
	private Rect[] _rectsMenuItems;
	private int _currentItem;

	public float InputDelay = 0.3f;
	private float _timerInput;
	private bool _acceptInput;

	private string[] _menuItems = {"yes", "no"};
	private string _title;

	private Action _confirmFunction;
	private Action _cancelFunction;

	protected override void Start()
	{
		_rectBox = new Rect(GUIState.ScreenX + GUIState.ScreenWidth / 4f,
		                    GUIState.ScreenY + GUIState.ScreenHeight / 5f,
		                    GUIState.ScreenWidth / 2f,
		                    GUIState.ScreenHeight / 3f);

		var nextY = _rectBox.y + GUIState.SmallSpace;
		_rectTitle = new Rect(_rectBox.x + GUIState.SmallSpace,
		                      nextY,
		                      _rectBox.width - GUIState.SmallSpace * 2,
		                      GUIState.MenuFontSize * 3);
		// The title area is three menu-font lines tall, and the items start directly below it.
		nextY += GUIState.MenuFontSize * 3;

		_rectsMenuItems = new Rect[_menuItems.Length];
		for (var i = 0; i < _rectsMenuItems.Length; i++)
		{
			_rectsMenuItems[i] = new Rect(_rectBox.x,
			                              nextY,
			                              _rectBox.width,
			                              GUIState.MenuFontSize * 1.5f);

			nextY += GUIState.MenuFontSize * 1.2f;
		}

		_currentItem = 0;
	}

	void OnEnable()
	{
		_timerInput = 0f;
		_acceptInput = false;
		_currentItem = 0;
	}

	private void Update()
	{
		if (!_acceptInput)
		{
			_timerInput += Time.unscaledDeltaTime;

			if (_timerInput >= InputDelay)
			{
				_acceptInput = true;
			}
		}
	}

	protected override void OnGUI()
	{
		base.OnGUI();

		GUI.Box(_rectBox, string.Empty);

		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.skin.label.fontSize = GUIState.MenuFontSize;
		GUI.Label(_rectTitle, _title);

		for (var i = 0; i < _menuItems.Length; i++)
		{
			if (_currentItem == i)
			{
				// The highlight colour applies only to the current item, and the colour is set
				// back to white right after that item is drawn.
				GUI.skin.label.normal.textColor = GUIState.SelectedItemColor;
			}

			GUI.Label(_rectsMenuItems[i], _menuItems[i]);

			if (_currentItem == i)
			{
				GUI.skin.label.normal.textColor = Color.white;
			}
		}

		GUIState.ResetLabel();
	}

	public void Input_Up()
	{
		if (!enabled)
		{
			return;
		}

		if (_currentItem > 0)
		{
			_currentItem--;
		}
	}

	public void Input_Down()
	{
		if (!enabled)
		{
			return;
		}

		if (_currentItem < _menuItems.Length - 1)
		{
			_currentItem++;
		}
	}

	public void Input_Activate()
	{
		if (!enabled || !_acceptInput)
		{
			return;
		}

		if (_currentItem == 0)
		{
			// Disabling before the callback runs lets the callback call Show again to reopen the
			// dialog.
			enabled = false;
			_confirmFunction();
		}
		else if (_currentItem == 1)
		{
			enabled = false;
			_cancelFunction();
		}
	}

	public void Input_Back()
	{
		if (!enabled)
		{
			return;
		}

		enabled = false;
		_cancelFunction();
	}

	public void Show(string title, Action confirmFunction, Action cancelFunction)
	{
		_title = title;
		_confirmFunction = confirmFunction;
		_cancelFunction = cancelFunction;
		enabled = true;
	}

	public void Show(string title, Action confirmFunction, Action cancelFunction, string confirmText, string cancelText)
	{
		// The replacement texts stay in _menuItems, so later calls to the three-argument Show keep
		// them.
		_menuItems[0] = confirmText;
		_menuItems[1] = cancelText;

		Show(title, confirmFunction, cancelFunction);
	}
}
