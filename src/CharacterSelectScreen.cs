/*
 * Runs the character-selection menu. Start lays out every GUI rectangle inside GUIState's screen
 * area and cuts two sprite-sized textures from each character's sprite sheet: an unlocked look and
 * a locked look. Left and right input move _currentIndex with wraparound and skip locked
 * characters. UpdateSelectedCharacter then swaps the preview instance and recomputes the name, the
 * special name, the stat bars and the selector. OnGUI only draws these cached values each frame.
 * Activating disables the menu input, records the choice and plays the character's selection
 * sound. Update reloads the current level once that sound's length has elapsed.
 */
using UnityEngine;

[RequireComponent(typeof(MenuInputController))]
public class CharacterSelectScreen : MonoBehaviour
{
	/// <summary>
	/// Filled from GameState.Characters in Start. Index i is cast to CharacterName throughout, so
	/// this array's order must match the enum's order.
	/// </summary>
	private GameObject[] Characters;

	public GameObject SelectedCharacter;
	public Texture2D Selector;
	public Texture2D StatBar;

	public int MaxHealth;
	public int MaxDamage;
	public int MaxJump;
	public float MaxAttackSpeed;
	public float MaxRunSpeed;

	private string _currentName = string.Empty;
	private string _currentSpecialName = string.Empty;
	/// <summary>
	/// The label order fixes the meaning of stat indices 0 to 4 in UpdateSelectedCharacter. The
	/// last label, "special", shows text instead of a bar.
	/// </summary>
	private string[] _statLabels = { "health", "damage", "attack speed", "run speed", "jump", "special" };

	private Rect _rectTitle;
	private Rect _rectCurrentCharacter;
	private Rect _rectName;
	private Rect _rectSelector;
	private Rect[] _rectsStats;
	private Rect[] _rectsStatLabels;
	private Rect _rectDescription;
	private Rect _rectSpecial;

	private Rect[] _rectsCharacters;

	private Texture2D[] _standingTextures;
	private Texture2D[] _silhouetteTextures;

	private int _spriteWidth;
	private int _spriteHeight;
	/// <summary>
	/// Sets the pixel block cut from each sprite texture, and its aspect ratio also sets the height
	/// of the icons.
	/// </summary>
	public Vector2 SpriteDimensions = new Vector2(160, 160);
	private int _currentIndex;

	public float TimeBetweenInputs = 0.5f;

	/// <summary>
	/// Same length as _rectsStats, and each entry is recomputed from that base rect whenever the
	/// selection changes.
	/// </summary>
	private Rect[] _rectsCurrentStats;

	/// <summary>
	/// These three fields drive the delayed reload after a character is chosen. _timer accumulates
	/// until it reaches _audioLength.
	/// </summary>
	private bool _isPlayingAudio;
	private float _timer;
	private float _audioLength;

