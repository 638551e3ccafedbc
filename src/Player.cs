/*
 * Drives the player from mouse movement and the left button: each Update turns mouse deltas into
 * ground velocity while keeping vertical velocity, and counts down the attack cooldown and the
 * swing window. A click starts a swing lasting collisionTime, during which Waving searches a
 * sphere of racketSize each frame and sends nearby balls, and bullets when the manager allows it,
 * away from the player, followed by camera shake, a hit particle and a delayed time stop. Bullet
 * contacts cost health only outside a swing.
 */
using System;
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class Player : MonoBehaviour
{
    [SerializeField] private Transform ballPoint;
    [SerializeField] private Animator racketAnimator;
    [SerializeField] private TrailRenderer racketTrail;
    [SerializeField] private GameObject waveHitParticle;
    [SerializeField] private GameObject deadParticle;
    [SerializeField] private GameObject readyParticle;
    [SerializeField] private ParticleSystem chargeParticle;
    [SerializeField] private AudioSource waveAudioSource;
    [SerializeField] private AudioClip[] waveClips;
    private Rigidbody rb;
    private Vector2 axisInput;
    private const float collisionTime = 0.2f;
    private float collisionTimer;
    private Vector3 targetDirection;
    private Vector3 targetPosition;
    private Collider[] col;
    private Ball ballTemp;
    private Bullet bulletTemp;
    private float lr;
    private float attackTimer;
    private LayerMask racketCheckLayer;
    private float chargePowerTimer;
    private bool charged = true;

    public Transform BallPoint
    {
        get { return ballPoint; }
    }

    public void SetTargetPosition(Vector3 pos)
    {
        targetPosition = pos;
    }
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        targetPosition = transform.position;
        col = new Collider[5];
        chargePowerTimer = GameManager.Instance.chargePowerTime;
    }

    private void Update()
    {
        UpdateInput();
       
        UpdateLR();
        if (attackTimer > 0)
        {
            // MoveTowards lands exactly on 0, which the == 0 test in the click check needs.
            attackTimer = Mathf.MoveTowards(attackTimer, 0, Time.deltaTime);
            if (attackTimer == 0)
            {
            }
        }

        rb.velocity = (Vector3.right * axisInput.x + Vector3.forward * axisInput.y) * GameManager.Instance.speed +
                      Vector3.up * rb.velocity.y;
        // A swing needs both the swing window and the cooldown at 0; the cooldown is 1 /
        // attackSpeed, so attackSpeed 2 allows a swing every 0.5 s.
        if (Input.GetMouseButtonDown(0) && collisionTimer == 0 && attackTimer == 0)
        {
            attackTimer = 1 / GameManager.Instance.attackSpeed;
            StartWave();
        }

        if (collisionTimer > 0)
        {
            // Clamped to reach exactly 0; Waving still runs on that last frame, then the trail is
            // cleared and hidden.
            collisionTimer = Mathf.Clamp(collisionTimer - Time.deltaTime, 0, collisionTime);
            Waving();

            if (collisionTimer == 0)
            {
                racketTrail.Clear();
                racketTrail.enabled = false;
            }
        }
    }

    private void UpdateInput()
    {
        axisInput.x = Input.GetAxis("Mouse X");
        axisInput.y = Input.GetAxis("Mouse Y");
        if (Time.timeScale != 0)
        {
            // Dividing by deltaTime and scaling by 0.02 ties the value to mouse speed rather than
            // frame length: a 0.5 reading at 0.01 s becomes 1. Skipped at timeScale 0, where
            // deltaTime is 0.
            axisInput = axisInput / Time.deltaTime * 0.02f;

        }
    }

    

    private void StartWave()
    {
        racketAnimator.SetTrigger("Wave");
        collisionTimer = collisionTime;
        racketTrail.Clear();
        racketTrail.enabled = true;
        waveAudioSource.clip = waveClips[UnityEngine.Random.Range(0, waveClips.Length)];
        waveAudioSource.Play();
    }

    private void Waving()
    {
        // Bullets join the mask only when charged and the manager allows sending back or
        // destroying them.
        if (charged && (GameManager.Instance.canBackBullet || GameManager.Instance.canDestroyBullet))
            racketCheckLayer = GameManager.Instance.LayerManager.BallLayer |
                               GameManager.Instance.LayerManager.BulletLayer;
        else
            racketCheckLayer = GameManager.Instance.LayerManager.BallLayer;
        col = Physics.OverlapSphere(transform.position, GameManager.Instance.racketSize,
            racketCheckLayer);
        for (int i = 0; i < col.Length; i++)
        {
            // A hit whose layer bit is in BulletLayer goes to BackBullet; any other hit is read as
            // a Ball.
            if (charged && (GameManager.Instance.canBackBullet || GameManager.Instance.canDestroyBullet) &&
                (GameManager.Instance.LayerManager.BulletLayer &
                 (1 << col[i].gameObject.layer)) != 0)
            {
                BackBullet(col[i].GetComponent<Bullet>());
                continue;
            }

            

            ballTemp = col[i].GetComponent<Ball>();
            if (ballTemp.waveBouceTimer == 0)
            {
                // Aim is player-to-ball plus half the player's velocity, flattened to y = 0 with z
                // made non-negative; offset (1,0,-2) at rest becomes (1,0,2), normalized to about
                // (0.447,0,0.894).
                targetDirection = col[i].transform.position - transform.position;
                targetDirection += 0.5f * rb.velocity; 
                targetDirection.y = 0;
                if (targetDirection.z < 0)
                {
                    targetDirection.z = -targetDirection.z;
                }

                targetDirection = targetDirection.normalized;

                ballTemp.Shoot(targetDirection, GameManager.Instance.ballShootSpeed);
                GameManager.Instance.TimeManager.StartCountStopTime();
                ProCamera2DShake.Instance.Shake("HitShake");
                Instantiate(waveHitParticle, col[i].transform.position + Vector3.up * 0.5f,
                    Quaternion.Euler(Vector3.zero));
            }
        }
    }


    private void UpdateLR()
    {
        // lr moves toward 0 while moving in +x and toward 1 otherwise, at 5 per second, so a full
        // change takes 0.2 s.
        if (rb.velocity.x > 0)
            lr = Mathf.MoveTowards(lr, 0, 5 * Time.deltaTime);
        else
            lr = Mathf.MoveTowards(lr, 1, 5 * Time.deltaTime);
        racketAnimator.SetFloat("LR", lr);
    }


    

    
    public void Dead()
    {
        Instantiate(deadParticle, transform.position + Vector3.up * 0.5f, transform.rotation);
        gameObject.SetActive(false);
    }

    public void OnCollisionEnter(Collision collision)
    {
        if ((GameManager.Instance.LayerManager.BulletLayer &
             (1 << collision.gameObject.layer)) != 0)
        {
            // During a swing window bullet contacts cause no damage here.
            if (collisionTimer <= 0)
            {
                GameManager.Instance.Damage(1);
            }
        }
    }

    private void BackBullet(Bullet bullet)
    {
        // Already backed bullets are skipped; the aim leans by 0.35 of the velocity instead of
        // 0.5, with the same flattening and non-negative z as for balls.
        if (!bullet.backed)
        {
            targetDirection = bullet.transform.position - transform.position;
            targetDirection += 0.35f * rb.velocity;
            targetDirection.y = 0;
            if (targetDirection.z < 0)
            {
                targetDirection.z = -targetDirection.z;
            }

            targetDirection = targetDirection.normalized;
            bullet.TurnBack(targetDirection, GameManager.Instance.canBackBullet);

            GameManager.Instance.TimeManager.StartCountStopTime();
            ProCamera2DShake.Instance.Shake("HitShake");
            Instantiate(waveHitParticle, bullet.transform.position + Vector3.up * 0.5f,
                Quaternion.Euler(Vector3.zero));
        }
    }
}
