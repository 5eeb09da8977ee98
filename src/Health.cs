using UnityEngine;

/// <summary>
/// Holds health information about an object.
/// </summary>
public class Health : MonoBehaviour
{
	public int MaxHealth = 10;
	public int CurrentHealth { get; private set; }
	
	public bool IsInvulnerable { get; private set; }
	
	private void Awake()
	{
		CurrentHealth = MaxHealth;
	}
	
	/// <summary>
	/// Takes an integer damage value to subtract from current health.
	/// </summary>
	/// <param name='damage'>
	/// Damage taken to subtract from current health.
	/// </param>
	public void TakeDamage( int damage )
	{
		if ( !IsInvulnerable )
		{
			// Health may go below zero; it is not clamped on damage.
			CurrentHealth -= damage;
			
			// Hooks are optional; objects without receivers are unaffected.
			SendMessage( "Hook_TakeDamage", damage, SendMessageOptions.DontRequireReceiver );
			
			if ( CurrentHealth <= 0 )
			{
				// Sent on every hit at or below zero, so further hits after death send it again.
				SendMessage( "Hook_Die", SendMessageOptions.DontRequireReceiver );
			}
		}
	}
	
	/// <summary>
	/// Takes a value of healh to add to current health.
	/// </summary>
	/// <param name='amount'>
	/// Amount of health added / healing to be done.
	/// </param>
	public void Heal( int amount )
	{
		// Healing is capped at MaxHealth, but the hook reports the requested amount, not the
		// amount actually added.
		CurrentHealth += amount;
		if ( CurrentHealth > MaxHealth )
		{
			CurrentHealth = MaxHealth;
		}
		
		SendMessage( "Hook_Heal", amount, SendMessageOptions.DontRequireReceiver );
	}
	
	/// <summary>
	/// Sets called when player is hit; invulnerability bool.
	/// </summary>
	/// <param name='enabled'>
	/// I nvulnerability boolean.
	/// </param>
	public void SetInvulnerable( bool enabled )
	{
		IsInvulnerable = enabled;
	}
	
	/// <summary>
	/// Sets current health; called at start of level or when resuming game.
	/// </summary>
	/// <param name='value'>
	/// Value.
	/// </param>
	public void SetCurrentHealth( int value )
	{
		// Not clamped to MaxHealth.
		CurrentHealth = value;
	}
}
