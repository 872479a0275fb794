// Part of the stand-in for the Unity engine: Application, Screen and SystemInfo.
using System;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public static class Application {
		/// <summary>GAME_DATA_DIR, else a folder under the user's home; made if missing.</summary>
		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) {
					dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-data");
				}
				Directory.CreateDirectory(dir);
				return dir;
			}
		}
		public static RuntimePlatform platform {
			get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
		}
		/// <summary>
		/// Always reports the local network as reachable, whereas Unity reports the device's actual
		/// connection state.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The host's user-interface language.</summary>
		public static SystemLanguage systemLanguage {
			// Any UI language other than Japanese gives English here, whereas Unity maps many more
			// languages.
			get { return System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ja" ? SystemLanguage.Japanese : SystemLanguage.English; }
		}
		/// <summary>No browser here: the last URL asked is kept.</summary>
		public static void OpenURL(string url) { lastOpenedURL = url; }
		internal static string lastOpenedURL;
	}

	public enum SystemLanguage {
		English,
		Japanese,
	}

	public static class Screen {
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public sealed class SleepTimeout {
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo {
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
	}
}
