/*
 * Keeps the knight company's state: an ordered roster of knight IDs whose list position is each
 * knight's rank, and two tournament records indexed by Category (leader contest and king-choice
 * contest). Daily calls run tournament battles, fill open king-choice entry slots with NPCs, and
 * read fighters and winners; on the new year NewYear builds the next roster from GetNextList
 * (NextChief first, then knights by win points, then living king-choice fighters), reassigns jobs,
 * homes and ranks, and demotes dropped members. Mutating calls set the changed flag, and Save5792
 * and the loading constructor read and write the same field order.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CompanyKnight
{
	#region LocalSaveValue
	/// <summary>
	/// Dirty flag for local saving; it is not serialized, the public constructor sets it and the
	/// loading constructor clears it.
	/// </summary>
	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return this.changed; } set { this.changed = value; } }

	/// <summary>
	/// One record per real Category; index 0 is Chivalric and index 1 is Choose, so the array is
	/// built with length 2 and Limit never indexes it.
	/// </summary>
	private TournamentData[] tournamentDatas;
	/// <summary>
	/// Roster order is rank order: index 0 is the leader, indexes 1 to 3 are the heavy knights, and
	/// the rest are light knights.
	/// </summary>
	private List<ManID> listKnightsId;

	/// <summary>
	/// Result of NextChief; not serialized and not written by Save5792, so it is rebuilt after
	/// loading.
	/// </summary>
	[NonSerialized]
	private HumanData cacheNextChief;
	/// <summary>
	/// Result of GetNextList; unlike cacheNextChief it is saved and loaded, and null means it must
	/// be rebuilt.
	/// </summary>
	private List<ManID> cacheNextList;
	#endregion

	/// <summary>
	/// A new company starts dirty, with an empty roster and fresh records for both tournaments,
	/// because passing Limit to cleanupTournament rebuilds the whole array.
	/// </summary>
	public CompanyKnight()
	{
		this.changed = true;
		this.listKnightsId = new List<ManID>();
		this.cleanupTournament(Category.Limit);
	}

	/// <summary>
	/// Reads in exactly the order Save5792 writes: a byte count, that many tournament records, the
	/// roster IDs, then the cached next list. A count of zero leaves tournamentDatas null, and
	/// every reader of it checks for null.
	/// </summary>
	protected CompanyKnight(bool load)
	{
		int tornum = SaveManager.ReadByte();
		if (0 < tornum)
		{
			this.tournamentDatas = new TournamentData[tornum];
			for (int i = 0; i < tornum; ++i)
				this.tournamentDatas[i] = TournamentData.Load5792();
		}

		this.listKnightsId = SaveManager.ReadListManID();
		this.cacheNextList = SaveManager.ReadListManID();

		this.changed = false;
	}

	/// <summary>
	/// Counts roster entries whose data exists and is living; a null or empty roster gives 0.
	/// </summary>
	public int CountLifeMember()
	{
		if (null != this.listKnightsId && 0 < this.listKnightsId.Count)
		{
			List<ManID> aliveKnights = this.listKnightsId.FindAll(k => null != k.Data && k.Data.IsLiving);
			if (null != aliveKnights)
				return aliveKnights.Count;
		}
		return 0;
	}

	/// <summary>
	/// Removes repeated IDs from the roster and renumbers ranks. Each entry is compared with every
	/// later one; a later copy is marked for removal and the first copy's Rank is set to its index
	/// plus one. The outer loop stops one short because the last entry has nothing after it.
	/// </summary>
	public void RecoverRedmine4013()
	{
		if (null != this.listKnightsId && 0 < this.listKnightsId.Count)
		{
			List<int> removeIndexies = new List<int>();
			for (int i = 0; i < (this.listKnightsId.Count - 1); ++i)
			{
				// An index already marked as a copy is not used as a base, so each later copy is
				// marked only once.
				if (0 <= removeIndexies.FindIndex(n => n == i))
					continue;

				ManID mid = this. listKnightsId[i];
				if (null != mid && null != mid.Data)
				{
					for (int j = i + 1; j < this.listKnightsId.Count; ++j)
					{
						ManID dp = this.listKnightsId[j];
						if (null != dp && null != dp.Data)
						{
							if (mid.Who == dp.Who)
							{
								// Example: roster [A, B, A, C] marks index 2 and sets A's Rank to
								// 1; removal then gives [A, B, C], and C, which slid into index 2,
								// has its Rank lowered by one.
								removeIndexies.Add(j);
								// ↓ 配列番号＋１なので、１位騎士の場合は Rank = 1 扱いとする.
								mid.Data.Rank = i + 1;
							}
						}
					}
				}
			}
			if (0 < removeIndexies.Count)
			{
				// Indexes are sorted ascending and removed from the back, so each removal leaves
				// the smaller indexes still to be removed where they were.
				removeIndexies.Sort((x, y) => { return x - y; });
				for (int i = removeIndexies.Count - 1; i >= 0; --i)
				{
					this.listKnightsId.RemoveAt(removeIndexies[i]);
					// Every member after the removed slot moves up one place, so its Rank drops by
					// one for each removal in front of it.
					if (this.listKnightsId.Count > removeIndexies[i])
					{
						for (int j = removeIndexies[i]; j < this.listKnightsId.Count; ++j)
						{
							ManID mid = this.listKnightsId[j];
							if (null != mid && null != mid.Data)
								--mid.Data.Rank;
						}
					}
				}
			}
		}
	}

	#region 騎士団長・３位騎士
	/// <summary>
	/// The roster size limit comes from the leader tournament's LimitMembers, and is 0 when that
	/// record is missing, which makes AllMembers empty.
	/// </summary>
	private int limitKnights { get { TournamentData td = this.getTournamentData(Category.Chivalric); return (null != td) ? td.LimitMembers : 0; } }
	/// <summary>
	/// Ranks below this value count as heavy knights: rank 0 is the captain and ranks 1 to 3 are
	/// heavy.
	/// </summary>
	private int countHeavy { get { return 4; } }
	/// <summary>
	/// Returns the data at a roster position, or null for a missing roster or an index out of
	/// range.
	/// </summary>
	private HumanData access(int index)
	{
		return (null != this.listKnightsId && 0 <= index && index < this.listKnightsId.Count) ? this.listKnightsId[index].Data : null;
	}

	// 騎士団長.
	public HumanData Leader { get { return access(0); } }
	/// <summary>
	/// True only when the leader slot holds the player and the player is not in critical condition.
	/// </summary>
	public bool IsLeaderPC
	{
		get
		{
			HumanData leader = this.Leader;
			return (null != leader && leader.IsPlayer && false == leader.IsCriticalCondition);
		}
	}
	/// <summary>
	/// Walks the roster in rank order and returns the first living member not in critical condition
	/// who is allowed to act for the given event, or null. Fight events and new-year or year-end
	/// events take that member as is; other events skip members with a baby, and the farmer
	/// festival also skips the member who is the top Ena entry of the same sex.
	/// </summary>
	public HumanData LifeLeader(ScheduleSystem.EventLabel curEvt)
	{
		if (null != this.listKnightsId && 0 < this.listKnightsId.Count)
		{
			for (int i = 0; i < this.listKnightsId.Count; ++i)
			{
				HumanData leader = this.listKnightsId[i].Data;
				if (null != leader && leader.IsLiving && false == leader.IsCriticalCondition)
				{
					// 戴冠式は別. //
					if (curEvt.IsFightEvent())
					{
						// Nop
					}
					else
					{
						// クランチは別. //
						if (curEvt.IsNewYearEvent() || curEvt.IsYearEndEvent())
						{
							// Nop.
						}
						else
						{
							// 乳飲み子避け. //
							if (leader.IsHaveBaby)
								continue;
							// 豊穣祭避け.
							if (curEvt == ScheduleSystem.EventLabel.FarmerFestival)
							{
								// The top entry is looked up by the leader's sex; a leader neither
								// male nor female, or a null entry, skips this check.
								EnaConData.EnaInfo topEna = null;
								if (leader.IsMale)
									topEna = WorldData.SaveData.TopEnaMemberMale;
								else if (leader.IsFemale)
									topEna = WorldData.SaveData.TopEnaMemberFemale;
                                //　MEMO：nullの場合にバグが起きる
								if(topEna != null){
									if(topEna.Human != null){
										if (topEna.Human.ManId == leader.ManId)
                                        	continue;
                                    }
                                }
							}
						}
					}
					return leader;
				}
			}
		}
		return null;
	}

	//Issue2047 ダイエットメンバーの選出.
	public HumanData DietMember
	{
		// Returns the first living roster member who is neither the Chairperson nor passes
		// TestPresident, or null when none qualifies.
		get
		{
			if (null != this.listKnightsId && 0 < this.listKnightsId.Count)
			{
				for (int i = 0; i < this.listKnightsId.Count; ++i)
				{
					HumanData diet = this.listKnightsId[i].Data;
					if (null != diet && diet.IsLiving)
					{
						//Issue2094 会長のダイエット参加は不可.
						if (diet.CurrentJob == JobTitle.Index.Chairperson)
							continue;
						//スミス区画長かアレックス参謀だったら不可.
						if (WorldData.Companys.Leaders.TestPresident(diet))
							continue;
						return diet;
					}
				}
			}
			return null;
		}
	}

	// 訓練師.
	public HumanData Teacher { get { return access(1); } }

	// ３位騎士.
	public List<HumanData> SubLeader
	{
		// Collects roster positions 1 up to countHeavy minus one, giving at most three members and
		// skipping empty slots.
		get
		{
			List<HumanData> heavy = new List<HumanData>();
			for (int i = 1; i < this.countHeavy; ++i)
			{
				HumanData h = this.access(i);
				if (null != h)
					heavy.Add(h);
			}
			return heavy;
		}
	}

	// 全員.
	public List<HumanData> AllMembers
	{
		// Reads roster slots only up to limitKnights, so entries beyond the limit are not
		// included.
		get
		{
			List<HumanData> rkns = new List<HumanData>();
			for (int i = 0; i < this.limitKnights; ++i)
			{
				HumanData rkn = this.access(i);
				if (null != rkn)
					rkns.Add(rkn);
			}
			return rkns;
		}
	}

	/// <summary>
	/// Removes every roster entry with the dead man's ID, not just the first.
	/// </summary>
	public void Kill(HumanData kill)
	{
		this.changed = true;
		this.listKnightsId.RemoveAll((ManID k) => { return k.Who == kill.ManId; });
	}
	#endregion

	#region トーナメント
	#region トーナメント実装
	// トーナメント要素その１.

	public enum Category
	{
		/// <summary>
		/// Each value is also an index into tournamentDatas.
		/// </summary>
		Chivalric,	// 騎士団長決定戦.
		Choose,		// 王 決定戦.
		/// <summary>
		/// Serves both as the count of real categories and as an "all categories" argument; with it
		/// the per-category getters return null or Unknown.
		/// </summary>
		Limit,		// リミット.
	}

	// 要素復旧.
	private TournamentData getTournamentData(Category cat) { return (null != this.tournamentDatas && this.tournamentDatas.Length > (int)cat) ? this.tournamentDatas[(int)cat] : null; }
	// 王 決定戦 しばりに置いてる.
	public bool IsChooseFull { get { TournamentData td = this.getTournamentData(Category.Choose); return (null != td && 0 == td.CountFreeFighter); } }
	/// <summary>
	/// Free entry slots in the king-choice contest, or 0 when that record is missing.
	/// </summary>
	public int GetChooseFreeCount() { TournamentData td = this.getTournamentData(Category.Choose); return (null != td) ? td.CountFreeFighter : 0; }
	public MatchData.MatchInfo GetMatchInfo(Category cat, TournamentData.Index index)
	{
		TournamentData td = this.getTournamentData(cat);
		return (null != td) ? td.GetMatchInfo(index) : null;
	}

	/// <summary>
	/// With Limit both records are replaced by a fresh two-slot array; any other category replaces
	/// only its own slot in the existing array.
	/// </summary>
	private void cleanupTournament(Category initCat)
	{
		this.changed = true;

#region RedmineID8076:開発依頼:【建築中】ゲームバランスの調整（騎士選抜）
		if (Category.Limit == initCat)
		{
			this.tournamentDatas = new TournamentData[2];
			this.tournamentDatas[0] = new TournamentData();
			this.tournamentDatas[1] = new TournamentData();
		}
		else
		{
			this.tournamentDatas[(int)initCat] = new TournamentData();
		}
#endregion
	}

	/// <summary>
	/// Rebuilds the given record and, for the leader contest only, enters every living knight on
	/// the roster automatically.
	/// </summary>
	public void SetupTournament(Category initCat)
	{
		this.changed = true;

		this.cleanupTournament(initCat);

#region RedmineID8076:開発依頼:【建築中】ゲームバランスの調整（騎士団長選抜）
		if (Category.Chivalric == initCat)
		{
			foreach (ManID id in this.listKnightsId)
			{
				// 生存している騎士は自動でエントリー.
				if (null != id.Data && id.Data.IsLiving)
					this.addEntry(id.Data, initCat);
			}
		}
#endregion
	}

	#region 住居管理とか
	/// <summary>
	/// Picks a home for a new knight. An empty roster means the newcomer will be leader, so the
	/// leader home is returned. Otherwise the knight homes of living non-PvP-enemy humans are
	/// removed and one of the rest is chosen at random. With none left, onlyKnight gives
	/// AreaName.unknown and otherwise the shared free house.
	/// </summary>
	private AreaName scanFreeHouse(bool onlyKnight)
	{
		// 騎士団長。
		if (null != this.listKnightsId && 0 == this.listKnightsId.Count)
			return AreaData.KnightLeaderHomes;

		List<AreaName> knightHome = AreaData.KnightHomes;
		if (null != knightHome && 0 < knightHome.Count)
		{
			foreach (HumanData dic in WorldData.Companys.DictHumans.Values)
			{
				if (dic.IsLiving && false == dic.IsEnemyPvP)    // PVP敵はスキップ
					knightHome.Remove(dic.HomeArea);
			}
			if (0 < knightHome.Count)
				return knightHome[UnityUtility.RangeRandom(0, knightHome.Count)];
		}
		if (onlyKnight)
			return AreaName.unknown;

		return WorldData.FreeHouse;
	}

	/// <summary>
	/// Sets the job by rank: a man passing TestPresident becomes Chairperson after briefly being
	/// KnightCaptain, rank 0 becomes KnightCaptain, ranks 1 to 3 KnightHeavy, and higher ranks
	/// KnightLight. It then sets company, rank and title and redistributes by the new job.
	/// </summary>
	private void initKnightInfo(HumanData man, int rank)
	{
		if (WorldData.Companys.Leaders.TestPresident(man))
		{
			// 混乱回避の為１回あてる
			man.CurrentJob = JobTitle.Index.KnightCaptain;
			man.CurrentJob = JobTitle.Index.Chairperson;
		}
		else if (0 == rank)
			man.CurrentJob = JobTitle.Index.KnightCaptain;
		else if (rank < this.countHeavy)
			man.CurrentJob = JobTitle.Index.KnightHeavy;
		else
			man.CurrentJob = JobTitle.Index.KnightLight;

		man.Company = HumanData.Group.Knight;
		man.Rank = rank;
		man.SetTitles(HumanData.Titles.SwordMan);

		WorldData.Companys.DistributionByNewJob(man);

		// Achievements build up by job for the player: Chairperson completes all three,
		// KnightCaptain the first two, KnightHeavy only KnightSenior, and KnightLight none.
		if (man.IsPlayer)
		{
			WorldData.SaveData.PlayersLog.AddJob();	// 記者のオーダー.

			switch (man.CurrentJob)
			{
				case JobTitle.Index.Chairperson:
					WorldData.Achievement.SetComplete(AchievementData.Kind.KnightSenior);
					WorldData.Achievement.SetComplete(AchievementData.Kind.KnightLeader);
					WorldData.Achievement.SetComplete(AchievementData.Kind.Chairman);
					break;
				case JobTitle.Index.KnightCaptain:
					WorldData.Achievement.SetComplete(AchievementData.Kind.KnightSenior);
					WorldData.Achievement.SetComplete(AchievementData.Kind.KnightLeader);
					break;
				case JobTitle.Index.KnightHeavy:
					WorldData.Achievement.SetComplete(AchievementData.Kind.KnightSenior);
					break;
			}
		}
	}

	/// <summary>
	/// Adds a man at the end of the roster when there is room and he passes the eligibility check
	/// with a requirement of 1. A man already on the roster returns true with no change. When no
	/// home is found nothing is added and false is returned.
	/// </summary>
	public bool AddKnight(HumanData man)
	{
		if (null != this.listKnightsId && this.listKnightsId.Count < this.limitKnights && this.isEnableKnight(man, 1))
		{
			if (0 <= this.listKnightsId.FindIndex((ManID k) =>{ return k.Who == man.ManId; }))
				return true;

			AreaName anotherHouse = this.scanFreeHouse(false);
			if (false == anotherHouse.IsUnknown())
			{
				this.changed = true;
				// The new index becomes the man's rank, so a first knight gets rank 0 and becomes
				// captain.
				int idx = this.listKnightsId.Count;
				this.listKnightsId.Add(new ManID(man));

				this.initKnightInfo(man, idx);
				man.ChangeNewHouse(anotherHouse, AreaData.TestEnableLeaderHouse(man));
				return true;
			}
		}
		return false;
	}
	#endregion

	#region トーナメント更新
	/// <summary>
	/// The accessors below return Unknown or null for Limit or for a missing record, and otherwise
	/// hand the call to that category's TournamentData.
	/// </summary>
	public TournamentData.Index GetTargetGame(Category cat, int day) { if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.GetGameData(day); } return TournamentData.Index.Unknown; }

	public TournamentData.Index GetTodayGame(Category cat) { if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.TodayGame; } return TournamentData.Index.Unknown; }

	public HumanData GetTodayLeftFighter(Category cat) { if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.TodayLeft; } return null; }
	public HumanData GetTodayRightFighter(Category cat) { if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.TodayRight; } return null; }
	public HumanData GetTodayWinner(Category cat) { if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.TodayWinner; } return null; }

	// 王の剣ボタンの更新.
	public bool UpdateNextSwordMark() { TournamentData td = this.getTournamentData(Category.Choose); if (null != td) { this.changed = true; return td.SetNextSword(); } return false; }

	public HumanData GetTournamentWinner(Category cat){ if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.TournamentWinner; } return null; }
	public HumanData GetTournamentSecond(Category cat){ if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.TournamentSecond; } return null; }

	public List<HumanData> GetPairFighter(Category cat, int day){ if (Category.Limit != cat) { TournamentData td = this.getTournamentData(cat); if (null != td) return td.GetPairFighter(day); } return null; }
	#endregion

	#region 判断
	/// <summary>
	/// Matches by ManId against today's left and right fighters; null arguments give false.
	/// </summary>
	private bool isTodayFighter(TournamentData td, HumanData man)
	{
		if (null != td && null != man)
		{
			HumanData target = td.TodayLeft;
			if (null != target && target.ManId == man.ManId)
				return true;
			target = td.TodayRight;
			if (null != target && target.ManId == man.ManId)
				return true;
		}
		return false;
	}
	/// <summary>
	/// With Limit it checks both real categories and returns true if the man fights today in
	/// either.
	/// </summary>
	public bool IsTodayFighter(HumanData man, Category cat = Category.Limit)
	{
		if (Category.Limit == cat)
		{
			for (int i = 0; i < ((int)Category.Limit); ++i)
			{
				TournamentData td = this.getTournamentData((Category)i);
				if (null != td && this.isTodayFighter(td, man))
					return true;
			}
			return false;
		}
		else
			return this.isTodayFighter(this.getTournamentData(cat), man);
	}

	/// <summary>
	/// Same matching as isTodayFighter, against tomorrow's pairing.
	/// </summary>
	private bool isTomorrowFighter(TournamentData td, HumanData man)
	{
		if (null != td && null != man)
		{
			HumanData target = td.TomorrowLeft;
			if (null != target && target.ManId == man.ManId)
				return true;
			target = td.TomorrowRight;
			if (null != target && target.ManId == man.ManId)
				return true;
		}
		return false;
	}
	/// <summary>
	/// With Limit it checks both real categories; otherwise only the one given.
	/// </summary>
	public bool IsTomorrowFighter(HumanData man, Category cat = Category.Limit)
	{
		if (Category.Limit == cat)
		{
			for (int i = 0; i < ((int)Category.Limit); ++i)
			{
				TournamentData td = this.getTournamentData((Category)i);
				if (null != td && this.isTomorrowFighter(td, man))
					return true;
			}
			return false;
		}
		else
			return this.isTomorrowFighter(this.getTournamentData(cat), man);
	}

	/// <summary>
	/// Runs the battle for one category, or for both when cat is Limit, and returns true when any
	/// battle it ran reports true.
	/// </summary>
	public bool SilentBattle(Category cat = Category.Limit)
	{
		bool silence = false;
		if (Category.Limit != cat)
		{
			TournamentData td = this.getTournamentData(cat);
			if (null != td)
			{
				this.changed = true;
				silence = td.SilentBattle();
			}
		}
		else
		{
			this.changed = true;
			for (int i = 0; i < ((int)Category.Limit); ++i)
			{
				TournamentData td = this.getTournamentData((Category)i);
				if (null != td && td.SilentBattle())
					silence = true;
			}
		}
		// On day 22 the champion and runner-up are rewarded by category. When cat is Limit,
		// GetTournamentWinner returns null, so these rewards run only for a named category.
		if (22 == WorldData.SaveData.Today.ValueDay)
		{
			HumanData champ = this.GetTournamentWinner(cat);
			HumanData second = this.GetTournamentSecond(cat);
			if (null != champ)
			{
				switch (cat)
				{
					case Category.Choose:
						this.UpdateNextSwordMark();
						WorldData.Companys.Distribution(champ, MasterDistribution.CategoryIDs.KnightsChooseChamp);
						WorldData.Companys.Distribution(second, MasterDistribution.CategoryIDs.KnightsChooseSecond);
						break;
					case Category.Chivalric:
						champ.SetTitles(HumanData.Titles.MasterSword);
						WorldData.Companys.Distribution(champ, MasterDistribution.CategoryIDs.KnightsChivalricChamp);
						WorldData.Companys.Distribution(second, MasterDistribution.CategoryIDs.KnightsChivalricSecond);
						break;
				}
			}
		}
		return silence;
	}

	/// <summary>
	/// Entry is closed all through a DD cup year; otherwise it is open while the day value is below
	/// 4.
	/// </summary>
	public bool IsApplicationPeriod
	{
		get
		{
			if (WorldData.SaveData.Today.IsDDCupYear)
				return false;

			return (WorldData.SaveData.Today.ValueDay < 4) ? true : false;
		}
	}

	/// <summary>
	/// Requires an adult who is not king, not already entered in the king-choice contest, outside a
	/// DD cup year, and in one of four companies: Gunner, Farmer, People or Royal.
	/// </summary>
	public bool IsApplicationQualification(HumanData man)
	{
		if (false == man.IsAdult)
			return false;

		if (WorldData.SaveData.Today.IsDDCupYear)
			return false;

		if (this.IsChoiceEntry(man))
			return false;

		if (man.IsKing)
			return false;	// 王様は無理.

		//Issue2042 以下の所属以外は出場できない.
		switch (man.Company)
		{
			case HumanData.Group.Gunner:	// 銃兵.
			case HumanData.Group.Farmer:	// 農民派.
			case HumanData.Group.People:	// 自衛団.
			case HumanData.Group.Royal:		// おうえん団.
				break;
			default:
				return false;
		}

		return true;
	}

	/// <summary>
	/// Returns false in a DD cup year whatever the record holds, and false when the record is
	/// missing.
	/// </summary>
	private bool isEntry(HumanData man, Category cat)
	{
		if (WorldData.SaveData.Today.IsDDCupYear)
			return false;

		TournamentData td = this.getTournamentData(cat);
		if (null != td)
			return td.IsEntry(man);

		return false;
	}
	// 騎士団長決定戦 に出場中.
	public bool IsChivalricEntry(HumanData man) { return this.isEntry(man, Category.Chivalric); }
	// 王 決定戦 に出場中.
	public bool IsChoiceEntry(HumanData man) { return this.isEntry(man, Category.Choose); }

	/// <summary>
	/// Unlike AddChoiceEntry this skips the entry-period check, so NPC auto-entry works on any day.
	/// </summary>
	private bool addAutoEntryChoice5th(HumanData man)
	{
		if (this.IsChoiceEntry(man))
			return false;	// 既にエントリー済み.

		if (this.IsApplicationQualification(man))
			return this.addEntry(man, Category.Choose);

		return false;
	}

	/// <summary>
	/// Player-facing entry: requires the entry period and the qualification, and returns false for
	/// someone already entered.
	/// </summary>
	public bool AddChoiceEntry(HumanData man)
	{
		if (this.IsChoiceEntry(man))
			return false;	// 既にエントリー済み.

		if (this.IsApplicationPeriod && this.IsApplicationQualification(man))
			return this.addEntry(man, Category.Choose);

		return false;
	}

	/// <summary>
	/// Marks the data dirty before the record is checked, so a call that adds nothing still sets
	/// the flag.
	/// </summary>
	private bool addEntry(HumanData man, Category cat)
	{
		this.changed = true;

		TournamentData td = this.getTournamentData(cat);
		if (null != td)
			return td.AddEntry(man);

		return false;
	}
	#endregion

	#region 騎士率い
	/// <summary>
	/// The second argument is the requirement passed on to TestDudaStriker; guardStriker2513 raises
	/// it for later candidates.
	/// </summary>
	private bool isEnableKnight(HumanData man, int needF)
	{
		// 事前にやることは無い.
		return WorldData.Companys.TestDudaStriker(man, needF);
	}

	public void CleanNextChiefCache() { this.cacheNextChief = null; }
	/// <summary>
	/// Returns the cached next leader while that person is still eligible. In a DD cup year from
	/// day 20, or after the cup up to day 5, the first living, eligible knight in roster order is
	/// taken and the tournament is ignored. Otherwise the tournament winner is used if he is an
	/// eligible knight, and failing that the first eligible knight among the living fighters. The
	/// result is cached, even when it is null.
	/// </summary>
	public HumanData NextChief()
	{
		TournamentData td_cy = this.getTournamentData(Category.Chivalric);
		if (null != td_cy)
		{
			if (null != this.cacheNextChief && this.isEnableKnight(this.cacheNextChief, 1))
				return this.cacheNextChief;

			if ((WorldData.SaveData.Today.IsDDCupYear && 20 <= WorldData.SaveData.Today.ValueDay) ||
				(WorldData.SaveData.Today.IsDDCupAfter && WorldData.SaveData.Today.ValueDay <= 5))
			{
				// トーナメントを無視して次期騎士団長更新する対応. //
				if (null != this.listKnightsId)
				{
					foreach (ManID id in this.listKnightsId)
					{
						if (null != id && null != id.Data && id.Data.IsLiving && id.Data.IsKnight && this.isEnableKnight(id.Data, 1))
						{
							this.cacheNextChief = id.Data;
							return this.cacheNextChief;
						}
					}
				}
			}

			// 初回チャンピオン
			HumanData nextChief = td_cy.TournamentWinner;
			// MEMO: 保険　
			if (null != nextChief && this.isEnableKnight(nextChief, 1))
			{
				if (false == nextChief.IsKnight)
					nextChief = null;
			}
			else
				nextChief = null;

			if (null == nextChief)
			{
				// 生存者の中から、リーダーに推挙する対応. // +RedmineID8076-5
				foreach (HumanData hd in td_cy.LifeFighters(false))
				{
					if (this.isEnableKnight(hd, 1))
					{
						if (false == hd.IsKnight)
							continue;

						nextChief = hd;
						break;
					}
				}
			}

			this.cacheNextChief = nextChief;
			return nextChief;
		}
		return null;
	}

	public void ResetNextCache() { this.cacheNextList = null; }
	/// <summary>
	/// Appends only when the entry has data and its ID is not already in the list, so each person
	/// appears once.
	/// </summary>
	private bool appendNextList(List<ManID> next, ManID add)
	{
		if (null != next && null != add && null != add.Data && 0 > next.FindIndex((ManID n) =>{ return n.Who == add.Who; }))
		{
			next.Add(add);
			return true;
		}
		return false;
	}
	/// <summary>
	/// Builds the next roster once and caches it. Normally limitKnights minus 2 places are filled
	/// from the current company: the next chief first, then living eligible knights by descending
	/// win points. Late in a DD cup year, or early after it, the full limit is used. Living
	/// king-choice fighters are then appended with no count limit. Example: a limit of 10 gives 8
	/// places; the chief takes one, so seven knights follow.
	/// </summary>
	public List<ManID> GetNextList()
	{
		if (null == this.cacheNextList)
		{
			List<ManID> next = new List<ManID>();

			int knightsNum = this.limitKnights - 2; // 騎士団長の代番を考慮し不在護衛１人確保を指定. // AutoRemain
			// 28日以降はトーナメントを無視して筆頭騎士が定まる.
			if ((WorldData.SaveData.Today.IsDDCupYear && 28 <= WorldData.SaveData.Today.ValueDay) ||
				(WorldData.SaveData.Today.IsDDCupAfter && WorldData.SaveData.Today.ValueDay < 4))
			{
				knightsNum = this.limitKnights;
			}

			// 初回チャンプ. //
			HumanData nextChief = this.NextChief();
			if (null != nextChief)
			{
				next.Add(new ManID(nextChief));
				knightsNum--;
			}

			TournamentData td;

			// 騎士団データの複製.
			List<ManID> heroes = new List<ManID>(this.listKnightsId);
			// 勝ち点の高い順に並び替える.
			if (null != heroes && 0 < heroes.Count)
			{
				// When sorting is cancelled the roster's rank order is used as is.
				if (false == WorldData.SaveData.Today.IsCancelSortDD)
				{
					heroes.Sort((ManID x, ManID y) =>
					{
						int xp = (null != x.Data) ? x.Data.TournamentWinPoint : 0;
						int yp = (null != y.Data) ? y.Data.TournamentWinPoint : 0;
						return yp - xp;
					});
				}

				foreach (ManID hero in heroes)
				{
					if (null != hero.Data && hero.Data.IsLiving)
					{
						if (null != nextChief && nextChief.ManId == hero.Who)
							continue;

						if (this.isEnableKnight(hero.Data, 1))
						{
							if (this.appendNextList(next, hero))
							{
								// The count is lowered before the test, so when it already starts
								// at 0 or below one knight is still added before the loop stops.
								if (0 >= --knightsNum)
									break;
							}
						}
					}
				}
			}

			td = this.getTournamentData(Category.Choose);
			if (null != td)
			{
				List<HumanData> choices = td.LifeFighters(true);
				while (0 < choices.Count)
				{
					HumanData become = choices[0];
					choices.RemoveAt(0);

					// Player fighters are left out for the whole DD cup year after day 0 and for
					// the first four days after it.
					if (become.IsPlayer)
					{
						if (WorldData.SaveData.Today.IsDDCupYear && 0 < WorldData.SaveData.Today.ValueDay)
							continue;
						if (WorldData.SaveData.Today.IsDDCupAfter && WorldData.SaveData.Today.ValueDay < 4)
							continue;
					}

					if (this.isEnableKnight(become, 1))
					{
						// 王決定戦の生存者を追加. //
						this.appendNextList(next, new ManID(become));
					}
				}
			}

			this.cacheNextList = next;
		}

		// 制限枠数を緩和する処置は、以下で行う.
		if (null != this.cacheNextList && this.cacheNextList.Count > this.limitKnights)
		{
			List<ManID> next = new List<ManID>();
			for (int i = 0, lc = 0; lc < this.limitKnights && i < this.cacheNextList.Count; ++lc)
			{
				while (i < this.cacheNextList.Count)
				{
					ManID id = this.cacheNextList[i++];
					if (null != id && null != id.Data && id.Data.IsLiving && this.isEnableKnight(id.Data, 1))
					{
						next.Add(id);
						break;
					}
				}
			}
			return next;
		}
		return this.cacheNextList;
	}
	#endregion

	#region 新年イベント
	/// <summary>
	/// True for the king or for a man whose husband is king.
	/// </summary>
	private bool testKingCouple(HumanData man)
	{
		if (man.IsKing)
			return true;

		HumanData couple = man.GetHusband;
		if (null != couple && couple.IsKing)
			return true;

		return false;
	}
	/// <summary>
	/// Filters the next list down to living candidates. The requirement passed to the eligibility
	/// check starts at 4 and goes up by one for each accepted single striker, so each later
	/// candidate faces a higher requirement. When GetNextList returned its cache list itself, Clear
	/// empties that list too, so the cache is left empty rather than null.
	/// </summary>
	private List<ManID> guardStriker2513()
	{
		List<ManID> nextList = new List<ManID>();
		List<ManID> cached = this.GetNextList();
		
		int needF = 4;
		foreach (ManID candidate in cached)
		{
			HumanData d = candidate.Data;
			if (null != d && d.IsLiving && this.isEnableKnight(d, needF))
			{
				if (d.IsStriker && d.IsSingle)
					++needF;
				nextList.Add(candidate);
			}
		}
		cached.Clear();
		cached = null;

		return nextList;
	}

	/// <summary>
	/// Replaces the roster with the filtered next list. It then handles the leader home, removes
	/// newcomers from their old companies, sets jobs and ranks by the new positions, moves members
	/// into knight homes, demotes and rehouses those dropped, and finally clears the leader home of
	/// people who no longer belong there. The old roster is kept in syncList because both the
	/// leader-home and the dropped-member steps compare against it.
	/// </summary>
	public void NewYear()
	{
		this.changed = true;

		// The cache is reset first so that the next list is rebuilt from the current state, not
		// one from an earlier day.
		this.ResetNextCache();

		List<ManID> syncList = this.listKnightsId;	// 事前退避.
		this.listKnightsId = this.guardStriker2513();

		AreaName area;

		// 騎士団長の家屋の出し入れ. //
		HumanData leader = this.Leader;
		AreaName leaderHouse = AreaData.KnightLeaderHomes;
		if (null != leader)
		{
			// 同居人発生対応. //移動前の団長.
			if (null != syncList && 0 < syncList.Count)
			{
				// The old leader leaves the leader home only if he is a different person from a
				// different family who lives there now; a knight gets a knight home or the free
				// house, and anyone else gets the free house.
				HumanData prevLeader = syncList[0].Data;
				if (null != prevLeader	// LeaderHouse 移動.
					&& prevLeader.ManId != leader.ManId
					&& prevLeader.HomeArea.IsEqual(leaderHouse)
					&& prevLeader.FamilyId != leader.FamilyId
					)
				{
					if (HumanData.Group.Knight == prevLeader.Company)
						area = this.scanFreeHouse(false);
					else
						area = WorldData.FreeHouse;
					if (area.IsEnable())
						prevLeader.ChangeNewHouse(area, false);
				}
			}
			// 王夫婦は家屋を移動しない.
			if (false == this.testKingCouple(leader))
			{
				if (false == leader.HomeArea.IsEqual(leaderHouse))
					leader.ChangeNewHouse(leaderHouse, AreaData.TestEnableLeaderHouse(leader));
			}
		}

		// The rank counter advances for every entry, even dead ones, so each rank always matches
		// the list position.
		int rankSync = 0;
		foreach (ManID newer in this.listKnightsId)
		{
			int rank = rankSync++;
			if (null != newer.Data && newer.Data.IsLiving)
			{
				bool changeOldJob = true;
				// Only members not on the old roster leave their previous company. Strikers keep
				// their old job, and temple members keep it when the temple removal call returns
				// true.
				if (0 > syncList.FindIndex((ManID o) =>{ return o.Who == newer.Who; }))
				{
					switch (newer.Data.Company)
					{
						case HumanData.Group.Gunner:
							WorldData.Companys.Gunners.Kill(newer.Data);
							break;
						case HumanData.Group.Striker:
							WorldData.Companys.Strikers.Kill(newer.Data);
							changeOldJob = false;	// 護衛は兼任.
							break;
						case HumanData.Group.Temple:
							if (WorldData.Companys.Temples.Kill(newer.Data))
								changeOldJob = false;	// 最高司祭様は兼任.
							break;
						case HumanData.Group.Farmer:
							WorldData.Companys.Farmers.Kill(newer.Data);
							break;
						default:
							WorldData.Companys.School.Kill(newer.Data);
							break;
					}
				}
				this.initKnightInfo(newer.Data, rank);

				// Rank 0 was already moved into the leader home above. The king couple stays where
				// it is, and others move only if their home is neither a knight-type home nor the
				// leader home.
				if (0 < rank)
				{
					if (this.testKingCouple(newer.Data))
					{
						continue;
					}
					else if (AreaData.AreaType.Knight != AreaData.GetDiscountType(newer.Data.HomeArea) && false == newer.Data.HomeArea.IsEqual(leaderHouse))
					{
						// Members who keep an old job ask only for a knight home, so they may get
						// AreaName.unknown, and they pay for the move; the others may also get the
						// free house.
						area = this.scanFreeHouse(changeOldJob);
						this.payAndMove(newer.Data, area, true, changeOldJob);
					}
				}
			}
		}

		// Members of the old roster whose ID is missing from the new one.
		List<ManID> blackList = syncList.FindAll((ManID o) => { return this.listKnightsId.FindIndex((ManID f) => { return f.Who == o.Who; }) < 0; });
		foreach (ManID newer in blackList)
		{
			if (null != newer.Data && newer.Data.IsLiving)
			{
				// ブラックリストの者はクラス適性外.
				newer.Data.ChangeToPeople(false);
				// Only members living in a knight-type home are moved out, and they pay for the
				// free house.
				if (AreaData.AreaType.Knight == AreaData.GetDiscountType(newer.Data.HomeArea))
				{
					// A former knight who shares a home with a living family member who is still
					// in the Knight company keeps that home.
					if (this.testKnightFamily(newer.Data))
						continue;

					area = WorldData.FreeHouse;
					this.payAndMove(newer.Data, area, false, true);
				}
			}
		}

		// 騎士団長家屋の掃除処置実施.
		leader = this.Leader;
		leaderHouse = AreaData.KnightLeaderHomes;

		List<HumanData> expels  = new List<HumanData>();

		foreach (HumanData allMember in WorldData.Companys.DictHumans.Values)
		{
			if (WorldData.Companys.TestLeaderHouseExitFamily(allMember, leader, leaderHouse))
				expels.Add(allMember);
		}
		WorldData.Companys.ExpelLeaderHouse(expels, leaderHouse);
		expels = null;
	}

	/// <summary>
	/// Moves a non-player into an enabled house. He stays where he is when he lives in the king's
	/// home and the move is not independent or he or his husband is king, or when he lives in a
	/// residence and his husband is the player. With pay set, a positive price he cannot afford
	/// cancels the move.
	/// </summary>
	private void payAndMove(HumanData man, AreaName newHouse, bool independence, bool pay)
	{
		if (newHouse.IsEnable() && false == man.IsPlayer)
		{
			HumanData husband = man.GetHusband;

			switch (AreaData.GetHomeKeyword(man.HomeArea))
			{
				case AreaData.HomeCategory.Unique:
					if (man.HomeArea.IsEqual(AreaData.KingHomes))
					{
						if (false == independence || man.IsKing || (null != husband && husband.IsKing))
							return;	// 居座る.
					}
					break;
				case AreaData.HomeCategory.Residence:
					if (man.IsPlayer || (null != husband && husband.IsPlayer))
						return;	// 居座る.
					break;
			}

			if (pay)
			{
				int price = AreaData.HomePrice(newHouse, man);
				if (0 < price)
				{
					if (man.Money < price)
						return;
					man.AddMoney(-price);
				}
			}

			man.ChangeNewHouse(newHouse, independence);
		}
	}

	/// <summary>
	/// True when any living relative shares the target's home and is in the Knight company.
	/// </summary>
	private bool testKnightFamily(HumanData target)
	{
		foreach (uint family in target.Familys.ListFamilys)
		{
			HumanData checkMain = WorldData.FindLifeHuman(family);
			if (null != checkMain && target.HomeArea == checkMain.HomeArea && HumanData.Group.Knight == checkMain.Company)
				return true;
		}
		return false;
	}

	//Issue1749 推薦新規参加枠選出（A優先・B次点・C合致無しで都合で）.

	//素早さ適性の人A.
	private HumanData pickupAgility(List<HumanData> list)
	{
		// The pickup helpers each return the first match in list order, so after the age sort each
		// one picks the youngest match.
		foreach (HumanData filter in list)
		{
			if (filter.IsAgility)
				return filter;
		}
		return null;
	}

	//おうえん団の人B.
	private HumanData pickupRoyal(List<HumanData> list)
	{
		foreach (HumanData filter in list)
		{
			if (HumanData.Group.Royal == filter.Company)
				return filter;
		}
		return null;
	}

	//素早さが他の能力より高い人.
	private HumanData pickupSpeed(List<HumanData> list)
	{
		foreach (HumanData filter in list)
		{
			if (filter.AgilityNow > filter.StrengthNow && filter.AgilityNow > filter.SpiritNow)
				return filter;
		}
		return null;
	}

	// 斬属性候補.
	private HumanData pickupSlash(List<HumanData> list)
	{
		foreach (HumanData filter in list)
		{
			if (filter.WeaponAttribute == WeaponAttribute.Slash)
				return filter;
		}
		return null;
	}

	//自薦・他薦人数の件数取得.
	public static int ScanCountGoReceipt(ActionData.ActionCode receipt)
	{
		// Counts living adult NPCs showing the given receipt action. Entries already in the
		// king-choice contest are left out for ReceiptK, gunner candidates for ReceiptG, and any
		// other code counts nothing.
		int result = 0;
		if (null != WorldData.Companys)
		{
			Dictionary<uint, HumanData>.ValueCollection dic = WorldData.Companys.DictHumans.Values;
			if (null != dic)
			{
				foreach (HumanData man in dic)
				{
					if (man.IsLiving && man.IsAdult){
						if (false == man.IsPlayer) {
							if (man.ViewAction == receipt) {
								if (receipt == ActionData.ActionCode.ReceiptK) {		//応募者＋推薦=騎士団応募（choose）.
									if (WorldData.Companys.Knights.IsChoiceEntry(man)){	//既にエントリー済みは対象外.
										continue;
									}
								} else if (receipt == ActionData.ActionCode.ReceiptG) {	//応募者＋推薦=銃士団応募（募集中の者）.
									if (WorldData.Companys.Gunners.IsCandidate(man)) {
										continue;
									}
								} else {
									continue;
								}
								result++;
							}
						}
					}
				}
			}
		}
		return result;
	}
		
	//Issue1749 毎日トーナメント進行.
	public bool TestChooseLimitDaily()
	{
		// Tells whether NPC entries should be filled today. From the free slots it removes one for
		// the player when he could still enter (from day 2 on) and the applicants already counted,
		// then allows up to (day + 1) × 4 minus the filled slots. Example: limit 16, 10 free, day
		// 2, the player qualifies and one applicant is counted, which leaves 8 free and 8 filled;
		// 12 − 8 = 4 allowed, so 4 is kept and true is returned.
		TournamentData td = this.getTournamentData(Category.Choose);
		if (null != td)
		{
			int freeFighter = td.CountFreeFighter;
			if (0 < freeFighter)
			{
				// 決定戦の期間中が参照日となる.
				int toLogin = WorldData.SaveData.Today.ValueDay;	// 0～3.
				if (0 <= toLogin && toLogin < 4)
				{
					if (2 <= toLogin)
					{
						HumanData player = WorldData.PlayerData;	// プレイヤー枠を確保する.
						if (null != player && player.IsAdult && WorldData.Companys.Knights.IsApplicationQualification(player) && false == WorldData.Companys.Knights.IsChoiceEntry(player) && false == WorldData.Companys.Gunners.IsCandidate(player))
							--freeFighter;
					}

					freeFighter -= ScanCountGoReceipt(ActionData.ActionCode.ReceiptK);	//応募を取る.
					//Issue2074 団員は見てもらえなくなっていた為解消.
					if (0 < freeFighter)
					{
						int lackFighter = td.LimitMembers - freeFighter;
						int passFighter = (toLogin + 1) * 4;

						if (lackFighter < passFighter)
						{
							passFighter -= lackFighter;

							if (freeFighter > passFighter)
								freeFighter = passFighter;

							if (0 < freeFighter)
								return true;

						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Fills king-choice slots with qualifying NPCs. On the last day every free slot is filled;
	/// otherwise one slot is held back, counted applicants are removed, and the target is day × 4
	/// minus filled slots, or 0. Example: limit 16, 12 free, day 2, one applicant: 10 free and 6
	/// filled, so 8 − 6 = 2 NPCs are added.
	/// </summary>
	public void SetupChoiceEntryForNPC(bool young, bool lastDay)
	{
		TournamentData td = this.getTournamentData(Category.Choose);
		if (null != td)
		{
			int freeFighter = td.CountFreeFighter;
			if (lastDay)
			{
				// 本日募集枠数の処理は無し.
			}
			else if (0 < freeFighter)
			{
				--freeFighter;
				freeFighter -= ScanCountGoReceipt(ActionData.ActionCode.ReceiptK);		//応募を取る.
				//Issue2074 既にその日の受付が終了している場合は、空きが無くとも最低人数だけ埋める.
				if (0 < freeFighter)
				{
					// 決定戦の期間中が参照日となる.
					int lackFighter = td.LimitMembers - freeFighter;
					int passFighter = WorldData.SaveData.Today.ValueDay * 4;

					if (passFighter > lackFighter)
					{
						freeFighter = passFighter - lackFighter;
					}
					else
					{
						freeFighter = 0;
					}
				}
			}

			if (0 < freeFighter)
			{
				List<HumanData> filters = new List<HumanData>();
				{
					foreach (HumanData allData in WorldData.Companys.DictHumans.Values)
					{
						if (allData.IsLiving && false == allData.IsPlayer && false == allData.IsEnemyPvP	// PVP敵はスキップ
							&& this.IsApplicationQualification(allData) && false == this.IsChoiceEntry(allData))
						{
							if (young)
							{
								if (false == allData.Profile.IsYoung)
									continue;
							}
							filters.Add(allData);
						}
					}
				}

				if (0 < filters.Count)
				{
					this.changed = true;

					// Sorted by descending BirthDay value, so filters[0] holds the largest value.
					if (2 <= filters.Count)
					{
						//Issue1387 推薦人を拾った際に下位年齢を優先する.
						//逆順にソートしています.
						filters.Sort((HumanData x, HumanData y) =>
						{
							return y.BirthDay.Value - x.BirthDay.Value;
						});
					}

					//Issue1749 推薦新規参加枠選出（A優先・B次点・C合致無しで都合で）.
					while (0 < freeFighter && 0 < filters.Count)
					{
						HumanData person = null;

						// A優先で並びをかける.
						if (null == person)
						{
							person = this.pickupAgility(filters);
							if (null == person)
							{
								// B次点で並び替えた.
								person = this.pickupRoyal(filters);
								if (null == person)
								{
									person = this.pickupSpeed(filters);
									if (null == person)
									{
										// C斬属性.
										person = this.pickupSlash(filters);
										if (null == person)
										{
											// D都合で最若年層でとりあえず新規参加枠確保.
											person = filters[0];
										}
									}
								}
							}
						}

						// A failed entry ends the loop instead of trying the next candidate, so
						// one person who cannot be entered stops the whole fill.
						if (null != person && this.addAutoEntryChoice5th(person))
						{
							freeFighter--;
							filters.Remove(person);
						}
						else
						{
							break;
						}
					}
				}
			}
		}
	}
	#endregion
	#endregion
	#endregion

	#region ダイエットメンバー通知.
	// トーナメント要素その２.

	public List<HumanData> ChivalricFighters { get { TournamentData td = this.getTournamentData(Category.Chivalric); return (null != td) ? td.LifeFighters(false) : null; } }
	/// <summary>
	/// Living fighters of the king-choice contest, or null when its record is missing.
	/// </summary>
	public List<HumanData> ChooseFighters { get { TournamentData td = this.getTournamentData(Category.Choose); return (null != td) ? td.LifeFighters(false) : null; } }
	/// <summary>
	/// Copies the roster's data in rank order, leaving out entries without data.
	/// </summary>
	public List<HumanData> ListKnights
	{
		get
		{
			List<HumanData> knights = new List<HumanData>();
			if (null != this.listKnightsId)
			{
				foreach (ManID id in this.listKnightsId)
				{
					if (null != id.Data)
						knights.Add(id.Data);
				}
			}
			return knights;
		}
	}

	#region 騎士団伝令
	// ダイエットメンバーから推薦者を算出する.
	// null は存在しない場合.
	public HumanData ScanDeputy(List<HumanData> disables)
	{
		// Picks the deputy from the current roster during a DD cup year, or on day 0 after it.
		// Outside those times, on day 0 or day 29 the next list is used instead. It returns the
		// first living non-king who is not in disables, or null.
		if (null != this.listKnightsId && 0 < this.listKnightsId.Count)
		{
			List<ManID> order = null;

			if (WorldData.SaveData.Today.IsDDCupYear || (WorldData.SaveData.Today.IsDDCupAfter && 0 == WorldData.SaveData.Today.ValueDay))
			{
				// 現在の騎士団から推挙する対応. //
				//NOP
			}
			else
			{
				bool haveSundayToday = (WorldData.SaveData.Today.ValueDay == 0);
				bool haveSundayTomorrow = (WorldData.SaveData.Today.ValueDay == 29);

				if (haveSundayToday || haveSundayTomorrow)
					order = this.GetNextList();
			}

			if (null == order)
				order = this.listKnightsId;

			foreach (ManID man in order)
			{
				if (null != man && null != man.Data && man.Data.IsLiving && false == man.Data.IsKing)
				{
					if (null != disables && 0 < disables.Count && 0 <= disables.FindIndex((HumanData d) =>{ return d.ManId == man.Data.ManId; }))
						continue;

					return man.Data;
				}
			}
		}
		return null;
	}
	#endregion

	#region 騎士団: 給料管理
	/// <summary>
	/// Pays the wage and returns it. The rank group sets the job-point weight, the explore-point
	/// weight and the base amount. Example: group A with job points 100 and explore points 50 gives
	/// 100 × 1.0 + 50 × 8 + 20000 = 20500. The fraction is cut off by the int cast, and only a
	/// positive amount is paid, though any amount is returned.
	/// </summary>
	public int CalcPayroll(HumanData man)
	{
		float weigh = 0f;
		float weighTimer = 0f;
		int basic = 0;
		switch ((FusionRank)man.RankGroup)
		{
			case FusionRank.A:
				weigh = 1.0f;
				weighTimer = 8f;
				basic = 20000;
				break;
			case FusionRank.B:
				weigh = 1.1f;
				weighTimer = 6f;
				basic = 15000;
				break;
			default:
				weigh = 1.2f;
				weighTimer = 4f;
				basic = 10000;
				break;
		}
		int leather = (int)(man.JobPoint.Local * weigh + man.ExplorePoint.Local * weighTimer + basic);
		if (0 < leather)
			man.AddMoney(leather);

		return leather;
	}
	#endregion
	#endregion

	#region Utility
	// デバッグ用.
	public bool SetWinner(Category cat, HumanData win)
	{
		// Forces a winner, then gives the same day-22 rewards as SilentBattle, using the given
		// winner as champion.
		TournamentData td = this.getTournamentData(cat);
		if (null != td)
		{
			this.changed = true;
			bool debugSuccess = td.SetWinner(win);

			if (22 == WorldData.SaveData.Today.ValueDay)
			{
				HumanData second = this.GetTournamentSecond(cat);
				switch (cat)
				{
					case Category.Choose:
						this.UpdateNextSwordMark();
						WorldData.Companys.Distribution(win, MasterDistribution.CategoryIDs.KnightsChooseChamp);
						WorldData.Companys.Distribution(second, MasterDistribution.CategoryIDs.KnightsChooseSecond);
						break;
					case Category.Chivalric:
						win.SetTitles(HumanData.Titles.MasterSword);
						WorldData.Companys.Distribution(win, MasterDistribution.CategoryIDs.KnightsChivalricChamp);
						WorldData.Companys.Distribution(second, MasterDistribution.CategoryIDs.KnightsChivalricSecond);
						break;
				}
			}

			return debugSuccess;
		}
		return false;
	}

	#endregion
	#region Save Load
	/// <summary>
	/// A missing or empty array writes a count of 0, which the loading constructor reads back as a
	/// null array; the field order here must match that constructor.
	/// </summary>
	public void Save5792()
	{
		if (null != this.tournamentDatas && 0 < this.tournamentDatas.Length)
		{
			SaveManager.Write((byte)this.tournamentDatas.Length);
			for (int i = 0; i < this.tournamentDatas.Length; ++i)
				this.tournamentDatas[i].Save5792();
		}
		else
			SaveManager.Write((byte)0);

		SaveManager.Write(this.listKnightsId);
		SaveManager.Write(this.cacheNextList);
	}

	/// <summary>
	/// Loading goes through the protected constructor, whose bool argument only selects that
	/// overload.
	/// </summary>
	public static CompanyKnight Load5792(){ return new CompanyKnight(true); }
	#endregion
}
