/*
 * List cell for one fusion recipe, drawn by the ItemFusionInfoDrawer that Awake fetches from the
 * same object. Initialize passes the owning panel's read-only flag to the drawer, dims the cell
 * when materials are short, and clicks are forwarded to the panel's SelectCell unless the panel is
 * read-only.
 */
using UnityEngine;

[RequireComponent(typeof(ItemFusionInfoDrawer))]
public class ItemFusionListCell : AbstractListCell
{
	private ItemFusionListPanel parentPanel;
	private ItemFusionInfoDrawer infoDrawer;

	public MasterItemFusion ItemFusion
	{
		get { return this.infoDrawer.ItemFusion; }
	}
	public bool IsHaveMaterialItem
	{
		get { return this.infoDrawer.IsHaveMaterialItem; }
	}

	private void Awake()
	{
		this.infoDrawer = GetComponent<ItemFusionInfoDrawer>();
	}

	public void Initialize(ItemFusionListPanel parentPanel, MasterItemFusion itemFusion)
	{
		this.parentPanel = parentPanel;
		this.infoDrawer.Initialize(itemFusion, parentPanel.IsReadOnly);

		// Outside read-only mode, a recipe lacking materials gets half alpha on every child widget
		// except the cell's own and the icon, which keeps the cooked/uncooked tint; the match is
		// by name, so any child sharing either name is also skipped.
		float colorAlpha = (parentPanel.IsReadOnly || this.infoDrawer.IsHaveMaterialItem ? 1f : 0.5f);
		foreach(var widget in GetComponentsInChildren<UIWidget>())
		{
			if(widget.name != this.name && widget.name != this.infoDrawer.Icon.name)
			{
				widget.alpha = colorAlpha;
			}
		}
	}

	public override void OnClick()
	{
		// Read-only panels ignore clicks entirely, including base.OnClick.
		if(this.parentPanel.IsReadOnly)
		{
			return;
		}

		base.OnClick();
		this.parentPanel.SelectCell(this);
	}
}
