// The schedule (ScheduleSystem's table of ScheduleData rows) matched against the calendar's days; the guilds' calendars
// as their boards list them; a tournament's bout settled where the player does not watch.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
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

	[Fact]
	public void GuildCalendars_EveryRowHasItsDays_TournamentAndCeremonyAlike() {
		using Session s = Session.Town();
		foreach (HumanData.Group group in new[] { HumanData.Group.Knight, HumanData.Group.Striker, HumanData.Group.Gunner, HumanData.Group.Farmer, HumanData.Group.School }) {
			AbstractRoot.Find().AddGroupEventListPanel(group);
			GroupEventListPanel list = Session.Panel<GroupEventListPanel>();
			Assert.All(list.GetComponentsInChildren<GroupEventListCell>(), c => Assert.NotEqual("On ", c.DayLabel.text));
			string rows = s.Command("show");
			if (group == HumanData.Group.Knight) {
				// the bouts are on the calendar before the bracket is drawn: a bout a day from the first to the final
				string days = string.Join(", ", Enumerable.Range(TournamentData.KnightFirstDay + 1, 15).Select(d => "Day " + d));
				Assert.Contains("Chivalric Tournament\n  On " + days + "\n", rows);
			}
			if (group == HumanData.Group.School) {
				Assert.Contains("Entrance Ceremony\n  On Day 2\n", rows);
			}
			list.CloseButtonClick();
		}
	}

	[Fact]
	public void UnwatchedBout_DecidesItsWinner_AndItsCeremonyBringsTheFightersTogether() {
		using Session s = Session.Town();
		// the first day of the Chivalric tournament, its bout in the afternoon at the arena, the player at the harbour
		GameDate today = WorldData.SaveData.Today;
		today.Set(new GameDate(today.ValueYear, TournamentData.KnightFirstDay, GameDate.Hour.Morning, GameDate.Koku.Fourth).Value);
		s.PassKoku(1);
		CompanyKnight knights = WorldData.Companys.Knights;
		HumanData left = knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
		HumanData right = knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
		(int lr, int rl) = (left.ImpressionYou(right), right.ImpressionYou(left));
		Assert.NotEqual(AreaName.area_arena1, s.Me.NowArea);
		Assert.Null(knights.GetTodayWinner(CompanyKnight.Category.Chivalric));

		s.PassKoku(1);
		Assert.Contains(knights.GetTodayWinner(CompanyKnight.Category.Chivalric), new[] { left, right });
		// the winner's call after the bout, as the shown ceremony ends: the two fighters come away closer
		Assert.True(left.ImpressionYou(right) >= lr + 25 && right.ImpressionYou(left) >= rl + 25, lr + " " + rl + " -> " + left.ImpressionYou(right) + " " + right.ImpressionYou(left));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
