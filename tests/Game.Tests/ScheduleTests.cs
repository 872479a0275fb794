// The schedule (ScheduleSystem's table of ScheduleData rows) matched against the calendar's days.
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class ScheduleTests {
	[Fact]
	public void TableEvents_FallOnTheDaysTheCalendarNames() {
		using Session s = Session.Bare();
		List<ScheduleData> table = GameSystem.Instance.ScheduleManager.ListEventsAll;
		Assert.NotEmpty(table);
		Assert.All(table, row => Assert.True(row.GetLabel != ScheduleSystem.EventLabel.None && row.GetHour() != GameDate.Hour.Limit, "a row that names no event or time"));

		// the events that the people's own day (farm work, the star festival, the fishing contest) keeps to
		var days = new Dictionary<ScheduleSystem.EventLabel, Func<GameDate, bool>> {
			{ ScheduleSystem.EventLabel.FarmerWheatCropBeg, d => d.IsWheatCropDay },
			{ ScheduleSystem.EventLabel.FarmerWheatCropEnd, d => d.IsWheatCropDay },
			{ ScheduleSystem.EventLabel.FarmerFruitCropBeg, d => d.IsFruitCropDay },
			{ ScheduleSystem.EventLabel.FarmerFruitCropEnd, d => d.IsFruitCropDay },
			{ ScheduleSystem.EventLabel.FarmerWheatPlantBeg, d => d.IsWheatPlantDay },
			{ ScheduleSystem.EventLabel.FarmerWheatPlantEnd, d => d.IsWheatPlantDay },
			{ ScheduleSystem.EventLabel.Festival1, d => d.IsFishingCompetition },
			{ ScheduleSystem.EventLabel.StarDay, d => d.IsStarDay },
			{ ScheduleSystem.EventLabel.DragonBattle1, d => d.IsWhiteNight },
			{ ScheduleSystem.EventLabel.OpenDDCup, d => d.IsDDCupYear },
			{ ScheduleSystem.EventLabel.OpenKnight, d => !d.IsDDCupYear },
		};
		int cup = Enumerable.Range(1, 8).First(y => new GameDate(y, 0, GameDate.Hour.Morning, GameDate.Koku.First).IsDDCupYear);
		foreach (int year in new[] { cup, cup + 1 }) {
			for (int day = 0; day < GameDate.LimitDay; day++) {
				var date = new GameDate(year, day, GameDate.Hour.Morning, GameDate.Koku.First);
				foreach (var e in days) {
					bool listed = table.Any(row => row.GetLabel == e.Key && row.TestCalendarYear(year) && row.TestCalendarDay(day));
					Assert.True(listed == e.Value(date), e.Key + (listed ? " listed on " : " missing on ") + "year " + year + " day " + day);
				}
			}
		}
	}
}
