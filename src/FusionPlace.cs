/// <summary>
/// Workplace where an item fusion recipe is made, parsed from the master by name.
/// </summary>
public enum FusionPlace
{
	Kitchen,	// 料理
	Loom,		// 機織り
	Craft,		// クラフト
	Medicine,	// 薬
	Cheese,		// チーズ
	Perfume,	// 香水
}
