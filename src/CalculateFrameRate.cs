/*
 * While running is true, adds Time.deltaTime on every tenth frame and stores the mean of those
 * samples in the static average, which is seconds per frame rather than frames per second.
 */
using UnityEngine;

public class CalculateFrameRate : MonoBehaviour
{
    public bool running = false;
    public static float average;

    private float total_time;
    private int total_frames, counter;

    void Start()
    {
        average = 0f;
    }

    void Update()
    {
        if(running)
        {
            this.counter += 1;

            if (this.counter % 10 == 0)
            {
                this.total_time += Time.deltaTime;
                this.total_frames += 1;

                average = total_time / total_frames;
            }
        }
    }
}
