using UnityEngine;

public class ThrottleManager : MonoBehaviour {
	public float speed;
	public float limit;
	public float appliedSpeed;

	public void onEmergencyBrake() {
	}
}
