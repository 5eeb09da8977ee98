/*
 * Creates one copy of ParticlesToSpawn here, then removes only this component.
 */
using UnityEngine;

public class SpawnParticles : MonoBehaviour
{
	public GameObject ParticlesToSpawn;

	private void Start ()
	{
	    Instantiate(ParticlesToSpawn, transform.position, Quaternion.identity);
	    Destroy(this);
	}
}
