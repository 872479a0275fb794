// Part of the stand-in for the Unity engine: SceneManager and Scene; scenes come from the frame loop's scene table.
namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	public struct Scene {
		public string name { get; internal set; }
	}

	public static class SceneManager {
		public static Scene GetActiveScene() { return new Scene { name = FrameLoop.activeScene }; }
		/// <summary>Loads at the end of the frame (see FrameLoop.LoadScene).</summary>
		public static void LoadScene(string sceneName) { FrameLoop.pendingScene = sceneName; }
		/// <summary>Raised once a scene's root objects are built and active.</summary>
		public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
		internal static void Loaded(string name) {
			try {
				sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
			} catch (System.Exception e) {
				FrameLoop.LogException(e);
			}
		}
	}
}
