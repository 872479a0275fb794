// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas (held, not drawn).
using UnityEngine;

public class UISprite : UIWidget {
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	/// <summary>The sprite's atlas; a prefab's sprite always has one, so one is made where none was set (blank: no art here).</summary>
	public UIAtlas atlas {
		get {
			if (mAtlas == null) { mAtlas = gameObject.AddComponent<UIAtlas>(); }
			return mAtlas;
		}
		set { mAtlas = value; }
	}
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}
