using UnityEngine;

public class Settings : MonoBehaviour
{
    public int maxFps = 100;
    void Start()
    {
        // Hides the cursor once; the lock is set again every frame.
        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }
}
