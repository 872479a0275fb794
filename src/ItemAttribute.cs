/// <summary>
/// Where an item is kept or what it is for, parsed from the master by name; None comes first.
/// </summary>
public enum ItemAttribute
{
	None,
	Bag,		// 鞄に入る
	Enchant,	// エンチャント
	Mission,	// ミッション
}
