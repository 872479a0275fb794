/*
 * Boolean talk conditions, each taking a speaker and a listener AnimalData and reading only their
 * state: date-spot arrival, area entry, age range, accessory equip and give status, carried food,
 * lunch and sweets, quest availability, and current area. Several conditions are the negation of
 * another condition, and the born-today and prayed-today checks swap the two arguments so the
 * listener is tested as "me". isCondition runs one condition by number through funcTables against
 * the instance's speaker and listener and caches the outcome in the flagCall and flagResult bit
 * arrays. IsConditions ANDs a list of condition numbers.
 */
using System;
using System.Collections.Generic;
using ExtensionMethods;

public partial class TalkCondition
{
    //	滝デートイベント開始判定
    static bool chkArrivalDateWaterfall(AnimalData spk, AnimalData lsn)
    {
        // The spot check comes first, so testDateType is only consulted once chkArrivalDateSpot
        // passes; the date type is always read from the speaker's human, never the listener's.
        if (chkArrivalDateSpot(spk, lsn))
        {
            return testDateType(spk.GetHuman, HumanData.DateType.Waterfall);
        }
        return false;
    }

    //	酒場デートイベント開始判定
    static bool chkArrivalDateBar(AnimalData spk, AnimalData lsn)
    {
        if (chkArrivalDateSpot(spk, lsn))
        {
            return testDateType(spk.GetHuman, HumanData.DateType.Bar);
        }
        return false;
    }

    //	牧場デートイベント開始判定
    static bool chkArrivalDateRanch(AnimalData spk, AnimalData lsn)
    {
        if (chkArrivalDateSpot(spk, lsn))
        {
            return testDateType(spk.GetHuman, HumanData.DateType.Ranch);
        }
        return false;
    }

    //	ニーヴロックデートイベント開始条件判定
    static bool chkArrivalDateNiveRock(AnimalData spk, AnimalData lsn)
    {
        if (chkArrivalDateSpot(spk, lsn))
        {
            return testDateType(spk.GetHuman, HumanData.DateType.NiveRock);
        }
        return false;
    }

    //	温泉デートイベント開始条件判定
    static bool chkArrivalDatePublicSpa(AnimalData spk, AnimalData lsn)
    {
        if (chkArrivalDateSpot(spk, lsn))
        {
            return testDateType(spk.GetHuman, HumanData.DateType.PublicSpa);
        }
        return false;
    }

    //	牧場に入った時の初登場イベント条件判定
    static bool chkNowRanch(AnimalData spk, AnimalData lsn)
    {
        // Only the speaker's arrival flag matters here; the listener argument is accepted to fit
        // the shared signature and is ignored.
        return spk.IsArrivedRanch;
    }

    //	滝に入った時の初登場イベント条件判定
    static bool chkNowWaterfall(AnimalData spk, AnimalData lsn)
    {
        return spk.IsArrivedWaterFall;
    }

    //	ニーヴロックに入った時の初登場イベント条件判定
    static bool chkNowNiveRock(AnimalData spk, AnimalData lsn)
    {
        return spk.IsArrivedHugerock;
    }

    //	温泉に入った時の初登場イベント条件判定
    static bool chkNowPublicSpa(AnimalData spk, AnimalData lsn)
    {
        return spk.IsArrivedThermae;
    }

    //	ラックタワーラボAイベント条件判定
    static bool chkArrivalDateLuckTower(AnimalData spk, AnimalData lsn)
    {
        // Same gate-then-date-type pattern as the other chkArrivalDate methods, differing only in
        // the DateType value compared.
        if (chkArrivalDateSpot(spk, lsn))
        {
            return testDateType(spk.GetHuman, HumanData.DateType.LuckTower);
        }
        return false;
    }

    //	二人きりのイベント判定 (6歳経過)
    static bool chkMyLifeOver6(AnimalData spk, AnimalData lsn)
    {
        // A missing or non-living human yields false before the age flag is read, so a dead
        // character never satisfies this condition.
        HumanData h = spk.GetHuman;
        if (h != null && h.IsLiving)
        {
            return h.IsLifeOver6Year;
        }
        return false;
    }

