/*
 * Drives the action menu on the player's name plate. Each frame, while the character is visible,
 * Update refreshes the plate and rebuilds the menu. showEventMenu fills up to four zone buttons
 * from the zones the human stands in and records each button's zone position in zoneIndex. It then
 * shows the near-action buttons whose targets the child PlayerNearCollider reports. The numbered
 * click handlers read zoneIndex back to fetch and run the zone through zoneAction, so they depend
 * on the last showEventMenu pass. Initialize must run first to sort the grid, cache the labels and
 * hide every button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// プレイヤー名札
/// </summary>
public class PlayerNamePlateCell : NamePlateCell
{
	/// <summary>
	/// Holds both the zone buttons and the near-action buttons. Initialize hands it to
	/// NGUIUtility.UIGridCustomSortByNameDesc, and showEventMenu renames the buttons with numbers
	/// before calling Reposition.
	/// </summary>
	[SerializeField]
	public UIGrid EventMenuGrid;

	/// <summary>
	/// Filled on first access through nearCollider and cached from then on; stays null while no
	/// human with a PlayerNearCollider child exists.
	/// </summary>
	private PlayerNearCollider _nearCollider;

	/// <summary>
	/// ターゲットメニュー発動距離
	/// </summary>
	private const float ActiveTargetMenuDistance = 4.0f;

	/// <summary>
	/// ゾーンアクションボタン数
	/// </summary>
	private const int zoneActionButtonMax = 4;

	/// <summary>
	/// ゾーンアクションボタン
	/// </summary>
	[SerializeField]
	public UIButton[] ZoneActionButtons = new UIButton[zoneActionButtonMax];

	/// <summary>
	/// ゾーンアクションラベル
	/// </summary>
	private UILabel[] zoneActionLabels = new UILabel[zoneActionButtonMax];

	/// <summary>
	/// ゾーンアクションタグ
	/// </summary>
	private WorldData.Tag[] zoneActionTags = new WorldData.Tag[zoneActionButtonMax];

	/// <summary>
	/// ゾーンアクション番号
	/// </summary>
	private int[] zoneIndex = new int[zoneActionButtonMax];

	/// <summary>
	/// アクションボタン
	/// </summary>
	[SerializeField]
	public UIButton[] NearActionButtons = new UIButton[EnumUtility.Length<NearActionType>()];

	/// <summary>
	/// アクション種
	/// </summary>
	public enum NearActionType : int
	{
		/// <summary>
		/// The values double as indexes into NearActionButtons, and showEventMenu casts each button
		/// index back to this type, so the array order must follow these values.
		/// </summary>
		Milking = 0,    // 搾乳
		Brushing = 1,   // ブラッシング
		Shearing = 2,   // 刈取り
		Talk = 3,       // 会話
	}

	#region プロパティ
	/// <summary>
	/// 人間データの取得
	/// </summary>
	private HumanData humanData
	{
		get
		{
			return (data != null) ? data.GetHuman : null;
		}
	}

	/// <summary>
	/// プレイヤーの取得
	/// </summary>
	protected Human human
	{
		get
		{
			var humanData = this.humanData;
			// Resolves data, then its human data, then the scene object, returning null at the
			// first missing link.
			return (humanData != null) ? humanData.HumanObject : null;
		}
	}
	#endregion
	
	#region 初期化
	/// <summary>
	/// 更新
	/// </summary>
	private void Update()
	{
		// Skips all per-frame work while the character has no view object or is hidden, so the
		// menu keeps whatever state it had.
		if (data.ViewObject == null || data.IsView == false)
		{
			return;
		}

		updateNamePlate(false);

		showEventMenu();
	}

	/// <summary>
	/// キャラクターデータで初期化
	/// </summary>
	/// <param name="data">キャラクターデータ</param>
	public override void Initialize(AnimalData data)
	{
		base.Initialize(data);

		// Sorting is set up once here; later passes only rename buttons and call Reposition.
		NGUIUtility.UIGridCustomSortByNameDesc(EventMenuGrid);

		// ゾーンアクションラベル取得
		for (int i = 0; i < zoneActionButtonMax; ++i)
		{
			// Each label is looked up once and reused every frame; a null button leaves its label
			// slot null.
			var button = ZoneActionButtons[i];
			if (button != null)
			{
				zoneActionLabels[i] = button.GetComponentInChildren<UILabel>();
			}
		}

		// Starts with every button hidden, so nothing shows before the first Update decides what
		// is visible.
		hideEventMenu();
	}
	#endregion

	#region ボタンの有効判定
	/// <summary>
	/// ボタンが有効か
	/// </summary>
	protected override bool isEnableButtons
	{
		get
		{
			// Adds the world pause check on top of the base conditions, so every click handler
			// here ignores input while the world is paused.
			return	base.isEnableButtons &&
					!WorldData.IsPauseWorld;    // ポーズ処理外
		}
	}
	#endregion
	
	#region イベントメニュー
	/// <summary>
	/// イベントメニュー表示
	/// </summary>
	private void showEventMenu()
	{
		// The menu is hidden when the human is in no zone and has no near target, is getting up,
		// is not manually controlled, or the world is paused.
		if (	(!human.IsStayZone() && !isNearTarget) ||	// どのゾーンにもいないなら非表示
				human.IsStandingAnimation ||				// 起き上がり動作中なら非表示
				!humanData.IsManual ||						// プレイヤーではないなら非表示
				WorldData.IsPauseWorld )					// ポーズ中なら非表示
		{
			hideEventMenu();
			return;
		}

		// Resets every slot of zoneActionTags to Untagged before the zones are scanned.
		initActionTag();

		var count = human.GetZoneCount();
		var tagList = new List<WorldData.Tag>();
		// Walks the stay zones in order. Only zones that pass isActiveZoneAction and carry a tag
		// not yet taken claim a button, so two zones sharing a tag yield one button, for the first
		// of them.
		for (int i = 0; i < count; ++i)
		{
			Zone stayZone = human.GetStayZone(i);
			if (stayZone == null ||
				!isActiveZoneAction(stayZone) ||		// 表示できないアクションならスキップ
				tagList.Contains(stayZone.Tag))			// 重複するアクションならスキップ
			{
				continue;
			}

			// The number of tags accepted so far is the next free button slot, so buttons fill 0,
			// 1, 2, 3 without gaps. Example: zone 0 skipped and zones 1 and 2 accepted give slots
			// 0 and 1, with zoneIndex {1, 2}.
			var n = tagList.Count;
			var button = ZoneActionButtons[n];
			// A zone the human can act in gets its action name and the action_1 sprite. Otherwise
			// the button shows only the zone name with action_2, and clicking it opens the zone
			// description.
			if (human.IsCanZoneAction(stayZone))
			{
				// ゾーンアクションボタンの表示
				zoneActionLabels[n].text = stayZone.GetActionName(humanData);
				button.normalSprite = AtlasImage.action_1.ToString();
			}
			else
			{
				// ゾーン情報ボタンの表示
				zoneActionLabels[n].text = stayZone.ZoneName;
				button.normalSprite = AtlasImage.action_2.ToString();
			}
			// Stores the zone's position in the human's stay list, so the matching
			// ZoneActionButtonNClick fetches the same zone later.
			zoneIndex[n] = i;

			// The numeric name is what the grid sorts by; near-action buttons continue the
			// numbering from btnCnt.
			button.name = n.ToString();

			if (!button.gameObject.activeSelf)
			{
				button.gameObject.SetActive(true);
			}

			tagList.Add(stayZone.Tag);
			// Stops after four accepted zones, the number of zone buttons.
			if (tagList.Count >= zoneActionButtonMax)
			{
				break;
			}
		}
		
		// Starts at the number of zone buttons shown and grows by one for each active near-action
		// button.
		int btnCnt = tagList.Count;

		// ゾーンアクションボタンの非表示
		for (int i = tagList.Count; i < zoneActionButtonMax; ++i)
		{
			// Hides the zone buttons left over beyond the ones filled in this pass.
			var button = ZoneActionButtons[i];
			if (button != null && button.gameObject.activeSelf)
			{
				button.gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < NearActionButtons.Length; ++i)
		{
			var button = NearActionButtons[i];
			if (button != null)
			{
				bool active = false;
				// Near buttons are active only while the collider reports a target, and each type
				// also needs its own target to be set.
				if (isNearTarget)
				{
					switch ((NearActionType)i)
					{
					case NearActionType.Milking:   // 搾乳
						active = (nearCollider.MilkingTarget != null);
						break;
					case NearActionType.Brushing:  // ブラシング
						active = (nearCollider.BrushingTarget != null);
						break;
					case NearActionType.Shearing:  // 刈り取り
						active = (nearCollider.ShearingTarget != null);
						break;
					case NearActionType.Talk:      // 会話
						// Talk goes through the TalkTarget property, which also yields null when
						// no collider is found.
						active = (TalkTarget != null);
						break;
					}
				}

				button.gameObject.SetActive(active);
				if (active)
				{
					// Continues numbering after the zone buttons. Example: two zone buttons and an
					// active Talk button give the Talk button the name 3.
					btnCnt++;

					// グリッド
					button.name = btnCnt.ToString();
				}
			}
		}

		if (btnCnt > 0)
		{
			// Reposition lays the grid out again with the new names and active buttons; when
			// btnCnt is 0 the grid is left untouched.
			EventMenuGrid.gameObject.SetActive(false);
			EventMenuGrid.gameObject.SetActive(true);
			EventMenuGrid.Reposition();
		}
	}

	/// <summary>
	/// イベントメニュー非表示
	/// </summary>
	private void hideEventMenu()
	{
		// Hides every zone and near-action button and leaves zoneIndex as it was.
		for (int i = 0; i < ZoneActionButtons.Length; ++i)
		{
			var button = ZoneActionButtons[i];
			if (button != null)
			{
				button.gameObject.SetActive(false);
			}
		}

		for (int i = 0; i < NearActionButtons.Length; ++i)
		{
			var button = NearActionButtons[i];
			if (button != null)
			{
				button.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// アクションタグ初期化
	/// </summary>
	private void initActionTag()
	{
		for (int i = 0; i < zoneActionTags.Length; ++i)
		{
			zoneActionTags[i] = WorldData.Tag.Untagged;
		}
	}

	/// <summary>
	/// ゾーンタグの存在判定
	/// </summary>
	/// <param name="tag">タグ</param>
	/// <returns>存在有無</returns>
	private bool containsActionTag(WorldData.Tag tag)
	{
		// Linear search that returns true if any slot holds the tag.
		for (int i = 0; i < zoneActionTags.Length; ++i)
		{
			if (zoneActionTags[i] == tag)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 有効なゾーンアクション判定
	/// </summary>
	/// <param name="zone">ゾーン</param>
	/// <returns>有効性</returns>
	private bool isActiveZoneAction(Zone zone)
	{
		if (zone != null)
		{
			var tag = zone.Tag;

			// Exit and entrance zones never get a button, and tags that are not zone tags fall
			// through to false.
			if (WorldData.IsExitTag(tag) ||        // 退出
				WorldData.IsEntranceTag(tag))      // 入場
				return false;

			if (WorldData.IsZoneTag(tag))
			{
				switch (tag)
				{
				// None of these tags gets a button in this menu.
				case WorldData.Tag.Farm:          // 畑
				case WorldData.Tag.Counter:       // カウンター
				case WorldData.Tag.Cabinet:       // 整理棚
				case WorldData.Tag.TavernKitchen: // タバーンキッチン
				case WorldData.Tag.DateSpot:      // デートスポット
				case WorldData.Tag.ImuBed:        // イムベッド
					return false;
				case WorldData.Tag.Chair:         // 椅子
					// Chair and bed are offered only while the human is not already sitting or
					// sleeping and no character occupies the zone.
					return (!humanData.IsSitting && !zone.IsStayCharacter);
				case WorldData.Tag.Bed:           // ベッド
					return (!humanData.IsSleeping && !zone.IsStayCharacter);
				case WorldData.Tag.Table:         // テーブル
					// A table counts only if the zone yields an action name for this human.
					return (zone.GetActionName(humanData) != null);
				case WorldData.Tag.FightGacha:    // ガチャ
					{
						// Gacha is offered only when master data has the item record with this id.
						MasterItem item = Master.GetItemRecord(4810);
						return (item != null);
					}
				case WorldData.Tag.InteriorWall:	// 室内、壁紙
				case WorldData.Tag.InteriorPlant:	// 室内、植物
				case WorldData.Tag.InteriorWindow:	// 室内、窓飾り
				case WorldData.Tag.InteriorMantlepiece:	// 室内、マントルピース
				case WorldData.Tag.InteriorTabletop:	// 室内、天板
					// Interior and drop-item zones need the human to be standing.
					return humanData.IsStanding;
				case WorldData.Tag.DropItem:
					return humanData.IsStanding;
				default:
					// Any other zone tag is allowed.
					return true;
				}
			}
		}
		return false;
	}
	#endregion

	#region ゾーンアクション
	/// <summary>
	/// ゾーンアクション
	/// </summary>
	/// <param name="zone">ゾーン</param>
	private void zoneAction(Zone zone)
	{
		if (zone != null)
		{
			// The check from drawing time is repeated at click time. If the action is no longer
			// possible, the description alert is shown instead.
			if (human.IsCanZoneAction(zone))
			{
				// メニューパネルへ遷移
				human.ZoneAction(zone);
			}
			else
			{
				// ゾーン情報ボタン
				string description = zone.Description;
				var option = zone.Option;
				// Without a description nothing happens. The alert always has a close button, plus
				// a shop button when the zone option is exactly "Charges".
				if (!string.IsNullOrEmpty(description))
				{
					var list = new List<AlertPanel.ButtonParam>();
					list.Add(new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
					if (option != null && option.Equals("Charges"))
					{
						list.Add(new AlertPanel.ButtonParam(SystemText.Shop.GetText(), gameObject, "helpChargesButtonClick", true, AtlasImage.button_foot_red));
					}
					Root.AddAlertPanel(AbstractRoot.AlertType.Normal, description, list.ToArray(), zone.ZoneName);
					playSE("se_help");
				}
			}
		}
	}

	/// <summary>
	/// ショップへ飛ぶボタンクリック
	/// </summary>
	private void helpChargesButtonClick()
	{
		// Reached by name from the shop button that zoneAction adds to the alert.
		playSE("se_ok");
		Root.AddShopPanel(100);
	}

	/// <summary>
	/// ゾーンアクションボタン１クリック
	/// </summary>
	public void ZoneActionButton1Click()
	{
		if (isEnableButtons)
		{
			// Slot 0 maps to the zone position stored by the last showEventMenu pass, and the zone
			// is fetched again from the human at click time.
			var index = zoneIndex[0];
			if (index >= 0)
			{
				zoneAction(human.GetStayZone(index));
			}
		}
	}

	/// <summary>
	/// ゾーンアクションボタン２クリック
	/// </summary>
	public void ZoneActionButton2Click()
	{
		if (isEnableButtons)
		{
			// Same as button 1, for slot 1.
			var index = zoneIndex[1];
			if (index >= 0)
			{
				zoneAction(human.GetStayZone(index));
			}
		}
	}

	/// <summary>
	/// ゾーンアクションボタン３クリック
	/// </summary>
	public void ZoneActionButton3Click()
	{
		if (isEnableButtons)
		{
			// Same as button 1, for slot 2.
			var index = zoneIndex[2];
			if (index >= 0)
			{
				zoneAction(human.GetStayZone(index));
			}
		}
	}

	/// <summary>
	/// ゾーンアクションボタン４クリック
	/// </summary>
	public void ZoneActionButton4Click()
	{
		if (isEnableButtons)
		{
			// Same as button 1, for slot 3.
			var index = zoneIndex[3];
			if (index >= 0)
			{
				zoneAction(human.GetStayZone(index));
			}
		}
	}
	#endregion

	#region 近くアクション
	/// <summary>
	/// 近くあるものの探知判定
	/// </summary>
	private PlayerNearCollider nearCollider
	{
		get
		{
			// Searched under the human's object on first use and cached; while nothing is found,
			// every access searches again.
			if (_nearCollider == null && human != null)
			{
				_nearCollider = human.gameObject.GetComponentInChildren<PlayerNearCollider>();
			}
			return _nearCollider;
		}
	}

	/// <summary>
	/// 近くあるものの探知判定
	/// </summary>
	private bool isNearTarget
	{
		get
		{
			// False while no collider is found.
			return (nearCollider != null) ? nearCollider.IsTarget : false;
		}
	}

	/// <summary>
	/// 近くにいる会話対象
	/// </summary>
	public Animal TalkTarget
	{
		get
		{
			return (nearCollider != null) ? nearCollider.TalkTarget : null;
		}
	}

	/// <summary>
	/// 会話して喜ぶボタン
	/// </summary>
	public void TalkButtonClick()
	{
		if (isEnableButtons)
		{
			var target = TalkTarget;
			if (target != null)
			{
				// Opens the talk panel between the world's player data and the target's data.
				areaRoot.AddTalkPanel(WorldData.PlayerData, target.Data);
			}
		}
	}

	/// <summary>
	/// 近くにいる刈り取り対象
	/// </summary>
	public void ShearingButtonClick()
	{
		if (isEnableButtons)
		{
			// The target is read at click time, so it can differ from when the button was drawn; a
			// null target does nothing.
			var target = nearCollider.ShearingTarget;
			if (target != null && human.StartShearing(target))
			{
			}
		}
	}

	/// <summary>
	/// 近くにいるブラッシング対象
	/// </summary>
	public void BrushingButtonClick()
	{
		if (isEnableButtons)
		{
			// Like shearing, the target is read at click time and a null target does nothing.
			var target = nearCollider.BrushingTarget;
			if (target != null)
			{
				human.StartBrushing(target);
			}
		}
	}

	/// <summary>
	/// 近くにいる搾乳対象
	/// </summary>
	public void MilkingButtonClick()
	{
		if (isEnableButtons)
		{
			// Like shearing, the target is read at click time and a null target does nothing.
			var target = nearCollider.MilkingTarget;
			if (target != null)
			{
				human.StartMilking(target);
			}
		}
	}
	#endregion
}
