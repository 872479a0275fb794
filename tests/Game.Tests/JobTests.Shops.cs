// The jobs of the item bag, the shops and what goes with them: the bag (J15), town and special shops (J16), exchange
// shops and the amber gacha (J17), recycling (J20), the stall and the farm table (J21), the delivery desk and the
// fishing contest (J22), the gachas (J23) and the offline-action list (J24). The money and items a test starts with
// are its input, or earned as a new player earns them (the helpers at the end); the game does the buying, selling and
// paying.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J15_ItemBag_HoldUsePutDownEquipAndSpecialItems() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddItem(2600, 2);	// Rose Perfume
		me.AddItem(1600, 2);	// Candy
		me.AddItem(2402, 1);	// Feather Hat
		me.AddItem(5100, 1);	// a book: a special item, kept out of the bag
		s.Command("call AreaMainPanel ItemBagButtonClick");
		ItemBagPanel bag = Session.Panel<ItemBagPanel>();
		Assert.DoesNotContain(5100u, bagIds(bag));
		// the type pull-down shows the food only, then all again
		s.Command("input ItemBagPanel TypePullDown " + ItemSortFlags.Food.GetLabelText());
		Assert.Contains(1600u, bagIds(bag));
		Assert.DoesNotContain(2600u, bagIds(bag));
		s.Command("input ItemBagPanel TypePullDown " + ItemSortFlags.All.GetLabelText());

		// hold the perfume and use it: one is used up (a row is named by its list: the worn list has rows of the same names)
		s.Command("call ItemBagPanel/" + bagCell(bag, 2600).name + " OnClick");
		Assert.Equal(2600u, me.HandItemId);
		s.Command("press ItemBagPanel/UseButton");
		Assert.Equal(1, me.CountItem(2600));

		// hold the candy and put it down at the player's feet
		s.Command("call ItemBagPanel/" + bagCell(bag, 1600).name + " OnClick");
		Assert.Equal(1600u, me.HandItemId);
		s.Command("press ItemBagPanel/PutButton");
		until(s, () => me.CountItem(1600) == 1);
		Assert.Contains(WorldData.DropData.ListNormal(WorldData.LoadCurrentAreaName), d => d.ItemId == 1600 && d.Owner == me.ManId);

		// the hat is equipped by using it and listed with what the player wears; taken off from there
		s.Command("call ItemBagPanel/" + bagCell(bag, 2402).name + " OnClick");
		s.Command("call ItemBagPanel HandItemUseButtonClick");
		Assert.Equal(2402u, me.GetCurrentAccessory(AccessoryType.Head));
		EquipItemListPanel worn = bag.EquipItemPanel;
		s.Command("call EquipItemPanel/" + worn.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 2402).name + " OnClick");
		s.Command("press ItemBagPanel/EquipItemRemoveButton");
		Assert.Equal(0u, me.GetCurrentAccessory(AccessoryType.Head));
		Assert.DoesNotContain(2402u, worn.GetComponentsInChildren<ItemListCell>().Select(c => c.Item.Id));

		// the special items: the book under the third tab
		s.Command("call ItemBagPanel SpecialItemButtonClick");
		s.Command("call SpecialItemListPanel Tab3ButtonClick");
		Assert.Contains(5100u, Session.Panel<SpecialItemListPanel>().GetComponentsInChildren<ItemListCell>().Select(c => c.Item.Id));

		// the candy held and sold in a talk to someone who has the money, at seven tenths of its price
		s.Command("call SpecialItemListPanel CloseButtonClick");
		s.Command("call ItemBagPanel/" + bagCell(bag, 1600).name + " OnClick");
		s.Command("call ItemBagPanel CloseButtonClick");
		HumanData buyer = PeopleSteps.Someone(s, h => h.Money >= 120);
		(int money, int candies) = (me.Money, buyer.CountItem(1600));
		Assert.Contains("Would you buy this Candy from me?", PeopleSteps.Talk(s, buyer, "Sell your Candy"));
		Assert.Equal((money + 3, 0, candies + 1), (me.Money, me.CountItem(1600), buyer.CountItem(1600)));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J16_Shops_BuyAtTownShopAndSpecialShop() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddMoney(500 - me.Money);
		Town.WalkTo(s, AreaName.area_marketstreet);

		// the grocer: three vegetable soups at 20 G
		useZone(s, "Shop4");
		ChargesShopListPanel shop = Session.Panel<ChargesShopListPanel>();
		Assert.Contains("Grocer", s.Command("show"));
		tap(s, shop.GetComponentsInChildren<ChargesShopListCell>().Single(c => c.ArticleId == 1301));
		ShopBuyConfirmPanel confirm = Session.Panel<ShopBuyConfirmPanel>();
		s.Command("call ShopBuyConfirmPanel PlusButtonClick");
		s.Command("call ShopBuyConfirmPanel PlusButtonClick");
		ShopArticleInfoDrawer article = confirm.GetComponent<ShopArticleInfoDrawer>();
		Assert.Equal((3, "60"), (article.BuyNum, article.PriceTotalLabel.text));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Null(Session.Panel<ShopBuyConfirmPanel>());
		Assert.Equal((440, 3), (me.Money, me.CountItem(1301)));
		s.Command("call ChargesShopListPanel CloseButtonClick");

		// the special shop of the shop menu sells for gems: with none, nothing can be bought
		Town.Quiet(s);
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel ChargesShopButtonClick");
		shop = Session.Panel<ChargesShopListPanel>();
		tap(s, shop.GetComponentsInChildren<ChargesShopListCell>().Single(c => c.ArticleId == 4810));
		confirm = Session.Panel<ShopBuyConfirmPanel>();
		Assert.False(confirm.BuyButton.isEnabled);
		Assert.Equal("Not enough Gems.", confirm.GetComponent<ShopArticleInfoDrawer>().WarningLabel.text);
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Equal((440, 0), (me.Money, me.CountItem(4810)));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J17_ExchangeShops_TradeAmberForGoodsAndAtTheAmberGacha() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		// amber earned as the flower festival's mission pays it: 20 job points (plants picked by the river), 10 amber
		takeMissions(s);
		pickByTheRiver(s);
		reportMission(s, 500);
		Town.WalkTo(s, AreaName.area_marketstreet);

		// the exchange: a music box for 5 amber
		useZone(s, "TradeShop1");
		TradeShopListPanel trade = Session.Panel<TradeShopListPanel>();
		Assert.Equal("Amber: 10", trade.CurrencyLabel.text);
		tap(s, trade.GetComponentsInChildren<TradeShopListCell>().Single(c => c.Shop.ArticleId == 2800));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Equal((5, 1), (me.CountItem(3200), me.CountItem(2800)));
		Assert.Equal("Amber: 5", trade.CurrencyLabel.text);
		s.Command("call TradeShopListPanel CloseButtonClick");

		// the amber gacha of the shop menu: a tonic for 10, too many for the 5 left
		Town.Quiet(s);
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel TradeAmberShop1ButtonClick");
		Assert.Contains("Amber exchange", s.Command("show"));
		trade = Session.Panel<TradeShopListPanel>();
		tap(s, trade.GetComponentsInChildren<TradeShopListCell>().Single(c => c.Shop.ArticleId == 1400));
		Assert.False(Session.Panel<ShopBuyConfirmPanel>().BuyButton.isEnabled);
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Equal((5, 0), (me.CountItem(3200), me.CountItem(1400)));
		s.Command("call ShopBuyConfirmPanel CloseButtonClick");
		s.Command("call TradeShopListPanel CloseButtonClick");

		// the second amber gacha: a mirror of moods for the 5
		s.Command("call ShopMenuPanel TradeAmberShop2ButtonClick");
		trade = Session.Panel<TradeShopListPanel>();
		tap(s, trade.GetComponentsInChildren<TradeShopListCell>().Single(c => c.Shop.ArticleId == 2700));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Equal((0, 1), (me.CountItem(3200), me.CountItem(2700)));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J20_Recycle_ItemsToAmberAndWeaponsToScrap() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddItem(402, 5);	// Old Coin, 4 amber each
		Town.WalkTo(s, AreaName.area_marketstreet);

		// all five coins for 20 amber, received when the counter is left
		useZone(s, "ItemRecycle");
		ItemToAmberListPanel recycle = Session.Panel<ItemToAmberListPanel>();
		tap(s, recycle.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 402));
		s.Command("call ItemDeliveryConfirmPanel AllButtonClick");
		s.Command("press ItemDeliveryConfirmPanel/DeliveryButton");
		Assert.Contains("Got Amber×20.", s.Command("show"));
		s.Command("call ItemGetPanel CloseButtonClick");
		Assert.Equal("Amber: 20", recycle.CurrencyLabel.text);
		Assert.Equal((0, 0), (me.CountItem(402), me.CountItem(3200)));
		s.Command("call ItemToAmberListPanel CloseButtonClick");
		Assert.Equal(20, me.CountItem(3200));
		s.Settle();

		// at the striker workshop: the weapon in hand is kept, a spare one of its kind is scrapped for its points
		if (!User.EquippedWeapon.IsExist) { me.AddWeapon(101); }
		WeaponData worn = User.EquippedWeapon;
		uint spare = new uint[] { 101, 102, 103, 301, 302, 501, 502 }.First(w => !me.IsHaveWeapon(w) && new WeaponData(w).Attribute == worn.Attribute);
		me.AddWeapon(spare);
		Town.WalkTo(s, AreaName.area_workshop_s);
		useZone(s, "WeaponRecycle");
		s.Command("call WeaponRecycleListPanel Tab" + (int)worn.Attribute + "ButtonClick");
		WeaponRecycleListPanel scrap = Session.Panel<WeaponRecycleListPanel>();
		tap(s, scrap.GetComponentsInChildren<WeaponListCell>().Single(c => c.Data.WeaponId == worn.WeaponId));
		Assert.False(Session.Panel<WeaponRecycleConfirmPanel>().DecisionButton.isEnabled);
		s.Command("call WeaponRecycleConfirmPanel CloseButtonClick");
		tap(s, scrap.GetComponentsInChildren<WeaponListCell>().Single(c => c.Data.WeaponId == spare));
		s.Command("press WeaponRecycleConfirmPanel/DecisionButton");
		s.Command("call ItemGetPanel CloseButtonClick");
		Assert.Equal((int)new WeaponData(spare).Point, me.CountItem(3202));
		Assert.False(me.IsHaveWeapon(spare));
		Assert.DoesNotContain(spare, scrap.GetComponentsInChildren<WeaponListCell>().Select(c => c.Data.WeaponId));
		Assert.Contains(worn.WeaponId, scrap.GetComponentsInChildren<WeaponListCell>().Select(c => c.Data.WeaponId));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J21_StallFarmTableGranaryAndBaskets_SellAndStockGoods() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddMoney(-me.Money);
		me.AddItem(2800, 1);	// Music Box, 80 G
		Town.WalkTo(s, AreaName.area_fountainpark);

		// the stall: the music box is laid out; a townsperson buys it and the player is paid
		useZone(s, "Bazaar");
		tap(s, Session.Panel<ItemSelectListPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 2800));
		ZoneBazaar stall = (ZoneBazaar)me.HumanObject.GetStayZone(WorldData.Tag.Bazaar);
		until(s, () => stall.Info != null);
		Assert.Equal((2800u, me.ManId, 0), (stall.Info.ItemId, stall.Info.Owner, me.CountItem(2800)));
		HumanData buyer = WorldData.DictAnimals.Values.Where(a => a.IsHuman && a.IsLiving && !a.IsPlayer).Select(a => a.GetHuman).First(h => h.Money >= 80);
		int purse = buyer.Money;
		Assert.Equal(80, WorldData.DropData.BuyBazaar(buyer, stall.ItemPoint));
		Assert.Equal((80, purse - 80, 1), (me.Money, buyer.Money, buyer.CountItem(2800)));

		// the wheat crop day at the farm: barley delivered on the farm table is paid for (not to a traveler: the
		// player has settled as a townsperson)
		me.Company = HumanData.Group.People;
		GameDate today = WorldData.SaveData.Today;
		today.Set(new GameDate(today.ValueYear, 4, GameDate.Hour.Morning, GameDate.Koku.First).Value);
		me.AddItem(201, 1);	// Barley, 8 G
		me.AddItem(200, 2);	// Wheat
		Town.WalkTo(s, AreaName.area_farm1);
		useZone(s, "FarmTable");
		tap(s, Session.Panel<ItemSelectListPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 201));
		s.Command("press ItemUseConfirmPanel/UseButton");
		until(s, () => me.Money == 88);
		Assert.Equal(0, me.CountItem(201));

		// on the fruit day a farm hand (in overalls) stocks the granary with the wheat, then in the orchard fills a
		// basket with apples for the apple store
		today.Set(new GameDate(today.ValueYear, 21, GameDate.Hour.Afternoon, GameDate.Koku.First).Value);
		me.AddItem(2003, 1);
		Assert.True(me.UseItem(2003));
		useZone(s, "Granary");
		until(s, () => Session.Panel<DeliveryResultPanel>() != null);
		Assert.Equal(0, me.CountItem(200));
		s.Command("call DeliveryResultPanel CloseButtonClick");
		Town.WalkTo(s, AreaName.area_orchard);
		useZone(s, "Basket");
		until(s, () => me.CountItem(940) == 1);
		useZone(s, "Fruit");
		until(s, () => me.CountItem(941) == 1);
		useZone(s, "StockApple");
		until(s, () => Session.Panel<DeliveryResultPanel>() != null);
		Assert.Equal(0, me.CountItem(941));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J22_Delivery_GoodsForJobPointsAndTheFishingContestRanking() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddItem(318, 3);	// Trout, 8 job points each
		Town.WalkTo(s, AreaName.area_marketstreet);

		// two trout, the count chosen on the number pad, for 16 points (on top of what the year has brought so far, the
		// walk there included)
		useZone(s, "Delivery");
		tap(s, Session.Panel<ItemDeliveryListPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 318));
		s.Command("call ItemDeliveryConfirmPanel NumButtonClick");
		s.Command("call NumInputPanel PlusButtonClick");
		s.Command("call NumInputPanel DecisionButtonClick");
		s.Command("press ItemDeliveryConfirmPanel/DeliveryButton");
		until(s, () => Session.Panel<DeliveryResultPanel>() != null);
		int points = me.JobPoint.Local;
		Assert.Contains("This year: " + (points - 16) + "→" + points, s.Command("show"));
		Assert.Equal(1, me.CountItem(318));
		s.Command("call DeliveryResultPanel CloseButtonClick");

		// the night before the fishing contest passes; on the day the catch is weighed and ranked instead
		GameDate today = WorldData.SaveData.Today;
		today.Set(new GameDate(today.ValueYear, 6, GameDate.Hour.Night, GameDate.Koku.Fourth).Value);
		s.PassKoku(1);
		Assert.True(today.IsFishingCompetition);
		useZone(s, "Delivery");
		tap(s, Session.Panel<ItemDeliveryListPanel>().GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 318));
		s.Command("press ItemDeliveryConfirmPanel/DeliveryButton");
		until(s, () => Session.Panel<FishingRankingListPanel>() != null);
		FishingRankingListPanel ranking = Session.Panel<FishingRankingListPanel>();
		Assert.StartsWith(me.FullName + " ", ranking.RecordLabel.text);
		Assert.Contains(me.FullName, ranking.RankingLabel.text);
		Assert.Equal(0, me.CountItem(318));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J23_Gachas_CostumeTicketsAreBoughtWithGemsBattleTokensDraw() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddItem(3201, 2);	// Battle Token, won in the dungeons
		Town.WalkTo(s, AreaName.area_marketstreet);

		// the costume gacha takes gacha tickets, sold only for gems: none, so no draw
		useZone(s, "CostumeGacha");
		CostumeGachaPanel costume = Session.Panel<CostumeGachaPanel>();
		Assert.Equal(("Gacha Ticket: 0", false), (costume.TicketLabel.text, costume.DrawButton.isEnabled));
		s.Command("press CostumeGachaPanel/DrawButton");
		Assert.Null(Session.Panel<ItemGetPanel>());
		s.Command("call CostumeGachaPanel CloseButtonClick");

		// the battle gacha by the arena: a token for one of the battle items
		Town.WalkTo(s, AreaName.area_outsidearena);
		useZone(s, "FightGacha");
		FightGachaPanel fight = Session.Panel<FightGachaPanel>();
		Assert.Equal("Battle Token: 2", fight.TicketLabel.text);
		uint[] prizes = { 3900, 3901, 3902, 3903 };
		s.Command("press FightGachaPanel/DrawButton");
		Assert.NotNull(Session.Panel<ItemGetPanel>());
		Assert.Equal((1, 1), (me.CountItem(3201), prizes.Sum(i => me.CountItem(i))));
		Assert.Equal("Battle Token: 1", fight.TicketLabel.text);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J24_OfflineActions_BeginPaysAndTheRewardComesWhenTheTimeIsUp() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddMoney(100 - me.Money);
		Town.WalkTo(s, AreaName.area_port1);

		// at the harbour's caravan: gather herbs for an hour, 50 G
		useZone(s, "Shop6");
		OfflineActionListPanel list = Session.Panel<OfflineActionListPanel>();
		tap(s, list.GetComponentsInChildren<OfflineActionListCell>().Single(c => c.Info.Name == "Gather herbs"));
		s.Command("call AlertPanel Button2Click");
		Assert.Equal(50, me.Money);
		Assert.StartsWith("Gather herbs 0:59:", list.CurrentLabel.text);
		Assert.False(list.FinishButton.isEnabled);
		s.Command("press OfflineActionListPanel/FinishButton");
		Assert.Equal(0, me.CountItem(400));
		s.Command("call OfflineActionListPanel CloseButtonClick");

		// an hour later by the server's clock, the list from the shop menu hands over the herbs
		GameSystem.Instance.UpdateServerDate((int)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3601);
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel OfflineActionListButtonClick");
		list = Session.Panel<OfflineActionListPanel>();
		Assert.True(list.FinishButton.isEnabled);
		s.Command("press OfflineActionListPanel/FinishButton");
		Assert.Equal(3, me.CountItem(400));
		Assert.Null(OfflineData.Current);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	//------------------------------------------------------------------------------------------
	// helpers

	/// <summary>Runs frames until done() holds, answering whoever comes to talk meanwhile (a working motion takes 5 s).</summary>
	static void until(Session s, System.Func<bool> done) {
		s.Until(() => { Session.Dismiss(); return done(); });
	}

	/// <summary>The mission book's new missions taken (the tutorial's and the festival's among them), the first guide
	/// read.</summary>
	static void takeMissions(Session s) {
		Town.Quiet(s);
		s.Command("call AreaMainPanel MissionListButtonClick");
		s.Command("call MissionListPanel UpdateButtonClick");
		s.Command("call AlertPanel Button1Click");
		s.Command("call MissionListPanel CloseButtonClick");
		readGuide(s);
		s.Until(() => Session.Panel<MissionDetailsPanel>() != null);
		s.Command("call MissionDetailsPanel CloseButtonClick");
	}

	/// <summary>A mission done, reported from the book: its reward paid; the guides that follow read.</summary>
	static void reportMission(Session s, uint quest) {
		Town.Quiet(s);
		s.Command("call AreaMainPanel MissionListButtonClick");
		missionDetails(s, quest);
		Assert.Contains("[MissionReportPanel]", s.Command("call MissionDetailsPanel ReportButtonClick"));
		s.Command("call MissionReportPanel CloseButtonClick");
		s.Command("call MissionListPanel CloseButtonClick");
		s.Until(() => {
			GuidePanel guide = Session.Panel<GuidePanel>();
			guide?.ScreenButtonClick();
			Session.Panel<MissionDetailsPanel>()?.CloseButtonClick();
			return guide == null && !Session.Dismiss() && Session.InTown && !WorldData.IsPauseWorld && Session.Idle;
		}, 30);
	}

	/// <summary>A new player's first 100 G, as the tutorial mission pays it: someone in town talked to.</summary>
	static void earnFirstMoney(Session s) {
		takeMissions(s);
		talkToSomeone(s);
		s.Until(() => Session.Panel<AchievementGetPanel>() != null);
		s.Command("call AchievementGetPanel CloseButtonClick");
		reportMission(s, 1);
	}

	/// <summary>Plants gathered by the river (a daisy, mostly; 20 job points a time).</summary>
	static void pickByTheRiver(Session s) {
		Town.WalkTo(s, AreaName.area_river_k);
		use(s, "Plant", () => s.Me.IsWorkingMotion);
		PeopleSteps.Until(s, () => !s.Me.IsWorkingMotion);
	}

	/// <summary>Taps a list cell (its button calls OnClick) and lets the game answer.</summary>
	static void tap(Session s, AbstractListCell cell) {
		Assert.NotNull(cell);
		cell.OnClick();
		s.Command("wait 0.1");
	}

	static ItemListCell bagCell(ItemBagPanel bag, uint itemId) {
		return bag.GetComponentsInChildren<ItemBagListCell>().FirstOrDefault(c => c.Item.Id == itemId);
	}

	static IEnumerable<uint> bagIds(ItemBagPanel bag) {
		return bag.GetComponentsInChildren<ItemBagListCell>().Select(c => c.Item.Id);
	}
}

