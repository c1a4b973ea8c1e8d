/*
 * On Start, writes default PlayerPrefs in run-once blocks, fills static scenario tables that other
 * scripts read, hides the loading plane and starts PluginManager.PrimaryInit. A static coroutine
 * spins the loading icon for as long as loadingFlag stays true.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManagement : MonoBehaviour
{

	public static int tier;
	public static int scenario;

	/// <summary>
	/// These tables are filled in Start, so they are null until a LevelManagement has started. Each
	/// two-dimensional table has 3 rows and 15 columns, which matches the Tier0..2 Scenario0..14
	/// keys seeded in Start.
	/// </summary>
	public static int[] QRtrainsPerTier;
	public static int[,] carCount;
	public static int[,] train;
	public static int[,] route;
	public static int[,] spline;
	public static int[,] from;
	public static int[,] to;
	public static int[,] weather;
	public static int[,] time;
    public static int[,] xpPoint;

    public static GameObject loading;
	public static GameObject languageMenu;
    public static GameObject loadingPlane;
	/// <summary>
	/// Shared with rotateLoading: the spinner keeps turning until other code sets this to false,
	/// and nothing here sets it back to true.
	/// </summary>
	public static bool loadingFlag = true;

    public static bool initFlag = true;

    void Start()
	{
		languageMenu = GameObject.Find ("LanguageMenu");

		// Each initPrefsN key guards one block of defaults, and a block runs only when its key is
		// absent. A device that has already run earlier blocks still gets the keys from later
		// blocks, and its existing values are not reset. On a first run, scenarios 0 to 2 of each
		// of the three tiers start at 1 and scenarios 3 to 14 start at 0.
		if (!PlayerPrefs.HasKey ("initPrefs")) {
			PlayerPrefs.SetInt ("initPrefs", 1);
			PlayerPrefs.SetInt ("tierUnlocked", 1);
			PlayerPrefs.SetInt ("trainQR", 1);
			PlayerPrefs.SetInt ("routeQR", 1);
			PlayerPrefs.SetInt ("fromQR", 1);
			PlayerPrefs.SetInt ("toQR", 2);
			PlayerPrefs.SetInt ("timeQR", 1);
			PlayerPrefs.SetInt ("showAd", 1);
			PlayerPrefs.SetInt ("weatherQR", 1);
			PlayerPrefs.SetInt ("ListenerVolume", 1);
			PlayerPrefs.SetInt ("helpCounter", 0);
			PlayerPrefs.SetInt ("playMeterValue", 0);
            PlayerPrefs.SetInt("totalXPValue", 0);
            for (int i = 0; i < 3; i++) {
				for(int j = 0; j < 3; j++){
					PlayerPrefs.SetInt ("Tier" + i + "Scenario" + j, 1);
				}
				for(int j = 3; j < 15; j++){
					PlayerPrefs.SetInt ("Tier" + i + "Scenario" + j, 0);
				}
			}
		}
		if (!PlayerPrefs.HasKey ("initPrefs2")) {
			PlayerPrefs.SetInt ("initPrefs2", 1);
			PlayerPrefs.SetInt ("carQR", 3);
		}
		if (!PlayerPrefs.HasKey ("initPrefs4")) {
			PlayerPrefs.SetInt ("initPrefs4", 1);
			PlayerPrefs.SetInt ("engineV", 5);
			PlayerPrefs.SetInt ("masterV", 10);
			PlayerPrefs.SetInt ("roamCount", 0);
			for (int i = 0; i < 7; i++) {
				PlayerPrefs.SetInt ("angleisOn" + i, 1);
			}
			PlayerPrefs.SetInt ("detail", 0);
			PlayerPrefs.SetInt ("shadow", 0);
			PlayerPrefs.SetInt ("hint", 1);
			PlayerPrefs.SetInt ("autohide", 0);
			PlayerPrefs.SetInt ("tutorial", 0);
			PlayerPrefs.SetInt ("unit", 1);
			PlayerPrefs.SetInt ("braking", 1);
		}
		// The language menu stays visible only on the run that first writes initPrefs5; on every
		// later run it is hidden.
		if (!PlayerPrefs.HasKey ("initPrefs5")) {
			PlayerPrefs.SetInt ("initPrefs5", 1);
			PlayerPrefs.SetInt ("maxPeople", 12);
			PlayerPrefs.SetString ("Language", "English");
		} else {
			languageMenu.SetActive (false);
		}
		if (!PlayerPrefs.HasKey ("initPrefs6")) {
			PlayerPrefs.SetInt ("initPrefs6", 1);
			PlayerPrefs.SetInt ("graphics", 0);
			PlayerPrefs.SetInt ("playService", 1);
		}
		if (!PlayerPrefs.HasKey ("initPrefs7")) {
			PlayerPrefs.SetInt ("initPrefs7", 1);
			PlayerPrefs.SetInt ("braking", 1);
		}
		if (!PlayerPrefs.HasKey ("initPrefs8")) {
			PlayerPrefs.SetInt ("initPrefs8", 1);
			PlayerPrefs.SetInt ("addlTrain13", 1);
		}
		if (!PlayerPrefs.HasKey ("initPrefs9")) {
			PlayerPrefs.SetInt ("initPrefs9", 1);
			PlayerPrefs.SetInt ("angleisOn7", 1);
		}
		if (!PlayerPrefs.HasKey ("initPrefs10")) {
			PlayerPrefs.SetInt ("initPrefs10", 1);
			PlayerPrefs.SetInt ("graphicDefault", 0);
		}


		QRtrainsPerTier = new int[4] { 0, 2, 4, 5};

		carCount = new int[,] {
			{ 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3},
			{ 3, 3, 1, 3, 3, 3, 1, 3, 3, 3, 1, 3, 3, 3, 1},
			{ 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3},
		};

		train = new int[,]{
			{ 1, 2, 1, 1, 2, 2, 1, 2, 1, 1, 2, 1, 1, 2, 2},
			{ 4, 5, 6, 3, 4, 5, 6, 3, 4, 5, 6, 3, 4, 5, 6},
			{ 7, 8, 9, 10, 11, 7, 8, 9, 10, 11, 7, 8, 9, 10, 11},
		};

		route = new int[,]{
			{ 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1},
			{ 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2},
			{ 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3},
		};

		spline = new int[,]{
			{ 0, 1, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 0, 1},
			{ 0, 1, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 0, 1},
			{ 0, 1, 0, 0, 1, 0, 1, 0, 0, 0, 1, 1, 0, 0, 1},
		};

		from = new int[,]{
			{ 1, 2, 1, 2, 3, 2, 4, 2, 3, 3, 4, 5, 1, 1, 6},
			{ 1, 2, 1, 2, 3, 2, 4, 2, 3, 3, 4, 5, 1, 1, 6},
			{ 1, 2, 1, 2, 3, 2, 4, 2, 3, 3, 4, 5, 1, 1, 6},
		};

		to = new int[,]{
			{ 2, 1, 3, 3, 1, 4, 1, 5, 5, 6, 2, 2, 5, 6, 1},
			{ 2, 1, 3, 3, 1, 4, 1, 5, 5, 6, 2, 2, 5, 6, 1},
			{ 2, 1, 3, 3, 1, 4, 1, 5, 5, 6, 2, 2, 5, 6, 1},
		};

		weather = new int[,]{
			{ 1, 2, 3, 4, 1, 2, 3, 5, 1, 2, 1, 1, 5, 3, 4},
			{ 1, 2, 3, 4, 1, 2, 3, 5, 1, 2, 1, 1, 5 ,3, 4},
			{ 1, 2, 3, 4, 1, 2, 3, 5, 1, 2, 1, 1, 5, 3, 4},
		};

		time = new int[,]{
			{ 1, 4, 3, 2, 5, 3, 1, 4, 3, 2, 4, 2, 1 ,5, 3},
			{ 1, 4, 3, 2, 5, 3, 1, 4, 3, 2, 4, 2, 1 ,5, 3},
			{ 1, 4, 3, 2, 5, 3, 1, 4, 3, 2, 4, 2, 1 ,5, 3},
		};

        xpPoint = new int[,]{
            { 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400},
            { 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400, 400},
            { 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000, 1000},
        };


        loading = GameObject.Find ("GPSloading");
		loadingPlane = GameObject.Find ("loadingPlane");
		loadingPlane.SetActive (false);

		// playService starts at 1 from the initPrefs6 block, so by default PrimaryInit receives
		// false.
		if(PlayerPrefs.GetInt("playService") == 0){
			StartCoroutine(PluginManager.PrimaryInit(true));
		}else{
			StartCoroutine(PluginManager.PrimaryInit(false));
		}


    }

	public void rotate()
	{
		StartCoroutine (rotateLoading ());
	}

    /// <summary>
    /// Turns the loading object 5 degrees about z each frame, in the negative direction, so the
    /// speed depends on frame rate: at 60 frames per second that is 300 degrees per second. It
    /// needs loading to have been found in Start, and it ends on the frame after loadingFlag
    /// becomes false.
    /// </summary>
    public static IEnumerator rotateLoading()
	{
		float rotZ = 0;
		while (loadingFlag) {
			loading.transform.eulerAngles = new Vector3(0, 0, rotZ);
			rotZ -=  5;
			yield return null;
		}
		yield return null;
	}
}
