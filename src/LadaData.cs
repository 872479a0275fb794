/*
 * Holds the data for the Lada tribe, a ranch animal that can be fed, brushed and milked. Feeding
 * sets Hungry to limitHungry. DropPoo and Milking then lower it again, and Milking's result
 * depends on how high it still is. The AI goes to the shed when food is needed and feed lies in
 * the Lada house, and otherwise tries to drop poo. Only homeArea and name are saved after the base
 * data, in the order the loading constructor reads them.
 */
using UnityEngine;
using System;

[Serializable]
public class LadaData : AnimalData
{
    [NonSerialized]
    static int initCount = 0;

    private ushort homeArea;
    private string name;

    // 乳売却ラインナップ.
    private const uint lotteryMilkMiss = 1200;
    private const uint lotteryMilkHit = 1201;

    /// <summary>
    /// ラダ構築
    /// </summary>
    /// <param name="today"></param>
    /// <param name="home"></param>
    public LadaData(GameDate today, AreaName home)
        : base(today)
    {
        Tribe = TribeCode.Lada;
        homeArea = (ushort)home;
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
    protected LadaData()
        : base(TribeCode.Lada)
    {
        homeArea = SaveManager.ReadUShort();
        name = SaveManager.ReadString();
    }

    public uint LadaId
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

    public Lada LadaObject
    {
        get
        {
            return (Lada)ViewObject;
        }
    }

    public override string BaseName
    {
        get
        {
            return "Lada";
        }
    }

    public override string ModelName
    {
        get
        {
            return "lada";
        }
    }

    public override AnimalData.ScaleSize GetScaleSize
    {
        get
        {
            return AnimalData.ScaleSize.M;
        }
    }

    public override float ArrivedGoalDistance
    {
        get
        {
            return 0.6f;
        }
    }

    public override int ActionWaitMin
    {
        get
        {
            return 5;
        }
    }

    public override int ActionWaitMax
    {
        get
        {
            return 10;
        }
    }

    public override AreaName HomeArea
    {
        get
        {
            return (AreaName)homeArea;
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
    /// ラダに恋人を設定することはできません!.
    /// </summary>
    /// <param name="man"></param>
    /// <returns>常にfalseを返します.</returns>
    public override bool SetLover(HumanData man)
    {
        return false;
    }

    /// <summary>
    /// ラダに婚約を設定することはできません!.
    /// </summary>
    /// <param name="man"></param>
    /// <returns>常にfalseを返します.</returns>
    public override bool SetFiance(HumanData man)
    {
        return false;
    }

    /// <summary>
    /// ラダに結婚を設定することはできません!.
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
    /// 餌を食べる.
    /// </summary>
    /// <param name="what"></param>
    /// <returns></returns>
    public override bool EatItem(MasterItem what)
    {
        changeFlag = true;

        // Any fed item fills Hungry to its limit. The item itself is not checked, even for null.
        Hungry = limitHungry;

        actionData.SetFinish();

        // Happy Up.
        AddHappy(HappyData.Value(HappyData.Type.LadaFeed));

        return true;
    }

    /// <summary>
    /// 糞を落とす.
    /// </summary>
    /// <returns>true:糞を落とした.</returns>
    public override bool DropPoo()
    {
        // Only a fully fed Lada can drop poo, and the chance falls as Hungry drops below its
        // limit: 1 in 10 at the limit, 1 in 20 one below it (Random() % ((limit - hungry + 1) *
        // 10) must be 0).
        if (IsFullyFed && (UnityUtility.Random() % ((limitHungry - hungry + 1) * 10) == 0))
        {
            // Hungry is lowered to pooResetHungry before the drop, so the next drop needs more
            // feeding first.
            Hungry = pooResetHungry;

            GamePoint point;
            if (IsActive)
            {
                point = NowPoint;
            }
            else
            {
                // An inactive Lada has no current point, so the drop goes at a random point in its
                // current area.
                point = new GamePoint(NowArea);
                point.Random();
            }

            DropData.DropInfo di = WorldData.DropData.Drop(this, point, 961, DropData.Kind.Poo);

            // Inactive Ladas still create the drop in DropData, but only an active one adds it to
            // the area controller and returns true.
            if (IsActive && di != null)
            {
                AreaController.Instance.AddDropItem(di);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// ブラッシング実行.
    /// </summary>
    /// <param name="humanData">ブラッシングを実施する人.</param>
    /// <returns>true:ブラッシング実行.</returns>
    public bool Brushing(HumanData humanData)
    {
        // Only adults can brush. The brusher's fatigue is adjusted, the Lada's happiness rises and
        // the brusher's impression rises by 2.
        if (humanData.IsAdult)
        {
            // Human側Bonus.
            humanData.AddFatigue(FatigueData.Value(FatigueData.Type.Brushing));

            // Lada側Bonus.
            AddHappy(HappyData.Value(HappyData.Type.Brushing));

            // 信頼度アップ.
            AddImpression(humanData, 2);

            return true;
        }
        return false;
    }

    /// <summary>
    /// 搾乳をする.
    /// </summary>
    /// <returns>搾乳できなければ何も返しません.</returns>
    public ItemData Milking(HumanData man)
    {
        ItemData lotteryMilk = ItemData.None;
        // Milking works only at the ranch, and only for adults or for children wearing the farmer
        // costume. Anyone else gets ItemData.None with no side effects.
        if (IsMilkArea)
        {
            if (man.IsAdult || (man.IsChild && man.IsFarmerCostume))
            {
                // 疲労耗.
                man.AddFatigue(FatigueData.Value(FatigueData.Type.Milking));

                // 信頼や搾乳に成功したかどうか.
                int impression;
                // An adult in the farmer costume also gains a Milking job point and 20 impression.
                // Everyone else gains 1.
                if (man.IsAdult && man.IsFarmerCostume)
                {
                    man.AddJobPoint(JobPointData.Type.Milking);
                    impression = 20;
                }
                else
                {
                    impression = 1;
                }

                AddImpression(man, impression);
                // Hungry of 8 or more uses the hit lottery and 1 to 7 the miss lottery, and both
                // lower Hungry. At 0, Hungry is not lowered and only a random value of 95 or more
                // gives one item 900.
                if (Hungry >= 8)
                {
                    AddHappy(HappyData.Value(HappyData.Type.MilkingHigh));
                    DecHungry();
                    MasterItemLottery mll = Master.GetItemLotteryResult(LadaData.lotteryMilkHit);
                    if (mll != null)
                    {
                        lotteryMilk = new ItemData(mll.ItemId, mll.Num);
                    }
                }
                else if (Hungry >= 1)
                {
                    AddHappy(HappyData.Value(HappyData.Type.MilkingMiss));
                    DecHungry();
                    MasterItemLottery mll = Master.GetItemLotteryResult(LadaData.lotteryMilkMiss);
                    if (mll != null)
                    {
                        lotteryMilk = new ItemData(mll.ItemId, mll.Num);
                    }
                }
                else
                {
                    AddHappy(HappyData.Value(HappyData.Type.MilkingLow));
                    if (UnityUtility.RangeRandom(0, 100) >= 95)
                    {
                        lotteryMilk = new ItemData(900, 1);
                    }
                }

                // The milk achievement is counted for the player even when no milk comes out.
                if (man.IsPlayer)
                {
                    WorldData.Achievement.UpdateCount(AchievementData.Condition.Milk);
                }

                // Any milk produced is added to the milker's bag and also returned.
                if (lotteryMilk.IsExist)
                {
                    man.AddItem(lotteryMilk);
                }
            }
        }
        return lotteryMilk;
    }

    /// <summary>
    /// 現在位置が搾乳エリアか.
    /// </summary>
    public bool IsMilkArea
    {
        get
        {
            return IsArrivedRanch;
        }
    }

    /// <summary>
    /// 餌が必要か判定する.
    /// </summary>
    private bool isNeedFood
    {
        get
        {
            // 午前と夜間はHungry.
            if (WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsNight)
            {
                return IsHungry;
            }

            return IsTalkHungry;
        }
    }

    /// <summary>
    /// NPC思考システム
    /// </summary>
    /// <returns></returns>
    protected override bool npcSystemThink()
    {
        if (isNeedFood)
        {
            // 餌のある場所.
            var ml = WorldData.DropData.FindFeeds(AreaData.LadaHouse);
            // Without feed in the Lada house, or if the shed move fails, the hungry Lada does
            // nothing and returns false.
            if (ml != null && ml.Count > 0)
            {
                if (StartShed())
                {
                    return true;
                }
            }
        }
        else
        {
            // A Lada that does not need food spends its turn trying to drop poo and returns that
            // result.
            return DropPoo();
        }

        return false;
    }

    /// <summary>
    /// SaveData.
    /// </summary>
    /// <returns>保存したらtrue.</returns>
    public override bool Save5792()
    {
        if (base.Save5792())
        {
            // Writes after the base data in the order the loading constructor reads: homeArea,
            // then name.
            SaveManager.Write(homeArea);
            SaveManager.Write(name);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 読み込み.
    /// </summary>
    /// <returns></returns>
    public static LadaData LoadLada5792()
    {
        return new LadaData();
    }
}
