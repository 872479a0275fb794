// Part of the stand-in for the Unity engine: LayerMask, layer names to numbers.
namespace UnityEngine {
	public struct LayerMask {
		/// <summary>The layer of that name in the project's layer table (FrameLoop.LayerNames), or -1.</summary>
		public static int NameToLayer(string layerName) {
			return string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(FrameLoop.LayerNames, layerName);
		}
	}
}
