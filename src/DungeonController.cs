using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ダンジョンのコントローラー.
/// プレイヤーのパーティを一歩ずつ進め、敵・宝・罠の出来事とボスを起こし、ステージクリアと結果の画面を出して、街へ帰す.
/// The waiting parties and the other explorers are run by PartyManager; this drives only the
/// player's party, with the same rules as PartyData.SilentStep but with battles on screen.
/// </summary>
public class DungeonController : AbstractController
{
	private enum State
	{
		Init,		// 初期化
		Wait,		// パーティ編成中（出発待ち）
		Explore,	// 探索中
		Battle,		// 戦闘中
		StageClear,	// ステージクリア画面
		Result,		// 結果画面
		Exit,		// 街へ帰る
	}

	// 一歩にかかる秒数
	private const float stepTime = 1.0f;

	private DungeonRoot root;
	private State currentState = State.Init;
	private float stepTimer = 0f;
	private bool isFinish = false;
	private DungeonData waitDungeonData = null;

	public static DungeonController Instance
	{
		get
		{
			return GetInstance as DungeonController;
		}
	}

	public DungeonRoot Root { get { return root; } }

	/// 出発したプレイヤーのパーティ（まだなら null）.
	public PartyManager.PartyData Party
	{
		get
		{
			return WorldData.DungeonPartys.Find(playerData.AnimalId);
		}
	}

	/// <summary>
	/// The party's dungeon state; before departure, a fresh one for this area so names and stage
	/// data can be shown.
	/// </summary>
	public DungeonData DungeonData
	{
		get
		{
			PartyManager.PartyData party = Party;
			if (party != null && party.Data != null)
			{
				return party.Data;
			}
			if (waitDungeonData == null)
			{
				waitDungeonData = new DungeonData(CurrentArea);
			}
			return waitDungeonData;
		}
	}

	/// 最後のステージをクリアした.
	public bool IsFinish { get { return isFinish; } }

	public bool IsExplore { get { return currentState == State.Explore; } }

	//
	//	初期化
	//
	public override void Initialize()
	{
		base.Initialize();

		GameObject go = createUIRoot();
		root = go.AddComponent<DungeonRoot>();
		if (areaCamera != null)
		{
			root.MainCamera = areaCamera.GetComponent<Camera>();
		}
		root.AddMainPanel();

		// An auto-move ends here: a player still on the way is not manual, and the world would move them on as it moves
		// the NPCs waiting at the entrance (out of the dungeon, taking the view with them).
		playerData.ResetAction();
		addPlayer();
		addPartyMembers();
		// Loaded in a fight: the saved fight's monsters are shown again, as the party above
		if (CurrentBattleData != null)
		{
			foreach (BattleMember mem in CurrentBattleData.Members)
			{
				if (mem.Data != null && mem.Data.ViewObject == null)
				{
					AddCharacter(mem.Data);
				}
			}
		}
	}

	private void Start()
	{
		changeState(State.Init);
	}

	private void Update()
	{
		stateProc();
	}

	private void changeState(State state)
	{
		currentState = state;
		stepTimer = 0f;
	}

	private void stateProc()
	{
		switch (currentState)
		{
		case State.Init:
			playAreaBGM();
			if (CurrentBattleData != null)
			{
				// 戦闘中にロードした
				changeState(State.Battle);
			}
			else if (isExploring)
			{
				changeState(State.Explore);
			}
			else
			{
				changeState(State.Wait);
			}
			break;

		case State.Wait:
			worldProc(Time.deltaTime);
			// The party panels form the party and depart; exploring starts once it has.
			if (isExploring)
			{
				addPartyMembers();
				changeState(State.Explore);
			}
			break;

		case State.Explore:
			worldProc(Time.deltaTime);
			if (!isExploring)
			{
				leaveDungeon();
				break;
			}
			if (GameSystem.Instance.IsPause || WorldData.IsPauseWorld)
			{
				break;
			}
			stepTimer += Time.deltaTime;
			if (stepTimer >= stepTime)
			{
				stepTimer = 0f;
				procStep();
			}
			break;

		case State.Battle:
			if (!isExistBattlePanel)
			{
				if (CurrentBattleData.CurrentResult == BattleData.Result.None)
				{
					startBattle();
				}
				else
				{
					endBattle();
				}
			}
			break;
		}
	}

