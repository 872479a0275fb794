// Part of the stand-in for the Unity engine: PlayerPrefs, kept in a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>Every change is written through to the file at once, so nothing waits for Save or a clean quit.</summary>
	public static class PlayerPrefs {
		sealed class Store {
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}
		static Store store;

		static string file { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }
		static Store prefs {
			get {
				if (store == null) {
					store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
				}
				return store;
			}
		}

		public static void SetInt(string key, int value) { remove(key); prefs.ints[key] = value; Save(); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return prefs.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void SetFloat(string key, float value) { remove(key); prefs.floats[key] = value; Save(); }
		public static float GetFloat(string key, float defaultValue) { return prefs.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static void SetString(string key, string value) { remove(key); prefs.strings[key] = value ?? ""; Save(); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return prefs.strings.TryGetValue(key, out string v) ? v : defaultValue; }
		public static bool HasKey(string key) { return prefs.ints.ContainsKey(key) || prefs.floats.ContainsKey(key) || prefs.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { remove(key); Save(); }
		static void remove(string key) {
			prefs.ints.Remove(key);
			prefs.floats.Remove(key);
			prefs.strings.Remove(key);
		}
		public static void Save() {
			if (store != null) { File.WriteAllText(file, JsonSerializer.Serialize(store)); }
		}

		/// <summary>Drops what is in memory; the next use reads the file again.</summary>
		internal static void Forget() { store = null; }
	}
}