	private void Start()
	{
		Characters = GameState.Characters;

		// create rects
		_rectTitle = new Rect(GUIState.ScreenX,
		                      GUIState.ScreenY + GUIState.ScreenHeight / 10f,
		                      GUIState.ScreenWidth,
		                      GUIState.TitleFontSize);

		_rectName = new Rect(GUIState.ScreenX,
		                     GUIState.ScreenY + GUIState.ScreenHeight / 2f,
		                     GUIState.ScreenWidth,
		                     GUIState.TitleFontSize);

		_rectsStatLabels = new Rect[_statLabels.Length];
		_rectsStats = new Rect[_statLabels.Length - 1]; // very last one is special, no bar
		var spaceX = GUIState.RegularFontSize / 2;
		for (var i = 0; i < _rectsStatLabels.Length; i++)
		{
			// Rows start one title line below the name and are 1.5 regular lines apart. For
			// example, a RegularFontSize of 20 puts the rows 30 px apart.
			_rectsStatLabels[i] = new Rect(GUIState.ScreenX - spaceX * 0.5f,
			                               GUIState.ScreenY +
			                               GUIState.ScreenHeight / 2f +
			                               +GUIState.TitleFontSize +
			                               i * (GUIState.RegularFontSize * 1.5f),
			                               _rectName.width / 2f,
			                               GUIState.RegularFontSize * 1.5f);
		}

		for (var i = 0; i < _rectsStats.Length; i++)
		{
			// Each bar sits right of its label after a spaceX gap and is dropped a third of a font
			// size. Its full width, half a label's width, represents a maxed stat.
			_rectsStats[i] = new Rect(_rectsStatLabels[i].x + _rectsStatLabels[i].width + spaceX,
			                          _rectsStatLabels[i].y + GUIState.RegularFontSize / 3,
			                          _rectsStatLabels[i].width / 2f,
			                          GUIState.RegularFontSize);
		}

		_rectsCurrentStats = new Rect[_statLabels.Length - 1];

		// The "special" label is the last; its text area is twice a label's width.
		var specialIndex = _rectsStatLabels.Length - 1;
		_rectSpecial = new Rect(_rectsStatLabels[specialIndex].x +
		                        _rectsStatLabels[specialIndex].width +
		                        spaceX,
		                        _rectsStatLabels[specialIndex].y,
		                        _rectsStatLabels[specialIndex].width * 2,
		                        _rectsStatLabels[specialIndex].height);

		// get sprite widths
		_spriteWidth = (int) SpriteDimensions.x;
		_spriteHeight = (int) SpriteDimensions.y;

		// create textures
		_silhouetteTextures = new Texture2D[Characters.Length];
		_standingTextures = new Texture2D[Characters.Length];

		for (var i = 0; i < Characters.Length; i++)
		{
			// get source texture
			Texture2D tex = Characters[i].GetComponent<SpriteRenderer>().sprite.texture;

			// Texture GetPixels counts y from the bottom, so this block is the sheet's bottom-left
			// corner. The sheet must be readable and at least SpriteDimensions in size.
			_silhouetteTextures[i] = new Texture2D(_spriteWidth, _spriteHeight);
			_silhouetteTextures[i].SetPixels(tex.GetPixels(0, 0, _spriteWidth, _spriteHeight));
			_silhouetteTextures[i].Apply();

			_standingTextures[i] = new Texture2D(_spriteWidth, _spriteHeight);
			// The unlocked look comes from the top-left block of the same sheet.
			_standingTextures[i].SetPixels(tex.GetPixels(0, tex.height - _spriteHeight, _spriteWidth, _spriteHeight));
			_standingTextures[i].Apply();
		}

		// create character rects
		_rectsCharacters = new Rect[Characters.Length];

		var bottomY = GUIState.ScreenY + GUIState.ScreenHeight / 3.5f;
		var ratioHeightToWidth = (float) _spriteHeight / _spriteWidth;
		var charWidth = GUIState.ScreenWidth / 10f;
		var charHeight = charWidth * ratioHeightToWidth;
		var spacerWidth = charWidth / 5f;

		// Subtracting 3 widths plus 2.5 spacers centres a row of six icons. With a ScreenWidth of
		// 1000, charWidth is 100 and the spacer is 20. The row then starts 150 px in and ends at
		// 150 + 5×120 + 100 = 850, which is centred.
		var startX = GUIState.ScreenX +
		             GUIState.ScreenWidth / 2f +
		             -(charWidth * 3 + spacerWidth * 2.5f);

		for (var i = 0; i < _rectsCharacters.Length; i++)
		{
			var x = startX + i * (charWidth + spacerWidth);
			_rectsCharacters[i] = new Rect(x,
			                               bottomY,
			                               charWidth,
			                               charHeight);
		}

		// _currentIndex starts at 0, so character 0 is previewed first whether or not it is
		// unlocked.
		UpdateSelectedCharacter(_currentIndex);

		_isPlayingAudio = false;
		_timer = 0;
	}

	public void Input_Left()
	{
		// The do-while always moves at least one step, then keeps stepping past locked characters,
		// wrapping to the last index below 0.
		do
		{
			_currentIndex--;

			if (_currentIndex < 0)
			{
				_currentIndex = Characters.Length - 1;
			}
		} while (!GameState.IsCharacterUnlocked((CharacterName) _currentIndex));

		UpdateSelectedCharacter(_currentIndex);
	}

	public void Input_Right()
	{
		do
		{
			_currentIndex++;

			// Stepping past the last index wraps to 0, mirroring Input_Left.
			if (_currentIndex > Characters.Length - 1)
			{
				_currentIndex = 0;
			}
		} while (!GameState.IsCharacterUnlocked((CharacterName) _currentIndex));

		UpdateSelectedCharacter(_currentIndex);
	}

	public void Input_Activate()
	{
		// Disabling the controller stops further navigation while the selection sound plays and
		// the reload waits.
		GetComponent<MenuInputController>().enabled = false;
		GameState.SelectCharacter((CharacterName) _currentIndex);

		GameState.PlaySound(Characters[_currentIndex].GetComponent<CharacterMovementController>().SelectionSound);
		_audioLength = Characters[_currentIndex].GetComponent<CharacterMovementController>().SelectionSound.length;
		_isPlayingAudio = true;
	}

	private void Update()
	{
		// The timer uses scaled deltaTime, so the wait before reloading follows Time.timeScale.
		if (_isPlayingAudio)
		{
			_timer += Time.deltaTime;

			if (_timer >= _audioLength)
			{
				GameState.ReloadCurrentLevel(false);
			}
		}
	}

