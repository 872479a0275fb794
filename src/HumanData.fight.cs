/*
 * Decides whether this villager fights today or tomorrow, and gives a fallback step for when daily
 * planning has nothing to do. In a DDCup year the answer comes from the DDCup fighter schedule,
 * and the tournament winner also counts on a set day. In other years it asks the Knights company
 * (Limit category) and the Strikers schedule. RescueFreeze counts its own calls in countRescue and
 * picks a job for the current day value while that count stays under a per-day limit. Otherwise it
 * moves the villager one step toward GoalArea or sends them home. IsWheetEventFarmer reports the
 * afternoon window on day values 4 and 24 in which a free farmer qualifies.
 */
using System;

public partial class HumanData : AnimalData
{
    /// <summary>
    /// Read by StrStatusMatch. Either the DDCup check or, outside DDCup years, the Knights or
    /// Strikers check is enough to return true.
    /// </summary>
    public bool IsTodayFight
    {
        get
        {
            if (WorldData.SaveData.Today.IsDDCupYear)
            {
                if (WorldData.Companys.DDCup.IsTodayFighter(this))
                {
                    return true;
                }

                // Besides the fighter list, the tournament winner also counts as fighting when the
                // day value is 20. The winner is matched by ManId, not by reference.
                if (WorldData.SaveData.Today.ValueDay == 20)
                {
                    HumanData win = WorldData.Companys.DDCup.TournamentWinner;
                    // TournamentWinner can be null, and then no one gets this extra case.
                    if (win != null)
                    {
                        if (win.ManId == ManId)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                // Outside DDCup years only the Limit category of the Knights is asked, and a
                // Strikers game alone is also enough.
                if (WorldData.Companys.Knights.IsTodayFighter(this, CompanyKnight.Category.Limit) || WorldData.Companys.Strikers.IsGameToday(this))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Mirrors IsTodayFight one day ahead. The winner check uses day value 19, so it fires the day
    /// before the day-20 case in IsTodayFight.
    /// </summary>
    public bool IsTomorrowFight
    {
        get
        {
            if (WorldData.SaveData.Today.IsDDCupYear)
            {
                if (WorldData.Companys.DDCup.IsTomorrowFighter(this))
                {
                    return true;
                }

                if (WorldData.SaveData.Today.ValueDay == 19)
                {
                    HumanData win = WorldData.Companys.DDCup.TournamentWinner;
                    if (win != null)
                    {
                        if (win.ManId == ManId)
                        {
                            return true;
                        }
                    }
                }
            }
            else
            {
                if (WorldData.Companys.Knights.IsTomorrowFighter(this, CompanyKnight.Category.Limit) || WorldData.Companys.Strikers.IsGameTommorow(this))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Returns true when it has started some action and false only when IsGoHome is already set.
    /// countRescue rises on every call and is not reset in this method. Because of that, the
    /// per-day limits below (8, 4, 6) cap how many calls can still pick a day-specific job before
    /// the movement fallback takes over.
    /// </summary>
    public bool RescueFreeze()
    {
        countRescue++;
        // A villager in critical condition, one giving birth, or anyone at night skips the
        // day-specific jobs and goes straight to the movement fallback.
        if (!IsCriticalCondition && !IsHaveBaby && !WorldData.SaveData.Today.IsNight)
        {
            if (IsAdult)
            {
                // Day values 22 and 23 pick no job here and fall through to the movement fallback.
                switch (WorldData.SaveData.Today.ValueDay)
                {
                    case 22:
                        break;

                    case 23:
                        break;

                    // The increment runs first, so the first call sees 1, and the limit of 8
                    // allows calls 1 to 7. In the afternoon a farmer swaps between farm table and
                    // granary based on the current action, and a non-farmer is sent to the farm
                    // table.
                    case 4:
                    case 24:
                        if (countRescue < 8)
                        {
                            if (WorldData.SaveData.Today.IsAfternoon)
                            {
                                if (IsFarmer)
                                {
                                    switch (actionData.Action)
                                    {
                                        case ActionData.ActionCode.FarmTable:
                                            StartGranary();
                                            return true;

                                        case ActionData.ActionCode.Granary:
                                            StartFarmTable();
                                            return true;

                                        // A farmer doing any other action gets no job from this
                                        // case and drops to the fallback.
                                        default:
                                            break;
                                    }
                                }
                                else
                                {
                                    StartFarmTable();
                                    return true;
                                }
                            }
                        }
                        break;

                    // Day value 7. A shop owner first tries to set up the bazaar sale. An owner
                    // already at the fountain park returns true without starting anything new,
                    // which keeps the fallback from moving them away.
                    case 7:
                        if (IsShopOwnerEnable)
                        {
                            if (!AreaNameExt.IsEqual(NowArea, AreaName.area_fountainpark))
                            {
                                if ((SelectOwnerSaleBazaar()).IsExist)
                                {
                                    if (StartShopOwnerSale())
                                    {
                                        return true;
                                    }
                                }
                            }
                            else
                            {
                                return true;
                            }
                        }

                        // Reached by non-owners and by owners whose sale did not start. On calls 1
                        // to 3, a villager at the fountain park resumes a bazaar purchase it was
                        // already doing.
                        if (countRescue < 4)
                        {
                            if (AreaNameExt.IsEqual(NowArea, AreaName.area_fountainpark))
                            {
                                // Only a current BuyFoodBazaar or BuyItemBazaar action is
                                // restarted. Any other action, or a failed restart, goes on to the
                                // fishing check.
                                switch (actionData.Action)
                                {
                                    case ActionData.ActionCode.BuyFoodBazaar:
                                        if (StartBuyFoodBazaar())
                                        {
                                            return true;
                                        }
                                        break;

                                    case ActionData.ActionCode.BuyItemBazaar:
                                        if (StartBuyItemBazaar())
                                        {
                                            return true;
                                        }
                                        break;
                                }
                            }

                            // On a fishing-competition day a positive villager is sent fishing,
                            // still within the first 3 calls.
                            if (WorldData.SaveData.Today.IsFishingCompetition && IsPositive)
                            {
                                StartFishingMove(AreaName.unknown);
                                return true;
                            }
                        }
                        break;

                    // Day value 21. During calls 1 to 5, a farmer standing in the orchard while
                    // FruitData is enabled is set to pick fruit.
                    case 21:
                        if (countRescue < 6)
                        {
                            if (IsFarmer && FruitData.IsEnable && AreaNameExt.IsEqual(NowArea, AreaData.OrchardArea))
                            {
                                StartFruit();
                                return true;
                            }
                        }
                        break;
                }
            }
        }

        // First fallback: take one adjoining step toward GoalArea. The result is used only if it
        // is a valid area different from NowArea, so true is returned only when the villager
        // actually changes area.
        if (AreaNameExt.IsEnable(GoalArea))
        {
            if (!AreaNameExt.IsEqual(NowArea, GoalArea))
            {
                AreaName area = LinkAreaData.Adjoin(NowArea, GoalArea, null);
                if (AreaNameExt.IsEnable(area) && !AreaNameExt.IsEqual(NowArea, area))
                {
                    ChangeCurrentArea(area, true);
                    return true;
                }
            }
        }

        // Second fallback: send the villager home unless already heading there. This is the only
        // path that returns false.
        if (!IsGoHome)
        {
            GoHome();
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only for a farmer with no birth, critical state, date, event or date arranged for
    /// today, during the afternoon of day value 4 or 24. RescueFreeze uses the same afternoon and
    /// day values for farm table and granary work.
    /// </summary>
    public bool IsWheetEventFarmer
    {
        get
        {
            if (!IsHaveBaby && !IsCriticalCondition && !IsDate && !IsEvent && IsFarmer && TodayDate == null)
            {
                if (WorldData.SaveData.Today.IsAfternoon)
                {
                    switch (WorldData.SaveData.Today.ValueDay)
                    {
                        case 4:
                        case 24:
                            return true;
                    }
                }
            }
            return false;
        }
    }
}
