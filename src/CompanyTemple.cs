/*
 * Keeps the four temple posts, the priest and miko masters each with one apprentice, as an array
 * of human ids where 0 means a vacant seat. Reading a post through who() clears an id whose holder
 * is no longer alive. When a master seat is empty, who() promotes the apprentice from the next
 * enum slot through assign(). assign() also moves the person into the Temple group and sets their
 * job and title. The changed flag marks unsaved edits, and Save5792 and Load5792 write and read
 * the raw id array. The candidate tests and scans choose successors by sex, age, group and birth
 * day.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 神殿：神官長・神官（男）と神子長・神子（女）。長は弟子が継ぎ、弟子は独身の若者から選ぶ
/// </summary>
[Serializable]
public class CompanyTemple
{
	/// <summary>
	/// The order matters because each master sits directly before its own apprentice, so code
	/// reaches the apprentice as p + 1. Limit gives the array length and is also the "no post"
	/// result of postOf.
	/// </summary>
	private enum Post
	{
		PriestMaster,
		PriestSlave,
		MikoMaster,
		MikoSlave,
		Limit,
	}

	/// <summary>
	/// A deserialized object gets false here, while the constructor sets true so that a new temple
	/// is saved.
	/// </summary>
	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	/// <summary>
	/// Indexed by Post. Each entry is a human id, and 0 means the seat is empty.
	/// </summary>
	private uint[] posts;

	public CompanyTemple()
	{
		changed = true;
		posts = new uint[(int)Post.Limit];
	}

	#region 役職
	private static bool isMale(Post p) { return p == Post.PriestMaster || p == Post.PriestSlave; }
	private static bool isMaster(Post p) { return p == Post.PriestMaster || p == Post.MikoMaster; }

	/// <summary>
	/// Any value other than the first three, including Limit, maps to Miko.
	/// </summary>
	private static JobTitle.Index job(Post p)
	{
		switch (p) {
		case Post.PriestMaster:	return JobTitle.Index.PriestMaster;
		case Post.PriestSlave:	return JobTitle.Index.Priest;
		case Post.MikoMaster:	return JobTitle.Index.MikoMaster;
		default:				return JobTitle.Index.Miko;
		}
	}

	/// <summary>空いた長の席は弟子が継ぐ</summary>
	private uint who(Post p)
	{
		// Example: PriestMaster holds id 7 and that person has died. The slot becomes 0, then a
		// living PriestSlave holder moves up and the PriestSlave slot is cleared. Because of this,
		// reading any Who, Get or Is member can change posts and set changed.
		uint id = posts[(int)p];
		if (id != 0 && WorldData.FindLifeHuman(id) == null) {
			posts[(int)p] = id = 0;
			changed = true;
		}
		if (id == 0 && isMaster(p)) {
			// Because of the enum order, p + 1 is the apprentice slot of the same sex.
			Post slave = p + 1;
			HumanData next = WorldData.FindLifeHuman(posts[(int)slave]);
			// If no living apprentice is found, the master seat stays vacant and 0 is returned.
			if (next != null) {
				posts[(int)slave] = 0;
				assign(p, next);
				id = next.ManId;
			}
		}
		return id;
	}

	private void assign(Post p, HumanData man)
	{
		// A Farmer or Gunner leaves that company through its Kill before the group changes. A king
		// keeps both group and job. A Chairperson keeps the current job but still gets the temple
		// title.
		posts[(int)p] = man.ManId;
		changed = true;
		if (man.Company != HumanData.Group.Temple && !man.IsKing) {
			switch (man.Company) {
			case HumanData.Group.Farmer:	WorldData.Companys.Farmers.Kill(man);	break;
			case HumanData.Group.Gunner:	WorldData.Companys.Gunners.Kill(man);	break;
			}
			man.Company = HumanData.Group.Temple;
		}
		if (man.CurrentJob != JobTitle.Index.Chairperson && !man.IsKing) {
			man.CurrentJob = job(p);
		}
		man.SetTitles(isMaster(p) ? HumanData.Titles.MasterBishop : HumanData.Titles.Bishop);
	}

	private Post postOf(uint id)
	{
		// Id 0 never matches, so postOf(0) returns Limit even though vacant slots hold 0. The
		// first matching slot wins.
		for (int i = 0; i < posts.Length; ++i) {
			if (id != 0 && posts[i] == id) {
				return (Post)i;
			}
		}
		return Post.Limit;
	}

	public uint WhoPriestMaster { get { return who(Post.PriestMaster); } }
	public uint WhoPriestSlave { get { return who(Post.PriestSlave); } }
	public uint WhoMikoMaster { get { return who(Post.MikoMaster); } }
	public uint WhoMikoSlave { get { return who(Post.MikoSlave); } }

	public HumanData GetPriestMaster { get { return WorldData.FindLifeHuman(WhoPriestMaster); } }
	public HumanData GetPriestSlave { get { return WorldData.FindLifeHuman(WhoPriestSlave); } }
	public HumanData GetMikoMaster { get { return WorldData.FindLifeHuman(WhoMikoMaster); } }
	public HumanData GetMikoSlave { get { return WorldData.FindLifeHuman(WhoMikoSlave); } }

	/// <summary>
	/// These checks go through who(), so a dead holder is cleared, and an apprentice may be
	/// promoted before the comparison.
	/// </summary>
	public bool IsPriest(uint id) { return id != 0 && (WhoPriestMaster == id || WhoPriestSlave == id); }
	public bool IsMiko(uint id) { return id != 0 && (WhoMikoMaster == id || WhoMikoSlave == id); }
	public bool IsMaster(uint id) { return id != 0 && (WhoPriestMaster == id || WhoMikoMaster == id); }
	public bool IsSlave(uint id) { return id != 0 && (WhoPriestSlave == id || WhoMikoSlave == id); }

	/// <summary>所属から外す。長は兼任のまま残る（真を返す）</summary>
	public bool Kill(HumanData man)
	{
		// Returns true only for a master, whose seat is kept. An apprentice's seat is cleared and
		// false is returned, the same result as for someone with no post.
		if (man == null) {
			return false;
		}
		Post p = postOf(man.ManId);
		if (p == Post.Limit) {
			return false;
		}
		if (isMaster(p)) {
			return true;
		}
		posts[(int)p] = 0;
		changed = true;
		return false;
	}

	/// <summary>世代交代：next が prev の役に就き、prev は退く</summary>
	public void ChangeNextGeneration(HumanData next, HumanData prev)
	{
		if (next == null || prev == null) {
			return;
		}
		// Nothing happens unless prev holds a post. Next's own earlier seat is emptied first, so
		// one id never sits in two slots. Example: when an apprentice steps up to master, the
		// apprentice slot is left at 0.
		Post p = postOf(prev.ManId);
		if (p == Post.Limit) {
			return;
		}
		Post old = postOf(next.ManId);
		if (old != Post.Limit) {
			posts[(int)old] = 0;
		}
		posts[(int)p] = 0;
		// Only a living prev who is still in the Temple group returns to ordinary people. Changed
		// is set afterwards by assign.
		if (prev.IsLiving && prev.Company == HumanData.Group.Temple) {
			prev.ChangeToPeople(true);
		}
		assign(p, next);
	}
	#endregion

	#region 後継ぎ候補
	private bool testCandidate(AnimalData ad, Post p)
	{
		HumanData man = (ad != null) ? ad.GetHuman : null;
		// Rejects anyone who is dead, not adult, a PvP enemy, a king, a traveler or critically
		// ill. Also rejects the wrong sex, anyone already holding a post, a Leaders member, and
		// anyone outside the People, Temple, Farmer and Gunner groups.
		if (man == null || !man.IsLiving || !man.IsAdult || man.IsEnemyPvP || man.IsKing || man.IsTraveler || man.IsCriticalCondition) {
			return false;
		}
		if (isMale(p) != man.IsMale) {
			return false;
		}
		Post cur = postOf(man.ManId);
		// Example: the current MikoSlave holder passes the MikoMaster test, because cur equals
		// MikoMaster + 1. She fails the MikoSlave test, because she already holds that seat.
		if (cur != Post.Limit && !(isMaster(p) && cur == p + 1)) {
			return false;
		}
		if (WorldData.Companys.Leaders.IsMember(man)) {
			return false;
		}
		switch (man.Company) {
		case HumanData.Group.People:
		case HumanData.Group.Temple:
		case HumanData.Group.Farmer:
		case HumanData.Group.Gunner:
			break;
		default:
			return false;
		}
		// 弟子は独身の若者
		return isMaster(p) || (man.IsSingle && man.IsYoung);
	}

	public bool TestPriestMasterCandidate(AnimalData ad) { return testCandidate(ad, Post.PriestMaster); }
	public bool TestPriestSlaveCandidate(AnimalData ad) { return testCandidate(ad, Post.PriestSlave); }
	public bool TestMikoMasterCandidate(AnimalData ad) { return testCandidate(ad, Post.MikoMaster); }
	public bool TestMikoSlaveCandidate(AnimalData ad) { return testCandidate(ad, Post.MikoSlave); }

	/// <summary>長は弟子、いなければ最年長の候補。弟子は最年少の候補</summary>
	private HumanData scanCandidate(Post p)
	{
		// For a master seat, the sitting apprentice wins if still eligible, before any scan.
		if (isMaster(p)) {
			HumanData slave = WorldData.FindLifeHuman(posts[(int)p + 1]);
			if (testCandidate(slave, p)) {
				return slave;
			}
		}
		HumanData res = null;
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			// The person already holding this seat is never chosen again.
			if (man.ManId == posts[(int)p] || !testCandidate(man, p)) {
				continue;
			}
			// For a master the earliest birth day (the oldest) wins, and for an apprentice the
			// latest (the youngest). On a tie, the person found first in dictionary order stays.
			if (res == null || (isMaster(p) ? man.BirthDay.Value < res.BirthDay.Value : man.BirthDay.Value > res.BirthDay.Value)) {
				res = man;
			}
		}
		return res;
	}

	public HumanData ScanNewPriestMasterCandidate { get { return scanCandidate(Post.PriestMaster); } }
	public HumanData ScanNewPriestSlaveCandidate { get { return scanCandidate(Post.PriestSlave); } }
	public HumanData ScanNewMikoMasterCandidate { get { return scanCandidate(Post.MikoMaster); } }
	public HumanData ScanNewMikoSlaveCandidate { get { return scanCandidate(Post.MikoSlave); } }
	#endregion

	#region // 5792
	public void Save5792()
	{
		// Writes all four ids as one uint array, in Post order.
		SaveManager.Write(posts);
	}

	public static CompanyTemple Load5792()
	{
		var ct = new CompanyTemple();
		var p = SaveManager.ReadArrayUInt();
		// An array that is missing or has another length is ignored, which leaves every seat
		// vacant.
		if (p != null && p.Length == ct.posts.Length) {
			ct.posts = p;
		}
		// Loaded state counts as saved, unlike a newly built temple.
		ct.changed = false;
		return ct;
	}
	#endregion
}
