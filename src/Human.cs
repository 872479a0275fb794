/*
 * Drives a human character on top of Animal. It builds the model from HumanData, keeps a held-item
 * object in the right hand in step with HumanData.HandItem, picks movement speed and animator
 * flags, and runs the zone interactions. Zone work is done in two steps: ZoneAction dispatches on
 * the zone tag to a private start method, which usually calls SetWorkingMotion with an action
 * code; later a public End method named for that action finishes the work by changing items, drops
 * or zone Info. Players mostly open a panel on root and continue from a selection callback that
 * re-enters the start method with currentActionZone, while NPCs choose their items themselves and
 * act at once. The held item, the chair and bed StayCharacter slots and the standing tween state
 * are shared by these paths, so many steps that change HandItem or posture end with UpdateHandItem
 * or StandAnimation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Human : Animal {
	/// <summary>
	/// Navigation speeds read by agentSpeed. The two date values win over the player values, and
	/// the walking and running player values are bases that a move-speed item adds to.
	/// </summary>
	protected const float agentSpeedPlayer = 5.0f;
	protected const float agentSpeedPlayerRunning = 9.0f;
	protected const float agentSpeedDateLeader = 6.0f;
	protected const float agentSpeedDateChaser = 7.0f;

	// 手持ちアイテム.
	protected GameObject handItemObject;
	/// <summary>
	/// Picture name of the object now in the hand. createHandItemObject uses it to skip rebuilding
	/// the same item, and loadHandTextureFinished uses it to ignore a texture that arrives after
	/// the item changed.
	/// </summary>
	protected string handItemPictureName;
	/// <summary>
	/// Animator bool that is true while a hand item object exists and false after it is destroyed.
	/// </summary>
	protected static readonly string flagNameHaveItem = "haveItem";
	/// <summary>
	/// Where the character heads once the stand-up or get-up tween finishes; finishedStanding
	/// passes it to SetDestination.
	/// </summary>
	private Vector3 finishedStandingDestination;		// 起動目標地点.
	/// <summary>
	/// True from startStanding until the tween's completion calls finishedStanding;
	/// IsStandingAnimation exposes it.
	/// </summary>
	private bool isStandingAnimation;					// 起動アニメ中.


	public Human() {
	}

	/// <summary>
	/// Loads the base prefab named by data.WrapBaseName, places it, reuses an existing Human
	/// component or adds one, then initializes it with the data. Returns null when the prefab can't
	/// be loaded, so callers must check the result.
	/// </summary>
	public static Human Create(
		HumanData data,
		Vector3 position,
		InitializedDelegate initializedDelegate = null) {
		GameObject go = ResourceLoad.CharacterBase(data.WrapBaseName);
		if (go != null) {
			go.transform.position = position;
			Human charactor = go.GetComponent<Human>();
			if (charactor == null) {
				charactor = go.AddComponent<Human>();
			}
			charactor.Initialize(data, initializedDelegate);
			return charactor;
		}
		return null;
	}
	
	/// <summary>
	/// Human view of the shared Animal data; most members here read HumanData through this getter.
	/// </summary>
	private HumanData humanData {
		get { return data.GetHuman; }
	}

	// ========================================
	// ステート

	protected override void startAreaState(State prevState) {
		// Entering the area re-syncs the hand object, because battle destroys it and
		// UpdateHandItem won't show it while the data is in dungeon or battle.
		base.startAreaState(prevState);

		// 手持ちアイテム.
		UpdateHandItem();
	}

	protected override void procAreaState() {
		base.procAreaState();
		// Walking is processed each frame only in the area state.
		procWalk();
	}

	protected override void endAreaState(State nextState) {
		base.endAreaState(nextState);
	}
	
	protected override void startDungeonState(State prevState) {
		base.startDungeonState(prevState);
		// The dungeon shows the explore weapon; the hand object stays off because UpdateHandItem
		// does nothing while in dungeon.
		loadExploreWeapon();
	}

	protected override void endDungeonState(State nextState) {
		base.endDungeonState(nextState);
	}

	protected override void startBattleState(State prevState) {
		// Only the object is destroyed here; the item stays in HumanData, and endBattleState
		// rebuilds the object through UpdateHandItem.
		base.startBattleState(prevState);
		
		// 手持ちアイテムを戻す.
		RemoveHandItemObject();
	}

	protected override void endBattleState(State nextState) {
		base.endBattleState(nextState);
		UpdateHandItem();
	}

	// ========================================
	// 走り

	// 人間の走り速度.
	protected override float agentSpeed {
		// Chooses a speed by priority: date leader, then date chaser, then a player whose view is
		// not dead, else the Animal default. Example: a running player with a move-speed item
		// whose EffectValue2 is 2 gets 9 + 2 = 11; walking with an EffectValue of 1 gives 5 + 1 =
		// 6.
		get {
			// 告白する側.
			if (humanData.IsDateLeader) {
				return agentSpeedDateLeader;
			}

			// 告白を受けて追う側.
			if (humanData.IsDateChaser) {
				return agentSpeedDateChaser;
			}

			// プレイヤー.
			if (humanData.IsPlayer && !humanData.IsDeadViewPC) {
				float speed = 0.0f;

				// 走る.
				if (data.IsRunning) {
					speed = agentSpeedPlayerRunning;
					if (humanData.MoveSpeedItem.IsExist) {
						speed += humanData.MoveSpeedItem.EffectValue2;
					}
				}
				
				// 歩く.
				else {
					speed = agentSpeedPlayer;
					if (humanData.MoveSpeedItem.IsExist) {
						speed += humanData.MoveSpeedItem.EffectValue;
					}
				}

				return speed;
			}

			return base.agentSpeed;
		}
	}
	
	// ========================================
	// モデル

	private HumanModel humanModel {
		// Casts the shared animalModel, so it is valid only after initializeAnimalModel has stored
		// a HumanModel there.
		get { return (HumanModel)animalModel; }
	}

	public HumanModel HumanModel {
		get { return humanModel; }
	}

	protected override void initializeAnimalModel() {
		// Keeps a model that is already set; otherwise it reuses a HumanModel component on the
		// object before adding a new one.
		if (animalModel == null){
			animalModel = gameObject.GetComponent<HumanModel>();
			if (animalModel == null){
				animalModel = gameObject.AddComponent<HumanModel>();
			}
		}
	}

	// 胴体.
	private GameObject body {
		get { return humanModel.FindBodyModel(); }
	}

	private bool isLoadedModel {
		get { return humanModel.IsLoadedModel; }
	}

	protected override void createModel() {
		HumanData human = humanData;
		// Builds the model from the wrapped appearance, costume, accessory and face values;
		// loading reports back through modelLoaded, and setModel below attaches the hand item once
		// the model is in place.
		humanModel.CreateModel(
			human.WrapAppearance,
			human.WrapCostumeId,
			human.WrapAccessory,
			human.WrapFaceBaseType,
			human.WrapFacePartsType,
			new AnimalModel.LoadedDelegate(modelLoaded)
		);
	}

	protected override void setModel(GameObject model) {
		// The right-hand item target only exists once a model is set, so the held item is attached
		// here.
		base.setModel(model);
		UpdateHandItem();
	}
	
	public void ReloadAccessoryModel() {
		// Accessories are reloaded against the costume being viewed, not the one stored.
		humanModel.LoadAccessoryModel(
			humanData.ViewCostume,
			humanData.Accessory
		);
	}

	private void loadExploreWeapon() {
		// Earlier weapon models are cleared first, so entering the dungeon again or reviving
		// replaces them instead of adding more.
		RemoveWeaponModel();

		WeaponData weapon = Data.Weapon;
		if (weapon.IsExist) {
			// In event dungeons the event model names are used for both hands.
			bool isEvent = AreaData.IsEventDungeon(Data.NowArea);
			string modelRight = isEvent ? weapon.EventRightModelName : weapon.RightModelName;
			if (!string.IsNullOrEmpty(modelRight)) {
				// The right model goes to a right-hand region for one-hand and dual-wield stances,
				// or to a back region for two-hand, with the region chosen by attribute; an
				// attribute without a case adds nothing.
				switch (weapon.Stance) {
				case WeaponStance.OneHand:
				case WeaponStance.DuelWield:
					switch (weapon.Attribute) {
					case WeaponAttribute.Slash:	AddWeaponModel(AnimalModel.Region.RightSlash, modelRight); break;
					case WeaponAttribute.Blow:	AddWeaponModel(AnimalModel.Region.RightBlow, modelRight); break;
					case WeaponAttribute.Shoot:	AddWeaponModel(AnimalModel.Region.RightShoot, modelRight); break;
					}
					break;
				
				case WeaponStance.TwoHand:
					switch (weapon.Attribute) {
					case WeaponAttribute.Slash:	AddWeaponModel(AnimalModel.Region.BackSlash, modelRight); break;
					case WeaponAttribute.Blow:	AddWeaponModel(AnimalModel.Region.BackBlow, modelRight); break;
					case WeaponAttribute.Shoot:	AddWeaponModel(AnimalModel.Region.BackShoot, modelRight); break;
					}
					break;
				}
			}
			
			string modelLeft = isEvent ? weapon.EventLeftModelName : weapon.LeftModelName;
			if (!string.IsNullOrEmpty(modelLeft)) {
				// The left model goes to the plain left hand for one-hand and two-hand stances,
				// and to an attribute-specific left region only when dual wielding.
				switch (weapon.Stance) {
				case WeaponStance.OneHand:
				case WeaponStance.TwoHand:
					AddWeaponModel(AnimalModel.Region.LeftHand, modelLeft);
					break;

				case WeaponStance.DuelWield:
					switch (weapon.Attribute) {
					case WeaponAttribute.Slash:	AddWeaponModel(AnimalModel.Region.LeftSlash, modelLeft); break;
					case WeaponAttribute.Blow:	AddWeaponModel(AnimalModel.Region.LeftBlow, modelLeft); break;
					case WeaponAttribute.Shoot:	AddWeaponModel(AnimalModel.Region.LeftShoot, modelLeft); break;
					}
					break;
				}
			}
		}
	}

	public void ChangeFaceParts(
		HumanData.Expression exEyebrow,
		HumanData.Expression exEyes,
		HumanData.Expression exMouse) {
		// Face textures are picked from the human's appearance and face parts type plus the three
		// given expressions.
		humanModel.SetFacePartsTexture(
			humanData.Appearance,
			humanData.GetFacePartsType,
			exEyebrow,
			exEyes,
			exMouse);
	}
	
	public void UpdateHairStyle() {
		// The hair prefab depends on the viewed costume id and the hair style, so it is reloaded
		// before the custom color is applied to it.
		humanModel.LoadHairPrefab(
			humanData.ViewCostumeId,
			humanData.HairStyle
		);
		humanModel.SetHairColor(humanData.CustomHairColor);
	}

    public void UpdateHairColor() {
		// The beard takes the hair color too, so a color change also refreshes the beard.
		humanModel.SetHairColor(humanData.CustomHairColor);
		UpdateBeard();
    }

    public void UpdateBeard() {
        humanModel.SetBeard(humanData.CurrentBeard, humanData.CustomHairColor);
    }

	// 武器のアニメーションレイヤーを取得.
	public override int GetAnimationLayer() {
		// In battle the weapon layer is used only while this character has a battleMember,
		// otherwise the Animal layer; outside battle the weapon layer is always used.
		if (currentState == State.Battle) {
			if (battleMember != null) {
				return Data.WeaponLayer;
			}
		} else {
			return Data.WeaponLayer;
		}
		return base.GetAnimationLayer();
	}

	// ========================================
	// アニメーション.

	protected override void setWalking(bool enabled) {
		// 赤ん坊は歩かせない.
		if (!humanData.IsBaby) {
			base.setWalking(enabled);
		}
	}

	protected override void setRunning(bool enabled) {
		// Running is set straight on the Animator, without calling base.
		AnimatorSetBool("running", enabled);
	}

	public override void SetSwimming(bool enabled) {
		base.SetSwimming(enabled);

		// プレイヤーキャラ以外は水中にもぐったら手に持っているアイテムを消す.
		if (enabled && !IsPlayer) {
			// Diving NPCs lose the item in their data through RemoveHandItem, not just the object;
			// players keep theirs.
			RemoveHandItem();
		}
	}

	public override void BattleStartAnimation(MatchData.Group matchGroup) {
		base.BattleStartAnimation(matchGroup);
		AnimatorSetBool("battle", true);
	}

	public override void BattleEndAnimation() {
		base.BattleEndAnimation();
		AnimatorSetBool("battle", false);
	}

	public override void DieAnimation(bool isTransition) {
		// isTransition chooses the falling clip over jumping straight to the lying idle clip.
		// Weapon models are removed here and come back through loadExploreWeapon in
		// RevivalAnimation.
		AnimatorSetBool("die", true);
		if (isTransition) {
			AnimatorPlay("die");
		} else {
			AnimatorPlay("die_idle");
		}
		humanData.ChangeFace(TalkData.FaceSleep);
		RemoveWeaponModel();
	}

	public override void RevivalAnimation() {
		// Clears the die flag and restores the normal face before the weapon reload and the stand
		// animation.
		AnimatorSetBool("die", false);
		humanData.ChangeFace(TalkData.FaceNormal);

		// 復活したので、武器をロードし直す.
		if (currentState == State.Dungeon) {
			loadExploreWeapon();
		}

		StandAnimation();
	}

	// ========================================
	// ワーキングモーション

	// アイテムをターゲットする.
	public Transform ItemTarget {
		// The ItemTarget child under the right-hand region. It is null until the model is loaded
		// or when either transform is missing. Hand items and a hugged baby are parented to it.
		get {
			if (isLoadedModel) {
				Transform hand = humanModel.FindRegionTarget(AnimalModel.Region.RightHand);
				if (hand != null) {
					return hand.Find("ItemTarget");
				}
			}
			return null;
		}
	}

	// 手持ちアイテムオブジェクトの生成.
	protected void createHandItemObject(ItemData handItem) {
		// The same picture is already shown, so nothing is rebuilt and the texture is not loaded
		// again.
		if (handItemPictureName!=null && handItemPictureName.Equals(handItem.PictureName)) {
			return;
		}
		// Without a target, for example before the model loads, nothing is created; setModel later
		// calls UpdateHandItem, which tries again.
		Transform t = ItemTarget;
		if (t != null) {
			RemoveHandItemObject();

			if (handItemObject == null) {
				// The object is chosen only by item size; the item's own picture comes from the
				// texture loaded at the end of this method.
				GameObject go = ResourceLoad.Item(handItem.Size, t);
				if (go != null) {
					handItemObject = go;
					handItemPictureName = handItem.PictureName;
					// The item takes the hand's layer so it renders together with the character.
					UnityUtility.SetLayer(go, t.gameObject.layer);
					AnimatorSetBool(flagNameHaveItem, true);

					// NPCにフェイスカメラを適用する.
					if (areaRoot != null && areaRoot.TalkPanel != null) {
						FaceCamera face = null;
						if (areaRoot.TalkPanel.RightAnimalId == data.AnimalId) {
							face = areaRoot.TalkPanel.GetFaceCamera(TalkPanel.TalkSide.Right);
						} else {
							if (areaRoot.TalkPanel.LeftAnimalId == data.AnimalId) {
								face = areaRoot.TalkPanel.GetFaceCamera(TalkPanel.TalkSide.Left);
							}
						}
						if (face != null) {
							LookAtCamera look = go.GetComponent<LookAtCamera>();
							if (look != null) {
								look.SetTarget(face.Camera);
							}
						}
					}

					// テクスチャをロードして差し替える.
					GameSystem.Instance.AssetBundleManager.LoadItemTexture(
						handItemPictureName,
						loadHandTextureFinished
					);
				}
			}
		}
	}

	// 手持ちアイテムのテクスチャをロードして差し替える.
	private void loadHandTextureFinished(UnityEngine.Object mainAsset) {
		// The texture loads asynchronously, so it is applied only if the asset name still equals
		// the current picture name. A load that finishes after the item changed or was removed is
		// dropped.
		if (mainAsset != null) {
			if (handItemPictureName != null &&
				handItemPictureName.Equals(mainAsset.name)) {
					MeshRenderer r = (handItemObject != null) ? handItemObject.GetComponentInChildren<MeshRenderer>() : null;
				if (r != null) {
					r.material.mainTexture = mainAsset as Texture;
				}
			}
		}
	}

	// 手持ちアイテムオブジェクトの解除.
	public void RemoveHandItemObject() {
		// Does nothing when there is no object, so a second call has no effect; the item in
		// HumanData is not touched.
		if (handItemObject != null) {
			GameObject.Destroy(handItemObject);
			handItemObject = null;
			handItemPictureName = null;
			AnimatorSetBool(flagNameHaveItem, false);
		}
	}

	public void RemoveHandItem() {
		// Unlike RemoveHandItemObject, this clears the item in HumanData through its
		// RemoveHandItem with true.
		humanData.RemoveHandItem(true);
	}

	
	// 手持ちアイテムを設定する.
	public void UpdateHandItem() {
		// Outside dungeon and battle, and only once a root model exists, the object is shown while
		// standing with an item and removed otherwise, for example when sitting or when the item
		// is gone.
		if (!(humanData.IsDungeon || humanData.IsBattle)) {
			if (humanModel.IsExistRootModel) {
				ItemData handItem = humanData.HandItem;
				if (humanData.IsStanding && handItem.IsExist) {
					createHandItemObject(handItem);
				} else {
					RemoveHandItemObject();
				}
			}
		}
	}

	// ========================================
	// アイテムアクション
	private GamePoint nowPoint {
		get {
			// The player view is refreshed first so the point used for drops is current.
			humanData.UpdateViewPC();
			return humanData.NowPoint;
		}
	}

	// アイテムを捨てる行動が可能か.
	public bool IsCanPutItemAction {
		get {
			// A standing human with an item may put it down. Players are blocked only inside a
			// DropItem zone; NPCs are blocked inside any zone.
			if (humanData.IsStanding) {
				if (humanData.HandItem.IsExist) {
					if (IsPlayer) {
						if (!IsStayZoneTag(WorldData.Tag.DropItem)) {
							return true;
						}
					} else {
						if (!IsStayZone()) {
							return true;
						}
					}
				}
			}
			return false;
		}
	}

	// アイテムを捨てる行動を開始.
	public bool StartPutItemAction() {
		// Registers the drop in DropData at once and starts the PutItem motion with the drop info;
		// EndPutItemAction adds it to the area when the motion ends. Item 960 can't be put down
		// this way, and a null result from DropData.Add returns false without a motion.
		ItemData handItem = humanData.HandItem;
		if (!handItem.IsExist) {
			return false;
		}
		if (handItem.Id == 960u) {
			return false;
		}

		DropData.DropInfo info = WorldData.DropData.Add(humanData, nowPoint, handItem.Id);
		if (info != null) {
			humanData.StartPutItem();
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.PutItem, info, ActionData.ActionCode.PutItem);
			return true;
		}
		return false;
	}

	// アイテムを捨てる行動が終了.
	public void EndPutItemAction(DropData.DropInfo info) {
		// Runs when the put motion ends: shows the drop in the area, re-syncs the hand, and plays
		// the effect and sound at the drop point.
		AreaController.Instance.AddDropItem(info);

		UpdateHandItem();

		Effect effect = Effect.Create("putitem", 10);
		if (effect != null) {
			effect.transform.position = info.Point.Point;
		}
		playAnimalSE("se_put");
	}
	
	// アイテムを取得したことを表示.
	private void showItemGet(ItemData item) {
		// Only the player sees the item-get display, and only when an area root can be found.
		if (IsPlayer) {
			AreaRoot area = AreaRoot.FindAreaRoot();
			if (area != null) {
				area.ShowItemGet(item);
			}
		}
	}

	// アイテムをゲットするアクションを開始.
	public void StartItemGetAction(ItemData item, bool motionOn = true) {
		// If one more would exceed the stack limit, the item is dropped at the character's point
		// instead and, with motionOn, the character just stands. Otherwise it becomes the hand
		// item, high quality items use the rare get motion, and the player sees the get display.
		if (item.IsExist) {
			if (!humanData.IsLimitStackItem(item.Id, 1)) {
				humanData.SetHandItem(item, true);
				if (motionOn) {
					if (item.IsHighQuality) {
						humanData.SetWorkingMotion(AnimalData.WorkingMotions.RareItemGet, item, ActionData.ActionCode.ItemGet);
					} else {
						humanData.SetWorkingMotion(AnimalData.WorkingMotions.NormalItemGet, item, ActionData.ActionCode.ItemGet);
					}
				}
				showItemGet(item);
			} else {
				dropItemLimit(item);
				if (motionOn) {
					StandAnimation();
				}
			}
		}
	}

	// アイテムをゲットした行動が終了.
	public void EndItemGetMotion(ItemData item) {
	}

	private void dropItemLimit(ItemData item) {
		if (item.IsExist) {
			// 持てないので置く.
			DropData.DropInfo info = WorldData.DropData.Add(humanData, nowPoint, item.Id);
			if (info != null) {
				AreaController.Instance.AddDropItem(info);
			}

			if (IsPlayer) {
				string text = string.Format(SystemTextExt.GetText(SystemText.ItemLimitDrop), item.Name);
				areaRoot.MainPanel.ShowMicroAlert(text);
			}
		}
	}

	// ========================================
	// ゾーンアクション.

	public override bool ZoneAction(Zone zone) {
		// Returns true when an action or panel started. IsCanZoneAction must pass first, and
		// prepareZoneAction runs before the dispatch. Player-only panel tags break out for NPCs
		// and end in false, as do the Counter, Cabinet, TavernKitchen, ImuBed and Purpose tags.
		if (IsCanZoneAction(zone)) {
			prepareZoneAction(zone);

			WorldData.Tag tag = zone.Tag;
			switch (tag) {
			// チーズ工房.
			case WorldData.Tag.MakeCheese:
				return startMakeCheeseAction(zone);
			// チーズ熟成.
			case WorldData.Tag.MatureCheese:
				return startMatureCheeseAction(zone);
			// 布織り機.
			case WorldData.Tag.Loom:
				return startLoomAction(zone);
			// 革クラフト.
			case WorldData.Tag.MakeCraft:
				return startMakeCraftAction(zone);
			// クリーム工房.
			case WorldData.Tag.MakeMedicine:
				return startMakeMedicineAction(zone);

			// アイテムを拾う.
			case WorldData.Tag.DropItem:
				// Zones are cast with as, so a zone of another type becomes null, and the start
				// methods return false on null.
				return startDropItemAction(zone as ZoneDropItem);

			// 家畜に餌を与える.
			case WorldData.Tag.Feed:
				return startFeedAction(zone as ZoneFeed);
			// 家畜に草を与える.
			case WorldData.Tag.Fodder:
				return startFodderAction(zone);
			// 釣り場.
			case WorldData.Tag.Fishing:
				return startFishingAction(zone);
			// 家の果実.
			case WorldData.Tag.Fruit:
				return startFruitAction(zone);
			// 納屋.
			case WorldData.Tag.Granary:
				return startGranaryAction(zone as ZoneGranary);

			// 香水製造所.
			case WorldData.Tag.MakePerfume:
				return startMakePerfumeAction(zone);
			// 精油製造所.
			case WorldData.Tag.ExtractPerfume:
				return startExtractPerfumeAction(zone);

			// 料理.
			case WorldData.Tag.Kitchen:
				return startKitchenAction(zone);
			// 小麦のテーブル.
			case WorldData.Tag.FarmTable:
				return startFarmTableAction(zone as ZoneFarmTable);
			// 露店.
			case WorldData.Tag.Bazaar:
				return startBazaarAction(zone as ZoneBazaar);

			// 精錬炉.
			case WorldData.Tag.BlastFurnace:
				return startBlastFurnaceAction(zone);

			// 集会所の掲示板.
			case WorldData.Tag.Board1:
			case WorldData.Tag.Board2:
			case WorldData.Tag.Board3:
			case WorldData.Tag.Board4:
			case WorldData.Tag.Board5:
			case WorldData.Tag.Board6:
			case WorldData.Tag.Board7:
				// The seven board tags share one method, which picks the panel from the tag.
				return startBoardAction(tag);
			// 小麦畑の看板.
			case WorldData.Tag.FarmPlate:
				return startFarmPlateAction();

			// 果物カゴ.
			case WorldData.Tag.Basket:
				return startBasketAction(zone);
			// 果物備蓄庫.
			case WorldData.Tag.StockApple:
				return startStockAppleAction(zone);

			// 書籍棚.
			case WorldData.Tag.BookShelf:
				// NPCs play a reach-up work motion instead of opening the book list; both cases
				// count as started.
				if (IsPlayer) {
					root.AddBookListPanel();
				} else {
					Data.SetWorkingMotion(AnimalData.WorkingMotions.WorkTop);
				}
				return true;
			// 食事テーブル.
			case WorldData.Tag.Table:
				return startTableAction(zone as ZoneTable);

			// 素材収集.
			case WorldData.Tag.Plant:
				return startPlantAction(zone);
			// 鉱石収集.
			case WorldData.Tag.Mine:
				return startMineAction(zone);
			// 薬草収集.
			case WorldData.Tag.Herb:
				return startHerbAction(zone);
			// 星の花収集.
			case WorldData.Tag.StarFlower:
				return startStarFlowerAction(zone);

			// 自分の野菜畑.
			case WorldData.Tag.Garden:
			case WorldData.Tag.TropicalBee:
			case WorldData.Tag.TropicalFruit:
			case WorldData.Tag.TropicalFlower:
			case WorldData.Tag.AtriumFlower1:
			case WorldData.Tag.AtriumFlower2:
			case WorldData.Tag.Vegetable:
			case WorldData.Tag.Wheat:
			case WorldData.Tag.HouseWheat:
			case WorldData.Tag.HouseVegetable:
				return startGardenAction(zone as ZoneGarden, false);

			// ショップ.
			case WorldData.Tag.Shop1:
			case WorldData.Tag.Shop2:
			case WorldData.Tag.Shop3:
			case WorldData.Tag.Shop4:
			case WorldData.Tag.Shop5:
			case WorldData.Tag.Shop6:
				// Turns the tag into a 1-based shop id from its offset to Shop1: Shop1 gives 1,
				// and each later enum step gives one more.
				uint shopId = (uint)tag - (uint)((uint)WorldData.Tag.Shop1 - 1);
				return startShopAction(shopId);

			// 宅配便.
			case WorldData.Tag.Delivery:
				return startDeliveryAction(zone);

			// 武器鍛錬所.
			case WorldData.Tag.Smith:
				return startSmithAction();
			
			// トーナメント.
			case WorldData.Tag.Tournament1:
				if (IsPlayer) {
					// Players get the DDCup panel in DDCup years and the chivalric panel
					// otherwise; NPCs fall through to false.
					if (WorldData.SaveData.Today.IsDDCupYear) {
						root.AddTournamentPanel(TournamentPanel.Mode.DDCup);
					} else {
						root.AddTournamentPanel(TournamentPanel.Mode.KnightsChivalric);
					}
					return true;
				}
				break;
			// 騎士団トーナメント.
			case WorldData.Tag.Tournament2:
				return startTournament2Action();
			// 射撃リーグ.
			case WorldData.Tag.League:
				return startLeagueAction();
			// ギブル.
			case WorldData.Tag.Gibble:
				if (IsPlayer) {
					root.AddGibbleListPanel();
				} else {
					// NPCs have the DDCup company handle the gibble list for them, and the action
					// still counts as started.
					WorldData.Companys.DDCup.GibblePanelNPC(humanData);
				}
				return true;

			// 騎士団のお申込み.
			case WorldData.Tag.Receipt1:
				return startReceipt1Action();
			// 射撃教官のお申込み.
			case WorldData.Tag.Receipt2:
				return startReceipt2Action();

			// 結婚披露宴の予約.
			case WorldData.Tag.Engage:
				if (IsPlayer) {
					root.AddWeddingReservationPanel();
					return true;
				}
				break;

			// 椅子.
			case WorldData.Tag.Chair:
				return startChairAction(zone as ZoneChair);

			// ベッド.
			case WorldData.Tag.Bed:
				return startBedAction(zone as ZoneBed);

			// レジ.
			case WorldData.Tag.Register:
				if (IsPlayer) {
					root.AddRegisterPanel();
					return true;
				}
				break;

			// 館/家の階段.
			case WorldData.Tag.StairUp:
			case WorldData.Tag.StairDown:
				return startStairAction(zone as ZoneStair);

			// お風呂シーン.
			case WorldData.Tag.Bathing:
				return startBathingAction(zone);

			// マップ.
			case WorldData.Tag.Map:
				if (IsPlayer) {
					root.AddMapPanel();
					return true;
				}
				break;

			// 衣装ガチャ.
			case WorldData.Tag.CostumeGacha:
				if (IsPlayer) {
					root.AddCostumeGachaPanel();
					return true;
				}
				break;

			// アイテムリサイクル.
			case WorldData.Tag.ItemRecycle:
				if (IsPlayer) {
					root.AddItemToAmberListPanel();
					return true;
				}
				break;

			// 交換所1.
			case WorldData.Tag.TradeShop1:
				if (IsPlayer) {
					root.AddTradeShopListPanel(3200u);
					return true;
				}
				break;

			// バトルガチャ.
			case WorldData.Tag.FightGacha:
				if (IsPlayer) {
					root.AddFightGachaPanel();
					return true;
				}
				break;
			
			// 武器リサイクル.
			case WorldData.Tag.WeaponRecycle:
				if (IsPlayer) {
					root.AddWeaponRecycleListPanel();
					return true;
				}
				break;

			// 交換所3.
			case WorldData.Tag.TradeShop3:
				if (IsPlayer) {
					root.AddTradeShopListPanel(3202u);
					return true;
				}
				break;

			case WorldData.Tag.Counter: // 受付カウンター.
			case WorldData.Tag.Cabinet: // 共用棚.
			case WorldData.Tag.TavernKitchen: // 居酒屋キッチン.
			case WorldData.Tag.ImuBed: // ベッド.
			case WorldData.Tag.Purpose: // 目的地.
				break;

			// インテリア.
			case WorldData.Tag.InteriorWall: // 壁紙.
			case WorldData.Tag.InteriorPlant: // 観葉植物.
			case WorldData.Tag.InteriorWindow: // 窓枠.
			case WorldData.Tag.InteriorMantlepiece: // 暖炉.
			case WorldData.Tag.InteriorTabletop: // テーブル.
				return startInteriorAction(zone as ZoneInterior);

			// 孵化機.
			case WorldData.Tag.Incubator:
				if (IsPlayer) {
					root.AddIncubatorPanel();
					return true;
				}
				break;

			// 広告アイテム属性のアイテムONLY販売.
			case WorldData.Tag.AdsItem:
				if (IsPlayer) {
					root.AddShopPanel(125u);
					return true;
				}
				break;

			default:
				// Tags with no case may still be door plates; only players open the plate panel,
				// which gets the zone's ZoneDoorPlate component.
				if (WorldData.IsDoorPlateTag(tag)) {
					// 表札.
					if (IsPlayer) {
						root.AddDoorPlatePanel(zone.GetComponent<ZoneDoorPlate>());
						return true;
					}
				}
				break;
			}
		}
		return false;
	}

	public override bool IsCanZoneAction(Zone zone) {
		// Null zones and zones that give this human no action name are refused. Tags listed below
		// use their own test, and any other tag passes with true.
		if (zone != null) {
			if (zone.GetActionName(humanData) == null) {
				return false;
			}

			switch (zone.Tag) {
			// 宅配便.
			case WorldData.Tag.Delivery:
				return isCanDeliveryAction;
			// 騎士団トーナメント.
			case WorldData.Tag.Tournament2:
				return isCanTournament2Action;
			// 射撃リーグ.
			case WorldData.Tag.League:
				return isCanLeagueAction;

			// チーズ工房.
			case WorldData.Tag.MakeCheese:
				return isCanMakeCheeseAction;
			// チーズ熟成.
			case WorldData.Tag.MatureCheese:
				return isCanMatureCheeseAction;
			// 布織り機.
			case WorldData.Tag.Loom:
				return isCanLoomAction;
			// 革クラフト.
			case WorldData.Tag.MakeCraft:
				return isCanMakeCraftAction;
			// クリーム工房.
			case WorldData.Tag.MakeMedicine:
				return isCanMakeMedicineAction;
			
			// 香水製造所.
			case WorldData.Tag.MakePerfume:
				return isCanMakePerfumeAction;
			// 精油製造所.
			case WorldData.Tag.ExtractPerfume:
				return isCanExtractPerfumeAction;

			// 料理.
			case WorldData.Tag.Kitchen:
				return isCanKitchenAction;
			
			// 精錬炉.
			case WorldData.Tag.BlastFurnace:
				return isCanBlastFurnaceAction;

			// 自分の野菜畑.
			case WorldData.Tag.Garden:
			case WorldData.Tag.TropicalBee:
			case WorldData.Tag.TropicalFruit:
			case WorldData.Tag.TropicalFlower:
			case WorldData.Tag.AtriumFlower1:
			case WorldData.Tag.AtriumFlower2:
			case WorldData.Tag.Vegetable:
			case WorldData.Tag.Wheat:
			case WorldData.Tag.HouseWheat:
			case WorldData.Tag.HouseVegetable:
				return isCanGardenAction(zone);

			// 家畜に草を与える.
			case WorldData.Tag.Fodder:
				return isCanFodderAction;

			// 家の果実.
			case WorldData.Tag.Fruit:
				return isCanFruitAction;

			// 果物カゴ.
			case WorldData.Tag.Basket:
				return isCanBasketAction;
			// 果物備蓄庫.
			case WorldData.Tag.StockApple:
				return isCanStockAppleAction;

			// 椅子.
			case WorldData.Tag.Chair:
				return isCanChairAction(zone as ZoneChair);

			// ベッド.
			case WorldData.Tag.Bed:
				return isCanBedAction(zone as ZoneBed);

			// 納屋.
			case WorldData.Tag.Granary:
				return isCanGranaryAction(zone as ZoneGranary);

			// 食事テーブル.
			case WorldData.Tag.Table:
				return isCanTableAction(zone as ZoneTable);

			// 星の花収集.
			case WorldData.Tag.StarFlower:
				return isCanStarFlowerAction(zone as ZoneStarFlower);

			// インテリア.
			case WorldData.Tag.InteriorWall: // 壁紙.
			case WorldData.Tag.InteriorPlant: // 観葉植物.
			case WorldData.Tag.InteriorWindow: // 窓枠.
			case WorldData.Tag.InteriorMantlepiece: // 暖炉.
			case WorldData.Tag.InteriorTabletop: // テーブル.
				return isCanStarInteriorAction(zone as ZoneInterior);

			// 孵化機.
			case WorldData.Tag.Incubator:
				return isCanIncubatorAction;

			// 広告アイテム属性のアイテムONLY販売.
			case WorldData.Tag.AdsItem:
				return isCanAdsAction;
			}
			return true;
		}
		return false;
	}

	// もふもふ毛刈りが可能か.
	public bool IsCanShearing(Mofu mofu) {
		// Shearing needs a mofu that is not already naked.
		if (mofu != null && !mofu.MofuData.IsNaked) {
			return true;
		}
		return false;
	}

	// もふもふ毛刈り開始.
	public bool StartShearing(Mofu mofu) {
		if (IsCanShearing(mofu)) {
			// Only players get the fatigue check, which shows an alert and refuses; an exhausted
			// NPC still shears.
			if (humanData.IsFatigueMax && IsPlayer) {
				root.AddAlertPanel(
					AbstractRoot.AlertType.Small,
					SystemTextExt.GetText(SystemText.ShearingFatigueError),
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.OK),
						gameObject,
						"alertOKButtonClick",
						true,
						AtlasImage.button_foot_green
					)
				);
				return false;
			}
			
			// mofu.StartShearing must accept first; turning, stopping and clearing the hand item
			// happen only after that.
			if (mofu.StartShearing(humanData)) {
				transform.LookAt(mofu.transform.position);
				StopWalk();
				RemoveHandItem();

				if (IsPlayer) {
					humanData.StartShearing();
				}
				
				// Monster shearing starts its motion with no action code, unlike normal shearing.
				if (!mofu.MofuData.IsInMonster) {
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.ShearingNormal, mofu.MofuData, ActionData.ActionCode.Shearing);
				} else {
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.ShearingMonster, mofu.MofuData);
				}
				return true;
			}
		}
		return false;
	}

	// もふもふ毛刈り終了.
	// ※Animator のイベントから呼ばれる.
	public void EndShearing(MofuData mofuData) {
		// Runs from an Animator event; it passes the end on to the mofu object when both the data
		// and the object still exist.
		if (mofuData != null) {
			Mofu mofu = mofuData.MofuObject;
			if (mofu != null) {
				mofu.EndShearing(humanData);
			}
		}
	}

	// ブラッシングが可能か.
	public bool IsCanBrushing(Lada lada) {
		// Brushing needs a visible lada with Happy at 4 or below: Happy 4 allows it, 5 does not.
		if (lada != null && lada.Data.IsView && (lada.Data.Happy <= 4)) {
			return true;
		}
		return false;
	}

	// ブラッシングを開始.
	public void StartBrushing(Lada lada) {
		// The lada must accept the brushing as well. Only the hand object is hidden, and
		// EndBrushing brings it back.
		if (IsCanBrushing(lada) && lada.Brushing(humanData)) {
			RemoveHandItemObject();
			transform.LookAt(lada.transform.position);
			StopWalk();
			humanData.StartBrushing();
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle);
			playAnimalSE("se_brush");
		}
	}

	// ブラッシングが完了.
	public void EndBrushing() {
		UpdateHandItem();
	}

	// 乳を取るのが可能か.
	public bool IsCanMilking(Lada lada) {
		// Milking needs a visible lada with Happy above 0 standing in a milk area.
		if (lada != null && lada.Data.IsView && (lada.Data.Happy > 0) && lada.LadaData.IsMilkArea) {
			return true;
		}
		return false;
	}

	// 乳を取る.
	public void StartMilking(Lada lada) {
		if (IsCanMilking(lada)) {
			// Unlike brushing, this clears the hand item in the data; the result of lada.Milking
			// is passed as the motion's data.
			RemoveHandItem();
			transform.LookAt(lada.transform.position);
			StopWalk();
			humanData.StartMilking();
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkBottom, lada.Milking(humanData), ActionData.ActionCode.Milking);
			playAnimalSE("se_milk");
		}
	}

	// 乳を取る終了.
	public void EndMilking(ItemData item) {
		// An empty item means nothing was milked, and only the player sees the alert; a real item
		// goes through the usual get action.
		if (item.IsExist) {
			StartItemGetAction(item);
		} else {
			if (IsPlayer) {
				root.AddAlertPanel(
					AbstractRoot.AlertType.Small,
					SystemTextExt.GetText(SystemText.MilkNotGet),
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.OK),
						gameObject,
						"alertOKButtonClick",
						true,
						AtlasImage.button_foot_green
					)
				);
			}
		}
	}

	// 赤ちゃんを抱っこするが可能か.
	public bool IsCanHugBabyAction(Human baby) {
		// Hugging only checks that the baby exists and is visible.
		if (baby != null && baby.Data.IsView) {
			return true;
		}
		return false;
	}

	// 赤ちゃんを抱っこを開始.
	public void StartHugBabyAction(Human baby) {
		if (IsCanHugBabyAction(baby)) {
			// Resets the current action, then parents the baby to ItemTarget with zero local
			// offset and rotation, sets its hug_baby flag and hides its name plate.
			humanData.ResetAction();
			RemoveHandItemObject();
			transform.LookAt(baby.transform.position);
			StopWalk();
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.HugBaby, baby, ActionData.ActionCode.HugBaby);
			baby.transform.parent = ItemTarget;
			baby.transform.localPosition = Vector3.zero;
			baby.transform.localEulerAngles = Vector3.zero;
			baby.AnimatorSetBool("hug_baby", true);
			baby.IsShowNamePlate = false;
		}
	}

	// 赤ちゃんを抱っこを終了.
	public void EndHugBabyAction(Human baby) {
		if (baby != null) {
			// The baby goes back under the characters parent, placed at its data point and angle,
			// and the hand item is restored.
			baby.transform.parent = AreaController.Instance.CharactersParent;
			baby.transform.position = baby.Data.NowPoint.Point;
			baby.transform.eulerAngles = baby.Data.NowPoint.Angle;
			baby.AnimatorSetBool("hug_baby", false);
			baby.IsShowNamePlate = true;
			UpdateHandItem();
		}
	}

	// 起動アニメ中かどうか.
	public override bool IsStandingAnimation {
		get { return isStandingAnimation; }
	}

	/// <summary>
	/// Tweens the rotation to the marker's yaw plus 5 degrees and the position to the marker over
	/// duration, easing out for adults and in for others. Only the move tween has an oncomplete, so
	/// finishedStanding runs once, when the position tween ends; the nav agent stays off meanwhile.
	/// </summary>
	private void startStanding(Transform marker, float duration, Vector3 position) {
		Vector3 angle = marker.transform.eulerAngles;
		angle.y += 5;
		iTween.EaseType easeType = humanData.IsAdult ? iTween.EaseType.easeOutQuart : iTween.EaseType.easeInQuad;
		iTween.RotateTo(
			gameObject,
			iTween.Hash(
				"rotation", angle,
				"time", duration,
				"easetype", easeType
			)
		);
		iTween.MoveTo(
			gameObject,
			iTween.Hash(
				"position", marker.position,
				"time", duration,
				"easetype", easeType,
				"oncomplete", "finishedStanding"
			)
		);
		finishedStandingDestination = position;
		AgentEnabled = false;
		isStandingAnimation = true;
	}

	/// <summary>
	/// Clears the standing flag and sets idle. It then heads for the stored destination, or cancels
	/// it while the world is paused, and restores the hand item and stand animation.
	/// </summary>
	private void finishedStanding() {
		isStandingAnimation = false;
		humanData.SetIdle(AnimalData.IdleCode.Standing);
		if (WorldData.IsPauseWorld) {
			CancelDestination();
		} else {
			SetDestination(finishedStandingDestination);
		}
		UpdateHandItem();
		StandAnimation();
	}

	private bool isCanChairAction(ZoneChair zone) {
		// A chair is free when no character stays on it.
		if (zone != null && !zone.IsStayCharacter) {
			return true;
		}
		return false;
	}

	private bool startChairAction(ZoneChair zone) {
		if (zone != null) {

			// The chair is claimed by setting StayCharacter before anything else, so a second
			// character is refused by this check; StandUp clears the slot.
			if (zone.IsStayCharacter) {
				return false;
			}
			zone.StayCharacter = this;

			SitDown();
			if (IsPlayer) {
				humanData.StartSitDown();
			}
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.SitDown);
			RemoveHandItemObject();

			// The sit tweens have no oncomplete, so nothing waits for them to end.
			Transform marker = zone.SitDownMarker;
			if (marker != null) {
				transform.LookAt(marker);
				float duration = 0.8f;
				iTween.EaseType easeType = humanData.IsAdult ? iTween.EaseType.easeOutQuart : iTween.EaseType.easeInQuad;
				iTween.RotateTo(
					gameObject,
					iTween.Hash(
						"rotation", marker.eulerAngles,
						"time", duration,
						"easetype", easeType
					)
				);
				iTween.MoveTo(
					gameObject,
					iTween.Hash(
						"position", marker.position,
						"time", duration,
						"easetype", easeType
					)
				);
			}
			return true;
		}
		return false;
	}

	public void EndChairAction() {
	}

	public override void SitDown() {
		base.SitDown();
		AnimatorPlay("sit_idle");
	}

	public override void StandUp(Vector3 position) {
		// Frees the chair slot. With a stand-up marker, base StandUp runs, the standup clip plays
		// and finishedStanding comes from the tween's completion.
		ZoneChair zone = GetStayCharacterZone(WorldData.Tag.Chair) as ZoneChair;
		if (zone != null) {
			zone.StayCharacter = null;

			Transform marker = zone.StandUpMarker;
			if (marker != null) {
				base.StandUp(position);
				AnimatorPlay("standup");
				startStanding(marker, 0.8f, position);
			}
		} else {
			// With no chair zone the stand finishes at once, heading for the given position.
			finishedStandingDestination = position;
			finishedStanding();
		}
	}

	/// <summary>
	/// A bed is free when no character stays in it.
	/// </summary>
	private bool isCanBedAction(ZoneBed zone) {
		if (zone != null && !zone.IsStayCharacter) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Mirrors startChairAction with the bed slot, the sleep marker and a 1.5 second tween.
	/// </summary>
	private bool startBedAction(ZoneBed zone) {
		if (zone != null) {

			if (zone.IsStayCharacter) {
				return false;
			}
			zone.StayCharacter = this;

			Sleep();
			if (IsPlayer) {
				humanData.StartSleep();
			}
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.Sleep);
			RemoveHandItemObject();

			Transform marker = zone.SleepMarker;
			if (marker != null) {
				transform.LookAt(marker);
				float duration = 1.5f;
				iTween.EaseType easeType = humanData.IsAdult ? iTween.EaseType.easeOutQuart : iTween.EaseType.easeInQuad;
				iTween.RotateTo(
					gameObject,
					iTween.Hash(
						"rotation", marker.eulerAngles,
						"time", duration,
						"easetype", easeType
					)
				);
				iTween.MoveTo(
					gameObject,
					iTween.Hash(
						"position", marker.position,
						"time", duration,
						"easetype", easeType
					)
				);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// At night the player is asked whether to skip time. Each button gets this gameObject and a
	/// handler name as a string, so the handler methods below must keep those names.
	/// </summary>
	public void EndBedAction() {
		// 夜ならスキップするか聞く.
		if (IsPlayer && WorldData.SaveData.Today.IsNight) {
			root.AddAlertPanel(
				AbstractRoot.AlertType.Small,
				SystemTextExt.GetText(SystemText.BedSkipConfirm),
				new AlertPanel.ButtonParam[] {
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.No),
						gameObject,
						"endSleepAlertNoButtonClick",
						true,
						AtlasImage.button_foot_green
					),
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.Yes),
						gameObject,
						"endSleepAlertYesButtonClick",
						true,
						AtlasImage.button_foot_green
					)
				}
			);
		}
	}

	/// <summary>
	/// The time-skip sound plays only when Skip reports success; otherwise the ok sound plays.
	/// </summary>
	private void endSleepAlertYesButtonClick() {
		if (AreaController.Instance.Skip(false)) {
			playSE("se_timeskip");
		} else {
			playSE("se_ok");
		}
	}

	private void endSleepAlertNoButtonClick() {
		playSE("se_cancel");
	}

	/// <summary>
	/// Server save uses StartSaveProc with its default arguments.
	/// </summary>
	private void sleepSaveServerButtonClick() {
		playSE("se_ok");
		GameSystem.Instance.StartSaveProc();
	}

	/// <summary>
	/// Local save passes null, null and false to StartSaveProc.
	/// </summary>
	private void sleepSaveLocalButtonClick() {
		playSE("se_ok");
		GameSystem.Instance.StartSaveProc(null, null, false);
	}

	public override void GetUp(Vector3 position) {
		// Mirrors StandUp for beds: frees the slot, plays the getup clip and tweens for 1.5
		// seconds, or finishes at once when no bed zone is found.
		ZoneBed zone = GetStayCharacterZone(WorldData.Tag.Bed) as ZoneBed;
		if (zone != null) {
			zone.StayCharacter = null;

			Transform marker = zone.GetUpMarker;
			if (marker != null) {
				base.GetUp(position);
				AnimatorPlay("getup");
				startStanding(marker, 1.5f, position);
			}
		} else {
			finishedStandingDestination = position;
			finishedStanding();
		}
	}
	
	private bool startStairAction(ZoneStair zone) {
		// Only players use stairs; they walk to the target marker, and the first-stair achievement
		// is marked each time.
		if (IsPlayer && zone != null && zone.TargetMarker != null) {
			SetDestination(zone.TargetMarker.position);
			playAnimalSE("se_step");

			WorldData.Achievement.SetComplete(AchievementData.Kind.FirstStair);
			return true;
		}
		return false;
	}

	private bool startBathingAction(Zone zone) {
		// Bathing starts for any non-null zone, for NPCs too; only players also start the bathing
		// flow.
		if (zone != null) { 
			if (IsPlayer) {
				humanData.StartBathing();
			}
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkBottom, null, ActionData.ActionCode.Bathing);
			playAnimalSE("se_wash");
			return true;
		}
		return false;
	}

	public void EndBathingAction() {
		// Clears the smell; only the player's count goes to the achievement.
		humanData.ResetSmell();
		if (humanData.IsPlayer) {
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Goshi, 1);
		}
	}

	/// <summary>
	/// Only gather tags proceed. Walking stops and the hand item is cleared before the tag is
	/// checked, so a default tag returns false after those two steps.
	/// </summary>
	private bool startGather(Zone zone) {
		if (zone != null) { 
			WorldData.Tag tag = zone.Tag;

			if (WorldData.IsGatherTag(tag)) {
				StopWalk();
				RemoveHandItem();

				// Players start their own flow and keep ActionCode.None; NPCs get the action code
				// for the tag instead.
				ActionData.ActionCode actionCode = ActionData.ActionCode.None;
				AnimalData.WorkingMotions action;
				switch (tag) {
				// 鉱石収集.
				case WorldData.Tag.Mine:
					action = AnimalData.WorkingMotions.Mining;
					if (humanData.IsPlayer) {
						humanData.StartGetMine();
					} else {
						actionCode = ActionData.ActionCode.Mine;
					}
					// Only adults hold a pickaxe while mining, and only adults get the mining
					// sound.
					if (humanData.IsAdult) {
						humanModel.AddRegionModel(AnimalModel.Region.RightHand, ResourceLoad.HandItem("pickaxe"));
					}
					break;
				
				// 素材収集.
				case WorldData.Tag.Herb: // 薬草.
					action = AnimalData.WorkingMotions.WorkBottom;
					if (humanData.IsPlayer) {
						humanData.StartGetHerb();
					} else {
						actionCode = ActionData.ActionCode.Herb;
					}
					break;

				case WorldData.Tag.Plant:
					action = AnimalData.WorkingMotions.WorkBottom;
					if (humanData.IsPlayer) {
						humanData.StartPickupFree();
					} else {
						actionCode = ActionData.ActionCode.PickFree;
					}
					break;
				
				case WorldData.Tag.StarFlower:
					action = AnimalData.WorkingMotions.WorkBottom;
					if (humanData.IsPlayer) {
						humanData.StartStarFlower();
					} else {
						actionCode = ActionData.ActionCode.StarFlower;
					}
					break;

				default:
					action = AnimalData.WorkingMotions.None;
					break;
				}

				// A None motion from the default case starts nothing and falls through to false.
				if (action != AnimalData.WorkingMotions.None) {
					humanData.SetWorkingMotion(action, null, actionCode);

					// SE.
					if (tag == WorldData.Tag.Mine && humanData.IsAdult) {
						playAnimalSE("se_mine");
					} else {
						playAnimalSE("se_pick");
					}
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Runs when the gather motion ends, and only while the character still stays in a zone with
	/// that tag.
	/// </summary>
	private void endGather(WorldData.Tag tag) {
		if (WorldData.IsGatherTag(tag)) {
			Zone zone = GetStayZone(tag);
			if (zone != null) {
				// 鉱石収集.
				if (tag == WorldData.Tag.Mine) {
					// Removes the pickaxe that startGather added for mining.
					humanModel.RemoveRegionModel(AnimalModel.Region.RightHand, true);
				}

				// エンカウント処理.
				if (tag != WorldData.Tag.Plant && humanData.IsView && IsPlayer) {
					// Only a visible player outside Plant zones can trigger an encounter. A
					// lottery id of 0 or a group id of 0 means no battle.
					uint enemyLotteryId = ZoneData.GetEnemyLotteryId(tag, humanData.NowArea);
					if (enemyLotteryId > 0) {
						MasterEnemyLottery result = Master.GetEnemyLotteryResult(enemyLotteryId, humanData);
						if (result != null) {
							uint groupId = result.EnemyGroupId;
							if (groupId > 0) {
								// バトル地点.
								GamePoint[] points = new GamePoint[12];
								// Fills 12 battle points from the zone's location markers by
								// index; a missing marker leaves its slot null.
								for (int i = 0; i < points.Length; i++) {
									BattleData.Location location = (BattleData.Location)i;
									Transform marker = zone.LocationMarker(location);
									if (marker != null) {
										points[i] = new GamePoint(
											WorldData.LoadCurrentAreaName,
											marker.position,
											marker.eulerAngles
										);
									}
								}
								// 戦闘を起こす.
								AreaController.Instance.CreateBattle(
									humanData,
									groupId,
									points
								);
								// When a battle starts, nothing is gathered.
								return;
							}
						}
					}
				}

				// 素材取る.
				ItemData itemData = humanData.Gather(tag);
				// An empty result means nothing could be taken, and only the player is told.
				if (itemData.IsExist) {
					StartItemGetAction(itemData);
				} else {
					// 満杯で取れない.
					if (IsPlayer) {
						root.AddAlertPanel(
							AbstractRoot.AlertType.Normal,
							SystemTextExt.GetText(SystemText.GatherFailed),
							new AlertPanel.ButtonParam(
								SystemTextExt.GetText(SystemText.OK),
								gameObject,
								"alertOKButtonClick",
								true,
								AtlasImage.button_foot_green
							)
						);
					}
				}
			}
		}
	}

	/// <summary>
	/// Only adults deliver. A Delivery zone needs no item, and other tags need at least one item in
	/// the delivery list for that tag.
	/// </summary>
	private bool isCanDelivery(WorldData.Tag tag) {
		if (humanData.IsAdult) {
			// アイテムなしで宅配.
			if (tag == WorldData.Tag.Delivery) {
				return true;
			}
			// 納品アイテムのチェック.
			ItemData[] datas = humanData.GetItemDeliveryList(tag);
			if (datas != null && datas.Length > 0) {
				return true;
			}
		}
		return false;
	}
	
	private void startDelivery(Zone zone) {
		if (zone != null) { 
			WorldData.Tag tag = zone.Tag;

			// アイテムなしで宅配.
			if (IsPlayer && tag == WorldData.Tag.Delivery) {
				// The player at a Delivery zone chooses the item in a list, and
				// deliveryItemSelected starts the motion.
				if (IsPlayer) {
					root.AddItemDeliveryListPanel(ItemPointType.Delivery, deliveryItemSelected);
				}
			// 納品アイテムチェック.
			} else {
				ItemData[] handItemList = humanData.GetItemDeliveryList(tag);
				if (handItemList != null && handItemList.Length > 0) {
					ActionData.ActionCode actionCode = ActionData.ActionCode.None;
					// Everyone else delivers the first item of the list for the tag, which becomes
					// the hand item and the motion data.
					humanData.SetHandItem(handItemList[0], true);

					switch (tag) {
					// 宅配便.
					case WorldData.Tag.Delivery:
						actionCode = ActionData.ActionCode.NormalDelivery;
						playAnimalSE("se_set");
						break;

					// 精錬炉.
					case WorldData.Tag.BlastFurnace:
						if (IsPlayer) {
							humanData.StartStockCraft();
						}
						actionCode = ActionData.ActionCode.StockCraft;
						playAnimalSE("se_metalset");
						break;

					// チーズ熟成.
					case WorldData.Tag.MatureCheese:
						if (IsPlayer) {
							humanData.StartMatureCheese();
						}
						actionCode = ActionData.ActionCode.MatureCheese;
						playAnimalSE("se_cheeseset");
						break;

					// 精油製造所.
					case WorldData.Tag.ExtractPerfume:
						if (IsPlayer) {
							humanData.StartExtractPerfume();
						}
						actionCode = ActionData.ActionCode.ExtractPerfume;
						playAnimalSE("se_set");
						break;

					// 果物備蓄庫.
					case WorldData.Tag.StockApple:
						if (IsPlayer) {
							humanData.StartStockApple();
						}
						actionCode = ActionData.ActionCode.StockApple;
						playAnimalSE("se_set");
						break;

					// 納屋.
					case WorldData.Tag.Granary:
						if (IsPlayer) {
							humanData.StartGranary();
						}
						actionCode = ActionData.ActionCode.Granary;
						playAnimalSE("se_set");
						break;
					}
					// Tags without a case keep ActionCode.None but still start the motion.
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, handItemList[0], actionCode);
				}
			}
		}
	}

	/// <summary>
	/// Selection callback for the player's item-free delivery; it sets the chosen item in the hand
	/// and starts the delivery motion.
	/// </summary>
	private void deliveryItemSelected(ItemData item) {
		humanData.SetHandItem(item, true);
		if (IsPlayer) {
			humanData.StartNormalDelivery();
		}
		playAnimalSE("se_set");
		humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, item, ActionData.ActionCode.NormalDelivery);
	}

	private void endDelivery(WorldData.Tag tag) {
		// Job points are read before ItemDelivery so the result panel gets the values from before
		// the delivery.
		EarnedPoints points = humanData.JobPoint;
		int prevLocalPoint = points != null ? points.Local : 0;
		int prevTotalPoint = points != null ? points.Total : 0;

		HumanData.ResultDelivery result = humanData.ItemDelivery(tag);
		if (result != null) {
			// 手に持つ.
			if (result.ListOutput != null && result.ListOutput.Count > 0) {
				// The first output item, if it exists, becomes the hand item; with no output the
				// hand is just re-synced.
				ItemData item = result.ListOutput[0];
				if (item.IsExist) {
					humanData.SetHandItem(item, true);
				}
			} else {
				UpdateHandItem();
			}

			// 成果を表示する.
			if (IsPlayer) {
				root.AddDeliveryResultPanel(result, prevLocalPoint, prevTotalPoint);
			}
		}
	}

	// 採取アクション.
	private bool startPlantAction(Zone zone) {
		// Plant, mine, herb and star flower all start through startGather and end through
		// endGather with their tag.
		return startGather(zone);
	}

	public void EndPlantAction() {
		endGather(WorldData.Tag.Plant);
	}

	// 鉱石収集.
	private bool startMineAction(Zone zone) {
		return startGather(zone);
	}

	public void EndMineAction() {
		endGather(WorldData.Tag.Mine);
	}

	// 薬草収集.
	private bool startHerbAction(Zone zone) {
		return startGather(zone);
	}

	public void EndHerbAction() {
		endGather(WorldData.Tag.Herb);
	}

	// 星の花収集.
	private bool isCanStarFlowerAction(ZoneStarFlower zone) {
		// A star flower can be gathered only while its zone reports IsHit.
		if (zone != null) {
			return zone.IsHit;
		}
		return false;
	}

	private bool startStarFlowerAction(Zone zone) {
		return startGather(zone);
	}

	public void EndStarFlowerAction() {
		endGather(WorldData.Tag.StarFlower);

		// After gathering, the flower animation plays and the zone leaves the stay list.
		ZoneStarFlower zone = GetStayZone(WorldData.Tag.StarFlower) as ZoneStarFlower;
		if (zone != null) {
			zone.StartAnimation();
			RemoveStayZone(zone);
		}
	}

	/// <summary>
	/// Always returns true. Players open the shop panel, or the offline action list for shop id 6.
	/// NPCs buy a weapon at shop 6; elsewhere an NPC with a full bag first tries to sell, and if
	/// that succeeds it stops there.
	/// </summary>
	private bool startShopAction(uint shopId) {
		if (humanData != null) {
			if (IsPlayer) {
				if (shopId == 6u) {
					root.OpenOfflineActionList();
				} else {
					root.AddShopPanel(shopId);
				}
			} else {
				MasterShop shop;
				if (shopId == 6u) {
					shop = ShopData.ChoiceWeaponAndBuy(humanData, shopId);
				} else {
					if (humanData.IsLimitBag && ShopData.ChoiceItemAndSale(humanData)) {
						return true;
					}

					shop = ShopData.ChoiceRandomAndBuy(humanData, shopId, 1);
				}
				if (shop != null) {
					if (shop.ArticleType == ArticleType.Item) {
						ItemData item = humanData.HandItem;
						// If the bought hand item is an accessory other than a face mask and that
						// accessory type is not equipped, the NPC uses it when
						// UnityUtility.Random() % 4 is zero. Glasses also need IsDiligence and
						// IsPassive.
						if (item.IsAccessory && !item.IsFaceMask) {
							if (!humanData.IsEquipAccessory(item.GetAccessoryType())) {
								if (!item.IsGlass || (humanData.IsDiligence && humanData.IsPassive)) {
									if (UnityUtility.Random() % 4 == 0) {
										humanData.UseHandItem();
									}
								}
							}
						}
					}
				}
			}
		}
		return true;
	}

	// アイテムなしでの宅配便.
	private bool isCanDeliveryAction {
		// Item-free delivery is allowed for any adult.
		get { return isCanDelivery(WorldData.Tag.Delivery); }
	}

	private bool startDeliveryAction(Zone zone) {
		startDelivery(zone);
		return true;
	}

	/// <summary>
	/// Ends an item-free delivery. Job points are read first so the result panel can show the
	/// values from before it.
	/// </summary>
	public void EndDeliveryAction(ItemData item) {
		if (item.IsExist) {
			EarnedPoints points = humanData.JobPoint;
			int prevLocalPoint = points != null ? points.Local : 0;
			int prevTotalPoint = points != null ? points.Total : 0;

			HumanData.ResultDelivery result = humanData.ItemDelivery(item);
			if (result != null) {
				UpdateHandItem();
				// 釣り大会.
				if (Data.GetHuman.IsAdult && WorldData.SaveData.Today.IsFishingCompetition) {
					// During the fishing competition an adult's score is the largest nonzero fish
					// weight among the delivered items; for weights 0, 3 and 5 it is 5.
					int totalWeight = 0;
					foreach (ItemData fish in result.ListInput) {
						int weight = humanData.GetFishWeight(fish.Id);
						if (weight != 0 && totalWeight < weight) {
							totalWeight = weight;
						}
					}
					// With no weighed fish, nothing is ranked and no panel is shown.
					if (totalWeight != 0) {
						FishingCompetition.FishInfo info = new FishingCompetition.FishInfo(humanData, totalWeight);
						WorldData.Companys.FishCompe.UpdateRank(humanData, totalWeight);
						// 自分は表示する.
						if (IsPlayer) {
							root.AddFishingRankingListPanel(info);
						}
					}
				}
				// それ以外.
				else {
					// 自分は表示する.
					if (IsPlayer) {
						root.AddDeliveryResultPanel(result, prevLocalPoint, prevTotalPoint);
					}
				}
			}
		}
	}

	// 武器鍛錬所.
	private bool startSmithAction() {
		if (IsPlayer) {
			root.AddWeaponFusionPanel();
		} else {
			// NPCs play a smith motion that is finished by EndSmithAction; players open the weapon
			// fusion panel.
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Smith);
		}
		return true;
	}

	public void EndSmithAction() {
 		// The NPC's weapon is powered up when the smith motion ends.
 		humanData.PowerupWeaponNPC();
 	}
 
	// 騎士団トーナメント.
	private bool isCanTournament2Action {
		get {
			// Knights tournament and shooting league entry are open only outside DDCup years.
			if (!WorldData.SaveData.Today.IsDDCupYear) {
				return true;
			}
			return false;
		}
	}

	private bool startTournament2Action() {
		if (isCanTournament2Action && IsPlayer) {
			root.AddTournamentPanel(TournamentPanel.Mode.KnightsChoose);
			return true;
		}
		return false;
	}

	// 射撃リーグ.
	private bool isCanLeagueAction {
		get {
			if (!WorldData.SaveData.Today.IsDDCupYear) {
				return true;
			}
			return false;
		}
	}
	
	private bool startLeagueAction() {
		if (isCanLeagueAction && IsPlayer) {
			root.AddLeaguePanel();
			return true;
		}
		return false;
	}

	private bool startReceipt1Action() {
		if (IsPlayer) {
			// 騎士団のお申込み.
			root.AddKnightReceiptPanel();
			return true;
		} else {
			// An NPC applies only while its view action is ReceiptK and the knights accept the
			// entry.
			if (humanData.ViewAction == ActionData.ActionCode.ReceiptK && WorldData.Companys.Knights.AddChoiceEntry(humanData)) {
				return true;
			}
		}
		return false;
	}

	private bool startReceipt2Action() {
		if (IsPlayer) {
			// 射撃教官のお申込み.
			root.AddGunnerReceiptPanel();
			return true;
		} else {
			if (humanData.ViewAction == ActionData.ActionCode.ReceiptG) {
				// An NPC counts as applied only when adding gave a positive result and it is then
				// listed as a candidate.
				if (WorldData.Companys.Gunners.AddCandidate(humanData) > 0 && WorldData.Companys.Gunners.IsCandidate(humanData)) {
					return true;
				}
			}
		}
		return false;
	}

	// チーズ工房.
	private bool isCanMakeCheeseAction {
		get {
			// The cheese workshop needs the farmer costume.
			if (humanData.IsFarmerCostume) {
				return true;
			}
			return false;
		}
	}
	
	private bool startMakeCheeseAction(Zone zone) {
		if (zone != null) {
			// The cheese, loom, craft, medicine, perfume and kitchen zones all go through
			// exeFusionAction with their place.
			exeFusionAction(FusionPlace.Cheese);
			return true;
		}
		return false;
	}

	public void EndMakeCheeseAction(ItemData item) {
		// Ends like the kitchen; an NPC then sets off on its cheese farm move.
		EndKitchenAction(item);
		if (!IsPlayer) {
			humanData.StartFarmMove("Cheese");
		}
	}

	// チーズ熟成.
	private bool isCanMatureCheeseAction {
		get {
			// 農家の衣装で宅配便と同じ条件.
			if (humanData.IsFarmerCostume) {
				// Maturing cheese needs the farmer costume plus the delivery rule for its tag.
				return isCanDelivery(WorldData.Tag.MatureCheese);
			}
			return false;
		}
	}

	private bool startMatureCheeseAction(Zone zone) {
		startDelivery(zone);
		return true;
	}

	public void EndMatureCheeseAction() {
		endDelivery(WorldData.Tag.MatureCheese);
	}

	// 布織り機.
	private bool isCanLoomAction {
		get {
			if (humanData.IsKnightCostume) {
				return true;
			}
			return false;
		}
	}
	
	private bool startLoomAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Loom);
			return true;
		}
		return false;
	}

	// 革クラフト.
	private bool isCanMakeCraftAction {
		get {
			if (humanData.IsStrikerCostume) {
				return true;
			}
			return false;
		}
	}
	
	private bool startMakeCraftAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Craft);
			return true;
		}
		return false;
	}

	// クリーム工房.
	private bool isCanMakeMedicineAction {
		get {
			if (humanData.IsGunnerCostume) {
				return true;
			}
			return false;
		}
	}
	
	private bool startMakeMedicineAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Medicine);
			return true;
		}
		return false;
	}

	// アイテムを拾うアクションを開始.
	private bool startDropItemAction(ZoneDropItem zone) {
		if (zone != null) {
			// Feed drops can't be picked up here.
			if (zone.Kind == DropData.Kind.Feed) {
				return false;
			}

			// Item 961 is swept rather than picked up: the hand item is cleared and no new item is
			// taken.
			if (zone.ItemId == 961u &&
				WorldData.DropData.Sweeping(humanData, zone.Point)) { 
				// 持ってるアイテム無くす.
				humanData.RemoveHandItem(true);

				// 掃除道具のゴミ.
				// データからゴミを消す.
				RemoveStayZone(zone);
				
				// ゾーンを消す.
				Destroy(zone);
				
				if (IsPlayer) {
					humanData.StartPickupItem();
				}
				// Destroy(zone) removes only the component, so the GameObject is passed to the
				// motion and destroyed in EndDropItemAction.
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.PickupItem, zone.gameObject, ActionData.ActionCode.PickupItem);
				return true;
			}

			if (WorldData.DropData.Pickup(humanData, zone.Point)) {
				// 手持ち交換.
				humanData.RemoveHandItem(true);
				// A normal pickup swaps the hand: the old item is cleared first, then the zone's
				// item is set.
				humanData.SetHandItem(zone.Item, false);
				
				// データからゴミを消す.
				RemoveStayZone(zone);
				
				// ゾーンを消す.
				Destroy(zone);

				if (IsPlayer) {
					humanData.StartPickupItem();
				}
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.PickupItem, zone.gameObject, ActionData.ActionCode.PickupItem);
				return true;
			}
			
			// 溢れている.
			if (IsPlayer && humanData.IsLimitStackItem(zone.ItemId, 1)) {
				// When the pickup fails because the stack is full, only the player sees the alert.
				string text = string.Format(SystemTextExt.GetText(SystemText.ItemLimitHave), zone.Item.Name);
				root.AddAlertPanel(AbstractRoot.AlertType.Normal, text,
					new AlertPanel.ButtonParam(
						SystemTextExt.GetText(SystemText.OK),
						gameObject,
						"alertOKButtonClick",
						true,
						AtlasImage.button_foot_green
					)
				);
			}
		}
		return false;
	}

	// アイテムを拾うアクションが終了.
	public void EndDropItemAction(GameObject zone) {
		// Destroys the zone's GameObject, then plays the sound and re-syncs the hand.
		if (zone != null) {
			// ゾーンを消す.
			Destroy(zone);
		}
		playAnimalSE("se_pickdung");
		UpdateHandItem();
	}

	// 家畜に餌を与えるアクションを開始.
	private bool startFeedAction(ZoneFeed zone) {
		// Works only on an empty feed spot, where zone.Info is null.
		if (zone != null && zone.Info == null) {
			// NPCは餌を持っていたら手に持つ.
			if (!IsPlayer && humanData.CountItem(960u) > 0) {
				// An NPC that owns item 960 takes it in hand.
				humanData.SetHandItem(960u, true);
			}
			// Only item 960 in hand starts the put motion; a player without it picks one in a list
			// limited to that id, and the method still returns true.
			if (humanData.HandItem.Id == 960u) {
				if (IsPlayer) {
					humanData.StartShed();
				}
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.PutItem);
				playAnimalSE("se_wheatput");
			} else {
				if (IsPlayer) {
					root.AddItemSelectListPanel(
						delegate(ItemData i) {
							return (i.Id == 960u);
						},
						feedItemSelected,
						true
					);
				}
			}
			return true;
		}
		return false;
	}

	// 選んだアイテムを使う.
	private void feedItemSelected(ItemData item) {
		// Selection callback; it sets the chosen item in the hand and retries the feed action on
		// the current zone.
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startFeedAction(currentActionZone as ZoneFeed);
		}
	}

	// 家畜に餌を与えるアクションが終了.
	public void EndFeedAction() {
		// Drops the feed at the zone's item point and stores the info, which also marks the spot
		// as filled for startFeedAction.
		ZoneFeed zone = GetStayZone(WorldData.Tag.Feed) as ZoneFeed;
		if (zone != null && zone.Info == null) {
			if (humanData.HandItem.Id == 960u) {
				zone.Info = WorldData.DropData.Drop(humanData, zone.ItemPoint, humanData.HandItem.Id, DropData.Kind.Feed);

				humanData.AddJobPoint(JobPointData.Type.Feed);
				UpdateHandItem();
			}
		}
	}

	// 家畜に草を与える.
	private bool isCanFodderAction {
		get {
			// Fodder needs the farmer costume, no item 960 in the bag, and fewer than 8 feed drops
			// in the area: 7 allows it, 8 does not.
			HumanData human = data.GetHuman;
			if (human != null && human.IsFarmerCostume) {
				if (human.CountItem(960u) == 0) {
					List<DropData.DropInfo> list = WorldData.DropData.FindFeeds(data.NowArea);
					if (list.Count < 8) {
						return true;
					}
				}
			}
			return false;
		}
	}

	private bool startFodderAction(Zone zone) {
		if (zone != null && isCanFodderAction) {
			if (IsPlayer) {
				humanData.StartFodder();
			}
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Fodder);
			playAnimalSE("se_wheatset");
			return true;
		}
		return false;
	}

	public void EndFodderAction() {
		// Ends fodder work by giving the human lada grass.
		humanData.GetLadaGrass();
	}

	// 釣り場.
	private bool startFishingAction(Zone zone) {
		if (zone != null) {
			// Without bait, the player picks some in a list and the method returns false until
			// fishingItemSelected retries; an NPC gets bait set for it.
			if (!humanData.FishingBaitItem.IsExist) {
				if (IsPlayer) {
					root.AddItemSelectListPanel(
						delegate(ItemData i) {
							return (i.Type == ItemType.FishingBait);
						},
						fishingItemSelected,
						true,
						SystemTextExt.GetText(SystemText.TitleFishingBaitSelect),
						null,
						3u
					);
					return false;
				} else {
					humanData.SetBaitNPC();
				}
			}
			if (humanData.FishingBaitItem.IsExist) {
				FishingData fish = new FishingData(humanData);
				if (fish != null) {
					if (IsPlayer) {
						humanData.StartFishingMove();
					}
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.FishingStart, fish, ActionData.ActionCode.Fishing);
					StopWalk();
					RemoveHandItem();
					// The fishing rod is added to the right hand and is removed at the end of
					// EndFishing.
					humanModel.AddRegionModel(AnimalModel.Region.RightHand, ResourceLoad.HandItem("fishing_rod"));
					
					// SE.
					playAnimalSE("se_cast");
					return true;
				}
			}
		}
		return false;
	}

	private void fishingItemSelected(ItemData item) {
		if (item.IsExist) {
			// Selection callback; it stores the bait id and retries the fishing action on the
			// current zone.
			humanData.SetFishingBaitItem(item.Id);
			startFishingAction(currentActionZone);
		}
	}

	public void EndFishing(FishingData fishingData) {
		// No lottery fish means the cast ends with a plain stand.
		MasterFish masterFish = (fishingData != null) ? fishingData.LotteryFish : null;
		if (masterFish != null) {
			FishingData.Result result = fishingData.GetResult();
			if (result == FishingData.Result.Success) {
				// 釣った時.
				humanData.AddItem(humanData.FishingBaitItem.Id, -1);
				// A catch uses up one bait and adds a fishing job point.
				humanData.AddJobPoint(JobPointData.Type.Fishing);

				ItemData itemData = new ItemData(masterFish.ItemId, 1);
				if (itemData.IsExist) {
					// A fish with Hp above 0 gets the rare sound, and the player's action is
					// reset.
					if (masterFish.Hp > 0) {
						playAnimalSE("se_fishrare");

						// レアだったらプレイヤーのアクションをリセット.
						if (IsPlayer) {
							humanData.ResetAction();
						}
					} else {
						playAnimalSE("se_catch");
					}
					// If the stack is full, the fish is dropped at the character's point and the
					// character stands.
					if (!humanData.IsLimitStackItem(itemData.Id, 1)) {
						humanData.AddItem(itemData);

						StartItemGetAction(itemData);
					} else {
						dropItemLimit(itemData);
						StandAnimation();
					}

					// イベントポイント取得.
					if (IsPlayer) {
						// The player earns Count times EventPoint, e.g. 1 × 3 = 3; with no event
						// points, a rare fish triggers a save.
						if (itemData.Count > 0 && itemData.EventPoint > 0) {
							humanData.AddEventPoint(itemData.Count * itemData.EventPoint);
						} else {
							// レアならセーブする.
							if (masterFish.Hp > 0) {
								WorldData.SavePC(false, false);
							}
						}
					}
				} else {
					StandAnimation();
				}
			} else if (result == FishingData.Result.Failed) {
				// 釣れなかった時.
				humanData.AddItem(humanData.FishingBaitItem.Id, -1);
				// A miss also uses up one bait and still adds a job point.
				humanData.AddJobPoint(JobPointData.Type.Fishing);
				
				StandAnimation();

				if (IsPlayer) {
					areaRoot.ShowMicroAlert(SystemTextExt.GetText(SystemText.FishingFailed));
				}
			} else {
				// Any other result hands a player over to the fishing action panel and returns
				// early, keeping the rod; NPCs fall through and lose it.
				if (IsPlayer) {
					root.AddFishingActionPanel(fishingData);
					return;
				}
			}
		} else {
			StandAnimation();
		}
		humanModel.RemoveRegionModel(AnimalModel.Region.RightHand, true);
		fishingData = null;
	}

	// 家の果実の収穫.
	private bool isCanFruitAction {
		get {
			return FruitData.TestGetFruit(humanData);
		}
	}

	private bool startFruitAction(Zone zone) {
		// Fruit picking needs FruitData to allow it. A player not holding item 940 picks a basket
		// in a list and gets false until basketItemSelected retries.
		if (zone != null && isCanFruitAction) {
			// 果物採取可能.
			if (IsPlayer && humanData.HandItemId != 940u) {
				root.AddItemSelectListPanel(
					delegate(ItemData item) {
						return item.Type == ItemType.Basket;
					},
					basketItemSelected,
					true
				);
				return false;
			}
			if (IsPlayer) {
				humanData.StartFruit();
			}
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Fruit);
			
			return true;
		}
		return false;
	}

	// 選んだアイテムを使う.
	private void basketItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startFruitAction(currentActionZone);
		}
	}

	public void EndFruitAction() {
		// NPCは余地はなかったら備蓄する.
		if (FruitData.GetFruit(humanData) && !IsPlayer) {
			// NPC chain: fruit leads to stocking apples; the basket and stock apple ends below
			// continue the loop, each resetting the frozen timer.
			humanData.StartStockApple();
			resetFrozenTimer();
		}
	}

	// 納屋.
	private bool isCanGranaryAction(ZoneGranary zone) {
		if (zone != null) { 
			switch (zone.GetActionType(humanData)) {
			// 小麦の種を取る.
			case ZoneGranary.ActionType.TakeWheatSeed:
				// Taking wheat seed is allowed only while the human lacks item 100.
				return !humanData.IsHaveItem(100u);

			// 小麦の納品.
			case ZoneGranary.ActionType.DeliveryWheat:
				// Delivering wheat follows the delivery rule for the Granary tag.
				return isCanDelivery(WorldData.Tag.Granary);
			}
		}
		return false;
	}

	private bool startGranaryAction(ZoneGranary zone) {
		if (zone != null) {
			// The action type is taken from the zone for this human at the start and again at the
			// end.
			switch (zone.GetActionType(humanData)) {
			case ZoneGranary.ActionType.TakeWheatSeed:
				// 小麦の種を取る.
				if (IsPlayer) {
					humanData.StartGranary();
				}
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Granary);
				RemoveHandItem();
				playAnimalSE("se_pickdung");
				break;

			case ZoneGranary.ActionType.DeliveryWheat:
				// 小麦の納品.
				startDelivery(zone);
				break;
			}
			return true;
		}
		return false;
	}

	public void EndGranaryAction() {
		ZoneGranary zone = GetStayZone(WorldData.Tag.Granary) as ZoneGranary;
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneGranary.ActionType.TakeWheatSeed:
				// 小麦の種を取る.
				humanData.AddItem(100u, 1);
				// One item 100 is added and set in the hand; only farmers get the job point.
				humanData.SetHandItem(100u, true);
				if (humanData.IsFarmer) {
					humanData.AddJobPoint(JobPointData.Type.GetWheatSeed);
				}
				break;

			case ZoneGranary.ActionType.DeliveryWheat:
				// 小麦の納品.
				endDelivery(WorldData.Tag.Granary);
				break;
			}
		}
	}

	// 香水製造所.
	private bool isCanMakePerfumeAction {
		get {
			if (humanData.IsTempleCostume) {
				return true;
			}
			return false;
		}
	}
	
	private bool startMakePerfumeAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Perfume);
			return true;
		}
		return false;
	}

	// 精油製造所.
	private bool isCanExtractPerfumeAction {
		get {
			// 精油工房の衣装で宅配便と同じ条件.
			if (humanData.IsTempleCostume) {
				// Extracting perfume needs the temple costume plus the delivery rule for its tag.
				return isCanDelivery(WorldData.Tag.ExtractPerfume);
			}
			return false;
		}
	}

	private bool startExtractPerfumeAction(Zone zone) {
		// The check is repeated here, and the player's tutorial panel follows startDelivery.
		if (zone != null && isCanExtractPerfumeAction) {
			startDelivery(zone);
			if (IsPlayer) {
				// 精油製造開始を通知.
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.FinishedOil);
			}
			return true;
		}
		return false;
	}

	public void EndExtractPerfumeAction() {
		endDelivery(WorldData.Tag.ExtractPerfume);
	}

	// 料理.
	private bool isCanKitchenAction {
		get {
			// Cooking needs the human to be home.
			return humanData.IsArrivedHome;
		}
	}
	
	private bool startKitchenAction(Zone zone) {
		if (zone != null) {
			exeFusionAction(FusionPlace.Kitchen);
			return true;
		}
		return false;
	}

	private void exeFusionAction(FusionPlace place) {
		// Players choose a recipe in a panel. NPCs cook a random recipe from the ones KitchenData
		// allows; Random.Range with int bounds excludes the upper bound, so the index stays valid.
		if (IsPlayer) {
			root.AddItemFusionListPanel(place);
		} else {
			System.Collections.Generic.List<MasterItemFusion> list = KitchenData.ListOK(place, humanData);
			if (list != null && list.Count > 0) {
				MasterItemFusion fusion = list[UnityEngine.Random.Range(0, list.Count)];
				KitchenData.Cooking(humanData, fusion);
			}
			
		}
	}

	public void EndKitchenAction(ItemData item) {
		// An empty item gives nothing; otherwise it goes into the hand and the player sees the get
		// display.
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			
			// 解禁アイテムをゲットした報告.
			showItemGet(item);
		}
	}

	// 小麦のテーブル.
	private bool startFarmTableAction(ZoneFarmTable zone) {
		if (zone != null) {
			// The action depends on the zone's state for this human. Every non-null zone returns
			// true, even when only a selection list opens.
			switch (zone.GetActionType(humanData)) {
			// 備蓄小麦を取る.
			case ZoneFarmTable.ActionType.TakeWheat:
				if (IsPlayer) {
					humanData.StartFarmTable();
				}
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.FarmTable);
				RemoveHandItem();
				break;

			case ZoneFarmTable.ActionType.DeliveryWheat:
				// Barley 201 is preferred over wheat 200 when an NPC fills its hand.
				const uint WHEAT_ID = 200u;
				const uint BARLLEY_ID = 201u;
				// 小麦を納品.
				if (!IsPlayer) {
					if (humanData.HandItem.IsExist && humanData.HandItem.IsBarley) {
						// 大麦持ち.
					} else {
						if (humanData.IsHaveItem(BARLLEY_ID)) {
							humanData.SetHandItem(BARLLEY_ID, true);
						} else {
							if (humanData.IsHaveItem(WHEAT_ID)) {
								humanData.SetHandItem(WHEAT_ID, true);
							}
						}
					}
				}
				// Only barley in hand starts the delivery motion; otherwise a player chooses
				// barley in a list.
				if (humanData.HandItem.IsExist && humanData.HandItem.IsBarley) {
					if (IsPlayer) {
						humanData.StartFarmTable();
					}
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.FarmTable);
				} else {
					if (IsPlayer) {
						root.AddItemSelectListPanel(
							delegate(ItemData item) {
								return item.IsBarley;
							},
							selectedFarmTableItem,
							true
						);
					}
				}
				break;

			case ZoneFarmTable.ActionType.BuyWheatSeed:
				if (IsPlayer) {
					// Players buy through a panel that calls finishedFarmTableBuyItem; NPCs buy at
					// once and empty the spot.
					root.AddDropItemBuyPanel(zone.Info, finishedFarmTableBuyItem);
				} else {
					WorldData.DropData.BuyWheatSeed(humanData, zone.ItemPoint);
					humanData.SetHandItem(zone.Info.Item, true);
					zone.Info = null;
				}
				break;

			case ZoneFarmTable.ActionType.PutWheatSeed:
				uint wheatId = 100u;

				// NPCは可能なら手持ちを変える.
				if (!IsPlayer && humanData.HandItemId != wheatId && humanData.CountItem(wheatId) > 0) {
					// An NPC switches its hand to item 100 when it owns some.
					humanData.SetHandItem(wheatId, true);
				}
				
				// 種になる手持ち.
				if (humanData.HandItemId == wheatId) {
					if (IsPlayer) {
						humanData.StartFarmTable();
					}
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.FarmTable);
					playAnimalSE("se_pickdung");
				// 種になる手持ち以外.
				} else {
					if (IsPlayer) {
						root.AddItemSelectListPanel(
							delegate(ItemData item) {
								return (item.Id == 100u);
							},
							selectedFarmTableItem,
							true
						);
					}
				}
				break;
			}
			return true;
		}
		return false;
	}

	private void selectedFarmTableItem(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startFarmTableAction(currentActionZone as ZoneFarmTable);
		}
	}

	private void finishedFarmTableBuyItem() {
		// Runs after the player's purchase; it rechecks that the seed is still there before buying
		// and taking it.
		ZoneFarmTable zone = GetStayZone(WorldData.Tag.FarmTable) as ZoneFarmTable;
		if (zone != null && zone.Info != null) {
			WorldData.DropData.BuyWheatSeed(humanData, zone.ItemPoint);
			humanData.SetHandItem(zone.Info.Item, true);
			playSE("se_buy");
			zone.Info = null;
		}
	}

	public void EndFarmTableAction() {
		// Finishes the farm table motion by the action type the zone reports now.
		ZoneFarmTable zone = GetStayZone(WorldData.Tag.FarmTable) as ZoneFarmTable;
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneFarmTable.ActionType.TakeWheat:
				// Taking stores the barley in the hand and empties the spot only when DropData
				// returns it.
				DropData.DropInfo getData = WorldData.DropData.GetBarley(humanData, zone.ItemPoint);
				if (getData != null) {
					humanData.SetHandItem(getData.Item, true);
					zone.Info = null;
				}
				break;

			case ZoneFarmTable.ActionType.DeliveryWheat:
				// Delivering barley or putting seed stores the returned info on the zone and
				// re-syncs the hand.
				zone.Info = WorldData.DropData.StoreBarley(humanData, zone.ItemPoint);
				UpdateHandItem();
				break;

			case ZoneFarmTable.ActionType.BuyWheatSeed:
				break;

			case ZoneFarmTable.ActionType.PutWheatSeed:
				zone.Info = WorldData.DropData.StoreWheatSeed(humanData, zone.ItemPoint);
				UpdateHandItem();
				break;
			}
		}
	}

	// ========================================
	// チェーン店.

	// 露店.
	private bool startBazaarAction(ZoneBazaar zone) {
		if (zone != null) {
			// Like the farm table, every non-null zone returns true.
			switch (zone.GetActionType(humanData)) {
			// アイテムを取る.
			case ZoneBazaar.ActionType.Take:
				// Take claims the item without checking the BuyBazaar result.
				WorldData.DropData.BuyBazaar(humanData, zone.Info.Point);
				humanData.SetHandItem(zone.Info.Item, true);
				zone.Info = null;
				break;

			case ZoneBazaar.ActionType.Buy:
				if (IsPlayer) {
					root.AddDropItemBuyPanel(zone.Info, finishedBazaarBuyItem);
				} else {
					// An NPC takes the item and goes home when the purchase returns above 0;
					// otherwise it starts its bazaar buying flow again.
					if (WorldData.DropData.BuyBazaar(humanData, zone.Info.Point) > 0) {
						humanData.SetHandItem(zone.Info.Item, true);
						zone.Info = null;
						humanData.GoHome();
					} else {
						humanData.StartBuyItemBazaar();
					}
				}
				break;

			case ZoneBazaar.ActionType.Put:
				// Only an item that can be stored at a bazaar starts the sale; otherwise a player
				// chooses one in a list.
				ItemData hand = humanData.HandItem;
				if (hand.IsExist && hand.IsStoreBazaar) {
					if (IsPlayer) {
						humanData.StartSaleBazaar();
					}
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.SaleBazaar);
					playAnimalSE("se_pickdung");
				} else {
					if (IsPlayer) {
						root.AddItemSelectListPanel(
							delegate(ItemData item) {
								return item.IsStoreBazaar;
							},
							selectedBazaarItem,
							false
						);
					}
				}
				break;
			}
			return true;
		}
		return false;
	}

	public void EndSaleBazaarAction() {
		ZoneBazaar zone = GetStayZone(WorldData.Tag.Bazaar) as ZoneBazaar;
		if (zone != null) {
			// The hand item is stored on the stall; the zone and the hand change only when
			// DropData returns info.
			DropData.DropInfo info = WorldData.DropData.StoreBazaar(humanData, zone.ItemPoint, humanData.HandItemId);
			if (info != null) {
				zone.Info = info;
				UpdateHandItem();
			}
		}
	}

	private void selectedBazaarItem(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startBazaarAction(currentActionZone as ZoneBazaar);
		}
	}

	private void finishedBazaarBuyItem() {
		// Runs after the player's purchase; it rechecks that the item is still there.
		ZoneBazaar zone = GetStayZone(WorldData.Tag.Bazaar) as ZoneBazaar;
		if (zone != null	&& zone.Info != null) {
			WorldData.DropData.BuyBazaar(humanData, zone.Info.Point);
			humanData.SetHandItem(zone.Info.Item, true);
			playSE("se_buy");
			zone.Info = null;
		}
	}
	
	// 精錬炉.
	private bool isCanBlastFurnaceAction {
		get {
			// 鍛冶工房の衣装で宅配便と同じ条件.
			if (humanData.IsStrikerCostume) {
				return isCanDelivery(WorldData.Tag.BlastFurnace);
			}
			return false;
		}
	}

	private bool startBlastFurnaceAction(Zone zone) {
		// Needs the striker costume and the delivery rule; here the tutorial panel comes before
		// startDelivery.
		if (isCanBlastFurnaceAction) {
			if (IsPlayer) {
				// 精錬炉使用を通知.
				WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.UseBlastFurnace);
			}
			startDelivery(zone);
			return true;
		}
		return false;
	}

	public void EndBlastFurnaceAction() {
		endDelivery(WorldData.Tag.BlastFurnace);
	}

	// ゴシップ掲示板.
	private bool startBoardAction(WorldData.Tag tag) {
		if (IsPlayer) {
			// Only players open boards. Unknown tags return false before the sound plays.
			switch (tag) {
			// 騎士団の掲示板.
			case WorldData.Tag.Board1:
				root.AddKnightsMenuPanel();
				break;
			// ストライカーの掲示板.
			case WorldData.Tag.Board2:
				root.AddStrikersMenuPanel();
				break;
			// ガンナーの掲示板.
			case WorldData.Tag.Board3:
				root.AddGunnersMenuPanel();
				break;
			// 農家の掲示板.
			case WorldData.Tag.Board4:
				root.AddFarmersMenuPanel();
				break;
				// 学校の掲示板.
			case WorldData.Tag.Board5:
				root.AddSchoolMenuPanel();
				break;
				// 議会の掲示板.
			case WorldData.Tag.Board6:
				root.AddParliamentaryPanel();
				break;
				// ゴシップの掲示板.
			case WorldData.Tag.Board7:
				root.AddGossipMenuPanel();
				break;
			default:
				return false;
			}
			playSE("se_winopen");
			return true;
		}
		return false;
	}

	// 小麦畑の看板.
	private bool startFarmPlateAction() {
		// Only players open the farm plate list; NPCs get false.
		if (IsPlayer) {
			root.AddFarmPlateListPanel();
			return true;
		}
		return false;
	}
	
	// 果物カゴ.
	private bool isCanBasketAction {
		get {
			// The basket check is left to FruitData.
			return FruitData.TestGetBasket(humanData);
		}
	}

	private bool startBasketAction(Zone zone) {
		// The basket motion clears the hand item; EndBasketAction then collects from the basket.
		if (zone != null && isCanBasketAction) {
			if (IsPlayer) {
				humanData.StartBasket();
			}
			humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle);
			RemoveHandItem();
			return true;
		}
		return false;
	}

	public void EndBasketAction() {
		// NPCは余地はなかったら備蓄する.
		if (FruitData.GetBasket(humanData) && !IsPlayer) {
			// Continues the NPC loop into fruit picking.
			humanData.StartFruit();
			resetFrozenTimer();
		}
	}
	
	// 果物備蓄庫.
	private bool isCanStockAppleAction {
		get {
			if (FruitData.IsEnable) {
				return isCanDelivery(WorldData.Tag.StockApple);
			}
			return false;
		}
	}

	private bool startStockAppleAction(Zone zone) {
		if (isCanStockAppleAction) {
			startDelivery(zone);
			return true;
		}
		return false;
	}

	public void EndStockAppleAction() {
		// Ends the delivery; when fruit is enabled, an NPC goes on to the basket.
		endDelivery(WorldData.Tag.StockApple);

		// NPCは余地はなかったら備蓄する.
		if (!IsPlayer && FruitData.IsEnable) {
			humanData.StartBasket();
			resetFrozenTimer();
		}
	}

	// 食事テーブル.
	private bool isCanTableAction(ZoneTable zone) {
		if (zone != null) {
			// Eating needs food on the table that this human may eat, while putting food is always
			// allowed.
			switch (zone.GetActionType(humanData)) {
			case ZoneTable.ActionType.EatFood:
				return (zone.Info != null) && isCanEatTableFood(zone.Info.Item);

			case ZoneTable.ActionType.PutFood:
				return true;
			}
		}
		return false;
	}

	private bool isCanEatTableFood(ItemData item) {
		// Food must exist, be table food and pass this human's item flag test.
		if (item.IsExist && item.IsTableFood && humanData.TestItemFlag(item.Item)) {
			return true;
		}
		return false;
	}

	private bool isDelayDinner {
		get {
			// Dinner waits while the world is paused or the player is in a working motion.
			if (WorldData.IsPauseWorld) {
				return true;
			}
			HumanData player = WorldData.PlayerData;
			if (player != null) {
				return player.IsWorkingMotion;
			}
			return false;
		}
	}

	private void eraseTableFood(ZoneTable zone) {
		// Takes the food off the table into the hand and empties the spot.
		if (zone != null && zone.Info != null) {
			WorldData.DropData.Pickup(humanData, zone.ItemPoint);
			humanData.SetHandItem(zone.Info.Item, true);
			zone.Info = null;
		}
	}

	private IEnumerator beginWaitDinner() {
		// すべて落ち着いて食卓について.
		AreaController ac = AreaController.Instance;
		// Players skip the wait; NPCs wait until isDelayDinner stays false across a 0.5 second
		// pause, and give up if skipping starts.
		if (ac != null) {
			AreaName nowArea = humanData.NowArea;
			// NPCは現場に入るまで待ってから始める.
			if (!IsPlayer) {
				do {
					while (isDelayDinner) {
						if (WorldData.IsSkipping) {
							yield break;
						}
						yield return 0;
					}

					yield return new WaitForSeconds(0.5f);
				} while (isDelayDinner);
			}

			// Dinner starts only if the human is still in the same area, active, home, not on a
			// date and not skipping.
			if (humanData != null && nowArea == humanData.NowArea) {
				// 活動中.
				if (humanData.IsActive) {
					// 帰宅中.
					if (humanData.IsArrivedHome) {
						// デート中は行わない.
						// スキップ中はやらない.
						if (!humanData.IsDate && !WorldData.IsSkipping) {
							// すでに同じ条件で発生していたら発生しない.
							if (WorldData.SaveData.IsEndEatEvent(humanData)) {
								yield break;
							}
							// The eat event is recorded before MakeEvent, so a later call sees
							// IsEndEatEvent and does not start a second dinner.
							WorldData.SaveData.AddEndEatEvent(humanData);
	
							ac.MakeEvent(
								GameSystem.Instance.ScheduleManager.GetPrefabName(ScheduleSystem.EventLabel.Dinner),
								humanData
							);
						}
					}
				}
			}
		}
	}

	private bool startTableAction(ZoneTable zone) {
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneTable.ActionType.EatFood:
				if (IsPlayer) {
					humanData.StartEatFoodTable();
				}
				// The food record is found through the item's EffectValue; with no record, the
				// method breaks out and returns false.
				MasterFood food = Master.GetFoodRecord((uint)zone.Info.Item.EffectValue);
				if (food != null) {
					// 夕ごはんを食べる.
					if (!WorldData.SaveData.IsEndEatEvent(humanData)) {
						// The first meal at home becomes a dinner event: the food goes into the
						// hand and the coroutine waits to start the event.
						if (humanData.IsArrivedHome) {
							AreaController ac = AreaController.Instance;
							if (ac != null) {
								eraseTableFood(zone);
								StartCoroutine(beginWaitDinner());
								return true;
							}
						}
					}
					// Any other meal is eaten seated, with the food's effect and sound.
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.SitDownEat);
					AddEffectToTop(food.EffectName);
					playAnimalSE(food.SE);
					return true;
				}
				break;

			case ZoneTable.ActionType.PutFood:
				if (!isCanEatTableFood(humanData.HandItem)) {
					if (!IsPlayer) {
						// An NPC picks any bag food with a count above 0 that it may eat; a player
						// chooses one in a list.
						ItemData item = humanData.FindBagItem(
							delegate(ItemData i) {
								return 0 < i.Count && isCanEatTableFood(i);
							}
						);
						selectedTableItem(item);
					} else {
						root.AddItemSelectListPanel(isCanEatTableFood, selectedTableItem, true);
					}
				} else {
					// 食べ物出す.
					ItemData item = humanData.HandItem;
					// The hand food is dropped on the table and the hand item is cleared.
					zone.Info = WorldData.DropData.Drop(humanData, zone.ItemPoint, item.Id, DropData.Kind.Food);

					// 手持ちアイテムをなくす.
					RemoveHandItem();
					playAnimalSE("se_foodput");
					
					// NPCはすぐに食べようとする.
					if (!IsPlayer) {
						// An NPC calls startTableAction again right after placing the food on the
						// zone.
						startTableAction(zone);
					}
					return true;
				}
				break;
			}
		}
		return false;
	}

	private void selectedTableItem(ItemData item) {
		// The action is retried only when the chosen item exists and SetHandItem succeeds.
		if (item.IsExist && humanData.SetHandItem(item, true)) {
			startTableAction(currentActionZone as ZoneTable);
		}
	}

	public void EndTableAction() {
		ZoneTable zone = GetStayZone(WorldData.Tag.Table) as ZoneTable;
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			case ZoneTable.ActionType.EatFood:
				// FoodEat must succeed before the zone is emptied. On harvest day in a pub, a
				// thanksgiving dish starts a fortune; other meals show the eat tutorial.
				if (WorldData.DropData.FoodEat(humanData, zone.ItemPoint)) {
					if (AreaData.CurrentAreaType == AreaData.AreaType.Pub && WorldData.SaveData.Today.IsHarvestDay) {
						if (zone.Info.Item.IsThanksGivingDish) {
							zone.StartFortune(humanData, humanData.IsPlayer);
						} else {
							WorldData.TutorialInfo.Panel(humanData, TutorialData.ID.EatFood);
						}
					} else {
						WorldData.TutorialInfo.Panel(humanData, TutorialData.ID.EatFood);
					}
					zone.Info = null;
				}
				// The hand is re-synced whether or not eating succeeded.
				UpdateHandItem();
				break;
			
			case ZoneTable.ActionType.PutFood:
				break;
			}
		}
	}

	// 野菜畑.
	private bool isCanGardenAction(Zone zone) {
		ZoneGarden garden = zone as ZoneGarden;
		// Any ZoneGarden passes this check; the stage checks happen in startGardenAction.
		if (garden != null) {
			return true;
		}
		return false;
	}

	// 園芸の種を探す、見つけたらセットする.
	private bool handSeed(ZoneGarden garden) {
		// Picks a random bag seed that the garden can plant and sets it in the hand; returns false
		// when there is none.
		ItemData[] items = humanData.FindBagItems(delegate(ItemData item) {
			return (item.IsExist && item.Type == ItemType.Seed && item.EffectValue != 0 && garden.IsPlant((uint)item.EffectValue));
		});
		if (items != null && items.Length > 0) {
			humanData.SetHandItem(items[UnityEngine.Random.Range(0, items.Length)], true);
			return true;
		}
		return false;
	}

	// 種セット失敗時の小麦入手処理.
	private void giveSeedWheatNPC() {
		// On day value 24 a wheat NPC gets one item 100; other days it gets a vegetable seed.
		if (WorldData.SaveData.Today.ValueDay == 24) {
			humanData.AddItem(100u, 1, false);
		} else {
			giveSeedVegetableNPC();
		}
	}

	// 種セット失敗時の野菜入手処理.
	private void giveSeedVegetableNPC() {
		// Adds one vegetable seed from the master data when one is found.
		ItemData item = ActionData.ScanMasterSeed(humanData, GardenType.Vegetable, 1);
		if (item.IsExist) {
			humanData.AddItem(item);
		}
	}

	// 種セット失敗時の花入手処理.
	private void giveSeedFlowerNPC() {
		// Adds one flower seed for Garden plots when one is found.
		ItemData item = ActionData.ScanMasterSeed(humanData, GardenType.Garden, 1);
		if (item.IsExist) {
			humanData.AddItem(item);
		}
	}

	private bool startGardenAction(ZoneGarden zone, bool skipConfirm = false) {
		if (zone != null) {
			// Stage None plants, stages 1 to 4 care and stages 5 to 6 harvest; any other stage
			// skips these checks.
			GardenStage stage = zone.CurrentStage;

			// シードセット.
			if (stage == GardenStage.None) {
				// An NPC without a matching seed is given one by the plot type; it lands in the
				// bag, not the hand.
				if (!IsPlayer && !handSeed(zone)) {
					// 種入手して統一.
					switch (zone.Type) {
					// 小麦はたまに野菜.
					case GardenType.Wheat:
					case GardenType.HouseWheat:
						giveSeedWheatNPC();
						break;
					
					// 野菜は野菜.
					case GardenType.Vegetable:
					case GardenType.HouseVegetable:
						giveSeedVegetableNPC();
						break;
					
					// 庭は花.
					case GardenType.Garden:
						giveSeedFlowerNPC();
						break;

					default:
						break;
					}
				}

				// A plantable seed in hand plays the sound; otherwise a player chooses a seed and
				// gets false until seedItemSelected retries.
				if (isPlantGarden(zone)) {
					// SE.
					playAnimalSE("se_plantdo");
				} else {
					if (IsPlayer) {
						root.AddSeedItemListPanel(zone.Type, seedItemSelected);
						return false;
					}
				}
			// 手入れ.
			} else if ((int)stage >= 1 && (int)stage <= 4) {
				// When the plot can't be cared for, a player sees the care alert and an NPC
				// cancels its working motion; both get false.
				if (zone.IsCare) {
					// SE.
					playAnimalSE("se_gardening");
				} else {
					if (IsPlayer) {
						showCareAlert(zone, false);
						return false;
					} else {
						Data.CancelWorkingMotion();
						return false;
					}
				}
			// 収穫.
			} else if ((int)stage >= 5 && (int)stage <= 6) {
				// If the plot has no harvest item, a player confirms removal first, and the Yes
				// handler calls back with skipConfirm true.
				if (!zone.IsExistHarvestItem && !skipConfirm) {
					if (IsPlayer) {
						string text = string.Format(SystemTextExt.GetText(SystemText.HarvestRemoveConfirm), zone.CropName);
						root.AddAlertPanel(AbstractRoot.AlertType.Normal, text,
							new AlertPanel.ButtonParam[] {
								new AlertPanel.ButtonParam(
									SystemTextExt.GetText(SystemText.No),
									gameObject,
									"alertOKButtonClick",
									true,
									AtlasImage.button_foot_green
								),
								new AlertPanel.ButtonParam(
									SystemTextExt.GetText(SystemText.Yes),
									gameObject,
									"harvestRemoveYesButtonClick",
									true,
									AtlasImage.button_foot_green
								)
							}
						);
						return false;
					}
				}

				// Harvest clears the hand item, and the sound depends on the plot type.
				RemoveHandItem();

				// SE.
				switch (zone.Type) {
				// お花.
				case GardenType.AtriumFlower1:
				case GardenType.AtriumFlower2:
					playAnimalSE("se_pickbloom");
					break;

				// 蜂蜜.
				case GardenType.TropicalBee:
					playAnimalSE("se_pickhoney");
					break;

				// 果実.
				case GardenType.TropicalFruit:
					playAnimalSE("se_pickfruit");
					break;

				// 収穫物.
				case GardenType.Wheat:
				case GardenType.Vegetable:
				case GardenType.Garden:
				case GardenType.TropicalFlower:
				case GardenType.HouseWheat:
				case GardenType.HouseVegetable:
					playAnimalSE("se_pick");
					break;
				}
			}

			// デート中でなければ行動を開始.
			if (!humanData.IsDate) {
				// The flow for the plot type starts only when not on a date.
				switch (zone.Type) {
				case GardenType.Wheat: // 小麦.
				case GardenType.HouseWheat:
					humanData.StartWheat();
					break;
				case GardenType.Vegetable: // 野菜.
				case GardenType.HouseVegetable:
					humanData.StartVegetable();
					break;
				case GardenType.Garden: // 庭.
					humanData.StartGarden();
					break;
				case GardenType.TropicalBee: // 蜂の巣.
				case GardenType.TropicalFruit: // 果物畑.
				case GardenType.TropicalFlower: // 花畑.
					humanData.StartTropical();
					break;
				case GardenType.AtriumFlower1: // 白花.
				case GardenType.AtriumFlower2: // 青花.
					humanData.StartAtrium();
					if (IsPlayer) {
						// チュートリアル.
						WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.PickupFlower);
					}
					break;
				}
			}

			// 園芸アクション.
			AnimalData.WorkingMotions action;
			// Fruit and the second atrium flower reach high, the bee plot and the first flower
			// reach middle, and all others crouch.
			switch (zone.Type) {
			// 高い所に手を伸ばす.
			case GardenType.TropicalFruit:
			case GardenType.AtriumFlower2:
				action = AnimalData.WorkingMotions.WorkTop;
				break;

			// 手を伸ばす.
			case GardenType.TropicalBee:
			case GardenType.AtriumFlower1:
				action = AnimalData.WorkingMotions.WorkMiddle;
				break;

			// 小麦や野菜などしゃがんで種を撒いたり収穫物を収穫.
			case GardenType.Wheat:
			case GardenType.Vegetable:
			case GardenType.Garden:
			case GardenType.HouseWheat:
			case GardenType.HouseVegetable:
			default:
				action = AnimalData.WorkingMotions.WorkBottom;
				break;
			}
			humanData.SetWorkingMotion(action);
			return true;
		}
		return false;
	}

	private void seedItemSelected(ItemData item) {
		if (item.IsExist) {
			// Selection callback; it sets the chosen seed in the hand and retries the garden
			// action.
			humanData.SetHandItem(item, true);
			startGardenAction(currentActionZone as ZoneGarden, false);
		}
	}

	private void harvestRemoveYesButtonClick() {
		// Retries the harvest with skipConfirm true so the removal goes ahead.
		playAnimalSE("se_pick");
		startGardenAction(currentActionZone as ZoneGarden, true);
	}

	// 農家アイテムのアチーブメント.
	private bool farmAchievementPC(GardenType gType, AchievementData.Kind aKind) {
		// Returns true only for vegetable and wheat types after marking the achievement. Flower,
		// garden and bee types only update counts at their first harvest or sow and return false.
		if (IsPlayer) {
			switch (gType) {
			case GardenType.Vegetable: // 野菜.
			case GardenType.HouseVegetable:
				// 一番始めの収穫.
				if (aKind == AchievementData.Kind.FirstHarvest) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Harvest, 1);
				}
				// 野菜を作った時.
				WorldData.Achievement.SetComplete(aKind);
				return true;
			
			case GardenType.Wheat: // 小麦.
			case GardenType.HouseWheat:
				// 小麦を作った時.
				WorldData.Achievement.SetComplete(aKind);
				return true;
			
			case GardenType.AtriumFlower1: // 白花.
			case GardenType.AtriumFlower2: // 青花.
				// 一番始めの収穫.
				if (aKind == AchievementData.Kind.FirstHarvest) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.PickFlower, 1);
				}
				break;
			
			case GardenType.Garden: // 庭.
				// 一番始めの播種.
				if (aKind == AchievementData.Kind.FirstSow) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Garden, 1);
				}
				break;
			
			case GardenType.TropicalBee: // 蜂の巣.
				// 一番始めの収穫.
				if (aKind == AchievementData.Kind.FirstHarvest) {
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Honey, 1);
				}
				break;
			
			default:
				break;
			}
		}
		return false;
	}

	public void EndVegetableAction() {
		// Vegetable, wheat, garden, tropical and atrium ends all share endGardenAction.
		endGardenAction();
	}

	public void EndWheatAction() {
		endGardenAction();
	}
	
	public void EndGardenAction() {
		endGardenAction();
	}
	
	public void EndTropicalAction() {
		endGardenAction();
	}

	public void EndAtriumAction() {
		endGardenAction();
	}

	// 1つの畑への園芸アクションが完了.
	private bool endGardenAction() {
		ZoneGarden zone = currentActionZone as ZoneGarden;
		// 自分の畑のときだけ.
		if (zone != null && zone.IsMyGarden(humanData)) {
			// Only the human's own garden is updated, by the stage it has now.
			GardenStage stage = zone.CurrentStage;
			// 種をセットした.
			if (stage == GardenStage.None) {
				if (humanData.HandItem.IsExist) {
					// The name is read before planting, because planting removes the seed and
					// re-syncs the hand.
					string itemName = humanData.HandItem.Name;
					bool success = plantGarden(zone);
					if (success) {
						// 園芸ジョブポイント.
						ActionData.AddGardenJobPoint(humanData, zone.Type);

						if (IsPlayer) {
							// アチーブメント.
							GardenType gType = zone.CropType;
							farmAchievementPC(gType, AchievementData.Kind.FirstSow);

							areaRoot.ShowMicroAlert(string.Format(SystemTextExt.GetText(SystemText.GardenPlant), itemName));
						}
						return true;
					}
				}

				// 手入れした.
			} else if ((int)stage >= 1 && (int)stage <= 4) {
				// A care that succeeds adds the job point, and the player sees a micro alert.
				bool success = careGarden(zone);
				if (success) {
					// 園芸ジョブポイント.
					ActionData.AddGardenJobPoint(humanData, zone.Type);
					
					if (IsPlayer) {
						areaRoot.ShowMicroAlert(SystemTextExt.GetText(SystemText.GardenCareSuccess));
					}
					return true;
				}

				// 収穫した.
			} else if ((int)stage >= 5 && (int)stage <= 6) {
				// A harvest that succeeds adds the job point; harvestGarden has already handled
				// the items.
				bool success = harvestGarden(zone);
				if (success) {
					// 園芸ジョブポイント.
					ActionData.AddGardenJobPoint(humanData, zone.Type);

					return true;
				}
			}
		}
		return false;
	}

	private void showCareAlert(ZoneGarden garden, bool success) {
		// Shows the crop and the remaining days, with a Close button and either a Use button when
		// the grow item is in the bag or a Shop button when it is not.
		if (IsPlayer && garden != null && garden.Data != null) {
			string title = success ? SystemTextExt.GetText(SystemText.GardenCareSuccess) : SystemTextExt.GetText(SystemText.GardenCareOver);
			string text = string.Format(SystemTextExt.GetText(SystemText.GardenCareMessage), garden.CropName, garden.HarvestRemainDays);
			List<AlertPanel.ButtonParam> buttons = new List<AlertPanel.ButtonParam>();
			buttons.Add(
				new AlertPanel.ButtonParam(
					SystemTextExt.GetText(SystemText.Close),
					gameObject,
					"alertOKButtonClick",
					true,
					AtlasImage.button_foot_green
				)
			);
			MasterItem item = garden.GetGrowFarmItem;
			if (item != null) {
				int count = 0;
				ItemData bag = humanData.FindBagItem(item.Id);
				if (bag.IsExist) {
					count = bag.Count;
					buttons.Add(
						new AlertPanel.ButtonParam(
							SystemTextExt.GetText(SystemText.Use),
							gameObject,
							"useGrowFarmItemButtonClick",
							true,
							AtlasImage.button_foot_green
						)
					);
				} else {
					buttons.Add(
						new AlertPanel.ButtonParam(
							SystemTextExt.GetText(SystemText.Shop),
							gameObject,
							"growFarmShopButtonClick",
							true,
							AtlasImage.button_foot_red
						)
					);
				}
				// The count shown is 0 when the grow item is not in the bag.
				text += string.Format(SystemTextExt.GetText(SystemText.GardenCareGrowFarm), item.Name, count);
			}
			root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, buttons.ToArray(), title, true);
		}
	}

	private void useGrowFarmItemButtonClick() {
		useGrowFarmItem();
		playSE("se_ok");
	}

	private void useGrowFarmItem() {
		// Uses one grow item on the player's own plot, forces the harvest and collects it at once.
		ZoneGarden zone = currentActionZone as ZoneGarden;
		// 自分の畑のときだけ.
		if (zone != null && zone.IsMyGarden(humanData)) {
			MasterItem item = zone.GetGrowFarmItem;
			if (item != null) {
				humanData.AddItem(item.Id, -1);
				UpdateHandItem();

				zone.Data.ForceHarvest();
				harvestGarden(zone);
			}
		}
	}

	private void growFarmShopButtonClick() {
		// Opens shop 106 with no extra argument.
		root.AddShopPanel(106, null);
		playSE("se_ok");
	}

	private bool isPlantGarden(ZoneGarden garden) {
		// The seed's EffectValue is the id the garden is asked about.
		if (garden != null) {
			ItemData hand = humanData.HandItem;
			if (hand.IsExist && hand.Type == ItemType.Seed) {
				uint itemId = (uint)hand.EffectValue;
				return garden.IsPlant(itemId);
			}
		}
		return false;
	}
	
	// 畑に植える.
	private bool plantGarden(ZoneGarden garden) {
		// Plants only when the held seed fits the garden; one seed is removed and the hand is
		// re-synced.
		if (garden != null) {
			ItemData hand = humanData.HandItem;
			if (hand.IsExist && hand.Type == ItemType.Seed) {
				uint itemId = (uint)hand.EffectValue;
				if (garden.IsPlant(itemId)) {
					garden.Plant(itemId);
					humanData.AddItem(hand.Id, -1);
					UpdateHandItem();
					return true;
				}
			}
		}
		return false;
	}
	
	// 畑の手入れをする.
	private bool careGarden(ZoneGarden garden) {
		// A successful care adds the garden's fatigue value to this character.
		if (garden != null && garden.Care()) {
			data.AddFatigue(garden.Data.Fatigue);
			return true;
		}
		return false;
	}
	
	// 畑から収穫する.
	private bool harvestGarden(ZoneGarden garden) {
		if (garden != null) {
			// 農家アイテムのアチーブメント用にGardenTypeを先に取っておく.
			GardenType gType = garden.CropType;

			// The crop type is read before Harvest so the achievement sees the type from before
			// the harvest.
			ItemData crop = garden.Harvest(humanData);
			if (crop.IsExist) {
				// If the stack is full, the crop is dropped on the ground; it still counts as a
				// harvest.
				bool isOver = humanData.IsLimitStackItem(crop.Id, 1);
				if (!isOver) {
					humanData.AddItem(crop.Id, crop.Count);
					// 手持ちアイテムに設定する.
					humanData.SetHandItem(crop, true);
					if (IsPlayer) {
						// アチーブメント.
						farmAchievementPC(gType, AchievementData.Kind.FirstHarvest);
						
						// The player earns Count times EventPoint, or a save runs when there are
						// no event points.
						if (crop.Count > 0 && crop.EventPoint > 0) {
							humanData.AddEventPoint(crop.Count * crop.EventPoint);
						} else {
							WorldData.SavePC(false, true);
						}
					}
					
					// Garden plots skip the get motion; other crops play it.
					if (garden.Type != GardenType.Garden) {
						StartItemGetAction(crop);
					}
				} else {
					dropItemLimit(crop);
				}
				return true;
			}
		}
		return false;
	}

	// ご飯が食べられるか.
	public bool IsCanEatLunchAction {
		get {
			// Eating needs the human standing or sitting, holding an item that IsUseItem accepts.
			if (humanData.IsStanding || humanData.IsSitting) { 
				ItemData item = humanData.HandItem;
				if (item.IsExist) {
					return humanData.IsUseItem(item.Item);
				}
			}
			return false;
		}
	}

	// ご飯を食べる.
	public bool StartEatLunchAction() {
		// The motion follows posture, and the food's effect and sound come from the record found
		// through the item's EffectValue.
		if (IsCanEatLunchAction) {
			humanData.StartEatLunch();
			if (humanData.IsStanding) {
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.StandEat);
			} else if (humanData.IsSitting) {
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.SitDownEat);
			}

			// 演出.
			MasterFood food = Master.GetFoodRecord((uint)humanData.HandItem.EffectValue);
			if (food != null) {
				AddEffectToTop(food.EffectName);
				playAnimalSE(food.SE);
			}
			return true;
		}
		return false;
	}

	public void EndEatLunchAction() {
		// The item is read before the check so the same item is eaten and then removed from the
		// bag.
		ItemData item = humanData.HandItem;
		if (IsCanEatLunchAction) {
			humanData.EatItem(item.Item);
			humanData.AddItem(item.Id, -1);

			// StatusUp items skip the eat tutorial; the save after eating runs either way.
			if (item.Type != ItemType.StatusUp) {
				// 食べることのチュートリアル.
				WorldData.TutorialInfo.Panel(humanData, TutorialData.ID.EatFood);
			}

			// 食事効果を使った時.
			WorldData.SavePC(true, true);
		}
		// アイテムを消費したので再セットしておく.
		UpdateHandItem();
	}
	
	// インテリア.
	private bool isCanStarInteriorAction(ZoneInterior zone) {
		// Interior work needs a standing human who has premium or is home; otherwise only the
		// player may pick up its own item spot.
		if (zone != null && humanData != null && humanData.IsStanding) {
			// プレミアムか自宅なら可.
			if (PremiumData.IsPremium || humanData.IsArrivedHome) {
				return true;
			}
			// 自分のアイテムスポットを回収する時.
			if (humanData.IsPlayer && zone.GetActionType(humanData) == ZoneInterior.ActionType.Pickup) {
				return true;
			}
		}
		return false;
	}

	// 家の内装.
	private void interiorItemSelected(ItemData item) {
		if (item.IsExist) {
			humanData.SetHandItem(item, true);
			startInteriorAction(currentActionZone as ZoneInterior);
		}
	}

	private bool startInteriorAction(ZoneInterior zone) {
		// Only players place or collect interior items; a hand item that doesn't match the spot
		// opens a list first.
		if (IsPlayer && zone != null) {
			switch (zone.GetActionType(humanData)) {
			// インテリア配置.
			case ZoneInterior.ActionType.Store:
				if (!zone.IsMatchHandInterior(humanData)) {
					root.AddItemSelectListPanel(
						delegate(ItemData item) {
							return zone.CheckInteriorItemType(item);
						},
						interiorItemSelected,
						true
					);
				} else {
					humanData.StartInterior();
					humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Interior);
					playAnimalSE("se_put");
				}
				return true;
			// インテリア回収.
			case ZoneInterior.ActionType.Pickup:
				humanData.StartInterior();
				humanData.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, ActionData.ActionCode.Interior);
				playAnimalSE("se_pick");
				return true;
			}
		}
		return false;
	}

	public void EndInteriorAction() {
		// Placing stores the hand item on the spot and re-syncs the hand; collecting returns the
		// item to the hand when DropData gives it back.
		ZoneInterior zone = GetStayInteriorZone() as ZoneInterior;
		if (zone != null) {
			switch (zone.GetActionType(humanData)) {
			// インテリア配置.
			case ZoneInterior.ActionType.Store:
				zone.Info = WorldData.DropData.StoreInterior(humanData, zone.ItemPoint);
				UpdateHandItem();
				break;

			// インテリア回収.
			case ZoneInterior.ActionType.Pickup:
				DropData.DropInfo info = WorldData.DropData.PickupInterior(humanData, zone.ItemPoint);
				if (info != null) {
					humanData.SetHandItem(info.Item, true);
					zone.Info = null;
				}
				break;
			}
		}
	}

	// 孵化機.
	private bool isCanIncubatorAction {
		get {
			// PCだけ.
			if (humanData.IsPlayer) {
				return true;
			}
			return false;
		}
	}

	// 広告アイテム属性のアイテムONLY販売.
	private bool isCanAdsAction {
		get {
			// PCだけ.
			if (humanData.IsPlayer) {
				return true;
			}
			return false;
		}
	}
}
