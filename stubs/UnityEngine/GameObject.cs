// Part of the stand-in for the Unity engine: GameObject, a node of the scene tree holding components.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform tr;
		internal bool activeFlag = true;
		internal bool isAsset;      // a prefab held by Resources or a bundle: outside the scene, no messages
		internal bool synthesised;  // made by Resources: Find makes missing children, GetComponent adds widgets
		internal bool isCell;       // a synthesised cell template (or a copy of one)
		internal bool keepOnLoad;   // DontDestroyOnLoad
		string tagName = "Untagged";

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			isAsset = FrameLoop.makingAsset;
			tr = new Transform();
			tr.go = this;
			components.Add(tr);
			if (!isAsset) { FrameLoop.objects.Add(this); }
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return tr; } }
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted as a tag, and null becomes Untagged, whereas Unity throws for a
		/// tag that is not defined in the project.
		/// </summary>
		public string tag { get { return tagName; } set { tagName = value ?? "Untagged"; } }
		public bool activeSelf { get { return activeFlag; } }
		public bool activeInHierarchy {
			get { return activeFlag && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			if (activeFlag == value || destroyed) { return; }
			var before = new List<(GameObject, bool)>();
			FrameLoop.Collect(this, o => before.Add((o, o.activeInHierarchy)));
			activeFlag = value;
			FrameLoop.ActiveChanged(before);
		}

		// ---- components ----
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type componentType) {
			var made = new List<Component>();
			Component c = FrameLoop.Create(this, componentType, made);
			foreach (Component m in made) { FrameLoop.Arrive(m); }
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) {
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c)) { return c; }
			}
			// Unity returns null for a missing component, but on a synthesised object this may add
			// and fill one, so the lookup can change the object.
			if (synthesised && !type.IsAbstract && typeof(Component).IsAssignableFrom(type)
				&& (FrameLoop.AddsMissing(type) || isCell && typeof(MonoBehaviour).IsAssignableFrom(type))) {
				return Resources.AddFilled(this, type, 0);
			}
			return null;
		}
		public T[] GetComponents<T>() {
			var list = new List<T>();
			foreach (Component c in components) { if (c is T t) { list.Add(t); } }
			return list.ToArray();
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		/// <summary>Under a synthesised prefab a missing widget is added on a new child named after it ("Label" for UILabel).</summary>
		public T GetComponentInChildren<T>(bool includeInactive) {
			T[] all = GetComponentsInChildren<T>(includeInactive);
			if (all.Length == 0 && synthesised && (includeInactive || activeInHierarchy) && !typeof(T).IsAbstract
				&& typeof(Component).IsAssignableFrom(typeof(T)) && FrameLoop.AddsMissing(typeof(T))) {
				string part = typeof(T).Name.StartsWith("UI") ? typeof(T).Name.Substring(2) : typeof(T).Name;
				return (T)(object)Resources.AddFilled(Resources.NewPart(tr, part), typeof(T), 0);
			}
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			var list = new List<T>();
			FrameLoop.Collect(this, o => {
				if (includeInactive || o.activeInHierarchy) {
					foreach (Component c in o.components) { if (c is T t) { list.Add(t); } }
				}
			});
			return list.ToArray();
		}

		/// <summary>The first T on this object or a parent, active objects only.</summary>
		public T GetComponentInParent<T>() {
			for (Transform t = tr; t != null; t = t.parentTr) {
				if (!t.go.activeInHierarchy) { continue; }
				foreach (Component c in t.go.components) { if (c is T found) { return found; } }
			}
			return default(T);
		}

		// ---- messages (not sent to inactive objects) ----
		public void SendMessage(string methodName) { send(methodName, null, false); }
		public void SendMessage(string methodName, object value) { send(methodName, value, true); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { send(methodName, value, true, options); }
		void send(string methodName, object value, bool withValue, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (destroyed || !activeInHierarchy) { return; }
			bool received = false;
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour mb && FrameLoop.Call(mb, methodName, value, withValue)) { received = true; }
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- finding ----
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name)) { return null; }
			bool rooted = name[0] == '/';
			string path = rooted ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			foreach (GameObject o in FrameLoop.objects.ToArray()) {
				if (o.destroyed || o.name != first || !o.activeInHierarchy || rooted && o.tr.parentTr != null) { continue; }
				if (slash < 0) { return o; }
				Transform t = o.tr.Find(path.Substring(slash + 1));
				if (t != null && t.go.activeInHierarchy) { return t.go; }
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			var list = new List<GameObject>();
			// An unknown tag simply matches nothing here, whereas Unity throws for a tag that is
			// not defined.
			foreach (GameObject o in FrameLoop.objects) {
				if (!o.destroyed && o.tagName == tag && o.activeInHierarchy) { list.Add(o); }
			}
			return list.ToArray();
		}
	}
}
