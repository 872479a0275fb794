// Stand-in for NGUI's UIButton: holds its onClick handlers, colours and normal sprite. A click is the OnClick message
// (as NGUI's event system sends it): when the button is enabled its handlers run, with UIButton.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour {
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color hover = Color.white;
	public Color pressed = Color.white;
	[SerializeField] Color mDefaultColor = Color.white;
	[SerializeField] string mNormalSprite;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }

	/// <summary>The sprite shown when idle; set, it is shown on the button's own sprite.</summary>
	public string normalSprite {
		get { return mNormalSprite; }
		set {
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null) { sprite.spriteName = value; }
		}
	}

	/// <summary>Clickable: the component is enabled and its collider, if any, too. Set, it switches the collider
	/// (or, with none, the component).</summary>
	public bool isEnabled {
		get {
			if (!enabled) { return false; }
			Collider col = GetComponent<Collider>();
			return col == null || col.enabled;
		}
		set {
			if (isEnabled == value) { return; }
			Collider col = GetComponent<Collider>();
			if (col != null) {
				col.enabled = value;
				if (value) { enabled = true; }
			} else {
				enabled = value;
			}
		}
	}

	void OnClick() {
		if (current != null || !isEnabled) { return; }
		current = this;
		try {
			EventDelegate.Execute(onClick);
		} finally {
			current = null;
		}
	}
}
