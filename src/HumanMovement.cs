using UnityEngine;

namespace LoadHumans {
	/// <summary>
	/// A passenger waiting on the platform of a station of one spline. While the train that stopped
	/// there is loading people, the passenger walks to the nearest of the train's doors and boards.
	/// Only the first maxPeople passengers of a platform turn up.
	/// </summary>
	public class HumanMovement : MonoBehaviour {
		public static GameObject[] possibleTargets;
		public int station;
		public int spline;

		private float walkSpeed = 1.5f;
		private float boardDistance = 0.5f;

		void Start() {
			if(transform.GetSiblingIndex() >= PlayerPrefs.GetInt("maxPeople")) {
				gameObject.SetActive(false);
			}
		}

		void Update() {
			if(Game.completionManager == null || !Game.completionManager.loadPeople || Game.stCamCount != station || Game.spline != spline || possibleTargets == null) {
				return;
			}
			GameObject door = nearestDoor();
			if(door == null) {
				return;
			}
			transform.position = Vector3.MoveTowards(transform.position, door.transform.position, walkSpeed * Time.deltaTime);
			if(Vector3.Distance(transform.position, door.transform.position) < boardDistance) {
				gameObject.SetActive(false);
			}
		}

		private GameObject nearestDoor() {
			GameObject nearest = null;
			foreach(GameObject d in possibleTargets) {
				if(d != null && (nearest == null || Vector3.Distance(transform.position, d.transform.position) < Vector3.Distance(transform.position, nearest.transform.position))) {
					nearest = d;
				}
			}
			return nearest;
		}
	}
}
