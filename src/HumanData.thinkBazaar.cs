/*
 * Drives the harvest-day bazaar at the fountain park: who runs the stall, when the owner sells,
 * when other villagers shop, and which item the owner holds to sell. The owner is the villager the
 * Farmers company names as shop man, and only on a harvest day. SelectOwnerSaleBazaar picks, and
 * if needed creates, the sale item and puts it in hand. The owner paths call it before starting
 * the sale.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
    public bool IsShopOwnerEnable
    {
        get
        {
            if (WorldData.SaveData.Today.IsHarvestDay)
            {
                if (WorldData.Companys.Farmers.IsShopMan(ManId))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// SelectOwnerSaleBazaar is called for its side effect of putting the sale item in hand. Its
    /// IsExist result only gates StartSaleBazaar.
    /// </summary>
    private bool thinkSaleBazaar()
    {
        if (WorldData.SaveData.Today.IsHarvestDay)
        {
            if (IsShopOwnerEnable)
            {
                if ((SelectOwnerSaleBazaar()).IsExist)
                {
                    return StartSaleBazaar();
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Non-owners only. A passive villager with less money than the shop man skips shopping. The
    /// rest roll a shopping chance of 50 percent if positive, 30 if passive and 40 otherwise.
    /// </summary>
    private bool thinkBuyBazaar()
    {
        if (!WorldData.SaveData.Today.IsHarvestDay)
        {
            return false;
        }
        if (!IsShopOwnerEnable)
        {
            HumanData shopMan = WorldData.Companys.Farmers.ShopMan;
            if (shopMan == null)
            {
                return false;
            }
            if (Money < shopMan.Money && IsPassive)
            {
                return false;
            }
            int ran = (IsPositive) ? 50 : ((IsPassive) ? 30 : 40);
            if (UnityUtility.Random() % 100 < ran)
            {
                List<DropData.DropInfo> list = WorldData.DropData.GetListBazaar();
                if (list != null && list.Count > 0)
                {
                    MasterItem.Flags flag = (IsAdult) ? MasterItem.Flags.Adult : MasterItem.Flags.Child;
                    // Finds the cheapest item on the stall; the villager shops only if they could
                    // afford it, e.g. items at 20, 30 and 50 need at least 20 money.
                    int total = int.MaxValue;
                    foreach (DropData.DropInfo info in list)
                    {
                        if (info.Item.IsExist)
                        {
                            total = Mathf.Min(total, info.Item.Price);
                        }
                    }
                    if (Money < total)
                    {
                        return false;
                    }
                    // Stall items are tried in order. Table food must carry the villager's age
                    // flag and is skipped by a diligent villager who is not hungry. Other items
                    // are skipped while hungry. A start that fails moves on to the next item.
                    foreach (DropData.DropInfo info in list)
                    {
                        if (info.Item.IsExist)
                        {
                            if (info.Item.IsTableFood)
                            {
                                if (!info.Item.TestFlag(flag))
                                {
                                    continue;
                                }
                                if (IsDiligence && !IsHungry)
                                {
                                    continue;
                                }
                                if (StartBuyFoodBazaar())
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                if (IsHungry)
                                {
                                    continue;
                                }
                                if (StartBuyItemBazaar())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// The bazaar stall stands in the fountain park, so being there counts as arriving at the
    /// owner's shop.
    /// </summary>
    public bool IsArrivedOwnerShop
    {
        get
        {
            return AreaNameExt.IsEqual(NowArea, AreaName.area_fountainpark);
        }
    }

    /// <summary>
    /// When a visible owner is at the fountain park and the stall already holds 4 or more items, no
    /// further sale starts. In every other owner case StartSaleBazaar runs.
    /// </summary>
    public bool StartShopOwnerSale()
    {
        if (IsShopOwnerEnable)
        {
            if (IsView && IsArrivedOwnerShop)
            {
                List<DropData.DropInfo> list = WorldData.DropData.GetListBazaar();
                if (list != null && list.Count >= 4)
                {
                    return false;
                }
            }
            return StartSaleBazaar();
        }
        return false;
    }

    /// <summary>
    /// A held table food is kept. Otherwise, when FindBazaar finds no stall entry for this
    /// villager, a random table food from the bag is taken, else a random lunch. If that still
    /// leaves nothing, a default food is created and added to the bag.
    /// </summary>
    public ItemData SelectOwnerSaleBazaar()
    {
        ItemData item = HandItem;
        if (!item.IsExist || !item.IsTableFood)
        {
            DropData.DropInfo info = WorldData.DropData.FindBazaar(this, true);
            if (info == null)
            {
                ItemData[] items = FindBagItems(delegate(ItemData f)
                {
                    return f.IsTableFood;
                });
                if (items == null || items.Length == 0)
                {
                    items = FindBagItems(delegate(ItemData f)
                    {
                        return f.IsLunch;
                    });
                }
                if (items != null && items.Length > 0)
                {
                    item = items[UnityUtility.RangeRandom(0, items.Length)];
                }
                if (!item.IsExist)
                {
                    item = new ItemData(ItemLabel.DefaultFood[UnityUtility.RangeRandom(0, ItemLabel.DefaultFood.Length)], 1);
                    AddItem(item);
                }
            }
        }

        // Reached with an empty choice only when a stall entry exists and the hand is empty. A
        // random bazaar-storable bag item is taken, else a new default bazaar item is created and
        // added.
        if (!item.IsExist)
        {
            ItemData[] items = FindBagItems(delegate(ItemData f)
            {
                return f.IsStoreBazaar;
            });
            if (items != null && items.Length > 0)
            {
                item = items[UnityUtility.RangeRandom(0, items.Length)];
            }
        }

        if (!item.IsExist)
        {
            item = new ItemData(ItemLabel.DefaultBazaar[UnityUtility.RangeRandom(0, ItemLabel.DefaultBazaar.Length)], 1);
            AddItem(item);
        }

        // The chosen item is put in hand unless an item with the same Id is already held.
        if (item.IsExist && HandItemId != item.Id)
        {
            SetHandItem(item, true);
        }

        return item;
    }
}
