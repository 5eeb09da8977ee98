using UnityEngine;

/// <summary>
/// Special attack state for an angled jump coming down onto a mark with a shockwave.
/// </summary>
public class AngledJumpState : CharacterState
{
	public float JumpSpeed = 2f;
	public float JumpDistance = 4f;
	
	public float TransitionTime = 0.5f;
	public float FallSpeed = 40f;
	
	public GameObject FinishedObject;
	
	public ParticleSystem FinishedParticles;
	public int NumOfParticles = 50;
	
	private BoxCollider2D _collider;
	private CharacterInputController _input;
	private CharacterMovementController _movement;
	private Health _health;
	private Rigidbody2D _rigidbody;
	
	private float _initialGravity;
	private Vector3 _startPosition;
	
	private bool _isJumping;
	private bool _isFalling;
	private bool _isTransitioning;
	private float _timerTransition;
	
	private float _jumpDistanceActual;
	
	private void Awake()
	{
		_collider = GetComponent<BoxCollider2D>();
		_input = GetComponent<CharacterInputController>();
		_movement = GetComponent<CharacterMovementController>();
		_health = GetComponent<Health>();
		_rigidbody = GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// Initialize forces / flags.
	/// </summary>
	private void OnEnable()
	{
		// Disable normal movement controls so the player doesn't get messed up
		if ( _movement.CanMove )
		{
			// With movement locked, the jump distance is zero, so FixedUpdate starts the fall on
			// its first step and the player drops straight down.
			_jumpDistanceActual = JumpDistance;
		}
		else
		{
			_jumpDistanceActual = 0f;
		}
		
		_health.SetInvulnerable( true );
		
		_collider.isTrigger = true;
		_input.enabled = false;
		// The trigger collider lets the jump pass through geometry; landing is detected in
		// OnTriggerEnter2D instead of by physics contact.
		_movement.SetCanMove( false, true );
		_movement.enabled = false;
		
		// Set the initial rigidbody values
		_initialGravity = _rigidbody.gravityScale;
		// Gravity is zeroed so the diagonal launch keeps a straight line; the original value is
		// restored in FinishState.
		_rigidbody.gravityScale = 0;
		
		float direction = (_movement.IsFacingRight) ? 1 : -1;
		// Example: facing left with JumpSpeed 2 gives velocity (-2, 2), a 45 degree climb.
		_rigidbody.velocity = new Vector2( direction, 1f ) * JumpSpeed;
		
		_startPosition = transform.position;
		_isJumping = true;
		_isFalling = false;
	}
	
	/// <summary>
	/// Check for how far player has jumped already.
	/// </summary>
	private void FixedUpdate()
	{
		// If we have travelled far enough, start falling down
		if ( _isJumping )
		{
			if ( Vector3.Distance( transform.position, _startPosition ) >= _jumpDistanceActual )
			{
				BeginFall();
			}
		}
		// Our brief transition stop
		else if ( _isTransitioning )
		{
			// Unscaled time keeps the hover pause the same length even if time scale is changed.
			_timerTransition += Time.unscaledDeltaTime;
			
			// Done transitioning, time for Jim To start falling down
			if ( _timerTransition >= TransitionTime )
			{
				_isTransitioning = false;
				_isFalling = true;
				
				// Velocity is set once; with gravity at zero the fall stays at a constant speed
				// until ground is touched.
				_rigidbody.velocity = Vector2.down * FallSpeed;
			}
		}
	}
	
	/// <summary>
	/// Check for landing on the ground.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerEnter2D( Collider2D other )
	{
		// Hit the ground
		if ( _isFalling && other.tag.Equals( "Ground" ) )
		{
			// Ground only counts once falling, so ground touched during the climb or pause is
			// ignored.
			FinishState();
		}
	}
	
	/// <summary>
	/// Check for when the mark is found.
	/// </summary>
	/// <param name='other'>
	/// Other.
	/// </param>
	private void OnTriggerStay2D( Collider2D other )
	{
		// Go to the level end location
		if ( _isJumping && other.tag.Equals( "LevelEnd" ) )
		{
			// Reaching the level end marker cuts the jump short so the shockwave lands on it.
			BeginFall();
		}
		// Ground still overlapped when the fall begins sends no new enter, so it lands here
		else if ( _isFalling && other.tag.Equals( "Ground" ) )
		{
			FinishState();
		}
	}
	
	/// <summary>
	/// Starts the falling.
	/// </summary>
	private void BeginFall()
	{
		_isJumping = false;
		_isTransitioning = true;
		_rigidbody.velocity = Vector2.zero;
	}
	
	/// <summary>
	/// Turn on functionality and shock wave after landing, clean up movement.
	/// </summary>
	protected override void FinishState()
	{
		_health.SetInvulnerable( false );
		
		_collider.isTrigger = false;
		_input.enabled = true;
		_movement.enabled = true;
		if ( _jumpDistanceActual > 0 )
		{
			// Movement is only given back when it was allowed at the start of the jump.
			_movement.SetCanMove( true, true );
		}
		
		_rigidbody.velocity = Vector2.zero;
		_rigidbody.gravityScale = _initialGravity;
		
		if ( FinishedObject != null )
		{
			FinishedObject.SetActive( true );
		}
		
		if ( FinishedParticles != null )
		{
			FinishedParticles.Emit( NumOfParticles );
		}
		
		_isFalling = false;
		
		base.FinishState();
	}
}
