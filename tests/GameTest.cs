using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh, as the player does, on a new data folder, and reads
/// what it prints.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "driving-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	Player.Host host;

	protected GameTest() {
		Engine.Out = output;
		Engine.Boot(Data);
	}

	/// <summary>Starts the program (scene 0) on this test's data folder.</summary>
	protected void Start() { host = new Player.Host(Data); }

	/// <summary>Starts the game past its first start with progress that takes hours of play stored
	/// in the prefs before the start.</summary>
	protected void StartWith(params (string name, int value)[] prefs) {
		Start();
		Do("click closeLanguage");
		foreach (var (name, value) in prefs)
			PlayerPrefs.SetInt(name, value);
		PlayerPrefs.Save();
		Start();
	}

	/// <summary>Runs player commands and returns what they printed.</summary>
	protected string Do(params string[] commands) {
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands)
			host.Execute(c);
		return output.GetStringBuilder().ToString(from, output.GetStringBuilder().Length - from);
	}

	protected string Output { get { return output.ToString(); } }

	/// <summary>Starts the game past its first start and begins the career scenario shown on the
	/// card "Scenario N" (cards count from 0) of a tier.</summary>
	protected string BeginCareer(int tier, int card) {
		Start();
		return Do("click closeLanguage", "click button0", "click careerTier" + tier, "wait 1", "click Scenario " + card, "wait 1", "click Next", "wait 3");
	}

	string lastMessage = "";

	/// <summary>Runs the game for a while in tenths of a second, as Do("wait ...") does, and adds
	/// each HUD message as it appears ("message: ...").</summary>
	protected string Run(float seconds) {
		string said = "";
		for (int i = 0; i < Mathf.RoundToInt(seconds * 10); i++)
			said += Step();
		return said;
	}

	string Step() {
		string said = Do("wait 0.1");
		string shown = MessageSystem.messageText == null ? "" : MessageSystem.messageText.text;
		if (shown != lastMessage && shown.Length > 0)
			said += "message: " + shown + "\n";
		lastMessage = shown;
		return said;
	}

	/// <summary>Drives on with the accelerator at a setting, and brakes as a driver reading the
	/// distance would, until the train stands at the station it is heading for.</summary>
	protected string DriveToStation(int accelerator = 25, float aim = 5f) {
		string said = Do("slide accelerator " + accelerator);
		for (int i = 0; i < 3000 && SplineWalkerDistance.Speed[1] * SplineWalkerDistance.Speed[1] / 2.4f < Game.stationDistance - aim; i++)
			said += Step();
		said += Do("slide accelerator 0");
		for (int i = 0; i < 600 && SplineWalkerDistance.Speed[1] > 0; i++)
			said += Step();
		return said;
	}

	public void Dispose() {
		Engine.Out = Console.Out;
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
