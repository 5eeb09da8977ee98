using UnityEngine;
using System.Collections;

/// <summary>
/// Player gets injured and is sent backwards briefly.
/// </summary>
public class NoControlState : CharacterState
{
	public float Duration = 1;
	
	private CharacterInputController _input;
	private Health _health;
	
	private void Awake()
	{
		_input = GetComponent<CharacterInputController>();
		_health = GetComponent<Health>();
	}
	
	/// <summary>
	/// Special logic.
	/// </summary>
	private void OnEnable()
	{
		StartCoroutine( HandleTurnOff() );
	}

	/// <summary>
	/// Turns off movement, waits but still turns off at duration end.
	/// </summary>
	/// <returns>
	/// The turn off.
	/// </returns>
	private IEnumerator HandleTurnOff()
	{
		// Control and invulnerability are turned off for exactly Duration seconds of scaled time.
		_input.enabled = false;
		_health.SetInvulnerable( true );
		
		// Disabling the component does not stop this coroutine; it still finishes when the wait
		// ends.
		yield return new WaitForSeconds( Duration );

		_input.enabled = true;
		_health.SetInvulnerable( false );
		
		FinishState();
	}
}
