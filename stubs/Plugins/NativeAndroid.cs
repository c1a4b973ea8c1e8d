// Stand-in for the Android plugin's native bits: its settings, toasts and immersive mode.
using UnityEngine;

public class ImmersiveMode {
	public void EnableImmersiveMode() {
		Engine.Effect("immersive", "enable immersive mode");
	}
}

namespace SA.Android {
	public class AndroidNativeSettings {
		public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

		public string base64EncodedPublicKey;

		private AndroidNativeSettings() {
		}
	}

	public static class AndroidToast {
		public static void ShowToastNotification(string text, int duration) {
			Engine.Effect("toast", text);
		}
	}
}
