/// <summary>着せ替え所持アイテム欄の１セル</summary>
public class CharacterSlotCostumeChangeListCell : ItemListCell
{
	public override void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		base.Initialize(parentPanel, item);

		// An item whose IsExist is false shows the Remove system text in place of a name, after
		// the base cell has set everything else.
		if(itemInfo != null && itemInfo.NameLabel != null)
			itemInfo.NameLabel.text = (item.IsExist) ? item.Name : SystemTextExt.GetText(SystemText.Remove);
	}
}
