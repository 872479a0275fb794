/*
 * One row of the event portal's character list, bound to a save slot; slot 0 is the player's own
 * character and higher slots are swap characters. The detail panel's confirmation and the decision
 * button both end in decisionDelegate. It swaps to the chosen slot when that slot is non-zero,
 * then finishes the parent panel with isQuit false.
 */
using UnityEngine;

/// <summary>
/// 限定イベントポータル操作パネル用セル
/// </summary>
[RequireComponent( typeof( CharacterSlotInfoDrawer ) )]
public class LimitedEventPortalCell : AbstractListCell
{
	private LimitedEventPortalPanel parentPanel;

	private byte slotNo;
	public byte SlotNo
	{
		get { return slotNo; }
	}

	private SaveInfo.SlotPC slotPC;
	private bool isPlayerSlot
	{ get { return slotNo == 0; } }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parentPanel">親パネル</param>
	/// <param name="slotNo">スロットNo</param>
	public void Initialize( LimitedEventPortalPanel parentPanel, byte slotNo )
	{
		this.parentPanel = parentPanel;
		this.slotNo = slotNo;

		// プレイヤーと入替えキャラクターで情報作成方法が違う
		if( slotNo == 0 )
		{
			// The player's entry is built from live player data; other slots are read from the
			// save data.
			slotPC = playerData.CreateSlotPC();
		}
		else
		{
			slotPC = WorldData.SaveData.GetSlotPC( slotNo );
		}

		CharacterSlotInfoDrawer drawer = GetComponent<CharacterSlotInfoDrawer>();
		if( drawer != null )
		{
			drawer.Initialize( slotPC );
		}
	}

	/// <summary>
	/// 詳細ボタン押下
	/// </summary>
	public void DetailButtonClick()
	{
		playSE( "se_ok" );

		// The profile panel gets decisionDelegate, so confirming there behaves the same as the
		// row's own decision button.
		Root.AddCharacterSlotProfilePanel( CharacterSlotProfilePanel.Modes.Normal, slotPC, slotNo, SystemText.EventPortalProfileMessage.GetText(), decisionDelegate );
	}

	/// <summary>
	/// 決定ボタン押下
	/// </summary>
	public void DecisionButtonClick()
	{
		playSE( "se_ok" );

		decisionDelegate( slotNo );
	}

	/// <summary>
	/// 詳細パネル決定
	/// </summary>
	private void decisionDelegate( int slotNo )
	{
		// Slot 0 is already the active character and needs no swap.
		if( slotNo > 0 )
		{
			playerData.SetWrapSlotPC( (byte)slotNo );
		}

		parentPanel.Finish( false );
	}
}
