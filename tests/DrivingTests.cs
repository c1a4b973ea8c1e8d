/*
 * Each Fact begins a career or quick run through player commands and drives it with the
 * accelerator slider. It advances time either with fixed waits or with Run, which steps a tenth of
 * a second at a time and collects HUD messages. It then checks the HUD text, the cars' spline
 * distances, the penalty manager's counts and the printed sound lines. Speed is read from
 * SplineWalkerDistance.Speed[1], the same slot GameTest uses for the player's train.
 */
using UnityEngine;
using Xunit;

/// <summary>Driving: the accelerator and the cars along the track, speed limits, brakes, reverse,
/// the buffers, and the train's sounds.</summary>
public class DrivingTests : GameTest {
	[Fact]
	public void TheAcceleratorDrivesEveryCarAlongTheTrack() {
		BeginCareer(1, 0);
		SplineWalkerDistance head = Game.trainManager.engineSplineWalker, last = GameObject.Find("LastCarMain").GetComponent<SplineWalkerDistance>();
		// length is the gap from the head car to the last car before moving; it must be unchanged,
		// to one decimal place, after 30 seconds of driving.
		float length = head.mDistance - last.mDistance, start = head.mDistance;
		string hud = Do("click StartB", "slide accelerator 25", "wait 30", "show");
		Assert.Contains("text trainSpeedText: 75\n", hud);
		Assert.Contains("text accText: 25%", hud);
		Assert.Contains("text timeText: 1:36", hud);
		// The distance shown is station 2 of spline 0 minus the head car's distance, rounded to a
		// whole number.
		Assert.Contains("text distanceText: " + Mathf.RoundToInt(Game.stationPos[1, 0, 2] - head.mDistance), hud);
		Assert.InRange(head.mDistance - start, 400f, 420f);
		Assert.Equal(length, head.mDistance - last.mDistance, 1);
		// The last car's spline distance must match its world z, so this stretch of track lies
		// along world z.
		Assert.Equal(last.mDistance, last.transform.position.z, 1);
	}

	[Fact]
	public void LimitsChangeByZoneAndOverspeedingCostsOncePerExcursion() {
		BeginCareer(1, 0);
		string run = Do("click StartB", "slide accelerator 30") + Run(30);
		Assert.Contains("message: OVERSPEEDING", run);
		Assert.Contains("message: HIGH SPEED ZONE BEGINS", run);
		// Running at 30% counts one overspeeding excursion. Leaving the high-speed zone while
		// still fast counts a second, and the total of 20 is 10 for each.
		Assert.Equal(1, Game.penaltyManager.speedP);
		Assert.Contains("text currentSpeedLimit: 250", Do("show"));
		run = Run(45);
		Assert.Contains("message: HIGH SPEED ZONE ENDS", run);
		Assert.Equal(2, Game.penaltyManager.speedP);
		Assert.Equal(20, Game.penaltyManager.totalPenalty);
		Assert.Equal(80f, Game.throttleManager.limit);
		Color32 shown = GameObject.Find("trainSpeedText").GetComponent<UnityEngine.UI.Text>().color;
		// After the second excursion, with the limit back at 80, the speed text is drawn in pure
		// red.
		Assert.Equal(new byte[] { 255, 0, 0 }, new[] { shown.r, shown.g, shown.b });
	}

	[Fact]
	public void RunningFarOverTheLimitDerailsAndFailsTheLevel() {
		BeginCareer(1, 0);
		string run = Do("click StartB", "slide accelerator 34") + Run(70);
		// At 34% the train passes 1600 without failing. Raising the slider to 40 fails the level
		// within five seconds and stops the train, and three seconds later the game is back in
		// MainMenu with successState 0.
		Assert.True(Game.signalManager.trainPos > 1600);
		Assert.DoesNotContain("LEVEL FAILED", run);
		run = Do("slide accelerator 40") + Run(5);
		Assert.Contains("message: LEVEL FAILED", run);
		Assert.Equal(0f, SplineWalkerDistance.Speed[1]);
		Run(3);
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(0, Game.completionManager.successState);
	}

