// Stand-in for NGUI's UIProgressBar (a scroll bar or a slider): a value from 0 to 1; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour {
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] float mValue = 1f;

	public float value {
		get { return mValue; }
		set {
			float v = Mathf.Clamp01(value);
			if (mValue == v) { return; }
			mValue = v;
			UIProgressBar before = current;
			current = this;
			try {
				EventDelegate.Execute(onChange);
			} finally {
				current = before;
			}
		}
	}
}
