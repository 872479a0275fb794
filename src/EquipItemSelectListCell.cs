/*
 * A cell that shows its equipped mark when its item ID equals the item in the parent panel's
 * SelectedItemInfo. The mark is left as it is when the parent is another panel type or has no
 * SelectedItemInfo.
 */
using UnityEngine;

public class EquipItemSelectListCell : ItemListCell
{
	public GameObject EquippedMark;
	
	override public void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		base.Initialize( parentPanel, item);
		if( EquippedMark != null) {
			var equipItemSelectListPanel = parentPanel as EquipItemSelectListPanel;
			if( equipItemSelectListPanel != null && equipItemSelectListPanel.SelectedItemInfo != null) {
				EquippedMark.SetActive( equipItemSelectListPanel.SelectedItemInfo.Item.Id == item.Id);
			}
		}
	}
}
