/*
 * Builds a request that tells the mail endpoint one gift mail was read or should be deleted. The
 * base request is given no success or error callback.
 */
using System.Collections.Generic;

/// <summary>
/// ギフトメールの既読・削除を報告する。
/// </summary>
public class UserMailRequest : HttpRequest
{
	public UserMailRequest(uint messageId, bool isDelete) : base(makeParam(messageId, isDelete), null, null)
	{
	}

	public override string File { get { return "mail.php"; } }

	private static Dictionary<string, string> makeParam(uint messageId, bool isDelete)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["mail_id"] = messageId.ToString();
		param["mail_cmd"] = isDelete ? "delete" : "read";
		return param;
	}
}
