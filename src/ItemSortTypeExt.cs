/// <summary>
/// Maps each ItemSortType to its list label by using the enum value as an index into a fixed
/// eight-entry table.
/// </summary>
public static class ItemSortTypeExt
{
	private static readonly string[] labelTexts = new string[] {
		SystemText.All.GetText(),
		"仕事",
		"食べ物",
		"装飾",
		"贈り物",
		"おしゃれ",
		"便利アイテム",
		SystemText.Etc.GetText(),
	};

	/// <summary>
	/// リスト上でのカテゴリ名を取得する
	/// </summary>
	public static string GetLabelText(this ItemSortType self)
	{
		return labelTexts[(int)self];
	}
}