/// <summary>The rules of buying and selling: prices and money, item counts and limits, the currencies.</summary>
public class ShopRulesTests {
	/// <summary>A bare world whose first adult is the player, with the money given.</summary>
	static HumanData player(Session s, int money) {
		s.LoadMasters();
		WorldData.InitialCleanupWorldData();
		HumanData me = WorldData.CreateAdult("Anna", "Smith", ProfileData.SexCode.Female);
		me.AddMoney(money - me.Money);
		return me;
	}

	static MasterShop article(uint shopNo, uint articleId) {
		return Master.GetShopRecords(shopNo).Single(a => a.ArticleId == articleId);
	}

	[Fact]
	public void Gold_PriceTimesCountIsPaid_NotEnoughMoneyBuysNothing() {
		using Session s = Session.Bare();
		HumanData me = player(s, 100);
		MasterShop soup = article(4, 1301);	// 20 G
		Assert.Equal(60, ShopData.GetBuyPrice(me, soup, 3));
		Assert.True(ShopData.Buy(me, soup, 3));
		Assert.Equal((40, 3), (me.Money, me.CountItem(1301)));
		// 40 G left: three more cost 60
		Assert.False(ShopData.Buy(me, soup, 3));
		Assert.Equal((40, 3), (me.Money, me.CountItem(1301)));
		Assert.False(ShopData.Buy(me, soup, 0));
	}

