/*
 * Turns its object from single-finger drags outside the rightmost sixth of the screen, keeping
 * pitch within yMinLimit to yMaxLimit and, in the cab view (camCount 0), yaw within 15 degrees
 * either side of camPos0's yaw.
 */
using UnityEngine;

public class CamRotate : MonoBehaviour
{
    public float yMinLimit;
    public float yMaxLimit;
    public float xMinLimit;
    public float xMaxLimit;

    public float xSpeed = 80f;
    public float ySpeed = 40f;

    private Touch touch;

    private float x = 0f;
    private float y = 0f;

    private void Awake()
    {

    }

    private void Update()
    {
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (Input.mousePosition.x < Screen.width / 1.2f)
                {
                    touch = Input.GetTouch(0);

                    // Scaled by fixedDeltaTime, not frame time: a 10 px drag with xSpeed 80 and a
                    // fixedDeltaTime of 0.02 adds 10 × 80 × 0.5 × 0.02 = 8 degrees.
                    x += touch.deltaPosition.x * xSpeed * 0.5f * Time.fixedDeltaTime;
                    y -= touch.deltaPosition.y * ySpeed * 0.5f * Time.fixedDeltaTime;
                }
            }
        }

        if (Game.cameraManager.camCount == 0)
        {
            xMinLimit = Game.cameraManager.camPos0.transform.localEulerAngles.y - 15;
            xMaxLimit = Game.cameraManager.camPos0.transform.localEulerAngles.y + 15;

            x = ClampAngle(x, xMinLimit, xMaxLimit);
            y = ClampAngle(y, yMinLimit, yMaxLimit);
        }

        y = ClampAngle(y, yMinLimit, yMaxLimit);

        Quaternion rotation = Quaternion.Euler(y, x, 0);
        transform.localRotation = rotation;
    }

    /// <summary>
    /// Wraps by one turn only, so 370 becomes 10 and -370 becomes -10, then clamps to the range.
    /// </summary>
    private float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360f)
            angle += 360f;
        if (angle > 360f)
            angle -= 360f;
        return Mathf.Clamp(angle, min, max);
    }
}
