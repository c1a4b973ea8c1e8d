// Stand-in for the route scenes "Route1".."Route3" and their prefabs: tracks, signals, bounds, station cameras, platforms, environments.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LoadHumans;

static partial class Routes {
	// The lengths of splines 0 and 1 [route - 1, spline] (AITrainManager.splineLength).
	static readonly float[,] Lengths = { { 12836.7f, 12859.8f }, { 12000, 11992 }, { 12868, 12868 } };
	// Two tunnels a route [route - 1]: from, to, from, to along spline 0.
	static readonly float[,] Tunnels = { { 3500, 4200, 8600, 9000 }, { 3300, 3900, 8200, 8500 }, { 6000, 7000, 9100, 9500 } };
	// Route 3's AI splines (AITrainManager.AIsplineLength): 0..3 follow spline 0, 4..7 the same stretches of spline 1.
	static readonly float[] AILengths = { 5101, 1557, 1214, 3969, 5101, 1557, 1214, 3969 };
	const float Gap = 4.5f;	// between neighbouring tracks

	public static void Register() {
		for (int r = 1; r <= 3; r++) {
			int route = r;
			Engine.RegisterScene(r, "Route" + r, () => {
				GameObject root = Build.Obj("Route" + route);
				Build.Add<Instantiator>(root);
				Build.Add<AppendText>(root);
			});
			Engine.RegisterResource("Essentials" + r, () => Essentials(route));
		}
		Engine.RegisterResource("Common Essentials", CommonEssentials);
		Engine.RegisterBundleContent("Route 2 Environment", () => Environment("Route 2 Environment"));
		Engine.RegisterBundleContent("Route 3 Environment", () => Environment("Route 3 Environment"));
		Engine.RegisterBundleContent("Sounds", () => {
			GameObject sounds = Build.Obj("Sounds");
			for (int k = 0; k < 3; k++)
				Build.Sound(sounds, "sound " + k);
			return sounds;
		});
	}

	/// <summary>A route's environment, the parts ResourcesManager loads one by one.</summary>
	static GameObject Environment(string name) {
		GameObject env = Build.Obj(name);
		Build.Obj("Terrain", env);
		GameObject trees = Build.Obj("Trees", env);
		for (int k = 0; k < 4; k++) {
			T4MBillBObjSC tree = Build.Add<T4MBillBObjSC>(Build.Obj("Tree", trees, -30, 0, 3000 * k));
			tree.Render = Build.Add<MeshRenderer>(tree.gameObject);
			tree.Transf = tree.transform;
		}
		Build.Obj("Buildings", env);
		Build.Obj("Stations", env);
		Build.Obj("High Detail", env);
		return env;
	}

	/// <summary>The prefab "EssentialsN": the route's tracks and what stands along them.</summary>
	static GameObject Essentials(int r) {
		GameObject root = Build.Obj("Essentials" + r);
		Vector3[][] track = new Vector3[2][];
		track[0] = Track(Lengths[r - 1, 0]);
		track[1] = Fit(Offset(track[0], Gap).Reverse().ToArray(), Lengths[r - 1, 1]);
		CurvySpline[] splines = { Spline("Spline0", root, track[0]), Spline("Spline1", root, track[1]) };

		CurvySplineGroup group = Build.Add<CurvySplineGroup>(Build.Obj("AI Spline Group", root));
		if (r < 3)
			group.Splines.AddRange(splines);
		else {
			// 0..3 one after another on spline 0 from the buffer, 4..7 the same stretches on spline 1, run
			// the other way: SplineInit gives a player the stretch beside it on the other track, coming at it.
			Vector3[][] ai = new Vector3[8][];
			float from = 0;
			for (int k = 0; k < 4; k++) {
				ai[k] = Section(track[0], from, from + AILengths[k]);
				ai[k + 4] = Fit(Offset(ai[k], Gap).Reverse().ToArray(), AILengths[k + 4]);
				from += AILengths[k];
			}
			for (int k = 0; k < 8; k++)
				group.Splines.Add(Spline("AISpline" + k, group.gameObject, ai[k]));
		}

		GameObject signals = Build.Obj("Signals", root);
		int n = 0;
		for (int s = 0; s < 2; s++)
			for (int i = 2; i <= 6; i++)
				foreach (var (kind, at) in new[] { (type.GP, Game.stationPos[r, s, i - 1] + 800), (type.StW, Game.stationPos[r, s, i] - 600), (type.StP, Game.stationPos[r, s, i] + 15) }) {
					GameObject go = Build.Obj("Signal " + ++n, signals);
					go.transform.position = Beside(track[s], at, 3);
					Signal signal = Build.Add<Signal>(go);
					signal.direction = splines[s];
					signal.position = at;
					signal.signalType = kind;
					signal.currentState = state.green;
					foreach (var (lamp, colour, height) in new[] { ("Red", Color.red, 4f), ("Yellow", Color.yellow, 3.5f), ("Green", Color.green, 3f) }) {
						Light light = Build.Add<Light>(Build.Obj(lamp, go, 0, height));
						light.type = LightType.Point;
						light.color = colour;
					}
				}

		GameObject bounds = Build.Obj("Bounds", root);
		for (int i = 1; i <= 6; i++)
			Box(bounds, "Station", track[0], Game.stationPos[r, 0, i] - 230, Game.stationPos[r, 0, i] + 30);
		for (int k = 0; k < 4; k += 2)
			Box(bounds, "Tunnel", track[0], Tunnels[r - 1, k], Tunnels[r - 1, k + 1]);

		// Station cameras and platforms stand on the side of each track away from the other one,
		// that is on the left of its direction of travel.
		GameObject cams = Build.Obj("StopCams", root);
		GameObject platforms = Build.Obj("Platforms", root);
		for (int s = 0; s < 2; s++)
			for (int i = 1; i <= 6; i++) {
				float stop = Game.stationPos[r, s, i];
				string id = (s == 0 ? "A" : "C") + i;
				Build.Obj("StopCam" + id, cams).transform.position = Beside(track[s], stop, -15, 5);
				GameObject platform = Build.Obj("Platform" + id, platforms);
				platform.transform.position = Beside(track[s], stop, -5);
				for (int j = 0; j < 12; j++) {
					GameObject person = Build.Obj(j == 0 ? "walkCamPerson" + i + s : "Passenger", platform);
					person.transform.position = Beside(track[s], stop - 8 * j, -4 - j % 3);
					HumanMovement walker = Build.Add<HumanMovement>(person);
					walker.station = i;
					walker.spline = s;
				}
			}

		GameObject sun = Build.Obj("Directional light", root);
		Light sunLight = Build.Add<Light>(sun);
		sunLight.type = LightType.Directional;
		sunLight.intensity = 1;
		Build.Add<Lightning>(sun).LightningSounds = new List<AudioClip> { new AudioClip("thunder 1"), new AudioClip("thunder 2") };

		GameObject dummySound = Build.Obj("DummySoundObject", root);
		for (int k = 0; k < 13; k++)
			Build.Sound(dummySound, "dummy " + k);
		return root;
	}

