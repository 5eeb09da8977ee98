/*
 * On player contact, loads the boss level named by this enum value, without saving this level's
 * state.
 */
using System;
using UnityEngine;

public class BossTransition : AreaTransition {

    // destination!
    public BossLevel LevelToTransitionTo;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            TryToTransition(other.gameObject, LevelToTransitionTo.ToString(), false);
        }
    }
}
