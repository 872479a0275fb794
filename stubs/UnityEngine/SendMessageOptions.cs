// Part of the stand-in for the Unity engine: whether SendMessage wants a receiver.
namespace UnityEngine {
	public enum SendMessageOptions {
		RequireReceiver,
		DontRequireReceiver,
	}
}
