using UnityEngine;

/// <summary>
/// Player shoots a rocket that explodes after traveling a certain distance.
/// </summary>
public class ShootRocketState : CharacterState
{
	public GameObject Rocket;
	public Transform InstantiatePosition;
	private CharacterMovementController _movement;
	
	private void Awake()
	{ 
		_movement = GetComponent<CharacterMovementController>();
	}
	
	/// <summary>
	/// Instantiates a new rocket object to trigger a special, disables this state.
	/// </summary>
	private void OnEnable()
	{
		GameObject rocket = (GameObject) Instantiate( Rocket, InstantiatePosition.position, Quaternion.identity );
		
		// Instantiate at proper facing direction
		if ( !_movement.IsFacingRight )
		{
			// A negative x scale makes the rocket fly left; Rocket reads localScale.x for its
			// destination.
			rocket.transform.localScale = new Vector3( -1, 1, 1 );
		}
		
		// The state ends in the same frame, before FinishState is ever called.
		enabled = false;
	}
}
