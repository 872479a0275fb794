/*
 * Holds fixed tables of item ids with set roles, and helpers that classify items or turn a written
 * label into an item id, reading the master item data where needed.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 決まった役目を持つアイテムの番号
/// </summary>
public static class ItemLabel
{
	/// <summary>ギブル（カップの出場者ごとの応援券、出場順）</summary>
	public static readonly uint[] Gibbles = { 4500, 4501, 4502, 4503, 4504, 4505, 4506, 4507, 4508, 4509, 4510, 4511 };

	/// <summary>店主が店に並べる料理</summary>
	public static readonly uint[] DefaultFood = { 1300, 1301 };

	/// <summary>店主が露店に並べる品</summary>
	public static readonly uint[] DefaultBazaar = { 585, 2141, 2210 };

	/// <summary>納品できる麦</summary>
	public static readonly uint[] ListBarley = { 200, 201 };

	/// <summary>香水の抽出（普通の瓶・上等な瓶）</summary>
	public static readonly uint[] NormalPerfumeOut = { 2600, 2601 };
	public static readonly uint[] GoodPerfumeOut = { 2610 };

	private static readonly uint[] candies = { 1600 };

	public static bool IsCandy(uint itemId)
	{
		return Array.IndexOf(candies, itemId) >= 0;
	}

	/// <summary>期限付きの衣装（衣装の使用権）</summary>
	public static bool IsCostumeLicences(uint itemId)
	{
		// Id 0 never counts as a licence.
		if (itemId == 0) {
			return false;
		}
		MasterCostume male = MasterCostume.CvtItem2Costume(itemId, true);
		MasterCostume female = MasterCostume.CvtItem2Costume(itemId, false);
		// An item is a licence when the costume for either sex has a positive Period.
		return (male != null && male.Period > 0) || (female != null && female.Period > 0);
	}

	/// <summary>
	/// Built afresh on each read by scanning every master item, so each caller gets its own list;
	/// it is empty when master items are not loaded.
	/// </summary>
	public static List<uint> ListCostumeLicences {
		get {
			var list = new List<uint>();
			if (Master.Item != null) {
				foreach (MasterItem mi in Master.Item) {
					if (mi.Type == ItemType.Costume && IsCostumeLicences(mi.Id)) {
						list.Add(mi.Id);
					}
				}
			}
			return list;
		}
	}

	/// <summary>思考の条件に書かれた品（番号か名前）</summary>
	public static uint Label2Value(string label)
	{
		if (string.IsNullOrEmpty(label)) {
			return 0;
		}
		// Numbers win over names, so " 42 " becomes 42. Otherwise a case-insensitive name match is
		// tried, and no match gives 0.
		label = label.Trim();
		uint id;
		if (uint.TryParse(label, out id)) {
			return id;
		}
		MasterItem mi = (Master.Item != null) ? Master.Item.Find(m => string.Equals(m.Name, label, StringComparison.OrdinalIgnoreCase)) : null;
		return (mi != null) ? mi.Id : 0;
	}
}
