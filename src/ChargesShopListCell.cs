/*
 * A list row for one shop article. Initialize stores the owning panel and the MasterShop record
 * and passes the record to the ShopArticleInfoDrawer on the same object. A click, whether on the
 * cell or through OnClickButton, runs the base click handling and then reports this cell to the
 * panel's SelectCell.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

[RequireComponent(typeof(ShopArticleInfoDrawer))]
public class ChargesShopListCell : AbstractListCell
{
	private ChargesShopListPanel parentPanel;

	private MasterShop shop;

	public MasterShop Shop
	{
		get
		{
			return shop;
		}
	}

	public uint ArticleId
	{
		get
		{
			return shop.ArticleId;
		}
	}

	public ArticleType ArticleType
	{
		get
		{
			return shop.ArticleType;
		}
	}

	/// <summary>
	/// セルの初期化
	/// </summary>
	/// <param name="parentPanel">親パネル</param>
	/// <param name="shop">お店のマスター情報</param>
	public void Initialize(ChargesShopListPanel parentPanel,MasterShop shop)
	{
		this.parentPanel = parentPanel;
		this.shop = shop;

		var shopInfoDrawer = gameObject.GetComponent<ShopArticleInfoDrawer>();

		if (shopInfoDrawer != null)
		{
			shopInfoDrawer.Initialize(shop);
		}
	}

	public override void OnClick()
	{
		base.OnClick();

		// 親パネルに選択を通知
		parentPanel.SelectCell(this);
	}


	public void OnClickButton()
	{
		this.OnClick();
	}
}
