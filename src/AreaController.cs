/*
 * Runs one game area as a state machine of Init, Walking, Battle and BattleEnd: changeState moves
 * between states, and Update calls stateProc every frame. Initialize builds the zones, the UI
 * root, the player and the area's drops. CreateBattle registers the battle members and enters
 * Battle; endBattle hands out experience and rewards, returns to Walking, and then routes to the
 * match, PvP or reward handling. MakeEvent instantiates event prefabs, and EndEvent closes the
 * event panel and chains to follow-up panels or events through callbacks. Those callbacks read
 * prevEvent, which EndEvent sets. The PvP arena flow chains UserArenaData requests whose success
 * and error callbacks end in pvpExit or pvpError.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//
//	エリアコントローラークラス
//
public class AreaController : AbstractController
{
	//
	//	enums, class
	//
	#region State enum
	public enum State
	{
		Init,		//	初期化
		Walking,	//	散策中
		Battle,		//	戦闘中
		BattleEnd,	//	戦闘終了
	}
	#endregion

	//
	//	ステート
	//
	#region CurrentState property
	public State CurrentState
	{
		get
		{
			return currentState;
		}
	}
	#endregion
	/// <summary>
	/// Only changeState writes this field. Each write is preceded by endState for the old value and
	/// followed by startState for the new value.
	/// </summary>
	private State currentState = State.Init;

	#region Root property
	public AreaRoot Root
	{
		get
		{
			return root;
		}
	}
	#endregion
	/// <summary>
	/// Initialize sets this by adding AreaRoot to the created UI root. Most methods below use Root
	/// without a null check, so they depend on Initialize having got past that point.
	/// </summary>
	private AreaRoot root = null;

	#region 
	/// <summary>
	/// Holds drops at random points that are waiting for a nav-mesh position. Initialize fills it,
	/// and the Walking branch of stateProc places them once the player's view has an enabled agent.
	/// Null means nothing is pending.
	/// </summary>
	private List<DropData.DropInfo> waitDropList = null;
	/// <summary>
	/// Non-null while an event panel is shown. MakeEvent creates the panel only when this is null,
	/// so chained events reuse one panel. EndEvent destroys the panel and clears this field.
	/// </summary>
	private EventPanel eventPanel = null;
	/// <summary>
	/// EndEvent sets this to the label of the event that just ended, before any panel callback can
	/// run. enaconVoteClosed, gunnerVoteClosed and startMatch read it later to decide the next
	/// step.
	/// </summary>
	private ScheduleSystem.EventLabel prevEvent = ScheduleSystem.EventLabel.Unknown;
	/// <summary>
	/// Holds the item being renamed, from ItemRenameInputOpen until itemNameInputFinished, which
	/// clears it.
	/// </summary>
	private MasterItem renameItemData = null;
	/// <summary>
	/// Holds the house chosen in the marriage flow, which finishFamilyName passes to
	/// MarriageHumans. AreaName.unknown means no house was chosen.
	/// </summary>
	private AreaName selectPcNewHouse = AreaName.unknown;
	/// <summary>
	/// Holds the character being renamed, from RenameByItem until renameByItemInputFinished, which
	/// clears it.
	/// </summary>
	private AnimalData renameAnimalByTalk = null;

	/// <summary>
	/// Created once by pvpInitialize. It carries the arena status, the battle count, the enemy data
	/// and the boost used by GetPvpBoostValue.
	/// </summary>
	private UserArenaData arenaData = null; 
	#endregion

	#region Instance property
	/// <summary>
	/// Uses the as operator, so this yields null when the shared base instance is not an
	/// AreaController.
	/// </summary>
	public static AreaController Instance
	{
		get
		{
			return GetInstance as AreaController;
		}
	}
	#endregion

	#region DropItemsParent property
	/// <summary>
	/// Initialize creates a "DropItems" object, and AddDropItem parents every created drop under
	/// it.
	/// </summary>
	protected Transform dropItemsParent = null;
	public Transform DropItemsParent
	{
		get
		{
			return dropItemsParent;
		}
	}
	#endregion

	//
	//	粒のデータ初期化
	//
	public override void Initialize()
	{
		// Places the ad item object first. This runs before initializeZone, which attaches
		// ZoneAdsItem to the objects returned for the AdsItem tag.
		adsObject();

		base.Initialize();

		GameSystem.SetEnablePausePanel();

		dropItemsParent = new GameObject("DropItems").transform;

		// Attaches the zone components that later code looks up with GetComponent.
		// startState(Init) does this, for example, when it searches RoomList objects for a
		// ZoneDoorPlate.
		initializeZone();

		GameObject root = createUIRoot();
		this.root = root.AddComponent<AreaRoot>();
		// If AddComponent yields no AreaRoot, Initialize returns here, so the player and the drops
		// are never added.
		if (this.root == null)
		{
			return;
		}
		Root.MainCamera = areaCamera.GetComponent<Camera>();

		// PvP areas get no main panel. Code that can run there, such as AddSpeakMessage and
		// addCharacterFinished, checks MainPanel for null.
		if (!IsPvpArea)
		{
			Root.AddMainPanel();
		}

		addPlayer();

		WorldData.AreaJumpPlayer(CurrentArea);

		if (WorldData.CurrentAreaAnimals != null)
		{
			FileSystem.AddReloadGift();

			//	スポーンIDを保存
			WorldData.SavePC(false, true);
		}

		// Splits the area's drops into three groups. The kinds listed in the switch are left to
		// Animal.OnPointUpdate, as the existing comment says. Drops at fixed points are created
		// immediately. Drops at random points are queued in waitDropList, because their position
		// comes from ActionData.GetRandomNavMesh around the player, and the Walking state places
		// them only once the player's agent is enabled.
		List<DropData.DropInfo> list = WorldData.DropData.List(CurrentArea, false);
		if (list != null && list.Count > 0)
		{
			// Resets any earlier queue. A new list is created only when the first random-point
			// drop appears, so the queue stays null when there are none.
			waitDropList = null;
			foreach (DropData.DropInfo info in list)
			{
				switch (info.Kind)
				{
				case DropData.Kind.Feed:
				case DropData.Kind.Food:
				case DropData.Kind.Bazaar:
				case DropData.Kind.Seed:
				case DropData.Kind.Delivery:
				case DropData.Kind.Interior:
					//	後でAnimal.OnPointUpdate()で処理する
					break;

				default:
					if (info.Point.IsRandomPoint)
					{
						if (waitDropList == null)
						{
							waitDropList = new List<DropData.DropInfo>();
						}
						waitDropList.Add(info);
					}
					else
					{
						AddDropItem(info);
					}
					break;
				}
			}
		}
	}

	private void Start()
	{
		// Enters Init through changeState, so startState(Init) runs once. The endState call for
		// the starting Init value does nothing.
		changeState(State.Init);
	}

	private void Update()
	{
		stateProc();
	}

	protected override void initializeField()
	{
		base.initializeField();

		if (field != null)
		{
			MeshFilter mf = null;
			// The collision mesh of the child "area_collision" supplies the area bounds. If the
			// child or its MeshFilter is missing, CurrentAreaBounds is left as it was.
			Transform tfCollision = field.transform.Find("area_collision");
			if (tfCollision != null)
			{
				mf = tfCollision.gameObject.GetComponent<MeshFilter>();
			}

			if (mf != null)
			{
				WorldData.CurrentAreaBounds = mf.mesh.bounds;
			}
		}
	}

	private void initializeZone()
	{
		// Walks every value of WorldData.Tag and skips those that are not zone tags. Each object
		// with a zone tag gets exactly one zone component, chosen by the tag.
		foreach (WorldData.Tag tag in Enum.GetValues(typeof(WorldData.Tag)))
		{
			if (!WorldData.IsZoneTag(tag))
			{
				continue;
			}

			GameObject[] objs = GetFieldObjects(tag);
			if (objs != null)
			{
				foreach (GameObject zoneObj in objs)
				{
					switch (tag)
					{
					case WorldData.Tag.Farm:
						zoneObj.AddComponent<ZoneFarm>();
						break;

					case WorldData.Tag.Bazaar:
						zoneObj.AddComponent<ZoneBazaar>();
						break;

					case WorldData.Tag.Bed:
						zoneObj.AddComponent<ZoneBed>();
						break;

					case WorldData.Tag.Chair:
						zoneObj.AddComponent<ZoneChair>();
						break;

					case WorldData.Tag.RoomList:
						zoneObj.AddComponent<ZoneRoomList>();
						break;

					case WorldData.Tag.FarmTable:
						zoneObj.AddComponent<ZoneFarmTable>();
						break;

					case WorldData.Tag.Granary:
						zoneObj.AddComponent<ZoneGranary>();
						break;

					case WorldData.Tag.Table:
						zoneObj.AddComponent<ZoneTable>();
						break;

					case WorldData.Tag.StairUp:
					// StairUp and StairDown share ZoneStair.
					case WorldData.Tag.StairDown:
						zoneObj.AddComponent<ZoneStair>();
						break;

					case WorldData.Tag.Feed:
						zoneObj.AddComponent<ZoneFeed>();
						break;

					case WorldData.Tag.Match:
						zoneObj.AddComponent<ZoneMatch>();
						break;

					case WorldData.Tag.StarFlower:
						zoneObj.AddComponent<ZoneStarFlower>();
						break;

					case WorldData.Tag.Incubator:
						zoneObj.AddComponent<ZoneIncubator>();
						break;

					case WorldData.Tag.AdsItem:
						zoneObj.AddComponent<ZoneAdsItem>();
						break;

					default:
						// For tags without their own case, the exit, entrance, door plate and
						// interior tests run in that order, and the first match wins. A tag that
						// matches none of them gets a plain Zone.
						if (WorldData.IsExitTag(tag))
						{
							zoneObj.AddComponent<ZoneExit>();
						}
						else if (WorldData.IsEntranceTag(tag))
						{
							zoneObj.AddComponent<ZoneEntrance>();
						}
						else if (WorldData.IsDoorPlateTag(tag))
						{
							zoneObj.AddComponent<ZoneDoorPlate>();
						}
						else if (WorldData.IsInteriorTag(tag))
						{
							zoneObj.AddComponent<ZoneInterior>();
						}
						else
						{
							zoneObj.AddComponent<Zone>();
						}
						break;
					}
				}
			}
		}
	}

	private void changeState(State state)
	{
		// The old state's endState runs before the switch and the new state's startState runs
		// after it. Calling this with the current state still re-runs startState;
		// startRewindRematch relies on this to start the battle again.
		endState();
		currentState = state;
		startState();
	}

	private void startState()
	{
		switch (currentState)
		{
		case State.Init:
			// In entrance areas the first RoomList object that carries a ZoneDoorPlate is used. A
			// player who is not under manual control is sent straight to the goal area when the
			// plate lists it. If the player has a talk partner and the goal is the current area, a
			// random house from the plate becomes the goal instead. Otherwise the action is reset
			// and the door plate panel opens. A manual player always gets the panel.
			if (AreaData.IsEntranceArea(CurrentArea))
			{
				GameObject[] objs = GetFieldObjects(WorldData.Tag.RoomList);
				ZoneDoorPlate zoneDoorPlate = null;
				foreach (GameObject obj in objs)
				{
					zoneDoorPlate = obj.GetComponent<ZoneDoorPlate>();
					if (zoneDoorPlate != null)
					{
						break;
					}
				}
				if (zoneDoorPlate != null)
				{
					if (!playerData.IsManual)
					{
						AreaName autoTargetArea = playerData.GoalArea;
						AnimalData talkYou = playerData.TalkYou;
						if (talkYou != null)
						{
							if (autoTargetArea == playerData.NowArea)
							{
								autoTargetArea = zoneDoorPlate.GetRandomTargetHouses();
							}
						}
						if (zoneDoorPlate.IsContainTargetHouses(autoTargetArea))
						{
							playerData.ChangeCurrentArea(autoTargetArea, true);
						}
						else
						{
							playerData.ResetAction();
							root.AddDoorPlatePanel(zoneDoorPlate);
						}
					}
					else
					{
						root.AddDoorPlatePanel(zoneDoorPlate);
					}
				}
			}
			else if (IsPvpArea)
			{
				// In PvP areas, Init only starts the arena request. The Init branch of stateProc
				// does nothing there, so the PvP callbacks drive everything that follows.
				pvpInitialize();
			}
			else
			{
				checkLoginBonus();
			}
			break;

		case State.Battle:
			startBattle();
			break;

		case State.BattleEnd:
			// In PvP, a won or lost battle ends at once. A result that is neither a win nor a loss
			// leaves the battle in BattleEnd without further action here.
			if (CurrentBattleData.IsPvp)
			{
				if (CurrentBattleData.IsWin)
				{
					endBattle();
				}
				else if (CurrentBattleData.IsLose)
				{
					endBattle();
				}
			}
			else if (CurrentBattleData.IsPlayerBattle)
			{
				if (CurrentBattleData.IsWin)
				{
					// The guard keeps the experience panel from opening twice for a player win.
					// The panel receives this controller.
					if (!Root.IsOpenBattleResultExpPanel)
					{
						Root.AddBattleResultExpPanel(this);
					}
				}
				else if (CurrentBattleData.IsLose)
				{
					// A lost match offers the rewind item, through rewindConfirm, instead of
					// ending. Other lost player battles end immediately.
					if (CurrentBattleData.IsMatch)
					{
						rewindConfirm();

						//	初めての敗北
						WorldData.TutorialInfo.Panel(
									playerData,
									TutorialData.ID.FirstLose);
					}
					else
					{
						endBattle();
					}
				}
			}
			else
			{
				endBattle();
			}
			break;

		case State.Walking:
			// Shows the fish master message only when the player is not on a date, or is on a
			// fishing date whose goal is this area, and only when the area is a fishing spot.
			if (playerData.IsFishMaster)
			{
				//	魚釣りマスターは釣りスポットで通知
				if (!playerData.IsDate ||
					(playerData.NowDateType == HumanData.DateType.DateFishing && playerData.GoalArea == CurrentArea))
				{
					if (AreaData.IsFishingSpot(CurrentArea))
					{
						Root.MainPanel.ShowMicroAlert(SystemTextExt.GetText(SystemText.FishMasterMessage));
					}
				}
			}
			break;
		}
	}

	private void stateProc()
	{
		switch (currentState)
		{
		case State.Init:
			playAreaBGM();

			// Init waits here frame after frame until no fade is running and the world is not
			// paused.
			if (!GameSystem.Instance.IsNowFade && 
				 WorldData.IsPauseWorld == false)
			{
                // The PvP branch is empty on purpose, so a PvP area stays in Init while its server
                // callbacks run.
                if (IsPvpArea)
                {
                }
                else if (CurrentBattleData != null)	//	戦闘中
				{
					changeState(State.Battle);
				}
				else                    
				{   
					// While a save is already running, the method returns and the same check
					// repeats next frame without leaving Init. Otherwise the pending server save
					// or point request starts, and the state moves to Walking. The other save
					// conditions go straight to Walking.
					switch (GameSystem.Instance.GetServerSaveCondition())
					{
						case GameSystem.ServerSaveCondition.LocalSaving:
						case GameSystem.ServerSaveCondition.ServerSaving:
							if (GameSystem.Instance.IsNowSaving) return;
							startServerSave();
							break;
						
						case GameSystem.ServerSaveCondition.AddPointStart:
							if (GameSystem.Instance.IsNowSaving) return;
							StartPointRequest();
							break;
                    }

					changeState(State.Walking);
				}
			}
			break;

		case State.Walking:
			playAreaBGM();

			worldProc(Time.deltaTime);

			if (waitDropList != null)
			{
				HumanData player = WorldData.PlayerData;
				// Placement waits until the player is viewed and its nav agent is enabled. Until
				// then the queue is kept and checked again each frame.
				if (player.IsView &&
					player.ViewObject.AgentEnabled)
				{
					foreach(DropData.DropInfo info in waitDropList)
					{
						if (info.Point.IsRandomPoint)
						{
							Vector3 position;
							// A Poo drop tries up to five random positions and takes the first one
							// where DropData.IsDropped reports nothing already lying there. If all
							// five are taken, that drop is not placed, and the queue is cleared
							// below anyway.
							if (info.Kind == DropData.Kind.Poo)
							{
								//	すでにあったら、再抽選
								GamePoint checkPoint = new GamePoint(info.Point.Area);
								checkPoint.Angle = info.Point.Angle;
								for (int i=0; i<5; i++)	//	5回チャレンジする
								{
									position = ActionData.GetRandomNavMesh(WorldData.PlayerData, 0.5f);
									// The point is set again on each try, on the same area and
									// angle, because the nav mesh position can carry a height.
									checkPoint.Point = position;	//	高さがあるかもしれないので、再代入
									if (!WorldData.DropData.IsDropped(checkPoint))
									{
										info.Point.Point = position;
										AddDropItem(info);
										break;
									}
								}
							}
							else
							{
								// Other kinds take the first random position, with 0f as the
								// second argument, and no occupancy check.
								position = ActionData.GetRandomNavMesh(WorldData.PlayerData, 0f);
								info.Point.Point = position;
								AddDropItem(info);
							}
						}
					}
					// Clearing the queue makes the placement run only once per Initialize.
					waitDropList = null;
				}
			}
			break;

		case State.Battle:
			// Acts only while no battle panel is open. An undecided result calls startBattle
			// again, and a decided result moves to BattleEnd.
			if (!isExistBattlePanel)
			{
				if (CurrentBattleData.CurrentResult == BattleData.Result.None)  //	試合継続
				{
					startBattle();
				}
				else	//	勝ち負け確定
				{
					changeState(State.BattleEnd);
				}
			}
			break;

		case State.BattleEnd:
			// The rest of BattleEnd is handled in startState and in panel callbacks. Here a PvP
			// area only keeps its BGM playing.
			if (IsPvpArea)
			{
				playAreaBGM();
			}
			break;
		}
	}

	private void endState()
	{
		// Every case is empty, so leaving a state has no side effects. changeState still calls
		// this before every switch.
		switch (currentState)
		{
		case State.Init:
			break;

		case State.Walking:
			break;

		case State.Battle:
			break;

		case State.BattleEnd:
			break;
		}
	}

	protected override void addCharacterFinished(AnimalData data)
	{
		base.addCharacterFinished(data);

		if (data.ViewObject != null)
		{
			AreaName area = CurrentArea;

			// A character whose current area is not this area has its view erased and gets no
			// further setup.
			if (!data.NowArea.IsEqual(area))
			{
				EraseAnimalView(data, true);
				return;
			}

			// Places the view at the spawn point from InitializeCurrentPoint. When that returns
			// null, the view goes to the world origin with zero rotation.
			GamePoint spawn = data.InitializeCurrentPoint(area);
			data.ViewObject.transform.position = (spawn != null) ? spawn.Point : Vector3.zero;
			data.ViewObject.transform.eulerAngles = (spawn != null) ? spawn.Angle : Vector3.zero;

			// Only the player gets the name plate cell, the camera target, the near collider and
			// the area-entry tutorial.
			if (data.IsPlayer)	//	ぷれいやー
			{
				PlayerNamePlateCell cell = Root.PlayerNamePlate;
				if (cell != null)
				{
					cell.gameObject.SetActive(true);
					cell.Initialize(data);
				}

				areaCamera.SetTarget(data.ViewObject.gameObject);

				GameObject prefab = ResourceLoad.Etc("PlayerNearCollider");
				if (prefab != null)
				{
					prefab.AddComponent<PlayerNearCollider>().Initialize();
				}

				//	エリア移動のチュートリアル
				WorldData.TutorialInfo.EnterArea(data.GetHuman);
			}
			else	//	NPCや動物など
			{
				if (Root.MainPanel != null)
				{
					Root.MainPanel.AddNamePlateCell(data);
				}
			}

			// During a battle, the view is linked to the member whose Who equals this AnimalId.
			// List.Find yields null when there is no such member.
			if (CurrentBattleData != null)
			{
				List<BattleMember> members = CurrentBattleData.Members;
				if (members != null)
				{
					data.ViewObject.BattleMember = members.Find(f => f.Who == data.AnimalId);
				}
			}

			// Battle characters enter the battle state. In PvP areas everyone else enters the none
			// state, and in other areas they enter the area state.
			if (data.IsBattle)
			{
				data.ViewObject.ChangeBattleState();
			}
			else if (IsPvpArea)
			{
				data.ViewObject.ChangeNoneState();
			}
			else
			{
				data.ViewObject.ChangeAreaState();
			}

		}
	}

	public void AddSpeakMessage(uint who, int talkId)
	{
		if (Root.MainPanel != null)
		{
			Root.MainPanel.AddSpeakMessage(who, talkId);
		}
	}

	private int getMaxHP(AnimalData animal, int agility, int strength, int spirit, MatchData.Group matchGroup)
	{
		// Non-PvP HP is (agility + 3·strength + spirit)·4/5 in integer math. For example, 10, 20
		// and 15 give 85·4/5 = 68. PvP HP is (agility + 2·strength + spirit)·10/3.4, truncated,
		// and then scaled by GetPvpBoostValue. The same stats give 650/3.4 = 191; with a boost of
		// 1.5 that becomes 286.
		bool isPvP = MatchData.IsPvp(matchGroup);
		int hp = 0;

		if (!isPvP)
		{
			hp = (agility + (strength * 3) + spirit) * 4 / 5;
		}
		else
		{
			hp = (int)((agility + (strength * 2) + spirit) * 10 / 3.4f);
			hp = (int)(hp * GetPvpBoostValue(animal));
		}
		return hp;
	}
	
	private int getNowSP(AnimalData animal, MatchData.Group matchGroup)
	{
		bool isPvP = MatchData.IsPvp(matchGroup);
		
		// Only the player in a PvP battle carries SP over, reading it from playerNowSP. Every
		// other case starts at 0.
		if (isPvP && animal.IsPlayer)
		{
			return playerNowSP;
		}
		return 0;
	}
	
	/// <summary>
	/// Stored in PlayerPrefs so that SP survives between arena battles. GetInt yields 0 when the
	/// key is missing. endBattle writes it for the player in PvP, and pvpStartBattle resets it to 0
	/// before the first arena battle.
	/// </summary>
	private int playerNowSP
	{
		get
		{
			return PlayerPrefs.GetInt("player_now_sp");
		}
		set
		{
			PlayerPrefs.SetInt("player_now_sp", value);
		}
	}
	
	private int getMaxSP(AnimalData animal, int agility, int strength, int spirit, MatchData.Group matchGroup)
	{
		bool isPvP = MatchData.IsPvp(matchGroup);
		
		// Averages the three stats, divides by 3 again, and adds 50, or 150 in PvP. For example,
		// 10, 20 and 15 give 45/3 = 15, then 15/3 = 5, so 55, or 155 in PvP.
		int mp = (agility + strength + spirit) / 3;
		
		return (mp / 3 + (!isPvP ? 50 : 150));
	}

	private ZoneMatch findZoneMatch()
	{
		// Uses the first Match-tagged object only. The result is null when there is none or when
		// it lacks ZoneMatch.
		GameObject[] findObjs = GetFieldObjects(WorldData.Tag.Match);
		if (findObjs != null)
		{
			if (findObjs.Length > 0)
			{
				return findObjs[0].GetComponent<ZoneMatch>();
			}
		}
		return null;
	}

	private int getExpToVsNPC(int ap, int ep)
	{
		//	試合終了時にプレイヤーが貰う経験値を計算
		if (CurrentBattleData != null)
		{
			MatchData.Group matchGroup = CurrentBattleData.MatchGroup;
			// VsDragon and Mofu battles give a fixed amount before any rate is computed.
			if (matchGroup == MatchData.Group.VsDragon)
			{
				return 5000;
			}
			else
			if (matchGroup == MatchData.Group.Mofu)
			{
				return 40;
			}

			int expRate;
			// The rate is 100 for matches and for monsters in arena1 or arena2, 50 in arena3, and
			// 10 elsewhere. Any other group gives 0.
			if (MatchData.IsMatch(matchGroup))
			{
				expRate = 100;
			}
			else
			if (matchGroup == MatchData.Group.Monster)
			{
				AreaName area = CurrentBattleData.Area;
				if (area.IsEqual(AreaName.area_arena1) ||
					area.IsEqual(AreaName.area_arena2))
				{
					expRate = 100;
				}
				else
				if (area.IsEqual(AreaName.area_arena3))
				{
					expRate = 50;
				}
				else
				{
					expRate = 10;
				}
			}
			else
			{
				return 0;
			}

			int exp = 0;
			// The integer division runs before the multiplication. For example, ap = 10 and ep =
			// 25 give 25/10 = 2, times 100, so 200. An ep below ap gives 0, which is raised to 1,
			// and so does a zero in either value.
			if (ap != 0 && ep != 0)
			{
				exp = ep / ap * expRate;
			}
			if (exp < 1)
			{
				exp = 1;
			}
			return exp;
		}
		return 0;
	}

	/// <summary>
	/// 戦闘作成（試合以外で使用）
	/// </summary>
	/// <param name="ally">味方</param>
	/// <param name="enemy">敵</param>
	public void CreateBattle(
					MatchData.Group matchGroup,
					AnimalData ally,
					AnimalData enemy,
					uint rewardLotteryId = 0)
	{
		// Clears any earlier battle before building the new one.
		RemoveBattle();
        
		// Swaps the sides so that the player is always the ally. The existing comment calls this
		// team 1.
		if (!ally.IsPlayer && enemy.IsPlayer)	//	プレイヤーは必ずチーム１
		{
			AnimalData tmp = ally;
			ally = enemy;
			enemy = tmp;
		}
        
        // The array is indexed by BattleData.Location value. The ally's and the enemy's current
        // points fill slots 0 and 4 by default. When the area has a match zone, every location
        // that has a marker overrides its slot, including 0 and 4.
        GamePoint[] gps = new GamePoint[12];
        gps[0] = ally.NowPoint;
        gps[4] = enemy.NowPoint;
        
        ZoneMatch match = findZoneMatch();
        if (match != null)
        {
	        for (int i = 0; i < 12; ++i)
            {
                BattleData.Location location = (BattleData.Location)i;
                Transform tf = match.LocationMarker(location);
                if (tf != null)
                {
                    gps[i] = new GamePoint(CurrentArea, tf.position, tf.eulerAngles);
                }
            }
        }
        
		BattleData battle = createBattle(matchGroup, gps);

		// A reward lottery is attached only for a positive id, and it goes to the ally's human
		// data.
		if (rewardLotteryId > 0)
		{
			battle.SetReward(rewardLotteryId, ally.GetHuman);
		}

		if (ally != null)
		{
			int agilityBoost = ally.WrapAgilityBoost, 
					strengthBoost = ally.WrapStrengthBoost, 
					spiritBoost = ally.WrapSpiritBoost;
			int hp  = getMaxHP(ally, agilityBoost, strengthBoost, spiritBoost, matchGroup); 
			int maxSP = getMaxSP(ally, agilityBoost, strengthBoost, spiritBoost, matchGroup);
			// The carried-over SP is passed through UnityUtility.Range with bounds 0 and maxSP
			// before it is stored.
			int nowSP = UnityUtility.Range(0, maxSP, getNowSP(ally, matchGroup));
	
			// Members start at full HP: the same value is passed for current and maximum.
			BattleMember member = battle.AddMember(ally.AnimalId,  hp, hp, nowSP, maxSP, agilityBoost, strengthBoost, spiritBoost, BattleData.Location.AllyCenter);

			if (ally.IsHuman)
			{
				foreach (AnimalData.ParamCode param in AnimalData.ParamCodes)
				{
					// The ally's experience per parameter compares the ally's value (ap) with the
					// enemy's (ep), so a stronger enemy in a parameter yields more experience.
					int ap = ally.WrapParam(param).Now;
					int ep = enemy.WrapParam(param).Now;
					member.SetParamExp(param, getExpToVsNPC(ap, ep));
				}
			}
		}


		if (enemy != null)
		{
			int agilityBoost = enemy.WrapAgilityBoost, 
					strengthBoost = enemy.WrapStrengthBoost, 
					spiritBoost = enemy.WrapSpiritBoost;
			int hp  = getMaxHP(enemy, agilityBoost, strengthBoost, spiritBoost, matchGroup); 
			int maxSP = getMaxSP(enemy, agilityBoost, strengthBoost, spiritBoost, matchGroup);
			int nowSP = 0;
	
			// The enemy always starts with 0 SP.
			BattleMember member = battle.AddMember(enemy.AnimalId, hp, hp, nowSP, maxSP, agilityBoost, strengthBoost, spiritBoost, BattleData.Location.EnemyFrontCenter);
			if (enemy.IsHuman)
			{
				foreach (AnimalData.ParamCode param in AnimalData.ParamCodes)
				{
					int ap = ally.WrapParam(param).Now;
					int ep = enemy.WrapParam(param).Now;
					// The arguments are swapped for the enemy, so each side's experience reflects
					// how far the other side is ahead.
					member.SetParamExp(param, getExpToVsNPC(ep, ap));
				}
			}
		}

		if (ally == null || enemy == null)
		{
			endBattle();
		}
		else
		{
			// Disables the simple PC save before the battle-start save, so that experience gained
			// in battle is saved by hand, as the existing comment says.
			WorldData.SetDisableSimleSavePC();        //	戦闘で取得した経験値などはここで手動でセーブする
			WorldData.SavePC(true, false);	//	戦闘開始を、サーバーに保存

			changeState(State.Battle);
		}
	}

	/// <summary>
	/// 戦闘作成（エンカウントで使用）
	/// </summary>
	public void CreateBattle(AnimalData ally, uint enemyGroupId, GamePoint[] points)
	{
		MatchData.Group matchGroup = MatchData.Group.Monster;

		// An unknown enemy group returns before RemoveBattle, so any current battle is left as it
		// is.
		MasterEnemyGroup mst = Master.GetEnemyGroupRecord(enemyGroupId);
		if (mst == null)
		{
			return;
		}

		RemoveBattle();

		BattleData battle = createBattle(matchGroup, points);
		battle.SetReward(mst.RewardLotteryId, ally.GetHuman);

		// Visits every Location value. Only AllyCenter and the enemy locations get members, and
		// any other location is skipped.
		foreach (BattleData.Location location in Enum.GetValues(typeof(BattleData.Location)))
		{
			if (location == BattleData.Location.AllyCenter)
			{
				int ab = ally.WrapAgilityBoost, 
						sb = ally.WrapStrengthBoost, 
						pb = ally.WrapSpiritBoost;
				int hp = getMaxHP(ally, ab, sb, pb, matchGroup);
				int mp = getMaxSP(ally, ab, sb, pb, matchGroup);
				int nowSP = getNowSP(ally, matchGroup);
	
				BattleMember member = battle.AddMember(ally.AnimalId, hp, hp, nowSP, mp, ab, sb, pb, BattleData.Location.AllyCenter);
				foreach (AnimalData.ParamCode param in AnimalData.ParamCodes)
				{
					//	武器を装備していたら、経験値ボーナスをゲット
					int weaponExp = ally.GetParamExpFromWeapon(param, (int)mst.Exp);
					if (weaponExp > 0)
					{
						member.SetParamExp(param, weaponExp);
					}
				}
			}
			else
			if (BattleData.IsEnemyLocation(location))
			{
				// Enemy locations are mapped to enemy slots 0 to 8 of the group by subtracting 3.
				// A slot with id 0 is empty. The points array is indexed by the location value, so
				// the caller's array has to cover those indices.
				int id = (int)location - 3;
				if (id >= 0 &&
					id < 9)
				{
					uint enemyId = mst.GetEnemyId(id);
					if (enemyId > 0)
					{
						GamePoint gp = points[(int)location];
						// Each monster is created for today at its point, added to the world and
						// to the battle, and then spawned as a view linked to its member.
						MonsterData monster = MonsterData.GetNewMonster(enemyId, WorldData.SaveData.Today, gp);
						if (monster != null)
						{
							WorldData.AddAnimal(monster);

							BattleMember member = battle.AddMember(monster, location);
							if (member != null)
							{
								Animal animal = AddCharacter(monster);
								if (animal != null)
								{
									animal.BattleMember = member;
								}
							}
						}
					}
				}
			}
		}

		WorldData.SetDisableSimleSavePC();        //	戦闘で取得した経験値などはここで手動でセーブする
		WorldData.SavePC(true, false);	//	戦闘開始を、サーバーに保存

		changeState(State.Battle);
	}

	protected override void startBattle()
	{
		if (CurrentBattleData != null)
		{
			foreach (BattleMember mem in CurrentBattleData.Members)
			{
				// For a member that already has a view, the view is linked to the member and
				// enters the battle state; Mofu views also call ReturnBattle.
				Animal viewObj = mem.Data.ViewObject;
				if (viewObj != null)
				{
					viewObj.BattleMember = mem;
					viewObj.ChangeBattleState();

					if (mem.Data.IsMofu)
					{
						((Mofu)viewObj).ReturnBattle();
					}
				}
				else
				{
					// For a member without a view, a dragon is first appended to the area's
					// animals. If CancelDelayForBattle succeeds, the method returns and the Battle
					// state calls it again later. Otherwise the battle is dropped and the state
					// returns to Walking. Either way, the remaining members and base.startBattle
					// are skipped.
					if (mem.Data.IsDragon)
					{
						WorldData.AppendCurrentAreaAnimals(mem.Data);
					}

					if (WorldData.CancelDelayForBattle(mem.Data))
					{
						//	呼び出し成功
						return;
					}

					RemoveBattle();
					changeState(State.Walking);
					return;
				}
			}

			//	戦闘できるメンバーを配置
			if (CurrentBattleData.IsMatch)
			{
				ZoneMatch match = findZoneMatch();
				if (match != null)
				{
					Transform[] guestMarkers = match.GuestMarkers;
					if (guestMarkers != null)
					{
						//	ゲストの数が足りなかったら、再配置するゲストの数を制限する
						int len = guestMarkers.Length;
						int idx = 0;
						foreach (Animal animal in characters)
						{
							if (animal != null)
							{
								if (animal.IsLoadedModel)
								{
									if (!animal.IsBattle)
									{
										Transform t = (len > idx) ? guestMarkers[idx++] : null;
										if (t != null)
										{
											if (t.name.Equals("guests"))
											{
												continue;
											}

											//	位置を変更
											animal.AgentEnabled = false;                            //ワープ準備出来るまで自律行動を禁止
											animal.transform.position = t.position;
											animal.transform.eulerAngles = t.eulerAngles;
											animal.RemovePermanencyEffectAll();
											UnityUtility.SetLayer(animal.gameObject, 11);	//	あたり判定を外す
										}
										else
										{
											break;
										}
									}
								}
							}
						}
					}
				}
			}
			
			Root.ActivePanels(false);

			// Panels are hidden and zoom is forced before the base battle start.
			ForceIsZoom = true;
			base.startBattle();
		}
	}

	protected override void endBattle()
	{
		if (CurrentBattleData != null)
		{
			// The match group, the winner and the reward are captured into locals here. After
			// base.endBattle, only these locals are used.
			MatchData.Group matchGroup = CurrentBattleData.MatchGroup;
			RewardData reward = null;
			HumanData winner = null;
			bool isPlayerBattle = false;
			foreach (BattleMember mem in CurrentBattleData.Members)
			{
				// Members that are monsters, or that have no human data, get no rewards or
				// penalties.
				if (mem.Data.IsMonster) continue; //	モンスターなら報酬はスルー

				HumanData humanData = mem.Data.GetHuman;
				if (humanData != null)
				{
					//	試合に参加した一人でもプレイヤーなら、報酬をゲット
					if (humanData.IsPlayer)
					{
						isPlayerBattle = true;

						if (matchGroup == MatchData.Group.Monster)
						{
							WorldData.Achievement.SetComplete(AchievementData.Kind.FirstPractice);
						}
					}

					//	アミュレットを外す
					mem.RemoveAmulet();

					//	体力が残っている人が勝者
					if (mem.IsAlive)
					{
						winner = humanData;

						if (humanData.IsPlayer)
						{
							reward = CurrentBattleData.GetRewardData();

							if (matchGroup == MatchData.Group.Monster)
							{
								WorldData.Achievement.SetComplete(AchievementData.Kind.WinPractice);
							}
						}

						//	経験値
						foreach (AnimalData.ParamCode param in AnimalData.ParamCodes)
						{
							int ep = mem.GetParamExp(param);
							if (ep > 0)
							{
								humanData.AddParamExp(param, ep);
							}
						}

						//	スキル経験値
						foreach (SkillSlot skill in Enum.GetValues(typeof(SkillSlot)))
						{
							int sp = mem.GetSkillExp(skill);
							if (sp > 0)
							{
								humanData.AddSkillExp(humanData.WeaponAttribute, skill, sp);
							}
						}

						if (humanData.IsPlayer)
						{
							UserSkillWriteRequest.SaveSkill();
						}
					}
					else
					{
						// A losing human gets fatigue equal to its maximum, plus the MatchLose
						// happiness change.
						humanData.AddFatigue(humanData.MaxFatigue);
						humanData.AddHappy(HappyData.Type.MatchLose);
					}

					if (humanData.IsPlayer && MatchData.IsPvp(matchGroup))
					{
						// Stores the player's SP at the end of a PvP battle, so that getNowSP can
						// carry it into the next one.
						playerNowSP = mem.NowSP;
					}
				}
			}

			//	参加してないキャラを復活、アミュレット解除
			if (CurrentBattleData.IsMatch)
			{
				// Restores the guests that startBattle moved, which are recognized by layer 11.
				// Each goes back to its stored point with its agent and effects on, and on layer
				// 15.
				foreach (Animal animal in characters)
				{
					if (animal != null &&
						animal.IsLoadedModel &&
						!animal.IsBattle &&
						!animal.Data.IsMonster &&
						animal.gameObject.layer == 11)
					{
						animal.transform.position = animal.Data.NowPoint.Point;
						animal.transform.eulerAngles = animal.Data.NowPoint.Angle;
						animal.AgentEnabled = true;
						animal.UpdatePermanencyEffect();
						UnityUtility.SetLayer(animal.gameObject, 15);
					}
				}
			}

			//	勝っても負けても、通常状態に戻して
			changeState(State.Walking);

			GameSystem.Instance.SetDisableAutoBattle();

			base.endBattle();

			Root.ActivePanels(true);
			RefleshZoom();

			// Matches continue in endMatch, and PvP continues in pvpEndBattle with the result.
			// Other battles with the player in them grant the reward.
			if (MatchData.IsMatch(matchGroup))
			{
				endMatch(matchGroup, winner);
			}
			else if (MatchData.IsPvp(matchGroup))
			{
				pvpEndBattle(winner == playerData);
			}
			else if (isPlayerBattle)
			{
				if (reward != null)
				{
					bool isGetReward = false;
					ArticleData ad = reward.Data;
					switch (reward.Type)
					{
					case ArticleType.Item:
						// An item is granted only when adding one more would not hit the stack
						// limit; the full Num is then added. A weapon or a skill is granted only
						// when the player does not have it yet. The get panel appears only when
						// something was granted.
						if (!playerData.IsLimitStackItem(reward.Id, 1))
						{
							playerData.AddItem(reward.Id, reward.Num);
							isGetReward = true;
						}
						break;

					case ArticleType.Weapon:
						if (!playerData.IsHaveWeapon(reward.Id))
						{
							playerData.AddWeapon(reward.Id);
							isGetReward = true;
						}
						break;

					case ArticleType.Skill:
						if (!playerData.IsHaveSkill(reward.Id))
						{
							playerData.AddSkill(reward.Id);
							isGetReward = true;
						}
						break;
					}

					// An item that carries event points adds Count times EventPoint. In that
					// branch no SavePC call is made here.
					if (ad.IsItem && ad.Count > 0 && ad.Item.EventPoint > 0)
					{
						playerData.AddEventPoint(ad.Count * ad.Item.EventPoint);
					}
					else
					{
						WorldData.SavePC(false, false);
					}
					if (isGetReward)
					{
						Root.AddItemGetPanel(reward.Id, reward.Type, reward.Num);
					}
				}
				else
				{
					WorldData.SavePC(false, false);
				}
			}
		}
	}

	public void EndBattle()
	{
		endBattle();
	}

	//
	//	リワインドチュートリアル
	//
	#region RewindItem property
	private MasterItem rewindItem
	{
		get
		{
			// Searches the item master for the first Rewind-type item on every access. The result
			// is null when there is none.
			return Master.Item.Find(f => f.Type == ItemType.Rewind);
		}
	}
	#endregion

	private void rewindConfirm()
	{
		MasterItem rewind = rewindItem;
		if (rewind != null)
		{
			int haveCount = WorldData.PlayerData.CountItem(rewind.Id);
            string title = string.Format(SystemTextExt.GetText(SystemText.UseConfirmFormat), rewind.Name);
			string message = string.Format(
									SystemTextExt.GetText(SystemText.MatchRewindConfirm),
									rewind.Name,
									haveCount);

			// With the item in stock, Yes uses it. Without stock, the second button opens the
			// shop. In both cases No leads to a warning. The button handlers are passed as strings
			// that match the private methods below, so the names have to stay in step.
			if (haveCount > 0)
			{
				Root.AddAlertPanel(AreaRoot.AlertType.Large, message,
					new AlertPanel.ButtonParam[]
					{
						new AlertPanel.ButtonParam( 
							SystemTextExt.GetText(SystemText.No),
							gameObject,
							"rewindConfirmNoButtonClick",
							true,
							AtlasImage.button_foot_green),

						new AlertPanel.ButtonParam( 
							SystemTextExt.GetText(SystemText.Yes),
							gameObject,
							"useRewindItemButtonClick",
							true,
							AtlasImage.button_foot_green),
					},
					title);
			}
			else
			{
				Root.AddAlertPanel(AreaRoot.AlertType.Large, message,
					new AlertPanel.ButtonParam[]
					{
						new AlertPanel.ButtonParam( 
							SystemTextExt.GetText(SystemText.No),
							gameObject,
							"rewindConfirmNoButtonClick",
							true,
							AtlasImage.button_foot_green),

						new AlertPanel.ButtonParam( 
							SystemTextExt.GetText(SystemText.Shop),
							gameObject,
							"rewindConfirmShopButtonClick",
							true,
							AtlasImage.button_foot_red),
					},
					title);
			}
		}
	}
	
	private void rewindConfirmShopButtonClick()
	{
		playSE("se_ok");
		// The shop gets rewindConfirm as its callback, so the confirmation appears again after the
		// shop.
		Root.AddShopPanel(105, rewindConfirm);
	}
	
	private void rewindConfirmNoButtonClick()
	{
		MasterItem rewind = rewindItem;
		if (rewind != null)
		{
			string message = string.Format(
									SystemTextExt.GetText(SystemText.MatchRewindWarning),
									rewind.Name);
			// From the warning, Yes accepts the loss through endBattle, and No goes back to
			// rewindConfirm.
			Root.AddAlertPanel(AreaRoot.AlertType.Normal, message, 
					new AlertPanel.ButtonParam[]
					{
						new AlertPanel.ButtonParam( 
							SystemTextExt.GetText(SystemText.No),
							gameObject,
							"rewindWarningNoButtonClick",
							true,
							AtlasImage.button_foot_green),

						new AlertPanel.ButtonParam( 
							SystemTextExt.GetText(SystemText.Yes),
							gameObject,
							"rewindWarningYesButtonClick",
							true,
							AtlasImage.button_foot_green),
					},
					SystemTextExt.GetText(SystemText.Caution));
		}
		playSE("se_ok");
	}

	private void rewindWarningYesButtonClick()
	{
		playSE("se_ok");

		endBattle();
	}
	
	private void rewindWarningNoButtonClick()
	{
		playSE("se_ok");

		rewindConfirm();
	}

	private void useRewindItemButtonClick()
	{
		// Only matches open the prepare panel. The item itself is used up in startRewindRematch,
		// not here.
		if (CurrentBattleData.IsMatch)
		{
			Root.AddMatchPreparePanel(startRewindRematch);
		}
		
		playSE("se_time");
	}

	private void startRewindRematch()
	{
		// Resets the result and the turns, and puts every member back to full HP and CP. Enemy SP
		// goes back to 0, and each view plays its revival animation.
		CurrentBattleData.CurrentResult = BattleData.Result.None;
		CurrentBattleData.ResetTurn();
		foreach (BattleMember character in CurrentBattleData.Members)
		{
			character.NowHP = character.MaxHP;
			character.NowCP = character.MaxCP;
			if (character.IsEnemy)
			{
				character.NowSP = 0;
			}
			character.Reset();
			character.Data.ViewObject.RevivalAnimation();
		}

		// Uses up one rewind item and saves. The switch to Battle then runs startBattle again from
		// BattleEnd.
		WorldData.PlayerData.AddItem(rewindItem.Id, -1);
		WorldData.SavePC(false, false);

		changeState(State.Battle);
	}
	
	//
	//	イベント関連
	//
	#region IsEvent property
	public bool IsEvent
	{
		get
		{
			return (eventPanel != null);
		}
	}
	#endregion

	public void MakeEvent(string evtName, HumanData owner1, HumanData owner2 = null)
	{
		// Unity names instantiated copies with a "(Clone)" suffix, so an event of the same name
		// that is already a child keeps control, and this call does nothing.
		if (gameObject.transform.Find(evtName + "(Clone)") != null)		//すでにあったら制御権はそっち
		{
			return;
		}

		GameObject instance = Instantiate(ResourceLoad.Prefab("Event/"+evtName)) as GameObject;
		instance.transform.parent = gameObject.transform;

		EventData eventData = instance.GetComponent<EventData>();
		// The first event opens the panel, hides the other panels and disables the camera and
		// sleep. Chained events reuse the open panel.
		if (eventData != null)
		{
			if (eventPanel == null)
			{
				Root.ActivePanels(false);
				GameObject panelObj = Root.AddEventPanel();
				if (panelObj != null)
				{
					eventPanel = panelObj.GetComponent<EventPanel>();
				}

				areaCamera.CameraEnabled = false;

				GameSystem.Instance.SetSleepEnabled(false);
			}

			WorldData.SaveData.AddEventList(evtName, owner1, owner2);

			// Event data is initialized only when owner1 is given. Chained events from EndEvent
			// pass null and skip this step.
			if(owner1 !=null)
				eventData.Initialyze(owner1, owner2);
		}
	}

	public void EndEvent(ScheduleSystem.EventLabel oldEvent, string panel, string next, HumanData hOwn1, HumanData hOwn2)
	{
		// Does nothing unless an event panel is open. The ended label is kept in prevEvent before
		// any follow-up runs.
		if (eventPanel != null)
		{
			Destroy(eventPanel.gameObject);

			eventPanel = null;
			prevEvent = oldEvent;

			Root.ActivePanels(true);

			HumanData playerData = WorldData.PlayerData;
			if (playerData.IsView)
			{
				playerData.ViewObject.RecoverEventEnd();
			}

			switch (oldEvent)
			{
			// ArenaBegin goes straight into the PvP battle and returns before the camera and sleep
			// are turned back on. ArenaEnd runs its PvP follow-up and then continues with the
			// panel handling below.
			case ScheduleSystem.EventLabel.ArenaBegin:
				pvpStartBattle();
				return;

			case ScheduleSystem.EventLabel.ArenaEnd:
				pvpArenaEndEventFinished();
				break;
			}

			if (string.IsNullOrEmpty(panel))
			{
				// With no panel named, a next event is started at once. MakeEvent sees the panel
				// cleared and opens a new one.
				if (!string.IsNullOrEmpty(next))
				{
					MakeEvent(next, null, null);
					return;
				}
			}
			else if (panel == "vote")	//投票パネル
			{
				switch (oldEvent)
				{
				case ScheduleSystem.EventLabel.GunnerElection:
				{
					// Only gunner company members see the vote list. For everyone else, a silent
					// election message goes out and the vote closes, which chains to
					// GunnerElectionPartB.
					if (playerData.Company == HumanData.Group.Gunner)
					{
						Root.AddVoteListPanel(
								WorldData.Companys.Gunners.VoteMember(),
								gunnerVoted,
								gunnerVoteClosed);
					}
					else
					{
						GameSystem.Instance.ScheduleManager.SendMessage("silentEventGunnerElection");
						gunnerVoteClosed();
						return;
					}
				}
				break;

				//	議会／国王を選ぶ
				case ScheduleSystem.EventLabel.Assembly:
				{
					//	リーダーがプレイヤーだったらパネルオープン。
					//	プレイヤーでなかったらファンクション生成。
					if (WorldData.Companys.Leaders.IsMember(playerData))
					{
						Root.AddPolicySelectPanel(gianCloseLeader);
					}
					else
					{
						WorldData.SaveData.SelectPolicyAutoNPC();
						gianCloseLeader();
						return;
					}
				}
				break;

				//	政策に賛成するか
				case ScheduleSystem.EventLabel.AssemblyPartB:
				{
					//	プレイヤーは心の中で決心
					//	他のメンバーの処理はファンクション
					if (WorldData.Companys.Leaders.IsMember(playerData))
					{
						Root.AddPolicyApprovalOrDisapprovalPanel(gianVoteNPC, gianVoteClose);
					}
					else
					{
						gianVoteNPC();
						return;
					}
				}
				break;

				case ScheduleSystem.EventLabel.President:
				{
					//	社長と王様は実際に投票
					if (WorldData.Companys.Leaders.IsMember(playerData) || playerData.IsKing)
					{
						Root.AddVoteListPanel(
									WorldData.Companys.Leaders.EventMembers,
									leadersVoted,
									leadersVoteClosed);
					}
					else
					{
						endVotePcPresident();
						leadersVoteClosed();
						return;
					}
				}
				break;

				case ScheduleSystem.EventLabel.AssemblyPartC:
				{
					// The king chooses the policy. Otherwise the stored king, if there is one,
					// chooses it, the discussion is finalized, and AssemblyPartD starts.
					if (playerData.IsKing)
					{
						Root.AddPolicySelectPanel(gianCloseKing);
					}
					else
					{
						HumanData king = WorldData.SaveData.KingData.Data;
						if (king != null)
						{
							WorldData.SaveData.KingSelectPolicy(king);
							WorldData.SaveData.FinalizeDiscussion();
						}
						MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.AssemblyPartD),
							null, null
    	        		);
						return;
					}
				}
				break;
				}
			}
			else if (panel == "enacon")		//エナコンパネル
			{
				switch(oldEvent)
				{
				case ScheduleSystem.EventLabel.Contest:
					// NPC votes are cast first. Only a player in arena1 takes part. A contestant
					// skips to closing the vote, and others get the vote list. A player elsewhere
					// gets nothing here.
					WorldData.SaveData.NpcEnaVoteMale();
					if (playerData.NowArea.IsEqual(AreaName.area_arena1))
					{
						if (WorldData.SaveData.IsEnaconMember(playerData))
						{
							enaconVoteClosed();
							return;
						}
						else
						{
							Root.AddVoteListPanel(
										WorldData.SaveData.ListEnaMembersMale,
										enaconVoted,
										enaconVoteClosed);
						}
					}
					break;

				case ScheduleSystem.EventLabel.ContestPartB:
					WorldData.SaveData.NpcEnaVoteFemale();
					if (playerData.NowArea.IsEqual(AreaName.area_arena1))
					{
						if (WorldData.SaveData.IsEnaconMember(playerData))
						{
							enaconVoteClosed();
							return;
						}
						else
						{
							Root.AddVoteListPanel(
										WorldData.SaveData.ListEnaMembersFemale,
										enaconVoted,
										enaconVoteClosed);
						}
					}
					break;
				}
			}
			else if (panel == "marriage")		//家名変更パネル
			{
				WeddingData.Info info = WorldData.WeddingSchedules.Today;
				if (info != null)
				{
					// The house and family name panels appear only when the player is marrying and
					// neither partner has a priority house. Otherwise the marriage completes at
					// once with no house.
					if (info.Male.IsPlayer || info.Female.IsPlayer)
					{
						if (!info.Male.IsPriorityHouse &&
							!info.Female.IsPriorityHouse)
						{
							selectFamilyName();
							return;
						}
					}
					
					selectPcNewHouse = AreaName.unknown;
					finishFamilyName(null);
					return;
				}
			}
			else if (panel == "ending")
			{
			}
			else if (panel == "match")
			{
				//	試合開始前
				if (oldEvent == ScheduleSystem.EventLabel.ArenaBegin)
				{
				}
				else	//	イベント直後
				{
					endEventByMatch(oldEvent);
				}
			}
			else if (panel == "babyName")
			{
				// When no baby name panel opens, BornPartB starts directly.
				if (!babysNameInputOpen())
				{
					MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.BornPartB),
						null, null
					);
					return;
				}
			}
			else if (panel == "swapStudent")
			{
				// Each swap sends its silent schedule message first. The swap panel opens only
				// when a new student or adult PC is found.
				GameSystem.Instance.ScheduleManager.SendMessage("silentEventAdmission");
				HumanData newStudent = WorldData.ScanNewStudentPC();
				if (newStudent != null)
				{
					Root.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Admission, newStudent);
				}
			}
			else if (panel == "swapAdult")
			{
				GameSystem.Instance.ScheduleManager.SendMessage("silentEventGraduation");
				HumanData newAdult = WorldData.ScanNewAdultPC();
				if (newAdult != null)
				{
					Root.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Graduation, newAdult);
				}
			}
            else if (panel == "propose")
            {
                TalkEffect.OpenProposePanel( hOwn1, hOwn2 );
            }

			// Restores the camera and sleep for every path that reaches the end without returning
			// early.
			areaCamera.CameraEnabled = true;

			GameSystem.Instance.SetSleepEnabled(true);
		}
	}

	private void gianCloseLeader()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.AssemblyPartB),
			null, null
		);
	}

	private void gianCloseKing()
	{
		WorldData.SaveData.FinalizeDiscussion();

		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.AssemblyPartD),
			null, null
		);
	}

	private void gianVoteNPC()
	{
		// NPC approvals are filled in and the resolution is computed from them.
		WorldData.SaveData.SetApprovalOrDisapprovalAutoNPC();
		ParliamentaryData.Resolution res = WorldData.SaveData.TestResolution();
		//	国王を選ぶ結果に
		if (res == ParliamentaryData.Resolution.KingResolution)
		{
			
		}
	}

	private void gianVoteClose()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.AssemblyPartC),
			null, null
		);
	}

	private void leadersVoted(HumanData humanData)
	{
		ParliamentaryData.Policy policy = ParliamentaryData.Policy.Unknown;
		// Maps the chosen leader's company to that company's member policy. Any other company
		// returns without recording a vote.
		switch (humanData.Company)
		{
		case HumanData.Group.Knight:	policy = ParliamentaryData.Policy.KnightMember;		break;
		case HumanData.Group.Striker:	policy = ParliamentaryData.Policy.StrikerMember;	break;
		case HumanData.Group.Gunner:	policy = ParliamentaryData.Policy.GunnerMember;		break;
		case HumanData.Group.Farmer:	policy = ParliamentaryData.Policy.FarmerMember;		break;
		default:
			return;
		}
		WorldData.SaveData.SelectPolicy(WorldData.PlayerData, policy);
		endVotePcPresident();
	}

	//	PCが関わっていた場合の処理
	private void endVotePcPresident()
	{
		//	社内人事1　最終日29日に社長が結果を実行
		if (WorldData.SaveData.Today.ValueDay == 29)
		{
			List<HumanData> votes = WorldData.Companys.Leaders.EventMembers;
			if (votes != null)
			{
				int findIdx;
				List<HumanData> tmp = new List<HumanData>(votes);
				List<HumanData> list = new List<HumanData>();

				//	農家、銃士、ストライカー、騎士の順に並べ、残りと国王を後ろに加える
				if ((findIdx = tmp.FindIndex(a => a.IsFarmer)) >= 0)
				{
					list.Add(tmp[findIdx]);
					tmp.RemoveAt(findIdx);
				}
				if ((findIdx = tmp.FindIndex(b => b.IsGunner)) >= 0)
				{
					list.Add(tmp[findIdx]);
					tmp.RemoveAt(findIdx);
				}
				if ((findIdx = tmp.FindIndex(c => c.IsStriker)) >= 0)
				{
					list.Add(tmp[findIdx]);
					tmp.RemoveAt(findIdx);
				}
				if ((findIdx = tmp.FindIndex(d => d.IsKnight)) >= 0)
				{
					list.Add(tmp[findIdx]);
					tmp.RemoveAt(findIdx);
				}
				if (tmp.Count > 0)
				{
					list.AddRange(tmp);
				}
				HumanData king = WorldData.SaveData.KingData.Data;
				if (king != null)
				{
					list.Add(king);
				}

				list.RemoveAll(r => r.IsPlayer);

				for (int i = 0; i < list.Count; i++)
				{
					WorldData.SaveData.SelectPolicy(list[i], (i == (list.Count - 1)) ? true : false);
				}
			}

			// A new president is applied only when TestNewPresident returns one.
			HumanData newPresident = WorldData.SaveData.TestNewPresident;
			if (newPresident != null)
			{
				WorldData.Companys.Leaders.Leader = newPresident;
			}

		}
	}
	
	private void leadersVoteClosed()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.PresidentPartB),
			null, null
		);
	}

	private void enaconVoted(HumanData humanData)
	{
		WorldData.SaveData.PcEnaVote(humanData);
	}
	
	private void enaconVoteClosed()
	{
		ScheduleSystem.EventLabel nextEvent = ScheduleSystem.EventLabel.Unknown;
		// prevEvent decides the next step: Contest leads to ContestPartB, ContestPartB leads to
		// ContestPartC, and anything else starts nothing.
		switch (prevEvent)
		{
		case ScheduleSystem.EventLabel.Contest:
			nextEvent = ScheduleSystem.EventLabel.ContestPartB;
			break;

		case ScheduleSystem.EventLabel.ContestPartB:
			nextEvent = ScheduleSystem.EventLabel.ContestPartC;
			break;
		default:
			nextEvent = ScheduleSystem.EventLabel.Unknown;
			break;
		}

		if (nextEvent != ScheduleSystem.EventLabel.Unknown)
		{
			MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(nextEvent), null, null);
		}
	}
	
	private void gunnerVoted(HumanData humanData)
	{
		WorldData.Companys.Gunners.SetNextChief(humanData);
	}

	private void gunnerVoteClosed()
	{
		ScheduleSystem.EventLabel nextEvent = ScheduleSystem.EventLabel.Unknown;
		// Only GunnerElection chains, to GunnerElectionPartB.
		switch (prevEvent)
		{
		case ScheduleSystem.EventLabel.GunnerElection:
			nextEvent = ScheduleSystem.EventLabel.GunnerElectionPartB;
			break;
		default:
			nextEvent = ScheduleSystem.EventLabel.Unknown;
			break;
		}

		if (nextEvent != ScheduleSystem.EventLabel.Unknown)
		{
			MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(nextEvent), null, null);
		}
	}

	//
	//	赤ちゃんの名前を入力するパネル
	//
	private HumanData getTodayBaby()
	{
		ManID manID = WorldData.SaveData.TodayBorn;
		if (manID != null &&
			manID.Data != null)
		{
			// Takes the first of today's babies of the parent stored in TodayBorn. The result is
			// null when no one was born today or the list is empty.
			List<HumanData> babys = manID.Data.GetTodayBabys(false);
			if (babys != null &&
				babys.Count > 0)
			{
				HumanData baby = babys[0];
				return baby;
			}
		}
		else
		{
			//	今日は赤ちゃんが産まれない
		}
		return null;
	}

	private bool babysNameInputOpen()
	{
		if (WorldData.SaveData.TodayBorn == null)
		{
			return false;
		}
		HumanData parent = WorldData.SaveData.TodayBorn.Data;
		if (parent != null)
		{
			// Continues only when the player is the parent or the parent's husband. Otherwise it
			// returns false.
			if (parent.IsPlayer)	//	プレイヤーは母親
			{
			}
			else
			{
				HumanData husband = parent.GetHusband;
				if (husband != null)
				{
					if (husband.IsPlayer)	//	プレイヤーは父親
					{
					}
					else
					{
						return false;	//	プレイヤーの子供じゃない
					}
				}
				else
				{
					return false;	//	プレイヤーの子供じゃない
				}
			}
		}
		else
		{
			return false;
		}

		HumanData todayBaby = getTodayBaby();
		if (todayBaby != null)
		{
			Root.AddNameInputPanel(
					NameInputPanel.Modes.CharacterName,
					todayBaby.Name,
					string.Format(SystemTextExt.GetText(SystemText.BabyNameInputMessage),
						todayBaby.IsMale ? SystemTextExt.GetText(SystemText.Male) : SystemTextExt.GetText(SystemText.Female)),
					SystemTextExt.GetText(SystemText.BabyNameInputTitle),
					babysNameInputFinished);
			// Returns true only when the name panel was opened.
			return true;
		}
		return false;
	}

	private void babysNameInputFinished(string inputName)
	{
		HumanData todayBaby = getTodayBaby();
		if (todayBaby != null)
		{
			todayBaby.RenameBaby(inputName);

			NamePlateCell cell = Root.MainPanel.FindNamePlate(todayBaby);
			if (cell != null)
			{
				cell.Initialize(todayBaby);
			}
		}

		// BornPartB starts even when no baby was found to rename.
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.BornPartB),
			null, null
		);
	}
	
	//
	//	名付け屋の名前を入力するパネル
	//
	
	public void ItemRenameInputOpen(MasterItem item)
	{
		// Opens the rename panel only when User.IsEnableRename allows this item, and keeps the
		// item for the callback.
		if (User.IsEnableRename(item.Id))
		{
			renameItemData = item;
			Root.AddNameInputPanel(
					NameInputPanel.Modes.ItemName,
					item.Name,
					SystemTextExt.GetText(SystemText.ItemNameInputMessage),
					SystemTextExt.GetText(SystemText.ItemNameInputTitle),
					itemNameInputFinished);
		}
	}

	private void itemNameInputFinished(string inputName)
	{
		if (renameItemData != null)
		{
			User.ChangeItemName(renameItemData.Id, inputName);
			renameItemData = null;
		}
	}

	//
	//	イベント終了後
	//
	private void endEventByMatch(ScheduleSystem.EventLabel oldEvent)
	{
		HumanData player = WorldData.PlayerData;
		switch (oldEvent)
		{
		case ScheduleSystem.EventLabel.KnightCup1:
			if (WorldData.Companys.Knights.IsTodayFighter(player, CompanyKnight.Category.Chivalric))
			{
			}
			else
			{
				player = null;
			}
			break;
			
		case ScheduleSystem.EventLabel.ChooseCup1:
			if (WorldData.Companys.Knights.IsTodayFighter(player, CompanyKnight.Category.Choose))
			{
			}
			else
			{
				player = null;
			}
			break;

		case ScheduleSystem.EventLabel.DragonDropCup1:
			if (WorldData.Companys.DDCup.IsTodayFighter(player))
			{
			}
			else
			{
				player = null;
			}
			break;

		//	ドラゴン退治
		case ScheduleSystem.EventLabel.DragonBattle1:
			player = WorldData.Companys.DDCup.TournamentWinner;
			if (player != null)
			{
				if (!player.IsPlayer)
				{
					player = null;
				}
			}
			break;

		case ScheduleSystem.EventLabel.StrikersLeague1:
			if (WorldData.Companys.Strikers.IsGameToday(player))
			{
			}
			else
			{
				player = null;
			}
			break;

		default:
			player = null;
			break;
		}

		if (player != null)
		{
			Root.AddMatchPreparePanel(startMatch);
			WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FirstBattle);
		}
		else
		{
			startMatch();
		}
	}
	
	private void startMatch()
	{
		//	試合を始める
		WorldData.Companys.Matches.UpdateMatch(prevEvent, true);
	}

	private void endMatch(MatchData.Group matchGroup, HumanData win)
	{
		ScheduleSystem.EventLabel nextEvent = ScheduleSystem.EventLabel.Unknown;

		// Records the winner for each tournament group and chooses its part-two event. A null
		// winner records nothing, but the event still follows.
		switch (matchGroup)
		{
		case MatchData.Group.KnightT:
			if (win != null)
			{
				WorldData.Companys.Knights.SetWinner(CompanyKnight.Category.Chivalric, win);
			}
			nextEvent = ScheduleSystem.EventLabel.KnightCup2;
			break;

		case MatchData.Group.ChooseT:
			if (win != null)
			{
				WorldData.Companys.Knights.SetWinner(CompanyKnight.Category.Choose, win);
			}
			nextEvent = ScheduleSystem.EventLabel.ChooseCup2;
			break;

		case MatchData.Group.StrikerL:
			if (win != null)
			{
				WorldData.Companys.Strikers.SetWinner(win);
			}
			nextEvent = ScheduleSystem.EventLabel.StrikersLeague2;
			break;

		case MatchData.Group.DDCup:
			if (win != null)
			{
				WorldData.Companys.DDCup.SetWinner(win);
			}
			nextEvent = ScheduleSystem.EventLabel.DragonDropCup2;
			break;

		case MatchData.Group.VsDragon:
			// Only a human winner counts as the dragon losing. A null winner counts as the dragon
			// winning.
			if (win != null && win.IsHuman)
			{
				WorldData.Companys.DDCup.SetDragonLose();
			}
			else
			{
				WorldData.Companys.DDCup.SetDragonWin();
			}
			nextEvent = ScheduleSystem.EventLabel.DragonBattle2;
			break;

		default:
			// Any other group returns with no event started.
			return;
		}
		
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(nextEvent), null, null);
	}

	//
	//	バッドエンディング
	//
    public void PlayerDeadEnding() 
    {
		// Acts only for a dead viewed PC. It logs the end, pauses every animal and sleep, and then
		// chains the log, history and end panels through callbacks until theEndFinished resumes
		// everything and goes to the title.
		if (WorldData.PlayerData.IsDeadViewPC) 
		{
			WorldData.SaveData.PlayersLog.AddDeadEnd();      
			Root.AddPlayerLogPanel(playerLogFinished);
            AreaData.EventBGM = "bgm_history";
			WorldData.PauseAllAnimals(WorldData.PauseMode.Ending);
			GameSystem.Instance.SetSleepEnabled(false);
		} 
    }
        
	private void playerLogFinished()
	{
		Root.AddHistoryLogPanel(historyLogFinished);
	}
	
	private void historyLogFinished()
	{
		Root.AddTheEndPanel(theEndFinished);
	}
	
	private void theEndFinished()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Ending);
		GameSystem.Instance.SetSleepEnabled(true);
		AreaData.EventBGM = null;
		GameSystem.Instance.GoTitle();
	}

	//
	//	1日スキップ処理
	//
	public bool Skip(bool isUseSkipCount)
	{
		// Does nothing while a skip is running. When the skip count is used, at least one skip
		// must be left; otherwise the skip item list opens and the method returns false.
		if (!WorldData.IsSkipping)
		{
			if (!isUseSkipCount || WorldData.GetLeftSkipCount > 0)
			{
				string msg = SkipData.ExecutePlayersSkipAction();
				if (msg != null) {
					Root.MainPanel.ShowMicroAlert(msg);
				}

				// Marks the skip as running and fades out over 1 second. The skip count is reduced
				// right away, before the fade ends.
				WorldData.IsSkipping = true;
				Root.MainPanel.ResetFadePanel();
				Root.MainPanel.StartFadeOut(skipFadeOutFinished, 1.0f);
				if (isUseSkipCount)
				{
					WorldData.DecSkipCount(1);
				}
				return true;
			}
			else
			{
				Root.AddSkipItemListPanel(null);
			}
		}
		return false;
	}
	
	private void skipFadeOutFinished()
	{
		//	スキップした結果を、セーブ
		WorldData.SavePC(true, false);

		WorldData.ExecuteSkip();
		WorldData.IsSkipping = false;
		Root.MainPanel.StartFadeIn(skipFadeInFinished, 1.5f);
	}

	private void skipFadeInFinished()
	{
		Root.MainPanel.EndFade();
	}

	//
	//	結婚時の引越しorファミリーネームパネル
	//
	private void selectFamilyName()
	{
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null)
		{
			if (info.Male.IsPlayer || info.Female.IsPlayer)
			{
				HumanData male = info.Male;
				HumanData female = info.Female;
				// Swaps the two so that male holds the player, whichever partner the player is.
				if (female.IsPlayer)
				{					
					male = info.Female;
					female = info.Male;
				}
				
				selectPcNewHouse = AreaName.unknown;
				List<AreaName> list = WorldData.ScanNewHouseByMarry(male, female);
				// With candidate houses, the list panel lets the player pick one. With none, the
				// flow continues as if no house was chosen.
				if (list != null && list.Count > 0)
				{
					areaCamera.CameraEnabled = true;
					
					//	場所を確認するので、寝れないようにする
					GameSystem.Instance.SetSleepEnabled(true);
					
					Root.AddHouseSelectListPanel(list, finishSelectHouse,
						SystemTextExt.GetText(SystemText.HouseSelectMarriageMessage), male, female);
				}
				else
				{
					finishSelectHouse(AreaName.unknown);
				}
			}
		}
	}
	
	private void finishSelectHouse(AreaName newHome)
	{
		selectPcNewHouse = newHome;
		
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null)
		{
			if (info.Male.IsPlayer || info.Female.IsPlayer)
			{
				// The family name panel appears only when the player is marrying and neither
				// partner has a priority family name. Otherwise the flow finishes with a null
				// name.
				if (!info.Male.IsPriorityFamilyName && !info.Female.IsPriorityFamilyName)
				{
					areaCamera.CameraEnabled = true;
					
					//	場所を確認するので、寝れないようにする
					GameSystem.Instance.SetSleepEnabled(true);
					
					Root.AddMarriageFamilyNameSelectPanel(info.Male, info.Female, finishFamilyName);
					return;
				}
				finishFamilyName(null);
			}
		}
	}
	
	private void finishFamilyName(string familyName)
	{
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null && info.Male != null && info.Female != null)
		{
			// Marries the couple with the chosen house. A non-empty name from the player's wedding
			// is set on the male's family. MarriagePartB then starts with both partners as owners.
			WorldData.MarriageHumans(info.Male, info.Female, selectPcNewHouse);
			if (!string.IsNullOrEmpty(familyName))
			{
				if (info.Male.IsPlayer || info.Female.IsPlayer)
				{
					info.Male.Familys.Name = familyName;
				}
			}
			MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.MarriagePartB),
				info.Male, info.Female);
		}
	}

	//
	//	仕事時の引越し
	//
	public bool SelectJobHousePanel(AreaName newJobHouse)
	{
		HumanData player = WorldData.PlayerData;
		// Returns false, and shows nothing, when the new job house is already home. Otherwise the
		// player chooses between the current home and the new house.
		if (!player.HomeArea.IsEqual(newJobHouse))
		{
			List<AreaName> list = new List<AreaName>();
			list.Add(player.HomeArea);
			list.Add(newJobHouse);

			Root.AddHouseSelectListPanel(list, finishJobHouseSelect,
				SystemTextExt.GetText(SystemText.HouseSelectJobMessage), player, null);
			return true;
		}
		return false;
	}

	private void finishJobHouseSelect(AreaName newHome)
	{
		HumanData player = WorldData.PlayerData;
		// Moves the player only when the chosen house differs from the current home.
		if (!player.HomeArea.IsEqual(newHome))
		{
			player.ChangeNewHouseBySelectPanel(newHome, true, false);
		}
	}

	//
	//	ダンジョン同伴PCの呼び出し
	//
	public void CallDungeonPC()
	{
		HumanData player = WorldData.PlayerData;
		HumanData dungeonPc = player.DungeonLeader;
		AreaName aname = dungeonPc.TogetherDungeon;
		
		string msg = String.Format(SystemTextExt.GetText(SystemText.DungeonCallPC),
									dungeonPc.Name, AreaData.GetAreaName(aname));
		
		// Pauses the game before showing the alert. The OK handler moves the player to the dungeon
		// area but does not clear the pause.
		GameSystem.Instance.IsPause = true;
		
		Root.AddAlertPanel(
				AreaRoot.AlertType.Normal,
				msg,
				new AlertPanel.ButtonParam[]
				{
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "callDungeonCloseButtonClick", true, AtlasImage.button_foot_green),
				}
			);
	}
	
	private void callDungeonCloseButtonClick()
	{
		playSE("se_ok");
		
		HumanData player = WorldData.PlayerData;
		HumanData dungeonPc = player.DungeonLeader;
		AreaName aname = dungeonPc.TogetherDungeon;
		player.ChangeCurrentArea(aname, true);
	}

	//
	//	ガイドパネル
	//
	public GameObject AddGuidePanel(uint guideId, AbstractPanel.CloseDelegate closeDelegate = null)
	{
		return Root.AddGuidePanel(guideId, closeDelegate);
	}

	//
	//	アイテムで名前を変更
	//
	public void RenameByItem(AnimalData animal)
	{
		if (animal != null)
		{
			// The animal is stored first. Only humans and Imu get a name panel; other animals stay
			// stored with no panel.
			renameAnimalByTalk = animal;
			if (animal.IsHuman)
			{
				HumanData human = animal.GetHuman;
				Root.AddNameInputPanel
				(
					NameInputPanel.Modes.CharacterName,
					human.Name,
					string.Format(SystemTextExt.GetText(SystemText.ChildNameInputMessage),
						human.IsMale ? SystemTextExt.GetText(SystemText.Male) : SystemTextExt.GetText(SystemText.Female)),
					SystemTextExt.GetText(SystemText.ChildNameInputTitle),
					renameByItemInputFinished
				);
			}
			else if (animal.IsImu)
			{
				Root.AddNameInputPanel
				(
					NameInputPanel.Modes.CharacterName,
					animal.Name,
					SystemTextExt.GetText(SystemText.CharacterNameInputMessage),
					SystemTextExt.GetText(SystemText.CharacterNameInputTitle),
					renameByItemInputFinished
				);
			}
		}
	}
	
	private void renameByItemInputFinished(string inputName)
	{
		if (renameAnimalByTalk != null)
		{
			if (renameAnimalByTalk.IsHuman)
			{
				HumanData human = renameAnimalByTalk.GetHuman;
				if (human != null)
				{
					// Humans are renamed through RenameBaby, and Imu through Rename. The name
					// plate is refreshed afterwards, and the stored animal is cleared.
					human.RenameBaby(inputName);
				}
			}
			else if (renameAnimalByTalk.IsImu)
			{
				ImuData imu = renameAnimalByTalk.GetImu;
				if (imu != null)
				{
					imu.Rename(inputName);
				}
			}

			NamePlateCell cell = Root.MainPanel.FindNamePlate(renameAnimalByTalk);
			if (cell != null)
			{
				cell.Initialize(renameAnimalByTalk);
			}
			renameAnimalByTalk = null;
		}
	}
	

	//
	//	PVP処理
	//
	#region pvpLimitedEventId property
	private uint pvpLimitedEventId
	{
		get
		{
			// Returns the limited event id only while a PvP limited event is in its holding
			// period. Otherwise it returns 0.
			MasterLimitedEvent mst = Master.GetLimitedEventRecord();
			if (mst != null &&
				mst.IsPvp &&
				mst.IsHoldingPeriod)
			{
				return mst.EventId;
			}
			return 0;
		}
	}
	#endregion

	#region ArenaData
	public UserArenaData ArenaData
	{
		get
		{
			return arenaData;
		}
	}
	#endregion

	private void pvpCleanEnemy()
	{
		if (arenaData != null)
		{
			arenaData.FinishdEnemy();
		}
	}


	public float GetPvpBoostValue(AnimalData ad)
	{
		// Only the player with arena data gets the arena boost. Everyone else gets 1, which leaves
		// the PvP HP unchanged.
		if (ad.IsPlayer && arenaData != null)
		{
			return arenaData.BoostValue;
		}
		return 1f;
	}

	private void pvpInitialize()
	{
		// Creates the arena data only once. Its constructor takes the success and error callbacks.
		if (arenaData == null)
		{
			arenaData = new UserArenaData(pvpLimitedEventId, 
									pvpInitializeSuccess, pvpInitializeError);
		}
	}

	//	取得したStatusArenaによって表示するパネルを変える
	private void pvpInitializeSuccess()
	{
		if (arenaData != null)
		{
			//	解析エラーなどの不明なステータスが帰ってきた場合
			switch (arenaData.Status)
			{
			case UserArenaData.StatusArena.Unknown:
				Root.AddLimitedEventPortalPanel(Master.GetLimitedEventRecord(),
							limitedEventPortalPanelClosed);
				break;

			//	エントリーが成功していたら、エントリー後の操作へ
			case UserArenaData.StatusArena.Entry:
				pvpPreparePanelOpen();
				break;

			//	戦闘開始
			case UserArenaData.StatusArena.Start:
				if (CurrentBattleData != null)
				{
					//	保存したデータはすでに戦闘中なので、戦闘状態へ移行
					pvpStartBattle();
				}
				else
				{
					pvpArenaBeginEvent();
				}
				break;
			
			//	戦闘が終了し勝利していたら、報酬受け取り後を実行
			case UserArenaData.StatusArena.Next:
				pvpWinSuccess();
				break;

			//	すでに終了している場合
			case UserArenaData.StatusArena.Wait:
				//	開催時間は過ぎていないのに、終了しているのはマズい。
				//	なのでこの状態になるのは、開催時間を過ぎた以外のケースだけ
				pvpError(true);
				break;
			}
		}
	}

	//	エントリェー完了
	private void limitedEventPortalPanelClosed(bool isQuit)
	{
		if (!isQuit)
		{
			UserArenaData.UserArenaPlayer player;
			// Enters with the wrap-slot PC, reloading the player's model, when there is one.
			// Otherwise it enters with the player.
			if (playerData.IsWrapSlotPC)
			{
				player = new UserArenaData.UserArenaPlayer(playerData.wrapSlotPC, null);
				if (playerData.IsView)
				{
					playerData.ViewObject.ReloadModel();
				}
			}
			else
			{
				player = new UserArenaData.UserArenaPlayer(playerData, null);		//	pvpにエントリーする際のPCデータ
			}
			pvpStartEntry(player);
		}
		else
		{
			pvpExit();
		}
	}
	
	//	通信エラー
	private void pvpInitializeError()
	{
		pvpError(true);
	}

	private void pvpStartEntry(UserArenaData.UserArenaPlayer pvpPlayer)
	{
		// The arena request methods return true when the request has started. Otherwise, or when
		// there is no arena data, the error callback runs directly. The Start calls below follow
		// the same pattern.
		if (arenaData != null &&
			arenaData.StartEntry(pvpLimitedEventId, 
									pvpPlayer,
									pvpEntrySuccess, pvpEntryError))
		{
			return;
		}
		pvpEntryError();
	}

	//	通信完了
	private void pvpEntrySuccess()
	{
		pvpPreparePanelOpen();
	}
	
	//	通信エラー
	private void pvpEntryError()
	{
		pvpError(true);
	}

	//	エントリ
	private void pvpPreparePanelOpen()
	{
		// Opens the prepare panel, whose callbacks are pay and win result, then saves and checks
		// the login bonus.
		Root.AddPvpPreparePanel(arenaData, pvpStartPay, pvpResultWin);

		WorldData.SavePC(false, true);
		checkLoginBonus();
	}

	private void pvpStartPay(int ticket, int complimentary, int preferential, int experience)
	{
		if (arenaData != null &&
			arenaData.StartPay(pvpLimitedEventId, ticket,
										pvpPaySuccess, pvpPayError,
										complimentary, preferential, experience))
		{
			return;
		}
		pvpPayError();
	}

	//	支払い完了
	private void pvpPaySuccess()
	{
		pvpArenaBeginEvent();
	}
	
	//	支払いエラー
	private void pvpPayError()
	{
		pvpError(true);
	}


	//	対戦開始前のイベントへ移行
	private void pvpArenaBeginEvent()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.ArenaBegin), null, null);
	}
	
	//	対戦後のイベントへ移行
	private void pvpArenaEndEvent()
	{
		MakeEvent(GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.ArenaEnd), null, null);
	}
	
	//	対戦後のイベント終了
	private void pvpArenaEndEventFinished()
	{
		//	敵情報は破棄
		pvpCleanEnemy();
		// After the end event, a Next status with fewer than 15 battles requests the next
		// opponent. At 15 or more it shows the win result. Unknown is treated as a loss, and any
		// other status shows the error.
		switch (arenaData.Status)
		{
		case UserArenaData.StatusArena.Next:
			if (arenaData.CountBattles < 15)
			{
				pvpStartNext();
			}
			else
			{
				pvpResultWin();
			}
			break;

		case UserArenaData.StatusArena.Unknown:	//	敗戦報告が終わったので負け
			pvpResultLose();
			break;

		//	失敗状態
		default:
			pvpError(true);
			break;
		}
	}

	//	対戦開始・再開
	private void pvpStartBattle()
	{
		//	ここでもチェック。
		//	復帰でなかったら、新しく戦闘を作成する
		if (CurrentBattleData != null)
		{
			// A battle that already exists is resumed. Otherwise a new EventPvp battle is built
			// against the arena enemy, and the stored player SP is reset to 0 for the first
			// battle.
			changeState(State.Battle);
		}
		else
		{
			HumanData enemy = arenaData.EnemyHumanData();
			if (enemy != null)
			{
				if (arenaData.CountBattles == 0)
				{
					//	1戦目なら対戦相手にSPは持たせない
					playerNowSP = 0;
				}
				CreateBattle(MatchData.Group.EventPvp, playerData, enemy);
			}
			else
			{
				//	解析エラー
				pvpError(true);
			}
		}
	}

	private void pvpEndBattle(bool isWin)
	{
		//	戦いに勝ったらサーバに記録して、
		//	結果によってResuletPanelを表示する
		if (HttpSystem.IsReachable)
		{
			//	POSTしちゃっていいよ命令
			WorldData.SavePC(true, false);

			if (isWin)
			{
				pvpStartWin();
			}
			else
			{
				pvpStartLose();
			}
		}
		else
		{
			pvpError(true);
		}
	}

	//	POST(勝利）
	private void pvpStartWin()
	{
		if (arenaData != null &&
			arenaData.StartWin(pvpLimitedEventId, pvpWinSuccess, pvpWinError))
		{
			return;
		}
		pvpWinError();
	}

	//	POST正常完了 （勝利）
	private void pvpWinSuccess()
	{
		pvpArenaEndEvent();
	}
	
	//	POSTエラー （勝利）
	private void pvpWinError()
	{
		pvpError(true);
	}

	//	POST（敗北）
	private void pvpStartLose()
	{
		if (arenaData != null &&
			arenaData.StartLose(pvpLimitedEventId, pvpLoseSuccess, pvpLoseError))
		{
			return;
		}
		pvpLoseError();
	}
	
	//	POST正常完了 （敗北）
	private void pvpLoseSuccess()
	{
		pvpArenaEndEvent();
	}
	
	//	POSTエラー （敗北）
	private void pvpLoseError()
	{
		pvpError(true);
	}
	
	//	次の対戦へPOST
	private void pvpStartNext()
	{
		if (arenaData != null &&
			arenaData.StartNext(pvpLimitedEventId, pvpNextSuccess, pvpNextError))
		{
			return;
		}
		pvpNextError();
	}

	//	POST正常完了（次の対戦）
	private void pvpNextSuccess()
	{
		pvpPreparePanelOpen();
	}
	
	//	POSTエラー
	private void pvpNextError()
	{
		pvpError(true);
	}

	private void pvpResultWin()
	{
		// After at least one battle, the result panel leads to the abort request. With no battles,
		// the abort request runs at once.
		if (arenaData.CountBattles > 0)
		{
			Root.AddPvpResultPanel(arenaData, pvpStartAbort);
		}
		else
		{
			//	試合を開始せずに報酬終了できてしまうので
			//	退場POSTしてから終了
			pvpStartAbort();
		}
	}
	
	private void pvpResultLose()
	{
		// After at least one battle, the result panel leads to the exit. With no battles, the exit
		// runs at once.
		if (arenaData.CountBattles > 0)
		{
			Root.AddPvpResultPanel(arenaData, pvpExit);
		}
		else
		{
			//	試合を開始する前に終了していたら、退場POSTを飛ばす
			pvpExit();
		}
	}
	

	//	退場POST
	private void pvpStartAbort()
	{
		if (arenaData != null &&
			arenaData.StartAbort(pvpLimitedEventId, pvpAbortSuccess, pvpNextError))
		{
			return;
		}
		pvpAbortError();
	}
	
	//	POST正常完了（退場）
	private void pvpAbortSuccess()
	{
		pvpExit();
	}
	
	//	POSTエラー
	private void pvpAbortError()
	{
		pvpError(true);
	}
	
	//	エラーパネルを表示
	private void pvpError(bool goTitle = true)
	{
		string message = SystemTextExt.GetText(SystemText.CommunicationError);
		// Every caller in this class passes true, which leads to the title. When the PvP event is
		// no longer active, the end-of-event text replaces the communication error. The false
		// branch shows an out-of-date message, and its OK returns to the area.
		if (goTitle)
		{
			MasterLimitedEvent mst = Master.GetLimitedEventRecord();
			if (mst == null || !mst.IsPvp || !mst.IsHoldingPeriod)
			{
				message = SystemTextExt.GetText(SystemText.EndPvPgoTitle);
			}
			Root.AddAlertPanel(
					AreaRoot.AlertType.Normal,
					message,
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "pvpGoTitleAlertOKButtonClick", true, AtlasImage.button_foot_green));
		}
		else
		{
			MasterLimitedEvent mst = Master.GetLimitedEventRecord();
			if (mst == null || !mst.IsPvp || !mst.IsHoldingPeriod)
			{
				message = SystemTextExt.GetText(SystemText.OutOfDatePvP);
			}
			Root.AddAlertPanel(
					AreaRoot.AlertType.Normal,
					message,
					new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.OK), gameObject, "pvpErrorAlertOKButtonClick", true, AtlasImage.button_foot_green));
		}
	}
	
	//	エラーパネルのOKボタンで、タイトルへ戻る
	private void pvpGoTitleAlertOKButtonClick()
	{
		playSE("se_ok");
		GameSystem.Instance.GoTitle();
	}

	//	エラーパネルのOKボタンで、退場処理を行わずにエリアへ戻る。
	//	細かい例外処理が多いのと、ユーザーの状態はどうせ次のログインの時に解決されて
	//	報酬などは処理されるので、ここでは退場処理は行わずに戻る（サーバ側は生きてるし）
	private void pvpErrorAlertOKButtonClick()
	{
		playSE("se_ok");
		pvpExit();
	}
	
	//	終了
	private void pvpExit()
	{
		// Removes the battle and the enemy, restores the normal PC and its action, and leaves
		// through changeLinkArea(true).
		RemoveBattle();
		pvpCleanEnemy();
		playerData.ResetWrapSlotPC();
		playerData.ResetAction();
		changeLinkArea(true);
	}


	//
	//	ドロップアイテムの追加
	//
	public ZoneDropItem AddDropItem(DropData.DropInfo info)
	{
		// ZoneDropItem.Create can return null, and in that case null is returned and nothing is
		// parented.
		ZoneDropItem di = ZoneDropItem.Create(info);
		if (di != null)
		{
			di.transform.parent = dropItemsParent;
			return di;
		}
		return null;
	}

	//
	//	広告 オブジェクト
	//
	private void adsObject()
	{
		//	ZoneAdsItemの情報を初期化する
		ZoneAdsItem.Initialize();

		//	残り配置数がなくなった時にレアリティが更新される可能性があるのでファイルを更新する
		ZoneAdsItem.CheckLeftCount();

		// When ZoneAdsItem has a position, a trigger box of size 1 is created there, with the
		// AdsItem tag and the "Ignore Raycast" layer.
		Vector3? position = ZoneAdsItem.GetPosition();
		if (position != null)
		{
			//	同一エリアに複数配置できる場所を作った時に改修が必要
			GameObject obj = new GameObject("ZoneAdsItem");
			obj.transform.position = (Vector3)position;

			if (obj != null)
			{
				obj.tag = WorldData.Tag.AdsItem.ToString();
				obj.layer = LayerMask.NameToLayer("Ignore Raycast");

				BoxCollider col = obj.AddComponent<BoxCollider>();

				if (col != null)
				{
					col.size = new Vector3(1, 1, 1);
					col.isTrigger = true;
				}
				else
				{
					Destroy(obj);
				}
			}
		}
	}
}
