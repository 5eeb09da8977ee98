/*
 * Walks an enemy toward the player. Once it is close on x and within ExplosionRadius on y, it
 * stops and starts a countdown, blinking between its base colour and ExplosionBlinkColor. After
 * ExplosionDelay it damages the player if they are inside the radius, spawns particles, shakes the
 * screen and despawns. Once started, the countdown is never cancelled.
 */
using UnityEngine;

public class WalkingPumpkinAI : AI {
	public Vector2 MoveSpeed = new Vector2(0.75f, 1f);
	public float ExplosionRadius = 2f;
	public float ExplosionBeginDistance = 1.5f;
	public float ExplosionDelay = 1f;
	public Color ExplosionBlinkColor = Color.red;
	public int NumOfBlinks = 4;
	public int Damage = 3;
	public AudioClip ExplodeSound;
	public AudioClip CountdownSound;

	public GameObject ExplodeParticles;

	private float _distanceToPlayer;

	private Color _baseColor;
	private bool _isExploding;
	private bool _isBlinked;
	private float _timerExplode;
	private float _timerBlink;
	private float _blinkTime;

	protected override void Start () {
		base.Start();
		movementController.SetMaxSpeed(Random.Range(MoveSpeed.x, MoveSpeed.y));
		// Animation speed scales inversely with the delay: a delay of 1 gives 0.25, and a delay of
		// 2 gives 0.125.
		animator.SetFloat("AttackSpeedMultiplier", 0.25f / ExplosionDelay);
		_isExploding = false;
		_isBlinked = false;
		_baseColor = GetComponent<SpriteRenderer>().color;
		// Each blink is two colour changes. A delay of 1 with 4 blinks gives 0.125 s per change,
		// which is eight changes over the countdown.
		_blinkTime = ExplosionDelay / (NumOfBlinks * 2);
	}

	private void Update() {
		if (_isExploding) {
			_timerBlink += Time.deltaTime;
			if (_timerBlink >= _blinkTime) {
				Blink();
				_timerBlink = 0f;
			}

			_timerExplode += Time.deltaTime;
			if (_timerExplode >= ExplosionDelay) {
				Explode();
			}
		} else if (!takingDamage) {
			_distanceToPlayer = transform.position.x - player.transform.position.x;
			if (Mathf.Abs(_distanceToPlayer) <= ExplosionBeginDistance) {
				movementController.Move(0f, false, false);

				if (Mathf.Abs(transform.position.y - player.transform.position.y) <= ExplosionRadius) {
					StartExplosion();
				}
			} else {
				// With a non-negative ExplosionBeginDistance, the distance here is non-zero, so
				// dir is exactly -1 or 1 toward the player.
				float dir = -1f * _distanceToPlayer / Mathf.Abs(_distanceToPlayer);
				movementController.Move(dir, false, false);
			}
		}
	}

	private void StartExplosion() {
		_isExploding = true;
		animator.SetBool("BasicAttack", true);
		GameState.PlaySound(CountdownSound);
	}

	// does not check for health of entity
	// to be used when player is not dead for sure
	private void Explode() {
		// A circle cast of zero distance acts as an overlap test at the pumpkin's position,
		// limited to the Player layer. Only the single hit returned receives the damage message.
		RaycastHit2D playerHit = Physics2D.CircleCast(transform.position, ExplosionRadius, Vector2.zero, 0f, 1 << LayerMask.NameToLayer("Player"));
		if (playerHit.transform != null) {
			playerHit.transform.SendMessage("TakeDamage", Damage);
		}
		if (ExplodeParticles != null) {
			Instantiate(ExplodeParticles, transform.position, Quaternion.identity);
		}
		GameState.PlaySound(ExplodeSound);
		GameState.ScreenShakeModerate();
		// Despawns at once after the explosion.
		DeSpawn(0f);
	}

	private void Blink() {
		if (_isBlinked) {
			GetComponent<SpriteRenderer>().color = _baseColor;
		} else {
			GetComponent<SpriteRenderer>().color = ExplosionBlinkColor;
		}
		_isBlinked = !_isBlinked;
	}
}
