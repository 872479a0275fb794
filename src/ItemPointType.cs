/// <summary>
/// What an item's point value counts for, parsed from the master by name; None comes first.
/// </summary>
public enum ItemPointType
{
	None,
	Delivery,	// 納品
	Amber,		// 琥珀
	Cost,		// 合成コスト
	Explore,	// 探索
}
