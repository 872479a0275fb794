// Walking the town and the houses (J06), auto-move (J07), sleeping and skipping the day (J08) and the area rules
// (B9); then the rules of the houses and sleeping. The world's clock and the skip itself are JobTests.World's (B1,
// B4). The Guide Wing and the Sleep Charm a test gives are its input (they are sold for gems, which are never granted).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J06_WalkTheTown_ExitsMapDoorPlateHouseStairsAndChair() {
		using Session s = Session.Town();
		// out of the harbour through the exits, to Fountain Park: the map shows where the player is and lives
		Town.WalkTo(s, AreaName.area_fountainpark);
		Town.Use(s, "Map");
		MapPanel map = Session.Panel<MapPanel>();
		Assert.Equal(("Fountain Park", AreaData.GetAreaName(s.Me.HomeArea)), (map.CurrentAreaLabel.text, map.HomeAreaLabel.text));
		map.CloseButtonClick();

		// Castle Street: the door plate of the knight captain's manor lists who lives there, and lets the player in
		Town.WalkTo(s, AreaName.area_castlestreet);
		AreaName manor = AreaName.area_knighthome;
		Town.Use(s, "DoorPlate" + (Array.IndexOf(AreaName.area_castlestreet.GetAdjoin(), manor) + 1));
		string plate = s.Command("show");
		List<HumanData> residents = WorldData.GetHumans().FindAll(h => h.TestHome(manor));
		Assert.NotEmpty(residents);
		Assert.All(residents, h => Assert.Contains(h.FullName, plate));
		s.Command("call HouseMemberListPanel EnterButtonClick");
		s.Until(() => { Session.Dismiss(); return WorldData.LoadCurrentAreaName == manor && Session.InTown; });

		// up the stairs to the upper floor, then down to a chair to sit
		Town.Use(s, "StairUp", () => s.Me.ViewObject.transform.position.y > 3.5f);
		Assert.True(WorldData.Achievement.IsCompleted(AchievementData.Kind.FirstStair));
		Town.Use(s, "Chair", () => s.Me.IsSitting);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J07_AutoMove_ToADungeonAnEventStageAndAFriend() {
		using Session s = Session.Town(LimitedEventType.Dungeon);
		// the limited event's stage (a week of the challenge ruins) is a premium area: listed, with no Go for a player who
		// is not premium
		Town.Quiet(s);
		s.Command("press AreaMainPanel/LimitedEventButton");
		LimitedEventAutoMoveListPanel stages = Session.Panel<LimitedEventAutoMoveListPanel>();
		LimitedEventAutoMoveListCell ruins = stages.GetComponentsInChildren<LimitedEventAutoMoveListCell>().Single();
		Assert.Equal((AreaName.dungeon_challenge1, false), (ruins.Area, ruins.GoButton.gameObject.activeSelf));
		stages.CloseButtonClick();

		// a friend made in the town's talks: going to meet them takes a Guide Wing; without one, Use is off
		s.Until(() => { Session.Dismiss(); return s.Me.ListFriendsCount > 0; }, 60, 0.25f);
		Town.Quiet(s);
		s.Command("call AreaMainPanel FriendListButtonClick");
		FriendListCell cell = Session.Panel<FriendListPanel>().GetComponentsInChildren<FriendListCell>().First(c => c.GoButton.gameObject.activeSelf);
		AnimalData friend = cell.Data;
		s.Command("press FriendListPanel/" + cell.name + "/GoButton");
		Assert.Contains("<UseButton: Use (off)>", s.Command("show"));
		s.Command("press GoMeetConfirmPanel/CloseButton");
		// with one, the wing is spent and the player goes to talk with the friend
		s.Me.AddItem(3500, 1);
		s.Command("press FriendListPanel/" + cell.name + "/GoButton");
		s.Command("press GoMeetConfirmPanel/UseButton");
		Assert.Equal(0, s.Me.CountItem(3500));
		s.Until(() => { Session.Panel<AchievementGetPanel>()?.CloseButtonClick(); return Session.Panel<TalkPanel>() != null; }, 60, 0.1f);
		TalkPanel talk = Session.Panel<TalkPanel>();
		Assert.Contains(friend, new[] { talk.LeftAnimalInfo.Data, talk.RightAnimalInfo.Data });

		// the dungeons: the North Forest Cave is open to anyone; Go walks the player there, area by area
		equipSlashSkills(s);
		Town.Quiet(s);
		s.Command("call AreaMainPanel DungeonAutoMoveButtonClick");
		DungeonAutoMoveListCell cave = Session.Panel<DungeonAutoMoveListPanel>().GetComponentsInChildren<DungeonAutoMoveListCell>().Single();
		Assert.Equal((AreaName.dungeon_1, true), (cave.Area, cave.GoButton.gameObject.activeSelf));
		s.Command("press DungeonAutoMoveListPanel/cell_0/GoButton");
		Assert.Null(Session.Panel<DungeonAutoMoveListPanel>());
		var passed = new List<AreaName>();
		s.Until(() => {
			Session.Dismiss();
			if (passed.LastOrDefault() != WorldData.LoadCurrentAreaName) { passed.Add(WorldData.LoadCurrentAreaName); }
			return WorldData.LoadCurrentAreaName == AreaName.dungeon_1;
		}, 30, 0.1f);
		Assert.True(passed.Count > 2, string.Join(" > ", passed));
		// there the player sets off alone and fights the first fight (on from a stage cleared without one) with the Slash skill
		s.Until(() => Session.Panel<DungeonPartyMakePanel>() != null && Session.Idle);
		s.Command("call DungeonPartyMakePanel StartButtonClick");
		s.Command("call DungeonPartyPanel ConfirmStartButtonClick");
		Assert.True(firstDungeonFight(s).IsWin);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J08_Sleep_ThroughTheNightAndTopUpSkips() {
		using Session s = Session.Town();
		Town.WalkTo(s, s.Me.HomeArea);
		// the three skips of the main screen: an hour each, to the night
		GameDate today = WorldData.SaveData.Today;
		int day = today.ValueDay;
		for (int left = AccountData.LimitSkipCount - 1; left >= 0; left--) {
			Town.Skip(s);
			Assert.Equal(left, WorldData.GetLeftSkipCount);
		}
		Assert.Equal((day, GameDate.Hour.Night), (today.ValueDay, today.ValueHour));

		// to bed: waking at night, the player is asked to sleep until morning (free of skips)
		Town.Use(s, "Bed");
		s.Until(() => Session.Panel<AlertPanel>() != null);
		Assert.Contains("Sleep until morning?", s.Command("show"));
		s.Command("call AlertPanel Button2Click");
		Town.Quiet(s);
		Assert.Equal((day + 1, GameDate.Hour.Morning, 0), (today.ValueDay, today.ValueHour, WorldData.GetLeftSkipCount));

		// no skip left: the button opens the skip charge list, whose shop sells Sleep Charms for gems the player lacks
		s.Command("call AreaMainPanel SkipButtonClick");
		Assert.Equal(GameDate.Hour.Morning, today.ValueHour);
		s.Command("press SkipItemListPanel/ShopButton");
		tap(s, Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Single(c => c.ArticleId == 4100));
		Assert.False(Session.Panel<ShopBuyConfirmPanel>().BuyButton.isEnabled);
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Equal((0, 0, 0), (s.Me.CountItem(4100), ValbenixGem.GetGemCount(), WorldData.GetLeftSkipCount));
		Session.Panel<ShopBuyConfirmPanel>().CloseButtonClick();
		// a charm that came to the bag: the list shows it once the shop closes; used, it gives back a skip
		s.Me.AddItem(4100, 1);
		Session.Panel<ChargesShopListPanel>().CloseButtonClick();
		tap(s, Session.Panel<SkipItemListPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 4100));
		s.Command("press ItemUseConfirmPanel/UseButton");
		Assert.Equal((0, 1), (s.Me.CountItem(4100), WorldData.GetLeftSkipCount));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void B9_AreaRules_WestPierSendsThePlayerBack() {
		using Session s = Session.Town();
		// the pier beyond the harbour holds no one without boost: the player is told and sent back where they came from
		Assert.False(WorldData.IsBoost);
		Town.WalkTo(s, AreaName.area_port3);
		s.Command("zone Exit" + (Array.IndexOf(AreaName.area_port3.GetAdjoin(), AreaName.area_fomos) + 1));
		s.Until(() => Session.Panel<AlertPanel>() != null);
		Assert.Equal(AreaName.area_fomos, WorldData.LoadCurrentAreaName);
		Assert.Contains("You will be sent back to West Pier.", s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		s.Until(() => { Session.Dismiss(); return WorldData.LoadCurrentAreaName == AreaName.area_port3 && Session.InTown; });
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}

/// <summary>The houses: a housing complex's entrance and an empty house's sale.</summary>
public class HouseRules {
	[Fact]
	public void HousingComplex_ListsItsHouses_AnEmptyHouseIsNotSoldToATraveler() {
		using Session s = Session.Town();
		// entering the hall, its door plate lists each house with its head; an empty house is offered for sale
		Town.WalkTo(s, AreaName.area_marketstreet);
		s.Command("zone Exit" + (Array.IndexOf(AreaName.area_marketstreet.GetAdjoin(), AreaName.area_residencehall1) + 1));
		s.Until(() => { Session.Dismiss(); return Session.Panel<HouseListPanel>() != null; });
		HouseListPanel list = Session.Panel<HouseListPanel>();
		HouseListCell[] houses = list.GetComponentsInChildren<HouseListCell>();
		Assert.Equal(AreaName.area_residencehall1.GetAdjoin().Count(a => a.IsHomeArea()), houses.Length);
		HouseListCell empty = houses.First(c => c.LeaderLabel.text == SystemText.NonePerson.GetText());
		int money = s.Me.Money;
		AreaName home = s.Me.HomeArea;
		empty.OnClick();
		// but a traveler has no right to a house: only Back, and nothing changes
		string alert = s.Command("show").Split("\n[")[1];
		Assert.Contains(SystemText.MovingErrorNoPrivilege.GetText(), alert);
		Assert.DoesNotContain("Buttons1", alert);
		s.Command("call AlertPanel Button1Click");
		Assert.NotNull(Session.Panel<HouseListPanel>());
		Assert.Equal((money, home), (s.Me.Money, s.Me.HomeArea));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}

/// <summary>Sleeping: only the night's sleep skips to the morning.</summary>
public class SleepRules {
	[Fact]
	public void BedByDay_SleepsWithoutSkipping() {
		using Session s = Session.Town();
		Town.WalkTo(s, s.Me.HomeArea);
		GameDate today = WorldData.SaveData.Today;
		int day = today.ValueDay;
		Town.Use(s, "Bed");
		s.Until(() => s.Me.IsSleeping);
		// the sleep ends (the working motion's five seconds) with no question; the day goes on
		s.Until(() => !s.Me.IsWorkingMotion);
		s.Command("wait 0.5");
		Assert.Null(Session.Panel<AlertPanel>());
		Assert.Equal((day, GameDate.Hour.Morning, AccountData.LimitSkipCount), (today.ValueDay, today.ValueHour, WorldData.GetLeftSkipCount));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}

/// <summary>Steps through the town as the player does.</summary>
static class Town {
	/// <summary>
	/// Runs frames until the town is quiet: what the world puts up answered or closed (Session.Dismiss, until it finds
	/// nothing), the clock running, no request in flight, no fade on the main screen.
	/// </summary>
	public static void Quiet(Session s) {
		s.Until(() => !Session.Dismiss() && Session.InTown && !WorldData.IsPauseWorld && Session.Idle
			&& Session.Panel<AreaMainPanel>()?.FadePanel.gameObject.activeSelf == false, 60);
	}

	/// <summary>Walks out through the exits, area by area, the shortest way to the area; waits for its scene (a dungeon's:
	/// its party making).</summary>
	public static void WalkTo(Session s, AreaName to) {
		var came = new Dictionary<AreaName, AreaName> { [s.Me.NowArea] = s.Me.NowArea };
		var queue = new Queue<AreaName>(came.Keys);
		while (queue.Count > 0 && !came.ContainsKey(to)) {
			AreaName a = queue.Dequeue();
			foreach (AreaName b in a.GetAdjoin().Where(b => !came.ContainsKey(b))) {
				came[b] = a;
				queue.Enqueue(b);
			}
		}
		var path = new Stack<AreaName>();
		for (AreaName a = to; a != s.Me.NowArea; a = came[a]) { path.Push(a); }
		foreach (AreaName next in path) {
			Quiet(s);
			string exit = "zone Exit" + (Array.IndexOf(s.Me.NowArea.GetAdjoin(), next) + 1);
			walk(s, () => s.Command(exit), () => WorldData.LoadCurrentAreaName == next
				&& (Session.InTown || Session.Panel<DungeonMainPanel>() != null) && Session.Idle, 30);
		}
	}

	/// <summary>Walks into the nearest zone of the tag and, standing in it with the name plate's buttons on (no request
	/// in flight, the world not paused), taps its action.</summary>
	public static void Use(Session s, string tag) {
		Quiet(s);
		WorldData.Tag zone = Enum.Parse<WorldData.Tag>(tag);
		walk(s, () => s.Command("zone " + tag), () => s.Me.ViewObject?.IsStayZoneTag(zone) == true && s.Me.IsStanding && !s.Me.IsWorkingMotion
			&& Session.Idle && !WorldData.IsPauseWorld, 20);
		s.Command("press PlayerNamePlateCell/0");
	}

	/// <summary>Uses the zone until done; a talk that stops the player on the way (up the stairs) leaves them standing,
	/// and they use it again.</summary>
	public static void Use(Session s, string tag, Func<bool> done) {
		walk(s, () => Use(s, tag), done, 60);
	}

	/// <summary>Goes (the Player's zone command, or a zone used) until there, answering whoever comes to talk on the way;
	/// stopped short for three seconds after a talk, goes on again, as a player would.</summary>
	static void walk(Session s, Action go, Func<bool> there, double seconds) {
		go();
		int still = 0;
		s.Until(() => {
			if (Session.Dismiss()) { still = 0; return false; }
			if (there()) { return true; }
			still = s.Me.IsStanding && Session.InTown && !WorldData.IsPauseWorld && Session.Idle ? still + 1 : 0;
			if (still > 90) {
				go();
				still = 0;
			}
			return false;
		}, seconds);
	}

	/// <summary>The main screen's skip button, and the fade until the player walks again.</summary>
	public static void Skip(Session s) {
		Quiet(s);
		s.Command("call AreaMainPanel SkipButtonClick");
		Quiet(s);
	}
}
