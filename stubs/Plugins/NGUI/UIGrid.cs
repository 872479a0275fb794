// Stand-in for NGUI's UIGrid: Reposition sorts the active children and stacks them down a column of fixed-height cells.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Sorting sorting = Sorting.None;
	public Comparison<Transform> onCustomSort;
	[SerializeField] float mCellHeight = 200f;

	/// <summary>The active children in the grid's order.</summary>
	public List<Transform> GetChildList() {
		var list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++) {
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) { list.Add(t); }
		}
		switch (sorting) {
		case Sorting.Alphabetic: list.Sort((a, b) => string.CompareOrdinal(a.name, b.name)); break;
		case Sorting.Horizontal: list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x)); break;
		case Sorting.Vertical: list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y)); break;
		case Sorting.Custom: if (onCustomSort != null) { list.Sort(onCustomSort); } break;
		}
		return list;
	}

	public void Reposition() {
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++) {
			Vector3 p = list[i].localPosition;
			list[i].localPosition = new Vector3(0f, -i * mCellHeight, p.z);
		}
	}
}
