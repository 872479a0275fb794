/*
 * Decides whether a map part is shown, using a JSON table loaded on first use. If loading gives
 * null, an empty table is used and every part is shown.
 */
using System.Collections.Generic;

/// <summary>
/// 国の発展で現れる地図の部品（Resources/Text/MapPartsData: 部品名 → level・beg・end・boost）
/// 載っていない部品はいつも出ている
/// </summary>
public static class MapPartsData
{
	private static Dictionary<string, object> parts = null;

	private static int value(Dictionary<string, object> dic, string key, int def)
	{
		// Values are parsed from their text form, so a number stored as either a string or a
		// number reads the same.
		return dic.ContainsKey(key) ? UnityUtility.ParseInt(dic[key].ToString()) : def;
	}

	/// <summary>出ているか。boostWait: まだ出ていないが、発展を待っている部品</summary>
	public static bool IsActive(string name, int countryLevel, int day, out bool boostWait)
	{
		boostWait = false;
		if (parts == null) {
			parts = ResourceLoad.Json("MapPartsData") ?? new Dictionary<string, object>();
		}
		var dic = (name != null && parts.ContainsKey(name)) ? parts[name] as Dictionary<string, object> : null;
		if (dic == null) {
			return true;
		}
		// Example: with beg 10, end 20, level 3 and boost 1, day 15 at country level 2 is not
		// active but sets boostWait. A missing end defaults to GameDate.LimitDay - 1.
		bool inDays = value(dic, "beg", 0) <= day && day <= value(dic, "end", GameDate.LimitDay - 1);
		bool active = inDays && countryLevel >= value(dic, "level", 0);
		boostWait = !active && inDays && value(dic, "boost", 0) != 0;
		return active;
	}
}
