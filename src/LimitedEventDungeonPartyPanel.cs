/*
 * Party setup panel for limited-quest dungeons. Pressing confirm first sends a RankingData point
 * request. Success calls startDungeon, and failure shows a communication-error alert and clears
 * the request so the player can try again. The start cost is 10 skip tickets per NPC wrap member.
 */
using UnityEngine;

/// <summary>限定クエストダンジョン編成画面</summary>
public class LimitedEventDungeonPartyPanel : DungeonPartyPanel
{
	private const int baseSkipCost = 10;

	private RankingData request = null;

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		// 共通部分の追加
		addCommonParts( SystemTextExt.GetText( SystemText.TitleDungeonPartyMake ), true, true );

		// 基底部分の初期化
		base.initialize();

		// 設定
		currentMode = Mode.Make;
	}

	/// <summary>
	/// 決定ボタン処理はリクエストで分岐して下位クラス側へ
	/// </summary>
	public override void ConfirmStartButtonClick()
	{
		if (isClosed) return;

		startRequest();
	}

	/// <summary>ダンジョン開始に必要なスキップチケットの枚数（０は開始不可）</summary>
	public override int StartDungeonCost{
		get{
			// For example, 2 NPC wrap members give 20. With no selection the cost is 0.
			return (this.selectedMembers != null)?(this.npcWrapMemberCount * baseSkipCost):0;
		}
	}

	private void startRequest(){
		// A request in progress blocks repeated clicks. Only the failure callback clears it; after
		// success it stays set.
		if ( request == null ) {
			request = RankingData.EnablePointRequest( requestOK, requestNG );
		}
	}

	private void requestOK(){
		startDungeon();
	}

	private void requestNG()
	{
		Root.AddAlertPanel( 
			AbstractRoot.AlertType.Normal, 
			SystemTextExt.GetText( SystemText.CommunicationError ),
			new AlertPanel.ButtonParam[]{ 
				new AlertPanel.ButtonParam( SystemTextExt.GetText( SystemText.OK ), gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green )
			},
			null, true );

		request = null;
	}

}
