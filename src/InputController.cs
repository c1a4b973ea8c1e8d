/*
 * Drives the in-game HUD. Initialize looks up the HUD's texts and panels by name, seeds and hides
 * most of them, fits the layout to the main camera's aspect ratio, and sets initialized only at
 * the end. Update polls Escape for pausing and, once initialized, copies speed and limit from
 * Game.throttleManager into the texts every frame. pauseCall freezes time and mutes audio while
 * remembering which objects were visible, so resuming restores exactly those. exitToMenu and
 * setFreeRoamActive are separate entry points, for leaving the level and for switching the HUD to
 * free roam.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;

public class InputController: MonoBehaviour
{
	public Camera CameraHUD;
	public GameObject buttonRegion;
	public GameObject TextMenu;
	public GameObject distanceLabelPack;
	public GameObject limitLabelPack;

	public GameObject loadingMenu;
    public GameObject freeRoamExit;

	public Text limitDistanceText;	
	public Text nextLimitText;
	public Text distanceText;
	public Text signalText;
	public Text timeText;
    public Text adTimeText;

	public Text accText;
    public Text loadingText;

	/// <summary>
	/// Set only as the last step of Initialize, so any exception there leaves it false and keeps
	/// both the text refresh in Update and pauseCall inert.
	/// </summary>
	public bool initialized = false;
    GameObject textBottom;
    GameObject PauseMenu;

    public int aspectRatio = 0;

	Text trainSpeedText;
	Text currentLimitText;
	public AutoHide autoHide;

	/// <summary>
	/// Visibility snapshot written by pauseCall when pausing and read when resuming: fr is the
	/// free-roam exit, db the cabin door button, br the button region, gm the HUD camera, tm the
	/// text region and rb the reverse button.
	/// </summary>
	bool fr = false;
	bool db = false;
	bool br = false;
	bool gm = false;
	bool tm = false;
	bool rb = false;

	/// <summary>
	/// Meant to run once, because GameObject.Find only returns active objects and this method
	/// deactivates several of the objects it looks up. Any exception goes to
	/// PluginManager.handleException as a stack trace only.
	/// </summary>
	public void Initialize(){
        try
        {
            CameraHUD = GameObject.Find("Camera HUD").GetComponent<Camera>();
            distanceLabelPack = GameObject.Find("nextStationLabel");
            limitLabelPack = GameObject.Find("speedLimitLabel");

            // signalDisplay is called with true here, before signalText is looked up, and with
            // false again after all lookups are done.
            Game.signalManager.signalDisplay(true);

            signalText = GameObject.Find("signalText").GetComponent<Text>();
            signalText.text = "0";
            distanceText = GameObject.Find("distanceText").GetComponent<Text>();
            distanceText.text = "0";
            timeText = GameObject.Find("timeText").GetComponent<Text>();
            timeText.text = "0";
            adTimeText = GameObject.Find("adTimeText").GetComponent<Text>();
            adTimeText.gameObject.SetActive(false);
            timeText.gameObject.SetActive(false);

            trainSpeedText = GameObject.Find("trainSpeedText").GetComponent<Text>();
            trainSpeedText.text = "0.0";



            currentLimitText = GameObject.Find("currentSpeedLimit").GetComponent<Text>();
            currentLimitText.text = "0";
            limitDistanceText = GameObject.Find("limitDistanceText").GetComponent<Text>();
            limitDistanceText.text = "0";
            nextLimitText = GameObject.Find("nextLimitText").GetComponent<Text>();
            nextLimitText.text = "0";

            limitDistanceText.gameObject.SetActive(false);
            accText = GameObject.Find("accText").GetComponent<Text>();
            accText.text = "0%";

            currentLimitText.gameObject.transform.localScale = new Vector3(0.3284476f, 3.818934f, 5.382308f);
            distanceText.gameObject.transform.localScale = new Vector3(0.3284476f, 3.818934f, 5.382308f);
            limitDistanceText.gameObject.transform.localScale = new Vector3(0.3284476f, 3.818934f, 5.382308f);
            textBottom = GameObject.Find("textBottom");

            // Each panel is found while it is still active and only then deactivated; in the
            // reverse order Find would return null and the next call would throw.
            buttonRegion = GameObject.Find("ButtonRegion");
            buttonRegion.SetActive(false);
            autoHide = buttonRegion.GetComponent<AutoHide>();
            autoHide.Initialize();
            TextMenu = GameObject.Find("textRegion");
            TextMenu.SetActive(false);
            freeRoamExit = GameObject.Find("freeRoamExit");
            freeRoamExit.SetActive(false);

            PauseMenu = GameObject.Find("PauseMenu");
            PauseMenu.SetActive(false);
            CameraHUD.gameObject.SetActive(false);

            Game.cabinManager.doorFunction();
            Game.signalManager.signalDisplay(false);

            // Runs last because it uses CameraHUD, timeText and textBottom, which are all assigned
            // above.
            aspectRatioInit();
            initialized = true;
        }
        catch (Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
	}

    /// <summary>
    /// Chooses one of seven layouts from the main camera's width-to-height ratio. The tests run in
    /// ascending order, so each branch covers the range from the previous threshold up to its own.
    /// For example, 4:3 gives 1.333 and takes the below-1.34 branch with orthographic size 4.0,
    /// 16:9 gives about 1.778 and takes the below-1.78 branch with size 3.0, and 2:1 falls through
    /// to the last branch with size 2.8.
    /// </summary>
    void aspectRatioInit()
    {
        float ratio = Game.cameraManager.mainCamera.aspect;
        if (ratio < 1.26f)
        {
            CameraHUD.orthographicSize = 4.3f;
            timeText.rectTransform.anchoredPosition = new Vector3(297f, 4402f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -580f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 678, 34);
        } 
        else if (ratio < 1.34f)
        {
            CameraHUD.orthographicSize = 4.0f;
            timeText.rectTransform.anchoredPosition = new Vector3(297f, 4402f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -580f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 457, 34);
        }
        else if(ratio < 1.51f)
        {
            CameraHUD.orthographicSize = 3.55f;
            timeText.rectTransform.anchoredPosition = new Vector3(297f, 4142f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -146f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 457, 34);
        }
        else if(ratio < 1.61f)
        {
            CameraHUD.orthographicSize = 3.33f;
            timeText.rectTransform.anchoredPosition = new Vector3(297f, 3996f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, -44f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 457, 34);
        }
        else if(ratio < 1.71f)
        {
            CameraHUD.orthographicSize = 3.15f;
            timeText.rectTransform.anchoredPosition = new Vector3(290f, 3758f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 160f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 457, 34);
        }
        else if(ratio < 1.78f)
        {
            CameraHUD.orthographicSize = 3.0f;
            timeText.rectTransform.anchoredPosition = new Vector3(290f, 3758f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 160f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 457, 34);
        }
        else
        {
            CameraHUD.orthographicSize = 2.8f;
            timeText.rectTransform.anchoredPosition = new Vector3(290f, 3606f, 0f);
            textBottom.GetComponent<RectTransform>().anchoredPosition = new Vector3(0f, 218f, 0f);
            Game.cabinManager.pause.transform.localPosition = new Vector3(-882, 422, 34);
        }
    }

    /// <summary>
    /// Uses Time.timeScale as the pause state. Exactly 1 pauses, exactly 0 resumes, and any other
    /// value does nothing. The method has no effect until Initialize has succeeded.
    /// </summary>
    public void pauseCall()
    {
        try
        {
            if (initialized)
            {
                if (Time.timeScale == 1f)
                {
                    // The snapshot has to be taken before the SetActive(false) calls below.
                    // Otherwise every flag would read false and nothing would reappear on resume.
                    gm = CameraHUD.gameObject.activeInHierarchy;
                    tm = TextMenu.activeInHierarchy;
                    fr = freeRoamExit.activeInHierarchy;
                    db = Game.cabinManager.doorB.gameObject.activeInHierarchy;
                    rb = Game.cabinManager.reverseB.gameObject.activeInHierarchy;
                    br = buttonRegion.activeInHierarchy;
                    Time.timeScale = 0;
                    CameraHUD.gameObject.SetActive(false);
                    TextMenu.SetActive(false);
                    buttonRegion.SetActive(false);
                    freeRoamExit.SetActive(false);
                    Game.cabinManager.doorB.gameObject.SetActive(false);
                    Game.cabinManager.reverseB.gameObject.SetActive(false);
                    PauseMenu.SetActive(true);
                    // Mutes all audio through the global listener. Resume and exitToMenu set it
                    // back from Game.soundManager.masterVolume, not from a saved value.
                    AudioListener.volume = 0;
                }
                else if (Time.timeScale == 0)
                {
                    Time.timeScale = 1;
                    // Only objects that were active at pause time are re-enabled, so anything
                    // hidden before the pause stays hidden.
                    if (gm)
                    {
                        CameraHUD.gameObject.SetActive(true);
                    }
                    if (tm)
                    {
                        TextMenu.SetActive(true);
                    }
                    if (fr)
                    {
                        freeRoamExit.SetActive(true);
                    }
                    if (db)
                    {
                        Game.cabinManager.doorB.gameObject.SetActive(true);
                    }
                    if (br)
                    {
                        buttonRegion.SetActive(true);
                    }
                    if (rb)
                    {
                        Game.cabinManager.reverseB.gameObject.SetActive(true);
                    }
                    PauseMenu.SetActive(false);
                    AudioListener.volume = Game.soundManager.masterVolume;
                }
            }
        }
        catch (Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
	}

    void Update()
    {
        try
        {
            // Escape is tested before the initialized check, but pauseCall checks initialized
            // itself, so a key press before initialization does nothing.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                pauseCall();
            }

            if (initialized)
            {
                trainSpeedText.text = "" + Game.throttleManager.speed;
                currentLimitText.text = "" + Game.throttleManager.limit;
                if (!Game.freeRoamActive)
                {
                    // Outside free roam the speed text switches between amber (255,207,0) and red
                    // as speed crosses the limit. Each swap happens only from the other of these
                    // two colors, so a text that has any other color is left unchanged.
                    if (Game.throttleManager.speed > Game.throttleManager.limit)
                    {
                        if (trainSpeedText.color == new Color32(255, 207, 000, 255))
                        {
                            trainSpeedText.color = new Color32(255, 000, 000, 255);
                        }
                    }
                    else
                    {
                        if (trainSpeedText.color == new Color32(255, 000, 000, 255))
                        {
                            trainSpeedText.color = new Color32(255, 207, 000, 255);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Resets timeScale to 1 and restores the listener volume before loading MainMenu, so leaving
    /// from the pause menu does not carry a frozen, muted state into the menu. An interstitial ad
    /// is shown first only when the showAd preference is 1.
    /// </summary>
    public void exitToMenu()
    {
		loadingMenu.SetActive(true);
        if(PlayerPrefs.GetInt ("showAd") == 1){
			MenuScript.adObject.ShowInterstitial ();
		}
		AudioListener.volume = Game.soundManager.masterVolume;
        Time.timeScale = 1f;
		SceneManager.LoadScene ("MainMenu");
	}

    /// <summary>
    /// Scaling the texts to zero hides them while they stay active, so Update can go on writing
    /// currentLimitText each frame without error.
    /// </summary>
    public void setFreeRoamActive()
    {
        freeRoamExit.SetActive(true);
        currentLimitText.gameObject.transform.localScale = Vector3.zero;
        distanceText.gameObject.transform.localScale = Vector3.zero;
        limitDistanceText.gameObject.transform.localScale = Vector3.zero;
        Game.signalManager.signalDisplay(false);
    }
}
