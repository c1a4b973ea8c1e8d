/*
 * Each tenth of a second, finds which trigger box holds the main camera and switches rain,
 * lightning, lighting, camera pitch limit and camera view to match. Initialize collects the boxes,
 * reads the weather and the starting ambient colour, then starts boundCheck. boundCheck maps the
 * box's tag to a state and calls ReinitBounds, which routes to rainStatus, insideUGStation and
 * tunnelStatus. The tunnelObjects and insideUG flags make those calls act on transitions rather
 * than every tick.
 */
using UnityEngine;
using System.Collections;

public class BoundsManager : MonoBehaviour
{

    public bool rainDomeFlag = true;

    /// <summary>
    /// Tag "Station" maps to station and "Tunnel" to tunnel; any other tag maps to misc, and no
    /// containing box maps to free.
    /// </summary>
    private enum boundStates
    {
        tunnel,
        station,
        misc,
        free
    }
    private boundStates boundState;
    private boundStates previousBS;

    private bool itIsRaining;
    private bool itIsNight;
    private bool insideUG;
    /// <summary>
    /// True while tunnel settings are applied, so tunnelStatus changes things once on entry and
    /// once on exit.
    /// </summary>
    private bool tunnelObjects;

    private BoxCollider[] bounds;

    private GameObject rainParent;

    private GameObject stormParent;

    private GameObject stormOutside;
    private GameObject rainOutside;

    private Color32 origColor;

    public void Initialize()
    {
        GameObject boundParent = GameObject.Find("Bounds");
        // The array is sized by child count but filled by the names "Bound 1" to "Bound N", so the
        // children must be numbered from 1 with no gaps.
        bounds = new BoxCollider[boundParent.transform.childCount];
        for(int i = 0; i < boundParent.transform.childCount; i++)
            bounds[i] = (BoxCollider)boundParent.transform.FindChild("Bound " + (i+1)).GetComponent<Collider>();

        rainParent = Game.weatherManager.Rain.transform.parent.gameObject;
        tunnelObjects = false;

        rainOutside = GameObject.Find("RainOutside");
        // RainOutside starts hidden; rainStatus shows it only while the main rain parent is
        // hidden.
        rainOutside.SetActive(false);

        // Weather indexes 4 and 5 count as rain, and 5 also as night.
        if (Game.weatherManager.weatherIndex == 4 ||
            Game.weatherManager.weatherIndex == 5)
            itIsRaining = true;

        if (Game.weatherManager.weatherIndex == 5)
            itIsNight = true;

        // Saved so tunnelStatus can restore the starting ambient colour on leaving a tunnel.
        origColor = RenderSettings.ambientLight;

        // boundCheck restarts itself, so this one call keeps the check going.
        StartCoroutine(boundCheck());
    }

    #region Private functions

    /// <summary>
    /// Acts only the first time: insideUG is never set back to false, so lightning stays off and
    /// the orbit pitch cap of 5 stays after the first tunnel box.
    /// </summary>
    private void insideUGStation()
    {
        if (!insideUG)
        {
            if (itIsRaining)
                Game.weatherManager.dirLight.GetComponent<Lightning>().enabled = false;

            Game.cameraManager.mouseOrbit.yMaxLimit = 5f;

            insideUG = true;
        }
    }

    /// <summary>
    /// Does nothing in dry weather. It compares against the current state, so SetActive runs only
    /// on a change; true shows the main rain and hides RainOutside, false swaps them.
    /// </summary>
    private void rainStatus(bool status)
    {
        if (itIsRaining)
        {
            if (rainParent.activeInHierarchy != status)
            {
                rainParent.SetActive(status);
                rainOutside.SetActive(!status);
            }
        }
    }

    private void tunnelStatus(bool status)
    {
        if (status)
        {
            if (!tunnelObjects)
            {
                tunnelObjects = true;
                Game.cameraManager.insideTunnel = true;

                if (insideUG == true)
                {
                    // insideTunnel is set above before camSwitch, so the switch skips outside
                    // views. Views 0, 1 and 3 may stay, as may 6 and 7 once insideUG is set; any
                    // other view is switched away.
                    if (Game.cameraManager.camCount != 0 &&
                        Game.cameraManager.camCount != 1 &&
                        Game.cameraManager.camCount != 3 &&
                        Game.cameraManager.camCount != 6 &&
                        Game.cameraManager.camCount != 7)
                        Game.cameraManager.camSwitch();
                }
                else
                {
                    if (Game.cameraManager.camCount != 0 &&
                        Game.cameraManager.camCount != 1 &&
                        Game.cameraManager.camCount != 3)
                        Game.cameraManager.camSwitch();
                }

                if (itIsRaining)
                    Game.weatherManager.dirLight.GetComponent<Lightning>().enabled = false;

                // On route 1 the directional light is kept on; on other routes the ambient light
                // is darkened to 20,20,20.
                if (Game.route == 1)
                    Game.weatherManager.dirLight.enabled = true;
                else
                    RenderSettings.ambientLight = new Color32(20, 20, 20, 255);
            }
        }
        else
        {
            if (tunnelObjects)
            {
                tunnelObjects = false;
                Game.cameraManager.insideTunnel = false;

                // Only the storm (weather 5) has lightning to bring back; plain rain has none.
                if (Game.weatherManager.weatherIndex == 5)
                    Game.weatherManager.dirLight.GetComponent<Lightning>().enabled = true;

                // At night the directional light and the saved ambient colour are not restored.
                if (!itIsNight)
                {
                    Game.weatherManager.dirLight.enabled = true;
                    RenderSettings.ambientLight = origColor;
                }
            }
        }
    }

    /// <summary>
    /// Free turns rain on and tunnel mode off, misc turns both off, station turns rain off and
    /// tunnel mode on. Tunnel does the same as station but calls insideUGStation first, so insideUG
    /// is already true when tunnelStatus picks the allowed views.
    /// </summary>
    private void ReinitBounds()
    {
        if(boundState == boundStates.free)
        {
            rainStatus(true);
            tunnelStatus(false);
        }
        else if(boundState == boundStates.misc)
        {
            rainStatus(false);
            tunnelStatus(false);
        }
        else if (boundState == boundStates.station)
        {
            rainStatus(false);
            tunnelStatus(true);
        }
        else if (boundState == boundStates.tunnel)
        {
            rainStatus(false);
            insideUGStation();
            tunnelStatus(true);
        }
    }

    private IEnumerator boundCheck()
    {
        // State is set to free after each box that misses and the loop breaks on the first hit, so
        // the earliest box wins where boxes overlap. With no boxes the loop never runs and
        // boundState keeps its prior value, which starts as tunnel, the enum's first member.
        for (int i = 0; i < bounds.Length; i++)
        {
            if(bounds[i].bounds.Contains(Game.cameraManager.mainCamera.transform.position))
            {
                if (bounds[i].tag == "Station")
                    boundState = boundStates.station;
                else if (bounds[i].tag == "Tunnel")
                    boundState = boundStates.tunnel;
                else
                    boundState = boundStates.misc;

                break;
            }
            boundState = boundStates.free;
        }
        ReinitBounds();
        // Waits 0.1 s, then starts a fresh coroutine instead of looping.
        yield return new WaitForSeconds(0.1f);
        StartCoroutine(boundCheck());
    }

    #endregion
}
