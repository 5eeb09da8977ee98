/*
 * On player contact, loads the menu named by this enum value, without saving this level's state.
 */
using System;
using UnityEngine;

public class MenuTransition : AreaTransition
{

    // destination!
    public Menus MenuToTransitionTo;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            TryToTransition(other.gameObject, MenuToTransitionTo.ToString(), false);
        }
    }
}
