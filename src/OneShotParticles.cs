using UnityEngine;

/// <summary>
/// Particles for special attacks, on spawned object.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class OneShotParticles : MonoBehaviour 
{	
	/// <summary>
	/// Play particles once, destroy self.
	/// </summary>
	private void Start()
	{
        // Lifetime matches the system's duration; particles still alive at that time are removed
        // with it.
        Destroy( gameObject, GetComponent<ParticleSystem>().duration );
	}
}
