// Stand-in for NGUI's EventDelegate: a handler held in a list (a button's onClick...), either a callback set in code
// or a target behaviour and the name of its method, as a prefab wires it; the pair survives Instantiate.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate {
	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[NonSerialized] Callback mCachedCallback;

	public EventDelegate() {}
	public EventDelegate(Callback call) { set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) {
		mTarget = target;
		mMethodName = methodName;
	}

	public MonoBehaviour target { get { return mTarget; } }
	public string methodName { get { return mMethodName; } }

	void set(Callback call) {
		mCachedCallback = call;
		mTarget = call?.Target as MonoBehaviour;
		mMethodName = call?.Method.Name;
	}

	bool matches(Callback call) {
		if (mCachedCallback != null) { return mCachedCallback == call; }
		return call != null && ReferenceEquals(mTarget, call.Target) && mMethodName == call.Method.Name;
	}

	/// <summary>Runs the handler; false when there is none (or its target behaviour is destroyed).</summary>
	public bool Execute() {
		if (!(mTarget is null) && mTarget == null) { return false; }
		if (mCachedCallback == null && mTarget != null && !string.IsNullOrEmpty(mMethodName)) {
			for (Type t = mTarget.GetType(); t != null && mCachedCallback == null; t = t.BaseType) {
				MethodInfo m = t.GetMethod(mMethodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
					null, Type.EmptyTypes, null);
				if (m != null) { mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m); }
			}
		}
		if (mCachedCallback == null) { return false; }
		mCachedCallback();
		return true;
	}

	/// <summary>Runs every handler of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list) {
		if (list == null) { return; }
		foreach (EventDelegate del in list.ToArray()) { del?.Execute(); }
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback) {
		if (list == null) { return null; }
		foreach (EventDelegate del in list) {
			if (del != null && del.matches(callback)) { return del; }
		}
		var added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Makes the callback the list's only handler.</summary>
	public static void Set(List<EventDelegate> list, Callback callback) {
		if (list == null) { return; }
		list.Clear();
		list.Add(new EventDelegate(callback));
	}
}
