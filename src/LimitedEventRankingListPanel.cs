/*
 * Shows a limited event's ranking. The title and period text depend on whether the event is still
 * holding. A header shows the player's name, rank and points, and a list of rows comes either from
 * the top or from around the player, chosen by a two-item pull-down. Initialize draws the header
 * with no data, then ViewRequest fetches it; rankRequestOK redraws the header and list. Animals
 * are paused for the panel's lifetime and resumed in Close. The reward button appears only when
 * the data reports a reward, and receiving it replaces rankingData.
 */
using UnityEngine;

/// <summary>
/// 限定イベントランキング一覧
/// </summary>
public class LimitedEventRankingListPanel : AbstractListPanel
{
	public UILabel TitleLabel;

	public UILabel HoldingPeriodLabel;

	public UIButton ReceiptButton;

	public UILabel NameLabel;

	public UILabel RankLabel;

	public UILabel PointLabel;

	private MasterLimitedEvent		limitedEvent;

	private bool isHoldingPeriod
	{
		get { return limitedEvent != null && limitedEvent.IsHoldingPeriod; }
	}
	
	private RankingData rankingData;

	private string playerNickname
	{
		// Index 0 holds the player's own entry; list rows use indices 1 to count.
		get{ return rankingData != null ? rankingData.GetNickname( 0 ) : null; }
	}
	private uint playerPoint
	{
		get{ return rankingData != null ? rankingData.GetPoint( 0 ) : 0; }
	}
	
	public uint PlayerRank
	{
		get{ return rankingData != null ? rankingData.GetRank( 0 ) : 0; }
	}
	
	public UIPopupList RankPullDown;

	protected enum RankPullDownCategory
	{
		UpperLevel,
		Myself
	}
	/// <summary>
	/// Which list the pull-down selects. updateRankPullDownValue sets it and createCellList reads
	/// it.
	/// </summary>
	protected RankPullDownCategory	rankPullDownValue = RankPullDownCategory.UpperLevel;
	protected static string getRankPullDownText( RankPullDownCategory category )
	{
		switch( category )
		{
		case RankPullDownCategory.UpperLevel:
			return SystemText.RankingUpperLevel.GetText();
		case RankPullDownCategory.Myself:
			return SystemText.RankingMyself.GetText();
		}

		// Reached only for a value outside the enum; it falls back to the top-ranking text.
		return SystemText.RankingUpperLevel.GetText();
	}

	/// <summary>
	/// The first value-change notification is expected from the value set in
	/// initializeRankPullDown. It is swallowed so set-up neither rebuilds the list nor plays the
	/// input sound.
	/// </summary>
	private bool isFirstValueChangeRankPullDown = true;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( MasterLimitedEvent limitedEvent )
	{
		this.limitedEvent = limitedEvent;

		WorldData.PauseAllAnimals( WorldData.PauseMode.Ranking );

		// 共通パーツ
		addCommonParts( SystemText.LimitedEventRankingListTitle.GetText(), true, true );

		// リストが0件の時のメッセージ
		setNoCellLabelText( SystemText.RankingNoCell.GetText() );

		base.initialize();

		// ランキング上段プルダウン初期化
		initializeRankPullDown();

		// isHoldingPeriod is true only with a non-null event, so the period branch below can read
		// limitedEvent.PeriodDate.
		bool isHolding = isHoldingPeriod;
		
		// 開催中ランキングタイトル
		if ( TitleLabel != null )
		{
			TitleLabel.text = isHolding ? SystemText.LimitedEventNowRanking.GetText() : SystemText.LimitedEventFinalRanking.GetText();
		}

		// ランキング期間
		if ( HoldingPeriodLabel != null )
		{
			if ( isHolding )
			{
				string endDateTime = limitedEvent.PeriodDate;
				HoldingPeriodLabel.text = string.Format( SystemText.LimitedEventRankingHoldingPeriod.GetText(), GameSystem.ChangeFormatDateStringJST2EST( endDateTime ) );
			}
			else
			{
				HoldingPeriodLabel.text = SystemText.LimitedEventFinished.GetText();
			}
		}

		// rankingData is still null here, so the labels are blanked and the reward button hidden
		// until the view request answers.
		refleshPlayerInfo();

		// 通信して情報更新
		rankingData = RankingData.ViewRequest( rankRequestOK, requestNG );
	}
	/// <summary>
	/// プレイヤー情報表示更新
	/// </summary>
	private void refleshPlayerInfo() 
	{
		if ( NameLabel != null )
		{
			NameLabel.text = playerNickname;
		}
		if ( RankLabel != null )
		{
			string rank = null;
			if ( rankingData != null )
			{
				uint playerRank = PlayerRank;
				// A rank of 0 is shown as outside the ranking instead of as a number.
				if ( playerRank > 0 )
				{
					rank = string.Format( SystemText.RankFormat.GetText(), playerRank );
				}
				else
				{
					rank = SystemText.RankingOutside.GetText();
				}
			}

			RankLabel.text =  rank;
		}
		if ( PointLabel != null )
		{
			string point = rankingData != null ? string.Format( SystemText.PointFormat.GetText(), playerPoint ) : null; 

			PointLabel.text = point;
		}

		// 報酬受取ボタン表示制御
		if( ReceiptButton != null )
		{
			// The reward button is rechecked on each redraw, so it hides again after
			// receiveRequestOK redraws with the new data.
			bool isActive = ( rankingData != null && rankingData.IsReward() );
			ReceiptButton.gameObject.SetActive( isActive );
		}
	}

