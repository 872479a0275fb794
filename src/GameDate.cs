/*
 * Keeps in-game time as one integer count of koku: 4 koku per hour slot, 4 slots per day, LimitDay
 * days per year. It also keeps the seconds run within the current koku. Year, day, hour, koku and
 * season all come from that count by floor division and modulo, so negative counts still map to
 * valid days. A clock adds seconds with AddSec and, once that returns true, calls StepKoku, whose
 * Result flags tell whether an hour slot or a day boundary was crossed.
 */
using System;

/// <summary>
/// ゲーム内の日時
/// 一年は LimitDay 日、一日は四つの時（朝・昼・夕・夜）、一つの時は四刻。
/// 全体を一つの整数（刻の通し番号）で持つので、Value の差は刻数、AddDay の戻り値もそのまま Value になる。
/// </summary>
[Serializable]
public class GameDate
{
	/// <summary>時</summary>
	public enum Hour
	{
		Morning,
		Afternoon,
		Evening,
		Night,
		Limit,		// 番兵（時として扱わない）
	}

	/// <summary>刻</summary>
	public enum Koku
	{
		First,
		Second,
		Third,
		Fourth,
		Early,		// 番兵（時計はこの刻を取らない）
	}

	/// <summary>季節（四季と、季節扱いの特別な日）</summary>
	public enum Season
	{
		None,
		Spring,
		Summer,
		Autumn,
		Winter,
		WhiteNight,
	}

	/// <summary>刻を進めた結果</summary>
	[Flags]
	public enum Result
	{
		None = 0,
		NextHour = 1 << 0,
		NextDay = 1 << 1,
	}

	/// <summary>ドラゴンドロップカップのギブル期間</summary>
	public enum PeriodDD
	{
		None,
		Subscription,	// 購入期間
		Cash,			// 換金期間
	}

	#region 定数
	/// <summary>一年の日数</summary>
	public const int LimitDay = 30;

	/// <summary>一刻の秒数</summary>
	public const int KokuSec = 30;

	/// <summary>寿命の初期値（日）</summary>
	public const int InitialLifeDay = 30 * LimitDay;

	/// <summary>寿命の底上げが効く年齢</summary>
	public const int BaseLimitAge = 18;

	/// <summary>入園式の日（朝に卒園式、昼に入園式）</summary>
	public const int AdmissionDay = 1;

	/// <summary>卒園式の日</summary>
	public const int GraduationDay = 1;

	/// <summary>世界が動き出す年（この年の最初の日の朝一刻から）</summary>
	private const int beginYear = 21;

	/// <summary>ドラゴンドロップカップの周期（年）</summary>
	private const int cycleDD = 4;

	private const int kokuPerHour = 4;
	/// <summary>
	/// With LimitDay 30, a day is 16 koku and a year is 480. So beginValue is 21 × 480 = 10080, the
	/// Morning First koku of day 0 of year 21.
	/// </summary>
	private const int kokuPerDay = 4 * kokuPerHour;
	private const int kokuPerYear = LimitDay * kokuPerDay;
	private const int beginValue = beginYear * kokuPerYear;
	#endregion

	/// <summary>刻の通し番号</summary>
	private int value;

	/// <summary>現在の刻の経過秒</summary>
	private float runSec;

	/// <summary>天使の巻き戻し前の経過秒</summary>
	[NonSerialized]
	private float backupSecAngel;

	public GameDate()
	{
		value = 0;
		runSec = 0f;
	}

	public GameDate(int value)
	{
		this.value = value;
		runSec = 0f;
	}

	public GameDate(int year, int day, Hour hour, Koku koku)
	{
		// Packs the fields as mixed radix. Year 21, day 0, Morning, First gives ((21 × 30 + 0) × 4
		// + 0) × 4 + 0 = 10080. Day, hour and koku are not range-checked, so a day past 29 rolls
		// into a later year.
		value = ((year * LimitDay + day) * 4 + (int)hour) * kokuPerHour + (int)koku;
		runSec = 0f;
	}

	#region 値
	public int Value { get { return value; } }

	public float RunSec { get { return runSec; } }

	/// <summary>通算日</summary>
	private int totalDay { get { return floorDiv(value, kokuPerDay); } }

	public int ValueYear { get { return floorDiv(value, kokuPerYear); } }

	/// <summary>年内の日（0 から）</summary>
	public int ValueDay { get { return floorMod(totalDay, LimitDay); } }

	/// <summary>
	/// The koku within the day (0..15) divided by 4 gives the slot 0..3, so Hour.Limit is never
	/// produced.
	/// </summary>
	public Hour ValueHour { get { return (Hour)(floorMod(value, kokuPerDay) / kokuPerHour); } }

	/// <summary>
	/// Always 0..3, so Koku.Early never comes from a stored value.
	/// </summary>
	public Koku ValueKoku { get { return (Koku)floorMod(value, kokuPerHour); } }

