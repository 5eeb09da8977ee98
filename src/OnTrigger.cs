using System;
using UnityEngine;

/// <summary>
/// Turns one object on when the player enters; with PlayOnce it then removes itself.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class OnTrigger : MonoBehaviour
{

    // object that will be turned on
    public GameObject ObjectToTurnOn;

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
            // ObjectToTurnOn must be set, or this throws.
            ObjectToTurnOn.SetActive(true);
            if (PlayOnce)
            {
                Destroy(gameObject);
            }
        }
    }
}
