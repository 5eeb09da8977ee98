/*
 * Places a rescuable character that unlocks CharacterName when the player touches it, as long as
 * no guardian is assigned or the guardian has died. Start removes the object if the character is
 * already unlocked; otherwise it freezes the animator and subscribes GuardianDied to the guardian
 * AI's death. On rescue it records the unlock, runs off in its facing direction while fading over
 * FadeOutTime, plays a sound, shows a dialogue and is destroyed when the fade ends.
 */
using UnityEngine;

/* This is a component to unlock a new character to play with */
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(Animator))]
public class LockedCharacter : MonoBehaviour {

    #region Properties
    public CharacterName CharacterName;
    public GameObject EnemyProtector;
    public float FadeOutTime = 1.0f;
    public float RunSpeed = 3.0f;
    public AudioClip RescueSound;

    private bool _isFading;
    private bool _isGuardianDead;
    private float _timer;
    private SpriteRenderer _renderer;
    private Color _color;
    private Animator _animator;
    #endregion

    /* Called when enabled or when the level is loaded */
    private void Start () {
        if (GameState.IsCharacterUnlocked(this.CharacterName))
        {
            GameObject.Destroy(this.gameObject);
            return;
        }

        _renderer = GetComponent<SpriteRenderer>();
        _color = new Color(1, 1, 1, 1);
        _animator = GetComponent<Animator>();
        // The animator stays off, keeping the character still until it is rescued.
        _animator.enabled = false;

        if (this.EnemyProtector != null)
        {
            this.EnemyProtector.GetComponent<AI>().SubscribeToDeath(GuardianDied);
        }
        _isGuardianDead = false;
	}
	
    /* Time-dependent updates */
	private void Update () {
	    if (_isFading)
        {
            _timer += Time.deltaTime;
            // Example: with a FadeOutTime of 1, alpha is 0.75 after 0.25 s and reaches 0 as the
            // delayed Destroy fires.
            _color.a = 1 - (_timer / FadeOutTime);
            _renderer.color = _color;
        }
	}

    /* Collision update */
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag.Equals("Player"))
        {
            // A null EnemyProtector means the character is unguarded.
            if (this.EnemyProtector == null || _isGuardianDead)
            {
                GameState.UnlockCharacter(this.CharacterName);
                _isFading = true;
                // The sign of localScale.x sets the direction: a scale of -1 with a RunSpeed of 3
                // gives a velocity of (-3, 0).
                GetComponent<Rigidbody2D>().velocity = Vector2.right * transform.localScale.x * RunSpeed;
                GameObject.Destroy(this.gameObject, FadeOutTime);
                _animator.enabled = true;
                _animator.SetFloat("WalkSpeed", RunSpeed);
                _animator.SetFloat("Speed", RunSpeed);
                GameState.PlaySound(this.RescueSound);
                // Disabling the collider keeps the trigger from firing again during the fade.
                GetComponent<BoxCollider2D>().enabled = false;
                GUIState.ShowDialogue("character rescued: " + this.CharacterName.ToString().ToLower() + "!");
            }
        }
    }

    /* Callback method for when the protector dies */
    public void GuardianDied()
    {
        _isGuardianDead = true;
    }
}
