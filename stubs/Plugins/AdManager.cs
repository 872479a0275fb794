// Stand-in for the ad network behind AdManager: it keeps the count of ad views that the game server still allows
// ($_sys_ad_left_$); it has no ad to show, so none is ever filled.
public static class AdManager {
	/// <summary>Ad views left, as the game server last said (0 until it says).</summary>
	public static int LeftCount { get; private set; }

	public static void UpdateAdsInfo(int left) { LeftCount = left; }
}
