/*
 * Confirms a purchase with a chosen count. Initialize hands the shop record to the
 * ShopArticleInfoDrawer on the same object, and the plus and minus buttons move that drawer's
 * count. The buy button's enabled state follows the drawer's IsBuy, and BuyButtonClick calls
 * ShopData.Buy, then runs the optional buy callback before closing.
 */
using UnityEngine;

/// <summary>
/// 購入確認パネル. 個数を選んで買う.
/// </summary>
[RequireComponent(typeof(ShopArticleInfoDrawer))]
public class ShopBuyConfirmPanel : AbstractPanel
{
	public delegate void BuyDelegate();

	public UIButton BuyButton;

	protected MasterShop shop;
	private BuyDelegate buyDelegate;
	private ShopArticleInfoDrawer infoDrawer;

	public void Initialize(MasterShop shop, CloseDelegate closeDelegate, BuyDelegate buyDelegate = null)
	{
		initialize();
		this.shop = shop;
		this.closeDelegate = closeDelegate;
		this.buyDelegate = buyDelegate;

		infoDrawer = GetComponent<ShopArticleInfoDrawer>();
		if (infoDrawer != null)
		{
			infoDrawer.Initialize(shop);
		}
		updateBuyButton();
	}

	private void updateBuyButton()
	{
		if (BuyButton != null && infoDrawer != null)
		{
			BuyButton.isEnabled = infoDrawer.IsBuy;
		}
	}

	private void setBuyCount(int count)
	{
		if (infoDrawer != null)
		{
			int max = infoDrawer.BuyMax;
			// The lower bound drops from 1 to 0 when BuyMax is 0, so the two bounds never cross.
			infoDrawer.SetBuyCount(UnityUtility.Range((max > 0) ? 1 : 0, max, count));
			updateBuyButton();
		}
	}

	public void PlusButtonClick()
	{
		playSE("se_switch");
		setBuyCount(infoDrawer.BuyNum + 1);
	}

	public void MinusButtonClick()
	{
		playSE("se_switch");
		setBuyCount(infoDrawer.BuyNum - 1);
	}

	public void BuyButtonClick()
	{
		if (infoDrawer == null || !infoDrawer.IsBuy)
		{
			playSE("se_cancel");
			return;
		}
		if (ShopData.Buy(playerData, shop, infoDrawer.BuyNum))
		{
			playSE("se_buy");
			if (buyDelegate != null)
			{
				buyDelegate();
			}
			Close();
		}
		else
		{
			playSE("se_cancel");
		}
	}
}
