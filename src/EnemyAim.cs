/*
 * Turns the object toward the player at AimSpeed degrees per second. With randomAimOrNot set,
 * Start disables it when Random.Range(0, 100) gives 51 to 99, which is 49 of the 100 values.
 */
using UnityEngine;

public class EnemyAim : MonoBehaviour
{
    public bool randomAimOrNot;
    public float AimSpeed;

    private void Start()
    {
        if (randomAimOrNot && UnityEngine.Random.Range(0, 100) > 50)
        {
            this.enabled = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.Player != null)
        {
            transform.rotation =
            Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation((GameManager.Instance.Player.transform.position - transform.position).normalized), AimSpeed * Time.deltaTime);
        }
    }
}
