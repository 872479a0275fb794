/*
 * Keeps an item info display in sync with one equipment slot of the player, chosen by Type. Start
 * draws it once. Update compares the slot's item ID each frame and re-initializes only when that
 * ID changes.
 */
using UnityEngine;

public class EquipItemInfoDrawer : ItemInfoDrawer
{
	public int Type = 0;	// 0:道具 1:餌 2:移動速度

	private HumanData playerData{get{return WorldData.PlayerData;} }
	uint currentItemId = 0;

	private uint equipItemId{get{
			switch( this.Type) {
			case 0:				return playerData.HandItemId;
			case 1:				return playerData.FishingBaitItemId;
			case 2:				return playerData.MoveSpeedItemId;
			}
			// Any other Type value reads as ID 0 here and as ItemData.None below.
			return 0;
		}}

	ItemData equipItem{get{
			switch( Type) {
			case 0:	return this.playerData.HandItem;
			case 1:	return this.playerData.FishingBaitItem;
			case 2:	return this.playerData.MoveSpeedItem;
			}
			return ItemData.None;
		}}

	
	void  Start ()
	{
		reflesh();
	}

	void  Update ()
	{
		// Only IDs are compared, so a change in the count of the same item does not trigger a
		// redraw.
		if( currentItemId != equipItemId ) {
			currentItemId = equipItemId;
			reflesh();
		}
	}

	void reflesh()
	{
		this.Initialize(equipItem);
	}
}
