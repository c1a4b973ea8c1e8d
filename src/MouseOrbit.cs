/*
 * Orbits this camera around Target at distance Distance, turning yaw and pitch with a one-finger
 * drag while the pointer's x is below Screen.width / 1.2. Pitch is always clamped; yaw is clamped
 * only while camCount is 0.
 */
using UnityEngine;

public class MouseOrbit : MonoBehaviour {
	
	public Transform Target;
	private Touch touch;
	public float Distance = 10.0f;
	public float xSpeed = 80.0f;
	public float ySpeed = 40.0f;
	
	public float yMinLimit;
	public float yMaxLimit = 80f;
	
	public float xMinLimit = -30f;
	public float xMaxLimit = 30f;
	
	private float x = 0.0f;
	private float y = 0.0f;
	
	void Awake ()
	{
		var angles = transform.eulerAngles;
		// Starts 45 degrees of yaw and 30 of pitch past the object's own rotation.
		x = angles.y + 45 ;
		y = angles.x + 30;
		
		// Make the rigid body not change rotation
		if( GetComponent<Rigidbody>() != null )
			GetComponent<Rigidbody>().freezeRotation = true;
	}
	
	void LateUpdate ()
	{
		cameraMove();
	}

	void cameraMove ()
	{
		if (Target != null)
		{
			if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Moved && Input.mousePosition.x < Screen.width/1.2f)
			{
				touch = Input.GetTouch(0);
				// The drag is scaled by the fixed timestep, not the frame time.
				x += touch.deltaPosition.x * xSpeed * 0.5f * Time.fixedDeltaTime;
				y -= touch.deltaPosition.y * ySpeed * 0.5f * Time.fixedDeltaTime;
			}
			if (Game.cameraManager.camCount == 0) {
				x = ClampAngle (x, xMinLimit, xMaxLimit);
			}		
			y = ClampAngle (y, yMinLimit, yMaxLimit);
				
			Quaternion rotation = Quaternion.Euler (y, x, 0);
			// Puts the camera Distance units behind Target along its view direction.
			Vector3 position = rotation * new Vector3 (0.0f, 0.0f, -Distance) + Target.position;
			transform.rotation = rotation;
			transform.position = position;
			
		}
	}
	
	/// <summary>
	/// Wraps the angle by 360 once, then clamps it; 370 becomes 10, which is inside -30 to 30.
	/// </summary>
	private float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
} 
