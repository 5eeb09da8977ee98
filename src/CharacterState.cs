using UnityEngine;

/// <summary>
/// For special attacks
/// </summary>
public class CharacterState : MonoBehaviour
{
	/// <summary>
	/// Finishes custom special state. so player can continue to normal game.
	/// </summary>
	protected virtual void FinishState()
	{
		// The receiver must exist on this object; SendMessage without options logs an error
		// otherwise.
		SendMessage( "DoneSpecialAttacking" );
		// Disabling stops FixedUpdate; the next OnEnable starts the move over.
		enabled = false;
}
}
