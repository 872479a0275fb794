/// <summary>
/// Maps AtlasImage values to sprite names, to the atlas that holds them and to fixed pixel sizes.
/// GetName and GetAtlasType share the two ranges bounded by the constants below. Values in the Sub1
/// range belong to the Sub1 atlas, and every other value is reported as Main, though only values
/// inside the two ranges get a name. GetWidth and GetHeight are separate switches, so a full size
/// exists only where both list the value.
/// </summary>
public static class AtlasImageExt
{
	private const AtlasImage MainStart = AtlasImage.action_1;
	private const AtlasImage MainEnd = AtlasImage.status_monarchy;
	private const AtlasImage Sub1Start = AtlasImage.icon_enemybox;
	private const AtlasImage Sub1End = AtlasImage.t_name_bg_red;

	/// <summary>
	/// Table of enum names indexed by each value's integer, filled on first use and shared by all
	/// later calls.
	/// </summary>
	private static string[] cacheNames;

	public static string GetName(this AtlasImage self)
	{
		// Values outside both ranges return null without touching the cache.
		if (self >= MainStart && self <= MainEnd || self >= Sub1Start && self <= Sub1End)
		{
			if (cacheNames == null)
			{
				// Built once, on the first in-range call; each slot is written at the value's
				// integer, so every enum value must be below the array length.
				cacheNames = new string[EnumUtility.Length<AtlasImage>()];
				foreach (AtlasImage val in System.Enum.GetValues(typeof(AtlasImage)))
				{
					cacheNames[(int)val] = val.ToString();
				}
			}
			return cacheNames[(int)self];
		}
		return null;
	}

	/// <summary>画像IDからアトラス種別を取得</summary>
	public static AtlasType GetAtlasType(this AtlasImage self)
	{
		if (self >= Sub1Start && self <= Sub1End)
		{
			return AtlasType.Sub1;
		}
		return AtlasType.Main;
	}

	public static int GetWidth(this AtlasImage self)
	{
		if (self >= AtlasImage.weapon_sunu && self <= AtlasImage.weapon_don)
		{
			// 属性武器は幅40に統一
			return 40;
		}
		switch (self)
		{
		case AtlasImage.critical_mark:
			return 212;
		case AtlasImage.encount_mark:
			return 94;
		case AtlasImage.guard_mark:
			return 201;
		case AtlasImage.NP_Best:
		case AtlasImage.NP_Close:
		case AtlasImage.NP_Friend:
			return 206;
		case AtlasImage.NP_Repel:
		case AtlasImage.NP_Pain:
		case AtlasImage.NP_Rival:
			return 208;
		case AtlasImage.NP_Lover:
			return 204;
		case AtlasImage.NP_Fiance:
			return 211;
		case AtlasImage.NP_Family:
		case AtlasImage.NP_Others:
		case AtlasImage.NP_Others2:
		case AtlasImage.NP_Self:
			return 190;
		case AtlasImage.NF_Best:
		case AtlasImage.NF_Close:
		case AtlasImage.NF_Friend:
			return 220;
		case AtlasImage.NF_Repel:
		case AtlasImage.NF_Pain:
		case AtlasImage.NF_Rival:
			return 222;
		case AtlasImage.NF_Lover:
			return 218;
		case AtlasImage.NF_Fiance:
			return 225;
		case AtlasImage.NF_Family:
		case AtlasImage.NF_Others:
		case AtlasImage.NF_Self:
			return 204;
		case AtlasImage.icon_AtriumFlower1:
		case AtlasImage.icon_AtriumFlower2:
		case AtlasImage.icon_TropicalBee:
		case AtlasImage.icon_TropicalFlower:
		case AtlasImage.icon_TropicalFruit:
			return 72;
		case AtlasImage.miss_mark:
			return 145;
		case AtlasImage.fishing_alert:
			// The fishing alert differs by language: 214 wide in Japanese and 187 otherwise,
			// paired with heights of 40 and 72 below.
			return LanguageSettings.IsJapanese ? 214 : 187;
		case AtlasImage.break_mark:
			return 192;
		case AtlasImage.counter_mark:
			return 190;
		default:
			return 0;
		}
	}
	public static int GetHeight(this AtlasImage self)
	{
		if (self >= AtlasImage.weapon_sunu && self <= AtlasImage.weapon_don)
		{
			// 属性武器は高さ40に統一
			return 40;
		}
		switch (self)
		{
		case AtlasImage.critical_mark:
			return 80;
		case AtlasImage.encount_mark:
			return 94;
		case AtlasImage.icon_AtriumFlower1:
		case AtlasImage.icon_AtriumFlower2:
		case AtlasImage.icon_TropicalBee:
		case AtlasImage.icon_TropicalFlower:
		case AtlasImage.icon_TropicalFruit:
			return 72;
		case AtlasImage.guard_mark:
		case AtlasImage.miss_mark:
			return 46;
		case AtlasImage.fishing_alert:
			return LanguageSettings.IsJapanese ? 40 : 72;
		case AtlasImage.break_mark:
			return 88;
		case AtlasImage.counter_mark:
			return 82;
		// NP_ and NF_ values are not listed here, so although they have widths, their heights come
		// back as 0.
		default:
			return 0;
		}
	}
}
