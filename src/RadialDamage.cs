using UnityEngine;

/// <summary>
/// Radial damage attack that emanates from sender.
/// </summary>
public class RadialDamage : MonoBehaviour
{
	public LayerMask EnemyMask;
	
	public AudioClip SoundClip;
	
	public float Radius = 3f;
	public int Damage = 3;
	
	public bool ScreenShake = true;
	
	/// <summary>
	/// Hook into when this object is set active to perform a radial attack.
	/// </summary>
	private void OnEnable()
	{
		if ( ScreenShake )
		{
			GameState.ScreenShakeMajor();
		}
		
		// EnemyMask limits which layers are hit; the damage goes to TakeDamage receivers.
		Collider2D[] hits = Physics2D.OverlapCircleAll( transform.position, Radius, EnemyMask );
		foreach ( Collider2D hit in hits )
		{
			// Send the damage code
			hit.SendMessage( "TakeDamage", Damage, SendMessageOptions.DontRequireReceiver );
		}
		
		GameState.PlaySound( SoundClip );
		// Deactivating right away lets the same object fire again the next time it is enabled.
		gameObject.SetActive( false );
	}
}
