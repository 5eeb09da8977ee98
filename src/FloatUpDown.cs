/*
 * Bobs an object up and down around its Start position, with a fresh random speed and turn point
 * for each leg and a PauseTime rest after every turn, which ChangeDirection sets up and Update
 * waits out.
 */
using UnityEngine;

/// <summary>
/// Script for floating a collectible up and down.
/// </summary>
public class FloatUpDown : MonoBehaviour 
{
	public Vector2 MinMaxHeight = new Vector2( 0.2f, 0.25f );
	public Vector2 MinMaxFloatSpeed = new Vector2( 0.1f, 0.15f );
	public float PauseTime = 0.15f;
	
	private Vector3 _basePosition;
	private float _currentLimit;
	private float _currentFloatSpeed;
	private bool _floatingUp = true;
	private bool _paused;
	private float _pauseTimer;
	
	private void Start()
	{
		_basePosition = transform.position;
		// The first leg rises from the base to a point up to MinMaxHeight.y above it, so it can be
		// shorter than any later leg.
		_currentLimit = _basePosition.y + Random.Range( 0, MinMaxHeight.y );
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
		else if ( _floatingUp )
		{
			transform.position += ( Vector3.up * _currentFloatSpeed * Time.deltaTime );
			
			if ( transform.position.y >= _currentLimit )
			{
				ChangeDirection();
			}
		}
		else
		{
			transform.position -= ( Vector3.up * _currentFloatSpeed * Time.deltaTime );
			
			if ( transform.position.y <= _currentLimit )
			{
				ChangeDirection();
			}
		}
	}
	
	/// <summary>
	/// Changes direction of movement.
	/// </summary>
	private void ChangeDirection()
	{	
		_floatingUp = !_floatingUp;
		
		_currentFloatSpeed = Random.Range( MinMaxFloatSpeed.x, MinMaxFloatSpeed.y );
		
		if ( _floatingUp )
		{
			_currentLimit = _basePosition.y + Random.Range( MinMaxHeight.x, MinMaxHeight.y );
		}
		else
		{
			// Limits are offsets from the Start y: with base y 1 and the default range, a downward
			// leg ends between 0.75 and 0.8.
			_currentLimit = _basePosition.y - Random.Range( MinMaxHeight.x, MinMaxHeight.y );
		}
		
		_paused = true;
	}
}
