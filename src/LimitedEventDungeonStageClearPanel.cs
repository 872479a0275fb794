/*
 * Shows the stage-clear screen of a limited event dungeon: how many skips the next stage costs,
 * whether the remaining skips cover that cost, and the clear points. Update watches the remaining
 * skip count and redraws when it changes, so skips bought from the refill list show up at once.
 * The next-stage button opens the refill list when skips are short; otherwise it goes through
 * changeNextStage, which sends a point request. Only a successful request that added points spends
 * the skips and runs the base stage change. The request field also blocks repeat presses and is
 * cleared only when the request fails.
 */
using UnityEngine;


/// <summary>
/// 限定イベントダンジョンステージクリアパネル
/// </summary>
public class LimitedEventDungeonStageClearPanel : DungeonThinkNextStagePanel
{
	public UILabel NextStageLabel;
	public UILabel MessageLabel;
	public UILabel ClearPointLabel;

	/// <summary>
	/// Last remaining skip count that was drawn. Update compares it with the live value to decide
	/// whether to redraw.
	/// </summary>
	private int oldSkipCount = 0;

	private RankingData request;
	
	private int useSkipCount
	{
		get { return controller.DungeonData.UseSkipCount; }
	}

	private int leftSkipCount
	{
		get { return WorldData.GetLeftSkipCount; }
	}

	void Update()
	{
		if ( oldSkipCount != leftSkipCount )
		{
			oldSkipCount = leftSkipCount;
			reflesh();
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="closeDelegate">閉じたときに通知するデリゲート</param>
	public void Initialize( CloseDelegate closeDelegate )
	{
		this.closeDelegate = closeDelegate;
		base.initialize();

		reflesh();
		// Recorded after the redraw so the first Update does not redraw the same count again.
		oldSkipCount = leftSkipCount;

		showNextStageLotteryResult();
	}

	/// <summary>
	/// 表示の更新
	/// </summary>
	private void reflesh()
	{
		if ( MessageLabel != null )
		{
			// The text opens with the default colour code. In the shortage branch a [-] closes
			// that colour before the warning colour opens, and the final [-] closes whichever
			// colour is still open.
			string message = AbstractRoot.DefaultTextColorHex;
			if ( useSkipCount > 0 )
			{
				message += string.Format( SystemText.LimitedEventDungeonUseSkip.GetText(), useSkipCount );
			}
			else
			{
				message += SystemText.LimitedEventDungeonNotUseSkip.GetText();
			}
			message += "\n";

			// 残りがあれば通常メッセージ
			if ( leftSkipCount >= useSkipCount )
			{
				message += SystemText.DungeonStageClearMessage.GetText();
			}
			// 不足していれば足りないメッセージ
			else
			{
				message += "[-]" + AbstractRoot.WarningTextColorHex + SystemText.LimitedEventDungeonSkipShortage.GetText();
			}

			message += "[-]";

			MessageLabel.text = message;
		}
		
		// ボタンメッセージ更新
		if( NextStageLabel != null )
		{
			// The button reads Supplement only while the run is not finished and skips are short;
			// in every other case it reads MoveOn.
			NextStageLabel.text = ( !isFinish && leftSkipCount < useSkipCount ) ? 
				SystemText.Supplement.GetText() :
				SystemText.MoveOn.GetText();
		}

		if ( ClearPointLabel != null )
		{
			ClearPointLabel.text = clearPoint.ToString();
		}
	}

	/// <summary>
	///次のステージへ ボタン押下
	/// </summary>
	public void NextStageButtonClick()
	{
		// A non-null request means one is in flight or has already succeeded, so further presses
		// do nothing.
		if ( request == null )
		{
			// プレミアムドリンクの効果切れだったらアラート
			if ( checkPremiumOut() ) return;

			playSE( "se_ok" );

			if ( showCannotExploreAlert() ) return;

			// スキップ回数に十分あれば次に
			if( leftSkipCount >= useSkipCount )
			{
				// With enough skips, IsKeepMember decides whether the player first gets the
				// keep-item choice or moves on directly.
				if( IsKeepMember )
				{
					// 残り手数が足りているならキープするかどうかの選択肢を出す
					showKeepItemUseAlert();
				}
				else
				{
					changeNextStage();
				}
			}
			// 足りないなら補充の確認へ
			else
			{
				// The model drawer is hidden while the refill list is open and restored by
				// skipListClosed. Any skips bought are picked up by Update.
				Root.AddSkipItemListPanel( skipListClosed );
				setModelDrawerEnabled( false );
			}
		}
	}
	
	/// <summary>
	/// スキップ補充アイテムリストが閉じた
	/// </summary>
	private void skipListClosed()
	{
		setModelDrawerEnabled( true );
	}
	/// <summary>
	/// 次のステージへ
	/// （リクエスト送ってから）
	/// </summary>
	protected override void changeNextStage()
	{
		// Every stage change is routed through the point request. goNextStage calls the base
		// version directly so this override does not loop.
		startRequest();
	}

	/// <summary>
	/// 次のステージへ
	/// </summary>
	private void goNextStage()
	{
		// スキップ回数があれば減らす
		if ( useSkipCount > 0 )
		{
			// Skips are deducted only here, after the server accepted the point request; a failed
			// request costs nothing.
			WorldData.DecSkipCount( useSkipCount );
		}

		base.changeNextStage();
	}


	//----------------------------
	// WebAPIリクエスト
	//----------------------------
	
	/// <summary>
	/// リクエスト開始
	/// </summary>
	private void startRequest()
	{
		if ( request == null )
		{
			// The panel and model drawer are disabled until requestOK or requestNG answers.
			request = RankingData.PointRequest( 0, requestOK, requestNG );
			PanelEnabled = false;
			setModelDrawerEnabled( false );
		}
	}
	/// <summary>
	/// リクエストOK
	/// </summary>
	private void requestOK()
	{
		// ポイント加算していれば
		if ( request != null && request.IsEnableAddPoint() )
		{
			goNextStage();
		}
		// 上限到達していれば
		else
		{
			// When no points were added, the stage does not advance. The alert's OK calls
			// CloseButtonClick, and request stays set, so the next-stage button stays inert.
			Root.AddAlertPanel( AbstractRoot.AlertType.Normal,
								SystemText.LimitedEventSentPoint.GetText(),
								new AlertPanel.ButtonParam[]
								{ new AlertPanel.ButtonParam( SystemText.OK.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green ),
								},
								null, true
								);
		}
	}
	/// <summary>
	/// リクエストNG
	/// </summary>
	private void requestNG()
	{
		// アラート
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal,
							SystemText.CommunicationError.GetText(),
							new AlertPanel.ButtonParam[]
							{ new AlertPanel.ButtonParam( SystemText.OK.GetText(), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green ),
							},
							null, true
			);

		// Clearing the request lets the player press the button again to retry.
		request = null;
	}
	/// <summary>
	/// アラートの「Close」ボタン
	/// </summary>
	protected override void alertOKButtonClick()
	{
		base.alertOKButtonClick();
		// Restores the panel input that startRequest turned off.
		PanelEnabled = true;
	}
}
