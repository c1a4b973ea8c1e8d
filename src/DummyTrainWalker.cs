using UnityEngine;

/// <summary>
/// Keeps a car of a computer-driven train on its spline: it starts at InitialDistance and moves
/// forward by its train's speed, Speed[walkerIndex] (units per second).
/// </summary>
public class DummyTrainWalker : MonoBehaviour {
	public static float[] Speed = new float[100];
	public CurvySpline Spline;
	public float InitialDistance;
	public float mDistance;
	public int walkerIndex;

	void Start() {
		mDistance = InitialDistance;
		place();
	}

	void Update() {
		mDistance += Speed[walkerIndex] * Time.deltaTime;
		place();
	}

	private void place() {
		transform.position = Spline.InterpolateByDistance(mDistance);
		transform.rotation = Quaternion.LookRotation(Spline.GetTangentByDistance(mDistance));
	}
}
