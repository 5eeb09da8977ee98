/*
 * Boss that roots the player with vines and otherwise keeps a narrow melee distance. _vineTimer
 * counts outside special attacks; once it reaches VineRechargeSeconds and the player is on the
 * ground, SummonVines freezes the player, spawns the vine object on them and plays the
 * SpecialAttack animation, during which FixedUpdate does nothing else. Between summons the boss
 * approaches when out of reach, backs away when closer than _avoidDistance, and attacks in
 * between.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMovementController))]
[RequireComponent(typeof(CharacterAttackController))]
public class HallowedJackAI : BossAI 
{
    public GameObject VineObject;
    public float VineRechargeSeconds = 4f;
	public float SpecialAttackAnimationLength = 0.167f;

    private float _vineTimer;
    private float _specialAttackTimer;

    private float _distanceToPlayer;
    private float _attackRange;
    private float _avoidDistance;

    private bool _isSpecialAttacking;

    private CharacterMovementController _playerMovement;

    protected override void Start()
    {
        base.Start();
        _vineTimer = 0;

        MeleeAttackLogic mal = (MeleeAttackLogic)GetComponent<CharacterAttackController>().AttackLogicHandler;
        _attackRange = Mathf.Abs(mal.AttackRange.position.x - transform.position.x);
        _avoidDistance = _attackRange - 0.2f;

        _playerMovement = player.GetComponent<CharacterMovementController>();
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (_isSpecialAttacking)
        {
			_specialAttackTimer += Time.deltaTime;

			if (_specialAttackTimer >= SpecialAttackAnimationLength)
			{
				_isSpecialAttacking = false;
				animator.SetBool("SpecialAttack", _isSpecialAttacking);
				_specialAttackTimer = 0.0f;
			}

            return;
        }

        // The timer keeps climbing while the player is airborne, so vines come as soon as the
        // player lands.
        _vineTimer += Time.deltaTime;

        if (!attackController.IsAttacking())
        {
            if (_vineTimer >= VineRechargeSeconds && _playerMovement.IsGrounded())
            {
                SummonVines();
                // Resets even when VineObject is unset and nothing was summoned.
                _vineTimer = 0f;
            }    
            else
            {
                _distanceToPlayer = transform.position.x - player.transform.position.x;

                // The sign of the distance points away from the player and is flipped for
                // approaching and facing. With reach 1.5 and avoid distance 1.3, the boss closes
                // in at 2, retreats at 1.0 and attacks at 1.4.
                float direction = Mathf.Sign(_distanceToPlayer);

                if (Mathf.Abs(_distanceToPlayer) > _attackRange)
                {
                    direction *= -1;

                    movementController.Move(direction);
                }
                else if (Mathf.Abs(_distanceToPlayer) < _avoidDistance)
                {
                    movementController.Move(direction);
                }
                else
                {
                    direction *= -1;

                    movementController.FaceDirectionOfMove(direction);
                    movementController.Move(0.0f);
                    attackController.BasicAttack();    
                }
            
            }
        }
    }

    private void SummonVines()
    {
        if (VineObject != null)
        {
            player.GetComponent<CharacterMovementController>().SetCanMove(false, true);
            // Vector3.back places the vines 3 units lower on z than the player.
            Instantiate(VineObject, player.transform.position + Vector3.back * 3.0f, Quaternion.identity);
            GUIState.ShowFadingMessage("rooted!", player.transform.position + Vector3.up, Color.yellow, 1f, 200f);
            movementController.Move(0.0f);
            _isSpecialAttacking = true;
            animator.SetBool("SpecialAttack", _isSpecialAttacking);
        }
    }
}
