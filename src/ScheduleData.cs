/*
 * Holds one parsed row of the schedule table and answers whether it applies on a given year and
 * day, and who takes part. The constructor turns missing or "*" tokens into null, which later
 * means any: a null year matches every year and null days match every day. TestCalendarYear and
 * TestCalendarDay filter by date only. TestEnvironment adds live world state and returns the
 * participants, and TestCalendarHeld combines both checks for the calendar view. Participants come
 * from the companies, the king, the deaths and births saved for today, and the wedding schedule.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// スケジュール表の一行：「年 日 時 刻 エリア イベント 表示」（空白区切り）
///   年   : * / 数字 / DD（ドラゴンドロップカップの年）/ ND（それ以外の年）
///   日   : * / 数字（0 から）をカンマで並べたもの
///   時・刻: GameDate.Hour・GameDate.Koku の名前（無ければ時は Limit、刻は First）
///   エリア: AreaName（* なら参加者の家）
/// </summary>
public class ScheduleData
{
	/// <summary>カレンダーに誰向けに出すか</summary>
	public enum Display
	{
		None,
		Public,
		Personal,
		Family,
		School,
		Leaders,
		Gunner,
		Farm,
		Knight,
		Striker,
	}

	/// <summary>
	/// Raw year token: null, "DD", "ND" or a number, interpreted by TestCalendarYear.
	/// </summary>
	private string year;
	/// <summary>
	/// Null means every day; otherwise only the listed day numbers.
	/// </summary>
	private int[] days;
	private GameDate.Hour hour;
	private GameDate.Koku koku;
	private AreaName area;
	private ScheduleSystem.EventLabel label;
	private Display category;

	public ScheduleData(string[] tokens)
	{
		year = token(tokens, 0);
		string day = token(tokens, 1);
		if (day != null)
		{
			// For example, "3,10" becomes {3, 10}; each piece goes through UnityUtility.ParseInt.
			string[] list = day.Split(',');
			days = new int[list.Length];
			for (int i = 0; i < list.Length; ++i)
			{
				days[i] = UnityUtility.ParseInt(list[i]);
			}
		}
		// Missing or unparsable names fall back to the given defaults rather than rejecting the
		// row.
		hour = parse(token(tokens, 2), GameDate.Hour.Limit);
		koku = parse(token(tokens, 3), GameDate.Koku.First);
		area = parse(token(tokens, 4), AreaName.unknown);
		label = parse(token(tokens, 5), ScheduleSystem.EventLabel.Unknown);
		category = parse(token(tokens, 6), Display.None);
	}

	private static string token(string[] tokens, int index)
	{
		// An index past the end, an empty token and "*" all mean the field is unset.
		if (tokens == null || index >= tokens.Length || string.IsNullOrEmpty(tokens[index]) || tokens[index] == "*")
		{
			return null;
		}
		return tokens[index];
	}

	private static T parse<T>(string text, T def) where T : struct
	{
		T res;
		// Enum.TryParse is case-sensitive here and also accepts numeric strings.
		return (text != null && Enum.TryParse(text, out res)) ? res : def;
	}

	public AreaName GetArea { get { return area; } }
	public ScheduleSystem.EventLabel GetLabel { get { return label; } }
	public Display Category { get { return category; } }

	public GameDate.Hour GetHour() { return hour; }
	public GameDate.Koku GetKoku() { return koku; }

	public bool TestCalendarYear(int year)
	{
		switch (this.year)
		{
		case null:
			return true;
		case "DD":
			// Asks a GameDate at day 0 of that year whether it is a Dragon Drop Cup year; ND uses
			// the negation.
			return new GameDate(year, 0, GameDate.Hour.Morning, GameDate.Koku.First).IsDDCupYear;
		case "ND":
			return !new GameDate(year, 0, GameDate.Hour.Morning, GameDate.Koku.First).IsDDCupYear;
		}
		// Any other token is compared as a number, so "3" matches only year 3.
		return UnityUtility.ParseInt(this.year) == year;
	}

	public bool TestCalendarDay(int day)
	{
		return days == null || Array.IndexOf(days, day) >= 0;
	}

	/// <summary>
	/// 暦に載る日か：日の決まった行はその日、騎士の大会とドラゴンドロップカップは試合の組まれた日（出場者は勝ち上がりで決まる）、
	/// ほかはその日に出る人がいれば
	/// </summary>
	public bool TestCalendarHeld(int year, int day)
	{
		if (!TestCalendarYear(year) || !TestCalendarDay(day))
		{
			return false;
		}
		// Match rows count only on days with a scheduled game, even before the fighters are known.
		switch (label)
		{
		case ScheduleSystem.EventLabel.KnightCup1:
			return WorldData.Companys.Knights.GetTargetGame(CompanyKnight.Category.Chivalric, day) != TournamentData.Index.Unknown;
		case ScheduleSystem.EventLabel.ChooseCup1:
			return WorldData.Companys.Knights.GetTargetGame(CompanyKnight.Category.Choose, day) != TournamentData.Index.Unknown;
		case ScheduleSystem.EventLabel.DragonDropCup1:
			return WorldData.Companys.DDCup.GetTargetGame(day) != TournamentData.Index.Unknown;
		}
		// A row with fixed days is on the calendar on those days whatever the participants.
		if (days != null)
		{
			return true;
		}
		List<HumanData> who = TestEnvironment(year, day);
		return who != null && who.Count > 0;
	}

	/// <summary>
	/// その日にこの行のイベントに出る人（誰もいなければ開かれない）
	/// </summary>
	public List<HumanData> TestEnvironment(int year, int day)
	{
		if (!TestCalendarYear(year) || !TestCalendarDay(day))
		{
			return null;
		}
		GameDate today = WorldData.SaveData.Today;
		// Family rows use values saved for the current day, so any other date gives null for them.
		bool isToday = today.ValueYear == year && today.ValueDay == day;
		CompanyData companys = WorldData.Companys;
		switch (label)
		{
		// 試合（開会は最初の試合の日、閉会は最後の試合の日）
		case ScheduleSystem.EventLabel.KnightCup1:
			return companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day);
		case ScheduleSystem.EventLabel.OpenKnight:
		case ScheduleSystem.EventLabel.CloseKnight:
			// Opening and closing share a case; edgeDay picks the search direction from this row's
			// label.
			return edgeDay(d => companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, d), day);
		case ScheduleSystem.EventLabel.ChooseCup1:
			return companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day);
		case ScheduleSystem.EventLabel.OpenChoose:
		case ScheduleSystem.EventLabel.CloseChoose:
			return edgeDay(d => companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, d), day);
		case ScheduleSystem.EventLabel.StrikersLeague1:
			return companys.Strikers.GetPairFighter(day);
		case ScheduleSystem.EventLabel.OpenStrikersLeague:
		case ScheduleSystem.EventLabel.CloseStrikersLeague:
			return edgeDay(d => companys.Strikers.GetPairFighter(d), day);
		case ScheduleSystem.EventLabel.DragonDropCup1:
			return companys.DDCup.GetPairFighter(day);
		case ScheduleSystem.EventLabel.OpenDDCup:
		case ScheduleSystem.EventLabel.CloseDDCup:
			return edgeDay(d => companys.DDCup.GetPairFighter(d), day);
		case ScheduleSystem.EventLabel.DragonBattle1:
			// one() gives null when there is no winner or the winner is dead.
			return one(companys.DDCup.TournamentWinner);

		// 式典
		case ScheduleSystem.EventLabel.NewYear:
		case ScheduleSystem.EventLabel.StarDay:
		case ScheduleSystem.EventLabel.Festival1:
			return one(WorldData.SaveData.KingData.Data);
		case ScheduleSystem.EventLabel.Coronation:
			// Null once the coronation is done, so the row stops firing.
			return WorldData.SaveData.KingData.IsCoronation ? null : one(WorldData.SaveData.KingData.Data);
		case ScheduleSystem.EventLabel.Assembly:
		case ScheduleSystem.EventLabel.President:
			return companys.Leaders.EventMembers;
		case ScheduleSystem.EventLabel.Contest:
		{
			var list = new List<HumanData>();
			if (WorldData.SaveData.ListEnaMembersMale != null) list.AddRange(WorldData.SaveData.ListEnaMembersMale);
			if (WorldData.SaveData.ListEnaMembersFemale != null) list.AddRange(WorldData.SaveData.ListEnaMembersFemale);
			return list;
		}
		case ScheduleSystem.EventLabel.GunnerElection:
			return companys.Gunners.VoteMember();

		// 学校
		case ScheduleSystem.EventLabel.School:
			return one(companys.School.GetDayTeacher(day));
		case ScheduleSystem.EventLabel.Admission:
			return companys.School.Kindergarten();
		case ScheduleSystem.EventLabel.Graduation:
			return companys.School.Student3rd;

		// 仲間内
		case ScheduleSystem.EventLabel.KnightNewYear:
		case ScheduleSystem.EventLabel.KnightYearEnd:
			return companys.Knights.AllMembers;
		case ScheduleSystem.EventLabel.StrikersNewYear:
		case ScheduleSystem.EventLabel.StrikersYearEnd:
			return companys.Strikers.AllMembers;
		case ScheduleSystem.EventLabel.GunnerNewYear:
		case ScheduleSystem.EventLabel.GunnerYearEnd:
			return companys.Gunners.CurrentMembers;
		case ScheduleSystem.EventLabel.FarmerNewYear:
		case ScheduleSystem.EventLabel.FarmerYearEnd:
		case ScheduleSystem.EventLabel.FarmerFestival:
		case ScheduleSystem.EventLabel.FarmerWheatCropBeg:
		case ScheduleSystem.EventLabel.FarmerWheatCropEnd:
		case ScheduleSystem.EventLabel.FarmerFruitCropBeg:
		case ScheduleSystem.EventLabel.FarmerFruitCropEnd:
		case ScheduleSystem.EventLabel.FarmerWheatPlantBeg:
		case ScheduleSystem.EventLabel.FarmerWheatPlantEnd:
			return companys.Farmers.AllMembers;

		// 家族（今日のことしか分からない）
		case ScheduleSystem.EventLabel.Critical:
			return isToday ? one(manData(WorldData.SaveData.TomorrowDead)) : null;
		case ScheduleSystem.EventLabel.Funeral:
		{
			// 葬儀は亡くなった人のため（生きている人ではない）
			HumanData dead = isToday ? manData(WorldData.SaveData.TodayDead) : null;
			// one() cannot be used here because it drops people who are not living.
			return (dead != null && !dead.IsLiving) ? new List<HumanData> { dead } : null;
		}
		case ScheduleSystem.EventLabel.Born:
			return isToday ? one(manData(WorldData.SaveData.TodayBorn)) : null;
		case ScheduleSystem.EventLabel.MarriagePartA:
		{
			// Unlike the other family rows, this passes the asked year and day through; both
			// partners must be present.
			WeddingData.Info info = WorldData.WeddingSchedules.TestMarryDay(year, day);
			if (info != null && info.Male != null && info.Female != null)
			{
				return new List<HumanData> { info.Male, info.Female };
			}
			return null;
		}
		}
		return null;
	}

	private static HumanData manData(ManID man)
	{
		return (man != null) ? man.Data : null;
	}

	private static List<HumanData> one(HumanData man)
	{
		// Wraps a living person in a one-element list. Null and dead people give null, which
		// callers treat as no participants.
		return (man != null && man.IsLiving) ? new List<HumanData> { man } : null;
	}

	/// <summary>開会（前の日に試合がない）・閉会（次の日に試合がない）の日なら、その日の出場者</summary>
	private List<HumanData> edgeDay(Func<int, List<HumanData>> pair, int day)
	{
		// No fighters today means the day is neither an opening nor a closing.
		List<HumanData> today = pair(day);
		if (today == null || today.Count == 0)
		{
			return null;
		}
		bool isOpen = label == ScheduleSystem.EventLabel.OpenKnight || label == ScheduleSystem.EventLabel.OpenChoose
			|| label == ScheduleSystem.EventLabel.OpenStrikersLeague || label == ScheduleSystem.EventLabel.OpenDDCup;
		List<HumanData> other = null;
		// Walks backward for an opening and forward for a closing, stopping at the first day with
		// fighters or at the year's edge. For example, with matches on days 5 to 7, an opening row
		// on day 5 finds nothing before it and returns day 5's fighters. On day 6 it finds day 5
		// and returns null.
		for (int d = isOpen ? day - 1 : day + 1; 0 <= d && d < GameDate.LimitDay; d += isOpen ? -1 : 1)
		{
			other = pair(d);
			if (other == null || other.Count == 0)
			{
				continue;
			}
			break;
		}
		// Today is the edge only when no other match day lies in that direction.
		return (other == null || other.Count == 0) ? today : null;
	}
}
