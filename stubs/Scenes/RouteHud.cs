// Stand-in for the route scenes' prefab "Common Essentials": the driving managers, sounds, cameras, weather and the HUD.
using System.Linq;
using UnityEngine;

static partial class Routes {
	static GameObject CommonEssentials() {
		GameObject root = Build.Obj("Common Essentials");
		Game game = Build.Add<Game>(root);
		Build.Add<ResourcesManager>(root).Environment = Engine.Prefab(() => Environment("Route 1 Environment"));
		Build.Add<TrainManager>(root);
		Build.Add<CameraManager>(root);
		CabinManager cabin = Build.Add<CabinManager>(root);
		cabin.doorButton = Build.Sprites("doorButton", 3);
		cabin.fwdRev = Build.Sprites("fwdRev", 2);
		cabin.onlyCabin = 256;
		cabin.onlyHeadlight = 512;
		WeatherManager weather = Build.Add<WeatherManager>(root);
		weather.tree = Materials("Tree", 3);
		weather.nightSky = new Material("NightSky");
		Build.Add<SignalManager>(root);
		Build.Add<SpeedManager>(root);
		Build.Add<TimingManager>(root);
		Build.Add<ThrottleManager>(root);
		MessageSystem messages = Build.Add<MessageSystem>(root);
		Build.Add<CompletionManager>(root);
		Build.Add<PenaltyManager>(root);
		InputController input = Build.Add<InputController>(root);
		Build.Add<BoundsManager>(root);
		Build.Add<AITrainManager>(root).nightTextures = Materials("NightTexture", 6);
		Build.Add<CalculateFrameRate>(root).running = true;
		Build.Add<Screenshot>(root);

		GameObject sound = Build.Obj("Sound", root);
		Build.Add<SoundManager>(sound);
		string[] clips = { "engine", "brake", "message positive", "message negative", "message neutral", "door open", "door close", "horn 0", "horn 1", "horn 2", "horn 3" };
		foreach (string clip in clips)
			Build.Sound(sound, clip, clip == "engine");

		GameObject cam = Build.Obj("Main Camera", root);
		cam.tag = "MainCamera";
		Build.Add<Camera>(cam).fieldOfView = 60;
		// The view scripts start off: CameraManager.camRepos turns on the one a view uses.
		foreach (Behaviour view in new Behaviour[] { Build.Add<SmoothFollow>(cam), Build.Add<SmoothLookAt>(cam), Build.Add<CamRotate>(cam), Build.Add<MouseOrbit>(cam) })
			view.enabled = false;
		Build.Add<AudioListener>(cam).enabled = false;
		Build.Obj("Fog", cam);

		GameObject hudCam = Build.Obj("Camera HUD", root);
		Build.Add<Camera>(hudCam).orthographic = true;
		GameObject dash = Build.UI("Dashboard", hudCam);
		Build.Text("trainSpeedText", dash, "0.0").color = new Color32(255, 207, 0, 255);
		Build.Text("currentSpeedLimit", dash, "0");
		Build.Slider("accelerator", dash, 0, 100);
		Build.Text("accText", dash, "0%");

		GameObject rainParent = Build.Obj("Weather", root);
		weather.Rain = Fall("Rain", rainParent);
		weather.Storm = Fall("Storm", rainParent);
		weather.overheadRain = weather.Rain.transform.FindChild("FX_Rain2").gameObject;
		weather.Skydome = Build.Obj("Skydome", root);
		Build.Add<FollowPos>(weather.Skydome).target = cam;
		Build.Obj("RainOutside", root);

		Hud(root, game, cabin, input, messages);
		return root;
	}

	/// <summary>"Canvas HUD", which Instantiator takes out of the prefab's copy.</summary>
	static void Hud(GameObject root, Game game, CabinManager cabin, InputController input, MessageSystem messages) {
		GameObject canvas = Build.UI("Canvas HUD", root);
		GameObject texts = Build.UI("textRegion", canvas);
		Build.Text("distanceText", Build.UI("nextStationLabel", texts), "0");
		GameObject limit = Build.UI("speedLimitLabel", texts);
		Build.Text("nextLimitText", limit, "0");
		Build.Text("limitDistanceText", limit, "0");
		GameObject signal = Build.UI("signalLabel", texts);
		Build.Text("signalText", signal, "0");
		Build.Image("signalLamp", signal);
		Build.Text("timeText", texts, "0");
		Build.Text("adTimeText", texts, "0");
		Build.UI("textBottom", texts);

		GameObject side = Build.UI("ButtonRegion", canvas, -887);
		Build.Add<AutoHide>(side);
		foreach (var (name, method) in new[] { ("HornB", "pressHorn"), ("LightB", "pressLight"), ("CamB", "pressCam"), ("CabinB", "pressCabin"), ("BrakeB", "pressBrake") })
			Build.Button(name, side, cabin, method);
		Build.Button("PauseB", canvas, input, "pauseCall");
		Build.Button("DoorB", canvas, cabin, "doorOpenButton");
		Build.Button("ReverseB", canvas, cabin, "pressReverse");
		Build.Button("StartB", canvas, game, "startButton");
		Build.Button("freeRoamExit", canvas, input, "exitToMenu");
		GameObject pause = Build.UI("PauseMenu", canvas);
		Build.Button("ResumeB", pause, input, "pauseCall");
		Build.Button("ExitB", pause, input, "exitToMenu");

		Build.Text("messageText", canvas, "");
		Build.Button("skipHelp", canvas, messages, "removeHelp");
		Build.Image("helpArrow", Build.UI("arrowParent", Build.UI("HelpMenu", canvas)));
		for (int k = 0; k < 9; k++)
			Build.UI("ArrowPoint" + k, canvas, -800 + 200 * k, -300);

		input.loadingMenu = Build.UI("loadingMenu", canvas);
		input.loadingText = Build.Text("loadingText", input.loadingMenu, "");
	}

	/// <summary>A rain effect: its looping sound and the rain over the camera.</summary>
	static GameObject Fall(string name, GameObject parent) {
		GameObject fall = Build.Obj(name, parent);
		Build.Sound(fall, name.ToLower(), true);
		Build.Obj("FX_Rain2", fall);
		return fall;
	}

	static Material[] Materials(string prefix, int count) { return Enumerable.Range(0, count).Select(k => new Material(prefix + k)).ToArray(); }
}
