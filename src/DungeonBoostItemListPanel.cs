/*
 * Lists the boost items in the bag for the player's current dungeon party, excluding Regenerate,
 * sorted by type and then by effect. Selecting an item with a count above zero either opens a use
 * confirmation, if it beats the boost already set for that type, or shows an already-used alert.
 * Confirming asks DungeonController to apply the item and closes the panel. Animals pause in the
 * Etc mode on Initialize and resume on Close.
 */
using UnityEngine;
using System.Collections.Generic;

public class DungeonBoostItemListPanel :ItemListPanel{

	private DungeonData dungeonData;
	/// <summary>
	/// The party is looked up by the player's animal id and cached once found. If none is found the
	/// result stays null and the lookup repeats on the next read.
	/// </summary>
	public DungeonData Data{
		get{ 
			if( dungeonData == null) {
				var dungeonPartyData = WorldData.DungeonPartys.Find( WorldData.PlayerData.AnimalId);
				if( dungeonPartyData != null) {
					dungeonData = dungeonPartyData.Data;
				}		
			}
			return dungeonData;
		}
	}

	protected override List<ItemData> getItemList()
	{
		var itemList = playerData.FindBagItemList(f => f.IsDungeonBoost && !(f.Type == ItemType.Regenerate));
		if(  itemList != null  &&  itemList.Count  >  0) {
			//ソート
			itemList.Sort( (x, y) => {
				// Items are ordered by type value, then by effect value ascending with -1 treated
				// as unbounded and placed last, then by Id. For example, effect values 5, -1 and 3
				// within one type sort as 3, 5, -1.
				if (x.Type != y.Type) {
					return (int)x.Type - (int)y.Type;
				} else {
					int xEffectValue = (int)x.EffectValue;
					int yEffectValue = (int)y.EffectValue;
					if( xEffectValue != yEffectValue) {
						if( xEffectValue == -1) return 1;	//＋∞
						if( yEffectValue == -1) return -1;	//＋∞
						return xEffectValue - yEffectValue;
					}
					return (int)(x.Id - y.Id);
				}
			});
			return itemList;
		}
		return null;
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals( WorldData.PauseMode.Etc);
		addCommonParts( SystemText.DungeonBoostItem.GetText());
		setNoCellLabelText( SystemText.ItemSelectListNoCell.GetText());

		initialize();
		
		createCellList();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc);
		base.Close();
	}

	public void ShopButtonClick()
	{
		playSE("se_ok");
		Root.AddShopPanel( 108, new CloseDelegate( this.shopCloseDelegate));
	}

	void shopCloseDelegate()
	{
		// Rebuilding the cells when the shop closes makes newly bought items appear and updated
		// counts show.
		RefleshCellList();
	}

	public override void SelectCell( ItemListCell selectCell)
	{
		base.SelectCell( selectCell);
		if( playerData.CountItem(selectItem.Id) > 0) {
			var selectedUseItem = Data.GetBoostItem( selectItem.Type);
			var isUseDialog = false;
			if( selectedUseItem.IsExist) {
				// Only a strictly higher EffectValue counts as an improvement; an equal value
				// leads to the alert.
				if( selectedUseItem.EffectValue < selectItem.EffectValue) {
					isUseDialog = true;
				}
			}else{
				isUseDialog = true;
			}
			if( isUseDialog) {
				Root.AddItemUseConfirmPanel(selectItem, new ItemUseConfirmPanel.UseDelegate(useItem), selectItem.UseConfirmText , selectItem.UseButtonText);
			} else {
				Root.AddAlertPanel(AbstractRoot.AlertType.Small, SystemText.AlreadyUsedItem.GetText(),new AlertPanel.ButtonParam(SystemText.Close.GetText(), this.gameObject, "alertCloseButtonClick"));
			}
		}
	}
		
	
	void useItem( ItemData item)
	{
		// The sound plays only when the boost is applied, but the panel closes either way.
		if( DungeonController.Instance.UseBoostItem(item.Id)) {
			playSE("se_weaponmake");
		}
		Close();
	}
}
