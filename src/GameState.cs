/*
 * Holds static game state that lasts across scene loads: the selected character, health, power,
 * score, unlocked areas and characters, collected items, records of spawned objects, and options.
 * Initialize must run before anything touches the dictionaries or lists. Each level registers
 * itself through DoneLoadingLevel and the camera through SetCamera. Faded loads, score changes,
 * screen shakes and ToggleInGameMenu all use those references, so a level must have loaded first.
 * Loading with a remembered position sets a one-shot flag. DoneLoadingLevel turns that flag into
 * LevelStateSaved for the next scene, where Level.Awake reads it before reporting in.
 */
using UnityEngine;
using System.Collections.Generic;

// used to store important game state for swapping
// between levels
public static class GameState {
	public static GameObject SelectedCharacter;
	public static GameObject Player;
	public static int CurrentHealth;
	public static float CurrentPower;
	/// <summary>
	/// Changed by SetScore, IncrementScore and DecrementScore, and by ContinueFromDeath, which
	/// rolls it back to _lastSavedScore.
	/// </summary>
	public static int Score {get; private set;}

	// dictionary of level areas and whether or not they can be accessed
	public static Dictionary<string, bool> UnlockedAreas {get; private set;}
	public static Dictionary<CharacterName, bool> UnlockedCharacters {get; private set;}
		
	public static string CurrentLevelName {get; set;}

	// game objects with health and ai controllers to swap
	private static GameObject _camera;
	public static GameObject[] Characters;

	/// <summary>
	/// Score checkpoint taken when a major level is entered without a remembered position.
	/// ContinueFromDeath restores it, so points earned since that checkpoint are lost.
	/// </summary>
	private static int _lastSavedScore;
	private static AudioHandler _audioHandler;
	private static CameraFollow _cameraFollow;
	private static InGameHUD _hud;
	private static Level _currentLevel;

	public static List<string> Items {
		get {
			// Returns the stored list itself.
			return _items;
		}
	}
	private static List<string> _items;
	public static bool IsNewGame {get; private set;}

	// enemies that have already been spawned in the level, used when reloading levels
	public static List<string> ObjectsAlreadySpawned;

	public static bool LevelStateSaved {get; private set;}
	public static Vector3 RememberedPosition {get; private set;}
	public static int NumOfSpawnedEnemies {get; private set;}

	private static string _levelToLoad;
	private static bool _rememberPosition;

	// used to only show splash screen once, at beginning of game
	public static bool ShowSplashScreen = true;

	// default values for options
	private static int _volume = 10; // between 0 and 10
	public static int Volume {
		get {
			return _volume;
		}
		set {
			_volume = value;
			// Maps 0–10 onto the listener's 0–1 range, so 7 becomes 0.7. The value is not clamped
			// here.
			AudioListener.volume = value / 10f;
		}
	}

	private static int _brightness = 5; // between 0 and 10
	public static int Brightness {
		get {
			return _brightness;
		}
		set {
			_brightness = value;
			// Maps 0–10 to 0.5–1.5, so the default 5 gives 1.0. This needs _camera to carry a
			// RenderImage component. _camera is set in Initialize and replaced whenever SetCamera
			// runs.
			_camera.GetComponent<RenderImage>().brightnessAmount = (_brightness / 10f) + 0.5f;
		}
	}

	public static void Initialize(GameObject[] characters) {
		// Rebuilds every collection, so calling this again (as StartNewGame does) wipes unlocks,
		// items and spawn records. Score and health are not touched.
		UnlockedAreas = new Dictionary<string, bool>();
		UnlockedAreas.Add(BossLevel.Boss1.ToString(), false);
		UnlockedAreas.Add(BossLevel.Boss2.ToString(), false);
		UnlockedAreas.Add(BossLevel.Boss3.ToString(), false);
		UnlockedAreas.Add(BossLevel.Boss4.ToString(), false);

		CurrentLevelName = MajorLevel.Tutorial.ToString();

		// lock all characters
		_camera = Camera.main.gameObject;
		Characters = characters;
		UnlockedCharacters = new Dictionary<CharacterName, bool>();
		// Adds locked entries for enum values 0 through 5 only. IsCharacterUnlocked or
		// UnlockCharacter with any other CharacterName throws KeyNotFoundException, because both
		// use the dictionary indexer.
		for (int i = 0; i < 6; ++i) {
			UnlockedCharacters.Add((CharacterName)i, false);
		}

		// unlock sam
		UnlockCharacter(CharacterName.Sam);

		// load saved options
		if (SaveLoadController.DoSavedOptionsExist()) {
			SaveLoadController.LoadSavedOptions();
		}

		LevelStateSaved = false;
		ObjectsAlreadySpawned = new List<string>();
		_items = new List<string>();
	}
	
