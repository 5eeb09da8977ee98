/*
 * Pumpkin bomb that explodes on its first collision: it damages the player if within
 * ExplosionRadius, then drifts upward with gravity off while its animation plays, shakes the
 * screen and is destroyed after AnimationLength.
 */
using UnityEngine;

public class ExplodingPumpkin : MonoBehaviour 
{
    public AudioClip ExplodeSound;
    public float ExplosionRadius = 1.0f;
    public int ExplosionDamage = 2;
    public float AnimationLength = 0.25f;

    private bool _hasExploded;

	private void OnCollisionEnter2D(Collision2D other)
    {
        // Once only, however many contacts it makes while it floats away.
        if (!_hasExploded)
        {
            Explode();
        }
    }
    
    protected void Explode()
    {
        _hasExploded = true;
        // A zero-distance circle cast works as an overlap test at the pumpkin's position, limited
        // to the Player layer; only the first hit takes damage.
        RaycastHit2D rc = Physics2D.CircleCast(transform.position, ExplosionRadius, Vector2.zero, 0.0f, 1 << LayerMask.NameToLayer("Player"));

        if (rc.transform != null)
        {
            rc.transform.SendMessage("TakeDamage", ExplosionDamage);
        }

        GameState.PlaySound(ExplodeSound);
        GetComponent<Rigidbody2D>().velocity = Vector2.up * 1.0f;
        GetComponent<Rigidbody2D>().gravityScale = 0.0f;
        GetComponent<Animator>().enabled = true;

        GameState.ScreenShakeModerate();

        Destroy(gameObject, AnimationLength);
    }
}
