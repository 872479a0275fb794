/*
 * Keeps every kind of game master data in static in-memory lists, loads them from encrypted local
 * cache files and writes them back. Initialize must run first. It loads the cache index, which
 * holds one date string per master type, then fills each list from its cache file (or with an
 * empty list) and clears the derived lookups. The Add methods replace records by key and drop any
 * lookup built from that list. The Get methods search the lists, some through lazily built
 * Id-indexed arrays or per-lottery-Id dictionaries. The lottery methods turn candidate records
 * into weight arrays and let UnityUtility.Lottery pick an index, while SaveCash moves a type's
 * date forward and writes the index and the list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public static class Master
{
    /// <summary>
    /// Baseline date given by initCashIndex to any type that has no index entry yet, or whose entry
    /// is older. SetCashDate compares dates as strings, so this value must keep the same
    /// zero-padded year-month-day hour:minute:second layout as the other dates in the index for
    /// string order to match time order.
    /// </summary>
    public static readonly string InitialDate = "2014-01-01 00:00:00";   // 本体ファイル内の初期値

    // マスターファイルの名称
    private static readonly string[] masterName =
    {
        "master_version",
        "master_skill",
        "master_weapon",
        "master_enemy",
        "master_enemy_group",
        "master_enemy_lottery",
        "master_trap",
        "master_trap_lottery",
        "master_dungeon",
        "master_dungeon_stage",
        "master_dungeon_lottery",
        "master_item",
        "master_item_lottery",
        "master_item_fusion",
        "master_reward_lottery",
        "master_shop",
        "master_crop",
        "master_exp",
        "master_costume",
        "master_accessory",
        "master_fish",
        "master_fish_lottery",
        "master_loginbonus",
        "master_quest",
        "master_message",
        "master_fortune",
        "master_food",
        "master_guide",
        "master_book",
        "master_distribution",
        "master_history",
        "master_guidebook",
        "master_gem",
        "master_limited_event",
        "master_notice",
        "master_effect",
        "master_interior",
        "master_gacha",
        "master_premium",
    };

    // マスタ情報
    private static List<MasterVersion> masterVersion;
    /// <summary>
    /// Each list holds the records of one master type, loaded by Initialize from its cache file or
    /// left empty. They are null until Initialize runs, so any lookup that calls Find on them
    /// directly throws before then.
    /// </summary>
    private static List<MasterSkill> masterSkill;
    private static List<MasterWeapon> masterWeapon;
    private static List<MasterEnemy> masterEnemy;
    private static List<MasterEnemyGroup> masterEnemyGroup;
    private static List<MasterEnemyLottery> masterEnemyLottery;
    private static List<MasterTrap> masterTrap;
    private static List<MasterTrapLottery> masterTrapLottery;
    private static List<MasterDungeon> masterDungeon;
    private static List<MasterDungeonStage> masterDungeonStage;
    private static List<MasterDungeonLottery> masterDungeonLottery;
    private static List<MasterItem> masterItem;
    private static List<MasterItemLottery> masterItemLottery;
    private static List<MasterItemFusion> masterItemFusion;
    private static List<MasterRewardLottery> masterRewardLottery;
    private static List<MasterShop> masterShop;
    private static List<MasterCrop> masterCrop;
    private static List<MasterExp> masterExp;
    private static List<MasterCostume> masterCostume;
    private static List<MasterAccessory> masterAccessory;
    private static List<MasterFish> masterFish;
    private static List<MasterFishLottery> masterFishLottery;
    private static List<MasterLoginbonus> masterLoginbonus;
    private static List<MasterQuest> masterQuest;
    private static List<MasterMessage> masterMessage;
    private static List<MasterFortune> masterFortune;
    private static List<MasterFood> masterFood;
    private static List<MasterGuide> masterGuide;
    private static List<MasterBook> masterBook;
    private static List<MasterDistribution> masterDistribution;
    private static List<MasterHistory> masterHistory;
    private static List<MasterGuideBook> masterGuideBook;
    private static List<MasterGem> masterGem;
    private static List<MasterLimitedEvent> masterLimitedEvent;
    private static List<MasterLocalNotice> masterLocalNotice;
    private static List<MasterEffect> masterEffect;
    private static List<MasterInterior> masterInterior;
    private static List<MasterGacha> masterGacha;
    private static List<MasterPremium> masterPremium;

    /// <summary>
    /// Uses the enum ordinal as an index into masterName, so the array entries must stay in the
    /// same order as the members of Type. For example, Type.Skill has ordinal 1 and yields the
    /// second name, "master_skill".
    /// </summary>
    public static string GetName(Type type)
    {
        return masterName[(int)type];
    }

    /// <summary>
    /// Derives the local cache file name by replacing "master" with "c", so "master_enemy_group"
    /// becomes "c_enemy_group". Replace changes every occurrence, and each name in masterName holds
    /// "master" once.
    /// </summary>
    public static string GetCashName(Type type)
    {
        return GetName(type).Replace("master", "c");    // master => c
    }

    /// <summary>
    /// Order matters here: the index is prepared before any list is loaded. Each type is then
    /// handled in enum order. A null result from loadCache becomes an empty list. Each derived
    /// lookup (the Id arrays, the lottery and experience dictionaries and the message index) is set
    /// to null, so it is rebuilt from the newly loaded list on its next use.
    /// </summary>
    public static void Initialize()
    {
        // マスタキャッシュインデックス情報 の生成
        initCashIndex();

        // 各種マスタキャッシュ情報 の生成
        foreach (Type type in Enum.GetValues(typeof(Type)))
        {
            object data = loadCache(type);
            switch (type)
            {
                case Type.Version:
                    // The cast assumes the cache file holds the same list type that SaveCash wrote
                    // for this type; any other object makes the cast throw InvalidCastException.
                    masterVersion = (data != null) ? (List<MasterVersion>)data : new List<MasterVersion>();
                    break;
                case Type.Skill:
                    masterSkill = (data != null) ? (List<MasterSkill>)data : new List<MasterSkill>();
                    cacheSkill = null;
                    break;
                case Type.Weapon:
                    masterWeapon = (data != null) ? (List<MasterWeapon>)data : new List<MasterWeapon>();
                    cacheWeapon = null;
                    break;
                case Type.Enemy:
                    masterEnemy = (data != null) ? (List<MasterEnemy>)data : new List<MasterEnemy>();
                    break;
                case Type.EnemyGroup:
                    masterEnemyGroup = (data != null) ? (List<MasterEnemyGroup>)data : new List<MasterEnemyGroup>();
                    break;
                case Type.EnemyLottery:
                    masterEnemyLottery = (data != null) ? (List<MasterEnemyLottery>)data : new List<MasterEnemyLottery>();
                    cacheEnemyLottery = null;
                    break;
                case Type.Trap:
                    masterTrap = (data != null) ? (List<MasterTrap>)data : new List<MasterTrap>();
                    break;
                case Type.TrapLottery:
                    masterTrapLottery = (data != null) ? (List<MasterTrapLottery>)data : new List<MasterTrapLottery>();
                    break;
                case Type.Dungeon:
                    masterDungeon = (data != null) ? (List<MasterDungeon>)data : new List<MasterDungeon>();
                    break;
                case Type.DungeonStage:
                    masterDungeonStage = (data != null) ? (List<MasterDungeonStage>)data : new List<MasterDungeonStage>();
                    break;
                case Type.DungeonLottery:
                    masterDungeonLottery = (data != null) ? (List<MasterDungeonLottery>)data : new List<MasterDungeonLottery>();
                    cacheDungeonLottery = null;
                    break;
                case Type.Item:
                    masterItem = (data != null) ? (List<MasterItem>)data : new List<MasterItem>();
                    cacheItem = null;
                    break;
                case Type.ItemLottery:
                    masterItemLottery = (data != null) ? (List<MasterItemLottery>)data : new List<MasterItemLottery>();
                    break;
                case Type.ItemFusion:
                    masterItemFusion = (data != null) ? (List<MasterItemFusion>)data : new List<MasterItemFusion>();
                    break;
                case Type.RewardLottery:
                    masterRewardLottery = (data != null) ? (List<MasterRewardLottery>)data : new List<MasterRewardLottery>();
                    cacheRewardLottery = null;
                    break;
                case Type.Shop:
                    masterShop = (data != null) ? (List<MasterShop>)data : new List<MasterShop>();
                    break;
                case Type.Crop:
                    masterCrop = (data != null) ? (List<MasterCrop>)data : new List<MasterCrop>();
                    break;
                case Type.Exp:
                    masterExp = (data != null) ? (List<MasterExp>)data : new List<MasterExp>();
                    cacheExp = null;
                    break;
                case Type.Costume:
                    masterCostume = (data != null) ? (List<MasterCostume>)data : new List<MasterCostume>();
                    break;
                case Type.Accessory:
                    masterAccessory = (data != null) ? (List<MasterAccessory>)data : new List<MasterAccessory>();
                    break;
                case Type.Fish:
                    masterFish = (data != null) ? (List<MasterFish>)data : new List<MasterFish>();
                    break;
                case Type.FishLottery:
                    masterFishLottery = (data != null) ? (List<MasterFishLottery>)data : new List<MasterFishLottery>();
                    break;
                case Type.Loginbonus:
                    masterLoginbonus = (data != null) ? (List<MasterLoginbonus>)data : new List<MasterLoginbonus>();
                    break;
                case Type.Quest:
                    masterQuest = (data != null) ? (List<MasterQuest>)data : new List<MasterQuest>();
                    break;
                case Type.Message:
                    masterMessage = (data != null) ? (List<MasterMessage>)data : new List<MasterMessage>();
                    cacheMessageIndex = null;
                    break;
                case Type.Fortune:
                    masterFortune = (data != null) ? (List<MasterFortune>)data : new List<MasterFortune>();
                    break;
                case Type.Food:
                    masterFood = (data != null) ? (List<MasterFood>)data : new List<MasterFood>();
                    break;
                case Type.Guide:
                    masterGuide = (data != null) ? (List<MasterGuide>)data : new List<MasterGuide>();
                    break;
                case Type.Book:
                    masterBook = (data != null) ? (List<MasterBook>)data : new List<MasterBook>();
                    break;
                case Type.Distribution:
                    masterDistribution = (data != null) ? (List<MasterDistribution>)data : new List<MasterDistribution>();
                    break;
                case Type.History:
                    masterHistory = (data != null) ? (List<MasterHistory>)data : new List<MasterHistory>();
                    break;
                case Type.GuideBook:
                    masterGuideBook = (data != null) ? (List<MasterGuideBook>)data : new List<MasterGuideBook>();
                    break;
                case Type.Gem:
                    masterGem = (data != null) ? (List<MasterGem>)data : new List<MasterGem>();
                    break;
                case Type.LimitedEvent:
                    masterLimitedEvent = (data != null) ? (List<MasterLimitedEvent>)data : new List<MasterLimitedEvent>();
                    break;
                case Type.LocalNotice:
                    masterLocalNotice = (data != null) ? (List<MasterLocalNotice>)data : new List<MasterLocalNotice>();
                    break;
                case Type.Effect:
                    masterEffect = (data != null) ? (List<MasterEffect>)data : new List<MasterEffect>();
                    break;
                case Type.Interior:
                    masterInterior = (data != null) ? (List<MasterInterior>)data : new List<MasterInterior>();
                    break;
                case Type.Gacha:
                    masterGacha = (data != null) ? (List<MasterGacha>)data : new List<MasterGacha>();
                    break;
                case Type.Premium:
                    masterPremium = (data != null) ? (List<MasterPremium>)data : new List<MasterPremium>();
                    break;
            }
        }
    }

    /// <summary>
    /// The key is the enum member's name, such as "Skill". Null is returned only when the type has
    /// no entry, which cannot happen once initCashIndex has run, because it gives every type an
    /// entry.
    /// </summary>
    public static string GetCashDate(Type type)
    {
        CashIndex index = cashIndex.Find(n => n.key.Equals(type.ToString()));
        if (index != null) return index.date;
        return null;
    }

    /// <summary>
    /// Only ever moves a date forward and changes only the in-memory list; callers must write the
    /// index file themselves to keep the change. It returns true when it added an entry or replaced
    /// an older date, and false when the stored date was equal or newer.
    /// </summary>
    public static bool SetCashDate(Type type, string date)
    {
        CashIndex index = cashIndex.Find(n => n.key.Equals(type.ToString()));
        if (index != null)
        {
            // String comparison stands in for time comparison here. For example, a stored date
            // equal to the new one gives 0, so nothing changes and false is returned.
            if (index.date.CompareTo(date) >= 0) return false;
            // Removing the first matching entry before adding means this method never creates a
            // second entry for a key; the updated entry ends up at the end of the list.
            cashIndex.Remove(index);
            index.date = date;
        }
        else
        {
            index = new CashIndex(type.ToString(), date);
        }
        cashIndex.Add(index);
        return true;
    }

    #region マスタキャッシュ
    /// <summary>
    /// Reads the encrypted object stored under the GetCashName file name. Initialize treats a null
    /// result as "no cache yet".
    /// </summary>
    private static object loadCache(Type type)
    {
        string fileName = GetCashName(type);

        return GameSystem.Instance.FileManager.ReadCryptoObj(fileName, true);
    }

    /// <summary>
    /// Stamps the type's index entry with the current time and writes the index file first, then
    /// writes the matching in-memory list to its cache file. The return value reflects only the
    /// list write. It is false when the list is null (for example before Initialize), even though
    /// the index has already been updated by then.
    /// </summary>
    public static bool SaveCash(Type type)
    {
        string date = GameSystem.Instance.NowDateString;

        // インデックスの更新
        SaveCashIndex(type, date);

        // Maps the type to its list; a Type member with no case here leaves data null, and the
        // method then returns false without writing a cache file.
        object data = null;
        switch (type)
        {
            case Type.Version:
                data = masterVersion;
                break;
            case Type.Skill:
                data = masterSkill;
                break;
            case Type.Weapon:
                data = masterWeapon;
                break;
            case Type.Enemy:
                data = masterEnemy;
                break;
            case Type.EnemyGroup:
                data = masterEnemyGroup;
                break;
            case Type.EnemyLottery:
                data = masterEnemyLottery;
                break;
            case Type.Trap:
                data = masterTrap;
                break;
            case Type.TrapLottery:
                data = masterTrapLottery;
                break;
            case Type.Dungeon:
                data = masterDungeon;
                break;
            case Type.DungeonStage:
                data = masterDungeonStage;
                break;
            case Type.DungeonLottery:
                data = masterDungeonLottery;
                break;
            case Type.Item:
                data = masterItem;
                break;
            case Type.ItemLottery:
                data = masterItemLottery;
                break;
            case Type.ItemFusion:
                data = masterItemFusion;
                break;
            case Type.RewardLottery:
                data = masterRewardLottery;
                break;
            case Type.Shop:
                data = masterShop;
                break;
            case Type.Crop:
                data = masterCrop;
                break;
            case Type.Exp:
                data = masterExp;
                break;
            case Type.Costume:
                data = masterCostume;
                break;
            case Type.Accessory:
                data = masterAccessory;
                break;
            case Type.Fish:
                data = masterFish;
                break;
            case Type.FishLottery:
                data = masterFishLottery;
                break;
            case Type.Loginbonus:
                data = masterLoginbonus;
                break;
            case Type.Quest:
                data = masterQuest;
                break;
            case Type.Message:
                data = masterMessage;
                break;
            case Type.Fortune:
                data = masterFortune;
                break;
            case Type.Food:
                data = masterFood;
                break;
            case Type.Guide:
                data = masterGuide;
                break;
            case Type.Book:
                data = masterBook;
                break;
            case Type.Distribution:
                data = masterDistribution;
                break;
            case Type.History:
                data = masterHistory;
                break;
            case Type.GuideBook:
                data = masterGuideBook;
                break;
            case Type.Gem:
                data = masterGem;
                break;
            case Type.LimitedEvent:
                data = masterLimitedEvent;
                break;
            case Type.LocalNotice:
                data = masterLocalNotice;
                break;
            case Type.Effect:
                data = masterEffect;
                break;
            case Type.Interior:
                data = masterInterior;
                break;
            case Type.Gacha:
                data = masterGacha;
                break;
            case Type.Premium:
                data = masterPremium;
                break;
        }

        // マスタキャッシュの更新
        bool ret = (data != null) ? GameSystem.Instance.FileManager.WriteCryptoObj(GetCashName(type), data) : false;
        return ret;
    }
    #endregion

    #region マスタキャッシュインデックス
    /// <summary>
    /// Serializable pair of a Type member name and the date of that type's cache; the whole list of
    /// these is what gets written to the index file.
    /// </summary>
    [System.Serializable]
    public class CashIndex
    {
        public string key;
        public string date;

        public CashIndex(string key, string date)
        {
            this.key = key;
            this.date = date;
        }
    }

    /// <summary>
    /// Fixed file name of the index. It cannot clash with a cache file, because GetCashName only
    /// produces names derived from masterName, and none of them yields this one.
    /// </summary>
    private static readonly string fileNameCashIndex = "c_index";

    /// <summary>
    /// In-memory copy of the index file, loaded or created by initCashIndex; it is null before
    /// Initialize, so GetCashDate and SetCashDate throw if called earlier.
    /// </summary>
    private static List<CashIndex> cashIndex;

    /// <summary>
    /// Loads the index or starts an empty one, then passes every Type through SetCashDate with
    /// InitialDate. Types with no entry get one at InitialDate, and entries dated earlier are
    /// raised to it. Entries already at or past InitialDate are left alone. The file is rewritten
    /// only if at least one entry changed; on first launch, for example, every type is added and
    /// the file is written once.
    /// </summary>
    private static void initCashIndex()
    {
        object data = GameSystem.Instance.FileManager.ReadCryptoObj(fileNameCashIndex, true);
        if (data != null)
        {
            cashIndex = (List<CashIndex>)data;
        }
        else
        {
            cashIndex = new List<CashIndex>();
        }

        // インデックスの初期化
        bool save = false;
        foreach (Type type in Enum.GetValues(typeof(Type)))
        {
            if (SetCashDate(type, InitialDate)) save = true;    // 本体初期値より大きい場合は更新
        }

        if (save)
        {
            GameSystem.Instance.FileManager.WriteCryptoObj(fileNameCashIndex, cashIndex);
        }
    }

    /// <summary>
    /// The index file is written even when SetCashDate declined the change because the stored date
    /// was not older, so the result reports only whether the write succeeded.
    /// </summary>
    private static bool SaveCashIndex(Type type, string date)
    {
        SetCashDate(type, date);

        return GameSystem.Instance.FileManager.WriteCryptoObj(fileNameCashIndex, cashIndex);
    }
    #endregion

    #region バージョン情報
    /// <summary>
    /// Treats the first element as the single version record, and returns null when the list is
    /// empty or Initialize has not run.
    /// </summary>
    public static MasterVersion GetVersionRecord()
    {
        List<MasterVersion> records = masterVersion;
        return (records != null && records.Count > 0) ? records[0] : null;
    }

    /// <summary>
    /// Removes the first record and appends the new one, so a list that starts with zero or one
    /// record keeps exactly one. Calling this before Initialize throws, because masterVersion is
    /// still null and Add is called on it.
    /// </summary>
    public static void AddVersionRecord(MasterVersion newRecord)
    {
        MasterVersion oldRecord = GetVersionRecord();

        if (oldRecord != null)
        {
            masterVersion.Remove(oldRecord);
        }
        masterVersion.Add(newRecord);
    }
    #endregion

    #region スキル情報
    /// <summary>
    /// Returns the live list itself. Changes made through it bypass AddSkillRecord, so cacheSkill
    /// keeps its old contents until the next AddSkillRecord or Initialize.
    /// </summary>
    public static List<MasterSkill> Skill     //テスト用
    {
        get { return masterSkill; }
    }

    /// <summary>
    /// Array indexed directly by skill Id and built lazily by GetSkillRecord; null means it will be
    /// rebuilt on the next lookup.
    /// </summary>
    private static MasterSkill[] cacheSkill;

    /// <summary>
    /// On first use, finds the largest Id and places each record at its Id. For example, Ids 3 and
    /// 7 give an array of length 8 with only slots 3 and 7 filled, so GetSkillRecord(5) returns
    /// null. An empty list leaves the cache null, so the scan is repeated on every call and null is
    /// returned.
    /// </summary>
    public static MasterSkill GetSkillRecord(uint id)
    {
        if (cacheSkill == null)
        {
            int count = masterSkill.Count;
            if (count > 0)
            {
                uint maxId = 0;
                for (int i = 0; i < count; i++)
                {
                    uint currId = masterSkill[i].Id;
                    if (maxId < currId) maxId = currId;
                }

                // The array size follows the largest Id, not the record count, so a single record
                // with a large Id allocates that many slots.
                cacheSkill = new MasterSkill[maxId + 1];

                for (int i = 0; i < count; i++)
                {
                    // If two records share an Id, the later one in the list takes the slot.
                    cacheSkill[masterSkill[i].Id] = masterSkill[i];
                }
            }
        }

        // Id 0 and Ids past the end of the array are rejected here, so a record with Id 0 is
        // stored in the list but never returned by this method.
        if (cacheSkill != null && id > 0 && id < cacheSkill.Length)
        {
            return cacheSkill[id];
        }
        return null;
    }

    /// <summary>
    /// Replaces any record with the same Id and clears cacheSkill so the next lookup rebuilds the
    /// array. Without the reset, a new Id larger than the old array would never be found.
    /// </summary>
    public static void AddSkillRecord(MasterSkill newRecord)
    {
        masterSkill.RemoveAll(f => f.Id == newRecord.Id);
        masterSkill.Add(newRecord);
        cacheSkill = null;  // リセット
    }
    #endregion

    #region 武器情報
    private static MasterWeapon[] cacheWeapon;

    /// <summary>
    /// Same lazy Id-indexed array as GetSkillRecord with the same rules: Id 0 and unknown Ids
    /// return null, and an empty list keeps the cache null.
    /// </summary>
    public static MasterWeapon GetWeaponRecord(uint id)
    {
        if (cacheWeapon == null)
        {
            int count = masterWeapon.Count;
            if (count > 0)
            {
                uint maxId = 0;
                for (int i = 0; i < count; i++)
                {
                    uint currId = masterWeapon[i].Id;
                    if (maxId < currId) maxId = currId;
                }

                cacheWeapon = new MasterWeapon[maxId + 1];

                for (int i = 0; i < count; i++)
                {
                    cacheWeapon[masterWeapon[i].Id] = masterWeapon[i];
                }
            }
        }

        if (cacheWeapon != null && id > 0 && id < cacheWeapon.Length)
        {
            return cacheWeapon[id];
        }
        return null;
    }

    /// <summary>
    /// Clearing cacheWeapon forces a rebuild, so GetShopRecords and GetDistributionRecords, which
    /// look weapons up through GetWeaponRecord, see the new record.
    /// </summary>
    public static void AddWeaponRecord(MasterWeapon newRecord)
    {
        masterWeapon.RemoveAll(f => f.Id == newRecord.Id);
        masterWeapon.Add(newRecord);
        cacheWeapon = null;  // リセット
    }
    #endregion

    #region  エネミー
    /// <summary>
    /// Plain linear search that returns the first record with the Id, or null.
    /// </summary>
    public static MasterEnemy GetEnemyRecord(uint id)
    {
        return masterEnemy.Find(f => f.Id == id);
    }

    /// <summary>
    /// Most Add methods in this class follow this pattern: remove every record with the same key,
    /// then append. The newest record therefore replaces older ones and moves to the end of the
    /// list, which changes the result of any search that returns the first match.
    /// </summary>
    public static void AddEnemyRecord(MasterEnemy newRecord)
    {
        masterEnemy.RemoveAll(f => f.Id == newRecord.Id);
        masterEnemy.Add(newRecord);
    }

    public static MasterEnemyGroup GetEnemyGroupRecord(uint id)
    {
        return masterEnemyGroup.Find(f => f.Id == id);
    }

    public static void AddEnemyGroupRecord(MasterEnemyGroup newRecord)
    {
        masterEnemyGroup.RemoveAll(f => f.Id == newRecord.Id);
        masterEnemyGroup.Add(newRecord);
    }

    /// <summary>
    /// Maps a lottery Id to the array of its records. It is filled one Id at a time by
    /// getEnemyLotteryRecords and dropped as a whole by AddEnemyLotteryRecord and Initialize.
    /// </summary>
    private static Dictionary<uint, MasterEnemyLottery[]> cacheEnemyLottery;

    public static void AddEnemyLotteryRecord(MasterEnemyLottery newRecord)
    {
        masterEnemyLottery.RemoveAll(f => f.Id == newRecord.Id);
        masterEnemyLottery.Add(newRecord);
        // Without this reset, an array already cached for the record's lottery Id would keep
        // serving the old set of records.
        cacheEnemyLottery = null;
    }


    /**
     * 敵のローテーション情報より 現在の対戦相手を決定
     **/
    public static MasterEnemyLottery GetEnemyLotteryResult(uint lotteryId, HumanData hd)
    {
        // Each record's weight is its Wait when TestLottery passes for hd, and 0 otherwise; the
        // record at the index UnityUtility.Lottery picks from these weights is returned. For
        // example, Waits 10, 30 and 60 with the middle test failing give weights 10, 0 and 60. A
        // lottery Id with no records returns null.
        MasterEnemyLottery[] lotteries = getEnemyLotteryRecords(lotteryId);

        if (lotteries != null && lotteries.Length > 0)
        {
            int[] lottery = new int[lotteries.Length];
            for (int i = 0; i < lotteries.Length; i++)
            {
                MasterEnemyLottery el = lotteries[i];

                lottery[i] = (el.TestLottery(hd)) ? el.Wait : 0;
            }

            return lotteries[UnityUtility.Lottery(lottery)];
        }
        return null;
    }

    /// <summary>
    /// Returns the stored array for the Id, building it from masterEnemyLottery on the first
    /// request and keeping list order. An Id with no records is stored as an empty array, so
    /// repeated misses skip the scan. The same array is handed to every caller, so it must not be
    /// modified.
    /// </summary>
    private static MasterEnemyLottery[] getEnemyLotteryRecords(uint lotteryId)
    {
        if (cacheEnemyLottery != null && cacheEnemyLottery.ContainsKey(lotteryId))
        {
            return cacheEnemyLottery[lotteryId];
        }

        if (cacheEnemyLottery == null)
        {
            cacheEnemyLottery = new Dictionary<uint, MasterEnemyLottery[]>();
        }

        List<MasterEnemyLottery> lotteries = masterEnemyLottery.FindAll(f => f.LotteryId == lotteryId);
        if (lotteries != null)
        {
            // ToArray copies the matches, so the cached array stays as it is, even if
            // masterEnemyLottery changes, until the cache is dropped.
            cacheEnemyLottery[lotteryId] = lotteries.ToArray();
            return cacheEnemyLottery[lotteryId];
        }

        return null;
    }
    #endregion

    #region 罠情報
    public static MasterTrap GetTrapRecord(uint id)
    {
        return masterTrap.Find(n => n.Id == id);
    }

    public static void AddTrapRecord(MasterTrap newRecord)
    {
        masterTrap.RemoveAll(f => f.Id == newRecord.Id);
        masterTrap.Add(newRecord);
    }

    /// <summary>
    /// Nothing needs resetting here, because GetTrapLotteryResult scans masterTrapLottery again on
    /// every call.
    /// </summary>
    public static void AddTrapLotteryRecord(MasterTrapLottery newRecord)
    {
        masterTrapLottery.RemoveAll(f => f.Id == newRecord.Id);
        masterTrapLottery.Add(newRecord);
    }

    /**
     * 罠のローテーション情報より 現在の罠を決定
     **/
    public static MasterTrapLottery GetTrapLotteryResult(uint lotteryId)
    {
        // Unlike the enemy, dungeon and reward lotteries, trap lotteries are neither cached nor
        // tested against any condition: every record with the lottery Id takes part, weighted by
        // its Wait.
        List<MasterTrapLottery> lotteries = masterTrapLottery.FindAll(n => n.LotteryId == lotteryId);
        if (lotteries != null && lotteries.Count > 0)
        {
            int[] lottery = new int[lotteries.Count];
            for (int i = 0; i < lotteries.Count; i++)
            {
                lottery[i] = lotteries[i].Wait;
            }

            return lotteries[UnityUtility.Lottery(lottery)];
        }

        return null;
    }
    #endregion

    #region ダンジョン情報
    /// <summary>
    /// Returns the live list, so callers see records added later and can change it directly.
    /// </summary>
    public static List<MasterDungeon> Dungeon
    {
        get { return masterDungeon; }
    }

    public static MasterDungeon GetDungeonRecord(uint id)
    {
        return masterDungeon.Find(n => n.Id == id);
    }

    /// <summary>
    /// Returns null without searching when AreaNameExt.IsEnable rejects the area; otherwise returns
    /// the first dungeon whose Area matches through AreaNameExt.IsEqual.
    /// </summary>
    public static MasterDungeon GetDungeonRecord(AreaName area)
    {
        return AreaNameExt.IsEnable(area) ? masterDungeon.Find(n => AreaNameExt.IsEqual(n.Area, area)) : null;
    }

    public static void AddDungeonRecord(MasterDungeon newRecord)
    {
        masterDungeon.RemoveAll(f => f.Id == newRecord.Id);
        masterDungeon.Add(newRecord);
    }

    /// <summary>
    /// Stages are keyed by the pair of dungeon Id and stage Id; AddDungeonStageRecord replaces
    /// records with that same pair.
    /// </summary>
    public static MasterDungeonStage GetDungeonStageRecord(uint dungeonId, uint stageId)
    {
        return masterDungeonStage.Find(f => f.DungeonId == dungeonId && f.StageId == stageId);
    }

    public static void AddDungeonStageRecord(MasterDungeonStage newRecord)
    {
        masterDungeonStage.RemoveAll(f => f.DungeonId == newRecord.DungeonId && f.StageId == newRecord.StageId);
        masterDungeonStage.Add(newRecord);
    }

    /// <summary>
    /// Per-lottery-Id record arrays, built and reset on the same rules as cacheEnemyLottery.
    /// </summary>
    private static Dictionary<uint, MasterDungeonLottery[]> cacheDungeonLottery;

    public static void AddDungeonLotteryRecord(MasterDungeonLottery newRecord)
    {
        masterDungeonLottery.RemoveAll(f => f.Id == newRecord.Id);
        masterDungeonLottery.Add(newRecord);
        cacheDungeonLottery = null;
    }

    /// <summary>
    /// Finds one record by its own Id, unlike getDungeonLotteryRecords, which groups records by
    /// LotteryId; this lookup does not use the cache.
    /// </summary>
    public static MasterDungeonLottery GetDungeonLotteryRecord(uint id)
    {
        return masterDungeonLottery.Find(f => f.Id == id);
    }

    /// <summary>
    /// Same lazy, per-Id copying cache as getEnemyLotteryRecords; an unknown Id is stored as an
    /// empty array.
    /// </summary>
    private static MasterDungeonLottery[] getDungeonLotteryRecords(uint lotteryId)
    {
        if (cacheDungeonLottery != null && cacheDungeonLottery.ContainsKey(lotteryId))
        {
            return cacheDungeonLottery[lotteryId];
        }

        if (cacheDungeonLottery == null)
        {
            cacheDungeonLottery = new Dictionary<uint, MasterDungeonLottery[]>();
        }

        List<MasterDungeonLottery> lotteries = masterDungeonLottery.FindAll(f => f.LotteryId == lotteryId);
        if (lotteries != null)
        {
            cacheDungeonLottery[lotteryId] = lotteries.ToArray();
            return cacheDungeonLottery[lotteryId];
        }

        return null;
    }

    /**
     * ダンジョンのローテーション情報より 現在の挑戦ダンジョンを決定
     **/
    public static MasterDungeonLottery GetDungeonLotteryResult(uint lotteryId, PartyManager.PartyData pd)
    {
        // Weights are built as for enemies, using TestLottery against the party. A record flagged
        // IsConfirm that passes with a nonzero Wait skips the draw entirely. For example, passing
        // confirmed records with Ids 5 and 3 plus an unconfirmed one with Id 8 return the record
        // with Id 3.
        MasterDungeonLottery[] lotteries = getDungeonLotteryRecords(lotteryId);

        if (lotteries != null && lotteries.Length > 0)
        {
            int[] lottery = new int[lotteries.Length];
            MasterDungeonLottery last = null;

            for (int i = 0; i < lotteries.Length; i++)
            {
                MasterDungeonLottery dl = lotteries[i];

                lottery[i] = (dl.TestLottery(pd)) ? dl.Wait : 0;

                // A confirmed record whose Wait is 0 gets weight 0 here, so it cannot override the
                // draw.
                if (lottery[i] != 0 && dl.IsConfirm)
                {
                    // Keeps the confirmed record with the lowest Id seen so far, so the choice
                    // does not depend on the order of the array.
                    if (last == null || last.Id > dl.Id)
                    {
                        last = dl;
                    }
                }
            }

            if (last != null)
            {
                return last;
            }
            else
            {
                return lotteries[UnityUtility.Lottery(lottery)];
            }
        }

        return null;
    }
    #endregion

    #region 道具情報
    /// <summary>
    /// Returns the live item list; changes made through it leave cacheItem unchanged until
    /// AddItemRecord or Initialize clears it.
    /// </summary>
    public static List<MasterItem> Item
    {
        get { return masterItem; }
    }

    private static MasterItem[] cacheItem;

    /// <summary>
    /// Same lazy Id-indexed array as GetSkillRecord. Id 0 and unknown Ids return null, and an empty
    /// list is rescanned on every call.
    /// </summary>
    public static MasterItem GetItemRecord(uint id)
    {
        if (cacheItem == null)
        {
            int count = masterItem.Count;
            if (count > 0)
            {
                uint maxId = 0;
                for (int i = 0; i < count; i++)
                {
                    uint currId = masterItem[i].Id;
                    if (maxId < currId) maxId = currId;
                }

                cacheItem = new MasterItem[maxId + 1];

                for (int i = 0; i < count; i++)
                {
                    cacheItem[masterItem[i].Id] = masterItem[i];
                }
            }
        }

        if (cacheItem != null && id > 0 && id < cacheItem.Length)
        {
            return cacheItem[id];
        }
        return null;
    }

    public static void AddItemRecord(MasterItem newRecord)
    {
        masterItem.RemoveAll(f => f.Id == newRecord.Id);
        masterItem.Add(newRecord);
        cacheItem = null;
    }

    public static void AddItemLotteryRecord(MasterItemLottery newRecord)
    {
        masterItemLottery.RemoveAll(f => f.Id == newRecord.Id);
        masterItemLottery.Add(newRecord);
    }

    /// <summary>
    /// The flag fource skips the three availability checks. Otherwise a record is dropped when it
    /// needs a completed quest (nonzero FinishedQuestId) the player lacks, needs a higher
    /// CurrentCountryLevel than the save has, or its Season does not match today. The remaining
    /// records are drawn by Wait, and null is returned when none remain.
    /// </summary>
    public static MasterItemLottery GetItemLotteryResult(uint lotteryId, bool fource = false)
    {
        List<MasterItemLottery> lotteries = masterItemLottery.FindAll(f => f.LotteryId == lotteryId);

        if (lotteries != null)
        {
            if (!fource)
            {
                // FindAll returned a new list, so these RemoveAll calls leave masterItemLottery
                // itself untouched.
                lotteries.RemoveAll(f => f.FinishedQuestId != 0 && !WorldData.PlayerData.IsCompletedQuest(f.FinishedQuestId));
                lotteries.RemoveAll(f => f.CountryLevel > WorldData.SaveData.CurrentCountryLevel);
                lotteries.RemoveAll(f => !WorldData.SaveData.Today.IsMatchLotterySeason(f.Season));
            }

            if (lotteries.Count > 0)
            {
                int[] lottery = new int[lotteries.Count];
                for (int i = 0; i < lotteries.Count; i++)
                {
                    lottery[i] = lotteries[i].Wait;
                }

                return lotteries[UnityUtility.Lottery(lottery)];
            }
        }

        return null;
    }
    #endregion

    #region 道具融合情報
    public static List<MasterItemFusion> ItemFusion
    {
        get { return masterItemFusion; }
    }

    public static void AddItemFusionRecord(MasterItemFusion newRecord)
    {
        masterItemFusion.RemoveAll(f => f.Id == newRecord.Id);
        masterItemFusion.Add(newRecord);
    }
    #endregion

    #region 報酬情報
    private static Dictionary<uint, MasterRewardLottery[]> cacheRewardLottery;

    public static void AddRewardLotteryRecord(MasterRewardLottery newRecord)
    {
        masterRewardLottery.RemoveAll(f => f.Id == newRecord.Id);
        masterRewardLottery.Add(newRecord);
        cacheRewardLottery = null;
    }

    private static MasterRewardLottery[] getRewardLotteryRecords(uint lotteryId)
    {
        if (cacheRewardLottery != null && cacheRewardLottery.ContainsKey(lotteryId))
        {
            return cacheRewardLottery[lotteryId];
        }

        if (cacheRewardLottery == null)
        {
            cacheRewardLottery = new Dictionary<uint, MasterRewardLottery[]>();
        }

        List<MasterRewardLottery> lotteries = masterRewardLottery.FindAll(f => f.LotteryId == lotteryId);
        if (lotteries != null)
        {
            cacheRewardLottery[lotteryId] = lotteries.ToArray();
            return cacheRewardLottery[lotteryId];
        }

        return null;
    }

    /// <summary>
    /// The base weight is Wait when TestLottery passes for hd and isImu, and 0 otherwise. For a
    /// non-player hd, Weapon and Skill entries are multiplied by ten; a passing Weapon entry with
    /// Wait 5 then weighs 50 against an Item entry's 5. A failed test stays 0 either way, and with
    /// hd null no boost is applied.
    /// </summary>
    public static MasterRewardLottery GetRewardLotteryResult(uint lotteryId, HumanData hd, bool isImu)
    {
        MasterRewardLottery[] rewards = getRewardLotteryRecords(lotteryId);

        if (rewards != null && rewards.Length > 0)
        {
            int[] lottery = new int[rewards.Length];
            for (int i = 0; i < rewards.Length; i++)
            {
                MasterRewardLottery rl = rewards[i];

                lottery[i] = (rl.TestLottery(hd, isImu)) ? rl.Wait : 0;

                // 主人公でない場合は 武器や技の当選確率を上げる
                if (hd != null && hd.IsPlayer == false)
                {
                    if (rl.ArticleType == ArticleType.Weapon || rl.ArticleType == ArticleType.Skill)
                    {
                        lottery[i] *= 10;
                    }
                }
            }

            return rewards[UnityUtility.Lottery(lottery)];
        }

        return null;
    }
    #endregion

    #region ショップ情報
    /// <summary>
    /// Checks for a null list, so unlike GetShopRecords this is safe to call before Initialize and
    /// then returns null.
    /// </summary>
    public static MasterShop FindMasterShop(uint id)
    {
        if (masterShop != null)
        {
            return masterShop.Find(s => s.Id == id);
        }
        return null;
    }

    /// <summary>
    /// Collects the entries for shopNo. It skips Item, Weapon and Skill entries whose article
    /// record cannot be found, and those whose article is IsRightToUse when User.Right holds no
    /// right of that type for the article Id. Entries of any other article type are kept without
    /// checks. The result is a new list sorted by ascending entry Id.
    /// </summary>
    public static List<MasterShop> GetShopRecords(uint shopNo)
    {
        List<MasterShop> shops = new List<MasterShop>();
        foreach (MasterShop s in masterShop)   // ショップIDのレコード 複数
        {
            if (s.ShopNo == shopNo)
            {
                if (s.ArticleType == ArticleType.Item)
                {
                    MasterItem item = GetItemRecord(s.ArticleId);
                    if (item == null) continue;

                    if (item.IsRightToUse && User.Right.FindIndex(r => r.ArticleType == UserRight.Type.Item && r.ItemId == item.Id) < 0) continue;
                }
                else if (s.ArticleType == ArticleType.Weapon)
                {
                    MasterWeapon weapon = GetWeaponRecord(s.ArticleId);
                    if (weapon == null) continue;

                    if (weapon.IsRightToUse && User.Right.FindIndex(r => r.ArticleType == UserRight.Type.Weapon && r.ItemId == weapon.Id) < 0) continue;
                }
                else if (s.ArticleType == ArticleType.Skill)
                {
                    MasterSkill skill = GetSkillRecord(s.ArticleId);
                    if (skill == null) continue;

                    if (skill.IsRightToUse && User.Right.FindIndex(r => r.ArticleType == UserRight.Type.Skill && r.ItemId == skill.Id) < 0) continue;
                }

                shops.Add(s);
            }
        }
        shops.Sort((a, b) => (int)(a.Id - b.Id));
        return shops;
    }

    public static void AddShopRecord(MasterShop newRecord)
    {
        masterShop.RemoveAll(f => f.Id == newRecord.Id);
        masterShop.Add(newRecord);
    }
    #endregion

    #region 収穫物情報
    /// <summary>
    /// Crops are keyed by crop Id and stage Id; leaving out stageId looks up stage 1.
    /// </summary>
    public static MasterCrop GetCropRecord(uint cropId, uint stageId = 1)
    {
        return masterCrop.Find(f => f.CropId == cropId && f.StageId == stageId);
    }

    /// <summary>
    /// Returns every stage of the crop in list order, or an empty list when the crop is unknown.
    /// </summary>
    public static List<MasterCrop> GetCropRecords(uint cropId)
    {
        return masterCrop.FindAll(f => f.CropId == cropId);
    }

    public static void AddCropRecord(MasterCrop newRecord)
    {
        masterCrop.RemoveAll(f => f.CropId == newRecord.CropId && f.StageId == newRecord.StageId);
        masterCrop.Add(newRecord);
    }
    #endregion

    #region 経験値情報
    /// <summary>
    /// Scans only the cached records for this Id, so a lookup is one dictionary hit plus a pass
    /// over that table's levels; it returns null for an unknown level.
    /// </summary>
    public static MasterExp GetExpRecord(uint id, int level)
    {
        MasterExp[] records = GetExpRecords(id);

        if (records != null)
        {
            for (int i = 0; i < records.Length; i++)
            {
                MasterExp me = records[i];

                if (me != null && me.Id == id && me.Level == level)
                {
                    return me;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Per-table arrays of level records keyed by experience Id, cleared as a whole by AddExpRecord
    /// and Initialize.
    /// </summary>
    private static Dictionary<uint, MasterExp[]> cacheExp;

    /// <summary>
    /// Builds and stores the array for an Id on its first request; an unknown Id is stored as an
    /// empty array. The returned array is shared with the cache, so callers must not change it.
    /// </summary>
    public static MasterExp[] GetExpRecords(uint id)
    {
        if (cacheExp != null && cacheExp.ContainsKey(id))
        {
            return cacheExp[id];
        }

        if (cacheExp == null)
        {
            cacheExp = new Dictionary<uint, MasterExp[]>();
        }

        List<MasterExp> records = masterExp.FindAll(f => f.Id == id);
        if (records != null)
        {
            cacheExp[id] = records.ToArray();
            return cacheExp[id];
        }

        return null;
    }

    public static void AddExpRecord(MasterExp newRecord)
    {
        // Level records are keyed by the pair of table Id and level, so adding one level leaves
        // the table's other levels in place.
        masterExp.RemoveAll(f => f.Id == newRecord.Id && f.Level == newRecord.Level);
        masterExp.Add(newRecord);
        cacheExp = null;
    }

    /// <summary>
    /// 経験値リストから現在のレベルを割り出す
    /// </summary>
    /// <param name="expId">経験値識別子</param>
    /// <param name="exp">経験値</param>
    /// <param name="levelMax">最大値</param>
    /// <returns>結果</returns>
    public static int GetLevelFromExp(uint expId, int exp, int levelMax)
    {
        // Walks up from level 1, spending each level's NextExp from exp while it can be paid. For
        // example, with NextExp 10 at level 1, 20 at level 2 and 0 at level 3, exp 35 and levelMax
        // 5: exp becomes 25 at level 2 and 5 at level 3, where NextExp 0 stops the walk and 3 is
        // returned. A levelMax of 0 or less returns 0.
        if (levelMax > 0)
        {
            int level = 1;

            while (true)
            {
                MasterExp me = GetExpRecord(expId, level);
                if (me != null)
                {
                    int nextExp = me.NextExp;
                    // The walk ends at levelMax, at a NextExp of 0 or less (which also prevents
                    // looping forever on a zero cost), when exp cannot pay, or when the level has
                    // no record; leftover exp is simply not used.
                    if (level < levelMax && nextExp > 0 && exp >= nextExp)
                    {
                        exp -= nextExp;
                        level++;
                        continue;
                    }
                }
                break;
            }

            return level;
        }

        return 0;
    }

    /// <summary>
    /// 経験値リストから特定レベル到達までに経験値を算出する
    /// </summary>
    /// <param name="expId">経験値識別子</param>
    /// <param name="level">レベル</param>
    /// <returns>結果</returns>
    public static int GetExpFromLevel(uint expId, int level)
    {
        // Sums NextExp from level-1 down to level 1, giving the total needed to reach the given
        // level. With the table in GetLevelFromExp, level 3 gives 20 + 10 = 30, which
        // GetLevelFromExp maps back to 3. Level 1 or less gives 0, and levels with no record add
        // nothing.
        int total = 0;

        // Decrementing before the test means the target level's own NextExp is never counted.
        while (--level > 0)
        {
            MasterExp me = GetExpRecord(expId, level);
            if (me != null)
            {
                total += me.NextExp;
            }
        }

        return total;
    }
    #endregion

    #region 衣装情報
    public static MasterCostume GetCostumeRecord(uint id)
    {
        return masterCostume.Find(f => f.Id == id);
    }

    public static void AddCostumeRecord(MasterCostume newRecord)
    {
        masterCostume.RemoveAll(f => f.Id == newRecord.Id);
        masterCostume.Add(newRecord);
    }
    #endregion

    #region アクセサリ情報
    public static MasterAccessory GetAccessoryRecord(uint id)
    {
        return masterAccessory.Find(f => f.Id == id);
    }

    public static void AddAccessoryRecord(MasterAccessory newRecord)
    {
        masterAccessory.RemoveAll(f => f.Id == newRecord.Id);
        masterAccessory.Add(newRecord);
    }
    #endregion

    #region 魚情報
    public static MasterFish GetFishRecord(uint fishId)
    {
        return masterFish.Find(f => f.FishId == fishId);
    }

    public static void AddFishRecord(MasterFish newRecord)
    {
        masterFish.RemoveAll(f => f.FishId == newRecord.FishId);
        masterFish.Add(newRecord);
    }

    public static void AddFishLotteryRecord(MasterFishLottery newRecord)
    {
        masterFishLottery.RemoveAll(f => f.Id == newRecord.Id);
        masterFishLottery.Add(newRecord);
    }

    /// <summary>
    /// Matches both LotteryId and Attribute, then always applies the quest, country-level and
    /// season checks that GetItemLotteryResult can skip. The remaining records are drawn by Wait,
    /// and null is returned when none remain.
    /// </summary>
    public static MasterFishLottery GetFishLotteryResult(uint lotteryId, MasterFishLottery.LotteryAttribute attribute)
    {
        List<MasterFishLottery> lotteries = masterFishLottery.FindAll(f => f.LotteryId == lotteryId && f.Attribute == attribute);
        if (lotteries != null)
        {
            lotteries.RemoveAll(f => f.FinishedQuestId != 0 && !WorldData.PlayerData.IsCompletedQuest(f.FinishedQuestId));
            lotteries.RemoveAll(f => f.CountryLevel > WorldData.SaveData.CurrentCountryLevel);
            lotteries.RemoveAll(f => !WorldData.SaveData.Today.IsMatchLotterySeason(f.Season));

            if (lotteries.Count > 0)
            {
                int[] lottery = new int[lotteries.Count];
                for (int i = 0; i < lotteries.Count; i++)
                {
                    lottery[i] = lotteries[i].Wait;
                }

                return lotteries[UnityUtility.Lottery(lottery)];
            }
        }

        return null;
    }
    #endregion

    #region ログボ情報
    public static List<MasterLoginbonus> Loginbonus
    {
        get { return masterLoginbonus; }
    }

    public static MasterLoginbonus GetLoginBonusRecord(uint loginbonusId)
    {
        return masterLoginbonus.Find(f => f.Id == loginbonusId);
    }

    public static void AddLoginbonusRecord(MasterLoginbonus newRecord)
    {
        masterLoginbonus.RemoveAll(f => f.Id == newRecord.Id);
        masterLoginbonus.Add(newRecord);
    }

    /// <summary>
    /// Returns null, not an empty list, when there are no login bonus records at all. It may still
    /// return an empty list when none of them is of the Offline type, and it builds a new list on
    /// every access.
    /// </summary>
    public static List<MasterLoginbonus> OfflineList
    {
        get
        {
            List<MasterLoginbonus> records = masterLoginbonus;
            return (records != null && records.Count > 0) ? records.FindAll(b => b.Type == MasterLoginbonus.TypeLogin.Offline) : null;
        }
    }
    #endregion

    #region クエスト情報
    public static List<MasterQuest> Quest
    {
        get { return masterQuest; }
    }

    public static MasterQuest GetQuestRecord(uint questId)
    {
        return masterQuest.Find(f => f.QuestId == questId);
    }

    public static void AddQuestRecord(MasterQuest newRecord)
    {
        masterQuest.RemoveAll(f => f.QuestId == newRecord.QuestId);
        masterQuest.Add(newRecord);
    }
    #endregion

    #region メッセージ情報
    public static List<MasterMessage> Message
    {
        get { return masterMessage; }
    }

    private static Dictionary<string, List<MasterMessage>> cacheMessageIndex;

    /// <summary>
    /// Builds, once, a map from message Key to the messages carrying that key, in list order.
    /// Messages with a null or empty Key are left out and can only be reached through
    /// GetMessageRecord. Does nothing when masterMessage is null or the map already exists.
    /// </summary>
    private static void initCacheMessageIndex()
    {
        if (masterMessage != null && cacheMessageIndex == null)
        {
            cacheMessageIndex = new Dictionary<string, List<MasterMessage>>();
            for (int i = 0; i < masterMessage.Count; i++)
            {
                string key = masterMessage[i].Key;
                if (!string.IsNullOrEmpty(key))
                {
                    if (cacheMessageIndex.ContainsKey(key))
                    {
                        cacheMessageIndex[key].Add(masterMessage[i]);
                    }
                    else
                    {
                        List<MasterMessage> newIndex = new List<MasterMessage>();
                        newIndex.Add(masterMessage[i]);
                        cacheMessageIndex.Add(key, newIndex);
                    }
                }
            }
        }
    }

    /**
     * 条件に合致するメッセージを探す
     **/
    public static MasterMessage FindMatchMessage(string key, ConvertMessage cm)
    {
        // Returns the first message under key, in list order, for which cm.TestCondition holds, so
        // list order decides priority; a record replaced through AddMessageRecord moves to the end
        // of its group. Returns null when no messages are loaded, the key is unknown or no
        // condition matches.
        if (masterMessage != null)
        {
            initCacheMessageIndex();

            if (cacheMessageIndex.ContainsKey(key))
            {
                List<MasterMessage> newIndex = cacheMessageIndex[key];

                if (newIndex != null && newIndex.Count > 0)
                {
                    for (int i = 0; i < newIndex.Count; i++)
                    {
                        if (cm.TestCondition(newIndex[i]))
                        {
                            return newIndex[i];
                        }
                    }
                }
            }
        }

        return null;
    }

    public static MasterMessage GetMessageRecord(uint msgId)
    {
        return masterMessage.Find(f => f.Id == msgId);
    }

    public static void AddMessageRecord(MasterMessage newRecord)
    {
        masterMessage.RemoveAll(f => f.Id == newRecord.Id);
        masterMessage.Add(newRecord);
        // Dropping the map makes the next FindMatchMessage regroup all messages, including the new
        // one, under their keys.
        cacheMessageIndex = null;
    }
    #endregion

    #region おみくじ情報
    public static MasterFortune GetFortuneRecord(uint fId)
    {
        return masterFortune.Find(f => f.FortuneId == fId);
    }

    public static void AddFortuneRecord(MasterFortune newRecord)
    {
        masterFortune.RemoveAll(f => f.FortuneId == newRecord.FortuneId);
        masterFortune.Add(newRecord);
    }

    /// <summary>
    /// Picks one IsAdult record at the index UnityUtility.RangeRandom returns for the range from 0
    /// to the record count; returns null when none exists.
    /// </summary>
    public static MasterFortune GetRandomAdult()
    {
        List<MasterFortune> records = masterFortune.FindAll(f => f.IsAdult);
        if (records != null && records.Count > 0)
        {
            return records[UnityUtility.RangeRandom(0, records.Count)];
        }
        return null;
    }

    /// <summary>
    /// Same random pick as GetRandomAdult, over records with IsChild set.
    /// </summary>
    public static MasterFortune GetRandomChild()
    {
        List<MasterFortune> records = masterFortune.FindAll(f => f.IsChild);
        if (records != null && records.Count > 0)
        {
            return records[UnityUtility.RangeRandom(0, records.Count)];
        }
        return null;
    }
    #endregion

    #region 食べ情報
    public static MasterFood GetFoodRecord(uint fId)
    {
        return masterFood.Find(f => f.FoodId == fId);
    }

    public static void AddFoodRecord(MasterFood newRecord)
    {
        masterFood.RemoveAll(f => f.FoodId == newRecord.FoodId);
        masterFood.Add(newRecord);
    }
    #endregion

    #region ガイド情報
    public static MasterGuide GetGuideRecord(uint id)
    {
        return masterGuide.Find(f => f.Id == id);
    }

    public static void AddGuideRecord(MasterGuide newRecord)
    {
        masterGuide.RemoveAll(f => f.Id == newRecord.Id);
        masterGuide.Add(newRecord);
    }
    #endregion

    #region 本情報
    public static MasterBook GetBookRecord(uint id)
    {
        return masterBook.Find(f => f.BookId == id);
    }

    /// <summary>
    /// Unlike the other Add methods, an existing book with the same BookId is updated in place
    /// through UpdateBook and keeps its list position, so references to it held elsewhere see the
    /// new values. Only unknown BookIds are appended.
    /// </summary>
    public static void AddBookRecord(MasterBook newRecord)
    {
        MasterBook bk = masterBook.Find(f => f.BookId == newRecord.BookId);
        if (bk != null)
        {
            bk.UpdateBook(newRecord);
        }
        else
        {
            masterBook.Add(newRecord);
        }
    }
    #endregion

    #region 分布情報
    public static List<MasterDistribution> Distribution
    {
        get { return masterDistribution; }
    }

    public static void AddDistributionRecord(MasterDistribution newRecord)
    {
        masterDistribution.RemoveAll(f => f.Id == newRecord.Id);
        masterDistribution.Add(newRecord);
    }

    /// <summary>
    /// Applies the same lookup and right checks as GetShopRecords, and also drops Item, Weapon and
    /// Skill articles in the Charges category. The result is a separate list sorted by ascending
    /// Id, or empty when nothing remains.
    /// </summary>
    public static List<MasterDistribution> GetDistributionRecords(uint category_id)
    {
        List<MasterDistribution> records = masterDistribution.FindAll(f => f.CategoryId == category_id);
        List<MasterDistribution> resList = new List<MasterDistribution>();

        foreach (MasterDistribution r in records)   // 復活の書分布レコード 複数
        {
            if (r.ArticleType == ArticleType.Item)
            {
                MasterItem item = GetItemRecord(r.ArticleId);
                if (item == null) continue;

                if (item.Category == ArticleCategory.Charges) continue;

                if (item.IsRightToUse && User.Right.FindIndex(rt => rt.ArticleType == UserRight.Type.Item && rt.ItemId == item.Id) < 0) continue;
            }
            else if (r.ArticleType == ArticleType.Weapon)
            {
                MasterWeapon weapon = GetWeaponRecord(r.ArticleId);
                if (weapon == null) continue;

                if (weapon.Category == ArticleCategory.Charges) continue;

                if (weapon.IsRightToUse && User.Right.FindIndex(rt => rt.ArticleType == UserRight.Type.Weapon && rt.ItemId == weapon.Id) < 0) continue;
            }
            else if (r.ArticleType == ArticleType.Skill)
            {
                MasterSkill skill = GetSkillRecord(r.ArticleId);
                if (skill == null) continue;

                if (skill.Category == ArticleCategory.Charges) continue;

                if (skill.IsRightToUse && User.Right.FindIndex(rt => rt.ArticleType == UserRight.Type.Skill && rt.ItemId == skill.Id) < 0) continue;
            }

            resList.Add(r);
        }
        resList.Sort((a, b) => (int)(a.Id - b.Id));
        return resList;
    }
    #endregion

    #region 業績情報
    public static List<MasterHistory> History
    {
        get { return masterHistory; }
    }

    public static void AddHistoryRecord(MasterHistory newRecord)
    {
        masterHistory.RemoveAll(f => f.HistoryId == newRecord.HistoryId);
        masterHistory.Add(newRecord);
    }

    /// <summary>
    /// Returns the category's records as a new list sorted by ascending HistoryId, or an empty
    /// list; sorting it does not reorder masterHistory.
    /// </summary>
    public static List<MasterHistory> GetHistoryRecords(MasterHistory.Category category_id)
    {
        List<MasterHistory> records = masterHistory.FindAll(f => f.CategoryId == category_id);
        if (records != null && records.Count > 0)
        {
            records.Sort((a, b) => (int)(a.HistoryId - b.HistoryId));   // IDでソート
        }

        return records;
    }
    #endregion

    #region 図鑑情報
    public static List<MasterGuideBook> GuideBook
    {
        get { return masterGuideBook; }
    }

    public static void AddGuideBookRecord(MasterGuideBook newRecord)
    {
        masterGuideBook.RemoveAll(f => f.GuideId == newRecord.GuideId);
        masterGuideBook.Add(newRecord);
    }

    public static MasterGuideBook GetGuideBookRecord(uint guideId)
    {
        if (masterGuideBook != null)
        {
            return masterGuideBook.Find(f => f.GuideId == guideId);
        }
        return null;
    }
    #endregion

    #region ポイントタウン情報
    /// <summary>
    /// Records are replaced by Id, while GetGemRecord looks them up by the string ItemId, so two
    /// records with different Ids but the same ItemId can both remain, and the earlier one is the
    /// one found.
    /// </summary>
    public static void AddGemRecord(MasterGem newRecord)
    {
        masterGem.RemoveAll(f => f.Id == newRecord.Id);
        masterGem.Add(newRecord);
    }

    /// <summary>
    /// String Equals compares ordinally and is case-sensitive, so the ItemId must match exactly;
    /// the first match in list order is returned.
    /// </summary>
    public static MasterGem GetGemRecord(string itemId)
    {
        if (masterGem != null)
        {
            return masterGem.Find(f => f.ItemId.Equals(itemId));
        }
        return null;
    }
    #endregion

    #region 期間限定情報
    public static List<MasterLimitedEvent> LimitedEvent
    {
        get { return masterLimitedEvent; }
    }

    public static void AddLimitedEventRecord(MasterLimitedEvent newRecord)
    {
        masterLimitedEvent.RemoveAll(f => f.EventId == newRecord.EventId);
        masterLimitedEvent.Add(newRecord);
    }

    /// <summary>
    /// Returns the first event in list order whose IsActiveDate is true. If active periods overlap,
    /// the earlier record wins, and a record replaced through AddLimitedEventRecord moves to the
    /// end.
    /// </summary>
    public static MasterLimitedEvent GetLimitedEventRecord()
    {
        if (masterLimitedEvent != null)
        {
            return masterLimitedEvent.Find(f => f.IsActiveDate);
        }
        return null;
    }
    #endregion

    #region 現地通知情報
    public static void AddLocalNoticeRecord(MasterLocalNotice newRecord)
    {
        masterLocalNotice.RemoveAll(f => f.NoticeId == newRecord.NoticeId);
        masterLocalNotice.Add(newRecord);
    }

    /// <summary>
    /// Returns the first active notice whose category appears in categoryArray; an empty array
    /// matches nothing, so null is returned.
    /// </summary>
    public static MasterLocalNotice GetNoticeRecord(MasterLocalNotice.CategoryType[] categoryArray)
    {
        return GetNoticeRecord(f =>
        {
            if (f.IsActiveDate)
            {
                for (int j = 0; j < categoryArray.Length; j++)
                {
                    if (f.GetCategory == categoryArray[j])
                    {
                        return true;
                    }
                }
            }
            return false;
        });
    }

    /// <summary>
    /// The predicate overloads here and in the gacha and premium sections return null rather than
    /// an empty result when the list or the predicate is null.
    /// </summary>
    public static MasterLocalNotice GetNoticeRecord(Func<MasterLocalNotice, bool> fu)
    {
        if (masterLocalNotice != null && fu != null)
        {
            return masterLocalNotice.Find(f => fu(f));
        }
        return null;
    }

    public static List<MasterLocalNotice> GetNoticeRecordAll(Func<MasterLocalNotice, bool> fu)
    {
        if (masterLocalNotice != null && fu != null)
        {
            return masterLocalNotice.FindAll(f => fu(f));
        }

        return null;
    }
    #endregion

    #region エフェクト情報
    public static List<MasterEffect> Effect
    {
        get { return masterEffect; }
    }

    public static void AddEffectRecord(MasterEffect newRecord)
    {
        masterEffect.RemoveAll(f => f.Id == newRecord.Id);
        masterEffect.Add(newRecord);
    }

    public static MasterEffect GetEffectRecord(uint id)
    {
        if (masterEffect != null)
        {
            return masterEffect.Find(f => f.Id == id);
        }
        return null;
    }

    /// <summary>
    /// Returns null both when no effect has the Id and when the list is not loaded.
    /// </summary>
    public static string GetEffectName(uint id)
    {
        MasterEffect effect = GetEffectRecord(id);
        return (effect != null) ? effect.Name : null;
    }
    #endregion

    #region インテリア情報
    public static List<MasterInterior> Interior
    {
        get { return masterInterior; }
    }

    public static void AddInteriorRecord(MasterInterior newRecord)
    {
        // Interiors are keyed by ItemId, the same key GetInteriorRecord searches, so adding
        // replaces the record a lookup would find.
        masterInterior.RemoveAll(f => f.ItemId == newRecord.ItemId);
        masterInterior.Add(newRecord);
    }

    public static MasterInterior GetInteriorRecord(uint id)
    {
        if (masterInterior != null)
        {
            return masterInterior.Find(f => f.ItemId == id);
        }
        return null;
    }

    /// <summary>
    /// Returns the record's PrefabName, or null when no interior has the Id.
    /// </summary>
    public static string GetInteriorName(uint id)
    {
        MasterInterior interior = GetInteriorRecord(id);
        return (interior != null) ? interior.PrefabName : null;
    }
    #endregion

    #region ガチャ情報
    public static List<MasterGacha> Gacha
    {
        get { return masterGacha; }
    }

    public static void AddGachaRecord(MasterGacha newRecord)
    {
        masterGacha.RemoveAll(f => f.Id == newRecord.Id);
        masterGacha.Add(newRecord);
    }

    public static MasterGacha GetGachaRecord(uint id)
    {
        if (masterGacha != null)
        {
            return masterGacha.Find(f => f.Id == id);
        }
        return null;
    }

    public static List<MasterGacha> GetGachaRecordAll(Func<MasterGacha, bool> fu)
    {
        if (masterGacha != null && fu != null)
        {
            return masterGacha.FindAll(f => fu(f));
        }
        return null;
    }

    /// <summary>
    /// Returns the first gacha matching the predicate, while GetGachaRecordAll returns every match
    /// as a new list.
    /// </summary>
    public static MasterGacha GetGachaRecord(Func<MasterGacha, bool> fu)
    {
        if (masterGacha != null && fu != null)
        {
            return masterGacha.Find(f => fu(f));
        }
        return null;
    }
    #endregion

    #region プレミアム情報
    public static List<MasterPremium> Premium
    {
        get { return masterPremium; }
    }

    public static void AddPremiumRecord(MasterPremium newRecord)
    {
        masterPremium.RemoveAll(f => f.PremiumId == newRecord.PremiumId);
        masterPremium.Add(newRecord);
    }

    public static MasterPremium GetPremiumRecord(uint pId)
    {
        if (masterPremium != null)
        {
            return masterPremium.Find(f => f.PremiumId == pId);
        }

        return null;
    }

    /// <summary>
    /// Id 0 is never premium. Otherwise the result is true when an active premium record carries
    /// this TicketId, or for the single ticket Id singled out below, even with no active record.
    /// </summary>
    public static bool IsPremium(uint tId)
    {
        if (tId > 0)
        {
            if (masterPremium != null && masterPremium.FindIndex(f => f.TicketId == tId && f.IsActiveDate) >= 0)
            {
                return true;
            }

            // 希少伝説の書がパンチグラス以下だった場合はステップ4になってしまうことの対応
            if (tId == 4420)
            {
                return true;
            }
        }

        return false;
    }

    public static List<MasterPremium> GetPremiumRecordAll(Func<MasterPremium, bool> fu)
    {
        if (masterPremium != null && fu != null)
        {
            return masterPremium.FindAll(f => fu(f));
        }
        return null;
    }

    public static MasterPremium GetPremiumRecord(Func<MasterPremium, bool> fu)
    {
        if (masterPremium != null && fu != null)
        {
            return masterPremium.Find(f => fu(f));
        }

        return null;
    }
    #endregion

    /// <summary>
    /// Member order sets the ordinal used by GetName, and each member's name is also its key in the
    /// cache index. Renaming a member leaves its old index entry unused, and initCashIndex creates
    /// a new one at InitialDate. Adding a member needs a matching masterName entry at the same
    /// position, a list field, and cases in Initialize and SaveCash.
    /// </summary>
    public enum Type
    {
        Version,
        Skill,
        Weapon,
        Enemy,
        EnemyGroup,
        EnemyLottery,
        Trap,
        TrapLottery,
        Dungeon,
        DungeonStage,
        DungeonLottery,
        Item,
        ItemLottery,
        ItemFusion,
        RewardLottery,
        Shop,
        Crop,
        Exp,
        Costume,
        Accessory,
        Fish,
        FishLottery,
        Loginbonus,
        Quest,
        Message,
        Fortune,
        Food,
        Guide,
        Book,
        Distribution,
        History,
        GuideBook,
        Gem,
        LimitedEvent,
        LocalNotice,
        Effect,
        Interior,
        Gacha,
        Premium,
    }
}
