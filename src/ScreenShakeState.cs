using UnityEngine;

/// <summary>
/// Creates screen shake for a small special attack.
/// </summary>
public class ScreenShakeState : CharacterState
{	
	public float TimeBetweenShakes;
	public float Duration;
	
	private float _timer;
	private float _timerTotal;
	
	/// <summary>
	/// Initialize timers and force quake off.
	/// </summary>
	private void OnEnable()
	{
		_timer = 0;
		_timerTotal = 0;
		
		GameState.ScreenShakeMinor();
	}
	
	/// <summary>
	/// Keeps track of screen shaking duration and frequency.
	/// </summary>
	private void FixedUpdate()
	{
		_timer += Time.deltaTime;
		
		// Time for another quake
		if ( _timer >= TimeBetweenShakes )
		{
			// A shake is also started on enable, so a run gets one more shake than Duration
			// divided by the interval.
			GameState.ScreenShakeMinor();
			
			// Total time only grows in whole intervals, so the state ends on a shake boundary at
			// or after Duration.
			_timerTotal += _timer;
			if ( _timerTotal >= Duration )
			{
				FinishState();
			}
			
			_timer = 0f;
		}
	}
}
