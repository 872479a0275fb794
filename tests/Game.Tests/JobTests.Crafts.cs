// Item fusion at the six stations (J26) and weapon fusion at the smith (J27); then the rules of fusion. Each station
// but the kitchen wants its company's costume: the test puts the player in that company (its input, with the
// materials and the house whose kitchen is used).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J26_Fusion_CookAndCraftAtTheStations() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.ChangeNewHouseBySelectPanel(AreaName.area_gunner1, false);
		me.AddItem(200, 5);	// Wheat
		me.AddItem(930, 3);	// Wool
		me.AddItem(400, 2);	// Herb
		me.AddItem(900, 2);	// Milk
		me.AddItem(211, 3);	// Daisy
		me.AddItem(3001, 1);	// Oil
		int bread = me.CountItem(1300);

		// a round of the stations, each with the materials for one make, each first tapped in the last station's company
		// (refused, and told why); the cheese workshop first
		Town.WalkTo(s, AreaName.area_workshop_f);
		refused(s, "MakeCheese");
		me.Company = HumanData.Group.Farmer;
		fuse(s, openFusion(s, "MakeCheese"), 920, 1);
		Assert.Equal((0, 1), (me.CountItem(900), me.CountItem(920)));

		Town.WalkTo(s, AreaName.area_castlestreet);
		refused(s, "MakeMedicine");
		me.Company = HumanData.Group.Gunner;
		fuse(s, openFusion(s, "MakeMedicine"), 3002, 1);
		Assert.Equal((0, 1), (me.CountItem(400), me.CountItem(3002)));

		Town.WalkTo(s, AreaName.area_garden_c);
		refused(s, "MakePerfume");
		me.Company = HumanData.Group.Temple;
		fuse(s, openFusion(s, "MakePerfume"), 2600, 1);
		Assert.Equal((0, 0, 1), (me.CountItem(211), me.CountItem(3001), me.CountItem(2600)));

		// the loom: its own tab, and only the recipes of the player's rank (cloth, not the rank-B clothes)
		Town.WalkTo(s, AreaName.area_trainingpark);
		refused(s, "Loom");
		me.Company = HumanData.Group.Knight;
		ItemFusionListPanel list = openFusion(s, "Loom");
		Assert.Equal("Weaving", list.Tabs[0].GetComponentInChildren<UILabel>().text);
		Assert.Equal(new uint[] { 3000 }, list.GetComponentsInChildren<ItemFusionListCell>().Select(c => c.ItemFusion.FinishedItemId));
		fuse(s, list, 3000, 1);
		Assert.Equal((0, 1), (me.CountItem(930), me.CountItem(3000)));

		// the kitchen at home (by the training park): two loaves of bread from four of the five wheat
		Town.WalkTo(s, me.HomeArea);
		fuse(s, openFusion(s, "Kitchen"), 1300, 2);
		Assert.Equal((1, bread + 2), (me.CountItem(200), me.CountItem(1300)));

		// the leather craft makes a basket of the cloth woven at the loom
		me.Company = HumanData.Group.Striker;
		Town.WalkTo(s, AreaName.area_workshop_s);
		fuse(s, openFusion(s, "MakeCraft"), 940, 1);
		Assert.Equal((0, 1), (me.CountItem(3000), me.CountItem(940)));

		// the recipe book (read only) lists the dishes cooked: the bread
		AbstractRoot.Find().AddItemFusionListPanel(FusionPlace.Kitchen, true);
		list = Session.Panel<ItemFusionListPanel>();
		Assert.Equal(new uint[] { 1300 }, list.GetComponentsInChildren<ItemFusionListCell>().Select(c => c.ItemFusion.FinishedItemId));
		list.CloseButtonClick();
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void J27_WeaponFusion_FuseAWhetstoneIntoTheSwordAtTheSmith() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		// the tutorial mission's 100 G; a whetstone bought for 50 at the smith's shop in the market
		earnFirstMoney(s);
		Town.WalkTo(s, AreaName.area_marketstreet);
		useZone(s, "Shop3");
		tap(s, Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Single(c => c.ArticleId == 4200));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		Assert.Equal((50, 1), (me.Money, me.CountItem(4200)));
		s.Command("call ChargesShopListPanel CloseButtonClick");
		Town.WalkTo(s, AreaName.area_workshop_s);
		Town.Use(s, "Smith");

		// the starting sword as the base, the stone on it (100 exp, 50 G): level 1 to 2
		WeaponFusionPanel panel = Session.Panel<WeaponFusionPanel>();
		tap(s, panel.BaseSelectPanel.GetComponentsInChildren<WeaponListCell>().Single(c => c.Data.WeaponId == 101));
		s.Command("press WeaponFusionBaseSelectPanel/DecisionButton");
		panel.ItemSelectPanel.GetComponentsInChildren<WeaponFusionItemSelectCell>().Single(c => c.Item.Id == 4200).AddButtonClick();
		s.Command("wait 0.1");
		s.Command("press WeaponFusionItemSelectPanel/DecisionButton");
		WeaponFusionConfirmPanel confirm = panel.ConfirmPanel;
		Assert.Equal(("Lv 1 > 2", "Money 50 > 0"), (confirm.LevelLabel.text, confirm.MoneyLabel.text.Replace(AbstractRoot.DefaultTextColorHex, "").Replace("[-]", "")));
		s.Command("press WeaponFusionConfirmPanel/DecisionButton");
		s.Until(() => panel.BaseSelectPanel.gameObject.activeSelf);
		Assert.Equal(2, User.Weapon.Single(w => w.WeaponId == 101).Level);
		// money and stone are taken as the smith is left, and the weapon is written to the server
		Assert.Equal((50, 1), (me.Money, me.CountItem(4200)));
		s.Command("call WeaponFusionPanel CloseButtonClick");
		s.Settle();
		Assert.Equal((0, 0), (me.Money, me.CountItem(4200)));
		Dictionary<string, string> sword = rows(s.ServerUsers.All().Single(), "user_weapon").Single(r => r["weapon_id"] == "101");
		Assert.Equal("100", sword["exp"]);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Taps the station of the tag in a company that may not use it: an alert says who may.</summary>
	static void refused(Session s, string station) {
		Town.Use(s, station);
		Assert.Contains("may use it.", s.Command("show"));
		s.Command("call AlertPanel Button1Click");
	}

	/// <summary>Walks to the station of the tag and opens its recipe list.</summary>
	static ItemFusionListPanel openFusion(Session s, string station) {
		Town.Use(s, station);
		return Session.Panel<ItemFusionListPanel>();
	}

	/// <summary>The recipe's cell, the count raised in the number input, made; the making motion, then the item in hand.</summary>
	static void fuse(Session s, ItemFusionListPanel list, uint made, int count) {
		tap(s, list.GetComponentsInChildren<ItemFusionListCell>().Single(c => c.ItemFusion.FinishedItemId == made));
		ItemFusionConfirmPanel confirm = Session.Panel<ItemFusionConfirmPanel>();
		confirm.NumInputButtonClick();
		NumInputPanel input = Session.Panel<NumInputPanel>();
		for (int i = 1; i < count; i++) { input.PlusButtonClick(); }
		input.DecisionButtonClick();
		confirm.FusionButtonClick();
		s.Command("wait 0.1");
		Assert.Null(Session.Panel<ItemFusionListPanel>());
		s.Until(() => !s.Me.IsWorkingMotion, 20, 0.25f);
		Assert.Equal(made, s.Me.HandItemId);
	}
}

