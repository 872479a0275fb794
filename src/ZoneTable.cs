/*
 * Decides what a seated human may do at a table and runs the fortune flow tied to food placed
 * there. The action depends on being home or in the pub, sitting, and whether initialize found a
 * food drop at this point. StartFortune draws a fortune and keeps it on both the zone and the
 * human. It then either shows a player alert whose OK button ends the fortune later, or ends it at
 * once; endFortune grants any item and clears the fortune.
 */
using UnityEngine;

/// <summary> テーブル操作のゾーン </summary>
public class ZoneTable : Zone
{
	public enum ActionType
	{
		None,
		EatFood,
		PutFood,
	}

	/// <summary>
	/// Kept between StartFortune and endFortune so the argument-less OK-button callback can still
	/// reach the drawn fortune.
	/// </summary>
	private MasterFortune currentFortune;	/// <summary> 今回のおみくじ </summary>

	/// <summary> アイテムマーカーひとつめ </summary>
	protected override Transform itemMarker{ get { return transform.Find( "1" ); } }

	/// <summary> アクションのタイプを取得 </summary>	
	public ActionType GetActionType( HumanData humanData )
	{
		// Example: seated in the pub with food on the table gives EatFood, with an empty table
		// PutFood, and standing gives None.
		if( humanData.IsArrivedHome || AreaData.CurrentAreaType == AreaData.AreaType.Pub ) {
			if( Info != null ) {
				if( humanData.IsSitting == true ) {
					return ActionType.EatFood;
				}
			} else {
				if( humanData.IsSitting == true ) {
					return ActionType.PutFood;
				}
			}
		}
		return ActionType.None;
	}
	/// <summary> アクション名を取得 </summary>	
	public override string GetActionName( HumanData humanData )
	{
		switch( GetActionType( humanData ) ) {
			case ActionType.EatFood:
				return SystemText.ActionEatFood.GetText();
			case ActionType.PutFood:
				return SystemText.ActionPutFood.GetText();
			default:
				return null;
		}
	}
	/// <summary> おみくじ開始 </summary>
	public void StartFortune( HumanData humanData, bool isPlayerPanel )
	{
		if( Info != null ) {
			MasterFortune fortune = humanData.IsAdult ? Master.GetRandomAdult() : Master.GetRandomChild();
			if( fortune != null ) {
				currentFortune = fortune;
				humanData.CurrentFortune = fortune;

				if( isPlayerPanel == true ) {
					string message = string.Format( SystemText.FortuneMessage.GetText(), Info.Item.Name, fortune.Message );
					// The button calls fortuneOkButtonClick on this object by name, so renaming
					// that method breaks the callback.
					root.AddAlertPanel( AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam( SystemText.OK.GetText() , gameObject, "fortuneOkButtonClick", true, AtlasImage.button_foot_green ), null, true );
				} else {
					endFortune( humanData, false );
				}
			}
		}
	}
	/// <summary> おみくじのOKボタンが押された </summary>
	private void fortuneOkButtonClick()
	{
		GameSystem.Instance.AudioManager.PlaySE( "se_ok" );
		endFortune( WorldData.PlayerData, true );
	}
	/// <summary> おみくじ終了 </summary>
	private void endFortune( HumanData humanData, bool isPlayerPanel )
	{
		if( currentFortune != null ) {
			if( currentFortune.ItemId != 0 ) {
				humanData.AddItem( currentFortune.ItemId, 1, false );
				if( isPlayerPanel == true ) {
					root.AddItemGetPanel( currentFortune.ItemId, ArticleType.Item, 1, null );
				}
			}
			// Clearing it makes a repeated call do nothing, so one draw grants its item only once.
			currentFortune = null;
		}
	}

	/// <summary> 初期化 </summary>
	protected override void initialize()
	{
		base.initialize();

		Info = WorldData.DropData.Find( ItemPoint, DropData.Kind.Food );
	}
}
