/*
 * Runs career and quick scenarios on route 1 through station stops, signals and the run's end. The
 * tests read the messages printed, the penalty, completion and timing managers, and the prefs the
 * debriefing writes. Ahead reads signals by offset from the signal manager's counter, so it names
 * the signals still in front of the train when it is called. Run and DriveToStation advance play
 * and return what it printed, so a test joins their output and searches it afterwards.
 */
using UnityEngine;
using Xunit;

/// <summary>Signals, station stops with passengers, the end of a run and its debriefing, messages
/// and the tutorial, and free roam.</summary>
public class StationTests : GameTest {
	/// <summary>
	/// k = 0 is the next signal; the counter advances as signals are passed, so the same k names a
	/// later signal later in the run.
	/// </summary>
	static Signal Ahead(int k) { return Game.signalManager.routeSignal[Game.signalManager.signalCounter + k]; }

	[Fact]
	public void SignalsWarnAheadAndARedOnePassedIsPenalised() {
		BeginCareer(1, 2);
		Do("click StartB");
		// Route 1's signals: one 800 past a station, one 600 before the next (at 2500) and its stop signal 15 past it.
		Assert.Equal(new[] { 900f, 1900f, 2515f }, new[] { Ahead(0).position, Ahead(1).position, Ahead(2).position });
		// From nearest to farthest the signals show green, yellow and red, and red is the stop
		// signal past the station.
		Assert.Equal(new[] { state.green, state.yellow, state.red }, new[] { Ahead(0).currentState, Ahead(1).currentState, Ahead(2).currentState });
		Assert.True(Ahead(2).transform.FindChild("Red").gameObject.activeSelf);
		// 900 - 128.4 = 771.6, shown rounded as 772.
		Assert.Contains("text signalText: 772", Do("show"));	// the head stands at 128.4
		// At 34 on the accelerator for 210 s, the train passes the yellow, overshoots the station
		// and then passes a red signal.
		string run = Do("slide accelerator 34") + Run(210);
		Assert.Contains("message: CAUTION AHEAD", run);
		Assert.Contains("message: WAIT FOR GREEN LIGHT", run);
		Assert.Contains("message: STATION MISSED", run);
		Assert.Contains("message: BROKE SIGNAL", run);	// the next station's, with the missed one still to reach
		// There is one station penalty and one signal penalty, and totalPenalty is 80 plus 10 for
		// each speed penalty.
		Assert.Equal(new[] { 1, 1 }, new[] { Game.penaltyManager.stationP, Game.penaltyManager.signalP });
		Assert.Equal(80 + 10 * Game.penaltyManager.speedP, Game.penaltyManager.totalPenalty);
		BeginCareer(1, 1);
		// Scenario 1 at 30 meets no red in its first 30 s, so it takes no signal penalty.
		Assert.DoesNotContain("message: WAIT FOR GREEN LIGHT", Do("click StartB", "slide accelerator 30") + Run(30));
		Assert.Equal(0, Game.penaltyManager.signalP);
	}

	[Fact]
	public void AStopScoresBoardsPassengersAndClearsTheSignal() {
		BeginCareer(1, 2);
		string stop = Do("click StartB") + DriveToStation(34) + Run(10);
		Assert.Contains("message: REACHED : Calatayud", stop);
		// 3.7 short of Calatayud's mark at 2500, with 16.4 s of the leg's 126 left: 100 - 3 and 100 - (16 - 10).
		Assert.Equal(2496.3f, Game.signalManager.trainPos, 1);
		Assert.Contains("message: EXCELLENT ACCURACY", stop);
		Assert.Contains("message: PERFECT TIMING", stop);
		Assert.Equal(new[] { 97, 94 }, new[] { Game.completionManager.accuracy[2], Game.completionManager.timeliness[2] });
		Assert.Equal(16.4f, Game.timingManager.timeLeft, 1);	// the clock stopped with the train
		// The stop has moved the station counter on to 3 and the camera count to 7.
		Assert.Equal(new[] { 2, 3, 7 }, new[] { Game.stCamCount, Game.stCount, Game.cameraManager.camCount });
		// The exit signal stays red while the train stands at the platform and clears only after
		// the doors shut.
		Signal exit = Ahead(0);
		Assert.Equal(state.red, exit.currentState);
		Do("key O");
		Run(12);
		// Twelve seconds after O opens the doors, every passenger under PlatformA2 is inactive.
		foreach (Transform p in GameObject.Find("PlatformA2").transform)
			Assert.False(p.gameObject.activeSelf);
		Assert.True(Game.completionManager.loadPeople);
		// Closing the doors lets the remaining time run down, from 16.4 to 4.4 over 1.5 s.
		string leave = Do("click DoorB") + Run(1.5f);
		Assert.Equal(4.4f, Game.timingManager.timeLeft, 1);	// then spins down, 2 s a tenth
		leave += Run(10);
		Assert.Equal(-1, Game.trainManager.doorsOpen.doorState);
		// Ten seconds later the doors are shut, the exit signal is green, the next stop is
		// announced and the camera count is back to 0.
		Assert.Equal(state.green, exit.currentState);
		Assert.Contains("message: NEXT STOP : Zaragoza-Delicias", leave);
		Assert.Equal(0, Game.cameraManager.camCount);
	}

