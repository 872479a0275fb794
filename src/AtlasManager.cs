/*
 * Holds per-language atlases and bitmap fonts, indexed by the integer value of AtlasType or
 * FontType. English uses the En arrays and every other language the Jp arrays. An index outside
 * the chosen array gives null, which also covers inspector-assigned arrays that are shorter than
 * these initial sizes.
 */
using UnityEngine;

public class AtlasManager : MonoBehaviour
{
	public UIAtlas[] AtlasJp = new UIAtlas[EnumUtility.Length<AtlasType>()];
	public UIAtlas[] AtlasEn = new UIAtlas[EnumUtility.Length<AtlasType>()];
	public UIFont[] FontJp = new UIFont[EnumUtility.Length<FontType>()];
	public UIFont[] FontEn = new UIFont[EnumUtility.Length<FontType>()];

	public UIAtlas GetAtlas(AtlasType type)
	{
		int num = (int)type;
		if (!LanguageSettings.IsEnglish)
		{
			if (num >= 0 && num < this.AtlasJp.Length)
			{
				return this.AtlasJp[num];
			}
		}
		else if (num >= 0 && num < this.AtlasEn.Length)
		{
			return this.AtlasEn[num];
		}
		return null;
	}
	public UIFont GetFont(FontType type)
	{
		int num = (int)type;
		if (!LanguageSettings.IsEnglish)
		{
			if (num >= 0 && num < this.FontJp.Length)
			{
				return this.FontJp[num];
			}
		}
		else if (num >= 0 && num < this.FontEn.Length)
		{
			return this.FontEn[num];
		}
		return null;
	}
}
