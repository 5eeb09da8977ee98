/*
 * Deals a melee hit by line-casting from the attacker to the AttackRange point against the
 * opposing layer, damaging the first collider found.
 */
using UnityEngine;

/// <summary>
/// Melee attack.
/// </summary>
public class MeleeAttackLogic : AttackLogic
{
	public bool IsPlayer;
	
	public Transform AttackRange;
	
	public GameObject HitParticles;

	private int _layerMask;
	
	private void Start()
	{
		if ( IsPlayer )
		{
			_layerMask = 1 << LayerMask.NameToLayer( "Enemy" );
		}
		else
		{
			_layerMask = 1 << LayerMask.NameToLayer( "Player" );
		}
	}
	
	/// <summary>
	/// When attack button is hit, performs a melee attack.
	/// </summary>
	public override void BasicAttack()
	{
		RaycastHit2D hit = 
			Physics2D.Linecast( transform.position, AttackRange.position, _layerMask );
		
		if ( hit.transform != null )
		{
			hit.transform.SendMessage( "TakeDamage", _attackDamage );
			
			// Invulnerability is read after TakeDamage, so a player only gains power and shows
			// particles when the target was still vulnerable after the hit.
			if ( IsPlayer && !hit.transform.gameObject.GetComponent<Health>().IsInvulnerable )
			{
				gameObject.SendMessage( "SuccessfulHit" );
				
				if ( HitParticles != null )
				{
					Instantiate(HitParticles, AttackRange.position, Quaternion.identity );
				}
			}
		}
	}
}
