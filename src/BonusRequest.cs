using System.Collections.Generic;

/// <summary>
/// ギフトの確認。Fetches the gift box mail the server holds for the player and adds what is new
/// to User.Mail. WorldData.TestNeedGiftCheck tells when a mode is due (once a day, after 10:00;
/// the offline check whenever offline rewards wait).
/// Mail rows: mail_id, message ("sender\nsubject\nbody"), item_id, item_count, kind (ArticleType),
/// readonly ("1": no reply), date, limit_date.
/// </summary>
public class BonusRequest : HttpRequest
{
	public enum GiftMode
	{
		Mailbox,
		OfflineCheck,
	}

	private GiftMode mode;

	public BonusRequest(GiftMode mode, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(makeParam(mode), successDelegate, errorDelegate)
	{
		this.mode = mode;
	}

	public override string File { get { return "bonus.php"; } }

	private static Dictionary<string, string> makeParam(GiftMode mode)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["mode"] = mode.ToString();
		param["mail_id"] = User.FindLastMailID().ToString();
		return param;
	}

	protected override void success()
	{
		if (User.Mail == null)
		{
			User.LoadMail();
		}
		foreach (object value in Response.Values)
		{
			Dictionary<string, object> row = (Dictionary<string, object>)value;
			uint msgId = uint.Parse((string)row["mail_id"]);
			if (User.FindMail(msgId) == null)
			{
				User.Mail.Add(new MailData(msgId,
					(string)row["message"],
					uint.Parse((string)row["item_id"]),
					uint.Parse((string)row["item_count"]),
					EnumUtility.Parse<ArticleType>((string)row["kind"]),
					((string)row["readonly"]).Equals("1"),
					(string)row["date"],
					(string)row["limit_date"]));
			}
		}
		User.SaveMail();
		WorldData.UpdateGiftCheckDate(mode);
		base.success();
	}
}
