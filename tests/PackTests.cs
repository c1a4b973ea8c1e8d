/*
 * Runs a Python static file server over stubs/packs on a loopback port and points the game at it
 * through PACK_SERVER. Through the options' asset page, the tests download, delete and check
 * packs. The constructor finds a free port, sets the variable and waits for the server to answer.
 * Dispose stops the server and clears the variable before the base class removes the data folder.
 * Store seeds packs as already stored, and Downloads steps frames until the result toast appears.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The content packs and the pack checks of the career cards, against the packs served as the
/// README serves them, on a free loopback port named to the game by PACK_SERVER.</summary>
public class PackTests : GameTest, IDisposable {
	/// <summary>
	/// Found once for the class, by walking up from the test binaries until a stubs/packs folder
	/// appears.
	/// </summary>
	static readonly string Packs = FindPacks();
	readonly int port;
	Process server;

	public PackTests() {
		// Port 0 lets the system pick a free loopback port. The listener is stopped straight away
		// so that the server can bind that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		// This is set after GameTest's constructor has booted the engine but before any Start, so
		// every game a test starts reads this address.
		Environment.SetEnvironmentVariable("PACK_SERVER", "http://127.0.0.1:" + port + "/");
		Serve();
	}

	static string FindPacks() {
		DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
		while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "packs")))
			dir = dir.Parent;
		return Path.Combine(dir.FullName, "stubs", "packs");
	}

	/// <summary>python3 -m http.server PORT --bind 127.0.0.1 --directory stubs/packs, once it answers.</summary>
	void Serve() {
		ProcessStartInfo start = new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1 --directory " + Packs) {
			RedirectStandardOutput = true, RedirectStandardError = true };
		server = Process.Start(start);
		// Empty handlers combined with asynchronous reads keep draining the redirected output and
		// error streams, so the server never stalls on a full pipe.
		server.OutputDataReceived += (s, e) => { };
		server.ErrorDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		server.BeginErrorReadLine();
		// Tries to connect up to 100 times, 100 ms apart (about ten seconds), and returns on the
		// first success.
		for (int i = 0; i < 100; i++) {
			try {
				using (TcpClient c = new TcpClient("127.0.0.1", port))
					return;
			} catch (SocketException) {
				System.Threading.Thread.Sleep(100);
			}
		}
		throw new TimeoutException("the pack server did not start");
	}

	void StopServer() {
		// A null server means it has already been stopped, as a test may do, so Dispose can call
		// this method again safely.
		if (server == null)
			return;
		server.Kill();
		server.WaitForExit();
		server.Dispose();
		server = null;
	}

	/// <summary>
	/// Hides GameTest.Dispose. Because the class lists IDisposable again, the interface call that
	/// xUnit makes reaches this method, which then calls the base.
	/// </summary>
	public new void Dispose() {
		StopServer();
		Environment.SetEnvironmentVariable("PACK_SERVER", null);
		base.Dispose();
	}

	void Store(params string[] files) {
		foreach (string f in files)
			File.Copy(Path.Combine(Packs, f), Path.Combine(Data, f));
	}

	/// <summary>Starts past the first start, with the prefs a test sets, and lets the stored packs load.</summary>
	void Restart(string pref = null, int value = 0) {
		Start();
		Do("click closeLanguage");
		// The second Start is needed only when a pref was set, so that the menu reads it when it
		// starts.
		if (pref != null) {
			PlayerPrefs.SetInt(pref, value);
			PlayerPrefs.Save();
			Start();
		}
		// Half a second lets the stored packs load before the test inspects the menu.
		Do("wait 0.5");
	}

	/// <summary>Runs frame by frame, showing the screen, until the download queue ends in a toast and
	/// the menu has reloaded (up to 20 seconds: downloads take real time).</summary>
	string Downloads() {
		string seen = "";
		// 600 frames of 0.033 seconds cap the wait at about 20 seconds. The extra second after the
		// toast covers the menu reload.
		for (int i = 0; i < 600 && !seen.Contains("[toast] The selected files were"); i++)
			seen += Do("wait 0.033", "show");
		return seen + Do("wait 1");
	}

	bool Stored(string file) { return File.Exists(Path.Combine(Data, file)); }

	/// <summary>
	/// Counts how often what occurs in text: splitting on it gives one more piece than there are
	/// matches.
	/// </summary>
	static int Count(string text, string what) { return text.Split(what).Length - 1; }

	[Fact]
	public void DownloadedPacksShowTheirMenuTrainsAfterTheReloadAndAreDeleted() {
		Restart();
		Do("click button3", "click optionButton12", "click assetToggle2", "click assetToggle3");
		string run = Do("click Next", "show") + Downloads();
		// While the first of the two downloads runs, the progress line shows the pack count and a
		// percentage.
		Assert.Matches(@"text downloadAsset: \(1/2\)\ntext downloadProgress: \d+%", run);
		Assert.Contains("text downloadAsset: (2/2)", run);
		Assert.Equal(1, Count(run, "[toast] The selected files were downloaded."));
		Assert.True(Stored("Tier2Trains.pack") && Stored("Tier3Trains.pack"));
		Do("click button1");
		// With both train packs stored, the quick-play container holds 12 trains, compared with 3
		// when none are stored.
		Assert.Equal(12, GameObject.Find("TrainContainer").transform.childCount);
		Assert.NotNull(GameObject.Find("MenuTrain9"));
		// Deleting removes both files and the menu train, and toggle 3 again offers Tier 3 Trains.
		string menu = Do("key Escape", "click button3", "click optionButton12", "click DeleteAssets", "show");
		Assert.Contains("text assetToggleLabel3: Tier 3 Trains", menu);
		Assert.False(Stored("Tier2Trains.pack") || Stored("Tier3Trains.pack"));
		Assert.Null(GameObject.Find("MenuTrain9"));
	}

	[Fact]
	public void AFailedDownloadSaysSoStoresNothingAndLeavesNoSuccessBehind() {
		Restart();
		// With the server stopped, the download must fail and leave only prefs.txt in the data
		// folder.
		StopServer();
		string failed = Do("click button3", "click optionButton12", "click assetToggle0", "click Next") + Downloads();
		Assert.Contains("[toast] The selected files were not downloaded.", failed);
		Assert.DoesNotContain("were downloaded", failed);
		Assert.Equal(new[] { "prefs.txt" }, Array.ConvertAll(Directory.GetFiles(Data), Path.GetFileName));
		// Serve restarts on the same port, which PACK_SERVER still names, and the same toggle then
		// succeeds.
		Serve();
		string again = Do("click button3", "click optionButton12", "click assetToggle0", "click Next") + Downloads();
		Assert.Equal(1, Count(again, "[toast] The selected files were downloaded."));
		Assert.True(Stored("Route2Environment.pack"));
	}

	[Fact]
	public void ACareerTierNeedsItsTrainsPackTickedAndLocked() {
		Store("Route2Environment.pack");
		Restart("tierUnlocked", 3);
		// Next on tier 2 without its trains pack keeps the player in MainMenu on the asset list.
		// There, that pack's toggle is ticked and locked so it cannot be turned off.
		string menu = Do("click button0", "click careerTier2", "wait 1", "click Next", "click assetToggle1", "show");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Contains("toggle assetToggle0: off\ntext assetToggleLabel0: Route 3 Environment", menu);
		Assert.Contains("[player] assetToggle1 is not interactable", menu);
		Assert.Contains("toggle assetToggle1: on (locked)\ntext assetToggleLabel1: Tier 2 Trains", menu);
		Assert.Contains("toggle assetToggle2: off\ntext assetToggleLabel2: Tier 3 Trains", menu);
	}

	[Fact]
	public void EachShownToggleDownloadsThePackItNamesWhenSomeAreStored() {
		Store("Route2Environment.pack", "Tier2Trains.pack");
		Restart();
		// Stored packs get no toggle, so the remaining ones shift down: index 0 is Route 3
		// Environment, index 1 is Tier 3 Trains, and no index 2 is shown.
		string menu = Do("click button3", "click optionButton12", "show");
		Assert.Contains("text assetToggleLabel0: Route 3 Environment", menu);
		Assert.Contains("text assetToggleLabel1: Tier 3 Trains", menu);
		Assert.DoesNotContain("assetToggle2", menu);
		Do("click assetToggle1", "click Next");
		Downloads();
		Assert.True(Stored("Tier3Trains.pack"));
		Assert.False(Stored("Route3Environment.pack"));
	}

	[Fact]
	public void AHigherBundleCodeDeletesTheStoredPacksAtStart() {
		// Start first, so that the data folder and prefs exist before the packs are copied in and
		// the lower BundleCode is written.
		Start();
		Store("Route3Environment.pack", "Tier3Trains.pack");
		PlayerPrefs.SetInt("BundleCode", AdScript.bundleCode - 1);
		PlayerPrefs.Save();
		Restart();
		Assert.False(Stored("Route3Environment.pack") || Stored("Tier3Trains.pack"));
		Assert.Equal(AdScript.bundleCode, PlayerPrefs.GetInt("BundleCode"));
		Do("click button1");
		Assert.Equal(3, GameObject.Find("TrainContainer").transform.childCount);
	}
}
