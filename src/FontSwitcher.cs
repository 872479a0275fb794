/*
 * On Start, gives this object's UILabel the current language's bitmap font of the chosen type,
 * found through the root's AtlasManager.
 */
using UnityEngine;

public class FontSwitcher : MonoBehaviour
{
	public FontType Font;

	private void Start()
	{
		AbstractRoot abstractRoot = AbstractRoot.Find();
		if (abstractRoot != null && abstractRoot.AtlasManager != null)
		{
			UILabel component = base.GetComponent<UILabel>();
			if (component != null)
			{
				component.bitmapFont = abstractRoot.AtlasManager.GetFont(this.Font);
			}
		}
	}
}
