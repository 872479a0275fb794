// The account jobs: settings (J03), the info menu (J04), transfer codes (J05), gems (J18), premium (J19), ads (J25),
// the login bonus and notices (J41), and what runs by itself for the account: the user tables kept on the server
// (B6), ranking points and telemetry (B7). Each goes through the panels as the Player does and asserts what the
// player sees and what the server stand-in keeps.
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J03_Settings_VolumesPlatesAnimations_AccountNicknameLogout() {
		using Session s = Session.Town();
		s.Until(() => npcPlates().Any(p => p.NamePlate.activeSelf));
		s.Command("call AreaMainPanel ConfigButtonClick");
		ConfigPanel config = Session.Panel<ConfigPanel>();
		// the sliders, the name plate pull-down and the animation checks, as the player moves them
		s.Command("input ConfigPanel BGMVolumeSlider 0.4");
		s.Command("input ConfigPanel SEVolumeSlider 0.25");
		Assert.Equal(("40", "25"), (config.BGMVolumeLabel.text, config.SEVolumeLabel.text));
		s.Command("input ConfigPanel NamePlatePullDown " + NamePlateCell.GetShowCategoryText(NamePlateCell.ShowCategory.BestFriend));
		Assert.Contains("<ExploreAnimationToggle/Checks2 (checked)>", s.Command("press ConfigPanel/ExploreAnimationToggle/Checks2"));
		s.Command("call ConfigPanel/BattleAnimationToggle Check2ButtonClick");
		s.Command("call ConfigPanel CloseButtonClick");
		// kept on the device; only the player's own plate is shown (no sweetheart in town yet)
		GameSystem.LocalSaveData kept = GameSystem.LocalSaveData.Load();
		Assert.Equal((0.4f, 0.25f, NamePlateCell.ShowCategory.BestFriend), (kept.VolumeBGM, kept.VolumeSE, kept.NamePlateCategory));
		Assert.Equal((GameSystem.LocalSaveData.AnimationMode.Skip, GameSystem.LocalSaveData.AnimationMode.High), (kept.ExploreAnimationMode, kept.BattleAnimationMode));
		s.Command("wait 0.5");
		Assert.True(Session.Panel<AreaMainPanel>().PlayerNamePlate.NamePlate.activeSelf);
		Assert.DoesNotContain(npcPlates(), p => p.NamePlate.activeSelf);
		string town = s.Command("show");
		Assert.DoesNotContain(npcPlates(), p => town.Contains(p.Data.PlateName));

		// the guest names the account and sets a password (the confirmation must match)
		s.Command("call AreaMainPanel ConfigButtonClick");
		s.Command("call ConfigPanel AccountButtonClick");
		s.Command("input AccountSettingPanel NameInputField Robinhood");
		s.Command("input AccountSettingPanel NewPasswordInputField secret12");
		s.Command("input AccountSettingPanel NewPasswordInputConfirmField secret21");
		Assert.Contains(SystemText.AccountInputNewPasswordMismatch.GetText(), s.Command("call AccountSettingPanel DecisionButtonClick"));
		s.Command("call AlertPanel Button1Click");
		s.Command("input AccountSettingPanel NewPasswordInputConfirmField secret12");
		s.Command("call AccountSettingPanel DecisionButtonClick");
		s.Settle();
		Assert.Contains(SystemText.AccountInputFinished.GetText(), s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		ServerUser user = s.ServerUsers.FindByName("Robinhood");
		Assert.Equal(("secret12", "Robinhood", false), (user["user_pass"], WorldData.MyAccountName, WorldData.IsGuestAccount));

		// the nickname shown in rankings
		s.Command("call ConfigPanel NicknameSettingButtonClick");
		s.Command("input NicknameSettingPanel NicknameInputField Robbie");
		s.Command("call NicknameSettingPanel DecisionButtonClick");
		s.Settle();
		Assert.Equal(("Robbie", "Robbie"), (s.ServerUsers.FindByName("Robinhood")["nick_name"], WorldData.MyNickname));

		// log out: the world is saved to the server first, then the session ends and the title comes back
		string world = System.IO.Path.Combine(s.DataDir + "-server", "users", user.Id, "world.txt");
		System.DateTime before = System.DateTime.UtcNow.AddSeconds(-1);
		Assert.Contains(SystemText.LogoutConfirm.GetText(), s.Command("call ConfigPanel LogoutButtonClick"));
		s.Command("call AlertPanel Button2Click");
		s.Until(() => Session.Panel<AlertPanel>()?.gameObject.activeSelf == true && Session.Idle, 30);
		Assert.Contains(SystemText.LogoutSuccess.GetText(), s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		s.Until(() => Session.Panel<TitlePanel>() != null);
		user = s.ServerUsers.FindByName("Robinhood");
		Assert.Equal(("0", true), (user["online"], System.IO.File.GetLastWriteTimeUtc(world) >= before));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>The name plates of the townsfolk in view.</summary>
	static IEnumerable<NamePlateCell> npcPlates() {
		return Session.Panel<AreaMainPanel>().GetComponentsInChildren<NamePlateCell>().Where(c => c.Data != null && !c.Data.IsPlayer);
	}

	[Fact]
	public void J04_InfoMenu_GiftBoxGuidesSerialCodeBoards() {
		using Session s = Session.Town();
		string account = WorldData.MyAccountName;
		int gifts = s.Me.CountItem(2501);
		s.Command("call AreaMainPanel InfoMenuButtonClick");
		// the gift box: the welcome letter from the server, read and answered (its gift taken), and gone from the server
		s.Command("call InfoMenuPanel GiftBoxButtonClick");
		s.Settle();
		Assert.Contains("Welcome", s.Command("show").Split("[MailPanel]")[1]);
		Assert.Contains("[MailDetailsPanel]", s.Command("call MailListCell OnClick"));
		Assert.Contains("Got " + Master.GetItemRecord(2501).Name + ".", s.Command("call MailDetailsPanel ReplyButtonClick"));
		s.Settle();
		Assert.Equal(gifts + 1, s.Me.CountItem(2501));
		Assert.Empty(s.ServerUsers.FindByName(account).Read("mail"));
		s.Command("call ItemGetPanel CloseButtonClick");
		Assert.Contains(SystemText.ListNoCell.GetText(), s.Command("show").Split("[MailPanel]")[1]);
		s.Command("call MailPanel CloseButtonClick");

		// a serial code: none typed gets an alert; a good one brings its reward into the gift box, which opens
		int bread = s.Me.CountItem(1300);
		s.Command("call InfoMenuPanel SerialCodeInputButtonClick");
		Assert.Contains(SystemText.SerialCodeEmpty.GetText(), s.Command("call SerialCodeInputPanel DecisionButtonClick"));
		s.Command("call AlertPanel Button1Click");
		s.Command("input SerialCodeInputPanel SerialCodeInputField BREAD2024");
		s.Command("call SerialCodeInputPanel DecisionButtonClick");
		s.Settle();
		Assert.Contains("Serial code", s.Command("show").Split("[MailPanel]")[1]);
		s.Command("call MailListCell OnClick");
		s.Command("call MailDetailsPanel ReplyButtonClick");
		s.Settle();
		Assert.Equal(bread + 3, s.Me.CountItem(1300));
		s.Command("call ItemGetPanel CloseButtonClick");
		s.Command("call MailPanel CloseButtonClick");
		// the same code again: the server refuses it and the panel says so
		s.Command("call InfoMenuPanel SerialCodeInputButtonClick");
		s.Command("input SerialCodeInputPanel SerialCodeInputField BREAD2024");
		s.Command("call SerialCodeInputPanel DecisionButtonClick");
		s.Settle();
		Assert.Contains(SystemText.SerialCodeError.GetText(), s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		s.Command("call SerialCodeInputPanel CloseButtonClick");

		// what's new, and the notice boards
		Assert.Contains("[WebPanel]", s.Command("call InfoMenuPanel WhatsNewButtonClick"));
		s.Command("call WebPanel CloseButtonClick");
		s.Command("call InfoMenuPanel BoardMenuOpenButtonClick");
		Assert.Contains("[KnightsMenuPanel]", s.Command("call BoardMenuPanel KnightsBoardButtonClick"));
		s.Command("call KnightsMenuPanel CloseButtonClick");
		Assert.Contains("[GossipMenuPanel]", s.Command("call BoardMenuPanel GossipBoardButtonClick"));
		s.Command("call GossipMenuPanel CloseButtonClick");
		s.Command("call BoardMenuPanel CloseButtonClick");

		// a guide: its pages one tap at a time, then it closes
		s.Command("call InfoMenuPanel GuideButtonClick");
		Assert.Contains("Shops", s.Command("show").Split("[GuideListPanel]")[1]);
		// (the first guide list opened is an achievement)
		s.Until(() => Session.Panel<AchievementGetPanel>() != null);
		s.Command("call AchievementGetPanel CloseButtonClick");
		Assert.Contains("I am Wiala", s.Command("call GuideListCell OnClick"));
		Assert.Contains("Walk around town", s.Command("call GuidePanel ScreenButtonClick"));
		Assert.Contains("Good luck!", s.Command("call GuidePanel ScreenButtonClick"));
		Assert.Contains("closed: GuidePanel", s.Command("call GuidePanel ScreenButtonClick"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J05_TransferCodes_IssueOneWithAPermit_BringTheCharacterIn() {
		using Session s = Session.Town();
		// no transfer permit: the confirmation says so and offers the shop instead of issuing
		s.Command("call AreaMainPanel MigrantPasswordIssueButtonClick");
		Assert.Contains(s.Me.FullName, s.Command("show").Split("[MigrantPasswordIssueListPanel]")[1]);
		s.Command("call MigrantPasswordIssueListCell OnClick");
		s.Command("press MigrantCharacterProfilePanel/DecisionButton");
		MigrantPasswordIssueConfirmPanel confirm = Session.Panel<MigrantPasswordIssueConfirmPanel>();
		Assert.Equal("You have no Transfer Permit.", confirm.WarningLabel.text);
		Assert.Equal((false, true), (confirm.IssueButton.activeSelf, confirm.ShopButton.activeSelf));
		Assert.Contains("no button", s.Command("press MigrantPasswordIssueConfirmPanel/IssueButton"));
		s.Settle();
		Assert.True(string.IsNullOrEmpty(confirm.CodeLabel.text));
		closeAll(s);

		// a permit bought with real money elsewhere (the test's purchase, kept with the account's paid items on the
		// server): the next login reads it into the bag
		string account = WorldData.MyAccountName;
		s.ServerUsers.FindByName(account).Write("user_item", new Dictionary<string, object> {
			["item_id=4750;"] = new Dictionary<string, object> { ["item_id"] = "4750", ["count"] = "1", ["repayment"] = "0" } });
		s.Restart();
		s.Continue();
		Assert.Equal(1, s.Me.CountItem(4750));
		s.Command("call AreaMainPanel MigrantPasswordIssueButtonClick");
		s.Command("call MigrantPasswordIssueListCell OnClick");
		s.Command("press MigrantCharacterProfilePanel/DecisionButton");
		confirm = Session.Panel<MigrantPasswordIssueConfirmPanel>();
		s.Command("press MigrantPasswordIssueConfirmPanel/IssueButton");
		s.Settle();
		string code = confirm.CodeLabel.text;
		Assert.Matches("^[A-Z0-9]{8}$", code);
		Assert.Equal(0, s.Me.CountItem(4750));
		ServerUser user = s.ServerUsers.FindByName(account);
		Assert.Equal("0", (string)((Dictionary<string, object>)user.Read("user_item").Values.Single())["count"]);
		Dictionary<string, object> migrant = (Dictionary<string, object>)user.Read("migrant").Values.Single();
		Assert.Equal((code, s.Me.FamilyName), ((string)migrant["migrant_code"], (string)migrant["name_family"]));
		closeAll(s);
		// the account's issued codes, listed from the server
		Town.Quiet(s);
		s.Command("call AreaMainPanel MigrantCharacterListButtonClick");
		s.Settle();
		Assert.Contains(s.Me.FullName, s.Command("show").Split("[MigrantCharacterListPanel]")[1]);
		Assert.Contains(code, s.Command("call MigrantCharacterListCell OnClick"));
		closeAll(s);

		// the code entered in the kingdom brings the character in as a traveler, to a free tavern room
		int people = WorldData.Companys.DictHumans.Count;
		Town.Quiet(s);
		s.Command("call AreaMainPanel MigrantPasswordInputButtonClick");
		s.Command("input MigrantPasswordInputPanel PasswordInputField " + code);
		s.Command("press MigrantPasswordInputPanel/DecisionButton");
		s.Settle();
		Assert.Contains(s.Me.FullName, s.Command("show").Split("[MigrantCharacterProfilePanel]")[1]);
		s.Command("press MigrantCharacterProfilePanel/DecisionButton");
		s.Settle();
		Assert.Contains(string.Format(SystemText.MigrantPasswordInputSuccess.GetText(), s.Me.FullName), s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		HumanData guest = WorldData.Companys.DictHumans.Values.Single(h => h.IsMigrantFlag);
		Assert.Equal((people + 1, s.Me.FullName, true), (WorldData.Companys.DictHumans.Count, guest.FullName, guest.IsTraveler));
		Assert.Contains(guest.HomeArea, AreaData.TravelerHomes);
		// one room is left free: no more codes for now
		Assert.Equal(SystemText.MigrantPasswordCanNotInput.GetText(), Session.Panel<MigrantPasswordInputPanel>().WarningLabel.text);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Closes the panels over the main panel, top first.</summary>
	static void closeAll(Session s) {
		for (AbstractPanel top; (top = AbstractRoot.Find().FindPanels<AbstractPanel>().LastOrDefault()) != null && !(top is AreaMainPanel);) {
			top.CloseButtonClick();
			s.Command("wait 0.1");
		}
	}

	[Fact]
	public void J18_BuyGems_TheStoreOffersTheMasterPacks_NothingIsBought() {
		using Session s = Session.Town();
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel ChargesShopButtonClick");
		string list = s.Command("call ChargesShopListPanel GemBuyButtonClick").Split("[GemBuyListPanel]")[1];
		Assert.True(list.Contains("Gems: 0") && list.Contains("Gem Pouch") && list.Contains("Gem Chest"), list);
		Assert.Contains("Buy Gem Pouch for 120?", s.Command("call GemBuyListCell BuyButtonClick"));
		// yes: the loading panel stays until the store answers, which is that nothing was bought
		Session.Panel<AlertPanel>().Button2Click();
		Assert.True(AbstractRoot.Find().IsNowLoadingPanel);
		s.Until(() => !AbstractRoot.Find().IsNowLoadingPanel);
		Assert.Equal(0, ValbenixGem.GetGemCount());
		Assert.Contains("Gems: 0", s.Command("show").Split("[GemBuyListPanel]")[1]);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>The test's own gift of gems: the server's balance and the device's.</summary>
	static ServerUser giveGems(Session s, int server, int device) {
		ServerUser user = s.ServerUsers.FindByName(WorldData.MyAccountName);
		user["gem"] = server.ToString();
		user.Save();
		PlayerPrefs.SetInt("gem_count", device);
		ValbenixGem.ResetGemCache();
		return user;
	}

	[Fact]
	public void J19_Premium_NeededForProfiles_TheLegendBookBoughtWithGemsOrSentInALetterGivesPremium() {
		using Session s = Session.Town();
		// someone's full profile needs premium: the panel says so and offers the premium shop
		s.Command("call AreaMainPanel HumanListButtonClick");
		s.Command("call HumanListCell OnClick");
		Assert.Contains(SystemText.PremiumNotMemberInductionCaution.GetText(), s.Command("call FamilyTreeProfilePanel ProfileButtonClick"));
		Assert.DoesNotContain("[ProfilePanel]", s.Command("show"));
		// the premium book costs 300 gems: with none it cannot be bought
		Assert.Contains("Legend Book", s.Command("press PremiumPanel/ShopButton"));
		Assert.Contains("<BuyButton (off)>", s.Command("call ChargesShopListCell OnClick"));
		s.Command("call ShopBuyConfirmPanel CloseButtonClick");
		// with 500 gems: the server takes 300 and the held book gives 30 days of premium
		ServerUser user = giveGems(s, 500, 500);
		Assert.Contains("<BuyButton>", s.Command("call ChargesShopListCell OnClick"));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		s.Settle();
		user = s.ServerUsers.FindByName(WorldData.MyAccountName);
		Assert.Equal((true, 29, 200, 0), (PremiumData.IsPremium, PremiumData.RemainTotalDays, ValbenixGem.GetGemCount(), s.Me.CountItem(4420)));
		Assert.Equal(("200", "0", GameSystem.Date2String(PremiumData.LimitDate)), (user["gem"], (string)user.Read("held")["4420"], user["premium"]));

		// a Legend Book sent in a gift-box letter is used as it is taken: 30 days more
		s.Command("call ChargesShopListPanel CloseButtonClick");
		s.Command("call FamilyTreeProfilePanel CloseButtonClick");
		s.Command("call HumanListPanel CloseButtonClick");
		takeLetter(s, "4420");
		user = s.ServerUsers.FindByName(WorldData.MyAccountName);
		Assert.Equal((59, "0", GameSystem.Date2String(PremiumData.LimitDate)), (PremiumData.RemainTotalDays, (string)user.Read("held")["4420"], user["premium"]));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>The operator sends a gift-box letter with one of that item; the player opens the gift box and takes it.</summary>
	static void takeLetter(Session s, string itemId) {
		ServerUser user = s.ServerUsers.FindByName(WorldData.MyAccountName);
		Dictionary<string, object> box = user.Read("mail");
		box["99"] = letter("99", "Item", itemId, "1");
		user.Write("mail", box);
		s.Command("call AreaMainPanel InfoMenuButtonClick");
		s.Command("call InfoMenuPanel GiftBoxButtonClick");
		s.Settle();
		s.Command("call MailListCell OnClick");
		s.Command("call MailDetailsPanel ReplyButtonClick");
		s.Settle();
		s.Command("call ItemGetPanel CloseButtonClick");
		s.Command("call MailPanel CloseButtonClick");
		s.Command("call InfoMenuPanel CloseButtonClick");
	}

	/// <summary>A gift-box letter of the operator's, as the server keeps it.</summary>
	static Dictionary<string, object> letter(string mailId, string kind, string itemId, string count) {
		return new Dictionary<string, object> { ["mail_id"] = mailId, ["message"] = "\nA gift\nFor you.", ["item_id"] = itemId, ["item_count"] = count,
			["kind"] = kind, ["readonly"] = "1", ["date"] = "2024-01-01 00:00:00", ["limit_date"] = "2037-12-31 23:59:59" };
	}

	[Fact]
	public void Gems_TheServerRefusesASpendPastItsBalance_NoPremiumWithoutAHeldTicket() {
		using Session s = Session.Town();
		// the device says 300 gems, the server keeps 100: the spend is refused and the device's count goes back
		ServerUser user = giveGems(s, 100, 300);
		Assert.True(ShopData.Buy(s.Me, Master.GetShopRecords(101).Single()));
		Assert.Equal(0, ValbenixGem.GetGemCount());
		s.Settle();
		user = s.ServerUsers.FindByName(WorldData.MyAccountName);
		Assert.Equal((300, false, "100", null), (ValbenixGem.GetGemCount(), PremiumData.IsPremium, user["gem"], user["premium"]));
		Assert.Empty(user.Read("held"));
	}

	[Fact]
	public void J25_WatchAnAd_TheViewsLeftFromTheServer_NoAdIsFilled() {
		using Session s = Session.Town();
		int smoke = s.Me.CountItem(3900);
		Assert.Equal(("3", 3), (s.ServerUsers.FindByName(WorldData.MyAccountName)["ad_left"], AdManager.LeftCount));
		// the ad item lies at the spot drawn: its zone opens the ad shop (shop 125)
		var spot = (Dictionary<string, object>)ResourceLoad.Json("AdsItemPos").Values.ElementAt(PlayerPrefs.GetInt("AdsItemSpot"));
		Town.WalkTo(s, EnumUtility.Parse<AreaName>((string)spot["area"]));
		Town.Use(s, "AdsItem");
		Assert.Equal(new byte[] { 125 }, Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Select(c => c.Shop.ShopNo).Distinct());
		s.Command("call ChargesShopListPanel CloseButtonClick");
		Town.Quiet(s);
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel ChargesShopButtonClick");
		s.Command("call ChargesShopListPanel Tab2ButtonClick");
		// the ad row: the ad network is asked (the ad panel) and fills none, so no ad can be shown
		ChargesShopListCell adRow = Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Single(c => c.Shop.IsAdCurrency);
		adRow.OnClick();
		Assert.Equal((AdPanel.Modes.ListView, false), (Session.Panel<AdPanel>().Mode, GameSystem.Instance.IsAdListFlg));
		Assert.Contains(SystemText.CannotAdShow.GetText(), s.Command("show"));
		s.Until(() => Session.Panel<AdPanel>() == null);
		Assert.Equal((smoke, 3), (s.Me.CountItem(3900), AdManager.LeftCount));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J41_LoginBonusAndNotice_OncePerDay() {
		using Session s = Session.CharacterCreate();
		s.Command("call CharacterCreatePanel AutoButtonClick");
		s.Command("call AlertPanel Button2Click");
		s.Command("press CharacterCreatePanel/NextButton");
		s.Command("press CharacterCreatePanel/NextButton");
		// arriving in the new world: the day's login bonus, then the operator's notice
		s.Until(() => AbstractRoot.Find()?.FindPanels<AbstractPanel>().LastOrDefault() is LoginBonusPanel && Session.Idle, 60);
		LoginBonusPanel bonus = Session.Panel<LoginBonusPanel>();
		Assert.Equal(("Day 1", "Breadx3"), (bonus.DayLabel.text, bonus.RewardLabel.text.Trim()));
		Assert.True(s.Me.CountItem(1300) >= 3);
		Assert.Contains("Check the gift box", s.Command("call LoginBonusPanel CloseButtonClick"));
		// the notice's page, on the game server
		s.Command("press NoticeInfoPanel/UrlButton");
		string page = Session.Panel<WebPanel>().Url;
		Assert.Equal(HttpRequest.BaseUrl + "web/en/news.html", page);
		Assert.True(new System.Net.Http.HttpClient().Send(new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, page)).IsSuccessStatusCode);
		s.Command("call WebPanel CloseButtonClick");
		s.Command("call NoticeInfoPanel CloseButtonClick");
		s.UntilTown();

		// started again the same day: neither comes again
		int bread = s.Me.CountItem(1300);
		s.Restart();
		s.Until(() => Session.Panel<TitlePanel>() != null);
		s.Command("press MaskCollider");
		bool shown = false;
		s.Until(() => {
			shown |= Session.Panel<LoginBonusPanel>() != null || Session.Panel<NoticeInfoPanel>() != null;
			Session.Dismiss();
			return Session.InTown && !WorldData.IsPauseWorld && Session.Idle;
		}, 60);
		Assert.False(shown);
		Assert.Equal(bread, s.Me.CountItem(1300));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void B6_AccountData_GiftsKeptOnTheServer_ReadBackAtLogin() {
		using Session s = Session.Town();
		string account = WorldData.MyAccountName;
		// the operator sends gifts: a paid item, a herb for the encyclopedia, a weapon and a skill book
		ServerUser user = s.ServerUsers.FindByName(account);
		Dictionary<string, object> box = user.Read("mail");
		foreach ((string kind, string id, string count) in new[] { ("Item", "4100", "2"), ("Item", "400", "1"), ("Weapon", "102", "1"), ("Skill", "2", "1") }) {
			string n = (box.Count + 1).ToString();
			box[n] = letter(n, kind, id, count);
		}
		user.Write("mail", box);
		s.Command("call AreaMainPanel InfoMenuButtonClick");
		s.Command("call InfoMenuPanel GiftBoxButtonClick");
		s.Settle();
		for (int i = 0; i < 5; i++) {
			s.Command("call MailListCell OnClick");
			s.Command("call MailDetailsPanel ReplyButtonClick");
			s.Settle();
			s.Command("call ItemGetPanel CloseButtonClick");
		}
		// the server keeps the paid item, the encyclopedia entry, the weapon and the skill; the letters are gone
		user = s.ServerUsers.FindByName(account);
		Assert.Empty(user.Read("mail"));
		Assert.Contains(rows(user, "user_item"), r => r["item_id"] == "4100" && r["count"] == "2");
		Assert.Contains(rows(user, "user_dict"), r => r["item_id"] == "400");
		Assert.Contains(rows(user, "user_weapon"), r => r["weapon_id"] == "102");
		Assert.Contains(rows(user, "user_skill"), r => r["skill_id"] == "2");

		// started again, the account's paid items, encyclopedia, weapons and skills are read from the server
		s.Restart();
		s.Continue();
		Assert.Equal(2, User.Item.Single(i => i.ItemId == 4100).Count);
		Assert.Contains(User.DictItem, d => d.ItemId == 400);
		Assert.True(s.Me.IsHaveWeapon(102) && s.Me.IsHaveSkill(2));
		Assert.Equal(2, s.Me.CountItem(4100));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	static List<Dictionary<string, string>> rows(ServerUser user, string table) {
		return user.Read(table).Values.Select(r => ((Dictionary<string, object>)r).ToDictionary(kv => kv.Key, kv => kv.Value as string)).ToList();
	}

	[Fact]
	public void B7_RankingPointsEarnedSentAndKeptThroughAnInterruption_TelemetryKept() {
		// a week of the flower festival
		using Session s = Session.Town(LimitedEventType.Job);
		HumanData me = s.Me;
		string account = WorldData.MyAccountName;
		// the login told the telemetry server of the start, with the gems held
		List<Dictionary<string, string>> kpi = rows(s.ServerUsers.FindByName(account), "kpi");
		Assert.Contains(kpi, e => e["action"] == "Start" && e["opt03"] == "0");

		// an achievement is reported too
		s.Command("call AreaMainPanel InfoMenuButtonClick");
		s.Command("call InfoMenuPanel GuideButtonClick");
		s.Command("call GuideListCell OnClick");
		for (int i = 0; i < 3; i++) { s.Command("call GuidePanel ScreenButtonClick"); }
		s.Settle();
		kpi = rows(s.ServerUsers.FindByName(account), "kpi");
		Assert.Contains(kpi, e => e["action"] == "Achievement" && e["guid"] == account);
		s.Command("call GuideListPanel CloseButtonClick");
		s.Command("call InfoMenuPanel CloseButtonClick");

		// the flower festival: a daisy picked by the river earns 10 points, sent to the event's ranking at once
		string festival = Master.GetLimitedEventRecord().EventId.ToString();
		System.Func<string> sent = () => (string)((Dictionary<string, object>)s.ServerUsers.FindByName(account).Read("rank")[festival])["point"];
		int daisies = me.CountItem(211);
		while (me.CountItem(211) == daisies) { pickByTheRiver(s); }
		s.Settle();
		Assert.Equal(("10", 0), (sent(), GameSystem.Instance.LoadLocalEventPoint()));

		// the game stops as another daisy is picked: its points are kept on the device, and sent with the next ones
		do {
			use(s, "Plant", () => me.IsWorkingMotion);
			s.Until(() => GameSystem.Instance.LoadLocalEventPoint() > 0 || !me.IsWorkingMotion);
		} while (GameSystem.Instance.LoadLocalEventPoint() == 0);
		s.Restart();
		s.Continue();
		me = s.Me;
		Assert.Equal(("10", 10), (sent(), GameSystem.Instance.LoadLocalEventPoint()));
		daisies = me.CountItem(211);
		while (me.CountItem(211) == daisies) { pickByTheRiver(s); }
		s.Settle();
		Assert.Equal(("30", 0, GameSystem.ServerSaveCondition.AddPointEnd), (sent(), GameSystem.Instance.LoadLocalEventPoint(), GameSystem.Instance.GetServerSaveCondition()));

		// the event's ranking lists the player with them
		Town.Quiet(s);
		s.Command("press AreaMainPanel/LimitedEventButton");
		s.Command("press LimitedEventAutoMoveListPanel/RankingButton");
		s.Settle();
		Assert.Contains("30 pt", s.Command("show"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}

/// <summary>Account settings: who may change what, and what the server refuses.</summary>
public class AccountSettingRules {
	[Fact]
	public void ARegisteredAccount_NeedsItsOldPassword() {
		using Session s = Session.Town();
		rename(s, "Robinhood", "", "secret12");
		// registered now: the name stays, and the old password must be given
		rename(s, null, "wrong1", "secret34");
		Assert.Contains(SystemText.AccountInputOldPasswordMismatch.GetText(), s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		Assert.Equal("secret12", s.ServerUsers.FindByName("Robinhood")["user_pass"]);
		s.Command("input AccountSettingPanel OldPasswordInputField secret12");
		s.Command("call AccountSettingPanel DecisionButtonClick");
		s.Settle();
		Assert.Equal(("secret34", "secret34"), (s.ServerUsers.FindByName("Robinhood")["user_pass"], WorldData.MyAccountPass));
	}

	[Fact]
	public void AGuest_CannotTakeANameInUse() {
		using Session s = Session.Town();
		s.ServerUsers.Create("Taken", "pass1234");
		string guest = WorldData.MyAccountName;
		rename(s, "Taken", "", "secret12");
		Assert.Contains(SystemText.AccountInputNameOverlap.GetText(), s.Command("show"));
		Assert.Equal((guest, true, "pass1234"), (WorldData.MyAccountName, WorldData.IsGuestAccount, s.ServerUsers.FindByName("Taken")["user_pass"]));
	}

	/// <summary>Opens the account settings from the main screen (if not open) and submits a name (null: as shown) and passwords.</summary>
	static void rename(Session s, string name, string old, string password) {
		if (Session.Panel<AccountSettingPanel>() == null) {
			s.Command("call AreaMainPanel ConfigButtonClick");
			s.Command("call ConfigPanel AccountButtonClick");
		}
		if (name != null) { s.Command("input AccountSettingPanel NameInputField " + name); }
		s.Command("input AccountSettingPanel OldPasswordInputField " + old);
		s.Command("input AccountSettingPanel NewPasswordInputField " + password);
		s.Command("input AccountSettingPanel NewPasswordInputConfirmField " + password);
		s.Command("call AccountSettingPanel DecisionButtonClick");
		s.Settle();
		if (Session.Panel<AlertPanel>() != null && s.Command("show").Contains(SystemText.AccountInputFinished.GetText())) {
			s.Command("call AlertPanel Button1Click");
		}
	}
}

/// <summary>Transfer codes: their form, and a code nobody issued.</summary>
public class TransferCodeRules {
	[Theory]
	[InlineData("ABCD2345", true)]
	[InlineData("abc", false)]
	[InlineData("ABCD-234", false)]
	[InlineData("ABCDEFGHJK2345678", false)]
	public void TheFormOfACode(string code, bool valid) {
		Assert.Equal(valid, CompanyTraveler.CheckMakeGuestPassword(code));
	}

	[Fact]
	public void ACodeNobodyIssued_BringsNobody() {
		using Session s = Session.Town();
		int people = WorldData.Companys.DictHumans.Count;
		s.Command("call AreaMainPanel MigrantPasswordInputButtonClick");
		s.Command("input MigrantPasswordInputPanel PasswordInputField ZZZZ9999");
		s.Command("press MigrantPasswordInputPanel/DecisionButton");
		s.Settle();
		Assert.Contains(SystemText.MigrantPasswordError.GetText(), s.Command("show"));
		Assert.Null(Session.Panel<MigrantCharacterProfilePanel>());
		Assert.Equal(people, WorldData.Companys.DictHumans.Count);
	}
}

/// <summary>The login bonus: a day's reward once a day, the days in turn, and day 1 again after the last.</summary>
public class LoginBonusRules {
	[Fact]
	public void NextDay_LastDayWraps_SameDayNothing() {
		using Session s = Session.Town();
		// the device last took day 2's reward on an earlier day: today is day 3 (five worms)
		int worms = s.Me.CountItem(300);
		PlayerPrefs.SetInt("loginbonus_day", 2);
		PlayerPrefs.SetString("loginbonus_date", "20240101");
		LoginbonusData day3 = LoginbonusData.Receive(s.Me);
		Assert.Equal((3, worms + 5), (day3.Day, s.Me.CountItem(300)));
		// taken today: nothing more
		Assert.Null(LoginbonusData.Receive(s.Me));
		// after the last day with a reward (day 7, money) comes day 1 again
		PlayerPrefs.SetInt("loginbonus_day", 7);
		PlayerPrefs.SetString("loginbonus_date", "20240101");
		Assert.Equal(1, LoginbonusData.Receive(s.Me).Day);
	}
}
