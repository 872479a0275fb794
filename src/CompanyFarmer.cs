/*
 * Keeps the farmers' roster as a list of ids whose order is the rank order, so position i in the
 * living list matches Rank i and the first entry is the leader. SortFarm rebuilds the roster from
 * farmers and townspeople by job points. SetupNewYear drops gaps and renumbers ranks, and Kill
 * removes one id. Every change raises the changed flag, which only Load5792 clears.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 農家：職業ポイント順の順位（団長・A・B・C）と、収穫祭の店番
/// </summary>
[Serializable]
public class CompanyFarmer
{
	/// <summary>団長と副官（順位 1～2）の枠</summary>
	public const int CountArank = 3;
	/// <summary>管理人の枠</summary>
	public const int CountBrank = 4;
	/// <summary>監督の枠</summary>
	public const int CountCrank = 8;

	/// <summary>
	/// This field is not serialized; the constructor sets it true and Load5792 sets it false after
	/// reading.
	/// </summary>
	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<ManID> members;

	public CompanyFarmer()
	{
		changed = true;
		members = new List<ManID>();
	}

	/// <summary>
	/// Resolves ids in roster order and skips anyone missing, dead or no longer in the Farmer
	/// group, so indexes here can differ from the stored list.
	/// </summary>
	public List<HumanData> AllMembers {
		get {
			var res = new List<HumanData>();
			foreach (ManID id in members) {
				HumanData man = id.Data;
				if (man != null && man.IsLiving && man.Company == HumanData.Group.Farmer) {
					res.Add(man);
				}
			}
			return res;
		}
	}

	private HumanData leader {
		get {
			var list = AllMembers;
			return list.Count > 0 ? list[0] : null;
		}
	}

	public bool IsLeaderPC {
		get {
			HumanData man = leader;
			return man != null && man.IsPlayer;
		}
	}

	public HumanData EventLifeLeader(ScheduleSystem.EventLabel curEvt) { return CompanyData.ScanLifeLeader(AllMembers, curEvt); }

	public HumanData DietMember { get { return CompanyData.ScanDietMember(AllMembers); } }

	/// <summary>収穫祭の店番（副官の筆頭、いなければ団長）</summary>
	public HumanData ShopMan {
		get {
			HumanData res = null;
			// People in critical condition or with a baby are skipped. The first eligible person
			// is kept as a fallback, and the first FarmerSubLeader found replaces it and ends the
			// scan. For example, a leader followed by a sub-leader gives the sub-leader.
			foreach (HumanData man in AllMembers) {
				if (man.IsCriticalCondition || man.IsHaveBaby) {
					continue;
				}
				if (res == null || man.CurrentJob == JobTitle.Index.FarmerSubLeader) {
					res = man;
					if (man.CurrentJob == JobTitle.Index.FarmerSubLeader) {
						break;
					}
				}
			}
			return res;
		}
	}

	public bool IsShopMan(uint manId)
	{
		HumanData man = ShopMan;
		return man != null && man.ManId == manId;
	}

	public void Kill(HumanData man)
	{
		if (man != null && members.RemoveAll(m => m.Who == man.ManId) > 0) {
			changed = true;
		}
	}

	/// <summary>27日：農業の法があれば農家に手当（プレイヤーが受け取った額を返す）</summary>
	public int FarmerSupportGold()
	{
		// Every adult farmer not flagged IsEnemyPvP gets the same amount. The return is that
		// amount only if the player was among them; otherwise it is 0.
		int reward = WorldData.SaveData.IsEmphasisFarm ? 5000 : 2500;
		bool player = false;
		foreach (HumanData man in AllMembers) {
			if (man.IsAdult && !man.IsEnemyPvP) {
				man.AddMoney(reward);
				player |= man.IsPlayer;
			}
		}
		return player ? reward : 0;
	}

	/// <summary>新年：欠けた人を除いて順位を詰める</summary>
	public void SetupNewYear()
	{
		changed = true;
		members.RemoveAll(m => m.Data == null || !m.Data.IsLiving || m.Data.Company != HumanData.Group.Farmer);
		var list = AllMembers;
		// Closes the gaps left by the removal, so ranks 0, 2, 3 become 0, 1, 2. ChangeToFarmer
		// runs only where the rank differs.
		for (int i = 0; i < list.Count; ++i) {
			if (list[i].Rank != i) {
				list[i].ChangeToFarmer(i);
			}
		}
	}

	/// <summary>28日：農家と町人を職業ポイント順に並べて次の年の農家を決める（騎士になる人は除く）</summary>
	public void SortFarm(List<ManID> knights)
	{
		changed = true;
		var pool = new List<HumanData>();
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (!man.IsLiving || !man.IsAdult || man.IsEnemyPvP || man.IsKing) {
				continue;
			}
			if (man.Company == HumanData.Group.Farmer || (man.Company == HumanData.Group.People && man.JobPointLocal > 0)) {
				pool.Add(man);
			}
		}
		if (knights != null) {
			pool.RemoveAll(m => knights.FindIndex(k => k.Who == m.ManId) >= 0);
		}
		// Sorts by job points, highest first. Pool positions 0 to 14 (3 + 4 + 8) become farmers at
		// that rank, and farmers further down return to being townspeople.
		pool.Sort((x, y) => y.JobPointLocal - x.JobPointLocal);

		int limit = CountArank + CountBrank + CountCrank;
		members = new List<ManID>();
		for (int i = 0; i < pool.Count; ++i) {
			HumanData man = pool[i];
			if (i < limit) {
				members.Add(new ManID(man));
				man.ChangeToFarmer(i);
			} else if (man.Company == HumanData.Group.Farmer) {
				man.ChangeToPeople(false);
			}
		}
	}

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(members);
	}

	public static CompanyFarmer Load5792()
	{
		var cf = new CompanyFarmer();
		cf.members = SaveManager.ReadListManID() ?? new List<ManID>();
		cf.changed = false;
		return cf;
	}
	#endregion
}
