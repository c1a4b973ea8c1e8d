/*
 * Runs the whole main menu of a train-driving game as one state machine. menuStateCheck shows one
 * of eleven panels (MenuState0 to MenuState10), resets the top and bottom bars and does the setup
 * for that state, while backButton, nextButton, homeScreenFunc and the swipe handlers decide which
 * state comes next. Start finds every UI object by name, restores the quick-mode choices and
 * option settings from PlayerPrefs, and then enters the state picked by the static menuEntry.
 * Career mode builds scenario buttons per tier from LevelManagement data. Quick mode keeps train,
 * route, station, weather and time counters. Tier unlocks, store purchases through PluginManager,
 * downloads of missing asset bundles (state 10) and the post-run debriefing with its XP and play
 * meters (state 7) all read and write PlayerPrefs, which is the store this scene shares with the
 * game scenes.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using SA.Pattern;
public class MenuScript : MonoBehaviour {

	/// <summary>
	/// Rate, in scale units per second, used by scenarioScaling and panelScaling; at 5 per second a
	/// panel at scale 1.758 shrinks to zero in about 0.35 s.
	/// </summary>
	private float 							scaleFactor = 5f;
	/// <summary>
	/// Route number that nextButton appends to "Route" to build the name of the game scene it
	/// loads.
	/// </summary>
	public static int 						loadedScene;
	/// <summary>
	/// Index into MenuState of the panel on screen. From how the code uses them: 0 home, 1 career
	/// tiers, 2 career scenarios, 3 quick-mode train, 4 quick-mode route, 5 store, 6 options, 7
	/// debriefing, 8 penalty detail, 9 loading, 10 asset download.
	/// </summary>
	public static int 						menuState = 0;
	/// <summary>
	/// State that backButton returns to from the store (5). State 7 also checks it: when it is 8,
	/// the view is returning from the penalty detail and the XP calculation is not run again.
	/// </summary>
	public static int						previousState = 0;
    /// <summary>
    /// State to return to after the download panel (state 10). Every path into state 10 sets it
    /// first, and Start enters it again when menuEntry is 2.
    /// </summary>
    private static int                      specialPreviousState = 0;
	/// <summary>
	/// Set by whoever loads this scene and read by Start: 0 opens home, 1 opens the debriefing, 2
	/// reopens specialPreviousState. menuStateCheck sets it back to 0 after every switch, so it
	/// affects only the first state entered after the scene loads.
	/// </summary>
	public static int 						menuEntry = 0;
	public static GameObject 				enjoyPop, ratePop, suggestPop;
	/// <summary>
	/// Tier badges in the top bar. Only indices 1 to 3 are filled, and badge i is shown only when
	/// tier i is unlocked.
	/// </summary>
	public static GameObject[] 				tierUnImage = new GameObject[4];
	public static LocalAssetsManager 	    localAssetsManager;
	public static AdScript 					adObject;
	/// <summary>
	/// The four home-screen buttons, found as button0 to button3.
	/// </summary>
	private UnityEngine.UI.Button[] 		homeScreenButton = new UnityEngine.UI.Button[4];
	private GameObject 						sampleButton;
	private Ray 							r;
	private RaycastHit 						hitinfo;
	private Camera 							mainCam;
	/// <summary>
	/// Set on touch-down and cleared once a swipe fires or the touch ends, so one drag triggers at
	/// most one swipe.
	/// </summary>
	private bool 							inputFlag = true;
	/// <summary>
	/// State that was active before the latest menuStateCheck call. The store reads it to reset its
	/// tab only when it is opened from home.
	/// </summary>
	public static int 						previous = 0;
	/// <summary>
	/// True while panelScaling animates the info panels; scenarioSelected ignores clicks during
	/// that time.
	/// </summary>
	private static bool 					scaling = false;
	/// <summary>
	/// True while scenarioScaling runs; tierSwitch does nothing during that time, so tier
	/// animations cannot overlap.
	/// </summary>
	private static bool						swiping = false;
	public static UnityEngine.UI.Text 		nextLabel, logText;
	private GameObject resolution0, resolution1, resolution2, resolution3;
	private GameObject[] 					MenuState;
	private float 							diff;
	/// <summary>
	/// Number of scenarios in each career tier, indexed by LevelManagement.tier (0 to 2).
	/// </summary>
	private int[] 							maxScenarios = {15, 15, 15};
	private Vector2 						initPos;
	private Vector3							point1, point2, point0;
	public static int 						gameType;
	private Text 							tbLevelValue, tbLevelLabel;
	private Text 							bottomBarText;
	private GameObject 						topBarMain, bottomBarMain;
	private Button[] 						scenarioB = new UnityEngine.UI.Button[50];
	private GameObject 						LevelProgress, storeButtons;
	public static Button 					back, next;
	private int 							valueMax, valueCurrent;
	private Image 							levelProgressInner;
	private GameObject						ms0bottomBar;
	private GameObject 						ms1LockMenu, ms1SoonMenu;
	private GameObject 						careerBar, scenarioButtons;
	private GameObject 						ms2Scrollbar;
	private GameObject 						trainPanel, weatherPanel, timePanel, stationPanel;
	private bool 							alphaFlag = true;
	private bool 							CareerLockFlag;
	public static int 						tierUnlocked;
	private bool 							MS3lockFlag, MS4lockFlag;
	/// <summary>
	/// 1-based tier shown in state 2. It is kept equal to LevelManagement.tier + 1.
	/// </summary>
	private int 							tierCount = 1;
	private int 							previousScenario, previousTier;
	/// <summary>
	/// Pulse alpha for the selected scenario. alphaOscillate moves it between 0 and 150 in steps of
	/// 10, which stays inside the byte range.
	/// </summary>
	private byte 							alpha = 0;
	private Image 							CtrainImage, CweatherImage;
	public 	Sprite[] 						weather;
	public 	Sprite[] 						train;
	private GameObject 						panelLocked, panelUnlocked;
	private GameObject 						downloadMenu, lockMenu;
	private Text 							tierName, tierValue;
	private Text 							CfromValue, CtoValue, CstationValue, CtimeValue, CxpValue, CscenarioValue;
	private Text							panelLockedValue, tierTitle;
	private Text							weatherValue, timeValue, fromValue, toValue, routeValue, stopValue, stopLabel;
	private Image							freeRoamLight, weatherImage;
	private GameObject 						trainButtonParent, previewButton;
	private Text 							carValue, MS3TierValue, previewText;
	public static int 						QRtrainsUnlocked;
	public static int 						carCount, roamCount;
	public static int 						weatherCount, timeCount, fromCount, toCount;
	/// <summary>
	/// trainPage is the carousel page (1 to 4). trainCount is the selected train id (1 to 12),
	/// saved under "trainQR".
	/// </summary>
	public static int 						trainPage, trainCount;
	private float							origX;
	private Button 							trainP, trainN;
	private bool 							QRflag;
	/// <summary>
	/// Lock overlays on the quick-mode route buttons. Start fills indices 2 to 4, and unlockTier
	/// toggles indices 2 and 3.
	/// </summary>
	public 	static GameObject[] 			QRrouteLock = new GameObject[5];
	/// <summary>
	/// routeCount is the quick-mode route (1 to 3). totalStations is the upper bound that the
	/// from/to station counters wrap against.
	/// </summary>
	public static int 						routeCount, totalStations = 6;
	/// <summary>
	/// routeNameWide is indexed by tierCount - 1, starting at 0. routeName below is indexed by
	/// route number, so its entry 0 is empty.
	/// </summary>
	private string[] 						routeNameWide = {"MADRID      ⇌       BARCELONA", "AUGSBURG      ⇌       MUNICH", "PARIS      ⇌       MILAN"};
    private string[] 						routeName = {string.Empty, "MADRID ⇌ BARCELONA", "AUGSBURG ⇌ MUNICH", "PARIS ⇌ MILAN"};
	/// <summary>
	/// Lookup tables filled in Start and indexed by the 1-to-5 counters. stationName is [route,
	/// direction, station], with route 0 empty; this class reads only direction 0.
	/// </summary>
	public static string[] 					weatherName, timeNumber, timeName;
	public static string[,,] 				stationName;
	/// <summary>
	/// menuSel marks the chosen button, menuUnsel is the plain white state, and menuUnselGrey marks
	/// train buttons that are not chosen.
	/// </summary>
	private Color32							menuSel = new Color32(17,114,90,255);
	private Color32							menuUnsel = new Color32(255,255,255,255);
	private Color32 						menuUnselGrey = new Color32(111,111,111,255);
	private UnityEngine.UI.Button[]					route = new UnityEngine.UI.Button[4];
	public 	Sprite[] 						storeBanner = new Sprite[4];
	private Image 							storeImage;
	private Text 							storeTierLabel, storeTrainLabel, purchaseLabel;
	private GameObject						routePageBase;
	private static Button 					removead;
	private UnityEngine.UI.Button[] 				storeTab = new UnityEngine.UI.Button[2];
	private UnityEngine.UI.Button[] 				storeRoute = new UnityEngine.UI.Button[4];
	private UnityEngine.UI.Button[] 				storeTrain = new UnityEngine.UI.Button[12];
	private GameObject[]					storePage = new GameObject[2];
	private GameObject[] 					routePage = new GameObject[4];
	/// <summary>
	/// Store item currently selected: 1 to 3 for tiers, 10 or 11 for the extra trains. nextButton
	/// in state 5 buys based on this value.
	/// </summary>
	public static int 						selButton;
	/// <summary>
	/// Options sub-page. Any value other than 0 makes backButton return to options page 0 instead
	/// of leaving the options.
	/// </summary>
	private int 							optionState;
	private GameObject 						storeBar;
	private UnityEngine.UI.Button[] 				optionButton = new UnityEngine.UI.Button[16];
	private GameObject[] 					optionMenu = new GameObject[7];
	private UnityEngine.UI.Button 					optionUI1, optionUI4, signinB, clearB, leaderboardB, achievementB;
	private UnityEngine.UI.Button[] 				hint, autohide, tutorial, unit, braking, playService, graphics;
	private UnityEngine.UI.Slider 					engine, master;
	private UnityEngine.UI.Text 					engineV, masterV;
	public static UnityEngine.UI.Toggle[]			angle = new UnityEngine.UI.Toggle[8];
	private bool 							angleFlag;
	private bool 							sliderFlag;
	public static UnityEngine.UI.Text 			playServiceValue;
	/// <summary>
	/// Leaderboard ids as [platform, kind]. Column 1 is career XP and column 2 is completed
	/// simulations, so gameType (1 or 2) can index the column directly.
	/// </summary>
	private string[,] 						leaderboardIDs = {{string.Empty, "CareerXP", "SimCompleted"}, {string.Empty, "LEADERBOARD_ID_CAREER_XP", "LEADERBOARD_ID_SIM_COMPLETED"}};
	/// <summary>
	/// True while the debriefing numbers are animating. It blocks the leaderboard and penalty
	/// buttons until the meter coroutine finishes.
	/// </summary>
	public static bool 						debriefing;
	/// <summary>
	/// Working values for the career XP meter; xpValueCalculation and xpMeterCalculation share
	/// them.
	/// </summary>
	private int 							level = 0, difference = 0, overflow = 0, previousTotal = 0, careerLevel;
	private int 							circleOldMax, circleNewMax, circleOldCurrent;
	/// <summary>
	/// Score parts of the last run, filled in by xpValueCalculation.
	/// </summary>
	private int 							scenarioScore = 0, finishScore = 0, timeliScore = 0, accuracyScore = 0, penaltyScore = 0, totalScore = 0;
	private GameObject[]						RouteLine;
	private GameObject 						xpMeter, playMeter;
	private Image 							circleOld, circleNew, playCircle;
	private Text							xpMeterLevValue, playMeterValue;
	private Text 							RtoValue, RfromValue, scenarioValue, timelinessValue, accuracyValue, penaltyValue, finishValue, tXPValue, speedValue, stationValue, signalValue, emBrakeValue;
	private Text							speedTotal, stationTotal, signalTotal, emBrakeTotal;
	private Image							LtrainImage, LweatherImage;
	private Text							LfromValue, LtoValue, LstationValue, LtimeValue;
	private Coroutine						blinker;
	/// <summary>
	/// XP needed to clear each career level, indexed by level. Entry 0 is 0, and Remap's zero guard
	/// covers that case. For example, any level from 11 to 20 needs 500 XP.
	/// </summary>
	private int[] 							MaxXPperLevel = { 0, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 500, 500, 500, 500, 500, 500, 500, 500, 500, 500, 600, 600, 600, 600, 600, 600, 600, 600, 600, 600, 700, 700, 700, 700, 700, 700, 700, 700, 700, 700, 800, 800, 800, 800, 800, 800, 800, 800, 800, 800, 900, 900, 900, 900, 900, 900, 900, 900, 900, 900, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000 };
	/// <summary>
	/// True while lerpMeter runs; xpMeterCalculation polls it to chain one meter animation after
	/// another.
	/// </summary>
	private bool 							lerping;
	public  static GameObject 				comingSoon;


	/// <summary>
	/// Written as a coroutine, but all setup happens in the first frame before the single yield. If
	/// any step throws, the exception goes to PluginManager.handleException and the remaining setup
	/// is skipped.
	/// </summary>
	IEnumerator Start() {
		try {
		previousState = 0;
		SA.Pattern.Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();
		Application.targetFrameRate = 30;
		Screen.sleepTimeout = UnityEngine.SleepTimeout.NeverSleep;
		GameObject.Find ("ScriptObject").GetComponent<SelectLanguage>().Initialize();

		localAssetsManager = GameObject.Find ("ScriptObject").GetComponent<LocalAssetsManager>();
		localAssetsManager.Initialize ();

        // When the stored bundle code is older than AdScript.bundleCode, each downloaded bundle
        // with id 0 to 4 is deleted and the new code is stored. On a first run the code is just
        // stored. If the check throws, the new code is still stored, so the deletion is not tried
        // again on the next launch.
        if(PlayerPrefs.HasKey("BundleCode")) {
            try {
                if(AdScript.bundleCode > PlayerPrefs.GetInt("BundleCode")) {
                    for(int i = 0; i < 5; i ++) {
                        if(LocalAssetsManager.isAssetAvailable(i)) {
                            LocalAssetsManager.assetBundleDownload.deleteLocalData(LocalAssetsManager.assetBundleDownload.assets[i]);
                            Debug.Log("deleting");
                        }
                    }
                    PlayerPrefs.SetInt("BundleCode", AdScript.bundleCode);
                }
            }catch(Exception e) {
                PlayerPrefs.SetInt("BundleCode", AdScript.bundleCode);
                PluginManager.handleException(e.StackTrace.ToString());
            }
        }else {
            PlayerPrefs.SetInt("BundleCode", AdScript.bundleCode);
        }

		purchaseLabel = GameObject.Find ("purchaseLabel").GetComponent<Text>();
		mainCam = GameObject.Find ("Main Camera").GetComponent<Camera> ();
		enjoyPop = GameObject.Find ("EnjoyPop");
		enjoyPop.SetActive (false);
		suggestPop = GameObject.Find ("SuggestPop");
		suggestPop.SetActive (false);
		ratePop = GameObject.Find ("RatePop");
		ratePop.SetActive (false);

		topBarMain = GameObject.Find ("topBarMain");
		bottomBarMain = GameObject.Find ("bottomBarMain");
		// Index 0 is skipped because tiers are numbered from 1.
		for(int i=1 ; i<tierUnImage.Length ; i++) {
			tierUnImage[i] = GameObject.Find ("maintb" + i);
		}

		LevelProgress = GameObject.Find ("LevelProgress");
		tbLevelValue = GameObject.Find ("tbLevelValue").GetComponent<Text>();
		tbLevelLabel = GameObject.Find ("tbLevelLabel").GetComponent<Text>();
		back = GameObject.Find("Back").GetComponent<Button>();
		next = GameObject.Find("Next").GetComponent<Button> ();
		nextLabel = GameObject.Find("NextLabel").GetComponent<Text>();
		logText = GameObject.Find("logText").GetComponent<Text>();
		bottomBarText = GameObject.Find("bottomBarText").GetComponent<Text>();
		storeButtons = GameObject.Find ("storeButtons");
		levelProgressInner = GameObject.Find ("LevelProgressInner").GetComponent<Image>();

		// Panels MenuState0 to MenuState10 must all be found here, because menuStateCheck calls
		// SetActive on every entry.
		MenuState = new GameObject[11];
		for(int i=0; i<MenuState.Length; i++) {
			MenuState[i] = GameObject.Find ("MenuState" + i);
		}

		for(int i=0; i<homeScreenButton.Length; i++) {
			homeScreenButton[i] = GameObject.Find ("button" + i).GetComponent<Button>();
		}

		ms0bottomBar = GameObject.Find ("ms0bottomBar");
		
		scaling = false;
		swiping = false;
		careerBar = GameObject.Find ("careerBar");
		sampleButton = GameObject.Find ("sampleScenario");

		stationPanel = GameObject.Find ("stationPanel");
		trainPanel = GameObject.Find ("trainPanel");
		weatherPanel = GameObject.Find ("weatherPanel");
		timePanel = GameObject.Find ("timePanel");
		panelLocked = GameObject.Find ("panelLocked");
		panelUnlocked = GameObject.Find ("panelUnlocked");
		scenarioButtons = GameObject.Find ("ScenarioButtons");
		downloadMenu = GameObject.Find ("downloadMenu");
		lockMenu = GameObject.Find ("lockMenu");
		ms2Scrollbar = GameObject.Find ("ms2Scrollbar");
		tierName = GameObject.Find ("tierName").GetComponent<Text>();
		tierValue = GameObject.Find ("tierValue").GetComponent<Text>();
		panelLockedValue = GameObject.Find ("panelLockedValue").GetComponent<Text>();
		CstationValue = GameObject.Find ("CstationValue").GetComponent<Text>();
		CtimeValue = GameObject.Find ("CtimeValue").GetComponent<Text>();
		CxpValue= GameObject.Find ("CxpValue").GetComponent<Text>();
		CscenarioValue = GameObject.Find ("CscenarioValue").GetComponent<Text>();
		CtoValue = GameObject.Find ("CtoValue").GetComponent<Text>();
		CfromValue = GameObject.Find ("CfromValue").GetComponent<Text>();
		CtrainImage = GameObject.Find ("CtrainImage").GetComponent<Image>();
		CweatherImage = GameObject.Find ("CweatherImage").GetComponent<Image>();

		previewButton = GameObject.Find ("previewButton");
		// The page is derived from the saved train so the carousel opens where the player left it.
		trainCount = PlayerPrefs.GetInt ("trainQR");
		trainPage = getTrainPage ();
		MS3TierValue = GameObject.Find("trainTierValue").GetComponent<Text>();
		trainButtonParent = GameObject.Find ("trainButtonParent");
		// Each carousel page is 550 units wide, the same step QRtrainSwitch uses, so page n sits
		// at x = 800 - 550(n - 1); for example, page 3 sits at -300.
		trainButtonParent.GetComponent<RectTransform>().localPosition = new Vector3(800 - 550*(trainPage-1), -52,0);
		QRflag = false;
		previewText = GameObject.Find ("previewText").GetComponent<Text>();
		carValue = GameObject.Find ("carValue").GetComponent<Text>();
		carCount = PlayerPrefs.GetInt ("carQR");
		// carCheck and frCheck write the loaded values back and update their labels and light.
		carCheck (carCount);
		freeRoamLight = GameObject.Find("freeRoamLight").GetComponent<Image>();
		roamCount = PlayerPrefs.GetInt ("roamCount");
		frCheck (roamCount);
		// Starts at 2 because route 1 has no lock overlay.
		for(int i=2; i<QRrouteLock.Length; i++) {
			QRrouteLock[i] = GameObject.Find ("QRrouteLock" + i);
		}
		tierTitle = GameObject.Find ("tierTitle").GetComponent <Text>();

		// The weather and time counters are kept between 1 and 5 by their buttons, so entry 0 of
		// these tables is not reached through the buttons.
		weatherName = new string[] { "Blood Rain", "CLEAR", "OVERCAST", "FOG", "RAIN", "THUNDERSTORM" };
		timeNumber = new string[]   { string.Empty,  "09:00", "12:00", "15:00", "18:00", "21:00" };
		timeName  = new string[]   { string.Empty,  "MORNING", "NOON", "AFTERNOON", "EVENING", "NIGHT" };
		// Shape [4, 2, 7]: route 0 is all empty, direction 1 lists the stations of direction 0 in
		// reverse, and station 0 is the same in every row.
		stationName = new string[,,] { { {   string.Empty,   string.Empty,                        string.Empty,                string.Empty,                string.Empty,                string.Empty,                string.Empty,             }, {   string.Empty,   string.Empty,                        string.Empty,                string.Empty,                string.Empty,                string.Empty,                string.Empty,             }},
			{ {"Dockyard", "Madrid Atocha",                 "Calatayud",                 "Zaragoza-Delicias",         "Lleida Pirineus",           "Camp de Tarragona",         "Barcelona Sants",          }, {"Dockyard", "Barcelona Sants",                 "Camp de Tarragona",         "Lleida Pirineus",           "Zaragoza-Delicias",         "Calatayud",                 "Madrid Atocha",            } },
			{ {"Dockyard", "Munich",                        "Gröbenzell",                "Olching",                   "Mammendorf",                "Merring",                   "Augsburg",                 }, {"Dockyard", "Augsburg",                        "Merring",                   "Mammendorf",                "Olching",                   "Gröbenzell",                "Munich",                   } },
			{ {"Dockyard", "Milano Centrale",               "Turin",                     "Modane",                    "Chambéry",                  "Lyon St Exupéry",           "Paris-Gare de Lyon",       }, {"Dockyard", "Paris-Gare de Lyon",              "Lyon St Exupéry",           "Chambéry",                  "Modane",                    "Turin",                     "Milano Centrale",          } } };
		// Quick-mode route buttons tier1 to tier3, indexed by route number.
		for(int i=1; i<route.Length; i++) {
			route[i] = GameObject.Find("tier" + i).GetComponent<Button>();
		}
		weatherImage = GameObject.Find ("weatherImage").GetComponent<Image>();
		weatherValue = GameObject.Find ("weatherValue").GetComponent<Text>();
		weatherCount = PlayerPrefs.GetInt ("weatherQR");
		weatherCheck (weatherCount);

		timeValue = GameObject.Find ("timeValue").GetComponent<Text>();
		timeCount = PlayerPrefs.GetInt ("timeQR");
		timeCheck (timeCount);

		// fromCheck and toCheck both show the stop count from both counters, so both counters are
		// loaded before either one is called.
		stopLabel = GameObject.Find ("stopLabel").GetComponent<Text>();
		stopValue = GameObject.Find ("stopValue").GetComponent<Text>();
		fromValue = GameObject.Find ("fromValue").GetComponent<Text>();
		fromCount = PlayerPrefs.GetInt ("fromQR");
		toValue = GameObject.Find ("toValue").GetComponent<Text>();
		toCount = PlayerPrefs.GetInt ("toQR");
		// These use whatever routeCount holds at this point; routeInit refreshes the station names
		// when state 4 is entered.
		fromCheck (fromCount);
		toCheck (toCount);

		trainN = GameObject.Find ("trainN").GetComponent<Button>();
		trainP = GameObject.Find ("trainP").GetComponent<Button>();

		routePageBase = GameObject.Find ("routePageBase");
		storeBar = GameObject.Find ("storeBar");
		storeTierLabel = GameObject.Find ("storeTierLabel").GetComponent<Text>();
		storeTrainLabel = GameObject.Find ("storeTrainLabel").GetComponent<Text>();

		for(int i=0; i<storeTab.Length; i++) {
			storeTab[i] = GameObject.Find ("storeType" + i).GetComponent <Button>();
			storePage[i] = GameObject.Find("storePage" + i);
		}

		for(int i=1; i<storeRoute.Length; i++) {
			storeRoute[i] = GameObject.Find ("storeRoute" + i).GetComponent <Button>();
			routePage[i] = GameObject.Find ("routePage" + i);
		}

		// Only the extra-train entries 10 and 11 exist as store buttons.
		for(int i=10; i<storeTrain.Length; i++) {
			storeTrain[i] = GameObject.Find ("storeTrain" + i).GetComponent<Button>();
		}


		// Hides the tier detail page so the store opens on its list.
		closeButton ();

		removead = GameObject.Find("RemoveAd").GetComponent <Button>();

		// showAd is set to 0 by any purchase that removes ads, so the remove-ad button is hidden
		// from then on.
		if(PlayerPrefs.GetInt("showAd") == 0) {
			removead.gameObject.SetActive(false);
		}

        comingSoon = GameObject.Find("comingSoon");
        comingSoon.SetActive(false);

		//options menu
		hint = new Button[2];
		autohide = new Button[2];
		tutorial = new Button[2];
		unit = new Button[2];
		braking = new Button[2];
		graphics = new Button[2];
		playService = new Button[2];

		// Index 0 is not used and index 13 has no button to find.
		for(int i=1; i<optionButton.Length; i++) {
			if(i != 13) {
				optionButton[i] = GameObject.Find ("optionButton" + i).GetComponent<Button>();
			}
		}

		for(int i=0; i<optionMenu.Length; i++) {
			optionMenu[i] = GameObject.Find ("optionMenu" + i);
		}

		for(int i=0; i<2; i++) {
			hint[i] = GameObject.Find ("hint" + i).GetComponent<Button>();
			autohide[i] = GameObject.Find ("autohide" + i).GetComponent <Button>();
			tutorial[i] = GameObject.Find ("tutorial" + i).GetComponent <Button>();
			unit[i] = GameObject.Find ("unit" + i).GetComponent <Button>();
			braking[i] = GameObject.Find ("braking" + i).GetComponent <Button>();
			graphics[i] = GameObject.Find ("graphics" + i).GetComponent <Button>();
			playService[i] = GameObject.Find ("playService" + i).GetComponent <Button>();
		}
		playServiceValue = GameObject.Find ("playServiceValue").GetComponent<Text>();

		for(int i=0; i<angle.Length; i++) {
			angle[i] = GameObject.Find("angle" + i).GetComponent <Toggle>();
		}

		engine = GameObject.Find ("engine").GetComponent<Slider>();
		master = GameObject.Find ("master").GetComponent<Slider>();
		engineV = GameObject.Find ("engineValue").GetComponent <Text>();
		masterV = GameObject.Find ("masterValue").GetComponent <Text>();

		// With the flags false, the next two calls load the saved values into the slider and
		// toggles instead of saving the UI defaults. Both calls set their flag to true, so later
		// UI callbacks save.
		angleFlag = false;
		sliderFlag = false;
		OnSliderChange();
		OnAngleChange();

		optionButtonInit ();
		switchOption(0);

		// Route map lines, indexed by Game.route (1 to 3).
		RouteLine = new GameObject[4];
		for(int i=1; i<4; i++) {
			RouteLine[i] = GameObject.Find ("RouteLineT" + i);
		}

		circleNew = GameObject.Find ("CircleBar - New").GetComponent<Image>();
		circleOld = GameObject.Find ("CircleBar - Old").GetComponent<Image>();
		playCircle = GameObject.Find ("playCircle").GetComponent<Image>();

		xpMeter = GameObject.Find ("xpMeter"); playMeter = GameObject.Find ("playMeter");

		scenarioValue = GameObject.Find ("scenarioValue").GetComponent<Text>();
		timelinessValue = GameObject.Find ("timelinessValue").GetComponent<Text>();
		finishValue = GameObject.Find ("finishValue").GetComponent<Text>();
		accuracyValue = GameObject.Find ("accuracyValue").GetComponent<Text>();
		penaltyValue = GameObject.Find ("penaltiesValue").GetComponent<Text>();
		tXPValue = GameObject.Find ("tXPValue").GetComponent <Text>();
		playMeterValue = GameObject.Find ("playMeterValue").GetComponent<Text>();
		xpMeterLevValue = GameObject.Find ("xpMeterLevValue").GetComponent<Text>();

		speedTotal = GameObject.Find ("speedTotal").GetComponent <Text>();
		speedValue = GameObject.Find ("speedValue").GetComponent <Text>();
		signalTotal = GameObject.Find ("signalTotal").GetComponent <Text>();
		signalValue = GameObject.Find ("signalValue").GetComponent <Text>();
		stationTotal = GameObject.Find ("stationTotal").GetComponent <Text>();
		stationValue = GameObject.Find ("stationValue").GetComponent <Text>();
		emBrakeTotal = GameObject.Find ("emBrakeTotal").GetComponent <Text>();
		emBrakeValue = GameObject.Find ("emBrakeValue").GetComponent <Text>();

		LtimeValue = GameObject.Find ("LtimeValue").GetComponent<Text>();
		LstationValue = GameObject.Find ("LstationValue").GetComponent<Text>();
		LtoValue = GameObject.Find ("LtoValue").GetComponent<Text>();
		LfromValue = GameObject.Find ("LfromValue").GetComponent<Text>();
		LtrainImage = GameObject.Find("LtrainImage").GetComponent<Image>();
		LweatherImage = GameObject.Find ("LweatherImage").GetComponent<Image>();

		// Runs before any state is entered so the tier badges and route locks match the saved
		// progress.
		unlockTier ();

		if(menuEntry == 0) {
			// Counts entries to home. The enjoy prompt appears only on the 10th entry.
			int c = PlayerPrefs.GetInt ("popCount");
			c++; PlayerPrefs.SetInt ("popCount", c);
			if(c == 10) {
				enjoyPop.SetActive (true);
			}
			menuStateCheck (0);
		}else if(menuEntry == 1) {
			menuStateCheck (7);
		}else if(menuEntry == 2) {
            menuStateCheck(specialPreviousState);
        }

		Debug.Log("menuEntry: " + menuEntry);

		DontDestroyOnLoad(GameObject.Find("CanvasLog"));
		

		aspectRatioInit ();

		// adscriptInit is true only on the first menu load. That load creates an ad object that
		// survives scene loads; later loads reuse it and only hide its banner.
		if(AdScript.adscriptInit) {
			AdScript.adscriptInit = false;
			if(PlayerPrefs.GetInt ("showAd") == 1) {
                GameObject aObject = (GameObject)Instantiate(Resources.Load("AdObject"));
                DontDestroyOnLoad(aObject);
                adObject = aObject.GetComponent<AdScript>();
            }
		}else {
            if (PlayerPrefs.GetInt("showAd") == 1) {
                adObject.bannerRefresh = false;
                adObject.bannerHide();
            }
		}
		}catch(Exception ex) {
			PluginManager.handleException(ex.StackTrace.ToString());
		}
        yield return null;
	}

	/// <summary>
	/// Places the bars at fixed positions chosen by aspect ratio (width over height). The first
	/// band that matches wins, so the checks must stay in rising order; for example, 1920x1080
	/// gives 1.778, which falls in the band below 1.78.
	/// </summary>
	void aspectRatioInit() {
		float ratio = Camera.main.aspect;

		if(ratio < 1.26f) {
            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 234f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -235f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -707f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, 103, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 546, 0);
		}else if(ratio < 1.34f) {
            /* 4:3 */

            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 181f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -181f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -655f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, 78, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 466, 0);
		}else if(ratio < 1.51f) {
            /* 3:2 */

            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 100f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -100f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -574f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, 43, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 400, 0);
		}else if(ratio < 1.61f) {
            /*  16:10 */

            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 61f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -61f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -534f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, 26.9f, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 360, 0);
        }else if(ratio < 1.71f) {
            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 24f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -25f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -497f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, 11, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 320, 0);
		}else if(ratio < 1.78f) {
            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 0f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -1f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -474f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 320, 0);
        }else{
            topBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, -27f, 0f);
            bottomBarMain.GetComponent<RectTransform>().localPosition = new Vector3(0f, 21f, 0f);
            ms0bottomBar.GetComponent<RectTransform>().localPosition = new Vector3(-8f, -451f, 0f);
            storeBar.GetComponent<RectTransform>().localPosition = new Vector3(0, -11, 0);
            careerBar.GetComponent<RectTransform>().localPosition = new Vector3(-337, 311, 0);
        }
	}

	/// <summary>
	/// Fills the loading-screen fields (the L prefix) before a game scene loads. Mode 1 copies the
	/// career panel filled by loadScenarioData; mode 2 copies the quick-mode labels and counters.
	/// </summary>
	void loadReset(int i) {
		if(i == 1) {
			LtoValue.text = CtoValue.text;
			LfromValue.text = CfromValue.text;
			LtimeValue.text = CtimeValue.text;
			LstationValue.text = CstationValue.text;
			LtrainImage.sprite = train[LevelManagement.train[LevelManagement.tier, LevelManagement.scenario]];
			LweatherImage.sprite = weather[LevelManagement.weather[LevelManagement.tier, LevelManagement.scenario]];
		}
		if(i == 2) {
			LtoValue.text = toValue.text;
			LfromValue.text = fromValue.text;
			LtimeValue.text = timeValue.text;
			// Replaces the label copied on the line above with the clock string for the saved
			// time, for example "18:00" for time 4.
			LtimeValue.text = timeNumber[PlayerPrefs.GetInt("timeQR")];
			// Stop count is the distance between the two stations; from 2 to 5 gives 3.
			LstationValue.text = string.Empty + Mathf.Abs(toCount - fromCount);
			LtrainImage.sprite = train[trainCount];
			LweatherImage.sprite = weather[weatherCount];
		}
	}

    /// <summary>
    /// Static purchase callback. It unsubscribes itself first, and each buy or restore call
    /// subscribes it again, so a single purchase is handled once. Trains 10 and 11 are stored under
    /// addlTrain11 and addlTrain12 (id + 1). buyAddlTrain is called on the MenuScript found on
    /// ScriptObject so the store labels show the new ownership.
    /// </summary>
    static void OnPurchased(InAppResult result) {
        PluginManager.buyProductResult -= OnPurchased;
        if (result.purchaseState == PurchaseState.purchased) {
            Debug.Log("purchased");
			PluginManager.Analytics(1);
            if (result.identifier == "removead") {
                PlayerPrefs.SetInt("showAd", 0);
            }
            // Buying a tier also turns off ads.
            if (result.identifier == "Tier2") {
                PlayerPrefs.SetInt("tierUnlocked", 2);
                PlayerPrefs.SetInt("showAd", 0);
                unlockTier();
            }
            if (result.identifier == "Tier3") {
                PlayerPrefs.SetInt("tierUnlocked", 3);
                PlayerPrefs.SetInt("showAd", 0);
                unlockTier();
            }
            if(result.identifier == "Train11") {
                PlayerPrefs.SetInt("addlTrain11", 1);
                GameObject.Find("ScriptObject").GetComponent<MenuScript>().buyAddlTrain(10);
            }
            if(result.identifier == "Train12") {
                PlayerPrefs.SetInt("addlTrain12", 1);
                GameObject.Find("ScriptObject").GetComponent<MenuScript>().buyAddlTrain(11);
            }
            PluginManager.showMessage("PURCHASED", "Your purchase was successful.");
        }else if (result.purchaseState == PurchaseState.restored) {
            Debug.Log("restoed");
            // Subscribes again so the next restored product result also reaches this handler.
            PluginManager.buyProductResult += OnPurchased;
			PluginManager.Analytics(2);
            if (result.identifier == "Tier2") {
                PlayerPrefs.SetInt("showAd", 0);
                // Restoring tier 2 does not lower a tier 3 that is already unlocked.
                if(PlayerPrefs.GetInt("tierUnlocked") != 3) { 
                    PlayerPrefs.SetInt("tierUnlocked", 2);
                }
                unlockTier();
            }
            if (result.identifier == "Tier3")
            {
                PlayerPrefs.SetInt("showAd", 0);
                PlayerPrefs.SetInt("tierUnlocked", 3);
                unlockTier();
            }
            if (result.identifier == "removead") {
                PlayerPrefs.SetInt("showAd", 0);
            }
            if (result.identifier == "Train11") {
                PlayerPrefs.SetInt("addlTrain11", 1);
                GameObject.Find("ScriptObject").GetComponent<MenuScript>().buyAddlTrain(10);
            }
            if (result.identifier == "Train12")
            {
                PlayerPrefs.SetInt("addlTrain12", 1);
                GameObject.Find("ScriptObject").GetComponent<MenuScript>().buyAddlTrain(11);
            }
        }else if(result.purchaseState == PurchaseState.declined) {
            Debug.Log("declined");
			PluginManager.Analytics(3);
			// A decline with identifier "none" is recorded in analytics but shows no message.
			if(result.identifier != "none") {
				PluginManager.showMessage("PRODUCT NOT PURCHASED", "The product was not purchased. Please try again.");
			}
        }

        if (PlayerPrefs.GetInt("showAd") == 0) {
            removead.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Sets up the career scenario view for tierCount in one of three layouts. A locked tier shows
	/// the locked panel, and Next becomes "UNLOCK NOW", which leads to the store. An unlocked tier
	/// whose environment bundle is missing shows the download prompt. Otherwise the scenario grid
	/// is shown. The panels are hidden by scaling them to zero rather than deactivating them,
	/// because the scaling coroutines also drive their scale.
	/// </summary>
	void MS2lockCheck() {
		next.gameObject.SetActive(true);
		tierName.text = routeNameWide[tierCount - 1];
		tierValue.text = SelectLanguage.messageTranslate ("TIER") + " " + tierCount;
		// A value of 1 returns the scroll view to its top.
		ms2Scrollbar.GetComponent <Scrollbar> ().value = 1;
		if(tierCount > tierUnlocked) {
			//LOCKED
			lockMenu.SetActive(true);
			downloadMenu.SetActive(false);
			CareerLockFlag = true;
			// For example, tierCount 3 gives "Complete 10 scenarios of TIER 2 to unlock TIER 3".
			panelLockedValue.text = SelectLanguage.messageTranslate ("Complete 10 scenarios of TIER") + " " + (tierCount-1) + "\n" + SelectLanguage.messageTranslate("to unlock TIER") + " " + tierCount;
			nextLabel.text = SelectLanguage.messageTranslate ("UNLOCK NOW");
			scenarioButtons.transform.localScale = Vector3.zero;
			panelLocked.transform.localScale = new Vector3(1f, 1f, 1f);
			panelUnlocked.transform.localScale = Vector3.zero;
			ms2Scrollbar.SetActive(false);
		}else{
			//UNLOCKED
			lockMenu.SetActive(false);
			CareerLockFlag = false;
            if (LocalAssetsManager.isAssetAvailable(getEnvironmentAssetID(tierCount))) {
				downloadMenu.SetActive(false);
				scenarioButtons.transform.localScale = new Vector3(1f, 1f, 1f);
				panelLocked.transform.localScale = Vector3.zero;
				panelUnlocked.transform.localScale = new Vector3(1f, 1f, 1f);
				ms2Scrollbar.SetActive(true);
				nextLabel.text = SelectLanguage.messageTranslate ("BEGIN");
			}else{
				downloadMenu.SetActive(true);
				scenarioButtons.transform.localScale = Vector3.zero;
				panelLocked.transform.localScale = Vector3.zero;
				panelUnlocked.transform.localScale = Vector3.zero;
				ms2Scrollbar.SetActive(false);
				nextLabel.text = SelectLanguage.messageTranslate ("DOWNLOAD");
			}
		}
	}

	/// <summary>
	/// Sets up the train page for trainCount and sets MS3lockFlag, which nextButton reads to choose
	/// between the store, a download and the route screen.
	/// </summary>
	void MS3lockCheck() {
		bottomBarText.text = SelectLanguage.messageTranslate("SELECT TRAIN");
		PlayerPrefs.SetInt ("trainQR", trainCount);
		// The arrow for the previous page is hidden on page 1 and the arrow for the next page on
		// page 4, matching the bounds in swipeN and swipeP.
		if(trainPage == 1) {
			trainN.gameObject.SetActive (false);
			trainP.gameObject.SetActive (true);
		}else if(trainPage == 4) {
			trainN.gameObject.SetActive (true);
			trainP.gameObject.SetActive (false);
		}else {
			trainN.gameObject.SetActive (true);
			trainP.gameObject.SetActive (true);
		}
		next.gameObject.SetActive(true);

		if(trainPage <= 3) {
			MS3TierValue.text = SelectLanguage.messageTranslate("TIER") + " " + trainPage;
		}else {
			MS3TierValue.text = SelectLanguage.messageTranslate("ADDITIONAL TRAINS");
		}

		if(isThisTrainPlayable(trainCount)) {
			//unlocked
			bottomBarText.text = string.Empty;
			MS3lockFlag = false;
			if(isTrainPreviewAvailable(trainCount)) {
				previewText.text = string.Empty;
				nextLabel.text = SelectLanguage.messageTranslate("SELECT");
				previewButton.SetActive (false);
			}else {
				previewText.text = "Preview is unavailable.";
				nextLabel.text = SelectLanguage.messageTranslate("DOWNLOAD");
				previewButton.SetActive(true);
			}
		}else {
			// Trains 1 to 9 come with career tiers; higher ids are sold in the store.
			if(trainCount <= 9) {
				nextLabel.text = SelectLanguage.messageTranslate("UNLOCK NOW");
				bottomBarText.text = SelectLanguage.messageTranslate("PLAY THIS TRAIN BY UNLOCKING TIER") + " " + trainPage + " " + SelectLanguage.messageTranslate("IN CAREER MODE");
			}else {
				nextLabel.text = SelectLanguage.messageTranslate("PURCHASE");
				bottomBarText.text = SelectLanguage.messageTranslate("PLAY THIS TRAIN BY PURCHASING IT IN STORE");
			}
			//locked
			MS3lockFlag = true;
			if(isTrainPreviewAvailable(trainCount)) {
				previewText.text = string.Empty;
				previewButton.SetActive (false);
			}else {
				previewText.text = "Preview is unavailable.";
				previewButton.SetActive (true);
			}
		}
	}

	/// <summary>
	/// Trains 1, 2 and 12 need tier 1, trains 3 to 6 need tier 2, and trains 7 to 9 need tier 3.
	/// Trains 10 and 11 need their purchase flag, stored under id + 1, so train 10 checks
	/// "addlTrain11". Any other id returns false.
	/// </summary>
	bool isThisTrainPlayable(int trainID) {
		if ((trainID == 1 || trainID == 2 || trainID == 12)) {
			if(tierUnlocked >= 1) {
				return true;
			}else{
				return false;
			}
		}
		if ((trainID == 4 || trainID == 5 || trainID == 6 || trainID == 3)) {
			if(tierUnlocked >= 2) {
				return true;
			}else{
				return false;
			}
		}
		if ((trainID == 7 || trainID == 8 || trainID == 9f)) {
			if(tierUnlocked >= 3) {
				return true;
			}else{
				return false;
			}
		}
		if(trainID == 10 || trainID == 11) {
			if(PlayerPrefs.GetInt ("addlTrain" + (trainID + 1)) == 1) {
				return true;
			}else {
				return false;
			}
		}else{
			return false;
		}
	}

	/// <summary>
	/// True when the bundle holding this train's model is on the device.
	/// </summary>
	bool isTrainPreviewAvailable(int trainID) {
		if(LocalAssetsManager.isAssetAvailable(getTrainAssetID(trainID))) {
			return true;
		}else {
			return false;
		}
	}

    /// <summary>
    /// Asset bundle holding the trains of a career tier. Bundles 2 and 3 hold trains, while
    /// getEnvironmentAssetID maps to bundles 0 and 1.
    /// </summary>
    int getCareerTrainAssetID(int tier) {
        if(tier == 1) {
            //tier1 doesn't require local assets
            return -1;
        }
        if(tier == 2) {
            return 2;
        }
        if(tier == 3) {
            return 3;
        }
        return -1;
    }

	/// <summary>
	/// Trains 3 to 6 come from bundle 2 and trains 7 to 11 from bundle 3; every other id maps to
	/// -1.
	/// </summary>
	int getTrainAssetID(int trainID) {
		if(trainID == 3 || trainID == 4 || trainID == 5 || trainID == 6) {
			return 2;
		}
		if(trainID == 7 || trainID == 8 || trainID == 9 || trainID == 10 || trainID == 11) {
			return 3;
		}
		return -1;
	}

	/// <summary>
	/// Environment bundle for a tier or route: 2 maps to bundle 0 and 3 to bundle 1, and any other
	/// value maps to -1.
	/// </summary>
	int getEnvironmentAssetID(int t) {
		if(t == 2) {
			return 0;
		}
		if(t == 3) {
			return 1;
		}
		return -1;
	}
	
	/// <summary>
	/// Carousel page of trainCount: ids up to 2 are page 1, 3 to 6 page 2, 7 to 11 page 3, and 12
	/// or above page 4. setTrainCount does the reverse and picks the first train of a page.
	/// </summary>
	int getTrainPage() {
		if(trainCount > 11) {
			return 4;
		}
		if(trainCount > 6) {
			return 3;
		}
		if(trainCount > 2) {
			return 2;
		}
		return 1;
	}

    /// <summary>
    /// Queues the missing train bundle as a required download and opens the download panel,
    /// remembering the current state so back returns here.
    /// </summary>
    public void previewButtonFunc() {
		if(!LocalAssetsManager.isAssetAvailable(getTrainAssetID(trainCount))) {
			LocalAssetsManager.compulsoryAsset.Add(getTrainAssetID(trainCount));
			specialPreviousState = menuState;
			menuStateCheck (10);
		}
	}

	/// <summary>
	/// Sets MS4lockFlag and the Next label for the chosen route. A route is locked when its number
	/// is higher than the unlocked tier; an unlocked route still needs its environment bundle
	/// before it can start.
	/// </summary>
	void MS4lockCheck() {
		next.gameObject.SetActive(true);
		if(routeCount > tierUnlocked) {
			MS4lockFlag = true;
			nextLabel.text = SelectLanguage.messageTranslate("UNLOCK NOW");
			bottomBarText.text = SelectLanguage.messageTranslate("PLAY THIS ROUTE BY UNLOCKING TIER") + " " + routeCount + " " + SelectLanguage.messageTranslate("IN CAREER MODE");
		}else {
			MS4lockFlag = false;
			if(LocalAssetsManager.isAssetAvailable(getEnvironmentAssetID(routeCount))) {
				bottomBarText.text = string.Empty;
				nextLabel.text = SelectLanguage.messageTranslate ("BEGIN");
			}else {
				bottomBarText.text = "DOWNLOAD ADDITIONAL FILES FIRST";
				nextLabel.text = SelectLanguage.messageTranslate ("DOWNLOAD");
			}
		}
	}

	void buttonPressDown(int a) {
		homeScreenButton[a].GetComponent<Renderer>().material.color = menuSel;
	}

	void buttonPressUp(int a) {
		homeScreenButton[a].GetComponent<Renderer>().material.color = menuUnsel;
	}

	/// <summary>
	/// Linear map of value from [from1, to1] onto [from2, to2]; for example, Remap(250, 0, 500, 0,
	/// 1) gives 0.5. When to1 is 0 it returns 0.01 instead of dividing by zero, which covers
	/// MaxXPperLevel[0].
	/// </summary>
	public static float Remap (float value, float from1, float to1, float from2, float to2) {
		if(to1 == 0) {
			return 0.01f;
		}
		return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
	}

	/// <summary>
	/// Mode 0 hides the progress bar, mode 1 shows the count of completed simulations, and mode 2
	/// shows the career level with a fill of previousTotal over the XP for that level; 250 of 500
	/// fills half the bar.
	/// </summary>
	void setLevelProgress(int i) {
		if(i == 0) {
			LevelProgress.SetActive(false);
			tbLevelLabel.text = string.Empty;
		}
		
		if(i == 1) {
			//Challenge
			LevelProgress.SetActive(false);
			tbLevelLabel.text = SelectLanguage.messageTranslate("SIMULATIONS COMPLETED");
			tbLevelValue.text = string.Empty + PlayerPrefs.GetInt ("playMeterValue");
		}

		if(i == 2) {
			//Career
			LevelProgress.SetActive(true);
			tbLevelLabel.text = SelectLanguage.messageTranslate("LEVEL");
			tbLevelValue.text = string.Empty + PlayerPrefs.GetInt ("careerLevel");
			valueMax = MaxXPperLevel[PlayerPrefs.GetInt ("careerLevel")];
			valueCurrent = PlayerPrefs.GetInt("previousTotal");
			levelProgressInner.fillAmount = Remap(valueCurrent, 0, valueMax, 0f, 1f);
		}
	}

	/// <summary>
	/// Back is hidden on home. Quick-mode states 3 and 4 show the simulation count and every other
	/// state shows career progress. States 7 to 9 then hide the whole bar, overriding that choice.
	/// </summary>
	void topBarSwitch(int state) {
		back.gameObject.SetActive(true);
		topBarMain.SetActive(true);
		if(state == 0) {
			back.gameObject.SetActive(false);
		}
		if(state == 3 || state == 4) {
			setLevelProgress(1);
		}else {
			setLevelProgress(2);
		}

		if(state == 7 || state == 8 || state == 9) {
			topBarMain.SetActive (false);
			setLevelProgress(0);
		}
		for(int i=1 ; i<tierUnImage.Length ; i++) {
			tierUnImage[i].SetActive(true);
			if(i > tierUnlocked) {
				tierUnImage[i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Clears the bottom text and shows Next by default. State 1 hides Next; state 5 shows the
	/// store buttons and hides Next; state 10 shows the delete-assets button. The bar itself is
	/// hidden for states 0, 1 and 6 to 9.
	/// </summary>
	void bottomBarSwitch(int state) {
		bottomBarText.text = string.Empty;
		next.gameObject.SetActive(true);
		bottomBarMain.SetActive(true);
		if(state == 1) {
			next.gameObject.SetActive(false);
		}else if(state == 5) {
			storeButtons.gameObject.SetActive(true);
			next.gameObject.SetActive(false);
		}else if(state == 10) {
			localAssetsManager.deleteAssets.SetActive(true);
		}else {
			storeButtons.gameObject.SetActive(false);
			localAssetsManager.deleteAssets.SetActive(false);
		}

		if(state == 0 || state == 1 || state == 6 || state == 7 || state == 8 || state == 9) {
			bottomBarMain.SetActive(false);
		}else {
			bottomBarMain.SetActive(true);
		}
	}
	
	/// <summary>
	/// Highlights the chosen train button. It hides every loaded 3D train by scaling it to zero and
	/// shows the chosen one at scale 5; entries stay null when the train's bundle is not loaded.
	/// GameObject.Find returns only active objects, so this needs panel 3 to be active already.
	/// </summary>
	public void selectTrain(int t) {
		trainCount = t;
		for(int i=1; i<13; i++) {
			GameObject.Find ("trainButton" + i).GetComponent <Button>().image.color = menuUnselGrey;
		}
		GameObject.Find ("trainButton" + t).GetComponent <Button>().image.color = menuSel;
		for(int i=1; i<13; i++) {
			if(localAssetsManager.trains[i] != null) {
			localAssetsManager.trains[i].transform.localScale = Vector3.zero;
			}
		}
		if(localAssetsManager.trains[trainCount] != null) {
			localAssetsManager.trains[trainCount].transform.localScale = new Vector3(5, 5, 5);
		}

		MS3lockCheck();
		PlayerPrefs.SetInt ("trainQR", trainCount);
	}

	/// <summary>
	/// Central state switch. The previous state is recorded, the bars are reset, every panel is
	/// deactivated and then only the target is activated. The per-state setup runs after that,
	/// because it finds objects by name, which works only once they are active.
	/// </summary>
	void menuStateCheck(int state) {
		previous = menuState;
		inputFlag = false;
		menuState = state;
		topBarSwitch(menuState);
		bottomBarSwitch(menuState);
		for(int i=0; i<MenuState.Length; i++) {
			MenuState[i].SetActive(false);
		}
		MenuState[menuState].SetActive(true);
		switch(menuState) {
			case 0:
				previous = 0;
				break;
			case 1:
				previous = 0;
				
				break;
			case 2:
				gameType = 1;
				ArrangeButtons();
				// Each tier remembers the scenario last pressed in it, under "LastPressedScenario"
				// plus the tier.
				LevelManagement.scenario = PlayerPrefs.GetInt ("LastPressedScenario" + LevelManagement.tier);
				tierCount = LevelManagement.tier + 1;
				// Scenario status in PlayerPrefs is 0 locked, 1 playable and 2 completed. With
				// menuEntry 1 the first playable, uncompleted scenario is selected instead of the
				// last one pressed.
				if(menuEntry == 1) {
					for(int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
						if(PlayerPrefs.GetInt ("Tier" + LevelManagement.tier + "Scenario" + i) == 1) {
							LevelManagement.scenario = i;
							break;
						}
					}
					tierSwitch();
				}else {
					tierSwitch ();
				}
				break;
			case 3:
				trainCount = PlayerPrefs.GetInt ("trainQR");
				selectTrain(trainCount);
				break;
			case 4:
				// gameType 1 is career and 2 is quick mode; the leaderboard and debriefing code
				// branch on it.
				gameType = 2;
				MS4lockCheck();
				routeInit(PlayerPrefs.GetInt ("routeQR"));
				break;
			case 5:
				// The store resets to its tier tab only when opened from home; callers from other
				// states choose the tab and item before switching.
				if(previous == 0) {
					storeTabFunc(0);
				}
				break;
			case 7:
				//value calculation
				debriefing = true;
				for(int i=1; i<4; i++) {
					RouteLine[i].SetActive(false);
				}
				// Only the map line of the route just played is shown.
				RouteLine[Game.route].SetActive(true);

				// Returning from the penalty detail (state 8) must not add the run's XP a second
				// time, so only debriefing is cleared.
				if(previousState != 8) {
					StartCoroutine (xpValueCalculation ());
				}else {
					debriefing = false;
				}
				break;
			case 10:
				LocalAssetsManager.showMenu("standby");
				LocalAssetsManager.downloadMenuInit();
				break;
			default:
				break;

		}
		// menuEntry counts only for the first switch after the scene loads.
		menuEntry = 0;
		// Rebuilds the canvas layout in this frame so the newly active panel is drawn in place at
		// once.
		Canvas.ForceUpdateCanvases();
	}

	void Update() {
		// R checks tier unlocks again and G lists the extra-train purchase flags for keys 8 to 14
		// in logText.
		if(Input.GetKeyDown(KeyCode.R)) {
			Debug.Log ("called R");
			unlockTier();
		}

		if(Input.GetKeyDown(KeyCode.G)) {
			logText.text = string.Empty;
			for(int i=8; i<15; i++) {
				logText.text += "" + i + " : " + PlayerPrefs.GetInt("addlTrain" + i) + "\n";
			}
		}
		
		// Escape on home sends the session length in whole seconds and quits; in any other state
		// it acts as backButton.
		if(menuState == 0 && Input.GetKeyDown(KeyCode.Escape)) {
			var seconds = (long) Time.realtimeSinceStartup;
			AndroidGoogleAnalytics.instance.SendTiming ("Full Session", seconds);
			Application.Quit();
		}
		
		if(Input.GetKeyDown(KeyCode.Escape)) {
			backButton ();
		}
		// Swipe detection for the scenario grid and the train carousel. Touch positions are turned
		// into world space at depth 1. A drag of more than 2 units to the left goes to the next
		// tier or page, and more than 2 units to the right goes to the previous one.
		if(menuState == 2 || menuState == 3) {
			if (Input.GetMouseButtonDown (0)) {
				diff = 0;
				point1 = mainCam.ScreenToWorldPoint (new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 1f));
				inputFlag = true;
			}
			if (Input.GetMouseButton (0)) {
				point2 = mainCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 1f));
				diff = point2.x - point1.x;
			}
			if (Input.GetMouseButtonUp (0)) {
				inputFlag = false;
			}
			if (inputFlag) {
				if (diff < -2f) {
					swipeP(menuState);
					inputFlag = false;
				}
				if (diff > 2f) {
					swipeN(menuState);
					inputFlag = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Maps each state to its parent when no options sub-page is open. The store goes back to
	/// previousState and the download panel to specialPreviousState; states 8 and 9 have no back
	/// step. Inside an options sub-page, back returns to options page 0.
	/// </summary>
	public void backButton() {
		if(optionState == 0) {
			switch(menuState) {
				case 1:
					menuStateCheck (0);
					break;
				case 2:
                    // The blink coroutine is stopped before its buttons are destroyed.
                    if (blinker != null) {
                        StopCoroutine(blinker);
                    }
                    destroyButtons();
					menuStateCheck (1);
					break;
				case 3:
					menuStateCheck (0);
					break;
				case 4:
					menuStateCheck (3);
					break;
				case 5:
					menuStateCheck (previousState);
					break;
				case 6:
					menuStateCheck (0);
					break;
				case 7:
					menuStateCheck (0);
					break;
        case 10:
          menuStateCheck(specialPreviousState);
          break;
        default:
          break;
			}
		}else {
			menuStateCheck(6);
			switchOption(0);
		}
	}

	/// <summary>
	/// Called by the tier buttons with the 0-based tier index.
	/// </summary>
	public void tierSelect(int tierPressed) {
		LevelManagement.tier = tierPressed;
		menuStateCheck(2);
	}

	/// <summary>
	/// Acts on the Next button according to the current state. It may redirect to the store when
	/// content is locked, or to the download panel when a bundle is missing. Otherwise it starts
	/// the game, buys the selected store item, leaves the debriefing or starts a download.
	/// </summary>
	public void nextButton () {
		switch(menuState) {
			case 2:
				// The scenario buttons are destroyed in every branch; ArrangeButtons rebuilds them
				// when state 2 is entered again.
				destroyButtons();
				if(CareerLockFlag) {
					storeTabFunc(0);
					previousState = menuState;
					storeRouteFunc(tierCount);
					menuStateCheck(5);
				}else {
					// Career play needs both the tier's environment bundle and its train bundle.
					// Each missing one is queued before the download panel opens.
					if(!LocalAssetsManager.isAssetAvailable(getEnvironmentAssetID(tierCount)) || !LocalAssetsManager.isAssetAvailable(getCareerTrainAssetID(tierCount)))	{
						specialPreviousState = menuState;
						if(!LocalAssetsManager.isAssetAvailable(getEnvironmentAssetID(tierCount))) {
							LocalAssetsManager.compulsoryAsset.Add(getEnvironmentAssetID(tierCount));
						}
						if(!LocalAssetsManager.isAssetAvailable(getCareerTrainAssetID(tierCount))) {
							LocalAssetsManager.compulsoryAsset.Add(getCareerTrainAssetID(tierCount));
						}
						menuStateCheck(10);
					}else {
						PluginManager.Analytics(4);
						// The loading panel is filled and shown before LoadScene so it is on
						// screen while the route scene loads.
						loadReset (1);
						menuStateCheck(9);
						// The scene number comes from the route table of the chosen tier and
						// scenario.
						loadedScene = LevelManagement.route[LevelManagement.tier, LevelManagement.scenario];
						LocalAssetsManager.assetBundleDownload.removeFromMemory();
						SceneManager.LoadScene("Route" + loadedScene);
					}
				}
				break;
			case 3:
				if(MS3lockFlag) {
					previousState = menuState;
					// Locked career trains send the player to the tier that contains them; extra
					// trains open the train tab with that train selected.
					if(trainCount <= 9) {
						storeTabFunc(0);
						storeRouteFunc(getTrainPage());
						menuStateCheck(5);
					}else {
						storeTabFunc(1);
						menuStateCheck(5);
						buyAddlTrain(trainCount);
					}
				}else {
					if(!LocalAssetsManager.isAssetAvailable(getTrainAssetID(trainCount))) {
						LocalAssetsManager.compulsoryAsset.Add(getTrainAssetID(trainCount));
						specialPreviousState = menuState;
						menuStateCheck(10);
					}else {
						menuStateCheck(4);
					}
				}
				break;
			case 4:
				if(MS4lockFlag) {
					storeTabFunc(0);
					previousState = menuState;
					storeRouteFunc(routeCount);
					menuStateCheck (5);
				}else {
					if(!LocalAssetsManager.isAssetAvailable(getEnvironmentAssetID(routeCount))) {
						LocalAssetsManager.compulsoryAsset.Add(getEnvironmentAssetID(routeCount));
						specialPreviousState = menuState;
						menuStateCheck(10);
					}else {
						loadReset(2);
						menuStateCheck(9);
						loadedScene = routeCount;
						LocalAssetsManager.assetBundleDownload.removeFromMemory();
						SceneManager.LoadScene("Route" + loadedScene);
					}
				}
				break;
			case 5:
				PluginManager.Analytics(8);
				if(selButton == 1) {
					PluginManager.showMessage("TIER 1 IS ALREADY OWNED","TIER 1 is already owned by you.");
				}
				if(selButton == 2) {
					if(PlayerPrefs.GetInt ("tierUnlocked") < 2) {
						// The handler is subscribed before buyProduct so the result callback has a
						// listener.
						PluginManager.buyProductResult += OnPurchased;
						PluginManager.buyProduct("tier2");
					}else {
						PluginManager.showMessage("TIER 2 IS ALREADY OWNED","TIER 2 is already owned by you.");
					}
				}
				if(selButton == 3) {
					// Tier 3 can be bought only when exactly tier 2 is unlocked.
					if(PlayerPrefs.GetInt ("tierUnlocked") == 2) {
						PluginManager.buyProductResult += OnPurchased;
						PluginManager.buyProduct("tier3");
					}else if(PlayerPrefs.GetInt ("tierUnlocked") > 2) {
						PluginManager.showMessage("TIER 3 IS ALREADY OWNED","TIER 3 is already owned by you.");
					}else{
						PluginManager.showMessage("UNLOCK TIER 2 FIRST","You need to unlock TIER 2 to purchase TIER 3.");
					}
				}
				if(selButton == 10 || selButton == 11) {
					if(PlayerPrefs.GetInt ("addlTrain" + (selButton + 1)) == 0) {
                        Debug.Log("we are here");
						PluginManager.buyProductResult += OnPurchased;
						PluginManager.buyProduct("train" + (selButton + 1));
					}else {
						PluginManager.showMessage("THIS TRAIN IS ALREADY OWNED","This train is already owned by you.");
					}
				}
				break;
			case 7:
				// After a career run the view goes back to the tier list; after a quick run it
				// goes back to route setup.
				if(gameType == 1) {
					menuStateCheck (1);
				}else{
					menuStateCheck (4);
				}
				break;
			case 10:
				Debug.Log ("pressed");
				localAssetsManager.download();
				break;
		}
	}

	/// <summary>
	/// Steps to the previous tier in state 2 (not below tier 1) or the previous carousel page in
	/// state 3. The tier branch rebuilds the buttons for the new tier and reselects its last
	/// scenario. The page branch starts the slide, selects the first train of the new page and is
	/// ignored while a slide is still running.
	/// </summary>
	public void swipeN(int state) {
		if(state == 2) {
			StopCoroutine(blinker);
			if(tierCount != 1) {
				destroyButtons();
				tierCount--;
				previousTier = LevelManagement.tier;
				LevelManagement.tier = tierCount - 1;
				LevelManagement.scenario = PlayerPrefs.GetInt ("LastPressedScenario" + LevelManagement.tier);
				ArrangeButtons();
				tierSwitch();
				inputFlag = false;
			}
		}
		if(state == 3 && trainPage != 1 && !QRflag) {
			QRflag = true;
			// The start position is saved so the slide can end exactly one page (550 units) away.
			origX = trainButtonParent.GetComponent<RectTransform>().localPosition.x;
			StartCoroutine (QRtrainSwitch(-1));
			trainPage--;
			setTrainCount();
			selectTrain(trainCount);
		}
	}

	/// <summary>
	/// Steps to the next tier (up to tier 3) or the next carousel page (up to page 4), in the same
	/// way as swipeN.
	/// </summary>
	public void swipeP(int state) {
		if(state == 2) {
			StopCoroutine(blinker);
			if(tierCount != 3) {
				destroyButtons();
				tierCount++;
				previousTier = LevelManagement.tier;
				LevelManagement.tier = tierCount - 1;
				LevelManagement.scenario = PlayerPrefs.GetInt ("LastPressedScenario" + LevelManagement.tier);
				ArrangeButtons();
				tierSwitch();
				inputFlag = false;
			}
		}
		if(state == 3 && trainPage != 4 && !QRflag) {
			QRflag = true;
			origX = trainButtonParent.GetComponent<RectTransform>().localPosition.x;
			StartCoroutine (QRtrainSwitch(1));
			trainPage++;
			setTrainCount();
			selectTrain(trainCount);
		}
	}

	/// <summary>
	/// Destroys the scenario buttons of the current tier. The count comes from maxScenarios of
	/// LevelManagement.tier, so this runs before the tier changes.
	/// </summary>
	public void destroyButtons() {
		for(int i=0;i<maxScenarios[LevelManagement.tier];i++) {
			if(scenarioB[i].gameObject != null)
			Destroy (scenarioB[i].gameObject);
		}
	}
	
	/// <summary>
	/// Taps are ignored until LocalAssetsManager reports its assets loaded. Button 2 opens the
	/// store and records home as the state to return to.
	/// </summary>
	public void homeScreenFunc(int i) {
		if(LocalAssetsManager.assetLoadedFlag) {
			switch(i) {
			case 0:
				menuStateCheck(1);
				break;
			case 1:
				menuStateCheck(3);
				break;
			case 2:
				previousState = menuState;
				menuStateCheck (5);
				break;
			case 3:
				menuStateCheck (6);
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Only playable or completed scenarios (status above 0) react, and only when the info panels
	/// are not animating. The Activated marker moves to the clicked button, and the click is saved
	/// as the tier's last pressed scenario. The info panels animate in with the new data, and the
	/// blink moves from the old button to the new one.
	/// </summary>
	public void scenarioSelected(int clickedScenario) {
		if(!scaling && PlayerPrefs.GetInt("Tier" + LevelManagement.tier + "Scenario" + clickedScenario) > 0) {
			for(int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
				if(scenarioB[i].gameObject != null) {
					if(i == clickedScenario) {
						scenarioB[i].transform.FindChild ("Activated").gameObject.SetActive(true);
					}else {
						scenarioB[i].transform.FindChild ("Activated").gameObject.SetActive(false);
					}
				}
			}
			previousScenario = PlayerPrefs.GetInt ("LastPressedScenario" + LevelManagement.tier);
			LevelManagement.scenario = clickedScenario;
			PlayerPrefs.SetInt("LastPressedScenario" + LevelManagement.tier, clickedScenario);
			StartCoroutine (panelScaling());
            if (blinker != null) {
                StopCoroutine(blinker);
            }
            // The previous button's pulse is reset to alpha 0; otherwise it would keep the alpha
            // it had when its blinker stopped.
            if (scenarioB[previousScenario].gameObject != null) {
				scenarioB[previousScenario].transform.FindChild ("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,0);
				scenarioB[previousScenario].transform.FindChild ("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,0);
			}
			blinker = StartCoroutine (scenarioBlink(clickedScenario));
		}
	}

	/// <summary>
	/// Refreshes the lock view, reselects the tier's last scenario and plays the shrink-and-grow
	/// animation, unless one is already running.
	/// </summary>
	void tierSwitch() {
		if(!swiping) {
			MS2lockCheck();
			scenarioSelected(PlayerPrefs.GetInt ("LastPressedScenario" + LevelManagement.tier));
			StartCoroutine (scenarioScaling ());
		}
	}

	/// <summary>
	/// Button 1 serves as the reference. All buttons shrink by scaleFactor per second until it is
	/// below 0.01, snap to zero, grow until it passes 0.18, and then snap to the layout scale set
	/// in ArrangeButtons.
	/// </summary>
	IEnumerator scenarioScaling() {
		swiping = true;
		if(scenarioB[1] != null) {
			while(scenarioB[1].transform.localScale.x > 0.01f) {
				for(int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
					scenarioB[i].transform.localScale = new Vector3(scenarioB[i].transform.localScale.x - scaleFactor*Time.deltaTime, scenarioB[i].transform.localScale.y - scaleFactor*Time.deltaTime, 1);
				}
				yield return null;
			}
			for(int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
				scenarioB[i].transform.localScale = Vector3.zero;
			}
			while(scenarioB[1].transform.localScale.x < 0.18f) {
				for(int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
					scenarioB[i].transform.localScale = new Vector3(scenarioB[i].transform.localScale.x + scaleFactor*Time.deltaTime, scenarioB[i].transform.localScale.y + scaleFactor*Time.deltaTime, 1);
				}
				yield return null;
			}
			for(int i=0; i<maxScenarios[LevelManagement.tier]; i++) {
				scenarioB[i].gameObject.transform.localScale = new Vector3(2.176002f, 1.681023f, 0.7471251f);;
			}
		}
		swiping = false;
	}

	/// <summary>
	/// Loads the new scenario's data first, so the four panels shrink with the old text hidden and
	/// grow back with the new text. The final scale of 1.758 is set exactly to cancel any overshoot
	/// from the per-frame steps.
	/// </summary>
	IEnumerator panelScaling() {
		loadScenarioData (LevelManagement.tier, LevelManagement.scenario);
		scaling = true;
		while(stationPanel.transform.localScale.x > 0.01f) {
			stationPanel.transform.localScale = new Vector3(stationPanel.transform.localScale.x - scaleFactor*Time.deltaTime, stationPanel.transform.localScale.y - scaleFactor*Time.deltaTime, 1.758f);
			trainPanel.transform.localScale = new Vector3(trainPanel.transform.localScale.x - scaleFactor*Time.deltaTime, trainPanel.transform.localScale.y - scaleFactor*Time.deltaTime, 1.758f);
			weatherPanel.transform.localScale = new Vector3(weatherPanel.transform.localScale.x - scaleFactor*Time.deltaTime, weatherPanel.transform.localScale.y - scaleFactor*Time.deltaTime, 1.758f);
			timePanel.transform.localScale = new Vector3(timePanel.transform.localScale.x - scaleFactor*Time.deltaTime, timePanel.transform.localScale.y - scaleFactor*Time.deltaTime, 1.758f);
			yield return null;
		}
		stationPanel.transform.localScale = Vector3.zero;
		trainPanel.transform.localScale = Vector3.zero;
		weatherPanel.transform.localScale = Vector3.zero;
		timePanel.transform.localScale = Vector3.zero;
		while(stationPanel.transform.localScale.x < 1.758f) {
			stationPanel.transform.localScale = new Vector3(stationPanel.transform.localScale.x + scaleFactor*Time.deltaTime, stationPanel.transform.localScale.y + scaleFactor*Time.deltaTime, 1.758f);
			trainPanel.transform.localScale = new Vector3(trainPanel.transform.localScale.x + scaleFactor*Time.deltaTime, trainPanel.transform.localScale.y + scaleFactor*Time.deltaTime, 1.758f);
			weatherPanel.transform.localScale = new Vector3(weatherPanel.transform.localScale.x + scaleFactor*Time.deltaTime, weatherPanel.transform.localScale.y + scaleFactor*Time.deltaTime, 1.758f);
			timePanel.transform.localScale = new Vector3(timePanel.transform.localScale.x + scaleFactor*Time.deltaTime, timePanel.transform.localScale.y + scaleFactor*Time.deltaTime, 1.758f);
			yield return null;
		}
		stationPanel.transform.localScale = new Vector3(1.758f, 1.758f, 1.758f);
		trainPanel.transform.localScale = new Vector3(1.758f, 1.758f, 1.758f);
		weatherPanel.transform.localScale = new Vector3(1.758f, 1.758f, 1.758f);
		timePanel.transform.localScale = new Vector3(1.758f, 1.758f, 1.758f);
		scaling = false;
		yield return null;
	}

	/// <summary>
	/// Fills the career info panel for tier a and scenario b. Station names use the scenario's
	/// route and direction 0. The stop count is the distance between the stations, and the scenario
	/// label is 1-based.
	/// </summary>
	void loadScenarioData(int a, int b) {
		CtoValue.text = stationName[LevelManagement.route[a,b], 0, LevelManagement.to [a,b]];
		CfromValue.text = stationName[LevelManagement.route[a,b], 0, LevelManagement.from [a,b]];
		CtimeValue.text = timeNumber[LevelManagement.time[a, b]];
		CstationValue.text = string.Empty + Mathf.Abs (LevelManagement.to [a,b] - LevelManagement.from [a,b]);
		CxpValue.text = string.Empty + LevelManagement.xpPoint [a, b] + " XP";
		CtrainImage.sprite = train [LevelManagement.train [a, b]];
		CweatherImage.sprite = weather [LevelManagement.weather [a, b]];
		CscenarioValue.text = "SCENARIO " + (b + 1);
    }
	
	/// <summary>
	/// Builds the scenario buttons for the current tier, five per row, from the sampleScenario
	/// template. Each button shows its Locked, Playable or Completed child according to the saved
	/// status 0, 1 or 2, and shows its best score.
	/// </summary>
	public void ArrangeButtons()
	{
		float padding = 100;

		float baseSize = 100; float sizeDelta = 100;

		float distanceFactor = -220f;

		float buttonGap = 140;
		
		int y = 5;

		int total = maxScenarios[LevelManagement.tier];

		Vector3 initialPosition = new Vector3 (-500, -275, 0);
		
		int remainder;
		int y1 = y;
		int k = 0;
		int l = 0;

		// For 15 scenarios this gives 3 rows, and the content height below is 850 + (3 - 3) × 235
		// = 850.
		int rowCount = Mathf.CeilToInt(total / y);


		int cHeight = 850 + (rowCount - 3) * 235;
		
		scenarioButtons.GetComponent<RectTransform>().sizeDelta = new Vector2(1390.7f, cHeight);

		for(int i = 0; i < total; i++) {
			scenarioB[i] = Instantiate(sampleButton).GetComponent <Button>();
			scenarioB[i].name = "Scenario " + i;
			scenarioB[i].transform.FindChild ("scenarioText").gameObject.GetComponent <Text>().text = "Scenario " + (i + 1);
			scenarioB[i].GetComponent<RectTransform>().sizeDelta = new Vector2(sizeDelta, baseSize);
			// Each listener captures its own copy of the index; the loop variable i is shared by
			// all iterations.
			int scenarioIndex = i;
			scenarioB[i].onClick.AddListener(() => {
				scenarioSelected(scenarioIndex);
			});
			scenarioB[i].gameObject.transform.SetParent (scenarioButtons.transform);
			scenarioB[i].gameObject.transform.localScale = new Vector3(2.176002f, 1.681023f, 0.7471251f);;
			scenarioB[i].transform.FindChild ("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,0);
			scenarioB[i].transform.FindChild ("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,0);
			scenarioB[i].transform.FindChild ("Completed").transform.FindChild("scoreText").GetComponent<Text>().text = "" + PlayerPrefs.GetInt("BestScoreT" + LevelManagement.tier + "S" + i) + " XP";
			if(PlayerPrefs.GetInt ("Tier" + LevelManagement.tier + "Scenario" + i) == 0) {
				scenarioB[i].transform.FindChild ("Locked").gameObject.SetActive(true);
				scenarioB[i].transform.FindChild ("Completed").gameObject.SetActive(false);
				scenarioB[i].transform.FindChild ("Playable").gameObject.SetActive(false);
			}
			if(PlayerPrefs.GetInt ("Tier" + LevelManagement.tier + "Scenario" + i) == 1) {
				scenarioB[i].transform.FindChild ("Locked").gameObject.SetActive(false);
				scenarioB[i].transform.FindChild ("Completed").gameObject.SetActive(false);
				scenarioB[i].transform.FindChild ("Playable").gameObject.SetActive(true);
			}
			if(PlayerPrefs.GetInt ("Tier" + LevelManagement.tier + "Scenario" + i) == 2) {
				scenarioB[i].transform.FindChild ("Locked").gameObject.SetActive(false);
				scenarioB[i].transform.FindChild ("Completed").gameObject.SetActive(true);
				scenarioB[i].transform.FindChild ("Playable").gameObject.SetActive(false);
			}
		}
		
		// Row j places buttons k up to y in columns l = 0, 1, 2 and so on, at x = -500 + l × 240 +
		// j and y = -275 - 220j. Button 7, for example, is in row 1 and column 2, at (-19, -495).
		// After each row, y moves to the end of the next row, but not past total.
		for(int j = 0; j < rowCount; j++)
		{
			while(k < y) {
				scenarioB[k].GetComponent <RectTransform>().anchoredPosition = new Vector3(initialPosition.x + l * (buttonGap + sizeDelta) + j, initialPosition.y + j * distanceFactor, initialPosition.z);
				k++;
				l++;
			}
			l = 0;
			remainder = total - y;
			if(remainder > y1) {
				y += y1;
			}else {
				y = total;
			}
		}
	}
	/// <summary>
	/// One step per call of a triangle wave: alpha rises by 10 up to 150, stays there one call
	/// while the direction flips, and then falls by 10 back to 0.
	/// </summary>
	void alphaOscillate() {
		if(alphaFlag) {
			if(alpha < 150) {
				alpha += 10;
			}else {
				alphaFlag = false;
			}
		}else{
			if(alpha > 0) {
				alpha -= 10;
			}else {
				alphaFlag = true;
			}
		}
	}
	
	/// <summary>
	/// Pulses the Active overlay of the selected button's visible state once per frame while its
	/// Activated marker is shown. Destroyed Unity objects compare equal to null, so the loop also
	/// ends once the button is destroyed. The overlay is reset to transparent at the end.
	/// </summary>
	IEnumerator scenarioBlink(int i) {
		if(scenarioB[i].gameObject != null) {
			while(scenarioB[i].transform.FindChild("Activated").gameObject.activeInHierarchy) {
				alphaOscillate();
				if(scenarioB[i].transform.FindChild("Playable").gameObject.activeInHierarchy) {
					scenarioB[i].transform.FindChild ("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,alpha);
				}else if(scenarioB[i].transform.FindChild("Completed").gameObject.activeInHierarchy){
					scenarioB[i].transform.FindChild ("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,alpha);
				}
				yield return null;
				if(scenarioB[i].gameObject == null) {
					break;
				}
			}
			scenarioB[i].transform.FindChild ("Playable").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,0);
			scenarioB[i].transform.FindChild ("Completed").transform.FindChild("Active").GetComponent<Image>().color = new Color32(255,255,255,0);
		}
		yield return null;
	}

	/// <summary>
	/// State 1 shows the free-roam light green and any other value shows it red; the state is also
	/// saved.
	/// </summary>
	void frCheck(int state) {
		if(state == 1) {
			freeRoamLight.color = new Color32(44, 216, 30, 255);
		}else {
			freeRoamLight.color = new Color32(244, 5, 5, 255);
		}
		PlayerPrefs.SetInt ("roamCount", state);
	}

	void carCheck(int state) {
		carValue.text = string.Empty + state;
		PlayerPrefs.SetInt ("carQR", state);
	}

	/// <summary>
	/// Car count stays between 1 and 5; carPFunc holds the upper bound.
	/// </summary>
	public void carNFunc() {
		if(carCount != 1) {
			carCount--;
			carCheck(carCount);
		}
	}

	public void carPFunc() {
		if(carCount != 5) {
			carCount++;
			carCheck(carCount);
		}
	}

	public void freeRoamFunc() {
		if(roamCount == 0) {
			roamCount = 1;
		}else {
			roamCount = 0;
		}	
		frCheck(roamCount);
	}

	/// <summary>
	/// Selects the first train of the current page (1, 3, 7 or 12), the reverse of getTrainPage,
	/// and saves it.
	/// </summary>
	void setTrainCount() {
		if(trainPage == 4) {
			trainCount = 12;
		}else if(trainPage == 3) {
			trainCount = 7;
		}else if(trainPage == 2) {
			trainCount = 3;
		}else if(trainPage == 1) {
			trainCount = 1;
		}
		PlayerPrefs.SetInt ("trainQR", trainCount);
		
	}

	/// <summary>
	/// Slides the carousel one page width, 550 units at 550 units per second, so about one second
	/// per page. pos -1 moves it right to show the previous page and any other value moves it left.
	/// It then snaps to the exact target so frame steps leave no drift, and clears QRflag so
	/// another swipe can start.
	/// </summary>
	IEnumerator QRtrainSwitch(int pos) {
		if(pos == -1) {
			while(trainButtonParent.GetComponent<RectTransform>().localPosition.x < origX+550) {
				trainButtonParent.GetComponent<RectTransform>().localPosition = new Vector3(trainButtonParent.GetComponent<RectTransform>().localPosition.x+550*Time.deltaTime,-52,0);
				yield return null;
			}
			trainButtonParent.GetComponent<RectTransform>().localPosition = new Vector3(origX+550,-52,0);
			QRflag = false;
		}else {
			while(trainButtonParent.GetComponent<RectTransform>().localPosition.x > origX-550) {
				trainButtonParent.GetComponent<RectTransform>().localPosition = new Vector3(trainButtonParent.GetComponent<RectTransform>().localPosition.x - 550*Time.deltaTime,-52,0);
				yield return null;
			}
			trainButtonParent.GetComponent<RectTransform>().localPosition = new Vector3(origX-550,-52,0);
			QRflag = false;
		}
		yield return null;
	}

	void weatherCheck(int state) {
		weatherValue.text = SelectLanguage.messageTranslate(weatherName[state]);
		weatherImage.sprite = weather[state];
		PlayerPrefs.SetInt ("weatherQR", state);
	}

	void timeCheck(int state) {
		timeValue.text = SelectLanguage.messageTranslate(timeName[state]);
		PlayerPrefs.SetInt ("timeQR", state);
	}

	/// <summary>
	/// The stop count uses both counters; for example, from 2 to 3 shows "1" with the label STOP,
	/// and any other distance uses STOPS.
	/// </summary>
	void toCheck(int state) {
		stopValue.text = string.Empty + Mathf.Abs(toCount - fromCount);
		if(Mathf.Abs(toCount - fromCount) == 1) {
			stopLabel.text = SelectLanguage.messageTranslate("STOP");
		}else{
			stopLabel.text = SelectLanguage.messageTranslate("STOPS");
		}
		toValue.text = stationName[routeCount,0,state];
		PlayerPrefs.SetInt ("toQR", state);
	}

	void fromCheck(int state) {
		stopValue.text = string.Empty + Mathf.Abs(toCount - fromCount);
		if(Mathf.Abs(toCount - fromCount) == 1) {
			stopLabel.text = SelectLanguage.messageTranslate("STOP");
		}else{
			stopLabel.text = SelectLanguage.messageTranslate("STOPS");
		}
		fromValue.text = stationName[routeCount,0,state];
		PlayerPrefs.SetInt ("fromQR", state);
	}

	public void weatherNFunc() {
		if(weatherCount != 1) {
			weatherCount--;
			weatherCheck(weatherCount);
		}
	}
	
	public void weatherPFunc() {
		if(weatherCount != 5) {
			weatherCount++;
			weatherCheck(weatherCount);
		}
	}
	
	public void timeNFunc() {
		if(timeCount != 1) {
			timeCount--;
			timeCheck(timeCount);
		}
	}
	
	public void timePFunc() {
		if(timeCount != 5) {
			timeCount++;
			timeCheck(timeCount);
		}
	}
	
	
	/// <summary>
	/// Moves the start station down by one within 1 to totalStations and never onto the
	/// destination. If it lands on toCount it steps once more, or back when at the edge. For
	/// example, from 3 with to 2 gives 1; from 2 with to 1 leaves 2.
	/// </summary>
	public void fromNFunc() {
		if(fromCount != 1) {
			fromCount--;
			if(fromCount == toCount) {
				if(fromCount != 1) {
					fromCount--;
				}else {
					fromCount++;
				}
			}
			fromCheck(fromCount);
		}
	}
	
	/// <summary>
	/// Mirror of fromNFunc upward. For example, from 4 with to 5 gives 6; from 5 with to 6 stays 5
	/// because the bound is totalStations.
	/// </summary>
	public void fromPFunc() {
		if(fromCount != totalStations) {
			fromCount++;
			if(fromCount == toCount) {
				if(fromCount != totalStations) {
					fromCount++;
				}else {
					fromCount--;
				}
			}
			fromCheck(fromCount);
		}
	}
	
	/// <summary>
	/// Same rule for the destination moving down, skipping over fromCount.
	/// </summary>
	public void toNFunc() {
		if(toCount != 1) {
			toCount--;
			if(fromCount == toCount) {
				if(toCount != 1) {
					toCount--;
				}else{
					toCount++;
				}
			}
			toCheck(toCount);
		}
	}
	
	
	/// <summary>
	/// Same rule for the destination moving up; for example, to 5 with from 6 stays 5.
	/// </summary>
	public void toPFunc() {
		if(toCount != totalStations) {
			toCount++;
			if(fromCount == toCount) {
				if(toCount != totalStations) {
					toCount++;
				}else {
					toCount--;
				}
			}
			toCheck(toCount);
		}
	}

	/// <summary>
	/// Switches the quick-mode route and saves it. The station labels are reloaded so they show
	/// names from the new route's table, and the route button is highlighted. The lock check runs
	/// again because routeCount has changed.
	/// </summary>
	public void routeInit(int r) {
		routeCount = r ;
		PlayerPrefs.SetInt ("routeQR", routeCount);
		fromCount = PlayerPrefs.GetInt ("fromQR");
		fromCheck (fromCount);
		toCount = PlayerPrefs.GetInt ("toQR");
		toCheck (toCount);
		weatherCheck (weatherCount);
		timeCheck (timeCount);
		for(int i=1; i<route.Length; i++) {
			route[i].gameObject.GetComponent <Image>().color = menuUnsel;
		}

		route[r].gameObject.GetComponent<Image>().color = menuSel;
		tierTitle.text = routeName[r];
		MS4lockCheck();
	}

	/// <summary>
	/// Selects extra train 10 or 11 in the store. Ownership is read from the flag stored under id +
	/// 1, the label reads OWNED or PURCHASE, and only the chosen train button is highlighted.
	/// </summary>
	public void buyAddlTrain(int trainID) {
		selButton = trainID;
		switch(trainID) {
			case 10:
				storeTrainLabel.text = "FRENCH TRAIN 1";
                break;
			case 11:
				storeTrainLabel.text = "FRENCH TRAIN 2";
                break;
        }
		if(PlayerPrefs.GetInt("addlTrain" + (selButton + 1)) == 1) {
			purchaseLabel.text = SelectLanguage.messageTranslate("OWNED");
		}else {
			purchaseLabel.text = SelectLanguage.messageTranslate("PURCHASE");
		}
		for(int i=10; i<storeTrain.Length; i++) {
			storeTrain[i].image.color = menuUnselGrey;
		}
		storeTrain[trainID].GetComponent <Button>().image.color = menuSel;
	}
	
	/// <summary>
	/// Shows the detail page for tier a and makes it the store selection. It counts as owned when a
	/// is not above the unlocked tier.
	/// </summary>
	public void storeRouteFunc(int a) {
		selButton = a;
		storeTierLabel.text = "TIER " + a;
		for(int i=1; i<routePage.Length; i++) {
			routePage[i].SetActive(false);
		}
		routePageBase.SetActive(true);
		routePage[a].SetActive(true);

		if(selButton <= tierUnlocked) {
			purchaseLabel.text = SelectLanguage.messageTranslate("OWNED");
		}else {
			purchaseLabel.text = SelectLanguage.messageTranslate("PURCHASE");
		}

		for(int i=1; i<4; i++) {
			storeRoute[i].GetComponent <Button>().image.color = menuUnsel;
		}
		storeRoute[a].GetComponent <Button>().image.color = menuSel;
	}
	
	
	/// <summary>
	/// Tab 0 lists tiers and tab 1 lists trains; opening the train tab preselects train 11.
	/// </summary>
	public void storeTabFunc(int a) {
		for(int i=0; i<storePage.Length; i++) {
			storeTab[i].image.color = menuUnsel;
			storePage[i].SetActive(false);
		}
		storeTab[a].image.color = menuSel;
		storePage[a].SetActive(true);

		if(a == 1) {
			buyAddlTrain(11);
		}
	}
	
	public void removeAdFunc() {
		PluginManager.buyProductResult += OnPurchased;
		PluginManager.buyProduct("removead");
	}
	
	public void restoreFunc() {
		PluginManager.buyProductResult += OnPurchased;
		PluginManager.restoreProduct();
		Debug.Log ("restore called");
	}
	
	public void closeButton() {
		routePageBase.SetActive(false);
	}

	/// <summary>
	/// Values below 7 show an options page. Values 7 and up run one action, such as the language
	/// menu, rating or external pages, the issue-report email, downloads, the account reset,
	/// leaderboards, achievements or the coming-soon panel. After the one-shot actions 7 to 11
	/// optionState returns to 0, while 12 to 17 keep it so that back returns to options page 0.
	/// </summary>
	public void switchOption(int i) {
        if (comingSoon.activeInHierarchy) {
            comingSoon.SetActive(false);
        }

        optionState = i;
        if (optionState < 7) {
            for (int c = 0; c < optionMenu.Length; c++) {
                optionMenu[c].gameObject.SetActive(false);
            }
            optionMenu[i].gameObject.SetActive(true);
        } else {
            switch (optionState) {
                case 7:
                    showLangSelection();
                    break;
                case 8:
					PluginManager.Analytics(13);
					Application.OpenURL(AdScript.rateIt[AdScript.game]);
                    break;
                case 9:
					PluginManager.Analytics(16);
					Application.OpenURL ("https://www.facebook.com/ExampleTrainStudio");
                    break;
                case 10:
					PluginManager.Analytics(12);
					Application.OpenURL (AdScript.moreGames[AdScript.platform]);
                    break;
                case 11:
					PluginManager.Analytics(11);
					SendEmail(2);
                    break;
                case 12:
					previousState = menuState;
					menuStateCheck (10);
                    break;
                case 13:
                    PluginManager.clearAccount();
                    break;
                case 14:
                    Debug.Log("Settling old scores and displaying them.");
					PluginManager.Analytics(14);
                    // Both totals are submitted before the boards open so they show the latest
                    // values.
                    PluginManager.submitScore(PlayerPrefs.GetInt("totalXPValue"), leaderboardIDs[AdScript.platform, 1]);
                    PluginManager.submitScore(PlayerPrefs.GetInt("playMeterValue"), leaderboardIDs[AdScript.platform, 2]);
                    PluginManager.showLeaderboards();
                    break;
                case 15:
                    Debug.Log("Faking achievements and displaying them.");
					PluginManager.Analytics(15);
                    PluginManager.showAchievements();
                    break;
                case 16:
                    break;
                case 17:
                    for (int c = 0; c < optionMenu.Length; c++) {
                        optionMenu[c].gameObject.SetActive(false);
                    }
                    comingSoon.SetActive(true);
                    break;
                default:
                    break;
            }

            if (optionState == 7 || optionState == 8 || optionState == 9 || optionState == 10 || optionState == 11) { optionState = 0; }
        }
		Canvas.ForceUpdateCanvases();
	}
	
	/// <summary>
	/// Colors a two-button toggle: the button at index i gets the selected color and the other one
	/// dark grey.
	/// </summary>
	void buttonClickDown(Button[] b, int i) {
		if(i == 0) {
			b[0].gameObject.GetComponent<Image>().color = menuSel;
			b[1].gameObject.GetComponent<Image>().color = new Color32(54,54,54,255);
		}else{
			b[1].gameObject.GetComponent<Image>().color = menuSel;
			b[0].gameObject.GetComponent<Image>().color = new Color32(54,54,54,255);
		}
	}

	void optionButtonInit() {

		buttonClickDown (hint, PlayerPrefs.GetInt ("hint"));
		buttonClickDown (autohide, PlayerPrefs.GetInt ("autohide"));
		buttonClickDown (tutorial, PlayerPrefs.GetInt ("tutorial"));
		buttonClickDown (unit, PlayerPrefs.GetInt ("unit"));
		buttonClickDown (braking, PlayerPrefs.GetInt ("braking"));
		buttonClickDown (graphics, PlayerPrefs.GetInt ("graphics"));
		buttonClickDown (playService, PlayerPrefs.GetInt ("playService"));
	}
	
	public void optionToggleHint(int i) {
		PlayerPrefs.SetInt ("hint", i);
		buttonClickDown (hint, i);
	}
	
	public void optionToggleAutohide(int i) {
		PlayerPrefs.SetInt ("autohide", i);
		buttonClickDown (autohide, i);
	}
	
	public void optionToggleTutorial(int i) {
		PlayerPrefs.SetInt ("tutorial", i);
		buttonClickDown (tutorial, i);
	}
	
	public void optionToggleUnit(int i) {
		PlayerPrefs.SetInt ("unit", i);
		buttonClickDown (unit, i);
	}
	
	public void optionToggleBraking(int i) {
		PlayerPrefs.SetInt ("braking", i);
		buttonClickDown (braking, i);
	}
	
	public void optionToggleGraphics(int i) {
		PlayerPrefs.SetInt ("graphics", i);
		buttonClickDown (graphics, i);
	}
	
	/// <summary>
	/// Value 0 connects to the play service unless it is already connected or connecting; any other
	/// value disconnects.
	/// </summary>
	public void optionTogglePlayService(int i) {
		PlayerPrefs.SetInt ("playService", i);
		buttonClickDown (playService, i);
		if(i == 0) {
			if(GooglePlayConnection.State != GPConnectionState.STATE_CONNECTED && GooglePlayConnection.State != GPConnectionState.STATE_CONNECTING) {
				PluginManager.connect();
			}
		} else {
			PluginManager.disconnect();
		}
	}

	/// <summary>
	/// The first call, from Start, loads the saved volumes into the sliders; later calls from the
	/// sliders save them as whole numbers. The labels are updated in both cases.
	/// </summary>
	public void OnSliderChange() {
		if(!sliderFlag) {
			engine.value = PlayerPrefs.GetInt ("engineV");
			master.value = PlayerPrefs.GetInt ("masterV");
			sliderFlag = true;
		}else{
			PlayerPrefs.SetInt ("engineV", (int)engine.value);
			PlayerPrefs.SetInt ("masterV", (int)master.value);
		}
		engineV.text = "" + engine.value;
		masterV.text = "" + master.value;
	}

	/// <summary>
	/// Works like OnSliderChange: the first call loads the eight camera-angle toggles from
	/// "angleisOn" plus the index, and later calls save them as 1 or 0.
	/// </summary>
	public void OnAngleChange() {
		for(int i=0; i<angle.Length; i++) {
			if(!angleFlag) {
				if(PlayerPrefs.GetInt ("angleisOn" + i) == 0) {
					angle[i].isOn = false;
				}else {
					angle[i].isOn = true;
				}
			}else{
				if(angle[i].isOn) {
					PlayerPrefs.SetInt ("angleisOn"+i, 1);
				}else {
					PlayerPrefs.SetInt ("angleisOn"+i, 0);
				}
			}
		}
		angleFlag = true;
	}
	
	public void leaderboardFunc() {
		if(!debriefing) {
			// gameType selects the career XP board (1) or the completed-simulations board (2).
			PluginManager.showLeaderboard(leaderboardIDs[AdScript.platform, gameType]);
		}
	}

	public void penaltyBoxFunc() {
		if(!debriefing) {
			menuStateCheck(8);
		}
	}

	/// <summary>
	/// previousState is set to 7 so that state 7 does not run the XP calculation a second time.
	/// </summary>
	public void penaltyBackFunc() {
		previousState = menuState;
		menuStateCheck(7);
		debriefing = false;
	}
	
	public void showLangSelection() {
		LevelManagement.languageMenu.SetActive (true);
	}
	
	public void hideLangSelection() {
		LevelManagement.languageMenu.SetActive (false);
	}

	/// <summary>
	/// Rating flow: yes to the enjoy prompt leads to the rate prompt, and no leads to the
	/// suggestion prompt, which can open a feedback email.
	/// </summary>
	public void enjoyPopYes() {
		enjoyPop.SetActive(false);
		ratePop.SetActive(true);
	}

	public void enjoyPopNo() {
		enjoyPop.SetActive(false);
		suggestPop.SetActive(true);
	}

	public void suggestPopYes() {
		suggestPop.SetActive(false);
		SendEmail (1);
	}

	public void suggestPopNo() {
		suggestPop.SetActive(false);
	}

	public void ratePopYes() {
		ratePop.SetActive(false);
		Application.OpenURL(AdScript.rateIt[AdScript.game]);
	}

	public void ratePopNo() {
		ratePop.SetActive(false);
	}

	/// <summary>
	/// Opens a mailto link to the support address. Type 1 is a suggestion with the game version and
	/// device; type 2 is an issue report that adds screen aspect, graphics, memory and processor
	/// details.
	/// </summary>
	public static void SendEmail(int a) {
		string email = "support@trainsim.example";

		string mySubject = string.Empty;
		string myBody = string.Empty;

		if(a == 1) {
			mySubject = MyEscapeURL ("Suggestions for Euro Train Simulator");
			myBody = MyEscapeURL ("Game Version: " + AdScript.version + "\nDevice Model: " + SystemInfo.deviceModel + 
			                      "\nDevice OS: " + SystemInfo.operatingSystem + "\n\n\n\n\n\n");
		}
		
		
		if(a == 2) {		
			mySubject = MyEscapeURL ("Reporting Issue in Euro Train Simulator");
			myBody = MyEscapeURL ("Game Version: " + AdScript.version + "\nScreen Resoution: " + Camera.main.aspect + 
			                      "\nDevice Model: " + SystemInfo.deviceModel + "\nDevice OS: " + SystemInfo.operatingSystem + 
			                      "\nGraphics Device Name: " + SystemInfo.graphicsDeviceName + "\nGraphics Memory Size: " + 
			                      SystemInfo.graphicsMemorySize + "\nSystem Memory Size: " + SystemInfo.systemMemorySize + 
			                      "\nProcessor Type: " + SystemInfo.processorType + "\n\n\n\n\n\n");
		}
		Application.OpenURL("mailto:" + email + "?subject=" + mySubject + "&body=" + myBody);
	}

	/// <summary>
	/// Builds an exception report with the trace text s, device details, option settings, and
	/// either the career tier and scenario or the quick-mode counters, depending on gameType.
	/// </summary>
	public static void SendEmail(string s) {
		string email = "support@trainsim.example";

		string mySubject = string.Empty;
		string myBody = string.Empty;

		string gameInfo = string.Empty;
		string playerInfo = string.Empty;
		
		if(gameType == 1) {
			gameInfo = "gameType: Career" + "\ntier: " + Game.tier + "\nscenario: " + Game.scenario;
			playerInfo = "hint: " + PlayerPrefs.GetInt ("hint") + "\nautohide: " + PlayerPrefs.GetInt ("autohide") + 
			             "\ntutorial: " + PlayerPrefs.GetInt ("tutorial") + "\nunit: " + PlayerPrefs.GetInt ("unit") + 
			             "\ngraphics: " + PlayerPrefs.GetInt ("graphics") + "\nbraking: " + PlayerPrefs.GetInt ("braking");
	}else  {
			gameInfo = "gameType: Quick Mode" + "\nroute: " + routeCount + 
				"\nfrom: " + fromCount + "\nto: " + toCount +
				"\ntrain: " + trainCount + "\nweather: " + weatherCount +
				"\ntime: " + timeCount + "\ncompartments: " + carCount;
			playerInfo = "hint: " + PlayerPrefs.GetInt ("hint") + "\nautohide: " + PlayerPrefs.GetInt ("autohide") + 
			             "\ntutorial: " + PlayerPrefs.GetInt ("tutorial") + "\nunit: " + PlayerPrefs.GetInt ("unit") + 
			             "\ngraphics: " + PlayerPrefs.GetInt ("graphics") + "\nbraking: " + PlayerPrefs.GetInt ("braking") +
			             "\nroamCount: " + PlayerPrefs.GetInt ("roamCount") + "\ncarQR: " + PlayerPrefs.GetInt ("carQR");

		}
		
		mySubject = MyEscapeURL ("Exception in Euro Train Simulator");
		myBody = MyEscapeURL ("Game Version: " + AdScript.version + "\nScreen Resoution: " + Screen.currentResolution + 
		                      "\nDevice Model: " + SystemInfo.deviceModel + "\nDevice OS: " + SystemInfo.operatingSystem + 
		                      "\nGraphics Device Name: " + SystemInfo.graphicsDeviceName + "\nGraphics Memory Size: " + 
		                      SystemInfo.graphicsMemorySize + "\nSystem Memory Size: " + SystemInfo.systemMemorySize +
		                      "\nProcessor Type: " + SystemInfo.processorType + "\n\n\n\n\n\n" + 
		                      "Exception: " +s + "\n\n\n\n\n\n" + 
		                      "Player Setting Info: " + playerInfo + "\n\n\n\n\n\n" +  
		                      "Game Setting Info: " + gameInfo);
		Application.OpenURL("mailto:" + email + "?subject=" + mySubject + "&body=" + myBody);
	}
	
	public static string MyEscapeURL(string url) {
		string returnValue = WWW.EscapeURL(url);
		returnValue = returnValue.Replace("+", "%20");
		return returnValue;
	}

	public void deleteAssetFunc() {
		Debug.Log("deleting");
		localAssetsManager.deleteAssetFunc();
		localAssetsManager.deleteAssets.SetActive(false);
		menuStateCheck(10);
	}

	/// <summary>
	/// Keeps the highest score per tier and scenario; ArrangeButtons shows it on the Completed
	/// button.
	/// </summary>
	void saveScore(int score) {
		if(score > PlayerPrefs.GetInt("BestScoreT" + LevelManagement.tier + "S" + LevelManagement.scenario)) {
			PlayerPrefs.SetInt("BestScoreT" + LevelManagement.tier + "S" + LevelManagement.scenario, score);
		}
	}

	/// <summary>
	/// Plays the debriefing after a run. It sets up the career XP circle or the quick-mode play
	/// circle, works out the score parts from the run's Game data and reveals them 0.3 s apart. On
	/// success it saves the result, then hands the total to the matching meter coroutine.
	/// </summary>
	IEnumerator xpValueCalculation() {
		if(gameType == 1) {
			previousTotal = PlayerPrefs.GetInt ("previousTotal");
			careerLevel = PlayerPrefs.GetInt("careerLevel");
			difference = 0;

			xpMeter.SetActive(true);
			playMeter.SetActive(false);
			xpMeterLevValue.text = string.Empty + careerLevel;
			circleOldMax = MaxXPperLevel[careerLevel];
			circleNewMax = MaxXPperLevel[careerLevel + 1];
			circleNew.fillAmount = 0f;
			circleOldCurrent = previousTotal;
			circleOld.fillAmount = Remap (circleOldCurrent, 0, circleOldMax, 0f, 1f);

			// XP still needed for the next level; for example, level 12 with 350 of 500 leaves
			// 150.
			difference = circleOldMax - circleOldCurrent;
		}else{
			xpMeter.SetActive(false);
			playMeter.SetActive(true);
			playMeterValue.text = string.Empty + PlayerPrefs.GetInt("playMeterValue");
			playCircle.fillAmount = 0f;
		}

		scenarioValue.text = string.Empty;
		timelinessValue.text = string.Empty;
		accuracyValue.text = string.Empty;
		finishValue.text = string.Empty;
		penaltyValue.text = string.Empty;
		tXPValue.text = string.Empty;
		int totalStops = 0;
		int firstStop = 0;
		int lastStop = 0;
		totalStops = Game.totalStation;
		firstStop = Game.startingStation;
		lastStop = Game.endingStation;
		int stationCount = Game.stCount;
		// Only stations after the starting one, up to the last, count toward timeliness and
		// accuracy.
		for(int i=firstStop + 1; i<=lastStop; i++) {
			timeliScore +=  Game.completionManager.timeliness[i];
			accuracyScore += Game.completionManager.accuracy[i];
		}
		if(Game.completionManager.stoppedOnce) {
			// Share of the stops actually reached, counted only if the train stopped at least
			// once. For example, 5 total stops, start 0, stCount 3 and not at the final station
			// gives 100 × (3 - 0 - 1) / 5 = 40.
			scenarioScore = (100 * (stationCount - firstStop - (Game.completionManager.finalStation ? 0 : 1))) / (totalStops);
		}else {
			scenarioScore = 0;
		}

		if(Game.completionManager.successState == 1) {
			finishScore = 100;
		}else {
			finishScore = 0;
		}

		yield return new WaitForSeconds(0.3f);
		scenarioValue.text = string.Empty + scenarioScore;
		yield return new WaitForSeconds(0.3f);
		finishValue.text = string.Empty + finishScore;
		
		yield return new WaitForSeconds(0.3f);
		// Timeliness and accuracy become per-stop averages using integer division.
		timelinessValue.text = string.Empty + (timeliScore = timeliScore / totalStops);
		yield return new WaitForSeconds(0.3f);
		accuracyValue.text = string.Empty + (accuracyScore = accuracyScore / totalStops);
		yield return new WaitForSeconds(0.3f);

		penaltyScore = Game.penaltyManager.totalPenalty;
		penaltyValue.text = string.Empty + penaltyScore;
		speedValue.text = string.Empty + Game.penaltyManager.speedP;
		signalValue.text = string.Empty + Game.penaltyManager.signalP;
		stationValue.text = string.Empty + Game.penaltyManager.stationP;
		emBrakeValue.text = string.Empty + Game.penaltyManager.brakeP;

		// Shown per penalty type as count times 10, 30, 50 or 20 points; the amount subtracted
		// comes from totalPenalty.
		speedTotal.text = string.Empty + Game.penaltyManager.speedP * 10;
		signalTotal.text = string.Empty + Game.penaltyManager.signalP * 30;
		stationTotal.text = string.Empty + Game.penaltyManager.stationP * 50;
		emBrakeTotal.text = string.Empty + Game.penaltyManager.brakeP * 20;

		yield return new WaitForSeconds(0.5f);

		totalScore = scenarioScore + finishScore + timeliScore + accuracyScore - penaltyScore;

		// Only a successful run (successState 1) is saved, added to the running XP total,
		// submitted and marked completed.
		if(Game.completionManager.successState == 1) {
			saveScore(totalScore);
			PlayerPrefs.SetInt ("totalXPValue", (PlayerPrefs.GetInt ("totalXPValue") + totalScore));
			if(gameType == 1) {
				//career
				PluginManager.submitScore (PlayerPrefs.GetInt ("totalXPValue"), leaderboardIDs[AdScript.platform, gameType]);
				completeScenario(LevelManagement.tier, LevelManagement.scenario);
			}else {
				//challenge: playMeterCalculation adds this run to the count after the submit
				PluginManager.submitScore(PlayerPrefs.GetInt("playMeterValue") + 1, leaderboardIDs[AdScript.platform, gameType]);
			}
		}
		tXPValue.text = string.Empty + totalScore;
		// A negative total is shown briefly and then set to 0, so the meters never go backward.
		if(totalScore < 0) {
			yield return new WaitForSeconds(0.3f);
			totalScore = 0;
			tXPValue.text = string.Empty + totalScore;
		}

		yield return new WaitForSeconds(0.3f);

		if(gameType == 1) {
			StartCoroutine (xpMeterCalculation(totalScore));
		}else{
			StartCoroutine (playMeterCalculation());
		}
		yield return null;
	}

	/// <summary>
	/// On success the play circle fills by 0.01 per frame (about 100 frames) and the completed
	/// count goes up by one and is saved. An interstitial is shown when ads are on, then debriefing
	/// is cleared so the buttons work again.
	/// </summary>
	IEnumerator playMeterCalculation() {
		if(Game.completionManager.successState == 1) {
			int pp = PlayerPrefs.GetInt("playMeterValue");
			float i = 0;
			while(i < 1) {
				i += 0.01f;
				playCircle.fillAmount = i;
				yield return null;
			}
			playCircle.fillAmount = 1f;
			pp++;
			playMeterValue.text = string.Empty + pp;
			PlayerPrefs.SetInt ("playMeterValue", pp);
			yield return new WaitForSeconds(0.1f);
		}
		if(PlayerPrefs.GetInt("showAd") == 1) {
			adObject.ShowInterstitial();
		}
		debriefing = false;
		yield return null;
	}

	/// <summary>
	/// Moves a circle's fill by 2 XP per frame from current to target, out of max, then snaps to
	/// the exact target; 150 XP takes 75 frames. lerping lets callers wait for the end.
	/// </summary>
	IEnumerator lerpMeter(Image circle, float current, float target, float max) {
		lerping = true;
		while(current < target) {
			current += 2f;
			circle.fillAmount = Remap(current, 0f, max, 0f, 1f);
			yield return null;
		}
		circle.fillAmount = Remap(target, 0f, max, 0f, 1f);
		lerping = false;
	}
	
	/// <summary>
	/// If the gain is smaller than the XP still needed, the old circle fills up and the new total
	/// is saved at once. Otherwise the old circle fills to full, the level goes up by one, and the
	/// new circle fills with the overflow against the next level's max. For example, 350 of 500
	/// plus 230 XP gives level +1 and 80 XP carried over. The code raises at most one level per
	/// run.
	/// </summary>
	IEnumerator xpMeterCalculation(int newTotal) {
		if(newTotal < difference) {
			StartCoroutine(lerpMeter(circleOld,circleOldCurrent, circleOldCurrent+newTotal, circleOldMax));
			circleOldCurrent += newTotal;
			PlayerPrefs.SetInt ("previousTotal", circleOldCurrent);
		}else {
			overflow = newTotal - difference;
			StartCoroutine(lerpMeter(circleOld, circleOldCurrent, circleOldMax, circleOldMax));
			while(lerping) {
				yield return null;
			}
			careerLevel ++;
			xpMeterLevValue.text = string.Empty + careerLevel;
			circleOld.fillAmount = 0;
			StartCoroutine(lerpMeter(circleNew, 0, overflow, circleNewMax));
			PlayerPrefs.SetInt ("previousTotal", overflow);
			while(lerping) {
				yield return null;
			}
			yield return new WaitForSeconds(0.5f);
		}
		PlayerPrefs.SetInt ("careerLevel", careerLevel);
		unlockTier ();
		yield return new WaitForSeconds(0.1f);
		if(PlayerPrefs.GetInt("showAd") == 1) {
			adObject.ShowInterstitial();
		}
		debriefing = false;
		yield return null;
	}
	
	/// <summary>
	/// Static so the purchase callback can call it. For the current top tier it looks at scenarios
	/// 10 to 14 of the tier below: if any of them is playable or completed, the next tier unlocks.
	/// The break and the else-if allow one tier per call. It then refreshes tierUnlocked, the
	/// quick-mode train count and the route and tier lock visuals.
	/// </summary>
	public static void unlockTier() {
		for(int i=10; i<15; i++) {
			if(PlayerPrefs.GetInt ("tierUnlocked") == 1) {
				Debug.Log ("2");
				if(PlayerPrefs.GetInt ("Tier0Scenario" + i) == 1 || PlayerPrefs.GetInt("Tier0Scenario" + i) == 2) {
					Debug.Log ("3");
					PlayerPrefs.SetInt ("tierUnlocked", 2);
					PluginManager.showMessage("TIER 2 UNLOCKED","You have unlocked TIER 2 of Euro Train Simulator.");
					Debug.Log ("You have successfully unlocked TIER 2 of Euro Train Simulator");
					break;
				}
				
			}else if(PlayerPrefs.GetInt ("tierUnlocked") == 2) {
				if(PlayerPrefs.GetInt ("Tier1Scenario" + i) == 1 || PlayerPrefs.GetInt("Tier1Scenario" + i) == 2) {
					PlayerPrefs.SetInt ("tierUnlocked", 3);
					PluginManager.showMessage("TIER 3 UNLOCKED","You have unlocked TIER 3 of Euro Train Simulator.");
					Debug.Log ("You have successfully unlocked TIER 3 of Euro Train Simulator");
					break;
				}
			}
		}

		tierUnlocked = PlayerPrefs.GetInt("tierUnlocked");
		QRtrainsUnlocked = LevelManagement.QRtrainsPerTier[tierUnlocked];
		for(int i=2 ; i <= 3 ; i ++) {
			QRrouteLock[i].gameObject.SetActive(false);
			if(i > tierUnlocked) {
				QRrouteLock[i].gameObject.SetActive(true);
			}
		}
		for(int i=1 ; i<tierUnImage.Length ; i++) {
			tierUnImage[i].SetActive(true);
			if(i > tierUnlocked) {
				tierUnImage[i].SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// A scenario is marked completed (2) only once. unlockScenario then starts from that index,
	/// which is no longer 0, so it moves on to the following ones.
	/// </summary>
	void completeScenario(int tier, int scenario) {
		if(PlayerPrefs.GetInt ("Tier" + tier + "Scenario" + scenario) != 2) {
			PlayerPrefs.SetInt ("Tier" + tier + "Scenario" + scenario, 2);
			unlockScenario(tier, scenario);
		}
	}

	/// <summary>
	/// Walks forward from index j to the first locked scenario and makes it playable, stopping at
	/// index 14. For example, completing 3 while 4 is already completed and 5 is locked makes 5
	/// playable.
	/// </summary>
	void unlockScenario(int i, int j) {
		if(PlayerPrefs.GetInt ("Tier" + i + "Scenario" + j) == 0) {
			PlayerPrefs.SetInt("Tier" + i + "Scenario" + j, 1);
		}else{
			if(j < 14) {
				j++;
				unlockScenario(i, j);
			}
		}
	}
}
