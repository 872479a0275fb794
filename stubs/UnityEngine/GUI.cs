// Part of the stand-in for the Unity engine: the immediate-mode GUI (debug overlays); nothing is drawn.
namespace UnityEngine {
	public class GUIStyleState {
		public Color textColor { get; set; }
	}

	public class GUIStyle {
		public int fontSize { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public static class GUILayout {
		public static void BeginArea(Rect screenRect) {}
		public static void EndArea() {}
		public static void Label(string text, params GUILayoutOption[] options) {}
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) {}
	}

	public sealed class GUILayoutOption {}
}
