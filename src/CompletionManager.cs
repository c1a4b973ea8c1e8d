/*
 * Scores how close and how punctual the train's stop at a station was, then runs the stop sequence
 * that follows. accuracyCheck and timeliCheck store per-station percentages at Game.stCount and
 * set private scores, which stopRoutine turns into message ids. stopRoutine hides the driving HUD
 * and uses the doors' doorState to time boarding. It then drains leftover time through TimeSpin or
 * releases the signal at once; at the final station it calls endGame instead. Initialize must run
 * before either check, since it creates the arrays.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CompletionManager : MonoBehaviour
{
    /// <summary>
    /// Band set by accuracyCheck, 1 best to 3; stopRoutine adds it to 13 to pick the accuracy
    /// message.
    /// </summary>
    private int accuracyScore;
    /// <summary>
    /// Band set by timeliCheck, 1 to 5; stopRoutine adds it to 16 to pick the timeliness message.
    /// </summary>
    private int timelinessScore;
    public int successState;
    public int[] timeliness;
    public int[] accuracy;
    public bool stoppedOnce;
    public bool loadPeople;
    public bool timeSpinFlag;
    public bool finalStation;
    public void Initialize()
    {
        // Twenty slots indexed by Game.stCount, so a station count above 19 throws when a check
        // runs.
        timeliness = new int[20];
        accuracy = new int[20];
        timeSpinFlag = false;
        loadPeople = false;
        stoppedOnce = false;
        finalStation = false;
    }
    public void accuracyCheck()
    {
        int stationIter = Game.stCount;
        // The distance is truncated before subtracting: 7.6 becomes 7, giving accuracy 93 and
        // score 2. Below 85 no branch runs, so accuracyScore keeps its earlier value.
        accuracy[Game.stCount] = (int)Game.stationDistance;
        accuracy[Game.stCount] = 100 - accuracy[Game.stCount];
        if (accuracy[stationIter] >= 95)
            accuracyScore = 1;
        else if (accuracy[stationIter] >= 90)
            accuracyScore = 2;
        else if (accuracy[stationIter] >= 85)
            accuracyScore = 3;
    }

    public void timeliCheck()
    {
        int stationIter = Game.stCount;
        // Time left is measured against 10 and truncated toward zero. 25.7 gives 15 (score 2,
        // timeliness 85), 3 gives -7 (score 4, timeliness 93), and 9.5 gives 0, which falls into
        // the score-4 band with timeliness 100.
        int timeChange = (int)(Game.timingManager.timeLeft - 10f);
        if (timeChange > 20)
        {
            timeliness[Game.stCount] = 100 - timeChange;
            // Only the two outermost bands can go below zero, so only they clamp to 0.
            if (timeliness[stationIter] < 0)
            {
                timeliness[Game.stCount] = 0;
            }
            timelinessScore = 1;
        }
        else if (timeChange > 10)
        {
            timeliness[Game.stCount] = 100 - timeChange;
            timelinessScore = 2;
        }
        else if (timeChange > 0)
        {
            timeliness[Game.stCount] = 100 - timeChange;
            timelinessScore = 3;
        }
        else if (timeChange >= -10)
        {
            timeliness[Game.stCount] = 100 + timeChange;
            timelinessScore = 4;
        }
        else if (timeChange >= -20)
        {
            timeliness[Game.stCount] = 100 + timeChange;
            timelinessScore = 5;
        }
        else
        {
            timeliness[Game.stCount] = 100 + timeChange;
            if (timeliness[stationIter] < 0)
            {
                timeliness[Game.stCount] = 0;
            }
            timelinessScore = 5;
        }
    }

    public IEnumerator stopRoutine()
    {
        stoppedOnce = true;
        int prevCam = Game.cameraManager.camCount;
        Game.cameraManager.setStationCam();
        Game.messageSystem.messageQueue(5);
        Game.messageSystem.messageQueue(13 + accuracyScore);
        Game.messageSystem.messageQueue(16 + timelinessScore);
        Game.inputController.buttonRegion.SetActive(false);
        Game.cabinManager.reverseB.gameObject.SetActive(false);
        Game.inputController.CameraHUD.gameObject.SetActive(false);
        Game.inputController.TextMenu.SetActive(false);

        if (finalStation)
        {
            Game.messageSystem.messageQueue(22);
            Game.inputController.timeText.gameObject.SetActive(false);
            Game.cabinManager.doorB.gameObject.SetActive(false);
            yield return new WaitForSeconds(7f);
            endGame(1);
            yield break;
        }
        Game.cabinManager.doorB.gameObject.SetActive(true);
        // Waits until the doors leave the closed state (-1), then allows an 8 second boarding
        // window; the next loop waits until they are no longer fully open (1), that is, until
        // closing starts.
        while (Game.trainManager.doorsOpen.doorState == -1)
            yield return null;
        loadPeople = true;
        yield return new WaitForSeconds(8f);
        while (Game.trainManager.doorsOpen.doorState == 1)
            yield return null;
        Game.cabinManager.doorB.gameObject.SetActive(false);
        loadPeople = false;
        yield return new WaitForSeconds(1f);
        Game.cameraManager.camCount = prevCam;
        Game.cameraManager.camRepos();
        if (Game.timingManager.timeLeft > 5.0f)
        {
            // TimeSpin is not awaited, so the HUD below returns while time is still draining;
            // TimeSpin releases the signal itself when done.
            StartCoroutine(TimeSpin());
            timeSpinFlag = true;
        }
        else
        {
            loadPeople = false;
            // After a missed station, the previous signal index is the one turned green.
            if (Game.signalManager.MissedStation)
                Game.signalManager.ChangeSignalState(Game.signalManager.signalCounter - 1, state.green);
            else
                Game.signalManager.ChangeSignalState(Game.signalManager.signalCounter, state.green);
            Game.timingManager.initTime = Time.time;
            // Recomputed from the current stCount entry and the train position, which the next
            // accuracyCheck reads.
            Game.stationDistance = Mathf.Abs(Game.stationPos[Game.route, Game.spline, Game.stCount] - Game.signalManager.trainPos);
            if (!Game.freeRoamActive && Game.signalManager.MissedStation)
            {
                Game.signalManager.signalDisplay(true);
                Game.signalManager.MissedStation = false;
            }
        }
        Game.inputController.buttonRegion.SetActive(true);
        Game.cabinManager.reverseB.gameObject.SetActive(true);
        Game.inputController.CameraHUD.gameObject.SetActive(true);
        Game.inputController.TextMenu.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// Drains timeLeft by 2 every 0.1 seconds: from 7 it steps 5, 3, 1, -1. The time text is raised
    /// to anchored height 1326 meanwhile and restored afterwards, and timeLeft is then reset to 0
    /// to drop the negative remainder.
    /// </summary>
    IEnumerator TimeSpin()
    {
        
        Vector3 oldTimePos = Game.inputController.timeText.transform.localPosition;
        Game.inputController.timeText.rectTransform.anchoredPosition = (Vector3.up) * 1326;

        while (Game.timingManager.timeLeft > 0.0f)
        {
            Game.timingManager.timeLeft -= 2.0f;
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(1f);

        Game.inputController.timeText.transform.localPosition = oldTimePos;

        timeSpinFlag = false;
        if (Game.signalManager.MissedStation)
            Game.signalManager.ChangeSignalState(Game.signalManager.signalCounter - 1, state.green);
        else
            Game.signalManager.ChangeSignalState(Game.signalManager.signalCounter, state.green);
        Game.stationDistance = Mathf.Abs(Game.stationPos[Game.route, Game.spline, Game.stCount] - Game.signalManager.trainPos);
        loadPeople = false;
        Game.timingManager.timeLeft = 0;
        Game.timingManager.initTime = Time.time;
        if (!Game.freeRoamActive && Game.signalManager.MissedStation)
        {
            Game.signalManager.signalDisplay(true);
            Game.signalManager.MissedStation = false;
        }

    }

    /// <summary>
    /// Only 1 counts as success; 2 and 3 set 0, and any other value leaves successState unchanged.
    /// Asset bundle memory is released before MainMenu loads.
    /// </summary>
    public void endGame(int state)
    {
        Game.inputController.loadingMenu.SetActive(true);
        MenuScript.menuEntry = 1;
        if (state == 1)
            successState = 1;
        if (state == 2)
            successState = 0;
        if (state == 3)
            successState = 0;
        LocalAssetsManager.assetBundleDownload.removeFromMemory();
        SceneManager.LoadScene("MainMenu");
    }
}