	[Fact]
	public void Limits_AnItemStopsAtItsStackLimitAndAWeaponIsBoughtOnce() {
		using Session s = Session.Bare();
		HumanData me = player(s, 100000);
		MasterShop worm = article(4, 300);
		me.AddItem(300, HumanData.LimitStackItem - 2);
		Assert.False(ShopData.Buy(me, worm, 3));
		Assert.True(ShopData.Buy(me, worm, 2));
		Assert.Equal(HumanData.LimitStackItem, me.CountItem(300));
		Assert.False(ShopData.Buy(me, worm, 1));

		MasterShop sword = Master.GetShopRecords(3).First(a => a.ArticleType == ArticleType.Weapon && !me.IsHaveWeapon(a.ArticleId));
		Assert.True(ShopData.Buy(me, sword));
		Assert.True(me.IsHaveWeapon(sword.ArticleId));
		int money = me.Money;
		Assert.False(ShopData.Buy(me, sword));
		Assert.Equal(money, me.Money);
	}

	[Fact]
	public void Gems_And_Ads_NeitherBuysWithoutTheCurrencyWhateverTheMoney() {
		using Session s = Session.Bare();
		HumanData me = player(s, 100000);
		MasterShop ticket = article(100, 4810);	// 30 gems
		MasterShop adPotion = article(125, 3800);	// watch an ad
		Assert.Equal(0, ValbenixGem.GetGemCount());
		Assert.False(ShopData.IsHaveMoney(me, ticket, 1));
		Assert.False(ShopData.Buy(me, ticket));
		Assert.False(ShopData.Buy(me, adPotion));
		Assert.Equal((100000, 0, 0), (me.Money, me.CountItem(4810), me.CountItem(3800)));
	}

