// Stand-in for the spline package's spline: a polyline through the child transforms, in child order, walked by distance.
using System.Collections.Generic;
using UnityEngine;

public class CurvySpline : MonoBehaviour {
	private Vector3[] points;	// world positions of the children, repeated points dropped
	private float[] distances;	// distance along the line at each point
	private int builtChildCount = -1;

	public float Length {
		get {
			Check();
			return points.Length == 0 ? 0f : distances[points.Length - 1];
		}
	}

	public void Refresh() {
		int count = transform.childCount;
		List<Vector3> list = new List<Vector3>(count);
		for (int i = 0; i < count; i++) {
			Vector3 p = transform.GetChild(i).position;
			if (list.Count == 0 || (p - list[list.Count - 1]).sqrMagnitude > 0f) {
				list.Add(p);
			}
		}
		points = list.ToArray();
		distances = new float[points.Length];
		for (int i = 1; i < points.Length; i++) {
			distances[i] = distances[i - 1] + Vector3.Distance(points[i - 1], points[i]);
		}
		builtChildCount = count;
	}

	public Vector3 InterpolateByDistance(float distance) {
		Check();
		if (points.Length == 0) {
			return transform.position;
		}
		if (points.Length == 1) {
			return points[0];
		}
		distance = Mathf.Clamp(distance, 0f, Length);
		int i = Segment(distance);
		float t = (distance - distances[i]) / (distances[i + 1] - distances[i]);
		return Vector3.Lerp(points[i], points[i + 1], t);
	}

	public Vector3 GetTangentByDistance(float distance) {
		Check();
		if (points.Length < 2) {
			return transform.rotation * new Vector3(0f, 0f, 1f);
		}
		int i = Segment(distance);
		return (points[i + 1] - points[i]).normalized;
	}

	private void Check() {
		if (points == null || transform.childCount != builtChildCount) {
			Refresh();
		}
	}

	// The last segment that starts at or before the distance.
	private int Segment(float distance) {
		int low = 0;
		int high = points.Length - 2;
		while (low < high) {
			int mid = (low + high + 1) / 2;
			if (distances[mid] <= distance) {
				low = mid;
			} else {
				high = mid - 1;
			}
		}
		return low;
	}
}
