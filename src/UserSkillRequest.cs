/*
 * Requests the player's skills, passing the master data's initial date, and merges the reply into
 * User.Skill.
 */
using System.Collections.Generic;

public class UserSkillRequest : UserRequest
{
	private static string getCashDate => Master.InitialDate;

	public UserSkillRequest()
		: base(makeParam(User.GetName(User.Type.Skill), getCashDate))
	{
	}

	/// <summary>
	/// Server rows replace local skills by SkillId.
	/// </summary>
	protected override void success()
	{
		List<SkillData> list = ((User.Skill != null) ? new List<SkillData>(User.Skill) : new List<SkillData>());
		foreach (string key in Response.Keys)
		{
			SkillData @add = new SkillData((Dictionary<string, object>)Response[key]);
			// Removing any entry with the same ID before adding keeps one skill per ID, with the
			// server row winning. Local skills missing from the reply are kept.
			list.RemoveAll((SkillData d) => d.SkillId == @add.SkillId);
			list.Add(@add);
		}
		User.Skill = list;
		base.success();
	}
}
