// Part of the stand-in for the Unity player (the host): what the player sees of the UI and where a tap lands.
// The open panels are the active AbstractPanels under the UI root, top first by UIPanel depth; each shows its
// active labels and buttons, but not those outside the window of a panel that clips. A panel with a MaskCollider (a
// full-screen collider) takes the taps meant for the panels below it, so those are out of reach as they are on the
// device. A part of a panel is named by a path of parts (Find): its panel, then the parts below it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

static class PanelView {
	// NGUI's markup: colours, [-], [b] [i] [u] [s] [c] [sub] [sup] [url=...] and their closings
	static readonly Regex markup = new Regex(@"\[(?:[0-9A-Fa-f]{6}(?:[0-9A-Fa-f]{2})?|-|/?[bisuc]|/?sub|/?sup|/?url(?:=[^\]]*)?)\]");

	/// <summary>The component on the object itself; unlike GetComponent it never adds a missing widget.</summary>
	public static T Get<T>(GameObject o) where T : class {
		T[] all = o.GetComponents<T>();
		return all.Length > 0 ? all[0] : null;
	}

	public static string Name(GameObject o) { return o.name.Replace("(Clone)", ""); }

	static bool same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }

	/// <summary>A label's text as shown: without markup, on one line.</summary>
	public static string Text(string s) {
		return markup.Replace(s ?? "", "").Replace("\r", "").Replace("\n", " / ").Trim();
	}

	/// <summary>The open panels, top first.</summary>
	public static List<AbstractPanel> Open() {
		AbstractRoot root = AbstractRoot.Find();
		if (root == null) { return new List<AbstractPanel>(); }
		return root.GetComponentsInChildren<AbstractPanel>()
			.Select((p, i) => (p, i))
			.Where(x => shown(x.p.gameObject))
			.OrderByDescending(x => Get<UIPanel>(x.p.gameObject)?.depth ?? 0).ThenByDescending(x => x.i)
			.Select(x => x.p).ToList();
	}

	/// <summary>The open panels a tap can reach: from the top down to the first one with a mask.</summary>
	public static List<AbstractPanel> Reachable() {
		var list = new List<AbstractPanel>();
		foreach (AbstractPanel p in Open()) {
			list.Add(p);
			bool masked = false;
			foreach (Transform c in p.transform) { masked |= c.gameObject.activeSelf && Name(c.gameObject) == "MaskCollider"; }
			if (masked) { break; }
		}
		return list;
	}

	/// <summary>A reachable panel by its object or class name (a part, as in Find); null with a reason when there is none.</summary>
	public static AbstractPanel FindPanel(string name, out string why) {
		Func<AbstractPanel, bool> named = p => matches(p.gameObject, name);
		AbstractPanel found = Reachable().FirstOrDefault(named);
		why = found != null ? null : Open().Any(named) ? name + " is covered by another panel" : "no open panel " + name;
		return found;
	}

	/// <summary>
	/// A part of a reachable panel by its path "A/B/...": A is a reachable panel, else an active object on one (a cell,
	/// a name plate...); each next part an active object below the one before, the panel's own before those of the
	/// panels inside it. A part is an object's name or the class of one of its components; "NAME:TEXT" is the one of
	/// those that shows TEXT in a label of its own. Null with a reason when there is none.
	/// </summary>
	public static GameObject Find(string path, out string why) {
		string[] parts = path.Split('/');
		GameObject found = FindPanel(parts[0], out why)?.gameObject ?? Reachable().Select(p => below(p.gameObject, parts[0])).FirstOrDefault(o => o != null);
		if (found == null) { return null; }
		for (int i = 1; i < parts.Length && found != null; i++) { found = below(found, parts[i]); }
		why = found != null ? null : "nothing named " + path + " within reach";
		return found;
	}

	static bool matches(GameObject o, string part) {
		int colon = part.IndexOf(':');
		string name = colon < 0 ? part : part.Substring(0, colon);
		if (!same(Name(o), name) && !o.GetComponents<Component>().Any(c => same(c.GetType().Name, name))) { return false; }
		if (colon < 0) { return true; }
		var labels = new List<string>();
		var buttons = new List<UIButton>();
		collect(o, labels, buttons, new List<string>(), true);
		return labels.Concat(buttons.Select(Label)).Any(l => l.IndexOf(part.Substring(colon + 1), StringComparison.OrdinalIgnoreCase) >= 0);
	}

	/// <summary>The first shown object below top that the part names: top's own, then those of the panels inside it.</summary>
	static GameObject below(GameObject top, string part) {
		var own = new List<GameObject>();
		var inner = new List<GameObject>();
		void walk(GameObject o, bool nested) {
			foreach (GameObject c in children(o)) {
				if (!c.activeSelf || !shown(c)) { continue; }
				bool n = nested || Get<AbstractPanel>(c) != null;
				if (matches(c, part)) { (n ? inner : own).Add(c); }
				walk(c, n);
			}
		}
		walk(top, false);
		return own.Concat(inner).FirstOrDefault();
	}

	/// <summary>The children in their order, but the rows of a list as they stand, top first (a list that reuses its rows
	/// as it scrolls keeps them in another order).</summary>
	static IEnumerable<GameObject> children(GameObject o) {
		List<GameObject> all = o.transform.Cast<Transform>().Select(t => t.gameObject).ToList();
		var rows = new Queue<GameObject>(all.Where(c => Get<AbstractListCell>(c) != null).OrderByDescending(c => c.transform.localPosition.y));
		return all.Select(c => Get<AbstractListCell>(c) != null ? rows.Dequeue() : c).ToList();
	}

	/// <summary>Not on a disabled panel, nor outside the window of the panel it lies on (one that clips).</summary>
	static bool shown(GameObject o) {
		UIPanel u = Get<UIPanel>(o);
		Transform t = o.transform.parent;
		while (t != null && Get<UIPanel>(t.gameObject) == null) { t = t.parent; }
		return (u == null || u.enabled) && (t == null || Get<UIPanel>(t.gameObject).InView(t.InverseTransformPoint(o.transform.position)));
	}

	/// <summary>The active labels, buttons, sliders and pull-downs of a panel, not of the panels inside it; a button's labels name it.</summary>
	static void collect(GameObject o, List<string> labels, List<UIButton> buttons, List<string> controls, bool top) {
		if (!o.activeSelf || !shown(o) || !top && Get<AbstractPanel>(o) != null) { return; }
		// a slider that moves nothing (a gauge) is no control to the player
		UISlider slider = Get<UISlider>(o)?.onChange.Count > 0 ? Get<UISlider>(o) : null;
		UIPopupList list = Get<UIPopupList>(o);
		if (slider != null || list != null) {
			controls.Add(Name(o) + " = " + (slider != null ? slider.value.ToString(CultureInfo.InvariantCulture) : list.value + " (" + string.Join(" / ", list.items) + ")"));
			return;
		}
		UIButton button = Get<UIButton>(o);
		if (button != null) {
			// a mask that does nothing when tapped is no button to the player
			if (Name(o) != "MaskCollider" || button.onClick.Count > 0) { buttons.Add(button); }
			return;
		}
		UILabel label = Get<UILabel>(o);
		if (label != null && label.enabled && Text(label.text) != "") { labels.Add(Text(label.text)); }
		foreach (GameObject c in children(o)) { collect(c, labels, buttons, controls, false); }
	}

	public static List<UIButton> Buttons(AbstractPanel p) {
		var buttons = new List<UIButton>();
		collect(p.gameObject, new List<string>(), buttons, new List<string>(), true);
		return buttons;
	}

	public static string Label(UIButton b) {
		return string.Join(" ", b.GetComponentsInChildren<UILabel>().Where(l => l.enabled).Select(l => Text(l.text)).Where(t => t != ""));
	}

	/// <summary>The first button a tap can reach whose label or name is text, else the button that text names as a path (Find).</summary>
	public static UIButton FindButton(string text) {
		foreach (AbstractPanel p in Reachable()) {
			foreach (UIButton b in Buttons(p)) {
				if (same(Label(b), text) || same(Name(b.gameObject), text)) { return b; }
			}
		}
		GameObject named = text.IndexOfAny(new[] { '/', ':' }) >= 0 ? Find(text, out _) : null;
		return named != null ? Get<UIButton>(named) : null;
	}

	/// <summary>Types text into a text field and submits it, moves a slider to text (0 to 1), or picks the pull-down's item
	/// text; each runs its handlers. Answers what is wrong, or null.</summary>
	public static string Input(GameObject o, string text) {
		UIInput field = Get<UIInput>(o);
		UISlider slider = Get<UISlider>(o);
		UIPopupList list = Get<UIPopupList>(o);
		if (field != null) {
			field.value = text;
			field.Submit();
		} else if (slider != null) {
			if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) || v < 0f || v > 1f) { return "a slider takes 0 to 1"; }
			slider.value = v;
		} else if (list != null) {
			string item = list.items.FirstOrDefault(i => same(Text(i), text));
			if (item == null) { return "no item \"" + text + "\" in " + Name(o) + ": " + string.Join(" / ", list.items); }
			list.value = item;
		} else {
			return Name(o) + " is no text field, slider or pull-down";
		}
		return null;
	}

	/// <summary>The panel as the player sees it: its name, its labels, its sliders and pull-downs as &lt;name = value&gt;,
	/// then its buttons as &lt;name: label&gt; (a name that two buttons share after the name of the part above it).</summary>
	public static string Render(AbstractPanel p) {
		var labels = new List<string>();
		var buttons = new List<UIButton>();
		var controls = new List<string>();
		collect(p.gameObject, labels, buttons, controls, true);
		var sb = new StringBuilder("[" + Name(p.gameObject) + "]");
		foreach (string l in labels) { sb.Append("\n  ").Append(l); }
		foreach (string c in controls) { sb.Append("\n  <").Append(c).Append('>'); }
		foreach (UIButton b in buttons) {
			string label = Label(b), name = Name(b.gameObject);
			UIToggle toggle = Get<UIToggle>(b.gameObject);
			if (buttons.Count(o => Name(o.gameObject) == name) > 1) { name = Name(b.transform.parent.gameObject) + "/" + name; }
			sb.Append("\n  <").Append(name).Append(label != "" ? ": " + label : "").Append(toggle != null && toggle.value ? " (checked)" : "")
				.Append(b.isEnabled ? "" : " (off)").Append('>');
		}
		return sb.ToString();
	}
}
