// Stand-in for scene 0 "MainMenu", which the engine's editor makes: the script object, the camera,
// the menu canvas with its screens (MenuState0..10), bars, popups and language menu, the log canvas,
// and the resources the menu loads (fonts, the ad object). Everything starts active, as the scripts
// find their objects in Start before they hide them. Art is blank.
using UnityEngine;
using UnityEngine.UI;

static class MainMenu {
	const string Label = "LabelsMainMenu";
	static readonly string[] Routes = { "MADRID ⇌ BARCELONA", "AUGSBURG ⇌ MUNICH", "PARIS ⇌ MILAN" };
	static MenuScript menu;

	public static void Register() {
		Engine.RegisterScene(0, "MainMenu", Scene);
		foreach (string font in new[] { "PRST", "talldark", "TallLean" }) {
			string name = font;
			Engine.RegisterResource(name, () => new Font(name));
		}
		Engine.RegisterResource("AdObject", () => {
			GameObject ad = new GameObject("AdObject");
			ad.AddComponent<AdScript>();
			return ad;
		});
	}

	static void Scene() {
		Camera cam = Build.Add<Camera>(Build.Obj("Main Camera", null, 0, 1, -10));
		cam.tag = "MainCamera";
		cam.orthographic = true;
		cam.orthographicSize = 5;

		GameObject script = Build.Obj("ScriptObject");
		Build.Add<LevelManagement>(script);
		Build.Add<SavedGame>(script);
		menu = Build.Add<MenuScript>(script);
		menu.weather = Build.Sprites("weather", 6);
		menu.train = Build.Sprites("train", 13);
		menu.storeBanner = Build.Sprites("storeBanner", 4);
		SelectLanguage language = Build.Add<SelectLanguage>(script);
		Build.Add<LocalAssetsManager>(script).assetManagerObject = Engine.Prefab(AssetManager);

		GameObject canvas = Build.UI("Canvas", null);
		Build.Add<Canvas>(canvas);
		GameObject[] s = new GameObject[11];
		for (int i = 0; i <= 10; i++)
			s[i] = Build.UI("MenuState" + i, canvas);
		Home(s[0]);
		Career(s[1], s[2]);
		QuickMode(s[3], s[4]);
		Store(s[5]);
		Options(s[6]);
		Debriefing(s[7], s[8]);
		Loading(s[9]);
		Downloads(s[10]);
		Bars(canvas);
		Popups(canvas);

		GameObject languages = Build.UI("LanguageMenu", canvas);
		Build.Text("languageTitle", languages, "LANGUAGE");
		string[] names = { "English", "Russian", "Czech", "Spanish", "German", "Portuguese", "French", "Turkish", "Italian" };
		string[] captions = { "English", "Русский", "Čeština", "Español", "Deutsch", "Português", "Français", "Türkçe", "Italiano" };
		for (int i = 0; i < names.Length; i++) {
			Button b = Build.Button(names[i], languages);
			b.onClick.AddPersistentListener(language, "chooseLanguage", b.gameObject);
			Build.Text(names[i] + "Label", b.gameObject, captions[i]);
		}
		Btn("closeLanguage", languages, "hideLangSelection", null, "CLOSE", false);

		GameObject loading = Build.UI("loadingPlane", canvas);
		Build.Image("GPSloading", loading);

		Build.Text("logText", Build.UI("CanvasLog", null), "");
	}

	/// <summary>A fixed caption that SelectLanguage translates.</summary>
	static Text Caption(string name, GameObject parent, string text) { return Build.Text(name, parent, text, Label); }

	/// <summary>A button calling the menu's public method, with its caption (translated unless told not to).</summary>
	static GameObject Btn(string name, GameObject parent, string method, object argument = null, string caption = null, bool translated = true) {
		GameObject b = Build.Button(name, parent, menu, method, argument).gameObject;
		if (caption != null)
			Build.Text(name + "Label", b, caption, translated ? Label : null);
		return b;
	}

	/// <summary>A caption with the arrows calling nameNFunc and namePFunc.</summary>
	static void Arrows(string name, GameObject parent, string caption) {
		Caption(name + "Label", parent, caption);
		Btn(name + "N", parent, name + "NFunc");
		Btn(name + "P", parent, name + "PFunc");
	}

	static void Home(GameObject s) {
		string[] captions = { "CAREER", "QUICK MODE", "STORE", "OPTIONS" };
		for (int i = 0; i < 4; i++)
			Btn("button" + i, s, "homeScreenFunc", i, captions[i]);
		Build.Image("ms0bottomBar", s);
	}

