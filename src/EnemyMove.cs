/*
 * Moves an enemy in alternating phases: it travels in a random flat direction for a random time
 * between moveMinTime and moveMaxTime, then stops for stopTime. Velocity eases toward the target
 * at acc per second instead of jumping to it.
 */
using UnityEngine;

public class EnemyMove : MonoBehaviour
{
    public float moveSpeed;
    public float moveMinTime;
    public float moveMaxTime;
    public float stopTime;
    public float acc;
    private float moveTimer;
    private Vector3 moveDirection;

    private Rigidbody rb;

    private void Start()
    {
        rb = GetComponent<Rigidbody>();
        RandomDirection();
        moveTimer = Random.Range(moveMinTime, moveMaxTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (moveTimer > 0)
        {
            moveTimer -= Time.deltaTime;
            if (moveTimer <= 0)
            {
                // A zero direction marks the stop phase, so its end picks a new direction; the end
                // of a move phase starts a stop.
                if (moveDirection == Vector3.zero)
                {
                    moveTimer = Random.Range(moveMinTime, moveMaxTime);
                    RandomDirection();
                }
                else
                {
                    moveDirection = Vector3.zero;
                    moveTimer = stopTime;
                }
            }
        }

        // The target keeps the current vertical speed, so the easing changes only horizontal
        // motion and gravity still acts.
        rb.velocity = Vector3.MoveTowards(rb.velocity, moveDirection * moveSpeed + Vector3.up * rb.velocity.y, acc * Time.deltaTime);
    }

    private void RandomDirection()
    {
        // A random point in the sphere is flattened and normalized to give a unit direction on the
        // ground plane.
        moveDirection = Random.insideUnitSphere;
        moveDirection.y = 0;
        moveDirection.Normalize();
    }
}
