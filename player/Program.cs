// The console player: `player [--data DIR]` starts the game and reads one command a line from
// standard input (click, key, slide, drag, pinch, tap, wait, show, inspect, quit).
using System;
using System.IO;

namespace Player {
	public static class Program {
		public static int Main(string[] args) {
			string data = Path.Combine(Path.GetTempPath(), "driving-data");
			for (int i = 0; i + 1 < args.Length; i++)
				if (args[i] == "--data")
					data = args[i + 1];
			Host host = new Host(data);
			string line;
			while (!host.Quit && (line = Console.ReadLine()) != null)
				if (!host.Execute(line))
					break;
			UnityEngine.PlayerPrefs.Save();
			return 0;
		}
	}
}
