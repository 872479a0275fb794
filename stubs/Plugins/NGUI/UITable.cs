// Stand-in for NGUI's UITable: Reposition stacks the active children down a column, each as tall as its widgets.
using UnityEngine;

public class UITable : MonoBehaviour {
	public void Reposition() {
		float top = 0f;
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) { continue; }
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t);
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x, top - b.max.y, p.z);
			top -= b.size.y;
		}
	}
}