	/// <summary>
	/// 通信成功
	/// </summary>
	private void rankRequestOK()
	{
        refleshPlayerInfo();
        RefleshCellList();
	}

	/// <summary>
	/// 通信失敗
	/// </summary>
	private void requestNG()
	{
		// The failure alert's OK calls CloseButtonClick, so a failed request closes the whole
		// panel.
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal,
							SystemText.CommunicationError.GetText(),
							new AlertPanel.ButtonParam[]
							{ new AlertPanel.ButtonParam( SystemText.OK.GetText(), gameObject, "CloseButtonClick", true, AtlasImage.button_foot_green ),
							},
							null, true
							);
	}

	/// <summary>
	/// セル作成
	/// </summary>
	protected override void createCellList()
	{
		// Before data arrives no rows are built and the no-cell label is left as it was.
		if ( rankingData != null )
		{
			RankPullDownCategory category = rankPullDownValue;

			bool isMine = false;
			if ( category == RankPullDownCategory.Myself )
			{
				isMine = true;
			}

			// The Myself choice asks for the rows around the player instead of the top rows.
			int count = rankingData.GetCountTop10( isMine );
			// Rows are 1-based because index 0 is the player's own entry.
			for ( int index=1; index<=count; ++index )
			{
				GameObject cell = createCell();
				if ( cell != null )
				{
					LimitedEventRankingListCell cellCo = cell.GetComponent<LimitedEventRankingListCell>();
					if ( cellCo != null )
					{
						string name = rankingData.GetNickname( index, isMine );
						uint rank = rankingData.GetRank( index, isMine );
						uint point = rankingData.GetPoint( index, isMine );
						cellCo.Initialize( this, name, rank, point );
					}
				}
			}

			updateNoCellLabel();
		}
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	public override void Close()
	{
		// Pairs with PauseAllAnimals in Initialize; any path that closes the panel resumes them.
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Ranking );

		base.Close();
	}

	/// <summary>
	/// セル選択
	/// </summary>
	public void SelectCell( LimitedEventRankingListCell cell )
	{
		
	}

	/// <summary>
	/// 報酬受取ボタン押下
	/// </summary>
	public void ReceiptButtonClick()
	{
		if( rankingData != null && rankingData.IsReward() )
		{
            playSE("se_ok");
			
			// 通信して情報更新
			rankingData = RankingData.ReceiveRequest( receiveRequestOK, requestNG );
		}
	}
	/// <summary>
	/// 報酬受取成功
	/// </summary>
	private void receiveRequestOK()
	{
		Root.AddAlertPanel( AbstractRoot.AlertType.Normal,
							SystemText.LimitedEventRewardReceive.GetText(),
							new AlertPanel.ButtonParam[]
							{ new AlertPanel.ButtonParam( SystemText.OK.GetText(), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green ),
							},
							null, true
							);

		refleshPlayerInfo();
	}

	//-------------------------------------
	// ランキングプルダウン
	//-------------------------------------

	/// <summary>
	/// ランキングプルダウン初期化
	/// </summary>
	protected void initializeRankPullDown()
	{
		if ( RankPullDown != null )
		{
			RankPullDown.Clear();

			// Items are added in enum order, so items[0] is UpperLevel and becomes the initial
			// value.
			foreach( RankPullDownCategory itemCategory in System.Enum.GetValues( typeof( RankPullDownCategory ) ) )
			{
				string text = getRankPullDownText( itemCategory );

				RankPullDown.AddItem( text );
			}

			RankPullDown.value = RankPullDown.items[0];

			updateRankPullDownValue();
		}
	}
	/// <summary>
	/// ランキングプルダウン更新
	/// </summary>
	protected void updateRankPullDownValue()
	{
		// UpperLevel is the default whenever the pull-down is missing, empty or shows unmatched
		// text.
		rankPullDownValue = RankPullDownCategory.UpperLevel;

		if ( RankPullDown != null )
		{
			if ( RankPullDown.value != null )
			{
				string text = RankPullDown.value;

				foreach( RankPullDownCategory itemCategory in System.Enum.GetValues( typeof( RankPullDownCategory ) ) )
				{
					// The category is matched by comparing the displayed localized text, not an
					// index.
					if ( text.Equals( getRankPullDownText( itemCategory ) ) )
					{
						rankPullDownValue = itemCategory;
						break;
					}
				}
			}
		}
	}
	/// <summary>
	/// ランキングプルダウン更新
	/// </summary>
	public void OnValueChangeRankPullDown()
	{
		if ( isFirstValueChangeRankPullDown )
		{
			isFirstValueChangeRankPullDown = false;
		}
		else
		{
			updateRankPullDownValue();

			RefleshCellList();
		
			playSE("se_input");
		}
	}

	/// <summary>
	/// ランキングプルダウンを押した
	/// </summary>
	public void RankPullDownButtonClick()
	{
		playSE("se_node");
	}
}
