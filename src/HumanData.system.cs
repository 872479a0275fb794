/*
 * Gathers everyday system-driven choices for a villager. These cover urgent needs checked before
 * other thinking, picking a friend to talk to, refreshing friendships, stocking fishing bait for
 * non-player villagers, judging a lover change, and starting silent talks between two villagers.
 * Several methods draw on UnityUtility.Random or RangeRandom, so repeated calls on the same state
 * can give different results. The friend methods work on ListFriends and the per-day talk marks
 * read by IsAlreadyTalk and cleared by ClearTodayTalkMark, and they do nothing useful when
 * ListFriends is null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
    /// <summary>
    /// Checked in a fixed order, stopping at the first action started. Going home to bed comes
    /// first, even during a date. A date then ends the checks with false. After that come joining a
    /// dungeon trip, eating a lunch when the bag is at its limit, and using perfume when the
    /// villager has no smell.
    /// </summary>
    private bool systemThinkHumanPriority()
    {
        if (isNeedBed && !IsArrivedHome)
        {
            GoHome();
            return true;
        }

        if (IsDate)
        {
            return false;
        }

        if (GoTogetherDungeon())
        {
            return true;
        }

        // A visible villager returns true as soon as the eating animation is requested. A villager
        // not on screen uses the item directly, and a failed use falls through to the perfume
        // check.
        if (IsLimitBag)
        {
            ItemData item = FindBagItem(delegate(ItemData f)
            {
                return f.Type == ItemType.StatusUp && f.IsLunch;
            });
            if (IsCanHandItem(item))
            {
                SetHandItem(item, true);
                if (IsView)
                {
                    HumanObject.StartEatLunchAction();
                    return true;
                }
                else
                {
                    if (UseItem(item.Item))
                    {
                        return true;
                    }
                }
            }
        }

        // Perfume is used only by adults with no smell who are temple or royal members, or
        // positive single women. A failed use ends in false.
        if (IsNoneSmell)
        {
            if (IsAdult)
            {
                if (IsTemple || IsRoyal || (IsPositive && IsSingle && IsFemale))
                {
                    ItemData item = FindBagItem(ItemType.Perfume);
                    if (IsCanHandItem(item))
                    {
                        SetHandItem(item, true);
                        if (UseItem(item.Item))
                        {
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Walks ListFriends in order, rolling a chance for each living friend not in a dungeon. A
    /// friend not yet talked to today gets 60 percent in the same area or 30 elsewhere, plus 30 for
    /// the player. One already talked to gets 0 or 5, plus 5 for the player. For example, an
    /// untalked player in the same area scores 90, so a Random() % 100 below 90 picks them. The
    /// first success wins; if none, the first untalked friend seen is returned, or null.
    /// </summary>
    public HumanData SelectTalkFriend()
    {
        if (ListFriends != null)
        {
            HumanData ret = null;
            for (int i = 0; i < ListFriends.Length; i++)
            {
                FriendInfo info = (ListFriends[i]);
                if (info.IsExist && info.Data != null)
                {
                    HumanData friend = info.Data.GetHuman;
                    if (friend != null && (friend.IsLiving && !friend.IsDungeon))
                    {
                        int per = 0;
                        if (!info.IsAlreadyTalk)
                        {
                            if (NowArea == friend.NowArea)
                            {
                                per = 60;
                            }
                            else
                            {
                                per = 30;
                            }
                            if (friend.IsPlayer)
                            {
                                per += 30;
                            }
                            if (ret == null)
                            {
                                ret = friend;
                            }
                        }
                        else
                        {
                            if (NowArea == friend.NowArea)
                            {
                                per = 0;
                            }
                            else
                            {
                                per = 5;
                            }
                            if (friend.IsPlayer)
                            {
                                per += 5;
                            }
                        }
                        if (per > 0 && UnityUtility.Random() % 100 < per)
                        {
                            ret = friend;
                            break;
                        }
                    }
                }
            }
            return ret;
        }
        return null;
    }

    /// <summary>
    /// Non-player villagers only. An adult below limitFriendCount friends first adds an impression
    /// of 1 toward one random living non-player villager. It then clears the today-talk mark of one
    /// friend who is a non-player human already talked to.
    /// </summary>
    public void ClearTodayTalkMarkRandom()
    {
        if (!IsPlayer && ListFriends != null)
        {
            if (IsAdult && ListFriendsCount < limitFriendCount)
            {
                List<HumanData> list = new List<HumanData>();
                foreach (HumanData human in WorldData.Companys.DictHumans.Values)
                {
                    if (human.IsLiving && !human.IsPlayer)
                    {
                        list.Add(human);
                    }
                }

                if (list != null && list.Count > 0)
                {
                    HumanData human = list[UnityUtility.RangeRandom(0, list.Count)];
                    AddImpression(human, 1);
                }
            }

            List<FriendInfo> list_info = new List<FriendInfo>(ListFriends);
            // Up to 8 random draws; each rejected friend is removed by Who, so later draws come
            // from the rest.
            for (int i = 0; i < 8; i++)
            {
                if (list_info.Count <= 0)
                {
                    break;
                }

                FriendInfo info = list_info[UnityUtility.RangeRandom(0, list_info.Count)];
                if (info.Data != null && info.Data.IsHuman && !info.Data.IsPlayer && info.Data.IsHuman && info.IsAlreadyTalk)
                {
                    ClearTodayTalkMark(info.Data);
                    return;
                }

                // For example, with 3 friends and none qualifying, the list is empty after 3
                // draws.
                list_info.RemoveAll(delegate (FriendInfo r)
                {
                    return r.Who == info.Who;
                });
            }
            // If the random draws emptied the list, the whole friend list is scanned again in
            // order for the first qualifying friend.
            if (list_info.Count <= 0)
            {
                list_info = new List<FriendInfo>(ListFriends);
            }
            if (list_info.Count > 0)
            {
                foreach (FriendInfo info in list_info)
                {
                    if (info.Data != null && info.Data.IsHuman && !info.Data.IsPlayer && info.Data.IsHuman && info.IsAlreadyTalk)
                    {
                        ClearTodayTalkMark(info.Data);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs only for a non-player with no bait set. With bait in the bag, an adult on a
    /// fishing-competition day uses item 410, adding 5 of it if absent, and anyone else takes a
    /// random bag bait. With no bait in the bag, the adult competition case adds 5 of item 410.
    /// Others add 5 of the bait ShopData.ChoiceFishingBait returns, or 5 of item 400 when it
    /// returns null.
    /// </summary>
    public void SetBaitNPC()
    {
        if (!IsPlayer)
        {
            if (!FishingBaitItem.IsExist)
            {
                ItemData item = ItemData.None;
                List<ItemData> items = FindBagItemList(delegate(ItemData f)
                {
                    return f.Type == ItemType.FishingBait;
                });
                if (items != null && items.Count > 0)
                {
                    if (IsAdult && WorldData.SaveData.Today.IsFishingCompetition)
                    {
                        uint check = 410U;
                        item = items.Find(delegate(ItemData b)
                        {
                            return b.Id == check;
                        });
                        if (!item.IsExist)
                        {
                            item = new ItemData(check, 5);
                            AddItem(item);
                        }
                    }
                    if (!item.IsExist)
                    {
                        item = items[UnityUtility.RangeRandom(0, items.Count)];
                    }
                }
                else
                {
                    if (IsAdult && WorldData.SaveData.Today.IsFishingCompetition)
                    {
                        item = new ItemData(410U, 5);
                    }
                    else
                    {
                        MasterShop shop = ShopData.ChoiceFishingBait(this);
                        if (shop != null)
                        {
                            item = new ItemData(shop.Item.Id, 5);
                        }
                        else
                        {
                            item = new ItemData(400U, 5);
                        }
                    }
                    AddItem(item);
                }

                if (item.IsExist)
                {
                    SetFishingBaitItem(item.Id);
                }
            }
        }
    }

    /// <summary>
    /// True when the top friend from GetTopGoodFriendIsei is an adult, single, has no lover, may
    /// marry this villager, and has a strictly higher impression than the current lover's friend
    /// entry. No lover, a lover missing from the friend list, or equal impressions all give false.
    /// </summary>
    public bool TestChangeLover()
    {
        if (ListFriends != null)
        {
            FriendInfo imp_friend = GetTopGoodFriendIsei();
            if (imp_friend.IsExist)
            {
                HumanData friend = imp_friend.Data.GetHuman;
                if (friend.IsAdult && friend.IsSingle && friend.GetAllLover == null && BloodData.IsCanMarriage(false, this, friend))
                {
                    HumanData lover = GetLover;
                    if (lover != null)
                    {
                        FriendInfo info = FindFriend(lover.ManId);
                        if (info.IsExist)
                        {
                            if (imp_friend.Impression > info.Impression)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    public void LifeZeroDebug()
    {
    }

    /// <summary>
    /// A null argument does nothing; otherwise the friend is removed and the list is sorted again.
    /// </summary>
    public void CleanFriend(HumanData clr)
    {
        if (clr != null)
        {
            RemoveFriend(clr);
            sortFriends(0);
        }
    }

    /// <summary>
    /// Starts a silent talk only when every condition holds for both villagers. Both must be
    /// visible non-players and different people, not stopped, outside events and date roles, not
    /// yet talked today in either direction, and not already in a talk.
    /// </summary>
    public bool CollisionTalk(HumanData you)
    {
        if (you != null)
        {
            if (!IsPlayer && !you.IsPlayer &&
                ManId != you.ManId &&
                IsView && you.IsView &&
                !IsStoppedWalk && !you.IsStoppedWalk &&
                !IsEvent && !you.IsEvent &&
                !IsDateChaser && !you.IsDateChaser &&
                !IsDateLeader && !you.IsDateLeader &&
                !IsAlreadyTalk(you) && !you.IsAlreadyTalk(this) &&
                TalkYou == null && you.TalkYou == null)
            {
                // Acquaintances or closer always talk. Others talk on a 1 in 2 roll, and never at
                // night.
                bool talk = false;
                if (TestOverFriend(you, FriendRank.Acquaintance))
                {
                    talk = true;
                }
                else if (!WorldData.SaveData.Today.IsNight)
                {
                    talk = UnityUtility.Random() % 2 == 0;
                }
                if (talk)
                {
                    TalkData.SilentMode(this, you);
                    return true;
                }
            }
        }
        return false;
    }
}