	void OnGUI()
	{
		GUI.skin = GUIState.GuiSkin;

		GUI.skin.label.alignment = TextAnchor.UpperCenter;
		GUI.skin.label.fontSize = GUIState.TitleFontSize;
		GUI.Label(_rectTitle, "select character");

		for (var i = 0; i < _rectsCharacters.Length; i++)
		{
			// Unlocked characters get the top-left crop, and locked ones get the bottom-left crop
			// cut in Start.
			if (GameState.IsCharacterUnlocked((CharacterName) i))
			{
				GUI.DrawTexture(_rectsCharacters[i], _standingTextures[i]);
			}
			else
			{
				GUI.DrawTexture(_rectsCharacters[i], _silhouetteTextures[i]);
			}
		}

		// _rectSelector equals the current character's icon rect, so the selector texture overlays
		// that icon.
		GUI.DrawTexture(_rectSelector, Selector);

		GUI.Label(_rectName, _currentName);

		GUI.skin.label.fontSize = GUIState.RegularFontSize;
		GUI.skin.label.alignment = TextAnchor.UpperRight;
		for (var i = 0; i < _statLabels.Length; i++)
		{
			GUI.Label(_rectsStatLabels[i], _statLabels[i] + ":");
		}

		for (var i = 0; i < _rectsCurrentStats.Length; i++)
		{
			GUI.DrawTexture(_rectsCurrentStats[i], StatBar);
		}

		GUI.skin.label.alignment = TextAnchor.UpperLeft;
		GUI.Label(_rectSpecial, _currentSpecialName.ToLower());

		GUIState.ResetLabel();
	}

	private void UpdateSelectedCharacter(int index)
	{
		// The new preview takes the previous instance's position, so SelectedCharacter must
		// already be assigned before Start.
		var selectedCharacterPos = SelectedCharacter.transform.position;
		Destroy(SelectedCharacter);

		SelectedCharacter = Instantiate(Characters[index], selectedCharacterPos, Quaternion.identity) as GameObject;
		var components = SelectedCharacter.GetComponents<MonoBehaviour>();

		// only enable Animator and SpriteRenderer components
		foreach (var component in components)
		{
			// Animator and SpriteRenderer are not MonoBehaviours, so this loop leaves them alone.
			// The lines below set them explicitly, and zero gravity keeps the still-simulated
			// Rigidbody2D from dropping the preview.
			component.enabled = false;
		}

		SelectedCharacter.GetComponent<Animator>().enabled = true;
		SelectedCharacter.GetComponent<SpriteRenderer>().enabled = true;
		SelectedCharacter.GetComponent<Rigidbody2D>().gravityScale = 0;
		SelectedCharacter.GetComponent<Animator>().SetFloat("Speed", 1f);

		_currentName = SelectedCharacter.name;
		// The name is cut after the first underscore, and the Instantiate suffix is removed. For
		// example, "03_Hero(Clone)" becomes "Hero(Clone)" and then "Hero". With no underscore,
		// IndexOf gives -1 and the whole name is kept.
		_currentName = _currentName.Substring(_currentName.IndexOf('_') + 1);
		if (_currentName.Contains("(Clone)"))
		{
			_currentName = _currentName.Substring(0, _currentName.IndexOf("(Clone)"));
		}

		_currentSpecialName = SelectedCharacter.GetComponent<CharacterAttackController>().SpecialAttackName;

		// Each bar's width is the base width times the stat divided by its Max field. For example,
		// 150 health against a MaxHealth of 200 fills 0.75 of the bar. Stats above the maximum
		// extend past the base width.
		_rectsCurrentStats[0] = ConstructStatBar(_rectsStats[0],
		                                         (float) SelectedCharacter.GetComponent<Health>().MaxHealth /
		                                         MaxHealth);

		_rectsCurrentStats[1] = ConstructStatBar(_rectsStats[1],
		                                         (float) SelectedCharacter.GetComponent<CharacterAttackController>().
		                                                                   AttackDamage / MaxDamage);

		_rectsCurrentStats[2] = ConstructStatBar(_rectsStats[2],
		                                         SelectedCharacter.GetComponent<CharacterAttackController>().
		                                                           AttackSpeed / MaxAttackSpeed);

		_rectsCurrentStats[3] = ConstructStatBar(_rectsStats[3],
		                                         SelectedCharacter.GetComponent<CharacterMovementController>().
		                                                           GetMaxSpeed() / MaxRunSpeed);

		_rectsCurrentStats[4] = ConstructStatBar(_rectsStats[4],
		                                         SelectedCharacter.GetComponent<CharacterMovementController>().
		                                                           GetJumpForce() / MaxJump);

		_rectSelector = _rectsCharacters[index];
	}

	private Rect ConstructStatBar(Rect baseRect, float percentFill)
	{
		// Only the width is scaled. Position and height stay those of the base rect, so bars stay
		// left-aligned.
		return new Rect(baseRect.x,
		                baseRect.y,
		                baseRect.width * percentFill,
		                baseRect.height);
	}
}
