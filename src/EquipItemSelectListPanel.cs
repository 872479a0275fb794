/*
 * A selection list for one equipment slot that shows the chosen item in SelectedItemInfo and works
 * as a toggle. Picking the item already shown, or pressing the info button, clears the choice to
 * ItemData.None. For hand items each change is applied to the player at once, and the cells are
 * rebuilt after every selection so the equipped mark moves.
 */
using UnityEngine;

public class EquipItemSelectListPanel : ItemSelectListPanel
{
	public UILabel	EquipItemLabel;
	public ItemInfoDrawer	SelectedItemInfo;
	private bool isHandItem = false;

	public void Initialize(System.Predicate<ItemData> match, string title, string message, string equipItem, bool   isHandItem, uint shopNo, ItemData defaultItem, UseDelegate   useDelegate = null, CloseDelegate closeDelegate = null)
	{
		this.isHandItem = isHandItem;

		if( this.EquipItemLabel != null) {
			this.EquipItemLabel.text = equipItem;
		}
		if( this.SelectedItemInfo != null) {
			SelectedItemInfo.Initialize( defaultItem);
		}

		Initialize( match, useDelegate, false, title, message, shopNo, closeDelegate);
		// toUseItem is set after the base Initialize, so it holds the default item once setup
		// finishes.
		toUseItem = defaultItem;
	}

	override public void SelectCell( ItemListCell selectCell)
	{
		var selectItem = selectCell != null ? selectCell.Item : ItemData.None;
		if( this.SelectedItemInfo != null) {
			// For example, with item 12 shown, clicking item 12 again selects None, which unequips
			// it.
			if( SelectedItemInfo.Item.IsExist && SelectedItemInfo.Item.Id == selectItem.Id) {
				selectItem = ItemData.None;
			}
			toUseItem = selectItem;
			SelectedItemInfo.Initialize( selectItem);
		}
		if( isHandItem) {
			if( selectItem.IsExist) {
				playerData.SetHandItem( selectItem, true);
			}else{
				playerData.RemoveHandItem( true);
			}
		}
		RefleshCellList();
	}

	public void SelectedItemInfoButtonClick()
	{
		playSE("se_cancel");
		SelectCell( null);
	}

	public override void CloseButtonClick()
	{
		// Closing is ignored while HttpSystem reports the network as unreachable.
		if ( !HttpSystem.IsReachable )
		{
			return;
		}
		base.CloseButtonClick();
	}
}
