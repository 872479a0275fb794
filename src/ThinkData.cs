/*
 * Loads the "ThinkData" JSON resource once into a static table of numbered behaviour entries, then
 * picks and starts one entry each time ChoiceAndExecute is called for a human or an animal.
 * Entries are filtered in three stages. First, a shared list keeps the entries whose day or year
 * key fits the current date. Next, a per-actor list in eachTables applies personal checks for
 * humans or a tribe check for animals. Last, each call applies current-state checks, makes a
 * weighted random draw using the "choice" weight, and runs the entry's action. Condition strings
 * are parsed by the nested sepKeyword subclasses, which can point at relatives through a header
 * prefix and record the person they matched. InitialyzeDaily discards both cached lists, so they
 * are rebuilt against the current date on next use.
 */
using System;
using System.Collections.Generic;

// 知能を作る為のナビゲーションデータクラス
public class ThinkData
{
    /// <summary>
    /// Resource name handed to ResourceLoad.Json in the constructor.
    /// </summary>
    private const string fileThink = "ThinkData";
    /// <summary>
    /// Static, so every instance shares one loaded table. Keys are the positive entry ids parsed
    /// from the JSON keys. Values are the raw entry objects, whose condition values are all read
    /// back with string casts.
    /// </summary>
    private static Dictionary<ushort, Dictionary<string, object>> dicOriginals;
    /// <summary>
    /// Ids of entries whose day and year keys fit the current date. Null means it has not been
    /// built since the last InitialyzeDaily, and the per-actor builders test for exactly that.
    /// </summary>
    private List<ushort> listTodaysTable;
    /// <summary>
    /// Per-actor filtered id arrays. Humans are stored under ManId and animals under AnimalId in
    /// this single dictionary, so both kinds of id index the same map.
    /// </summary>
    private Dictionary<uint, ushort[]> eachTables;

    /** 「行動」*/
    private const string actionFree = "free";       // 自由に歩き回る
    /// <summary>
    /// Action names compared against an entry's "action" value. Animals act only on free, move, eat
    /// and clear; the human executor handles the wider set.
    /// </summary>
    private const string actionMove = "move";
    private const string actionTalk = "talk";
    private const string actionFishing = "fishing";
    private const string actionFarm = "farm";
    private const string actionEat = "eat";
    private const string actionClear = "clear";
    private const string actionGiveup = "giveup";   // 神官・巫女の申し出を断る
    private const string actionEngage = "engage";   // 他の人にプロポーズする
    private const string actionHerb = "herb";
    private const string actionDelivery = "delivery";
    private const string actionMine = "mine";
    private const string actionPickfree = "pickfree";
    private const string actionMakeMedicine = "makeMedicine";
    private const string actionMakeCraft = "makeCraft";
    private const string actionMakePerfume = "makePerfume";
    private const string actionLoom = "loom";
    private const string actionPickupItem = "pickupItem";
    private const string actionSmith = "smith";
    private const string actionShearing = "shearing";
    private const string actionShop = "shop";

    /** 「条件」*/
    private const string checkerAge = "age";        // 年齢状態
    /// <summary>
    /// Besides building a checker, the "day" key is also read directly as a bit mask by
    /// makeAllTodaysList, and "year" is compared there against the DD keyword or a year number.
    /// </summary>
    private const string checkerDay = "day";        // 特定曜日
    private const string checkerYear = "year";      // 特別な年
    private const string checkerHour = "hour";      // 時間
    private const string checkerArea = "area";      // エリア
    private const string checkerSex = "sex";        // 性別
    private const string checkerJob = "job";        // 職種
    private const string checkerRank = "rank";      // 階級
    private const string checkerGold = "gold";      // お金を持っている
    private const string checkerItem = "item";      // アイテムを所持
    private const string checkerCharacter = "character";    // 性格
    private const string checkerCondition = "condition";    // 状態
    /*
     * 補助キーワード
     */
    private const string checkerNot = "not";        // 一致しない
    /// <summary>
    /// These keys are not conditions. They are read only after an entry has been drawn: goal picks
    /// a destination, action selects what to start, talk picks a partner, and option is passed to
    /// farm or shop.
    /// </summary>
    private const string checkerGoal = "goal";      // 目的地
    private const string checkerAction = "action";
    private const string checkerTalk = "talk";
    private const string checkerOption = "option";
    /*
     * 人間共通キー
     */
    private static readonly string[] personalKeys = new string[]{
        checkerSex, checkerAge, checkerDay, checkerYear,
        checkerJob,checkerRank,
    };
    /*
     * ローカル状態キー
     */
    private static readonly string[] localKeys = new string[]{
        checkerHour,
        checkerArea, checkerGold, checkerItem,
        checkerCharacter, checkerCondition,
    };

    /// <summary>
    /// Scratch result of testPersonal and testLocal: the last matched person other than the actor,
    /// or the actor when every match was the actor. choiceThinkHuman copies it right after each
    /// testLocal call, so its value only means something immediately after a test.
    /// </summary>
    private HumanData tmpTarget;

    //================================================================================
    // 知能データ辞書の作成
    public ThinkData()
    {
        // The static table is loaded only by the first instance. If the resource is missing,
        // dicOriginals stays null, a later construction tries again, and makeAllTodaysList refuses
        // to build while it is null.
        if (null == dicOriginals)
        {
            Dictionary<string, object> json = ResourceLoad.Json(fileThink);
            if (null != json)
            {
                dicOriginals = new Dictionary<ushort, Dictionary<string, object>>();
                foreach (string key in json.Keys)
                {
                    // Keys that do not parse as ushort become 0 and are skipped. Id 0 therefore
                    // never appears in the table, which lets the choice methods use 0 to mean that
                    // nothing was started.
                    ushort id;
                    try
                    {
                        id = ushort.Parse(key);
                    }
                    catch
                    {
                        id = 0;
                    }
                    if (0 != id)
                    {
                        dicOriginals.Add(id, (Dictionary<string, object>)json[key]);
                    }
                }
            }
            else
            {
                // 知能データが取得できなかった。
                // ォホォォォ(ノ><)ノ 見つからない
            }
        }

        // Clears only the per-instance caches, so a new instance builds its lists lazily on first
        // use.
        InitialyzeDaily();
    }
    //================================================================================
    //================================================================================
    //================================================================================
    //================================================================================
    // 内部で処理されるものとほぼ一緒の処理
    private string keyChoiceName { get { return "choice"; } }
    /// <summary>
    /// Entry key holding a tribe name, compared against the enum's ToString text.
    /// </summary>
    private string keyTribeName { get { return "tribe"; } }

    /// <summary>
    /// Picks one entry from the normal drop list of the mob's current area, with the index drawn by
    /// UnityUtility.RangeRandom(0, Count). Returns null when the list is null or empty.
    /// </summary>
    public static DropData.DropInfo FindDropItem(AnimalData mob)
    {
        List<DropData.DropInfo> list = WorldData.DropData.ListNormal(mob.NowArea);
        if ((null != list) && (0 < list.Count))
        {
            return list[UnityUtility.RangeRandom(0, list.Count)];
        }
        return null;
    }