	private bool isExploring
	{
		get
		{
			PartyManager.PartyData party = Party;
			return party != null && party.PartyResult == PartyManager.PartyData.Result.Explore;
		}
	}

	// ========================================
	// 探索

	/// <summary>
	/// One step forward. The last step of a stage holds the boss or the stage clear; other steps
	/// may hold the event drawn for them.
	/// </summary>
	private void procStep()
	{
		PartyManager.PartyData party = Party;
		DungeonData dungeon = party.Data;
		dungeon.IncStep();
		WorldData.DungeonPartys.IsChanged = true;

		if (dungeon.IsStepMax)
		{
			if (dungeon.IsExistBoss)
			{
				createBattle(party, dungeon.BossGroupId, true);
			}
			else
			{
				stageClear();
			}
		}
		else if (dungeon.IsArrivalEventStep)
		{
			DungeonData.Event nextEvent = dungeon.NextEvent;
			dungeon.LotteryNextEvent();
			switch (nextEvent)
			{
			case DungeonData.Event.Enemy:
				enemyEvent(party);
				break;
			case DungeonData.Event.Reward:
				rewardEvent(party);
				break;
			case DungeonData.Event.Trap:
				trapEvent(party);
				break;
			}
		}
	}

	private void enemyEvent(PartyManager.PartyData party)
	{
		DungeonData dungeon = party.Data;
		// モンスター回避
		if (dungeon.IsEnemyAvoid)
		{
			dungeon.ExpendBoostItem(ItemType.EnemyAvoid, 1);
			return;
		}
		MasterEnemyLottery lottery = dungeon.GetEnemyLotteryResult(party.Leader);
		if (lottery != null && lottery.EnemyGroupId > 0)
		{
			createBattle(party, lottery.EnemyGroupId, false);
		}
	}

	private void rewardEvent(PartyManager.PartyData party)
	{
		MasterRewardLottery lottery = party.Data.GetRewardLotteryResult(party.Leader);
		if (lottery != null)
		{
			party.AddReward(lottery.ArticleType, lottery.ArticleId, lottery.Num, RewardData.TreasureTypes.Normal);
			ArticleData article = new ArticleData(lottery.ArticleType, lottery.ArticleId, lottery.Num);
			root.ShowMicroAlert(string.Format(SystemText.ItemGetSingle.GetText(), article.Name));
			playSE("se_pick");
		}
	}

	private void trapEvent(PartyManager.PartyData party)
	{
		DungeonData dungeon = party.Data;
		// トラップ回避
		if (dungeon.IsTrapAvoid)
		{
			dungeon.ExpendBoostItem(ItemType.TrapAvoid, 1);
			return;
		}
		MasterTrapLottery lottery = dungeon.TrapLotteryResult;
		MasterTrap trap = (lottery != null) ? Master.GetTrapRecord(lottery.TrapId) : null;
		if (trap == null)
		{
			return;
		}
		List<PartyManager.PartyData.PartyMember> targets = new List<PartyManager.PartyData.PartyMember>();
		if (trap.Range == TrapRange.Party)
		{
			targets.AddRange(party.ActiveMember);
		}
		else if (trap.Range == TrapRange.PC)
		{
			PartyManager.PartyData.PartyMember pc = party.GetMember(0);
			if (pc != null && pc.IsActive)
			{
				targets.Add(pc);
			}
		}
		foreach (PartyManager.PartyData.PartyMember pm in targets)
		{
			pm.Trap(trap);
			if (pm.IsEmptyHP)
			{
				party.DeadEnd(pm.Who);
			}
		}
	}

	/// <summary>
	/// Clear points are added, then the clear panel asks who goes on. The final stage shows the
	/// dungeon clear lines instead.
	/// </summary>
	private void stageClear()
	{
		PartyManager.PartyData party = Party;
		DungeonData dungeon = party.Data;
		dungeon.AddClearPoint(dungeon.ClearPoint);
		MasterDungeonLottery branch = party.NextStageLotteryResult;
		isFinish = (branch == null || branch.StageId == 0) && dungeon.NextStageId == 0;
		WorldData.DungeonPartys.IsChanged = true;
		WorldData.SavePC(false, false);

		changeState(State.StageClear);
		openStageClearPanel();
	}

	private void openStageClearPanel()
	{
		DungeonData dungeon = DungeonData;
		root.AddStageClearPanel(dungeon.IsEventDungeon && !dungeon.IsEventJobDungeon, stageClearPanelClosed);
	}

