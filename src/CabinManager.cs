/*
 * Sets up the cab controls and handles presses on them: the door, reverse and pause buttons, the
 * headlight, the cab view object and a point light it creates for the cab. Initialize needs
 * Game.trainManager.FirstCar and Game.cameraManager.camPos0 set, because it takes children of the
 * first car and parents the cab light to camPos0. A failure goes to PluginManager.handleException
 * and leaves initialized false, which keeps CameraManager.camRepos from running. camRepos reads
 * headlight, cabinView and the two headlight positions to switch between cab and outside views.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CabinManager : MonoBehaviour
{

    /// <summary>
    /// Headlight local position as found on the car, put back by camRepos for every view except the
    /// cab view.
    /// </summary>
    public Vector3 origVLightPos;
    public Vector3 cabinVLightPos;

    private Light cabinLight;

    public GameObject cabinView;
    public GameObject headlight;

    public Button doorB;
    public Button reverseB;
    public Button pause;

    public LayerMask onlyCabin;
    public LayerMask onlyHeadlight;

    /// <summary>
    /// doorButton is indexed by door state plus one (-1 to 0, 0 to 1, 1 to 2); fwdRev uses 1 when
    /// mDir[2] is positive and 0 otherwise.
    /// </summary>
    public Sprite[] doorButton = new Sprite[3];
    public Sprite[] fwdRev = new Sprite[2];

    public bool initialized = false;

    /// <summary>
    /// These latch the last applied state, so revButtonInteractable rewrites the button only when
    /// the request changes; both start true so the first call always applies.
    /// </summary>
    private bool revCheck1 = true, revCheck2 = true;

    public void Initialize()
    {
        try
        {
            pause = GameObject.Find("PauseB").GetComponent<Button>();
            doorB = GameObject.Find("DoorB").GetComponent<Button>();

            doorB.interactable = false;

            reverseB = GameObject.Find("ReverseB").GetComponent<Button>();

            reverseB.gameObject.SetActive(false);
            revCheck1 = true;
            revCheck2 = true;

            headlight = Game.trainManager.FirstCar.transform.FindChild("Light").gameObject;
            headlight.name = "LightMain";
            headlight.SetActive(false);
            // Read before any view change moves the headlight, so it holds the car's own position.
            origVLightPos = headlight.transform.localPosition;
            cabinVLightPos = new Vector3(0f, -0.14f, 23f);

            cabinView = Game.trainManager.FirstCar.transform.FindChild("CabinView").gameObject;
            cabinView.name = "cabinViewMain";
            cabinView.SetActive(false);
            // Runs after the headlight and cab view lookups, and needs camPos0 to already exist.
            cabinLightInit();

            // Shows the sprite for the current door state.
            doorFunction();

            initialized = true;
        }
        catch (Exception e)
        {
            // On any exception initialized stays false, so camRepos stays inactive.
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    #region Public functions

    /// <summary>
    /// State -1 opens and state 1 closes; state 0 or any other value is ignored.
    /// </summary>
    public void doorOpenButton()
    {
        if (Game.trainManager.doorsOpen.doorState == -1)
            Game.trainManager.doorsOpen.openDoors();
        else if (Game.trainManager.doorsOpen.doorState == 1)
            Game.trainManager.doorsOpen.closeDoors();
    }

    private void cabinLightToggle()
    {
        if (cabinLight.enabled == true)
            cabinLight.enabled = false;
        else
            cabinLight.enabled = true;
    }

    private void cabinLightInit()
    {
        try
        {
            // The light is put on its own object at camPos0's origin so it moves with the cab
            // camera position, and cullingMask limits it to the onlyCabin layers.
            GameObject lightObject = new GameObject();
            cabinLight = lightObject.AddComponent<Light>();
            lightObject.name = "Cabin Light";
            lightObject.transform.parent = Game.cameraManager.camPos0.transform;
            lightObject.transform.localPosition = Vector3.zero;
            if (Game.train == 1)
                cabinLight.color = new Color32(255, 255, 255, 255);
            else if (Game.train == 6)
                cabinLight.color = new Color32(144, 144, 144, 255);
            else
                cabinLight.color = new Color32(255, 242, 186, 255);
            cabinLight.type = LightType.Point;
            cabinLight.intensity = 1f;
            cabinLight.range = 50f;
            cabinLight.cullingMask = onlyCabin;
            // Starts off; pressCabin flips it.
            cabinLight.enabled = false;
          
        }
        catch (Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Train 1 and any unlisted train use horn 2, trains 2 to 5 and 7 use horn 3, and train 6 uses
    /// horn 1.
    /// </summary>
    public void pressHorn()
    {
        if (Game.train == 1)
            Game.soundManager.horn_s[2].Play();
        else if (Game.train == 2 || Game.train == 3 || Game.train == 4)
            Game.soundManager.horn_s[3].Play();
        else if (Game.train == 5 || Game.train == 7)
            Game.soundManager.horn_s[3].Play();
        else if (Game.train == 6)
            Game.soundManager.horn_s[1].Play();
        else
            Game.soundManager.horn_s[2].Play();
    }

    public void pressCam()
    {
        Game.cameraManager.camSwitch();
    }

    public void pressLight()
    {
        if (headlight.activeInHierarchy)
            headlight.SetActive(false);
        else
            headlight.SetActive(true);
    }

    public void pressReverse()
    {
        // Flips the sign, so 1 becomes -1 and shows fwdRev[0]; a zero stays zero and also shows
        // fwdRev[0].
        SplineWalkerDistance.mDir[2] = -SplineWalkerDistance.mDir[2];
        revButtonColor();
    }

    private void revButtonColor()
    {
        if (SplineWalkerDistance.mDir[2] > 0)
            reverseB.image.sprite = fwdRev[1];
        else
            reverseB.image.sprite = fwdRev[0];
    }

    /// <summary>
    /// For calls true, true, false: the first enables the button at full alpha, the second is
    /// ignored by the latch, the third disables it and sets alpha 100 of 255.
    /// </summary>
    public void revButtonInteractable(bool interactable)
    {
        if(interactable)
        {
            if(revCheck1)
            {
                reverseB.interactable = true;
                reverseB.image.color = new Color32(255, 255, 255, 255);
                revCheck1 = false;
                revCheck2 = true;
            }
        }
        else
        {
            if (revCheck2)
            {
                reverseB.interactable = false;
                reverseB.image.color = new Color32(255, 255, 255, 100);
                revCheck2 = false;
                revCheck1 = true;
            }
        }
    }

    public void pressBrake()
    {
        Game.throttleManager.onEmergencyBrake();
    }

    public void pressCabin()
    {
        cabinLightToggle();
    }

    /// <summary>
    /// A state outside -1 to 1 leaves the sprite as it is.
    /// </summary>
    public void doorFunction()
    {
        try
        {
            if (Game.trainManager.doorsOpen.doorState == -1)
                doorB.image.sprite = doorButton[0];
            else if (Game.trainManager.doorsOpen.doorState == 0)
                doorB.image.sprite = doorButton[1];
            else if (Game.trainManager.doorsOpen.doorState == 1)
                doorB.image.sprite = doorButton[2];
            
        }
        catch (Exception e)
        {
            PluginManager.handleException(e.StackTrace.ToString());
        }
    }

    #endregion
}
