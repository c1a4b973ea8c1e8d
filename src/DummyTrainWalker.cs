using UnityEngine;

public class DummyTrainWalker : MonoBehaviour {
	public static float[] Speed = new float[100];
	public CurvySpline Spline;
	public float InitialDistance;
	public float mDistance;
	public int walkerIndex;
}
