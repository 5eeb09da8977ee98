/*
 * Sequences the intro panels. Start registers itself with every IntroScene, activates the first
 * and starts the music. Each panel calls TransitionToNextScene when done, which swaps to the next
 * panel or, after the last one, loads LevelToLoad.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class IntroScreen : MonoBehaviour 
{

	#region Editor Properties

	public IntroScene[] Scenes;
	
	public AudioClip BGMusic;
	
	public bool LoopMusic;
	
	public string LevelToLoad = "Tutorial";
	
	public Texture2D PostTutBackground;
	

	#endregion
	
	#region Private Data Members

	int _currentSceneIndex;
	
	Rect _rectPostTut;
	
	bool _showBackground;
	
	#endregion
	
	#region Properties
	#endregion

	#region Public Methods

	void Start()
	{
		Camera.main.rect = GUIState.CameraDisplay;

		_currentSceneIndex = 0;

		foreach (IntroScene scene in Scenes) 
		{
			scene.SetIntroManager(this);
		}

		Scenes[_currentSceneIndex].gameObject.SetActive(true);

		GameState.PlaySong(BGMusic, LoopMusic);

		_rectPostTut = GUIState.FullScreenRect();
		
		_showBackground = false;
	}

	// on intro scene end
	public void TransitionToNextScene()
	{
		Scenes[_currentSceneIndex].gameObject.SetActive(false);
		
		_currentSceneIndex++;
		
		if( _currentSceneIndex >= Scenes.Length )
		{
			// From here OnGUI covers the screen with PostTutBackground until the new level takes
			// over.
			_showBackground = true;
			Application.LoadLevel(LevelToLoad);
		}
		else
		{
			Scenes[_currentSceneIndex].gameObject.SetActive(true);
		}
	}

	
	void OnGUI()
	{
		if (_showBackground) 
		{
			GUI.DrawTexture(_rectPostTut, PostTutBackground);
		}
	}
	
	#endregion
	
	#region Private Methods

	#endregion
}
