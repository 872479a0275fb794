// Stand-in for the ad network behind AdManager: it keeps the count of ad views that the game server still allows
// ($_sys_ad_left_$); it has no ad to show, so none is ever filled: asked to show one, it answers at once that none was.
using System;

public static class AdManager {
	/// <summary>Ad views left, as the game server last said (0 until it says).</summary>
	public static int LeftCount { get; private set; }

	public static void UpdateAdsInfo(int left) { LeftCount = left; }

	/// <summary>Asks for an ad to be shown; answer(true) once one has been watched to its end, answer(false) if none
	/// could be shown.</summary>
	public static void ShowAd(Action<bool> answer) {
		answer(false);
	}
}
