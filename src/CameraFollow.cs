/*
 * Moves the camera after the player with damping and a horizontal look-ahead, keeps it at a fixed
 * height, clamps its x between two bounds and can add a short random shake. Start records the
 * player's position and the camera's depth offset, subscribes FlipHook to the player's flips and
 * can compute the x bounds from edge objects tagged "LevelEnd". Update then steers the camera each
 * frame: it updates the look-ahead from the player's movement, smooths toward the target,
 * overrides y, clamps x and applies any shake. ScreenShake and its presets only set shake state,
 * which Update reads and ends once the timer reaches the duration.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{

    #region Properties
    /// <summary>
    /// Read from GameState.Player on every access, so the camera follows whatever object that
    /// currently holds.
    /// </summary>
    private Transform _player { get { return GameState.Player.transform; } }

    // Following
    public float damping = .2f;
    /// <summary>
    /// World units the camera target is placed ahead of the player, to the right or left.
    /// </summary>
    public float lookAheadFactor = 5f;
    public float lookAheadReturnSpeed = .5f;
    /// <summary>
    /// Minimum x movement per frame before the look-ahead direction is updated.
    /// </summary>
    public float lookAheadMoveThreshold = .1f;

    /// <summary>
    /// x holds the lowest and y the highest camera x position; DetectEdges overwrites both when
    /// AutoDetectMinMaxX is set.
    /// </summary>
    public Vector2 minMaxX;
    public bool AutoDetectMinMaxX = true;
    public float yPos = 4.5f;

    private float _OffsetZ;
    private Vector3 _LastTargetPosition;
    /// <summary>
    /// Carried between frames through the ref argument of SmoothDamp.
    /// </summary>
    private Vector3 _CurrentVelocity;
    private Vector3 _LookAheadPos;

    // Shaking
    private bool _isShaking = false;
    private float _shakePower = 0;
    private float _shakeDuration = 0;
    private float _shakeTimer = 0;
    #endregion

    /* Called when enabled or when the level is loaded */
	private void Start()
    {
        _LastTargetPosition = _player.position;
        // The depth offset comes from where the camera sits in the scene and is reused for every
        // target.
        _OffsetZ = (transform.position - _player.position).z;

        // Get player's flip
        _player.GetComponent<CharacterMovementController>()
            .SubscribeToFlip(new CharacterMovementController.FlipHook(FlipHook));

        // Get map edges
        if (AutoDetectMinMaxX)
        {
            DetectEdges();
        }
    }

    /* Time-dependent updates */
    private void Update()
    {
        float xMoveDelta = (_player.position - _LastTargetPosition).x;

        // Example: the player moved 0.3 since the last frame, which is over 0.1, so the look-ahead
        // becomes (5,0,0), or (-5,0,0) for a move of -0.3. Smaller moves keep the previous
        // look-ahead, so it stays put when the player stops.
        bool updateLookAheadTarget = Mathf.Abs(xMoveDelta) > lookAheadMoveThreshold;

        if (updateLookAheadTarget)
        {
            _LookAheadPos = lookAheadFactor * Vector3.right * Mathf.Sign(xMoveDelta);

        }
        Vector3 aheadTargetPos = _player.position + _LookAheadPos + Vector3.forward * _OffsetZ;
        Vector3 newPos = Vector3.SmoothDamp(transform.position, aheadTargetPos, ref _CurrentVelocity, damping);

        // y is forced after smoothing, so the player's vertical movement never moves the camera.
        newPos.y = yPos;
        // The clamp comes before the shake, so a shake can push the camera past the bounds by up
        // to the shake power.
        newPos.x = Mathf.Clamp(newPos.x, minMaxX.x, minMaxX.y);

        if (_isShaking)
        {
            newPos.y += Random.Range(-_shakePower, _shakePower);
            newPos.x += Random.Range(-_shakePower, _shakePower);

            _shakeTimer += Time.deltaTime;
            if (_shakeTimer >= _shakeDuration)
            {
                _isShaking = false;
            }
        }
        transform.position = newPos;

        // Stored after moving, so the next frame's delta covers only that frame's movement.
        _LastTargetPosition = _player.position;
    }

    /* Called when the player flips */
    public void FlipHook(bool isRight)
    {
        // A flip sets the full look-ahead at once, without waiting for the movement threshold.
        _LookAheadPos = lookAheadFactor * Vector3.right;
        if (!isRight)
        {
            _LookAheadPos *= -1;
        }
    }

    /* Triggers a shake for different weights */
    public void MinorScreenShake()
    {
        ScreenShake(0.1f, 0.1f);
    }

    public void ModerateScreenShake()
    {
        ScreenShake(0.1f, 0.15f);
    }

    public void MajorScreenShake()
    {
        ScreenShake(0.2f, 0.3f);
    }

    /* Triggers a shake for the given parameters */
    public void ScreenShake(float power, float duration)
    {
        // A new shake replaces one in progress and restarts its timer.
        _isShaking = true;
        _shakePower = power;
        _shakeDuration = duration;
        _shakeTimer = 0;
    }

    private void DetectEdges()
    {
        GameObject[] edges = GameObject.FindGameObjectsWithTag("LevelEnd");
        bool hasLeft = false;
        bool hasRight = false;
        Camera camera = GetComponent<Camera>();
        for (int i = 0; i < edges.Length; i++)
        {
            // Edge names are compared in lower case, so "Left" and "LEFT" both match; if two edges
            // share a name, the last one found wins.
            if (edges[i].name.ToLower().Equals("left"))
            {
                hasLeft = true;
                // The bound keeps half the camera view inside the edge. Example: an edge at x -20
                // with a collider width of 1, an orthographic size of 5 and an aspect of 1.78
                // gives -20 + 2 + 8.9 = -9.1.
                minMaxX.x = edges[i].transform.position.x + edges[i].GetComponent<BoxCollider2D>().size.x * 2 + camera.orthographicSize * camera.aspect;
            }
            else if (edges[i].name.ToLower().Equals("right"))
            {
                hasRight = true;
                minMaxX.y = edges[i].transform.position.x - edges[i].GetComponent<BoxCollider2D>().size.x * 2 - camera.orthographicSize * camera.aspect;
            }
        }
        // Throws unless both edges were found.
        if (!hasLeft || !hasRight)
        {
            throw new System.Exception("Left or right edge not detected, and auto detect is turned on for the camera." +
                "Please ensure the edges are present and their tag is set to \"LevelEnd\".");
        }
    }
}
