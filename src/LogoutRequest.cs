using System.Collections.Generic;

/// <summary>
/// ログアウト。Frees the session on the server, so the account can log in from another device.
/// </summary>
public class LogoutRequest : HttpRequest
{
	public LogoutRequest(SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(WorldData.MakeSkipParam(), successDelegate, errorDelegate)
	{
	}

	public override string File { get { return "logout.php"; } }
}
