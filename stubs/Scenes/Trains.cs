// Stand-in for the train prefabs the engine's editor makes: each train as the game assembles it
// ("GameTrain": cars with camera points, light, cabin view, body and doors) and as the menu shows
// it ("MenuTrain"), for the built-in trains 1, 2 and 12 and the packed trains 3 to 11. Art is blank.
using UnityEngine;

static class Trains {
	static bool Symmetric(int t) { return t == 12 || t == 1 || t == 2 || t == 3 || t == 7 || t == 8 || t == 9 || t == 10 || t == 11; }
	static bool HasSecondCar(int t) { return t == 12 || t == 1 || t == 2 || t == 3 || t == 8 || t == 9 || t == 10 || t == 11; }

	public static void Register() {
		Engine.RegisterResource("tier1trains", () => Pack("tier1trains", 1, 2));
		Engine.RegisterResource("AdditionalTrains", () => Pack("AdditionalTrains", 12, 12));
		Engine.RegisterBundleContent("Tier 2 Trains", () => Pack("Tier 2 Trains", 3, 6));
		Engine.RegisterBundleContent("Tier 3 Trains", () => Pack("Tier 3 Trains", 7, 11));
	}

	/// <summary>A group of trains: "GameTrain/TrainN" and "MenuTrain/TrainN" for each.</summary>
	static GameObject Pack(string name, int first, int last) {
		GameObject root = Build.Obj(name);
		GameObject game = Build.Obj("GameTrain", root);
		GameObject menu = Build.Obj("MenuTrain", root);
		for (int t = first; t <= last; t++) {
			GameTrain(t, game);
			Build.Obj("Body", Build.Obj("Train" + t, menu));
		}
		return root;
	}

	static void GameTrain(int t, GameObject parent) {
		GameObject train = Build.Obj("Train" + t, parent);
		GameObject first = Car(train, "FirstCar", t, false);
		Light light = Build.Add<Light>(Build.Obj("Light", first, 0, 1.5f, 10f));
		light.type = LightType.Spot;
		light.range = 150f;
		Build.Obj("CabinView", first, 0, 2.2f, 8f);
		Build.Obj("CamPos0", first, 0, 2.6f, 8.5f);
		Build.Obj("CamPos1", first, 0, 2.8f, 11f);
		Build.Obj("CamPos2", first, 0, 4f, 0f);
		if (HasSecondCar(t))
			Car(train, "SecondCar", t, true);
		GameObject mid = Car(train, "MidCar", t, true);
		if (!Symmetric(t)) {
			Build.Obj("CamObject", mid, 0, 3f, -10f).transform.localEulerAngles = new Vector3(0, 180, 0);
			return;
		}
		if (HasSecondCar(t))
			Car(train, "SecondLastCar", t, true);
		GameObject last = Car(train, "LastCar", t, t != 7);
		Build.Obj("CamPos3", last, 0, 3f, -10f).transform.localEulerAngles = new Vector3(0, 180, 0);
	}

	/// <summary>A car with its body and, for passenger cars, a door at each end of each side
	/// (train 6 has double doors: two leaves under a "Double" group).</summary>
	static GameObject Car(GameObject train, string name, int t, bool doors) {
		GameObject car = Build.Obj(name, train);
		Build.Obj("Body", car);
		if (!doors)
			return car;
		foreach (float x in new[] { -1.4f, 1.4f })
			foreach (float z in new[] { -5f, 5f }) {
				if (t == 6) {
					GameObject pair = Build.Obj("Double", car, 0, 0.5f, z);
					Door("DoorL", pair, x, -0.45f);
					Door("DoorR", pair, x, 0.45f);
				} else
					Door("Door", car, x, z);
			}
		return car;
	}

	static void Door(string name, GameObject parent, float x, float z) {
		Build.Obj(name, parent, x, 0, z).tag = "trainDoor";
	}
}
