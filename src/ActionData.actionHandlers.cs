/*
 * Per-action handlers of ActionData. Each ActionCode has an init method, which picks the target
 * area through setTargetArea or pickupTargetArea, and a move method that is called step after
 * step; true keeps the task going and false lets it finish. Most move methods branch on whether
 * the character is active or in view. On screen they walk to a tagged scene object through
 * goPurposeObj or GotoObject. Off screen they apply the whole effect at once through the world
 * data, so hidden characters keep up with visible ones. TargetArea, TalkTarget, TalkWho and the
 * cached position lists are shared state of this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class ActionData
{
    public void initActionNone(AnimalData mob)
    {

    }
    /// <summary>
    /// The empty action has no step, so callMove finishes it immediately.
    /// </summary>
    public bool moveActionNone(AnimalData mob)
    {
        return false;
    }

    /// <summary>
    /// Every character gets the orchard as its target, but only sacred beasts do anything in
    /// moveActionClear.
    /// </summary>
    public void initActionClear(AnimalData mob)
    {
        setTargetArea(AreaName.area_orchard);
    }
    /// <summary>
    /// Only sacred beasts have a step here; on screen they walk to a Clear object, off screen they
    /// arrive instantly. Any other character fails and finishes.
    /// </summary>
    public bool moveActionClear(AnimalData mob)
    {
        // When a Clear object exists, the result of GotoObject is returned directly. A failed walk
        // therefore ends the task instead of falling through to the arrival below.
        if (mob.IsActive && mob.Tribe == AnimalData.TribeCode.SacredBeast)
        {
            GameObject[] objs = GameObject.FindGameObjectsWithTag("Clear");
            if (objs != null && objs.Length > 0)
            {
                return mob.GotoObject(objs[UnityUtility.RangeRandom(0, objs.Length)]);
            }
        }
        // Reached off screen, or on screen when there is no Clear object. The arrival is recorded
        // at once and the task continues.
        if (mob.Tribe == AnimalData.TribeCode.SacredBeast)
        {
            WorldData.SaveData.ArrivedBeast();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Chooses an area with ordinary drops, skipping dungeons, NPC-forbidden areas and other
    /// people's homes; prefers the current area. With no candidate it becomes a free wander.
    /// </summary>
    public void initActionPickupItem(AnimalData mob)
    {
        List<AreaName> lst = WorldData.DropData.ListAreaNormal();
        if (lst != null && lst.Count > 0)
        {
            // Dungeons and areas that NPCs may not enter are removed for every character, the
            // player included.
            lst.RemoveAll((f) => {return AreaData.IsDungeon(f) || AreaData.IsCanNotEnterNPCArea(f); });
            HumanData hd = mob.GetHuman;
            if(hd != null)
            {
                // A home area stays only if TestHome accepts it for this human. Non-humans skip
                // this filter, so homes are not removed for them.
                lst.RemoveAll((f) => { return AreaData.IsHomeArea(f) && !hd.TestHome(f); });
            }
            if (lst.Count > 0)
            {
                // The current area wins whenever it is still a candidate. Otherwise one of the
                // remaining areas is picked at random.
                if (lst.FindIndex((a) => { return a.IsEqual(mob.NowArea); }) >= 0)
                {
                    setTargetArea(mob.NowArea);
                }
                else
                {
                    setTargetArea(lst[UnityUtility.RangeRandom(0, lst.Count)]);
                }
                return;
            }
        }
        // No list, an empty list, or every area filtered out: the area choice of the free-wander
        // task is used instead.
        initActionFreeRandom(mob);
    }
    /// <summary>
    /// On screen walks to the drop object at the exact stored position with matching item id; off
    /// screen eats (for Imu) or picks up at once. False when nothing is found.
    /// </summary>
    public bool moveActionPickupItem(AnimalData mob)
    {
        // On screen, the drop chosen by ThinkData still needs a scene object at its stored
        // position with the same item id. With no match the method returns false and the task
        // ends.
        if (mob.IsActive)
        {
            DropData.DropInfo drop;
            if (mob.IsImu)
            {
                drop = ThinkData.FindImuFoods(mob);
            }
            else
            {
                drop = ThinkData.FindDropItem(mob);
            }
            if (drop != null)
            {
                GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.TagToString(WorldData.Tag.DropItem));
                if (objs != null && objs.Length > 0)
                {
                    Vector3 pos = drop.Point.Point;
                    foreach (GameObject obj in objs)
                    {
                        // Vector3.Equals compares each component exactly, so any drift between the
                        // stored position and the scene object makes the match fail.
                        if (obj.transform.position.Equals(pos) && obj.GetComponent<ZoneDropItem>().ItemId == drop.ItemId)
                        {
                            return mob.GotoObject(obj);
                        }
                    }
                }
            }
        }
        else if (mob.IsImu)
        {
            // Off screen, an Imu eats the food where it lies. Other characters pick the item up
            // through their human record.
            DropData.DropInfo drop = ThinkData.FindImuFoods(mob);
            if (drop != null)
            {
                return WorldData.DropData.Eat(mob, drop.Point);
            }
        }
        else
        {
            DropData.DropInfo drop = ThinkData.FindDropItem(mob);
            if (drop != null)
            {
                return WorldData.DropData.Pickup(mob.GetHuman, drop.Point);
            }
        }
        return false;
    }

    public void initActionFishing(AnimalData mob)
    {
        // The target comes from the fishing spot areas that AreaData gives for this character.
        pickupTargetArea(AreaData.GetFishingSpotAreas(mob), mob);
    }

    /// <summary>
    /// Off screen a whole fishing trip is resolved at once: bait is used, a fish is drawn and, if
    /// the catch succeeded and fits the stack limit, added and held, then delivered.
    /// </summary>
    public bool moveActionFishing(AnimalData mob)
    {
        if (mob.IsActive)
        {
            // On screen, the catch itself is handled at the fishing spot object. This step only
            // walks there.
            return goPurposeObj(mob, WorldData.Tag.Fishing);
        }
        else
        {
            HumanData human = mob.GetHuman;
            if (human != null)
            {
                // Bait is fitted first. Both result branches below then take one of
                // FishingBaitItem out of the bag.
                human.SetBaitNPC();
                FishingData fishingData = new FishingData(human);
                // A newly constructed object is never null, so this test always passes.
                if (fishingData != null)
                {
                    // If no fish is drawn, no bait is used and nothing is delivered, but the call
                    // still returns true below.
                    MasterFish fish = fishingData.LotteryFish;
                    if (fish != null)
                    {
                        FishingData.Result result = fishingData.GetResult();
                        if (result == FishingData.Result.Success)
                        {
                            // 釣竿に付けたエサを消去
                            human.AddItem(human.FishingBaitItem.Id, -1, false);
                            ItemData itemFish = new ItemData(fish.ItemId, 1);
                            // When the stack for this fish is full, the catch is not added, but
                            // the bait has already been used.
                            if (!human.IsLimitStackItem(itemFish.Id, 1))
                            {
                                human.AddItem(itemFish);
                                // 装備
                                human.SetHandItem(itemFish, true);
                            }
                        }
                        else if (result == FishingData.Result.Failed)
                        {
                            // 釣りに失敗した場合は、釣竿に付けたエサを消去
                            human.AddItem(human.FishingBaitItem.Id, -1, false);
                        }
                        // ドロップポイントに投げ込む
                        human.ItemDelivery(WorldData.Tag.Delivery);
                    }
                }
                // Off screen, each call plays one whole trip and keeps the task. Only a character
                // without a human record returns false.
                return true;
            }
        }
        return false;
    }

    public void initActionTalk(AnimalData mob)
    {
    }

    /// <summary>
    /// Keeps a talk going until partners meet. On screen the character chases the partner until
    /// TalkMoveTimeoutTime; off screen or while skipping the talk resolves silently; in different
    /// areas the call stays open, and an inactive character follows an inactive partner unless the
    /// partner is in YomiArea.
    /// </summary>
    public bool moveActionTalk(AnimalData mob)
    {
        // The talk is driven by the TalkTarget partner. With no partner, or a null mob, it ends
        // with false at the bottom.
        AnimalData you = TalkTarget;
        if (mob != null && you != null)
        {
            if (you.NowArea.IsEqual(mob.NowArea))
            {
                // Only an active character that is not skipping time chases the partner. Anything
                // else goes to the else branch and resolves in one call.
                if (mob.IsActive && !WorldData.IsSkipping)
                {
                    // 会いに行く
                    if (mob.IsView && you.IsView)
                    {
                        // The timer is replaced only when the goal object changes, so its total
                        // keeps growing across calls while the same partner is chased.
                        if (mob.RemainGoal.goal != you.ViewObject.gameObject)
                        {
                            mob.RemainGoal = new AnimalData.RemainTimer(you.ViewObject.gameObject);
                        }
                        // Past the timeout the step returns false, so the talk finishes.
                        if (mob.RemainGoal.total < mob.TalkMoveTimeoutTime)
                        {
                            // The destination is refreshed on every call so that a moving partner
                            // is followed. CheckNearTalk runs after each update.
                            mob.ViewObject.SetDestination(you.PointV3);
                            CheckNearTalk(mob);
                            return true;
                        }
                    }
                    else
                    {
                        // While either side has no view object, the call waits and returns true.
                        return true;
                    }
                }
                else
                {
                    // 応答無し
                    TalkWho = 0u;
                    // During a date on either side, SilentMode is not called, but the partner id
                    // has already been cleared.
                    if ((mob.IsHuman && mob.GetHuman.IsDate) || (you.IsHuman && you.GetHuman.IsDate))
                    {
                        // デート中
                    }
                    else
                    {
                        TalkData.SilentMode(mob, you);
                    }
                    // 終了
                    return true;
                }
            }
            else
            {
                // The partners are in different areas. An active character keeps walking and
                // waits. An inactive one may jump to an inactive partner's area.
                if (mob.IsActive)
                {
                    // アクティブ状態は移動しながら会おうとしているので終了先送り
                }
                else
                {
                    if (!you.IsActive)
                    {
                        // 相手も非アクティブなら相手のエリアへ移る
                        if (you.NowArea != AreaData.YomiArea)
                        {
                            mob.NowArea = you.NowArea;
                        }
                    }
                }
                // 中間地点では終了しない
                return true;
            }
        }
        // A null mob or a missing partner ends the talk.
        return false;
    }

    /// <summary>
    /// The chaser's target area is the leader's goal area.
    /// </summary>
    public void initActionDateChase(AnimalData mob)
    {
        // Expects a human: the result of GetHuman is used without a check.
        HumanData human = mob.GetHuman;
        HumanData you = human.GetActiveCouple;
        if (you != null)
        {
            // Only an active chaser is steered now. The target area is set either way, so a chaser
            // that is off screen still travels to the leader's goal area.
            if (human.IsActive)
            {
                activeChase(human, you);
            }
            setTargetArea(you.GoalArea);
        }
    }
    /// <summary>
    /// Points the chaser at the partner's current position and records the partner as remaining
    /// goal. If the partner has no view yet, WakeUpDelays is tried first, and the call still
    /// reports true on failure.
    /// </summary>
    private bool activeChase(AnimalData man, AnimalData you)
    {
        // Only an active, visible chaser is steered. The callers in this document ignore the
        // returned value.
        if (man.IsActive && man.IsView)
        {
            // The goal object is null when the partner has no view yet.
            man.RemainGoal = new AnimalData.RemainTimer(you.IsView ? you.ViewObject.gameObject : null);
            if (!you.IsView || you.ViewObject.Agent == null)
            {
                // WakeUpDelays is asked to give the partner a view. If it cannot, no destination
                // is set on this call.
                if(!WorldData.WakeUpDelays(you))
                {
                    return true;
                }
            }
            man.ViewObject.SetDestination(you.PointV3);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Chasing only continues while the partner is a leader whose own partner is this chaser;
    /// otherwise the chaser side of the date ends.
    /// </summary>
    public bool moveActionDateChase(AnimalData mob)
    {
        HumanData human = mob.GetHuman;
        if (human != null)
        {
            if (human.IsDateChaser)
            {
                HumanData you = human.GetActiveCouple;
                // The pairing must be mutual: the partner leads, and its own active couple has
                // this chaser's ManId.
                if (you != null && you.IsDateLeader && you.GetActiveCouple.ManId == human.ManId)
                {
                    // In the same area the chaser is steered toward the partner. Otherwise it
                    // follows by changing area, except into a dungeon, where it waits where it is.
                    if (human.NowArea == you.NowArea)
                    {
                        activeChase(human, you);
                    }
                    else if (!AreaData.IsDungeon(you.NowArea))
                    {
                        human.ChangeCurrentArea(you.NowArea, true);
                    }
                    // Returns true and keeps chasing even when no move was possible on this call.
                    return true;
                }
                else
                {
                    // 相手がリーダーでないので追跡終了
                    human.EndDateMarkChaser(0u);
                }
            }
        }
        // Non-humans and non-chasers end the task. A broken pairing also ends it, after clearing
        // the chaser mark through EndDateMarkChaser.
        return false;
    }


    public void initActionDateLead(AnimalData mob)
    {

    }
    public bool moveActionDateLead(AnimalData mob)
    {
        if (mob.IsActive)
        {
            // On screen, a DateSpot object is tried first, then any random purpose object. The
            // step returns false only if both fail.
            return goPurposeObj(mob, WorldData.Tag.DateSpot) || goRandomPurposeObj(mob);
        }
        else
        {
            // Off screen the character is placed at a random point and its timer advanced, so
            // positions stay consistent when it comes into view.
            mob.NowPoint.Random();
            // 前後のあわせ用。タイマー更新
            mob.UpdateTimer(WorldData.SaveData.Today);
        }
        return true;
    }

    /// <summary>
    /// Picks a random wander area. Fight rivals prefer a dungeon; work rivals switch to fishing;
    /// Mofu go to their recovery area; everyone else draws from the free wander list.
    /// </summary>
    public void initActionFreeRandom(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        AreaName area;
        // The else branch is taken both for non-humans and for the player. There, only a Mofu
        // record leads to its recovery area, and everyone else uses the random draw below.
        if (man != null && !man.IsPlayer)
        {
            if (WorldData.Companys.Rivals.IsFightRival(man))
            {
                // ライバル筆頭はダンジョン主戦派
                area = AreaData.ChoiceRandomDungeon(man);
                // If no dungeon is enabled for this rival, it falls through to the normal random
                // draw below.
                if (area.IsEnable())
                {
                    setTargetArea(area);
                    return;
                }
            }
            else if (WorldData.Companys.Rivals.IsWorkRival(man))
            {
                // 経験値系ライバル筆頭は釣り
                Action = ActionCode.Fishing;
                // The task itself becomes Fishing, and its target area comes from
                // initActionFishing. The free-wander draw is skipped.
                initActionFishing(mob);
                return;
            }
        }
        else
        {
            MofuData mofu = mob.GetMofu;
            if (mofu != null)
            {
                setTargetArea(mofu.RecoverMofuArea(AreaName.unknown));
                return;
            }
        }

        // A disabled result leaves TargetArea as it was.
        area = AreaData.LotteryRandomArea(AreaData.FreeRandomAreas(mob));
        if (area.IsEnable())
        {
            setTargetArea(area);
        }
    }
    /// <summary>
    /// On screen keeps walking to an existing target object or picks a new spot; off screen
    /// teleports to a random point. The player always fails here when no object remains, because
    /// goRandomPurposeObj refuses the player.
    /// </summary>
    public bool moveActionFreeRandom(AnimalData mob)
    {
        if (mob.IsActive)
        {
            // An existing remaining goal is followed again on every call, so the character keeps
            // moving toward the same object.
            if (mob.RemainGoal.IsExist)
            {
                mob.ViewObject.SetDestination(mob.RemainGoal.goal.transform.position);
                return true;
            }
            if (goRandomPurposeObj(mob))
            {
                return true;
            }
            return false;
        }
        else
        {
            mob.NowPoint.Random();
            // 前後のあわせ用。タイマー更新
            mob.UpdateTimer(WorldData.SaveData.Today);
        }

        return true;
    }
    public void initActionPickFree(AnimalData mob)
    {
        // The target is one of the plant areas, chosen by pickupTargetArea.
        pickupTargetArea(AreaData.PlantAreas, mob);
    }
    public bool moveActionPickFree(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Plant, null);
        }
        else
        {
            // The hidden gathering always returns true, even when nothing could be gathered.
            replayGather(mob.GetHuman, WorldData.Tag.Plant);
        }
        return true;
    }
    /// <summary>
    /// Gathers up to 10 times in one go, stopping at the first empty result, to match what an
    /// on-screen visit yields.
    /// </summary>
    private void replayGather(HumanData man, WorldData.Tag tag)
    {
        int i = 0;
        // The test i++ < 10 is passed while i is 0 to 9 before the increment, so the body runs at
        // most ten times.
        while (i++ < 10)
        {
            // Example: if the fourth call yields nothing, three items were gathered and the replay
            // stops.
            if (!man.Gather(tag).IsExist)
            {
                break;
            }
        }
    }
    public void initActionShearing(AnimalData mob)
    {
        // The result is ignored. When no area has an unshorn Mofu, TargetArea stays as it was.
        pickupMofuArea(mob);
    }
    /// <summary>
    /// Picks a Mofu area that still has an unshorn animal: the current target first, then the
    /// current area, then a random one among the rest. False when none has one.
    /// </summary>
    private bool pickupMofuArea(AnimalData mob)
    {
        if (mob != null)
        {
            AreaName[] mofu = AreaData.MofuAreas;
            AreaName targetAreaName = TargetArea;
            // The current target is kept, without calling setTargetArea, while it still has an
            // unshorn Mofu.
            if (AreaData.IsContainsArea(mofu, targetAreaName))
            {
                if (GetShearingTargetMofu(targetAreaName) != null)
                {
                    // 目標エリアに毛刈り対象が居る
                    return true;
                }
            }

            if (AreaData.IsContainsArea(mofu, mob.NowArea))
            {
                if (GetShearingTargetMofu(mob.NowArea) != null)
                {
                    // 現在エリアに毛刈り対象が居る
                    setTargetArea(mob.NowArea);
                    return true;
                }
            }

            // 毛刈り対象が居る他のエリアを検索する
            List<AreaName> areaHasMofu = new List<AreaName>();
            foreach (AreaName area in mofu)
            {
                // The target and current areas were already checked above, so they are skipped.
                if (area == targetAreaName || area == mob.NowArea)
                {
                    continue;
                }
                MofuData am = GetShearingTargetMofu(area);
                if (am != null)
                {
                    areaHasMofu.Add(area);
                }
            }
            if (areaHasMofu.Count > 0)
            {
                // The final pick among the qualifying areas is left to pickupTargetArea, and its
                // result is returned.
                return pickupTargetArea(areaHasMofu.ToArray(), mob);
            }
        }
        return false;
    }
    /// <summary>
    /// On screen the shearer follows the chosen Mofu until its object disappears, then picks
    /// another; off screen the shearing happens immediately.
    /// </summary>
    public bool moveActionShearing(AnimalData mob)
    {
        HumanData human = mob.GetHuman;
        if (mob.IsActive)
        {
            // The remaining goal may be something other than a Mofu; in that case it is dropped.
            if (human.RemainGoal.IsExist)
            {
                Mofu mofu = human.RemainGoal.goal.GetComponent<Mofu>();
                if (mofu != null)
                {
                    // Shearing継続中
                    human.ViewObject.SetDestination(mofu.transform.position);
                    return true;
                }
                else
                {
                    // 見失った
                    human.ClearRemainGoal();
                }
            }

            // A new target is drawn at random whenever there is none, but it is only followed when
            // it is visible. Otherwise the step falls through to false.
            MofuData mofuData = GetShearingTargetMofu(human.NowArea);
            if (mofuData != null && mofuData.IsView)
            {
                human.RemainGoal = new AnimalData.RemainTimer(mofuData.ViewObject.gameObject);
                human.ViewObject.SetDestination(mofuData.PointV3);
                return true;
            }
        }
        else
        {
            MofuData mofuData = GetShearingTargetMofu(human.NowArea);
            if (mofuData != null)
            {
                // Off screen one Mofu per call is sheared and then Reset with the shearer.
                mofuData.SetNaked();
                mofuData.Reset(human);
                return true;
            }
        }
        // False ends the task: on screen nothing visible to shear, off screen no unshorn Mofu in
        // the area.
        return false;
    }
    /// <summary>
    /// Random unshorn Mofu in area, or null when none remains.
    /// </summary>
    public static MofuData GetShearingTargetMofu(AreaName area)
    {
        List<AnimalData> lst = WorldData.GetMofuListArea(area);
        if (lst != null)
        {
            List<MofuData> tmp = null;
            foreach (AnimalData a in lst)
            {
                MofuData m = a.GetMofu;
                if (m != null && !m.IsNaked)
                {
                    // The list is created on the first match only, so an area with no unshorn Mofu
                    // allocates nothing.
                    if (tmp == null)
                    {
                        tmp = new List<MofuData>();
                    }
                    tmp.Add(m);
                }
            }
            if (tmp != null && tmp.Count > 0)
            {
                return tmp[UnityUtility.RangeRandom(0, tmp.Count)];
            }
        }
        return null;
    }
    public void initActionMine(AnimalData mob)
    {
        pickupTargetArea(AreaData.MineAreas, mob);
    }
    public bool moveActionMine(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Mine);
        }
        else
        {
            replayGather(mob.GetHuman, WorldData.Tag.Mine);
        }
        return true;
    }

    public void initActionHerb(AnimalData mob)
    {
        pickupTargetArea(AreaData.HerbAreas, mob);
    }
    public bool moveActionHerb(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Herb);
        }
        else
        {
            replayGather(mob.GetHuman, WorldData.Tag.Herb);
        }
        return true;
    }
    /// <summary>
    /// Finds the character's own field area for gType. When the character is elsewhere, a matching
    /// house field is used if it stands there or, otherwise, with a 400 in 1000 chance (40%).
    /// </summary>
    private AreaName initHouseFarmAction(HumanData man, GardenType gType)
    {
        if (man != null)
        {
            // An area that is not enabled means this human has no field of gType, and the result
            // is unknown.
            AreaName area = WorldData.FarmDatas.Find(man, gType);
            if (area.IsEnable())
            {
                if (!man.NowArea.IsEqual(area))
                {
                    GardenType gt;
                    switch (gType)
                    {
                        case GardenType.Wheat:
                            gt = GardenType.HouseWheat;
                            break;
                        case GardenType.Vegetable:
                            gt = GardenType.HouseVegetable;
                            break;
                        default:
                            gt = GardenType.None;
                            break;
                    }
                    // Types without a house variant, or a human without a house field, keep the
                    // main field.
                    if (gt != GardenType.None)
                    {
                        AreaName man2 = WorldData.FarmDatas.Find(man, gt);
                        if (man2.IsEnable())
                        {
                            if (man.NowArea.IsEqual(man2) || UnityUtility.RangeRandom(0, 1000) < 400)
                            {
                                return man2;
                            }
                        }
                    }
                }
                return area;
            }
        }
        return AreaName.unknown;
    }
    public void initActionWheat(AnimalData mob)
    {
        setTargetArea(initHouseFarmAction(mob.GetHuman, GardenType.Wheat));
    }
    /// <summary>
    /// Harvests a ripe or withered plot. A withered plot still counts as handled even if nothing is
    /// gained; a plot below the harvest stage returns false.
    /// </summary>
    private static bool execHarvest(GardenData gd,HumanData man)
    {
        if (gd != null)
        {
            // Harvest is tried for every stage ordered at or after Harvest. Earlier stages return
            // false.
            if (gd.Stage >= GardenStage.Harvest)
            {
                ItemData result = gd.Harvest(man);
                if (result.IsExist)
                {
                    man.AddItem(result);
                    // The job point follows the plot type. House fields earn the same point as
                    // open fields of the same crop.
                    AddGardenJobPoint(man, gd.Type);
                    if (man.IsPlayer)
                    {
                        // Only the player's vegetable harvests raise the Harvest counter. Wheat
                        // does not.
                        switch (gd.Type)
                        {
                            case GardenType.Vegetable:
                            case GardenType.HouseVegetable:
                                WorldData.Achievement.UpdateCount(AchievementData.Condition.Harvest, 1);
                                break;
                        }
                    }
                    return true;
                }
                else if (gd.Stage == GardenStage.Withered)
                {
                    // A withered plot that yields nothing still counts as handled, so the callers
                    // return true.
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Seed for gType: a shop seed if one can be chosen, otherwise the cheapest master seed,
    /// falling back to the house variant. Only Wheat and Vegetable are handled; others give
    /// ItemData.None.
    /// </summary>
    public static ItemData ScanMasterSeed(HumanData man,GardenType gType,int count)
    {
        ItemData seed = ItemData.None;
        if (gType == GardenType.Wheat || gType == GardenType.Vegetable)
        {
            // A shop seed wins whenever ShopData.ChoiceSeed finds one for this human and type.
            MasterShop mshop = ShopData.ChoiceSeed(man, gType);
            if (mshop != null)
            {
                seed = new ItemData(mshop.Item.Id, count);
            }
            else
            {
                // Falls back to every master item whose GardenType equals gType, and to the house
                // variant only when there is none.
                List<MasterItem> bms = Master.Item.FindAll((m) => { return m.GardenType == gType; });
                if (bms == null || bms.Count == 0)
                {
                    switch (gType)
                    {
                        case GardenType.Wheat:
                            bms = Master.Item.FindAll((m) => { return m.GardenType == GardenType.HouseWheat; });
                            break;
                        case GardenType.Vegetable:
                            bms = Master.Item.FindAll((m) => { return m.GardenType == GardenType.HouseVegetable; });
                            break;
                    }
                }
                if (bms != null && bms.Count > 0)
                {
                    // The sort is by Price, lowest first, so bms[0] is the cheapest. List.Sort is
                    // not stable, so equal prices come out in no fixed order.
                    if (bms.Count >= 2)
                    {
                        //　よりお安い種をば
                        bms.Sort((x, y) => {  return x.Price - y.Price; });
                    }
                    // count is the stack size of the returned seed. scanMasterSeed asks for 10.
                    seed = new ItemData(bms[0].Id, count);
                }
            }
        }
        return seed;
    }
    private static ItemData scanMasterSeed(HumanData man, GardenType gType)
    {
        return ScanMasterSeed(man, gType, 10);
        
    }
    private static bool testSeed(ItemData what, GardenType gType)
    {
        if (what.IsExist)
        {
            // 所持している種が対象
            return TestSeed(what.Item, gType);
        }
        return false;
    }
    /// <summary>
    /// A seed matches when its crop record for stage 1 can be planted in gType.
    /// </summary>
    public static bool TestSeed(MasterItem what, GardenType gType)
    {
        if (what != null && what.Type == ItemType.Seed)
        {
            // The seed's EffectValue is read as a crop id, and stage 1 of that crop decides which
            // field type it fits.
            uint id = (uint)what.EffectValue;
            // An id of 0 has no crop and fails the test.
            if (id != 0)
            {
                MasterCrop mc = Master.GetCropRecord(id, 1u);
                if (mc != null)
                {
                    if(GardenData.IsPlantType(mc.GardenType, gType))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Makes sure the hand holds a usable seed: the hand first, then the bag, then (NPCs only) ten
    /// newly bought master seeds.
    /// </summary>
    private static bool scanSetHandSeed(HumanData man, GardenType gType)
    {
        // 手持ちを見てから
        ItemData hand = man.HandItem;
        if (testSeed(hand, gType))
        {
            // 手持ちが対象
            return true;
        }
        // 所持品から
        ItemData scan = man.FindBagItem((f) => { return testSeed(f, gType); });
        if (scan.IsExist)
        {
            // 所持している種が対象
            man.SetHandItem(scan, true);
            return true;
        }
        if (!man.IsPlayer)
        {
            ItemData msd = scanMasterSeed(man, gType);
            if (msd.IsExist)
            { 
                // AddItem returns how many were added. With 0 or less, the seed is not put in hand
                // and the search fails.
                int add = man.AddItem(msd);
                if (add > 0)
                {
                    // The whole stack of ten is put in hand. The player never receives seeds this
                    // way.
                    man.SetHandItem(msd, true);
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Wheat and vegetable work prefers house fields before open fields.
    /// </summary>
    private bool gotoSoil(HumanData man,GardenType gType, GardenStage gStage)
    {
        // If a house field has work, the open field of the same type is not tried on this call.
        if (gType == GardenType.Wheat)
        {
            if (houseGotoSoil(man, GardenType.HouseWheat, gStage))
            {
                return true;
            }
        }
        else if (gType == GardenType.Vegetable)
        {
            if (houseGotoSoil(man, GardenType.HouseVegetable, gStage))
            {
                return true;
            }
        }

        // Other types go straight to their own field. For Wheat and Vegetable this is the second
        // attempt.
        return houseGotoSoil(man, gType, gStage);
    }
    /// <summary>
    /// Days 5 to 18 are the busy season, when vegetable workers may move to wheat.
    /// </summary>
    private bool isVegetable2WheatNPC()
    {
        if (WorldData.SaveData.Today.ValueDay > 4 && WorldData.SaveData.Today.ValueDay < 19)
        {
            // 5日～18日までを繁忙期とします
            return true;
        }
        return false;
    }
    /// <summary>
    /// Sends the character to a plot of gType at gStage; NPCs with none switch to the related crop.
    /// On screen walks to a random matching plot; off screen does the work at the first plot that
    /// accepts it.
    /// </summary>
    private bool houseGotoSoil(HumanData man, GardenType gType, GardenStage gStage)
    {
        List<GardenData> gardens = WorldData.FarmDatas.Find(man, gType, gStage);
        // Only NPCs switch crops. The player works only the requested type.
        if (!man.IsPlayer)
        {
            if(gardens == null || gardens.Count == 0)
            {
                GardenType other = GardenType.None;
                // Wheat workers always fall back to vegetables. Vegetable workers fall back to
                // wheat only during the busy season.
                switch (gType)
                {
                    case GardenType.HouseWheat:
                        other = GardenType.HouseVegetable;
                        break;
                    case GardenType.Wheat:
                        other = GardenType.Vegetable;
                        break;
                    case GardenType.HouseVegetable:
                        if(isVegetable2WheatNPC())
                        {
                            other = GardenType.HouseWheat;
                        }
                        break;
                    case GardenType.Vegetable:
                        if (isVegetable2WheatNPC())
                        {
                            other = GardenType.Wheat;
                        }
                        break;
                }
                if(other != GardenType.None)
                {
                    // The fallback list replaces the original one even when it is empty too. gType
                    // changes as well, so hidden planting below looks for seeds of the fallback
                    // type.
                    gardens = WorldData.FarmDatas.Find(man, other, gStage);
                    // 対象の畑が無い場合は別の畑で働く
                    gType = other;
                }
            }
        }
        // Growing plots are only visited if they actually need care.
        if (gStage == GardenStage.Growing_1 && gardens != null && gardens.Count > 0)
        {
            // 世話しないといけないやつする
            gardens.RemoveAll((c) => { return !c.IsCare; });
        }
        if (gardens != null && gardens.Count > 0)
        {
            // Active characters walk to a random matching plot object. Inactive ones work the
            // plots in list order and stop at the first that succeeds.
            if (man.IsActive)
            {
                List<GameObject> listFields = new List<GameObject>();
                foreach (GardenData gd in gardens)
                {
                    // Plot objects are found by name, ZoneFarm_<block> / <soil>; renaming these
                    // scene objects breaks the lookup.
                    GameObject obj = GameObject.Find("ZoneFarm_" + gd.BlockNo);
                    if (obj != null)
                    {
                        // The soil child is looked up by SoilNo as its name. Plots without a scene
                        // object are skipped.
                        Transform tr = obj.transform.Find(gd.SoilNo.ToString());
                        if (tr != null)
                        {
                            listFields.Add(tr.gameObject);
                        }
                    }
                }
                if (listFields.Count > 0)
                {
                    return man.GotoObject(listFields[UnityUtility.RangeRandom(0, listFields.Count)]);
                }
            }
            else
            {
                foreach (GardenData gd in gardens)
                {
                    if (SetFarmWorkingNPC(gType, gd, man))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Performs one off-screen job on a plot owned by man: harvest, care or planting. Planting only
    /// happens on an empty plot with a matching seed in hand, and uses one seed.
    /// </summary>
    public static bool SetFarmWorkingNPC(GardenType gType, GardenData gd, HumanData man)
    {
        if (gd != null && man != null)
        {
            // IsMine is checked with the human's current area, type, block and soil. If it fails,
            // nothing is done and the result is false.
            if (WorldData.FarmDatas.IsMine(man.NowArea, man, gType, gd.BlockNo, gd.SoilNo))
            {
                // A harvest that fails on such a plot falls through to false. Care and planting
                // are not tried instead.
                if (gd.Stage == GardenStage.Harvest || gd.Stage == GardenStage.Withered)
                {
                    if (execHarvest(gd, man))
                    {
                        return true;
                    }
                }
                else if (gd.Stage >= GardenStage.Seed && gd.Stage <= GardenStage.Withering)
                {
                    // 世話
                    if (gd.Care())
                    {
                        // The plot's fatigue is added to the worker only when Care succeeds.
                        man.AddFatigue(gd.Fatigue);
                        return true;
                    }
                }
                else if (gd.Stage == GardenStage.None && scanSetHandSeed(man, gType))
                {
                    // scanSetHandSeed has just put a matching seed in hand, buying one first for
                    // NPCs if needed.
                    ItemData handitem = man.HandItem;
                    if (handitem.IsExist)
                    {
                        // The hand item's EffectValue is passed to Plant as the crop id, in the
                        // same way that TestSeed reads it.
                        uint id = (uint)handitem.EffectValue;
                        if (gd.Plant(id, 1u))
                        {
                            // 植え付け後に段階を更新
                            gd.UpdateStage();
                            // One seed is removed only after Plant succeeds.
                            man.AddItem(handitem.Id, -1, false);
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Awards a job point matching the garden type; unlisted types give none.
    /// </summary>
    public static void AddGardenJobPoint(HumanData humanData, GardenType gardenType)
    {
        if (humanData != null)
        {
            JobPointData.Type t;
            // House and open fields of the same crop share one job point type.
            switch (gardenType)
            {
                case GardenType.AtriumFlower1:
                    t = JobPointData.Type.AtriumFlower1;
                    break;
                case GardenType.AtriumFlower2:
                    t = JobPointData.Type.AtriumFlower2;
                    break;
                case GardenType.TropicalBee:
                    t = JobPointData.Type.TropicalBee;
                    break;
                case GardenType.TropicalFruit:
                    t = JobPointData.Type.TropicalFruit;
                    break;
                case GardenType.Wheat:
                case GardenType.HouseWheat:
                    t = JobPointData.Type.Wheat;
                    break;
                case GardenType.Vegetable:
                case GardenType.HouseVegetable:
                    t = JobPointData.Type.Vegetable;
                    break;
                case GardenType.Garden:
                    t = JobPointData.Type.Garden;
                    break;
                case GardenType.TropicalFlower:
                    t = JobPointData.Type.TropicalFlower;
                    break;
                default:
                    return;
            }
            humanData.AddJobPoint(t);
        }
    }

    public bool moveActionWheat(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            // On crop day harvesting comes first. If it fails, the normal order below runs, and
            // that order tries Harvest again after care.
            if (WorldData.SaveData.Today.IsWheatCropDay)
            {
                if (gotoSoil(man, GardenType.Wheat, GardenStage.Harvest))
                {
                    return true;
                }
                // On crop day an off-screen NPC with nothing to harvest is still handed item 200
                // once, unless a traveller.
                if (!man.IsPlayer && !man.IsActive)
                {
                    // The IsHaveItem test keeps repeated calls from adding more than one.
                    if (!man.IsTraveler && !man.IsHaveItem(200u))
                    {
                        man.AddItem(200u, 1, false);
                    }
                }
            }
            // Normal order: care for growing plots, then harvest, then plant. False when none of
            // them applies, which ends the task.
            if (gotoSoil(man, GardenType.Wheat, GardenStage.Growing_1))
            {
                return true;
            }
            if (gotoSoil(man, GardenType.Wheat, GardenStage.Harvest))
            {
                return true;
            }
            if (gotoSoil(man, GardenType.Wheat, GardenStage.None))
            {
                return true;
            }
        }
        return false;
    }

    public void initActionVegetable(AnimalData mob)
    {
        setTargetArea(initHouseFarmAction(mob.GetHuman, GardenType.Vegetable));
    }
    public bool moveActionVegetable(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            // Same order as wheat, but without the crop-day branch.
            if (gotoSoil(man, GardenType.Vegetable, GardenStage.Growing_1))
            {
                return true;
            }
            if (gotoSoil(man, GardenType.Vegetable, GardenStage.Harvest))
            {
                return true;
            }
            if (gotoSoil(man, GardenType.Vegetable, GardenStage.None))
            {
                return true;
            }
        }
        return false;
    }

    public void initActionGarden(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            // The target is this human's flower area. Nothing is set when that area is disabled.
            AreaName area = FarmData.GetFlowerArea(man);
            if (area.IsEnable())
            {
                setTargetArea(area);
            }
        }
    }
    public bool moveActionGarden(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Garden);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Seeds are planted into an empty plot from this list, so the list must contain
                // empty plots for planting to work.
                List<GardenData> gdl = WorldData.FarmDatas.Find(man, GardenType.Garden, GardenStage.Seed);
                // A seed in hand is planted into the first empty plot, with EffectValue and 6u as
                // arguments. If planting succeeds, the step ends there without harvesting.
                if (man.HandItem.Type == ItemType.Seed)
                {
                    GardenData gd = gdl.Find((f) => { return f.Stage == GardenStage.None; });
                    if (gd != null)
                    {
                        if (gd.Plant((uint)man.HandItem.EffectValue, 6u))
                        {
                            return true;
                        }
                    }
                }
                // Harvest is tried on the first harvestable or withered plot, whether or not
                // planting was attempted.
                GardenData harvest = gdl.Find((f) => { return f.Stage == GardenStage.Harvest || f.Stage == GardenStage.Withered; });
                if (harvest != null)
                {
                    if (execHarvest(harvest, man))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public void initActionShed(AnimalData mob)
    {
        setTargetArea(AreaData.LadaHouse);
    }
    /// <summary>
    /// Loads feed positions once and keeps them for every later call; a missing resource leaves an
    /// empty list, so no feed is placed.
    /// </summary>
    private void loadHideFeedPos()
    {
        if (listFeedPos == null)
        {
            // The list is assigned before loading, so a missing or empty resource is not loaded
            // again on later calls.
            listFeedPos = new List<Vector3>();
            Dictionary<string, object> json = ResourceLoad.Json("FeedPos");
            if (json != null)
            {
                foreach (object v in json.Values)
                {
                    // Each value must be a dictionary with string entries x, y and z, otherwise
                    // the cast or lookup throws.
                    Dictionary<string, object> d = (Dictionary<string, object>)v;
                    string x = (string)d["x"];
                    string y = (string)d["y"];
                    string z = (string)d["z"];
                    listFeedPos.Add(new Vector3(float.Parse(x), float.Parse(y), float.Parse(z)));
                }
            }
        }
    }
    /// <summary>
    /// Humans place feed; Lada eat it. Off screen a human with item 960 drops one at the first free
    /// feed position; Lada eat the first feed found and always report success.
    /// </summary>
    public bool moveActionShed(AnimalData mob)
    {
        if (mob.IsActive)
        {
            if (mob.IsHuman)
            {
                // Humans look for a feed zone without info and Lada for one with info. Without
                // one, humans try any Feed object and Lada wander.
                Zone zone = findZone(WorldData.Tag.Feed, false);
                if (zone != null)
                {
                    return mob.GotoObject(zone.gameObject);
                }
                else
                {
                    return goPurposeObj(mob, WorldData.Tag.Feed);
                }
            }
            else if (mob.IsLada)
            {
                Zone zone = findZone(WorldData.Tag.Feed, true);
                if (zone != null)
                {
                    return mob.GotoObject(zone.gameObject);
                }
                else
                {
                    return moveActionFreeRandom(mob);
                }

            }
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Off screen, only a human carrying at least one item 960 places feed. Without it,
                // the step falls through to the final false.
                if (man.CountItem(960u) > 0)
                {
                    // 餌
                    loadHideFeedPos();
                    if (listFeedPos != null && listFeedPos.Count > 0)
                    {
                        List<DropData.DropInfo> feeds = WorldData.DropData.GetListFeed();
                        if (feeds != null)
                        {
                            // Once every position holds feed no more is placed, but the step still
                            // succeeds.
                            if(feeds.Count >= listFeedPos.Count)
                            {
                                // これ以上は増えない
                                return true;
                            }
                        }
                        // 空いている餌の位置に置く
                        List<Vector3> lst = new List<Vector3>(listFeedPos);
                        if (feeds != null)
                        {
                            // Positions that already hold feed are removed from a copy, so
                            // listFeedPos itself is left unchanged.
                            lst.RemoveAll((b) =>
                            {
                                return feeds.FindIndex((a) =>
                                {
                                    // Positions are compared exactly, so stored and loaded
                                    // coordinates must match bit for bit.
                                    return a.Point.Point.x == b.x && a.Point.Point.y == b.y && a.Point.Point.z == b.z;
                                }) >= 0;
                            });
                        }
                        if (lst != null && lst.Count > 0)
                        {
                            // Free positions are tried in the order of the resource. The first
                            // successful Drop awards a Feed job point and ends the step.
                            foreach (Vector3 rnd in lst)
                            {
                                DropData.DropInfo di = WorldData.DropData.Drop(man, new GamePoint(mob.NowArea, rnd, Vector3.zero), 960u, DropData.Kind.Feed);
                                if (di != null)
                                {
                                    man.AddJobPoint(JobPointData.Type.Feed);
                                    return true;
                                }
                            }
                        }
                    }
                    // False when no position is loaded or every Drop failed.
                    return false;
                }
            }
            else
            {
                // Non-humans other than Lada fall through to false.
                LadaData lada = mob.GetLada;
                if (lada != null)
                {
                    // ドロップされてる餌を食べる
                    List<DropData.DropInfo> lst = WorldData.DropData.List(mob.NowArea, false);
                    foreach (DropData.DropInfo di in lst)
                    {
                        if (di.Kind == DropData.Kind.Feed)
                        {
                            if (WorldData.DropData.Eat(mob, di.Point))
                            {
                                // 食べた
                                return true;
                            }
                            // Only the first feed is tried; if eating fails none of the others are
                            // attempted.
                            break;
                        }
                    }
                    // A Lada with no feed in reach, or whose meal failed, still keeps the task.
                    return true;
                }
            }
        }
        return false;
    }
    public void initActionFodder(AnimalData mob)
    {
        setTargetArea(AreaData.LadaHouse);
    }

    public bool moveActionFodder(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Fodder);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Off screen the human collects Lada grass at once, and the step keeps the task.
                man.GetLadaGrass();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Cooks one random valid recipe for place, ten at a time, only if man belongs to team (Unknown
    /// means anyone).
    /// </summary>
    private bool exeActionHideFusion(FusionPlace place,HumanData man,HumanData.Group team)
    {
        if (man != null)
        {
            // Unknown admits everyone. Any other team admits only members of that company.
            if(team == HumanData.Group.Unknown || (team != HumanData.Group.Unknown && man.Company == team))
            {
                // ListOK supplies the candidate recipes for this place and human, and one is drawn
                // at random.
                List<MasterItemFusion> lst = KitchenData.ListOK(place, man);
                if (lst != null && lst.Count > 0)
                {
                    MasterItemFusion mf = lst[UnityUtility.RangeRandom(0, lst.Count)];
                    if (KitchenData.Cooking(man, mf, 10))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public void initActionMakeCheese(AnimalData mob)
    {
        setTargetArea(AreaData.CraftCheeseArea);
    }
    public bool moveActionMakeCheese(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.MakeCheese);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Only farmers cook here. The result is ignored, and the step returns true either
                // way.
                exeActionHideFusion(FusionPlace.Cheese, man, HumanData.Group.Farmer);
                if(!man.IsPlayer)
                {
                    // Off-screen NPCs go on to the next farm step right after making cheese.
                    man.StartFarmMove("Cheese");
                }
            }
        }
        return true;
    }
    public void initActionMatureCheese(AnimalData mob)
    {
        setTargetArea(AreaData.CraftCheeseArea);
    }
    public bool moveActionMatureCheese(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.MatureCheese);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Two deliveries in order: first to the mature-cheese spot, then the general
                // delivery.
                man.ItemDelivery(WorldData.Tag.MatureCheese);
                man.ItemDelivery(WorldData.Tag.Delivery);
            }
        }
        return true;
    }

    public void initActionLoom(AnimalData mob)
    {
        setTargetArea(AreaData.CraftKnightArea);
    }
    public bool moveActionLoom(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Loom);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Only knights weave. The step keeps the task even when nothing was made.
                exeActionHideFusion(FusionPlace.Loom, man, HumanData.Group.Knight);
            }
        }
        return true;
    }

    public void initActionStockBold(AnimalData mob)
    {
        pickupTargetArea(AreaData.DeliveryAreas, mob);
    }
    public bool moveActionStockBold(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Delivery);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                man.ItemDelivery(WorldData.Tag.Delivery);
            }
        }
        return true;
    }

    public void initActionMakeCraft(AnimalData mob)
    {
        setTargetArea(AreaData.CraftStrikerArea);
    }
    public bool moveActionMakeCraft(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.MakeCraft);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Only strikers craft here.
                exeActionHideFusion(FusionPlace.Craft, man, HumanData.Group.Striker);
            }
        }
        return true;
    }

    public void initActionStockCraft(AnimalData mob)
    {
        setTargetArea(AreaData.CraftStrikerArea);
    }
    public bool moveActionStockCraft(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.BlastFurnace);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Blast furnace first, then the general delivery, in the same pattern as mature
                // cheese.
                man.ItemDelivery(WorldData.Tag.BlastFurnace);
                man.ItemDelivery(WorldData.Tag.Delivery);
            }
        }
        return true;
    }
    public void initActionMakeMedicine(AnimalData mob)
    {
        setTargetArea(AreaData.CraftGunnerArea);
    }
    public bool moveActionMakeMedicine(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.MakeMedicine);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Only gunners make medicine.
                exeActionHideFusion(FusionPlace.Medicine, man, HumanData.Group.Gunner);
            }
        }
        return true;
    }

    public void initActionStockMedicine(AnimalData mob)
    {
        pickupTargetArea(AreaData.DeliveryAreas, mob);
    }
    public bool moveActionStockMedicine(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Delivery);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                man.ItemDelivery(WorldData.Tag.Delivery);
            }
        }
        return true;
    }
    public void initActionMakePerfume(AnimalData mob)
    {
        setTargetArea(AreaData.AtriumGardenArea);
    }
    public bool moveActionMakePerfume(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.MakePerfume);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Only the Temple group makes perfume.
                exeActionHideFusion(FusionPlace.Perfume, man, HumanData.Group.Temple);
            }
        }
        return true;
    }
    public void initActionExtractPerfume(AnimalData mob)
    {
        setTargetArea(AreaData.AtriumGardenArea);
    }
    public bool moveActionExtractPerfume(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.ExtractPerfume);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Extraction spot first, then the general delivery.
                man.ItemDelivery(WorldData.Tag.ExtractPerfume);
                man.ItemDelivery(WorldData.Tag.Delivery);
            }
        }
        return true;
    }

    public void initActionFlower(AnimalData mob)
    {
        setTargetArea(AreaData.AtriumGardenArea);
    }
    public bool moveActionFlower(AnimalData mob)
    {
        List<GardenType> lst = new List<GardenType>();
        if (UnityUtility.RangeRandom(0, 100) < 50)
        {
            lst.Add(GardenType.AtriumFlower1);
            lst.Add(GardenType.AtriumFlower2);
        }
        else
        {
            lst.Add(GardenType.AtriumFlower2);
            lst.Add(GardenType.AtriumFlower1);
        }
        while (lst.Count > 0)
        {
            // Each pass picks one of the remaining types at random and removes it on failure, so
            // each type is tried at most once. Only the Harvest stage is sought here.
            GardenType gt = lst[UnityUtility.RangeRandom(0, lst.Count)];

            if (gotoSoil(mob.GetHuman, gt, GardenStage.Harvest))
            {
                return true;
            }
            lst.Remove(gt);
        }
        return false;
    }
    public void initActionTropical(AnimalData mob)
    {
        setTargetArea(AreaData.GreenHouseArea);
    }
    public bool moveActionTropical(AnimalData mob)
    {
        List<GardenType> lst = new List<GardenType>();
        lst.Add(GardenType.TropicalBee);
        lst.Add(GardenType.TropicalFruit);
        lst.Add(GardenType.TropicalFlower);
        while (lst.Count > 0)
        {
            // For each type, care, harvest and planting are tried before moving on. The three
            // types are visited in random order.
            GardenType gt = lst[UnityUtility.RangeRandom(0, lst.Count)];
            if (gotoSoil(mob.GetHuman, gt, GardenStage.Growing_1))
            {
                return true;
            }
            if (gotoSoil(mob.GetHuman, gt, GardenStage.Harvest))
            {
                return true;
            }
            if (gotoSoil(mob.GetHuman, gt, GardenStage.None))
            {
                return true;
            }
            lst.Remove(gt);
        }
        return false;
    }

    public void initActionFruit(AnimalData mob)
    {
        setTargetArea(AreaData.OrchardArea);
    }
    public bool moveActionFruit(AnimalData mob)
    {
        // Apple cycle for farmers: a full basket (941) goes to stock, an empty one (940) is
        // filled, no basket sends them to get one.
        HumanData man = mob.GetHuman;
        // Only farmers, and only while FruitData is enabled. Everyone else ends the task.
        if (man != null && FruitData.IsEnable && man.Company == HumanData.Group.Farmer)
        {
            if (man.IsHaveItem(941u))
            {
                // 入れ物がリンゴで満たされている時
                man.StartStockApple();
            }
            else if (man.IsHaveItem(940u))
            {
                // 入れ物を持っている時はリンゴを採る
                if (man.IsActive)
                {
                    // The result of goPurposeObj is ignored, so the task continues even when no
                    // fruit object is found.
                    goPurposeObj(mob, WorldData.Tag.Fruit);
                }
                else
                {
                    FruitData.GetFruit(man);
                }
            }
            else
            {
                // 入れ物を持っていない時は入れ物を取りに行く
                man.StartBasket();
            }
            return true;
        }
        return false;
    }

    public void initActionKitchen(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            setTargetArea(man.HomeArea);
        }
    }
    public bool moveActionKitchen(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Kitchen);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Unknown team: anyone may cook at home.
                exeActionHideFusion(FusionPlace.Kitchen, man, HumanData.Group.Unknown);
            }
        }
        return true;
    }

    public void initActionPub(AnimalData mob)
    {
        setTargetArea(AreaData.PubArea);
    }
    public bool moveActionPub(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Shop1);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Off screen one random item from shop 1 is bought, the same shop as the Shop1 tag
                // used on screen. The task continues.
                ShopData.ChoiceRandomAndBuy(man, 1u, 1);
            }
            return true;
        }
    }

    public void initActionShopWeapon(AnimalData mob)
    {
        setTargetArea(AreaData.MarketArea);
    }
    public bool moveActionShopWeapon(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Shop2);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // A full bag first tries to sell something. Buying happens only when the bag is
                // not full or nothing could be sold.
                if (man.IsLimitBag && ShopData.ChoiceItemAndSale(man))
                {
                    return true;
                }
                else
                {
                    // One item from shop 2, matching the Shop2 tag used on screen.
                    ShopData.ChoiceRandomAndBuy(man, 2u, 1);
                }
                return true;
            }
        }
        // Off screen, only a missing human record ends the task.
        return false;
    }
    public void initActionShopFood(AnimalData mob)
    {
        setTargetArea(AreaData.MarketArea);
    }
    public bool moveActionShopFood(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Shop4);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Same sell-then-buy rule, with shop 4.
                if (man.IsLimitBag && ShopData.ChoiceItemAndSale(man))
                {
                    return true;
                }
                else
                {
                    ShopData.ChoiceRandomAndBuy(man, 4u, 1);
                }
                return true;
            }
        }
        return false;
    }
    public void initActionShopGift(AnimalData mob)
    {
        setTargetArea(AreaData.MarketArea);
    }
    public bool moveActionShopGift(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Shop5);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Same sell-then-buy rule, with shop 5.
                if (man.IsLimitBag && ShopData.ChoiceItemAndSale(man))
                {
                    return true;
                }
                else
                {
                    ShopData.ChoiceRandomAndBuy(man, 5u, 1);
                }
                return true;
            }
        }
        return false;
    }
    public void initActionShopOther(AnimalData mob)
    {
        setTargetArea(AreaData.MarketArea);
    }
    public bool moveActionShopOther(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Shop3);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                // Same sell-then-buy rule, with shop 3.
                if (man.IsLimitBag && ShopData.ChoiceItemAndSale(man))
                {
                    return true;
                }
                else
                {
                    ShopData.ChoiceRandomAndBuy(man, 3u, 1);
                }
                return true;
            }
        }
        return false;
    }
    public void initActionShopImport(AnimalData mob)
    {
        setTargetArea(AreaData.ImportShopArea);
    }
    public bool moveActionShopImport(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Shop6);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                if (man.IsLimitBag && ShopData.ChoiceItemAndSale(man))
                {
                    return true;
                }
                else
                {
                    // The import shop buys a weapon through ChoiceWeaponAndBuy instead of a random
                    // item.
                    ShopData.ChoiceWeaponAndBuy(man, 6u);
                }
                return true;
            }
        }
        return false;
    }
    public void initActionReceiptK(AnimalData mob)
    {
        setTargetArea(AreaData.Stadium2Area);
    }
    public bool moveActionReceiptK(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Receipt1);
        }
        else
        {
            HumanData man = mob.GetHuman;
            // Off-screen entry only counts if the character's visible action is still ReceiptK.
            if (man != null && man.ViewAction == ActionCode.ReceiptK)
            {
                // A failed entry, or a changed visible action, ends the task.
                if (WorldData.Companys.Knights.AddChoiceEntry(man))
                {
                    return true;
                }
            }
        }
        return false;
    }
    public void initActionReceiptG(AnimalData mob)
    {
        setTargetArea(AreaData.SocietyHallArea);
    }
    public bool moveActionReceiptG(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Receipt2);
        }
        else
        {
            // Candidate registration always returns true and keeps the task. The false argument is
            // passed as is.
            WorldData.Companys.Gunners.AddCandidate(mob.GetHuman, false);
            return true;
        }
    }
    public void initActionLeaderBox(AnimalData mob)
    {
        setTargetArea(AreaData.ParliamentArea);
    }
    public bool moveActionLeaderBox(AnimalData mob)
    {
        if(mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Ballot);

        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                ParliamentaryData.Policy policy;
                // Only the four groups have a policy to vote for; others end without voting.
                switch (man.Company)
                {
                    default:
                        return true;
                    case HumanData.Group.Knight:
                        policy = ParliamentaryData.Policy.KnightMember;
                        break;
                    case HumanData.Group.Striker:
                        policy = ParliamentaryData.Policy.StrikerMember;
                        break;
                    case HumanData.Group.Gunner:
                        policy = ParliamentaryData.Policy.GunnerMember;
                        break;
                    case HumanData.Group.Farmer:
                        policy = ParliamentaryData.Policy.FarmerMember;
                        break;
                }
                // One vote per call, for the member policy of the voter's own group.
                WorldData.SaveData.SelectPolicy(man, policy);
                return true;
            }
        }
        return false;
    }
    public void initActionGunnerBox(AnimalData mob)
    {
        setTargetArea(AreaData.SocietyHallArea);
    }
    public bool moveActionGunnerBox(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Ballot);
        }
        else
        {
            HumanData man = mob.GetHuman;
            // Only gunners vote. Others, and a failed choice, still return true below.
            if (man != null && man.Company == HumanData.Group.Gunner)
            {
                ParliamentaryData.Policy policy = scanGunnerVote(man);
                if (policy != ParliamentaryData.Policy.Unknown)
                {
                    WorldData.SaveData.SelectPolicy(man, policy);
                    return true;
                }
            }
        }
        return true;
    }
    /// <summary>
    /// Chooses a gunner to vote for among the first four members. A friend among them is chosen
    /// first; otherwise the one with the highest charm, keeping the earlier on ties.
    /// </summary>
    private ParliamentaryData.Policy scanGunnerVote(HumanData man)
    {
        List<HumanData> lst = WorldData.Companys.Gunners.CurrentMembers;
        if (lst != null)
        {
            // cap is the size of tblGunner. can holds at most that many members, in CurrentMembers
            // order.
            int cap = tblGunner.Length;
            List<HumanData> can = new List<HumanData>();
            int len = 0;
            foreach (HumanData c in lst)
            {
                // Members past the fourth are ignored since tblGunner has only four entries.
                if (len++ >= cap)
                {
                    // 多すぎ
                    break;
                }
                can.Add(c);
            }
            if(man.ListFriends != null)
            {
                foreach(FriendInfo fd in man.ListFriends)
                {
                    if(fd.IsExist)
                    {
                        // len is reused as the index into can. The order of the friend list
                        // decides which friend wins when several are members.
                        len = can.FindIndex((f) => { return f.ManId == fd.Who; });
                        if(len >= 0 && len < cap)
                        {
                            return tblGunner[len];
                        }
                    }
                }
            }
            HumanData max = null;
            int val = 0;
            int nom = 0;
            len = 0;
            // The first member is always taken while max is null. Example: charms 5, 8, 8, 3 give
            // index 1, because the second 8 fails the val >= rd test.
            foreach (HumanData c in can)
            {
                int rd = man.CalcCharmYou(c);
                nom++;

                if (max != null && val >= rd)
                {
                    continue;
                }
                max = c;
                val = rd;
                len = nom - 1;
            }

            if (max != null)
            {
                // The index into can selects the policy from tblGunner. With no members, max stays
                // null and Unknown is returned.
                return tblGunner[len];
            }
        }
        return ParliamentaryData.Policy.Unknown;
    }
    public void initActionGranary(AnimalData mob)
    {
        setTargetArea(setFarmTableArea(mob.GetHuman));
    }
    public bool moveActionGranary(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        // Only farmers in costume. Everyone else ends the task.
        if (man!=null && man.IsFarmerCostume)
        {
            if (mob.IsActive)
            {
                // Crop day: go to the granary. Plant day: sell seeds already held at a table,
                // otherwise go to the granary if a table without info exists, otherwise wander.
                if (WorldData.SaveData.Today.IsWheatCropDay)
                {
                    return goPurposeObj(mob, WorldData.Tag.Granary);
                }
                else if (WorldData.SaveData.Today.IsWheatPlantDay)
                {
                    // 種を持っていれば販売台へ
                    if (man.IsHaveItem(100u))
                    {
                        return mob.StartFarmTable();
                    }
                    if (findFarmTable(false) != null)
                    {
                        return goPurposeObj(mob, WorldData.Tag.Granary);
                    }
                    return moveActionFreeRandom(mob);
                }
            }
            else
            {
                // Off screen the granary delivery happens on any day, not only on crop or plant
                // days.
                man.ItemDelivery(WorldData.Tag.Granary);
                return true;
            }
        }
        // Also false for an active farmer on a day that is neither crop day nor plant day.
        return false;
    }
    /// <summary>
    /// Lada are in the ranch by day and in the house in the evening and at night.
    /// </summary>
    private void selectLadaArea(AnimalData mob)
    {
        switch (WorldData.SaveData.Today.ValueHour)
        {
            case GameDate.Hour.Morning:
            case GameDate.Hour.Afternoon:
                List<AreaName> ranch = AreaData.LadaRanch;
                // A missing or empty ranch list falls back to the house.
                if (ranch != null && ranch.Count > 0)
                {
                    setTargetArea(ranch[UnityUtility.RangeRandom(0, ranch.Count)]);
                }
                else
                {
                    setTargetArea(AreaData.LadaHouse);
                }
                break;
            case GameDate.Hour.Evening:
            case GameDate.Hour.Night:
                setTargetArea(AreaData.LadaHouse);
                break;
        }
    }

    public void initActionBrushing(AnimalData mob)
    {
        selectLadaArea(mob);
    }
    /// <summary>
    /// Picks the least happy Lada in the area for brushing.
    /// </summary>
    private LadaData getBrushingTargetLada(HumanData me)
    {
        List<AnimalData> lst = WorldData.GetLadaListArea(me.NowArea);
        if (lst != null)
        {
            // ブラッシング対象種
            List<LadaData> work = new List<LadaData>();
            foreach (AnimalData a in lst)
            {
                LadaData l = a.GetLada;
                if (l != null)
                {
                    work.Add(l);
                }
            }
            if (work.Count > 0)
            {
                // Sorted by Happy, lowest first, so the least happy Lada is brushed. List.Sort is
                // not stable, so equal values come out in no fixed order.
                work.Sort((x, y) => { return x.Happy - y.Happy; });
                return work[0];
            }
        }
        return null;
    }
    public bool moveActionBrushing(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        // Only adults brush.
        if (man.IsAdult)
        {
            LadaData lada = getBrushingTargetLada(man);
            if (lada != null)
            {
                // In view, the human walks to the Lada only if it is visible, and otherwise just
                // waits. The task continues either way.
                if (man.IsView)
                {
                    if (lada.IsView)
                    {
                        man.RemainGoal = new AnimalData.RemainTimer(lada.ViewObject.gameObject);
                        man.ViewObject.SetDestination(lada.PointV3);
                    }
                    return true;
                }
                else
                {
                    lada.Brushing(man.GetHuman);
                    return true;
                }
            }
        }
        return false;
    }

    public void initActionMilking(AnimalData mob)
    {
        selectLadaArea(mob);
    }
    /// <summary>
    /// Picks a milkable Lada with Happy above 0: gentle people take the happiest, cruel ones the
    /// least happy, others a random one.
    /// </summary>
    private LadaData getMilkingTargetLada(HumanData me)
    {
        List<AnimalData> lst = WorldData.GetLadaListArea(me.NowArea);
        if (lst != null)
        {
            // 搾乳可能で機嫌が0より大きい
            List<LadaData> work = new List<LadaData>();
            foreach (AnimalData a in lst)
            {
                LadaData l = a.GetLada;
                if (l != null && l.IsMilkArea && l.Happy > 0)
                {
                    work.Add(l);
                }
            }
            if (work.Count > 0)
            {
                LadaData ret;

                if (me.IsGentle)
                {
                    // Sorting by y - x puts the highest Happy first.
                    work.Sort((x, y) => { return y.Happy - x.Happy; });
                    ret = work[0];
                }
                else if (me.IsCruel)
                {
                    work.Sort((x, y) => { return x.Happy - y.Happy; });
                    ret = work[0];
                }
                else
                {
                    ret = work[UnityUtility.RangeRandom(0, work.Count)];
                }
                return ret;
            }
        }
        return null;
    }
    public bool moveActionMilking(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        // Adults, and children in farmer costume, may milk.
        if (man.IsAdult || (man.IsChild && man.IsFarmerCostume))
        {
            LadaData lada = getMilkingTargetLada(man);
            if (lada != null)
            {
                if (man.IsView)
                {
                    if (lada.IsView)
                    {
                        man.RemainGoal = new AnimalData.RemainTimer(lada.ViewObject.gameObject);
                        man.ViewObject.SetDestination(lada.PointV3);
                    }
                    return true;
                }
                else
                {
                    // Off screen milking is tried up to 10 times and stops at the first milk.
                    int timeout = 0;
                    // Milking is called at most ten times. The step keeps the task even when no
                    // milk came out.
                    while (timeout++ < 10)
                    {
                        ItemData milk = lada.Milking(man);
                        if (milk.IsExist)
                        {
                            break;
                        }
                    }
                    return true;
                }
            }
        }
        return false;
    }

    public void initActionAtrium(AnimalData mob)
    {
        setTargetArea(AreaData.AtriumGardenArea);
    }
    public bool moveActionAtrium(AnimalData mob)
    {
        List<GardenType> lst = new List<GardenType>();
        lst.Add(GardenType.AtriumFlower1);
        lst.Add(GardenType.AtriumFlower2);
        while (lst.Count > 0)
        {
            // Same pattern as moveActionTropical, with the two atrium flower types.
            GardenType gt = lst[UnityUtility.RangeRandom(0, lst.Count)];
            if (gotoSoil(mob.GetHuman, gt, GardenStage.Growing_1))
            {
                return true;
            }
            if (gotoSoil(mob.GetHuman, gt, GardenStage.Harvest))
            {
                return true;
            }
            if (gotoSoil(mob.GetHuman, gt, GardenStage.None))
            {
                return true;
            }
            lst.Remove(gt);
        }
        return false;
    }
    public void initActionSitDown(AnimalData mob)
    {

    }
    public bool moveActionSitDown(AnimalData mob)
    {
        // The same no-step action as moveActionNone: false finishes it at once. ItemGet and
        // PutItem below behave the same way.
        return false;
    }
    public void initActionSleep(AnimalData mob)
    {
        setTargetArea(mob.BedArea);
    }

    /// <summary>
    /// Sleeping at night keeps the task going; sleeping by day ends it so the character wakes.
    /// Otherwise walks to a free bed (InuBed for Imu).
    /// </summary>
    public bool moveActionSleep(AnimalData mob)
    {
        // Only when in view and inside the bed area. Everywhere else the sleep step ends the task.
        if (mob.IsView && mob.NowArea.IsEqual(mob.BedArea))
        {
            if (mob.IsSleeping)
            {
                if (WorldData.SaveData.Today.IsNight)
                {
                    // 寝た
                    return true;
                }
                else
                {
                    // 起きる
                    return false;
                }
            }
            else
            {
                // 寝てなかったら寝る
                if (mob.IsHuman || mob.IsImu)
                {
                    WorldData.Tag t = mob.IsHuman ? WorldData.Tag.Bed : WorldData.Tag.ImuBed;
                    // Only free beds are candidates. Objects with a staying character, or without
                    // a Zone component, are skipped.
                    GameObject[] objs = WorldData.FindGameObjectsWithTag(t);
                    if (objs != null && objs.Length > 0)
                    {
                        List<GameObject> lis = new List<GameObject>();
                        foreach (GameObject obj in objs)
                        {
                            // ベッド使い中かどうか調べる
                            Zone zone = obj.GetComponent<Zone>();
                            if (zone != null && !zone.IsStayCharacter)
                            {
                                lis.Add(obj);
                            }
                        }
                        if (lis.Count > 0)
                        {
                            if (mob.GotoObject(lis[UnityUtility.RangeRandom(0, lis.Count)]))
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
    public void initActionItemGet(AnimalData mob)
    {
    }
    public bool moveActionItemGet(AnimalData mob)
    {

        return false;
    }
    public void initActionNormalDelivery(AnimalData mob)
    {
        pickupTargetArea(AreaData.DeliveryAreas, mob);
    }
    public bool moveActionNormalDelivery(AnimalData mob)
    {
        if (mob.IsActive)
        {
            return goPurposeObj(mob, WorldData.Tag.Delivery);
        }
        else
        {
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                man.ItemDelivery(WorldData.Tag.Delivery);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Chooses an area with droppings, preferring the current one; falls back to wandering if none
    /// exists or the area needs a dungeon licence.
    /// </summary>
    public void initActionCleanPoo(AnimalData mob)
    {
        List<AreaName> lst = WorldData.DropData.ListAreaPoo();
        if (lst != null && lst.Count > 0)
        {
            // The current area wins when it has droppings. Otherwise a random area from the list
            // is chosen.
            if (lst.FindIndex((p) => { return p.IsEqual(mob.NowArea); }) >= 0)
            {
                setTargetArea(mob.NowArea);
            }
            else
            {
                setTargetArea(lst[UnityUtility.RangeRandom(0, lst.Count)]);
            }
            // If the chosen area fails the licence test, the area choice of initActionFreeRandom
            // is used instead.
            if (AreaData.TestDungeonLicense(mob, TargetArea, true, false))
            {
                return;
            }
        }
        initActionFreeRandom(mob);
    }
    public bool moveActionCleanPoo(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            // Only droppings in the human's current area count.
            List<DropData.DropInfo> lst = WorldData.DropData.ListPoo(man.NowArea);
            if (lst != null && lst.Count > 0)
            {
                if (mob.IsActive)
                {
                    // On screen a random dropping is chosen and matched to its scene object by
                    // exact position and item id.
                    DropData.DropInfo drop = lst[UnityUtility.RangeRandom(0, lst.Count)];
                    if (drop != null)
                    {
                        GameObject[] objs = GameObject.FindGameObjectsWithTag(WorldData.TagToString(WorldData.Tag.DropItem));
                        if (objs != null && objs.Length > 0)
                        {
                            Vector3 pos = drop.Point.Point;
                            foreach (GameObject obj in objs)
                            {
                                if (obj.transform.position.Equals(pos) && obj.GetComponent<ZoneDropItem>().ItemId == drop.ItemId)
                                {
                                    return mob.GotoObject(obj);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Off screen the first entry in the list is handled.
                    DropData.DropInfo drop = lst[0];
                    // Item 961 is swept; anything else is picked up and held.
                    if (drop.ItemId == 961u && WorldData.DropData.Sweeping(man, drop.Point))
                    {
                        return true;
                    }
                    if (WorldData.DropData.Pickup(man, drop.Point))
                    {
                        man.SetHandItem(drop.Item, true);
                        return true;
                    }
                }

            }
        }
        return false;
    }

    public void initActionBasket(AnimalData mob)
    {
        setTargetArea(AreaData.OrchardArea);
    }
    public bool moveActionBasket(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            // 入れ物を持っていない時に入れ物を入手する
            if (man.IsFarmerCostume && FruitData.IsEnable)
            {
                // In view, the human walks to a basket object. Hidden, it gets the basket and
                // switches straight to the fruit task.
                if (man.IsView)
                {
                    return goPurposeObj(man, WorldData.Tag.Basket);
                }
                else
                {
                    FruitData.GetBasket(man);
                    man.StartFruit();
                }
            }
        }
        // Always true, even for non-farmers, so this step never ends the task.
        return true;
    }
    public void initActionStockApple(AnimalData mob)
    {
        setTargetArea(AreaData.OrchardArea);
    }
    public bool moveActionStockApple(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            // 入れ物がリンゴで満たされている時
            if (man.IsFarmerCostume && FruitData.IsEnable)
            {
                // Hidden, the fruit is delivered and the human goes back to fetch a basket.
                // Together with moveActionFruit and moveActionBasket this forms the apple cycle.
                if (man.IsView)
                {
                    return goPurposeObj(man, WorldData.Tag.StockApple);
                }
                else
                {
                    FruitData.DeliveryFruit(man);
                    man.StartBasket();
                }
            }
        }
        return true;
    }

    public static AreaName GetAreaFarm18(int r)
    {
        // The order of farmslist defines the farm indexes. Any index outside it gives unknown.
        if (r >= 0 && r < farmslist.Count)
        {
            return farmslist[r];
        }
        return AreaName.unknown;
    }
    /// <summary>
    /// Farmers below rank 32 get a fixed farm by rank; others use the current farm or a random one,
    /// switching to the least crowded of the eight when over 15 people are there.
    /// </summary>
    private AreaName setFarmTableArea(HumanData man)
    {
        if (man != null)
        {
            int a;
            // Example: rank 13 gives 13 / 4 = 3, so ranks 0 to 3 share farm 0 and ranks 28 to 31
            // share farm 7.
            if (man.Company == HumanData.Group.Farmer && man.Rank < 32)
            {
                // 農家のランク順
                a = man.Rank / 4;
            }
            else
            {
                a = farmslist.FindIndex((f) => { return f.IsEqual(man.NowArea); });
                if (a < 0)
                {
                    a = UnityUtility.RangeRandom(0, 8);
                }
                // The crowding check applies only to characters without a fixed farm by rank.
                if (WorldData.GetAreaTraffic(GetAreaFarm18(a)) > 15)
                {
                    // 人が固まっていたら・・・
                    int[] tb = new int[8];
                    // Example: traffic 20, 5, 5, 12 for the first farms gives index 1. Farm 0 is
                    // taken first, farm 1 replaces it, and farm 2 does not, because 5 is not less
                    // than 5.
                    int hi = 0;
                    for (int i = 0; i < 8; i++)
                    {
                        AreaName area = GetAreaFarm18(i);
                        tb[i] = WorldData.GetAreaTraffic(area);
                        // With hi starting at 0, index 0 is taken first and later farms replace it
                        // only when strictly less crowded.
                        if (hi == i || tb[hi] > tb[i])
                        {
                            // 人が少ない場所が無いかどうか
                            hi = i;
                        }
                    }
                    a = hi;
                }
            }
            return GetAreaFarm18(a);
        }
        return AreaName.unknown;
    }
    public void initActionFarmTable(AnimalData mob)
    {
        setTargetArea(setFarmTableArea(mob.GetHuman));
    }
    public bool moveActionFarmTable(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        // Travellers never use the tables.
        if (man != null && !man.IsTraveler)
        {
            // 収穫日
            if (WorldData.SaveData.Today.IsWheatCropDay)
            {
                if (mob.IsActive)
                {
                    // Crop day: costumed farmers holding barley go to the granary, and other
                    // farmers go to the seller marker of a table with info. A commoner holding
                    // barley goes to the buyer marker of a table without info, or restarts the
                    // table task. Without barley the task ends.
                    if (man.IsFarmerCostume)
                    {
                        // コスチューム
                        if (man.SetHandBarley())
                        {
                            // 手持ち大麦を確認
                            return mob.StartGranary();
                        }
                        ZoneFarmTable zone = findFarmTable(true);
                        if (zone != null)
                        {
                            Vector3 pos = zone.SalerMarker.position;
                            return man.GotoObject(zone.gameObject, pos);
                        }
                        return moveActionFreeRandom(mob);
                    }
                    else
                    {
                        // 平民
                        if (man.SetHandBarley())
                        {
                            // 大麦GETした
                            ZoneFarmTable zone = findFarmTable(false);
                            if (zone != null)
                            {
                                Vector3 pos = zone.BuyerMarker.position;
                                return man.GotoObject(zone.gameObject, pos);
                            }
                            else
                            {
                                // 大麦売ります
                                return mob.StartFarmTable();
                            }
                        }
                        return false;
                    }
                }
                else
                {
                    // Off screen the table delivery happens at once. Costumed farmers keep the
                    // task until night.
                    man.ItemDelivery(WorldData.Tag.FarmTable);
                    if (man.IsFarmerCostume && !WorldData.SaveData.Today.IsNight)
                    {
                        return true;
                    }
                    return false;
                }
            }
            // 植え付け日
            if (WorldData.SaveData.Today.IsWheatPlantDay)
            {
                if (mob.IsActive)
                {
                    // Plant day: a farmer with seed item 100 goes to the seller marker of a table
                    // without info, and one without seed goes to the granary. Commoners go to the
                    // buyer marker of a table with info, or restart the table task.
                    if (man.IsFarmerCostume)
                    {
                        // コスチューム
                        if (man.IsHaveItem(100u))
                        {
                            ZoneFarmTable zone = findFarmTable(false);
                            if (zone != null)
                            {
                                Vector3 pos = zone.SalerMarker.position;
                                // 所持品に種が有る時は販売台へ
                                return man.GotoObject(zone.gameObject, pos);
                            }
                            return moveActionFreeRandom(mob);
                        }
                        return mob.StartGranary();
                    }
                    else
                    {
                        // 平民
                        ZoneFarmTable zone = findFarmTable(true);
                        if (zone != null)
                        {
                            Vector3 pos = zone.BuyerMarker.position;
                            return man.GotoObject(zone.gameObject, pos);
                        }
                        return mob.StartFarmTable();
                    }
                }
                else
                {
                    // Off screen on plant day the character is handed item 100 and holds it.
                    uint palm = 100u;// 大麦の種
                    // One seed is added per call and put in hand by its id.
                    man.AddItem(palm, 1, false);
                    man.SetHandItem(palm, true);
                    if (man.IsFarmerCostume)
                    {
                        man.AddJobPoint(JobPointData.Type.GetWheatSeed);
                        // Costume farmers carry on through the afternoon and evening; others end
                        // after one seed.
                        if (WorldData.SaveData.Today.IsAfternoon || WorldData.SaveData.Today.IsEvening)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
        }
        // Days that are neither crop day nor plant day end the task.
        return false;
    }
    /// <summary>
    /// Picks a zone whose info presence matches isExistInfo; later matches replace the current one
    /// with about 50% chance, so the choice is random but favours later zones.
    /// </summary>
    private Zone findZone(WorldData.Tag tag, bool isExistInfo)
    {
        GameObject[] objs = getFieldObjects(tag);
        if (objs != null && objs.Length > 0)
        {
            Zone zoneRet = null;
            foreach (GameObject obj in objs)
            {
                Zone zone = obj.GetComponent<Zone>();
                if (zone != null && zone.IsExistInfo == isExistInfo)
                {
                    // Example with three matches A, B and C, assuming an even split of draws: C
                    // ends as the result about half the time, B and A about a quarter each.
                    if (zoneRet != null)
                    {
                        // ちょいランダム
                        if (UnityUtility.Random() % 2 == 0)
                        {
                            continue;
                        }
                    }
                    zoneRet = zone;
                }
            }
            return zoneRet;
        }
        return null;
    }
    private ZoneFarmTable findFarmTable(bool isExistInfo)
    {
        // A matching zone that is not a ZoneFarmTable becomes null through the as cast.
        return findZone(WorldData.Tag.FarmTable, isExistInfo) as ZoneFarmTable;
    }
    /// <summary>
    /// As findZone, limited to bazaar zones; with food set, only stalls selling table food or lunch
    /// qualify.
    /// </summary>
    private ZoneBazaar findZoneBazaar(bool isExistInfo, bool food)
    {
        GameObject[] objs = getFieldObjects(WorldData.Tag.Bazaar);
        if (objs != null && objs.Length > 0)
        {
            ZoneBazaar zoneRet = null;
            foreach (GameObject obj in objs)
            {
                ZoneBazaar zone = obj.GetComponent<ZoneBazaar>();
                if (zone != null && zone.IsExistInfo == isExistInfo)
                {
                    if (food)
                    {
                        // Assumes zones with info present carry a sale item; calling with
                        // isExistInfo false and food true reads Info from an empty stall.
                        ItemData sale = zone.Info.Item;
                        if (!sale.IsTableFood && !sale.IsLunch)
                        {
                            continue;
                        }
                    }
                    if (zoneRet != null)
                    {
                        // ちょいランダム
                        if (UnityUtility.Random() % 2 == 0)
                        {
                            continue;
                        }
                    }
                    zoneRet = zone;
                }
            }
            return zoneRet;
        }
        return null;
    }

    public void initActionPutFoodHome(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            setTargetArea(man.HomeArea);
        }
    }

    public bool moveActionPutFoodHome(AnimalData mob)
    {
        return storeFoodTable(mob.GetHuman);
    }
    public void initActionPutFoodTavern(AnimalData mob)
    {
        setTargetArea(AreaData.PubArea);
    }

    public bool moveActionPutFoodTavern(AnimalData mob)
    {
        return storeFoodTable(mob.GetHuman);
    }

    public void initActionEatFoodTable(AnimalData mob)
    {
        // The current area is the target, so the character eats where it already is.
        setTargetArea(mob.NowArea);
    }


    public bool moveActionEatFoodTable(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            List<DropData.DropInfo> lst = WorldData.DropData.FindFoods(man);
            if (lst != null && lst.Count > 0)
            {
                if (man.IsView)
                {
                    // In view, the human walks to a food table. Hidden, it eats a random listed
                    // food at once.
                    if (gotoViewFoodTable(man))
                    {
                        return true;
                    }
                }
                else
                {
                    DropData.DropInfo drop;
                    if ((drop = lst[UnityUtility.RangeRandom(0, lst.Count)]) != null)
                    {
                        WorldData.DropData.FoodEat(man, drop.Point);
                    }
                }
            }
            // A character that is not standing is then sent to a random purpose object. The task
            // always continues.
            if (!man.IsStanding)
            {
                goRandomPurposeObj(mob);
            }
        }
        return true;
    }
    public void initActionBathing(AnimalData mob)
    {
        setTargetArea(AreaData.ThermaeArea);
    }

    public bool moveActionBathing(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man.IsView)
        {
            return goPurposeObj(man, WorldData.Tag.Bathing);
        }
        else
        {
            // Off screen, bathing only resets the smell.
            man.ResetSmell();
            return true;
        }
    }

    public void initActionBuyFoodBazaar(AnimalData mob)
    {
        // When no food stall is found, the target stays as it was.
        DropData.DropInfo drop = WorldData.DropData.FindBazaar(mob.GetHuman, true);
        if (drop != null)
        {
            setTargetArea(drop.Point.Area);
        }
    }

    public bool moveActionBuyFoodBazaar(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            if (man.IsActive)
            {
                // On screen, any bazaar stall with info that sells table food or lunch. Off
                // screen, the stall found by FindBazaar, and the step succeeds when BuyBazaar
                // returns a positive value.
                ZoneBazaar zone = findZoneBazaar(true, true);
                if (zone != null)
                {
                    Vector3 pos = zone.BuyerMarker.position;
                    return man.GotoObject(zone.gameObject, pos);
                }
            }
            else
            {
                DropData.DropInfo drop = WorldData.DropData.FindBazaar(man, true);
                if (drop != null)
                {
                    if (WorldData.DropData.BuyBazaar(man, drop.Point, true) > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public void initActionBuyItemBazaar(AnimalData mob)
    {
        DropData.DropInfo drop = WorldData.DropData.FindBazaar(mob.GetHuman, false);
        if (drop != null)
        {
            setTargetArea(drop.Point.Area);
        }
    }

    public bool moveActionBuyItemBazaar(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            if (man.IsActive)
            {
                // With food set to false, any stall with info qualifies.
                ZoneBazaar zone = findZoneBazaar(true, false);
                if (zone != null)
                {
                    Vector3 pos = zone.BuyerMarker.position;
                    return man.GotoObject(zone.gameObject, pos);
                }
            }
            else
            {
                // Searches the item stalls, the same as the init of this task.
                DropData.DropInfo drop = WorldData.DropData.FindBazaar(man, false);
                if (drop != null)
                {
                    if (WorldData.DropData.BuyBazaar(man, drop.Point, true) > 0)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public void initActionEatLunch(AnimalData mob)
    {
    }

    public bool moveActionEatLunch(AnimalData mob)
    {
        // Always true: this task never ends from its own step. The same holds for HugBaby and
        // StarFlower below.
        return true;
    }
    public void initActionHugBaby(AnimalData mob)
    {
    }
    public bool moveActionHugBaby(AnimalData mob)
    {
        return true;
    }
    public void initActionStarFlower(AnimalData mob)
    {
    }
    public bool moveActionStarFlower(AnimalData mob)
    {
        return true;
    }

    public void initActionPutItem(AnimalData mob)
    {
    }
    public bool moveActionPutItem(AnimalData mob)
    {
        return false;
    }

    public void initActionSaleBazaar(AnimalData mob)
    {
        // Stalls are always placed in the fountain park.
        setTargetArea(AreaName.area_fountainpark);
    }
    private void loadHideBazaarPos()
    {
        // Same one-time loading as loadHideFeedPos, but from the BazaarPos resource.
        if (listBazaarPos == null)
        {
            listBazaarPos = new List<Vector3>();
            Dictionary<string, object> json = ResourceLoad.Json("BazaarPos");
            if (json != null)
            {
                foreach (object v in json.Values)
                {
                    Dictionary<string, object> d = (Dictionary<string, object>)v;
                    string x = (string)d["x"];
                    string y = (string)d["y"];
                    string z = (string)d["z"];
                    listBazaarPos.Add(new Vector3(float.Parse(x), float.Parse(y), float.Parse(z)));
                }
            }
        }
    }
    /// <summary>
    /// Only harvest-day shop farmers set up stalls by day. On screen they walk to an empty stall;
    /// off screen they fill free bazaar positions until their stock or the positions run out.
    /// </summary>
    public bool moveActionSaleBazaar(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        // Every condition must hold: an NPC, harvest day, not night, and a shop man among the
        // farmers. Otherwise the task ends.
        if (man != null && !man.IsPlayer && WorldData.SaveData.Today.IsHarvestDay && !WorldData.SaveData.Today.IsNight && WorldData.Companys.Farmers.IsShopMan(man.ManId))
        {
            if (man.IsView)
            {
                // On screen a stall zone without info is used. If there is none, the call falls
                // through and still returns true.
                ZoneBazaar zone = findZone(WorldData.Tag.Bazaar, false) as ZoneBazaar;
                if (zone != null)
                {
                    Vector3 pos = zone.SalerMarker.position;
                    if (man.GotoObject(zone.gameObject, pos))
                    {
                        return true;
                    }
                    // If the walk to the stall cannot start, the character wanders instead.
                    return moveActionFreeRandom(mob);
                }
            }
            else
            {
                loadHideBazaarPos();
                if (listBazaarPos != null && listBazaarPos.Count > 0)
                {
                    List<DropData.DropInfo> sales = WorldData.DropData.GetListBazaar();
                    if (sales != null)
                    {
                        // Once every stall position is used, no more goods are placed but the task
                        // still succeeds.
                        if (sales.Count >= listBazaarPos.Count)
                        {
                            // これ以上は増えない
                            return true;
                        }
                    }
                    // 空いている出店位置に並べる
                    List<Vector3> lst = new List<Vector3>(listBazaarPos);
                    if (sales != null)
                    {
                        lst.RemoveAll((b) =>
                        {
                            return sales.FindIndex((a) =>
                            {
                                // Exact coordinate match, as with feed positions.
                                return a.Point.Point.x == b.x && a.Point.Point.y == b.y && a.Point.Point.z == b.z;
                            }) >= 0;
                        });
                    }
                    if (lst != null && lst.Count > 0)
                    {
                        // Each free position gets one item chosen by SelectOwnerSaleBazaar. The
                        // loop stops when nothing is left to sell or StoreBazaar fails.
                        foreach (Vector3 rnd in lst)
                        {
                            ItemData sale = man.SelectOwnerSaleBazaar();
                            if (sale.IsExist)
                            {
                                DropData.DropInfo di = WorldData.DropData.StoreBazaar(man, new GamePoint(AreaName.area_fountainpark, rnd, Vector3.zero), sale.Id);
                                if (di == null)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return true;
        }
        return false;
    }
    public void initActionGambleGibble(AnimalData mob)
    {
        setTargetArea(AreaData.PubArea);
    }
    public bool moveActionGambleGibble(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            if (man.IsView)
            {
                // In view, the human walks to the Gibble spot. Hidden, DDCup handles the game
                // through GibblePanelNPC.
                return goPurposeObj(man, WorldData.Tag.Gibble);
            }
            else
            {
                WorldData.Companys.DDCup.GibblePanelNPC(man);
                return true;
            }

        }
        return true;
    }
    public void initActionSmith(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            setTargetArea(AreaData.CraftStrikerArea);
        }
    }
    public bool moveActionSmith(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            if(mob.IsActive)
            {
                return goPurposeObj(mob, WorldData.Tag.Smith);
            }
            // Reached only off screen: the weapon is powered up at once.
            man.PowerupWeaponNPC();
            return true;
        }
        return true;
    }
    public void initActionInterior(AnimalData mob)
    {
    }
    /// <summary>
    /// Only the player decorates; the first tag with an object is walked to. Always reports
    /// success.
    /// </summary>
    public bool moveActionInterior(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null && man.IsPlayer && mob.IsActive)
        {
            // The chain stops at the first tag that goPurposeObj accepts, so the order wall,
            // plant, window, mantlepiece, tabletop sets the priority.
            if (goPurposeObj(mob, WorldData.Tag.InteriorWall))
            {
            }
            else if (goPurposeObj(mob, WorldData.Tag.InteriorPlant))
            {
            }
            else if (goPurposeObj(mob, WorldData.Tag.InteriorWindow))
            {
            }
            else if (goPurposeObj(mob, WorldData.Tag.InteriorMantlepiece))
            {
            }
            else if (goPurposeObj(mob, WorldData.Tag.InteriorTabletop))
            {
            }
        }
        return true;
    }

}
