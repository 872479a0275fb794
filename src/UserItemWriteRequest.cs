/*
 * Writes changed items to the server, retrying the same change set on failure, and merges the
 * returned records into User.Item.
 */
using System.Collections.Generic;

public class UserItemWriteRequest : WriteRequest
{
	private int retryCount;

	private Dictionary<string, object> retryArg;

	public UserItemWriteRequest(Dictionary<string, object> json, int retry)
		: base(makeParam(User.GetName(User.Type.Item), json))
	{
		retryArg = json;
		retryCount = retry;
	}

	public static bool SaveChages(bool blockMode = false)
	{
		// Reading ItemJson clears each collected item's changed flag, so when nothing has changed
		// no request is made and false is returned.
		Dictionary<string, object> itemJson = User.ItemJson;
		if (itemJson != null && itemJson.Count > 0)
		{
			new UserItemWriteRequest(itemJson, 10);
			return true;
		}
		return false;
	}

	protected override void success()
	{
		retryArg = null;
		List<UserItem> list = ((User.Item != null) ? new List<UserItem>(User.Item) : new List<UserItem>());
		foreach (string key in Response.Keys)
		{
			Dictionary<string, object> response = (Dictionary<string, object>)Response[key];
			UserItem @add = new UserItem(response);
			if (@add != null)
			{
				list.RemoveAll((UserItem d) => d.ItemId == @add.ItemId);
			}
			list.Add(@add);
		}
		User.Item = list;
		base.success();
	}

	protected override void error()
	{
		// Each failure makes a new request with one fewer retry. When the retries run out, the
		// items in the change set are flagged again so the next SaveChages resends them, and then
		// the error code is set. During maintenance no retry is made.
		if (!IsMaintenance && retryArg != null && retryArg.Count > 0)
		{
			retryCount--;
			if (retryCount > 0)
			{
				new UserItemWriteRequest(retryArg, retryCount);
				return;
			}
			User.RetryItemSave(retryArg);
		}
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.ItemSaveFailed;
		setErrorMsg();
	}
}
