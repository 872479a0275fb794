// The jobs among people: talking (J09), profiles, the family tree, friends and residents (J10), courting to the
// wedding (J11), a baby's name and a new name with the naming brush (J12), switching the player character (J13) and
// the townsfolk's own lives (B2); then the marriage and birth rules. What only days would bring (the liking that
// grows between two people, the months a child is carried) and the items held are the tests' input; the game does the talking,
// courting, wedding, birth and naming.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J09_Talk_NpcsTalkFirst_PlayerChoosesLinesAndSetsAMarker() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		// someone in town comes up and speaks first; the player taps on and answers with the first line offered
		s.Until(() => Session.Panel<TalkPanel>() != null, 60);
		TalkPanel talk = Session.Panel<TalkPanel>();
		Assert.NotEqual(me.ManId, talk.RightAnimalId);
		Assert.Equal(me.ManId, talk.LeftAnimalId);
		Assert.DoesNotContain("<ChoiceButtons", s.Command("show"));
		s.Until(() => { if (!talk.IsWaitChoice) { talk.ListBackGroundClick(); } return talk.IsWaitChoice || Session.Panel<TalkPanel>() == null; });
		Assert.True(talk.IsWaitChoice);
		// the player's lines slide up into view, then one is tapped
		s.Command("wait 0.5");
		s.Command("press ChoiceButtons0");
		Assert.True(talk.IsAnswerNPC);
		s.Until(() => { PeopleSteps.Answer(s); return Session.Panel<TalkPanel>() == null && !WorldData.IsPauseWorld; });

		// the player walks up to someone and talks: the player's lines are offered, the answer follows
		HumanData you = PeopleSteps.Someone(s);
		string shown = PeopleSteps.Talk(s, you, "Say hello");
		Assert.Contains("Hello, " + you.Name + ".", shown);
		Assert.True(me.FindFriend(you.ManId).IsExist && you.FindFriend(me.ManId).IsExist);

		// a marker on them, chosen from the marker panel
		PeopleSteps.Open(s, you);
		s.Command("press TalkPanel/MarkerSelectLeftButton");
		s.Command("press TalkPanel/MarkerSelectPanel/Marer3Button");
		s.Command("press TalkPanel/MarkerSelectPanel/CloseButton");
		Assert.Equal(3, you.Marker);
		PeopleSteps.Close(s);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J10_Profiles_FromTalkFamilyTreeFriendsAndResidents() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		// the friend list shows everyone the player knows: not someone they have never talked with
		HumanData you = PeopleSteps.Someone(s, h => h.IsMarriaged && !me.FindFriend(h.ManId).IsExist);
		Assert.DoesNotContain(friendCells(s), c => c.Data == you);
		s.Command("call FriendListPanel CloseButtonClick");

		// a profile from the talk panel, its tabs and the family tree
		PeopleSteps.Open(s, you);
		string profile = s.Command("press TalkPanel/ProfileLeftButton");
		Assert.Contains("[ProfilePanel]", profile);
		Assert.Contains(you.FullName, profile);
		s.Command("call ProfilePanel Tab2ButtonClick");
		s.Command("call ProfilePanel Tab3ButtonClick");
		s.Command("call ProfilePanel Tab4ButtonClick");
		string tree = s.Command("press ProfilePanel/FamilyTreeButton");
		Assert.Contains("[FamilyTreePanel]", tree);
		Assert.Contains(you.GetHusband.Name, tree);
		Assert.All(you.Profile.Children.Select(WorldData.FindProfile).Where(c => !c.IsFetus), c => Assert.Contains(c.Name, tree));
		s.Command("call FamilyTreePanel CloseButtonClick");
		s.Command("call ProfilePanel CloseButtonClick");
		PeopleSteps.Close(s);

		// the talk made them an acquaintance; once they said yes they are friends, on the list
		Assert.Equal(FriendRank.Acquaintance, me.FindFriend(you.ManId).Rank);
		PeopleSteps.Fond(me, you);
		Assert.Contains("Sure! Let's be friends", PeopleSteps.Talk(s, you, "Ask to be friends"));
		Assert.Equal(FriendRank.Friends, me.FindFriend(you.ManId).Rank);
		Assert.Contains(friendCells(s), c => c.Data == you);
		Assert.Contains(you.FullName, s.Command("show"));
		s.Command("call FriendListPanel CloseButtonClick");

		// a steward the player has talked with is listed too: her profile has no family tree, and her looks can't be changed
		AnimalData keeper = WorldData.FindSteward(StewardData.Group.Tavern);
		PeopleSteps.Talk(s, keeper, "Say hello");
		PeopleSteps.Tap(s, friendCells(s).Single(c => c.Data == keeper));
		string card = panel(s, "ProfilePanel");
		Assert.DoesNotContain("FamilyTreeButton", card);
		Assert.Contains("<characterCustomizeButton (off)>", card);
		s.Command("call ProfilePanel CloseButtonClick");
		s.Command("call FriendListPanel CloseButtonClick");

		// the residents: everyone listed; a resident's card, and the full profile from it needs premium (unpaid here)
		Town.Quiet(s);
		s.Command("call AreaMainPanel HumanListButtonClick");
		HumanListPanel people = Session.Panel<HumanListPanel>();
		Assert.Equal(WorldData.GetHumans().Count, people.GetComponentsInChildren<HumanListCell>().Length);
		// (the list does not stop the town: PeopleSteps.Uncovered)
		// picked from the type pull-down: the single women only
		PeopleSteps.Uncovered(s, "input HumanListPanel TypePullDown " + SystemText.Unmarried.GetText() + SystemText.AdultFemale.GetText(),
			() => people.GetComponentsInChildren<HumanListCell>().Length < WorldData.GetHumans().Count);
		HumanData[] shown = people.GetComponentsInChildren<HumanListCell>().Select(c => c.Human).ToArray();
		Assert.NotEmpty(shown);
		Assert.All(shown, h => Assert.True(h.IsFemale && h.IsSingle));
		HumanListCell first = people.GetComponentsInChildren<HumanListCell>().First();
		PeopleSteps.Uncovered(s, "call HumanListPanel/" + first.name + " OnClick", () => Session.Panel<FamilyTreeProfilePanel>() != null);
		Assert.Contains(first.Human.FullName, panel(s, "FamilyTreeProfilePanel"));
		PeopleSteps.Uncovered(s, "press FamilyTreeProfilePanel/ProfileButton", () => Session.Panel<PremiumPanel>() != null);
		Assert.Null(Session.Panel<ProfilePanel>());
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	static FriendListCell[] friendCells(Session s) {
		s.Command("call AreaMainPanel FriendListButtonClick");
		return Session.Panel<FriendListPanel>().GetComponentsInChildren<FriendListCell>();
	}

	[Fact]
	public void J11_Romance_CourtEngageWedAndChooseHomeAndFamilyName() {
		// courted to lovers and settled at the day's turn (Groom), then on, a step a talk
		using Session s = PeopleSteps.Groom();
		HumanData me = s.Me, bride = PeopleSteps.Bride(me);
		Assert.Equal((HumanData.Group.People, JobTitle.Index.People), (me.Company, me.CurrentJob));
		Assert.True(me.HomeArea.IsEnable() && !AreaData.TravelerHomes.Any(h => h.IsEqual(me.HomeArea)));

		// courted on to going steady, then the proposal: she says yes and the wedding is booked on the first free day, two days on
		PeopleSteps.Propose(s, me, bride);
		WeddingReservationPanel booking = Session.Panel<WeddingReservationPanel>();
		Assert.NotNull(booking);
		WeddingData.Info wedding = WorldData.WeddingSchedules.Find(me);
		Assert.Equal(WorldData.SaveData.Today.Value / new GameDate(0).AddDay(1) + 2, wedding.Day);
		Assert.Contains(booking.GetComponentsInChildren<WeddingReservationCell>(), c => c.DateLabel.text == wedding.StrDate && c.GroomNameLabel.text == me.AutoNameLong);
		Assert.Equal(bride.ManId, me.GetFiance.ManId);
		s.Command("call WeddingReservationPanel CloseButtonClick");
		PeopleSteps.Close(s);

		// on the day, a vow: each gives the other their whole heart
		PeopleSteps.Until(s, () => WorldData.WeddingSchedules.Today != null, 60);
		int liking = bride.FindFriend(me.ManId).Impression;
		Assert.Contains("And I vow to love you forever, too.", PeopleSteps.Talk(s, bride, "Make a vow"));
		Assert.True(bride.FindFriend(me.ManId).Impression > liking + 10000);

		// at the altar: the ceremony, then the new home and the family name
		AreaName home = PeopleSteps.Altar(s, me, bride);
		MarriageFamilyNameSelectPanel names = Session.Panel<MarriageFamilyNameSelectPanel>();
		Assert.Equal(("Finch", "Shaw"), (names.MaleFamilyNameLabel.text, names.FemaleFamilyNameLabel.text));
		s.Command("call MarriageFamilyNameSelectPanel FemaleFamilyNameButtonClick");
		s.Command("call AlertPanel Button1Click");
		PeopleSteps.Until(s, () => Session.InTown && !WorldData.IsPauseWorld && Session.Panel<EventPanel>() == null);

		Assert.True(me.IsMarriaged);
		Assert.Equal(bride.ManId, me.GetHusband.ManId);
		Assert.Equal(("Alder Shaw", "Olivia Shaw"), (me.FullName, bride.FullName));
		Assert.Equal((home, home), (me.HomeArea, bride.HomeArea));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J12_Baby_NameTheNewbornThenRenameWithTheNamingBrush() {
		using Session s = PeopleSteps.Married();
		HumanData me = s.Me, wife = me.GetHusband;
		// the couple talk about children (again, if no child came of it) until one is on the way; the test hastens its
		// months to a day, due tomorrow
		for (int i = 0; i < 5 && !wife.IsPregnancy; i++) {
			Assert.Contains("Let's start a family.", PeopleSteps.Talk(s, wife, "Talk about children"));
		}
		HumanData baby = wife.GetBabys(true).Single();
		Assert.True(baby.IsFetus && wife.IsPregnancy);
		GameDate today = WorldData.SaveData.Today;
		baby.Profile.BirthDay.Set(new GameDate(today.ValueYear, today.ValueDay, GameDate.Hour.Morning, GameDate.Koku.First).AddDay(1));

		// at home on the night of the birth: the event, then the name
		me.ChangeCurrentArea(me.HomeArea, true);
		s.UntilTown();
		PeopleSteps.Until(s, () => Session.Panel<NameInputPanel>() != null, 90);
		Assert.Contains("A baby (" + (baby.IsFemale ? "Female" : "Male") + ") was born.", s.Command("show"));
		s.Command("input NameInputPanel NameInputField Daisy");
		s.Command("call NameInputPanel DecisionButtonClick");
		PeopleSteps.Until(s, () => Session.InTown && !WorldData.IsPauseWorld && Session.Panel<EventPanel>() == null);
		Assert.Equal("Daisy Finch", baby.FullName);
		Assert.True(baby.IsBaby && !baby.IsHide && !wife.IsPregnancy);
		Assert.Contains(baby.ManId, me.Profile.Children);

		// a new name: the naming brush in hand, a talk with the baby
		me.AddItem(4403, 1);
		Town.Quiet(s);
		s.Command("call AreaMainPanel ItemBagButtonClick");
		ItemListCell brush = Session.Panel<ItemBagPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 4403);
		PeopleSteps.Tap(s, brush);
		s.Command("call ItemBagPanel CloseButtonClick");
		Assert.Equal(4403u, me.HandItemId);
		PeopleSteps.Open(s, baby);
		s.Command("press Rename your baby");
		s.Command("call TalkPanel ListBackGroundClick");
		Assert.NotNull(Session.Panel<NameInputPanel>());
		s.Command("input NameInputPanel NameInputField Poppy");
		s.Command("call NameInputPanel DecisionButtonClick");
		PeopleSteps.Close(s);
		Assert.Equal("Poppy Finch", baby.FullName);

		// the baby's milk in hand, a talk with the baby: the milk is given and drunk
		me.AddItem(4300, 1);
		Town.Quiet(s);
		s.Command("call AreaMainPanel ItemBagButtonClick");
		PeopleSteps.Tap(s, Session.Panel<ItemBagPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 4300));
		s.Command("call ItemBagPanel CloseButtonClick");
		Assert.Contains("Time for your milk!", PeopleSteps.Talk(s, baby, "Give the milk"));
		Assert.Equal((0, 0), (me.CountItem(4300), baby.CountItem(4300)));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J13_SwitchPlayer_ToTheWifeKeepingTheHusbandInASlot() {
		using Session s = PeopleSteps.Married();
		HumanData me = s.Me, bride = me.GetHusband;
		PeopleSteps.Open(s, bride);
		Assert.Contains("Switch to playing as this person?", s.Command("press Switch to this person"));
		Assert.Contains("Choose a slot for Current character: Alder Finch.", s.Command("call AlertPanel Button1Click"));

		// another slot needs a slot item: without one the shop opens, and the store is unpaid
		CharacterSlotListCell add = Session.Panel<CharacterSlotListPanel>().GetComponentsInChildren<CharacterSlotListCell>().Single(c => c.IsAddSlot);
		PeopleSteps.Tap(s, add);
		Assert.NotNull(Session.Panel<ChargesShopListPanel>());
		s.Command("call ChargesShopListPanel CloseButtonClick");
		Assert.Equal(0, me.CountItem(4022));

		// the first empty slot keeps the husband; then the player is the wife
		CharacterSlotListCell empty = Session.Panel<CharacterSlotListPanel>().GetComponentsInChildren<CharacterSlotListCell>().First(c => c.IsEmptySlot);
		Assert.Contains("Saved Current character: Alder Finch.", PeopleSteps.Tap(s, empty));
		s.Command("call AlertPanel Button1Click");
		s.Until(() => { PeopleSteps.Answer(s); return Session.InTown && !WorldData.IsPauseWorld && Session.Idle; }, 30);
		Assert.Equal(bride.ManId, s.Me.ManId);
		Assert.Equal("Alder Finch", WorldData.SaveData.GetSlotFullName(1));
		Assert.Contains("Olivia Finch", s.Command("show"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void B2_Townsfolk_GoAboutTheDayAndExploreDungeonsInParties() {
		using Session s = Session.Town();
		var areas = new Dictionary<uint, HashSet<AreaName>>();
		var actions = new HashSet<ActionData.ActionCode>();
		var explorers = new HashSet<uint>();
		bool explored = false, returned = false;
		// a party is in the dungeon only some seconds of a koku, so the town is looked at every frame, up to 48 koku
		int until = WorldData.SaveData.Today.Value + 48;
		s.Until(() => {
			Session.Dismiss();
			foreach (HumanData h in WorldData.GetHumans().Where(h => !h.IsPlayer)) {
				if (!areas.TryGetValue(h.ManId, out HashSet<AreaName> seen)) { areas[h.ManId] = seen = new HashSet<AreaName>(); }
				seen.Add(h.NowArea);
				actions.Add(h.ViewAction);
				PartyManager.PartyData party = WorldData.DungeonPartys.Find(h.ManId);
				if (party != null && !party.IsPlayersParty && party.PartyResult == PartyManager.PartyData.Result.Explore) {
					explorers.Add(h.ManId);
					explored |= party.Data.Step > 0;
				} else if (party == null && explorers.Contains(h.ManId) && !AreaData.IsDungeon(h.NowArea)) {
					returned = true;
				}
			}
			return explored && returned && actions.Contains(ActionData.ActionCode.Sleep) || WorldData.SaveData.Today.Value >= until;
		}, 120, 0.25f);
		// most of the town goes about the day in more than one place; work, talk and sleep
		Assert.True(areas.Values.Count(a => a.Count > 1) > areas.Count / 2);
		Assert.Contains(ActionData.ActionCode.Talk, actions);
		Assert.Contains(ActionData.ActionCode.Sleep, actions);
		// a party of townsfolk went into a dungeon, made their way in, and came back
		Assert.True(explored, "no party explored");
		Assert.True(returned, "no explorer came back");
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void Breakup_ThePlayerEndsItAndBothAreLoversNoMore() {
		// lovers (Groom); the player says it is over, and neither is the other's lover any more
		using Session s = PeopleSteps.Groom();
		HumanData me = s.Me, bride = PeopleSteps.Bride(me);
		Assert.Contains("...I understand. Goodbye.", PeopleSteps.Talk(s, bride, "Break up"));
		Assert.Equal((FriendRank.Acquaintance, FriendRank.Acquaintance), (me.FindFriend(bride.ManId).Rank, bride.FindFriend(me.ManId).Rank));
		Assert.Null(bride.GetLover);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}

/// <summary>Steps the people tests share.</summary>
static class PeopleSteps {
	// courting, a step a talk; each time the liking has grown as days together would make it
	public static readonly string[] Steps = { "Say hello", "Ask to be friends", "Get closer", "Confess your love", "Hold hands", "Ask for a kiss", "Go steady" };
	static readonly string[] replies = { "", "Let's be friends, Alder.", "You're mine too, Alder!", "I feel the same way!", "I was hoping you'd ask.", "...Yes.", "Yes, let them all know!" };
	static readonly FriendRank[] ranks = { FriendRank.Acquaintance, FriendRank.Friends, FriendRank.GoodFriend, FriendRank.FreshLover, FriendRank.HandLover, FriendRank.KissLover, FriendRank.OldLover };

	/// <summary>Courts them with the steps from to until (not included).</summary>
	public static void Court(Session s, HumanData me, HumanData you, int from, int until) {
		for (int i = from; i < until; i++) {
			Fond(me, you);
			Assert.Contains(replies[i], Talk(s, you, Steps[i]));
			Assert.Equal((ranks[i], ranks[i]), (me.FindFriend(you.ManId).Rank, you.FindFriend(me.ManId).Rank));
		}
	}

	/// <summary>A new game as a man, Alder Finch, a traveller who courts Olivia Shaw until they are lovers, and so settles
	/// in the town at the day's turn (a traveller may court, not marry).</summary>
	public static Session Groom() {
		Session s = Session.CharacterCreate();
		s.Command("call CharacterCreatePanel AutoButtonClick");
		s.Command("call AlertPanel Button1Click");
		s.Command("input CharacterCreatePanel NameInputField Alder");
		s.Command("input CharacterCreatePanel FamilyInputField Finch");
		s.Command("press CharacterCreatePanel/NextButton");
		s.Command("press CharacterCreatePanel/NextButton");
		s.UntilTown();
		HumanData me = s.Me, bride = WorldData.GetHumans().Single(h => h.FullName == "Olivia Shaw");
		Court(s, me, bride, 0, 4);
		Assert.True(me.IsTraveler && me.IsNewPeople);
		Until(s, () => !me.IsTraveler, 90);
		return s;
	}

	/// <summary>Courts her on to going steady and proposes; she says yes, and the wedding booking is shown.</summary>
	public static void Propose(Session s, HumanData me, HumanData bride) {
		Court(s, me, bride, 4, Steps.Length);
		Fond(me, bride);
		Open(s, bride);
		s.Command("press Propose");
		s.Command("call TalkPanel ListBackGroundClick");
	}

	/// <summary>On the wedding day, at the altar: the ceremony, then the first new home offered is chosen (answered), and
	/// the family names are offered.</summary>
	public static AreaName Altar(Session s, HumanData me, HumanData bride) {
		Until(s, () => WorldData.WeddingSchedules.Today != null, 60);
		me.ChangeCurrentArea(AreaName.area_altar, true);
		Until(s, () => Session.InTown && !WorldData.IsPauseWorld && Session.Idle, 60);
		Until(s, () => Session.Panel<HouseSelectListPanel>() != null, 60);
		AreaName home = WorldData.ScanNewHouseByMarry(me, bride)[0];
		s.Command("call cell_0 OnClick");
		return home;
	}

	/// <summary>Groom, then engaged and wed the same way, the couple in their new home under his family name.</summary>
	public static Session Married() {
		Session s = Groom();
		HumanData me = s.Me, bride = Bride(me);
		Propose(s, me, bride);
		s.Command("call WeddingReservationPanel CloseButtonClick");
		Close(s);
		Altar(s, me, bride);
		s.Command("call MarriageFamilyNameSelectPanel MaleFamilyNameButtonClick");
		s.Command("call AlertPanel Button1Click");
		Until(s, () => Session.InTown && !WorldData.IsPauseWorld && Session.Panel<EventPanel>() == null);
		Assert.Equal(bride.ManId, me.GetHusband?.ManId);
		return s;
	}

	/// <summary>A single woman of the knights whom he may marry.</summary>
	public static HumanData Bride(HumanData me) {
		HumanData bride = WorldData.GetHumans().Single(h => h.FullName == "Olivia Shaw");
		Assert.True(BloodData.IsCanMarriage(true, me, bride));
		return bride;
	}

	/// <summary>An adult townsperson who is about in this area, once one has come.</summary>
	public static HumanData Someone(Session s, System.Func<HumanData, bool> also = null) {
		HumanData found = null;
		Until(s, () => (found = WorldData.CurrentAreaAnimals.Select(a => a.GetHuman)
			.FirstOrDefault(h => h != null && !h.IsPlayer && h.IsAdult && shown(h) && (also == null || also(h)))) != null, 60);
		return found;
	}

	static bool shown(AnimalData a) {
		return a.ViewObject != null && a.ViewObject.transform.position.y > GameSystem.SubspacePosition1.y;
	}

	/// <summary>The liking between the two grows by what days of company would bring.</summary>
	public static void Fond(HumanData me, HumanData you) {
		me.AddImpression(you, 1000);
		you.AddImpression(me, 1000);
	}

	/// <summary>Goes where they are (through the doors), walks up to them and opens a talk. Whoever speaks first on the
	/// way is answered with the last line offered (a polite no); a talk opened with someone else nearer is greeted with the
	/// first (the last may be a challenge to a duel), and tried again a moment later when people have
	/// moved (after ten tries, a koku later); while they sleep, the world runs on. A failure names each try's time,
	/// area, action and talk.</summary>
	public static TalkPanel Open(Session s, AnimalData you) {
		HumanData me = WorldData.PlayerData;
		string seen = "";
		for (int tries = 0; tries < 20; tries++) {
			if (!WorldData.LoadCurrentAreaName.IsEqual(you.NowArea)) {
				me.ChangeCurrentArea(you.NowArea, true);
				s.UntilTown();
			}
			Until(s, () => shown(you) && !WorldData.IsPauseWorld && Session.Panel<AbstractPanel>() is AreaMainPanel, 30);
			Assert.DoesNotContain("nobody named", s.Command("walk " + you.FullName));
			UIButton talkButton = AreaRoot.FindAreaRoot().PlayerNamePlate.NearActionButtons[(int)PlayerNamePlateCell.NearActionType.Talk];
			if (Session.Panel<TalkPanel>() == null) { s.Command("press PlayerNamePlateCell/" + talkButton.name); }
			TalkPanel talk = Session.Panel<TalkPanel>();
			if (talk != null && talk.RightAnimalId == me.ManId && talk.LeftAnimalId == you.AnimalId) {
				s.Command("wait 0.5");		// the player's lines slide up into view
				return talk;
			}
			seen += "\n" + WorldData.SaveData.Today.Value + " " + you.NowArea + " " + you.GetHuman?.ViewAction
				+ " talk " + (talk == null ? "-" : talk.RightAnimalId + ">" + talk.LeftAnimalId) + " top " + Session.Panel<AbstractPanel>()?.GetType().Name;
			if (talk != null) { Close(s, talk.RightAnimalId != me.ManId); }
			if (you.GetHuman?.ViewAction == ActionData.ActionCode.Sleep || tries >= 10) {
				int next = WorldData.SaveData.Today.Value + 1;
				Until(s, () => WorldData.SaveData.Today.Value >= next && you.GetHuman?.ViewAction != ActionData.ActionCode.Sleep, 120);
			} else {
				float moment = Time.time + 3;
				Until(s, () => Time.time >= moment);
			}
		}
		Assert.Fail("no talk with " + you.FullName + " (me " + me.ManId + ", " + you.AnimalId + ")" + seen);
		return null;
	}

	/// <summary>A talk with them: the line chosen, tapped through to the end; answers what was said.</summary>
	public static string Talk(Session s, AnimalData you, string line) {
		Open(s, you);
		string said = s.Command("press " + line);
		Assert.DoesNotContain("no button", said);
		said += s.Command("call TalkPanel ListBackGroundClick");
		Close(s);
		return said;
	}

	/// <summary>Taps the talk on until it ends, choosing the greeting if offered, else the first line offered (or the last).</summary>
	public static void Close(Session s, bool last = false) {
		for (int i = 0; i < 30 && Session.Panel<TalkPanel>() != null; i++) {
			TalkPanel talk = Session.Panel<TalkPanel>();
			if (talk.IsWaitChoice) {
				TalkButtonChoice[] offered = talk.ChoiceButtons.Where(c => c.gameObject.activeSelf).ToArray();
				(Session.Greeting(talk) ?? (last ? offered.Last() : offered.First())).gameObject.SendMessage("OnClick");
				s.Command("wait 0.1");
			} else {
				s.Command("call TalkPanel ListBackGroundClick");
			}
		}
		Assert.Null(Session.Panel<TalkPanel>());
	}

	/// <summary>Gives a command until it has done its part: the town runs under most panels, and someone who comes up to
	/// talk meanwhile covers them (answered with a polite no, then the command is given again).</summary>
	public static void Uncovered(Session s, string command, System.Func<bool> done) {
		s.Until(() => { Answer(s); if (Session.Panel<TalkPanel>() == null) { s.Command(command); } return done(); });
	}

	/// <summary>Taps a list cell; answers what changed on the screen.</summary>
	public static string Tap(Session s, AbstractListCell cell) {
		cell.gameObject.SendMessage("OnClick");
		return s.Command("wait 0.5");
	}

	/// <summary>Answers what comes up by itself: a question in a talk with the last line offered (a polite no: the first may
	/// be "Count me in!" or "Let's go!", which takes the player off to a dungeon or a date), what Session.Dismiss answers, a
	/// request for a review (no), an event (tap on), a door plate walked over (closed).</summary>
	public static void Answer(Session s) {
		AbstractPanel top = AbstractRoot.Find()?.FindPanels<AbstractPanel>().LastOrDefault();
		if (top is TalkPanel talk && talk.IsWaitChoice) {
			talk.ChoiceButtons.Last(c => c.gameObject.activeSelf).gameObject.SendMessage("OnClick");
			return;
		}
		if (Session.Dismiss()) { return; }
		switch (top = AbstractRoot.Find()?.FindPanels<AbstractPanel>().LastOrDefault()) {
		case AlertPanel alert when alert.GetComponentsInChildren<UILabel>().Any(l => l.text.Contains("review")):
			s.Command("call AlertPanel Button1Click");
			break;
		case EventPanel:
			s.Command("call EventPanel TapButtonClick");
			break;
		case HouseListPanel:
		case DoorPlatePanel:
			top.CloseButtonClick();
			break;
		}
	}

	/// <summary>Lets the world run in quarter seconds, answering what comes up, until done.</summary>
	public static void Until(Session s, System.Func<bool> done, double seconds = 30) {
		s.Until(() => { if (done()) { return true; } Answer(s); FrameLoop.Step(0.25f); return done(); }, seconds);
	}
}
