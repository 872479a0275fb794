/*
 * Records a round-robin league of up to four fighters, kept by id; the pairs table schedules six
 * matches so each fighter meets every other once. GetMatch turns a day into a match number,
 * SetWinner records each result once and updates both fighters' win and loss counts, and Standings
 * ranks the living fighters. Save5792 and Load5792 write and read the state in a fixed order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 総当たりリーグ戦（4人・6試合、1日おきに1試合）
/// </summary>
[Serializable]
public class LeagueData
{
	public enum Matches
	{
		Unknown = 0,
		Match1, Match2, Match3, Match4, Match5, Match6,
	}

	/// <summary>第1試合の日</summary>
	public const int FirstDay = 10;
	/// <summary>試合の間隔（日）</summary>
	public const int Interval = 2;
	public const int LimitFighters = 4;

	/// <summary>
	/// Rows are matches 1 to 6; columns are the left and right fighter indices into fighters.
	/// </summary>
	private static readonly int[,] pairs = { { 0, 1 }, { 2, 3 }, { 0, 2 }, { 1, 3 }, { 0, 3 }, { 1, 2 } };
	private const int countMatches = 6;

	private List<uint> fighters;
	private uint[] winners;
	private bool[] finished;

	public LeagueData(List<HumanData> entries)
	{
		fighters = new List<uint>();
		foreach (var man in entries) {
			// Only the first four entries are kept and marked as entered; later ones are ignored.
			if (fighters.Count < LimitFighters) {
				fighters.Add(man.ManId);
				man.MatchEntry();
			}
		}
		winners = new uint[countMatches];
		finished = new bool[countMatches];
	}

	public static Matches GetMatch(int day)
	{
		// Example: day 10 gives Match1, day 14 Match3 and day 20 Match6. Day 11 (odd offset) and
		// day 22 (a seventh slot) give Unknown.
		int ofs = day - FirstDay;
		if (ofs >= 0 && ofs % Interval == 0 && ofs / Interval < countMatches) {
			return (Matches)(ofs / Interval + 1);
		}
		return Matches.Unknown;
	}

	/// <summary>
	/// Ids whose person is no longer found are dropped, so the list can be shorter than the stored
	/// ids.
	/// </summary>
	public List<HumanData> Fighters {
		get {
			var list = new List<HumanData>();
			foreach (uint id in fighters) {
				HumanData man = WorldData.FindHuman(id);
				if (man != null) {
					list.Add(man);
				}
			}
			return list;
		}
	}

	public HumanData GetFighter(Matches m, bool left)
	{
		if (m == Matches.Unknown) {
			return null;
		}
		int idx = pairs[(int)m - 1, left ? 0 : 1];
		// With fewer than four fighters some pairs lack a fighter, and null is returned.
		return idx < fighters.Count ? WorldData.FindHuman(fighters[idx]) : null;
	}

	public bool IsFinished(Matches m)
	{
		return m != Matches.Unknown && finished[(int)m - 1];
	}

	public HumanData GetWinner(Matches m)
	{
		return IsFinished(m) ? WorldData.FindHuman(winners[(int)m - 1]) : null;
	}

	public bool IsAllFinished {
		get {
			foreach (bool f in finished) {
				if (!f) {
					return false;
				}
			}
			return true;
		}
	}

	/// <summary>勝敗を記録（win が null なら両者不在）</summary>
	public bool SetWinner(Matches m, HumanData win)
	{
		// A match is decided only once; a second call returns false.
		if (m == Matches.Unknown || finished[(int)m - 1]) {
			return false;
		}
		HumanData l = GetFighter(m, true);
		HumanData r = GetFighter(m, false);
		// A winner must be one of the two fighters; null records the match as finished with id 0.
		if (win != null && (l == null || win.ManId != l.ManId) && (r == null || win.ManId != r.ManId)) {
			return false;
		}
		finished[(int)m - 1] = true;
		winners[(int)m - 1] = (win != null) ? win.ManId : 0;
		// Win and loss counts change only when both fighters exist.
		if (win != null && l != null && r != null) {
			win.IncWin();
			(win.ManId == l.ManId ? r : l).IncLose();
		}
		return true;
	}

	private int countWin(uint id)
	{
		int n = 0;
		for (int i = 0; i < countMatches; ++i) {
			if (finished[i] && winners[i] == id) {
				++n;
			}
		}
		return n;
	}

	/// <summary>勝ち数順（同数なら勝ち点）</summary>
	public List<HumanData> Standings {
		get {
			var list = Fighters.FindAll(h => h.IsLiving);
			// Sorts by wins in this league, most first, then by LeagueWinPoint; fighters no longer
			// living are left out.
			list.Sort((x, y) => {
				int d = countWin(y.ManId) - countWin(x.ManId);
				return d != 0 ? d : y.LeagueWinPoint - x.LeagueWinPoint;
			});
			return list;
		}
	}

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(fighters);
		SaveManager.Write(winners);
		for (int i = 0; i < countMatches; ++i) {
			SaveManager.Write(finished[i]);
		}
	}

	/// <summary>
	/// Reads in the same order Save5792 writes: fighters, winners, then one flag per match. The
	/// constructor with an empty list allocates the flag array that the loop fills.
	/// </summary>
	public static LeagueData Load5792()
	{
		var ld = new LeagueData(new List<HumanData>());
		ld.fighters = SaveManager.ReadListUInt() ?? new List<uint>();
		ld.winners = SaveManager.ReadArrayUInt();
		for (int i = 0; i < countMatches; ++i) {
			ld.finished[i] = SaveManager.ReadBool();
		}
		return ld;
	}
	#endregion
}
