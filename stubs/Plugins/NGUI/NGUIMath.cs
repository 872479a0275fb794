// Stand-in for NGUI's NGUIMath: the bounds of the active widgets under a transform.
using UnityEngine;

public static class NGUIMath {
	public static Bounds CalculateRelativeWidgetBounds(Transform trans) { return CalculateRelativeWidgetBounds(trans, trans); }

	/// <summary>The rectangles of the active widgets under content, in relativeTo's space; empty at the origin when
	/// there are none.</summary>
	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content) {
		bool any = false;
		var b = new Bounds(Vector3.zero, Vector3.zero);
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>()) {
			if (!w.enabled) { continue; }
			float x = w.width * 0.5f, y = w.height * 0.5f;
			foreach (Vector3 corner in new[] { new Vector3(-x, -y, 0f), new Vector3(-x, y, 0f), new Vector3(x, y, 0f), new Vector3(x, -y, 0f) }) {
				Vector3 p = relativeTo.InverseTransformPoint(w.transform.TransformPoint(corner));
				if (any) { b.Encapsulate(p); } else { b = new Bounds(p, Vector3.zero); any = true; }
			}
		}
		return b;
	}
}
