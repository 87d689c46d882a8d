/*
 * Starts the shared FPS counter with a 0.5-second refresh and a 40 FPS cap; only the Windows
 * editor displays it.
 */
using UnityEngine;

namespace GameCode.Common {
	public static class GameAppconfig {
		public static void Config() {
			if (Application.platform == RuntimePlatform.WindowsEditor) {
				GameFPS.Instance.Open(0.5f, 40, true);
			}else if (Application.platform == RuntimePlatform.Android) {
				GameFPS.Instance.Open(0.5f, 40);
			}
		}
	}
}
