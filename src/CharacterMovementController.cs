using UnityEngine;
using System.Collections.Generic;

/* Supplies horizontal movement, encapsulates jumping and flips the character appropriately */
public class CharacterMovementController : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// Radius of the foot check circle.
    /// </summary>
    private const float _groundedRadius = .2f;

    [SerializeField] private LayerMask m_WhatIsGround;
    [SerializeField] private LayerMask _whatIsEnemy;
    [SerializeField] private float m_MaxSpeed = 10f;
    [SerializeField] private float m_JumpForce = 400f;
    public AudioClip JumpSound;
    public AudioClip SelectionSound;

    private Transform _groundCheck;
    private bool _grounded;
    private Animator _animator;
    private Rigidbody2D _rigidbody;

    private bool _isBasicAttacking;
    private bool _isSpecialAttacking;
    private List<FlipHook> _flipHooks;
    private bool _hasFlipHooks;
    private GameObject _currentPlatformFallingThrough;
    private bool _isMovingThroughEnemy;
    #endregion

    public bool IsFacingRight { get; private set; }
    public bool CanMove { get; private set; }
    public bool ShouldCollideWithEnemies { get; private set; }

    /* Called first */
    private void Awake()
    {
        // Expects a child named GroundCheck.
        _groundCheck = transform.Find("GroundCheck");
        _animator = GetComponent<Animator>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _animator.SetFloat("WalkSpeed", m_MaxSpeed);
        IsFacingRight = true;
        _flipHooks = new List<FlipHook>();
        this.ShouldCollideWithEnemies = true;
        _isMovingThroughEnemy = false;
        this.CanMove = true;
    }

    /* Called by Unity for updates */
    private void FixedUpdate()
    {
        _grounded = false;
        Collider2D[] colliders = Physics2D.OverlapCircleAll(_groundCheck.position, _groundedRadius, m_WhatIsGround);
        for (int i = 0; i < colliders.Length; i++)
        {
            // Fall through platforms to next platform
            if (_rigidbody.velocity.y < 0)
            {
                // A platform entered while falling is made solid again, except the one being
                // dropped through.
                if (colliders[i].gameObject.layer == LayerMask.NameToLayer("Platform")
                    && colliders[i].gameObject != _currentPlatformFallingThrough)
                {
                    colliders[i].gameObject.layer = LayerMask.NameToLayer("Ground");
                    _currentPlatformFallingThrough = null;
                }
                else if (_currentPlatformFallingThrough != null
                    && colliders[i].CompareTag("Ground"))
                {
                    // Reaching real ground ends the drop.
                    _currentPlatformFallingThrough = null;
                }
            }
            // Any overlap counts as grounded, including the platform being dropped through.
            _grounded = true;
        }

        if (this.ShouldCollideWithEnemies)
        {
            // Walk through enemies
            Collider2D collider = Physics2D.OverlapCircle(_groundCheck.position, _groundedRadius, _whatIsEnemy);
            // Enemy overlap is checked at the feet, slowing grounded movement.
            _isMovingThroughEnemy = collider != null;
        }

        // Update animations
        _animator.SetBool("Grounded", _grounded);
        _animator.SetFloat("vSpeed", _rigidbody.velocity.y);
    }

    /* Called when colliding, we just want to fix the layers as the player goes off of platforms */
    private void OnCollisionExit2D(Collision2D collision)
    {
        // Solid ground tagged Ground is left alone; only platforms go back to passable.
        if (collision.gameObject.layer == LayerMask.NameToLayer("Ground")
            && !collision.gameObject.tag.Equals("Ground"))
        {
            collision.gameObject.layer = LayerMask.NameToLayer("Platform");
        }
    }

    /* Public item to move the character and check flip, if necessary */
    public void Move(float move, bool jump = false, bool isAttacking = false)
    {
        // Do not move if you are supposed to be doing something else
        FaceDirectionOfMove(move);
        if (isAttacking && _grounded)
        {
            // Grounded attacks root the character, but air attacks keep momentum.
            move = 0;
        }
        else if (_isMovingThroughEnemy && _grounded)
        {
            // Halving, e.g. full input 1 becomes 0.5 of max speed.
            move /= 2;
        }
        if (this.CanMove)
        {
            _animator.SetFloat("Speed", Mathf.Abs(move));
            _rigidbody.velocity = new Vector2(move * m_MaxSpeed, _rigidbody.velocity.y);

            // The animator check blocks a second jump in the same step after Grounded was cleared.
            if (_grounded && jump && _animator.GetBool("Grounded"))
            {
                _grounded = false;
                _animator.SetBool("Grounded", false);
                _rigidbody.AddForce(new Vector2(0f, m_JumpForce));
                GameState.PlaySound(this.JumpSound);
            }
        }
    }

    /* Public method to fall through a platform */
    public void FallThroughPlatform()
    {
        if (_grounded)
        {
            Collider2D collider = Physics2D.OverlapCircle(_groundCheck.position, _groundedRadius, m_WhatIsGround);
            // Only a platform made solid may be dropped; tagged ground never.
            if(collider != null && collider.gameObject.layer == LayerMask.NameToLayer("Ground")
                && !collider.tag.Equals("Ground") )
            {
                collider.gameObject.layer = LayerMask.NameToLayer("Platform");
                _currentPlatformFallingThrough = collider.gameObject;
            }
        }
    }

    /* Internal method to check if the sprite should be flipped based on movement */
    public void FaceDirectionOfMove(float move)
    {
        // If the input is moving the player right and the player is facing left...
        if (move > 0 && !IsFacingRight)
        {
            // ... flip the player.
            Flip();
        }
        // Otherwise if the input is moving the player left and the player is facing right...
        else if (move < 0 && IsFacingRight)
        {
            // ... flip the player.
            Flip();
        }
    }

    /* Checks if the character is colliding with the ground */
    public bool IsGrounded()
    {
        return _grounded;
    }

    /* Switches the way the character is facing */
    private void Flip()
    {
        // Switch the way the player is labelled as facing.
        IsFacingRight = !IsFacingRight;

        // Multiply the player's x local scale by -1.
        Vector3 theScale = transform.localScale;
        // Mirrors the sprite and its children by negating x scale.
        theScale.x *= -1;
        transform.localScale = theScale;

        // Call flip hooks
        if(_hasFlipHooks)
        {
            // Hooks run after the state changes, so they see the new facing.
            foreach (FlipHook flipHook in _flipHooks)
            {
                flipHook(IsFacingRight);
            }
        }
    }

    /* Adds a hook to subscribe to the flip method */
    public void SubscribeToFlip(FlipHook flipHook)
    {
        _hasFlipHooks = true;
        _flipHooks.Add(flipHook);
    }

    /* If canMove, then turn on control to player; 
     * in cutscenes this is false so that player is forced to play it out.
     * Turn off option to keep immediate movement */
    public void SetCanMove(bool canMove, bool stopImmediately=true)
    {
        // Stopping happens before CanMove turns false, since Move ignores velocity without it.
        if (!canMove && stopImmediately)
        {
            Move(0, false);
        }
        this.CanMove = canMove;
    }

    public void SetMaxSpeed(float speed)
    {
        m_MaxSpeed = speed;
        _animator.SetFloat("WalkSpeed", m_MaxSpeed);
    }

    public float GetMaxSpeed()
    {
        return this.m_MaxSpeed;
    }

    public float GetJumpForce()
    {
        return this.m_JumpForce;
    }

    public void SetCollisionWithEnemies(bool shouldCollide)
    {
        this.ShouldCollideWithEnemies = shouldCollide;
        // Turning off collision also ends the current slowdown.
        if (!shouldCollide)
        {
            _isMovingThroughEnemy = false;
        }
    }

    public delegate void FlipHook(bool isRight);
}
