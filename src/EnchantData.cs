/*
 * Holds a limit of enchant frames and the ordered ids fitted in them, and turns them into a capped
 * effect value. It converts to and from a JSON string and a binary form, and Equips caches
 * ItemData built from the ids.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 付加効果アイテムの装備枠
/// </summary>
[Serializable]
public class EnchantData
{
	private int limitEquip;
	private List<uint> equipIds;

	[NonSerialized]
	private List<ItemData> cacheEquips;

	public EnchantData(int limit)
	{
		limitEquip = limit;
		equipIds = new List<uint>();
	}

	public EnchantData(EnchantData copy)
	{
		// A null source gives a limit of 0 and no items.
		limitEquip = (copy != null) ? copy.limitEquip : 0;
		equipIds = (copy != null) ? new List<uint>(copy.equipIds) : new List<uint>();
	}

	/// <summary>MakeJsonString() の文字列から</summary>
	public EnchantData(string json)
	{
		equipIds = new List<uint>();
		var dic = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
		// Input that is not a JSON object, or that lacks a key, leaves the limit at 0 or the list
		// empty.
		if (dic != null) {
			if (dic.ContainsKey("limit")) {
				limitEquip = UnityUtility.ParseInt(dic["limit"].ToString());
			}
			var list = dic.ContainsKey("equips") ? dic["equips"] as List<object> : null;
			if (list != null) {
				foreach (var id in list) {
					equipIds.Add(UnityUtility.ParseUInt(id.ToString()));
				}
			}
		}
	}

	/// <summary>装備枠数</summary>
	public int LimitEquip { get { return limitEquip; } }

	public void AddLimitEquip(int add)
	{
		limitEquip += add;
	}

	/// <summary>装備数</summary>
	public int CountEquip { get { return equipIds.Count; } }

	/// <summary>装備順アイテム</summary>
	public List<ItemData> Equips {
		get {
			// The cache is rebuilt only when its length differs from equipIds.
			if (cacheEquips == null || cacheEquips.Count != equipIds.Count) {
				cacheEquips = equipIds.ConvertAll(id => new ItemData(id, 1));
			}
			return cacheEquips;
		}
	}

	/// <summary>種類ごとの効果値（同じアイテムは重ねがけ）</summary>
	public float GetEffectValue(ItemType type)
	{
		// Counts copies per id of enchant items of this type, then asks each item's record for its
		// value at that count. So [A, A, B] adds A's value for two copies and B's value for one.
		// The sum is clamped to between 0 and the type's maximum.
		var counts = new Dictionary<uint, int>();
		foreach (uint id in equipIds) {
			var mi = Master.GetItemRecord(id);
			if (mi != null && mi.IsEnchant && mi.Type == type) {
				counts[id] = counts.ContainsKey(id) ? counts[id] + 1 : 1;
			}
		}
		float total = 0f;
		foreach (var pair in counts) {
			total += Master.GetItemRecord(pair.Key).GetEnchantEffectValue(pair.Value);
		}
		return UnityUtility.Range(0f, MasterItem.GetEnchantEffectMax(type), total);
	}

	public bool IsEqual(EnchantData other)
	{
		if (other == null || other.limitEquip != limitEquip || other.equipIds.Count != equipIds.Count) {
			return false;
		}
		// Order matters: the same ids in a different order are not equal.
		for (int i = 0; i < equipIds.Count; ++i) {
			if (equipIds[i] != other.equipIds[i]) {
				return false;
			}
		}
		return true;
	}

	public string MakeJsonString()
	{
		var dic = new Dictionary<string, object>();
		dic["limit"] = limitEquip.ToString();
		dic["equips"] = equipIds.ConvertAll(id => (object)id.ToString());
		return MiniJSON.Json.Serialize(dic);
	}

	#region // 5792
	public void Save5792()
	{
		// The limit is stored as a byte, so only 0 to 255 survives. Load reads the same order and
		// replaces a null list with an empty one.
		SaveManager.Write((byte)limitEquip);
		SaveManager.Write(equipIds);
	}

	public static EnchantData Load5792()
	{
		var ed = new EnchantData((int)SaveManager.ReadByte());
		ed.equipIds = SaveManager.ReadListUInt() ?? new List<uint>();
		return ed;
	}
	#endregion
}
