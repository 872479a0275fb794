/*
 * List cell showing one ItemData through the ItemInfoDrawer on the same object. Initialize stores
 * the panel and item, draws the item and sets the selection mark from the panel's IsSelected;
 * clicks are forwarded to the panel's SelectCell.
 */
using UnityEngine;

[RequireComponent(typeof(ItemInfoDrawer))]
public class ItemListCell : AbstractListCell
{
	protected ItemListPanel parentPanel;
	protected ItemInfoDrawer itemInfo;
	protected ItemData item;

	public GameObject SelectedMark;
	public UILabel SelectedMarkLabel;

	public ItemInfoDrawer ItemInfo
	{
		get
		{
			// Looked up on first access, so it works whenever Initialize is called.
			if(this.itemInfo == null)
			{
				this.itemInfo = GetComponent<ItemInfoDrawer>();
			}
			return this.itemInfo;
		}
	}

	public ItemData Item
	{
		get 
		{ 
			return this.item; 
		}
	}

	public virtual void Initialize(ItemListPanel parentPanel, ItemData item)
	{
		this.parentPanel = parentPanel;
		this.item = item;
		this.ItemInfo.Initialize(item);
		this.UpdateSelectedMark();
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}

	public void SetSelectedMarkLabel(string text)
	{
		if(this.SelectedMarkLabel != null)
		{
			this.SelectedMarkLabel.text = text;
		}
	}

	/// <summary>
	/// Uses parentPanel and item, so Initialize must run first; each call re-asks the panel,
	/// letting callers refresh the mark after the selection changes.
	/// </summary>
	public void UpdateSelectedMark()
	{
		if(this.SelectedMark != null)
		{
			var value = parentPanel.IsSelected(item);
			this.SelectedMark.SetActive(value);
		}
	}

}
