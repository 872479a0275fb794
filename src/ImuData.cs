/*
 * Holds the data for the Imu tribe: an animal whose owner is recorded as a player friend, with a
 * name, body color, feeding counter, costume and accessories. Home and bed areas follow the owner
 * when there is one and fall back to the stored home area otherwise. Eating increments a counter
 * that IsFeces compares with 3, and OnFeces resets it. Romance and marriage setters always refuse.
 * The AI sleeps at night and may walk to the owner in the afternoon or evening. The loading
 * constructor reads its fields in the same order Save5792 writes them after the base class.
 */
using UnityEngine;
using System;

[Serializable]
public class ImuData : AnimalData
{
    [NonSerialized]
    static int initCount = 0;
    public const byte DefaultBodyColor = 1;
    private byte bodyColor;
    private ushort homeArea;
    private string name;
    private int countFood;
    private CostumeData costumeData;
    private AccessoryData accessoryData;

    /// <summary>
    /// ヤギモン構築
    /// </summary>
    /// <param name="today"></param>
    /// <param name="home"></param>
    public ImuData(GameDate today, AreaName home)
        : base(today)
    {
        Tribe = TribeCode.Imu;
        homeArea = (ushort)home;
        // When the name list runs out (getInitialName returns null), the index wraps to 0 and the
        // first name is used again.
        name = getInitialName(initCount++);
        if (name == null)
        {
            initCount = 0;
            name = getInitialName(initCount++);
        }
    }

    /// <summary>
    /// LoadTownDataから使用してください.
    /// </summary>
    protected ImuData()
        : base(TribeCode.Imu)
    {
        bodyColor = SaveManager.ReadByte();
        homeArea = SaveManager.ReadUShort();
        name = SaveManager.ReadString();
        countFood = SaveManager.ReadInt();
        costumeData = SaveManager.ReadCostumeData();
        accessoryData = SaveManager.ReadAccessoryData();
    }

    public uint ImuId
    {
        get
        {
            return AnimalId;
        }
    }

    public override bool IsLiving
    {
        get
        {
            return true;
        }
    }
    public override bool IsFemale
    {
        get
        {
            return false;
        }
    }
    public override bool IsMale
    {
        get
        {
            return false;
        }
    }

    public ProfileData.SexCode Isei
    {
        get
        {
            return ProfileData.SexCode.Unknown;
        }
    }

    protected override int limitFriendCount
    {
        get
        {
            return 4;
        }
    }

    public Imu ImuObject
    {
        get
        {
            return (Imu)ViewObject;
        }
    }

    public override string BaseName
    {
        get
        {
            return "Imu";
        }
    }

    public override string ModelName
    {
        get
        {
            return Costume.ModelName(this);
        }
    }
    public override string TextureName
    {
        get
        {
            return Costume.TextureName(this);
        }
    }

    public override AnimalData.ScaleSize GetScaleSize
    {
        get
        {
            return AnimalData.ScaleSize.S;
        }
    }

    public override byte BodyColor
    {
        get
        {
            // A stored color of 0 means no color has been set yet. The getter replaces it with
            // DefaultBodyColor through ChangeBodyColor, which also marks the data changed and
            // updates the model if one is shown.
            if (bodyColor == 0)
            {
                ChangeBodyColor(DefaultBodyColor);
            }
            return bodyColor;
        }
    }

    /// <summary>
    /// 身体の色を変更します.
    /// </summary>
    /// <param name="bColor"></param>
    /// <returns></returns>
    public bool ChangeBodyColor(byte bColor)
    {
        // Setting the color it already has returns false and does not set changeFlag.
        if (bodyColor != bColor)
        {
            bodyColor = bColor;
            changeFlag = true;

            if (IsView)
            {
                ViewObject.AnimalModel.SetBodyColor(bColor);
            }
            return true;
        }
        return false;
    }

    public override AreaName HomeArea
    {
        get
        {
            // An owned Imu uses its owner's home area. An unowned one uses the stored
            // NoraHomeArea.
            HumanData own = GetOwner();
            if (own != null)
            {
                return own.HomeArea;
            }
            return NoraHomeArea;
        }
    }

