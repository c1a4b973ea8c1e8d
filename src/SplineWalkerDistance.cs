using UnityEngine;

public class SplineWalkerDistance : MonoBehaviour {
	public static float[] Speed = new float[3];
	public static int[] mDir = new int[3];
	public CurvySpline Spline;
	public float InitialDistance;
	public float mDistance;
}
