using UnityEngine;

/// <summary>
/// Keeps a car of the player's train on its spline: it starts at InitialDistance and, while the run
/// is on, moves by the train's speed (Speed[1], units per second) in its direction (mDir[2], 1 or
/// -1), so every car keeps its spacing.
/// </summary>
public class SplineWalkerDistance : MonoBehaviour {
	public static float[] Speed = new float[3];
	public static int[] mDir = new int[3];
	public CurvySpline Spline;
	public float InitialDistance;
	public float mDistance;

	void Start() {
		mDistance = InitialDistance;
		place();
	}

	void Update() {
		if(Game.isRunning) {
			mDistance += Speed[1] * mDir[2] * Time.deltaTime;
		}
		place();
	}

	private void place() {
		transform.position = Spline.InterpolateByDistance(mDistance);
		transform.rotation = Quaternion.LookRotation(Spline.GetTangentByDistance(mDistance));
	}
}
