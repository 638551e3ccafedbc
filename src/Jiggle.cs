/*
 * Makes the object trail its parent like a damped spring. Each frame the drift from its starting
 * offset to the parent pushes velocity back toward that offset, velocity loses part of itself, and
 * the result is clamped to within maxDistance of the parent.
 */
using UnityEngine;

public class Jiggle : MonoBehaviour
{
    public Transform parent;
    private Vector3 startRelativePosition;
    private Vector3 offset;

    public float maxDistance;
    public float accByDistance;

    [Range(0, 1)] public float velocityLose;
    private Vector3 velocity;
    private Vector3 relativePosition;
    private Vector3 lastFramePosition;

    private Vector3 targetPosition;

    // Start is called before the first frame update
    void Start()
    {
        lastFramePosition = transform.position;
        startRelativePosition = transform.position - parent.position;
    }

    // Update is called once per frame
    void Update()
    {
        // Last frame's position is measured against the parent's new position, so moving the
        // parent shows up as offset.
        relativePosition = lastFramePosition - parent.position;

        offset = relativePosition - startRelativePosition;

        // The spring pull is added each frame without deltaTime, so its strength depends on frame
        // rate.
        velocity += -offset * accByDistance;
        // With velocityLose 0.5 and a frame of 0.02 seconds, velocity is multiplied by 0.99.
        velocity *= (1 - velocityLose * Time.deltaTime);

        targetPosition = lastFramePosition + velocity * Time.deltaTime;

        // Hitting the distance limit puts the object on the edge of that sphere and drops all
        // velocity.
        if ((targetPosition - parent.position).magnitude > maxDistance)
        {
            targetPosition = parent.position + (targetPosition - parent.position).normalized * maxDistance;
            velocity = Vector3.zero;
        }
        transform.position = targetPosition;
        lastFramePosition = transform.position;
    }
}
