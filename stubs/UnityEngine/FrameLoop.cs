// Part of the stand-in for the Unity engine: FrameLoop, the host's side of the engine (not Unity's own API).
//
// The Unity player runs the frames; here a host does (the Player in real time, a test in fixed steps):
//   FrameLoop.AddScene(string name, Func<GameObject[]> build)
//       the scene table: build makes the scene's root objects (it may leave them inactive; loading activates them).
//   FrameLoop.LoadScene(string name)
//       loads now: destroys every root object not kept by DontDestroyOnLoad, builds the scene, activates its roots,
//       raises SceneManager.sceneLoaded.
//       (SceneManager.LoadScene does the same at the end of the current frame.)
//   FrameLoop.Step(float deltaTime)
//       one frame of deltaTime unscaled seconds: Time advances; Start for new behaviours; FixedUpdate; trigger
//       overlaps (OnTriggerEnter/Stay/Exit); NavMeshAgents move; Update; due Invokes; coroutines; LateUpdate;
//       end-of-frame coroutines; due Destroys; a scene load asked by SceneManager.
//   FrameLoop.Run(int frames, float deltaTime)
//       Step, frames times.
//   FrameLoop.Pause(bool paused)
//       OnApplicationPause(paused) to every behaviour, as when the app goes to the background or comes back.
//   FrameLoop.Quit()
//       OnApplicationQuit to every behaviour, then PlayerPrefs saved, as when the player closes.
//   FrameLoop.Reset()
//       for tests: destroys every object, forgets coroutines, invokes, the scene, the PlayerPrefs and Resources
//       caches (re-read from disk on next use), the errors, and sets Time back to zero.
//   FrameLoop.Errors
//       exceptions thrown by scripts' messages, coroutines and invokes: caught and logged as Unity does, kept here.
//   FrameLoop.LayerNames
//       the project's layer table (32 names, Unity's built-in ones preset) that LayerMask.NameToLayer reads.
//   FrameLoop.IsWidget
//       set by the plugins: the component types that GetComponent adds when missing under a synthesised prefab.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class FrameLoop {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static bool makingAsset;
		static readonly Dictionary<string, Func<GameObject[]>> scenes = new Dictionary<string, Func<GameObject[]>>();
		internal static string activeScene = "";
		internal static string pendingScene;
		static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
		static readonly List<(MonoBehaviour target, string method, float at)> invokes = new List<(MonoBehaviour, string, float)>();

		public static readonly List<Exception> Errors = new List<Exception>();
		public static Func<Type, bool> IsWidget;
		public static readonly string[] LayerNames = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI",
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };

		// ---- host API ----
		public static void AddScene(string name, Func<GameObject[]> build) { scenes[name] = build; }

		public static void LoadScene(string name) {
			if (!scenes.TryGetValue(name, out Func<GameObject[]> build)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the scene table.");
				return;
			}
			foreach (GameObject o in objects.ToArray()) {
				if (!o.destroyed && o.tr.parentTr == null && !o.keepOnLoad) { DestroyNow(o); }
			}
			activeScene = name;
			Time.levelLoadTime = Time.time;
			GameObject[] roots;
			try {
				roots = build();
			} catch (Exception e) {
				LogException(e);
				return;
			}
			foreach (GameObject r in roots ?? new GameObject[0]) { r?.SetActive(true); }
			SceneManagement.SceneManager.Loaded(name);
		}

		public static void Run(int frames, float deltaTime) {
			for (int i = 0; i < frames; i++) { Step(deltaTime); }
		}

		public static void Step(float deltaTime) {
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Time.realtimeSinceStartup += deltaTime;

			List<MonoBehaviour> live = behaviours();
			foreach (MonoBehaviour mb in live) {
				if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled) {
					mb.started = true;
					Call(mb, "Start", null, false);
				}
			}
			each(live, "FixedUpdate");
			Collider.StepTriggers();
			UnityEngine.AI.NavMeshAgent.StepAgents();
			each(live, "Update");
			foreach (var inv in invokes.ToArray()) {
				if (inv.at <= Time.time && invokes.Remove(inv) && !inv.target.destroyed) {
					if (!Call(inv.target, inv.method, null, false)) {
						Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
					}
				}
			}
			Coroutine.Step(false);
			each(behaviours(), "LateUpdate");
			Coroutine.Step(true);
			foreach (var d in destroys.ToArray()) {
				if (d.at <= Time.time && destroys.Remove(d)) { DestroyNow(d.obj); }
			}
			if (pendingScene != null) {
				string name = pendingScene;
				pendingScene = null;
				LoadScene(name);
			}
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour mb in behaviours()) { Call(mb, "OnApplicationPause", paused, true); }
		}

		public static void Quit() {
			foreach (MonoBehaviour mb in behaviours()) { Call(mb, "OnApplicationQuit", null, false); }
			PlayerPrefs.Save();
		}

		public static void Reset() {
			foreach (GameObject o in objects.ToArray()) {
				if (!o.destroyed && o.tr.parentTr == null) { DestroyNow(o); }
			}
			objects.Clear();
			Coroutine.running.Clear();
			invokes.Clear();
			destroys.Clear();
			Collider.touching.Clear();
			pendingScene = null;
			activeScene = "";
			Time.frameCount = 0;
			Time.time = Time.unscaledTime = Time.realtimeSinceStartup = Time.levelLoadTime = 0f;
			Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.timeScale = 1f;
			PlayerPrefs.Forget();
			Resources.Forget();
			Errors.Clear();
		}

		// ---- messages ----
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>The methods of that name (public or not, declared on the type or a base) taking 0 or 1 argument.</summary>
		static MethodInfo[] methods(Type type, string name) {
			if (methodCache.TryGetValue((type, name), out MethodInfo[] found)) { return found; }
			var list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(o => o.GetBaseDefinition() == m.GetBaseDefinition())) { list.Add(m); }
				}
			}
			return methodCache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls a method by name as Unity's messages do (with value: a one-argument method taking it, else one
		/// with none); false when the behaviour has no such method.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool withValue) {
			MethodInfo pick = null;
			foreach (MethodInfo m in methods(mb.GetType(), name)) {
				ParameterInfo[] ps = m.GetParameters();
				if (withValue && ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
				if (ps.Length == 0 && pick == null) { pick = m; }
			}
			if (pick == null) { return false; }
			try {
				object r = pick.Invoke(mb, pick.GetParameters().Length == 0 ? null : new[] { value });
				if (r is System.Collections.IEnumerator routine && mb.gameObject != null) { mb.StartCoroutine(routine); }
			} catch (TargetInvocationException e) {
				LogException(e.InnerException ?? e);
			}
			return true;
		}

		internal static bool Has(MonoBehaviour mb, string[] names) {
			foreach (string n in names) { if (methods(mb.GetType(), n).Length > 0) { return true; } }
			return false;
		}

		internal static void LogException(Exception e) {
			if (Errors.Count < 1000) { Errors.Add(e); }
			Debug.LogException(e);
		}

		static List<MonoBehaviour> behaviours() {
			var list = new List<MonoBehaviour>();
			foreach (GameObject o in objects) {
				if (o.destroyed || !o.activeInHierarchy) { continue; }
				foreach (Component c in o.components) { if (c is MonoBehaviour mb) { list.Add(mb); } }
			}
			return list;
		}

		static void each(List<MonoBehaviour> list, string message) {
			foreach (MonoBehaviour mb in list) {
				if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) { Call(mb, message, null, false); }
			}
		}

		// ---- object life ----
		/// <summary>o and every object below it, parents first.</summary>
		internal static void Collect(GameObject o, Action<GameObject> each) {
			each(o);
			foreach (Transform c in o.tr.children.ToArray()) { Collect(c.go, each); }
		}

		/// <summary>Sends Awake/OnEnable or OnDisable to the objects whose activeInHierarchy changed.</summary>
		internal static void ActiveChanged(List<(GameObject obj, bool was)> before) {
			foreach (var (o, was) in before) {
				if (o.destroyed || o.isAsset) { continue; }
				bool now = o.activeInHierarchy;
				if (now == was) { continue; }
				foreach (Component c in o.components.ToArray()) {
					if (!(c is MonoBehaviour mb) || mb.destroyed) { continue; }
					if (now) {
						Arrive(mb);
					} else {
						if (mb.awoken && mb.enabledFlag) { Call(mb, "OnDisable", null, false); }
						Coroutine.Stop(mb, _ => true);
					}
				}
			}
		}

		/// <summary>Awake (once) and OnEnable for a behaviour on an active scene object.</summary>
		internal static void Arrive(Component c) {
			if (!(c is MonoBehaviour mb) || mb.destroyed || mb.go.isAsset || !mb.go.activeInHierarchy) { return; }
			if (!mb.awoken) {
				mb.awoken = true;
				Call(mb, "Awake", null, false);
			}
			if (mb.enabledFlag && !mb.destroyed && mb.go.activeInHierarchy) { Call(mb, "OnEnable", null, false); }
		}

		internal static void EnabledChanged(Behaviour b) {
			if (!(b is MonoBehaviour mb)) { return; }
			if (!mb.awoken) { Arrive(mb); }
			else { Call(mb, mb.enabledFlag ? "OnEnable" : "OnDisable", null, false); }
		}

		/// <summary>Makes a component (and the ones it requires) on go without messages; made lists them, required first.</summary>
		internal static Component Create(GameObject go, Type type, List<Component> made) {
			if (type == typeof(Transform)) { return go.tr; }
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (t != null && !t.IsAbstract && !has(go, t)) { Create(go, t, made); }
				}
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			made.Add(c);
			return c;
		}
		static bool has(GameObject go, Type t) {
			foreach (Component c in go.components) { if (t.IsInstanceOfType(c)) { return true; } }
			return false;
		}

		internal static bool AddsMissing(Type t) {
			RuntimeHelpers.RunModuleConstructor(t.Module.ModuleHandle);
			return IsWidget != null && IsWidget(t);
		}

		internal static void QueueDestroy(Object obj, float t) { destroys.Add((obj, t > 0f ? Time.time + t : float.NegativeInfinity)); }
		internal static void QueueInvoke(MonoBehaviour mb, string method, float t) { invokes.Add((mb, method, Time.time + t)); }

		internal static void DestroyNow(Object obj) {
			if (obj is null || obj.destroyed) { return; }
			if (obj is GameObject go) {
				var all = new List<GameObject>();
				Collect(go, all.Add);
				if (!go.isAsset && go.activeInHierarchy) {
					foreach (GameObject o in all) {
						foreach (Component c in o.components.ToArray()) {
							if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag && !mb.destroyed) { Call(mb, "OnDisable", null, false); }
						}
					}
				}
				foreach (GameObject o in all) {
					foreach (Component c in o.components.ToArray()) {
						if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) { Call(mb, "OnDestroy", null, false); }
					}
				}
				go.tr.parentTr?.children.Remove(go.tr);
				go.tr.parentTr = null;
				foreach (GameObject o in all) {
					o.destroyed = true;
					foreach (Component c in o.components) { forget(c); }
				}
				objects.RemoveAll(o => o.destroyed);
			} else if (obj is Component comp && !(obj is Transform)) {
				if (comp is MonoBehaviour mb && mb.awoken) {
					if (mb.enabledFlag && mb.go.activeInHierarchy) { Call(mb, "OnDisable", null, false); }
					Call(mb, "OnDestroy", null, false);
				}
				comp.go.components.Remove(comp);
				forget(comp);
			} else if (!(obj is Transform)) {
				obj.destroyed = true;
			}
		}
		static void forget(Component c) {
			c.destroyed = true;
			if (c is MonoBehaviour mb) {
				Coroutine.Stop(mb, _ => true);
				invokes.RemoveAll(i => i.target == (object)mb);
			}
		}
	}
}
