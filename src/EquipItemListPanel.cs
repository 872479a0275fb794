/*
 * Lists what the player currently has equipped as count-1 entries: costume, each accessory type,
 * fishing bait and move-speed item, in that order. Selection is passed to the owning ItemBagPanel
 * to open the details panel. addMaskCollider is overridden with an empty body, so this panel adds
 * no mask collider.
 */
using System.Collections.Generic;
using UnityEngine;

public class EquipItemListPanel : ItemListPanel
{
	private ItemBagPanel parentPanel;

	public void Initialize(ItemBagPanel parentPanel)
	{
		initialize();
		
		this.parentPanel = parentPanel;
		createCellList();
	}

	protected override void addMaskCollider()
	{

	}

	protected override List<ItemData> getItemList()
	{
		var result = new List<ItemData>();

		uint itemId = this.playerData.CurrentCostumeItemId;
		// An ID of 0 marks an empty slot and is skipped, so the list can be empty.
		if (itemId != 0){
			result.Add(new ItemData(itemId, 1));
		}
		//装備
		foreach( var accessoryType in AccessoryTypeExt.Types) {
			itemId = playerData.GetCurrentAccessory(accessoryType);
			if (itemId != 0) {
				result.Add(new ItemData(itemId, 1));
			}
		}
		itemId = playerData.FishingBaitItemId;
		if( itemId != 0) {
			result.Add(new ItemData(itemId, 1));
		}
		itemId = playerData.MoveSpeedItemId;
		if( itemId != 0) {
			result.Add(new ItemData(itemId, 1));
		}

		return result;
	}

	public override void SelectCell( ItemListCell selectCell)
	{
		base.SelectCell( selectCell);
		parentPanel.OpenEquipItemDetailsPanel( selectCell.Item);
	}
}
