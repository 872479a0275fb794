// Stand-in for NGUI's UIToggledObjects: shows the "activate" objects while its toggle is on (and the "deactivate"
// ones while it is off).
using System.Collections.Generic;
using UnityEngine;

public class UIToggledObjects : MonoBehaviour {
	public List<GameObject> activate = new List<GameObject>();
	public List<GameObject> deactivate = new List<GameObject>();

	void Awake() {
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) { EventDelegate.Add(toggle.onChange, Toggle); }
	}

	public void Toggle() {
		bool on = UIToggle.current.value;
		foreach (GameObject go in activate) { if (go != null) { go.SetActive(on); } }
		foreach (GameObject go in deactivate) { if (go != null) { go.SetActive(!on); } }
	}
}