    public override AreaName BedArea
    {
        get
        {
            HumanData own = GetOwner();
            if (own != null)
            {
                return own.BedArea;
            }
            // This fallback runs only when there is no owner, so it resolves to NoraHomeArea.
            return HomeArea;
        }
    }

    public AreaName NoraHomeArea
    {
        get
        {
            return (AreaName)homeArea;
        }
        set
        {
            homeArea = (ushort)value;
        }
    }

    public override string FullName
    {
        get
        {
            return Name;
        }
    }
    public override string Name
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// ニックネームを変更する.
    /// </summary>
    /// <param name="newName"></param>
    /// <returns>変更に成功したらtrue</returns>
    public bool Rename(string newName)
    {
        // Null or empty names are refused and the current name is kept.
        if (!string.IsNullOrEmpty(newName))
        {
            name = newName;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 糞便が出るか.
    /// </summary>
    public bool IsFeces
    {
        get
        {
            // True once at least 3 foods have been eaten since the last OnFeces.
            return countFood >= 3;
        }
    }

    /// <summary>
    /// 結婚OKに設定する.
    /// </summary>
    public override bool IsCanEngagement
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 恋人OKに設定する.
    /// </summary>
    public override bool IsCanLover
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 恋人を設定することはできません.
    /// </summary>
    /// <param name="man"></param>
    /// <returns>常にfalseを返します.</returns>
    public override bool SetLover(HumanData man)
    {
        return false;
    }

    /// <summary>
    /// 婚約を設定することはできません.
    /// </summary>
    /// <param name="man"></param>
    /// <returns>常にfalseを返します.</returns>
    public override bool SetFiance(HumanData man)
    {
        return false;
    }

    /// <summary>
    /// 結婚を設定することはできません.
    /// </summary>
    /// <param name="man"></param>
    /// <param name="isCanCheck"></param>
    /// <returns>常にfalseを返します.</returns>
    public override bool SetHusband(HumanData man, bool isCanCheck)
    {
        return false;
    }

    public override void Clean()
    {
        base.Clean();
        name = null;
    }

    /// <summary>
    /// アイテムを食べる.
    /// </summary>
    /// <param name="what"></param>
    /// <returns></returns>
    public override bool EatItem(MasterItem what)
    {
        // Any non-null item counts as one food and finishes the current action. A null item
        // changes nothing.
        if (what != null)
        {
            changeFlag = true;
            ++countFood;
            actionData.SetFinish();
            return true;
        }
        return false;
    }

    /// <summary>
    /// 糞便処理
    /// </summary>
    public void OnFeces()
    {
        countFood = 0;
    }

    /// <summary>
    /// 食料アイテムを食べる.
    /// </summary>
    /// <param name="food"></param>
    /// <returns>食べた結果取得物を返す(取得物がない場合はItemData.None)</returns>
    public ItemData EatImuFood(MasterItem food)
    {
        // Only ImuFood items produce anything. The item's EffectValue is used as a lottery id. The
        // result is returned to the caller without being added to a bag, and the food counter is
        // not incremented.
        if (food != null && food.Type == ItemType.ImuFood)
        {
            uint important = (uint)food.EffectValue;
            MasterItemLottery mil = Master.GetItemLotteryResult(important);
            // A lottery result with zero count is treated as no result.
            if (mil != null && mil.Num > 0)
            {
                return new ItemData(mil.ItemId, mil.Num);
            }
        }
        return ItemData.None;
    }

    /// <summary>
    /// ダンジョンOKに設定する.
    /// </summary>
    public override bool IsCanDungeon
    {
        get
        {
            return IsLiving;
        }
    }

    /// <summary>
    /// ダンジョンフラグを設定します.
    /// </summary>
    /// <param name="value">true:ダンジョン中, false:探検状態.</param>
    public override void SetDungeonFlag(bool value)
    {
        if (value)
        {
            // Entering a dungeon also sets NeedSaveBattle. Leaving clears only the Dungeon flag.
            setBasicFlags(animalFlags.Dungeon);
            setBasicFlags(animalFlags.NeedSaveBattle);
        }
        else
        {
            // The action is reset only when the Imu was actually in a dungeon before the flag was
            // cleared.
            bool dCheck = IsDungeon;

            clrBasicFlags(animalFlags.Dungeon);

            if (dCheck)
            {
                ResetAction();
            }
        }
        changeFlag = true;
        setDisableSimleSavePC();
    }

    /// <summary>
    /// オーナーを変更する.
    /// </summary>
    /// <param name="own">HumanData.</param>
    public void SetOwner(HumanData own)
    {
        // All existing friends are dropped first. Passing null, a non-player or a dead human
        // therefore leaves the Imu with no owner.
        removeAllFriends();
        if (own != null && own.IsPlayer && own.IsLiving)
        {
            FriendInfo fInfo = new FriendInfo(own);
            // The owner is stored as an ordinary friend entry raised to Friends rank. GetOwner and
            // IsOwner rely on that rank.
            fInfo.ChangeFriendRank(FriendRank.Acquaintance, FriendRank.Friends);
            addFriend(fInfo);
            return;
        }
    }

    /// <summary>
    /// 飼育人を取得する.
    /// </summary>
    /// <returns>なければnull</returns>
    public HumanData GetOwner()
    {
        if (ListFriends != null)
        {
            foreach (var fInfo in ListFriends)
            {
                if (fInfo.IsExist && fInfo.Data != null)
                {
                    HumanData h = fInfo.Data.GetHuman;
                    // Returns the first friend that passes IsOwner. Friends that are not players,
                    // not alive or not at Friends rank are skipped.
                    if (IsOwner(h))
                    {
                        return h;
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// 引数の所有者か
    /// </summary>
    /// <param name="own"></param>
    /// <returns></returns>
    public bool IsOwner(HumanData own)
    {
        // Ownership requires a living player with a friend entry at Friends rank.
        if (own != null && own.IsPlayer && own.IsLiving)
        {
            FriendInfo fInfo = FindFriend(own.ManId);
            if (fInfo.IsExist)
            {
                return fInfo.IsFriend;
            }
        }
        return false;
    }

    /// <summary>
    /// NPC思考システム
    /// </summary>
    /// <returns></returns>
    protected override bool npcSystemThink()
    {
        // 夜間待機.
        if (WorldData.SaveData.Today.IsNight)
        {
            // At night the Imu keeps sleeping if it already is. At the bed area it starts
            // sleeping; otherwise it moves toward the bed area.
            if (IsSleeping)
            {
                return true;
            }

            if (AreaNameExt.IsEqual(BedArea, NowArea))
            {
                return StartSleep();
            }
            return setActionData(BedArea);
        }

        // 主人に近づく.
        if (WorldData.SaveData.Today.IsAfternoon || WorldData.SaveData.Today.IsEvening)
        {
            HumanData own = GetOwner();
            if (own != null && own.IsLiving && !IsAlreadyTalk(own))
            {
                // The chance to approach the owner is 90% in the same area and 40% elsewhere. For
                // example, a random value of 57 % 100 = 57 passes only in the same area.
                int hit = own.NowArea == NowArea ? 90 : 40;
                if ((UnityUtility.Random() % 100 < hit) && StartTalkMove(own))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 装備可能アイテムかチェックする.
    /// </summary>
    /// <param name="what"></param>
    /// <returns></returns>
    public override bool TestItemFlag(MasterItem what)
    {
        // Items restricted to Baby, Child, Adult or Imu are allowed only when Imu is among their
        // flags. An Adult-only item is refused and an Adult|Imu item is accepted. Items with none
        // of these flags are always allowed.
        if (what.TestFlag(MasterItem.Flags.Baby | MasterItem.Flags.Child | MasterItem.Flags.Adult | MasterItem.Flags.Imu))
        {
            if (what.TestFlag(MasterItem.Flags.Imu))
            {
                return true;
            }
            return false;
        }
        return true;
    }

    /// <summary>
    /// 衣装データを取得する.
    /// </summary>
    public CostumeData Costume
    {
        get
        {
            // A missing costume is created lazily as CostumeData(0), meaning no costume item.
            if (costumeData == null)
            {
                costumeData = new CostumeData(0);
            }
            return costumeData;
        }
    }

    /// <summary>
    /// 衣装を装備する.
    /// </summary>
    /// <param name="itemId">アイテムID.</param>
    /// <returns></returns>
    public override bool SetCostume(uint itemId)
    {
        // Re-equipping the current costume returns false without replacing anything.
        if (costumeData == null || costumeData.Current != itemId)
        {
            if (TestEquipCostume(itemId))
            {
                changeFlag = true;
                costumeData = new CostumeData(itemId);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 装備可能な衣装かチェックする.
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    /// <returns>装備可能ならtrue.</returns>
    public bool TestEquipCostume(uint itemId)
    {
        // Item 0 stands for taking the costume off and is always allowed. Any other item must map
        // to a costume marked for Imu.
        if (itemId == 0)
        {
            return true;
        }
        MasterCostume mc = MasterCostume.CvtItem2Costume(itemId, true);
        if (mc != null && mc.IsImu)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 現在装備している衣装アイテムIDを取得する.
    /// </summary>
    public override uint CurrentCostumeItemId
    {
        get
        {
            return Costume.Current;
        }
    }

    /// <summary>
    /// 表示設定ステータス値に基づいた衣装IDを取得する.
    /// </summary>
    public override uint ViewCostumeId
    {
        get
        {
            return Costume.GetCostumeID(this, false);
        }
    }

    public override AccessoryData Accessory
    {
        get
        {
            if (accessoryData == null)
            {
                accessoryData = new AccessoryData();
            }
            return accessoryData;
        }
    }

    /// <summary>
    /// アクセサリーを装着する
    /// </summary>
    /// <param name="what"></param>
    /// <returns></returns>
    public bool SetAccessory(AccessoryType aType, uint what)
    {
        // The equip call is made first. Success is judged afterwards by reading the slot back, so
        // changeFlag is set only if the slot now holds the requested item.
        Accessory.SetEquip(aType, what);

        // ビュー中の場合はモデル側にも反映する.
        if (IsView)
        {
            ImuObject.ReloadAccessoryModel();
        }

        if (GetCurrentAccessory(aType) == what)
        {
            changeFlag = true;
            return true;
        }
        return false;
    }

    /// <summary>
    /// アクセサリーを装着する
    /// </summary>
    /// <param name="what"></param>
    /// <returns></returns>
    public bool SetAccessory(uint what)
    {
        MasterItem mi = Master.GetItemRecord(what);
        if (mi != null && mi.IsAccessory)
        {
            // The accessory type comes from the accessory record whose id is the item's
            // EffectValue. Unknown types are refused.
            MasterAccessory accessory = Master.GetAccessoryRecord((uint)mi.EffectValue);
            if (accessory != null && accessory.Type != AccessoryType.Unknown)
            {
                return SetAccessory(accessory.Type, what);
            }
        }
        return false;
    }

    /// <summary>
    /// アクセサリーを外す
    /// </summary>
    public override void RemoveAccessory(AccessoryType aType)
    {
        // Removing means equipping item 0 in that slot.
        SetAccessory(aType, 0);
    }

    /// <summary>
    /// 装着しているアクセサリーすべて外す
    /// </summary>
    public void RemoveAccessoryAll()
    {
        foreach (AccessoryType a in AccessoryTypeExt.Types)
        {
            RemoveAccessory(a);
        }
    }

    /// <summary>
    /// 装備しているアイテムのモデル名を取得する
    /// </summary>
    /// <returns></returns>
    public string AccessoryModelName(AccessoryType aType)
    {
        return Accessory.ModelName(aType);
    }

    /// <summary>
    /// アクセサリーを表示するかどうか
    /// </summary>
    /// <returns></returns>
    public override bool IsShowAccessory(AccessoryType aType)
    {
        return Costume.IsShowAccessory(this, aType);
    }

    /// <summary>
    /// SaveData.
    /// </summary>
    /// <returns>保存したらtrue.</returns>
    public override bool Save5792()
    {
        // Fields follow the base data in the order the loading constructor reads them back.
        if (base.Save5792())
        {
            SaveManager.Write(bodyColor);
            SaveManager.Write(homeArea);
            SaveManager.Write(name);
            SaveManager.Write(countFood);

            // CostumeData.
            SaveManager.Write(costumeData);

            // AccessoryData.
            SaveManager.Write(accessoryData);

            return true;
        }
        return false;
    }

    /// <summary>
    /// 読み込み.
    /// </summary>
    /// <returns></returns>
    public static ImuData LoadImu5792()
    {
        return new ImuData();
    }
}
