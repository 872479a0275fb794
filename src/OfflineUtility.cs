/// <summary>
/// 留守中の行動の画面用：選べる行動・始める・受け取る・残り時間の文字
/// </summary>
public class OfflineUtility
{
	public System.Collections.Generic.List<OfflineData.OfflineInfo> ListInfo { get { return OfflineData.ListInfo; } }

	/// <summary>
	/// Begin and Finish always act on WorldData.PlayerData.
	/// </summary>
	public bool Begin(OfflineData.OfflineInfo info) { return OfflineData.Begin(info, WorldData.PlayerData); }

	public bool Finish() { return OfflineData.Finish(WorldData.PlayerData); }

	/// <summary>残り時間（時:分:秒）</summary>
	public string LeftTimeString {
		get {
			var span = System.TimeSpan.FromSeconds(OfflineData.LeftFinishSec);
			// Hours are not wrapped at a day. For example, 90000 seconds reads 25:00:00, and 5430
			// seconds reads 1:30:30.
			return string.Format("{0}:{1:D2}:{2:D2}", (int)span.TotalHours, span.Minutes, span.Seconds);
		}
	}
}
