// The town's society: guild and school boards (J33), ceremonies and politics (J34), missions (J36), achievements
// (J37), the library (J38), rankings and gossip (J39), the ending after the player's death (J40), the schedule's
// events (B3) and the popup queue (B8).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public partial class JobTests {
	/// <summary>Takes the player to an area as a door plate or an auto-move does, and waits for the new scene.</summary>
	static void travel(Session s, AreaName area) {
		s.Me.ChangeCurrentArea(area, true);
		s.Until(() => SceneManager.GetActiveScene().name == AreaData.GetSceneName(area) && Session.InTown);
		s.UntilTown();
	}

	/// <summary>Walks into the nearest zone of the tag and presses its first action button; answers what the screen shows then.</summary>
	static string useZone(Session s, string tag) {
		s.Command("zone " + tag);
		return s.Command("press PlayerNamePlateCell/0");
	}

	/// <summary>An open panel's labels and buttons as the Player shows them (empty if it is not open).</summary>
	static string panel(Session s, string name) {
		return s.Command("show").Split("\n[").FirstOrDefault(p => p.StartsWith(name + "]")) ?? "";
	}

	[Fact]
	public void J33_GuildAndSchoolBoards_MembersEventsTournamentRankingLessonsAndBets() {
		using Session s = Session.Town();
		// the knights' board at the training park: the roster, the year's events, this year's tournament
		travel(s, AreaName.area_trainingpark);
		Assert.Contains("[KnightsMenuPanel]", useZone(s, "Board1"));
		string roster = s.Command("call KnightsMenuPanel MemberListButtonClick");
		List<HumanData> knights = WorldData.Companys.Knights.ListKnights;
		Assert.NotEmpty(knights);
		Assert.All(knights, k => Assert.Contains(k.FullName, roster));
		s.Command("call GroupMemberListPanel CloseButtonClick");
		string events = s.Command("call KnightsMenuPanel EventListButtonClick");
		Assert.Contains("Knights' New Year\n  On Day 1\n  At Training Park", events);
		s.Command("call GroupEventListPanel CloseButtonClick");
		string tournament = s.Command("call KnightsMenuPanel KnightsChivalricTournamentButtonClick");
		Assert.NotEmpty(WorldData.Companys.Knights.ChivalricFighters);
		Assert.All(WorldData.Companys.Knights.ChivalricFighters, f => Assert.Contains(f.FullName, tournament));
		s.Command("call TournamentPanel CloseButtonClick");
		Assert.True(WorldData.IsMenu);	// the knights' menu still holds the world
		s.Command("call KnightsMenuPanel CloseButtonClick");

		// the strikers' board in their village: this year's league, the same
		travel(s, AreaName.area_strikervillage);
		useZone(s, "Board2");
		Assert.Contains("[LeaguePanel]", s.Command("press StrikersMenuPanel/StrikersLeagueButton"));
		s.Command("call LeaguePanel CloseButtonClick");
		Assert.True(WorldData.IsMenu);
		s.Command("call StrikersMenuPanel CloseButtonClick");

		// the gunners' board at castle street: the members ranked by exploration points
		travel(s, AreaName.area_castlestreet);
		useZone(s, "Board3");
		string ranking = s.Command("press GunnersMenuPanel/GunnerExploreRankingButton");
		Assert.All(WorldData.Companys.Gunners.CurrentMembers, g => Assert.Contains(g.FullName, ranking));
		Assert.Contains("Rank 1", ranking);
		s.Command("call GunnerRankingPanel CloseButtonClick");
		s.Command("call GunnersMenuPanel CloseButtonClick");

		// the school's board: the lessons and their teachers
		travel(s, AreaName.area_classroom);
		useZone(s, "Board5");
		string lessons = s.Command("call SchoolMenuPanel SchoolLessonListButtonClick");
		HumanData teacher = WorldData.Companys.School.GetDayTeacher(2);
		Assert.Contains("Day 3: ", lessons);
		Assert.Contains("Teacher: " + teacher.FullName, lessons);
		s.Command("call SchoolLessonListPanel CloseButtonClick");
		s.Command("call SchoolMenuPanel CloseButtonClick");

		// the tavern's betting counter sells cheering tickets only in a Dragon Drop Cup year: none this year
		travel(s, AreaName.area_tavern1);
		Assert.False(WorldData.SaveData.Today.IsDDCupYear);
		string bets = useZone(s, "Gibble");
		Assert.Contains("[GibbleListPanel]\n  Money: " + s.Me.Money + " G\n  Nothing to show.", bets);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J34_AssemblySits_MotionVotedAndRuled_NewLawOnTheParliamentBoard() {
		using Session s = Session.Town();
		travel(s, AreaName.area_thrones);
		List<string> before = WorldData.SaveData.GetBulletinBoardMessage.Select(m => m.DateStr).ToList();
		// the assembly sits on the third day of the year, in the afternoon: the player waits in the throne room,
		// answering whoever comes to talk; the ceremony and its parts (the motion, the vote, the king's ruling) play
		List<string> lines = watchEvent(s);
		Assert.Equal((2, GameDate.Hour.Afternoon, GameDate.Koku.Third), (WorldData.SaveData.Today.ValueDay, WorldData.SaveData.Today.ValueHour, WorldData.SaveData.Today.ValueKoku));
		Assert.Contains("The assembly is in session.", lines);
		Assert.Contains("The members vote for or against the motion.", lines);
		Assert.Contains("The assembly has decided.", lines);

		// the decision is posted first on the parliament board, dated today
		string board = useZone(s, "Board6");
		ParliamentaryData.BoardMessage posted = WorldData.SaveData.GetBulletinBoardMessage[0];
		Assert.Equal("Year 21, Day 3", posted.DateStr);
		Assert.DoesNotContain(posted.DateStr, before);
		Assert.Contains(posted.TitleStr + "\n  " + posted.OptionStr + "\n  Year 21, Day 3\n  " + posted.PolicyStr, board);
		// the members of the assembly on the board; one tapped: their profile
		Assert.All(WorldData.Companys.Leaders.Members, m => Assert.Contains(m.AutoNameLong, board));
		HumanData member = WorldData.Companys.Leaders.Members[0];
		Assert.Contains("[ProfilePanel]", s.Command("press ParliamentaryPanel/MemberObjects0/Button"));
		Assert.Contains(member.FullName, panel(s, "ProfilePanel"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Walks up to a townsperson and talks (first answers, taps on) until the talk is over.</summary>
	static void talkToSomeone(Session s) {
		bool talked = false;
		s.Until(() => {
			if (Session.Panel<TalkPanel>() != null) { talked = true; Session.Dismiss(); return false; }
			if (talked) { return true; }
			PlayerNamePlateCell plate = AreaRoot.FindAreaRoot().PlayerNamePlate;
			if (plate.TalkTarget != null) { plate.TalkButtonClick(); return false; }
			Animal near = WorldData.CurrentAreaAnimals.Where(a => a.IsHuman && !a.IsPlayer && a.IsPossibleSpeak && a.ViewObject != null)
				.Select(a => a.ViewObject).FirstOrDefault();
			if (near != null) { s.Me.ViewObject.Agent.Warp(near.transform.position + new Vector3(1f, 0f, 0f)); }
			return false;
		});
	}

	/// <summary>Waits for a guide to come up and taps through its pages; answers the pages read.</summary>
	static List<string> readGuide(Session s) {
		var pages = new List<string>();
		s.Until(() => Session.Panel<GuidePanel>() != null);
		s.Until(() => {
			GuidePanel guide = Session.Panel<GuidePanel>();
			if (guide == null) { return true; }
			string page = panel(s, "GuidePanel");
			if (!pages.Contains(page)) { pages.Add(page); }
			guide.ScreenButtonClick();
			return false;
		});
		return pages;
	}

	/// <summary>The mission list's cell for a mission, pressed: its details.</summary>
	static string missionDetails(Session s, uint questId) {
		MissionListCell cell = Session.Panel<MissionListPanel>().GetComponentsInChildren<MissionListCell>().First(c => c.Quest.QuestID == questId);
		return s.Command("call " + cell.name + " OnClick");
	}

	[Fact]
	public void J36_Missions_TakenShownDoneAndReported_RewardPaid() {
		using Session s = Session.Town();
		Assert.Contains("No missions.", s.Command("call AreaMainPanel MissionListButtonClick"));
		// the Sunday mission comes only on Sundays (the day turns at 10:00 Japan time)
		int arrived = QuestData.GetDailyMorning10Now().DayOfWeek == System.DayOfWeek.Sunday ? 5 : 4;
		Assert.Contains("New missions have arrived: " + arrived + ".", s.Command("call MissionListPanel UpdateButtonClick"));
		s.Command("call AlertPanel Button1Click");
		Assert.Contains("Welcome to the Kingdom\n  Money x100", panel(s, "MissionListPanel"));
		// the tutorial mission: talk to someone in town; not yet done, so nothing to report
		Assert.Contains("Talk to someone in town.", missionDetails(s, 1));
		Assert.False(Session.Panel<MissionDetailsPanel>().ReportFooterButton.activeSelf);
		s.Command("call MissionDetailsPanel CloseButtonClick");
		s.Command("call MissionListPanel CloseButtonClick");
		// (its guide and its details come up by themselves once the world runs: B8)
		readGuide(s);
		s.Until(() => Session.Panel<MissionDetailsPanel>() != null);
		s.Command("call MissionDetailsPanel CloseButtonClick");

		talkToSomeone(s);
		s.Until(() => Session.Panel<AchievementGetPanel>() != null);
		s.Command("call AchievementGetPanel CloseButtonClick");
		int money = s.Me.Money;
		Assert.Contains("[MissionListPanel]", s.Command("press MissionButton"));
		missionDetails(s, 1);
		Assert.True(Session.Panel<MissionDetailsPanel>().ReportFooterButton.activeSelf);
		Assert.Contains("[MissionReportPanel]", s.Command("call MissionDetailsPanel ReportButtonClick"));
		s.Command("call MissionReportPanel CloseButtonClick");
		Assert.Equal(money + 100, s.Me.Money);
		Assert.True(s.Me.IsCompletedQuest(1));
		Assert.DoesNotContain("Welcome to the Kingdom", panel(s, "MissionListPanel"));
		// then the shop guide: a worm bought at the grocer's, reported
		s.Command("call MissionListPanel UpdateButtonClick");
		s.Command("call AlertPanel Button1Click");
		s.Command("call MissionListPanel CloseButtonClick");
		readGuide(s);
		Town.WalkTo(s, AreaName.area_marketstreet);
		useZone(s, "Shop4");
		tap(s, Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Single(c => c.ArticleId == 300));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		s.Command("call ChargesShopListPanel CloseButtonClick");
		reportMission(s, 99);
		Assert.True(s.Me.IsCompletedQuest(99));

		// then a townsperson's request, asked for in a talk; a bouquet from the gift box does it, its Go in the list takes the
		// player to them with a Guide Wing (sold for gems: a letter brings it), and it is reported to them in a talk for its reward
		HumanData asker = PeopleSteps.Someone(s);
		Assert.Contains("Could you bring me a bouquet?", PeopleSteps.Talk(s, asker, "Ask for a request"));
		Assert.Equal(asker, s.Me.ListCurrentQuest.Single(q => q.QuestID == 212).Owner);
		takeLetter(s, "585");
		takeLetter(s, "3500");
		PeopleSteps.Uncovered(s, "press MissionButton", () => Session.Panel<MissionListPanel>() != null);
		MissionListCell request = Session.Panel<MissionListPanel>().GetComponentsInChildren<MissionListCell>().Single(c => c.Quest.QuestID == 212);
		s.Command("press MissionListPanel/" + request.name + "/GoButton");
		s.Command("press GoMeetConfirmPanel/UseButton");
		s.Until(() => { Session.Panel<AchievementGetPanel>()?.CloseButtonClick(); return Session.Panel<TalkPanel>() != null; }, 60, 0.1f);
		Assert.Equal(asker.ManId, Session.Panel<TalkPanel>().LeftAnimalId);
		s.Command("wait 0.5");
		s.Command("press Report the request");
		s.Command("call TalkPanel ListBackGroundClick");
		s.Until(() => s.Command("show").Contains("[MissionReportPanel]\n  A Bouquet, Please"));
		Assert.DoesNotContain("GoButton", panel(s, "MissionReportPanel"));	// reported: nowhere to go
		s.Command("call MissionReportPanel CloseButtonClick");
		PeopleSteps.Close(s);
		Assert.True(s.Me.IsCompletedQuest(212));
		Assert.Equal((0, 3), (s.Me.CountItem(585), s.Me.CountItem(3500)));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J36_LibraryRequest_GivenAndReportedInATalkWithTheLibrarian() {
		using Session s = Session.Town();
		AnimalData librarian = WorldData.FindSteward(StewardData.Group.Library);
		Assert.Contains("Library Request: Bring the librarian three herbs.", PeopleSteps.Talk(s, librarian, "Ask for a request"));
		Assert.Equal(204u, s.Me.GetCurrentLibraryQuest().QuestId);
		// the herbs, as a gift-box letter would bring them; reported to her, the reward paid
		s.Me.AddItem(400, 3);
		int money = s.Me.Money;
		PeopleSteps.Open(s, librarian);
		s.Command("press Report a request");
		s.Command("call TalkPanel ListBackGroundClick");
		s.Until(() => Session.Panel<MissionReportPanel>()?.PanelEnabled == true);
		Assert.DoesNotContain(SystemText.MissionLeftDayOverWiala.GetText(), panel(s, "MissionReportPanel"));
		s.Command("call MissionReportPanel CloseButtonClick");
		PeopleSteps.Close(s);
		Assert.True(s.Me.IsCompletedQuest(204));
		Assert.Equal((money + 200, 0), (s.Me.Money, s.Me.CountItem(400)));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J37_Achievements_PopupWhenEarned_ThenListedWithDetails() {
		using Session s = Session.Town();
		Assert.Contains("???\n  Read a guide.", s.Command("call AreaMainPanel AchievementListButtonClick"));
		s.Command("call AchievementListPanel CloseButtonClick");
		// reading the guides from the info menu earns one
		s.Command("call AreaMainPanel InfoMenuButtonClick");
		s.Command("call InfoMenuPanel GuideButtonClick");
		s.Command("call GuideListPanel CloseButtonClick");
		s.Command("call InfoMenuPanel CloseButtonClick");
		s.Until(() => Session.Panel<AchievementGetPanel>() != null);
		Assert.Contains("Guided\n  You read a guide.", panel(s, "AchievementGetPanel"));
		s.Command("call AchievementGetPanel CloseButtonClick");
		// the list shows it earned, and its details
		string list = s.Command("call AreaMainPanel AchievementListButtonClick");
		Assert.Contains("Guided\n  You read a guide.", list);
		Assert.Contains("???\n  Talk to someone.", list);
		// picked by kind: life's keep the guide's, without the friends' talk
		string life = s.Command("input AchievementListPanel TypePullDown " + AchievementData.GetSortTypeText(AchievementData.SortType.Life));
		Assert.Contains("Guided", life);
		Assert.DoesNotContain("Talk to someone.", life);
		Assert.Contains("Guided", s.Command("call AchievementListPanel SelectCell FirstGuide"));
		Assert.True(WorldData.Achievement.IsCompleted(AchievementData.Kind.FirstGuide));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J38_Library_TalesEncyclopediaChronicleAndRecipes() {
		using Session s = Session.Town();
		// a herb picked on the way: its first find goes into the encyclopedia, and to the server
		s.Me.AddItem(400, 1);
		s.Settle();
		travel(s, AreaName.area_library);
		Assert.Contains("Kingdom Tales", useZone(s, "BookShelf"));
		// a book: its chapters, a chapter's text
		Assert.Contains("The First King", s.Command("call cell_0 OnClick"));
		Assert.Contains("Long ago a traveler founded this kingdom.", s.Command("call cell_0 OnClick"));
		s.Command("call BookDetailsPanel CloseButtonClick");
		s.Command("call BookChapterListPanel CloseButtonClick");
		// the encyclopedia, filtered by type as the player picks it
		Assert.Contains("Herb", s.Command("call cell_1 OnClick"));
		Assert.DoesNotContain("Herb", s.Command("input ItemDictionaryPanel TypePullDown " + SystemText.DictionaryTypeFish.GetText()));
		Assert.Contains("Herb", s.Command("input ItemDictionaryPanel TypePullDown " + SystemText.DictionaryTypePlant.GetText()));
		s.Command("call ItemDictionaryPanel CloseButtonClick");
		Assert.Contains(s.ServerUsers.All().Single().Read(User.GetName(User.Type.Dict)).Values, r => ((Dictionary<string, object>)r)["item_id"].ToString() == "400");
		// the chronicle of the kingdom
		Assert.Contains("The kingdom was founded.", s.Command("call cell_2 OnClick"));
		s.Command("call HistoryListPanel CloseButtonClick");
		// the recipe book lists only dishes already cooked: none yet
		Assert.Contains("Nothing to show.", s.Command("call cell_3 OnClick"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J39_KingdomRankingAndGossip_WhoLeadsInMoneyPointsAndFame() {
		using Session s = Session.Town();
		List<HumanData> people = WorldData.GetHumans();
		int richest = people.Max(h => h.Money);
		// the list opens at the player's row; Top goes up to the first ranks, Myself back down to the player
		string shown() { string all = s.Command("show"); return all.Substring(0, all.IndexOf("[AreaMainPanel]")); }
		s.Command("call AreaMainPanel KingdomRankingButtonClick");
		string ranking = shown();
		Assert.Contains("Ranking by earnings", ranking);
		Assert.Contains(s.Me.FullName, ranking);
		s.Command("press TopButton");
		string top = shown();
		Assert.Contains("Rank 1\n  " + people.First(h => h.Money == richest).FullName + "\n  Earnings\n  " + richest.ToString("N0"), top);
		Assert.DoesNotContain(s.Me.FullName, top);
		s.Command("press MyselfButton");
		Assert.Contains(s.Me.FullName, shown());
		Assert.Contains("Ranking by job points", s.Command("call KingdomRankingPanel Tab2ButtonClick"));
		s.Command("call KingdomRankingPanel CloseButtonClick");

		// the tavern's gossip board: the hero, the favourites
		travel(s, AreaName.area_tavern1);
		Assert.Contains("[GossipMenuPanel]", useZone(s, "Board7"));
		Assert.Contains(WorldData.GetGossipHero.FullName, s.Command("call GossipMenuPanel HeroButtonClick"));
		s.Command("call GossipHeroPanel CloseButtonClick");
		string favourites = s.Command("call GossipMenuPanel PopularOfKingdomButtonClick");
		Assert.Contains(WorldData.GetGossipMoteKing?.FullName ?? "No one", favourites);
		Assert.Contains("Most popular man", favourites);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Runs frames until an event has played, tapping its lines on; answers the lines shown ("speaker: line" when one speaks).</summary>
	static List<string> watchEvent(Session s) {
		var lines = new List<string>();
		int frame = 0;
		s.Until(() => { Session.Dismiss(); return Session.Panel<EventPanel>() != null; }, 40, 0.25f);
		s.Until(() => {
			EventPanel e = Session.Panel<EventPanel>();
			if (e == null) { return !AreaController.Instance.IsEvent; }
			string line = string.IsNullOrEmpty(e.NameLabel.text) ? e.MessageLabel.text : e.NameLabel.text + ": " + e.MessageLabel.text;
			if (lines.LastOrDefault() != line) { lines.Add(line); }
			if (++frame % 5 == 0) { e.TapButtonClick(); }
			return false;
		}, 30);
		return lines;
	}

	[Fact]
	public void B3_TheDaysSchedule_PlaysItsCeremoniesBeforeThePlayer_TheClockWaitingForThem() {
		using Session s = Session.Town();
		GameDate today = WorldData.SaveData.Today;
		// castle street on new year's day: the kingdom's new year, then the gunners' (as their board's calendar says)
		travel(s, AreaName.area_castlestreet);
		useZone(s, "Board3");
		Assert.Contains("Gunners' New Year\n  On Day 1\n  At Castle Street", s.Command("call GunnersMenuPanel GunnersEventListButtonClick"));
		s.Command("call GroupEventListPanel CloseButtonClick");
		s.Command("call GunnersMenuPanel CloseButtonClick");

		List<string> lines = watchEvent(s);
		Assert.Contains("A new year dawns over the kingdom.", lines);
		Assert.Contains(lines, l => l.StartsWith(WorldData.SaveData.KingData.Data.FullName + ": "));
		// the clock held at the ceremony's time while it played
		Assert.Equal((0, GameDate.Hour.Morning, GameDate.Koku.Second), (today.ValueDay, today.ValueHour, today.ValueKoku));

		lines = watchEvent(s);
		Assert.Contains("The gunners gather for the new year.", lines);
		Assert.Equal((0, GameDate.Hour.Afternoon, GameDate.Koku.Second), (today.ValueDay, today.ValueHour, today.ValueKoku));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void B8_PopupQueue_AchievementFirst_ThenTheMissionsGuideAndDetails() {
		using Session s = Session.Town();
		// a guide read (an achievement) and new missions, while the world stands still in the menus
		s.Command("call AreaMainPanel InfoMenuButtonClick");
		s.Command("call InfoMenuPanel GuideButtonClick");
		s.Command("call GuideListPanel CloseButtonClick");
		// straight from one menu to the other: the second an achievement waits counts all the world's running time since
		// the area began (menus hold it, they don't restart it), so no frame runs in between
		Session.Panel<InfoMenuPanel>().CloseButtonClick();
		Session.Panel<AreaMainPanel>().MissionListButtonClick();
		s.Command("call MissionListPanel UpdateButtonClick");
		s.Command("call AlertPanel Button1Click");
		Assert.Null(Session.Panel<AchievementGetPanel>());
		s.Command("call MissionListPanel CloseButtonClick");

		// once the world runs on (a second in all): the achievement; closed, the tutorial mission's guide, then its details
		s.Until(() => Session.Panel<AchievementGetPanel>() != null);
		Assert.Null(Session.Panel<GuidePanel>());
		Assert.Contains("Guided", panel(s, "AchievementGetPanel"));
		s.Command("call AchievementGetPanel CloseButtonClick");
		List<string> pages = readGuide(s);
		Assert.Contains("Welcome! I am Wiala, your guide in this kingdom.", pages[0]);
		Assert.Contains("Missions are listed in the mission book. Good luck!", pages.Last());
		s.Until(() => Session.Panel<MissionDetailsPanel>() != null);
		Assert.Contains("Welcome to the Kingdom", panel(s, "MissionDetailsPanel"));
		s.Command("call MissionDetailsPanel CloseButtonClick");
		// nothing more is queued
		s.Command("wait 2");
		Assert.Null(Session.Panel<GuidePanel>());
		Assert.Null(Session.Panel<MissionDetailsPanel>());
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J40_PlayerDies_LifeRecordHistoryAndTheEnd_ThenANewCharacter() {
		using Session s = Session.Town();
		HumanData dead = s.Me;
		// the player's character dies (as the critical event ends a life): the next of kin plays on, mourning
		AreaController scene = AreaController.Instance;
		dead.Kill();
		s.Until(() => AreaController.Instance != scene && Session.InTown);
		s.UntilTown();
		Assert.True(s.Me != dead && s.Me.IsDeadViewPC);

		// the funeral ends the story (as its event does): the life record, the town's history, "The End"
		s.Me.IsDeadEndPcFlag = true;
		WorldData.SetDisableSimleSavePC();
		AreaController.Instance.PlayerDeadEnding();
		string record = panel(s, "PlayerLogPanel");
		Assert.Contains("Generation 1", record);
		Assert.Contains(dead.FullName, record);
		Assert.Contains("Passed away", panel(s, "ListPanel"));
		s.Until(() => Session.Panel<HistoryLogPanel>() != null, 60);
		Assert.Contains("The kingdom was founded.", panel(s, "HistoryLogPanel"));
		s.Command("call HistoryLogPanel CloseButtonClick");
		s.Until(() => Session.Panel<TheEndPanel>() != null);
		// nothing in the game saves the ended story but going to the background in the area (the title saves nothing),
		// so the player puts the phone away at "The End" and comes back
		s.Until(() => Session.Idle);
		FrameLoop.Pause(true);
		FrameLoop.Pause(false);
		s.Command("call TheEndPanel ScreenButtonClick");
		s.Until(() => Session.Panel<TitlePanel>() != null);

		// the world's story of that character has ended: closed and started again, the game makes a new character
		s.Restart();
		s.Until(() => Session.Panel<TitlePanel>() != null);
		s.Command("press MaskCollider");
		s.Until(() => Session.Panel<CharacterCreatePanel>() != null);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
