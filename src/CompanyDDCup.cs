/*
 * Holds one cup: a tournament, the sales of support tickets, and the result of the champion's
 * dragon fight. Setup builds a fresh cup from the three companies, and matches and the dragon
 * fight then move it forward. Each change sets the changed flag that CompanyData combines with the
 * other companies' flags. Outside a cup year, tournament and gamble are null, and the accessors
 * return an empty list, null or false instead. Save5792 and Load5792 write and read the same
 * fields in the same order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ドラゴンドロップカップ：カップの年、騎士・ストライカー・ガンナーの各四人が戦い（5～19日）、
/// 優勝者が白夜（20日）にドラゴンと戦う。ギブル（応援券）の売り買いもここで。
/// </summary>
[Serializable]
public class CompanyDDCup
{
	/// <summary>初戦の日（決勝は19日）</summary>
	public const int FirstDay = 5;
	/// <summary>
	/// The number of entrants taken from each company's list.
	/// </summary>
	private const int perCompany = 4;

	private enum DragonResult : byte
	{
		None,
		DragonWin,
		DragonLose,
	}

	/// <summary>
	/// This flag is not serialized, and Load5792 clears it. A freshly loaded cup therefore reads as
	/// unchanged, while a newly constructed one reads as changed.
	/// </summary>
	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private TournamentData tournament;
	private GambleData gamble;
	private DragonResult dragon;

	public CompanyDDCup()
	{
		changed = true;
		tournament = null;
		gamble = null;
		dragon = DragonResult.None;
	}

	/// <summary>カップの年の始め：各団の上位四人ずつを交互に並べて出場させる</summary>
	public void Setup()
	{
		changed = true;
		tournament = new TournamentData(FirstDay);
		gamble = new GambleData();
		dragon = DragonResult.None;

		List<HumanData>[] lists = {
			WorldData.Companys.Knights.ListKnights,
			WorldData.Companys.Strikers.ListStrikers,
			WorldData.Companys.Gunners.CurrentMembers,
		};
		foreach (var list in lists) {
			// Removes dead people, the king and PvP enemies from each list before any entrants are
			// taken.
			list.RemoveAll(m => !m.IsLiving || m.IsKing || m.IsEnemyPvP);
		}
		// Entrants are taken round by round across the companies: knight 1, striker 1, gunner 1,
		// then knight 2, and so on. A short list simply fills fewer places, and an entry that
		// AddEntry refuses is not offered for support.
		for (int i = 0; i < perCompany; ++i) {
			foreach (var list in lists) {
				HumanData man = (i < list.Count) ? list[i] : null;
				if (man != null && tournament.AddEntry(man)) {
					gamble.AddFighter(man);
				}
			}
		}
	}

	/// <summary>ギブルの売り上げ（カップの年の外は null）</summary>
	public GambleData Gamble { get { return gamble; } }

	public List<HumanData> Fighters { get { return (tournament != null) ? tournament.LifeFighters(false) : new List<HumanData>(); } }

	public bool IsEntry(HumanData man) { return tournament != null && tournament.IsEntry(man); }

	public HumanData TodayLeft { get { return (tournament != null) ? tournament.TodayLeft : null; } }
	public HumanData TodayRight { get { return (tournament != null) ? tournament.TodayRight : null; } }
	public HumanData TodayWinner { get { return (tournament != null) ? tournament.TodayWinner : null; } }
	public HumanData TournamentWinner { get { return (tournament != null) ? tournament.TournamentWinner : null; } }

	public List<HumanData> GetPairFighter(int day) { return (tournament != null) ? tournament.GetPairFighter(day) : new List<HumanData>(); }

	public TournamentData.Index GetTargetGame(int day) { return (tournament != null) ? tournament.GetGameData(day) : TournamentData.Index.Unknown; }

	/// <summary>
	/// Compares people by ManId, so two objects for the same person match. Null on either side
	/// never matches.
	/// </summary>
	private static bool same(HumanData a, HumanData b) { return a != null && b != null && a.ManId == b.ManId; }

	public bool IsTodayFighter(HumanData man)
	{
		// Today's pair counts as fighting only while today's winner is not yet set.
		return tournament != null && tournament.TodayWinner == null && (same(man, TodayLeft) || same(man, TodayRight));
	}

	public bool IsTomorrowFighter(HumanData man)
	{
		return tournament != null && (same(man, tournament.TomorrowLeft) || same(man, tournament.TomorrowRight));
	}

	/// <summary>優勝者は平民の衣装を着られない</summary>
	public bool IsDisableCostumePeople(HumanData man) { return same(man, TournamentWinner); }

	#region 試合
	public bool SilentBattle()
	{
		return tournament != null && afterGame(tournament.SilentBattle());
	}

	public bool SetWinner(HumanData win)
	{
		return tournament != null && afterGame(tournament.SetWinner(win));
	}

	/// <summary>
	/// Prizes are given only when the decided game is the final and a champion exists. The
	/// champion's category follows their company, and any company other than knight or striker gets
	/// the gunner category. The runner-up gets the second-place category if there is one.
	/// </summary>
	private bool afterGame(bool decided)
	{
		if (decided) {
			changed = true;
			HumanData champ = tournament.TournamentWinner;
			if (champ != null && tournament.TodayGame == TournamentData.Index.Final) {
				MasterDistribution.CategoryIDs cate;
				switch (champ.Company) {
				case HumanData.Group.Knight:	cate = MasterDistribution.CategoryIDs.DDWinKnight;	break;
				case HumanData.Group.Striker:	cate = MasterDistribution.CategoryIDs.DDWinStriker;	break;
				default:						cate = MasterDistribution.CategoryIDs.DDWinGunner;	break;
				}
				WorldData.Companys.Distribution(champ, cate);
				HumanData second = tournament.TournamentSecond;
				if (second != null) {
					WorldData.Companys.Distribution(second, MasterDistribution.CategoryIDs.DDCupSecond);
				}
				if (champ.IsPlayer) {
					WorldData.Achievement.SetComplete(AchievementData.Kind.DDCWinner);
				}
			}
		}
		return decided;
	}
	#endregion

	#region ドラゴン
	public bool DragonLose { get { return dragon == DragonResult.DragonLose; } }

	public bool IsDragonSlayer { get { return DragonLose && TournamentWinner != null; } }

	/// <summary>優勝者がドラゴンを倒した</summary>
	public void SetDragonLose()
	{
		// The dragon result is set only once, and later calls to either setter are ignored. The
		// champion therefore becomes a dragon slayer through here at most once.
		if (dragon == DragonResult.None) {
			dragon = DragonResult.DragonLose;
			changed = true;
			HumanData champ = TournamentWinner;
			if (champ != null) {
				champ.SetDragonSlayer();
			}
		}
	}

	public void SetDragonWin()
	{
		if (dragon == DragonResult.None) {
			dragon = DragonResult.DragonWin;
			changed = true;
		}
	}

	/// <summary>見ていないところでのドラゴン戦</summary>
	public void SilentVsDragon()
	{
		HumanData champ = TournamentWinner;
		// If there is no winner, or the winner is not human, the result counts as a dragon win.
		AnimalData win = MatchData.JudgeSilentMatch(champ, WorldData.SaveData.DragonData);
		if (win != null && win.IsHuman) {
			SetDragonLose();
		} else {
			SetDragonWin();
		}
	}
	#endregion

	#region ギブル
	/// <summary>NPC のギブル：購入期間は仲の良い出場者（なければ人気者）を応援、換金期間は払い戻し</summary>
	public void GibblePanelNPC(HumanData man)
	{
		if (man == null || gamble == null) {
			return;
		}
		switch (WorldData.SaveData.Today.TestDragonDrop) {
		case GameDate.PeriodDD.Subscription:
			{
				var fighters = Fighters;
				if (fighters.Count == 0) {
					return;
				}
				// The NPC backs the first entrant it is friends with, never itself. If there is
				// none, it backs a random entrant.
				HumanData pick = fighters.Find(f => f.ManId != man.ManId && man.IsFriend(f));
				if (pick == null) {
					pick = fighters[UnityUtility.RangeRandom(0, fighters.Count)];
				}
				int price = GambleData.Price;
				// The third argument is the NPC's money divided by ten ticket prices. For example,
				// money 1000 at price 50 gives 2. A price of zero or less buys nothing.
				int count = (price > 0) ? UnityUtility.Range(1, 3, man.Money / (price * 10)) : 0;
				if (count > 0 && gamble.AddSupport(man, pick, count)) {
					changed = true;
				}
			}
			break;
		case GameDate.PeriodDD.Cash:
			// In the cash period the NPC cashes in against the champion and the dragon result. The
			// flag is set only when GetCash returns something.
			if (gamble.GetCash(man, TournamentWinner, DragonLose) != null) {
				changed = true;
			}
			break;
		}
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		// Each optional part is written after a presence flag, and the dragon result is written
		// last as one byte. Load5792 must read them in exactly this order.
		SaveManager.Write(tournament != null);
		if (tournament != null) {
			tournament.Save5792();
		}
		SaveManager.Write(gamble != null);
		if (gamble != null) {
			gamble.Save5792();
		}
		SaveManager.Write((byte)dragon);
	}

	public static CompanyDDCup Load5792()
	{
		var dd = new CompanyDDCup();
		if (SaveManager.ReadBool()) {
			dd.tournament = TournamentData.Load5792();
		}
		if (SaveManager.ReadBool()) {
			dd.gamble = GambleData.Load5792();
		}
		dd.dragon = (DragonResult)SaveManager.ReadByte();
		dd.changed = false;
		return dd;
	}
	#endregion
}