	/// <summary>四季</summary>
	public Season ValueSeason4
	{
		get
		{
			int day = ValueDay;
			// Day ranges, 0-based: Spring 0–7, Summer 8–14, Autumn 15–22, Winter 23–29.
			if (day < 8) return Season.Spring;
			if (day < 15) return Season.Summer;
			if (day < 23) return Season.Autumn;
			return Season.Winter;
		}
	}

	/// <summary>季節扱いの特別な日（無ければ None）</summary>
	public Season ValueSeasonDay
	{
		get { return IsWhiteNight ? Season.WhiteNight : Season.None; }
	}

	public string YearDayString
	{
		get { return string.Format(SystemTextExt.GetText(SystemText.YearDayFormat2), ValueYear, ValueDay + 1); }
	}

	/// <summary>記録用の文字列（年-日 時:刻）</summary>
	public new string ToString
	{
		// The day is shown 1-based and zero-padded to two digits; hour and koku are written as
		// their enum numbers.
		get { return string.Format("{0}-{1:D2} {2}:{3}", ValueYear, ValueDay + 1, (int)ValueHour, (int)ValueKoku); }
	}

	public void Set(int value, float sec = 0f)
	{
		this.value = value;
		runSec = sec;
	}

	/// <summary>n 日後（負なら前）の Value</summary>
	public int AddDay(int n)
	{
		// Leaves this instance unchanged. A day is 16 koku, so AddDay(2) from 10080 gives 10112.
		return value + n * kokuPerDay;
	}
	#endregion

	#region 時計
	/// <summary>秒を進める。刻の終わりに達したら true（刻を進めるのは StepKoku）</summary>
	public bool AddSec(float sec)
	{
		// Seconds are not trimmed here. StepKoku later subtracts KokuSec per koku, so any
		// overshoot carries into the next koku.
		runSec += sec;
		return runSec >= KokuSec;
	}

	/// <summary>刻の終わりまで進め、進めた秒を返す</summary>
	public float AddNextSec()
	{
		// If runSec already exceeds KokuSec, the returned amount is clamped to 0 rather than going
		// negative.
		float add = KokuSec - runSec;
		if (add < 0f)
		{
			add = 0f;
		}
		runSec = KokuSec;
		return add;
	}

	/// <summary>刻を進める</summary>
	public Result StepKoku(int n = 1)
	{
		Result res = Result.None;
		// The slot and day indexes before the step are compared with those after. A step over
		// several koku therefore reports each kind of boundary at most once.
		int oldHour = floorDiv(value, kokuPerHour);
		int oldDay = totalDay;

		value += n;
		// Removes one koku's seconds per step and keeps the overshoot from AddSec. It clamps at
		// zero when fewer seconds had run, as with SkipKoku.
		runSec -= KokuSec * n;
		if (runSec < 0f)
		{
			runSec = 0f;
		}

		// Example: value 15 (day 0, Night, Fourth) stepped by 1 becomes 16. The slot index goes 3
		// → 4 and the total day 0 → 1, so the result is NextHour | NextDay.
		if (floorDiv(value, kokuPerHour) != oldHour)
		{
			res |= Result.NextHour;
		}
		if (totalDay != oldDay)
		{
			res |= Result.NextDay;
		}
		return res;
	}

	/// <summary>スキップで一刻進める。日を越えたら true</summary>
	public bool SkipKoku()
	{
		return (StepKoku(1) & Result.NextDay) == Result.NextDay;
	}

	/// <summary>デイリー天使の間は刻の頭に戻しておく</summary>
	public void BackSecAngel()
	{
		// Must be paired with RecoverSecAngel. Calling this twice in a row overwrites the backup
		// with the 0 set by the first call.
		backupSecAngel = runSec;
		runSec = 0f;
	}

	public void RecoverSecAngel()
	{
		runSec = backupSecAngel;
		backupSecAngel = 0f;
	}
	#endregion

	#region 時刻の判定
	public bool IsMorning { get { return ValueHour == Hour.Morning; } }
	public bool IsAfternoon { get { return ValueHour == Hour.Afternoon; } }
	public bool IsEvening { get { return ValueHour == Hour.Evening; } }
	public bool IsNight { get { return ValueHour == Hour.Night; } }

	/// <summary>夜の二刻・三刻（真夜中）</summary>
	public bool IsMidNight
	{
		get { return IsNight && (ValueKoku == Koku.Second || ValueKoku == Koku.Third); }
	}

	/// <summary>世界が動き出す前（初期データ作成中）</summary>
	public bool IsBeforeStart { get { return value < beginValue; } }

	/// <summary>開始の刻（開始日の朝一刻）まで</summary>
	public bool IsBeforeBegin { get { return value <= beginValue; } }

	/// <summary>開始日</summary>
	public bool IsBeginDay { get { return totalDay == floorDiv(beginValue, kokuPerDay); } }
	#endregion

	#region 暦
	/// <summary>休日</summary>
	public bool IsHoliday
	{
		get
		{
			switch (ValueDay)
			{
			case 3:
			case 15:
			case 23:
			case 27:
			case 29:
				return true;
			}
			return false;
		}
	}

