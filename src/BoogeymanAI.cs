/*
 * Boss that alternates melee with a blinding flash. Every FlashCooldown seconds without a flash on
 * screen it stops and plays its SpecialAttack animation, and when that ends FlashPlayer turns on a
 * full-screen texture tinted FlashColor. Update holds the flash at full strength for
 * FlashDuration, then fades its alpha to zero over FlashDropoff, and OnGUI draws it while either
 * phase is active. Between flashes FixedUpdate chases the player and attacks in reach, both only
 * while the attack controller is idle.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMovementController))]
[RequireComponent(typeof(CharacterAttackController))]
public class BoogeymanAI : BossAI 
{
    public Texture2D FlashTexture;
    public float FlashDuration = 3.0f;
    public float FlashCooldown = 2.0f;
    public float FlashDropoff = 2.0f;
    public Color FlashColor = Color.white;
	public float SpecialAttackAnimationLength = 0.167f;

    private float _timerFlashCooldown;
    private float _timerFlash;
    private float _timerAnimation;

    private float _distanceToPlayer;
    private float _attackRange;

    private bool _isSpecialAttacking;
    private bool _canFlash;
    private bool _showFlash;
    private bool _dropoffFlash;

    private Color _currentFlashColor;
    private Rect _rectFullScreen;

    protected override void Start()
    {
        base.Start();
        _timerFlashCooldown = 0;
        _timerFlash = 0;
        _timerAnimation = 0;

        MeleeAttackLogic mal = (MeleeAttackLogic)GetComponent<CharacterAttackController>().AttackLogicHandler;
        // Reach is a world-space x distance from the attack-range point, made positive so it holds
        // whichever way the boss faces.
        _attackRange = Mathf.Abs(mal.AttackRange.position.x - transform.position.x);
        _rectFullScreen = GUIState.FullScreenRect();

        _isSpecialAttacking = false;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (_isSpecialAttacking)
        {
            _timerAnimation += Time.deltaTime;

            if (_timerAnimation >= SpecialAttackAnimationLength)
            {
                _isSpecialAttacking = false;
                animator.SetBool("SpecialAttack", _isSpecialAttacking);
                _timerAnimation = 0f;
                FlashPlayer();
            }

            // During the wind-up nothing else runs: the cooldown does not advance and the boss
            // neither moves nor attacks.
            return;
        }

        // The cooldown only counts while no flash is visible, so the next flash comes
        // FlashCooldown seconds after the last one has fully faded.
        if (!_showFlash && !_dropoffFlash)
        {
            _timerFlashCooldown += Time.deltaTime;

            if (_timerFlashCooldown >= FlashCooldown)
            {
                _canFlash = true;
                _timerFlashCooldown = 0f;
            }
        }

        if (!attackController.IsAttacking())
        {
            if (_canFlash)
            {
                BeginFlashAnimation();
            }
            else
            {
                _distanceToPlayer = transform.position.x - player.transform.position.x;

                float direction = -1 * _distanceToPlayer / Mathf.Abs(_distanceToPlayer);

                if (Mathf.Abs(_distanceToPlayer) > _attackRange)
                {
                    movementController.Move(direction);
                }
                else
                {
                    movementController.FaceDirectionOfMove(direction);
                    movementController.Move(0.0f);
                    attackController.BasicAttack();
                }    
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        if (_showFlash)
        {
            _timerFlash += Time.deltaTime;

            if (_timerFlash >= FlashDuration)
            {
                _showFlash = false;
                _dropoffFlash = true;
                _timerFlash = 0f;
            }
        }
        else if (_dropoffFlash)
        {
            _timerFlash += Time.deltaTime;

            // Linear fade: with FlashDropoff 2, half a second in gives alpha 0.75, and at 2 s it
            // reaches 0.
            _currentFlashColor.a = 1.0f - _timerFlash / FlashDropoff;

            if (_timerFlash >= FlashDropoff)
            {
                _dropoffFlash = false;
                _timerFlash = 0f;
            }
        }
    }

    private void OnGUI()
    {
        if (_showFlash || _dropoffFlash)
        {
            GUI.color = _currentFlashColor;
            GUI.DrawTexture(_rectFullScreen, FlashTexture);
        }
    }

    private void BeginFlashAnimation()
    {
        movementController.Move(0.0f);
        _isSpecialAttacking = true;
        animator.SetBool("SpecialAttack", _isSpecialAttacking);

        // Alpha restarts from FlashColor on each flash after the previous fade drove it down.
        _currentFlashColor = FlashColor;
    }

    private void FlashPlayer()
    {
        _showFlash = true;
        _canFlash = false;

        GUIState.ShowFadingMessage("blinded!", player.transform.position + Vector3.up, Color.grey, 1f, 200f);
        GameState.PlaySound(GetComponent<CharacterAttackController>().SpecialAttackSound);
    }

    /// <summary>
    /// Overrides the boss version without calling it, so a hit only tints the sprite; the
    /// TakingDamage flag, its animation and its sound are skipped.
    /// </summary>
    protected override void Hook_TakeDamage()
    {
        flash.QuickFlash(TakeDamageFlashColor);
    }
}
