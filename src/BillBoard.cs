using UnityEngine;

/// <summary>
/// Turns this object to match the camera's rotation so it always faces the view; Camera.main is
/// looked up until one exists.
/// </summary>
public class BillBoard : MonoBehaviour
{

    private Camera camera;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (camera != null)
        {
            transform.rotation = camera.transform.rotation;
        }
        else
        {
            camera = Camera.main;
        }
    }
}
