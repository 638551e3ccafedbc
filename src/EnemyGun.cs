/*
 * Makes an enemy fire in bursts. It waits a random charge time between the min and max, then fires
 * maxCharge volleys shootTime apart, and each volley puts one bullet on every muzzle. A volley
 * fires only while the object is below 0.4 in height and the game is playing. Otherwise the charge
 * is held until that holds, and the next wait starts only after the charge is used up.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour
{
    public int maxCharge;
    public float minChargeTime;
    public float maxChargeTime;
    public float shootTime;
    public Transform[] muzzle;
    public Bullet bullet;
    public int bulletDamage;
    public float bulletSpeed;

    private int charge;
    private float shootTimer;
    private float chargeTimer;
    private void Start()
    {
        charge = 0;
        chargeTimer = Random.Range(minChargeTime, maxChargeTime);
    }

    // Update is called once per frame
    void Update()
    {
        if (charge > 0)
        {
            if (shootTimer > 0)
            {
                shootTimer = Mathf.MoveTowards(shootTimer, 0, Time.deltaTime);
            }
            else
            {
                // With maxCharge 3 and shootTime 0.5, volleys come at roughly 0, 0.5 and 1 second
                // once the charge fills.
                if (transform.position.y < 0.4f && GameManager.Instance.GameState == gameStates.playering)
                {
                    Shoot();
                    charge--;
                    shootTimer = shootTime;
                }
            }
        }
        else
        {
            chargeTimer = Mathf.MoveTowards(chargeTimer, 0, Time.deltaTime);
            // MoveTowards reaches exactly 0, so the equality check triggers.
            if (chargeTimer == 0)
            {
                charge = maxCharge;
                chargeTimer = Random.Range(minChargeTime, maxChargeTime);
            }
        }


    }

    private void Shoot()
    {
        for (int i = 0; i < muzzle.Length; i++)
        {
            // Passing true makes these bullets hurt the player and start as not backed.
            Instantiate(bullet, muzzle[i].position, muzzle[i].rotation).Init(true, muzzle[i].forward, bulletSpeed, bulletDamage);
        }
    }
}
