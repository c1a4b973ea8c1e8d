// Stand-in for the Android plugin's Google Play sign-in and leaderboards: sign-in always succeeds, and what would be shown or submitted is printed.
using System;
using UnityEngine;
using SA.Android.GMS;
using SA.Android.Games;

public enum GPConnectionState {
	STATE_DISCONNECTED,
	STATE_CONNECTING,
	STATE_CONNECTED
}

public class GooglePlayConnection {
	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived;

	public static GPConnectionState State { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

	public void Connect() {
		Engine.Effect("signin", "connect to Google Play: signed in");
		State = GPConnectionState.STATE_CONNECTED;
		ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult(true, 0));
	}

	public void Disconnect() {
		Engine.Effect("signin", "disconnect from Google Play: signed out");
		State = GPConnectionState.STATE_DISCONNECTED;
	}
}

namespace SA.Android.GMS {
	public class GooglePlayConnectionResult {
		internal GooglePlayConnectionResult(bool isSuccess, int code) {
			IsSuccess = isSuccess;
			this.code = code;
		}

		public bool IsSuccess { get; private set; }
		public int code { get; private set; }
	}

	public class GooglePlusAPI {
		public void ClearDefaultAccount() {
			Engine.Effect("signin", "clear the default Google account");
		}
	}
}

namespace SA.Android.Games {
	public class GooglePlayManager {
		public static event Action<GooglePlayResult> ActionLeaderboardsLoaded;

		public void LoadLeaderBoards() {
			Engine.Effect("leaderboard", "load leaderboards: loaded");
			ActionLeaderboardsLoaded?.Invoke(new GooglePlayResult(true));
		}

		public void SubmitScoreById(string leaderboardId, long score) {
			Engine.Effect("leaderboard", "submit score " + score + " to leaderboard " + leaderboardId);
		}

		public void ShowLeaderBoardById(string leaderboardId) {
			Engine.Effect("leaderboard", "show leaderboard " + leaderboardId);
		}

		public void ShowLeaderBoardsUI() {
			Engine.Effect("leaderboard", "show all leaderboards");
		}

		public void ShowAchievementsUI() {
			Engine.Effect("leaderboard", "show achievements");
		}
	}

	public class GooglePlayResult {
		internal GooglePlayResult(bool isSucceeded) {
			IsSucceeded = isSucceeded;
		}

		public bool IsSucceeded { get; private set; }
	}
}
