// The battle jobs: a field fight and a duel (J31), a dungeon (J32), the limited events (J35).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	/// <summary>The player's Slash skills set in their slots from the profile's skill set, the Slash panel's auto equip.</summary>
	static void equipSlashSkills(Session s) {
		Town.Quiet(s);
		s.Command("call AreaMainPanel ProfileButtonClick");
		s.Settle();
		s.Command("call ProfilePanel SkillSetButtonClick");
		s.Command("press SkillChangePanel:Slash/OpenListButton");
		s.Command("press SkillChangePanel:Slash/AutoEquipButton");
		s.Command("call SkillSetPanel CloseButtonClick");
		s.Command("call ProfilePanel CloseButtonClick");
		s.Settle();
	}

	/// <summary>Each of the player's turns, the first command skill until the CP runs out; frames until the battle is decided.</summary>
	static void fight(Session s, Func<bool> decided) {
		s.Until(() => {
			BattlePanel panel = Session.Panel<BattlePanel>();
			UIButton first = panel?.CommandSkillButtons[0].GetComponent<UIButton>();
			if (first != null && panel.IsShowAttackMenu && first.isEnabled && first.gameObject.activeInHierarchy) {
				s.Command("press CommandSkillButtons0");
			}
			return decided();
		}, 60);
	}

	/// <summary>Steps through the dungeon, going on at each stage clear, to the first fight; fights it as fight does.</summary>
	static BattleData firstDungeonFight(Session s) {
		s.Until(() => {
			Session.Dismiss();
			if (Session.Panel<DungeonStageClearPanel>() != null) { s.Command("call DungeonStageClearPanel NextStageButtonClick"); }
			return Session.Panel<BattlePanel>() != null;
		}, 60);
		BattleData battle = DungeonController.Instance.CurrentBattleData;
		fight(s, () => battle.CurrentResult != BattleData.Result.None);
		return battle;
	}

	[Fact]
	public void J31_Battle_FieldFightInTheCaveAndADuel_WonWithSkillCombos() {
		using Session s = Session.Town();
		// the starting sword and its skill, set in a slot
		Assert.Equal(WeaponAttribute.Slash, s.Me.WeaponAttribute);
		equipSlashSkills(s);
		Assert.Equal(1u, s.Me.GetActiveSkill(SkillSlot.Skill_1).SkillId);

		// from the harbour over the mountain path to the shallow cave
		Town.WalkTo(s, AreaName.area_cave1);
		Assert.Equal(AreaName.area_cave1, WorldData.LoadCurrentAreaName);
		// mining there draws an encounter: the cave's monsters
		s.Command("zone Mine");
		s.Command("call PlayerNamePlateCell ZoneActionButton1Click");
		s.Until(() => Session.Panel<BattlePanel>() != null && Session.Panel<BattlePanel>().IsShowAttackMenu);
		BattleData battle = AreaController.Instance.CurrentBattleData;
		Assert.Equal(MatchData.Group.Monster, battle.MatchGroup);
		BattleMember me = battle.AllyMembers.Single();
		Assert.True(me.IsPlayer);
		Assert.NotEmpty(battle.EnemyMembers);
		AnimalData.Param[] before = AnimalData.ParamCodes.Select(c => s.Me.GetParam(c)).ToArray();

		fight(s, () => Session.Panel<BattleResultExpPanel>() != null);
		Assert.True(battle.IsWin);
		Assert.All(battle.EnemyMembers, e => Assert.Equal(0, e.NowHP));
		Assert.True(me.NowHP < me.MaxHP, "the monsters hit back");
		RewardData reward = battle.GetRewardData();
		int held = reward != null && reward.Type == ArticleType.Item ? s.Me.CountItem(reward.Id) : 0;
		// each strength in the result has a next level, above level 99 too (a new player starts at 90 to 110)
		Assert.DoesNotContain(Session.Panel<BattleResultExpPanel>().ParamDrawers, d => d.ExpLabel.text.EndsWith("/0"));

		// the result: experience for the three strengths, then back to walking in the cave
		s.Command("call BattleResultExpPanel NextButtonClick");
		s.Until(() => Session.InTown);
		Assert.Null(AreaController.Instance.CurrentBattleData);
		Assert.DoesNotContain(WorldData.CurrentAreaAnimals, a => a.IsMonster);
		Assert.All(AnimalData.ParamCodes, c => {
			AnimalData.Param now = s.Me.GetParam(c), was = before[(int)c];
			Assert.True(now.Now > was.Now || now.Exp > was.Exp, c + " gains experience");
		});
		if (reward != null && reward.Type == ArticleType.Item) {
			Assert.Equal(held + reward.Num, s.Me.CountItem(reward.Id));
		}
		s.Command("wait 1");	// (a reward's popup comes a moment after the walk goes on)
		if (Session.Panel<ItemGetPanel>() != null) { s.Command("call ItemGetPanel CloseButtonClick"); }

		// back at the harbour, a duel: a townsperson who is not tired takes up the challenge, and it is fought out
		Town.WalkTo(s, AreaName.area_port1);
		HumanData rival = PeopleSteps.Someone(s, h => !h.IsFatigueHalf);
		PeopleSteps.Talk(s, rival, "Challenge to a duel");
		s.Until(() => Session.Panel<BattlePanel>() != null);
		BattleData duel = AreaController.Instance.CurrentBattleData;
		Assert.Equal((MatchData.Group.FreeBattle, rival.ManId), (duel.MatchGroup, duel.EnemyMembers.Single().Data.AnimalId));
		bool hit = false, hurt = false;
		fight(s, () => {
			BattleMember them = duel.EnemyMembers.Single(), mine = duel.AllyMembers.Single();
			hit |= them.IsAlive && them.NowHP < them.MaxHP;
			hurt |= mine.NowHP < mine.MaxHP;
			return duel.CurrentResult != BattleData.Result.None;
		});
		// the blows tell both ways (the townsperson fights with the weapon and skills of their job); the loser is worn out
		Assert.True(hit && hurt, "both hit");
		HumanData loser = duel.IsWin ? rival : s.Me;
		if (duel.IsWin) {
			s.Until(() => Session.Panel<BattleResultExpPanel>() != null);
			s.Command("call BattleResultExpPanel NextButtonClick");
		}
		s.Until(() => Session.InTown);
		Assert.Null(AreaController.Instance.CurrentBattleData);
		Assert.Equal(loser.MaxFatigue, loser.NowFatigue);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>A boost item bought at the boost list's shop (coins) and used from the list.</summary>
	static void buyAndUseBoost(Session s, uint itemId) {
		s.Command("call DungeonMainPanel BoostItemButtonClick");
		s.Command("call DungeonBoostItemListPanel ShopButtonClick");
		Session.Panel<ChargesShopListPanel>().GetComponentsInChildren<ChargesShopListCell>().Single(c => c.Shop.ArticleId == itemId).OnClickButton();
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		s.Command("call ChargesShopListPanel CloseButtonClick");
		DungeonBoostItemListPanel list = Session.Panel<DungeonBoostItemListPanel>();
		list.SelectCell(list.GetComponentsInChildren<ItemListCell>().Single(c => c.Item.Id == itemId));
		s.Command("press ItemUseConfirmPanel/UseButton");
	}

	[Fact]
	public void J32_Dungeon_PartyBoostItemsStageClearAndResults() {
		using Session s = Session.Town();
		equipSlashSkills(s);
		int skillExp = Enum.GetValues<SkillSlot>().Sum(slot => s.Me.GetActiveSkill(slot).Exp);
		s.Me.AddMoney(200);   // the player's savings
		int money = s.Me.Money;
		// two Sleep Charms from a letter, one used from the bag: the other stays in hand, on into the dungeon
		s.Me.AddItem(4100, 2);
		Town.Quiet(s);
		s.Command("call AreaMainPanel ItemBagButtonClick");
		useFromBag(s, 4100);
		s.Command("call ItemBagPanel CloseButtonClick");
		// from the harbour through the north forest to the cave dungeon
		Town.WalkTo(s, AreaName.dungeon_1);
		Assert.Equal((AreaName.dungeon_1, 4100u), (WorldData.LoadCurrentAreaName, s.Me.HandItem.Id));
		s.Until(() => s.Me.ViewObject.IsInitialized || FrameLoop.Errors.Count > 0);   // the player shown, the item in hand
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());

		// the party: nobody to invite yet (no family, no good friends), so the player alone; the formation, then off
		Assert.Contains("Nothing to show.", s.Command("show"));
		s.Command("call DungeonPartyMakePanel StartButtonClick");
		s.Command("call DungeonPartyPanel ConfirmStartButtonClick");
		PartyManager.PartyData party = DungeonController.Instance.Party;
		Assert.Equal(PartyManager.PartyData.Result.Explore, party.PartyResult);
		Assert.Equal(s.Me.AnimalId, party.Members.Single().Who);

		// a trap finder, 80 coins, used at once; then step by step to the first fight (on from a stage cleared without
		// one), won with the Slash skill
		buyAndUseBoost(s, 3901);
		Assert.True(party.Data.IsTrapAvoid);
		Assert.True(firstDungeonFight(s).IsWin);
		s.Until(() => Session.Panel<BattlePanel>() == null && Session.Panel<DungeonMainPanel>() != null);
		// then a smoke ball keeps the monsters off to the stage clear, where the player stops
		buyAndUseBoost(s, 3900);
		Assert.True(party.Data.IsEnemyAvoid);
		Assert.Equal(money - 160, s.Me.Money);
		Assert.Equal(0, s.Me.CountItem(3900) + s.Me.CountItem(3901));
		s.Until(() => { Session.Dismiss(); return Session.Panel<DungeonStageClearPanel>() != null; }, 30);
		Assert.Contains("Stage cleared. Shall we go on?", s.Command("show"));
		int points = party.Data.StageName == "Entrance" ? 10 : 30;
		List<RewardData> rewards = (party.Rewards(s.Me.AnimalId) ?? new List<RewardData>()).ToList();   // none found: null
		Dictionary<uint, int> held = rewards.Where(r => r.Type == ArticleType.Item).Select(r => r.Id).Distinct().ToDictionary(id => id, id => s.Me.CountItem(id));
		s.Command("call DungeonStageClearPanel CloseButtonClick");

		// the results: experience, the spoils, the points; then out to the forest
		s.Until(() => Session.Panel<DungeonResultExpPanel>() != null);
		s.Command("call DungeonResultExpPanel NextButtonClick");
		// the spoils, where the stages gave any
		s.Until(() => Session.Panel<DungeonResultRewardPanel>() != null || Session.Panel<DungeonResultPointPanel>() != null);
		if (Session.Panel<DungeonResultRewardPanel>() != null) { s.Command("call DungeonResultRewardPanel NextButtonClick"); }
		Assert.Contains("Stage: " + points + " pt", s.Command("show"));
		s.Command("call DungeonResultPointPanel CloseButtonClick");
		s.Until(() => Session.InTown);
		Assert.Equal(AreaName.area_forest1_k, WorldData.LoadCurrentAreaName);
		Assert.Null(WorldData.DungeonPartys.Find(s.Me.AnimalId));
		foreach (KeyValuePair<uint, int> item in held) {
			Assert.Equal(item.Value + rewards.Where(r => r.Type == ArticleType.Item && r.Id == item.Key).Sum(r => r.Num), s.Me.CountItem(item.Key));
		}
		// the stage's draws: a kind at its limit drops out, and the others keep their share, so a trap still comes up
		// after the rewards run out, and a reward after the traps do, while monsters are left
		bool trapAfterRewards = false, rewardAfterTraps = false;
		for (int trial = 0; trial < 200; trial++) {
			DungeonData stage = new DungeonData(AreaName.dungeon_1);
			stage.ChangeStage(1u, party);
			int[] drawn = new int[5];
			for (int draw = 0; draw < 20; draw++, stage.LotteryNextEvent()) {
				trapAfterRewards |= stage.NextEvent == DungeonData.Event.Trap && drawn[2] == 3 && drawn[1] < 3;
				rewardAfterTraps |= stage.NextEvent == DungeonData.Event.Reward && drawn[3] == 2 && drawn[1] < 3;
				drawn[(int)stage.NextEvent]++;
			}
		}
		Assert.True(trapAfterRewards && rewardAfterTraps);
		// the fight's skill experience, kept by the party, is the player's at the end, and still after a restart
		int[] skills = Enum.GetValues<SkillSlot>().Select(slot => s.Me.GetActiveSkill(slot).Exp).ToArray();
		Assert.True(skills.Sum() > skillExp, "skill experience from the fight");
		s.Settle();
		s.Restart();
		s.Continue();
		Assert.Equal(skills, Enum.GetValues<SkillSlot>().Select(slot => s.Me.GetActiveSkill(slot).Exp));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
