// Part of the stand-in for the Unity player (the host): what the player sees of the UI and where a tap lands.
// The open panels are the active AbstractPanels under the UI root, top first by UIPanel depth; each shows its
// active labels and buttons. A panel with a MaskCollider (a full-screen collider) takes the taps meant for the
// panels below it, so those are out of reach as they are on the device.
using System;
using System.Collections.Generic;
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

	/// <summary>A reachable panel by its object or class name; null with a reason when there is none.</summary>
	public static AbstractPanel FindPanel(string name, out string why) {
		Func<AbstractPanel, bool> named = p => same(Name(p.gameObject), name) || same(p.GetType().Name, name);
		AbstractPanel found = Reachable().FirstOrDefault(named);
		why = found != null ? null : Open().Any(named) ? name + " is covered by another panel" : "no open panel " + name;
		return found;
	}

	/// <summary>A widget on a reachable panel (a cell, a name plate...) by its object or class name, when no panel has the name.</summary>
	public static AbstractWidget FindWidget(string name, out string why) {
		AbstractPanel panel = FindPanel(name, out why);
		if (panel != null) { return panel; }
		Func<AbstractWidget, bool> named = w => same(Name(w.gameObject), name) || same(w.GetType().Name, name);
		foreach (AbstractPanel p in Reachable()) {
			AbstractWidget found = p.GetComponentsInChildren<AbstractWidget>().FirstOrDefault(w => named(w) && w.gameObject.activeInHierarchy);
			if (found != null) { why = null; return found; }
		}
		return null;
	}

	static bool shown(GameObject o) {
		UIPanel u = Get<UIPanel>(o);
		return u == null || u.enabled;
	}

	/// <summary>The active labels and buttons of a panel, not of the panels inside it; a button's labels name it.</summary>
	static void collect(GameObject o, List<string> labels, List<UIButton> buttons, bool top) {
		if (!o.activeSelf || !shown(o) || !top && Get<AbstractPanel>(o) != null) { return; }
		UIButton button = Get<UIButton>(o);
		if (button != null) {
			// a mask that does nothing when tapped is no button to the player
			if (Name(o) != "MaskCollider" || button.onClick.Count > 0) { buttons.Add(button); }
			return;
		}
		UILabel label = Get<UILabel>(o);
		if (label != null && label.enabled && Text(label.text) != "") { labels.Add(Text(label.text)); }
		foreach (Transform c in o.transform) { collect(c.gameObject, labels, buttons, false); }
	}

	public static List<UIButton> Buttons(AbstractPanel p) {
		var buttons = new List<UIButton>();
		collect(p.gameObject, new List<string>(), buttons, true);
		return buttons;
	}

	public static string Label(UIButton b) {
		return string.Join(" ", b.GetComponentsInChildren<UILabel>().Where(l => l.enabled).Select(l => Text(l.text)).Where(t => t != ""));
	}

	/// <summary>The first button a tap can reach whose label or name is text.</summary>
	public static UIButton FindButton(string text) {
		foreach (AbstractPanel p in Reachable()) {
			foreach (UIButton b in Buttons(p)) {
				if (same(Label(b), text) || same(Name(b.gameObject), text)) { return b; }
			}
		}
		return null;
	}

	public static UIInput FindInput(AbstractPanel p, string field) {
		return p.GetComponentsInChildren<UIInput>().FirstOrDefault(i => same(Name(i.gameObject), field));
	}

	/// <summary>The panel as the player sees it: its name, its labels, then its buttons as &lt;name: label&gt;.</summary>
	public static string Render(AbstractPanel p) {
		var labels = new List<string>();
		var buttons = new List<UIButton>();
		collect(p.gameObject, labels, buttons, true);
		var sb = new StringBuilder("[" + Name(p.gameObject) + "]");
		foreach (string l in labels) { sb.Append("\n  ").Append(l); }
		foreach (UIButton b in buttons) {
			string label = Label(b);
			sb.Append("\n  <").Append(Name(b.gameObject)).Append(label != "" ? ": " + label : "").Append(b.isEnabled ? "" : " (off)").Append('>');
		}
		return sb.ToString();
	}
}
