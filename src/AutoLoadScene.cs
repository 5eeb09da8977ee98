/*
 * Loads the named scene each time this component is enabled.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoLoadScene : MonoBehaviour {

    public string SceneToLoad;

	// Use this for initialization
	void OnEnable () {
        SceneManager.LoadScene(SceneToLoad);
	}
}
