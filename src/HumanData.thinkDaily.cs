/*
 * Handles a hungry villager's search for food, trying options in a fixed order and stopping at the
 * first action that starts. eatHumanTable covers food already set out at home or the tavern.
 * systemThinkHungry adds, in turn, a lunch from the bag, setting out or cooking food, the bazaar,
 * the pub, asking a parent, and the fisher shop. While the world is skipping, each call in the
 * morning also raises hunger.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
    /// <summary>
    /// Works only at home or the tavern, and only when FindFoods returns foods for this villager. A
    /// visible villager starts the set-out-food action for its location. A villager not on screen
    /// eats one randomly chosen food directly at its Point.
    /// </summary>
    private bool eatHumanTable()
    {
        if (IsArrivedHome || IsArrivedTavern)
        {
            List<DropData.DropInfo> list = WorldData.DropData.FindFoods(this);
            if (list != null && list.Count > 0)
            {
                DropData.DropInfo info = list[UnityUtility.RangeRandom(0, list.Count)];
                if (IsView)
                {
                    if (IsArrivedHome)
                    {
                        return StartPutFoodHome();
                    }
                    if (IsArrivedTavern)
                    {
                        return StartPutFoodTavern();
                    }
                }
                else
                {
                    if (WorldData.DropData.FoodEat(this, info.Point))
                    {
                        return true;
                    }
                    // If eating failed, a very hungry adult goes to the player's area when the
                    // player is at a tavern that has food.
                    if (IsTalkHungry && IsAdult)
                    {
                        HumanData player = WorldData.PlayerData;
                        if (player.IsArrivedTavern)
                        {
                            list = WorldData.DropData.FindFoods(player);
                            if (list != null && list.Count > 0)
                            {
                                StartFreeMove(player.NowArea);
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    private bool systemThinkHungry()
    {
        if (WorldData.IsSkipping)
        {
            if (WorldData.SaveData.Today.IsMorning)
            {
                // Each morning call during skipping adds 3 to Hungry.
                Hungry += 3;
            }
        }
        if (IsHungry)
        {
            if (IsView)
            {
                if (eatHumanTable())
                {
                    return true;
                }
            }
            // The bag and table steps run only when the bag holds items. The bazaar, pub, parent
            // and fisher-shop steps below run for any hungry villager.
            if (BagItemsCount > 0)
            {
                if (IsTalkHungry && !IsArrivedHome)
                {
                    MasterItem item = null;
                    if (IsAdult)
                    {
                        item = ScanLunch(MasterItem.Flags.Adult);
                    }
                    else if (IsChild)
                    {
                        item = ScanLunch(MasterItem.Flags.Child);
                    }
                    // A lunch is eaten away from home only when talk-hungry. An ingredient is
                    // accepted only when IsZeroHungry, while any other lunch is always accepted,
                    // e.g. an ingredient is refused at milder hunger.
                    if (item != null && item.Id != 0U && ((item.TestFlag(MasterItem.Flags.Ingredient) && IsZeroHungry) || !item.TestFlag(MasterItem.Flags.Ingredient)))
                    {
                        if (IsView)
                        {
                            SetHandItem(item.Id, true);
                            if (HumanObject.StartEatLunchAction())
                            {
                                return true;
                            }
                        }
                        else
                        {
                            if (UseItem(item))
                            {
                                return true;
                            }
                        }
                    }
                }
                if (eatHumanTable())
                {
                    return true;
                }
                MasterItem.Flags food_flag = MasterItem.Flags.None;
                if (IsAdult)
                {
                    food_flag = MasterItem.Flags.Adult;
                }
                else if (IsChild)
                {
                    food_flag = MasterItem.Flags.Child;
                }
                // With table food in the bag that suits the villager's age, it is set out at the
                // tavern if there, otherwise at home only in the morning or when talk-hungry.
                // Without such food, a non-traveler adult cooks if KitchenData lists any kitchen
                // fusion they can make.
                if ((FindBagItem(delegate (ItemData f) { return f.IsTableFood && f.TestFlag(food_flag); })).IsExist)
                {
                    if (IsArrivedTavern)
                    {
                        if (StartPutFoodTavern())
                        {
                            return true;
                        }
                    }
                    else if (WorldData.SaveData.Today.IsMorning || IsTalkHungry)
                    {
                        if (StartPutFoodHome())
                        {
                            return true;
                        }
                    }
                }
                else if (IsAdult && !IsTraveler)
                {
                    List<MasterItemFusion> list = KitchenData.ListOK(FusionPlace.Kitchen, this);
                    if (list != null && list.Count > 0)
                    {
                        if (StartKitchen())
                        {
                            return true;
                        }
                    }
                }
            }
            // From here the villager must go elsewhere for food, which a villager giving birth or
            // in critical condition does not do.
            if (IsHaveBaby || IsCriticalCondition)
            {
                return false;
            }
            // On a harvest day, a bazaar stall entry found for this villager sends them to buy
            // food, and true is returned even if that start fails.
            if (WorldData.SaveData.Today.IsHarvestDay)
            {
                DropData.DropInfo info = WorldData.DropData.FindBazaar(this, true);
                if (info != null)
                {
                    StartBuyFoodBazaar();
                    return true;
                }
            }
            if (IsAdult)
            {
                // Adults check shop record 1 for anything buyable and, if found, set the pub
                // action.
                ShopData shopData = new ShopData(1U, this);
                List<MasterShop> list = shopData.ListBuy(this, 1, true, ArticleType.Item);
                if (list != null && list.Count > 0)
                {
                    setActionData(ActionData.ActionCode.Pub, this, AreaName.unknown);
                    return true;
                }
            }
            else if (IsChild && WorldData.SaveData.Today.IsMorning)
            {
                // 午前中で子供の場合、親に飯を貰いに行く
                for (int i = 0; i < 2; i++)
                {
                    // Mother first, then father. A parent who has already talked with this child
                    // today is skipped.
                    HumanData parent = (i == 0) ?
                        (profData.Mother != null ? profData.Mother.LifeData : null) :
                        (profData.Father != null ? profData.Father.LifeData : null);

                    if (parent != null && !parent.IsAlreadyTalk(this))
                    {
                        if (StartTalkMove(parent))
                        {
                            return true;
                        }
                    }
                }
            }
            {
                // Reached by any age when earlier steps found nothing, e.g. a child in the
                // afternoon or an adult whose pub list was empty. If shop record 4 lists any
                // article carrying the age flag, the fisher shop is started.
                ShopData shopData = new ShopData(4U, this);
                List<MasterShop> list = shopData.ListBuy(this, 4, true, ArticleType.Item);
                if (list != null && list.Count > 0)
                {
                    MasterItem.Flags item_flag = MasterItem.Flags.None;
                    if (IsAdult)
                    {
                        item_flag = MasterItem.Flags.Adult;
                    }
                    else if (IsChild)
                    {
                        item_flag = MasterItem.Flags.Child;
                    }
                    if (item_flag != MasterItem.Flags.None)
                    {
                        foreach (MasterShop master_shop in list)
                        {
                            MasterItem master_item = Master.GetItemRecord(master_shop.ArticleId);
                            if (master_item != null && master_item.TestFlag(item_flag))
                            {
                                if (StartShop(ShopData.Id.Fisher))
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
}
