/*
 * Sets up each scene. Awake spawns the selected character and, if a state was saved, moves it and
 * the camera's x to the remembered position. It then registers player and camera with GameState,
 * starts a fade-in and reports the level as loaded. Update and OnGUI draw a full-screen texture
 * whose colour ramps over FadeDuration. Fading out slows game time and calls a callback at the
 * end, which GameState.LoadLevel uses to switch scenes.
 */
using UnityEngine;

public class Level : MonoBehaviour {
	public bool IsMajorLevel;

	public MajorLevel MajorLevelName = MajorLevel.Level1;

	// transition variables
	public GameObject DeathScreen;
	public Transform PlayerSpawnpoint;
	public AudioClip BGMusic;
	public AudioClip IntroSound;

	public float FadeDuration;
	public Texture2D FadeTexture;
	public float FadeTimeScale = 0.1f;

	public GameObject InGameMenu;

	public EnemySpawnController EnemySpawner;

	// private vars
	private System.Action _postFadeAction;
	private bool _isFading = true;
	private bool _isFadingOut;
	private float _fadeTimer;
	private Rect _fadeRect;
	private Color _currentFadeColor;

	void Awake () {
		GameObject player = (GameObject)Instantiate(GameState.SelectedCharacter, PlayerSpawnpoint.position, Quaternion.identity);

		// if there is a saved state, move player to there
		if (GameState.LevelStateSaved) {
			player.transform.position = GameState.RememberedPosition;
			// Only the camera's x follows the player; its y and z are kept.
			Camera.main.transform.position = new Vector3(player.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z);
			if (EnemySpawner != null) {
				EnemySpawner.NumToSpawnAtLoad = GameState.NumOfSpawnedEnemies;
			}
		}

		// register player
		GameState.Player = player;

		// register camera
		GameState.SetCamera(Camera.main.GetComponent<CameraFollow>());

		// update hud when power bar is updated
		player.GetComponent<Power>().InGameHUD = Camera.main.GetComponent<InGameHUD>();

		// first set up fade stuff
		_fadeRect = new Rect(GUIState.ScreenX, GUIState.ScreenY, GUIState.ScreenWidth, GUIState.ScreenHeight);
		_fadeTimer = 0f;
		FadeIn();

		// let game state know we are done loading
		GameState.DoneLoadingLevel(this);
	}

	void Start() {
		// start with saved health
		if (GameState.CurrentHealth > 0) {
			GameState.Player.GetComponent<Health>().SetCurrentHealth(GameState.CurrentHealth);
		}
		GameState.Player.GetComponent<Power>().SetCurrentPower(GameState.CurrentPower);
		Camera.main.GetComponent<InGameHUD>().SetCurrentScore(GameState.Score);
	}

	void Update() {
		// update fade color
		if (_isFading) {
			// Time.deltaTime is already scaled, so the duration is scaled to match. With
			// FadeDuration 1 and FadeTimeScale 0.1, the fade-out ends at 0.1 scaled seconds, which
			// is about one real second.
			float divisor = _fadeTimer / (FadeDuration * Time.timeScale);
			if (!_isFadingOut) {
				// Fade-in runs this ratio from 1 to 0 and fade-out runs it from 0 to 1. All four
				// colour channels use the same value.
				divisor = 1f - divisor;
			}

			_currentFadeColor = new Color(divisor, divisor, divisor, divisor);
			_fadeTimer += Time.deltaTime;
			if (_fadeTimer >= FadeDuration * Time.timeScale) {
				if (_isFadingOut) {
					// Time is restored before the callback so the loaded scene does not start
					// slowed.
					Time.timeScale = 1f;
					_isFadingOut = false;
					_postFadeAction();
				} else {
					_isFading = false;
					_fadeTimer = 0f;
				}
			}
		}
	}

	void OnGUI() {
		if (_isFading) {
			GUI.color = _currentFadeColor;
			GUI.DrawTexture(_fadeRect, FadeTexture);
		}
	}

	// called when exiting
	public void FadeOut(System.Action postFadeAction) {
		_fadeTimer = 0f;
		_isFading = true;
		_isFadingOut = true;
		_postFadeAction = postFadeAction;
		// Game time slows for the fade-out, and Update measures the fade length in this slowed
		// time.
		Time.timeScale = FadeTimeScale;
	}

	// called when loading in
	public void FadeIn() {
		_fadeTimer = 0f;
		_isFading = true;
		_isFadingOut = false;
	}

	public void ShowDeathScreen() {
		DeathScreen.SetActive(true);
	}

	public void ToggleInGameMenu() {
		InGameMenu.SetActive(!InGameMenu.activeSelf);
		// While the menu is open, input is disabled and time stops at 0. Closing the menu
		// re-enables input and restores time to 1.
		GameState.Player.GetComponent<CharacterInputController>().enabled = !InGameMenu.activeSelf;
		if (InGameMenu.activeSelf) {
			Time.timeScale = 0f;
		} else {
			Time.timeScale = 1f;
		}
	}
}
