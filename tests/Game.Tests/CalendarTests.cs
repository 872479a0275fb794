// The calendar (GameDate) as the clock, the day skip, ages and the schedule use it: four koku an hour, four hours a
// day, LimitDay days a year.
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class CalendarTests {
	static GameDate date(int year, int day, GameDate.Hour hour, GameDate.Koku koku) { return new GameDate(year, day, hour, koku); }

	[Fact]
	public void Koku_CarryIntoHoursDaysAndYears() {
		GameDate t = date(21, 0, GameDate.Hour.Morning, GameDate.Koku.First);
		// One second short of KokuSec gives false; the second that completes the koku gives true.
		Assert.False(t.AddSec(GameDate.KokuSec - 1));
		Assert.True(t.AddSec(1));
		// From Morning First, four StepKoku calls reach Afternoon First, and only the fourth
		// reports NextHour.
		Assert.Equal(GameDate.Result.None, t.StepKoku());
		t.StepKoku();
		t.StepKoku();
		Assert.Equal(GameDate.Result.NextHour, t.StepKoku());
		Assert.Equal((GameDate.Hour.Afternoon, GameDate.Koku.First), (t.ValueHour, t.ValueKoku));

		t = date(21, 4, GameDate.Hour.Night, GameDate.Koku.Fourth);
		// Night Fourth is the day's last koku, so skipping it on day 4 lands on day 5, Morning
		// First.
		Assert.True(t.SkipKoku());
		Assert.Equal((21, 5, GameDate.Hour.Morning, GameDate.Koku.First), (t.ValueYear, t.ValueDay, t.ValueHour, t.ValueKoku));

		t = date(21, GameDate.LimitDay - 1, GameDate.Hour.Night, GameDate.Koku.Fourth);
		// The year's last step reports NextHour and NextDay with no flag for the year, yet the
		// year still turns to 22 at day 0, and DiffDay counts that crossing as one day.
		Assert.Equal(GameDate.Result.NextHour | GameDate.Result.NextDay, t.StepKoku());
		Assert.Equal((22, 0), (t.ValueYear, t.ValueDay));
		Assert.Equal(1, GameDate.DiffDay(date(21, GameDate.LimitDay - 1, GameDate.Hour.Night, GameDate.Koku.Fourth), t));
	}

	[Fact]
	public void BirthdaysBeforeYearZero_KeepTheirDayAndAge() {
		// an old townsman of the starting world was born before the calendar's year 0
		GameDate today = date(20, 5, GameDate.Hour.Evening, GameDate.Koku.Third);
		// Thirty years before year 20 is year -10, with the day of year still 5 rather than
		// counted from the year's end.
		var birthday = new GameDate(today.AddDay(-GameDate.YearToDay(30)));
		Assert.Equal((-10, 5, GameDate.Hour.Evening, GameDate.Koku.Third), (birthday.ValueYear, birthday.ValueDay, birthday.ValueHour, birthday.ValueKoku));
		Assert.Equal(GameDate.YearToDay(30), GameDate.DiffDay(birthday, today));
	}

	[Fact]
	public void Seasons_FollowInOrder_AndTheWhiteNightComesOnlyInCupYears() {
		// First throws unless some year from 1 to 8 is a cup year.
		int cup = Enumerable.Range(1, 8).First(y => date(y, 0, GameDate.Hour.Morning, GameDate.Koku.First).IsDDCupYear);
		foreach (int year in new[] { cup, cup + 1 }) {
			List<GameDate> days = Enumerable.Range(0, GameDate.LimitDay).Select(d => date(year, d, GameDate.Hour.Morning, GameDate.Koku.First)).ToList();
			// Distinct keeps first appearances in order, so this proves that these four seasons
			// occur and first appear in this order, not that each forms one unbroken run.
			List<GameDate.Season> seasons = days.Select(d => d.ValueSeason4).Distinct().ToList();
			Assert.Equal(new[] { GameDate.Season.Spring, GameDate.Season.Summer, GameDate.Season.Autumn, GameDate.Season.Winter }, seasons);
			Assert.All(days, d => Assert.Equal(d.ValueSeason4 == GameDate.Season.Winter, d.IsWinter));
			Assert.All(days, d => Assert.True(d.IsMatchLotterySeason(GameDate.Season.None) && d.IsMatchLotterySeason(d.ValueSeason4)));
			List<GameDate> white = days.Where(d => d.IsMatchLotterySeason(GameDate.Season.WhiteNight)).ToList();
			// WhiteNight matches exactly one day in the cup year and none in the year after it.
			Assert.Equal(year == cup ? 1 : 0, white.Count);
			// ValueSeasonDay can report WhiteNight, which ValueSeason4 never does on the days
			// checked above.
			Assert.All(white, d => Assert.True(d.IsWhiteNight && d.ValueSeasonDay == GameDate.Season.WhiteNight));
		}
	}
}
