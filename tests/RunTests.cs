/*
 * Drives the game through scripted clicks, key presses, slider moves and waits, then checks the
 * loaded scene, the game's static state and the text that a show step prints. PlayerPrefs written
 * and saved before a Start carry into that start, which is how a test unlocks a tier before a run.
 * Files written into Data before a Start are also read by it, which is how a test damages packs
 * before the run loads them. The tests cover loading, the standing train and its start button, the
 * cab controls and pause, weather and time of day, and how stations are numbered per spline.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>A run starts: the route scene, the train at its station, the cab controls and the
/// weather, and the settings they rest on.</summary>
public class RunTests : GameTest {
	[Fact]
	public void BeginLoadsTheRouteBehindTheLoadingCard() {
		Start();
		// Next is clicked only after the 1 s wait, so 0.1 s later Route1 is already the loaded
		// level while the loading card is still on screen.
		Do("click closeLanguage", "click button0", "click careerTier1", "wait 1");
		string loading = Do("click Next", "wait 0.1", "show");
		Assert.Equal("Route1", Application.loadedLevelName);
		Assert.Contains("text loadingText: LOADING ", loading);
		// Two more seconds take the card away, and the main camera's listener is on once loading
		// has ended.
		string loaded = Do("wait 2", "show");
		Assert.DoesNotContain("loadingText", loaded);
		Assert.True(Game.cameraManager.mainCamera.GetComponent<AudioListener>().enabled);
		// damaged packs load nothing, and the run starts without what they hold
		File.WriteAllText(Path.Combine(Data, "Tier2Trains.pack"), "damaged");
		File.WriteAllText(Path.Combine(Data, "Route2Environment.pack"), "damaged");
		// Tier 2 has to be unlocked and saved before the next Start so that tier2 can be picked
		// from the menu, and the run then loads from the damaged packs.
		PlayerPrefs.SetInt("tierUnlocked", 2);
		PlayerPrefs.Save();
		Start();
		Do("wait 1", "click button1", "click Next", "click tier2", "click Next", "wait 3");
		// With both packs unreadable, the loading menu still closes within the 3 s wait and the
		// listener is back on.
		Assert.False(Game.inputController.loadingMenu.activeSelf);
		Assert.True(Game.cameraManager.mainCamera.GetComponent<AudioListener>().enabled);
	}

	[Fact]
	public void TheScenarioTrainStandsAtItsStationUntilTheStartButton() {
		BeginCareer(1, 0);
		TrainManager t = Game.trainManager;
		// Scenario 0 uses train 1 with three compartments.
		Assert.Equal(new[] { 1, 3 }, new[] { Game.train, t.compartments });
		SplineWalkerDistance head = t.engineSplineWalker, second = GameObject.Find("SecondCarMain").GetComponent<SplineWalkerDistance>();
		// The engine stands at the station's buffer distance plus the train length along the
		// spline.
		Assert.Equal(t.bufferDistance[1, 0] + t.trainlength, head.mDistance, 3);
		// The second car trails the head by 8.8 plus half of 17.6 less 0.1, that is 8.8 + 8.7 =
		// 17.5.
		Assert.Equal(head.mDistance - 8.8f - (0.5f * 17.6f - 0.1f), second.mDistance, 3);
		// On this stretch the car's distance along the spline and its world z position agree to
		// one decimal.
		Assert.Equal(second.transform.position.z, second.mDistance, 1);
		Assert.Equal(24, LoadHumans.HumanMovement.possibleTargets.Length);
		string before = Do("show");
		Assert.Contains("button StartB", before);
		Assert.DoesNotContain("trainSpeedText", before);
		// Nothing runs yet: initialized stays false until StartB, and the speed readout is absent.
		Assert.False(Game.initialized);
		string after = Do("click StartB", "show");
		Assert.True(Game.initialized && Game.isRunning);
		Assert.Contains("text trainSpeedText: 0", after);
		// The clock starts at 2:06, which is 126 s.
		Assert.Contains("text timeText: 2:06", after);
		Assert.DoesNotContain("button StartB", after);
	}

	[Fact]
	public void CabControlsWorkAndPauseStopsTheRun() {
		BeginCareer(1, 0);
		Do("click DoorB", "wait 3", "click StartB", "wait 3");
		// A doorState of -1 marks shut doors; they are shut three seconds after StartB even though
		// DoorB was clicked before it.
		Assert.Equal(-1, Game.trainManager.doorsOpen.doorState);
		DoorsOpen doors = Game.trainManager.doorsOpen;
		// The local z of every door leaf is taken while the doors are shut, to compare after an
		// interrupted open.
		float[] shut = Array.ConvertAll(doors.door, d => d.transform.localPosition.z);
		Do("key O", "wait 0.5", "key C", "wait 4");	// closed while still opening
		Assert.Equal(-1, doors.doorState);
		Assert.Equal(shut, Array.ConvertAll(doors.door, d => d.transform.localPosition.z));
		Assert.Contains("sound Sound horn 2", Do("click HornB", "show"));
		Do("click LightB", "click CabinB");
		Assert.True(Game.cabinManager.headlight.activeSelf);
		Assert.True(GameObject.Find("Cabin Light").GetComponent<Light>().enabled);
		Do("click CamB");
		Assert.Equal(1, Game.cameraManager.camCount);
		string paused = Do("slide accelerator 50", "wait 2", "click PauseB", "wait 2", "show");
		// The train is moving at 50 on the accelerator when paused, and its position must not
		// change while the game is paused.
		float at = Game.signalManager.trainPos;
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Contains("button ResumeB", paused);
		Assert.DoesNotContain("button HornB", paused);
		Assert.Equal(at, Game.signalManager.trainPos);
		// Escape resumes: the train moves on from the paused position and the volume returns to 1.
		string resumed = Do("key Escape", "wait 1", "show");
		Assert.Contains("button HornB", resumed);
		Assert.True(Game.signalManager.trainPos > at);
		Assert.Equal(1f, AudioListener.volume);
		Do("click PauseB");
		Assert.Contains("[ad] show interstitial", Do("click ExitB", "wait 1"));
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// Exiting from pause has to put timeScale back to the 1 it had before pause set it to 0.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void QuickModeWeatherAndTimeSetTheScene() {
		Start();
		// Starting from the quick-mode defaults, two presses on the weather arrow and four on the
		// time arrow choose the weather and time checked below.
		Do("click closeLanguage", "click button1", "click Next", "click weatherP", "click weatherP", "click timeP", "click timeP", "click timeP", "click timeP", "click Next", "wait 3");
		Assert.True(RenderSettings.fog);
		Color32 fog = RenderSettings.fogColor, tree = Game.weatherManager.tree[0].color;
		// For this pick, the fog is 15 in each channel and the first tree colour is 25 in each
		// channel.
		Assert.Equal(new byte[] { 15, 15, 15, 25, 25, 25 }, new[] { fog.r, fog.g, fog.b, tree.r, tree.g, tree.b });
		Assert.Equal("NightSky", RenderSettings.skybox.name);
		// The night skybox is set and the skydome object is off.
		Assert.False(Game.weatherManager.Skydome.activeSelf);
	}

	[Fact]
	public void StormFlashesAndThundersOnceOutOfTheStation() {
		Start();
		// Four presses on the weather arrow give the storm; carN is pressed twice before it.
		Do("click closeLanguage", "click button1", "click carN", "click carN", "click Next", "click weatherP", "click weatherP", "click weatherP", "click weatherP", "click Next", "wait 3");
		Assert.True(Game.weatherManager.Storm.activeSelf && Game.weatherManager.Storm.GetComponent<AudioSource>().isPlaying);
		// At the station the storm sound plays but lightning is off; it turns on only after a
		// minute on the move at 25, and the thunder sound comes with it.
		Assert.False(Game.weatherManager.dirLight.GetComponent<Lightning>().enabled);
		string outside = Do("click StartB", "slide accelerator 25", "wait 60");
		Assert.True(Game.weatherManager.dirLight.GetComponent<Lightning>().enabled);
		Assert.Contains("[sound] thunder", outside);
	}

	[Fact]
	public void CareerAndQuickRunsCountSpline1StationsTheOtherWay() {
		BeginCareer(1, 1);
		// Scenario 1 on spline 1 runs from station 5 to 6, so there is one station in total;
		// totalStation is ending minus starting here, as in the quick run below, where 5 - 2 = 3.
		Assert.Equal(new[] { 1, 1, 2, 5, 6, 6, 1 }, new[] { Game.route, Game.spline, Game.train, Game.startingStation, Game.endingStation, Game.stCount, Game.totalStation });
		// The engine starts exactly at station 5's mark on spline 1.
		Assert.Equal(Game.stationPos[1, 1, 5], Game.trainManager.engineSplineWalker.mDistance);
		Start();
		// Three presses on fromP move the quick run's start to station 2, with the end at 5.
		Do("click button1", "click carN", "click Next", "click fromP", "click fromP", "click fromP", "click Next", "wait 3");
		Assert.Equal(new[] { 1, 1, 2, 2, 5, 3 }, new[] { Game.route, Game.spline, Game.trainManager.compartments, Game.startingStation, Game.endingStation, Game.totalStation });
	}
}
