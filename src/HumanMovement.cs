using UnityEngine;

namespace LoadHumans {
	public class HumanMovement : MonoBehaviour {
		public static GameObject[] possibleTargets;
	}
}
