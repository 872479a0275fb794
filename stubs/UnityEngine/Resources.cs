// Part of the stand-in for the Unity engine: Resources, files from the Resources folder beside the program and synthesised prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine {
	/// <summary>
	/// Load(path) answers a file under AppContext.BaseDirectory/Resources (the path without its extension, as in Unity):
	/// a TextAsset, or a blank Texture2D for an image. A path with no file is a prefab, synthesised: a GameObject named
	/// after the last path part, with the MonoBehaviour of that name (if one exists) and the components it requires;
	/// each public or [SerializeField] GameObject/Component field of its scripts gets a child named after the field
	/// (a field's button or pull-down wired to the script's handler of that name: see wire).
	/// Under a synthesised object Transform.Find makes a missing child, and GetComponent adds a missing widget
	/// (FrameLoop.IsWidget) or, on a cell template or a copy of one, the script asked for.
	/// A file "&lt;path&gt;.prefab" is a prefab recipe for the configuration the scripts need (see Recipe).
	/// </summary>
	public static class Resources {
		static readonly string[] extensions = { "", ".txt", ".json", ".bytes", ".csv", ".xml", ".png", ".jpg", ".prefab" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> scripts = new Dictionary<string, Type>();
		const int arrayParts = 3, maxDepth = 4;

		static string folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) {
			if (cache.TryGetValue(path, out Object found) && found) { return found; }
			string file = extensions.Select(e => Path.Combine(folder, path + e)).FirstOrDefault(File.Exists);
			Object asset = file != null ? fromFile(file) : Prefab(path.Substring(path.LastIndexOf('/') + 1));
			cache[path] = asset;
			return asset;
		}

		/// <summary>The files in the folder and below (recipes as their prefabs; synthesised prefabs are not files, so none are listed).</summary>
		public static Object[] LoadAll(string path) {
			string dir = Path.Combine(folder, path);
			if (!Directory.Exists(dir)) { return new Object[0]; }
			return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.Select(f => {
					string rel = Path.GetRelativePath(folder, f).Replace('\\', '/');
					string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
					if (!cache.TryGetValue(key, out Object o) || !o) { cache[key] = o = fromFile(f); }
					return o;
				}).ToArray();
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }

		internal static void Forget() { cache.Clear(); }

		static Object fromFile(string file) {
			string ext = Path.GetExtension(file).ToLowerInvariant();
			byte[] data = File.ReadAllBytes(file);
			Object o;
			if (ext == ".prefab") {
				return Recipe(Path.GetFileNameWithoutExtension(file), File.ReadAllText(file));
			} else if (ext == ".png" || ext == ".jpg") {
				var t = new Texture2D(2, 2);
				t.LoadImage(data);
				o = t;
			} else {
				o = new TextAsset(data);
			}
			o.name = Path.GetFileNameWithoutExtension(file);
			return o;
		}

		// ---- synthesised prefabs ----
		/// <summary>A prefab asset (outside the scene) named name, with the script of that name if there is one.</summary>
		internal static GameObject Prefab(string name) {
			bool was = FrameLoop.makingAsset;
			FrameLoop.makingAsset = true;
			try {
				var go = new GameObject(name) { synthesised = true, isCell = cellName(name) };
				Type t = script(name);
				if (t != null) { AddFilled(go, t, 0); }
				return go;
			} finally {
				FrameLoop.makingAsset = was;
			}
		}

		/// <summary>
		/// A prefab recipe, JSON: {"tag": "T", "layer": n, "trigger": [x, y, z], "components": {"Type": {"member": value,
		/// ...}, ...}}. The root is named name; each component (and what it requires) is added with its fields or
		/// properties set: strings, numbers, bools, enums by name, [x, y, z] for a Vector3 ([x, y] for a Vector2), null for none, a shader's name for a
		/// Material (a new material of that shader), a script's name for a component field (a child named after the
		/// field with that script: the concrete one for a field of an abstract type) or a path from the root
		/// ("/Part/Sub": that part's component of the field's type, added if missing), "Script.Method" for a handler
		/// (NGUI's EventDelegate: that method of the nearest such script on the part or above it), and for an array
		/// (or list) of components an array of objects, each making a child (named after the field and its index) with
		/// that component and its members (of GameObjects, each a child). "trigger" adds a trigger BoxCollider of that size. "children": {"path/to/part":
		/// {"Type": {members}, ...}, ...} adds components to a part below the root (as a cell template's own cell
		/// script), or sets the members of one that the part already holds. "inactive": ["path/to/part", ...] saves those
		/// parts inactive (a panel's later steps). "under": {"path/to/part": "path/to/parent", ...} moves those parts below
		/// another (a view's controls into the object that the script shows and hides with the view). Whatever is not stated is synthesised as for any prefab.
		/// </summary>
		internal static GameObject Recipe(string name, string json) {
			bool was = FrameLoop.makingAsset;
			FrameLoop.makingAsset = true;
			try {
				using JsonDocument doc = JsonDocument.Parse(json);
				JsonElement r = doc.RootElement;
				var go = new GameObject(name) { synthesised = true, isCell = cellName(name) };
				if (r.TryGetProperty("tag", out JsonElement tag)) { go.tag = tag.GetString(); }
				if (r.TryGetProperty("layer", out JsonElement layer)) { go.layer = layer.GetInt32(); }
				if (r.TryGetProperty("components", out JsonElement components)) { addComponents(go, components, name); }
				if (r.TryGetProperty("children", out JsonElement children)) {
					foreach (JsonProperty c in children.EnumerateObject()) { addComponents(go.tr.Find(c.Name).go, c.Value, name); }
				}
				if (r.TryGetProperty("trigger", out JsonElement trigger)) {
					var box = go.GetComponent<BoxCollider>() ?? (BoxCollider)AddFilled(go, typeof(BoxCollider), 0);
					box.isTrigger = true;
					box.size = (Vector3)value(trigger, typeof(Vector3), go, "trigger");
				}
				if (r.TryGetProperty("under", out JsonElement under)) {
					foreach (JsonProperty u in under.EnumerateObject()) { go.tr.Find(u.Name).SetParent(go.tr.Find(u.Value.GetString())); }
				}
				if (r.TryGetProperty("inactive", out JsonElement inactive)) {
					foreach (JsonElement p in inactive.EnumerateArray()) { go.tr.Find(p.GetString()).go.SetActive(false); }
				}
				return go;
			} finally {
				FrameLoop.makingAsset = was;
			}
		}

		static void addComponents(GameObject go, JsonElement components, string prefab) {
			foreach (JsonProperty c in components.EnumerateObject()) {
				Type t = componentType(c.Name) ?? throw new ArgumentException("prefab " + prefab + ": no component " + c.Name);
				// a part synthesised for a field already holds its component: that one gets the members
				Component had = go.components.Find(h => h.GetType() == t);
				if (had != null) { setMembers(had, c.Value); continue; }
				AddFilled(go, t, 0, made => setMembers(made, c.Value));
			}
		}

		static void setMembers(Component c, JsonElement members) {
			foreach (JsonProperty m in members.EnumerateObject()) {
				const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo f = null;
				PropertyInfo p = null;
				for (Type t = c.GetType(); t != null && f == null && p == null; t = t.BaseType) {
					f = t.GetField(m.Name, all | BindingFlags.DeclaredOnly);
					p = f == null ? t.GetProperty(m.Name, all | BindingFlags.DeclaredOnly) : null;
				}
				if (f == null && p?.CanWrite != true) { throw new ArgumentException(c.GetType().Name + " has no member " + m.Name); }
				object v = value(m.Value, f?.FieldType ?? p.PropertyType, c.go, m.Name);
				if (f != null) { f.SetValue(c, v); } else { p.SetValue(c, v); }
			}
		}

		static object value(JsonElement e, Type type, GameObject owner, string name) {
			if (e.ValueKind == JsonValueKind.Null) { return null; }
			if (type == typeof(Vector3) || type == typeof(Vector2)) {
				float[] v = e.EnumerateArray().Select(x => x.GetSingle()).ToArray();
				return type == typeof(Vector2) ? new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
			}
			if (type.IsArray) {
				JsonElement[] items = e.EnumerateArray().ToArray();
				Type et = type.GetElementType();
				Array a = Array.CreateInstance(et, items.Length);
				for (int i = 0; i < items.Length; i++) {
					a.SetValue(typeof(Component).IsAssignableFrom(et)
						? AddFilled(NewPart(owner.tr, name + i), et, 1, made => setMembers(made, items[i]))
						: et == typeof(GameObject) ? NewPart(owner.tr, name + i) : value(items[i], et, owner, name + i), i);
				}
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				var list = (System.Collections.IList)Activator.CreateInstance(type);
				foreach (object o in (Array)value(e, type.GetGenericArguments()[0].MakeArrayType(), owner, name)) { list.Add(o); }
				return list;
			}
			if (type == typeof(Material)) { return new Material(Shader.Find(e.GetString())); }
			if (typeof(Component).IsAssignableFrom(type) && e.ValueKind == JsonValueKind.String && e.GetString().StartsWith("/")) {
				GameObject at = owner.tr.root.Find(e.GetString().Substring(1)).go;
				return at.components.Find(type.IsInstanceOfType) ?? AddFilled(at, type, 1);
			}
			if (typeof(Component).IsAssignableFrom(type) && e.ValueKind == JsonValueKind.String) {
				return AddFilled(NewPart(owner.tr, name), componentType(e.GetString()), 1);
			}
			ConstructorInfo handler = type.GetConstructor(new[] { typeof(MonoBehaviour), typeof(string) });
			if (handler != null && e.ValueKind == JsonValueKind.String) {
				string[] call = e.GetString().Split('.');
				Type script = componentType(call[0]);
				Transform t = owner.tr;
				while (t != null && !t.go.components.Exists(script.IsInstanceOfType)) { t = t.parentTr; }
				if (t == null) { throw new ArgumentException("no " + call[0] + " on or above " + owner.name + " for " + name); }
				return handler.Invoke(new object[] { t.go.components.Find(script.IsInstanceOfType), call[1] });
			}
			if (type.IsEnum) { return Enum.Parse(type, e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText()); }
			if (type == typeof(string)) { return e.GetString(); }
			if (type == typeof(bool)) { return e.GetBoolean(); }
			return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText(), type, System.Globalization.CultureInfo.InvariantCulture);
		}

		/// <summary>The component type of that name (the game's or the engine's).</summary>
		static Type componentType(string name) {
			if (scripts.TryGetValue("#" + name, out Type found)) { return found; }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")) { continue; }
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) {
					if (t != null && t.Name == name && !t.IsAbstract && typeof(Component).IsAssignableFrom(t)
						&& (found == null || t.Namespace == null || t.Namespace == "UnityEngine")) { found = t; }
				}
			}
			return scripts["#" + name] = found;
		}

		static bool cellName(string name) { return name.IndexOf("CellTemplate", StringComparison.OrdinalIgnoreCase) >= 0; }

		/// <summary>
		/// Parts that no prefab holds because the scripts add them where missing (AbstractPanel's mask collider, made
		/// from its own widget prefab): under a synthesised object Find does not make these.
		/// </summary>
		internal static bool AddedByScripts(string part) { return part == "MaskCollider"; }

		/// <summary>A synthesised child of parent (an asset if parent is one).</summary>
		internal static GameObject NewPart(Transform parent, string name) {
			bool was = FrameLoop.makingAsset;
			FrameLoop.makingAsset = parent.go.isAsset;
			try {
				var go = new GameObject(name) { synthesised = true, isCell = parent.go.isCell || cellName(name), layer = parent.go.layer };
				go.tr.parentTr = parent;
				parent.children.Add(go.tr);
				return go;
			} finally {
				FrameLoop.makingAsset = was;
			}
		}

		/// <summary>Adds type (and what it requires) to go, fills the scripts' reference fields, then wakes them.</summary>
		internal static Component AddFilled(GameObject go, Type type, int depth, Action<Component> set = null) {
			var made = new List<Component>();
			Component c = FrameLoop.Create(go, type, made);
			set?.Invoke(c);
			foreach (Component m in made) { if (m is MonoBehaviour && !FrameLoop.AddsMissing(m.GetType())) { fill(m, depth); } }
			foreach (Component m in made) { FrameLoop.Arrive(m); }
			return c;
		}

		static bool isPart(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

		static void fill(Component c, int depth) {
			if (depth >= maxDepth) { return; }
			for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!Cloner.serializable(f)) { continue; }
					Type ft = f.FieldType;
					object v = f.GetValue(c);
					if (isPart(ft)) {
						if (v == null || v is Object o && !o) {
							object made = required(c, ft) ?? part(c.go, f.Name, ft, depth);
							f.SetValue(c, made);
							wire(c, f.Name, (made as Component)?.go ?? made as GameObject);
						}
					} else if (ft.IsArray && isPart(ft.GetElementType())) {
						var a = v as Array;
						if (a == null || a.Length == 0) { a = Array.CreateInstance(ft.GetElementType(), arrayParts); }
						for (int i = 0; i < a.Length; i++) {
							if (a.GetValue(i) == null) { a.SetValue(part(c.go, f.Name + i, ft.GetElementType(), depth), i); }
						}
						f.SetValue(c, a);
					} else if (ft.IsGenericType && isPart(ft.GetGenericArguments()[0])) {
						var list = v as System.Collections.IList ?? (System.Collections.IList)Activator.CreateInstance(ft);
						for (int i = list.Count; i < arrayParts; i++) { list.Add(part(c.go, f.Name + i, ft.GetGenericArguments()[0], depth)); }
						f.SetValue(c, list);
					} else if (ft.IsArray && v == null) {
						// as Unity loads a prefab: a serialised array is empty, never null
						f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
					} else if (v == null && group(ft)) {
						// a [Serializable] class of parts (a group of buttons): Unity makes it, its parts under one named after the field
						object g = Activator.CreateInstance(ft, true);
						GameObject at = NewPart(c.go.tr, f.Name);
						foreach (FieldInfo gf in groupParts(ft)) { gf.SetValue(g, part(at, gf.Name, gf.FieldType, depth)); }
						f.SetValue(c, g);
					}
				}
			}
		}

		static IEnumerable<FieldInfo> groupParts(Type t) {
			return t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => Cloner.serializable(f) && isPart(f.FieldType));
		}

		static bool group(Type t) {
			return t.IsClass && t.IsSerializable && t != typeof(string) && !t.IsArray && !typeof(Delegate).IsAssignableFrom(t) && groupParts(t).Any();
		}

		/// <summary>
		/// As a prefab made with the script wires its controls: the part made for a field "XButton" is a button whose tap
		/// calls the script's public XButtonClick, the one for a field "XPullDown" a pull-down whose pick calls its
		/// OnValueChangeXPullDown (NGUI's UIButton.onClick, UIPopupList.onChange), where the script, or else a script beside
		/// it on its object (a cell or panel that requires the drawer holding the button), has that handler.
		/// </summary>
		static void wire(Component script, string field, GameObject made) {
			bool button = field.EndsWith("Button");
			string method = button ? field + "Click" : "OnValueChange" + field;
			if (made == null || made.tr.parentTr != script.go.tr || !button && !field.EndsWith("PullDown")) { return; }
			Component handler = new[] { script }.Concat(script.go.components)
				.FirstOrDefault(h => h is MonoBehaviour && h.GetType().GetMethod(method, Type.EmptyTypes) != null);
			if (handler == null) { return; }
			Type widget = componentType(button ? "UIButton" : "UIPopupList");
			Component w = made.components.Find(widget.IsInstanceOfType) ?? AddFilled(made, widget, maxDepth);
			var handlers = (System.Collections.IList)widget.GetField(button ? "onClick" : "onChange").GetValue(w);
			handlers.Add(Activator.CreateInstance(handlers.GetType().GetGenericArguments()[0], handler, method));
		}

		/// <summary>The component of that type on the script's own object if the script's class itself requires that type
		/// there (a field of it is that one, as a prefab made with the script wires it), else null.</summary>
		static Component required(Component c, Type type) {
			foreach (RequireComponent r in c.GetType().GetCustomAttributes(typeof(RequireComponent), false)) {
				if (r.m_Type0 == type || r.m_Type1 == type || r.m_Type2 == type) { return c.go.components.Find(h => h.GetType() == type); }
			}
			return null;
		}

		static object part(GameObject owner, string name, Type type, int depth) {
			GameObject child = NewPart(owner.tr, name);
			if (type == typeof(GameObject)) { return child; }
			if (type == typeof(Transform)) { return child.tr; }
			// a part of a type that an object above has is that one (a step's ParentPanel, a button's rootPanel of an
			// abstract type); none for the object's own type
			for (Transform t = owner.tr; t != null && !FrameLoop.AddsMissing(type); t = t.parentTr) {
				Component up = t.go.components.Find(c => c.GetType() == type || type.IsAbstract && type.IsInstanceOfType(c));
				if (up != null) { return t == owner.tr ? null : up; }
			}
			if (type.IsAbstract || type.IsInterface) { return null; }
			return AddFilled(child, type, depth + 1);
		}

		/// <summary>The concrete MonoBehaviour type of that name in the loaded assemblies, if any.</summary>
		static Type script(string name) {
			if (scripts.TryGetValue(name, out Type found)) { return found; }
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				if (a != typeof(Object).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")) { continue; }
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types) {
					if (t != null && t.Name == name && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MonoBehaviour).IsAssignableFrom(t)
						&& (found == null || t.Namespace == null)) { found = t; }
				}
			}
			return scripts[name] = found;
		}
	}
}
