/// <summary>
/// 持っているだけで効果のある品
/// </summary>
public static class ArtifactData
{
	public enum Index : uint
	{
		EnchantFriend = 4021,	// 友達の枠が増える
	}
}
