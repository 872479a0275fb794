/*
 * Tracks the Gunner roster in rank order, the year's applicants and the id picked by the leader
 * vote. On days 1 to lastApplicationDay outside a DDCup year, people apply through AddCandidate or
 * AutoCandidate under a cumulative daily cap. NextChief counts votes for the top four members and
 * remembers the winner. SortGunner merges members and applicants, ranks them by explore points
 * with the chief first, and rewrites everyone's group. SetupNewYear then prunes and renumbers.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 紅師団（ガンナー）：団員の順位、入団希望者、団長選挙
/// </summary>
[Serializable]
public class CompanyGunner
{
	/// <summary>団長を除く幹部の枠（順位 1～3）</summary>
	public const int CountExective = 4;
	/// <summary>一般団員の枠</summary>
	public const int CountMember = 8;

	/// <summary>一日に受け付ける希望者の数</summary>
	private const int candidatePerDay = 4;
	private const int lastApplicationDay = 5;

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<ManID> members;
	private List<ManID> candidates;
	private uint nextChief;

	public CompanyGunner()
	{
		changed = true;
		members = new List<ManID>();
		candidates = new List<ManID>();
		nextChief = 0;
	}

	private static List<HumanData> lifeList(List<ManID> list)
	{
		var res = new List<HumanData>();
		foreach (ManID id in list) {
			HumanData man = id.Data;
			if (man != null && man.IsLiving) {
				res.Add(man);
			}
		}
		return res;
	}

	#region 団員
	/// <summary>順位順の団員</summary>
	public List<HumanData> CurrentMembers { get { return lifeList(members); } }

	public HumanData Leader {
		get {
			var list = CurrentMembers;
			// Gives a leader only while the first living member is still in the Gunner group;
			// otherwise it gives null.
			return (list.Count > 0 && list[0].Company == HumanData.Group.Gunner) ? list[0] : null;
		}
	}

	public HumanData EventLifeLeader(ScheduleSystem.EventLabel curEvt) { return CompanyData.ScanLifeLeader(CurrentMembers, curEvt); }

	public HumanData DietMember { get { return CompanyData.ScanDietMember(CurrentMembers); } }

	public void Kill(HumanData man)
	{
		if (man != null) {
			changed = true;
			members.RemoveAll(m => m.Who == man.ManId);
			candidates.RemoveAll(m => m.Who == man.ManId);
			if (nextChief == man.ManId) {
				nextChief = 0;
			}
		}
	}
	#endregion

	#region 入団希望
	public bool IsApplicationPeriod {
		get {
			GameDate today = WorldData.SaveData.Today;
			return !today.IsDDCupYear && 1 <= today.ValueDay && today.ValueDay <= lastApplicationDay;
		}
	}

	/// <summary>入団を希望できるか（withMember: 今の団員も数える）</summary>
	public bool IsApplicationQualification(HumanData man, bool withMember)
	{
		if (man == null || !man.IsAdult || man.IsKing || man.IsEnemyPvP) {
			return false;
		}
		// With withMember false, people already on the roster are refused and so is the Gunner
		// group. With it true, Gunners pass.
		if (!withMember && members.FindIndex(m => m.Who == man.ManId) >= 0) {
			return false;
		}
		if (WorldData.Companys.Knights.IsChoiceEntry(man)) {
			return false;
		}
		switch (man.Company) {
		case HumanData.Group.People:
		case HumanData.Group.Farmer:
		case HumanData.Group.Royal:
			return true;
		case HumanData.Group.Gunner:
			return withMember;
		default:
			return false;
		}
	}

	public bool IsCandidate(HumanData man)
	{
		return man != null && candidates.FindIndex(m => m.Who == man.ManId) >= 0;
	}

	/// <summary>今日までに受け付けられる数に達していないか</summary>
	public bool TestCandidateLimitDaily()
	{
		// The cap grows with the day: 4 applicants by day 1, 8 by day 2 and 20 by day 5. Outside
		// the period this is always false.
		return IsApplicationPeriod && candidates.Count < WorldData.SaveData.Today.ValueDay * candidatePerDay;
	}

	/// <summary>入団希望者に登録。登録後の希望者数（だめなら0）</summary>
	public int AddCandidate(HumanData man, bool view = true)
	{
		// Returns 0 for a closed period, a repeat applicant or an unqualified person. Otherwise it
		// returns the new count, for example 3 when two were already listed.
		if (!IsApplicationPeriod || IsCandidate(man) || !IsApplicationQualification(man, false)) {
			return 0;
		}
		changed = true;
		candidates.Add(new ManID(man));
		if (view && man.IsView) {
			man.AddEffectToTop("uppoint");
		}
		return candidates.Count;
	}

	public void DelCandidate(HumanData man)
	{
		if (man != null && candidates.RemoveAll(m => m.Who == man.ManId) > 0) {
			changed = true;
		}
	}

	public List<HumanData> GetCandidateList { get { return lifeList(candidates); } }

	/// <summary>受付初日：精神の才能を持つ町人が自分から申し込む</summary>
	public void AutoCandidate()
	{
		// Stops as soon as the day's cap is reached, so which townspeople get in depends on
		// enumeration order.
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (!TestCandidateLimitDaily()) {
				break;
			}
			if (man.IsLiving && !man.IsPlayer && man.Company == HumanData.Group.People && man.TalentsData.IsSpirit) {
				AddCandidate(man, false);
			}
		}
	}
	#endregion

	#region 団長選挙
	/// <summary>投票の候補（上位四人）</summary>
	public List<HumanData> VoteMember()
	{
		var list = CurrentMembers;
		// The vote candidates are the first four living members in roster order.
		if (list.Count > 4) {
			list.RemoveRange(4, list.Count - 4);
		}
		return list;
	}

	public HumanData GetVoteMember(int index)
	{
		var list = VoteMember();
		return (0 <= index && index < list.Count) ? list[index] : null;
	}

	/// <summary>プレイヤーの一票</summary>
	public void SetNextChief(HumanData man)
	{
		// The candidate's index picks the player's policy as Gunner1 + index, so the third
		// candidate gives Gunner1 + 2. If man is not among the four, no vote is cast, but the
		// recount still runs.
		int index = VoteMember().FindIndex(m => m.ManId == man.ManId);
		HumanData pc = WorldData.PlayerData;
		if (index >= 0 && pc != null) {
			WorldData.SaveData.SelectPolicy(pc, (ParliamentaryData.Policy)((int)ParliamentaryData.Policy.Gunner1 + index));
		}
		NextChief();
	}

	/// <summary>次の団長（票があれば開票して覚える）</summary>
	public HumanData NextChief()
	{
		var list = VoteMember();
		// The strict > keeps the earlier candidate on ties and ignores zero counts. Votes of 2, 5,
		// 5, 0 pick index 1, and all zeros leave nextChief unchanged. The result falls back to
		// Leader when the remembered id is not among the four.
		int best = -1, max = 0;
		for (int i = 0; i < list.Count; ++i) {
			int n = WorldData.SaveData.CountGunnerVote(i);
			if (n > max) {
				max = n;
				best = i;
			}
		}
		if (best >= 0 && nextChief != list[best].ManId) {
			nextChief = list[best].ManId;
			changed = true;
		}
		HumanData res = list.Find(m => m.ManId == nextChief);
		return res ?? Leader;
	}
	#endregion

	#region 年度替わり
	/// <summary>28日：次の年の団員を探索ポイント順に決める（騎士になる人は除く）</summary>
	public void SortGunner(List<ManID> knights)
	{
		changed = true;
		// The chief is read before the roster is replaced, because the vote list comes from the
		// current members.
		HumanData chief = NextChief();
		var pool = new List<HumanData>();
		foreach (HumanData man in CurrentMembers) {
			if (man.Company == HumanData.Group.Gunner) {
				pool.Add(man);
			}
		}
		foreach (HumanData man in GetCandidateList) {
			if (!pool.Contains(man)) {
				pool.Add(man);
			}
		}
		if (knights != null) {
			pool.RemoveAll(m => knights.FindIndex(k => k.Who == m.ManId) >= 0);
		}
		pool.Sort((x, y) => y.ExplorePointLocal - x.ExplorePointLocal);
		// The chief goes to the front whatever their points. If the chief was filtered out as a
		// knight, Remove fails and nothing is inserted.
		if (chief != null && pool.Remove(chief)) {
			pool.Insert(0, chief);
		}

		var old = CurrentMembers;
		members = new List<ManID>();
		// Positions 0 to 11 (4 + 8) join, and Gunners placed lower return to townspeople.
		int limit = CountExective + CountMember;
		for (int i = 0; i < pool.Count; ++i) {
			HumanData man = pool[i];
			if (i < limit) {
				members.Add(new ManID(man));
				man.ChangeToGunner(i);
			} else if (man.Company == HumanData.Group.Gunner) {
				man.ChangeToPeople(false);
			}
		}
		// Catches old Gunners who never reached the pool, such as those removed as knights, and
		// returns them to townspeople too.
		foreach (HumanData man in old) {
			if (man.Company == HumanData.Group.Gunner && members.FindIndex(m => m.Who == man.ManId) < 0) {
				man.ChangeToPeople(false);
			}
		}
		candidates.Clear();
		nextChief = 0;
	}

	/// <summary>新年：団員の顔ぶれを整える</summary>
	public void SetupNewYear()
	{
		changed = true;
		members.RemoveAll(m => m.Data == null || !m.Data.IsLiving || m.Data.Company != HumanData.Group.Gunner);
		candidates.Clear();
		nextChief = 0;
		var list = CurrentMembers;
		for (int i = 0; i < list.Count; ++i) {
			if (list[i].Rank != i) {
				list[i].ChangeToGunner(i);
			}
		}
	}

	/// <summary>団長が団長の家に入り、元の住人は出ていく</summary>
	public void GoOutGunTopHouse()
	{
		HumanData leader = Leader;
		AreaName leaderHouse = AreaData.GunnerLeaderHomes;
		if (leader == null || leaderHouse.IsUnknown()) {
			return;
		}
		if (!leader.IsKing && !leader.IsPlayer && !leader.HomeArea.IsEqual(leaderHouse)) {
			leader.ChangeNewHouse(leaderHouse, AreaData.TestEnableLeaderHouse(leader));
		}
		// Matches are gathered during the scan and handed to ExpelLeaderHouse in one call
		// afterward.
		var expels = new List<HumanData>();
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (WorldData.Companys.TestLeaderHouseExitFamily(man, leader, leaderHouse)) {
				expels.Add(man);
			}
		}
		WorldData.Companys.ExpelLeaderHouse(expels, leaderHouse);
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(members);
		SaveManager.Write(candidates);
		SaveManager.Write(nextChief);
	}

	public static CompanyGunner Load5792()
	{
		var cg = new CompanyGunner();
		cg.members = SaveManager.ReadListManID() ?? new List<ManID>();
		cg.candidates = SaveManager.ReadListManID() ?? new List<ManID>();
		// Reads in the same order Save5792 writes: members, candidates, nextChief.
		cg.nextChief = SaveManager.ReadUInt();
		cg.changed = false;
		return cg;
	}
	#endregion
}
