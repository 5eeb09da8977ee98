/*
 * Base behaviour shared by the enemy classes: Awake caches the animator and the movement and
 * attack controllers, Start reads the player from GameState, and the subclasses that override
 * these call the base first. Hook_TakeDamage raises the takingDamage flag, which FixedUpdate
 * lowers after TakeDamageAnimationLength and which subclasses read to hold still. Callbacks added
 * through SubscribeToDeath and SubscribeToDeSpawn run when Hook_Die or DeSpawn fires.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Health))]
public class AI : MonoBehaviour
{
    public GameObject[] ItemsToDrop;
    public float TakeDamageAnimationLength = 0.167f;
    public float ChanceToDropItem = 0.5f;
    public int NumOfItemsToDrop = 1;
    public int ScoreWorth;

    public AudioClip TakeDamageSound;
    public AudioClip DeathSound;

    protected GameObject player;
    protected CharacterMovementController movementController;
    protected CharacterAttackController attackController;

    protected List<Action> deathHooks;
    protected List<Action> despawnHooks;

    protected Animator animator;

    private float _timer;

    protected bool takingDamage;

    protected virtual void Awake()
    {
        deathHooks = new List<Action>();
        despawnHooks = new List<Action>();

        movementController = GetComponent<CharacterMovementController>();
        attackController = GetComponent<CharacterAttackController>();
        animator = GetComponent<Animator>();
    }

	protected virtual void Start()
	{
		player = GameState.Player;
	}

    protected virtual void FixedUpdate()
    {
        if (takingDamage)
        {
            _timer += Time.deltaTime;

            if (_timer >= TakeDamageAnimationLength)
            {
                _timer = 0f;
                takingDamage = false;
                animator.SetBool("TakingDamage", takingDamage);
            }
        }
    }

    public void SubscribeToDeath(Action deathAction)
    {
        deathHooks.Add(deathAction);
    }

    public void SubscribeToDeSpawn(Action removalAction)
    {
        despawnHooks.Add(removalAction);
    }

    protected void DeSpawn(float delay)
    {
        foreach (var action in despawnHooks)
        {
            // Listeners run at once, though the object itself lives on for delay more seconds.
            action();
        }

        Destroy(gameObject, delay);
    }

    protected virtual void Hook_TakeDamage()
    {
        // A second hit while the flag is up does not restart the timer, so the flag still clears
        // on the first hit's schedule.
        takingDamage = true;
        animator.SetBool("TakingDamage", takingDamage);
        GameState.PlaySound(TakeDamageSound);
    }

    protected virtual void Hook_Heal()
    {

    }

    protected virtual void Hook_Die()
    {
        foreach (var action in deathHooks)
        {
            action();
        }

        // One roll decides whether anything drops; when it passes, exactly NumOfItemsToDrop items
        // spawn, each picked at random. An enemy with nothing to drop skips it.
        if (Random.Range(0.0f, 1.0f) < ChanceToDropItem && ItemsToDrop.Length > 0)
        {
            for(int i = 0; i < NumOfItemsToDrop; ++i)
            {
                int itemIndex = Random.Range(0, ItemsToDrop.Length);
                GameObject item = (GameObject)Instantiate(ItemsToDrop[itemIndex], transform.position + Vector3.up * 2, Quaternion.identity);

                // Sideways -30..30 and upward an integer 40..79 from the int overload, times 50,
                // gives up to ±1500 and 2000 to 3950, so items pop up and outward.
                Vector2 force = new Vector2(Random.Range(-30f, 30f), Random.Range(40, 80)) * 50;
                item.GetComponent<Rigidbody2D>().AddForce(force);
            }
        }

        if (ScoreWorth > 0)
        {
            GameState.IncrementScore(ScoreWorth);
            GUIState.ShowFadingMessage("+" + ScoreWorth, transform.position + Vector3.up, new Color(0.9f, 0.4f, 0.17f), 3f, 200);
        }

        // Once untagged, the corpse is no longer found by "Enemy" tag lookups such as
        // KillAllEnemiesInLevel during its last two seconds.
        tag = "Untagged";
        gameObject.layer = LayerMask.NameToLayer("DeadEnemy");
        animator.SetBool("Dead", true);
        GameState.PlaySound(DeathSound);
        Destroy(gameObject, 2f);
        // Removing this component at once stops all AI update logic, so the corpse neither moves
        // nor attacks while the Dead animation plays.
        Destroy(this);
    }
}