    //	二人きりのイベント判定 (6歳経過)
    static bool chkYouLifeOver6(AnimalData spk, AnimalData lsn)
    {
        // Mirror of chkMyLifeOver6 for the listener: the listener's human is tested with the same
        // null and living guard.
        HumanData h = lsn.GetHuman;
        if (h != null && h.IsLiving)
        {
            return h.IsLifeOver6Year;
        }
        return false;
    }

    //	二人きりのイベント判定 (2～6歳)
    static bool chkMyLifeRange2and6(AnimalData spk, AnimalData lsn)
    {
        HumanData h = spk.GetHuman;
        if (h != null && h.IsLiving)
        {
            return h.IsLifeRange2and6;
        }
        return false;
    }
    //	二人きりのイベント判定 (2～6歳)
    static bool chkYouLifeRange2and6(AnimalData spk, AnimalData lsn)
    {
        HumanData h = lsn.GetHuman;
        if (h != null && h.IsLiving)
        {
            return h.IsLifeRange2and6;
        }
        return false;
    }

    //	ボディアクセサリー渡した
    static bool chkGaveCostume(AnimalData spk, AnimalData lsn)
    {
        // Both flags must be true; if the costume is not equipped, this and chkNotGaveCostume are
        // both false, so the pair is not a strict complement.
        return (spk.IsEquipCostume && spk.IsGaveCostume);
    }

