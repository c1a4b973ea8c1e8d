/*
 * Chooses and places the main camera among numbered views and handles pinch zoom. camSwitch moves
 * camCount to the next view. checkIfSelected keeps it only if that view's PlayerPrefs option is
 * on, and for outside views only when not in a tunnel; otherwise it calls camSwitch again.
 * camRepos turns off every camera script, resets shared state and sets up the chosen view.
 * camRepos does nothing until this manager and the weather, cabin and sound managers are
 * initialized, and it saves running views under "lastUsedCam".
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Picks the letter in stop camera names by spline: spline 0 gives "StopCamA1" to "StopCamA6",
    /// spline 1 gives "StopCamC1" to "StopCamC6".
    /// </summary>
    private string[] path = new string[2] { "A", "C" };
    private bool initialized;
    /// <summary>
    /// Counts nested camSwitch calls in one round; it is reset to 0 once a view is accepted.
    /// </summary>
    private int skipped;

    public bool signalCamFlag;
    public bool insideTunnel;

    public Camera mainCamera;

    public int train;
    public int spline;
    public int camCount;

    public GameObject FirstCar;

    public GameObject camPos0;
    private GameObject camPos1;
    private GameObject camPos2;
    private GameObject camPos3;

    public SmoothFollow smoothFollow;
    public SmoothLookAt smoothLookAt;
    public CamRotate camRotate;
    public MouseOrbit mouseOrbit;

    private float perspectiveZoomSpeed = 0.3f;

    /// <summary>
    /// Slot 0 is never filled; slots 1 to 6 are picked by Game.stCamCount in view 6.
    /// </summary>
    public GameObject[] stopCamPos = new GameObject[7];

    public void Initialize()
    {
        signalCamFlag = false;

        for (int i = 1; i <= 6; i++)
            stopCamPos[i] = GameObject.Find("StopCam" + path[spline] + i);

        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();
        smoothFollow = mainCamera.GetComponent<SmoothFollow>();
        smoothLookAt = mainCamera.GetComponent<SmoothLookAt>();
        camRotate = mainCamera.GetComponent<CamRotate>();
        mouseOrbit = mainCamera.GetComponent<MouseOrbit>();

        // GetInt returns 0 when nothing is saved, so a first run starts at the cab view number;
        // Initialize does not call camRepos itself.
        camCount = PlayerPrefs.GetInt("lastUsedCam");

        // FirstCar must be assigned before Initialize. The children are renamed with a Main
        // suffix, the name under which camPos3 is looked up.
        camPos0 = FirstCar.transform.FindChild("CamPos0").gameObject;
        camPos0.name = "CamPos0Main";

        camPos1 = FirstCar.transform.FindChild("CamPos1").gameObject;
        camPos1.name = "CamPos1Main";

        camPos2 = FirstCar.transform.FindChild("CamPos2").gameObject;
        camPos2.name = "CamPos2Main";

        camPos3 = GameObject.Find("CamPos3Main");

        // Graphics setting 1 cuts the far clip to 300; every other value uses 600.
        if (PlayerPrefs.GetInt("graphics") == 1)
            mainCamera.farClipPlane = 300;
        else
            mainCamera.farClipPlane = 600;

        initialized = true;
    }

    #region private functions

    private void Update()
    {
        if (initialized)
        {
            if (Input.touchCount == 2)
            {
                // Pinch zoom works only in views 0 and 1.
                if (camCount == 0 || camCount == 1)
                    pinchZoom();
            }

            if (camCount == 4 && signalCamFlag)
            {
                // The signal view moves on to the next signal once the train is more than 300 past
                // the one it passed (SignalManager sets signalCamFlag and advances signalCounter).
                if ((Game.signalManager.trainPos - Game.signalManager.routeSignal[Game.signalManager.signalCounter - 1].position) > 300f)
                {
                    if (signalCamFlag)
                    {
                        // camRepos places view 4 at routeSignal[signalCounter], so this moves the
                        // camera to the signal the counter now points at.
                        camRepos();
                        signalCamFlag = false;
                    }
                }
            }
        }
    }

    private void pinchZoom()
    {
        Touch touchZero = Input.GetTouch(0);
        Touch touchOne = Input.GetTouch(1);

        // If the fingers were 200 apart and are now 220, the difference is -20, so the field of
        // view drops by 6 (zoom in), then is held within 30 to 60.
        Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
        Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

        float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
        float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

        float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

        mainCamera.fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed;

        if (mainCamera.fieldOfView > 60f)
            mainCamera.fieldOfView = 60f;
        if (mainCamera.fieldOfView < 30f)
            mainCamera.fieldOfView = 30f;
    }
    #endregion

    #region Public functions

    public void camSwitch()
    {
        // checkIfSelected calls back here for each view it skips; a whole round with no view
        // allowed (every option off, or only outside views on in a tunnel) falls back to the cab.
        if (++skipped > 7)
        {
            camCount = 0;
            camRepos();
            return;
        }
        // Cycles 0, 1, 2, 3, 4, 5, -1 and back to 0 (-1 is below 4, so it steps up), going from 4
        // straight to -1 in weather 4 or 5. From 6 or 7 camCount is left as is, and
        // checkIfSelected has no branch for them, so the call does nothing.
        if (camCount < 4)
            camCount++;
        else if (camCount == 4)
        {
            if (Game.weatherManager.weatherIndex == 4 ||
                Game.weatherManager.weatherIndex == 5)
                camCount = -1;
            else
                camCount++;
        }
        else if (camCount == 5)
            camCount = -1;

        // checkIfSelected may call camSwitch again, so skipped is cleared only after the whole
        // chain returns.
        checkIfSelected();
        skipped = 0;
    }

    /// <summary>
    /// Option keys do not match view numbers: -1 uses angleisOn5, 2 uses angleisOn3, 3 uses
    /// angleisOn2 and 5 uses angleisOn6. Views -1, 2, 4 and 5 are also refused while insideTunnel
    /// is true.
    /// </summary>
    private void checkIfSelected()
    {
        if (camCount == -1)
        {
            if (PlayerPrefs.GetInt("angleisOn5") == 1 && insideTunnel == false)
                camRepos();
            else
                camSwitch();
        }
        else if (camCount == 0)
        {
            if (PlayerPrefs.GetInt("angleisOn0") == 1)
                camRepos();
            else
                camSwitch();
        }
        else if (camCount == 1)
        {
            if (PlayerPrefs.GetInt("angleisOn1") == 1)
                camRepos();
            else
                camSwitch();
        }
        else if (camCount == 2)
        {
            if (PlayerPrefs.GetInt("angleisOn3") == 1 && insideTunnel == false)
                camRepos();
            else
                camSwitch();
        }
        else if (camCount == 3)
        {
            if (PlayerPrefs.GetInt("angleisOn2") == 1)
                camRepos();
            else
                camSwitch();
        }
        else if (camCount == 4)
        {
            if (PlayerPrefs.GetInt("angleisOn4") == 1 && insideTunnel == false)
                camRepos();
            else
                camSwitch();
        }
        else if (camCount == 5)
        {
            if (PlayerPrefs.GetInt("angleisOn6") == 1 && insideTunnel == false)
                camRepos();
            else
                camSwitch();
        }
    }

    /// <summary>
    /// Picks view 7 when angleisOn7 is on, otherwise view 6; neither is saved as lastUsedCam.
    /// </summary>
    public void setStationCam()
    {
        if (PlayerPrefs.GetInt("angleisOn7") == 1)
            camCount = 7;
        else
            camCount = 6;

        camRepos();
    }

    public void camRepos()
    {
        if (initialized && Game.weatherManager.initialized && Game.cabinManager.initialized && Game.soundManager.initialized)
        {
            // Resets what any view may have changed: overhead rain on, headlight at its car
            // position, cab view hidden, car body shown, camera unparented at 60 FOV, all four
            // camera scripts off and extra audio 2 stopped. Each case then turns on only what it
            // needs; without this, leaving the cab view would keep the body hidden.
            Game.weatherManager.overheadRain.SetActive(true);
            Game.cabinManager.headlight.transform.localPosition = Game.cabinManager.origVLightPos;
            Game.cabinManager.cabinView.SetActive(false);
            if (!FirstCar.transform.FindChild("Body").gameObject.activeInHierarchy)
                FirstCar.transform.FindChild("Body").gameObject.SetActive(true);
            mainCamera.transform.parent = null;
            mainCamera.fieldOfView = 60f;

            mouseOrbit.enabled = false;
            smoothLookAt.enabled = false;
            smoothFollow.enabled = false;
            camRotate.enabled = false;

            if (Game.soundManager.addlAudioSources[2].isPlaying)
                Game.soundManager.addlAudioSources[2].Stop();

            // Station views 6 and 7 are not saved, so the stored view is always one that camSwitch
            // cycles through.
            if (camCount != 6 && camCount != 7)
                PlayerPrefs.SetInt("lastUsedCam", camCount);

            switch (camCount)
            {
                case -1:
                    mouseOrbit.enabled = true;
                    mouseOrbit.Target = FirstCar.transform;
                    mouseOrbit.Distance = 15f;
                    mouseOrbit.yMinLimit = 10f;
                    mouseOrbit.yMaxLimit = 80f;
                    Game.soundManager.volumeControl(1);
                    break;
                case 0:
                    // The cab view hides the car body, moves the headlight to cabinVLightPos and
                    // parents the camera to camPos0; in weather 4 or 5 the pitch is locked to 0
                    // and the overhead rain is hidden.
                    FirstCar.transform.FindChild("Body").gameObject.SetActive(false);
                    Game.cabinManager.headlight.transform.localPosition = Game.cabinManager.cabinVLightPos;
                    mainCamera.transform.parent = camPos0.transform;
                    mainCamera.transform.position = camPos0.transform.position;
                    camRotate.enabled = true;
                    if (Game.weatherManager.weatherIndex == 4 ||
                        Game.weatherManager.weatherIndex == 5)
                    {
                        camRotate.yMinLimit = 0f;
                        camRotate.yMaxLimit = 0f;
                        Game.weatherManager.overheadRain.SetActive(false);
                    }
                    else
                    {
                        camRotate.yMinLimit = -15f;
                        camRotate.yMaxLimit = 5f;
                    }
                    Game.cabinManager.cabinView.SetActive(true);
                    Game.soundManager.volumeControl(0);
                    break;
                case 1:
                    smoothFollow.enabled = true;
                    smoothFollow.target = camPos1.transform;
                    smoothFollow.distance = 0.1f;
                    smoothFollow.height = 0f;
                    Game.soundManager.volumeControl(1);
                    break;
                case 2:
                    smoothFollow.enabled = true;
                    smoothFollow.target = camPos2.transform;
                    smoothFollow.distance = 12.4f;
                    smoothFollow.height = 0.4f;
                    Game.soundManager.volumeControl(1);
                    break;
                case 3:
                    smoothFollow.enabled = true;
                    smoothFollow.target = camPos3.transform;
                    smoothFollow.distance = 1f;
                    smoothFollow.height = 0f;
                    Game.soundManager.volumeControl(1);
                    break;
                case 4:
                    smoothLookAt.enabled = true;
                    // Puts the camera at an offset of -4, +3, -7 from the current signal and aims
                    // it at the first car; signalCounter must index an existing signal.
                    mainCamera.gameObject.transform.position = new Vector3(Game.signalManager.routeSignal[Game.signalManager.signalCounter].transform.position.x - 4f,
                        Game.signalManager.routeSignal[Game.signalManager.signalCounter].transform.position.y + 3f,
                        Game.signalManager.routeSignal[Game.signalManager.signalCounter].transform.position.z - 7f);
                    smoothLookAt.target = FirstCar.transform;
                    Game.soundManager.volumeControl(1);
                    break;
                case 5:
                    smoothFollow.enabled = true;
                    smoothFollow.target = camPos2.transform;
                    smoothFollow.distance = 10f;
                    smoothFollow.height = 130f;
                    Game.soundManager.addlAudioSources[2].Play();
                    Game.soundManager.volumeControl(1);
                    break;
                case 6:
                    mouseOrbit.enabled = true;
                    // Game.stCamCount selects stop camera 1 to 6, and stops 1 and 6 orbit at
                    // distance 10 instead of 20.
                    mouseOrbit.Target = stopCamPos[Game.stCamCount].transform;
                    mouseOrbit.Distance = 20f;
                    mouseOrbit.yMinLimit = 0f;
                    mouseOrbit.yMaxLimit = 90f;
                    if (Game.stCamCount == 1 || Game.stCamCount == 6)
                        mouseOrbit.Distance = 10f;
                    // Sound volume is changed only while Game.isRunning is true.
                    if (Game.isRunning)
                        Game.soundManager.volumeControl(1);
                    break;
                case 7:
                    smoothFollow.enabled = true;
                    // The target name joins stCamCount and spline, so stop 3 on spline 0 gives
                    // "walkCamPerson30".
                    smoothFollow.target = GameObject.Find("walkCamPerson" + Game.stCamCount + Game.spline).transform;
                    smoothFollow.distance = 0.01f;
                    smoothFollow.height = 0f;
                    if (Game.isRunning)
                        Game.soundManager.volumeControl(1);
                    break;
                default:
                    break;
            }
        }
    }

    #endregion
}
