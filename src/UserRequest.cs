using System.Collections.Generic;

/// <summary>
/// ユーザーデータの読み込み。The base of the reads of a user table (User.GetName): the server answers
/// its rows keyed "1".."n"; each subclass merges them into its User list.
/// </summary>
public abstract class UserRequest : HttpRequest
{
	public UserRequest(Dictionary<string, string> arg) : base(arg, null, null)
	{
	}

	public override string File { get { return "user.php"; } }

	/// <summary>
	/// date: the date of the copy the client holds; rows are sent whatever it is.
	/// </summary>
	protected static Dictionary<string, string> makeParam(string name, string date)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["target"] = name;
		param["date"] = date;
		return param;
	}
}
