// The looks jobs: a weapon and skills set from the player's profile (J29); costume, hair, face and personality
// changed with items from the bag, the profile's customize button needing premium (J30).
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J29_Equip_WeaponAndSkillsKeptOnTheServer() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.AddWeapon(102);	// a long sword beside the starting short sword
		Assert.Equal(101u, User.EquippedWeapon.WeaponId);

		// the profile's weapon change: the long sword chosen from the list and decided
		s.Command("call AreaMainPanel ProfileButtonClick");
		s.Settle();
		s.Command("call ProfilePanel WeaponChangeButtonClick");
		WeaponChangeListPanel list = Session.Panel<WeaponChangeListPanel>();
		tap(s, list.GetComponentsInChildren<WeaponListCell>().Single(c => c.Data.WeaponId == 102));
		Assert.Equal("Long Sword", list.SelectedWeaponInfo.NameLabel.text);
		s.Command("call WeaponChangeListPanel DecisionButtonClick");
		s.Settle();
		Assert.Equal((102u, WeaponAttribute.Slash), (me.Weapon.WeaponId, me.WeaponAttribute));
		Assert.Equal("Long Sword", Session.Panel<ProfilePanel>().WeaponInfo.NameLabel.text);

		// the skill set: on the Slash panel the first slot, then the Slash skill from the list, decided
		s.Command("call ProfilePanel SkillSetButtonClick");
		Assert.Contains("[SkillChangeListPanel]", s.Command("press SkillChangePanel:Slash/OpenListButton"));
		s.Command("call SkillChangePanel:Slash/Skill_1 OnClick");
		s.Command("press SkillChangeListPanel/cell_1");
		s.Command("call SkillChangeListPanel DecisionButtonClick");
		s.Settle();
		SkillData skill = me.GetActiveSkill(SkillSlot.Skill_1);
		Assert.Equal((1u, WeaponAttribute.Slash), (skill.SkillId, skill.WeaponAttribute));

		// the server keeps the weapon worn and the skill's slot
		ServerUser user = s.ServerUsers.All().Single();
		Assert.Equal(new[] { ("101", "0"), ("102", "1") }, rows(user, "user_weapon").Select(r => (r["weapon_id"], r["equip_flag"])).OrderBy(r => r.Item1));
		Assert.Contains(rows(user, "user_skill"), r => r["skill_id"] == skill.SkillId.ToString() && r["slot"] == ((int)SkillSlot.Skill_1).ToString());
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Holds the item from the bag and uses it; what the screen shows then.</summary>
	static string useFromBag(Session s, uint itemId) {
		tap(s, bagCell(Session.Panel<ItemBagPanel>(), itemId));
		string shown = s.Command("call ItemBagPanel HandItemUseButtonClick");
		s.Settle();	// the change panel's model
		return shown;
	}

	[Fact]
	public void J30_Looks_CostumeHairFaceAndPersonalityByItems_CustomizeNeedsPremium() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		uint[] items = { 2002, 2500, 2501, 2700 };	// knight uniform, trimming scissors, magic makeup, mirror of moods
		// the scissors bought at the tailor with the tutorial mission's 100 G, the mirror at the second amber gacha for the
		// flower festival mission's amber; the uniform and the makeup (600 G more than a new player has earned) given
		earnFirstMoney(s);
		pickByTheRiver(s);
		reportMission(s, 500);
		Town.WalkTo(s, AreaName.area_marketstreet);
		useZone(s, "Shop2");
		tap(s, Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Single(c => c.ArticleId == 2500));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		s.Command("call ChargesShopListPanel CloseButtonClick");
		Town.Quiet(s);
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel TradeAmberShop2ButtonClick");
		tap(s, Session.Panel<TradeShopListPanel>().GetComponentsInChildren<TradeShopListCell>().Single(c => c.Shop.ArticleId == 2700));
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		s.Command("call TradeShopListPanel CloseButtonClick");
		s.Command("call ShopMenuPanel CloseButtonClick");
		Assert.Equal((0, 1, 1), (me.Money, me.CountItem(2500), me.CountItem(2700)));
		me.AddItem(2002, 1);
		me.AddItem(2501, 1);
		me.AddItem(2001, 1);	// plain clothes to lend
		me.ChangeHairStyle(AppearanceData.HairType.HairStyle01);	// the next style needs no hair catalog
		int hair = (int)me.HairStyle + 1, eyes = (me.Eyes + 1) % 30;
		Town.Quiet(s);
		s.Command("call AreaMainPanel ItemBagButtonClick");

		// the uniform is put on by using it
		useFromBag(s, 2002);
		Assert.Equal(2002u, me.CurrentCostumeItemId);

		// the scissors: the hair panel, the next style, decided
		Assert.Contains("[HairChangePanel]", useFromBag(s, 2500));
		Session.Panel<HairChangePanel>().HairStyleUpButtonClick();
		s.Command("press HairChangePanel/DecisionButton");
		Assert.Equal(hair, (int)me.HairStyle);

		// the makeup: the face panel, the next eyes, decided
		Assert.Contains("[FaceChangePanel]", useFromBag(s, 2501));
		Session.Panel<FaceChangePanel>().EyesUpButtonClick();
		s.Command("call FaceChangePanel DecisionButtonClick");
		Assert.Equal(eyes, me.Eyes);

		// the mirror: another personality, confirmed
		Assert.Contains("[PersonalityChangePanel]", useFromBag(s, 2700));
		PersonalityChangePanel change = Session.Panel<PersonalityChangePanel>();
		change.PersonalityUpButtonClick();
		string chosen = change.PersonalityLabel.text;
		Assert.Contains("Use Mirror of Moods", s.Command("press PersonalityChangePanel/DecisionButton"));
		s.Command("call AlertPanel Button2Click");
		Assert.Equal(chosen, me.Personality.ToString);
		Assert.All(items, id => Assert.Equal(0, me.CountItem(id)));

		// the plain clothes held and given to a townsperson in a talk; asked to take them off, they give them back
		tap(s, bagCell(Session.Panel<ItemBagPanel>(), 2001));
		s.Command("call ItemBagPanel CloseButtonClick");
		HumanData you = PeopleSteps.Someone(s);
		PeopleSteps.Talk(s, you, "Give clothes");
		Assert.Equal((2001u, 0), (you.CurrentCostumeItemId, me.CountItem(2001)));
		Assert.Contains("Here, I'm giving them back.", PeopleSteps.Talk(s, you, "Clothes off"));
		Assert.Equal((0u, 1), (you.CurrentCostumeItemId, me.CountItem(2001)));

		// the profile wears the uniform; its customize button needs premium, unpaid here: the premium panel instead
		Town.Quiet(s);	// the main panel's buttons are off while a townsman talks or a request is under way
		s.Command("call AreaMainPanel ProfileButtonClick");
		s.Settle();
		Assert.Equal("Knight Uniform", Session.Panel<ProfilePanel>().CostumeInfo.NameLabel.text);
		Assert.Contains("[PremiumPanel]", s.Command("press characterCustomizeButton"));
		Assert.Null(Session.Panel<CostumeChangePanel>());
		Session.Panel<PremiumPanel>().CloseButtonClick();
		Session.Panel<ProfilePanel>().CloseButtonClick();

		// premium from a Legend Book letter: the customize opens the costume change. Its hair & face view's buttons change
		// the look (the eyes, back again as the makeup is used up; the expression); round glasses picked are worn
		Town.Quiet(s);
		takeLetter(s, "4420");
		me.AddItem(2401, 1);
		PeopleSteps.Uncovered(s, "call AreaMainPanel ProfileButtonClick", () => Session.Panel<ProfilePanel>() != null);
		s.Settle();
		Assert.Contains("[CostumeChangePanel]", s.Command("press characterCustomizeButton"));
		s.Settle();
		CostumeChangePanel costume = Session.Panel<CostumeChangePanel>();
		HairAndFaceChange face = costume.GetComponentInChildren<HairAndFaceChange>();
		Assert.Contains("Eyes: No change", s.Command("press CostumeChangePanel/changeButton"));
		s.Settle();
		Assert.Contains("Eyes: " + ((eyes + 1) % 30 + 1), s.Command("press eyesButton/RightButton"));
		Assert.Equal((eyes + 1) % 30, face.GetAppearanceData().Eyes);
		s.Command("press expressionChangeButton");
		Assert.NotEqual(HumanData.Expression.Normal, face.GetExpression());
		s.Command("press eyesButton/LeftButton");
		s.Command("press CostumeChangePanel/changeButton");
		s.Settle();
		tap(s, costume.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == 2401));
		s.Command("press CostumeChangePanel/DecisionButton");
		s.Settle();
		Assert.Equal(2401u, me.GetCurrentAccessory(AccessoryType.Glass));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}

