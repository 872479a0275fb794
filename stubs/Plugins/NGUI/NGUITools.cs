// Stand-in for NGUI's NGUITools, and the place where the plugins tell the engine stand-in which of their components
// GetComponent adds when missing under a synthesised prefab (the NGUI widgets and other UI components).
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NGUITools {
	[ModuleInitializer]
	internal static void RegisterWidgets() {
		FrameLoop.IsWidget = t => t.Assembly == typeof(NGUITools).Assembly && typeof(MonoBehaviour).IsAssignableFrom(t) && t != typeof(iTween);
	}

	/// <summary>Shows or hides every direct child of go.</summary>
	public static void SetActiveChildren(GameObject go, bool state) {
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; i++) { t.GetChild(i).gameObject.SetActive(state); }
	}
}