	/// <summary>A spline whose control points "CP0", "CP1", ... stand at the given world positions.</summary>
	static CurvySpline Spline(string name, GameObject parent, Vector3[] points) {
		GameObject go = Build.Obj(name, parent);
		for (int k = 0; k < points.Length; k++)
			Build.Obj("CP" + k, go).transform.position = points[k];
		return Build.Add<CurvySpline>(go);
	}

	/// <summary>A trigger box "Bound N" over both tracks between two distances along the track,
	/// 40 wide and 30 high, standing on it and turned with it.</summary>
	static void Box(GameObject parent, string tag, Vector3[] track, float from, float to) {
		GameObject go = Build.Obj("Bound " + (parent.transform.childCount + 1), parent);
		go.tag = tag;
		go.transform.position = At(track, (from + to) / 2, out Vector3 dir) + Right(dir) * (Gap / 2) + Vector3.up * 15;
		go.transform.rotation = Quaternion.LookRotation(dir);
		Build.Add<BoxCollider>(go).size = new Vector3(40, 30, to - from);
	}

	/// <summary>A route's spline 0: from the buffer at the origin along +z, straight runs of 1500
	/// joined by bends of 3 degrees that keep it near the z axis, the last run cut to the length.</summary>
	static Vector3[] Track(float length) {
		float[] bends = { 3, -3, -3, 3 };
		List<Vector3> p = new List<Vector3> { Vector3.zero };
		float heading = 0;
		for (int k = 0; length > 0; k++) {
			float run = Mathf.Min(1500, length);
			p.Add(p[k] + new Vector3(Mathf.Sin(heading * Mathf.Deg2Rad), 0, Mathf.Cos(heading * Mathf.Deg2Rad)) * run);
			length -= run;
			heading += bends[k % 4];
		}
		return p.ToArray();
	}

	/// <summary>The polyline moved sideways, to the right of its direction of travel (left if side
	/// is negative), each run staying parallel to its own.</summary>
	static Vector3[] Offset(Vector3[] p, float side) {
		Vector3[] q = new Vector3[p.Length];
		for (int k = 0; k < p.Length; k++) {
			Vector3 before = Run(p, k - 1), after = Run(p, k), m = Right((before + after).normalized);
			q[k] = p[k] + m * (side / Vector3.Dot(m, Right(before)));
		}
		return q;
	}

	/// <summary>The polyline with its last point moved along the last run to give the exact length.</summary>
	static Vector3[] Fit(Vector3[] p, float length) {
		int last = p.Length - 1;
		for (int k = 1; k < last; k++)
			length -= Vector3.Distance(p[k - 1], p[k]);
		p[last] = p[last - 1] + Run(p, last - 1) * length;
		return p;
	}

	/// <summary>The part of a polyline between two distances along it.</summary>
	static Vector3[] Section(Vector3[] p, float from, float to) {
		List<Vector3> part = new List<Vector3> { At(p, from, out _) };
		float d = 0;
		for (int k = 1; k < p.Length; k++) {
			d += Vector3.Distance(p[k - 1], p[k]);
			if (d > from && d < to)
				part.Add(p[k]);
		}
		part.Add(At(p, to, out _));
		return part.ToArray();
	}

	/// <summary>The point at a distance along a polyline, and the direction of travel there (at a
	/// point, the run that starts there, as CurvySpline.GetTangentByDistance).</summary>
	static Vector3 At(Vector3[] p, float d, out Vector3 dir) {
		for (int k = 1; ; k++) {
			float run = Vector3.Distance(p[k - 1], p[k]);
			dir = (p[k] - p[k - 1]) / run;
			if (d < run || k == p.Length - 1)
				return p[k - 1] + dir * d;
			d -= run;
		}
	}

	/// <summary>A point beside a polyline at a distance along it: right of the direction of travel
	/// (left if negative), and up.</summary>
	static Vector3 Beside(Vector3[] p, float d, float right, float up = 0) {
		Vector3 at = At(p, d, out Vector3 dir);
		return at + Right(dir) * right + Vector3.up * up;
	}

	/// <summary>The direction of the run that starts at point k (clamped to the first and last run).</summary>
	static Vector3 Run(Vector3[] p, int k) {
		k = Mathf.Clamp(k, 0, p.Length - 2);
		return (p[k + 1] - p[k]).normalized;
	}

	static Vector3 Right(Vector3 dir) { return new Vector3(dir.z, 0, -dir.x); }
}