	static void Career(GameObject tiers, GameObject scenarios) {
		Caption("careerTitle", tiers, "CAREER");
		for (int i = 1; i <= 3; i++)
			Btn("careerTier" + i, tiers, "tierSelect", i - 1, "TIER " + i);

		GameObject bar = Build.UI("careerBar", scenarios);
		Build.Text("tierName", bar, "");
		Build.Text("tierValue", bar, "");
		GameObject buttons = Build.UI("ScenarioButtons", scenarios);
		GameObject sample = Build.Button("sampleScenario", buttons).gameObject;
		sample.transform.localScale = Vector3.zero;	// a template: only its copies are seen
		Build.Text("scenarioText", sample, "");
		Build.Image("Activated", sample);
		GameObject playable = Caption("Playable", sample, "PLAY").gameObject;
		Build.Image("Active", playable);
		GameObject completed = Build.UI("Completed", sample);
		Build.Image("Active", completed);
		Build.Text("scoreText", completed, "");
		Caption("Locked", sample, "LOCKED");
		Build.Add<Scrollbar>(Build.UI("ms2Scrollbar", scenarios));

		GameObject unlocked = Build.UI("panelUnlocked", scenarios);
		Build.Text("CscenarioValue", unlocked, "");
		Build.Text("CxpValue", unlocked, "");
		GameObject station = Build.UI("stationPanel", unlocked);
		Caption("CfromLabel", station, "FROM");
		Build.Text("CfromValue", station, "");
		Caption("CtoLabel", station, "TO");
		Build.Text("CtoValue", station, "");
		Caption("CstationLabel", station, "STOPS");
		Build.Text("CstationValue", station, "");
		Build.Image("CtrainImage", Build.UI("trainPanel", unlocked));
		Build.Image("CweatherImage", Build.UI("weatherPanel", unlocked));
		GameObject time = Build.UI("timePanel", unlocked);
		Caption("CtimeLabel", time, "TIME");
		Build.Text("CtimeValue", time, "");
		Build.Text("panelLockedValue", Build.UI("panelLocked", scenarios), "");
		Caption("lockMenuLabel", Build.UI("lockMenu", scenarios), "LOCKED");
		Caption("downloadMenuLabel", Build.UI("downloadMenu", scenarios), "DOWNLOAD ADDITIONAL FILES FIRST");
	}

	static void QuickMode(GameObject trains, GameObject setup) {
		Caption("trainTitle", trains, "SELECT TRAIN");
		Build.Text("trainTierValue", trains, "");
		GameObject parent = Build.UI("trainButtonParent", trains);
		for (int i = 1; i <= 12; i++)
			Btn("trainButton" + i, parent, "selectTrain", i);
		Btn("trainP", trains, "swipeP", 3);
		Btn("trainN", trains, "swipeN", 3);
		Btn("previewButton", trains, "previewButtonFunc", null, "PREVIEW");
		Build.Text("previewText", trains, "");
		Arrows("car", trains, "CARS");
		Build.Text("carValue", trains, "");
		Build.Add<trainRotation>(Build.Obj("TrainContainer", trains));

		Caption("routeTitle", setup, "SELECT ROUTE");
		for (int i = 1; i <= 3; i++) {
			GameObject r = Btn("tier" + i, setup, "routeInit", i, Routes[i - 1], false);
			if (i > 1)
				Caption("QRrouteLock" + i, r, "LOCKED");
		}
		Build.Text("tierTitle", setup, "");
		Arrows("weather", setup, "WEATHER");
		Build.Image("weatherImage", setup);
		Build.Text("weatherValue", setup, "");
		Arrows("time", setup, "TIME");
		Build.Text("timeValue", setup, "");
		Arrows("from", setup, "FROM");
		Build.Text("fromValue", setup, "");
		Arrows("to", setup, "TO");
		Build.Text("toValue", setup, "");
		Build.Text("stopValue", setup, "");
		Build.Text("stopLabel", setup, "");
		Build.Image("freeRoamLight", Btn("freeRoam", setup, "freeRoamFunc", null, "FREE ROAM"));
	}

