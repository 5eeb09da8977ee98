/*
 * Base for bosses: it tints the sprite on each hit before the shared damage handling, and whenever
 * the boss leaves the main camera's horizontal view it jumps back to CenterOfLevel with a burst of
 * teleport particles.
 */
using UnityEngine;

[RequireComponent(typeof(ColorFlash))]
public class BossAI : AI
{
    public Transform CenterOfLevel;
    public ParticleSystem TeleportParticles;
    public int NumOfTeleportParticles = 25;
    public Color TakeDamageFlashColor = Color.red;

    protected ColorFlash flash;

    protected override void Awake()
    {
        base.Awake();
        flash = GetComponent<ColorFlash>();
    }
    
    protected virtual void Update()
    {
        if (CenterOfLevel != null)
        {
            // Viewport x runs from 0 to 1 across the screen, so any value outside that means off
            // screen left or right.
            float xToViewPos = Camera.main.WorldToViewportPoint(transform.position).x;

            if (xToViewPos > 1f || xToViewPos < 0)
            {
                transform.position = CenterOfLevel.position;

                if (TeleportParticles != null)
                {
                    TeleportParticles.Emit(NumOfTeleportParticles);    
                }
            }    
        }

    }

    protected override void Hook_TakeDamage()
    {
        flash.QuickFlash(TakeDamageFlashColor);
        base.Hook_TakeDamage();
    }
}
