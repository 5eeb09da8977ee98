/*
 * Drifts an object left and right around its Start position, with a fresh random speed and turn
 * point for each leg and a PauseTime rest after every turn, which ChangeDirection sets up and
 * Update waits out.
 */
using UnityEngine;

/// <summary>
/// Script for floating a collectible left and right for a bit.
/// </summary>
public class FloatLeftRight : MonoBehaviour 
{
	public Vector2 MinMaxDistance = new Vector2( 0.2f, 0.25f );
	public Vector2 MinMaxFloatSpeed = new Vector2( 0.1f, 0.15f );
	public float PauseTime = 0.15f;
	
	private Vector3 _basePosition;
	private float _currentLimit;
	private float _currentFloatSpeed;
	private bool _floatingLeft = true;
	private bool _paused;
	private float _pauseTimer;
	
	private void Start()
	{
		_basePosition = transform.position;
		_currentLimit = _basePosition.x + Random.Range( 0, MinMaxDistance.y );
		_currentFloatSpeed = Random.Range( MinMaxFloatSpeed.x, MinMaxFloatSpeed.y );
	}
	
	private void Update() 
	{
		if ( _paused )
		{
			_pauseTimer += Time.deltaTime;
			if ( _pauseTimer > PauseTime )
			{
				_paused = false;
				_pauseTimer = 0;
			}
		}
		else if ( _floatingLeft )
		{
			transform.position += ( Vector3.left * _currentFloatSpeed * Time.deltaTime );
			
			// The first limit from Start lies at or right of the base, so the first leftward step
			// meets this test and turns the object right.
			if ( transform.position.x <= _currentLimit )
			{
				ChangeDirection();
			}
		}
		else
		{
			transform.position -= ( Vector3.left * _currentFloatSpeed * Time.deltaTime );
			
			if ( transform.position.x >= _currentLimit )
			{
				ChangeDirection();
			}
		}
	}
	
	/// <summary>
	/// Changes direction of floating.
	/// </summary>
	private void ChangeDirection()
	{
		_floatingLeft = !_floatingLeft;
		
		_currentFloatSpeed = Random.Range( MinMaxFloatSpeed.x, MinMaxFloatSpeed.y );
		
		if ( _floatingLeft )
		{
			// Limits are offsets from the Start x: with base x 3 and the default range, a left leg
			// ends between 2.75 and 2.8.
			_currentLimit = _basePosition.x - Random.Range( MinMaxDistance.x, MinMaxDistance.y );
		}
		else
		{
			_currentLimit = _basePosition.x + Random.Range( MinMaxDistance.x, MinMaxDistance.y );
		}
		
		_paused = true;
	}
}
