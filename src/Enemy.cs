/*
 * Controls an enemy's health, hit flash and death. Start registers the enemy with LevelInfo and
 * takes its material. Damage sets a flash that Update fades out. A fatal hit reports the kill,
 * adds score, starts stop time, shakes the camera and spawns a particle, then removes the body
 * 0.04 seconds later.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    [SerializeField] private GameObject deadParticle;
    [SerializeField] private GameObject damageParticle;
    [SerializeField] private Renderer renderer;
    [SerializeField] private int materialIndex;

    private Material mat;

    [SerializeField] string emiName;
    [SerializeField] Color emiColor;
    [SerializeField] private float emiIntensity;

    [SerializeField] private float hitCoolSpeed;

    /// <summary>
    /// Flash strength from 0 to 1, used as the lerp factor from black to the scaled emission color.
    /// </summary>
    private float hit = 0;
    private bool dead = false;

    public int health = 10;
    public int score = 10;

    private void Start()
    {
        GameManager.Instance.LevelInfo.AddEnemy();
        // Renderer.materials gives per-renderer material instances, so tinting this one does not
        // change other enemies that share the asset.
        mat = renderer.materials[materialIndex];
        mat.SetColor(emiName, Color.Lerp(Color.black, emiColor * emiIntensity, hit));
    }

    // Update is called once per frame
    void Update()
    {
        if (hit > 0)
        {
            // With hitCoolSpeed 4, a full flash fades out in 0.25 seconds.
            hit = Mathf.MoveTowards(hit, 0, hitCoolSpeed * Time.deltaTime);
            mat.SetColor(emiName, Color.Lerp(Color.black, emiColor * emiIntensity, hit));
        }
    }

    public void Damage(int damage)
    {
        // The dead flag stops hits during the 0.04 second delay from counting the kill or the
        // score twice.
        if (!dead)
        {
            hit = 1;
            health -= damage;
            if (health <= 0)
            {
                dead = true;
                GameManager.Instance.LevelInfo.KillOneEnemy();
                GameManager.Instance.AddScore(score);
                GameManager.Instance.TimeManager.StartCountStopTime();
                Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake("HitShake");
                Instantiate(deadParticle, transform.position + Vector3.up * 0.5f, transform.rotation);
                // Invoke looks the method up by its string name, so renaming DestroyBody breaks
                // the delayed destroy.
                Invoke("DestroyBody", 0.04f);

            }
            else
            {
                Instantiate(damageParticle, transform.position + Vector3.up * 0.5f, transform.rotation);
            }
        }
    }

    private void DestroyBody()
    {
        Destroy(gameObject);
    }
}