	// saves game and goes to main menu
	public static void SaveAndExit() {
		SaveLoadController.SaveGame();
		Application.LoadLevel("MainMenu");
	}

	public static void SelectCharacter(CharacterName name) {
		// Indexes Characters by the enum's integer value, so the array order must match
		// CharacterName. Health resets to that prefab's MaxHealth and power resets to zero.
		SelectedCharacter = Characters[(int)name];

		// set start health to maxDefault
		CurrentHealth = SelectedCharacter.GetComponent<Health>().MaxHealth;
		CurrentPower = 0f;
	}

	public static int CharacterCount() {
		return Characters.Length;
	}

	public static bool IsCharacterUnlocked(CharacterName name) {
		return UnlockedCharacters[name];
	}

	public static void UnlockCharacter(CharacterName name) {
		UnlockedCharacters[name] = true;
	}

	public static void LoadLevel(string level, bool fade = true) {
		// Restores normal time first, in case the game is paused or slowed. With fade on, the
		// current level's FadeOut later calls PostFadeLoadLevel. _levelToLoad holds the target
		// until then, so a second call made during the fade replaces it.
		Time.timeScale = 1f;

		_levelToLoad = level;
		if (fade) {
			_currentLevel.FadeOut(PostFadeLoadLevel);
		} else {
			PostFadeLoadLevel();
		}
	}

	public static void LoadLevel(string level, Vector3 positionToRemember, bool fade = true) {
		// Marks that the next scene should place the player at positionToRemember. The current
		// enemy count is kept so the next level's spawner can be told how many to recreate.
		_rememberPosition = true;
		RememberedPosition = positionToRemember;
		if (_currentLevel.EnemySpawner != null) {
			NumOfSpawnedEnemies = _currentLevel.EnemySpawner.CurrentEnemyCount;
		} else {
			NumOfSpawnedEnemies = 0;
		}

		LoadLevel(level, fade);
	}

	public static void PostFadeLoadLevel() {
		Application.LoadLevel(_levelToLoad);
	}

	public static void ReloadCurrentLevel(bool fade = true) {
		LoadLevel(CurrentLevelName, fade);
	}

	public static void StartNewGame() {
		// Clears the save, rebuilds state with the same character prefabs, marks the game as new
		// and selects the starting character, all before the intro scene loads.
		SaveLoadController.ClearSaveData();
		Initialize(Characters);
		IsNewGame = true;
		SelectCharacter(CharacterName.Sam);
		Application.LoadLevel("Intro");
	}

	public static void ContinueSavedGame() {
		SaveLoadController.LoadGame();
		IsNewGame = false;
		Application.LoadLevel("CharacterSelectMenu");
	}

	// called when player dies, keeps unlock/lock state from current game
	public static void ContinueFromDeath() {
		// Keeps unlocks and items, but rolls the score back to the last checkpoint. Clearing
		// LevelStateSaved means the next level places the player at its spawnpoint.
		IsNewGame = false;
		Score = _lastSavedScore;
		LevelStateSaved = false; // do not load last position
		Application.LoadLevel("CharacterSelectMenu");
	}

	// handles player death, locks areas, shows death state in UI
	public static void HandlePlayerDeath() {
		_currentLevel.ShowDeathScreen();

		// Every area goes back to locked, including ones unlocked during this run.
		RelockAllLevels();
	}

	public static void UnlockLevel(string level) {
		if (!UnlockedAreas.ContainsKey(level)) {
			UnlockedAreas.Add(level, true);
		} else {
			UnlockedAreas[level] = true;
		}
	}

	public static bool IsLevelUnlocked(string level) {
		// Despite its name, this variable holds the unlocked state. Names missing from the
		// dictionary count as unlocked. For example, the four boss keys start false, while any
		// other level name returns true until something adds it.
		bool locked = false;
		if (UnlockedAreas.ContainsKey(level)) {
			locked = UnlockedAreas[level];
		} else {
			locked = true;
		}
		return locked;
	}

