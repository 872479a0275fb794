/*
 * Requests the player's weapons, passing the master data's initial date, and merges the reply into
 * User.Weapon.
 */
using System.Collections.Generic;

public class UserWeaponRequest : UserRequest
{
	private static string getCashDate => Master.InitialDate;

	public UserWeaponRequest()
		: base(makeParam(User.GetName(User.Type.Weapon), getCashDate))
	{
	}

	/// <summary>
	/// Server rows replace local weapons by WeaponId.
	/// </summary>
	protected override void success()
	{
		List<WeaponData> list = ((User.Weapon != null) ? new List<WeaponData>(User.Weapon) : new List<WeaponData>());
		foreach (string key in Response.Keys)
		{
			WeaponData @add = new WeaponData((Dictionary<string, object>)Response[key]);
			// Removing any entry with the same ID before adding keeps one weapon per ID, with the
			// server row winning. Local weapons missing from the reply are kept.
			list.RemoveAll((WeaponData d) => d.WeaponId == @add.WeaponId);
			list.Add(@add);
		}
		User.Weapon = list;
		base.success();
	}
}
