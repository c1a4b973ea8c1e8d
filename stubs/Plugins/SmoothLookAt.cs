// Stand-in for the engine's standard SmoothLookAt camera script: turns the camera toward the target.
using UnityEngine;

public class SmoothLookAt : MonoBehaviour {
	public Transform target;
	public float damping = 6f;
	public bool smooth = true;

	void LateUpdate() {
		if (target == null) {
			return;
		}
		Vector3 look = target.position - transform.position;
		if (look.sqrMagnitude == 0f) {
			return;
		}
		Quaternion wanted = Quaternion.LookRotation(look);
		transform.rotation = smooth ? Quaternion.Slerp(transform.rotation, wanted, damping * Time.deltaTime) : wanted;
	}
}
