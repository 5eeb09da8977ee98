using UnityEngine;

/// <summary>
/// Rocket.
/// </summary>
public class Rocket : MonoBehaviour 
{
	public float FlyTime = 1.0f;
	public float FlyDistance = 5f;
	
	public int ExplosionParticleCount = 50;
	public GameObject RadialDamage;
	
	private ParticleSystem _particles;

	private Vector3 _originalPosition;
	private Vector3 _destination;

	private float _timer;
	
	/// <summary>
	/// Initialize special attack movement vectors and particles.
	/// </summary>
	void Start () 
	{
		_timer = 0;
		_originalPosition = transform.position;
		
		_particles = GetComponent<ParticleSystem>();

		// Diagonal path of FlyDistance on each axis; a negative x scale mirrors it to the left.
		_destination = transform.position + ( Vector3.up + Vector3.right * transform.localScale.x ) * FlyDistance;
	}
	
	/// <summary>
	/// While not finished, continue movement. When finished, call explosion handler.
	/// </summary>
	void Update() 
	{
		_timer += Time.deltaTime;
		
		if ( _timer < FlyTime )
		{
			// Linear move from start to destination over FlyTime seconds.
			transform.position = Vector3.Lerp( _originalPosition, _destination, _timer / FlyTime );
		}
		else
		{
			Explode();
		}
	}

	/// <summary>
	/// Turns off children, turns on radial damage.
	/// </summary>
	private void Explode()
	{
		// Turn on radial damage for the explosion
		RadialDamage.SetActive( true );
		
		// Disable sprite, turn on particles
		GetComponent<SpriteRenderer>().enabled = false;
		
		_particles.Emit( ExplosionParticleCount );
		// The object stays alive for the particle duration so the explosion can finish.
		Destroy( gameObject, _particles.duration );
		
		// Disabling stops Update so Explode runs only once.
		enabled = false;
	}
}
