/*
 * Runs a 16-entrant single-elimination bracket with one game a day: games 0 to 7 are the first
 * round, 8 to 11 the second, 12 and 13 the semifinals and 14 the final, and game g is played on
 * day firstDay + g. Entries are taken until the bracket is fixed, which happens lazily on or after
 * the first day when a fighter or result is asked for, with living entrants seeded by win points.
 * Empty slots become byes that settle upward through the tree, and each decided game triggers
 * settlement of the game it feeds.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 16人勝ち抜きトーナメント（1日1試合、1回戦8試合・2回戦4試合・準決勝2試合・決勝）
/// </summary>
[Serializable]
public class TournamentData
{
	public enum Index
	{
		Unknown = 0,
		First1, First2, First3, First4, First5, First6, First7, First8,
		Second1, Second2, Second3, Second4,
		Semifinal1, Semifinal2,
		Final,
	}

	/// <summary>騎士の大会の初日（決勝は22日）</summary>
	public const int KnightFirstDay = 8;

	private const int limitMembers = 16;
	private const int countGames = limitMembers - 1;
	/// <summary>
	/// Index of each round's first game in winners and finished; round r covers games from
	/// roundOffsets[r] up to the next offset.
	/// </summary>
	private static readonly int[] roundOffsets = { 0, 8, 12, 14 };
	// シード順の配置（シード1,2が決勝まで当たらない）
	private static readonly int[] seedPositions = { 0, 15, 8, 7, 4, 11, 12, 3, 2, 13, 10, 5, 6, 9, 14, 1 };

	private int firstDay;
	private List<uint> entries;
	/// <summary>
	/// Null until fixBracket runs; then its 16 entries hold ManIds by bracket position, 0 for an
	/// empty slot.
	/// </summary>
	private uint[] slots;
	/// <summary>
	/// Indexed by game number; a finished game with winner 0 means nobody advanced from it.
	/// </summary>
	private uint[] winners;
	private bool[] finished;

	public TournamentData() : this(KnightFirstDay)
	{
	}

	public TournamentData(int firstDay)
	{
		this.firstDay = firstDay;
		entries = new List<uint>();
		slots = null;
		winners = new uint[countGames];
		finished = new bool[countGames];
	}

	public int LimitMembers { get { return limitMembers; } }

	public int CountFreeFighter { get { return (slots == null) ? limitMembers - entries.Count : 0; } }

	public bool IsEntry(HumanData man)
	{
		return man != null && entries.Contains(man.ManId);
	}

	public bool AddEntry(HumanData man)
	{
		if (man != null && slots == null && entries.Count < limitMembers && !entries.Contains(man.ManId)) {
			entries.Add(man.ManId);
			man.MatchEntry();
			return true;
		}
		return false;
	}

	/// <summary>生きている出場者（sort: 勝ち上がった順）</summary>
	public List<HumanData> LifeFighters(bool sort)
	{
		var list = new List<HumanData>();
		foreach (uint id in entries) {
			HumanData man = WorldData.FindHuman(id);
			if (man != null && man.IsLiving) {
				list.Add(man);
			}
		}
		if (sort) {
			// Fighters who won later games rank first: progress is one more than the highest game
			// index won, so the champion has 15 and a fighter with no wins has 0.
			list.Sort((x, y) => progress(y.ManId) - progress(x.ManId));
		}
		return list;
	}

	private int progress(uint id)
	{
		int res = 0;
		for (int i = 0; i < countGames; ++i) {
			if (winners[i] == id) {
				res = i + 1;
			}
		}
		return res;
	}

	#region 日程
	public Index GetGameData(int day)
	{
		int ofs = day - firstDay;
		// E.g. with firstDay 8, day 8 is First1, day 22 is Final, and days before 8 or after 22
		// give Unknown.
		return (0 <= ofs && ofs < countGames) ? (Index)(ofs + 1) : Index.Unknown;
	}

	public Index TodayGame { get { return GetGameData(WorldData.SaveData.Today.ValueDay); } }

	private int round(int game)
	{
		int r = 0;
		while (r + 1 < roundOffsets.Length && game >= roundOffsets[r + 1]) {
			++r;
		}
		return r;
	}

	/// <summary>対戦者のID（未定・不在は0）</summary>
	private void getPair(int game, out uint left, out uint right)
	{
		left = right = 0;
		if (slots == null || game < 0 || game >= countGames) {
			return;
		}
		int r = round(game);
		// Later rounds pair the winners of two adjacent games below: game 9 (round 1, k 1) pairs
		// the winners of games 2 and 3.
		int k = game - roundOffsets[r];
		if (r == 0) {
			left = slots[k * 2];
			right = slots[k * 2 + 1];
		} else {
			int child = roundOffsets[r - 1] + k * 2;
			left = winners[child];
			right = winners[child + 1];
		}
	}

	private HumanData fighter(Index index, bool left)
	{
		if (index == Index.Unknown) {
			return null;
		}
		fixBracket();
		uint l, r;
		getPair((int)index - 1, out l, out r);
		return WorldData.FindHuman(left ? l : r);
	}

	public HumanData TodayLeft { get { return fighter(TodayGame, true); } }
	public HumanData TodayRight { get { return fighter(TodayGame, false); } }
	public HumanData TodayWinner {
		get {
			Index idx = TodayGame;
			return (idx != Index.Unknown && finished[(int)idx - 1]) ? WorldData.FindHuman(winners[(int)idx - 1]) : null;
		}
	}

	private Index tomorrowGame { get { return GetGameData(WorldData.SaveData.Today.ValueDay + 1); } }
	public HumanData TomorrowLeft { get { return fighter(tomorrowGame, true); } }
	public HumanData TomorrowRight { get { return fighter(tomorrowGame, false); } }

	public HumanData TournamentWinner {
		get { return finished[countGames - 1] ? WorldData.FindHuman(winners[countGames - 1]) : null; }
	}

	public HumanData TournamentSecond {
		get {
			if (!finished[countGames - 1]) {
				return null;
			}
			uint l, r;
			getPair(countGames - 1, out l, out r);
			return WorldData.FindHuman(winners[countGames - 1] == l ? r : l);
		}
	}

	public List<HumanData> GetPairFighter(int day)
	{
		var list = new List<HumanData>();
		Index idx = GetGameData(day);
		HumanData l = fighter(idx, true);
		HumanData r = fighter(idx, false);
		if (l != null) {
			list.Add(l);
		}
		if (r != null) {
			list.Add(r);
		}
		return list;
	}

	public MatchData.MatchInfo GetMatchInfo(Index index)
	{
		return (index != Index.Unknown) ? new MatchData.MatchInfo(fighter(index, true), fighter(index, false)) : null;
	}
	#endregion

	#region 組み合わせ・勝敗
	/// <summary>初戦の日に組み合わせを決める。空き枠の相手はシード</summary>
	private void fixBracket()
	{
		if (slots != null || WorldData.SaveData.Today.ValueDay < firstDay) {
			return;
		}
		var list = LifeFighters(false);
		// Sorted by TournamentWinPointForChoose, highest first; with fewer than 16 living entrants
		// the last seed positions stay 0 and become byes for the top seeds.
		list.Sort((x, y) => y.TournamentWinPointForChoose - x.TournamentWinPointForChoose);
		slots = new uint[limitMembers];
		for (int i = 0; i < list.Count && i < limitMembers; ++i) {
			slots[seedPositions[i]] = list[i].ManId;
		}
		for (int g = 0; g < countGames; ++g) {
			settleBye(g);
		}
	}

	/// <summary>相手のいない試合は不戦勝</summary>
	private void settleBye(int game)
	{
		uint l, r;
		getPair(game, out l, out r);
		if (finished[game] || (l != 0 && r != 0)) {
			return;
		}
		// A later-round game becomes a bye only after both games feeding it are finished, so an
		// empty side really means nobody advanced.
		if (game >= roundOffsets[1]) {
			int child = roundOffsets[round(game) - 1] + (game - roundOffsets[round(game)]) * 2;
			if (!finished[child] || !finished[child + 1]) {
				return;
			}
		}
		finished[game] = true;
		// With both sides empty the winner is 0, which carries the empty slot upward.
		winners[game] = (l != 0) ? l : r;
		if (game < roundOffsets[1] && winners[game] != 0) {
			HumanData seed = WorldData.FindHuman(winners[game]);
			if (seed != null) {
				seed.SkipEntryForSeed();
			}
		}
		if (game + 1 < countGames) {
			settleParent(game);
		}
	}

	private void settleParent(int game)
	{
		int r = round(game);
		if (r + 1 < roundOffsets.Length) {
			// E.g. game 5 (round 0) feeds game 8 + 5 / 2 = 10.
			settleBye(roundOffsets[r + 1] + (game - roundOffsets[r]) / 2);
		}
	}

	private bool decide(int game, HumanData win)
	{
		uint l, r;
		getPair(game, out l, out r);
		// Rejects a finished game and a winner who is not one of its two fighters, so a result can
		// be set only once.
		if (finished[game] || win == null || (win.ManId != l && win.ManId != r)) {
			return false;
		}
		finished[game] = true;
		winners[game] = win.ManId;
		win.IncWin();
		HumanData lose = WorldData.FindHuman(win.ManId == l ? r : l);
		if (lose != null) {
			lose.IncLose();
		}
		settleParent(game);
		return true;
	}

	/// <summary>今日の試合を見せずに決着</summary>
	public bool SilentBattle()
	{
		Index idx = TodayGame;
		if (idx == Index.Unknown) {
			return false;
		}
		fixBracket();
		int game = (int)idx - 1;
		if (finished[game]) {
			return false;
		}
		// A null verdict finishes the game with winner 0, so neither fighter advances and the next
		// game may become a bye.
		AnimalData win = MatchData.JudgeSilentMatch(TodayLeft, TodayRight);
		if (win == null) {
			finished[game] = true;
			winners[game] = 0;
			settleParent(game);
			return true;
		}
		return decide(game, win.GetHuman);
	}

	/// <summary>今日の試合の勝者を決める（観戦した試合）</summary>
	public bool SetWinner(HumanData win)
	{
		Index idx = TodayGame;
		if (idx == Index.Unknown) {
			return false;
		}
		fixBracket();
		return decide((int)idx - 1, win);
	}

	/// <summary>王決定戦の優勝者を次期剣聖候補にする</summary>
	public bool SetNextSword()
	{
		HumanData champ = TournamentWinner;
		if (champ != null && !champ.TestTitles(HumanData.Titles.NextSword)) {
			champ.SetTitles(HumanData.Titles.NextSword);
			return true;
		}
		return false;
	}
	#endregion

	#region // 5792
	/// <summary>
	/// Write order is firstDay as a byte, entries, a flag and the slots if fixed, winners, then the
	/// 15 finished flags; Load5792 reads in the same order.
	/// </summary>
	public void Save5792()
	{
		SaveManager.Write((byte)firstDay);
		SaveManager.Write(entries);
		SaveManager.Write(slots != null);
		if (slots != null) {
			SaveManager.Write(slots);
		}
		SaveManager.Write(winners);
		for (int i = 0; i < countGames; ++i) {
			SaveManager.Write(finished[i]);
		}
	}

	public static TournamentData Load5792()
	{
		var td = new TournamentData((int)SaveManager.ReadByte());
		td.entries = SaveManager.ReadListUInt() ?? new List<uint>();
		if (SaveManager.ReadBool()) {
			td.slots = SaveManager.ReadArrayUInt();
		}
		td.winners = SaveManager.ReadArrayUInt();
		for (int i = 0; i < countGames; ++i) {
			td.finished[i] = SaveManager.ReadBool();
		}
		return td;
	}
	#endregion
}
