/// <summary>
/// リソース名（エフェクト）
/// </summary>
public static class ResourceName
{
	/// <summary>
	/// Constant strings are compiled into their callers, so a changed value needs those callers
	/// rebuilt, not just this class.
	/// </summary>
	public const string Effect_Call = "ef_call";
	public const string Effect_Meal01 = "ef_meal01";
	public const string Effect_Meal02 = "ef_meal02";
	public const string Effect_Meal03 = "ef_meal03";
	public const string Effect_Meal04 = "ef_meal04";
	public const string Effect_Meal05 = "ef_meal05";
	public const string Effect_Meal06 = "ef_meal06";
}
