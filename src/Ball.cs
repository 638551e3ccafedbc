/*
 * Moves a ball that either rides on the player's ball point as a kinematic body or flies freely
 * under physics with its flat speed held between GameManager's minimum and maximum. Shoot frees
 * the ball and launches it, then starts a short cooldown that Update counts back to zero; a second
 * Shoot does nothing until it gets there. Collisions damage enemies, spawn a particle on wall or
 * ground layers, and cost one game health on the back wall. Start reads its layer masks through
 * GameManager.Instance, so the manager's Awake must already have run.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    private bool FollowPlayer;
    public GameObject hitWallParticle;
    private Rigidbody rb;
    private Vector3 velocity;

    private LayerMask enemyLayer;
    private LayerMask wallLayer;
    private LayerMask GroundLayer;
    private LayerMask backWallLayer;
    /// <summary>
    /// Shoot cooldown in seconds; Update counts it down and Shoot acts only when it is exactly
    /// zero.
    /// </summary>
    [HideInInspector] public float waveBouceTimer;

    public void StartFollowPlayer()
    {
        FollowPlayer = true;
    }

    public void Shoot(Vector3 direction, float speed)
    {
        // Exact equality works because Mathf.MoveTowards lands on 0 exactly, never below it.
        if (waveBouceTimer == 0)
        {
            FollowPlayer = false;
            rb.isKinematic = false;
            rb.velocity = direction * speed;
            // The upward 9 is added after the aimed velocity, so a flat direction still lofts the
            // ball.
            rb.velocity += Vector3.up * 9;
            waveBouceTimer = 0.2f;
            Debug.Log("HitBall!");
        }
    }

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        enemyLayer = GameManager.Instance.LayerManager.Enemylayer;
        wallLayer = GameManager.Instance.LayerManager.WallLayer;
        GroundLayer = GameManager.Instance.LayerManager.GroundLayer;
        backWallLayer = GameManager.Instance.LayerManager.BackWallLayer;
    }

    private void Update()
    {
        if (waveBouceTimer > 0)
        {
            waveBouceTimer = Mathf.MoveTowards(waveBouceTimer, 0, Time.deltaTime);
        }

        if (FollowPlayer)
        {
            // Zeroing velocity and going kinematic stops physics from pulling the ball off the
            // point it is moved to each frame.
            rb.velocity = Vector3.zero;
            if (!rb.isKinematic)
            {
                rb.isKinematic = true;
            }
            transform.position = GameManager.Instance.Player.BallPoint.position;
        }
        else
        {
            velocity = rb.velocity;
            velocity.y = 0;
            // A nearly flat z speed is boosted fivefold each frame it stays under 1, so 0.5
            // becomes 2.5.
            if (Mathf.Abs(velocity.z) < 1)
            {
                velocity.z *= 5;
            }
            // Speed outside the range changes by at most ballAcc times deltaTime per frame rather
            // than snapping; a zero flat velocity normalizes to zero and stays zero.
            if (velocity.magnitude > GameManager.Instance.ballMaxSpeed)
            {
                velocity = Vector3.MoveTowards(velocity, velocity.normalized * GameManager.Instance.ballMaxSpeed, GameManager.Instance.ballAcc * Time.deltaTime);
            }
            else if (velocity.magnitude < GameManager.Instance.ballMinSpeed)
            {
                velocity = Vector3.MoveTowards(velocity, velocity.normalized * GameManager.Instance.ballMinSpeed, GameManager.Instance.ballAcc * Time.deltaTime);
            }

            // Only the flat part is reshaped; putting the old vertical speed back leaves gravity
            // and bounces alone.
            velocity.y = rb.velocity.y;
            rb.velocity = velocity;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Each test checks the collider's layer bit against a mask, so one mask can cover several
        // layers.
        if ((enemyLayer & (1 << collision.gameObject.layer)) != 0)
        {
            collision.gameObject.GetComponent<Enemy>().Damage(10);
        }

        if (((wallLayer | GroundLayer) & (1 << collision.gameObject.layer)) != 0)
        {
            Instantiate(hitWallParticle, transform.position, transform.rotation);
        }

        if ((backWallLayer & (1 << collision.gameObject.layer)) != 0)
        {
            GameManager.Instance.Damage(1);
        }
    }
}
