using UnityEngine;

/// <summary>
/// Base for triggers that leave the scene, carrying the player's health and power into GameState
/// first.
/// </summary>
public class AreaTransition : MonoBehaviour {

    // transition of some form to the specified level.  if save is true, it will save the level state on transition
    protected void TryToTransition(GameObject player, string levelToTransitionTo, bool saveLevelState)
    {
        // The player is assumed to have Health and Power components; without them this throws
        // before any loading.
        GameState.CurrentHealth = player.GetComponent<Health>().CurrentHealth;
        GameState.CurrentPower = player.GetComponent<Power>().CurrentPower;
        if (saveLevelState)
        {
            // Passing this trigger's position lets the saved level state record where the player
            // left from.
            GameState.LoadLevel(levelToTransitionTo, transform.position, true);
        }
        else
        {
            GameState.LoadLevel(levelToTransitionTo, true);
        }
    }
}
