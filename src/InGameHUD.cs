/*
 * Draws the player's power bar and a counting score in the lower right of the game area. Awake
 * lays out a border rect and a score row beneath it and caches the player's Power component.
 * UpdateUI, called from other code, sets the bar's target width and starts the score count. Update
 * eases the drawn width toward that target and steps the shown score toward GameState.Score, and
 * OnGUI paints fill, border and score.
 */
using UnityEngine;

/// <summary>
/// In game HUD.
/// </summary>
public class InGameHUD : MonoBehaviour 
{
	#region Editor Properties

	/// <summary>
	/// Height for an 800-pixel-wide game area; Awake scales it to the real width.
	/// </summary>
	public float PowerBarHeight = 10f;

	public Color PowerBarColor = new Color(0.3f, 0.6f, 0f);
	
	public Color PowerBarFilledColor = new Color(0f, 1f, 0f);

	/// <summary>
	/// Pixels per second the bar grows; Update shrinks it three times as fast.
	/// </summary>
	public float PowerBarFillSpeed = 15f;
	
	public Transform PowerBarPositionEmpty;
	
	public Transform PowerBarPositionFull;
	
	public Texture2D GuiTexture;

	public Color ScoreColor = new Color(1f, 0.5f, 0.5f);

	public int ScoreIncrementPerFrame = 1;
	#endregion

	#region Private Data Members
	
	Rect _currentGuiRect;

	Rect _rectBorder;

	Vector2 _powerBarGuiPosition;

	float _powerBarTotalWidth;

	float _powerBarDesiredWidth;

	float _powerBarCurrentWidth;
 
	Color _powerBarCurrentColor;

	Power _playerPower;
	
	Rect _rectScore;
	
	int _currentScore;
	
	bool _shouldUpdateScore;

	#endregion
	
	#region Properties
	#endregion

	#region Public Methods

	void Awake()
	{
		// Example: PowerBarHeight 10 on a 1600-wide area gives a 20-pixel bar.
		float barHeightRatio = PowerBarHeight * GUIState.ScreenWidth / 800.0f;

		float borderY = GUIState.ScreenY + GUIState.ScreenHeight * 5.0f / 6.0f;
		// The bar sits two thirds across and five sixths down the game area and spans a quarter of
		// its width.
		_rectBorder = new Rect(
			GUIState.ScreenX + GUIState.ScreenWidth * 4.0f / 6.0f, 
			borderY, 
			GUIState.ScreenWidth / 4.0f, 
			barHeightRatio);

		_powerBarTotalWidth = _rectBorder.width;
		
		_powerBarCurrentColor = PowerBarColor;

		// UpdateUI reads this component, so the player must carry a Power component by the time
		// Awake runs.
		_playerPower = GameState.Player.GetComponent<Power>();

		_rectScore = new Rect(_rectBorder.x, _rectBorder.y + _rectBorder.height, _rectBorder.width,_rectBorder.height);
		_currentScore = 0;
		_shouldUpdateScore = false;
	}

	/// <summary>
	/// Unity update function
	/// </summary>
	void Update()
	{
		if(_powerBarCurrentWidth < _powerBarDesiredWidth)
		{
			// fill the bar
			_powerBarCurrentWidth += Time.deltaTime * PowerBarFillSpeed;

			if( _powerBarCurrentWidth > _powerBarDesiredWidth )
			{
				_powerBarCurrentWidth = _powerBarDesiredWidth;
			}

			// The fill rect is rebuilt only while the width is moving; once it settles the last
			// rect is reused.
			_currentGuiRect = new Rect(_rectBorder.x, _rectBorder.y, _powerBarCurrentWidth, _rectBorder.height);
		}
		else if(_powerBarCurrentWidth > _powerBarDesiredWidth)
		{
			// empty the bar
			_powerBarCurrentWidth -= Time.deltaTime * PowerBarFillSpeed * 3f;

			if( _powerBarCurrentWidth < _powerBarDesiredWidth )
			{
				_powerBarCurrentWidth = _powerBarDesiredWidth;
			}

			_currentGuiRect = new Rect(_rectBorder.x, _rectBorder.y, _powerBarCurrentWidth, _rectBorder.height);
		}

		// check if we can update the score
		if( _shouldUpdateScore )
		{
			// Example with increment 2 and target 3: the shown score goes 0, 2, 4, then the else
			// branch sets 3 and stops counting.
			if( _currentScore < GameState.Score )
			{
				// increment the score and check again
				_currentScore += ScoreIncrementPerFrame;
			}
			else
			{
				_currentScore = GameState.Score;
				_shouldUpdateScore = false;
			}
		}
	}

	/// <summary>
	/// Unity GUI function
	/// </summary>
	void OnGUI()
	{
		GUI.depth = 10;
		GUI.skin = GUIState.GuiSkin;

		// Until UpdateUI sets a target the width stays 0, so only the empty border is drawn.
		if(_powerBarCurrentWidth > 0)
		{
			GUI.color = _powerBarCurrentColor;			
			GUI.DrawTexture(_currentGuiRect, GuiTexture);
			GUI.color = Color.white;
		}

		// Drawn after the fill so the frame sits on top of it.
		GUI.Box(_rectBorder, string.Empty);

		// draw score
		GUI.skin.label.fontSize = GUIState.MenuFontSize;
		GUI.color = ScoreColor;
		GUI.skin.label.alignment = TextAnchor.MiddleLeft;
		GUI.Label(_rectScore, "score:");
		GUI.skin.label.alignment = TextAnchor.MiddleRight;
		GUI.Label(_rectScore, _currentScore.ToString());
		GUI.color = Color.white;		

		GUIState.ResetLabel();
	}

	/// <summary>
	/// Sets the current score.
	/// </summary>
	public void SetCurrentScore(int value)
	{
		_currentScore = value;
	}

	/// <summary>
	/// Updates the UI.
	/// </summary>
	public void UpdateUI()
	{
		// CurrentPower acts as a fraction of the full width, e.g. 0.5 of a 200-pixel bar targets
		// 100.
		_powerBarDesiredWidth = _playerPower.CurrentPower * _powerBarTotalWidth;

		if (_playerPower.IsFull) 
		{
			_powerBarCurrentColor = PowerBarFilledColor;
			// A full bar jumps straight to full width in the filled colour instead of easing
			// there.
			_powerBarCurrentWidth = _powerBarDesiredWidth;

			_currentGuiRect = new Rect(_rectBorder.x, _rectBorder.y, _powerBarCurrentWidth, _rectBorder.height);
		}
		else if (_playerPower.IsEmpty) 
		{
			_powerBarCurrentColor = PowerBarColor;
		}

		_shouldUpdateScore = true;
	}

	#endregion
}
