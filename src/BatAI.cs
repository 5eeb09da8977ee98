/*
 * Flying carrier: it rises to a random height, flies toward the player's side at a random speed
 * with gravity off, releases its carried object early enough for it to land near the player, then
 * climbs and despawns.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class BatAI : AI
{
    public GameObject ObjectBeingCarried;

    public Vector2 FlyHeight = new Vector2(4.0f, 7.0f);
    public Vector2 FlySpeed = new Vector2(3.0f, 6.0f);

    private float _dropDistance;
    private float _movement = 1.0f;
    private bool _isCarryingObject = true;
    private Rigidbody2D _rigidBody;

    protected override void Start()
    {
        base.Start();

        _rigidBody = GetComponent<Rigidbody2D>();
        _rigidBody.gravityScale = 0.0f;
        transform.position = transform.position + Vector3.up * Random.Range(FlyHeight.x, FlyHeight.y);

        bool goRight = transform.position.x - player.transform.position.x < 0;

        if (goRight)
        {
            _movement = Random.Range(FlySpeed.x, FlySpeed.y);
        }
        else
        {
            _movement = -1 * Random.Range(FlySpeed.x, FlySpeed.y);    
        }

        // Free-fall time t = sqrt(2h/g), taking world y as the height: at y 5 and gravity -9.81
        // that is about 1.01 s, so at speed 4 the release starts about 4 units from the player.
        float timeToDropObject = Mathf.Sqrt(2*transform.position.y / (Physics2D.gravity.y * -1f));

        _dropDistance = Mathf.Abs(_movement * timeToDropObject);

        _rigidBody.velocity = Vector2.right * _movement;
    }

    private void Update()
    {
        if (_isCarryingObject)
        {
            if (Mathf.Abs(transform.position.x - player.transform.position.x) < _dropDistance)
            {
                DropObjectBeingCarried();
                // The cleared flag keeps this from firing again; the small upward push lifts the
                // bat away before it is removed four seconds later.
                _rigidBody.velocity = _rigidBody.velocity + Vector2.up;
                DeSpawn(4);
            }    
        }
    }

    protected void DropObjectBeingCarried()
    {
        Rigidbody2D rb = ObjectBeingCarried.GetComponent<Rigidbody2D>();
        rb.velocity = new Vector2(_rigidBody.velocity.x, rb.velocity.y);
        rb.isKinematic = false;
        _isCarryingObject = false;

    }

    protected override void Hook_Die()
    {
        // Gravity comes back on so the dead bat falls.
        _rigidBody.gravityScale = 1.0f;
        base.Hook_Die();
    }
}
