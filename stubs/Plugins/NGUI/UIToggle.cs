// Stand-in for NGUI's UIToggle: a check box or, with a group number, a radio button (turning one on turns the rest
// of its group off, and a group keeps one on). A click (the OnClick message) flips it; a change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour {
	static readonly List<UIToggle> enabledToggles = new List<UIToggle>();
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mIsActive = true;
	bool mStarted;

	/// <summary>Before Start, it sets the state the toggle starts in.</summary>
	public bool value {
		get { return mStarted ? mIsActive : startsActive; }
		set {
			if (!mStarted) { startsActive = value; }
			else if (group == 0 || value) { set(value); }
		}
	}

	void OnEnable() { enabledToggles.Add(this); }
	void OnDisable() { enabledToggles.Remove(this); }

	void Start() {
		mIsActive = !startsActive;
		mStarted = true;
		set(startsActive);
	}

	void OnClick() {
		if (enabled) { value = !value; }
	}

	void set(bool state) {
		if (mIsActive == state) { return; }
		if (state && group != 0) {
			foreach (UIToggle other in enabledToggles.ToArray()) {
				if (other != this && other != null && other.group == group && other.mStarted) { other.set(false); }
			}
		}
		mIsActive = state;
		UIToggle before = current;
		current = this;
		try {
			EventDelegate.Execute(onChange);
		} finally {
			current = before;
		}
	}
}