	[Fact]
	public void AMissedStationCostsAPenaltyAndIsReachedInReverse() {
		BeginCareer(1, 2);
		string run = Do("click StartB", "slide accelerator 30");
		// Drives at 30 until 40 past Calatayud's mark, then lets the train come to a halt beyond
		// the station.
		while (Game.signalManager.trainPos < Game.stationPos[1, 0, 2] + 40)
			run += Run(1);
		run += Do("slide accelerator 0") + Run(25);
		Assert.Contains("message: STATION MISSED", run);
		Assert.True(Game.signalManager.MissedStation);
		Assert.Equal(1, Game.penaltyManager.stationP);
		Assert.Contains("message: REVERSE THE TRAIN TO REACH THE MISSED STATION", run);
		// After ReverseB the train drives back to the station, and the doors must open and close
		// before the missed flag clears.
		run = Do("click ReverseB") + DriveToStation(5) + Run(5);
		Assert.Contains("message: REACHED : Calatayud", run);
		Do("click DoorB");
		Run(10);
		Do("click DoorB");
		Run(12);
		// signalCounter - 1 is the signal just passed, which turns green once the doors have
		// closed.
		Assert.Equal(state.green, Game.signalManager.routeSignal[Game.signalManager.signalCounter - 1].currentState);
		Assert.False(Game.signalManager.MissedStation);
	}

	[Fact]
	public void TheLastStationCompletesTheScenarioAndTheDebriefingScoresIt() {
		BeginCareer(1, 0);
		// Scenario 0's last station ends the run and returns to the main menu at debriefing state
		// 7.
		string end = Do("click StartB") + DriveToStation() + Run(10);
		Assert.Contains("message: SCENARIO COMPLETED", end);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(7, MenuScript.menuState);
		int accuracy = Game.completionManager.accuracy[2], timeliness = Game.completionManager.timeliness[2];
		// The 12 s wait lets the debriefing fill in every value.
		string debrief = Do("wait 12", "show");
		Assert.Contains("text scenarioValue: 100", debrief);
		Assert.Contains("text finishValue: 100", debrief);
		Assert.Contains("text accuracyValue: " + accuracy, debrief);
		Assert.Contains("text timelinessValue: " + timeliness, debrief);
		// Total XP is the scenario 100 plus the finish 100 plus accuracy and timeliness.
		Assert.Contains("text tXPValue: " + (200 + accuracy + timeliness), debrief);
		Assert.Contains("text xpMeterLevValue: 1", debrief);
		// A completed scenario stores 2 for Tier0Scenario0 and 1 for Tier0Scenario3, with the
		// total as the best score; the failed run below leaves Tier0Scenario0 at 1.
		Assert.Equal(new[] { 2, 1, 1, 200 + accuracy + timeliness }, new[] { PlayerPrefs.GetInt("Tier0Scenario0"), PlayerPrefs.GetInt("Tier0Scenario3"), PlayerPrefs.GetInt("careerLevel"), PlayerPrefs.GetInt("BestScoreT0S0") });
		Assert.Contains("text emBrakeTotal: 0", Do("click penaltyBox", "show"));
		// The penalty box is state 8, and Back then Next lead from it to state 1.
		Assert.Equal(8, MenuScript.menuState);
		Do("click penaltyBack", "click debriefNext");
		Assert.Equal(1, MenuScript.menuState);
	}

	[Fact]
	public void AQuickRunFillsThePlayMeterAndSubmitsTheScoreWhenSignedIn() {
		Start();
		// Signs in from the options page first, then goes back to the home screen and starts a
		// quick run.
		Do("click closeLanguage", "click button3", "click optionButton6", "click playService0", "key Escape", "key Escape", "click button1", "click Next", "click Next", "wait 3");
		string end = Do("click StartB") + DriveToStation() + Run(10) + Do("wait 5", "show");
		// A finished quick run adds 1 to the play meter and submits that count to the
		// completed-runs board.
		Assert.Contains("[leaderboard] submit score 1 to leaderboard LEADERBOARD_ID_SIM_COMPLETED", end);
		Assert.Contains("text playMeterValue: 1", end);
		Assert.Equal(1, PlayerPrefs.GetInt("playMeterValue"));
		Do("click debriefNext");
		// After a quick run, Next goes to menu state 4 rather than career's 1.
		Assert.Equal(4, MenuScript.menuState);
	}

