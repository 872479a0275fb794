// Stand-in for NGUI's UIInput: a text field's value; a change runs onChange, Submit (the Enter key) runs onSubmit.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour {
	public static UIInput current;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] string mValue = "";

	public string value {
		get { return mValue; }
		set {
			value = value ?? "";
			if (mValue == value) { return; }
			mValue = value;
			run(onChange);
		}
	}

	public void Submit() {
		if (isActiveAndEnabled) { run(onSubmit); }
	}

	void run(List<EventDelegate> list) {
		UIInput before = current;
		current = this;
		try {
			EventDelegate.Execute(list);
		} finally {
			current = before;
		}
	}
}
