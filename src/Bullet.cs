/*
 * Drives a projectile that flies flat at a constant speed and faces its direction of travel. Init
 * sets its direction, speed, damage and whose side it is on; TurnBack sends it back faster and
 * marks it as backed. Walls allow one bounce before it is destroyed, and only a bullet that does
 * not hurt the player damages enemies. Every destruction goes through DestroyBullet, which leaves
 * a particle behind.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    private Rigidbody rb;
    private int damage;
    private float speed;
    public float maxSpeed;
    private Vector3 direction;
    public GameObject deadParticle;
    [HideInInspector] public bool backed;
    bool bounced;

    /// <summary>
    /// Enemy bullets are initialised with true; it turns false once the bullet is sent back.
    /// </summary>
    private bool hurtPlayer = true;
    private bool firstFrame;

    private void Awake()
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
    }
    private void Update()
    {
        // Normalizing and rescaling each frame keeps the speed fixed after bounces, so a physics
        // bounce changes only the direction.
        rb.velocity = speed * rb.velocity.normalized;
        
        transform.rotation = Quaternion.LookRotation(rb.velocity.normalized);

        // A backed bullet is removed once it moves toward negative z.
        if (backed)
        {
            if (rb.velocity.z < 0 && backed)
            {
                DestroyBullet();
            }
        }
    }

    public void Init(bool _hurtPlayer, Vector3 _direction, float _speed, int _damage)
    {
        if (rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }

        direction = _direction;
        direction.y = 0;
        direction.Normalize();

        hurtPlayer = _hurtPlayer;
        speed = _speed;
        damage = _damage;
        // A bullet fired for the player's side counts as already backed, so TurnBack will not
        // speed it up again.
        backed = !_hurtPlayer;

        rb.velocity = direction * speed;
    }

    public void TurnBack(Vector3 _direction, bool _back)
    {
        if (!backed)
        {
            hurtPlayer = false;
            direction = _direction;
            // Speed triples but is capped, so 4 becomes 12, or 10 if maxSpeed is 10.
            speed = Mathf.Clamp(speed * 3, 0, maxSpeed);
            // Adds one times the current z scale, doubling the length along the forward axis.
            transform.localScale = transform.localScale + Vector3.forward * 1 * transform.localScale.z;
            gameObject.layer = LayerMask.NameToLayer("BackedBullet");
            rb.velocity = direction * speed;

            backed = true;
        }

        // When _back is false the bullet is destroyed, whether or not it was just turned.
        if (!_back)
        {
            DestroyBullet();
        }
    }

    private void OnCollisionEnter(Collision other)
    {
        if (((GameManager.Instance.LayerManager.WallLayer | GameManager.Instance.LayerManager.BackWallLayer)
            & (1 << other.gameObject.layer)) != 0)
        {
            // The first wall or back-wall hit only sets the flag; the second one destroys the
            // bullet.
            if (!bounced)
            {
                bounced = true;
            }
            else
            {
                DestroyBullet();
            }
        }
        else if (!hurtPlayer && (GameManager.Instance.LayerManager.Enemylayer & (1 << other.gameObject.layer)) != 0)
        {
            other.gameObject.GetComponent<Enemy>().Damage(damage);
            DestroyBullet();
        }
    }

    private void DestroyBullet()
    {
        Instantiate(deadParticle, transform.position, transform.rotation);
        Destroy(gameObject);
    }

}
