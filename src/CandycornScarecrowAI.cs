/*
 * Boss that melees up close and, when the player crowds it, leaps back to pitchfork range and
 * strikes. FixedUpdate recharges the leap over LeapRechargeSeconds; when the player is inside
 * _avoidDistance and a leap is ready, LeapAway starts a special attack that slides the boss to its
 * target over LeapTotalTime, lands one pitchfork hit, then holds for SpecialAttackAnimationLength
 * before normal chasing and attacking resume. _timerLeap serves both the recharge and the slide,
 * so the recharge carries on from the value the slide ended at.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterAttackController))]
[RequireComponent(typeof(CharacterMovementController))]
public class CandycornScarecrowAI : BossAI 
{
    public Transform PitchforkRange;
    public int SpecialAttackDamage = 2;
    public float SpecialAttackAnimationLength = 0.167f;
    public float LeapRechargeSeconds = 2f;
    public float LeapTotalTime = 0.25f;
    public AudioClip LeapSound;
    private float _timerSpecial;
    private float _timerLeap;

    private float _distanceToPlayer;
    private float _attackRange;
    private float _pitchforkRange;
    private float _avoidDistance;

    private bool _isSpecialAttacking;
    private bool _isLeaping;
    private bool _canLeap;
    private bool _hasLeapDoneDamage;

    private Vector3 _leapDestination;
    private Vector3 _originalPosition;

    protected override void Start()
    {
        base.Start();
        _timerLeap = 0;
        _timerSpecial = 0;

        MeleeAttackLogic mal = (MeleeAttackLogic)GetComponent<CharacterAttackController>().AttackLogicHandler;
        _attackRange = Mathf.Abs(mal.AttackRange.position.x - transform.position.x);
        _pitchforkRange = Mathf.Abs(PitchforkRange.transform.position.x - transform.position.x);
        _avoidDistance = _pitchforkRange - 0.1f;

        _isSpecialAttacking = false;
        _isLeaping = false;
        _canLeap = false;

        // Integer division: 25 teleport particles become 5.
        NumOfTeleportParticles = NumOfTeleportParticles / 5;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (_isSpecialAttacking)
        {
            if (_isLeaping)
            {
                _timerLeap += Time.deltaTime;

                // Vector3.Lerp clamps its fraction to 0..1, so a step that overshoots
                // LeapTotalTime still lands exactly on the destination.
                transform.position = Vector3.Lerp(_originalPosition, _leapDestination, _timerLeap/LeapTotalTime);

                if (_timerLeap >= LeapTotalTime)
                {
                    _isLeaping = false;
                }
            }
            else
            {
                if (!_hasLeapDoneDamage)
                {
                    // A line from the body to the pitchfork tip that hits only the Player layer;
                    // the flag makes this happen once per leap.
                    RaycastHit2D rc = Physics2D.Linecast(transform.position, PitchforkRange.transform.position, 1 << LayerMask.NameToLayer("Player"));

                    if (rc.transform != null)
                    {
                        rc.transform.SendMessage("TakeDamage", SpecialAttackDamage);
                    }

                    _hasLeapDoneDamage = true;
                }

                _timerSpecial += Time.deltaTime;

                if (_timerSpecial >= SpecialAttackAnimationLength)
                {
                    _isSpecialAttacking = false;
                    animator.SetBool("SpecialAttack", _isSpecialAttacking);
                }
            }

            return;
        }

        if (!_canLeap)
        {
            _timerLeap += Time.deltaTime;

            if (_timerLeap >= LeapRechargeSeconds)
            {
                _canLeap = true;
                _timerLeap = 0.0f;
            }

        }

        if (!attackController.IsAttacking())
        {
            _distanceToPlayer = transform.position.x - player.transform.position.x;

            // Mathf.Sign gives 1 for zero, so a player at exactly the same x counts as being to
            // the left.
            float direction = -1 * Mathf.Sign(_distanceToPlayer);

            if (Mathf.Abs(_distanceToPlayer) > _attackRange)
            {
                movementController.Move(direction);
            }
            else if (_canLeap && Mathf.Abs(_distanceToPlayer) < _avoidDistance)
            {
                movementController.Move(0.0f);
                LeapAway(direction);
            }
            else
            {
                movementController.FaceDirectionOfMove(direction);
                movementController.Move(0.0f);
                attackController.BasicAttack();
            }
        }
    }

    private void LeapAway(float directionToPlayer)
    {
        _originalPosition = transform.position;
        // Jumps so the player ends 0.1 inside pitchfork reach: range 3 and distance 1 give 1.9,
        // leaving the player 2.9 away; leaps start only below _avoidDistance, so this is positive.
        float rangeToJump = _pitchforkRange - 0.1f - Mathf.Abs(_distanceToPlayer);

        // Subtracting along the player's direction moves the boss away from the player.
        float x = transform.position.x - rangeToJump * directionToPlayer;

        _leapDestination = new Vector3(x, transform.position.y, transform.position.z);

        _isSpecialAttacking = true;

        _isLeaping = true;
        _hasLeapDoneDamage = false;

        animator.SetBool("SpecialAttack", true);

        _timerLeap = 0;
        _timerSpecial = 0.0f;

        _canLeap = false;

        GameState.PlaySound(LeapSound);
    }
}
