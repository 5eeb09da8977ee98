using UnityEngine;

/// <summary>
/// Handles initial damage dealt by a source to a player or enemy.
/// </summary>
public class DamageOnEnter : MonoBehaviour
{
	public int Damage;
	/// <summary>
	/// True means this damages enemies; false means it damages the player.
	/// </summary>
	public bool IsPlayer = true; // FALSE IF ENEMY
	
	/// <summary>
	/// Checks whether damage dealer collides with player or enemy and delivers damage.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerEnter2D( Collider2D other )
	{
		// Player hits enemy / enemy hits player
		if ( ( IsPlayer && other.tag.Equals( "Enemy" ) ) ||
			( !IsPlayer && other.tag.Equals( "Player" ) ) )
		{
			// Requires a TakeDamage receiver on the other object, otherwise SendMessage logs an
			// error.
			other.SendMessage( "TakeDamage", Damage );
		}
	}
}