	/// <summary>
	/// The clear panel closed. Going on to the next stage has already resumed exploring; otherwise
	/// (the last stage, or the player stopped here) the result screens follow while the rewards are
	/// still held by the party, and a party that ended goes home.
	/// </summary>
	private void stageClearPanelClosed()
	{
		if (currentState != State.StageClear)
		{
			return;
		}
		if (isExploring)
		{
			changeState(State.Result);
			root.AddResultExpPanel();
		}
		else
		{
			leaveDungeon();
		}
	}

	/// <summary>
	/// 次のステージへ. The members kept by the player do not retire; the others may, by their
	/// retire rates. A party with nobody left ends.
	/// </summary>
	public void ChangeNextStage(List<PartyManager.PartyData.PartyMember> keepMembers)
	{
		PartyManager.PartyData party = Party;
		if (party == null || isFinish)
		{
			return;
		}
		foreach (PartyManager.PartyData.PartyMember pm in party.ActiveMember)
		{
			pm.UpdateRetireRate(keepMembers != null && keepMembers.Contains(pm));
		}
		party.ThinkNextStageForNPC(false);
		if (party.PartyResult == PartyManager.PartyData.Result.Explore && party.ChangeNextStage())
		{
			foreach (PartyManager.PartyData.PartyMember pm in party.ActiveMember)
			{
				party.StageClear(pm.Who);
			}
			removeLeftMembers();
			changeState(State.Explore);
		}
		WorldData.DungeonPartys.IsChanged = true;
	}

