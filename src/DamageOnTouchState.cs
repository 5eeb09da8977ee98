using UnityEngine;

/// <summary>
/// Deal damage to enemies that touch the player.
/// </summary>
public class DamageOnTouchState : CharacterState
{
	public GameObject DamageOnEnterObject;
	
	public int Damage;
	
	public float Duration;
	
	private float _timer;
	
	/// <summary>
	/// Initialize damage value.
	/// </summary>
	private void Awake()
	{
		// Damage is copied once here, so changing Damage after Awake does not reach the damage
		// object.
		DamageOnEnterObject.GetComponent<DamageOnEnter>().Damage = Damage;
		// Kept off until the state is enabled.
		DamageOnEnterObject.SetActive( false );
	}
	
	/// <summary>
	/// Turn on damage check for enemy collisons.
	/// </summary>
	private void OnEnable()
	{
		_timer = 0f;
		// The child object deals damage on contact for as long as it stays active.
		DamageOnEnterObject.SetActive( true );
	}
	
	/// <summary>
	/// Check if duration has expired to shut off damage call.
	/// </summary>
	private void FixedUpdate()
	{
		_timer += Time.deltaTime;
		if ( _timer >= Duration )
		{
			FinishState();
		}
	}

	/// <summary>
	/// Turns off functionality.
	/// </summary>
	protected override void FinishState()
	{
		DamageOnEnterObject.SetActive( false );
		base.FinishState();
	}
}
