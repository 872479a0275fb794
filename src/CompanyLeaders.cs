/*
 * Holds one seat per group as ids indexed by Groups (Knight, Striker, Gunner, Farmer), plus the id
 * of the chairperson chosen among them. An id of 0 marks an empty seat. ResetLeaders30th refills
 * the seats from each group's next chief. The Leader setter moves the Chairperson job between
 * people and returns the previous holder to their group's leader job.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 連合（議会）：騎士団長・鍛冶屋長・紅師団長・農家長の四人と、その中から選ばれる議長
/// </summary>
[Serializable]
public class CompanyLeaders
{
	public enum Groups
	{
		Unknown = -1,
		Knight,
		Striker,
		Gunner,
		Farmer,
		Limit,
	}

	public static Groups ConvertGroup(HumanData.Group group)
	{
		switch (group) {
		case HumanData.Group.Knight:	return Groups.Knight;
		case HumanData.Group.Striker:	return Groups.Striker;
		case HumanData.Group.Gunner:	return Groups.Gunner;
		case HumanData.Group.Farmer:	return Groups.Farmer;
		default:						return Groups.Unknown;
		}
	}

	private static JobTitle.Index leaderJob(Groups g)
	{
		switch (g) {
		case Groups.Knight:		return JobTitle.Index.KnightCaptain;
		case Groups.Striker:	return JobTitle.Index.StrikerCaptain;
		case Groups.Gunner:		return JobTitle.Index.GunnerMaster;
		// Farmer and any other value fall back to FarmerLeader.
		default:				return JobTitle.Index.FarmerLeader;
		}
	}

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private uint[] members;
	private uint president;

	public CompanyLeaders()
	{
		changed = true;
		members = new uint[(int)Groups.Limit];
		president = 0;
	}

	public HumanData GetMember(Groups g)
	{
		// Out-of-range groups, including Unknown, give null, and so do dead or missing seat
		// holders.
		return (g > Groups.Unknown && g < Groups.Limit) ? WorldData.FindLifeHuman(members[(int)g]) : null;
	}

	public List<HumanData> Members {
		get {
			var list = new List<HumanData>();
			for (Groups g = Groups.Knight; g < Groups.Limit; ++g) {
				HumanData man = GetMember(g);
				if (man != null) {
					list.Add(man);
				}
			}
			return list;
		}
	}

	/// <summary>行事に出られる議員</summary>
	public List<HumanData> EventMembers { get { return Members.FindAll(m => !m.IsCriticalCondition); } }

	public bool IsMember(HumanData man)
	{
		// ManId 0 is excluded because empty seats also hold 0.
		return man != null && man.ManId != 0 && Array.IndexOf(members, man.ManId) >= 0 && man.IsLiving;
	}

	/// <summary>議長</summary>
	public HumanData Leader {
		get { return WorldData.FindLifeHuman(president); }
		set {
			HumanData old = Leader;
			// Assigning the same person again does nothing, and assigning null clears the chair.
			if (old != null && value != null && old.ManId == value.ManId) {
				return;
			}
			changed = true;
			// Only someone still holding Chairperson is reset. Their seat index maps back through
			// Groups, so index 2 gives GunnerMaster, and someone with no seat becomes People.
			if (old != null && old.CurrentJob == JobTitle.Index.Chairperson) {
				int g = Array.IndexOf(members, old.ManId);
				old.CurrentJob = (g >= 0) ? leaderJob((Groups)g) : JobTitle.Index.People;
			}
			president = (value != null) ? value.ManId : 0;
			if (value != null) {
				value.CurrentJob = JobTitle.Index.Chairperson;
				if (value.IsPlayer) {
					WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
				}
			}
		}
	}

	public bool TestPresident(HumanData man)
	{
		return man != null && president != 0 && president == man.ManId;
	}

	public void Kill(HumanData man)
	{
		if (man == null) {
			return;
		}
		for (int i = 0; i < members.Length; ++i) {
			if (members[i] == man.ManId) {
				members[i] = 0;
				changed = true;
			}
		}
		if (president == man.ManId) {
			president = 0;
			changed = true;
		}
	}

	/// <summary>年度末：各団の次の長が議員になる</summary>
	public void ResetLeaders30th()
	{
		changed = true;
		// The order must match Groups, since next[i] fills members[i]. A king or a missing chief
		// leaves that seat at 0.
		HumanData[] next = {
			WorldData.Companys.NextChief(HumanData.Group.Knight),
			WorldData.Companys.NextChief(HumanData.Group.Striker),
			WorldData.Companys.NextChief(HumanData.Group.Gunner),
			WorldData.Companys.NextChief(HumanData.Group.Farmer),
		};
		for (int i = 0; i < members.Length; ++i) {
			members[i] = (next[i] != null && !next[i].IsKing) ? next[i].ManId : 0;
			if (members[i] != 0) {
				next[i].SetTitles(HumanData.Titles.Leaders);
			}
		}
		// The chair is cleared when its holder did not keep a seat.
		if (Array.IndexOf(members, president) < 0) {
			president = 0;
		}
	}

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(members);
		SaveManager.Write(president);
	}

	public static CompanyLeaders Load5792()
	{
		var cl = new CompanyLeaders();
		var m = SaveManager.ReadArrayUInt();
		// A missing array, or one of the wrong length, leaves every seat empty.
		if (m != null && m.Length == cl.members.Length) {
			cl.members = m;
		}
		cl.president = SaveManager.ReadUInt();
		cl.changed = false;
		return cl;
	}
	#endregion
}