public class LooksRules {
	[Fact]
	public void HairCatalog_StylesFromNineNeedOne_UsedUpWithTheScissors() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		me.ChangeHairStyle(AppearanceData.HairType.HairStyle08);
		me.AddItem(2500, 1);
		me.SetHandItem(2500);
		AbstractRoot.Find().AddHairChangePanel(me, me);
		s.Settle();
		s.Command("call HairChangePanel HairStyleUpButtonClick");
		// no catalog: refused, nothing used
		Assert.Contains("You have no Hair Catalog", s.Command("press HairChangePanel/DecisionButton"));
		s.Command("press AlertPanel/Buttons0");
		Assert.Equal((AppearanceData.HairType.HairStyle08, 1), (me.HairStyle, me.CountItem(2500)));
		// with one: asked, then the style set, the catalog and the scissors used up
		me.AddItem(2502, 1);
		s.Command("press HairChangePanel/DecisionButton");
		s.Command("press ItemUseConfirmPanel/UseButton");
		Assert.Equal((AppearanceData.HairType.HairStyle09, 0, 0), (me.HairStyle, me.CountItem(2502), me.CountItem(2500)));
		Assert.Null(Session.Panel<HairChangePanel>());
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	[Fact]
	public void SkillSet_WithoutANormalSkillIsRefused_TheSlotsKept() {
		using Session s = Session.Town();
		HumanData me = s.Me;
		s.Command("call AreaMainPanel ProfileButtonClick");
		s.Settle();
		s.Command("call ProfilePanel SkillSetButtonClick");
		SkillChangePanel slash = Session.Panel<SkillSetPanel>().GetComponentsInChildren<SkillChangePanel>().Single(p => p.Attribute == WeaponAttribute.Slash);
		slash.OpenListButtonClick();
		slash.AutoEquipButtonClick();
		s.Command("wait 0.1");
		SkillData skill = me.GetActiveSkill(SkillSlot.Skill_1);
		Assert.True(skill.IsExist);
		// the skill taken out of its slot, leaving none: the decision is refused
		slash.EquippedCells.Single(c => c.Slot == SkillSlot.Skill_1).OnClick();
		SkillChangeListPanel list = slash.GetComponentInChildren<SkillChangeListPanel>();
		list.GetComponentsInChildren<SkillChangeListCell>().Single(c => c.IsEmpty).OnClick();
		Assert.DoesNotContain(slash.EquippedCells, c => c.Skill.IsExist);
		list.DecisionButtonClick();
		Assert.Contains("Please set a normal skill.", s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		Assert.Equal(skill.SkillId, me.GetActiveSkill(SkillSlot.Skill_1).SkillId);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
