/*
 * Writes dictionary records and merges the server's returned records into User.DictItem the same
 * way the load request does.
 */
using System;
using System.Collections.Generic;

public class UserDictWriteRequest : WriteRequest
{
	public UserDictWriteRequest(Dictionary<string, object> json)
		: base(makeParam(User.GetName(User.Type.Dict), json))
	{
	}

	protected override void success()
	{
		List<UserDict> list = ((User.DictItem != null) ? new List<UserDict>(User.DictItem) : new List<UserDict>());
		foreach (string key in Response.Keys)
		{
			Dictionary<string, object> response = (Dictionary<string, object>)Response[key];
			UserDict @add = new UserDict(response);
			if (@add != null)
			{
				list.RemoveAll((UserDict d) => d.ItemId == @add.ItemId);
			}
			list.Add(@add);
		}
		User.DictItem = list;
		base.success();
	}

	protected override void error()
	{
		base.error();
		// A failed dictionary write is not retried; it sets a dedicated error code and shows the
		// error message.
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.DictSaveFailed;
		setErrorMsg();
	}
}
