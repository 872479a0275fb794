/*
 * A row for one gem pack: Initialize keeps the owning panel and pack and writes the pack's name
 * and StringPrice into whichever labels are assigned. The buy button passes the cell to the
 * panel's SelectCell and plays se_ok.
 */
using UnityEngine;

public class GemBuyListCell : AbstractListCell
{
	public UILabel NameLabel;
	public UILabel PriceLabel;

	private GemBuyListPanel parentPanel;

	private Unity5Purchase.GemPack virtualGem;

	public Unity5Purchase.GemPack VirtualGem
	{
		get
		{
			return virtualGem;
		}
	}

	public void Initialize(GemBuyListPanel parentPanel,Unity5Purchase.GemPack vGem)
	{
		this.parentPanel = parentPanel;
		this.virtualGem = vGem;

		// 名前の指定
		if (NameLabel != null)
		{
			NameLabel.text = string.Format("{0}", vGem.Name);
		}

		// 値段の指定
		if (PriceLabel != null)
		{
			PriceLabel.text = string.Format(vGem.StringPrice);
		}
	}

	public void BuyButtonClick()
	{
		parentPanel.SelectCell(this);
		playSE("se_ok");
	}
}
