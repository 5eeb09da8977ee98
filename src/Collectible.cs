using UnityEngine;

/// <summary>
/// A pickup that a player can collide with to receive health or other functionality.
/// </summary>
[RequireComponent( typeof(BoxCollider2D) )]
public class Collectible : MonoBehaviour
{
	public int HealAmount;
	public bool RefillPower;
	
	public bool UnlockLevel;
	public BossLevel LevelToUnlock;
	
	public GameObject PickupParticles;
	public string PickupText = string.Empty;
	
	/// <summary>
	/// Initialize collectible.
	/// </summary>
	private void Start()
	{
		// Deletes self if level unlocking and level has already been unlocked
		if ( UnlockLevel &&
			GameState.IsLevelUnlocked( LevelToUnlock.ToString() ) )
		{
			// The pickup sits under a parent object, so the whole parent is removed rather than
			// just this collider.
			Destroy( transform.parent.gameObject );
		}
	}
	
	/// <summary>
	/// Invoked on 2D trigger side collision; heals player for certain amount and destroys self.
	/// </summary>
	/// <param name='other'>
	/// The collider we collided with.
	/// </param>
	private void OnTriggerEnter2D( Collider2D other )
	{
		// Only collides with the player
		if ( other.gameObject.tag.Equals( "Player" ) )
		{
			// Add to health
			if ( HealAmount > 0 )
			{
				// Assumes the player object carries a Health component; HealAmount of zero or less
				// skips healing entirely.
				other.gameObject.GetComponent<Health>().Heal( HealAmount );
				GUIState.ShowFadingMessage( "+" + HealAmount, other.transform.position + Vector3.up, Color.green, 2f, 200f );
			}
			
			// Add to power
			if ( RefillPower )
			{
				// Passing true plays the full-power sound; this also triggers the flash and
				// particles even if the bar was already full.
				other.gameObject.GetComponent<Power>().FillBar( true );
				GUIState.ShowFadingMessage( "max power", other.transform.position + Vector3.up, Color.cyan, 2f, 200f );
			}
			
			// Show some in game feedback
			if ( !string.IsNullOrEmpty( PickupText ) )
			{
				GUIState.ShowDialogue( PickupText );
			}
			
			// Unlock a level
			if ( UnlockLevel )
			{
				// The level is stored by the enum member's name, so renaming a BossLevel member
				// changes which saved unlock it matches.
				GameState.UnlockLevel( LevelToUnlock.ToString() );
			}
			
			// Create some pickup particles
			if ( PickupParticles != null )
			{
				Instantiate( PickupParticles, transform.position, Quaternion.identity );
			}
			
			// Destroy self
			Destroy( transform.parent.gameObject );
		}
	}
}