    //	メガネアクセサリー渡した
    static bool chkGaveGlass(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipGlass && spk.IsGaveGlass);
    }

    //	肩アクセサリー渡した
    static bool chkGaveShoulder(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipShoulder && spk.IsGaveShoulder);
    }

    //	頭アクセサリー渡した
    static bool chkGaveHead(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipHead && spk.IsGaveHead);
    }

    //	しっぽアクセサリー渡した
    static bool chkGaveHip(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipHip && spk.IsGaveHip);
    }

    //	服を着ている → ボディアクセサリー渡していない
    static bool chkNotGaveCostume(AnimalData spk, AnimalData lsn)
    {
        // True only for an equipped costume that was not given, the other half of the
        // equip-and-given split.
        return (spk.IsEquipCostume && !spk.IsGaveCostume);
    }

    //	メガネをかけている → メガネアクセサリー渡していない
    static bool chkNotGaveGlass(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipGlass && !spk.IsGaveGlass);
    }

    //	肩アクセサリーをかけている → 肩アクセサリー渡していない
    static bool chkNotGaveShoulder(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipShoulder && !spk.IsGaveShoulder);
    }

    //	頭アクセサリーをかけている → 頭アクセサリー渡していない
    static bool chkNotGaveHead(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipHead && !spk.IsGaveHead);
    }

    //	しっぽアクセサリーをかけている → しっぽアクセサリー渡していない
    static bool chkNotGaveHip(AnimalData spk, AnimalData lsn)
    {
        return (spk.IsEquipHip && !spk.IsGaveHip);
    }

    //	自分が眼鏡アクセサリー持っている（UI前面の顔が映るスクリーンがない時）
    static bool chkMeHandGlass(AnimalData spk, AnimalData lsn)
    {
        HumanData h = spk.GetHuman;
        // The early false applies only when a human exists and IsHandFaces(false) is true; a null
        // human skips it and is passed to testHandAccessory as is.
        if (h != null && h.IsHandFaces(false))
        {	//	UIで顔が映るスクリーンがない前面取得できたら(呼び出すタイミング的に)
            return false;
        }
        return testHandAccessory(h, AccessoryType.Glass);
    }

    //	自分が肩アクセサリー持っている
    static bool chkMeHandShoulder(AnimalData spk, AnimalData lsn)
    {
        return testHandAccessory(spk.GetHuman, AccessoryType.Shoulder);
    }

    //	相手が服を着ていない
    static bool chkYouNotEquipCostume(AnimalData spk, AnimalData lsn)
    {
        // Pure negation, so it is true in every case where chkYouEquipCostume is false, whatever
        // the reason for that false.
        return !chkYouEquipCostume(spk, lsn);
    }

    //	相手がメガネを掛けていない
    static bool chkYouNotEquipGlass(AnimalData spk, AnimalData lsn)
    {
        return !chkYouEquipGlass(spk, lsn);
    }

    //	相手が肩アクセサリーかけていない
    static bool chkYouNotEquipShoulder(AnimalData spk, AnimalData lsn)
    {
        return !chkYouEquipShoulder(spk, lsn);
    }

    //	相手が頭アクセサリーかけていない
    static bool chkYouNotEquipHead(AnimalData spk, AnimalData lsn)
    {
        return !chkYouEquipHead(spk, lsn);
    }

    //	相手がしっぽアクセサリーかけていない
    static bool chkYouNotEquipHip(AnimalData spk, AnimalData lsn)
    {
        return !chkYouEquipHip(spk, lsn);
    }

    //	手持ちアイテムが使用可能消耗品で、香水がない
    static bool chkNotMyHandPerfume(AnimalData spk, AnimalData lsn)
    {
        // Both sides must be human; otherwise the result is false without touching the hand item.
        if (spk.IsHuman && lsn.IsHuman)
        {	//	お互い人
            HumanData human = spk.GetHuman;
            ItemData item = human.HandItem;
            // True requires all three: an item is held, IsCharges is false, and its type is not
            // Perfume; an empty hand gives false.
            if (item.IsExist && !item.IsCharges && item.Type != ItemType.Perfume)
            {	//	持っている、使用可能消耗品ではない、香水ではない
                return true;
            }
        }
        return false;
    }

    //	受注出来るTAVERNクエストがある
    static bool chkNewBarQuest4(AnimalData spk, AnimalData lsn)
    {
        // The group and the literal 3 are forwarded unchanged; what the 3 selects is decided
        // inside chkNewStewardQuest.
        return chkNewStewardQuest(spk, lsn, StewardData.Group.Tavern, 3);
    }
    //	受注出来るLIBRARYクエストがある
    static bool chkNewBookQuest4(AnimalData spk, AnimalData lsn)
    {
        return chkNewStewardQuest(spk, lsn, StewardData.Group.Library, 3);
    }

    //	InProgressのLIBRARYクエストがある
    static bool chkNowBookQuest4(AnimalData spk, AnimalData lsn)
    {
        // Forwards the same literal 3 to chkNowBookQuestIndex, which decides what it selects.
        return chkNowBookQuestIndex(spk, lsn, 3);
    }
    //	InProgressのTAVERNクエストがある
    static bool chkNowBarQuest4(AnimalData spk, AnimalData lsn)
    {
        return chkNowBarQuestIndex(spk, lsn, 3);
    }
    //	相手今日生まれじゃない
    static bool chkYouNotBornToday(AnimalData spk, AnimalData lsn)
    {
        // Arguments are swapped so chkMeBoneToday evaluates the listener in the "me" position; the
        // result is then inverted.
        return !chkMeBoneToday(lsn, spk);
    }

    //	相手が今日祈っていない
    static bool chkYouNotKitokuToday(AnimalData spk, AnimalData lsn)
    {
        return !chkMeKitokuToday(lsn, spk);
    }

    //	自分が今日生まれじゃない
    static bool chkMeNotBornToday(AnimalData spk, AnimalData lsn)
    {
        // Same check as chkYouNotBornToday but with the original argument order, so the speaker is
        // tested.
        return !chkMeBoneToday(spk, lsn);
    }

    //	自分が今日祈っていない
    static bool chkMeNotKitokuToday(AnimalData spk, AnimalData lsn)
    {
        return !chkMeKitokuToday(spk, lsn);
    }

    //	食事アイテム持っている
    static bool chkMeHaveFood(AnimalData spk, AnimalData lsn)
    {
        // A non-human speaker gives false without calling GetHuman, which makes chkMeNotHaveFood
        // true for every non-human speaker.
        return spk.IsHuman ? spk.GetHuman.IsHavePickupFood : false;
    }

    //	食事アイテム持っていない
    static bool chkMeNotHaveFood(AnimalData spk, AnimalData lsn)
    {
        return !chkMeHaveFood(spk, lsn);
    }

    //	弁当持っている
    static bool chkMeHaveLunch(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.IsHavePickupLunch : false;
    }

    //	弁当持っていない
    static bool chkMeNotHaveLunch(AnimalData spk, AnimalData lsn)
    {
        return !chkMeHaveLunch(spk, lsn);
    }

    //	食事アイテム持っている
    static bool chkMeHaveFood1(AnimalData spk, AnimalData lsn)
    {
        // Slots 0, 1 and 2 are queried by the Food1 to Food3 variants; a non-null slot counts as
        // held.
        return spk.IsHuman ? spk.GetHuman.GetPickupFood(0) != null : false;
    }

    //	食事アイテム持っている
    static bool chkMeHaveFood2(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.GetPickupFood(1) != null : false;
    }

    //	食事アイテム持っている
    static bool chkMeHaveFood3(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.GetPickupFood(2) != null : false;
    }

    //	弁当持っている
    static bool chkMeHaveLunch1(AnimalData spk, AnimalData lsn)
    {
        // Lunch slots follow the same 0-to-2 indexing and null-means-empty rule as the food slots.
        return spk.IsHuman ? spk.GetHuman.GetPickupLunch(0) != null : false;
    }

    //	弁当持っている
    static bool chkMeHaveLunch2(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.GetPickupLunch(1) != null : false;
    }

    //	弁当持っている
    static bool chkMeHaveLunch3(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.GetPickupLunch(2) != null : false;
    }

    //	条件：リードチャイルド最強ではない
    static bool notTalkCheck304(AnimalData spk, AnimalData lsn)
    {
        // Each notTalkCheck method is a plain negation of a me or you variant, inheriting any
        // guards those checks apply.
        return !chkMeStrikerLeadChild(spk, lsn);
    }

    //	条件：リードチャイルド最強ではない
    static bool notTalkCheck305(AnimalData spk, AnimalData lsn)
    {
        return !chkYouStrikerLeadChild(spk, lsn);
    }

    //	条件：ナイトキングがトップナイトでない。
    static bool notTalkCheck308(AnimalData spk, AnimalData lsn)
    {
        return !chkMeTopKnight(spk, lsn);
    }

    //	条件：ナイトキングがトップナイトでない。
    static bool notTalkCheck309(AnimalData spk, AnimalData lsn)
    {
        return !chkYouTopKnight(spk, lsn);
    }

    //	現在エリアがリストに含まれるか
    static bool isArea(AreaName cur, AreaName[] an)
    {
        // A null area list gives false; otherwise the list is scanned in order and the first match
        // via AreaNameExt.IsEqual returns true.
        if (an != null)
        {
            for (int i = 0; i < an.Length; i++)
            {
                if (AreaNameExt.IsEqual(cur, an[i]))
                {
                    return true;
                }
            }
        }
        return false;
    }

    //	ラグが植物育成エリア
    static bool nowPlantArea(AnimalData spk, AnimalData lsn)
    {
        // The area is always taken from the speaker; the listener's position is not considered.
        return isArea(spk.NowArea, AreaData.PlantAreas);
    }

    //	ラグがRANTANフィールド
    static bool nowHerbArea(AnimalData spk, AnimalData lsn)
    {
        return isArea(spk.NowArea, AreaData.HerbAreas);
    }

    //	ラグが鉱山エリア (歩行)
    static bool nowMineArea(AnimalData spk, AnimalData lsn)
    {
        return isArea(spk.NowArea, AreaData.MineAreas);
    }

    //	アリアが闘技場フィールド
    static bool nowArenaArena(AnimalData spk, AnimalData lsn)
    {
        // Unlike the other area checks, this set of six areas is fixed in the switch rather than
        // read from AreaData.
        switch (spk.NowArea)
        {
            case AreaName.area_outsidearena:
            case AreaName.area_arena1:
            case AreaName.area_trainingpark:
            case AreaName.area_arena3:
            case AreaName.area_strikervillage:
            case AreaName.area_arena2:
                return true;
            default:
                break;
        }
        return false;
    }

    //	お菓子袋持っている
    static bool haveSweetsBag(AnimalData spk, AnimalData lsn)
    {
        // Non-human speakers give false here, so notHaveSweetsBag is true for them.
        return spk.IsHuman ? spk.GetHuman.IsHavePickupSweets : false;
    }

    //	お菓子袋持っていない
    static bool notHaveSweetsBag(AnimalData spk, AnimalData lsn)
    {
        return !haveSweetsBag(spk, lsn);
    }

    //	持っているお菓子あり
    static bool haveSweets1(AnimalData spk, AnimalData lsn)
    {
        // Sweets slots use the same 0-to-2 indexing and null-means-empty rule as food and lunch.
        return spk.IsHuman ? spk.GetHuman.GetPickupSweets(0) != null : false;
    }

    //	持っているお菓子あり
    static bool haveSweets2(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.GetPickupSweets(1) != null : false;
    }
    //	持っているお菓子あり
    static bool haveSweets3(AnimalData spk, AnimalData lsn)
    {
        return spk.IsHuman ? spk.GetHuman.GetPickupSweets(2) != null : false;
    }

    //	ラグの「へんじする？」回数 2回以下のとき
    static bool chkMyHungry2up(AnimalData spk, AnimalData lsn)
    {
        // True exactly when the speaker's IsTalkHungry flag is false.
        return !spk.IsTalkHungry;
    }

    /// <summary>
    /// Runs one numbered condition with the instance's speaker and listener, remembering per
    /// condition whether it was called and whether it returned true.
    /// </summary>
    bool isCondition(int condition)
    {
        // Numbers at or beyond the table length fall through to false without calling anything or
        // touching the flags.
        if (condition < funcTables.Length)
        {	//	条件は総数で制限される
            // Each uint word holds bitFlag conditions; for example, if bitFlag were 32, condition
            // 37 maps to word 1, bit 5, mask 0x20.
            int pos = condition / bitFlag;
            int bit = condition % bitFlag;
            uint flag = 1U << bit;

            // The cache is only trusted when both arrays exist; flagResult records true results
            // only, so a set call bit with a clear result bit means the earlier call returned
            // false.
            if (flagCall != null && (flagCall[pos] & flag) != 0 && flagResult != null)
            {	//	このコンディションは呼出し済み
                if ((flagResult[pos] & flag) != 0)
                {	//	このコンディションは結果判明済
                    return true;
                }
                return false;	//	判明記録がなければ失敗とみなす
            }
            //	呼び出し経験なし
            funcDelegate func = funcTables[condition];
            // A null table entry returns false and records nothing, so it is looked up again on
            // every request.
            if (func != null)
            {
                bool result = func(speaker, listener);
                // With flagCall null nothing is cached; with flagCall set but flagResult null,
                // calls are marked, but the cached branch above never fires, so the function
                // re-runs each time.
                if (flagCall != null)
                {	//	呼出し記録
                    flagCall[pos] |= flag;

                    // Only true results set a result bit; false is represented by the bit staying
                    // clear.
                    if (result == true && flagResult != null)
                    {	//	判明記録
                        flagResult[pos] |= flag;
                    }
                }
                return result;
            }
        }
        return false;
    }

    /// <summary>
    /// An empty list returns true. Evaluation stops at the first false, so later conditions in the
    /// list are neither run nor cached on that call.
    /// </summary>
    public bool IsConditions(List<int> conditions)
    {	//	条件数分の判定コールをして一つでもNGだったら無条件にfalse返却
        foreach (int cond in conditions)
        {
            if (isCondition(cond) == false) return false;
        }
        return true;
    }
}
