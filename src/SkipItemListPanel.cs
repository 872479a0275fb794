/*
 * Lists the skip items in the player's bag, sorted by id. Initialize sets the title and a message
 * containing AccountData.RicoverIntervalMin, wires itemUsed as the use callback, and then shows
 * the RecoverSkip tutorial. Using an item consumes it through UseItem.
 */
using System.Collections.Generic;
using System;


/// <summary>休息スキップパネル</summary>
public class SkipItemListPanel : ItemSelectListPanel
{
	/// <summary>
	/// 表示するアイテムリストを取得
	/// </summary>
	protected override List<ItemData> getItemList() {
		List<ItemData> retItems = playerData.FindBagItemList (delegate(ItemData f) { return f.Type == ItemType.Skip ; });
		if (retItems != null) {
			// Orders items by the difference of their ids, so lower ids come first.
			retItems.Sort(delegate(ItemData x, ItemData y) {
				return (int)(x.Id - y.Id);
			});
			return retItems;
		}

		return null;
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize( AbstractPanel.CloseDelegate closeDelegate = null )
	{
		string message = string.Format( SystemTextExt.GetText ( SystemText.SkipItemListMessage ),  AccountData.RicoverIntervalMin);
		Initialize (
			delegate(ItemData f) {
				return f.Type == ItemType.Skip;
			},
			itemUsed,
			true,
			SystemTextExt.GetText ( SystemText.TitleSkipCharge ),
			message,
			103,
			closeDelegate
		);

		// The tutorial runs after the base panel is initialized.
		WorldData.TutorialInfo.Panel( WorldData.PlayerData, TutorialData.ID.RecoverSkip );
	}

	/// <summary>
	/// アイテム使用
	/// </summary>
	protected void itemUsed(ItemData item) {
		playerData.UseItem( item.Item );
	}
}
