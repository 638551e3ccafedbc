/*
 * Destroys its object after life seconds; a life of zero or less at Awake destroys it at once.
 */
using UnityEngine;

public class DestroyOverLife : MonoBehaviour
{
    public float life;

    private void Awake()
    {
        if (life <= 0)
        {
            Destroy(gameObject);
        }
    }

    // Update is called once per frame
    void Update()
    {
        life -= Time.deltaTime;
        if (life <= 0)
        {
            Destroy(gameObject);
        }
    }
}
