/*
 * Tracks, for each striker home area, a head (Patriarch), a successor and a next successor, plus a
 * captain who wins the yearly league among the heads. refresh is the repair step. It adds missing
 * houses and drops role holders who are no longer living adult strikers. It also moves the chain
 * up when a head is missing and fills gaps from the house's members. Inherit, Kill, Init30th and
 * SetupLeague all run it. NextChief offers the league's top standing, and Init30th appoints the
 * finished winner as captain.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ストライカー（傭兵）：屋敷ごとの傭兵長・傭兵筆頭・次の筆頭と、傭兵長どうしのリーグ戦
/// </summary>
[Serializable]
public class CompanyStriker
{
	[Serializable]
	private class House
	{
		/// <summary>
		/// Area holds the home area as a ushort, and each role holds a person id or 0 when empty.
		/// </summary>
		public ushort Area;
		public uint Patriarch;		// 傭兵長
		public uint Successor;		// 傭兵筆頭
		public uint NextSuccessor;	// 筆頭の次
	}

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<House> houses;
	private uint captain;			// 鍛冶屋長（リーグ優勝者）
	private LeagueData league;

	public CompanyStriker()
	{
		changed = true;
		houses = new List<House>();
		captain = 0;
		league = null;
	}

	#region 屋敷
	private static bool isStriker(HumanData man)
	{
		// Only living adult strikers not flagged IsEnemyPvP pass. This test decides both who is on
		// the roster and whether a role holder keeps the role.
		return man != null && man.IsLiving && man.IsAdult && !man.IsEnemyPvP && man.Company == HumanData.Group.Striker;
	}

	private static HumanData living(uint id)
	{
		HumanData man = WorldData.FindLifeHuman(id);
		return isStriker(man) ? man : null;
	}

	private List<HumanData> membersOf(AreaName area)
	{
		var list = new List<HumanData>();
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (isStriker(man) && man.HomeArea == area) {
				list.Add(man);
			}
		}
		// Sorts by ascending BirthDay.Value, so members[0] has the smallest value and becomes the
		// fallback head.
		list.Sort((x, y) => x.BirthDay.Value - y.BirthDay.Value);
		return list;
	}

	/// <summary>欠けた役を屋敷の年長者から補う</summary>
	private void refresh()
	{
		foreach (AreaName area in AreaData.StrikerHomes) {
			// Every area in AreaData.StrikerHomes without a house gets an empty one; houses are
			// never removed here.
			if (houses.FindIndex(h => h.Area == (ushort)area) < 0) {
				houses.Add(new House { Area = (ushort)area });
				changed = true;
			}
		}
		foreach (House h in houses) {
			var members = membersOf((AreaName)h.Area);
			if (living(h.Patriarch) == null) {
				h.Patriarch = 0;
			}
			if (living(h.Successor) == null) {
				h.Successor = 0;
			}
			if (living(h.NextSuccessor) == null) {
				h.NextSuccessor = 0;
			}
			// A missing head is replaced by moving the chain up, so (0, 12, 34) becomes (12, 34,
			// 0). If there is still no head, the first member of the house is used.
			if (h.Patriarch == 0) {
				h.Patriarch = h.Successor;
				h.Successor = h.NextSuccessor;
				h.NextSuccessor = 0;
				if (h.Patriarch == 0 && members.Count > 0) {
					h.Patriarch = members[0].ManId;
				}
				changed = true;
			}
			if (h.Successor == 0) {
				// An empty successor slot takes the first member who is neither the head nor the
				// next successor.
				HumanData next = members.Find(m => m.ManId != h.Patriarch && m.ManId != h.NextSuccessor);
				if (next != null) {
					h.Successor = next.ManId;
					changed = true;
				}
			}
			HumanData pat = WorldData.FindHuman(h.Patriarch);
			// The head gets StrikerLeader unless they are the captain or the chairperson, whose
			// jobs are kept.
			if (pat != null && pat.ManId != captain && pat.CurrentJob != JobTitle.Index.Chairperson) {
				pat.CurrentJob = JobTitle.Index.StrikerLeader;
			}
		}
	}

	private House findHouse(uint id)
	{
		// 0 is rejected because empty roles also hold 0 and would match many houses.
		if (id == 0) {
			return null;
		}
		return houses.Find(h => h.Patriarch == id || h.Successor == id || h.NextSuccessor == id);
	}

	public bool IsPatriarch(uint id) { return id != 0 && houses.FindIndex(h => h.Patriarch == id) >= 0; }
	public bool IsPatriarch(HumanData man) { return man != null && IsPatriarch(man.ManId); }
	public bool IsSuccessor(uint id) { return id != 0 && houses.FindIndex(h => h.Successor == id) >= 0; }
	public bool IsSuccessor(HumanData man) { return man != null && IsSuccessor(man.ManId); }
	public bool IsNextSuccessor(uint id) { return id != 0 && houses.FindIndex(h => h.NextSuccessor == id) >= 0; }
	public bool IsNextSuccessor(HumanData man) { return man != null && IsNextSuccessor(man.ManId); }

	/// <summary>傭兵長（屋敷の長）か鍛冶屋長</summary>
	public bool IsLeader(HumanData man)
	{
		return man != null && (man.ManId == captain || IsPatriarch(man.ManId));
	}

	/// <summary>その人の屋敷の傭兵長</summary>
	public HumanData ScanMyLeader(HumanData man)
	{
		if (man == null) {
			return null;
		}
		// A person who holds no role falls back to the house of their home area.
		House h = findHouse(man.ManId) ?? houses.Find(x => x.Area == (ushort)man.HomeArea);
		return (h != null) ? WorldData.FindLifeHuman(h.Patriarch) : null;
	}

	/// <summary>傭兵長が筆頭を指名</summary>
	public void SetNewSuccessor(HumanData patriarch, HumanData next)
	{
		House h = houses.Find(x => x.Patriarch == patriarch.ManId);
		// A head cannot name themself. If the named person was the next successor, that slot is
		// cleared so nobody holds two roles. The displaced successor simply loses the role.
		if (h != null && next.ManId != h.Patriarch) {
			if (h.NextSuccessor == next.ManId) {
				h.NextSuccessor = 0;
			}
			h.Successor = next.ManId;
			changed = true;
		}
	}

	/// <summary>筆頭が自分の次を指名</summary>
	public void ChangeSuccessor(HumanData successor, HumanData next)
	{
		House h = houses.Find(x => x.Successor == successor.ManId);
		// The named person must not already be the head or the successor.
		if (h != null && next.ManId != h.Patriarch && next.ManId != h.Successor) {
			h.NextSuccessor = next.ManId;
			changed = true;
		}
	}

	/// <summary>家督を継ぐ：next が prev に代わって傭兵長になる</summary>
	public void Inherit(HumanData next, HumanData prev)
	{
		if (next == null || prev == null) {
			return;
		}
		House h = houses.Find(x => x.Patriarch == prev.ManId);
		if (h == null) {
			return;
		}
		changed = true;
		// When the successor inherits, the next successor moves up to successor. When the next
		// successor inherits, that slot is emptied.
		if (h.Successor == next.ManId) {
			h.Successor = h.NextSuccessor;
			h.NextSuccessor = 0;
		} else if (h.NextSuccessor == next.ManId) {
			h.NextSuccessor = 0;
		}
		h.Patriarch = next.ManId;
		if (next.Company != HumanData.Group.Striker) {
			next.Company = HumanData.Group.Striker;
			next.SetTitles(HumanData.Titles.Warrior);
		}
		// StrikerLeader is set before the captain check, so a captain's heir ends up with
		// StrikerCaptain.
		next.CurrentJob = JobTitle.Index.StrikerLeader;
		// The outgoing head becomes honorary only if still alive and not the chairperson.
		if (prev.IsLiving && prev.CurrentJob != JobTitle.Index.Chairperson) {
			prev.CurrentJob = JobTitle.Index.StrikerHonorary;
		}
		if (captain == prev.ManId) {
			captain = next.ManId;
			next.CurrentJob = JobTitle.Index.StrikerCaptain;
		}
		// refresh fills any role the shift left empty.
		refresh();
	}

	/// <summary>所属から外す（職は呼び出し側が決める）</summary>
	public void Kill(HumanData man)
	{
		if (man == null) {
			return;
		}
		foreach (House h in houses) {
			if (h.Patriarch == man.ManId) { h.Patriarch = 0; changed = true; }
			if (h.Successor == man.ManId) { h.Successor = 0; changed = true; }
			if (h.NextSuccessor == man.ManId) { h.NextSuccessor = 0; changed = true; }
		}
		if (captain == man.ManId) {
			captain = 0;
			changed = true;
		}
		// refresh promotes within the house at once, so a dead head is replaced by the successor.
		refresh();
	}

	/// <summary>結婚などでストライカーになった</summary>
	public void SetStrikerLog(HumanData man)
	{
		if (man != null && man.IsPlayer) {
			WorldData.SaveData.PlayersLog.AddJob();
		}
	}
	#endregion

	#region 名簿
	public List<HumanData> AllMembers {
		get {
			var list = new List<HumanData>();
			foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
				if (isStriker(man)) {
					list.Add(man);
				}
			}
			return list;
		}
	}

	/// <summary>鍛冶屋長・傭兵長・筆頭・その他の順</summary>
	public List<HumanData> ListStrikers {
		get {
			var list = AllMembers;
			// Sort keys: captain 0, head 1, successor 2, next successor 3, others 4. The
			// differences stay within -4 to 4.
			list.Sort((x, y) => order(x) - order(y));
			return list;
		}
	}

	private int order(HumanData man)
	{
		if (man.ManId == captain) return 0;
		if (IsPatriarch(man.ManId)) return 1;
		if (IsSuccessor(man.ManId)) return 2;
		if (IsNextSuccessor(man.ManId)) return 3;
		return 4;
	}

	/// <summary>屋敷ごとに並べた名簿</summary>
	public List<HumanData> ListFamilyStrikers {
		get {
			var list = new List<HumanData>();
			foreach (House h in houses) {
				var members = membersOf((AreaName)h.Area);
				members.Sort((x, y) => order(x) - order(y));
				list.AddRange(members);
			}
			// Strikers who live outside every house area are appended last.
			foreach (HumanData man in AllMembers) {
				if (!list.Contains(man)) {
					list.Add(man);
				}
			}
			return list;
		}
	}

	public HumanData LifeLeader(ScheduleSystem.EventLabel curEvt) { return CompanyData.ScanLifeLeader(ListStrikers, curEvt); }

	/// <summary>議会へ出す代表</summary>
	public HumanData DietMember { get { return CompanyData.ScanDietMember(ListStrikers); } }

	/// <summary>次の鍛冶屋長（リーグの首位）</summary>
	public HumanData NextChief()
	{
		// The current top standing counts even before all matches are played. With no league, the
		// sitting captain is kept if still a living striker.
		if (league != null) {
			var standings = league.Standings;
			if (standings.Count > 0) {
				return standings[0];
			}
		}
		return living(captain);
	}
	#endregion

	#region リーグ戦
	public void SetupLeague()
	{
		// refresh runs first so the entries are the current living heads, taken in house order.
		refresh();
		var entries = new List<HumanData>();
		foreach (House h in houses) {
			HumanData pat = living(h.Patriarch);
			if (pat != null) {
				entries.Add(pat);
			}
		}
		league = new LeagueData(entries);
		changed = true;
	}

	public List<HumanData> LeagueFighters { get { return (league != null) ? league.Fighters : new List<HumanData>(); } }

	public HumanData LeagueWinner {
		get {
			if (league != null && league.IsAllFinished) {
				var standings = league.Standings;
				return standings.Count > 0 ? standings[0] : null;
			}
			return null;
		}
	}

	/// <summary>
	/// GetMatch yields Unknown whenever there is no league, so GetPairFighter only reaches league
	/// inside its branch when a league exists.
	/// </summary>
	public LeagueData.Matches GetMatch(int day) { return (league != null) ? LeagueData.GetMatch(day) : LeagueData.Matches.Unknown; }
	public LeagueData.Matches TodayMatch { get { return GetMatch(WorldData.SaveData.Today.ValueDay); } }

	public HumanData TodayLeftFighter { get { return (league != null) ? league.GetFighter(TodayMatch, true) : null; } }
	public HumanData TodayRightFighter { get { return (league != null) ? league.GetFighter(TodayMatch, false) : null; } }
	public HumanData TodayWinner { get { return (league != null) ? league.GetWinner(TodayMatch) : null; } }

	public List<HumanData> GetPairFighter(int day)
	{
		var list = new List<HumanData>();
		LeagueData.Matches m = GetMatch(day);
		if (m != LeagueData.Matches.Unknown) {
			HumanData l = league.GetFighter(m, true);
			HumanData r = league.GetFighter(m, false);
			if (l != null) list.Add(l);
			if (r != null) list.Add(r);
		}
		return list;
	}

	private bool isInMatch(LeagueData.Matches m, HumanData man)
	{
		// A match that is already decided no longer counts as a game.
		if (league == null || man == null || m == LeagueData.Matches.Unknown || league.IsFinished(m)) {
			return false;
		}
		HumanData l = league.GetFighter(m, true);
		HumanData r = league.GetFighter(m, false);
		return (l != null && l.ManId == man.ManId) || (r != null && r.ManId == man.ManId);
	}

	public bool IsGameToday(HumanData man) { return isInMatch(TodayMatch, man); }
	public bool IsGameTommorow(HumanData man) { return isInMatch(GetMatch(WorldData.SaveData.Today.ValueDay + 1), man); }

	public bool SilentBattle()
	{
		LeagueData.Matches m = TodayMatch;
		if (league == null || m == LeagueData.Matches.Unknown || league.IsFinished(m)) {
			return false;
		}
		// Both fighters are judged without playing the match, and a null judgement is passed on as
		// no winner.
		AnimalData win = MatchData.JudgeSilentMatch(TodayLeftFighter, TodayRightFighter);
		return settle(m, (win != null) ? win.GetHuman : null);
	}

	public bool SetWinner(HumanData win)
	{
		LeagueData.Matches m = TodayMatch;
		return league != null && settle(m, win);
	}

	private bool settle(LeagueData.Matches m, HumanData win)
	{
		if (!league.SetWinner(m, win)) {
			return false;
		}
		changed = true;
		// Once the last match is settled, first and second place in the standings receive their
		// distributions.
		if (league.IsAllFinished) {
			var standings = league.Standings;
			if (standings.Count > 0) {
				WorldData.Companys.Distribution(standings[0], MasterDistribution.CategoryIDs.StrikersLeagueChamp);
			}
			if (standings.Count > 1) {
				WorldData.Companys.Distribution(standings[1], MasterDistribution.CategoryIDs.StrikersLeagueSecond);
			}
		}
		return true;
	}

	/// <summary>年度末：リーグ優勝者が鍛冶屋長になる</summary>
	public void Init30th()
	{
		changed = true;
		HumanData old = living(captain);
		// Without a finished league, the old captain stays.
		HumanData next = LeagueWinner ?? old;
		// The old captain is demoted only while still holding StrikerCaptain: to StrikerLeader if
		// a head, otherwise to Striker.
		if (old != null && (next == null || old.ManId != next.ManId) && old.CurrentJob == JobTitle.Index.StrikerCaptain) {
			old.CurrentJob = IsPatriarch(old.ManId) ? JobTitle.Index.StrikerLeader : JobTitle.Index.Striker;
		}
		captain = (next != null) ? next.ManId : 0;
		if (next != null) {
			// A captain who is also the chairperson keeps Chairperson.
			if (WorldData.Companys.Leaders.TestPresident(next)) {
				next.CurrentJob = JobTitle.Index.Chairperson;
			} else {
				next.CurrentJob = JobTitle.Index.StrikerCaptain;
			}
			if (next.IsPlayer) {
				WorldData.SaveData.PlayersLog.AddJob();
			}
		}
		refresh();
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		// The house count is written as a byte. Load5792 reads the same fields in the same order,
		// ending with a flag that says whether league data follows.
		SaveManager.Write((byte)houses.Count);
		foreach (House h in houses) {
			SaveManager.Write(h.Area);
			SaveManager.Write(h.Patriarch);
			SaveManager.Write(h.Successor);
			SaveManager.Write(h.NextSuccessor);
		}
		SaveManager.Write(captain);
		SaveManager.Write(league != null);
		if (league != null) {
			league.Save5792();
		}
	}

	public static CompanyStriker Load5792()
	{
		var cs = new CompanyStriker();
		int num = SaveManager.ReadByte();
		for (int i = 0; i < num; ++i) {
			var h = new House();
			h.Area = SaveManager.ReadUShort();
			h.Patriarch = SaveManager.ReadUInt();
			h.Successor = SaveManager.ReadUInt();
			h.NextSuccessor = SaveManager.ReadUInt();
			cs.houses.Add(h);
		}
		cs.captain = SaveManager.ReadUInt();
		if (SaveManager.ReadBool()) {
			cs.league = LeagueData.Load5792();
		}
		cs.changed = false;
		return cs;
	}
	#endregion
}
