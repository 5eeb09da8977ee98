using UnityEngine;

/// <summary>
/// Projectile.
/// </summary>
public class Projectile : MonoBehaviour
{
	public GameObject Spawner;
	public int Damage;
	public float Duration;
	
	private float _timer;
	
	/// <summary>
	/// Cleans up projectiles when they've been around too long.
	/// </summary>
	private void Update()
	{
		_timer += Time.deltaTime;
		if ( _timer > Duration )
		{
			Destroy( gameObject );
		}
	}
	
	/// <summary>
	/// What to do upon collision with another object with a collider.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerEnter2D( Collider2D other )
	{
		CheckForCollision( other );
	}
	
	/// <summary>
	/// Checks collided thing and delivers damage if proper target, otherwise disappears.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void CheckForCollision( Collider2D other )
	{
		// Damage enemy
		Health health = other.GetComponent<Health>();
		
		if ( health != null )
		{
			health.TakeDamage( Damage );
			
			// Only projectiles with a Spawner report hits; RapidFire projectiles never set it.
			if ( Spawner != null &&
				!health.IsInvulnerable )
			{
				// Sent after damage, so a target left invulnerable by the hit gives no power.
				Spawner.SendMessage( "SuccessfulHit" );
			}
		}
		
		// Cleanup projectile
		Destroy( gameObject );
	}
}
