/*
 * Adds a model of the player wearing the article to the buy confirmation. A costume item swaps in
 * its costume ID for the player's sex, and an accessory is equipped into an AccessoryData built
 * from the current one. A loading panel stays up until the model drawer reports that it has
 * loaded.
 */
using UnityEngine;

/// <summary>
/// 衣装・装飾品の購入確認. プレイヤーが身に付けた姿を見せる.
/// </summary>
[RequireComponent(typeof(HumanModelDrawer))]
public class ShopBuyPreviewConfirmPanel : ShopBuyConfirmPanel
{
	public new void Initialize(MasterShop shop, CloseDelegate closeDelegate, BuyDelegate buyDelegate = null)
	{
		base.Initialize(shop, closeDelegate, buyDelegate);

		HumanModelDrawer modelDrawer = GetComponent<HumanModelDrawer>();
		MasterItem item = shop.Item;
		HumanData pc = playerData;
		if (modelDrawer != null && item != null && pc != null)
		{
			uint costumeId = item.IsCostume ? CostumeData.GetItemCostumeId(item.Id, pc.Sex) : pc.WrapCostumeId;
			AccessoryData accessory = new AccessoryData(pc.WrapAccessory);
			if (item.IsAccessory)
			{
				accessory.SetEquip(item.GetAccessoryType(), item.Id);
			}
			addNowLoadingPanel();
			modelDrawer.Initialize(pc.WrapAppearance, costumeId, accessory, pc.WrapFaceBaseType, pc.WrapFacePartsType, modelLoaded);
		}
	}

	private void modelLoaded(AnimalModelDrawer modelDrawer)
	{
		removeNowLoadingPanel();
	}
}
