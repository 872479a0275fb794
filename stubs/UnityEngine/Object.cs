// Part of the stand-in for the Unity engine: UnityEngine.Object, the base of every engine object.
using System;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public string name {
			get { return GetName(); }
			set { SetName(value); }
		}
		internal virtual string GetName() { return objectName; }
		internal virtual void SetName(string value) { objectName = value; }

		// Unity's null: a destroyed object compares equal to null and is false.
		public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) { return aNull && bNull; }
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		/// <summary>
		/// Hashes by reference here, while Unity returns the object's instance ID; either way the
		/// value stays the same for the object's whole life.
		/// </summary>
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Destroys at the end of the frame (or after t seconds).</summary>
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (!obj) { return; }
			GameObject go = obj as GameObject ?? (obj as Component)?.go;
			if (go != null && go.isAsset) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
			FrameLoop.QueueDestroy(obj, t);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) { go.keepOnLoad = true; }
		}

		public static Object Instantiate(Object original) { return Cloner.Clone(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			T copy = Instantiate(original);
			GameObject go = copy as GameObject ?? (copy as Component)?.gameObject;
			if (go != null) { go.transform.SetParent(parent, false); }
			return copy;
		}
	}
}
