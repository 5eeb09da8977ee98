/*
 * Moves a floating enemy through three phases in Update. It drifts to a random on-screen point,
 * waits a random delay, fires one projectile at the player, waits again, and then picks a new
 * point. The phases are booleans checked in order, and one timer measures both waits. Targets are
 * chosen in viewport coordinates, so they stay within a fraction of the current camera view.
 */
using UnityEngine;

public class GhostAI : AI {
	public Vector2 MoveSpeed;
	public int Damage = 2;

	public Vector2 AttackDelay;
	public Vector2 PostAttackDelay;
	public float ProjectileTravelSpeed = 2f;
	public GameObject Projectile;
	public Transform ProjectileSpawnPoint;

	public Color MoveColor = new Color(1f, 1f, 1f, 0.25f);
	public Vector2 ConstraintsX = new Vector2(0.2f, 0.8f);
	public Vector2 ConstraintsY = new Vector2(0.4f, 0.9f);

	public AudioClip ShootSound;

	private SpriteRenderer _renderer;

	private Rigidbody2D _rigidbody;
	private bool _isMoving;
	private bool _isAttacking;
	private bool _isPostAttack;

	private Vector3 _targetPosition;
	private float _moveSpeed;

	private float _timerAttack;
	private float _attackDelay;
	private float _postAttackDelay;

	private Color _baseColor;

	protected override void Awake() {
		base.Awake();
		_renderer = GetComponent<SpriteRenderer>();
		_rigidbody = GetComponent<Rigidbody2D>();
		_baseColor = _renderer.color;
	}
	// Use this for initialization
	protected override void Start () {
		base.Start();
		// The speed is rolled once for this ghost's life and also given to the animator.
		_moveSpeed = Random.Range(MoveSpeed.x, MoveSpeed.y);

		_renderer = GetComponent<SpriteRenderer>();
		_isMoving = _isAttacking = _isPostAttack = false;
		MoveToRandomPoint();
		animator.SetFloat("WalkSpeed", _moveSpeed);
		// The upper bound of AttackDelay serves as the attack animation's speed multiplier.
		animator.SetFloat("AttackSpeedMultiplier", AttackDelay.y);
	}
	
	void Update () {
		if (_isMoving) {
			// On arriving within 0.1 world units, the ghost stops, restores its colour and begins
			// the attack wait.
			if (Mathf.Abs(Vector3.Distance(_targetPosition, transform.position)) < 0.1f) {
				_isMoving = false;
				_rigidbody.velocity = Vector2.zero;
				_renderer.color = _baseColor;
				
				animator.SetBool("BasicAttack", true);
				_timerAttack = 0f;
				// A new attack delay is rolled each cycle, between AttackDelay.x and
				// AttackDelay.y.
				_attackDelay = Random.Range(AttackDelay.x, AttackDelay.y);
				_isAttacking = true;
			}
		} else if (_isAttacking) {
			_timerAttack += Time.deltaTime;
			if (_timerAttack >= _attackDelay) {
				ShootProjectile(player.transform);
				
				// The same timer is reset and reused for the post-attack wait.
				_timerAttack = 0f;
				_isAttacking = false;
				_isPostAttack = true;
				_postAttackDelay = Random.Range(PostAttackDelay.x, PostAttackDelay.y);
			}
		} else if (_isPostAttack) {
			_timerAttack += Time.deltaTime;
			if (_timerAttack >= _postAttackDelay) {
				animator.SetBool("BasicAttack", false);
				MoveToRandomPoint();
			}
		}
	}
	
	private void MoveToRandomPoint() {
		// The default constraints keep the target in the middle 60% horizontally and between 40%
		// and 90% of the view's height. For example, (0.5, 0.65) is just above mid-screen.
		Vector3 randomPoint = new Vector3(Random.Range(ConstraintsX.x, ConstraintsX.y),
		                                  Random.Range(ConstraintsY.x, ConstraintsY.y), 0f);
		_targetPosition = Camera.main.ViewportToWorldPoint(randomPoint);
		// Z comes from the ghost so that distance and velocity stay in its plane.
		_targetPosition.z = transform.position.z;
		_renderer.color = MoveColor;
		// Velocity is set only here, so the ghost moves in a straight line until Update sees it
		// within 0.1 units of the target.
		_rigidbody.velocity = (_targetPosition - transform.position).normalized * _moveSpeed;
		_isMoving = true;

		// face proper direction
		Vector3 temp = transform.localScale;
		// Gives +1 or -1 to flip the sprite; straight above or below it faces right.
		temp.x = Mathf.Sign(_rigidbody.velocity.x);
		transform.localScale = temp;

		animator.SetFloat("Speed", _moveSpeed);
	}
	
	private void ShootProjectile(Transform target) {
		GameObject temp = (GameObject)Instantiate(Projectile, ProjectileSpawnPoint.position, Quaternion.identity);
		temp.GetComponent<Projectile>().Damage = Damage;
		// Aims from the ghost's own position, not the spawn point, toward where the target is at
		// the moment of firing.
		temp.GetComponent<Rigidbody2D>().velocity = (target.position - transform.position).normalized * ProjectileTravelSpeed;
		GameState.PlaySound(ShootSound);
	}

	protected override void Hook_Die() {
		_renderer.color = _baseColor;
		// On death it drifts upward at one unit per second, then the base class handles the death.
		_rigidbody.velocity = Vector2.up;
		base.Hook_Die();
	}
}
