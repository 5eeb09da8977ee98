using UnityEngine;

/// <summary>
/// Controls Attacks
/// </summary>
public class AttackLogic : MonoBehaviour
{
	protected int _attackDamage;
	
	/// <summary>
	/// Initialize the attack.
	/// </summary>
	/// <param name='damage'>
	/// Damage to do.
	/// </param>
	public virtual void Initialize( int damage )
	{
		// Stored for subclasses to use when BasicAttack runs.
		_attackDamage = damage;
	}
	
	/// <summary>
	/// Base functionality for performing attack logic; overwritten by lower classes.
	/// </summary>
	public virtual void BasicAttack() {}
}
