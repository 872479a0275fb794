/*
 * Holds every company of the world plus a roster of all people, keyed by ManId. The roster is not
 * serialized. CleanupListHuman rebuilds it from the world's animals, and AddListHuman adds one
 * person. The class answers roster questions such as head counts, next chiefs and house checks,
 * hands out master distribution records, and saves and loads each company in a fixed order. Its
 * changed state combines the flags of several companies and MatchData, and ChangeCancel clears
 * that same set.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 世界の団体（騎士団・ストライカー・紅師団・農家・学校・神殿・カップ・連合・旅人・釣り大会・試合・ライバル）と人の名簿
/// </summary>
[Serializable]
public class CompanyData
{
	public CompanyKnight Knights;
	public CompanyStriker Strikers;
	public CompanyGunner Gunners;
	public CompanyFarmer Farmers;
	public CompanySchool School;
	public CompanyTemple Temples;
	public CompanyDDCup DDCup;
	public CompanyLeaders Leaders;
	public CompanyTraveler Traveler;
	public FishingCompetition FishCompe;
	public MatchData Matches;
	public RivalData Rivals;

	/// <summary>人の名簿（死者も含む。ロード時に作り直す）</summary>
	[NonSerialized]
	public Dictionary<uint, HumanData> DictHumans;

	public CompanyData()
	{
		Knights = new CompanyKnight();
		Strikers = new CompanyStriker();
		Gunners = new CompanyGunner();
		Farmers = new CompanyFarmer();
		School = new CompanySchool();
		Temples = new CompanyTemple();
		DDCup = new CompanyDDCup();
		Leaders = new CompanyLeaders();
		Traveler = new CompanyTraveler();
		FishCompe = new FishingCompetition();
		Matches = new MatchData();
		Rivals = new RivalData();
		// Load5792 starts from this constructor and then replaces every company except Traveler,
		// which stays as newly built here.
		DictHumans = new Dictionary<uint, HumanData>();
	}

	public bool IsChanged {
		get {
			// Traveler, FishCompe and Rivals are not checked here, and the match flag is read from
			// MatchData's static member, not from Matches.
			return Knights.IsChanged || Strikers.IsChanged || Gunners.IsChanged || Farmers.IsChanged
				|| School.IsChanged || Temples.IsChanged || DDCup.IsChanged || Leaders.IsChanged || MatchData.IsChanged;
		}
	}

	public void ChangeCancel()
	{
		Knights.IsChanged = false;
		Strikers.IsChanged = false;
		Gunners.IsChanged = false;
		Farmers.IsChanged = false;
		School.IsChanged = false;
		Temples.IsChanged = false;
		DDCup.IsChanged = false;
		Leaders.IsChanged = false;
		MatchData.IsChanged = false;
	}

	#region 名簿
	/// <summary>名簿を動物の一覧から作り直す</summary>
	public void CleanupListHuman()
	{
		DictHumans = new Dictionary<uint, HumanData>();
		foreach (AnimalData ad in WorldData.DictAnimals.Values) {
			HumanData man = ad.GetHuman;
			if (man != null) {
				// Entries are keyed by ManId, so a later animal with the same ManId replaces an
				// earlier one. Animals that are not human are skipped.
				DictHumans[man.ManId] = man;
			}
		}
	}

	public void AddListHuman(HumanData man)
	{
		if (man != null) {
			// The roster is created on demand, because the field may be null when it has not been
			// rebuilt.
			if (DictHumans == null) {
				DictHumans = new Dictionary<uint, HumanData>();
			}
			DictHumans[man.ManId] = man;
		}
	}

	public HumanData FindHuman(uint manId)
	{
		HumanData man;
		return (DictHumans != null && DictHumans.TryGetValue(manId, out man)) ? man : null;
	}

	public HumanData RandomHuman()
	{
		if (DictHumans == null || DictHumans.Count == 0) {
			return null;
		}
		// Counts down through the values to the n-th entry. With 3 people and n = 1, the second
		// person enumerated is returned. Dead people are included.
		int n = UnityUtility.RangeRandom(0, DictHumans.Count);
		foreach (HumanData man in DictHumans.Values) {
			if (n-- == 0) {
				return man;
			}
		}
		return null;
	}

	/// <summary>生きている赤ちゃんの数</summary>
	public int BabyCount {
		get {
			int n = 0;
			// Unlike FindHuman, this reads the roster without checking for null.
			foreach (HumanData man in DictHumans.Values) {
				if (man.IsLiving && man.IsBaby) {
					++n;
				}
			}
			return n;
		}
	}

	/// <summary>亡くなった人をどの団体からも外す</summary>
	public void KillData(HumanData man)
	{
		Knights.Kill(man);
		Strikers.Kill(man);
		Gunners.Kill(man);
		Farmers.Kill(man);
		School.Kill(man);
		Temples.Kill(man);
		Leaders.Kill(man);
	}

	/// <summary>その団体の大人が定員より少ないか（少なければ寿命が延びる）</summary>
	public bool TestCountPeople(HumanData.Group group)
	{
		int limit;
		switch (group) {
		// Gunner and farmer limits are sums of those companies' rank counts, and any other group
		// uses 20. Only living adults who are not PvP enemies are counted. For example, with 15
		// such knights the knight check returns true.
		case HumanData.Group.Knight:	limit = 16; break;
		case HumanData.Group.Striker:	limit = 12; break;
		case HumanData.Group.Gunner:	limit = CompanyGunner.CountExective + CompanyGunner.CountMember; break;
		case HumanData.Group.Farmer:	limit = CompanyFarmer.CountArank + CompanyFarmer.CountBrank + CompanyFarmer.CountCrank; break;
		default:						limit = 20; break;
		}
		int n = 0;
		foreach (HumanData man in DictHumans.Values) {
			if (man.IsLiving && man.IsAdult && !man.IsEnemyPvP && man.Company == group) {
				++n;
			}
		}
		return n < limit;
	}
	#endregion

	#region 団体の長
	public HumanData NextChief(HumanData.Group group)
	{
		switch (group) {
		// Knights fall back to their current leader when no next chief is found. Farmers take the
		// first person in their member list, or null if the list is empty.
		case HumanData.Group.Knight:	return Knights.NextChief() ?? Knights.Leader;
		case HumanData.Group.Striker:	return Strikers.NextChief();
		case HumanData.Group.Gunner:	return Gunners.NextChief();
		case HumanData.Group.Farmer:
			{
				var list = Farmers.AllMembers;
				return list.Count > 0 ? list[0] : null;
			}
		default:						return null;
		}
	}

	/// <summary>行事に出る長（重い病気でなく、行事以外は乳飲み子のいない最初の人）</summary>
	public static HumanData ScanLifeLeader(List<HumanData> list, ScheduleSystem.EventLabel curEvt)
	{
		foreach (HumanData man in list) {
			if (!man.IsLiving || man.IsCriticalCondition) {
				continue;
			}
			// People with a baby are skipped, except for fight, new-year and year-end events.
			// People who are dead or critically ill are always skipped.
			if (!curEvt.IsFightEvent() && !curEvt.IsNewYearEvent() && !curEvt.IsYearEndEvent() && man.IsHaveBaby) {
				continue;
			}
			return man;
		}
		return null;
	}

	/// <summary>議会に出す代表（議長と会長は除く）</summary>
	public static HumanData ScanDietMember(List<HumanData> list)
	{
		foreach (HumanData man in list) {
			// Skips the chairperson and the president and returns the first remaining person, or
			// null if there is none.
			if (man.CurrentJob == JobTitle.Index.Chairperson || WorldData.Companys.Leaders.TestPresident(man)) {
				continue;
			}
			return man;
		}
		return null;
	}

	/// <summary>ストライカーが騎士になっても家が保てるか（家督の三人は不可、家に needF 人以上残ること）</summary>
	public bool TestDudaStriker(HumanData man, int needF)
	{
		if (man.Company != HumanData.Group.Striker) {
			return true;
		}
		// Non-strikers always pass. The patriarch and both successors always fail. Anyone else
		// passes only if at least needF other living adult strikers share their home area, so with
		// needF 2 and only one such striker the result is false.
		if (Strikers.IsPatriarch(man) || Strikers.IsSuccessor(man) || Strikers.IsNextSuccessor(man)) {
			return false;
		}
		int n = 0;
		foreach (HumanData other in DictHumans.Values) {
			if (other.ManId != man.ManId && other.IsLiving && other.IsAdult && other.Company == HumanData.Group.Striker && other.HomeArea == man.HomeArea) {
				++n;
			}
		}
		return n >= needF;
	}

	/// <summary>長の家に住む、長の家族でない人</summary>
	public bool TestLeaderHouseExitFamily(HumanData man, HumanData leader, AreaName leaderHouse)
	{
		// True for a living person who is neither the player nor a PvP enemy, lives in the
		// leader's house, and has a family id different from the leader's.
		return man != null && leader != null && man.IsLiving && !man.IsPlayer && !man.IsEnemyPvP
			&& man.HomeArea.IsEqual(leaderHouse) && man.FamilyId != leader.FamilyId;
	}

	public void ExpelLeaderHouse(List<HumanData> expels, AreaName leaderHouse)
	{
		foreach (HumanData man in expels) {
			AreaName home = WorldData.FreeHouse;
			// Each person asks for a free house in turn. A person stays put if no free house is
			// usable or if it is the leader's own house.
			if (home.IsEnable() && !home.IsEqual(leaderHouse)) {
				man.ChangeNewHouse(home, true);
			}
		}
	}

	/// <summary>28日：騎士の給料（プレイヤーの分を返す）</summary>
	public int CalcPayroll()
	{
		int res = 0;
		foreach (HumanData man in Knights.ListKnights) {
			// Every living knight is paid through Knights.CalcPayroll. Only the player's amount is
			// returned, and the result is 0 if the player is not among them.
			if (man.IsLiving && man.IsKnight) {
				int pay = Knights.CalcPayroll(man);
				if (man.IsPlayer) {
					res = pay;
				}
			}
		}
		return res;
	}

	public void InitialyzeRivals()
	{
		Rivals.InitialyzeRivals();
	}
	#endregion

	#region 配布
	/// <summary>配布マスターのカテゴリを渡す</summary>
	public void Distribution(HumanData man, MasterDistribution.CategoryIDs cate, bool chargesHttpBlockMode = false)
	{
		if (man == null) {
			return;
		}
		// Every record of the category is given out. Gold and Money both go to AddMoney, and only
		// items receive the block-mode flag.
		foreach (MasterDistribution md in Master.GetDistributionRecords((uint)cate)) {
			switch (md.ArticleType) {
			case ArticleType.Item:		man.AddItem(md.ArticleId, md.Num, chargesHttpBlockMode);	break;
			case ArticleType.Weapon:	man.AddWeapon(md.ArticleId);								break;
			case ArticleType.Skill:		man.AddSkill(md.ArticleId);									break;
			case ArticleType.Gold:
			case ArticleType.Money:		man.AddMoney(md.Num);										break;
			}
		}
	}

	/// <summary>
	/// 職に合った装備を渡す（NPC のみ）。student は入学、adult は卒業、reset は持ち物の配り直し
	/// </summary>
	public void DistributionByNewJob(HumanData man, bool reset = false, bool student = false, bool adult = false)
	{
		if (man == null) {
			return;
		}
		// Enrolling or removing a student happens even for the player and PvP enemies. Only the
		// equipment handout is limited to NPCs.
		if (student) {
			School.AddStudent(man);
		}
		if (adult) {
			School.Kill(man);
		}
		if (man.IsPlayer || man.IsEnemyPvP) {
			return;
		}
		MasterDistribution.CategoryIDs cate;
		// Students come first, then the king, then the current job. A job with no category of its
		// own gives the adult set to adults and nothing to children.
		if (student || man.IsStudent) {
			cate = MasterDistribution.CategoryIDs.Student;
		} else if (man.IsKing) {
			cate = MasterDistribution.CategoryIDs.King;
		} else {
			switch (man.CurrentJob) {
			case JobTitle.Index.KnightCaptain:	cate = MasterDistribution.CategoryIDs.KnightLeader;		break;
			case JobTitle.Index.KnightHeavy:
			case JobTitle.Index.KnightLight:	cate = MasterDistribution.CategoryIDs.Knight;			break;
			case JobTitle.Index.StrikerCaptain:
			case JobTitle.Index.StrikerLeader:	cate = MasterDistribution.CategoryIDs.StrikerLeader;	break;
			case JobTitle.Index.Striker:
			case JobTitle.Index.StrikerHonorary:cate = MasterDistribution.CategoryIDs.Striker;			break;
			case JobTitle.Index.GunnerMaster:	cate = MasterDistribution.CategoryIDs.GunnerLeader;		break;
			case JobTitle.Index.GunnerLeader:
			case JobTitle.Index.Gunner:			cate = MasterDistribution.CategoryIDs.Gunner;			break;
			case JobTitle.Index.Traveler:		cate = MasterDistribution.CategoryIDs.Traveler;			break;
			default:
				if (!man.IsAdult) {
					return;
				}
				cate = MasterDistribution.CategoryIDs.Adult;
				break;
			}
		}
		// With reset, every skill is removed first. Items, weapons and money are not touched here.
		if (reset) {
			man.RemoveSkillAll();
		}
		Distribution(man, cate);
	}

	/// <summary>ドラゴンを倒した英雄への褒美</summary>
	public void DistributionByDragonSlayer(HumanData man)
	{
		// As with the cup prize, any company other than knight or striker receives the gunner set.
		switch (man.Company) {
		case HumanData.Group.Knight:	Distribution(man, MasterDistribution.CategoryIDs.HeroKnight);	break;
		case HumanData.Group.Striker:	Distribution(man, MasterDistribution.CategoryIDs.HeroStriker);	break;
		default:						Distribution(man, MasterDistribution.CategoryIDs.HeroGunner);	break;
		}
	}

	/// <summary>配布で最初から持てるスキル（ライバルの強化では選ばない）</summary>
	public List<uint> PickupAllInitSkillList()
	{
		var list = new List<uint>();
		if (Master.Distribution != null) {
			foreach (MasterDistribution md in Master.Distribution) {
				// Collects each skill id once across all distribution records, in the order first
				// seen. If there is no table, the list is empty.
				if (md.ArticleType == ArticleType.Skill && !list.Contains(md.ArticleId)) {
					list.Add(md.ArticleId);
				}
			}
		}
		return list;
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		// This order must match Load5792 exactly. Traveler is neither written nor read.
		Knights.Save5792();
		Strikers.Save5792();
		Gunners.Save5792();
		Farmers.Save5792();
		School.Save5792();
		Temples.Save5792();
		DDCup.Save5792();
		Leaders.Save5792();
		FishCompe.Save5792();
		Matches.Save5792();
		Rivals.Save5792();
	}

	public static CompanyData Load5792()
	{
		var cd = new CompanyData();
		cd.Knights = CompanyKnight.Load5792();
		cd.Strikers = CompanyStriker.Load5792();
		cd.Gunners = CompanyGunner.Load5792();
		cd.Farmers = CompanyFarmer.Load5792();
		cd.School = CompanySchool.Load5792();
		cd.Temples = CompanyTemple.Load5792();
		cd.DDCup = CompanyDDCup.Load5792();
		cd.Leaders = CompanyLeaders.Load5792();
		cd.FishCompe = FishingCompetition.Load5792();
		cd.Matches = MatchData.Load5792();
		cd.Rivals = RivalData.Load5792();
		// DictHumans is still the empty dictionary from the constructor, so CleanupListHuman must
		// run before roster lookups can find anyone.
		return cd;
	}
	#endregion
}
