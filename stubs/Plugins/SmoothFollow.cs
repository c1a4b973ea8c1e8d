// Stand-in for the engine's standard SmoothFollow camera script: trails the target from behind and above, looking at it.
using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	public float distance;
	public float height;
	public float heightDamping = 2f;
	public float rotationDamping = 3f;

	void LateUpdate() {
		if (target == null) {
			return;
		}
		Quaternion current = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
		Quaternion wanted = Quaternion.Euler(0f, target.eulerAngles.y, 0f);
		Quaternion yaw = Quaternion.Slerp(current, wanted, rotationDamping * Time.deltaTime);
		Vector3 position = target.position + yaw * new Vector3(0f, 0f, -distance);
		position.y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
		transform.position = position;
		Vector3 look = target.position - position;
		if (look.sqrMagnitude > 0f) {
			transform.rotation = Quaternion.LookRotation(look);
		}
	}
}
