// Part of the stand-in for the Unity engine: AndroidJavaClass, the bridge to Java (absent off Android).
namespace UnityEngine {
	/// <summary>Not on Android: every Java class lookup fails as it would off the device.</summary>
	public class AndroidJavaClass : System.IDisposable {
		public AndroidJavaClass(string className) { throw new System.Exception("AndroidJavaClass " + className + ": not running on Android"); }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void Dispose() {}
	}
}
