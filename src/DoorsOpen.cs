/*
 * Animates a train's doors in two phases, first out sideways along local x and then sliding along
 * local z, with each door moved by its own coroutine. Start classifies every door once from its
 * original position and names. openDoors and closeDoors choose which doors move for the current
 * train and side, and start one DoorOpen or DoorClose per door. doorState is read by other code:
 * it is 0 while doors move, and each coroutine writes 1 or -1 when it finishes. Only objects not
 * tagged DummyTrain play door sounds, refresh the cabin through doorFunction and respond to the O
 * and C keys.
 */
using UnityEngine;
using System.Collections;
using System;

public class DoorsOpen : MonoBehaviour
{
    public GameObject[] door;
    /// <summary>
    /// 1 for a single door, 2 for a door whose parent is named Double.
    /// </summary>
    private int[] type;
    /// <summary>
    /// 1 when the door starts at negative local x, otherwise 2; this is the same encoding
    /// getDoorSide returns.
    /// </summary>
    private int[] doorLR;
    /// <summary>
    /// 1 means the door slides toward negative z when opening; 2 means toward positive z.
    /// </summary>
    private int[] doorFB;
    /// <summary>
    /// outDistance and slideDistance hold two entries chosen by DoorOpen's type argument (0 or 1),
    /// not by the type array; origX and origZ hold each door's closed position.
    /// </summary>
    private float[] outDistance, slideDistance, origX, origZ;
    public int doorState = -1;// open:1,close:-1, intermediate:0
    /// <summary>
    /// Speed in local units per second, shared by both phases and both directions.
    /// </summary>
    private float incrementValue = 0.5f;
    private void Start()
    {
        try
        {
            outDistance = new float[2] { 0.1f, 0.02f };
            slideDistance = new float[2] { 0.89f, 0.22f };
            doorState = -1;
            type = new int[door.Length];
            doorLR = new int[door.Length];
            doorFB = new int[door.Length];
            origX = new float[door.Length];
            origZ = new float[door.Length];
            for (int iter = 0; iter < door.Length; iter++)
            {
                if (door[iter].transform.parent.name == "Double")
                    type[iter] = 2;
                else
                    type[iter] = 1;
                origX[iter] = door[iter].transform.localPosition.x;
                origZ[iter] = door[iter].transform.localPosition.z;
                if (origX[iter] < 0)
                    doorLR[iter] = 1;
                else
                    doorLR[iter] = 2;
                if (type[iter] == 1)
                {
                    // A single door in front of the origin (z > 0) slides toward negative z; one
                    // behind it slides toward positive z.
                    if (origZ[iter] > 0)
                        doorFB[iter] = 1;
                    else
                        doorFB[iter] = 2;
                }
                else if (type[iter] == 2)
                {
                    // A Double door named neither DoorL nor DoorR keeps 0, which the coroutines
                    // treat like 2.
                    if (door[iter].name == "DoorL")
                        doorFB[iter] = 1;
                    else if (door[iter].name == "DoorR")
                        doorFB[iter] = 2;
                }
                // The rename comes after the name checks above, so those checks see the original
                // names only on this first pass.
                door[iter].name = "Door " + iter;
            }
        }
        catch (Exception ex)
        {
            // An exception ends the loop, and later doors keep their default zero classification.
            PluginManager.handleException(ex.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Each loop steps a local copy of the coordinate and writes it back every frame. The last step
    /// overshoots, so the exact target is written after each loop. With set 0 a door moves out 0.1
    /// in 0.2 seconds and slides 0.89 in about 1.8 seconds; set 1 takes 0.04 and 0.44 seconds. Each
    /// phase starts from the door's current position, so an opening after an interrupted close
    /// travels less.
    /// </summary>
    public IEnumerator DoorOpen(GameObject d, int DLR, int DFB, float OGX, float OGZ, int type)
    {
        if (gameObject.tag != "DummyTrain")
        {
            // Audio source 3 is the opening sound and 4 the closing sound.
            Game.soundManager.addlAudioSources[3].Play();
        }
        float currentPosValX = d.transform.localPosition.x;
        if (DLR == 1)
        {
            while (currentPosValX > (OGX - outDistance[type]))
            {
                currentPosValX -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(currentPosValX, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(OGX - outDistance[type], d.transform.localPosition.y, d.transform.localPosition.z);
        }
        else
        {
            while (currentPosValX < (OGX + outDistance[type]))
            {
                currentPosValX += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(currentPosValX, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(OGX + outDistance[type], d.transform.localPosition.y, d.transform.localPosition.z);
        }
        float currentPosValZ = d.transform.localPosition.z;
        if (DFB == 1)
        {
            while (currentPosValZ > (OGZ - slideDistance[type]))
            {
                currentPosValZ -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, currentPosValZ);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ - slideDistance[type]);
        }
        else
        {
            while (currentPosValZ < (OGZ + slideDistance[type]))
            {
                currentPosValZ += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, currentPosValZ);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ + slideDistance[type]);
        }
        // Written by whichever door finishes first, while other doors may still be sliding.
        doorState = 1;
        if (gameObject.tag != "DummyTrain")
        {
            Game.cabinManager.doorFunction();
        }
        yield return null;
    }
    /// <summary>
    /// Reverses DoorOpen: the door first slides back to its original z and then pulls in to its
    /// original x, so it needs no distance set. A door with DFB 1 slid toward negative z, so it now
    /// moves toward positive z.
    /// </summary>
    public IEnumerator DoorClose(GameObject d, int DLR, int DFB, float OGX, float OGZ)
    {
        if (gameObject.tag != "DummyTrain")
        {
            Game.soundManager.addlAudioSources[4].Play();
        }
        float currentPosValZ = d.transform.localPosition.z;
        if (DFB == 1)
        {
            while (currentPosValZ < OGZ)
            {
                currentPosValZ += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, currentPosValZ);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ);
        }
        else
        {
            while (currentPosValZ > OGZ)
            {
                currentPosValZ -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, currentPosValZ);
                yield return null;
            }
            d.transform.localPosition = new Vector3(d.transform.localPosition.x, d.transform.localPosition.y, OGZ);
        }
        float currentPosValX = d.transform.localPosition.x;
        if (DLR == 1)
        {
            while (currentPosValX < OGX)
            {
                currentPosValX += incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(currentPosValX, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(OGX, d.transform.localPosition.y, d.transform.localPosition.z);
        }
        else
        {
            while (currentPosValX > OGX)
            {
                currentPosValX -= incrementValue * Time.deltaTime;
                d.transform.localPosition = new Vector3(currentPosValX, d.transform.localPosition.y, d.transform.localPosition.z);
                yield return null;
            }
            d.transform.localPosition = new Vector3(OGX, d.transform.localPosition.y, d.transform.localPosition.z);
        }
        doorState = -1;
        if (gameObject.tag != "DummyTrain")
        {
            Game.cabinManager.doorFunction();
        }
        yield return null;
    }
    public void openDoors()
    {
        try
        {
            // Sets the intermediate state and refreshes the cabin UI before any door starts
            // moving; a close still running is stopped first.
            StopAllCoroutines();
            doorState = 0;
            if (gameObject.tag != "DummyTrain")
            {
                Game.cabinManager.doorFunction();
            }
            for (int iter = 0; iter < door.Length; iter++)
            {
                // For train 6 (the AI train's trainIndex, or Game.train for the player), every
                // door whose grandparent is LastCarMain opens regardless of side and is pushed
                // toward positive x. Elsewhere on that train, only doors on the getDoorSide side
                // open.
                if (((gameObject.tag == "DummyTrain" && gameObject.GetComponent<AITrainRunning>().trainIndex == 6) ||
                (gameObject.tag != "DummyTrain" && Game.train == 6)))
                {
                    if (door[iter].transform.parent.transform.parent.name == "LastCarMain")
                        StartCoroutine(DoorOpen(door[iter], 2, doorFB[iter], origX[iter], origZ[iter], 0));
                    else
                    {
                        if (doorLR[iter] == getDoorSide())
                        {
                            StartCoroutine(DoorOpen(door[iter], doorLR[iter], doorFB[iter], origX[iter], origZ[iter], 0));
                        }
                    }
                }
                else
                {
                    if (doorLR[iter] == getDoorSide())
                    {
                        // Train 2 uses the shorter distance set 1; every other train uses set 0.
                        if ((gameObject.tag == "DummyTrain" && gameObject.GetComponent<AITrainRunning>().trainIndex == 2) ||
                            (gameObject.tag != "DummyTrain" && Game.train == 2))
                        {
                            StartCoroutine(DoorOpen(door[iter], doorLR[iter], doorFB[iter], origX[iter], origZ[iter], 1));
                        }
                        else
                        {
                            StartCoroutine(DoorOpen(door[iter], doorLR[iter], doorFB[iter], origX[iter], origZ[iter], 0));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            PluginManager.handleException(ex.StackTrace.ToString());
        }
    }

    /// <summary>
    /// Returns the platform side in doorLR's encoding. On route 3, spline 0 gives 1 only at
    /// stCamCount 4, spline 1 gives 2 only at stCamCount 3, and any other spline gives 1. Route 1
    /// gives 2 and every other route gives 1. It reads only Game's globals, so all trains get the
    /// same side at a given moment.
    /// </summary>
    int getDoorSide()
    {
        if (Game.route == 3)
        {
            if (Game.spline == 0)
            {
                if (Game.stCamCount == 4)
                    return 1;
                else return 2;
            }
            if (Game.spline == 1)
            {
                if (Game.stCamCount == 3)
                    return 2;
                else return 1;
            }
            return 1;// Game.spline == 2
        }
        else if (Game.route == 1)
            return 2;
        else return 1;
    }

    public void closeDoors()
    {
        try
        {
            // An opening still running is stopped first, so the doors close from where they are.
            StopAllCoroutines();
            doorState = 0;
            if (gameObject.tag != "DummyTrain")
            {
                Game.cabinManager.doorFunction();
            }
            for (int iter = 0; iter < door.Length; iter++)
            {
                if (((gameObject.tag == "DummyTrain" && gameObject.GetComponent<AITrainRunning>().trainIndex == 6) ||
                (gameObject.tag != "DummyTrain" && Game.train == 6)))
                {
                    // LastCarMain doors close with the same forced DLR 2 they opened with, so they
                    // pull back from positive x.
                    if (door[iter].transform.parent.transform.parent.name == "LastCarMain")
                        StartCoroutine(DoorClose(door[iter], 2, doorFB[iter], origX[iter], origZ[iter]));
                    else
                    {
                        if (doorLR[iter] == getDoorSide())
                        {
                            StartCoroutine(DoorClose(door[iter], doorLR[iter], doorFB[iter], origX[iter], origZ[iter]));
                        }
                    }

                }
                else
                {
                    if (doorLR[iter] == getDoorSide())
                    {
                        StartCoroutine(DoorClose(door[iter], doorLR[iter], doorFB[iter], origX[iter], origZ[iter]));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            PluginManager.handleException(ex.StackTrace.ToString());
        }
    }

    void Update()
    {
        try
        {
            // Only the player's train reacts to these keys; AI trains open their doors at their stops.
            if (gameObject.tag == "DummyTrain")
                return;
            if (Input.GetKeyUp(KeyCode.O))
            {
                openDoors();
            }
            // If both keys are released in one frame, closeDoors runs last and its
            // StopAllCoroutines cancels the opening just started.
            if (Input.GetKeyUp(KeyCode.C))
            {
                closeDoors();
            }
        }
        catch (Exception ex)
        {
            PluginManager.handleException(ex.StackTrace.ToString());
        }
    }
}
