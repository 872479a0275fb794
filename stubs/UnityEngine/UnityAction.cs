// Part of the stand-in for the Unity engine: the UnityAction delegates of UnityEngine.Events.
namespace UnityEngine.Events {
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
