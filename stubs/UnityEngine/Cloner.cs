// Part of the stand-in for the Unity engine: the deep copy behind Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	/// <summary>
	/// Copies an object tree with its components. As Unity does, a script's serialized fields are copied (public or
	/// [SerializeField], not [NonSerialized]; engine objects, [Serializable] classes, arrays and lists of them);
	/// references to objects inside the copied tree point into the copy. Engine components copy their settings.
	/// </summary>
	static class Cloner {
		internal static Object Clone(Object original) {
			if (original is GameObject g) { return tree(g); }
			if (original is Component c) {
				var map = new Dictionary<Object, Object>();
				tree(c.go, map);
				return map[c];
			}
			if (original is null) { throw new ArgumentException("The Object you want to instantiate is null."); }
			var copy = (Object)RuntimeHelpers.GetUninitializedObject(original.GetType());
			// Every instance field, serialized or not, is copied as is, so reference-type values
			// are shared with the original; Unity instead builds the copy from the object's
			// serialized fields.
			foreach (FieldInfo f in fields(original.GetType(), true)) { f.SetValue(copy, f.GetValue(original)); }
			copy.name = original.name + "(Clone)";
			copy.destroyed = false;
			return copy;
		}

		static GameObject tree(GameObject src) { return tree(src, new Dictionary<Object, Object>()); }

		static GameObject tree(GameObject src, Dictionary<Object, Object> map) {
			if (src.destroyed) { throw new ArgumentException("The Object you want to instantiate is null."); }
			bool asset = FrameLoop.makingAsset;
			FrameLoop.makingAsset = false;
			GameObject root;
			var pairs = new List<(Component, Component)>();
			try {
				root = node(src, null, map, pairs);
			} finally {
				FrameLoop.makingAsset = asset;
			}
			root.name = src.name + "(Clone)";
			root.tr.localPosition = src.tr.position;
			root.tr.localRotation = src.tr.rotation;
			foreach (var (from, to) in pairs) { copyFields(from, to, map); }
			var before = new List<(GameObject, bool)>();
			FrameLoop.Collect(root, o => before.Add((o, false)));
			FrameLoop.ActiveChanged(before);
			return root;
		}

		static GameObject node(GameObject src, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
			var go = new GameObject(src.name) {
				layer = src.layer, tag = src.tag, activeFlag = src.activeFlag, synthesised = src.synthesised, isCell = src.isCell,
			};
			map[src] = go;
			map[src.tr] = go.tr;
			go.tr.localPosition = src.tr.localPosition;
			go.tr.localRotation = src.tr.localRotation;
			go.tr.localScale = src.tr.localScale;
			if (parent != null) {
				go.tr.parentTr = parent;
				parent.children.Add(go.tr);
			}
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) { continue; }
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = go;
				go.components.Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (Transform child in src.tr.children) { node(child.go, go.tr, map, pairs); }
			return go;
		}

		static void copyFields(Component from, Component to, Dictionary<Object, Object> map) {
			if (from is Behaviour b) { ((Behaviour)to).enabledFlag = b.enabledFlag; }
			foreach (FieldInfo f in fields(from.GetType(), false)) {
				object v = f.GetValue(from);
				if (engineType(f.DeclaringType)) {
					if (v is Object o) { f.SetValue(to, remap(o, map)); }
					else if (v == null || f.FieldType.IsValueType || v is string) { f.SetValue(to, v); }
				} else if (serializable(f)) {
					f.SetValue(to, copy(v, f.FieldType, map, 0));
				}
			}
		}

		static bool engineType(Type t) { return t.Assembly == typeof(Object).Assembly; }

		/// <summary>Instance fields below the engine's own base classes.</summary>
		static IEnumerable<FieldInfo> fields(Type type, bool all) {
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
				if (!all && (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component))) { yield break; }
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					yield return f;
				}
			}
		}

		internal static bool serializable(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) { return false; }
			if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) { return false; }
			Type t = f.FieldType;
			if (t.IsArray) { return t.GetArrayRank() == 1 && element(t.GetElementType()); }
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { return element(t.GetGenericArguments()[0]); }
			return element(t);
		}
		static bool element(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) { return true; }
			if (t.IsValueType) { return engineType(t) || t.IsSerializable; }
			return t.IsClass && t.IsSerializable && !t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object remap(Object o, Dictionary<Object, Object> map) { return map.TryGetValue(o, out Object to) ? to : o; }

		static object copy(object v, Type type, Dictionary<Object, Object> map, int depth) {
			// A null in a field of a [Serializable] class stays null in the copy, whereas Unity's
			// serializer gives a new empty instance there.
			if (v == null) { return null; }
			if (v is Object o) { return remap(o, map); }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType && engineType(t)) { return v; }
			if (v is Array a) {
				Type et = t.GetElementType();
				Array r = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { r.SetValue(copy(a.GetValue(i), et, map, depth), i); }
				return r;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				Type et = t.GetGenericArguments()[0];
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in list) { r.Add(copy(e, et, map, depth)); }
				return r;
			}
			// Nesting stops at seven levels of plain serializable classes, and deeper class values
			// become null; Unity's serializer depth limit is ten levels.
			if (depth >= 7) { return t.IsValueType ? v : null; }
			object n = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
			if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
				n = Activator.CreateInstance(t, true);
			}
			foreach (FieldInfo f in fields(t, true)) {
				if (serializable(f)) { f.SetValue(n, copy(f.GetValue(v), f.FieldType, map, depth + 1)); }
			}
			return n;
		}
	}
}
