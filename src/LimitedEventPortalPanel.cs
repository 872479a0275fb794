/*
 * Character-select panel shown before entering a limited event. It lists the player and each
 * occupied save slot, shows the event info, and shows a message for dungeon, job or PvP events.
 * The result goes out through FinishDelegate: isQuit false means a cell picked a character, true
 * means the panel was closed or the player was sent out. Initialize can finish at once, or after
 * an alert, when the player is standing in an event dungeon that the current event does not cover.
 */
using UnityEngine;

/// <summary>
/// 限定イベントポータル操作パネル
/// </summary>
[RequireComponent( typeof( LimitedEventInfoDrawer ) )]
public class LimitedEventPortalPanel : AbstractListPanel
{
	public UILabel MessageLabel;

	/// <summary>
	/// 終了デリゲート
	/// </summary>
	public delegate void	FinishDelegate( bool isQuit );
	/// <summary>
	/// Finish calls this and then nulls it, so the caller is notified at most once.
	/// </summary>
	protected FinishDelegate finishDelegate = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( MasterLimitedEvent limitedEvent, FinishDelegate finishDelegate )
	{
		addCommonParts( SystemText.CharacterSelect.GetText(), true, true );

		this.finishDelegate = finishDelegate;

		base.initialize();

		createCellList();
		
		// 情報更新
		LimitedEventInfoDrawer drawer = GetComponent<LimitedEventInfoDrawer>();
		if( drawer != null )
		{
			drawer.Initialize( limitedEvent );
		}

		// メッセージ制御
		if ( MessageLabel != null )
		{
			string message = null;
			if ( limitedEvent != null )
			{
				// Events that are neither dungeon, job nor PvP get a null message, which blanks
				// the label.
				if ( limitedEvent.IsDungeon || limitedEvent.IsJob )
				{
					message = SystemText.EventPortalDungeonMessage.GetText();
				}
				else if( limitedEvent.IsPvp )
				{
					message = SystemText.EventPortalPvpMessage.GetText();
				}
			}

			MessageLabel.text = message;
		}

		// 限定イベントダンジョン内ならイベント終了するのでクローズ
		if ( isExitEventDungeon() )
		{
			Finish( true );
		}
	}

	/// <summary>
	/// Returns true when Initialize should finish straight away. With no event record it returns
	/// true. An active event returns false if the player is in no event dungeon or in the event's
	/// own one. In other cases a player inside a dungeon gets an alert (false, finish deferred to
	/// its OK), and one outside returns true.
	/// </summary>
	private bool isExitEventDungeon()
	{
		bool ret = true;

		// 開催中かどうか
		MasterLimitedEvent limitedEvent = Master.GetLimitedEventRecord();

		// イベント開催中
		if ( limitedEvent != null )
		{
			// 期間内
			if ( limitedEvent.IsActiveDate )
			{
				// キックの対象はイベント中かつ別イベント舞台にいるプレイヤー
				// イベント舞台にいなければキックは起きない
				uint dungeonId = WorldData.EventDungeonId5488;
				// A dungeon id of 0 means the player is not in any event dungeon.
				if ( dungeonId == 0 || dungeonId == limitedEvent.EventId )
				{
					return false;
				}
			}

			// キックの対象はイベント終了かつ舞台にいるプレイヤー
			{
				// イベント舞台にイルかどうか
				if ( WorldData.EventDungeonId5488 != 0 )
				{
					// The alert's OK calls eventDungenExitPvP by name, which finishes with isQuit
					// true.
					Root.AddAlertPanel( AbstractRoot.AlertType.Normal,
										SystemText.ExitEventDungeonByPvP.GetText(),
										new AlertPanel.ButtonParam[]
										{ new AlertPanel.ButtonParam( SystemText.OK.GetText(), gameObject, "eventDungenExitPvP", true, AtlasImage.button_foot_green ),
										},
										null, true
										);
					ret = false;
				}

				// アリーナ開催期間はランク戦の再参加を消去する
				if ( limitedEvent.IsPvp )
				{
					// PvP events clear the stored dungeon id here on every path that passed the
					// early return.
					WorldData.CleanDungeonId5591( false );
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// イベント終了なので舞台から落とす
	/// </summary>
	private void eventDungenExitPvP()
	{
		Finish( true );
	}

	/// <summary>
	/// セル作成
	/// </summary>
	protected override void createCellList()
	{
		// プレイヤーキャラも含む
		for ( int i=0; i<=WorldData.SaveData.LimitSlot; ++i )
		{
			// プレイヤーキャラでなくて空き番だったら表示しない
			if ( i == 0 || !WorldData.SaveData.IsEmptySlot( i ) )
			{
				// The bound is inclusive and slot 0 is always added. For example, LimitSlot 3 with
				// slot 2 empty gives cells for slots 0, 1 and 3.
				createCell( (byte)i );
			}
		}
	}

	/// <summary>
	/// セル作成
	/// </summary>
	private void createCell( byte slotNo )
	{
		GameObject cell = createCell();
		if ( cell != null )
		{
			LimitedEventPortalCell cellCo = cell.GetComponent<LimitedEventPortalCell>();
			if ( cellCo != null )
			{
				cellCo.Initialize( this, slotNo );
			}
		}
	}

	/// <summary>
	/// パネルを閉じるボタン
	/// </summary>
	public override void CloseButtonClick()
	{
		playSE( "se_cancel" );

		Finish( true );
	}

	/// <summary>
	/// 終了
	/// </summary>
	public void Finish( bool isQuit )
	{
		// 終了デリゲートが設定されていたら実行
		if ( finishDelegate != null )
		{
			finishDelegate( isQuit );
			// Nulled before Close so a second Finish does not notify again.
			finishDelegate = null;
		}

		Close();
	}
}
