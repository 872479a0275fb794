/*
 * Runs a popularity vote among up to four single young men and four single young women. Initialyze
 * picks the candidates, the Inc methods add votes by list index, top finds the leader of each
 * list, and Congraturations hands out prizes once. Every change raises the unserialized changed
 * flag and loading clears it. The save writes males, then females, then the prize flag.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ENA-CON（20日のミスター・ミス選び）：候補は独身の若者の男女四人ずつ、票の多い人が一位
/// </summary>
[Serializable]
public class EnaConData
{
	[Serializable]
	public class EnaInfo
	{
		private ManID man;
		private int point;

		public EnaInfo(HumanData human)
		{
			man = new ManID(human);
			point = 0;
		}

		internal EnaInfo(uint who, int point)
		{
			man = new ManID(who);
			this.point = point;
		}

		public HumanData Human { get { return man.Data; } }
		public uint Who { get { return man.Who; } }

		/// <summary>得票数</summary>
		public int Point { get { return point; } }

		public void Inc() { ++point; }
	}

	private const int limitMembers = 4;

	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<EnaInfo> males;
	private List<EnaInfo> females;
	private bool congraturated;

	public EnaConData()
	{
		changed = true;
		males = new List<EnaInfo>();
		females = new List<EnaInfo>();
		congraturated = false;
	}

	/// <summary>候補を選ぶ（候補がいれば真）</summary>
	public bool Initialyze()
	{
		var ms = new List<HumanData>();
		var fs = new List<HumanData>();
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			// Eligible people must be living, adult, single and young, not marked IsEnemyPvP and
			// not in critical condition; they are then split by IsMale.
			if (man.IsLiving && man.IsAdult && man.IsSingle && man.IsYoung && !man.IsEnemyPvP && !man.IsCriticalCondition) {
				(man.IsMale ? ms : fs).Add(man);
			}
		}
		// Sorts by ListFriendsCount, highest first. List.Sort is not stable, so the order of equal
		// counts is not fixed, and that order decides who is cut at the limit.
		Comparison<HumanData> popular = (x, y) => y.ListFriendsCount - x.ListFriendsCount;
		ms.Sort(popular);
		fs.Sort(popular);
		// Keeps at most four from the front; with two eligible people, both are kept.
		males = ms.GetRange(0, Math.Min(limitMembers, ms.Count)).ConvertAll(h => new EnaInfo(h));
		females = fs.GetRange(0, Math.Min(limitMembers, fs.Count)).ConvertAll(h => new EnaInfo(h));
		congraturated = false;
		changed = true;
		return males.Count > 0 || females.Count > 0;
	}

	private static List<HumanData> humans(List<EnaInfo> list)
	{
		var res = new List<HumanData>();
		foreach (EnaInfo e in list) {
			// Entries whose Human is null are left out here, while GetMemberMale and IncMemberMale
			// index the unfiltered lists.
			HumanData man = e.Human;
			if (man != null) {
				res.Add(man);
			}
		}
		return res;
	}

	public List<HumanData> ListMale { get { return humans(males); } }
	public List<HumanData> ListFemale { get { return humans(females); } }

	private static HumanData get(List<EnaInfo> list, int index) { return (0 <= index && index < list.Count) ? list[index].Human : null; }

	public HumanData GetMemberMale(int index) { return get(males, index); }
	public HumanData GetMemberFemale(int index) { return get(females, index); }

	private void inc(List<EnaInfo> list, int index)
	{
		// Out-of-range indexes are ignored and leave changed unset.
		if (0 <= index && index < list.Count) {
			list[index].Inc();
			changed = true;
		}
	}

	public void IncMemberMale(int index) { inc(males, index); }
	public void IncMemberFemale(int index) { inc(females, index); }

	private static EnaInfo top(List<EnaInfo> list)
	{
		EnaInfo res = null;
		foreach (EnaInfo e in list) {
			// A winner needs at least one vote, and ties keep the earlier entry because the
			// comparison is strict. Points 3, 5, 5, 0 pick the second entry; all zero gives null.
			if (e.Point > 0 && (res == null || e.Point > res.Point)) {
				res = e;
			}
		}
		return res;
	}

	public EnaInfo TopMemberMale { get { return top(males); } }
	public EnaInfo TopMemberFemale { get { return top(females); } }

	/// <summary>投票締め切り：一位に優勝賞品、ほかの候補に参加賞</summary>
	public void Congraturations()
	{
		// The flag makes this run once per contest; Initialyze clears it.
		if (congraturated) {
			return;
		}
		congraturated = true;
		changed = true;
		foreach (var list in new List<EnaInfo>[] { males, females }) {
			EnaInfo champ = top(list);
			foreach (EnaInfo e in list) {
				HumanData man = e.Human;
				if (man != null && man.IsLiving) {
					// When no one has votes, champ is null and every living candidate gets the
					// member prize; dead candidates get nothing.
					WorldData.Companys.Distribution(man, (e == champ) ? MasterDistribution.CategoryIDs.EnaConChamp : MasterDistribution.CategoryIDs.EnaConMember);
				}
			}
		}
	}

	#region // 5792
	private static void save(List<EnaInfo> list)
	{
		// The count is written as a byte, which is enough for the four-person limit; load reads it
		// back the same way.
		SaveManager.Write((byte)list.Count);
		foreach (EnaInfo e in list) {
			SaveManager.Write(e.Who);
			SaveManager.Write(e.Point);
		}
	}

	private static List<EnaInfo> load()
	{
		var list = new List<EnaInfo>();
		int num = SaveManager.ReadByte();
		for (int i = 0; i < num; ++i) {
			uint who = SaveManager.ReadUInt();
			list.Add(new EnaInfo(who, SaveManager.ReadInt()));
		}
		return list;
	}

	public void Save5792()
	{
		save(males);
		save(females);
		SaveManager.Write(congraturated);
	}

	public static EnaConData Load5792()
	{
		var ed = new EnaConData();
		ed.males = load();
		ed.females = load();
		ed.congraturated = SaveManager.ReadBool();
		ed.changed = false;
		return ed;
	}
	#endregion
}
