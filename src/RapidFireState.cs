using UnityEngine;

/// <summary>
/// Player fires multiple projectiles in a row.
/// </summary>
public class RapidFireState : CharacterState
{
	public GameObject Projectile;
	public Transform ProjectileSpawnPoint;
	
	public int NumberOfShots = 5;
	public float ProjectileTravelSpeed = 10f;
	public float TimeBetweenShots = 0.5f;
	public int Damage = 1;
	
	private float _timer;
	private int _projectilesFired;
	
	/// <summary>
	/// Setting invulnerability and disabling controlling.
	/// </summary>
	private void OnEnable()
	{
		GetComponent<Health>().SetInvulnerable( true );
		GetComponent<CharacterInputController>().enabled = false;
	}
	
	/// <summary>
	/// Shoots of a specified number of projectiles with certain depth between.
	/// </summary>
	private void Update()
	{
		_timer += Time.deltaTime;
		
		// The first shot fires only after one full interval, not immediately on enable.
		if ( _timer >= TimeBetweenShots )
		{
			ShootProjectile();
			
			_projectilesFired++;
			
			// Resetting to zero drops any overshoot, so intervals drift slightly longer on uneven
			// frames.
			_timer = 0f;
			
			if ( _projectilesFired >= NumberOfShots )
			{
				// Counters are reset in FinishState so the next activation fires the full count
				// again.
				FinishState();
			}
		}
	}

	/// <summary>
	/// Fire a single projectile.
	/// </summary>
	private void ShootProjectile()
	{
		GameObject instance = (GameObject) Instantiate( Projectile, ProjectileSpawnPoint.position, Quaternion.identity );
		
		// Local x scale sets the direction (negative when facing left); the factor of 10 scales
		// the force.
		instance.GetComponent<Rigidbody2D>().AddForce( Vector2.right * transform.localScale.x * ProjectileTravelSpeed * 10 );
		
		instance.GetComponent<Projectile>().Damage = Damage;
	}

	/// <summary>
	/// End state.
	/// </summary>
	protected override void FinishState()
	{
		GetComponent<Health>().SetInvulnerable( false );
		GetComponent<CharacterInputController>().enabled = true;
		
		_timer = 0f;
		// The counts are cleared here so a later enable starts from zero.
		_projectilesFired = 0;
		
		base.FinishState();
	}
}
