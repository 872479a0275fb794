/*
 * Tracks a fixed set of planting slots. Each slot grows one seed item over real time and yields an
 * item drawn from a lottery once it is done. A value type wraps an item id and count with lookups
 * into the master item table. IncubatorData owns the slot list and forwards per-slot calls such as
 * Plant, progress, model name and Harvest to IncubatorInfo after a bounds check. IncubatorInfo
 * keeps its item id, start time and end time in Protected holders that store each value beside its
 * complement. Save5792 and the load constructor must stay in step with SaveManager: a capacity
 * byte, a slot count byte, then three ulongs per slot.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


public class IncubatorData
{
    /// <summary>
    /// Capacity used for new data, and the only capacity the loader accepts; a saved capacity byte
    /// of any other value makes the loader discard the slot records.
    /// </summary>
    private const int DefaultIncubatorCount = 4;

    /// <summary>
    /// Slot capacity, kept in a Protected so each read also checks it against its stored
    /// complement.
    /// </summary>
    private Protected incubatorCount = new Protected();
    private List<IncubatorInfo> incubator = new List<IncubatorInfo>();
    /// <summary>
    /// Becomes true once a Protected field of any slot is seen out of step with its complement
    /// during GetProgress or GetModelName; nothing in this class sets it back to false.
    /// </summary>
    public ActionPropaty<bool> CheckFlag = new ActionPropaty<bool>(false);

    /// <summary>
    /// Starts with four empty slots and no unsaved change.
    /// </summary>
    public IncubatorData()
    {
        IsChange = false;
        incubatorCount.Value = DefaultIncubatorCount;
        incubator = new List<IncubatorInfo>();
        for (int i = 0; i < (int)incubatorCount.Value; i++)
        {
            incubator.Add(new IncubatorInfo());
        }
    }

    // Load用.
    protected IncubatorData(bool load)
    {
        IsChange = false;
        ulong count = DefaultIncubatorCount;
        int savedCount = 0;
        try
        {
            // Reads the capacity byte written first by Save5792. The slot count byte that follows
            // is read only when the capacity matches, so for any other capacity no slot record is
            // consumed from the stream.
            count = (ulong)SaveManager.ReadByte(true);
            if (count == DefaultIncubatorCount)
            {
                savedCount = SaveManager.ReadByte(false);
            }
            else
            {
                count = DefaultIncubatorCount;
            }
        }
        catch
        {
            // A read failure falls back to all-empty slots instead of propagating.
            count = DefaultIncubatorCount;
            savedCount = 0;
        }

        incubatorCount.Value = count;
        incubator = new List<IncubatorInfo>();
        // The first savedCount slots are read from the stream in saved order and the rest start
        // empty; e.g. a save holding 2 slots yields slots 0 and 1 loaded and slots 2 and 3 empty.
        for (int i = 0; i < (int)count; i++)
        {
            if (i < savedCount)
            {
                incubator.Add(IncubatorInfo.Load5792());
            }
            else
            {
                incubator.Add(new IncubatorInfo());
            }
        }
    }

    public int IncubatorCount { get { return (int)incubatorCount.Value; } }

    /// <summary>
    /// Set by SetChangeFlag and cleared by Save5792 and both constructors; the slot methods here do
    /// not set it, so callers mark changes themselves.
    /// </summary>
    public bool IsChange { get; private set; }
    public void SetChangeFlag() { IsChange = true; }

    /// <summary>
    /// Returns end time minus now plus 59.999 seconds; e.g. with 30 seconds left it returns
    /// 1:29.999, so the whole-minute part reads 1 until the end has passed. An out-of-range index
    /// gives zero.
    /// </summary>
    public TimeSpan GetRemainsTime(int num)
    {
        if (num < incubator.Count)
        {
            DateTime end = DateTime.FromFileTime((long)incubator[num].EndDate.Value);
            end = end.AddMilliseconds(59999d);
            return end - GameSystem.Instance.GetNowDateTime;
        }
        return new TimeSpan(0L);
    }

    public MasterItem GetMasterItemData(int num)
    {
        if (num < incubator.Count)
        {
            return Master.GetItemRecord((uint)incubator[num].ItemId.Value);
        }
        return null;
    }

    /// <summary>
    /// Gives the growth time of a seed item as a DateTime counted from year 1; e.g. a seed with
    /// EffectValue2 of 90 gives 0001-01-01 01:30. Slot 0 is used because
    /// IncubatorInfo.GetTimeNeeted depends only on the item id, not on slot state.
    /// </summary>
    public DateTime GetTimeNeeted(uint itemId)
    {
        if (incubator.Count == 0)
        {
            return new DateTime(0L);
        }
        return incubator[0].GetTimeNeeted(itemId);
    }

    /// <summary>
    /// MinValue stands for an out-of-range or empty slot.
    /// </summary>
    public DateTime EndTime(int num)
    {
        if (num < incubator.Count && !incubator[num].IsEmpty)
        {
            return DateTime.FromFileTime((long)incubator[num].EndDate.Value);
        }
        return DateTime.MinValue;
    }

    /// <summary>
    /// Returns growth as a fraction from 0 to 1 while growing. It returns 0 for a slot that is out
    /// of range, empty, not a seed or without models.
    /// </summary>
    public float GetProgress(int num)
    {
        if (num < incubator.Count && !incubator[num].IsEmpty)
        {
            IncubatorInfo info = incubator[num];
            // Each field's CheckFlag holds mismatches found on earlier reads of its Value, such as
            // the ItemId read by IsEmpty just above. ORing keeps the shared flag set once any is
            // found.
            CheckFlag.Value |= info.ItemId.CheckFlag;
            CheckFlag.Value |= info.StartDate.CheckFlag;
            CheckFlag.Value |= info.EndDate.CheckFlag;

            MasterItem mItem = Master.GetItemRecord((uint)info.ItemId.Value);
            if (mItem != null && mItem.Type == ItemType.Seed)
            {
                DateTime start = DateTime.FromFileTime((long)info.StartDate.Value);
                DateTime end = DateTime.FromFileTime((long)info.EndDate.Value);
                TimeSpan remain = end - GameSystem.Instance.GetNowDateTime;
                if (info.ModelList.Count > 0)
                {
                    if (remain > TimeSpan.Zero)
                    {
                        TimeSpan total = end - start;
                        try
                        {
                            // Whole-percent integer math, then scaled: with 60 minutes total and
                            // 20 left, 20*100/60 is 33, so 67/100f gives 0.67. A zero total throws
                            // DivideByZeroException, which the empty catch turns into the final 0.
                            return (100L - remain.Ticks * 100L / total.Ticks) / 100f;
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        return 100f;
                    }
                }
            }
        }
        return 0f;
    }

    /// <summary>
    /// Picks the growth-stage model for a slot by splitting 0 to 100 percent into equal bands, one
    /// per ModelList entry, which is sorted by crop stage.
    /// </summary>
    public string GetModelName(int num)
    {
        if (num < incubator.Count && !incubator[num].IsEmpty)
        {
            IncubatorInfo info = incubator[num];
            CheckFlag.Value |= info.ItemId.CheckFlag;
            CheckFlag.Value |= info.StartDate.CheckFlag;
            CheckFlag.Value |= info.EndDate.CheckFlag;

            MasterItem mItem = Master.GetItemRecord((uint)info.ItemId.Value);
            if (mItem != null && mItem.Type == ItemType.Seed)
            {
                DateTime start = DateTime.FromFileTime((long)info.StartDate.Value);
                DateTime end = DateTime.FromFileTime((long)info.EndDate.Value);
                TimeSpan remain = end - GameSystem.Instance.GetNowDateTime;
                if (info.ModelList.Count > 0)
                {
                    if (remain > TimeSpan.Zero)
                    {
                        TimeSpan total = end - start;
                        try
                        {
                            long percent = 100L - remain.Ticks * 100L / total.Ticks;
                            // Example with five models: the band width is 100/5 = 20, so 67
                            // percent gives stage 3 and model index 2, while 10 percent gives
                            // stage 0, raised to 1 below. With more than 100 models the width is
                            // 0; that exception, like any out-of-range index, lands in the catch
                            // and null is returned.
                            long stage = percent / (100 / info.ModelList.Count);
                            if (stage < 1L)
                            {
                                stage = 1L;
                            }
                            else if (stage > 100L)
                            {
                                stage = info.ModelList.Count;
                            }
                            return info.ModelList[(int)stage - 1];
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // Once the end time has passed, the last, fully grown model is shown.
                        return info.ModelList[info.ModelList.Count - 1];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Out-of-range slots report false here, not empty.
    /// </summary>
    public bool IsEmpty(int num)
    {
        if (num < incubator.Count)
        {
            return incubator[num].IsEmpty;
        }
        return false;
    }

    public bool IsFinished(int num)
    {
        if (num < incubator.Count)
        {
            return incubator[num].IsFinished;
        }
        return false;
    }

    /// <summary>
    /// Fails for an out-of-range slot, an occupied slot, or an item that is not a seed with a crop
    /// set that reaches the harvest stage.
    /// </summary>
    public bool Plant(int num, uint itemId)
    {
        if (num < incubator.Count)
        {
            return incubator[num].Plant(itemId);
        }
        return false;
    }

    /// <summary>
    /// Gives ItemData.None when the slot is out of range, empty or still growing.
    /// </summary>
    public ItemData Harvest(int num, HumanData man)
    {
        if (num < incubator.Count)
        {
            return incubator[num].Harvest(man);
        }
        return ItemData.None;
    }

    /// <summary>
    /// Writes the capacity byte, the slot count byte, then each slot's three ulongs, the layout the
    /// load constructor expects. A null, empty or over-capacity list writes capacity 4 with zero
    /// slots, which loads as all-empty slots.
    /// </summary>
    public void Save5792()
    {
        IsChange = false;
        if (incubator != null && incubator.Count > 0 && incubator.Count <= (int)incubatorCount.Value)
        {
            SaveManager.Write((byte)incubatorCount.Value);
            SaveManager.Write((byte)incubator.Count);
            for (int i = 0; i < incubator.Count; i++)
            {
                incubator[i].Save5792();
            }
        }
        else
        {
            SaveManager.Write((byte)DefaultIncubatorCount);
            SaveManager.Write((byte)0);
        }
    }

    public static IncubatorData Load5792()
    {
        return new IncubatorData(true);
    }

    /// <summary>
    /// Holds a ulong beside its bitwise complement so that a change to one without the other is
    /// noticed on read; e.g. storing 5 also stores 0xFFFFFFFFFFFFFFFA.
    /// </summary>
    public class Protected
    {
        private ulong val;
        private ulong check;

        public Protected()
        {
            Value = 0ul;
        }

        /// <summary>
        /// Set by the getter on a mismatch and never cleared, not even by assigning a new Value.
        /// </summary>
        public bool CheckFlag { get; private set; }

        public ulong Value
        {
            get
            {
                // XOR with all ones turns the complement back into the stored value, so the two
                // differ only if one field was altered apart from the setter; the value is
                // returned either way.
                if (val != (check ^ ulong.MaxValue))
                {
                    CheckFlag = true;
                }
                return val;
            }
            set
            {
                check = value ^ ulong.MaxValue;
                val = value;
            }
        }
    }

    /// <summary>
    /// One slot, empty when its item id is 0. Otherwise it holds a seed planted at StartDate that
    /// finishes at EndDate, both stored as Windows file times. ModelList holds the crop's model
    /// names in stage order.
    /// </summary>
    [Serializable]
    public class IncubatorInfo
    {
        /// <summary>
        /// Crop stage that marks a crop as harvestable. A seed is accepted only if its crop set has
        /// a record at this stage, and Harvest draws its reward from that record.
        /// </summary>
        private const uint HarvestStage = 5u;

        private Protected itemId = new Protected();
        private Protected startDate = new Protected();
        private Protected endDate = new Protected();
        /// <summary>
        /// Not saved; rebuilt from the master crop records on load and on planting.
        /// </summary>
        public List<string> ModelList = new List<string>();

        public IncubatorInfo()
        {
            Reset();
        }

        // Load用.
        protected IncubatorInfo(bool load)
        {
            // Reads the three ulongs in the order Save5792 writes them. If the item is no longer a
            // seed whose crop set reaches the harvest stage, the slot is reset to empty and the
            // saved times are dropped.
            ItemId.Value = (uint)SaveManager.ReadULong();
            StartDate.Value = SaveManager.ReadULong();
            EndDate.Value = SaveManager.ReadULong();
            if (!setModelList(getSeedRecord((uint)ItemId.Value)))
            {
                Reset();
            }
        }

        public Protected ItemId { get { return itemId; } }
        public Protected StartDate { get { return startDate; } }
        public Protected EndDate { get { return endDate; } }

        public bool IsEmpty { get { return ItemId.Value == 0ul; } }

        /// <summary>
        /// Compares the end time with the game clock; a stored value that FromFileTime rejects
        /// lands in the catch and reads as not finished.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                try
                {
                    return DateTime.FromFileTime((long)EndDate.Value) <= GameSystem.Instance.GetNowDateTime;
                }
                catch
                {
                }
                return false;
            }
        }

        /// <summary>
        /// Empties the slot; ModelList must be cleared too because setModelList appends to it.
        /// </summary>
        public void Reset()
        {
            ItemId.Value = 0ul;
            StartDate.Value = 0ul;
            EndDate.Value = 0ul;
            ModelList.Clear();
        }

        /// <summary>
        /// Returns the growth minutes as a DateTime offset from DateTime's zero. A non-seed item
        /// gives default(DateTime), the same instant as zero minutes.
        /// </summary>
        public DateTime GetTimeNeeted(uint itemId)
        {
            MasterItem mItem = getSeedRecord(itemId);
            if (mItem != null)
            {
                return new DateTime().AddMinutes(mItem.EffectValue2);
            }
            return default(DateTime);
        }

        private MasterItem getSeedRecord(uint itemId)
        {
            MasterItem mItem = Master.GetItemRecord(itemId);
            if (mItem != null && mItem.Type == ItemType.Seed)
            {
                return mItem;
            }
            return null;
        }

        /// <summary>
        /// Succeeds only when the item's EffectValue names a crop set that includes the harvest
        /// stage. Then every crop record's model name is appended in ascending StageId order, so
        /// index 0 is the first stage; nothing is added on failure.
        /// </summary>
        private bool setModelList(MasterItem mItem)
        {
            if (mItem != null)
            {
                uint cropId = (uint)mItem.EffectValue;
                List<MasterCrop> crops = Master.GetCropRecords(cropId);
                if (crops != null && crops.Count > 0)
                {
                    MasterCrop lastStage = crops.Find(c => { return c.StageId == HarvestStage; });
                    if (lastStage != null)
                    {
                        crops.Sort((x, y) => { return (int)(x.StageId - y.StageId); });
                        for (int i = 0; i < crops.Count; i++)
                        {
                            ModelList.Add(crops[i].ModelName);
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// End time is start plus the seed's EffectValue2 minutes; e.g. planted at 10:00 with 90 it
        /// ends at 11:30. Both times are stored as file times cast to ulong.
        /// </summary>
        private bool setData(uint itemId, DateTime startDate)
        {
            MasterItem mItem = getSeedRecord(itemId);
            if (setModelList(mItem))
            {
                ItemId.Value = itemId;
                StartDate.Value = (ulong)startDate.ToFileTime();
                DateTime end = startDate.AddMinutes(mItem.EffectValue2);
                EndDate.Value = (ulong)end.ToFileTime();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Planting into an occupied slot fails without touching it; the start time is the game
        /// clock's current time.
        /// </summary>
        public bool Plant(uint itemId)
        {
            if (IsEmpty)
            {
                return setData(itemId, GameSystem.Instance.GetNowDateTime);
            }
            return false;
        }

        /// <summary>
        /// Draws the reward from the lottery of the crop's harvest-stage record and empties the
        /// slot on success. If the item, crop record or lottery result is missing, the slot is
        /// still emptied and None is returned, so a finished slot does not stay occupied.
        /// </summary>
        public ItemData Harvest(HumanData man)
        {
            if (!IsEmpty && IsFinished)
            {
                MasterItem mItem = Master.GetItemRecord((uint)ItemId.Value);
                if (mItem != null)
                {
                    uint cropId = (uint)mItem.EffectValue;
                    MasterCrop crop = Master.GetCropRecord(cropId, HarvestStage);
                    if (crop != null)
                    {
                        MasterItemLottery lottery = Master.GetItemLotteryResult(crop.ItemLotteryId, true);
                        if (lottery != null)
                        {
                            Reset();
                            return new ItemData(lottery.ItemId, lottery.Num);
                        }
                    }
                }
                Reset();
            }
            return ItemData.None;
        }

        /// <summary>
        /// Writes item id, start and end as three ulongs; ModelList is not written.
        /// </summary>
        public void Save5792()
        {
            SaveManager.Write(ItemId.Value);
            SaveManager.Write(StartDate.Value);
            SaveManager.Write(EndDate.Value);
        }

        public static IncubatorInfo Load5792()
        {
            return new IncubatorInfo(true);
        }
    }
}


/// <summary>
/// Item id and count as a value type. The master record and interior category are not serialized;
/// they are fetched on first use.
/// </summary>
[System.Serializable]
public struct ItemData
{
    private uint id;
    private int count;
    [NonSerialized]
    private MasterItem masterItem;
    [NonSerialized]
    private MasterInterior.Category interiorType;

    /// <summary>A count left out means one piece, as when a single item is shown.</summary>
    public ItemData(uint itemId, int count = 1)
    {
        id = itemId;
        this.count = count;
        masterItem = null;
        interiorType = MasterInterior.Category.None;
    }

    public uint Id { get { return id; } }
    public int Count { get { return count; } set { count = value; } }
    /// <summary>
    /// Looks the master record up on first use, and again when the cached record's id differs. An
    /// id of 0 gives null and drops the cache.
    /// </summary>
    public MasterItem Item
    {
        get
        {
            if (id > 0)
            {
                if (masterItem == null || masterItem.Id != id)
                {
                    masterItem = Master.GetItemRecord(id);
                }

                return masterItem;
            }

            masterItem = null;
            return null;
        }
    }

    /// <summary>
    /// Id 0 and count 0; Item is null for it, so each forwarding property below returns its
    /// fallback.
    /// </summary>
    public static ItemData None { get { return new ItemData(0, 0); } }

    /// <summary>
    /// True only when the id is nonzero and the master table has a record for it.
    /// </summary>
    public bool IsExist { get { return (Item != null && id != 0); } }

    /// <summary>
    /// These properties forward to the master record, each with a fallback of null, false, zero or
    /// a None value when the id has no record.
    /// </summary>
    public string Name { get { return Item != null ? Item.Name : null; } }
    public string OrdinalName { get { return Item != null ? Item.OrdinalName : null; } }
    public ItemType Type { get { return Item != null ? Item.Type : ItemType.None; } }
    public bool IsInterior { get { return Type == ItemType.Interior; } }
    public ArticleCategory Category { get { return Item != null ? Item.Category : ArticleCategory.None; } }
    public bool IsRightToUse { get { return (Category == ArticleCategory.RightToUse) ? true : false; } }
    public bool IsCharges { get { return (Category == ArticleCategory.Charges) ? true : false; } }
    public ItemAttribute Attribute { get { return Item != null ? Item.Attribute : ItemAttribute.None; } }
    public float EffectValue { get { return Item != null ? Item.EffectValue : 0f; } }
    public float EffectValue2 { get { return Item != null ? Item.EffectValue2 : 0f; } }
    public int Rarity { get { return Item != null ? Item.Rarity : 0; } }
    public int Price { get { return Item != null ? Item.Price : 0; } }
    public ItemPointType PointType { get { return Item != null ? Item.PointType : ItemPointType.None; } }
    public int Point { get { return Item != null ? Item.Point : 0; } }
    public int EventPoint { get { return Item != null ? Item.EventPoint : 0; } }
    public string PictureName { get { return Item != null ? Item.PictureName : null; } }
    /// <summary>
    /// The fallback size for a missing record is S, not a None value.
    /// </summary>
    public MasterItem.ItemSize Size { get { return Item != null ? Item.Size : MasterItem.ItemSize.S; } }
    public string Description { get { return Item != null ? Item.Description : null; } }

    public bool TestFlag(MasterItem.Flags flag)
    {
        if (Item != null)
            return Item.TestFlag(flag);
        return false;
    }

    public bool IsGift { get { return Item != null ? Item.IsGift : false; } }
    public bool IsLunch { get { return Item != null ? Item.IsLunch : false; } }
    public bool IsAdult { get { return Item != null ? Item.IsAdult : false; } }
    public bool IsChild { get { return Item != null ? Item.IsChild : false; } }
    public bool IsBaby { get { return Item != null ? Item.IsBaby : false; } }
    public bool IsHighQuality { get { return Item != null ? Item.IsHighQuality : false; } }
    public bool IsFaceMask { get { return Item != null ? Item.IsFaceMask : false; } }
    public bool IsInsect { get { return Item != null ? Item.IsInsect : false; } }
    public bool IsLowQuality { get { return Item != null ? Item.IsLowQuality : false; } }
    public bool IsImuOnly { get { return Item != null ? Item.IsImuOnly : false; } }
    public bool IsTableFood { get { return Item != null ? Item.IsTableFood : false; } }
    public bool IsThanksGivingDish { get { return Item != null ? Item.IsThanksGivingDish : false; } }
    public bool IsStoreBazaar { get { return Item != null ? Item.IsStoreBazaar : false; } }
    /// <summary>
    /// Decided by id range alone, not by a master field.
    /// </summary>
    public bool IsSweets { get { return IsExist && Id >= 1600 && Id < 1700; } }
    /// <summary>
    /// The fallback for a missing record is All, not a None value.
    /// </summary>
    public ItemSortFlags SortFlag { get { return Item != null ? Item.SortFlag : ItemSortFlags.All; } }

    public bool TestSortFlag(ItemSortFlags f)
    {
        if (Item != null)
            return Item.TestSortFlag(f);
        return false;
    }

    public string UseButtonText { get { return Item != null ? Item.UseButtonText : null; } }
    public string UseConfirmText { get { return Item != null ? Item.UseConfirmText : null; } }
    public bool IsAmulet { get { return Item != null ? Item.IsAmulet : false; } }
    public bool IsDye { get { return Item != null ? Item.IsDye : false; } }
    public bool IsEngage { get { return Item != null ? Item.IsEngage : false; } }
    public bool IsCostume { get { return Item != null ? Item.IsCostume : false; } }
    public bool IsAccessory { get { return Item != null ? Item.IsAccessory : false; } }

    public AccessoryType GetAccessoryType()
    {
        return Item != null ? Item.GetAccessoryType() : AccessoryType.None;
    }

    public bool IsGlass { get { return Item != null ? Item.IsGlass : false; } }
    public bool IsShoulder { get { return Item != null ? Item.IsShoulder : false; } }
    public bool IsHead { get { return Item != null ? Item.IsHead : false; } }
    public bool IsHip { get { return Item != null ? Item.IsHip : false; } }
    public bool IsDungeonBoost { get { return Item != null ? Item.IsDungeonBoost : false; } }
    public bool IsTrap { get { return Item != null ? Item.IsTrap : false; } }
    public bool IsEquipment { get { return Item != null ? Item.IsEquipment : false; } }

    public bool IsCanDelivery(ItemPointType pointType = ItemPointType.Delivery)
    {
        return Item != null ? Item.IsCanDelivery(pointType) : false;
    }

    public bool IsDeliveryNPC { get { return Item != null ? Item.IsDeliveryNPC : false; } }
    public bool IsBarley { get { return Item != null ? Item.IsBarley : false; } }

    public bool IsAddHP(TrapRange range)
    {
        return Item != null ? Item.IsAddHP(range) : false;
    }

    public bool IsEnchant { get { return Item != null ? Item.IsEnchant : false; } }
    /// <summary>
    /// Enchant and powerup values pass Count to the master record, so they depend on the stack size
    /// held here.
    /// </summary>
    public float EnchantEffectValue { get { return Item != null ? Item.GetEnchantEffectValue(Count) : 0f; } }
    public string EnchantEffectText { get { return Item != null ? Item.GetEnchantEffectText(Count) : null; } }
    public bool IsPowerup { get { return Item != null ? Item.IsPowerup : false; } }

    public int GetPowerupNormalExp()
    {
        return Item != null ? Item.GetPowerupNormalExp(Count) : 0;
    }

    public int GetPowerupBonusExp(int weaponRarity)
    {
        return Item != null ? Item.GetPowerupBonusExp(Count, weaponRarity) : 0;
    }

    public int GetPowerupTotalExp(int weaponRarity)
    {
        return Item != null ? Item.GetPowerupTotalExp(Count, weaponRarity) : 0;
    }

    /// <summary>
    /// Caches the interior category from the interior table on the first call. While no interior
    /// record exists the category stays None, so the lookup repeats on each call and asking for
    /// None returns true.
    /// </summary>
    public bool TestInterior(MasterInterior.Category mc)
    {
        if (interiorType == MasterInterior.Category.None)
        {
            MasterInterior mInterior = Master.GetInteriorRecord(Id);
            if (mInterior != null)
            {
                interiorType = mInterior.InteriorType;
            }
        }
        return interiorType == mc;
    }
}
