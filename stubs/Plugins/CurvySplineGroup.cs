// Stand-in for the spline package's spline group: a list of splines reached by index.
using System.Collections.Generic;
using UnityEngine;

public class CurvySplineGroup : MonoBehaviour {
	public List<CurvySpline> Splines = new List<CurvySpline>();

	public CurvySpline this[int index] {
		get {
			return Splines[index];
		}
	}
}