	// called when player dies to keep progress with major levels
	public static void RelockAllLevels() {
		// The keys are copied first because assigning through the indexer while enumerating Keys
		// invalidates the enumerator.
		List<string> keys = new List<string>(UnlockedAreas.Keys);
		foreach (string key in keys) {
			UnlockedAreas[key] = false;
		}
	}

	public static void DoneLoadingLevel(Level level) {
		_currentLevel = level;
		// Only major levels update CurrentLevelName, so ReloadCurrentLevel returns to the last
		// major level even from a minor one. The checkpoint is skipped when arriving with a
		// remembered position, so coming back that way keeps the older checkpoint.
		if (level.IsMajorLevel) {
			CurrentLevelName = level.MajorLevelName.ToString();

			// if we are not coming back, save the score
			if (!LevelStateSaved) {
				_lastSavedScore = Score;
			}
		}
		// The remembered-position flag lasts for exactly one load: it is read here and then
		// cleared.
		LevelStateSaved = _rememberPosition;
		_rememberPosition = false;

		// PlaySong checks for a registered handler; PlaySound and the menu sounds call it
		// directly.
		PlaySong(_currentLevel.BGMusic, true);

		if (_currentLevel.IntroSound) {
			PlaySound(_currentLevel.IntroSound);
		}
	}

	public static void ToggleInGameMenu() {
		_currentLevel.ToggleInGameMenu();
	}

	//=======================================================================
	// Start Specific Game Objects e.g. enemyToSpawn or UI manager and stats
	//=======================================================================

	public static bool HasObjectAlreadySpawned(GameObject obj) {
		// The identifier joins the loaded scene index and the object name. Scene 3 with
		// "StoneDemon" gives "3StoneDemon", so objects sharing a name in one scene share one
		// record.
		string identifier = GetIdentifier(obj);
		return ObjectsAlreadySpawned.Contains(identifier);
	}

	public static void DoNotSpawnAgain(GameObject obj) {
		string identifier = GetIdentifier(obj);
		ObjectsAlreadySpawned.Add(identifier);
	}

	private static string GetIdentifier(GameObject obj) {
		return Application.loadedLevel + obj.name;
	}

	//=======================================================================
	// End Specific Game Objects
	//=======================================================================

	public static bool HasItem(string item) {
		return _items.Contains(item);
	}

	public static void GainItem(string item) {
		// Duplicates are ignored, so each item appears at most once.
		if (!_items.Contains(item)) {
			_items.Add(item);
		}
	}

	//=======================================================================
	// Start Utilities functions that Classes Access, basically pseudo-Singletons
	//=======================================================================
	public static void SetCamera(CameraFollow camera) {
		// Runs from each level's Awake. It replaces the camera used by Brightness and fetches the
		// HUD that IncrementScore and DecrementScore refresh.
		_cameraFollow = camera;
		_camera = camera.gameObject;
		_hud = _camera.GetComponent<InGameHUD>();
	}

	public static void ScreenShakeMinor() {
		_cameraFollow.MinorScreenShake();
	}
	
	public static void ScreenShakeModerate() {
		_cameraFollow.ModerateScreenShake();
	}
	
	public static void ScreenShakeMajor() {
		_cameraFollow.MajorScreenShake();
	}

	public static void SetScore(int value) {
		Score = value;
	}

	public static void IncrementScore(int value) {
		// Needs SetCamera to have run, because the HUD is updated immediately.
		Score += value;
		_hud.UpdateUI();
	}

	public static void DecrementScore(int value) {
		Score -= value;
		_hud.UpdateUI();
	}

	public static void RegisterAudioHandler(AudioHandler handler) {
		// Only the first handler registered is kept; later ones are ignored, even across scene
		// loads.
		if (_audioHandler == null) {
			_audioHandler = handler;
		}
	}

	public static void PlaySound(AudioClip clip) {
		_audioHandler.PlaySound(clip);
	}

	public static void PlaySong(AudioClip clip, bool loop = true) {
		if (_audioHandler) {
			_audioHandler.PlaySong(clip, loop);
		}
	}

	public static void PlayMenuMove() {
		_audioHandler.PlayMenuMove();
	}

	public static void PlayMenuSelect() {
		_audioHandler.PlayMenuSelect();
	}

	public static void PlayMenuExit() {
		_audioHandler.PlayMenuExit();
	}

	//=======================================================================
	// End Util functions
}
