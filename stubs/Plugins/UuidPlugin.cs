// Stand-in for the native device plugin UuidPlugin: a device id kept in PlayerPrefs, a connection that is always up,
// a clipboard held in memory, and native analytics and audio-session calls that have nothing to do here.
using System;
using UnityEngine;

public static class UuidPlugin {
	const string uuidKey = "UuidPlugin.uuid";
	static string clipBoard;

	/// <summary>This device's id: made once, then kept.</summary>
	public static string GetUUID() {
		string id = PlayerPrefs.GetString(uuidKey, "");
		if (id.Length == 0) {
			id = Guid.NewGuid().ToString();
			PlayerPrefs.SetString(uuidKey, id);
			PlayerPrefs.Save();
		}
		return id;
	}

	public static bool IsConnectingToInternetForAndroid() { return true; }

	public static void SetClipBoard(string text) { clipBoard = text; }
	public static string GetClipBoard() { return clipBoard; }

	/// <summary>The device's audio session needs no setting up here.</summary>
	public static void InitAudioSession() {}

	/// <summary>The native analytics report of a gem purchase: no analytics service here.</summary>
	public static void KpiGemBuy(int add) {}
}
