/*
 * Shows where the player can auto-move for a limited event. Initialize pauses map animals, draws
 * the event info, builds cells, and then picks a message that explains blocked movement. Close
 * resumes the animals. createCellList sets showMessage, which Initialize reads right afterwards,
 * so cells must be built before the message is chosen. A PvP event gets a single arena cell;
 * otherwise the event dungeons with IsActiveDate are sorted by difficulty and area. Choosing a
 * cell closes the panel only if auto move starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(LimitedEventInfoDrawer))]
public class LimitedEventAutoMoveListPanel : AbstractListPanel
{
    /// <summary>セルがある時のみ表示するゲームオブジェクト</summary>
    public GameObject ExistCellObject;

    /// <summary>セルがない時のみ表示するゲームオブジェクト</summary>
    public GameObject NoCellObject;

	/// <summary>ランキングボタン</summary>
	public UIButton RankingButton;

    /// <summary>
    /// Set by Initialize and read by createCellList and RankingButtonClick.
    /// </summary>
    private MasterLimitedEvent limitedEvent = null;

    // メッセージ
    [SerializeField] private GameObject MessageObject = null;
    [SerializeField] private UILabel   MessageLabel = null;
    /// <summary>
    /// Becomes true only when createCellList adds at least one cell.
    /// </summary>
    private bool showMessage=false;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize(MasterLimitedEvent limitedEvent)
	{
		// ワールドの更新を止める
		WorldData.PauseAllAnimals( WorldData.PauseMode.Map );
		
		// 共通部分の追加
		addCommonParts(SystemTextExt.GetText(SystemText.LimitedEventAutoMoveTitle), true, true);

        // Cleared before the list is rebuilt, so a previous Initialize cannot leave the message
        // enabled.
        showMessage = false;
        this.limitedEvent = limitedEvent;

        GetComponent<LimitedEventInfoDrawer>().Initialize(limitedEvent);

		// 表示確認
		{
			// With a null event, neither base initialization nor the cell list runs; only the
			// common parts and the info drawer are set up.
			if ( limitedEvent != null ) {
				// 初期化
				base.initialize();

				// セルリストを作成
				createCellList();
				
				if ( RankingButton != null ) {
					// ランキングボタン
					RankingButton.gameObject.SetActive( !(limitedEvent.Type == LimitedEventType.Unknown) );
				}

				// メッセージ表示.
				if ( MessageObject != null ) { MessageObject.SetActive(false); }
				// The first matching case decides the message. The order is: ended PvP event,
				// restraint or death view (baby or critical condition), running PvP (no message),
				// midnight, then a schedule reservation. For example, a running PvP event at
				// midnight shows nothing, because the PvP case comes before midnight.
				if ( showMessage && (MessageObject != null) )
				{
				    HumanData human = WorldData.PlayerData;

				    if ( limitedEvent != null && limitedEvent.IsPvp && !limitedEvent.IsHoldingPeriod ) {
				        MessageObject.SetActive(true);
				        MessageLabel.text = SystemTextExt.GetText( SystemText.LimitedEventFinished );
				    }
				    else if ( WorldData.PlayerData.IsHomeRestraint || WorldData.PlayerData.IsDeadViewPC ) {
				        if ( human.IsHaveBaby ) {
				            MessageObject.SetActive(true);
				            MessageLabel.text = SystemTextExt.GetText( SystemText.BornNoMov );
				        }
				        else if ( human.IsCriticalCondition ) {
				            MessageObject.SetActive(true);
				            MessageLabel.text = SystemTextExt.GetText( SystemText.DailyCriticalNoMove );
				        }
				        else { MessageObject.SetActive(false);
				        }
				    }
				    else if ( limitedEvent != null && limitedEvent.IsPvp ) {
				        MessageObject.SetActive(false);
				    }
					else if( WorldData.SaveData.Today.IsMidNight ) {
				        MessageObject.SetActive(true);
				        MessageLabel.text = SystemTextExt.GetText( SystemText.DungeonCancelNight );
				    }
				    else if ( GameSystem.Instance.ScheduleManager.TestReserve( human ) ) {
				        MessageObject.SetActive(true);
				        MessageLabel.text = SystemTextExt.GetText( SystemText.DungeonCancelEnter );
				    }
				    else { MessageObject.SetActive(false);
                    }
				}
			}
		}
	}

	/// <summary>
	/// パネルを閉じる
	/// </summary>
	public override void Close()
	{
		base.Close();

		// ワールドの更新を再開
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Map );
	}

	/// <summary>セルリストを作成</summary>
	protected override void createCellList()
	{
		// PvP events list only the arena, with the "None" text as their difficulty.
		if (limitedEvent.Type == LimitedEventType.PvP) {
			createCell(AreaName.area_pvp_arena, SystemTextExt.GetText(SystemText.PvpEventAutoMoveDescription), SystemTextExt.GetText(SystemText.None));
			showMessage=true;
		} else {
			List<MasterDungeon> list = Master.Dungeon.FindAll(delegate(MasterDungeon f) { return AreaData.IsEventDungeon( f.Area ) && f.IsActiveDate; });
			if (list != null) {
				list.Sort(dungeonSortFunc);
				foreach (MasterDungeon record in list) {
					createCell ( record.Area, record.Description, record.DifficultyText );
				}
				if ( list.Count > 0 ) {
					showMessage = true;
				}
			}
		}

		// セルの有無で表示するオブジェクトを切り替え
		if( ExistCellObject != null )
		{
			// isExistCell comes from the base list and reflects the cells created above.
			ExistCellObject.SetActive( this.isExistCell );
		}
		if( NoCellObject != null )
		{
			NoCellObject.SetActive( !this.isExistCell );
		}
	}

	/// <summary>ダンジョン情報リストソート用関数</summary>
	private static int dungeonSortFunc(MasterDungeon x, MasterDungeon y) {
		// Sorts by ascending difficulty, then by area enum value. For example, difficulty 2 sorts
		// before 3, and with equal difficulty the smaller area value comes first.
		int diff = x.Difficulty - y.Difficulty;
		if (diff != 0) { return diff; }
		return x.Area - y.Area;
	}

	/// <summary>
	/// セルを作成
	/// </summary>
	private void createCell(AreaName area, string description, string difficultyText) {
		GameObject cellObj = createCell();
		if (cellObj != null) {
			LimitedEventAutoMoveListCell cell = cellObj.GetComponent<LimitedEventAutoMoveListCell>();
			if ( cell != null ) {
				cell.Initialize(this, area, description, difficultyText);
			}
		}
	}


	/// <summary>セルが選択された</summary>
	public void SelectCell(LimitedEventAutoMoveListCell cell) {
		// The panel stays open when StartAutoMove returns false.
		if (playerData.StartAutoMove(cell.Area)) {
			Close();
		}
	}

	/// <summary>ランキングボタンが押された</summary>
	public void RankingButtonClick()
	{
		Root.AddLimitedEventRankingListPanel( limitedEvent );
	}

}