    /// <summary>
    /// Only Imu mobs get a result. Candidates are the food items in the current area that have a
    /// nonzero Owner different from this mob's own AnimalId, and one of them is drawn at random.
    /// Other tribes, or no qualifying item, give null.
    /// </summary>
    public static DropData.DropInfo FindImuFoods(AnimalData mob)
    {
        if (AnimalData.TribeCode.Imu == mob.Tribe)
        {
            List<DropData.DropInfo> list = WorldData.DropData.FindImuFood(mob.NowArea);
            if (0 < list.Count)
            {
                List<DropData.DropInfo> list2 = list.FindAll(
                    delegate(DropData.DropInfo item)
                    {
                        return (0 != item.Owner) && (item.Owner != mob.AnimalId);
                    });
                if (0 < list2.Count)
                {
                    return list2[UnityUtility.RangeRandom(0, list2.Count)];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Maps a personal or local key to its human-side checker, passing the raw string and the
    /// entry-wide not flag. Unknown keys give null; every key listed in personalKeys and localKeys
    /// has a case here.
    /// </summary>
    private sepKeyword getCheckerInstance(string checker, string val, bool notFlag = false)
    {
        switch (checker)
        {
            case checkerAge:
                return new keyAge(val, notFlag);
            case checkerDay:
                return new keyDay(val, notFlag);
            case checkerYear:
                return new keyYear(val, notFlag);
            case checkerHour:
                return new keyHourH(val, notFlag);
            case checkerArea:
                return new keyAreaH(val, notFlag);
            case checkerSex:
                return new keySex(val, notFlag);
            case checkerJob:
                return new keyJob(val, notFlag);
            case checkerRank:
                return new keyRank(val, notFlag);
            case checkerGold:
                return new keyGold(val, notFlag);
            case checkerItem:
                return new keyItem(val, notFlag);
            case checkerCharacter:
                return new keyCharacter(val, notFlag);
            case checkerCondition:
                return new keyConditionH(val, notFlag);
            default:
                break;
        }
        return null;
    }

    // 選択肢探索：個人に関する比較
    private bool testPersonal(manMng mng, Dictionary<string, object> json)
    {
        // 種族
        if (json.ContainsKey(keyTribeName))
        {
            // For humans the tribe key is optional: an entry without it passes, while an entry
            // naming any tribe other than Human is dropped.
            string tribe = (string)json[keyTribeName];
            if (tribe != AnimalData.TribeCode.Human.ToString())
            {
                return false;
            }
        }
        // Reset before the loop so that a match which only ever involves the actor leaves the
        // actor as the target.
        tmpTarget = mng.Me;
        for (int no = 0; no < personalKeys.Length; no++)
        {
            string key = personalKeys[no];
            if (json.ContainsKey(key))
            {
                string val = (string)json[key];

                // One "not" value applies to every condition in the entry. It goes through
                // bool.Parse, so the text must be "true" or "false" in any letter case; anything
                // else makes bool.Parse throw a FormatException.
                bool not = false;
                if (json.ContainsKey(checkerNot))
                {
                    if (bool.Parse((string)json[checkerNot]))
                    {
                        not = true;
                    }
                }
                // Evaluated once per day per person when building that person's list, so checks
                // such as birthday, age or year are frozen until the next InitialyzeDaily.
                sepKeyword ck = getCheckerInstance(key, val, not);
                if (!ck.IsTrue(mng))
                {
                    return false;
                }
                // A checker that matched a relative, for example through a "lover-" header,
                // records that person. A later key can overwrite the choice, so the last non-self
                // match wins.
                if (ck.CurrentHuman.ManId != mng.Me.ManId)
                {
                    tmpTarget = ck.CurrentHuman;
                }
            }
        }
        // Keys missing from the entry are not checked at all, so an entry with no personal keys
        // passes for every human.
        return true;
    }

    // 選択肢探索：状態に関する比較
    private bool testLocal(manMng mng, Dictionary<string, object> json)
    {
        // Same pattern as testPersonal, but over hour, area, gold, item, character and condition.
        // These checks run on every choice call because they change during the day.
        tmpTarget = mng.Me;
        for (int no = 0; no < localKeys.Length; no++)
        {
            string key = localKeys[no];
            if (json.ContainsKey(key))
            {
                string val = (string)json[key];

                bool not = false;
                if (json.ContainsKey(checkerNot))
                {
                    if (bool.Parse((string)json[checkerNot]))
                    {
                        not = true;
                    }
                }
                sepKeyword ck = getCheckerInstance(key, val, not);
                if (!ck.IsTrue(mng))
                {
                    return false;
                }
                if (ck.CurrentHuman.ManId != mng.Me.ManId)
                {
                    tmpTarget = ck.CurrentHuman;
                }
            }
        }
        return true;
    }

    // 選択肢探索：状態に関する比較
    private bool testImuThink(ImuData imu, Dictionary<string, object> json)
    {
        // Hook for extra Imu filtering; it accepts every entry.
        return true;
    }

    // 選択肢探索：状態に関する比較
    private bool testAnimalThink(AnimalData mob, Dictionary<string, object> json, bool daily)
    {
        // 種族
        if (json.ContainsKey(keyTribeName))
        {
            // For animals the tribe key is mandatory. An entry without one is never used by any
            // animal, and the entry's tribe text must equal the mob's Tribe enum name.
            string tribe = (string)json[keyTribeName];
            if (tribe != mob.Tribe.ToString())
            {
                return false;
            }
        }
        else
        {
            return false;
        }
        // 条件
        if (!daily)
        {
            bool not = false;
            if (json.ContainsKey(checkerNot))
            {
                // Unlike the human tests, a "not" of "false" is parsed straight to false here.
                // Both forms end with the same flag value.
                not = bool.Parse((string)json[checkerNot]);
            }
            if (json.ContainsKey(checkerArea))
            {
                string val = (string)json[checkerArea];
                keyAreaA ck = new keyAreaA(mob, val, not);
                if (!ck.IsTrue())
                {
                    return false;
                }
            }
            if (json.ContainsKey(checkerHour))
            {
                string val = (string)json[checkerHour];
                keyHourA ck = new keyHourA(val, not);
                if (!ck.IsTrue())
                {
                    return false;
                }
            }
            if (json.ContainsKey(checkerCondition))
            {
                string val = (string)json[checkerCondition];
                keyConditionA ck = new keyConditionA(val, not);
                if (!ck.IsTrue(mob))
                {
                    return false;
                }
            }
            // Imu mobs get one extra test hook after the shared checks; every other tribe has
            // already passed at this point.
            switch (mob.Tribe)
            {
            case AnimalData.TribeCode.Imu:
                return testImuThink(mob.GetImu, json);
            default:
                break;
            }
        }
        return true;
    }

    private bool makeAllTodaysList()
    {
        // Builds only when the table is loaded and the shared list is still null, so it returns
        // false both when data is missing and when the list already exists. Building also replaces
        // eachTables with an empty dictionary, so per-actor lists always start fresh alongside the
        // shared one.
        if ((null != dicOriginals) && (null == listTodaysTable))
        {
            listTodaysTable = new List<ushort>();
            eachTables = new Dictionary<uint, ushort[]>();
            foreach (KeyValuePair<ushort, Dictionary<string, object>> kv in dicOriginals)
            {
                Dictionary<string, object> json = kv.Value;
                if (json.ContainsKey(checkerDay))
                {
                    // The day value is a bit mask over ValueDay, with bit n meaning day n.
                    // Example: "6" has bits 1 and 2 set, so it passes on ValueDay 1 (6 & 2 = 2)
                    // and is skipped on ValueDay 0 (6 & 1 = 0). Text that is not a number falls
                    // back to BitAllDays.
                    uint limit = obj2uint(json[checkerDay], keyDay.BitAllDays);
                    if (0 == (limit & (1 << WorldData.SaveData.Today.ValueDay)))
                    {
                        // 今日は違う日
                        continue;
                    }
                }
                else if (json.ContainsKey(checkerYear))
                {
                    // Reached only when the entry has no day key, because a day key takes
                    // precedence over a year key. The DD keyword keeps the entry only in years
                    // where IsDDCupYear is true.
                    if (keyYear.ValueDD == (string)json[checkerYear])
                    {
                        if (!WorldData.SaveData.Today.IsDDCupYear)
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // A numeric year must equal ValueYear. Any other text fails to parse and
                        // falls back to the current year itself, so it passes. Example: "all"
                        // gives check equal to offset, and the entry is kept.
                        uint offset = (uint)WorldData.SaveData.Today.ValueYear;
                        uint check = obj2uint(json[checkerYear], offset);
                        // 西暦指定
                        if (check != offset)
                        {
                            continue;
                        }
                    }
                }
                // Entries with neither a day key nor a year key are kept every day.
                listTodaysTable.Add(kv.Key);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The value is cast to string before parsing. Any text uint.Parse rejects, such as a keyword
    /// or a negative number, returns the supplied fallback instead.
    /// </summary>
    private uint obj2uint(object obj, uint err)
    {
        string str = (string)obj;
        uint val = 0;

        try
        {
            val = uint.Parse(str);
        }
        catch
        {
            // 特別な年
            val = err;
        }
        return val;
    }

    // 今日の動物のおでかけリストの作成
    private bool makeMyTodaysListAnimal(AnimalData mob)
    {
        // The shared list is created lazily by whichever actor needs it first. If it comes out
        // empty on that first build, this returns false and nothing is stored for the animal.
        if (null == listTodaysTable)
        {
            if (!makeAllTodaysList())
            {
                return false;
            }
            if ((null == listTodaysTable) || (0 == listTodaysTable.Count))
            {
                return false;
            }
        }

        List<ushort> myTable = new List<ushort>();
        foreach (ushort id in listTodaysTable)
        {
            Dictionary<string, object> json = dicOriginals[id];
            // Daily mode checks only the tribe, so the stored array holds every entry of today
            // written for this animal's tribe.
            if (testAnimalThink(mob, json, true))
            {
                myTable.Add(id);
            }
        }
        // 今日のリストを作成
        eachTables[mob.AnimalId] = myTable.ToArray();

        return true;
    }

    // 今日の人間のおでかけリストの作成
    private bool makeMyTodaysListHuman(manMng mng)
    {
        // Same lazy creation of the shared list as the animal builder. An empty first build
        // returns false and leaves no per-person array.
        if (null == listTodaysTable)
        {
            if (!makeAllTodaysList())
            {
                return false;
            }
            if ((null == listTodaysTable) || (0 == listTodaysTable.Count))
            {
                return false;
            }
        }

        List<ushort> myTable = new List<ushort>();
        foreach (ushort id in listTodaysTable)
        {
            Dictionary<string, object> json = dicOriginals[id];
            // The result of testPersonal's tmpTarget is not kept here; only whether the entry
            // qualifies matters for the cached list.
            if (testPersonal(mng, json))
            {
                myTable.Add(id);
            }
        }
        // 今日のリストを作成
        eachTables[mng.Me.ManId] = myTable.ToArray();

        return true;
    }

    private ushort choiceThinkAnimal(AnimalData mob)
    {
        // Needed when this is the first call after a reset, because ContainsKey below would
        // otherwise run on null.
        if (null == eachTables)
        {
            eachTables = new Dictionary<uint, ushort[]>();
        }

        // Builds the per-animal list once per day. When that fails, 0 tells ChoiceAndExecute to
        // fall back to a free move.
        if (!eachTables.ContainsKey(mob.AnimalId))
        {
            if (!makeMyTodaysListAnimal(mob))
            {
                return 0;
            }
        }

        ushort[] todayTables = eachTables[mob.AnimalId];
        List<int> choiceRate = new List<int>();
        List<ushort> choiceId = new List<ushort>();
        int total = 0;

        foreach (ushort id in todayTables)
        {
            Dictionary<string, object> json = dicOriginals[id];
            if (testAnimalThink(mob, json, false))
            {
                // The weight is parsed with int.Parse and added to the total. An entry with weight
                // 0 is still listed but can never be the one the draw lands on, because
                // subtracting 0 cannot take a positive remainder to zero.
                int tmp = (json.ContainsKey(keyChoiceName) ? int.Parse((string)json[keyChoiceName]) : 1);
                choiceRate.Add(tmp);
                total += tmp;
                choiceId.Add(id);
            }
        }

        // The ids and weights are passed as parallel lists that share the same index.
        return randomChoice(mob, total, choiceRate, choiceId);
    }

    private ushort randomChoice(AnimalData mob, int total, List<int> choiceRate, List<ushort> choiceId)
    {
        // 候補から選ぶ
        if (0 < total)
        {
            // Weighted draw: rnd is reduced by each weight in turn, and the entry where it first
            // reaches zero or below is chosen. Example with weights [3,1]: rnd 2 gives 2-3 = -1,
            // so the first entry is chosen; rnd 4 gives 4-3 = 1 and then 1-1 = 0, so the second is
            // chosen.
            int rnd = UnityUtility.RangeRandom(1, total + 1);
            int offset = 0;

            foreach (int weight in choiceRate)
            {
                rnd -= weight;
                // Once rnd is at or below zero it stays there. If the chosen entry's action does
                // not start, each later candidate is tried in list order until one starts or the
                // list ends.
                if (0 >= rnd)
                {
                    ushort id = choiceId[offset];
                    Dictionary<string, object> json = dicOriginals[id];

                    // The destination stays unknown unless the entry has a goal key, in which case
                    // keyGoal resolves it for this mob.
                    AreaName goal = AreaName.unknown;
                    if (json.ContainsKey(checkerGoal))
                    {
                        string gc = (string)json[checkerGoal];
                        goal = keyGoal.Choice(gc, mob);
                    }
                    if (json.ContainsKey(checkerAction))
                    {
                        string ac = (string)json[checkerAction];
                        if (ac == actionFree)
                        {
                            // For "free" an unknown goal is passed straight through to
                            // StartFreeMove, whereas "move" below requires AreaNameExt.IsEnable to
                            // accept the goal first.
                            if (mob.StartFreeMove(goal))
                            {
                                return id;
                            }
                        }
                        else if (ac == actionMove)
                        {
                            if (AreaNameExt.IsEnable(goal))
                            {
                                if (mob.StartFreeMove(goal))
                                {
                                    return id;
                                }
                            }
                        }
                        else if (ac == actionEat)
                        {
                            // Eating applies only to Imu and only when FindImuFoods finds some
                            // food. The found item itself is not passed on; StartPickupItem is
                            // started without it.
                            if (mob.IsImu)
                            {
                                DropData.DropInfo info = FindImuFoods(mob);
                                if ((null != info) && mob.StartPickupItem())
                                {
                                    return id;
                                }
                            }
                        }
                        else if (ac == actionClear)
                        {
                            // Only the SacredBeast tribe clears. Inside the orchard it starts
                            // clearing; anywhere else it walks to the orchard. Either start counts
                            // as success and returns the entry id.
                            if (AnimalData.TribeCode.SacredBeast == mob.Tribe)
                            {
                                if (AreaNameExt.IsEqual(mob.NowArea, AreaName.area_orchard))
                                {
                                    if (mob.StartClearMove())
                                    {
                                        return id;
                                    }
                                }
                                else if (mob.StartFreeMove(AreaName.area_orchard))
                                {
                                    return id;
                                }
                            }
                        }
                    }
                }
                offset++;
            }
        }
        // 0 means no candidate started, either because the total weight was 0 or because every
        // tried action failed.
        return 0;
    }

    /// <summary>
    /// Human chooser. Three urgent states are handled first and return the fixed codes 1, 2 and 3
    /// without reading the table. Otherwise it draws from today's list, filtered by testLocal, and
    /// executes the result.
    /// </summary>
    private ushort choiceThinkHuman(HumanData man)
    {
        // 自分が死んでいる場合の対処方法
        if (man.IsDeadViewPC)
        {
            // When no owner is found, no move is started but the call still returns 1.
            HumanData owner = man.GetDeadPlayer;
            if (null != owner)
            {
                // Inside the owner's home the human wanders with no set goal; anywhere else it
                // heads for the owner's bed area.
                if (owner.TestHome(man.NowArea))
                {
                    man.StartFreeMove(AreaName.unknown);
                }
                else
                {
                    man.StartFreeMove(owner.BedArea);
                }
            }
            return 1;
        }
        // ものすっごく緊急の疲労
        if (man.IsCriticalCondition)
        {
            man.GoHome();
            return 2;
        }
        // ものすっごく緊急の出産準備
        if (man.IsHaveBaby)
        {
            man.GoHome();
            return 3;
        }

        // A new manMng is made per call, so its cached relative lists last for this one decision
        // only and see current family state.
        manMng mng = new manMng(man);

        ushort[] todayTables;
        if (null == eachTables)
        {
            eachTables = new Dictionary<uint, ushort[]>();
        }

        if (!eachTables.ContainsKey(man.ManId))
        {
            if (!makeMyTodaysListHuman(mng))
            {
                return 0;
            }
        }

        todayTables = eachTables[man.ManId];
        List<int> choiceRate = new List<int>();
        List<ushort> choiceId = new List<ushort>();
        List<HumanData> choiceMan = new List<HumanData>();
        int total = 0;

        foreach (ushort id in todayTables)
        {
            Dictionary<string, object> json = dicOriginals[id];
            // testLocal leaves the person it matched in tmpTarget. That person is stored at the
            // same index as the id, so a later talk action can use them as its partner.
            if (testLocal(mng, json))
            {
                int tmp = (json.ContainsKey(keyChoiceName) ? int.Parse((string)json[keyChoiceName]) : 1);
                choiceRate.Add(tmp);
                total += tmp;
                choiceMan.Add(tmpTarget);
                choiceId.Add(id);
            }
        }

        // 候補から選ぶ
        if (0 < total)
        {
            // This draw starts at 0, unlike randomChoice's lower bound of 1. A draw of 0 selects
            // the first candidate, since 0 minus any non-negative weight is at most 0.
            int rnd = UnityUtility.RangeRandom(0, total + 1);
            for (int idx = 0; idx < choiceRate.Count; idx++)
            {
                int weight = choiceRate[idx];

                rnd -= weight;
                if (0 >= rnd)
                {
                    ushort id = choiceId[idx];
                    HumanData sel = choiceMan[idx];

                    // The overload below performs the action; true means it actually started.
                    if (choiceThinkHuman(man, id, sel))
                    {
                        return id;
                    }

                    // NGだった場合の条件式にリセット
                    choiceRate.RemoveAt(idx);
                    choiceId.RemoveAt(idx);
                    choiceMan.RemoveAt(idx);
                    total -= weight;
                    rnd = UnityUtility.RangeRandom(0, total + 1);
                    idx = -1;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Runs the drawn entry's action for the human. It returns whether a move or activity started;
    /// false makes the caller drop the entry and draw again.
    /// </summary>
    private bool choiceThinkHuman(HumanData man, ushort selectedId, HumanData selectedMan)
    {
        Dictionary<string, object> json = dicOriginals[selectedId];
        if (json.ContainsKey(checkerAction))
        {
            string key = (string)json[checkerAction];
            switch (key)
            {
            case actionTalk:
                if (json.ContainsKey(checkerTalk))
                {
                    string val = (string)json[checkerTalk];
                    // The talk key can replace the default partner. "pc" is the player; "date" is
                    // today's date partner when one exists. For any other value, and for "date" or
                    // "lover" without a usable person, the partner matched by the conditions is
                    // kept.
                    if (val == "pc")
                    {
                        selectedMan = WorldData.PlayerData;
                    }
                    else if (val == "date")
                    {
                        if (null != man.TodayDate)
                        {
                            selectedMan = man.TodayDate.Data;
                        }
                    }
                    else if (val == "lover")
                    {
                        // A current lover is preferred, then a new lover from friends. The person
                        // is used only if this human has not already talked with them; otherwise
                        // the condition-matched partner stays.
                        HumanData who = man.GetAllLover;
                        if (null == who)
                        {
                            who = man.NewLoverInFriends;
                        }
                        if (null != who)
                        {
                            if (!man.IsAlreadyTalk(who))
                            {
                                selectedMan = who;
                            }
                        }
                    }
                }
                else
                {
                    // Without a talk key, the condition-matched partner is ignored and
                    // SelectTalkFriend chooses.
                    selectedMan = man.SelectTalkFriend();
                }
                return man.StartTalkMove(selectedMan);
            case actionFishing:
                return man.StartFishingMove(AreaName.unknown);
            case actionFree:
                return man.StartFreeMove(AreaName.unknown);
            // The goal key is resolved through keyGoal. A missing goal, or one that resolves to
            // unknown, makes the action fail without trying to move.
            case actionMove: {
                AreaName area = AreaName.unknown;
                if (json.ContainsKey(checkerGoal))
                {
                    string gc = (string)json[checkerGoal];
                    area = keyGoal.Choice(gc, man);
                }
                if ((AreaName.unknown != area) && man.StartFreeMove(area))
                {
                    return true;
                }
                } return false;
            // The option text is passed through unchanged, or null when the entry has no option
            // key.
            case actionFarm: {
                string option = null;
                if (json.ContainsKey(checkerOption))
                {
                    option = (string)json[checkerOption];
                }
                return man.StartFarmMove(option);
                }
            case actionGiveup:
                selectedMan = null;
                // The four temple posts are checked in this order, and the first post held by this
                // human decides which successor candidate is fetched. A human holding no post, or
                // a post with no candidate, fails.
                if (WorldData.Companys.Temples.WhoPriestMaster == man.ManId)
                {
                    selectedMan = WorldData.Companys.Temples.ScanNewPriestMasterCandidate;
                }
                else if (WorldData.Companys.Temples.WhoMikoMaster == man.ManId)
                {
                    selectedMan = WorldData.Companys.Temples.ScanNewMikoMasterCandidate;
                }
                else if (WorldData.Companys.Temples.WhoPriestSlave == man.ManId)
                {
                    selectedMan = WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
                }
                else if (WorldData.Companys.Temples.WhoMikoSlave == man.ManId)
                {
                    selectedMan = WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
                }
                if ((null != selectedMan) && man.StartTalkMove(selectedMan))
                {
                    return true;
                }
                return false;
            case actionEngage:
                // Runs only for a human who wants to marry or has an old lover. Only the two slave
                // posts are considered, and the human then talks to that post's successor
                // candidate.
                if (man.IsWantMarryFlag || (null != man.GetOldLover))
                {
                    selectedMan = null;
                    if (WorldData.Companys.Temples.WhoPriestSlave == man.ManId)
                    {
                        selectedMan = WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
                    }
                    else if (WorldData.Companys.Temples.WhoMikoSlave == man.ManId)
                    {
                        selectedMan = WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
                    }
                    if ((null != selectedMan) && man.StartTalkMove(selectedMan))
                    {
                        return true;
                    }
                }
                return false;
            case actionHerb:
                return man.StartGetHerb(AreaName.unknown);
            case actionMine:
                return man.StartGetMine(AreaName.unknown);
            case actionPickfree:
                return man.StartPickupFree(AreaName.unknown);
            case actionDelivery:
                // Delivery needs a goal key; without one the switch breaks and the method returns
                // false.
                if (json.ContainsKey(checkerGoal))
                {
                    string gc = (string)json[checkerGoal];
                    return man.StartDelivery(keyGoal.Choice(gc, man));
                }
                break;
            case actionMakeMedicine:
                return man.StartMakeMedicine();
            case actionMakeCraft:
                return man.StartMakeCraft();
            case actionMakePerfume:
                return man.StartMakePerfume();
            case actionLoom:
                return man.StartLoom();
            case actionPickupItem: {
                // Requires at least one area with normal drops, but the pickup itself is started
                // without being told which area.
                List<AreaName> areas = WorldData.DropData.ListAreaNormal();
                if ((null != areas) && (0 < areas.Count))
                {
                    if (man.StartPickupItem())
                    {
                        return true;
                    }
                }
                } return false;
            case actionSmith:
                // While the world is skipping, the weapon is powered up on the spot and false is
                // returned, so the human chooser treats the entry as not started and draws again.
                if (WorldData.IsSkipping)
                {
                    man.PowerupWeaponNPC();
                }
                else if (man.StartSmith())
                {
                    return true;
                }
                return false;
            case actionShearing:
                return man.StartShearing(AreaName.unknown);
            case actionShop: {
                int option = 0;
                if (json.ContainsKey(checkerOption))
                {
                    // The option is read as an integer through UnityUtility.ParseInt and stays 0
                    // when the key is absent.
                    option = UnityUtility.ParseInt((string)json[checkerOption]);
                }
                return man.StartShop(option);
                }
            default:
                break;
            }
        }
        // A missing action key, or an action name not handled above, counts as not started.
        return false;
    }

    /// <summary>
    /// Entry point for one decision. It returns the chosen entry id, one of the human urgent codes
    /// 1 to 3, 0xffff when nothing was chosen but a free move started, or 0 when even that failed.
    /// </summary>
    public ushort ChoiceAndExecute(AnimalData mob)
    {
        ushort act;
        switch (mob.Tribe)
        {
        case AnimalData.TribeCode.Human:
            // 人：人
            act = choiceThinkHuman(mob.GetHuman);
            break;
        default:
            // mof,lada,ship,beast:←一緒
            act = choiceThinkAnimal(mob);
            break;
        }
        // Only a 0 result triggers the fallback. The urgent codes 1 to 3 are nonzero, so they
        // never add a free move.
        if (0 == act)
        {
            // どこにも行けない動物だけど、どこでもいけるらしい。
            if (mob.StartFreeMove(AreaName.unknown))
            {
                return 0xffff;
            }
        }
        return act;
    }

    private Dictionary<string, object> pickupOriginalJson(ushort actId)
    {
        // Returns the raw entry for an id, or null for id 0 or an id not in the table. It expects
        // the table to be loaded.
        if ((0 != actId) && dicOriginals.ContainsKey(actId))
        {
            object obj = dicOriginals[actId];
            Dictionary<string, object> json = (Dictionary<string, object>)obj;
            return json;
        }
        return null;
    }

    // 日付が変わったら初期化
    public void InitialyzeDaily()
    {
        // The static entry table is kept; only the date-dependent lists are dropped, so they
        // rebuild on the next choice.
        listTodaysTable = null;
        eachTables = null;
    }

    // 管理クラス：状態チェック用
    protected class manMng
    {
        /// <summary>
        /// Header prefixes accepted at the front of a condition keyword, choosing whose data the
        /// condition is checked on. "my", like any unknown header, resolves to the actor alone.
        /// </summary>
        public const string HeaderMy = "my";
        public const string HeaderChild = "child";
        public const string HeaderSon = "son";
        public const string HeaderDaughter = "daughter";
        public const string HeaderHusband = "husband";
        public const string HeaderParents = "parents";
        public const string HeaderMama = "mama";
        public const string HeaderPapa = "papa";
        public const string HeaderFamily = "family";
        public const string HeaderLover = "lover";

        /// <summary>
        /// Relative lookups are cached lazily for the lifetime of one manMng. The list fields use
        /// null to mean not yet scanned.
        /// </summary>
        private HumanData baseMan;
        private HumanData husband;
        private List<HumanData> listChildren;
        private List<HumanData> listSon;
        private List<HumanData> listDaughter;
        private List<HumanData> listParents;
        private HumanData mother;
        private HumanData father;
        private List<HumanData> listFamily;
        private HumanData lover;
        /// <summary>
        /// Marks single-person lookups (husband, lover, mama, papa) as already scanned, because a
        /// null husband or lover cannot by itself show whether the scan has happened.
        /// </summary>
        private Dictionary<string, bool> usedFlags;

        public manMng(HumanData man)
        {
            baseMan = man;
            usedFlags = new Dictionary<string, bool>();
            usedFlags[HeaderMy] = true;
        }

        public HumanData Me { get { return baseMan; } }
        /// <summary>
        /// Sons are the male entries of the cached children list; the filtered list is itself
        /// cached.
        /// </summary>
        private List<HumanData> scanSon()
        {
            if (null == listSon)
            {
                listSon = new List<HumanData>();
                foreach(HumanData man in scanChildren())
                {
                    if (man.IsMale)
                    {
                        listSon.Add(man);
                    }
                }
            }
            return listSon;
        }

        private List<HumanData> scanDaughter()
        {
            if (null == listDaughter)
            {
                listDaughter = new List<HumanData>();
                foreach(HumanData man in scanChildren())
                {
                    if (man.IsFemale)
                    {
                        listDaughter.Add(man);
                    }
                }
            }
            return listDaughter;
        }

        private List<HumanData> scanChildren()
        {
            if (null == listChildren)
            {
                listChildren = new List<HumanData>();
                // Child ids go through WorldData.FindLifeHuman, and ids it does not return are
                // left out. A null children list gives an empty result.
                List<uint> value = baseMan.Profile.Children;
                if (null != value)
                {
                    HumanData human;
                    foreach (uint manId in value)
                    {
                        if (null != (human = WorldData.FindLifeHuman(manId)))
                        {
                            listChildren.Add(human);
                        }
                    }
                }
            }
            return listChildren;
        }

        /// <summary>
        /// The husband is looked up once. A non-living husband is treated as none. A new list with
        /// zero or one person is returned on every call.
        /// </summary>
        private List<HumanData> scanHusband()
        {
            List<HumanData> family = new List<HumanData>();
            if (!usedFlags.ContainsKey(HeaderHusband))
            {
                usedFlags[HeaderHusband] = true;
                husband = baseMan.GetHusband;
                if ((null != husband) && !husband.IsLiving)
                {
                    husband = null;
                }
            }
            if (null != husband)
            {
                family.Add(husband);
            }
            return family;
        }

        /// <summary>
        /// Same single-lookup pattern as scanHusband, applied to the lover.
        /// </summary>
        private List<HumanData> scanLover()
        {
            List<HumanData> family = new List<HumanData>();
            if (!usedFlags.ContainsKey(HeaderLover))
            {
                usedFlags[HeaderLover] = true;
                lover = baseMan.GetLover;
                if ((null != lover) && !lover.IsLiving)
                {
                    lover = null;
                }
            }
            if (null != lover)
            {
                family.Add(lover);
            }
            return family;
        }

        private List<HumanData> scanParents()
        {
            if (null == listParents)
            {
                listParents = new List<HumanData>();
                // Parents are resolved the same way as children, and the result is cached for mama
                // and papa.
                List<uint> value = baseMan.Profile.Parents;
                if (null != value)
                {
                    HumanData human;
                    foreach (uint manId in value)
                    {
                        if (null != (human = WorldData.FindLifeHuman(manId)))
                        {
                            listParents.Add(human);
                        }
                    }
                }
            }
            return listParents;
        }

        /// <summary>
        /// The mother is the first female among the parents. The lookup runs once, and the result
        /// is wrapped in a new zero- or one-person list.
        /// </summary>
        private List<HumanData> scanMother()
        {
            List<HumanData> family = new List<HumanData>();
            if ((null == mother) && (!usedFlags.ContainsKey(HeaderMama)))
            {
                usedFlags[HeaderMama] = true;
                foreach (HumanData man in scanParents())
                {
                    if (man.IsFemale)
                    {
                        mother = man;
                        break;
                    }
                }
            }
            if (null != mother)
            {
                family.Add(mother);
            }
            return family;
        }

        /// <summary>
        /// The father is the first male among the parents, using the same once-only pattern as
        /// scanMother.
        /// </summary>
        private List<HumanData> scanFather()
        {
            List<HumanData> family = new List<HumanData>();
            if ((null == father) && (!usedFlags.ContainsKey(HeaderPapa)))
            {
                usedFlags[HeaderPapa] = true;
                foreach (HumanData man in scanParents())
                {
                    if (man.IsMale)
                    {
                        father = man;
                        break;
                    }
                }
            }
            if (null != father)
            {
                family.Add(father);
            }
            return family;
        }

        /// <summary>
        /// Brothers are not cached, and they are read only while building the family list.
        /// </summary>
        private List<HumanData> scanBrothers()
        {
            List<HumanData> family = new List<HumanData>();
            List<uint> value = baseMan.Profile.Brothers;
            if (null != value)
            {
                HumanData human;
                foreach (uint manId in value)
                {
                    if (null != (human = WorldData.FindLifeHuman(manId)))
                    {
                        family.Add(human);
                    }
                }
            }
            return family;
        }

        /// <summary>
        /// Family is the husband, then the children, then the parents, then the brothers. Checkers
        /// return the first match, so this order decides which relative becomes the matched person.
        /// </summary>
        private List<HumanData> scanFamilies()
        {
            if (null == listFamily)
            {
                listFamily = new List<HumanData>();
                foreach (HumanData human in scanHusband())
                {
                    listFamily.Add(human);
                }
                foreach (HumanData human in scanChildren())
                {
                    listFamily.Add(human);
                }
                foreach (HumanData human in scanParents())
                {
                    listFamily.Add(human);
                }
                foreach (HumanData human in scanBrothers())
                {
                    listFamily.Add(human);
                }
            }
            return listFamily;
        }

        /// <summary>
        /// Unknown headers, including "my", fall through and give a one-person list holding the
        /// actor.
        /// </summary>
        public List<HumanData> List(string key)
        {
            switch (key)
            {
            case HeaderChild:
                return scanChildren();
            case HeaderSon:
                return scanSon();
            case HeaderDaughter:
                return scanDaughter();
            case HeaderHusband:
                return scanHusband();
            case HeaderParents:
                return scanParents();
            case HeaderMama:
                return scanMother();
            case HeaderPapa:
                return scanFather();
            case HeaderFamily:
                return scanFamilies();
            case HeaderLover:
                return scanLover();

            default:
                break;
            }
            List<HumanData> list = new List<HumanData>();
            list.Add(baseMan);
            return list;
        }
    }

    /// <summary>
    /// Base of the human condition checkers. It splits a keyword of the form header-command-footer
    /// on '-' and exposes the parts to the subclasses, which fill CurrentHuman when they match.
    /// </summary>
    protected class sepKeyword
    {
        protected bool notFlag;
        protected string keyHeader;
        protected string keyCommand;
        public const string FooterCurrent = "current";
        public const string FooterBefore = "before";
        public const string FooterAfter = "after";
        protected string keyFooter;
        /// <summary>
        /// Person whose data satisfied the last IsTrue call. It is null until a match; the callers
        /// read it only after IsTrue returned true.
        /// </summary>
        public HumanData CurrentHuman;

        public sepKeyword(string key, bool notFlag = false)
        {
            this.notFlag = notFlag;

            // Parsing examples. "lover-birthday" gives header lover and command birthday.
            // "son-date-before" gives header son, command date and footer before. "date-before"
            // has only two parts and an unknown first part, so the whole text stays the command.
            // "x-date-after" keeps header my but still takes command date and footer after.
            string[] ary = key.Split('-');
            this.keyHeader = manMng.HeaderMy;
            this.keyFooter = FooterCurrent;
            this.keyCommand = key;
            CurrentHuman = null;
            if (null != ary)
            {
                if (1 < ary.Length)
                {
                    switch (ary[0])
                    {
                    case manMng.HeaderMy:
                    case manMng.HeaderChild:
                    case manMng.HeaderSon:
                    case manMng.HeaderDaughter:
                    case manMng.HeaderHusband:
                    case manMng.HeaderParents:
                    case manMng.HeaderMama:
                    case manMng.HeaderPapa:
                    case manMng.HeaderFamily:
                    case manMng.HeaderLover:
                        this.keyHeader = ary[0];
                        this.keyCommand = ary[1];
                        break;
                    default:
                        break;
                    }
                }
                // The footer is recognised only with three or more parts, and the command then
                // becomes the part just before it, overriding the one taken after the header.
                if (2 < ary.Length)
                {
                    switch (ary[ary.Length-1])
                    {
                    case FooterCurrent:
                    case FooterBefore:
                    case FooterAfter:
                        this.keyFooter = ary[ary.Length-1];
                        this.keyCommand = ary[ary.Length-2];
                        break;
                    default:
                        break;
                    }
                }
            }
        }

        public string Keyword { get { return this.keyCommand; } }

        /// <summary>
        /// Footer as a day or year shift: before is -1, after is +1, and current or none is 0.
        /// </summary>
        public int Offset
        {
            get {
                switch (this.keyFooter)
                {
                case FooterBefore:
                    return -1;
                case FooterAfter:
                    return 1;
                default:
                    break;
                }
                return 0;
            }
        }

        public List<HumanData> ListMan(manMng man) { return man.List(this.keyHeader); }

        /// <summary>
        /// Subclasses override this; the base itself never matches.
        /// </summary>
        public virtual bool IsTrue(manMng man) { return false; }
    }

    // 年齢
    protected class keyAge : sepKeyword
    {
        private const int keyAdult = 0;
        private const int keyChild = 1;
        private const int keyLeft2year = 2;
        static private readonly string[] values = new string[] {
            "adult", "child", "left2year",
        };
        private const int keyLimit = 3;
        public keyAge(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        public static uint BitAllAges { get { return uint.MaxValue; } }

        /// <summary>
        /// Named values test the header's people for adult, child, or IsLifeOver2Year being false.
        /// Any other command is read as a bit mask of ages, so "12" (bits 2 and 3) matches someone
        /// aged 2 or 3. Non-numeric text makes uint.Parse throw, which is caught and gives false.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            List<HumanData> list = ListMan(man);
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    switch (val)
                    {
                    case keyAdult:
                        foreach (HumanData man2 in list)
                        {
                            if (man2.IsAdult)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    case keyChild:
                        foreach (HumanData man2 in list)
                        {
                            if (!man2.IsAdult)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    case keyLeft2year:
                        foreach (HumanData man2 in list)
                        {
                            if (!man2.IsLifeOver2Year)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    default:
                        break;
                    }
                    return false;
                }
            }
            // 年齢指定
            try
            {
                uint age = uint.Parse(this.keyCommand);
                foreach (HumanData man2 in list)
                {
                    // The shift is done on int, and C# masks an int shift count to its low five
                    // bits, so an Age of 33 tests the same bit as an Age of 1.
                    if (0 != (age & (1 << man2.Age)))
                    {
                        CurrentHuman = man2;
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }
    }

    protected class keyDay : sepKeyword
    {
        private const int keyBirthday = 0;
        private const int keyAdmission = 1;
        private const int keyGraduation = 2;
        private const int keyBattle = 3;
        private const int keyDate = 4;
        private const int keyFishing = 5;
        static private readonly string[] values = new string[] {
            "birthday", "admission", "graduation",
            "battle", "date", "fishing",
        };
        private const int keyLimit = 6;
        public keyDay(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        /// <summary>
        /// Fallback mask makeAllTodaysList uses when a day value is not a number.
        /// </summary>
        public static uint BitAllDays { get { return 0x3fffffff; } }

        /// <summary>
        /// Named day events are checked on the header's people. A numeric command is instead
        /// treated as a day bit mask applied to the actor. The footer shifts every test by one day.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    List<HumanData> list = ListMan(man);
                    int additionalDay = Offset;
                    switch (val)
                    {
                    case keyBirthday:
                        // Adding LimitDay before the modulo keeps the sum non-negative when the
                        // offset is -1. Example: with birthday on day 10, "after" matches today 11
                        // and "before" matches day 9; a birthday on day 0 with "before" wraps to
                        // LimitDay - 1.
                        foreach (HumanData man2 in list)
                        {
                            // keyBirthday
                            if (((man2.BirthDay.ValueDay + GameDate.LimitDay + additionalDay) % GameDate.LimitDay) == WorldData.SaveData.Today.ValueDay)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    case keyAdmission:
                        {
                            // keyAdmission
                            GameDate limitDay = new GameDate(WorldData.SaveData.Today.AddDay(-additionalDay));
                            if (limitDay.ValueDay == GameDate.AdmissionDay)
                            {
                                foreach (HumanData man2 in list)
                                {
                                    int diffDay = GameDate.DiffDay(man2.BirthDay, limitDay);
                                    int age = diffDay / GameDate.LimitDay;
                                    if (age == ProfileData.AgeStudent)
                                    {
                                        if (man2.BirthDay.ValueDay == GameDate.AdmissionDay)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                    else if ((age + 1) == ProfileData.AgeStudent)
                                    {
                                        if (man2.BirthDay.ValueDay != GameDate.AdmissionDay)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        return false;
                    case keyGraduation:
                        {
                            // keyGraduation
                            GameDate limitDay = new GameDate(WorldData.SaveData.Today.AddDay(-additionalDay));
                            if (limitDay.ValueDay == GameDate.GraduationDay)
                            {
                                foreach (HumanData man2 in list)
                                {
                                    int diffDay = GameDate.DiffDay(man2.BirthDay, limitDay);
                                    int age = diffDay / GameDate.LimitDay;
                                    if (age == ProfileData.AgeAdult)
                                    {
                                        if (man2.BirthDay.ValueDay == GameDate.GraduationDay)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                    else if ((age + 1) == ProfileData.AgeAdult)
                                    {
                                        if (man2.BirthDay.ValueDay != GameDate.GraduationDay)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        return false;
                    case keyBattle:
                        // keyBattle
                        if (0 >= additionalDay)
                        {
                            foreach (HumanData man2 in list)
                            {
                                if (0 == additionalDay)
                                {
                                    if (man2.IsTodayFight)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                                else if ((-1) == additionalDay)
                                {
                                    if (man2.IsTomorrowFight)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                            }
                        }
                        break;
                    case keyDate:
                        // keyDate
                        if (0 >= additionalDay)
                        {
                            foreach (HumanData man2 in list)
                            {
                                if (0 == additionalDay)
                                {
                                    if (null != man2.TodayDate)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                                else if ((-1) == additionalDay)
                                {
                                    if (null != man2.TomorrowDate)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                            }
                        }
                        break;
                    case keyFishing:
                        // keyFishing
                        if ((0 == additionalDay)
                        && WorldData.SaveData.Today.IsFishingCompetition
                        && list[0].IsAdult)
                        {
                            CurrentHuman = list[0];
                            return true;
                        }
                        break;
                    default:
                        break;
                    }
                    return false;
                }
            }
            // 日指定
            try
            {
                uint key = uint.Parse(this.keyCommand);
                // Numeric day masks test the bit of today minus the offset, so "before" tests
                // tomorrow's bit. The match is always recorded as the actor.
                int day = WorldData.SaveData.Today.ValueDay - Offset;
                if (0 != (key & (1 << day)))
                {
                    CurrentHuman = man.Me;
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }
    }

    protected class keyYear : sepKeyword
    {
        private const int keyAll = 0;
        private const int keyDD = 1;
        private const int keyAdmission = 2;
        private const int keyGraduation = 3;
        private const int keyMarriaged = 4;
        private const int keyPregnant = 5;
        private const int keyNoDD = 6;
        static private readonly string[] values = new string[] {
            "all", "DD", "admission", "graduation",
            "marriaged", "pregnant",
            "noDD",
        };
        private const int keyLimit = 7;
        public keyYear(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        public static string ValueDD { get { return getValue(keyDD); } }

        /// <summary>
        /// Year keywords. "all" always matches the actor. DD and noDD test IsDDCupYear on the
        /// day-shifted date. Admission and graduation shift the date by whole years of LimitDay
        /// days, marriaged and pregnant apply only with the current footer, and a number is
        /// compared with the current year.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    List<HumanData> list = ListMan(man);
                    int additionalDay = Offset;
                    switch (val)
                    {
                    // "all" matches as the person.
                    case keyAll:
                        CurrentHuman = man.Me;
                        return true;
                    case keyDD:
                        {
                            // keyDDCup
                            GameDate limitDay = new GameDate(WorldData.SaveData.Today.AddDay(-additionalDay));
                            if (limitDay.IsDDCupYear)
                            {
                                // keyword対象を自分にする
                                CurrentHuman = man.Me;
                                return true;
                            }
                        }
                        return false;
                    case keyNoDD:
                        {
                            // keyNoDDCup
                            GameDate limitDay = new GameDate(WorldData.SaveData.Today.AddDay(-additionalDay));
                            if (!limitDay.IsDDCupYear)
                            {
                                // keyword対象を自分にする
                                CurrentHuman = man.Me;
                                return true;
                            }
                        }
                        return false;
                    case keyAdmission:
                        {
                            // keyAdmission
                            GameDate limitDay = new GameDate(WorldData.SaveData.Today.AddDay(-(additionalDay * GameDate.LimitDay)));
                            foreach (HumanData man2 in list)
                            {
                                int diffDay = GameDate.DiffDay(man2.BirthDay, limitDay);
                                int age = diffDay / GameDate.LimitDay;
                                // Unlike the keyDay version, any date in the year is accepted
                                // here. The test compares birth day with the reference day to
                                // decide whether the person has already reached AgeStudent in that
                                // year.
                                if (age == ProfileData.AgeStudent)
                                {
                                    if (man2.BirthDay.ValueDay <= limitDay.ValueDay)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                                else if ((age + 1) == ProfileData.AgeStudent)
                                {
                                    if (man2.BirthDay.ValueDay > limitDay.ValueDay)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                            }
                        }
                        return false;
                    case keyGraduation:
                        {
                            // keyGraduation
                            GameDate limitDay = new GameDate(WorldData.SaveData.Today.AddDay(-(additionalDay * GameDate.LimitDay)));
                            // Graduation still requires the shifted date to fall on GraduationDay,
                            // and then compares birthdays with that day.
                            if (limitDay.ValueDay == GameDate.GraduationDay)
                            {
                                foreach (HumanData man2 in list)
                                {
                                    int diffDay = GameDate.DiffDay(man2.BirthDay, limitDay);
                                    int age = diffDay / GameDate.LimitDay;
                                    if (age == ProfileData.AgeAdult)
                                    {
                                        if (man2.BirthDay.ValueDay <= limitDay.ValueDay)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                    else if ((age + 1) == ProfileData.AgeAdult)
                                    {
                                        if (man2.BirthDay.ValueDay > limitDay.ValueDay)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                        return false;
                    case keyMarriaged:
                        // keyMarriaged
                        if (0 == additionalDay)
                        {
                            foreach (HumanData man2 in list)
                            {
                                if (man2.IsNewMarriage)
                                {
                                    CurrentHuman = man2;
                                    return true;
                                }
                            }
                        }
                        return false;
                    case keyPregnant:
                        // keyPregnant
                        if (0 == additionalDay)
                        {
                            foreach (HumanData man2 in list)
                            {
                                if (man2.IsFemale && man2.IsPregnancy)
                                {
                                    CurrentHuman = man2;
                                    return true;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                    }
                    return false;
                }
            }
            // 年指定
            try
            {
                uint key = uint.Parse(this.keyCommand);
                // 特定の年
                if (key + Offset == WorldData.SaveData.Today.ValueYear)
                {
                    CurrentHuman = man.Me;
                    return true;
                }
            }
            catch
            {
                // 特別な年
            }

            return false;
        }
    }

    protected class keyHourH : sepKeyword
    {
        private const int keyDate = 0;
        static private readonly string[] values = new string[] {
            "date",
        };
        private const int keyLimit = 1;

        public keyHourH(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        /// <summary>
        /// "date" is the only named hour keyword. It checks people with a date today: with the
        /// current footer, the date hour has arrived and it is not Night; with "before", the hour
        /// is exactly one before the date hour. The not flag flips each test.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    List<HumanData> list = ListMan(man);
                    switch (val)
                    {
                    case keyDate:
                        foreach (HumanData man2 in list)
                        {
                            if (null != man2.TodayDate)
                            {
                                switch (Offset)
                                {
                                case 0:
                                    // 自分
                                    if (notFlag)
                                    {
                                        if (man2.TodayDate.When != WorldData.SaveData.Today.ValueHour)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                    else if ((GameDate.Hour.Night != WorldData.SaveData.Today.ValueHour)
                                    && ((int)man2.TodayDate.When <= (int)WorldData.SaveData.Today.ValueHour))
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                    break;
                                case -1:
                                    // 相手
                                    if (notFlag)
                                    {
                                        if (((int)man2.TodayDate.When - 1) != (int)WorldData.SaveData.Today.ValueHour)
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                    else if (((int)man2.TodayDate.When - 1) == (int)WorldData.SaveData.Today.ValueHour)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                    break;
                                default:
                                    break;
                                }
                            }
                        }
                        break;
                    default:
                        break;
                    }
                    // When "date" found no one, control drops to the numeric part below. Parsing
                    // "date" fails there, flag stays false, and the result becomes the not flag
                    // itself, with the actor as the matched person.
                    break;
                }
            }

            // 指定時間
            bool flag = false;
            int key;
            try
            {
                key = int.Parse(this.keyCommand);
                // A numeric command is a bit mask over the hour enum values, so 6 (bits 1 and 2)
                // matches hours 1 and 2. A mask of 0 or an unparsable text never sets flag.
                if ((0 != key) && (0 != (key & (1 << (int)WorldData.SaveData.Today.ValueHour))))
                {
                    flag = true;
                }
            }
            catch
            {
                key = 0;
            }

            // Returns true when the hour test and the not flag differ, so a not entry matches
            // outside the listed hours.
            if (flag != notFlag)
            {
                CurrentHuman = man.Me;
                return true;
            }
            return false;
        }
    }

    protected class keyHourA
    {
        int valHour;
        bool notFlag;
        /// <summary>
        /// Animal-side hour test: the same bit mask as keyHourH, without keywords. notFlag is
        /// assigned before parsing, so an unparsable value still keeps the flag and simply tests
        /// mask 0.
        /// </summary>
        public keyHourA(string val, bool notFlag = false)
        {
            try
            {
                this.notFlag = notFlag;
                this.valHour = int.Parse(val);
            }
            catch
            {
                this.valHour = 0;
            }
        }

        public bool IsTrue()
        {
            bool flag = false;
            if ((0 != valHour) && (0 != (valHour & (1 << (int)WorldData.SaveData.Today.ValueHour))))
            {
                flag = true;
            }
            if (notFlag)
            {
                return !flag;
            }
            return flag;
        }
    }

    protected class keyAreaH : sepKeyword
    {
        private const int keyAll = 0;
        private const int keyHome = 1;
        private const int keyMofu = 2;
        private const int keyRendezvous = 3;
        static private readonly string[] values = new string[] {
            "all", "home", "mofu", "rendezvous",
        };
        private const int keyLimit = 4;

        public keyAreaH(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        /// <summary>
        /// "all" matches the actor unless negated. "home", "mofu" and "rendezvous" are tested on
        /// the header's people, and any other text is read as an AreaName. The not flag turns each
        /// test into "someone is not there".
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            List<HumanData> list = ListMan(man);
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    switch (val)
                    {
                    case keyAll:
                        // keyAll
                        if (notFlag)
                        {
                            return false;
                        }
                        CurrentHuman = man.Me;
                        return true;
                    case keyHome:
                        // keyHome
                        foreach (HumanData man2 in list)
                        {
                            if (notFlag)
                            {
                                if (!man2.IsArrivedHome)
                                {
                                    CurrentHuman = man2;
                                    return true;
                                }
                            }
                            else if (man2.IsArrivedHome)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    case keyMofu:
                        {
                            // keyMofu
                            AreaName[] mofu = AreaData.MofuAreas;
                            foreach (HumanData man2 in list)
                            {
                                foreach (AreaName area in mofu)
                                {
                                    // With not, a person counts as soon as any one mofu area
                                    // differs from where they stand, so being inside one mofu area
                                    // does not prevent a match when more than one mofu area
                                    // exists.
                                    if (notFlag)
                                    {
                                        if (!AreaNameExt.IsEqual(man2.NowArea, area))
                                        {
                                            CurrentHuman = man2;
                                            return true;
                                        }
                                    }
                                    else if (AreaNameExt.IsEqual(man2.NowArea, area))
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                            }
                        }
                        return false;
                    case keyRendezvous:
                        // keyRendezvous
                        foreach (HumanData man2 in list)
                        {
                            if (null != man2.TodayDate)
                            {
                                // Only people with a date today are considered; the test compares
                                // their current area with the date's rendezvous area.
                                if (notFlag)
                                {
                                    if (!AreaNameExt.IsEqual(man2.TodayDate.Rendezvous, man2.NowArea))
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                                else if (AreaNameExt.IsEqual(man2.TodayDate.Rendezvous, man2.NowArea))
                                {
                                    CurrentHuman = man2;
                                    return true;
                                }
                            }
                        }
                        return false;
                    default:
                        return false;
                    }
                }
            }
            // 特定のエリア
            AreaName area2;
            // Text that EnumUtility.Parse rejects becomes unknown, which IsEnable refuses, so the
            // check fails whatever the not flag is.
            try
            {
                area2 = EnumUtility.Parse<AreaName>(this.keyCommand);
            }
            catch
            {
                area2 = AreaName.unknown;
            }
            if (AreaNameExt.IsEnable(area2))
            {
                foreach (HumanData man2 in list)
                {
                    if (notFlag)
                    {
                        if (!AreaNameExt.IsEqual(area2, man2.NowArea))
                        {
                            CurrentHuman = man2;
                            return true;
                        }
                    }
                    else if (AreaNameExt.IsEqual(area2, man2.NowArea))
                    {
                        CurrentHuman = man2;
                        return true;
                    }
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Animal-side area test: the same keywords minus rendezvous, always checked on the mob itself,
    /// with the result inverted by notFlag.
    /// </summary>
    protected class keyAreaA
    {
        private const int keyAll = 0;
        private const int keyHome = 1;
        private const int keyMofu = 2;
        static private readonly string[] values = new string[] {
            "all", "home", "mofu",
        };
        private const int keyLimit = 3;

        private AnimalData mobKey;
        private string areaKey;
        private bool notFlag;

        public keyAreaA(AnimalData mob, string val, bool notFlag = false)
        {
            this.mobKey = mob;
            this.areaKey = val;
            this.notFlag = notFlag;
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        /// <summary>
        /// The home area is read from the tribe-specific data. For tribes not listed it is unknown,
        /// so the home test then returns notFlag.
        /// </summary>
        private bool isHome
        {
            get {
                AreaName area;
                switch (mobKey.Tribe)
                {
                case AnimalData.TribeCode.Imu:
                    area = mobKey.GetImu.HomeArea;
                    break;
                case AnimalData.TribeCode.Lada:
                    area = mobKey.GetLada.HomeArea;
                    break;
                case AnimalData.TribeCode.Mofu:
                    area = mobKey.GetMofu.HomeArea;
                    break;
                case AnimalData.TribeCode.SacredBeast:
                    area = mobKey.GetBeast.HomeArea;
                    break;
                case AnimalData.TribeCode.Dragon:
                    area = mobKey.GetDragon.HomeArea;
                    break;
                default:
                    area = AreaName.unknown;
                    break;
                }
                // Home is compared with the animal's current area.
                if (AreaNameExt.IsEnable(area) && AreaNameExt.IsEqual(mobKey.NowArea, area))
                {
                    return !notFlag;
                }
                return notFlag;
            }
        }

        public bool IsTrue()
        {
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.areaKey == getValue(val))
                {
                    switch (val)
                    {
                    case keyAll:
                        return !notFlag;
                    case keyHome:
                        return isHome;
                    case keyMofu:
                        AreaName[] mofu = AreaData.MofuAreas;
                        foreach (AreaName area in mofu)
                        {
                            if (AreaNameExt.IsEqual(mobKey.NowArea, area))
                            {
                                return !notFlag;
                            }
                        }
                        return notFlag;
                    default:
                        break;
                    }
                    // Any named keyword not handled in the switch yields notFlag.
                    return notFlag;
                }
            }

            // 特定のエリア
            if (mobKey.NowArea.ToString().Equals(areaKey))
            {
                return !notFlag;
            }

            return notFlag;
        }
    }

    // 性別
    protected class keySex : sepKeyword
    {
        private const int keyAll = 0;
        private const int keyMale = 1;
        private const int keyFemale = 2;
        static private readonly string[] values = new string[] {
            "all", "male", "female",
        };
        private const int keyLimit = 3;

        public keySex(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        /// <summary>
        /// "all" matches the actor; male and female return the first matching person from the
        /// header list. Any other text gives false.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            List<HumanData> list = ListMan(man);
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    switch (val)
                    {
                    case keyAll:
                        CurrentHuman = man.Me;
                        return true;
                    case keyMale:
                        foreach (HumanData man2 in list)
                        {
                            if (man2.IsMale)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    case keyFemale:
                        foreach (HumanData man2 in list)
                        {
                            if (man2.IsFemale)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                        return false;
                    default:
                        break;
                    }
                    return false;
                }
            }

            return false;
        }
    }

    // 職種
    protected class keyJob : sepKeyword
    {
        private const int keyAll = 0;
        private const int keyUnknown = 1;
        private const int keyRoyal = 2;
        private const int keyTemple = 3;
        private const int keyKnight = 4;
        private const int keyStriker = 5;
        private const int keyGunner = 6;
        private const int keyFarmer = 7;
        private const int keyPeople = 8;
        private const int keyTraveler = 9;
        private const int keySchool = 10;
        private const int keyKing = 11;
        private const int keyPrince = 12;
        static private readonly string[] values = new string[] {
            "all", "unknown", "royal", "temple", "knight", "striker", "gunner",
            "farmer", "people", "traveler", "school",
            "king", "prince",
        };
        private const int keyLimit = 13;
        public keyJob(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        static private HumanData.Group cvtJobs(int key)
        {
            switch (key)
            {
            case keyRoyal:
                return HumanData.Group.Royal;
            case keyTemple:
                return HumanData.Group.Temple;
            case keyKnight:
                return HumanData.Group.Knight;
            case keyStriker:
                return HumanData.Group.Striker;
            case keyGunner:
                return HumanData.Group.Gunner;
            case keyFarmer:
                return HumanData.Group.Farmer;
            case keyPeople:
                return HumanData.Group.People;
            case keyTraveler:
                return HumanData.Group.Traveler;
            case keySchool:
                return HumanData.Group.School;
            default:
                break;
            }
            return HumanData.Group.Unknown;
        }

        /// <summary>
        /// The command can list several jobs separated by commas, and the first job that finds a
        /// matching person wins. Example: "knight,gunner" matches if anyone in the header list
        /// belongs to either group.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            List<HumanData> list = ListMan(man);
            string[] jobs = this.keyCommand.Split(',');
            if ((null != jobs) && (0 < jobs.Length))
            {
                for (int idx = 0; idx < jobs.Length; idx++)
                {
                    string key = jobs[idx];
                    for (int key_val = 0; key_val < keyLimit; key_val++)
                    {
                        if (key == getValue(key_val))
                        {
                            switch (key_val)
                            {
                            case keyAll:
                                CurrentHuman = man.Me;
                                return true;
                            // King and prince test only the actor, whatever header was given.
                            case keyKing:
                                if (man.Me.IsKing)
                                {
                                    CurrentHuman = man.Me;
                                    return true;
                                }
                                break;
                            case keyPrince:
                                if (man.Me.ManId == WorldData.SaveData.KingData.SuccessorId)
                                {
                                    CurrentHuman = man.Me;
                                    return true;
                                }
                                break;
                            // "unknown" and the named groups go through cvtJobs; anything without
                            // a case there maps to Group.Unknown, so a person in that group
                            // matches.
                            default:
                                // 他
                                HumanData.Group group = cvtJobs(key_val);
                                foreach (HumanData man2 in list)
                                {
                                    // 同じ集団？
                                    if (man2.Company == group)
                                    {
                                        CurrentHuman = man2;
                                        return true;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }

    // 階級
    protected class keyRank : sepKeyword
    {
        public keyRank(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        /// <summary>
        /// The comma-separated names are parsed as FusionRank. A name that fails to parse throws,
        /// which the catch turns into false, and any ranks listed after it are not tried.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            // FusionRank
            try
            {
                List<HumanData> list = ListMan(man);
                string[] ranks = this.keyCommand.Split(',');
                if ((null != ranks) && (0 < ranks.Length))
                {
                    for (int idx = 0; idx < ranks.Length; idx++)
                    {
                        FusionRank rank = EnumUtility.Parse<FusionRank>(ranks[idx]);

                        foreach (HumanData man2 in list)
                        {
                            if (man2.RankGroup == rank)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }
    }

    protected class keyGold : sepKeyword
    {
        public keyGold(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        /// <summary>
        /// The command is a money threshold: a match needs Money at or above it, or below it when
        /// negated. Non-numeric text gives false.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            // 持ち金
            try
            {
                int val = int.Parse(this.keyCommand);

                List<HumanData> list = ListMan(man);
                foreach (HumanData man2 in list)
                {
                    if (notFlag)
                    {
                        if (man2.Money < val)
                        {
                            CurrentHuman = man2;
                            return true;
                        }
                    }
                    else if (man2.Money >= val)
                    {
                        CurrentHuman = man2;
                        return true;
                    }
                }
            }
            catch
            {
            }

            return false;
        }
    }

    protected class keyItem : sepKeyword
    {
        public keyItem(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        /// <summary>
        /// The command has the form "label" or "label,count", with the count defaulting to 1. A
        /// label that resolves to 0, or a count of 0 or less, never matches. With not, a person
        /// holding fewer than the count matches.
        /// </summary>
        public override bool IsTrue(manMng man)
        {
            // アイテムの所有
            try
            {
                string[] item = this.keyCommand.Split(',');
                uint id = ItemLabel.Label2Value(item[0]);
                int cnt = 1;
                if (2 <= item.Length)
                {
                    cnt = int.Parse(item[1]);
                }
                if ((0 != id) && (0 < cnt))
                {
                    List<HumanData> list = ListMan(man);
                    foreach (HumanData man2 in list)
                    {
                        int tmp = man2.CountItem(id);
                        bool test;
                        if (notFlag)
                        {
                            test = tmp < cnt ? true : false;
                        }
                        else
                        {
                            test = tmp >= cnt ? true : false;
                        }
                        if (test)
                        {
                            CurrentHuman = man2;
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }

            return false;
        }
    }

    protected class keyCharacter : sepKeyword
    {
        private const int keyAll = 0;

        /** 人間の属性 */
        private const int keyPositive = 1;
        private const int keyDilligence = 2;
        private const int keyGentle = 3;
        private const int keyPassive = 4;
        private const int keyInactive = 5;
        private const int keyCruel = 6;
        
        static private readonly string[] values = new string[] {
            "all",
            "positive", "dilligence", "gentle", "passive", "inactive", "cruel",
        };
        /// <summary>
        /// Property names on HumanData read by reflection, at the same index as values. Renaming
        /// any of these properties makes GetProperty return null, and this fails only at run time.
        /// </summary>
        static private readonly string[] cvtPropertys = new string[] {
            null,
            "IsPositive", "IsDiligence", "IsGentle", "IsPassive", "IsInactive", "IsCruel",
        };
        private const int keyLimit = 7;

        public keyCharacter(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        static private string cvtProperty(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return cvtPropertys[key];
            }
            return null;
        }

        public override bool IsTrue(manMng man)
        {
            // 性格
            List<HumanData> list = ListMan(man);
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    if (keyAll == val)
                    {
                        CurrentHuman = man.Me;
                        return true;
                    }
                    string property = cvtProperty(val);
                    if (null != property)
                    {
                        foreach (HumanData man2 in list)
                        {
                            // The property is looked up on the person's runtime type by name and
                            // read as a bool; the not flag then decides whether true or false
                            // counts.
                            Type human = man2.GetType();
                            System.Reflection.PropertyInfo propertyInfo = human.GetProperty(property);
                            bool flag = (bool)propertyInfo.GetValue(man2, null);

                            if (notFlag)
                            {
                                if (!flag)
                                {
                                    CurrentHuman = man2;
                                    return true;
                                }
                            }
                            else if (flag)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }

            return false;
        }
    }

    protected class keyConditionH : sepKeyword
    {
        private const int keyAll = 0;
        private const int keyTired = 1;
        private const int keyHappy = 2;
        private const int keyUnhappy = 3;
        private const int keyHungry = 4;
        private const int keyStuffed = 5;
        private const int keyBorn = 6;
        private const int keyKitoku = 7;
        static private readonly string[] values = new string[] {
            "all",
            "tired", "happy", "unhappy", "hungry", "stuffed", "born",
            "kitoku"
        };
        /// <summary>
        /// Names of this class's own public methods, called by reflection at the same index as
        /// values. Type.GetMethod(string) only finds public methods, so these must stay public and
        /// keep their names.
        /// </summary>
        static private readonly string[] cvtMethods = new string[] {
            null,
            "isFatigue", "isHappy", "isUnhappy", "isHungry", "isStuffed", "isHaveBaby",
            "isKitoku",
        };
        private const int keyLimit = 8;

        public keyConditionH(string val, bool notFlag = false)
            : base(val, notFlag)
        {
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        static private string cvtMethod(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return cvtMethods[key];
            }
            return null;
        }

        public bool isFatigue(HumanData man) { return man.IsFatigueNPC; }
        /// <summary>
        /// Beyond the IsHappy flag, a random chance is added. 0xff &gt;&gt; 1 is 127, so the draw
        /// is shifted down by 127; for example a draw of 100 gives -27, which counts as happy
        /// whenever Happy is -27 or more.
        /// </summary>
        public bool isHappy(HumanData man)
        {
            if (man.IsHappy) return true;
            int val = 0xff;
            int rnd = UnityUtility.RangeRandom(0, val) - (val >> 1);
            if (rnd <= man.Happy)
            {
                // 無限にいつか幸せになろうとする
                return true;
            }
            return false;
        }
        /// <summary>
        /// Mirror of isHappy: the same shifted draw, and a Happy value at or above the draw keeps
        /// the person from counting as unhappy.
        /// </summary>
        public bool isUnhappy(HumanData man)
        {
            if (man.IsUnHappy) return true;
            int val = 0xff;
            int rnd = UnityUtility.RangeRandom(0, val) - (val >> 1);
            if (rnd <= man.Happy)
            {
                // 無限にいつか不幸にならないように踏みとどまる
                return false;
            }
            return true;
        }
        public bool isHungry(HumanData man) { return man.IsHungry; }
        public bool isStuffed(HumanData man) { return !man.IsHungry; }
        public bool isHaveBaby(HumanData man) { return man.IsHaveBaby; }
        public bool isKitoku(HumanData man) { return man.IsCriticalCondition; }
        public override bool IsTrue(manMng man)
        {
            List<HumanData> list = ListMan(man);
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.keyCommand == getValue(val))
                {
                    if (keyAll == val)
                    {
                        CurrentHuman = man.Me;
                        return true;
                    }
                    string method = cvtMethod(val);
                    if (null != method)
                    {
                        foreach (HumanData man2 in list)
                        {
                            // GetType is not virtual and returns the runtime type, here
                            // keyConditionH, so the lookup finds the methods declared above.
                            Type human = base.GetType();
                            System.Reflection.MethodInfo methodInfo = human.GetMethod(method);
                            bool flag = (bool)methodInfo.Invoke(this, new object[]{man2});

                            if (notFlag)
                            {
                                if (!flag)
                                {
                                    CurrentHuman = man2;
                                    return true;
                                }
                            }
                            else if (flag)
                            {
                                CurrentHuman = man2;
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Animal-side condition test on the mob itself. "all" is always true, even when negated; naked
    /// and hungry are called through reflection and then flipped by the not flag.
    /// </summary>
    protected class keyConditionA
    {
        bool notFlag;
        string strValue;
        private const int keyAll = 0;
        private const int keyNaked = 1;
        private const int keyHungry = 2;
        static private readonly string[] values = new string[] {
            "all", "naked", "hungry",
        };
        static private readonly string[] cvtMethods = new string[] {
            null, "isNaked", "isHungry",
        };
        private const int keyLimit = 3;

        public keyConditionA(string val, bool notFlag = false)
        {
            this.notFlag = notFlag;
            this.strValue = val;
        }

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        static private string cvtMethod(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return cvtMethods[key];
            }
            return null;
        }

        /// <summary>
        /// Non-mofu mobs, where GetMofu is null, count as not naked.
        /// </summary>
        public bool isNaked(AnimalData mob)
        {
            MofuData mofu = mob.GetMofu;
            if (null != mofu)
            {
                return mofu.IsNaked;
            }
            return false;
        }

        /// <summary>
        /// An Imu counts as hungry when FindImuFoods finds food in its area; every other tribe
        /// counts as not hungry.
        /// </summary>
        public bool isHungry(AnimalData mob)
        {
            if ((AnimalData.TribeCode.Imu == mob.Tribe)
            && (null != FindImuFoods(mob)))
            {
                return true;
            }
            return false;
        }

        public bool IsTrue(AnimalData mob)
        {
            for (int val = 0; val < keyLimit; val++)
            {
                if (this.strValue == getValue(val))
                {
                    if (keyAll == val)
                    {
                        return true;
                    }
                    string method = cvtMethod(val);
                    if (null != method)
                    {
                        Type who = this.GetType();
                        System.Reflection.MethodInfo methodInfo = who.GetMethod(method);
                        bool flag = (bool)methodInfo.Invoke(this, new object[]{mob});

                        if (notFlag)
                        {
                            if (!flag)
                            {
                                return true;
                            }
                        }
                        else if (flag)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }

            return false;
        }
    }

    // 行動先
    static private class keyGoal
    {
        private const int keyAll = 0;
        private const int keyNow = 1;
        private const int keyHome = 2;
        private const int keyMofu = 3;
        private const int keyRendezvous = 4;
        static private readonly string[] values = new string[] {
            "all", "now", "home", "mofu", "rendezvous",
        };
        private const int keyLimit = 5;

        static private string getValue(int key)
        {
            if ((0 <= key) && (key < keyLimit))
            {
                return values[key];
            }
            return null;
        }

        /// <summary>
        /// Resolves a goal text to an area. "all" draws from the free areas open to the mob, "home"
        /// is its home area, and "mofu" draws from the mofu areas. "now", and "rendezvous" without
        /// a date, give the current area. Any other text is treated as a comma list of area names.
        /// </summary>
        static public AreaName Choice(string val, AnimalData mob)
        {
            for (int key = 0; key < keyLimit; key++)
            {
                if (val == getValue(key))
                {
                    switch (key)
                    {
                    case keyAll:
                        return AreaData.LotteryRandomArea(AreaData.FreeRandomAreas(mob));
                    case keyNow:
                        break;
                    case keyHome:
                        return mob.HomeArea;
                    case keyMofu:
                        return AreaData.LotteryRandomArea(AreaData.MofuAreas);
                    case keyRendezvous:
                        HumanData human = mob.GetHuman;
                        if ((null != human) && (null != human.TodayDate))
                        {
                            return human.TodayDate.Rendezvous;
                        }
                        break;
                    default:
                        break;
                    }
                    return mob.NowArea;
                }
            }
            //NOTICE:
            // 「エリア」「エリア,エリア,エリア」に対応させる
            // " や ' は必要ないので分割
            string[] ary = val.Split(',');
            if (null != ary)
            {
                if (0 < ary.Length)
                {
                    AreaName area = AreaName.unknown;
                    List<AreaName> list = new List<AreaName>();
                    foreach (string a in ary)
                    {
                        if (!string.IsNullOrEmpty(a))
                        {
                            list.Add(EnumUtility.Parse<AreaName>(a));
                        }
                    }
                    // Areas that TestDungeonLicense refuses for this mob are removed. If none
                    // remain, the result is unknown, which the move action treats as failure.
                    list.RemoveAll(
                        delegate(AreaName item)
                        {
                            // フリーエリアを抜き出す
                            return !AreaData.TestDungeonLicense(mob, item, true, false);
                        });
                    if (0 < list.Count)
                    {
                        // A Lada whose current area is in the list stays where it is instead of
                        // drawing another area.
                        if (mob.IsLada)
                        {
                            // ねこは自分のエリア以外探索しない
                            foreach (AreaName a in list)
                            {
                                if (mob.NowArea.Equals(a))
                                {
                                    return mob.NowArea;
                                }
                            }
                        }
                        area = list[UnityUtility.RangeRandom(0, list.Count)];
                    }
                    return area;
                }
            }
            // 一個の場合
            return EnumUtility.Parse<AreaName>(val);
        }
    }
}
