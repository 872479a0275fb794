/*
 * On Start, points this object's UISprite at the current language's atlas of the chosen type,
 * found through the root's AtlasManager.
 */
using UnityEngine;

public class AtlasSwitcher : MonoBehaviour
{
	public AtlasType Atlas;
	public bool ResizeFlag;

	private void Start()
	{
		AbstractRoot abstractRoot = AbstractRoot.Find();
		if (abstractRoot != null && abstractRoot.AtlasManager != null)
		{
			UISprite component = base.GetComponent<UISprite>();
			if (component != null)
			{
				UIAtlas atlas = abstractRoot.AtlasManager.GetAtlas(this.Atlas);
				component.atlas = atlas;
				// With ResizeFlag set, the widget takes the pixel size recorded for its sprite
				// name in the new atlas.
				if (this.ResizeFlag)
				{
					UISpriteData sprite = atlas.GetSprite(component.spriteName);
					if (sprite != null)
					{
						component.width = sprite.width;
						component.height = sprite.height;
					}
				}
			}
		}
	}
}
