using UnityEngine;

/// <summary>
/// Controls Logic for Projectile based attacks.
/// </summary>
public class RangedAttackLogic : AttackLogic
{
	public GameObject Projectile;
	public Transform ProjectileSpawnPoint;
	public float ProjectileTravelSpeed = 10;
	
	/// <summary>
	/// Instantiates and configures a new projectile to attack with when a basic attack is hit.
	/// </summary>
	public override void BasicAttack()
	{
		GameObject instance = (GameObject) Instantiate( Projectile, ProjectileSpawnPoint.position, Quaternion.identity );
		instance.GetComponent<Projectile>().Damage = _attackDamage;
		instance.GetComponent<Projectile>().Spawner = gameObject;
		
		instance.GetComponent<Rigidbody2D>().AddForce( Vector2.right * transform.localScale.x * ProjectileTravelSpeed * 10 );
	}
}
