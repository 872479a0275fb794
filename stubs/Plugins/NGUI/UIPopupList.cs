// Stand-in for NGUI's UIPopupList: a drop-down's items and chosen value; choosing a new value runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour {
	public static UIPopupList current;

	public List<string> items = new List<string>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mSelectedItem;

	public string value {
		get { return mSelectedItem; }
		set {
			if (mSelectedItem == value) { return; }
			mSelectedItem = value;
			if (value == null) { return; }
			UIPopupList before = current;
			current = this;
			try {
				EventDelegate.Execute(onChange);
			} finally {
				current = before;
			}
		}
	}

	public void AddItem(string text) { items.Add(text); }

	public void Clear() { items.Clear(); }
}
