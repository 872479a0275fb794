/*
 * A bag cell that highlights the item currently in hand. It shows haveCursor when that object is
 * assigned; otherwise it tints the button red for the held item and white for the rest. Reflesh
 * can be called on its own to update the highlight after the hand item changes.
 */
using UnityEngine;

public class ItemBagListCell : ItemListCell
{

	[SerializeField] public GameObject	haveCursor;

	override public void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		base.Initialize(parentPanel, item);
		Reflesh();
	}

	public void Reflesh()
	{
		var handItem = this.playerData.HandItem;
		if( this.haveCursor != null) {
			// The match is by item ID, so every cell holding the same ID as the hand item is
			// highlighted.
			this.haveCursor.SetActive( handItem.IsExist && handItem.Id == this.Item.Id);
		} else {
			Color textColor = (handItem.IsExist && handItem.Id == this.Item.Id) ? Color.red : Color.white;
			//持っているアイテムと同じなら赤
			NGUIUtility.UIButtonChangeColor(this.gameObject, textColor, false);
		}
	}
}