	[Fact]
	public void Materials_AnExchangeTakesItsMaterialNotMoney() {
		using Session s = Session.Bare();
		HumanData me = player(s, 1000);
		MasterShop tonic = article(201, 1400);	// 10 amber
		me.AddItem(3200, 25);
		Assert.True(ShopData.Buy(me, tonic, 2));
		Assert.Equal((1000, 5, 2), (me.Money, me.CountItem(3200), me.CountItem(1400)));
		Assert.False(ShopData.Buy(me, tonic));
		Assert.Equal((5, 2), (me.CountItem(3200), me.CountItem(1400)));
	}

	[Fact]
	public void License_AnArticleForKnightsIsRefusedToOthers() {
		using Session s = Session.Bare();
		HumanData me = player(s, 1000);
		var knightsOnly = new MasterShop(new Dictionary<string, object> {
			{ "id", "900" }, { "article_type", "Item" }, { "article_id", "3800" }, { "num", "1" }, { "shop_no", "4" },
			{ "tab", "1" }, { "price", "30" }, { "currency", "Gold" }, { "season", "None" }, { "license", "OnlyKnight" },
		});
		Assert.Equal(ShopLicense.OnlyKnight, ShopData.TestLicense(me, knightsOnly.License));
		Assert.False(ShopData.Buy(me, knightsOnly));
		Assert.Equal((1000, 0), (me.Money, me.CountItem(3800)));
	}

