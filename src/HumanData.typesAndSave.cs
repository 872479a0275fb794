/*
 * Defines HumanData's nested types, the item delivery exchange, gathering, limited-event points
 * and HumanData serialization. Gather charges fatigue, draws an item from a tag-specific lottery,
 * adds it to the bag and hand, then awards job points, achievements and event points.
 * ResultDelivery does all of its work in its constructor: it checks that every requested item is
 * held, then removes the items and grants job points and exchange items. CoupleDate records one
 * meeting with another human and is saved inside Save5792. Save5792 writes the base AnimalData
 * data first and then this class's fields in a fixed order, which is the order a reader has to
 * follow.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
    public enum DateType
    {
        Unknown = 0,
        Friend,
        Lover,
        Fiance,
        Husband,
        BestFriend,
        Child,
        PriestMaster,
        MikoMaster,
        PriestSlave,
        MikoSlave,
        Bar,
        Alter,
        Home,
        AtriumGarden,
        NiveRock,
        Waterfall,
        LuckTower,
        PublicSpa,
        Ranch,
        Arena1,
        Arena3,
        MyHome,
        InheritStriker,
        DateFishing,
        DatePlant,
        DateMine,
        DateHerb,
    }

    public enum Expression
    {
        Normal = 0,
        Positive,
        Negative,
    }

    [NonSerialized]
    static Dictionary<DateType, List<AreaName>> datePurpose = null;

    [NonSerialized]
    private static uint[] listBlastFurmaceIn = new uint[] { 700, 701 };

    [NonSerialized]
    private static uint[] listMatureCheeseIn = new uint[] { 920, 921 };

    [NonSerialized]
    private static uint[] listStockAppleIn = new uint[] { 940, 941 };

    /// <summary>
    /// Face ids held in a readonly static array shared by every instance.
    /// </summary>
    private static readonly uint[] starFaces = new uint[] { 2424, 2425, 2426 };

    [NonSerialized]
    private static ScheduleSystem.EventLabel[] gayaChild = new ScheduleSystem.EventLabel[]
    {
        ScheduleSystem.EventLabel.Graduation,
        ScheduleSystem.EventLabel.Admission,
        ScheduleSystem.EventLabel.School,
    };

    [NonSerialized]
    private static ScheduleSystem.EventLabel[] gayaAdult = new ScheduleSystem.EventLabel[]
    {
        ScheduleSystem.EventLabel.MarriagePartA,
        ScheduleSystem.EventLabel.FarmerFestival,
        ScheduleSystem.EventLabel.StarDay,
        ScheduleSystem.EventLabel.NewYear,
        ScheduleSystem.EventLabel.OpenDDCup,
        ScheduleSystem.EventLabel.DragonDropCup1,
        ScheduleSystem.EventLabel.DragonBattle1,
        ScheduleSystem.EventLabel.OpenKnight,
        ScheduleSystem.EventLabel.KnightCup1,
        ScheduleSystem.EventLabel.OpenChoose,
        ScheduleSystem.EventLabel.ChooseCup1,
        ScheduleSystem.EventLabel.Contest,
        ScheduleSystem.EventLabel.DragonSlayer,
        ScheduleSystem.EventLabel.OpenStrikersLeague,
        ScheduleSystem.EventLabel.StrikersLeague1,
        ScheduleSystem.EventLabel.Festival1,
    };

    [Serializable]
    public class CoupleDate
    {
        private uint you;
        [NonSerialized]
        private HumanData hData;
        /// <summary>
        /// Stored as byte and ushort to keep the save small. The constructor narrows the
        /// GameDate.Hour and AreaName values, and the getters cast them back.
        /// </summary>
        private byte hour;
        private ushort rendezvous;

        /// <summary>
        /// CoupleDateを追加してください.
        /// </summary>
        /// <param name="who">約束した相手.</param>
        /// <param name="when">何時に約束したか.</param>
        /// <param name="rend">集合場所.</param>
        public CoupleDate(HumanData who, GameDate.Hour when, AreaName rend)
        {
            hData = who;
            you = who.ManId;
            hour = (byte)when;
            rendezvous = (ushort)rend;
        }

        /// <summary>
        /// CoupleDataを読み込みます.
        /// </summary>
        protected CoupleDate()
        {
            you = SaveManager.ReadUInt();
            if (you != 0)
            {
                hour = SaveManager.ReadByte();
                rendezvous = SaveManager.ReadUShort();
            }
        }

        /// <summary>
        /// 相手のMan IDを取ります.
        /// </summary>
        public uint Who
        {
            get
            {
                return you;
            }
        }

        /// <summary>
        /// 相手のDataを取得します.
        /// </summary>
        public HumanData Data
        {
            get
            {
                // Resolves the partner lazily from the saved id on first access and caches the
                // result. If the lookup returns null it is tried again on the next access.
                if (hData == null)
                {
                    hData = WorldData.FindHuman(Who);
                }
                return hData;
            }
        }

        /// <summary>
        /// 約束した時間を取ります.
        /// </summary>
        public GameDate.Hour When
        {
            get
            {
                return (GameDate.Hour)hour;
            }
        }

        /// <summary>
        /// 集合場所を取ります.
        /// </summary>
        public AreaName Rendezvous
        {
            get
            {
                return (AreaName)rendezvous;
            }
        }

        /// <summary>
        /// CoupleDateを保存してください.
        /// </summary>
        public void Save()
        {
            SaveManager.Write(you);
            // The hour and area are written only for a nonzero partner, which matches the
            // conditional read in the loading constructor.
            if (you != 0)
            {
                SaveManager.Write(hour);
                SaveManager.Write(rendezvous);
            }
        }

        /// <summary>
        /// CoupleDateを読み込みます.
        /// </summary>
        /// <returns>CoupleDateを返します.</returns>
        public static CoupleDate Load5792()
        {
            // Reading happens inside the protected constructor, so this factory just runs it.
            return new CoupleDate();
        }
    }

    /// <summary>
    /// 納品の結果.
    /// </summary>
    public class ResultDelivery
    {
        private ItemData[] input;
        private List<ItemData> output;
        private int point;

        /// <summary>
        /// 納品を実行します.
        /// </summary>
        /// <param name="man">納品する人.</param>
        /// <param name="delivery">納品するアイテム.</param>
        /// <param name="tag">納品先タグ.</param>
        public ResultDelivery(HumanData man, ItemData[] delivery, WorldData.Tag tag = WorldData.Tag.Delivery)
        {
            // First pass: if any entry asks for more than the human holds, nothing is removed or
            // granted, output stays null and point stays 0. Each entry is checked separately
            // against the full amount held.
            bool shortage = false;
            output = null;
            input = delivery;
            point = 0;
            foreach (ItemData d in delivery)
            {
                if (man.CountItem(d.Id) < d.Count)
                {
                    shortage = true;
                    break;
                }
            }
            if (!shortage)
            {
                output = new List<ItemData>();
                int firstCount = 0;
                int secondCount = 0;
                foreach (ItemData d in delivery)
                {
                    MasterItem mi = d.Item;
                    // Only items whose master record has the Delivery point type are consumed.
                    // Other entries pass the shortage check but are left in the bag and earn
                    // nothing.
                    if (mi != null && mi.PointType == ItemPointType.Delivery)
                    {
                        man.AddItem(d.Id, -d.Count, false);
                        if (mi.Point != 0)
                        {
                            // Adds the value AddJobPoint returns, not the requested amount. For
                            // example, Point 5 and Count 3 requests 15, and point grows by
                            // whatever AddJobPoint reports.
                            point += man.AddJobPoint(mi.Point * d.Count, false);
                        }
                        // With the default Delivery tag only items and job points change. Any
                        // other tag also exchanges perfume jars and counts items 700 and 701 for
                        // pairing.
                        if (tag != WorldData.Tag.Delivery)
                        {
                            switch (d.Type)
                            {
                                case ItemType.Jar1:
                                    // Each Jar1 gives twice its count of one perfume, chosen at
                                    // random from NormalPerfumeOut. Jar2 does the same from
                                    // GoodPerfumeOut.
                                    addOut(man, ItemLabel.NormalPerfumeOut[UnityUtility.RangeRandom(0, ItemLabel.NormalPerfumeOut.Length)], d.Count * 2);
                                    break;
                                case ItemType.Jar2:
                                    addOut(man, ItemLabel.GoodPerfumeOut[UnityUtility.RangeRandom(0, ItemLabel.GoodPerfumeOut.Length)], d.Count * 2);
                                    break;
                            }
                            if (d.Id == 700)
                            {
                                firstCount += d.Count;
                            }
                            else if (d.Id == 701)
                            {
                                secondCount += d.Count;
                            }
                        }
                    }
                }

                // 組になる分.
                if (firstCount < secondCount)
                {
                    // If the smaller count is 0 there is nothing to pair, so the larger count
                    // stays whole for the leftover step.
                    if (firstCount != 0)
                    {
                        addOut(man, 721, firstCount);
                        secondCount -= firstCount;
                        firstCount = 0;
                    }
                }
                else if (firstCount > secondCount)
                {
                    if (secondCount != 0)
                    {
                        addOut(man, 721, secondCount);
                        firstCount -= secondCount;
                        secondCount = 0;
                    }
                }
                else if (firstCount != 0)
                {
                    addOut(man, 721, firstCount);
                    firstCount = 0;
                    secondCount = 0;
                }

                // 余った分.
                if (firstCount != 0)
                {
                    addOut(man, 720, firstCount);
                }
                else if (secondCount != 0)
                {
                    addOut(man, 720, secondCount);
                }
            }
        }

        /// <summary>
        /// 所持している香水瓶を取得します.
        /// </summary>
        /// <param name="man">所持者.</param>
        /// <returns>なければnull.</returns>
        public static ItemData[] GetPefumeIn(HumanData man)
        {
            // The list is created only when the first jar is found, so a bag with no usable jars
            // returns null and never an empty array.
            List<ItemData> list = null;
            foreach (ItemData d in man.bagItemArray)
            {
                // Entries with zero or negative count are ignored even when their type is a jar.
                if (d.Count > 0)
                {
                    if (d.Type == ItemType.Jar1 || d.Type == ItemType.Jar2)
                    {
                        if (list == null)
                        {
                            list = new List<ItemData>();
                        }
                        list.Add(d);
                    }
                }
            }
            if (list != null && list.Count > 0)
            {
                return list.ToArray();
            }
            return null;
        }

        public ItemData[] ListInput
        {
            get
            {
                return input;
            }
        }

        public List<ItemData> ListOutput
        {
            get
            {
                return output;
            }
        }

        public int Point
        {
            get
            {
                return point;
            }
        }

        /// <summary>
        /// Records the granted item in output and adds it to the human's bag at the same time. It
        /// relies on output already being created, which happens only after the shortage check
        /// passes.
        /// </summary>
        private void addOut(HumanData man, uint what, int count)
        {
            ItemData d = new ItemData(what, count);
            output.Add(d);
            man.AddItem(d.Id, d.Count, false);
        }
    }

    [Flags]
    private enum humanFlags
    {
        None = 0,

        HugBaby = 0x0001,
        Pregnant = 0x0004,
        OutDungeon = 0x0008,
        EndVoteM = 0x0010,
        WantMarry = 0x0020,
        NewPeople = 0x0040,
        Dangerously = 0x0080,
        DateLeader = 0x0200,
        DateChaser = 0x0400,
        HaveBaby = 0x0800,
        EndVoteF = 0x1000,
        Ending = 0x2000,
        Migrant = 0x4000,
        NewMarryStriker = 0x8000,
    }

    public enum Smell
    {
        None = 0,
        Good,
        Bad,
        Hell,
    }

    public enum TravelPrice
    {
        Unknown = 0,
        Low,
        Regular,
        High,
    }

    /// <summary>
    /// 採集を行います.
    /// </summary>
    /// <param name="tag">指定gatherタグ.</param>
    /// <returns>採集したアイテム、何もない場合はItemData.None.</returns>
    public ItemData Gather(WorldData.Tag tag)
    {
        // Non-gather tags, and humans who fail the fatigue test, get ItemData.None and pay no
        // fatigue.
        if (WorldData.IsGatherTag(tag))
        {
            if (TestFatigueByGather)
            {
                return ItemData.None;
            }
            // Each gather costs 5% of MaxFatigue, rounded down but never less than 1. MaxFatigue
            // 100 costs 5; MaxFatigue 15 gives 75/100 = 0, which becomes 1.
            int fatigure = MaxFatigue * 5 / 100;
            if (fatigure <= 0)
            {
                fatigure = 1;
            }
            // Fatigue is charged before the lottery, so a draw that yields nothing still costs
            // fatigue.
            AddFatigue(fatigure);

            uint lottery = 0;
            // One hit roll is shared by the lottery choice and by the emotion effect shown later.
            bool hit = HitOrMiss(0);
            switch (tag)
            {
                case WorldData.Tag.Mine:
                    // Mining passes the striker-costume state and herb picking passes the
                    // gunner-costume state, so the lottery can differ for those costumes.
                    if (IsStrikerCostume)
                    {
                        lottery = ZoneData.GetMineItemLotteryId(NowArea, hit, IsAdult, true);
                    }
                    else
                    {
                        lottery = ZoneData.GetMineItemLotteryId(NowArea, hit, IsAdult, false);
                    }
                    break;
                case WorldData.Tag.Herb:
                    if (IsGunnerCostume)
                    {
                        lottery = ZoneData.GetHerbItemLotteryId(NowArea, hit, IsAdult, true);
                    }
                    else
                    {
                        lottery = ZoneData.GetHerbItemLotteryId(NowArea, hit, IsAdult, false);
                    }
                    break;
                case WorldData.Tag.StarFlower:
                    lottery = ZoneData.GetStarFlowerItemLotteryId();
                    break;
                case WorldData.Tag.MakePerfume:
                case WorldData.Tag.ExtractPerfume:
                case WorldData.Tag.Plant:
                // MakePerfume, ExtractPerfume and Plant, like any other gather tag, use the plant
                // lottery.
                default:
                    lottery = ZoneData.GetPlantItemLotteryId(NowArea, hit, IsAdult);
                    break;
            }
            // A lottery id of 0, or a lottery with no result, returns ItemData.None, and the
            // fatigue already charged stays charged.
            if (lottery > 0)
            {
                MasterItemLottery mil = Master.GetItemLotteryResult(lottery);
                if (mil != null)
                {
                    ItemData d = new ItemData(mil.ItemId, mil.Num);
                    if (IsPlayer)
                    {
                        // Achievements count only for the player. Item 560 updates the Dada
                        // condition instead of the insect condition.
                        if (d.Id == 560)
                        {
                            WorldData.Achievement.UpdateCount(AchievementData.Condition.Dada);
                        }
                        else if (d.IsInsect)
                        {
                            WorldData.Achievement.UpdateCount(AchievementData.Condition.Insect);
                        }
                    }

                    // The item goes into the bag and is also set as the hand item.
                    AddItem(d);
                    SetHandItem(d, true);
                    switch (tag)
                    {
                        case WorldData.Tag.Mine:
                            // Mining and herb picking give the group-specific job point type when
                            // the human belongs to Striker or Gunner. The perfume tags give no job
                            // points here.
                            if (Company == Group.Striker)
                            {
                                AddJobPoint(JobPointData.Type.MineStriker);
                            }
                            else
                            {
                                AddJobPoint(JobPointData.Type.Mine);
                            }

                            if (IsPlayer)
                            {
                                WorldData.Achievement.UpdateCount(AchievementData.Condition.Mine);
                            }
                            break;
                        case WorldData.Tag.Herb:
                            if (Company == Group.Gunner)
                            {
                                AddJobPoint(JobPointData.Type.HerbGunner);
                            }
                            else
                            {
                                AddJobPoint(JobPointData.Type.Herb);
                            }

                            if (IsPlayer)
                            {
                                WorldData.Achievement.UpdateCount(AchievementData.Condition.PickHerb);
                            }
                            break;
                        case WorldData.Tag.Plant:
                            AddJobPoint(JobPointData.Type.Plant);

                            if (IsPlayer)
                            {
                                WorldData.Achievement.UpdateCount(AchievementData.Condition.PickGrass);
                            }
                            break;
                        case WorldData.Tag.StarFlower:
                            AddJobPoint(JobPointData.Type.StarFlower);
                            break;
                        default:
                            break;
                    }

                    if (IsView && hit)
                    {
                        TalkData.AddEmotionEffect(this, TalkData.Emotion8, false);
                    }

                    // 採集アイテムイベントポイント
                    if (IsPlayer && d.Count > 0 && d.EventPoint > 0)
                    {
                        AddEventPoint(d.Count * d.EventPoint);
                    }

                    return d;
                }
            }
        }
        return ItemData.None;
    }

    /// <summary>
    /// イベントポイントを加算します.
    /// </summary>
    /// <param name="point">増やすポイント.</param>
    /// <returns>加算したらtrueを返します.</returns>
    public bool AddEventPoint(int point)
    {
        // Points are saved only for the player, only for a positive amount, and only while a
        // job-type limited event is in its holding period. Otherwise nothing is written and false
        // is returned.
        if (point > 0 && IsPlayer)
        {
            MasterLimitedEvent le = Master.GetLimitedEventRecord();
            if (le != null && le.IsJob && le.IsHoldingPeriod)
            {
                // After the points are stored locally, a point request is started and the player
                // data is saved.
                GameSystem.Instance.SaveLocalEventPoint(point);
                AreaController.Instance.StartEnablePointRequest();
                WorldData.SavePC(true, false);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// インテリアを開始します.
    /// </summary>
    /// <returns>開始したらtrueを返します.</returns>
    public bool StartInterior()
    {
        // Starts the Interior action targeted at this human, with no destination area.
        return setActionData(ActionData.ActionCode.Interior, this, AreaName.unknown);
    }

    /// <summary>
    /// 装備する衣装のマークチェック.
    /// </summary>
    public void EquipMarkPC5697()
    {
        // 衣装所持チェック.
        if (IsEquipCostume)
        {
            IsGaveCostume = true;
        }

        // 眼鏡所持チェック.
        if (IsEquipGlass)
        {
            IsGaveGlass = true;
        }

        // 肩所持チェック.
        if (IsEquipShoulder)
        {
            IsGaveShoulder = true;
        }

        // 兜所持チェック.
        if (IsEquipHead)
        {
            IsGaveHead = true;
        }

        // 腰所持チェック.
        if (IsEquipHip)
        {
            IsGaveHip = true;
        }
    }

    /// <summary>
    /// プレイヤーが表示している死亡PCか？
    /// </summary>
    public bool IsDeadPC
    {
        get
        {
            // True only for a non-player human whose ManId matches the dead player the player is
            // currently viewing.
            if (!IsPlayer)
            {
                HumanData player = WorldData.PlayerData;
                if (player != null && player.IsDeadViewPC)
                {
                    HumanData dead = player.GetDeadPlayer;
                    if (dead != null && dead.ManId == ManId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 現在のおみくじ記録
    /// </summary>
    public MasterFortune CurrentFortune { get { return curFortune; } set { curFortune = value; } }

    /// <summary>
    /// 魚釣り中か否か
    /// </summary>
    public bool IsActionFishing
    {
        get
        {
            // A finished or missing action counts as not fishing.
            if (actionData != null && !actionData.IsFinished)
            {
                return actionData.Action == ActionData.ActionCode.Fishing;
            }
            return false;
        }
    }

    [Flags]
    public enum Titles
    {
        None = 0,

        DragonSlayer = 0x0001,
        Hero = 0x0002,
        EnaChild = 0x0004,
        MasterSword = 0x0008,
        MasterAxe = 0x0010,
        MasterGun = 0x0020,
        Leaders = 0x0040,
        SwordMan = 0x0080,
        Warrior = 0x0100,
        Gunner = 0x0200,
        NextSword = 0x0400,
        NextGunner = 0x0800,
        MasterFarmer = 0x1000,
        BestWorker = 0x2000,
        MVP = 0x4000,
        Worker = 0x8000,
        MasterBishop = 0x10000,
        Bishop = 0x20000,
        TopStudent = 0x40000,
        FishMaster = 0x80000,
    }

    public enum TitleGroup
    {
        Unknown = 0,

        Fight,
        Job,
        Temple,
        Other,
    }

    public enum Group
    {
        Unknown = 0,

        Royal,
        Temple,
        Knight,
        Striker,
        Gunner,
        Farmer,
        People,
        Traveler,
        School,
    }

    /// <summary>
    /// HumanDataを保存します.
    /// </summary>
    public override bool Save5792()
    {
        // If the base save fails, none of this class's fields are written and false is returned.
        // Everything after this point must stay in the order the loader reads it.
        if (base.Save5792())
        {
            // int.
            SaveManager.Write(sum);

            // uint.
            SaveManager.Write(phFlags);

            // short.
            SaveManager.Write(life);

            // Byte.
            SaveManager.Write(peopleDays);
            SaveManager.Write(afterDateMan);
            SaveManager.Write(countLover);
            SaveManager.Write(brokenHeart);
            SaveManager.Write(Money);
            SaveManager.Write(hcg);
            SaveManager.Write(companyRank);
            SaveManager.Write(flgT);
            SaveManager.Write(dateMode);
            SaveManager.Write(mySmell);
            SaveManager.Write(wantDungeon);
            SaveManager.Write(leftMotyuDays);
            SaveManager.Write(wrapSlotNo);

            SaveManager.Write(bagItems);
            SaveManager.Write(equipItem);

            // ListRelation.
            SaveManager.Write(dungeonMember);

            // CoupleDate.
            if (tomorrowDate != null)
            {
                SaveManager.Write(true);
                tomorrowDate.Save();
            }
            else
            {
                SaveManager.Write(false);
            }

            if (todayDate != null)
            {
                SaveManager.Write(true);
                todayDate.Save();
            }
            else
            {
                SaveManager.Write(false);
            }

            // QuestData
            if (questData != null)
            {
                SaveManager.Write(true);
                questData.Save5792();
            }
            else
            {
                SaveManager.Write(false);
            }

            // ManID.
            SaveManager.Write(deadPlayer);

            // EarnedPoints.
            if (jobPoint != null)
            {
                SaveManager.Write(true);
                jobPoint.Save();
            }
            else
            {
                SaveManager.Write(false);
            }

            if (explorePoint != null)
            {
                SaveManager.Write(true);
                explorePoint.Save();
            }
            else
            {
                SaveManager.Write(false);
            }

            if (schoolPoint != null)
            {
                SaveManager.Write(true);
                schoolPoint.Save();
            }
            else
            {
                SaveManager.Write(false);
            }

            if (matchPointLocal != null)
            {
                SaveManager.Write(true);
                matchPointLocal.Save();
            }
            else
            {
                SaveManager.Write(false);
            }

            if (matchPointTotal != null)
            {
                SaveManager.Write(true);
                matchPointTotal.Save();
            }
            else
            {
                SaveManager.Write(false);
            }


            // NativeAbility.
            SaveManager.Write(talentsData);

            SaveManager.Write(personality);

            // jobTitle.
            SaveManager.Write(jobTitle);

            // AccessoryData.
            SaveManager.Write(accessoryData);

            // CostumeData.
            SaveManager.Write(costumeData);

            // endLicenceCostume.
            SaveManager.Write(endLicenceCostume);

            // dungeonLeader
            SaveManager.Write(dungeonLeader);

            return true;
        }
        return false;
    }

    /// <summary>
    /// HumanDataを読み込みます.
    /// </summary>
    /// <returns>HumanDataを返します.</returns>
    public static HumanData LoadHuman5792()
    {
        return new HumanData();
    }
}
