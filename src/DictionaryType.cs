/// <summary>
/// Collection page an item belongs to, parsed from the master by name; None is not collected and
/// stands for "all" in the dictionary pull-down.
/// </summary>
public enum DictionaryType
{
	None,
	Insect,		// 虫
	Fish,		// 魚
	Plant,		// 植物
	Mineral,	// 鉱物
	Fossil,		// 化石
	Relic,		// 遺物
}
