/*
 * Drives the game through player commands and checks the camera. Press clicks the camera button
 * and reads back the view number. RainyRunFromStation2 and DriveTo set up a run and move it to a
 * track position. Each Fact then asserts the view order, where the camera stands, rain hiding,
 * zoom, the sidebar position or the screenshot files. Positions are read from the signal manager's
 * trainPos, so DriveTo only makes progress after StartB has been clicked.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Camera views, stations and tunnels, the sidebar and the screenshot key, and the rules
/// they rest on.</summary>
public class CameraTests : GameTest {
	static CameraManager Cam { get { return Game.cameraManager; } }
	/// <summary>
	/// Unpacks a vector into a float array, so that Assert.Equal compares the three components one
	/// by one and exactly.
	/// </summary>
	static float[] At(Vector3 v) { return new[] { v.x, v.y, v.z }; }

	/// <summary>Presses the camera button and returns the view it lands on.</summary>
	int Press() {
		Do("click CamB");
		return Cam.camCount;
	}

	/// <summary>Starts a quick run in the rain (train 1, three cars) from station 2 to 3 of route 1,
	/// past its first tunnel, after turning off the camera-angle toggles named.</summary>
	void RainyRunFromStation2(params string[] anglesOff) {
		Start();
		Do("click closeLanguage", "click button3", "click optionButton4");
		foreach (string angle in anglesOff)
			Do("click " + angle);
		// The double Escape closes the option pages before the quick-play screens open, and the
		// three weatherP clicks select the rain.
		Do("key Escape", "key Escape", "click button1", "click Next", "click weatherP", "click weatherP", "click weatherP", "click toP", "click fromP", "click Next", "wait 3", "click StartB");
	}

	void DriveTo(float distance) {
		Do("slide accelerator 25");
		// This loop has no cap, so the train must be able to move; every distance in this class is
		// reached at 25% accelerator.
		while (Game.signalManager.trainPos < distance)
			Do("wait 1");
	}

	[Fact]
	public void EachViewHasItsCameraTheSignalViewMovesOnAndTheLastViewIsKept() {
		BeginCareer(1, 0);
		// A horizontal drag in the cab view turns on camRotate and swings the camera to look
		// partly along +x.
		Do("click StartB", "drag 800 500 1200 500");
		Assert.True(Cam.camRotate.enabled);
		Assert.True(Cam.mainCamera.transform.forward.x > 0.2f);
		DriveTo(400);
		Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { Press(), Press(), Press(), Press() });
		Assert.Equal("CamPos3Main", Cam.smoothFollow.target.name);
		Vector3 signal = Game.signalManager.routeSignal[Game.signalManager.signalCounter].transform.position;
		// The signal view sits at a fixed offset of (-4, 3, -7) from the current signal.
		Assert.Equal(At(signal + new Vector3(-4, 3, -7)), At(Cam.mainCamera.transform.position));
		Assert.True(Cam.smoothLookAt.enabled);
		// signalCounter is read again here, so once the train is 310 past the first signal, the
		// camera must stand at whichever signal is current then.
		DriveTo(signal.z + 310);
		Assert.Equal(At(Game.signalManager.routeSignal[Game.signalManager.signalCounter].transform.position + new Vector3(-4, 3, -7)), At(Cam.mainCamera.transform.position));
		// After view 5 the button gives -1. A drag in that view moves the camera relative to the
		// head car, and further presses wrap round to 0 and then 1.
		Assert.Equal(new[] { 5, -1 }, new[] { Press(), Press() });
		Vector3 before = Cam.mainCamera.transform.position - Cam.FirstCar.transform.position;
		Do("drag 800 500 1200 500");
		Assert.NotEqual(At(before), At(Cam.mainCamera.transform.position - Cam.FirstCar.transform.position));
		Assert.Equal(new[] { 0, 1 }, new[] { Press(), Press() });
		// The new run starts on view 1, the view that was in use when the previous run ended.
		BeginCareer(1, 0);
		Assert.Equal(1, Cam.camCount);
		Assert.Equal("CamPos1Main", Cam.smoothFollow.target.name);
	}

	[Fact]
	public void ViewsWhoseOptionIsOffAreSkippedAndRainSkipsView5() {
		Start();
		Do("click closeLanguage", "click button3", "click optionButton4", "click angle1", "click angle3", "key Escape", "key Escape",
			"click button1", "click Next", "click weatherP", "click weatherP", "click weatherP", "click Next", "wait 3", "click StartB");
		DriveTo(400);
		// With angle1 and angle3 off and rain on, the button never gives 5: view 4 is followed by
		// -1.
		Assert.Equal(new[] { 3, 4, -1, 0 }, new[] { Press(), Press(), Press(), Press() });
	}

	[Fact]
	public void InAStationOutsideViewsAreSkippedAndWithNoViewLeftTheCabStays() {
		RainyRunFromStation2("angle0", "angle1", "angle2");
		// The run begins inside a tunnel. With angles 0 to 2 off, the only view offered there is
		// the cab, 0.
		Assert.True(Cam.insideTunnel);
		Assert.Equal(0, Press());
		DriveTo(2600);
		Assert.Equal(2, Press());
	}

	[Fact]
	public void StationsAndTunnelsHideTheRainAndTurnAnOutsideViewAround() {
		RainyRunFromStation2();
		GameObject rain = Game.weatherManager.Rain.transform.parent.gameObject;
		Assert.False(rain.activeSelf);
		Assert.NotNull(GameObject.Find("RainOutside"));
		DriveTo(2600);
		Assert.True(rain.activeSelf && !Cam.insideTunnel);
		Assert.False(Game.weatherManager.dirLight.GetComponent<Lightning>().enabled);
		Assert.Equal(new[] { 1, 2 }, new[] { Press(), Press() });
		// Stops at the first change away from view 2, or at 4200 so that a missing change cannot
		// loop forever. The change must come between 3500 and 3530 and land on view 3.
		while (Cam.camCount == 2 && Game.signalManager.trainPos < 4200)
			Do("wait 0.1");
		Assert.InRange(Game.signalManager.trainPos, 3500, 3530);
		Assert.Equal(3, Cam.camCount);
		Assert.DoesNotContain("[sound] thunder", Output);
	}

	[Fact]
	public void PinchZoomsTheCabAndFrontViewsWithin30To60Degrees() {
		BeginCareer(1, 0);
		// The first pinch clamps the field of view to 30 and the second to 60. After two camera
		// presses, a pinch leaves it at 60.
		Do("click StartB", "pinch 200 400");
		Assert.Equal(30f, Cam.mainCamera.fieldOfView);
		Do("pinch 400 100");
		Assert.Equal(60f, Cam.mainCamera.fieldOfView);
		Do("click CamB", "click CamB", "pinch 200 400");
		Assert.Equal(60f, Cam.mainCamera.fieldOfView);
	}

	[Fact]
	public void TheSidebarHidesWhenIdleAndComesBackOnATouchAtTheLeft() {
		Start();
		Do("click closeLanguage", "click button3", "click optionButton1", "click autohide1", "key Escape", "key Escape",
			"click button0", "click careerTier1", "wait 1", "click Next", "wait 3", "click StartB");
		Transform sidebar = GameObject.Find("ButtonRegion").transform;
		Do("wait 2");
		// Two seconds in, the sidebar is still at its shown x of -887; by five seconds it has slid
		// to -1026 or beyond.
		Assert.Equal(-887f, sidebar.localPosition.x);
		Do("wait 3");
		Assert.True(sidebar.localPosition.x <= -1026f);
		// A tap at x 1000 leaves the sidebar hidden; only a tap near the left edge, at x 100,
		// brings it back within 1.5 seconds.
		Do("tap 1000 500", "wait 1");
		Assert.True(sidebar.localPosition.x <= -1026f);
		Do("tap 100 500", "wait 1.5");
		Assert.Equal(-887f, sidebar.localPosition.x);
	}

	[Fact]
	public void KeySSavesNumberedScreenshots() {
		BeginCareer(1, 0);
		// Each press of S prints a screenshot line and writes the next numbered file, Image 0 then
		// Image 1, into the data folder.
		Assert.Contains("[screenshot] ", Do("key S", "key S"));
		Assert.True(File.Exists(Path.Combine(Data, "Image 0")) && File.Exists(Path.Combine(Data, "Image 1")));
	}
}
