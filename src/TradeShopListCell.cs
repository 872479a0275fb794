/*
 * A list cell for one trade shop entry. Initialize stores the owning panel and the entry and
 * passes the entry to the required drawer. A click hands the cell back to the panel so it can be
 * selected.
 */
using UnityEngine;

/// <summary>
/// 交易所の商品セル
/// </summary>
[RequireComponent(typeof(ShopArticleInfoDrawer))]
public class TradeShopListCell : AbstractListCell
{
	private TradeShopListPanel parentPanel;

	private MasterShop shop;

	public MasterShop Shop
	{
		get { return shop; }
	}

	public ArticleType ArticleType
	{
		get { return shop.ArticleType; }
	}

	/// <summary>
	/// セルの初期化
	/// </summary>
	public void Initialize(TradeShopListPanel parentPanel, MasterShop shop)
	{
		this.parentPanel = parentPanel;
		this.shop = shop;

		ShopArticleInfoDrawer drawer = GetComponent<ShopArticleInfoDrawer>();
		if (drawer != null)
		{
			drawer.Initialize(shop);
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
