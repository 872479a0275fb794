// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas (held, not drawn).
using UnityEngine;

public class UISprite : UIWidget {
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}
