/*
 * Shows a character's health changes through animation, sound, blood particles, a colour flash and
 * the HUD. Start caches Health, the Animator and the HealthUI found under the main camera, then
 * sets its maximum and current values. The hook methods set state that FixedUpdate times: the
 * TakingDamage flag clears after TakeDamageAnimationLength, and after death the component removes
 * itself. Hook_Die also disables input, stops movement, halves the time scale and passes control
 * to GameState.
 */
using UnityEngine;

/* Handles damage general activity for the character.*/
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(Animator))]
public class CharacterHealth : MonoBehaviour {

    #region Properties
    public float TakeDamageAnimationLength = 0.167f;
    public ParticleSystem BloodParticles;
    public ColorFlash FlashComponent;

    public AudioClip TakeDamageSound;
    public AudioClip DeathSound;

    private Health _health;
    private Animator _animator;
    private HealthUI _healthUI;
    private float _timer;
    private bool _takingDamage;
    private bool _isDead;
    #endregion

    /* Called when enabled or when the level is loaded */
    private void Start () {
        _health = GetComponent<Health>();
        _animator = GetComponent<Animator>();
        // Looks for a child named "HealthUI" under the main camera's transform.
        _healthUI = Camera.main.transform.FindChild("HealthUI").GetComponent<HealthUI>();
        _healthUI.SetMaxHealth(_health.MaxHealth);
        _healthUI.SetHealth(_health.CurrentHealth);
    }
	
    /* Called by Unity for updates */
	public void FixedUpdate () {
        if (_takingDamage)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            _timer += Time.deltaTime;
            // Example: with a length of 0.167 and a 0.02 s step, the flag clears on the ninth
            // step, since 0.18 is past the length and 0.16 is not.
            if (_timer > TakeDamageAnimationLength)
            {
                _timer = 0;
                _takingDamage = false;
                _animator.SetBool("TakingDamage", _takingDamage);
            }
        }
        else if (_isDead)
        {
            _animator.SetBool("Dead", false);
            // Removes only this component; the GameObject and its other components stay.
            Destroy(this);
        }
	}

    /* Updates the HUD */
    private void UpdateHealthUI()
    {
        _healthUI.SetHealth(_health.CurrentHealth);
    }

    /* Called when the player takes damage */
    public void Hook_TakeDamage(int damage)
    {
        _takingDamage = true;
        _animator.SetBool("TakingDamage", _takingDamage);
        GameState.PlaySound(this.TakeDamageSound);
        UpdateHealthUI();
        // The int overload of Random.Range excludes the maximum, so the angle is between 0 and 139
        // degrees.
        BloodParticles.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, 140));
        // Example: 3 damage emits 15 particles.
        BloodParticles.Emit(5 * damage);
        FlashComponent.QuickFlash(Color.red);
    }

    /* Called when the player is healed */
    public void Hook_Heal(int amount)
    {
        UpdateHealthUI();
        FlashComponent.QuickFlash(new Color(.2f, 1f, .2f));
    }

    /* Called when the player dies */
    public void Hook_Die()
    {
        _isDead = true;
        _animator.SetBool("Dead", true);
        GameState.PlaySound(this.DeathSound);

        // Disable Input
        GetComponent<CharacterInputController>().enabled = false;
        GetComponent<CharacterMovementController>().Move(0, false, false);
        // Halves the current scale, for example from 1 to 0.5.
        Time.timeScale = Time.timeScale / 2;

        GameState.HandlePlayerDeath();
    }
}
