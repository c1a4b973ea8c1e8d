using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the game afresh, as the player does, on a new data folder, and reads
/// what it prints.</summary>
public abstract class GameTest : IDisposable {
	protected readonly string Data = Path.Combine(Path.GetTempPath(), "trainsim-test-" + Guid.NewGuid().ToString("N"));
	readonly StringWriter output = new StringWriter();
	Player.Host host;

	protected GameTest() {
		Engine.Out = output;
		Engine.Boot(Data);
	}

	/// <summary>Starts the program (scene 0) on this test's data folder.</summary>
	protected void Start() { host = new Player.Host(Data); }

	/// <summary>Runs player commands and returns what they printed.</summary>
	protected string Do(params string[] commands) {
		int from = output.GetStringBuilder().Length;
		foreach (string c in commands)
			host.Execute(c);
		return output.GetStringBuilder().ToString(from, output.GetStringBuilder().Length - from);
	}

	protected string Output { get { return output.ToString(); } }

	public void Dispose() {
		Engine.Out = Console.Out;
		try { Directory.Delete(Data, true); } catch (IOException) { }
	}
}
