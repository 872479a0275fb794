using System.Collections.Generic;

/// <summary>
/// マスターの更新確認。The first request of the title: the server answers each master table's
/// name with the date it last changed, and the notice to show before the download.
/// </summary>
public class MasterCheckRequest : HttpRequest
{
	private const string keyNoticeTitle = "notice_title";
	private const string keyNoticeDetails = "notice_details";

	public MasterCheckRequest() : base(null, null, null)
	{
	}

	public override string File { get { return "check.php"; } }

	/// <summary>
	/// A table loads when the server's date is newer than the date of the local cache.
	/// Valid only after a successful answer.
	/// </summary>
	public bool IsMasterLoad(Master.Type type)
	{
		string name = Master.GetName(type);
		if (Response != null && Response.ContainsKey(name))
		{
			string cashDate = Master.GetCashDate(type);
			return cashDate == null || ((string)Response[name]).CompareTo(cashDate) > 0;
		}
		return false;
	}

	protected override void success()
	{
		string title = Response.ContainsKey(keyNoticeTitle) ? (string)Response[keyNoticeTitle] : null;
		string details = Response.ContainsKey(keyNoticeDetails) ? (string)Response[keyNoticeDetails] : null;
		WorldData.UpdateNoticeMessage(title, details);
		base.success();
	}
}
