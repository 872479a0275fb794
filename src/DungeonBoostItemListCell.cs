/*
 * A boost-item cell that dims itself when its item would not improve on the boost already chosen
 * for that type in the dungeon, and marks the item currently chosen. Full alpha applies when
 * nothing of that type is chosen, or when the chosen one is StatusBoost, ExpBoost or Regenerate
 * with a lower EffectValue. Otherwise the cell drops to half alpha.
 */
using UnityEngine;

public class DungeonBoostItemListCell : ItemListCell
{
	public GameObject UseMark;

	/// <summary>
	/// The cast assumes the parent is a DungeonBoostItemListPanel and throws for any other panel
	/// type.
	/// </summary>
	private DungeonData dungeonData{get{return ((DungeonBoostItemListPanel)parentPanel).Data;} }

	override public void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		base.Initialize( parentPanel, item);
		var selectedUseItem = dungeonData.GetBoostItem( item.Type);
		var isColorWhite = false;
		if( selectedUseItem.IsExist) {
			if( selectedUseItem.Type == ItemType.StatusBoost ||
				selectedUseItem.Type == ItemType.ExpBoost ||
			    selectedUseItem.Type == ItemType.Regenerate) {
				// For example, a chosen value of 10 and a cell value of 20 give full alpha; 20
				// against 10 gives 0.5.
				if( selectedUseItem.EffectValue < item.EffectValue) {
					isColorWhite = true;
				}
			}
		}else{
			isColorWhite = true;
		}
		var enable = isColorWhite ? 1.0f : 0.5f;
		if( ItemInfo.Icon != null) ItemInfo.Icon.alpha = enable;
		// Every child label is dimmed along with the icon, so the whole row fades together.
		var labels = GetComponentsInChildren<UILabel>();
		foreach( var label in labels) {
			label.alpha = enable;
		}

		if( UseMark != null) {
			UseMark.gameObject.SetActive( selectedUseItem.Id == item.Id);
		}
	}
}
