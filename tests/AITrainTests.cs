using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Computer-driven trains: they come along the other track, stop at stations with
/// their doors, and make way for the next; and the spawn, station, braking and removal rules.</summary>
public class AITrainTests : GameTest {
	const AITrainRunning.AITrainState Slowing = AITrainRunning.AITrainState.slowing, Stopped = AITrainRunning.AITrainState.stopped;

	/// <summary>The AI train spawned n-th in this run, while it is there.</summary>
	static AITrainRunning AI(int n) {
		GameObject train = GameObject.Find("DummyTrain" + n);
		return train == null ? null : train.GetComponent<AITrainRunning>();
	}

	static float Speed(AITrainRunning ai) { return DummyTrainWalker.Speed[ai.trainNumber]; }

	static Transform Player { get { return Game.trainManager.FirstCar.transform; } }

	/// <summary>How far a point is ahead of the player's head car (behind if negative).</summary>
	static float Ahead(Vector3 p) { return Vector3.Dot(p - Player.position, Player.forward); }

	/// <summary>Where an AI train's head car came into the run.</summary>
	static Vector3 Spawn(AITrainRunning ai) { return ai.firstCar.Spline.InterpolateByDistance(ai.firstCar.InitialDistance); }

	/// <summary>Runs the game in steps of a number of seconds until done, at most so many steps.</summary>
	void WaitFor(Func<bool> done, string step, int most) {
		for (int i = 0; i < most && !done(); i++)
			Do("wait " + step);
	}

	/// <summary>A quick run on a route, with every tier unlocked and every pack stored.</summary>
	void BeginQuick(int route) {
		Start();
		Do("click closeLanguage");
		PlayerPrefs.SetInt("tierUnlocked", 3);
		PlayerPrefs.Save();
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "packs")))
			dir = dir.Parent;
		foreach (string pack in Directory.GetFiles(Path.Combine(dir.FullName, "stubs", "packs"), "*.pack"))
			File.Copy(pack, Path.Combine(Data, Path.GetFileName(pack)));
		Start();
		Do("wait 1", "click button1", "click Next", "click tier" + route, "click Next", "wait 3");
	}

	[Fact]
	public void ATrainComesAlongTheOtherTrackStopsAtTheStationWithItsDoorsOpenAndLeaves() {
		BeginCareer(1, 0);
		AITrainRunning ai = AI(1);
		DummyTrainWalker head = ai.firstCar;
		// no pack is stored: a built-in train, on spline 1, 1000 to 2000 ahead and coming
		Assert.Contains(ai.trainIndex, new[] { 1, 2, 12 });
		Assert.Equal(Game.trainManager.route[1], head.Spline);
		Assert.InRange(Ahead(Spawn(ai)), 950, 2000);
		Assert.True(Vector3.Dot(head.transform.forward, Player.forward) < -0.99f);
		Assert.Contains("sound DummySoundObject(Clone) dummy 2 loop", Do("show"));
		Do("key O", "wait 3");	// the O key opens the player's doors, not a passing train's
		Assert.Equal(new[] { 1, -1 }, new[] { Game.trainManager.doorsOpen.doorState, ai.GetComponent<DoorsOpen>().doorState });
		// the first station at least 200 ahead on its spline: the player's own, Madrid Atocha
		WaitFor(() => ai.state == Stopped, "5", 30);
		Assert.Equal(0f, Speed(ai));
		Assert.InRange(head.mDistance, Game.stationPos[1, 1, 6], Game.stationPos[1, 1, 6] + 5);
		Do("wait 3");
		Assert.Equal(1, ai.GetComponent<DoorsOpen>().doorState);
		Do("wait 15");
		Assert.Equal(-1, ai.GetComponent<DoorsOpen>().doorState);
		Do("wait 5");
		Assert.True(head.mDistance > Game.stationPos[1, 1, 6] + 30);
	}

	[Fact]
	public void ATrainBrakesInFiveStepsOf6OverItsLast200AndStopsAtTheStationMark() {
		BeginCareer(1, 1);
		AITrainRunning ai = AI(1);
		// a player at station 5 of spline 1; the train on spline 0 heads for its station 2
		float stop = Game.stationPos[1, 0, 2] + 40;
		WaitFor(() => ai.state == Slowing, "1", 90);
		for (int i = 0; i < 60 && ai.state == Slowing; i++) {
			int step = Mathf.Clamp((int)((200 - (stop - ai.firstCar.mDistance)) / 40), 0, 4);
			Assert.InRange(Speed(ai), 24 - 6 * step - 0.31f, 30 - 6 * step + 0.31f);
			Do("wait 0.5");
		}
		Assert.Equal(Stopped, ai.state);
		Assert.Equal(0f, Speed(ai));
		Assert.InRange(ai.firstCar.mDistance, stop - 40, stop - 35);
	}

	[Fact]
	public void OnRoutes1And2ATrainGoes300BehindThePlayerAndTheNextComesAhead() {
		BeginCareer(1, 0);
		Do("click StartB", "slide accelerator 25");
		Transform first = AI(1).firstCar.transform;
		float behind = 0;
		WaitFor(() => { if (AI(1) != null) behind = -Ahead(first.position); return AI(2) != null; }, "1", 90);
		Assert.Null(AI(1));
		Assert.InRange(behind, 200, 310);
		Assert.InRange(Ahead(Spawn(AI(2))), 900, 2000);
	}

	[Fact]
	public void OnRoute3ATrainComesEvery45sStopsAtTheFirstStopAheadOnItsSplineAndGoesAtItsEnd() {
		BeginQuick(3);
		DummyTrainWalker head = AI(1).firstCar;
		CurvySplineGroup group = GameObject.Find("AI Spline Group").GetComponent<CurvySplineGroup>();
		// a player on spline 0 before 2000: AI spline 4, 1200 along it, coming towards the player
		Assert.Equal(group[4], head.Spline);
		Assert.Equal(1200f, head.InitialDistance);
		Assert.True(Ahead(Spawn(AI(1))) > 1000);
		Assert.True(Vector3.Dot(head.transform.forward, Player.forward) < -0.99f);
		WaitFor(() => AI(2) != null, "1", 60);
		Assert.InRange(head.mDistance - AI(2).firstCar.mDistance, 1345, 1360);
		// its stops are 715, 3381 and 5435: the first 200 or more ahead of 1200 is 3381
		WaitFor(() => AI(1).state == Stopped, "2", 30);
		Assert.InRange(head.mDistance, 3381 - 40, 3381 - 35);
		Do("wait 3");
		Assert.Equal(1, AI(1).GetComponent<DoorsOpen>().doorState);
		float last = 0;
		WaitFor(() => { if (AI(1) == null) return true; last = head.mDistance; return false; }, "1", 90);
		Assert.Null(AI(1));
		Assert.InRange(last, group[4].Length - 91, group[4].Length - 60);
		Assert.NotNull(AI(2));
	}
}
