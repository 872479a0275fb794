/*
 * Sends gem changes to "gem.php" and resends the same arguments on failure until the retry count
 * runs out. On success, ValbenixGem is told whether the action was a buy.
 */
using System.Collections.Generic;

public class UserGemRequest : HttpRequest
{
	private int retryCount;

	private Dictionary<string, object> retryArg;

	public override string File => "gem.php";

	public UserGemRequest(Dictionary<string, object> json, int retry = 10)
		: base(makeParam(json), null, null)
	{
		retryArg = json;
		retryCount = retry;
	}

	protected static Dictionary<string, string> makeParam(Dictionary<string, object> jDat)
	{
		Dictionary<string, string> dictionary = WorldData.MakeSkipParam();
		if (jDat != null)
		{
			foreach (string key in jDat.Keys)
			{
				// Every value must be a string; any other type throws InvalidCastException.
				dictionary[key] = (string)jDat[key];
			}
		}
		return dictionary;
	}

	protected override void success()
	{
		bool isBuy = false;
		if (retryArg != null && retryArg.ContainsKey("action"))
		{
			string action = (string)retryArg["action"];
			// Only an action of exactly "buy" counts as a purchase.
			if (!string.IsNullOrEmpty(action) && action.Equals("buy"))
			{
				isBuy = true;
			}
		}
		retryArg = null;
		ValbenixGem.DoneSaveGem(isBuy);
		base.success();
	}

	protected override void error()
	{
		// Each failure makes a new request with one fewer retry and returns without reporting an
		// error. With the default of 10, that is 10 attempts before ErrorSaveGem runs. During
		// maintenance no retry is made.
		if (!IsMaintenance && retryArg != null && retryArg.Count > 0)
		{
			retryCount--;
			if (retryCount > 0)
			{
				new UserGemRequest(retryArg, retryCount);
				return;
			}
			ValbenixGem.ErrorSaveGem();
		}
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.IlligalGem;
		setErrorMsg();
	}
}