	[Fact]
	public void AFailedRunScoresNoFinishAndCompletesNothing() {
		BeginCareer(1, 0);
		// ReverseB is not interactable while the train moves at 10 and becomes interactable once
		// it has stood for 5 s; the line break checks that nothing follows the name.
		Assert.Contains("button ReverseB (not interactable)", Do("click StartB", "slide accelerator 10", "wait 5", "show"));
		Assert.Contains("button ReverseB\n", Do("slide accelerator 0", "wait 5", "show"));
		string end = Do("click ReverseB", "slide accelerator 10") + Run(15);
		// mDir[2] = -1 marks reverse travel, and backing away from the start runs the train into
		// the buffer.
		Assert.Equal(-1, SplineWalkerDistance.mDir[2]);
		end += Do("wait 8", "show");
		Assert.Contains("message: CRASHED INTO BUFFER", end);
		Assert.Contains("text finishValue: 0", end);
		Assert.Contains("text scenarioValue: 0", end);
		Assert.Equal(1, PlayerPrefs.GetInt("Tier0Scenario0"));
		Start();
		// A quick run with toP pressed once: after the station stop the train is driven at 100 for
		// 120 s, and that run scores 50.
		Do("click button1", "click Next", "click toP", "click Next", "wait 3", "click StartB");
		DriveToStation();
		Do("wait 3", "click DoorB", "wait 12", "click DoorB", "wait 12", "slide accelerator 100", "wait 120");
		Assert.Contains("text scenarioValue: 50", Do("show"));
	}

	[Fact]
	public void XpOverflowCarriesIntoTheNextLevel() {
		// The player starts at level 1 with 350 XP banked.
		StartWith(("careerLevel", 1), ("previousTotal", 350));
		Do("click button0", "click careerTier1", "wait 1", "click Next", "wait 3", "click StartB");
		DriveToStation();
		Run(10);
		Do("wait 10");
		int total = PlayerPrefs.GetInt("BestScoreT0S0");
		// The new previousTotal, total - 50, equals 350 + total - 400, so level 1 took 400 XP.
		Assert.Equal(new[] { 2, total - 50 }, new[] { PlayerPrefs.GetInt("careerLevel"), PlayerPrefs.GetInt("previousTotal") });
	}

	[Fact]
	public void TheTutorialPointsTheWayAndHintsCanBeFilteredOrSkipped() {
		Start();
		// On a first career run with no hint filter set, the tutorial asks for the doors first.
		Assert.Contains("message: PRESS BUTTON TO OPEN DOORS", Do("click closeLanguage", "click button0", "click careerTier1", "wait 1", "click Next") + Run(3));
		Assert.True(MessageSystem.helpRequired);
		string hints = Do("click StartB") + Run(12);
		Assert.Contains("message: PUSH ACCELERATOR UP TO MOVE TRAIN", hints);
		// H steps through the hints; seven presses reach the stop-distance hint.
		Assert.Contains("message: STOP THE TRAIN WHEN DISTANCE IS LESS THAN 15", Do("key H") + Run(4) + Do("key H", "key H", "key H", "key H", "key H", "key H") + Run(30));
		Assert.DoesNotContain("[exception]", Do("key H", "key H", "key H", "key H", "key H") + Run(40));	// H past the last hint, 41
		Start();
		// hint0 on the hints page is set, yet skipHelp still appears in the run.
		Do("click button3", "click optionButton1", "click hint0", "key Escape", "key Escape", "click button0", "click careerTier1", "wait 1", "click Next", "wait 3");
		Assert.Contains("button skipHelp", Do("show"));
		Do("click skipHelp");
		Assert.Equal(10, PlayerPrefs.GetInt("helpCounter"));
		string quiet = Do("click StartB", "slide accelerator 30") + Run(30);
		Assert.DoesNotContain("message: PUSH ACCELERATOR", quiet);
		// With hints skipped no overspeed message shows, though one speed penalty is still
		// counted.
		Assert.DoesNotContain("message: OVERSPEEDING", quiet);
		Assert.Equal(1, Game.penaltyManager.speedP);
	}

	[Fact]
	public void FreeRoamHasNoStationHudAndExitsToTheMenu() {
		Start();
		// toP pressed once, then freeRoam, picks a free-roam quick run.
		Do("click closeLanguage", "click button1", "click Next", "click toP", "click freeRoam", "click Next", "wait 3");
		string hud = Do("click StartB", "show");
		Assert.Contains("button freeRoamExit", hud);
		Assert.DoesNotContain("signalText", hud);
		Assert.DoesNotContain("timeText", hud);
		Assert.DoesNotContain("distanceText", hud);
		Assert.Contains("text trainSpeedText", hud);
		// Two minutes at 34 take the train through Calatayud without stopping.
		Do("slide accelerator 34", "wait 120");
		Assert.Equal(3, Game.stCount);	// Calatayud, run through, is left behind
		Do("click freeRoamExit", "wait 1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
