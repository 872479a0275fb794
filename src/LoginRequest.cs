using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログイン。Sends the account (user_name, user_pass) and gets the session (user_id, crypt_key).
/// A guest logs in under AnonymousName and gets a new "Guest..." account from the server.
/// The account the server answers is kept as the local account.
/// </summary>
public class LoginRequest : HttpRequest
{
	public const string AnonymousName = "Anonymous";
	public const string AnonymousPass = "Anonymous";

	private const string keyName = "user_name";
	private const string keyPass = "user_pass";

	public LoginRequest(Dictionary<string, string> account, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(makeParam(account), successDelegate, errorDelegate)
	{
	}

	public LoginRequest(string name, string pass, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(makeParam(new Dictionary<string, string> { { keyName, name }, { keyPass, pass } }), successDelegate, errorDelegate)
	{
	}

	public override string File { get { return "login.php"; } }

	/// <summary>
	/// The session key from PlayerPrefs ("login_key") takes over a session held by another device.
	/// </summary>
	private static Dictionary<string, string> makeParam(Dictionary<string, string> account)
	{
		Dictionary<string, string> param = new Dictionary<string, string>(account);
		string login_key = PlayerPrefs.GetString("login_key");
		if (!string.IsNullOrEmpty(login_key))
		{
			param["login_key"] = login_key;
		}
		return addUniqArg(param);
	}

	/// <summary>
	/// Reply: user_name, user_pass, skip_count and skip_date (when the server holds them),
	/// nick_name, staff ("1" for staff) and boost (end of the village boost).
	/// </summary>
	protected override void success()
	{
		int left = Response.ContainsKey("skip_count") ? int.Parse((string)Response["skip_count"]) : -1;
		string begSkip = Response.ContainsKey("skip_date") ? (string)Response["skip_date"] : null;
		string nickname = Response.ContainsKey("nick_name") ? (string)Response["nick_name"] : null;
		bool isStaff = Response.ContainsKey("staff") && ((string)Response["staff"]).Equals("1");
		WorldData.SaveAccount((string)Response[keyName], (string)Response[keyPass], left, nickname, isStaff, begSkip);
		WorldData.InitBoostCom(Response.ContainsKey("boost") ? (string)Response["boost"] : null);
		base.success();
	}
}
