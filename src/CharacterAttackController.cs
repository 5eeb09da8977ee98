/*
 * Runs a character's basic and special attacks: it times them, sets animator flags, plays sounds
 * and decides when AttackLogicHandler applies damage. Awake initializes the handler with
 * AttackDamage, and Start derives all timing from AttackSpeed. BasicAttack starts a cycle that
 * Update advances. The first frame starts the animation and sound, damage is applied once after
 * _attackDelay, and the cycle ends after one attack interval. SpecialAttack needs a full Power
 * bar, empties it and halves the time scale; DoneSpecialAttacking restores the saved time scale
 * and stops the particles with a final burst.
 */
using UnityEngine;

/* Handles attacking by triggering the animation and damage logic */
public class CharacterAttackController : MonoBehaviour
{

    #region Properties
    public bool IsPlayer;
    public int AttackDamage;
    public float AttackSpeed;
    public float AttackAnimationLength = 0.167f;
	public AttackLogic AttackLogicHandler;
    public int DealDamageFrame;
    public int NumberOfAttackFrames = 2;

    public float SpecialSpeedMultiplier = 1;
    public string SpecialAttackName = string.Empty;
    public ParticleSystem SpecialAttackParticles;
    public int PostSpecialEmission;

    public AudioClip BasicAttackSound;
    public AudioClip SpecialAttackSound;

    private Animator _animator;
    private float _timeBetweenAttacks;
    private float _attackTimer;
    private float _attackDelay;
    private bool _justStartedAttack;
    private bool _hasDamageBeenDone;
    private bool _isBasicAttacking;
    private bool _isSpecialAttacking;
    private float _originalTimescale = 1;
    #endregion

    /* Called first */
    private void Awake()
    {
        AttackLogicHandler.Initialize(AttackDamage);
        _animator = GetComponent<Animator>();
    }

    /* Called when enabled or when the level is loaded */
    private void Start()
    {
        // Example: an AttackSpeed of 2 gives an interval of 0.5 s between attacks.
        _timeBetweenAttacks = 1 / this.AttackSpeed;
        // Scales the clip so it plays within one interval, for example 2 × 0.167 = 0.334.
        float attackAnimSpeedMultiplier = this.AttackSpeed * AttackAnimationLength;
        _animator.SetFloat("AttackSpeedMultiplier", attackAnimSpeedMultiplier);
        // The 1f forces float division. Example: DealDamageFrame 2 with 2 frames and a 0.5 s
        // interval gives (2-1)/2 × 0.5 = 0.25 s; a DealDamageFrame of 1 deals damage on the first
        // update.
        _attackDelay = (this.DealDamageFrame - 1f) / this.NumberOfAttackFrames * _timeBetweenAttacks;

        if (this.IsPlayer)
        {
            _animator.SetFloat("SpecialSpeedMultiplier", this.SpecialSpeedMultiplier);
        }
    }

    /* Time-dependent updates */
    private void Update()
    {
        if (_isBasicAttacking)
        {
            // The flag makes the animation start and the sound play once per attack.
            if (_justStartedAttack)
            {
                _animator.SetBool("BasicAttack", true);
                _justStartedAttack = false;
                GameState.PlaySound(this.BasicAttackSound);
            }

            _attackTimer += Time.deltaTime;
            // _hasDamageBeenDone limits damage to a single application per cycle.
            if (!_hasDamageBeenDone && _attackTimer >= _attackDelay)
            {
                AttackLogicHandler.BasicAttack();
                _hasDamageBeenDone = true;
            }

            // The animator flag drops once the interval is reached, but the attack state clears
            // only when the timer is strictly past it.
            if (_attackTimer >= _timeBetweenAttacks)
            {
                _animator.SetBool("BasicAttack", false);
                if (_attackTimer > _timeBetweenAttacks)
                {
                    _isBasicAttacking = false;
                    _attackTimer = 0;
                }
            }
        }
        else if (_isSpecialAttacking)
        {
            // The special flag lasts only until the next Update, so IsAttacking reports a special
            // attack for that short span; the slowed time scale lasts until DoneSpecialAttacking.
            _isSpecialAttacking = false;
        }
    }
    
    /* Called to perform a basic attack */
    public void BasicAttack()
    {
        // Calls made during any attack are ignored, so a held attack button does not restart the
        // cycle.
        if(!IsAttacking())
        {
            _isBasicAttacking = true;
            _justStartedAttack = true;
            _hasDamageBeenDone = false;
        }
    }

    /* Called to perform a special attack */
    public void SpecialAttack()
    {
        if (!IsAttacking() && GetComponent<Power>().IsFull)
        {
            _isSpecialAttacking = true;
            GetComponent<Power>().EmptyBar();
			CharacterState[] otherChars = GetComponents<CharacterState>();
			foreach (CharacterState otherChar in otherChars)
			{
				otherChar.enabled = true;
			}
            // Saved so DoneSpecialAttacking can restore it. Example: a scale of 1 becomes 0.5
            // during the special.
            _originalTimescale = Time.timeScale;
            Time.timeScale /= 2;

            _animator.SetBool("SpecialAttack", true);
            GameState.PlaySound(this.SpecialAttackSound);

            if (this.SpecialAttackParticles != null)
            {
                this.SpecialAttackParticles.Play();
            }
        }
    }

    /* Called after special attack animation has finished */
    public void DoneSpecialAttacking()
    {
        Time.timeScale = _originalTimescale;
        _animator.SetBool("SpecialAttack", false);
        if (this.SpecialAttackParticles != null)
        {
            this.SpecialAttackParticles.Stop();
            // After the looping effect stops, PostSpecialEmission particles are emitted as a
            // single burst.
            this.SpecialAttackParticles.Emit(this.PostSpecialEmission);
        }
    }

    /* Checks if the character is attacking at all */
    public bool IsAttacking()
    {
        return _isBasicAttacking || _isSpecialAttacking;
    }

    /* Called when an attack is interrupted */
    public void InterruptAttack()
    {
        // Only the basic attack is reset; if its damage has not landed yet, it is never applied
        // because the cycle is cleared.
        _attackTimer = 0;
        _isBasicAttacking = false;
        _animator.SetBool("BasicAttack", false);
    }
}
