/*
 * Plays the outro scenes one at a time, then loads LevelToLoad. Start sets the camera rect, gives
 * every scene this manager, activates the first scene and starts the music. TransitionToNextScene
 * deactivates the current scene and activates the next one; after the last scene it shows
 * PostTutBackground and loads the level.
 */
using UnityEngine;

public class OuttroScreen : MonoBehaviour {

    #region Editor Properties
    public string LevelToLoad = "Tutorial";
    public OuttroScene[] Scenes;

    public AudioClip BGMusic;
    public bool LoopMusic;
    public Texture2D PostTutBackground;

    private int _currentSceneIndex;
    private Rect _rectPostTut;
    private bool _showBackground;
    #endregion

	/* Called when enabled or when the level is loaded */
    private void Start()
    {
        Camera.main.rect = GUIState.CameraDisplay;
        _currentSceneIndex = 0;
        // Every scene is given this manager before the first is activated, so the end of each
        // fade-out can call back here.
        foreach (OuttroScene scene in this.Scenes)
        {
            scene.SetOuttroManager(this);
        }
        this.Scenes[_currentSceneIndex].gameObject.SetActive(true);

        GameState.PlaySong(this.BGMusic, this.LoopMusic);
        _rectPostTut = GUIState.FullScreenRect();
        _showBackground = false;
    }

    /* Transition pieces according to current state */
    public void TransitionToNextScene()
    {
        this.Scenes[_currentSceneIndex].gameObject.SetActive(false);
        _currentSceneIndex++;
        if (_currentSceneIndex >= this.Scenes.Length)
        {
            // Sets the flag that makes OnGUI draw the background from then on.
            _showBackground = true;
            Application.LoadLevel(LevelToLoad);
        }
        else
        {
            this.Scenes[_currentSceneIndex].gameObject.SetActive(true);
        }
    }

    /* Perform drawing */
    void OnGUI()
    {
        if (_showBackground)
        {
            GUI.DrawTexture(_rectPostTut, this.PostTutBackground);
        }
    }
}
