using UnityEngine;

/// <summary>
/// Player moves forwards quickly for a short duration & kills enemies that come into contact.
/// </summary>
public class ChargeState : CharacterState
{
	public float ChargeSpeed;
	public float Duration;
	
	public AudioClip PostChargeSound;
	
	public GameObject PostChargeObject;
	
	private Rigidbody2D _rigidbody;
	private CharacterInputController _inputController;
	private CharacterMovementController _movement;
	private Health _health;
	
	private float _timer;
	
	private float _facingDirection = -1;
	
	private bool _originalShouldCollideWithEnemies;
	
	private void Awake()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
		_inputController = GetComponent<CharacterInputController>();
		_movement = GetComponent<CharacterMovementController>();
		_health = GetComponent<Health>();
	}
	
	/// <summary>
	/// Initialize forces / flags.
	/// </summary>
	private void OnEnable()
	{
		_health.SetInvulnerable( true );
		_inputController.enabled = false;
		
		// Determine charge direction
		if ( _movement.IsFacingRight )
		{
			_facingDirection = 1;
		}
		else
		{
			_facingDirection = -1;
		}
		
		// The previous setting is saved so FinishState restores it rather than forcing collisions
		// back on.
		_originalShouldCollideWithEnemies = 
			_movement.ShouldCollideWithEnemies;
		_movement.SetCollisionWithEnemies( false );
		
		_timer = 0f;
	}
	
	/// <summary>
	/// If charge has finished, call turn off and animation to return to normal. Else, continue moving forward.
	/// </summary>
	private void FixedUpdate()
	{
		// Called every physics step, so speed is held constant for the whole charge.
		_movement.Move( _facingDirection * ChargeSpeed, false, false );
		
		// In FixedUpdate, deltaTime is the fixed step, so Duration is measured in physics time.
		_timer += Time.deltaTime;
		if ( _timer >= Duration )
		{
			FinishState();
		}
	}

	/// <summary>
	/// Play sound, turn off functionality, cleans up.
	/// </summary>
	protected override void FinishState()
	{
		_health.SetInvulnerable( false );
		// Velocity is zeroed so the charge speed does not carry over once control returns.
		_rigidbody.velocity = Vector2.zero;
		_inputController.enabled = true;
		
		_movement.SetCollisionWithEnemies( 
			_originalShouldCollideWithEnemies );
		
		GameState.PlaySound( PostChargeSound );
		
		if ( PostChargeObject != null )
		{
			PostChargeObject.SetActive( true );
		}
		
		base.FinishState();
	}
}
