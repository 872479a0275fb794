using System;
using System.Collections.Generic;

/// <summary>
/// 村ブースト。Moves the end of the village boost from one time to another on the server, which
/// answers the end it now holds ("boost").
/// </summary>
public class BoostRequest : HttpRequest
{
	public BoostRequest(DateTime from, DateTime to) : base(makeParam(from, to), null, null)
	{
	}

	public override string File { get { return "boost.php"; } }

	private static Dictionary<string, string> makeParam(DateTime from, DateTime to)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["from"] = GameSystem.Date2String(from);
		param["to"] = GameSystem.Date2String(to);
		return param;
	}

	protected override void success()
	{
		WorldData.SuccessBoost(DateTime.Parse((string)Response["boost"]));
		base.success();
	}
}