	/// 補正アイテムを使う.
	public bool UseBoostItem(uint itemId)
	{
		PartyManager.PartyData party = Party;
		if (party != null && party.Data.UseBoostItem(playerData, itemId))
		{
			WorldData.DungeonPartys.IsChanged = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// The player leaves the dungeon on the way: the rewards so far are kept and the others go on
	/// without the player.
	/// </summary>
	public void ExitDungeon()
	{
		if (Party != null)
		{
			WorldData.DungeonPartys.ExitPlayer();
		}
		leaveDungeon();
	}

	/// <summary>
	/// The result screens are done: the party finishes and gets its rewards, and an event dungeon
	/// sends its points to the ranking first.
	/// </summary>
	public void ResultFinished(int totalPoint)
	{
		if (currentState == State.Exit)
		{
			return;
		}
		DungeonData dungeon = DungeonData;
		if (totalPoint > 0 && dungeon.IsEventDungeon && !dungeon.IsEventJobDungeon)
		{
			changeState(State.Exit);
			RankingData.PointRequest((uint)totalPoint, finishDungeon, finishDungeon);
		}
		else
		{
			finishDungeon();
		}
	}

	private void finishDungeon()
	{
		if (Party != null)
		{
			WorldData.DungeonPartys.Finish(playerData.AnimalId);
		}
		leaveDungeon();
	}

	/// 街（ダンジョンの出口のエリア）へ帰る.
	private void leaveDungeon()
	{
		changeState(State.Exit);
		playerData.SetDungeonFlag(false);
		WorldData.DungeonPartys.IsChanged = true;
		AreaName exit = LinkAreaData.GetExitArea(CurrentArea);
		if (!exit.IsEnable())
		{
			exit = playerData.HomeArea;
		}
		playerData.ChangeCurrentArea(exit, true);
	}

	// ========================================
	// 台詞

	/// <summary>
	/// A member's line at a stage clear: whether they go on or want to leave (by retire rate, kept
	/// members go on). "face" is the face number and "msg" the line, both as strings.
	/// </summary>
	public Dictionary<string, object> GetStageClearMessage(PartyManager.PartyData.PartyMember pm, bool isKeep = false)
	{
		pm.UpdateRetireRate(isKeep);
		string key;
		if (pm.IsPlayer)
		{
			key = "DungeonStageClearPC";
		}
		else if (pm.RetireRate >= 50)
		{
			key = "DungeonStageRetire";
		}
		else
		{
			key = "DungeonStageNext";
		}
		return getMessage(pm, key);
	}

	public Dictionary<string, object> GetDungeonClearMessage(PartyManager.PartyData.PartyMember pm)
	{
		return getMessage(pm, "DungeonClear");
	}

	private Dictionary<string, object> getMessage(PartyManager.PartyData.PartyMember pm, string key)
	{
		AnimalData speaker = pm.GetData;
		if (speaker == null)
		{
			return null;
		}
		string msg = "$(" + key + ")$";
		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic["face"] = ConvertMessage.Convert(msg, speaker, playerData, false, true);
		dic["msg"] = ConvertMessage.Convert(msg, speaker, playerData, false, false);
		return dic;
	}

	// ========================================
	// キャラクター

	/// パーティの仲間の表示を出す.
	private void addPartyMembers()
	{
		PartyManager.PartyData party = Party;
		if (party == null)
		{
			return;
		}
		foreach (PartyManager.PartyData.PartyMember pm in party.ActiveMember)
		{
			AnimalData data = pm.GetData;
			if (data != null && data.ViewObject == null && !data.IsPlayer)
			{
				AddCharacter(data);
			}
		}
	}

	/// 抜けた仲間の表示を消す.
	private void removeLeftMembers()
	{
		PartyManager.PartyData party = Party;
		foreach (Animal animal in characters.ToArray())
		{
			AnimalData data = (animal != null) ? animal.Data : null;
			if (data != null && !data.IsPlayer && !data.IsMonster && (party == null || !party.TestMember(data.AnimalId)))
			{
				EraseAnimalView(data, true);
			}
		}
	}

	/// <summary>
	/// The party walks in a row at the start of the field; each member keeps its place in the
	/// party.
	/// </summary>
	protected override void addCharacterFinished(AnimalData data)
	{
		base.addCharacterFinished(data);

		if (data.ViewObject == null)
		{
			return;
		}
		if (data.IsMonster)
		{
			GamePoint point = data.NowPoint;
			if (point != null)
			{
				data.ViewObject.transform.position = point.Point;
				data.ViewObject.transform.eulerAngles = point.Angle;
			}
		}
		else
		{
			int index = 0;
			PartyManager.PartyData party = Party;
			if (party != null)
			{
				index = party.Members.FindIndex(f => f.Who == data.AnimalId);
			}
			data.ViewObject.transform.position = allyPosition(Math.Max(index, 0));
			data.ViewObject.transform.eulerAngles = Vector3.zero;
		}

		if (CurrentBattleData != null)
		{
			data.ViewObject.BattleMember = CurrentBattleData.Members.Find(f => f.Who == data.AnimalId);
		}
		if (data.ViewObject.BattleMember != null)
		{
			data.ViewObject.ChangeBattleState();
		}
		else
		{
			data.ViewObject.ChangeDungeonState();
		}
	}

	private static Vector3 allyPosition(int index)
	{
		return new Vector3((index - 1) * 1.5f, 0f, 0f);
	}

	// ========================================
	// 戦闘

	/// <summary>
	/// A battle of the party's first three active members against an enemy group, set out in front
	/// of them.
	/// </summary>
	private void createBattle(PartyManager.PartyData party, uint enemyGroupId, bool isBoss)
	{
		MasterEnemyGroup group = Master.GetEnemyGroupRecord(enemyGroupId);
		if (group == null)
		{
			if (isBoss)
			{
				stageClear();
			}
			return;
		}
		DungeonData dungeon = party.Data;
		bool isEvent = dungeon.IsEventDungeon;
		MatchData.Group matchGroup = isBoss ? (isEvent ? MatchData.Group.EventDungeonBoss : MatchData.Group.DungeonBoss)
											: (isEvent ? MatchData.Group.EventDungeon : MatchData.Group.Dungeon);

		GamePoint[] points = new GamePoint[(int)BattleData.Location.Limit];
		for (int i = 0; i < points.Length; i++)
		{
			BattleData.Location location = (BattleData.Location)i;
			Vector3 position;
			Vector3 angle;
			if (BattleData.IsEnemyLocation(location))
			{
				int n = i - (int)BattleData.Location.EnemyFrontLeft;
				position = new Vector3((n % 3 - 1) * 2.0f, 0f, 6.0f + (n / 3) * 2.0f);
				angle = new Vector3(0f, 180f, 0f);
			}
			else
			{
				position = allyPosition(i == (int)BattleData.Location.AllyLeft ? 0 : (i == (int)BattleData.Location.AllyRight ? 2 : 1));
				angle = Vector3.zero;
			}
			points[i] = new GamePoint(CurrentArea, position, angle);
		}

		RemoveBattle();
		BattleData battle = base.createBattle(matchGroup, points);
		if (battle == null)
		{
			return;
		}
		battle.SetReward(group.RewardLotteryId, party.Leader);

		BattleData.Location[] allyLocations = new BattleData.Location[] {
			BattleData.Location.AllyCenter, BattleData.Location.AllyLeft, BattleData.Location.AllyRight
		};
		int ally = 0;
		bool isStatusBoost = dungeon.IsStatusBoost;
		foreach (PartyManager.PartyData.PartyMember pm in party.ActiveMember)
		{
			if (ally >= allyLocations.Length)
			{
				break;
			}
			BattleMember member = battle.AddMember(pm.Who, pm.NowHP, pm.MaxHP, pm.NowSP, pm.MaxSP,
				pm.GetAgility(isStatusBoost), pm.GetStrength(isStatusBoost), pm.GetSpirit(isStatusBoost), allyLocations[ally++]);
			if (member != null)
			{
				foreach (AnimalData.ParamCode param in AnimalData.ParamCodes)
				{
					int exp = pm.GetParamExpFromWeapon(param, (int)group.Exp);
					if (exp > 0)
					{
						member.SetParamExp(param, exp);
					}
				}
			}
		}

		foreach (BattleData.Location location in Enum.GetValues(typeof(BattleData.Location)))
		{
			if (!BattleData.IsEnemyLocation(location))
			{
				continue;
			}
			uint enemyId = group.GetEnemyId((int)location - (int)BattleData.Location.EnemyFrontLeft);
			if (enemyId > 0)
			{
				MonsterData monster = MonsterData.GetNewMonster(enemyId, WorldData.SaveData.Today, points[(int)location]);
				if (monster != null)
				{
					WorldData.AddAnimal(monster);
					BattleMember member = battle.AddMember(monster, location);
					if (member != null)
					{
						AddCharacter(monster);
					}
				}
			}
		}

		WorldData.SetDisableSimleSavePC();
		WorldData.SavePC(true, false);
		changeState(State.Battle);
	}

	protected override void startBattle()
	{
		if (CurrentBattleData != null)
		{
			foreach (BattleMember mem in CurrentBattleData.Members)
			{
				Animal viewObj = mem.Data.ViewObject;
				if (viewObj != null)
				{
					viewObj.BattleMember = mem;
					viewObj.ChangeBattleState();
				}
			}
			base.startBattle();
		}
	}

	/// <summary>
	/// HP and SP go back to the party, the fallen leave it, and the winners get the experience and
	/// the spoils. Winning the boss clears the stage; losing everyone ends the dungeon.
	/// </summary>
	protected override void endBattle()
	{
		BattleData battle = CurrentBattleData;
		PartyManager.PartyData party = Party;
		if (battle == null || party == null)
		{
			base.endBattle();
			leaveDungeon();
			return;
		}
		bool isWin = battle.IsWin;
		bool isBoss = battle.IsBoss;
		RewardData reward = isWin ? battle.GetRewardData() : null;

		foreach (BattleMember mem in battle.Members)
		{
			if (!mem.IsAlly)
			{
				continue;
			}
			PartyManager.PartyData.PartyMember pm = party.FindMember(mem.Who);
			if (pm == null || !pm.IsActive)
			{
				continue;
			}
			mem.RemoveAmulet();
			pm.NowHP = mem.NowHP;
			pm.NowSP = mem.NowSP;
			if (mem.IsAlive)
			{
				foreach (AnimalData.ParamCode param in AnimalData.ParamCodes)
				{
					int exp = mem.GetParamExp(param);
					if (isWin && exp > 0)
					{
						party.AddRewardExp(mem.Who, param, exp);
					}
				}
				foreach (SkillSlot slot in Enum.GetValues(typeof(SkillSlot)))
				{
					int sp = mem.GetSkillExp(slot);
					if (isWin && sp > 0)
					{
						pm.AddRewardSkillExp(slot, sp);
					}
				}
			}
			else
			{
				party.DeadEnd(mem.Who);
			}
		}
		if (reward != null)
		{
			party.AddReward(reward.Type, reward.Id, reward.Num, RewardData.TreasureTypes.Monster);
		}
		WorldData.DungeonPartys.IsChanged = true;

		base.endBattle();
		removeLeftMembers();

		if (!isExploring)
		{
			// 全滅、またはプレイヤーが倒れた
			leaveDungeon();
		}
		else if (isBoss && isWin)
		{
			stageClear();
		}
		else
		{
			changeState(State.Explore);
		}
	}
}
