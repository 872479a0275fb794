public enum ItemSortType
{
	/// <summary>
	/// All is first, so it takes value 0 and is the default.
	/// </summary>
	All,        // 全て
	Job,        // 育成
	Food,       // 食事
	Decoration, // 内装
	Gift,       // プレゼント
	Foppery,    // 道楽
	Useful,     // 便利
	Etc
}
