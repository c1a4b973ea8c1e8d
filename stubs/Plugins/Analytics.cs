// Stand-in for the Android plugin's Google Analytics: tracking, events and timings are printed, not sent.
using UnityEngine;
using SA.Pattern;
using SA.Android.Analytics;

public class AndroidGoogleAnalytics {
	public static AndroidGoogleAnalytics instance {
		get {
			return Singleton<AndroidGoogleAnalytics>.Instance;
		}
	}

	public void StartTracking() {
		AnalyticsHit.Send("start tracking");
	}

	public void SendEvent(string category, string action, string label) {
		AnalyticsHit.Send("event " + category + " / " + action + " / " + label);
	}

	public void SendTiming(string category, long time) {
		AnalyticsHit.Send("timing " + category + ": " + time);
	}
}

namespace SA.Android.Analytics {
	// Sends one hit to the analytics service; here it prints it.
	public static class AnalyticsHit {
		public static void Send(string hit) {
			Engine.Effect("analytics", hit);
		}
	}
}
