/// <summary>
/// Two item type tests: IsDungeonBoost is true for four avoid or boost types, IsEquipment for
/// accessory, costume and fishing bait; any other type gives false.
/// </summary>
public static class ItemTypeExt
{
	/// <summary>
	/// ダンジョンブーストアイテムである
	/// </summary>
	public static bool IsDungeonBoost(this ItemType self)
	{
		switch (self)
		{
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
				return true;
			default:
				return false;
		}
	}
	/// <summary>
	/// 装備可能アイテムである
	/// </summary>
	public static bool IsEquipment(this ItemType self)
	{
		switch (self)
		{
			case ItemType.Accessory:
			case ItemType.Costume:
			case ItemType.FishingBait:
				return true;
			default:
				return false;
		}
	}
}
