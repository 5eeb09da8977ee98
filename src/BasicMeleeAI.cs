/*
 * Ground enemy that walks toward the player along x and, once within its attack reach, stops and
 * attacks; it does nothing while the damage flag is up, and taking damage cuts off any attack in
 * progress.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterMovementController))]
[RequireComponent(typeof(MeleeAttackLogic))]
[RequireComponent(typeof(CharacterAttackController))]
public class BasicMeleeAI : AI 
{
    public Vector2 MoveSpeed = new Vector2(0.75f, 1.0f);

    private float _distanceToPlayer;
    private float _attackRange = 1.0f;

    protected override void Start()
    {
        base.Start();
        movementController.SetMaxSpeed(Random.Range(MoveSpeed.x, MoveSpeed.y));
        // Reach is the local x offset of the attack-range child from this object.
        _attackRange = GetComponent<MeleeAttackLogic>().AttackRange.transform.localPosition.x;
    }

    private void Update()
    {
        if (!takingDamage)
        {
            _distanceToPlayer = transform.position.x - player.transform.position.x;

            if (!attackController.IsAttacking())
            {
                if (Mathf.Abs(_distanceToPlayer) > _attackRange)
                {
                    // Unit step toward the player: standing at x 5 with the player at x 2 gives
                    // distance 3 and direction -1.
                    float direction = -1 * _distanceToPlayer / Mathf.Abs(_distanceToPlayer);

                    movementController.Move(direction);
                }
                else
                {
                    movementController.Move(0.0f);
					attackController.BasicAttack();
                }
            }
        }
    }

	protected override void Hook_TakeDamage()
	{
	    attackController.InterruptAttack();
	    base.Hook_TakeDamage();
	}

	protected override void Hook_Die()
    {
        base.Hook_Die();
    }
}