	static void Store(GameObject s) {
		GameObject bar = Build.UI("storeBar", s);
		Btn("storeType0", bar, "storeTabFunc", 0, "TIERS");
		Btn("storeType1", bar, "storeTabFunc", 1, "ADDITIONAL TRAINS");
		GameObject tiers = Build.UI("storePage0", s);
		for (int i = 1; i <= 3; i++)
			Btn("storeRoute" + i, tiers, "storeRouteFunc", i, "TIER " + i);
		GameObject page = Build.UI("routePageBase", tiers);
		for (int i = 1; i <= 3; i++)
			Build.Text("routePage" + i, page, Routes[i - 1]);
		Build.Text("storeTierLabel", page, "");
		Btn("closeRoutePage", page, "closeButton", null, "CLOSE");
		GameObject trains = Build.UI("storePage1", s);
		Btn("storeTrain10", trains, "buyAddlTrain", 10);
		Btn("storeTrain11", trains, "buyAddlTrain", 11);
		Build.Text("storeTrainLabel", trains, "");
	}

	static void Options(GameObject s) {
		GameObject[] page = new GameObject[7];
		for (int i = 0; i < 7; i++)
			page[i] = Build.UI("optionMenu" + i, s);
		string[] captions = { null, "GAMEPLAY", "CONTROLS", "SOUND", "CAMERA ANGLES", "GRAPHICS", "ACCOUNT", "LANGUAGE", "RATE US", "FACEBOOK",
			"MORE GAMES", "REPORT ISSUE", "DOWNLOADS", "CLEAR ACCOUNT", "LEADERBOARDS", "ACHIEVEMENTS" };
		for (int i = 1; i <= 15; i++)
			Btn("optionButton" + i, i < 13 ? page[0] : page[6], "switchOption", i, captions[i], i != 9);
		Btn("comingSoonButton", page[0], "switchOption", 17, "MORE OPTIONS");

		Choice("hint", page[1], "HINTS", "Hint", "OFF", "ON");
		Choice("autohide", page[1], "AUTOHIDE", "Autohide", "OFF", "ON");
		Choice("tutorial", page[1], "TUTORIAL", "Tutorial", "OFF", "ON");
		Choice("unit", page[2], "SPEED UNIT", "Unit", "MPH", "KM/H", false);
		Choice("braking", page[2], "BRAKING ASSIST", "Braking", "OFF", "ON");
		Volume("engine", page[3], "ENGINE VOLUME");
		Volume("master", page[3], "MASTER VOLUME");
		Caption("angleLabel", page[4], "CAMERA ANGLES");
		for (int i = 0; i < 8; i++)
			Build.Toggle("angle" + i, page[4], menu, "OnAngleChange");
		Choice("graphics", page[5], "GRAPHICS", "Graphics", "HIGH", "LOW");
		Build.Text("playServiceValue", page[6], "SIGN IN");
		Choice("playService", page[6], null, "PlayService", "ON", "OFF");
		Caption("comingSoon", s, "COMING SOON");
	}

	/// <summary>A two-way option: name0 and name1 call optionToggleMethod(0) and (1).</summary>
	static void Choice(string name, GameObject parent, string caption, string method, string off, string on, bool translated = true) {
		if (caption != null)
			Caption(name + "Label", parent, caption);
		Btn(name + "0", parent, "optionToggle" + method, 0, off, translated);
		Btn(name + "1", parent, "optionToggle" + method, 1, on, translated);
	}

	static void Volume(string name, GameObject parent, string caption) {
		Caption(name + "Label", parent, caption);
		Build.Slider(name, parent, 0, 10, menu, "OnSliderChange");
		Build.Text(name + "Value", parent, "");
	}

	static void Debriefing(GameObject debrief, GameObject penalties) {
		for (int i = 1; i <= 3; i++)
			Build.Image("RouteLineT" + i, debrief);
		GameObject xp = Build.UI("xpMeter", debrief);
		Build.Image("CircleBar - Old", xp);
		Build.Image("CircleBar - New", xp);
		Build.Text("xpMeterLevValue", xp, "");
		GameObject play = Build.UI("playMeter", debrief);
		Build.Image("playCircle", play);
		Build.Text("playMeterValue", play, "");
		string[,] rows = { { "scenario", "SCENARIO" }, { "finish", "FINISH" }, { "timeliness", "TIMELINESS" }, { "accuracy", "ACCURACY" }, { "penalties", "PENALTIES" }, { "tXP", "TOTAL XP" } };
		for (int i = 0; i < rows.GetLength(0); i++) {
			Caption(rows[i, 0] + "Label", debrief, rows[i, 1]);
			Build.Text(rows[i, 0] + "Value", debrief, "");
		}
		Btn("penaltyBox", debrief, "penaltyBoxFunc", null, "PENALTY BOX");
		Btn("leaderboard", debrief, "leaderboardFunc", null, "LEADERBOARDS");
		Btn("debriefNext", debrief, "nextButton", null, "CONTINUE");

		string[,] kinds = { { "speed", "OVERSPEEDING" }, { "signal", "BROKE SIGNAL" }, { "station", "STATION MISSED" }, { "emBrake", "EMERGENCY BRAKE" } };
		for (int i = 0; i < kinds.GetLength(0); i++) {
			Caption(kinds[i, 0] + "Label", penalties, kinds[i, 1]);
			Build.Text(kinds[i, 0] + "Value", penalties, "");
			Build.Text(kinds[i, 0] + "Total", penalties, "");
		}
		Btn("penaltyBack", penalties, "penaltyBackFunc", null, "BACK");
	}

