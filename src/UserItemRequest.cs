/*
 * Loads the player's items through the generic user request, merges them into User.Item by id,
 * then refreshes the player's bag cache.
 */
using System.Collections.Generic;

public class UserItemRequest : UserRequest
{
	private static string getCashDate => Master.InitialDate;

	public UserItemRequest()
		: base(makeParam(User.GetName(User.Type.Item), getCashDate))
	{
	}

	protected override void success()
	{
		List<UserItem> list = ((User.Item != null) ? new List<UserItem>(User.Item) : new List<UserItem>());
		foreach (string key in Response.Keys)
		{
			Dictionary<string, object> response = (Dictionary<string, object>)Response[key];
			UserItem @add = new UserItem(response);
			if (@add != null)
			{
				// Server records replace local items with the same ItemId and are appended at the
				// end.
				list.RemoveAll((UserItem d) => d.ItemId == @add.ItemId);
			}
			list.Add(@add);
		}
		User.Item = list;
		HumanData playerData = WorldData.PlayerData;
		if (playerData != null)
		{
			// The bag cache is refreshed only after User.Item has been replaced, so it reads the
			// merged list.
			playerData.RefreshBagCache(false);
		}
		base.success();
	}

	protected override void error()
	{
		base.error();
	}
}