/// <summary>Fusion: what the materials allow, the ranks of the stations, what a weapon fusion costs.</summary>
public class FusionRules {
	[Fact]
	public void Cooking_MakesNoMoreThanTheMaterialsAllow() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		MasterItemFusion soup = Master.ItemFusion.Single(f => f.FinishedItemId == 1301);	// 2 turnips and a milk
		me.AddItem(210, 5 - me.CountItem(210));
		me.AddItem(900, 3 - me.CountItem(900));
		int made = me.CountItem(1301);
		Assert.True(KitchenData.Cooking(me, soup, 5));
		Assert.Equal((1, 1, made + 2), (me.CountItem(210), me.CountItem(900), me.CountItem(1301)));
		// one turnip is not enough: nothing is used or made
		Assert.False(KitchenData.Cooking(me, soup, 1));
		Assert.Equal((1, 1, made + 2), (me.CountItem(210), me.CountItem(900), me.CountItem(1301)));
	}

	[Fact]
	public void Ranks_AStationOffersOnlyThePlayersRank_TheKitchenAll() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddItem(930, 3);
		me.AddItem(3000, 2);
		me.AddItem(318, 1);
		me.AddItem(200, 1);
		Assert.Equal(FusionRank.D, me.RankGroup);
		Assert.Equal(new uint[] { 3000 }, KitchenData.ListOK(FusionPlace.Loom, me).Select(f => f.FinishedItemId));
		Assert.Contains(1302u, KitchenData.ListOK(FusionPlace.Kitchen, me).Select(f => f.FinishedItemId));	// Fish Pie, rank B
	}

	[Fact]
	public void WeaponFusion_FiveStonesAtMost_RefusedBeyondTheMoney() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddMoney(200 - me.Money);
		me.AddItem(4200, 6);
		((AreaRoot)AbstractRoot.Find()).AddWeaponFusionPanel();
		WeaponFusionPanel panel = Session.Panel<WeaponFusionPanel>();
		panel.BaseSelectPanel.SelectCell(panel.BaseSelectPanel.GetComponentsInChildren<WeaponListCell>().Single(c => c.Data.WeaponId == 101));
		panel.BaseSelectPanel.DecisionButtonClick();
		for (int i = 0; i < 6; i++) {
			panel.ItemSelectPanel.GetComponentsInChildren<WeaponFusionItemSelectCell>().Single(c => c.Item.Id == 4200).AddButtonClick();
		}
		Assert.Equal((5, 250), (panel.SelectedItems.Count, panel.TotalCost));
		panel.ItemSelectPanel.DecisionButtonClick();
		s.Command("wait 0.1");
		Assert.False(panel.ConfirmPanel.DecisionButton.isEnabled);
		panel.ConfirmPanel.DecisionButtonClick();
		panel.CloseButtonClick();
		s.Settle();
		Assert.Equal((200, 6, 0), (me.Money, me.CountItem(4200), User.Weapon.Single(w => w.WeaponId == 101).Exp));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
