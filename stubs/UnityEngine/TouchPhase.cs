// Part of the stand-in for the Unity engine: TouchPhase, the stage of a touch.
namespace UnityEngine {
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
}
