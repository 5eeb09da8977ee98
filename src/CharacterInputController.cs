/*
 * Turns player input into calls on the movement and attack controllers. Update polls input every
 * rendered frame and holds jump and fall until FixedUpdate uses them, because button-down events
 * last one frame and physics steps may not run that frame. FixedUpdate triggers at most one
 * action, with fall first, then basic attack, then special. It then applies horizontal movement
 * together with the jump and attack state, and clears every flag.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

[RequireComponent(typeof(CharacterAttackController))]
[RequireComponent(typeof(CharacterMovementController))]
public class CharacterInputController : MonoBehaviour {

    #region Properties
    private CharacterMovementController _character;
    private CharacterAttackController _attackController;
    private bool _jump;
    private bool _fall;
    private bool _basicAttack;
    private bool _specialAttack;
    #endregion

    /* Called first */
    private void Awake()
    {
        _character = GetComponent<CharacterMovementController>();
        _attackController = GetComponent<CharacterAttackController>();
    }

	/* Time-dependent updates */
    private void Update() {

        if (CrossPlatformInputManager.GetButtonDown("Escape"))
        {
            GameState.ToggleInGameMenu();
            // Returning skips the rest of this frame's polling when the menu is toggled.
            return;
        }

        // Once jump or fall is set, it stays set until FixedUpdate clears it, so a press between
        // physics steps is not lost.
        if (!_jump && !_fall)
        {
            _jump = CrossPlatformInputManager.GetButtonDown("Jump");
            _fall = CrossPlatformInputManager.GetAxis("Vertical") < 0;
        }

        // GetButton reports the held state, so holding the button keeps asking for attacks;
        // BasicAttack ignores the requests while one is already running.
        _basicAttack = CrossPlatformInputManager.GetButton("Attack");
        _specialAttack = CrossPlatformInputManager.GetButton("Special");
    }

    /* Called by Unity for updates */
    private void FixedUpdate()
    {
        float move = 0;

        if (_fall)
        {
            _character.FallThroughPlatform();
        }
        else if (_basicAttack)
        {
            _attackController.BasicAttack();
        }
        else if (_specialAttack)
        {
            _attackController.SpecialAttack();
        }

        move = CrossPlatformInputManager.GetAxis("Horizontal");
        _character.Move(move, _jump, _attackController.IsAttacking());

        // Clearing after use keeps one press from acting on several physics steps.
        _jump = _fall = _basicAttack = _specialAttack = false;
    }
}
