/*
 * Lets the player take a transition by pressing up while inside this trigger. The component stays
 * disabled, so Update does not poll, until the player enters; trigger callbacks still arrive while
 * it is disabled. Leaving disables it and hides the indicator again.
 */
using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class SublevelTransition : AreaTransition {

    // destination, obviously
    public string LevelToTransitionTo;
    // the blip that appears to indicate a transition is possible
    public GameObject Indicator;
    // to save it down to triggering another sublevel before leaving
    public bool SaveState = true;

    void Start()
    {
        if (Indicator)
        {
            Indicator.SetActive(false);
        }
        enabled = false;
    }

    void Update()
    {
        if (CrossPlatformInputManager.GetAxis("Vertical") > 0f)
        {
            // This uses GameState.Player rather than the collider. When SaveState is true, this
            // trigger's position is passed on to GameState.LoadLevel.
            TryToTransition(GameState.Player, LevelToTransitionTo, SaveState);
            enabled = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            enabled = true;
            if (Indicator)
            {
                Indicator.SetActive(true);
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            enabled = false;
            if (Indicator)
            {
                Indicator.SetActive(false);
            }
        }
    }
}
