// Stand-in for the game's scenes and prefabs, which the engine's editor makes: registers each
// scene and resource with the engine stand-in.
using UnityEngine;

public static class StandIns {
	public static void Register() {
		Trains.Register();
		Routes.Register();
		MainMenu.Register();
	}
}
