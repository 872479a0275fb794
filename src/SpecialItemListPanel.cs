/*
 * Lists the player's non-Bag items split into three tabs. getCategoryTab assigns each item type to
 * a tab. getItemList keeps the current tab's items, sorts them by id and hides ids 4021 and 4440.
 * changeTab updates the toggle, the description and the sound, and refreshes the list only when
 * asked. Initialize selects tab 1 without a refresh because it builds the cell list itself
 * afterwards; selecting a cell opens the item's details.
 */
using System.Collections.Generic;
using System;

/// <summary>スペシャルアイテム一覧パネル</summary>
public class SpecialItemListPanel : ItemListPanel
{
	/// <summary>
	/// Starts at 0, so the first changeTab(1, ...) differs from it and runs fully.
	/// </summary>
	private int currentTab;

	/// <summary>
	/// 初期化
	/// </summary>
	public void Initialize()
	{
		// 共通部分の追加
		addCommonParts( SystemTextExt.GetText( SystemText.TitleSpecialItemList ), true, true);

		// 説明文を初めて開いた時と同じにする
		setNoCellLabelText( SystemTextExt.GetText( SystemText.ItemSelectListNoCell ));

		// ボタン更新
		changeTab(1,false);

		// 初期化
		base.initialize();

		createCellList();
	}

	/// <summary>スペシャルアイテムのカテゴリを取得</summary>
	private int getCategoryTab(ItemType type)
	{
		// Any type not listed falls into tab 3.
		switch (type)
		{
			case ItemType.EnemyAvoid:
			case ItemType.TrapAvoid:
			case ItemType.StatusBoost:
			case ItemType.ExpBoost:
			case ItemType.Rewind:
			case ItemType.Trap:
			case ItemType.Annihilation:
            case ItemType.Regenerate:
            case ItemType.Amulet:
				return 1;
			case ItemType.Powerup:
			case ItemType.Weapon:
			case ItemType.Materials:
			case ItemType.Mature:
				return 2;
			default:
				return 3;
		}
	}

	/// <summary>
	/// 表示するアイテムリストを取得
	/// </summary>
	protected override List<ItemData> getItemList() {
		// Items are filtered by attribute and then by tab, sorted by id, and finally the two
		// excluded ids are removed.
		List<ItemData> retItems = playerData.FindBagItemList (delegate(ItemData f) { return (f.Attribute != ItemAttribute.Bag ) ; });
		if (retItems != null) {
			// カテゴリでフィルタ
			retItems = retItems.FindAll(delegate(ItemData f) { return getCategoryTab(f.Type)==currentTab; });
			// 整列
			retItems.Sort( delegate(ItemData x, ItemData y) {
				return (int)(x.Id - y.Id);
			});
			// ＧＭ不在石非表示
			retItems.RemoveAll(delegate(ItemData f) { return f.Id == 4021 || f.Id == 4440; });

			return retItems;
		}
		
		return null;
	}

	/// <summary>
	/// セルが選択された
	/// </summary>
	public override void SelectCell(ItemListCell selectCell) {
		// Opens the details panel with the selected item's id and count.
		base.SelectCell(selectCell);

		Root.AddItemDetailsPanel(
			selectCell.Item.Id,
			ArticleType.Item,
			selectCell.Item.Count,
			SystemTextExt.GetText( SystemText.SpecialItem ),
			null,
			null
		);
	}
	
	/// <summary>タブ1ボタンの処理</summary>
	public void Tab1ButtonClick() { changeTab(1,true); }

	/// <summary>タブ2ボタンの処理</summary>
	public void Tab2ButtonClick() { changeTab(2,true); }

	/// <summary>タブ3ボタンの処理</summary>
	public void Tab3ButtonClick() { changeTab(3,true); }

	/// <summary>タブを指定して変更</summary>
	private void changeTab(int tab, bool isReflesh) {
		// Choosing the tab that is already active does nothing: no refresh and no sound.
		if ( tab != currentTab ) {
			currentTab = tab;
			// Toggle indexes are zero-based, so tab 1 maps to index 0.
			toggleController.SetActiveToggle(tab-1);
			string text;
			switch( tab ) {
				case 1:
					text = SystemTextExt.GetText( SystemText.SpecialItemBattleDescription );
					break;
				case 2:
					text = SystemTextExt.GetText( SystemText.SpecialItemMaterialDescription );
					break;
				case 3:
					text = SystemTextExt.GetText( SystemText.SpecialItemEtcDescription );
					break;
				default:
					text = null;
					break;
			}
			// 説明用のウィンドウを有効化して文章を変更
			setMessage( text );

	    	// Initialize passes false because it calls createCellList itself right after.
	    	if (isReflesh)
			{
	    		RefleshCellList();
	    	}

			// 効果音再生
			playSE("se_tab");
		}
	}
}
