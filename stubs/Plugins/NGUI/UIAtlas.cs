// Stand-in for NGUI's UIAtlas: a sprite sheet's table of sprites (no art here, so an atlas holds only what is put in it).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour {
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	/// <summary>The sprite of that name, or null.</summary>
	public UISpriteData GetSprite(string name) {
		if (string.IsNullOrEmpty(name)) { return null; }
		return mSprites.Find(s => s.name == name);
	}
}