	static void Loading(GameObject s) {
		Caption("loadingLabel", s, "LOADING");
		foreach (string v in new[] { "LfromValue", "LtoValue", "LstationValue", "LtimeValue" })
			Build.Text(v, s, "");
		Build.Image("LtrainImage", s);
		Build.Image("LweatherImage", s);
	}

	static void Downloads(GameObject s) {
		GameObject standby = Build.UI("standbyM", s);
		for (int i = 0; i < 4; i++)
			Build.Text("assetToggleLabel" + i, Build.Toggle("assetToggle" + i, standby).gameObject, "");
		Caption("assetMessage", standby, "ALL FILES ARE DOWNLOADED");
		GameObject downloading = Build.UI("downloadingM", s);
		Caption("downloadingLabel", downloading, "DOWNLOADING");
		Build.Text("downloadAsset", downloading, "");
		Build.Text("downloadProgress", downloading, "");
	}

	static void Bars(GameObject canvas) {
		GameObject top = Build.UI("topBarMain", canvas);
		Btn("Back", top, "backButton");
		Build.Image("LevelProgressInner", Build.Image("LevelProgress", top).gameObject);
		Build.Text("tbLevelLabel", top, "");
		Build.Text("tbLevelValue", top, "");
		for (int i = 1; i <= 3; i++)
			Build.Image("maintb" + i, top);

		GameObject bottom = Build.UI("bottomBarMain", canvas);
		Build.Text("NextLabel", Btn("Next", bottom, "nextButton"), "");
		Build.Text("bottomBarText", bottom, "");
		GameObject store = Build.UI("storeButtons", bottom);
		Build.Text("purchaseLabel", Btn("Purchase", store, "nextButton"), "");
		Btn("Restore", store, "restoreFunc", null, "RESTORE");
		Btn("RemoveAd", store, "removeAdFunc", null, "REMOVE ADS");
		Btn("DeleteAssets", bottom, "deleteAssetFunc", null, "DELETE FILES");
	}

	static void Popups(GameObject canvas) {
		string[,] pops = { { "Enjoy", "DO YOU ENJOY THE GAME?" }, { "Rate", "WOULD YOU LIKE TO RATE THE GAME?" }, { "Suggest", "WOULD YOU LIKE TO MAKE A SUGGESTION?" } };
		for (int i = 0; i < pops.GetLength(0); i++) {
			string p = pops[i, 0];
			GameObject pop = Build.UI(p + "Pop", canvas);
			Caption(p + "Question", pop, pops[i, 1]);
			Btn(p + "Yes", pop, p.ToLower() + "PopYes", null, "YES");
			Btn(p + "No", pop, p.ToLower() + "PopNo", null, "NO");
		}
	}

	/// <summary>The download manager prefab: AssetBundleDownload and one AssetBundleClass for each content pack,
	/// served from PACK_SERVER (see stubs/packs/README.md).</summary>
	static GameObject AssetManager() {
		GameObject go = new GameObject("AssetManager");
		AssetBundleDownload download = go.AddComponent<AssetBundleDownload>();
		download.baseURL = System.Environment.GetEnvironmentVariable("PACK_SERVER") ?? "http://127.0.0.1:8000/";
		string[] names = { "Route 2 Environment", "Route 3 Environment", "Tier 2 Trains", "Tier 3 Trains", "Sounds" };
		AssetBundleType[] types = { AssetBundleType.route, AssetBundleType.route, AssetBundleType.engine, AssetBundleType.engine, AssetBundleType.sound };
		download.assets = new AssetBundleClass[names.Length];
		for (int i = 0; i < names.Length; i++) {
			AssetBundleClass pack = Build.Obj(names[i], go).AddComponent<AssetBundleClass>();
			pack.id = i;
			pack.fileName = names[i].Replace(" ", "") + ".pack";
			pack.assetBundleType = types[i];
			download.assets[i] = pack;
		}
		return go;
	}
}
