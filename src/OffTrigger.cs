using System;
using UnityEngine;

/// <summary>
/// Turns one object off when the player enters; with PlayOnce it then removes itself.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class OffTrigger : MonoBehaviour
{

    // object that will be turned off
    public GameObject ObjectToTurnOff;

    // whether to destroy this trigger once turned on
    public bool PlayOnce;

    // Use this for initialization
    void Start()
    {
        GetComponent<BoxCollider2D>().isTrigger = true;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            // ObjectToTurnOff must be set, or this throws.
            ObjectToTurnOff.SetActive(false);
            if (PlayOnce)
            {
                Destroy(gameObject);
            }
        }
    }
}