	[Fact]
	public void Stall_TheBuyerPaysTheOwner_TheOwnerTakesBackForNothing_NoMoneyNoSale() {
		using Session s = Session.Bare();
		HumanData me = player(s, 0);
		HumanData buyer = WorldData.CreateAdult("Ben", "Cole", ProfileData.SexCode.Male);
		buyer.AddMoney(50 - buyer.Money);
		var here = new GamePoint(AreaName.area_fountainpark, new Vector3(1, 0, 1), Vector3.zero);
		me.AddItem(2800, 2);	// Music Box, 80 G
		Assert.NotNull(WorldData.DropData.StoreBazaar(me, here, 2800));
		Assert.Equal(1, me.CountItem(2800));
		// 50 G is not enough
		Assert.Equal(0, WorldData.DropData.BuyBazaar(buyer, here));
		Assert.Equal((0, 50), (me.Money, buyer.Money));
		buyer.AddMoney(100);
		Assert.Equal(80, WorldData.DropData.BuyBazaar(buyer, here));
		Assert.Equal((80, 70, 1), (me.Money, buyer.Money, buyer.CountItem(2800)));
		// laid out again and taken back by its owner, free
		WorldData.DropData.StoreBazaar(me, here, 2800);
		Assert.Equal(0, WorldData.DropData.BuyBazaar(me, here));
		Assert.Equal((80, 1), (me.Money, me.CountItem(2800)));
		Assert.Null(WorldData.DropData.Find(here, DropData.Kind.Bazaar));
	}
}