	[Fact]
	public void TheEmergencyBrakeStopsQuicklyWithAPenalty() {
		BeginCareer(1, 0);
		Do("click StartB", "slide accelerator 25", "wait 40");
		float from = Game.signalManager.trainPos;
		string run = Do("click BrakeB", "wait 0.1", "show") + Run(10);
		Assert.Contains("message: EMERGENCY BRAKE APPLIED", run);
		Assert.Contains("sound Sound brake", run);
		// One emergency brake counts once and adds 20 to the total. Stopping from the 40-second
		// cruise takes 60 to 80 along the track, and the accelerator slider is reset to 0.
		Assert.Equal(new[] { 1, 20 }, new[] { Game.penaltyManager.brakeP, Game.penaltyManager.totalPenalty });
		Assert.Equal(0f, SplineWalkerDistance.Speed[1]);
		Assert.InRange(Game.signalManager.trainPos - from, 60f, 80f);
		Assert.Contains("slider accelerator: 0", Do("show"));
	}

	[Fact]
	public void RunningPastTheLastStationEndsAtTheBuffer() {
		Start();
		Do("click closeLanguage", "click button1", "click Next", "click fromP", "click fromP", "click fromP", "click toP", "click toP", "click toP", "click Next", "wait 3");
		// Starting from the defaults (from 1, to 2), three fromP clicks give 5, skipping 2 because
		// the destination holds it. Three toP clicks give 6, skipping 5.
		Assert.Equal(new[] { 5, 6 }, new[] { Game.startingStation, Game.endingStation });
		string run = Do("click StartB", "slide accelerator 30") + Run(140);
		Assert.Contains("message: STATION MISSED", run);
		Assert.Contains("message: CRASHED INTO BUFFER", run);
		// The head car ends at or past the end of spline 0.
		Assert.True(Game.trainManager.engineSplineWalker.mDistance >= Game.trainManager.route[0].Length);
	}

	[Fact]
	public void EngineSoundFollowsSpeedAndTheVolumeOptions() {
		Start();
		Do("click closeLanguage", "click button3", "click optionButton3", "slide engine 4", "slide master 6");
		Do("key Escape", "key Escape", "click button0", "click careerTier1", "wait 1", "click Next", "wait 3");
		// The first DoorB click opens the doors with a sound; the second closes them before
		// StartB.
		Assert.Contains("sound Sound door open", Do("click DoorB", "show"));
		string cab = Do("click DoorB", "wait 3", "click StartB", "slide accelerator 25", "wait 30", "show");
		// Engine slider 4 gives a volume of 0.12 in the cab, and master slider 6 sets
		// AudioListener.volume to 0.6. Pressing CamB to leave the cab doubles the engine volume to
		// 0.24 at the same pitch.
		Assert.Contains("sound Sound engine loop pitch 0.73 volume 0.12", cab);
		Assert.Equal(0.6f, AudioListener.volume);
		Assert.Contains("sound Sound engine loop pitch 0.73 volume 0.24", Do("click CamB", "show"));
	}

	[Fact]
	public void UnitAndBrakingOptionsChangeTheRun() {
		Start();
		Do("click closeLanguage", "click button3", "click optionButton2", "click unit0", "click braking0");
		Do("key Escape", "key Escape", "click button0", "click careerTier1", "wait 1", "click Next", "wait 3");
		// unit0 shows speed in miles per hour, so 75 km/h appears as 46.6.
		Assert.Contains("text trainSpeedText: 46.6\n", Do("click StartB", "slide accelerator 25", "wait 30", "show"));
		Assert.Equal(75, Game.throttleManager.appliedSpeed);	// km/h, as the limits the tutorial compares it with
		float from = Game.signalManager.trainPos;
		Do("slide accelerator 0", "wait 60");
		// With braking0 and the accelerator at 0, the train coasts 420 to 450 in 60 seconds.
		Assert.InRange(Game.signalManager.trainPos - from, 420f, 450f);
	}
}
