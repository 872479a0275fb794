// The farm jobs: animal care and the incubator (J14); fishing, gathering (star flowers, herbs, plants), a meal at the
// table, the farm, furnishing the home and work with a friend (J28); the incubator kept through a save.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	/// <summary>Walks up to the animal and taps the care button on the name plate, once nobody has come to talk.</summary>
	static void tend(Session s, AnimalData animal, string button) {
		do {
			Town.Quiet(s);
			s.Command("walk " + animal.Name);
		} while (Session.Panel<TalkPanel>() != null);
		s.Command("call PlayerNamePlateCell " + button);
	}

	/// <summary>Town.Use until what the zone opens is up (a townsperson may come to talk first).</summary>
	static void use(Session s, string tag, Func<bool> opened) {
		for (int i = 0; i < 3 && !opened(); i++) {
			Town.Use(s, tag);
		}
	}

	[Fact]
	public void J14_Animals_ShearBrushMilkFeedAndHatch() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddItem(103, 1);	// Tulip Bulb
		me.AddItem(960, 1);	// Feed, from the tavern

		// the ranch (or the upper ranch, if the mofus roam there): a woolly mofu shorn, its fleece to the bag
		Func<AnimalData> woolly = () => WorldData.CurrentAreaAnimals.FirstOrDefault(a => a.IsMofu && !a.GetMofu.IsNaked && a.ViewObject != null);
		Town.WalkTo(s, AreaName.area_ranch);
		if (woolly() == null) { Town.WalkTo(s, AreaName.area_ranch2); }
		tend(s, woolly(), "ShearingButtonClick");
		s.Until(() => !me.IsWorkingMotion && me.CountItem(600) == 1);
		// the bulb set in the ranch's first incubator, an hour to go
		Town.WalkTo(s, AreaName.area_ranch);
		use(s, "Incubator", () => Session.Panel<IncubatorPanel>() != null);
		s.Command("call IncubatorPanel Node1ButtonClick");
		choose(s, 103);
		Assert.Contains("Tulip Bulb 1:00", s.Command("show"));
		Assert.Equal(0, me.CountItem(103));
		s.Command("call IncubatorPanel CloseButtonClick");

		// the cowshed in the morning: feed put out at the trough, a lada brushed; in farm overalls, grass cut for fodder
		Town.WalkTo(s, AreaName.area_stable);
		use(s, "Feed", () => Session.Panel<ItemSelectListPanel>() != null);
		choose(s, 960);
		s.Until(() => !me.IsWorkingMotion);
		Assert.NotNull(((ZoneFeed)me.HumanObject.GetStayZone(WorldData.Tag.Feed)).Info);
		Assert.Equal(0, me.CountItem(960));
		var happy = WorldData.CurrentAreaAnimals.Where(a => a.IsLada).ToDictionary(a => a, a => a.Happy);
		tend(s, happy.Keys.First(), "BrushingButtonClick");
		s.Until(() => !me.IsWorkingMotion);
		AnimalData lada = happy.Keys.Single(a => a.Happy > happy[a]);
		me.AddItem(2003, 1);
		Assert.True(me.UseItem(2003));
		use(s, "Fodder", () => me.IsWorkingMotion || me.CountItem(960) == 1);
		s.Until(() => !me.IsWorkingMotion);
		Assert.Equal(1, me.CountItem(960));

		// by the evening the herd grazes on the upper ranch: the brushed lada, happy, gives milk
		Town.Skip(s);
		Town.Skip(s);
		Town.WalkTo(s, AreaName.area_ranch2);
		Assert.Equal(AreaName.area_ranch2, lada.NowArea);
		tend(s, lada, "MilkingButtonClick");
		s.Until(() => !me.IsWorkingMotion);
		Assert.InRange(me.CountItem(900), 1, 2);	// two from a well-fed lada, one from a hungry one

		// an hour later by the server's clock the tulip is ready in the incubator, and the slot is free again
		Town.WalkTo(s, AreaName.area_ranch);
		DateTime now = GameSystem.Instance.GetNowDateTime;
		GameSystem.Instance.UpdateServerDate((int)new DateTimeOffset(now.AddHours(-9), TimeSpan.Zero).ToUnixTimeSeconds() + 3600);
		use(s, "Incubator", () => Session.Panel<IncubatorPanel>() != null);
		s.Command("call IncubatorPanel Node1ButtonClick");
		Assert.NotNull(Session.Panel<ItemGetPanel>());
		Assert.Equal(1, me.CountItem(585));
		Assert.True(WorldData.IncubatorDatas.IsEmpty(0));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Taps the list's cell of that item, and Use on the confirmation if one comes.</summary>
	static void choose(Session s, uint itemId) {
		tap(s, Session.Panel<ItemSelectListPanel>().GetComponentsInChildren<ItemListCell>().First(c => c.Item.Id == itemId));
		if (Session.Panel<ItemUseConfirmPanel>() != null) { s.Command("press ItemUseConfirmPanel/UseButton"); }
	}

	/// <summary>The zone of that tag nearest the player.</summary>
	static T nearest<T>(HumanData me, string tag) where T : Zone {
		Vector3 at = me.ViewObject.transform.position;
		return GameObject.FindGameObjectsWithTag(tag).Select(g => g.GetComponent<T>()).OrderBy(z => Vector3.Distance(z.transform.position, at)).First();
	}

	[Fact]
	public void J28_Farm_FishGatherEatAtTheTableSowTendHarvestAndFurnish() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		GameDate today = WorldData.SaveData.Today;
		me.AddItem(300, 1);	// Worm
		me.AddItem(101, 1);	// Turnip Seed
		int bread = me.CountItem(1300);

		// fishing at the harbour with a worm: a big one bites and is pulled in
		use(s, "Fishing", () => Session.Panel<ItemSelectListPanel>() != null);
		choose(s, 300);
		s.Until(() => !me.IsWorkingMotion || Session.Panel<FishingActionPanel>() != null);
		string fish = Session.Panel<FishingActionPanel>()?.FishNameLabel.text;
		s.Command("call FishingActionPanel PullButtonClick");
		s.Until(() => !me.IsWorkingMotion);
		Assert.Equal(0, me.CountItem(300));
		Assert.Contains(me.FindBagItemList(i => i.Item.DictType == DictionaryType.Fish), i => fish == null || i.Name == fish);

		// a star flower in the gate park, touched: it lights up (1 in 20; the dice fixed for the draw), and is gathered
		Town.WalkTo(s, AreaName.area_gatepark);
		ZoneStarFlower flower = nearest<ZoneStarFlower>(me, "StarFlower");
		me.ViewObject.PlayerMove(flower.transform.position);	// a tap on the ground there
		s.Until(() => { UnityEngine.Random.InitState(21); return !flower.IsIdle; });
		Assert.True(flower.IsHit);
		int daisies = me.CountItem(211);
		s.Settle();
		s.Command("call PlayerNamePlateCell ZoneActionButton1Click");
		PeopleSteps.Until(s, () => !me.IsWorkingMotion);
		Assert.Equal(daisies + 1, me.CountItem(211));	// the flowers' lottery gives a daisy

		// herbs in the woods at the dungeon gate (the dice fixed so that no monsters come this time)
		Func<int> bag = () => me.FindBagItemList(i => true).Sum(i => i.Count);
		Town.WalkTo(s, AreaName.area_forest_m);
		int held = bag();
		use(s, "Herb", () => me.IsWorkingMotion);
		s.Until(() => { UnityEngine.Random.InitState(1); return !me.IsWorkingMotion; });
		Assert.Null(AreaController.Instance.CurrentBattleData);
		Assert.Equal(held + 1, bag());

		// materials gathered by the river (no monsters come to a plant gatherer)
		Town.WalkTo(s, AreaName.area_river_k);
		held = bag();
		use(s, "Plant", () => me.IsWorkingMotion);
		PeopleSteps.Until(s, () => !me.IsWorkingMotion);
		Assert.True(bag() > held, "something gathered");

		// a meal at the tavern table, where the player lodges: sat down, bread put out, then eaten at dinner
		Town.WalkTo(s, AreaName.area_tavern1);
		use(s, "Chair", () => me.IsSitting);
		s.Until(() => !me.IsWorkingMotion);
		ZoneTable table = (ZoneTable)me.HumanObject.GetStayZone(WorldData.Tag.Table);
		s.Command("call PlayerNamePlateCell ZoneActionButton1Click");
		choose(s, 1300);
		s.Until(() => !me.IsWorkingMotion && table.Info != null);
		Assert.Equal((1300u, bread - 1), (table.Info.ItemId, me.CountItem(1300)));
		s.Command("call PlayerNamePlateCell ZoneActionButton1Click");
		s.Until(() => Session.Panel<EventPanel>() != null);
		PeopleSteps.Until(s, () => Session.InTown && !WorldData.IsPauseWorld && Session.Panel<EventPanel>() == null);
		Assert.Null(table.Info);
		// up from the table (a tap on the floor), and out
		s.Command("zone Exit1");
		s.Until(() => me.IsStanding && !me.HumanObject.IsStandingAnimation);

		// the first farm: the family by the gate gives up its block, and the player, settled and single, takes it on
		// (the game's rule for a free block); a turnip sown there, tended each day it grows, pulled once ripe
		Town.WalkTo(s, AreaName.area_farm1);
		ZoneGarden plot = nearest<ZoneGarden>(me, "Vegetable");
		FarmData.FarmPlate block = WorldData.FarmDatas.GetFarmPlateFromBlockId(AreaName.area_farm1, (uint)plot.Data.BlockNo);
		block.FamilyId = 0;
		me.Company = HumanData.Group.People;	// travelers do no farm work
		WorldData.FarmDatas.HaveOwn(me, true);
		Assert.Equal(me.FamilyId, block.FamilyId);
		use(s, "Vegetable", () => Session.Panel<ItemSelectListPanel>() != null);
		choose(s, 101);
		PeopleSteps.Until(s, () => !me.IsWorkingMotion && plot.CurrentStage == GardenStage.Seed);
		Assert.Equal(0, me.CountItem(101));
		foreach ((int days, GardenStage stage) in new[] { (0, GardenStage.Seed), (2, GardenStage.Bud), (3, GardenStage.Harvest) }) {
			today.Set(today.AddDay(days));
			PeopleSteps.Until(s, () => plot.CurrentStage == stage);
			int care = plot.Data.CarePoint;
			use(s, "Vegetable", () => me.IsWorkingMotion);
			PeopleSteps.Until(s, () => !me.IsWorkingMotion);
			if (stage != GardenStage.Harvest) { Assert.Equal(care + 1, plot.Data.CarePoint); }
		}
		Assert.Equal(GardenStage.None, plot.CurrentStage);
		// two turnips, or a failed crop (the odds rise with care)
		Assert.True(me.CountItem(210) == 2 || me.CountItem(961) == 1, "harvested");

		// moved into a free house (a gunner's), a potted plant set in its plant spot: kept in the home's interior data
		me.ChangeNewHouseBySelectPanel(AreaName.area_gunner1, false);
		me.AddItem(5000, 1);	// Potted Plant
		Town.WalkTo(s, me.HomeArea);
		use(s, "InteriorPlant", () => Session.Panel<ItemSelectListPanel>() != null);
		choose(s, 5000);
		s.Until(() => !me.IsWorkingMotion);
		GamePoint spot = ((ZoneInterior)me.HumanObject.GetStayZone(WorldData.Tag.InteriorPlant)).ItemPoint;
		Assert.Equal((5000u, 0), (WorldData.DropData.Find(spot, DropData.Kind.Interior)?.ItemId, me.CountItem(5000)));

		// by day, on a day without an arena match (the talks' rule 221), a friend (the liking of days together given, then
		// asked) is asked to work together: they name the work and lead the way to a spot for it, the player following (a
		// friend may say not now: asked again; one with a date promised today always says so)
		PeopleSteps.Until(s, () => !WorldData.SaveData.Today.IsNight && new TalkCondition(me, me).IsConditions(new[] { 221 }.ToList()), 120);
		Town.WalkTo(s, AreaName.area_tavern1);
		HumanData mate = PeopleSteps.Someone(s, h => !me.FindFriend(h.ManId).IsExist && h.TodayDate == null);
		PeopleSteps.Talk(s, mate, "Say hello");
		PeopleSteps.Fond(me, mate);
		Assert.Contains("Sure! Let's be friends", PeopleSteps.Talk(s, mate, "Ask to be friends"));
		string said = "";
		for (int i = 0; i < 5 && !said.Contains("Follow me!"); i++) {
			said = PeopleSteps.Talk(s, mate, "Work together");
		}
		Assert.Contains("Sure! Let's go", said);
		Assert.True(mate.IsDateLeader && me.IsDateChaser);
		Assert.Contains(mate.NowDateType, new[] { HumanData.DateType.DateFishing, HumanData.DateType.DatePlant, HumanData.DateType.DateMine, HumanData.DateType.DateHerb });
		Assert.Equal(ActionData.ActionCode.DateLead, mate.ViewAction);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void Incubator_SeedKeptThroughSaveAndContinue() {
		using Session s = Session.Town();
		Assert.True(WorldData.IncubatorDatas.Plant(2, 103));
		WorldData.IncubatorDatas.SetChangeFlag();
		DateTime end = WorldData.IncubatorDatas.EndTime(2);
		// closed (the game saves its files) and continued: the bulb is still in the third slot, on the same clock
		s.Restart();
		WorldData.InitializeIncubator();	// as a new process starts: only the saved file holds the bulb
		s.Continue();
		Assert.Equal(103u, WorldData.IncubatorDatas.GetMasterItemData(2)?.Id);
		Assert.Equal(end, WorldData.IncubatorDatas.EndTime(2));
		Assert.True(WorldData.IncubatorDatas.IsEmpty(0));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
