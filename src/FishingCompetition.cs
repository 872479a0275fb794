/*
 * Keeps one best catch per human, sorted heaviest first. After Prize has run, the board is frozen
 * and no further entries are taken. Prize hands the distribution categories to the first three
 * living entries and gives the top one the fish master title. Save5792 and Load5792 must write and
 * read the same field order: the prized flag, a ushort count, then one who/weight pair per entry.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 釣り大会（収穫祭の日）：一番重い一匹の順位と表彰
/// </summary>
[Serializable]
public class FishingCompetition
{
	[Serializable]
	public class FishInfo
	{
		/// <summary>
		/// Holds the human through ManID. Human resolves the data from it when read and can be null
		/// if the id no longer resolves.
		/// </summary>
		private ManID man;
		private int weight;

		public FishInfo(HumanData human, int weight)
		{
			man = new ManID(human);
			this.weight = weight;
		}

		internal FishInfo(uint who, int weight)
		{
			man = new ManID(who);
			this.weight = weight;
		}

		public HumanData Human { get { return man.Data; } }
		public uint Who { get { return man.Who; } }
		public int Weight { get { return weight; } }
	}

	private List<FishInfo> ranking;
	private bool prized;

	public FishingCompetition()
	{
		ranking = new List<FishInfo>();
		prized = false;
	}

	/// <summary>重い順</summary>
	public List<FishInfo> FishRanking { get { return ranking; } }

	/// <summary>一人一記録（重い方を残す）</summary>
	public void UpdateRank(HumanData man, int weight)
	{
		// Weights of zero or less, and any update once prizes are given, are ignored.
		if (man == null || weight <= 0 || prized) {
			return;
		}
		int idx = ranking.FindIndex(f => f.Who == man.ManId);
		if (idx >= 0) {
			// An equal or lighter catch keeps the old record. A heavier one replaces it, so each
			// human has at most one entry.
			if (ranking[idx].Weight >= weight) {
				return;
			}
			ranking.RemoveAt(idx);
		}
		ranking.Add(new FishInfo(man, weight));
		// The comparison sorts descending by weight; for example, entries of 3, 7 and 5 end up
		// ordered 7, 5, 3.
		ranking.Sort((x, y) => y.Weight - x.Weight);
	}

	/// <summary>上位三人に賞品、優勝者はフィッシングマスター</summary>
	public void Prize()
	{
		if (prized) {
			return;
		}
		// Set before handing out prizes, which also stops later UpdateRank calls from changing the
		// finished board.
		prized = true;
		MasterDistribution.CategoryIDs[] prizes = {
			MasterDistribution.CategoryIDs.FishingChamp,
			MasterDistribution.CategoryIDs.FishingSecond,
			MasterDistribution.CategoryIDs.FishingThird,
		};
		int rank = 0;
		foreach (FishInfo f in ranking) {
			HumanData man = f.Human;
			// Missing or dead entries are skipped without using up a place. If the heaviest is
			// dead, the second entry gets the champion prize and the title.
			if (man == null || !man.IsLiving) {
				continue;
			}
			if (rank == 0) {
				man.SetTitles(HumanData.Titles.FishMaster);
			}
			WorldData.Companys.Distribution(man, prizes[rank]);
			if (++rank >= prizes.Length) {
				break;
			}
		}
	}

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(prized);
		SaveManager.Write((ushort)ranking.Count);
		foreach (FishInfo f in ranking) {
			SaveManager.Write(f.Who);
			SaveManager.Write(f.Weight);
		}
	}

	public static FishingCompetition Load5792()
	{
		var fc = new FishingCompetition();
		fc.prized = SaveManager.ReadBool();
		int num = SaveManager.ReadUShort();
		for (int i = 0; i < num; ++i) {
			uint who = SaveManager.ReadUInt();
			int weight = SaveManager.ReadInt();
			// The saved order is kept as is. It is already heaviest first, because UpdateRank
			// re-sorts on every change.
			fc.ranking.Add(new FishInfo(who, weight));
		}
		return fc;
	}
	#endregion
}
