using UnityEngine;

/// <summary>
/// Freezes time for a short while after a hit: it waits stopWaitTime, then holds timeScale at 0 for
/// stopFrame frames.
/// </summary>
public class TimeManager : MonoBehaviour
{
    private int counter = 0;
    public float stopWaitTime = 0.1f;
    public int stopFrame = 2;
    private float stopTimeScale = 1;

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (counter > 0)
        {
            stopTimeScale = 0;
            counter--;
        }
        else
        {
            stopTimeScale = 1;
        }

        // Sets timeScale every frame, so any timeScale change made elsewhere is overwritten here.
        Time.timeScale = stopTimeScale;
    }

    void StartStopFrame()
    {
        counter = stopFrame;
    }

    public void StartCountStopTime()
    {
        // Invoke counts scaled time, so a call made while time is frozen fires only once time runs
        // again.
        Invoke("StartStopFrame", stopWaitTime);
    }
}