	public bool IsWheatCropDay { get { return ValueDay == 4; } }
	public bool IsHarvestDay { get { return ValueDay == 7; } }
	public bool IsFishingCompetition { get { return ValueDay == 7; } }
	public bool IsBeforeStar { get { return ValueDay == 18; } }
	public bool IsStarDay { get { return ValueDay == 19; } }
	public bool IsFruitCropDay { get { return ValueDay == 21; } }
	public bool IsWheatPlantDay { get { return ValueDay == 24; } }
	public bool IsWinter { get { return ValueSeason4 == Season.Winter; } }

	/// <summary>白夜（ドラゴンドロップカップの年の 21 日目）</summary>
	public bool IsWhiteNight { get { return IsDDCupYear && ValueDay == 20; } }

	/// <summary>ドラゴンドロップカップの年</summary>
	public bool IsDDCupYear { get { return isDDCupYear(ValueYear); } }

	/// <summary>翌年がドラゴンドロップカップ</summary>
	public bool IsDDCupBefore { get { return isDDCupYear(ValueYear + 1); } }

	/// <summary>前年がドラゴンドロップカップ</summary>
	public bool IsDDCupAfter { get { return isDDCupYear(ValueYear - 1); } }

	/// <summary>勝ち点での並べ替えを止める期間（カップ年の終盤と翌年の始め）</summary>
	public bool IsCancelSortDD
	{
		// Sorting is held from day index 20 to the end of a cup year, and through day index 5 of
		// the following year.
		get { return (IsDDCupYear && 20 <= ValueDay) || (IsDDCupAfter && ValueDay <= 5); }
	}

	/// <summary>ギブルの購入・換金期間</summary>
	public PeriodDD TestDragonDrop
	{
		get
		{
			if (IsDDCupYear)
			{
				int day = ValueDay;
				// Only cup years have periods: days 0–3 for subscription and 21–28 for cashing.
				// Every other day, and every day of other years, gives None.
				if (day <= 3) return PeriodDD.Subscription;
				if (21 <= day && day <= 28) return PeriodDD.Cash;
			}
			return PeriodDD.None;
		}
	}

	/// <summary>抽選の季節指定に合うか</summary>
	public bool IsMatchLotterySeason(Season season)
	{
		// Season.None matches any date. The white-night day matches both WhiteNight and Autumn,
		// since day index 20 falls in 15–22.
		return season == Season.None || season == ValueSeason4 || season == ValueSeasonDay;
	}

	private static bool isDDCupYear(int year)
	{
		// Year 0 and negative years never qualify. From year 21 on, the cup years are 24, 28, 32
		// and so on.
		return year > 0 && floorMod(year, cycleDD) == 0;
	}
	#endregion

	#region 静的
	public static int YearToDay(int year)
	{
		return year * LimitDay;
	}

	public static int DayToYear(short day)
	{
		return day / LimitDay;
	}

	/// <summary>from から to までの日数</summary>
	public static int DiffDay(GameDate from, GameDate to)
	{
		// Counts day boundaries crossed, not elapsed koku: Night Fourth of one day to Morning
		// First of the next is 1.
		return to.totalDay - from.totalDay;
	}

	private static readonly string[] hourJp = { "朝", "昼", "夕", "夜" };
	private static readonly string[] hourEn = { "Morning", "Afternoon", "Evening", "Night" };
	private static readonly string[] seasonJp = { "", "春", "夏", "秋", "冬", "白夜" };
	private static readonly string[] seasonEn = { "", "Spring", "Summer", "Autumn", "Winter", "White Night" };

	public static string HourKokuString(Hour hour, Koku koku)
	{
		// Hour.Limit and anything past it give an empty string, and a koku of Early or beyond is
		// shown as the first koku.
		if (hour >= Hour.Limit)
		{
			return string.Empty;
		}
		string[] names = LanguageSettings.IsJapanese ? hourJp : hourEn;
		int k = (koku >= Koku.Early) ? 0 : (int)koku;
		if (LanguageSettings.IsJapanese)
		{
			// Japanese picks the numeral character at index k, and English prints k + 1, so both
			// show 1 to 4.
			return names[(int)hour] + "の" + "一二三四"[k] + "刻";
		}
		return names[(int)hour] + " " + (k + 1);
	}

	public static string SeasonString(Season season)
	{
		string[] names = LanguageSettings.IsJapanese ? seasonJp : seasonEn;
		// The name arrays follow the Season enum order, so a value outside the enum throws
		// IndexOutOfRangeException.
		return names[(int)season];
	}

	private static int floorDiv(int a, int b)
	{
		int q = a / b;
		// C# division truncates toward zero. When there is a remainder and the signs differ, q is
		// one too high, so -1 / 16 becomes -1 instead of 0.
		if ((a % b != 0) && ((a < 0) != (b < 0)))
		{
			--q;
		}
		return q;
	}

	private static int floorMod(int a, int b)
	{
		int m = a % b;
		// C# % is negative for a negative a. Adding a positive b moves it into 0..b-1, so -1 mod
		// 30 gives 29.
		return (m < 0) ? m + b : m;
	}
	#endregion
}
