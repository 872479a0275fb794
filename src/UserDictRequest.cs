/*
 * Loads the player's dictionary entries through the generic user request, using the master initial
 * date as the cache date, and merges the reply into User.DictItem.
 */
using System;
using System.Collections.Generic;

public class UserDictRequest : UserRequest
{
	private static string getCashDate => Master.InitialDate;

	public UserDictRequest()
		: base(makeParam(User.GetName(User.Type.Dict), getCashDate))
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
				// Server records replace local entries with the same ItemId and are appended at
				// the end, so the merge works on a copy and then swaps in the whole list.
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
	}
}
