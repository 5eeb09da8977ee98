/*
 * Vines that hold the player in place: they flash red when hit, and on death they let the player
 * move again before removing themselves.
 */
using UnityEngine;

public class Vines : MonoBehaviour
{
    public ColorFlash FlashComponent;

    private GameObject _player;

	private void Start ()
	{
	    _player = GameState.Player;
	}

    private void Hook_TakeDamage()
    {
        FlashComponent.QuickFlash(Color.red);
    }

    private void Hook_Die()
    {
        _player.GetComponent<CharacterMovementController>().SetCanMove(true, true);
        Destroy(gameObject);
    }
}
