/*
 * Gives a ground enemy a repeating charge. After a random wait it dashes horizontally toward the
 * player with its damage trigger and particles on. It stops once it has covered a set distance or
 * stops making progress. Speed, distance and wait are rolled once in Start, so each enemy keeps
 * the same values for its whole life.
 */
using UnityEngine;

public class PigBitchAI : AI {
	public Vector2 TimeBetweenCharges = new Vector2(1.5f, 2.5f);
	public Vector2 ChargeSpeed = new Vector2(4f, 5f);
	public Vector2 ChargeDistance = new Vector2(3f, 5f);
	public GameObject DamageOnEnterObj;
	public ParticleSystem ChargeParticles;

	private bool _isMoving;

	private float _timerCharge;
	private float _direction;
	private float _currentChargeDistance;
	private float _timeBetweenCharges;

	private Vector3 _originalPosition;

	private int _zeroChargeCount = 0;
	private float _previousDistance = 0f;

	protected override void Start() {
		base.Start();
		movementController.SetMaxSpeed(Random.Range(ChargeSpeed.x, ChargeSpeed.y));
		_currentChargeDistance = Random.Range(ChargeDistance.x, ChargeDistance.y);

		_timeBetweenCharges = Random.Range(TimeBetweenCharges.x, TimeBetweenCharges.y);

		DamageOnEnterObj.SetActive(false);
		ChargeParticles.Stop();

		_zeroChargeCount = 0;
		_previousDistance = 0f;
	}
	
	// Update is called once per frame
	void Update () {
		if (_isMoving) {
			movementController.Move(_direction, false, false);
			// This is straight-line distance from where the charge began, not just the change in
			// x.
			float distanceMoved = Vector3.Distance(transform.position, _originalPosition);
			if (distanceMoved >= _currentChargeDistance) {
				StopCharge();
			} else {
				// If the distance is unchanged for three frames in a row, for example when pressed
				// against a wall, the charge ends early.
				if (distanceMoved == _previousDistance) {
					++_zeroChargeCount;
					if (_zeroChargeCount >= 3) {
						_zeroChargeCount = 0;
						StopCharge();
					}
				} else {
					_zeroChargeCount = 0;
				}
				_previousDistance = distanceMoved;
			}
		} else {
			_timerCharge += Time.deltaTime;
			// The timer only runs between charges, so each wait starts after the previous charge
			// has ended.
			if (_timerCharge >= _timeBetweenCharges) {
				_timerCharge = 0f;
				ChargeTowardPlayer();
			}
		}
	}
	
	private void ChargeTowardPlayer() {
		// The damage trigger is active only during a charge; StopCharge and Hook_Die turn it off.
		DamageOnEnterObj.SetActive(true);
		_isMoving = true;
		
		_originalPosition = transform.position;

		// direction normalized to either -1 or 1
		_direction = (transform.position.x - player.transform.position.x);
		// Reduces the x difference to -1 or 1 pointing at the player; at the same x it is -1.
		_direction = -1f * Mathf.Sign(_direction);

		ChargeParticles.Play();
	}
	
	private void StopCharge() {
		DamageOnEnterObj.SetActive(false);
		movementController.Move(0f, false, false);
		_isMoving = false;
		ChargeParticles.Stop();
	}

	protected override void Hook_Die() {
		DamageOnEnterObj.SetActive(false);
		ChargeParticles.Stop();
		base.Hook_Die();
	}
}
