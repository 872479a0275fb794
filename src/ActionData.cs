/*
 * Holds one character's current action and moves it forward. The state is a byte action code, a
 * byte result state, a target area and a talk partner id; these four are the only fields Save5792
 * writes, and the protected constructor reads them back in the same order. The public constructors
 * choose the action, and the first one also runs that action's init handler through initAction.
 * UpdateNPC advances a character by one step and hands characters that are not active to
 * HideMoverArea. Both move the character toward its goal through adjoining areas; on arrival they
 * call callMove, which runs the per-action move handler and marks the action Finish when that
 * handler returns false. A finished action then leads either to a timed Pause or to
 * InitialyzeActionNPC, while the talk, date and event-time helpers decide who may skip that pause.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class ActionData
{
    /// <summary>
    /// ResultCode packed into one byte so it saves compactly; every ResultCode value (0 to 5) fits.
    /// It is read through Result and written through setResult, and IsFinished, IsWorkingMotion and
    /// the pause branch of UpdateNPC all depend on it.
    /// </summary>
    private byte result; // ResultCode
    /// <summary>
    /// Not saved, so it is None after a load until the Action setter runs again. It holds the most
    /// recent non-None action: the Action setter keeps it up to date, and only ClrOldAction puts it
    /// back to None.
    /// </summary>
    [NonSerialized]
    private ActionCode oldActionCode;
    /// <summary>
    /// ActionCode packed into one byte; the highest code is 68, so every code fits. Writes through
    /// the Action property also update oldActionCode, but the loading constructor writes this byte
    /// directly.
    /// </summary>
    private byte action; // ActionCode
    /// <summary>
    /// AreaName stored as a ushort; setTargetArea casts the area, so area values must stay within 0
    /// to 65535. The TargetArea getter can overwrite it with the talk partner's area, and
    /// testTalkCancel assigns it directly.
    /// </summary>
    private ushort targetArea; // AreaName
    /// <summary>
    /// Animal id of the talk partner, where 0 means nobody. It only counts while Action is Talk:
    /// the TalkWho getter returns 0 for every other action even if this still holds an id.
    /// </summary>
    private uint talkWho;
    [NonSerialized]
    private AnimalData talkTargetCache;
    [NonSerialized]
    private int pcWaitCount;
    [NonSerialized]
    private DateTime pauseTimer;
    [NonSerialized]
    private static BattleData pcBattle = null;
    [NonSerialized]
    private static List<Vector3> listFeedPos = null;
    [NonSerialized]
    private static ParliamentaryData.Policy[] tblGunner = new ParliamentaryData.Policy[]
    {
        ParliamentaryData.Policy.Gunner1,
        ParliamentaryData.Policy.Gunner2,
        ParliamentaryData.Policy.Gunner3,
        ParliamentaryData.Policy.Gunner4,
    };
    [NonSerialized]
    private static List<AreaName> farmslist = new List<AreaName>()
    {
        AreaName.area_farm1,
        AreaName.area_farm2,
        AreaName.area_farm3,
        AreaName.area_farm4,
        AreaName.area_farm5,
        AreaName.area_farm6,
        AreaName.area_farm7,
        AreaName.area_farm8,
    };
    [NonSerialized]
    private static List<Vector3> listBazaarPos = null;
    //-------------------
    public ActionData(ActionCode act, AnimalData mob, AreaName def = AreaName.unknown)
    {
        setResult(ResultCode.None);

        if (act == ActionCode.Talk)
        {
            act = ActionCode.None;
        }

        Action = act;
        setTargetArea(def);
        talkWho = 0u;
        talkTargetCache = null;
        pcWaitCount = 0;

        // initAction runs only after Action, target area and talk fields hold their final values,
        // so the per-action init handler sees the finished setup.
        initAction(mob);

        if (mob.IsStoppedWalk)
        {
            mob.ResumeWalk();
        }
        
        mob.RemainGoal = mob.RemainGoal.ResetTimer();

        // Example: def = AreaName.unknown skips this test whenever IsEnable rejects it, leaving
        // Result None.
        if (((AreaName)targetArea).IsEnable() && mob.NowArea.IsEqual((AreaName)targetArea))
        {
            setResult(ResultCode.Moving);
        }
    }
    /// <summary>
    /// Talk constructor. When mob can speak, the action aims at mob's current area, and mob becomes
    /// both the partner id and the cached partner, so TalkTarget needs no lookup. A null mob, or
    /// one that cannot speak, takes the cleared path with Action None and an unknown area. No init
    /// handler is run here.
    /// </summary>
    public ActionData(AnimalData mob)
    {
        if (mob != null && mob.IsPossibleSpeak)
        {
            setTargetArea(mob.NowArea);
            setResult(ResultCode.None);
            Action = ActionCode.Talk;
            talkWho = mob.AnimalId;
            talkTargetCache = mob;
            pcWaitCount = 0;
        }
        else
        {
            setResult(ResultCode.None);
            Action = ActionCode.None;
            setTargetArea(AreaName.unknown);
            talkWho = 0u;
            pcWaitCount = 0;
            talkTargetCache = null;
        }
    }
    /// <summary>
    /// Free-wander action toward goal. It runs no init handler and clears the talk fields.
    /// </summary>
    public ActionData(AreaName goal)
    {
        setResult(ResultCode.None);
        Action = ActionCode.FreeRandom;
        talkWho = 0u;
        talkTargetCache = null;
        setTargetArea(goal);
        pcWaitCount = 0;
    }
    /// <summary>
    /// Sets act and goal as given, without initAction and without the Talk downgrade. Passing Talk
    /// here leaves Action as Talk with talkWho 0, so TalkWho reports 0 and TalkTarget returns null.
    /// </summary>
    public ActionData(ActionCode act, AreaName goal)
    {
        setResult(ResultCode.None);
        Action = act;
        setTargetArea(goal);
        talkWho = 0u;
        talkTargetCache = null;
        pcWaitCount = 0;
    }
    /// <summary>
    /// Loading constructor. It reads result, action, targetArea and talkWho in exactly the order
    /// Save5792 writes them; changing the order on one side only shifts every later value in the
    /// stream. The fields are assigned directly, bypassing the setters, so oldActionCode stays None
    /// and the NonSerialized fields keep their defaults.
    /// </summary>
    protected ActionData()
    {
        result = SaveManager.ReadByte(false);
        action = SaveManager.ReadByte(false);
        targetArea = SaveManager.ReadUShort();
        talkWho = SaveManager.ReadUInt();
    }
    //-------------------
    public ResultCode Result
    {
        // Casts the stored byte back; any byte written by setResult or the loader is shown as the
        // matching ResultCode.
        get { return (ResultCode)result; }
    }
    private void setResult(ResultCode code)
    {
        result = (byte)code;
    }
    //-------------------
    private void initAction(AnimalData mob)
    {
        switch (Action)
        {
            case ActionCode.None: initActionNone(mob); break;
            case ActionCode.Clear: initActionClear(mob); break;
            case ActionCode.PickupItem: initActionPickupItem(mob); break;
            case ActionCode.Fishing: initActionFishing(mob); break;
            case ActionCode.Talk: initActionTalk(mob); break;
            case ActionCode.DateChase: initActionDateChase(mob); break;
            case ActionCode.DateLead: initActionDateLead(mob); break;
            case ActionCode.FreeRandom: initActionFreeRandom(mob); break;
            case ActionCode.PickFree: initActionPickFree(mob); break;
            case ActionCode.Shearing: initActionShearing(mob); break;
            case ActionCode.Mine: initActionMine(mob); break;
            case ActionCode.Herb: initActionHerb(mob); break;
            case ActionCode.Wheat: initActionWheat(mob); break;
            case ActionCode.Vegetable: initActionVegetable(mob); break;
            case ActionCode.Garden: initActionGarden(mob); break;
            case ActionCode.Shed: initActionShed(mob); break;
            case ActionCode.Fodder: initActionFodder(mob); break;
            case ActionCode.MakeCheese: initActionMakeCheese(mob); break;
            case ActionCode.MatureCheese: initActionMatureCheese(mob); break;
            case ActionCode.Loom: initActionLoom(mob); break;
            case ActionCode.StockBold: initActionStockBold(mob); break;
            case ActionCode.MakeCraft: initActionMakeCraft(mob); break;
            case ActionCode.StockCraft: initActionStockCraft(mob); break;
            case ActionCode.MakeMedicine: initActionMakeMedicine(mob); break;
            case ActionCode.StockMedicine: initActionStockMedicine(mob); break;
            case ActionCode.MakePerfume: initActionMakePerfume(mob); break;
            case ActionCode.ExtractPerfume: initActionExtractPerfume(mob); break;
            case ActionCode.Flower: initActionFlower(mob); break;
            case ActionCode.Tropical: initActionTropical(mob); break;
            case ActionCode.Fruit: initActionFruit(mob); break;
            case ActionCode.Kitchen: initActionKitchen(mob); break;
            case ActionCode.Pub: initActionPub(mob); break;
            case ActionCode.ShopWeapon: initActionShopWeapon(mob); break;
            case ActionCode.ShopOther: initActionShopOther(mob); break;
            case ActionCode.ShopFood: initActionShopFood(mob); break;
            case ActionCode.ShopGift: initActionShopGift(mob); break;
            case ActionCode.ShopImport: initActionShopImport(mob); break;
            case ActionCode.ReceiptK: initActionReceiptK(mob); break;
            case ActionCode.ReceiptG: initActionReceiptG(mob); break;
            case ActionCode.LeaderBox: initActionLeaderBox(mob); break;
            case ActionCode.GunnerBox: initActionGunnerBox(mob); break;
            case ActionCode.Granary: initActionGranary(mob); break;
            case ActionCode.Brushing: initActionBrushing(mob); break;
            case ActionCode.Milking: initActionMilking(mob); break;
            case ActionCode.Atrium: initActionAtrium(mob); break;
            case ActionCode.SitDown: initActionSitDown(mob); break;
            case ActionCode.Sleep: initActionSleep(mob); break;
            case ActionCode.ItemGet: initActionItemGet(mob); break;
            case ActionCode.NormalDelivery: initActionNormalDelivery(mob); break;
            case ActionCode.CleanPoo: initActionCleanPoo(mob); break;
            case ActionCode.Basket: initActionBasket(mob); break;
            case ActionCode.StockApple: initActionStockApple(mob); break;
            case ActionCode.FarmTable: initActionFarmTable(mob); break;
            case ActionCode.PutFoodHome: initActionPutFoodHome(mob); break;
            case ActionCode.PutFoodTavern: initActionPutFoodTavern(mob); break;
            case ActionCode.EatFoodTable: initActionEatFoodTable(mob); break;
            case ActionCode.Bathing: initActionBathing(mob); break;
            case ActionCode.BuyFoodBazaar: initActionBuyFoodBazaar(mob); break;
            case ActionCode.BuyItemBazaar: initActionBuyItemBazaar(mob); break;
            case ActionCode.EatLunch: initActionEatLunch(mob); break;
            case ActionCode.HugBaby: initActionHugBaby(mob); break;
            case ActionCode.StarFlower: initActionStarFlower(mob); break;
            case ActionCode.SaleBazaar: initActionSaleBazaar(mob); break;
            case ActionCode.GambleGibble: initActionGambleGibble(mob); break;
            case ActionCode.PutItem: initActionPutItem(mob); break;
            case ActionCode.Smith: initActionSmith(mob); break;
            case ActionCode.Interior: initActionInterior(mob); break;
        }
    }
    /// <summary>
    /// Runs the move handler that matches Action and returns its result. It returns false for
    /// StandUp, GetUp and any unlisted code, and callMove treats that false as the end of the
    /// action.
    /// </summary>
    private bool moveAction(AnimalData mob)
    {
        switch (Action)
        {
            case ActionCode.None: return moveActionNone(mob);
            case ActionCode.Clear: return moveActionClear(mob);
            case ActionCode.PickupItem: return moveActionPickupItem(mob);
            case ActionCode.Fishing: return moveActionFishing(mob);
            case ActionCode.Talk: return moveActionTalk(mob);
            case ActionCode.DateChase: return moveActionDateChase(mob);
            case ActionCode.DateLead: return moveActionDateLead(mob);
            case ActionCode.FreeRandom: return moveActionFreeRandom(mob);
            case ActionCode.PickFree: return moveActionPickFree(mob);
            case ActionCode.Shearing: return moveActionShearing(mob);
            case ActionCode.Mine: return moveActionMine(mob);
            case ActionCode.Herb: return moveActionHerb(mob);
            case ActionCode.Wheat: return moveActionWheat(mob);
            case ActionCode.Vegetable: return moveActionVegetable(mob);
            case ActionCode.Garden: return moveActionGarden(mob);
            case ActionCode.Shed: return moveActionShed(mob);
            case ActionCode.Fodder: return moveActionFodder(mob);
            case ActionCode.MakeCheese: return moveActionMakeCheese(mob);
            case ActionCode.MatureCheese: return moveActionMatureCheese(mob);
            case ActionCode.Loom: return moveActionLoom(mob);
            case ActionCode.StockBold: return moveActionStockBold(mob);
            case ActionCode.MakeCraft: return moveActionMakeCraft(mob);
            case ActionCode.StockCraft: return moveActionStockCraft(mob);
            case ActionCode.MakeMedicine: return moveActionMakeMedicine(mob);
            case ActionCode.StockMedicine: return moveActionStockMedicine(mob);
            case ActionCode.MakePerfume: return moveActionMakePerfume(mob);
            case ActionCode.ExtractPerfume: return moveActionExtractPerfume(mob);
            case ActionCode.Flower: return moveActionFlower(mob);
            case ActionCode.Tropical: return moveActionTropical(mob);
            case ActionCode.Fruit: return moveActionFruit(mob);
            case ActionCode.Kitchen: return moveActionKitchen(mob);
            case ActionCode.Pub: return moveActionPub(mob);
            case ActionCode.ShopWeapon: return moveActionShopWeapon(mob);
            case ActionCode.ShopOther: return moveActionShopOther(mob);
            case ActionCode.ShopFood: return moveActionShopFood(mob);
            case ActionCode.ShopGift: return moveActionShopGift(mob);
            case ActionCode.ShopImport: return moveActionShopImport(mob);
            case ActionCode.ReceiptK: return moveActionReceiptK(mob);
            case ActionCode.ReceiptG: return moveActionReceiptG(mob);
            case ActionCode.LeaderBox: return moveActionLeaderBox(mob);
            case ActionCode.GunnerBox: return moveActionGunnerBox(mob);
            case ActionCode.Granary: return moveActionGranary(mob);
            case ActionCode.Brushing: return moveActionBrushing(mob);
            case ActionCode.Milking: return moveActionMilking(mob);
            case ActionCode.Atrium: return moveActionAtrium(mob);
            case ActionCode.SitDown: return moveActionSitDown(mob);
            case ActionCode.Sleep: return moveActionSleep(mob);
            case ActionCode.ItemGet: return moveActionItemGet(mob);
            case ActionCode.NormalDelivery: return moveActionNormalDelivery(mob);
            case ActionCode.CleanPoo: return moveActionCleanPoo(mob);
            case ActionCode.Basket: return moveActionBasket(mob);
            case ActionCode.StockApple: return moveActionStockApple(mob);
            case ActionCode.FarmTable: return moveActionFarmTable(mob);
            case ActionCode.PutFoodHome: return moveActionPutFoodHome(mob);
            case ActionCode.PutFoodTavern: return moveActionPutFoodTavern(mob);
            case ActionCode.EatFoodTable: return moveActionEatFoodTable(mob);
            case ActionCode.Bathing: return moveActionBathing(mob);
            case ActionCode.BuyFoodBazaar: return moveActionBuyFoodBazaar(mob);
            case ActionCode.BuyItemBazaar: return moveActionBuyItemBazaar(mob);
            case ActionCode.EatLunch: return moveActionEatLunch(mob);
            case ActionCode.HugBaby: return moveActionHugBaby(mob);
            case ActionCode.StarFlower: return moveActionStarFlower(mob);
            case ActionCode.SaleBazaar: return moveActionSaleBazaar(mob);
            case ActionCode.GambleGibble: return moveActionGambleGibble(mob);
            case ActionCode.PutItem: return moveActionPutItem(mob);
            case ActionCode.Smith: return moveActionSmith(mob);
            case ActionCode.Interior: return moveActionInterior(mob);
        }
        return false;
    }
    /// <summary>
    /// Makes sure the target area is one of the given areas and reports success. The current target
    /// is kept when it is already in the list. Otherwise the mob's current area is used when
    /// listed, and failing that a random area from AreaData.LotteryRandomArea. A null mob, or a
    /// lottery with no enabled area, returns false and leaves targetArea unchanged.
    /// </summary>
    private bool pickupTargetArea(AreaName[] areas, AnimalData mob)
    {
        if (mob != null)
        {
            // Reading TargetArea can first rewrite targetArea to the talk partner's current area,
            // so a Talk action is tested against where the partner is now.
            AreaName targetAreaName = TargetArea;
            if (AreaData.IsContainsArea(areas, targetAreaName))
            {
                // 目標エリア内
                return true;
            }
            if (AreaData.IsContainsArea(areas, mob.NowArea))
            {
                // 現在エリア内
                setTargetArea(mob.NowArea);
                return true;
            }
            // 抽選エリア
            AreaName rndArea = AreaData.LotteryRandomArea(areas);
            if (rndArea.IsEnable())
            {
                setTargetArea(rndArea);
                return true;
            }
        }
        return false;
    }
    // ----------------
    public ActionCode OldActionCode
    {
        get
        {
            return oldActionCode;
        }
    }
    public void ClrOldAction()
    {
        oldActionCode = ActionCode.None;
    }
    /// <summary>
    /// The setter leaves oldActionCode holding the new value when that value is not None, and the
    /// previous action otherwise. Example: Fishing set to None gives oldActionCode Fishing; None
    /// set to Mine gives Mine.
    /// </summary>
    public ActionCode Action
    {
        get { return (ActionCode)action; }
        set
        {
            if(Action != ActionCode.None)
            {
                oldActionCode = Action;
            }
            oldActionCode = Action;

            action = (byte)value;

            if (value != ActionCode.None)
            {
                oldActionCode = value;
            }

        }
    }
    /// <summary>
    /// Pause counts as finished alongside Finish, so HideMoverArea sends a paused character
    /// straight to InitialyzeActionNPC.
    /// </summary>
    public bool IsFinished
    {
        get
        {
            return Result == ResultCode.Finish || Result == ResultCode.Pause ? true : false;
        }
    }
    /// <summary>
    /// True only for ActionCode.None; the constructors produce this when Talk is given to the first
    /// constructor or when the talk target cannot speak.
    /// </summary>
    public bool IsUnknown
    {
        get
        {
            return Action == ActionCode.None ? true : false;
        }
    }
    public bool IsWorkingMotion
    {
        get
        {
            return Result == ResultCode.Motion ? true : false;
        }
    }
    /// <summary>
    /// Only the low 16 bits survive the ushort cast, which is why area values must stay within
    /// range.
    /// </summary>
    private void setTargetArea(AreaName area)
    {
        targetArea = (ushort)area;
    }
    /// <summary>
    /// This getter has a side effect: while a living talk partner is resolved, targetArea is
    /// overwritten with the partner's NowArea on every read. The target therefore follows the
    /// partner from area to area.
    /// </summary>
    public AreaName TargetArea
    {
        get
        {
            AnimalData talk = TalkTarget;
            if (talk != null)
            {
                setTargetArea(talk.NowArea);
            }
            return (AreaName)targetArea;
        }
    }
    /// <summary>
    /// The getter hides the id for any action other than Talk. The setter switches Action to Talk
    /// for a nonzero id, or from Talk to None for 0, and it always drops the cached partner.
    /// Example: TalkWho = 0 during Talk gives Action None, and oldActionCode then holds Talk.
    /// </summary>
    public uint TalkWho
    {
        get
        {
            return Action == ActionCode.Talk ? talkWho : 0u;
        }
        set
        {
            if(value != 0u)
            {
                Action = ActionCode.Talk;
            }
            else if(Action == ActionCode.Talk)
            {
                Action = ActionCode.None;
            }
            
            talkWho = value;
            talkTargetCache = null;
        }
    }
    /// <summary>
    /// Looks the partner up lazily with WorldData.FindAnimal and caches the result. A dead partner
    /// makes this return null while its cache entry is kept. Every action other than Talk returns
    /// null, even when talkWho is nonzero.
    /// </summary>
    public AnimalData TalkTarget
    {
        get
        {
            if (Action == ActionCode.Talk)
            {
                if (talkTargetCache == null && talkWho != 0u)
                {
                    talkTargetCache = WorldData.FindAnimal(talkWho);
                }
                if (talkTargetCache != null && talkTargetCache.IsLiving == false)
                {
                    return null;
                }
                return talkTargetCache;
            }
            return null;
        }
    }
    /// <summary>
    /// The deadline uses the game's clock from GameSystem, not wall time. Example: second = 30 at
    /// game time 10:00:00 gives a pause until 10:00:30.
    /// </summary>
    public void SetPauseTimer(int second)
    {
        TimeSpan t = new TimeSpan(0, 0, second);
        pauseTimer = GameSystem.Instance.GetNowDateTime + t;
    }
    /// <summary>
    /// True while the game clock is strictly before the deadline, so the pause ends at the exact
    /// deadline instant.
    /// </summary>
    public bool IsPauseTimer
    {
        get
        {
            DateTime now = GameSystem.Instance.GetNowDateTime;
            DateTime goal = pauseTimer;
            if (now < goal)
            {
                return true;
            }
            return false;
        }
    }
    public void SetFinish()
    {
        setResult(ResultCode.Finish);
    }
    public void SetWorkingMotion()
    {
        setResult(ResultCode.Motion);
    }
    //-------------------
    private static GameObject[] getFieldObjects(WorldData.Tag tag)
    {
        AreaController contall = AreaController.Instance;
        if (contall != null)
        {
            return contall.GetFieldObjects(tag);
        }
        return null;
    }
    /// <summary>
    /// Appends the field objects carrying tag to list and returns true when at least one was added.
    /// A null list, or no matching objects, adds nothing and returns false.
    /// </summary>
    private static bool setPurposeObjectsWithTag(WorldData.Tag tag, List<GameObject> list)
    {
        if (list != null)
        {
            GameObject[] objs = getFieldObjects(tag);
            if (objs != null && objs.Length > 0)
            {
                list.AddRange(objs);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Builds the pool of objects a character may walk to. Babies get only beds and return early,
    /// so they never reach the entrance fallback and may get an empty list. Humans add chairs, the
    /// map, the seven boards, the farm plate, tournament, league and register objects. Humans and
    /// stewards both add bookshelves, while stewards also add the tavern kitchen, counter and
    /// cabinet. Every non-baby adds Purpose-tagged objects.
    /// </summary>
    private static List<GameObject> getPurposeObjects(AnimalData mob)
    {
        List<GameObject> list = new List<GameObject>();

        if (mob.IsHuman)
        {
            if (mob.GetHuman.IsBaby)
            {
                // 赤ちゃんは寝る前提
                setPurposeObjectsWithTag(WorldData.Tag.Bed, list);
                return list;
            }
            setPurposeObjectsWithTag(WorldData.Tag.Chair, list);
            setPurposeObjectsWithTag(WorldData.Tag.Map, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board1, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board2, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board3, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board4, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board5, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board6, list);
            setPurposeObjectsWithTag(WorldData.Tag.Board7, list);
            setPurposeObjectsWithTag(WorldData.Tag.FarmPlate, list);
            setPurposeObjectsWithTag(WorldData.Tag.Tournament1, list);
            setPurposeObjectsWithTag(WorldData.Tag.Tournament2, list);
            setPurposeObjectsWithTag(WorldData.Tag.League, list);
            setPurposeObjectsWithTag(WorldData.Tag.Register, list);
        }
        if (mob.IsHuman || mob.IsSteward)
        {
            setPurposeObjectsWithTag(WorldData.Tag.BookShelf, list);
        }
        if (mob.IsSteward)
        {
            setPurposeObjectsWithTag(WorldData.Tag.TavernKitchen, list);
            setPurposeObjectsWithTag(WorldData.Tag.Counter, list);
            setPurposeObjectsWithTag(WorldData.Tag.Cabinet, list);
        }

        setPurposeObjectsWithTag(WorldData.Tag.Purpose, list);

        #region 向かうゾーンが無いエリアで帰りたくなった時用

        // Only when nothing at all was found are the area's entrances used. This gives a character
        // somewhere to head in an area that has no zones to visit.
        if(list.Count == 0)
        {
            // 出入口
            GameObject[] objs = WorldData.FindEntranceObjects();
            if (objs != null && objs.Length > 0)
            {
                list.AddRange(objs);
            }
        }

        #endregion

        return list;
    }
    private static GameObject getPurposeObject(AnimalData mob)
    {
        List<GameObject> list = getPurposeObjects(mob);
        if (list != null && list.Count > 0)
        {
            // RangeRandom's result is used as an index, so for this to work it must stay below
            // list.Count.
            return list[UnityUtility.RangeRandom(0, list.Count)];
        }
        return null;
    }
    /// <summary>
    /// Each axis is drawn from 0 to size and then shifted by -extents, giving -extents to +extents.
    /// Example: size.x 10 gives x from -5 to 5. The bounds' center is not added.
    /// </summary>
    private static Vector3 randomPoint(Bounds bnd)
    {
        return new Vector3(UnityEngine.Random.Range(0.0f, bnd.size.x) - bnd.extents.x,
            UnityEngine.Random.Range(0.0f, bnd.size.y) - bnd.extents.y,
            UnityEngine.Random.Range(0.0f, bnd.size.z) - bnd.extents.z);
    }
    /// <summary>
    /// Returns a reachable NavMesh point for mob, with Vector3.zero meaning failure. It first tries
    /// around a random purpose object, within radius 50. If that fails and the agent is enabled, it
    /// tries around a random point from the current area bounds. Entrance areas and a null mob go
    /// straight to the zero result.
    /// </summary>
    public static Vector3 GetRandomNavMesh(AnimalData mob, float diffusion = 0f)
    {
        if (mob != null && !AreaData.IsEntranceArea(mob.NowArea))
        {
            GameObject purposeObj = getPurposeObject(mob);
            if (purposeObj != null && Animal.RandomPoint(purposeObj.transform.position, 50f, out Vector3 rndPurpose, diffusion))
            {
                return rndPurpose;
            }
            // The bounds fallback only runs with an enabled NavMeshAgent; without one the method
            // returns zero.
            UnityEngine.AI.NavMeshAgent agent = mob.ViewObject.Agent;
            if (agent != null && agent.enabled)
            {
                Vector3 rnd = randomPoint(WorldData.CurrentAreaBounds);
                if (Animal.RandomPoint(rnd, 50f, out Vector3 hit, diffusion))
                {
                    return hit;
                }
            }
        }
        return Vector3.zero;
    }
    /// <summary>
    /// Non-humans never lead a date; GetHuman returning null gives false.
    /// </summary>
    private bool isDateLeader(AnimalData mob)
    {
        HumanData man = mob.GetHuman;
        if (man != null)
        {
            return man.IsDateLeader;
        }
        return false;
    }

    /// <summary>
    /// Runs one step of keeping a date couple together; every path returns true. With no active
    /// partner, or a partner that is no longer chasing, the lead is ended, passing the partner's id
    /// when there is one. When the two are in different areas, a partner who is not visible and not
    /// the player is moved into the leader's area, while a visible or player partner is left to
    /// catch up by walking.
    /// </summary>
    private bool updateDateLeader(HumanData leader)
    {
        HumanData you = leader.GetActiveCouple;
        if (you == null)
        {
            leader.EndDateMarkLeader(0u);
        }
        else if (!you.IsDateChaser)
        {
            leader.EndDateMarkLeader(you.ManId);
        }
        else if (leader.NowArea != you.NowArea)
        {
            if (you.IsView || you.IsPlayer)
            {
                // 自然に合流するのを待つ
            }
            else
            {
                you.NowArea = leader.NowArea;
            }
        }
        else
        {
            // A true RecoverDateLead ends this step early and skips the talk logic below.
            if (leader.RecoverDateLead())
            {
                // 待たせた分の回収モード
                return true;
            }

            // When the player is one of the couple, a talk panel is opened only if both are
            // visible and the leader has reached its goal; every other case waits this step.
            if (!WorldData.IsSkipping && (leader.IsPlayer || you.IsPlayer))
            {
                if (leader.IsView && you.IsView)
                {
                    if (!leader.ViewObject.IsArrivedGoal())
                    {
                        // はぐれてるよ
                        return true;
                    }
                    AreaRoot root = AbstractRoot.Find().GetComponent<AreaRoot>();
                    if (root != null)
                    {
                        // パネル呼び出す
                        root.AddTalkPanel(leader, you);
                    }
                }
                else
                {
                    // 呼び止め
                    return true;
                }
                return true;
            }
            // For visible couples not involving the player, the silent talk at the end only
            // happens once the leader has arrived and the two are at most 1.2 apart. A leader who
            // is visible with an unseen partner keeps waiting.
            if (!WorldData.IsSkipping && leader.IsView)
            {
                if (you.IsView)
                {
                    if (!leader.ViewObject.IsArrivedGoal())
                    {
                        // 到着待ち
                        return true;
                    }
                    float dis = Vector3.Distance(leader.PointV3, you.PointV3);
                    if (dis > 1.2f)
                    {
                        // 呼び止め
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            // Reached while skipping time, or when the leader is not visible: the talk is resolved
            // at once without any on-screen panel.
            TalkData.SilentMode(leader, you);
        }
        return true;
    }

    /// <summary>
    /// True when the character has a date today, except early in the morning. During Morning, koku
    /// before Third returns false; from Third onward, and in every later hour, it returns true.
    /// </summary>
    private static bool datePreference(HumanData man)
    {
        if (man.TodayDate != null)
        {
            if (WorldData.SaveData.Today.ValueHour == GameDate.Hour.Morning && WorldData.SaveData.Today.ValueKoku < GameDate.Koku.Third)
            {
                return false;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// True only when the player is in battle, the enemy is in battle, and the enemy is a living
    /// member of the player's battle. The player's battle is scanned once and cached in pcBattle.
    /// </summary>
    private static bool testVsPlayer(AnimalData enemy)
    {
        if (WorldData.PlayerData.IsBattle)
        {
            if (enemy.IsBattle)
            {
                if (pcBattle == null)
                {
                    // A failed scan leaves pcBattle null, so it is scanned again on the next call.
                    pcBattle = WorldData.ScanBattleByAnimalID(HumanData.PlayerId);
                }
                if (pcBattle != null)
                {
                    foreach (BattleMember mem in pcBattle.Members)
                    {
                        AnimalData mob = mem.Data;
                        if (mob.IsLiving)
                        {
                            if (mob.AnimalId == enemy.AnimalId)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Dropping the cache here makes sure a later battle is not matched against stale
            // members.
            pcBattle = null;
        }
        return false;
    }
    /// <summary>
    /// Same as the hour and koku overload, but only on the given day number; any other day returns
    /// false.
    /// </summary>
    private static bool testFuture(int day, GameDate.Hour hour, GameDate.Koku koku)
    {
        if (WorldData.SaveData.Today.ValueDay == day)
        {
            return testFuture(hour, koku);
        }
        return false;
    }
    /// <summary>
    /// True only shortly before the given hour and koku, never at or after them. Within the same
    /// hour, any earlier koku counts. For a target of koku First, the previous hour counts too once
    /// it has reached koku Fourth or later. Example: a target of Afternoon First is true at Morning
    /// Fourth and false at Afternoon First.
    /// </summary>
    private static bool testFuture(GameDate.Hour hour, GameDate.Koku koku)
    {
        GameDate.Hour th = WorldData.SaveData.Today.ValueHour;
        if (hour < th)
        {
            return false;
        }
        GameDate.Koku tk = WorldData.SaveData.Today.ValueKoku;
        if (th == hour && tk < koku)
        {
            return true;
        }
        // The test th + 1 == hour relies on Hour values being consecutive, so the hour right after
        // th is th + 1.
        if (koku == GameDate.Koku.First && th + 1 == hour && tk >= GameDate.Koku.Fourth)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Reports whether the character is due at a scheduled event soon, using testFuture windows.
    /// The events covered are funerals, births, first-day events, closure days, the busy and
    /// pre-coronation period, weddings, lessons, leader deliberations, miko duties, the gunner
    /// meeting, the leader election, and a fight today. The first matching rule returns true.
    /// </summary>
    private static bool IsReadyEventTime(HumanData man)
    {
        int day = WorldData.SaveData.Today.ValueDay;

        #region 葬儀

        // A death is expected tomorrow: the deceased's own household and the priests are due
        // before Night First.
        if (WorldData.SaveData.TomorrowDead != null && testFuture(GameDate.Hour.Night, GameDate.Koku.First))
        {
            if (WorldData.SaveData.TomorrowDead.Who == man.ManId || WorldData.Companys.Temples.IsPriest(man.ManId))
            {
                return true;
            }
        }
        // A death happened today: only priests are due, shortly before Morning Second.
        if (WorldData.SaveData.TodayDead != null && testFuture(GameDate.Hour.Morning, GameDate.Koku.Second) && WorldData.Companys.Temples.IsPriest(man.ManId))
        {
            return true;
        }

        #endregion
        #region 出産

        // A birth happened today: parents with a baby and the miko are due shortly before Night
        // First.
        if (WorldData.SaveData.TodayBorn != null && testFuture(GameDate.Hour.Night, GameDate.Koku.First))
        {
            if (man.IsHaveBaby || WorldData.Companys.Temples.IsMiko(man.ManId))
            {
                return true;
            }
        }

        #endregion
        #region 初日のイベント

        // Only on day 0: students and priests are due before Evening First, and the king before
        // Afternoon First.
        if (day == 0)
        {
            if (testFuture(day, GameDate.Hour.Evening, GameDate.Koku.First))
            {
                if (man.IsStudent || WorldData.Companys.Temples.IsPriest(man.ManId))
                {
                    return true;
                }
            }
            if (testFuture(day, GameDate.Hour.Afternoon, GameDate.Koku.First) && man.IsKing)
            {
                return true;
            }
        }

        #endregion
        #region 休業イベント

        // Days 1 and 28 before Afternoon First: the Knight, Striker, Gunner and Farmer groups
        // return true.
        if (testFuture(1, GameDate.Hour.Afternoon, GameDate.Koku.First) || testFuture(28, GameDate.Hour.Afternoon, GameDate.Koku.First))
        {
            switch (man.Company)
            {
                case HumanData.Group.Knight:
                case HumanData.Group.Striker:
                case HumanData.Group.Gunner:
                case HumanData.Group.Farmer:
                    return true;
            }
        }

        #endregion
        #region 繁忙イベント / 戴冠前

        // Temple, Royal and leader members are held for the whole period before coronation, not
        // just in a time window. On day 0 they are also held shortly before Morning Second.
        if (testFuture(0, GameDate.Hour.Morning, GameDate.Koku.Second) || !WorldData.SaveData.KingData.IsCoronation)
        {
            if (man.Company == HumanData.Group.Temple || man.Company == HumanData.Group.Royal || WorldData.Companys.Leaders.IsMember(man))
            {
                return true;
            }
        }

        #endregion
        #region 神前結婚式

        // Today's wedding needs the priests, the groom and the bride shortly before Afternoon
        // First; either spouse may be null.
        if (testFuture(GameDate.Hour.Afternoon, GameDate.Koku.First))
        {
            WeddingData.Info info = WorldData.WeddingSchedules.Today;
            if (info != null)
            {
                if (WorldData.Companys.Temples.IsPriest(man.ManId) ||
                    (info.Male != null && info.Male.ManId == man.ManId) ||
                    (info.Female != null && info.Female.ManId == man.ManId))
                {
                    return true;
                }
            }
        }

        #endregion
        #region 授業（休日以外）

        // Lessons run only on non-holiday lesson days: every student, plus that day's teacher, is
        // due before Afternoon First.
        if (!WorldData.SaveData.Today.IsHoliday && testFuture(GameDate.Hour.Afternoon, GameDate.Koku.First) && WorldData.Companys.School.IsLessonDay(day))
        {
            if (man.IsStudent)
            {
                return true;
            }
            HumanData teacher = WorldData.Companys.School.GetDayTeacher(day);
            if (teacher != null && teacher.ManId == man.ManId)
            {
                return true;
            }
        }

        #endregion
        #region 統領審議

        // Days 2, 10, 18 and 26 before Afternoon First are for the king and the leader members.
        if (testFuture(2, GameDate.Hour.Afternoon, GameDate.Koku.First) ||
            testFuture(10, GameDate.Hour.Afternoon, GameDate.Koku.First) ||
            testFuture(18, GameDate.Hour.Afternoon, GameDate.Koku.First) ||
            testFuture(26, GameDate.Hour.Afternoon, GameDate.Koku.First))
        {
            if (man.IsKing || WorldData.Companys.Leaders.IsMember(man))
            {
                return true;
            }
        }

        #endregion
        #region 巫女

        if (testFuture(19, GameDate.Hour.Afternoon, GameDate.Koku.First) && WorldData.Companys.Temples.IsMiko(man.ManId))
        {
            return true;
        }

        #endregion
        #region 銃士の集会

        if (testFuture(28, GameDate.Hour.Evening, GameDate.Koku.First))
        {
            if (man.Company == HumanData.Group.Gunner || WorldData.Companys.Temples.IsPriest(man.ManId))
            {
                return true;
            }
        }

        #endregion
        #region 統領選挙

        // Day 29 before Afternoon First is for the king, the priests and the leader members.
        if (testFuture(29, GameDate.Hour.Afternoon, GameDate.Koku.First))
        {
            if (man.IsKing || WorldData.Companys.Temples.IsPriest(man.ManId) || WorldData.Companys.Leaders.IsMember(man))
            {
                return true;
            }
        }

        #endregion
        #region 戦闘

        // A fight scheduled today returns true at any hour, with no time window.
        if (man.IsTodayFight)
        {
            return true;
        }

        #endregion
        return false;
    }
    /// <summary>
    /// Decides whether a character is high priority. True characters are not paused after finishing
    /// an action (see UpdateNPC) but go straight to InitialyzeActionNPC. Dead, hidden or null
    /// characters are never high priority. Any character in battle against the player is, and for
    /// humans so are the other checks in turn. When home is true, a human heading home who has not
    /// yet arrived also counts.
    /// </summary>
    public static bool TestPreference(AnimalData mob, bool home)
    {
        if(mob != null && mob.IsLiving && !mob.IsHide)
        {
            #region PCとの戦闘優先

            if (testVsPlayer(mob))
            {
                return true;
            }

            #endregion
            HumanData man = mob.GetHuman;
            if (man != null)
            {
                #region 家のエリア

                if (home)
                {
                    if (!man.IsArrivedHome && man.GoalArea == man.HomeArea)
                    {
                        return true;
                    }
                }

                #endregion
                #region PC優先

                if (man.IsPlayer)
                {
                    return true;
                }
                HumanData pc = WorldData.PlayerData;
                if (pc.IsTalkYou(man.ManId))
                {
                    // 呼ぶ
                    return true;
                }
                if (man.IsDeadViewPC)
                {
                    // PCを討伐
                    return true;
                }

                #endregion
                if (man.IsHaveBaby)
                {
                    // 育児
                    return true;
                }
                if (man.IsCriticalCondition)
                {
                    // 瀕死
                    return true;
                }
                if (man.IsDate)
                {
                    // デート
                    return true;
                }
                if (datePreference(man))
                {
                    // デートの約束をした
                    return true;
                }
                if (man.IsDungeonWithPC)
                {
                    // ダンジョン
                    return true;
                }
                if (man.IsShopOwnerEnable)
                {
                    // 商品を売る
                    return true;
                }

                #region 麦の収穫日・植え付け日の農家

                if (man.IsFarmer)
                {
                    if (WorldData.SaveData.Today.IsWheatCropDay || WorldData.SaveData.Today.IsWheatPlantDay)
                    {
                        return true;
                    }
                }

                #endregion
                #region ダンジョン解放条件

                // A character whose current area fails the dungeon licence test counts as high
                // priority, so it is not left waiting there.
                if (!AreaData.TestDungeonLicense(man, man.NowArea, true, false))
                {
                    return true;
                }

                #endregion
                if (IsReadyEventTime(man))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Makes a visible character call out to another visible one who is out of reach, and reports
    /// whether the call happened. Nothing happens if either side is busy with a work motion or a
    /// date, or if the target is in a dungeon, hidden or in an event. A player target is only
    /// called when it is manual and the world is not paused.
    /// </summary>
    private bool pauseTalkCall(HumanData from, HumanData to)
    {
        if (from == null || to == null || !from.IsView || !to.IsView ||
            from.IsWorkingMotion || to.IsWorkingMotion ||
            from.IsDateLeader || from.IsDateChaser || to.IsDateLeader || to.IsDateChaser || to.IsDungeon || to.IsHide || to.IsEvent)
        {
            return false;
        }
        if (to.IsPlayer)
        {
            if (WorldData.IsPauseWorld || !to.IsManual)
            {
                return false;
            }
        }
        // The ef_call effect doubles as a flag: while it is still on the caller, no second call
        // starts. This keeps repeated updates from stacking effects.
        if (from.ViewObject.IsExistEffect(from.ViewObject.TopTarget, "ef_call"))
        {
            return false;
        }
        // 呼ぶ
        from.AddEffectToTop("ef_call");
        // The target gets an emotion effect with argument 3 and is stopped, so it waits for the
        // caller to walk over.
        TalkData.AddEmotionEffect(to, 3, false);
        to.StopWalk();
        return true;
    }
    /// <summary>
    /// Starts a conversation once the talk target is close, and returns true when the talk was
    /// handled. Both characters must be visible and in the same area. They count as together when
    /// within 1.2 of each other, or when either one's collision target is the other.
    /// </summary>
    public bool CheckNearTalk(AnimalData me)
    {
        if (me != null && me.IsView && TalkWho != 0u)
        {
            AnimalData you = TalkTarget;
            if (you != null && you.IsView && you.NowArea.IsEqual(me.NowArea))
            {
                float dis = Vector3.Distance(me.PointV3, you.PointV3);
                if (dis > 1.2f)
                {
                    // 接触していれば到着扱い
                    AnimalData hit = me.ViewObject.CollisionTarget;
                    if (hit != null && hit.AnimalId == you.AnimalId)
                    {
                        dis = 0f;
                    }
                    if (dis != 0f)
                    {
                        hit = you.ViewObject.CollisionTarget;
                        if (hit != null && hit.AnimalId == me.AnimalId)
                        {
                            dis = 0f;
                        }
                    }
                }
                // Still too far apart: a call is attempted, but the result stays false, so the
                // caller keeps walking.
                if (dis > 1.2f)
                {
                    pauseTalkCall(me.GetHuman, you.GetHuman);
                }
                else
                {
                    // If either side is mid-motion, nothing changes and TalkWho is kept, so the
                    // check runs again on a later update.
                    if (me.IsWorkingMotion || you.IsWorkingMotion)
                    {
                        return false;
                    }
                    // Clearing TalkWho also turns Action from Talk to None. From here the talk is
                    // over on every exit, including the false returns for a paused or non-manual
                    // player and for a missing AreaRoot.
                    TalkWho = 0u;
                    bool youPlayer = you.IsPlayer;
                    bool mePlayer = me.IsPlayer;
                    if (youPlayer)
                    {
                        if (WorldData.IsPauseWorld || !you.IsManual)
                        {
                            return false;
                        }
                    }
                    // While either side is on a date, the meeting only ends the talk action and no
                    // conversation runs.
                    if ((me.IsHuman && me.GetHuman.IsDate) || (you.IsHuman && you.GetHuman.IsDate))
                    {
                        // デート中
                        Action = ActionCode.None;
                        return true;
                    }
                    // With the player involved and no skip, the conversation opens as a panel on
                    // the AreaRoot. Otherwise TalkData.SilentMode resolves it without any
                    // interface.
                    if (!WorldData.IsSkipping && (mePlayer || youPlayer))
                    {
                        AreaRoot root = AbstractRoot.Find().GetComponent<AreaRoot>();
                        if (root != null)
                        {
                            // パネル呼び出す
                            Action = ActionCode.None;
                            root.AddTalkPanel(me, you);
                            return true;
                        }
                        return false;
                    }
                    TalkData.SilentMode(me, you);
                    Action = ActionCode.None;
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Runs the move handler for the current action and returns its result. A false result normally
    /// marks the action finished. LeaderBox and GunnerBox are always finished after one call,
    /// whatever the handler returned, so a ballot action runs only once.
    /// </summary>
    private bool callMove(AnimalData me)
    {
        bool ret = moveAction(me);
        if (!ret)
        {
            switch (Action)
            {
                case ActionCode.DateChase:
                case ActionCode.DateLead:
                    if (TalkTarget == null)
                    {
                        SetFinish();
                    }
                    break;
                default:
                    SetFinish();
                    break;
            }
        }
        switch (Action)
        {
            case ActionCode.LeaderBox:
            case ActionCode.GunnerBox:
                // 投票は１回で終了
                SetFinish();
                break;
        }
        return ret;
    }
    /// <summary>
    /// Walks to a random field object with tag. When point is given, only objects at that point's
    /// position are candidates. It returns false when no object qualifies, and otherwise returns
    /// the result of GotoObject.
    /// </summary>
    protected bool goPurposeObj(AnimalData me, WorldData.Tag tag, GamePoint point = null)
    {
        GameObject[] objs = getFieldObjects(tag);
        if (objs != null && objs.Length > 0)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject obj in objs)
            {
                if (point != null)
                {
                    if (point.SamePosition(obj.transform.position))
                    {
                        list.Add(obj);
                    }
                }
                else
                {
                    list.Add(obj);
                }
            }
            if (list.Count > 0)
            {
                return me.GotoObject(list[UnityUtility.RangeRandom(0, list.Count)]);
            }
        }
        return false;
    }
    /// <summary>
    /// The player is never sent anywhere and gets false. A character that is not visible returns
    /// true at once, since no object is needed for it. A visible character walks to a random
    /// purpose object; false means none could be found or reached.
    /// </summary>
    private bool goRandomPurposeObj(AnimalData me)
    {
        if (me.IsPlayer)
        {
            return false;
        }
        if (me.IsView)
        {
            GameObject obj = getPurposeObject(me);
            if (obj != null)
            {
                return me.GotoObject(obj);
            }
        }
        else
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Makes a human deliver or eat table food. The hand item is swapped for table food from the
    /// bag when needed. Offscreen, one item is removed and eaten at once. A visible human who is
    /// not seated picks a random free table and walks to the chair nearest that table. Every path
    /// returns true except the walk, which returns GotoObject's result.
    /// </summary>
    private bool storeFoodTable(HumanData man)
    {
        if (man != null)
        {
            ItemData item = man.HandItem;
            // A hand item that exists but is not table food is replaced by the first table food
            // FindBagItem returns. If the bag has none, item stays the non-food hand item and the
            // method ends without doing anything.
            if (!item.IsExist || !item.IsTableFood)
            {
                item = man.FindBagItem((f) => { return f.IsTableFood; });
                if (item.IsExist)
                {
                    man.SetHandItem(item, true);
                }
            }
            if (item.IsExist)
            {
                if (man.IsView)
                {
                    if (man.IsSitting)
                    {
                        // 既にイス上
                    }
                    else
                    {
                        GameObject[] objs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Table);
                        if (objs != null && objs.Length > 0)
                        {
                            List<GameObject> listTables = new List<GameObject>();
                            foreach (GameObject obj in objs)
                            {
                                ZoneTable zone = obj.GetComponent<ZoneTable>();
                                if (zone != null && !zone.IsStayCharacter)
                                {
                                    listTables.Add(obj);
                                }
                            }
                            if (listTables.Count > 0)
                            {
                                GameObject choiceTable = listTables[UnityUtility.RangeRandom(0, listTables.Count)];
                                objs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Chair);
                                if (objs != null && objs.Length > 0)
                                {
                                    GameObject choiceObject = null;
                                    float dis = 0f;
                                    // Nearest-chair search: the first chair is taken as it is, and
                                    // later chairs replace it only when strictly closer, so ties
                                    // keep the earlier chair. Here chairs are not checked for
                                    // occupants.
                                    foreach (GameObject obj in objs)
                                    {
                                        float temp = Vector3.Distance(choiceTable.transform.position, obj.transform.position);
                                        if (choiceObject != null && dis <= temp)
                                        {
                                            continue;
                                        }
                                        choiceObject = obj;
                                        dis = temp;
                                    }
                                    if (choiceObject != null)
                                    {
                                        return man.GotoObject(choiceObject);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // AddItem with -1 takes one of this item out of the inventory before it is
                    // eaten.
                    man.AddItem(item.Id, -1, false);
                    man.EatItem(item.Item);
                }
            }
        }

        return true;
    }
    /// <summary>
    /// Sends a visible human with an enabled agent to sit near the closest free table that has
    /// Info. Only unoccupied chairs are considered, and the nearest one to that table is chosen. It
    /// returns false when any of the tables, chairs or agent is missing, and otherwise GotoObject's
    /// result.
    /// </summary>
    private bool gotoViewFoodTable(HumanData man)
    {
        if (man != null && man.IsView)
        {
            UnityEngine.AI.NavMeshAgent agent = man.ViewObject.Agent;
            if (agent != null && agent.enabled)
            {
                List<ZoneTable> lst = new List<ZoneTable>();
                GameObject[] objs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Table);
                if (objs != null && objs.Length > 0)
                {
                    foreach (GameObject obj in objs)
                    {
                        ZoneTable zone = obj.GetComponent<ZoneTable>();
                        if (zone != null && !zone.IsStayCharacter && zone.Info != null)
                        {
                            lst.Add(zone);
                        }
                    }
                    if (lst.Count > 0)
                    {
                        ZoneTable choiceTable = null;
                        float dis = 0f;
                        Vector3 now = man.ViewObject.transform.position;
                        foreach (ZoneTable zone in lst)
                        {
                            // Distance is measured from the table's item point to the character,
                            // so the closest table is the one whose serving spot is nearest.
                            float temp = Vector3.Distance(zone.ItemPoint.Point, now);
                            if (choiceTable != null && dis <= temp)
                            {
                                continue;
                            }
                            dis = temp;
                            choiceTable = zone;
                        }
                        if (choiceTable != null)
                        {
                            objs = WorldData.FindGameObjectsWithTag(WorldData.Tag.Chair);
                            if (objs != null && objs.Length > 0)
                            {
                                GameObject choiceObject = null;
                                float dis2 = 0f;
                                foreach (GameObject obj in objs)
                                {
                                    ZoneChair zone = obj.GetComponent<ZoneChair>();
                                    if (zone != null && !zone.IsStayCharacter)
                                    {
                                        float temp2 = Vector3.Distance(obj.transform.position, choiceTable.gameObject.transform.position);
                                        if (choiceObject != null && dis2 <= temp2)
                                        {
                                            continue;
                                        }
                                        choiceObject = obj;
                                        dis2 = temp2;
                                    }
                                }
                                if (choiceObject != null)
                                {
                                    return man.GotoObject(choiceObject);
                                }
                            }
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Advances one character by one step and returns whether it keeps running its current plan. It
    /// first clears a stopped walk, unless the stop is deliberate. Date chasers and leaders are
    /// handled next, then the timed pause. After that the character either finishes or pauses, or
    /// it moves toward GoalArea. Characters that are not active are handed to HideMoverArea.
    /// </summary>
    public bool UpdateNPC(AnimalData me)
    {
        // A character mid-motion is left untouched for this step and reports true.
        if (me.IsWorkingMotion)
        {
            return true;
        }

        HumanData man = me.GetHuman;
        // Babies have no action of their own: it is cleared and false is returned.
        if (man != null && man.IsBaby)
        {
            Action = ActionCode.None;
            return false;
        }

        if (GameSystem.Instance.IsSceneChangeNow)
        {
            return false;
        }

        if (me.IsHide)
        {
            return false;
        }

        AreaName nextGoal = me.GoalArea;
        #region 立ち止まり解除

        // A stopped walk is kept for characters going home, chasing the player's death view,
        // waiting for the player at an entrance, or standing in a farm table zone. A stopped
        // player returns false outright. Anyone else stays stopped while the pause timer runs, and
        // resumes once it has expired.
        if (me.IsStoppedWalk)
        {
            if(man != null && ( man.IsHomeRestraint || man.IsDeadViewPC))
            {
                // 帰宅中またはPC討伐中
            }
            else
            {
                if (me.IsPlayer)
                {
                    // なにもしない
                    return false;
                }
                else if (man != null && WorldData.PlayerData.IsTalkYou(man.ManId) && AreaData.IsEntranceArea(man.NowArea))
                {
                    // PCを待つ行動
                }
                else if (me.IsView && me.ViewObject.IsStayFarmTableZone())
                {
                    //農産物の搬入終了を待つ行動
                }
                else
                {
                    if (IsPauseTimer)
                    {
                        // 停止時間中
                        return true;
                    }
                }
            }
            me.ResumeWalk();
        }

        #endregion
        #region デートモード継続中

        // Chasing a date partner is run through callMove every step, and the rest of the update is
        // skipped.
        if (Action == ActionCode.DateChase)
        {
            callMove(me);
            return true;
        }
        else if (isDateLeader(me))
        {
            // A date leader who has finished hands over to updateDateLeader. While the leader
            // stands idle, it is held still and faced toward a visible partner who is not yet
            // standing idle.
            if (IsFinished)
            {
                return updateDateLeader(man);
            }
            else if (me.IsView && me.IsStanding && !me.ViewObject.IsStandingAnimation)
            {
                HumanData you = man.GetActiveCouple;
                if (you != null && you.IsView)
                {
                    if (!you.IsStanding || you.ViewObject.IsStandingAnimation)
                    {
                        // 移動させない
                        me.StopWalk();
                        me.ViewObject.transform.LookAt(you.ViewObject.transform);
                        return true;
                    }
                }
            }
        }

        #endregion
        #region 止まり中

        // A paused action whose timer has ended, or that never stopped walking, is replaced
        // through InitialyzeActionNPC.
        if (Result == ResultCode.Pause)
        {
            return me.InitialyzeActionNPC();
        }

        #endregion
        #region エリア移動中ではなく、次の目標も達成できてる

        // The finished or idle branch: Action None, an unknown goal, or a finished or paused
        // result.
        if (IsUnknown || nextGoal.IsUnknown() || IsFinished)
        {
            if (IsFinished)
            {
                if (me.IsView)
                {
                    if (Action != ActionCode.None)
                    {
                        bool isReset = false;
                        // A finished action in its goal area, with no talk partner and no pending
                        // RemainGoal, gets one more move-handler call; if that succeeds, the
                        // action keeps going. The move call is skipped while a human is still on
                        // the way home. Otherwise the action is reset.
                        if (me.NowArea.IsEqual(nextGoal) && TalkTarget == null && !me.RemainGoal.IsExist)
                        {
                            bool isContinue = false;
                            if (me.IsHuman)
                            {
                                HumanData human = me.GetHuman;
                                if (human != null)
                                {
                                    if (human.IsHomeRestraint && !human.IsArrivedHome)
                                    {
                                        // 帰り道
                                        isContinue = true;
                                    }
                                }
                            }
                            if (!isContinue && callMove(me))
                            {
                                return true;
                            }
                            me.ResetAction();
                            isReset = true;
                        }
                        // Without a reset, a visible character keeps walking until its
                        // NavMeshAgent reports arrival.
                        if (!isReset && me.ViewObject.AgentEnabled && !me.ViewObject.IsArrivedGoal())
                        {
                            // 移動目標に到着してない
                            return true;
                        }
                    }
                }

                // A beast that has finished a Clear action is reported to the save data as
                // arrived, and the update ends.
                if (me.IsBeast && Action == ActionCode.Clear)
                {
                    WorldData.SaveData.ArrivedBeast();
                    return false;
                }
            }
            // The player only continues past here when it must be carried home; otherwise it
            // returns false.
            if (me.IsPlayer)
            {
                if (man.IsHomeRestraint || man.IsDeadViewPC)
                {
                    //自宅に運ばないと
                }
                else
                {
                    return false;
                }
            }
            // Inactive characters, time skips, high-priority characters and characters with no
            // action get a new action at once, instead of pausing.
            if (!me.IsActive || WorldData.IsSkipping || TestPreference(me, false) || Action == ActionCode.None)
            {
                // 優先度が高いキャラは一旦停止しない
                return me.InitialyzeActionNPC();
            }

            #region 一旦止まる

            // Pause: the character leaves the active list and is stopped with a timer, any
            // RemainGoal is cleared, and Result becomes Pause. Example: with a minimum of 10 and a
            // maximum of 20, an area traffic of 25 gives 10 seconds. A seated or bathing character
            // doubles that to 20.
            WorldData.RemoveActiveList(me);
            int second;
            if (WorldData.GetAreaTraffic(me.NowArea) > 20)
            {
                // 人口密度20以上は滞在時間が短い
                second = me.ActionWaitMin;
            }
            else
            {
                // The random wait is drawn between the character's ActionWaitMin and
                // ActionWaitMax.
                second = UnityUtility.RangeRandom(me.ActionWaitMin, me.ActionWaitMax);
            }
            if (me.IsSitting || Action == ActionCode.Bathing)
            {
                // イス上に居たり、入浴中は滞在時間長い
                second *= 2;
            }
            SetPauseTimer(second);
            me.StopWalk();
            if (me.RemainGoal.IsExist)
            {
                me.ClearRemainGoal();
            }
            setResult(ResultCode.Pause);

            #endregion

            return true;
        }

        #endregion
        #region アクティブ状態で未達成

        else if (!IsFinished)
        {
            #region 帰宅中のNPC

            // A human under home restraint whose goal is not home is turned around and sent home
            // for this step.
            if (man != null)
            {
                if (man.IsHomeRestraint && !man.TestHome(nextGoal))
                {
                    // 家に帰る
                    man.GoHome();
                    return true;
                }
            }

            #endregion

            #region 位置情報到達

            if (me.IsActive)
            {
                // An active character that is not visible has no walking to do here, so it just
                // reports true.
                if (!me.IsView)
                {
                    return true;
                }
                else if (me.NowArea.IsEqual(nextGoal))
                {
                    // In the goal area the result becomes Stay and the move handler runs. The
                    // action finishes only if the handler succeeds, no talk partner remains, and
                    // the character is still in the goal area afterwards.
                    setResult(ResultCode.Stay);
                    if (callMove(me))
                    {
                        if (TalkTarget != null)
                        {
                            // 約束してる最中なのでまだキャンセル出来ない
                            return true;
                        }
                        
                        if (me.NowArea.IsEqual(nextGoal))
                        {
                            // 完了
                            SetFinish();
                        }
                    }
                    else
                    {
                        // The handler failed, and callMove has already finished the action. A talk
                        // partner in another area still keeps the character waiting. Otherwise it
                        // heads for a random purpose object.
                        if(TalkTarget != null && me.NowArea != TalkTarget.NowArea)
                        {
                            // 約束してる最中なのでまだキャンセル出来ない
                            return true;
                        }
                        if(goRandomPurposeObj(me))
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // Still travelling: an exit target is retargeted once the agent is within 0.2
                    // of its stopping point. If the character is not yet inside the exit zone,
                    // that zone's trigger is fired by hand. If it is already inside and the exit
                    // is enabled, it jumps to the linked area.
                    if (Result == ResultCode.Moving)
                    {
                        if (me.RemainGoal.IsExist)
                        {
                            string goalTag = me.RemainGoal.goal.tag;
                            if (goalTag.Contains("Exit"))
                            {
                                UnityEngine.AI.NavMeshAgent iscAgent = me.ViewObject != null ? me.ViewObject.Agent : null;
                                if (iscAgent != null && iscAgent.enabled)
                                {
                                    if (!iscAgent.pathPending && iscAgent.remainingDistance <= 0.2f)
                                    {
                                        if (me.GotoObject(me.RemainGoal.goal))
                                        {
                                            if (me.ViewObject != null)
                                            {
                                                ZoneExit exitZone = me.RemainGoal.goal.GetComponent<ZoneExit>();
                                                if (exitZone != null)
                                                {
                                                    if (!me.ViewObject.IsStayZone(exitZone))
                                                    {
                                                        // 強制着弾
                                                        Collider temp = me.RemainGoal.goal.GetComponent<Collider>();
                                                        if (temp != null)
                                                        {
                                                            // OnTriggerEnter is called directly with the exit's
                                                            // collider, so the exit logic runs even when physics
                                                            // produced no trigger event.
                                                            me.ViewObject.OnTriggerEnter(temp);
                                                        }
                                                    }
                                                    else if (me.ViewObject.TestEnableExitZone())
                                                    {
                                                        me.ViewObject.JumpNextArea(exitZone.LinkAreaName);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // エリア移動中
                                return true;
                            }
                            else if (goalTag.Contains("Entrance"))
                            {
                                // 入口で待機中
                                if (!me.ViewObject.IsArrivedGoal())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    setResult(ResultCode.Moving);
                    // LinkAreaData.Adjoin gives the next area on the way to nextGoal; a disabled
                    // result means there is no route, and the human's way home is reset instead.
                    AreaName next = LinkAreaData.Adjoin(me.NowArea, nextGoal, me.ViewObject);
                    if (next.IsEnable())
                    {
                        // The player skips the dungeon check. For NPCs, testTalkCancel with no
                        // partner may move the target to the current area and send a human home,
                        // and then no jump happens.
                        if (me.IsPlayer || testTalkCancel(me, null, nextGoal))
                        {
                            #region 話したことが無いNPCに会っちゃえ

                            // A daytime free wanderer not heading home or into a dungeon first
                            // tries to meet a random visible human NPC it has never talked with,
                            // and who is neither on a date nor already in a talk. Each rejected
                            // candidate is removed by id, so the loop ends after each one has been
                            // tried at most once.
                            if (man != null && !me.IsPlayer && Action == ActionCode.FreeRandom && !me.HomeArea.IsEqual(nextGoal) && !AreaData.IsDungeon(nextGoal) && !WorldData.SaveData.Today.IsNight)
                            {
                                List<AnimalData> area = WorldData.CurrentAreaAnimals;
                                if(area != null && area.Count > 0)
                                {
                                    area = area.FindAll((a) => { return a.IsLiving && a.IsView 
                                        && !a.IsEvent && !a.IsHide 
                                        && a.IsHuman && !a.IsPlayer && !a.GetHuman.IsDate; });
                                    while (area != null && area.Count > 0)
                                    {
                                        HumanData rndYou = area[UnityUtility.RangeRandom(0, area.Count)].GetHuman;

                                        if (!man.IsAlreadyTalk(rndYou) && !rndYou.IsAlreadyTalk(man) &&
                                            rndYou.TalkYou == null && me.StartTalkMove(rndYou))
                                        {
                                            // 親密になりにいく
                                            return true;
                                        }

                                        area.RemoveAll((r) => { return r.AnimalId == rndYou.AnimalId; });
                                    }
                                }
                            }

                            #endregion
                            // If GoJumpArea fails, the update falls through and returns false.
                            if (me.GoJumpArea(next))
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        if (man != null)
                        {
                            man.CannotMovedResetGoHome();
                        }
                    }
                }

                return false;
            }

            #endregion

            #region 非アクティブを次の目的エリアに移動する

            else
            {
                // Inactive characters are moved without a map walk: in the goal area the handler
                // runs and, on success, finishes the action. Anywhere else HideMoverArea moves
                // them on.
                if (me.NowArea.IsEqual(nextGoal))
                {
                    setResult(ResultCode.Stay);
                    if (callMove(me))
                    {
                        // 移動対象NPCの目的エリアに到着した
                        SetFinish();
                    }
                }
                else
                {
                    // 次目的エリア移動
                    HideMoverArea(me);
                }

                return true;
            }

            #endregion

        }

        #endregion

        Action = ActionCode.None;
        return false;
    }

    /// <summary>
    /// Returns false and redirects the character when it may not enter area under the dungeon
    /// licence test. With a talk partner, an impression of 1 toward that partner is added; without
    /// one, targetArea is set to the current area. In both cases a human is sent home.
    /// </summary>
    private bool testTalkCancel(AnimalData mob,AnimalData talk, AreaName area)
    {
        if (!AreaData.TestDungeonLicense(mob, area, true, false))
        {
            // ダンジョン禁止
            if (talk != null)
            {
                mob.AddImpression(talk, 1);
            }
            else
            {
                targetArea = (ushort)mob.NowArea;
            }

            if (mob.IsHuman)
            {
                mob.GetHuman.GoHome();
            }
            return false;
        }
        return true;
    }
    /// <summary>
    /// Moves a character that is not active by assigning areas directly. Dates and wheat-event
    /// farmers are handled first, then chasing a talk partner, then a plain step toward TargetArea.
    /// False usually means the character arrived or was blocked, and true that movement continues.
    /// Finished or idle characters outside a date get a new action.
    /// </summary>
    public bool HideMoverArea(AnimalData mob)
    {
        // Any pending RemainGoal is dropped first; the movement below works by setting NowArea
        // instead of navigating.
        if (mob.RemainGoal.IsExist)
        {
            mob.ClearRemainGoal();
        }
        // 非アクティブ
        HumanData man = mob.GetHuman;
        if (man != null && man.IsDate)
        {
            // デート中は継続
        }
        else if (IsFinished || IsUnknown)
        {
            return mob.InitialyzeActionNPC();
        }
        AreaName targetAreaName = TargetArea;
        if (man != null)
        {
            #region デート側優先
            // A date chaser with a partner always returns true. It stays put while in the player's
            // area during a battle pause or an event. Otherwise a non-player chaser is placed
            // straight into the partner's area.
            if (man.IsDateChaser)
            {
                HumanData you = man.GetActiveCouple;
                if (you != null)
                {
                    if (man.NowArea.IsEqual(WorldData.PlayerData.NowArea) && (WorldData.IsBattlePause || man.IsEvent))
                    {
                        // PCと同じエリアで停止中
                    }
                    else if(!mob.IsPlayer && !mob.NowArea.IsEqual(you.NowArea))
                    {
                        // 相手のエリアに移ればいいので、ずっと追跡モード
                        mob.NowArea = you.NowArea;
                    }

                    return true;
                }
            }
            if (man.IsDateLeader)
            {
                // A leader who has finished, or who has reached the target, runs the
                // couple-joining step; until then it keeps travelling below.
                if (IsFinished || man.NowArea.IsEqual(targetAreaName))
                {
                    // デート合流行動
                    return updateDateLeader(man);
                }
            }
            else if(man.IsLiving && !man.IsEvent) // 出来る限りイベント行動優先
            {
                #region デートの約束がある日は午後からゲートパークに行きます

                // A character with a date today goes to the gate park in the afternoon, unless it
                // has already arrived or its goal is already the gate park or not enabled.
                if (man.TodayDate != null && man.TodayDate.Data != null && WorldData.SaveData.Today.IsAfternoon && !man.IsArrivedGatePark && man.GoalArea.IsEnable() && !man.GoalArea.IsEqual(AreaName.area_gatepark))
                {
                    man.GoGatePark();
                    return true;
                }

                #endregion

                #region 麦イベントの農家は販売台のエリアへ

                // A wheat-event farmer is kept at the area chosen by setFarmTableArea. From
                // elsewhere it is moved there and the target is set; when already there with a
                // different target and no talk partner, the target is corrected. In both cases a
                // new action follows.
                if(man.IsWheetEventFarmer)
                {
                   AreaName area = setFarmTableArea(man);
                   if(area.IsEnable())
                   {
                        if(!man.NowArea.IsEqual(area))
                        {
                            man.ChangeCurrentArea(area, true);
                            setTargetArea(area);
                            return mob.InitialyzeActionNPC();
                        }
                        else if(targetAreaName.IsEnable() && !targetAreaName.IsEqual(area) && TalkWho == 0u)
                        {
                            setTargetArea(area);
                            return mob.InitialyzeActionNPC();
                        }
                   }
                }

                #endregion
            }

            #endregion
        }
        // Chasing a talk partner: in the same area, an unseen or skipping character runs the move
        // handler and returns false once that succeeds. A partner in AreaData.YomiArea, or a
        // dungeon refusal, returns false and ends the chase.
        if (TalkWho != 0u)
        {
            #region 目標NPCを追跡する

            AnimalData you = TalkTarget;
            if (you != null)
            {
                if (you.NowArea.IsEqual(mob.NowArea))
                {
                    if (!mob.IsView || WorldData.IsSkipping)
                    {
                        // 会話対象と同じエリアに居る
                        if (callMove(mob))
                        {
                            SetFinish();
                            return false;
                        }
                    }
                    return true;
                }
                else if (you.NowArea == AreaData.YomiArea || (!mob.IsPlayer && !testTalkCancel(mob, you, you.NowArea)))
                {
                    // 約束してる最中なのでキャンセル出来ない
                    return false;
                }
                else if (!mob.IsActive && mob.IsHuman && !mob.GetHuman.IsChild && mob.AnimalId != WorldData.PlayerData.TalkWho)
                {
                    // An inactive adult human who is not the player's talk partner follows the
                    // partner. If the partner is active, it waits one area ahead in a random
                    // neighbour of the partner's area that is not a dungeon, not closed to NPCs
                    // and not inside. It only moves when it is not already next to the partner. If
                    // the partner is not active, it joins the partner's area directly.
                    if (you.IsActive)
                    {
                        // 相手が移動中は移動先に先回りして待機する
                        AreaName[] nextAreas = LinkAreaData.GetAdjoin(you.NowArea);
                        if(nextAreas != null && nextAreas.Length > 0)
                        {
                            List<AreaName> lnk = new List<AreaName>(nextAreas);
                            if(lnk != null && !lnk.Contains(mob.NowArea))
                            {
                                // おかしな移動だけはしないでおこう
                                lnk.RemoveAll((f) =>
                                {
                                    return AreaData.IsDungeon(f) || AreaData.IsCanNotEnterNPCArea(f) || AreaData.IsInside(f);
                                });
                                if(lnk.Count > 1)
                                {
                                    // The comparer returns a random -1, 0 or 1, which shuffles the
                                    // list; the loop then takes the first remaining area.
                                    lnk.Sort((x,y) => { return UnityUtility.RangeRandom(-1, 2); });
                                }
                                foreach (AreaName a in lnk)
                                {
                                    mob.NowArea = a;
                                    return true;
                                }
                            }
                        }
                    }
                    else
                    {
                        mob.NowArea = you.NowArea;
                        return true;
                    }
                }

            }

            #endregion
        }

        #region エリア移動処理

        // An unknown target gets a new action. Reaching the target gives Stay and one handler call
        // that finishes on success, and returns false either way. A night wander that leads
        // anywhere but home gets a new action instead of travelling on.
        if (targetAreaName.IsUnknown())
        {
            return mob.InitialyzeActionNPC();
        }
        else if (mob.NowArea.IsEqual(targetAreaName))
        {
            setResult(ResultCode.Stay);
            if (callMove(mob))
            {
                // 完了
                SetFinish();
            }
            return false;
        }
        else if (WorldData.SaveData.Today.IsNight && Action == ActionCode.FreeRandom && !mob.TestHome(targetAreaName))
        {
            //　自宅以外はストレートに帰る
            return mob.InitialyzeActionNPC();
        }

        #region PCの居るエリアで少し待つ処理

        // An NPC whose previous area is where the player now stands, and who has already left it,
        // holds back in the daytime. pcWaitCount values 0 to 7 each return true, so it waits 8
        // steps. At 8 the test fails and the count goes back to 0, after which the NPC moves on.
        if (!WorldData.IsSkipping)
        {
            if (!mob.IsPlayer)
            {
                if (mob.OldArea.IsEnable() && !WorldData.SaveData.Today.IsNight && WorldData.PlayerData.NowArea.IsEqual(mob.OldArea))
                {
                    // NPCの戻り道でPCが待ちしてる場合の処理
                    HumanData pc = WorldData.PlayerData;
                    if (!pc.OldArea.IsUnknown() && !mob.OldArea.IsUnknown())
                    {
                        if (mob.OldArea.IsEnable() && mob.OldArea.IsEqual(pc.NowArea) && !mob.OldArea.IsEqual(mob.NowArea))
                        {
                            if (pcWaitCount++ < 8)
                            {
                                // PCがいるので待つ
                                return true;
                            }
                        }
                    }
                }
            }
        }
        pcWaitCount = 0;

        #endregion

        setResult(ResultCode.Moving);
        // While skipping, the character jumps straight to the target. Otherwise it steps to the
        // adjoining area on the route.
        AreaName next = WorldData.IsSkipping ? targetAreaName : LinkAreaData.Adjoin(mob.NowArea, targetAreaName, null);
        if (next.IsEnable())
        {
            // A non-player human who is in a talk checks the next area against the dungeon licence
            // before moving, and is stopped and sent home when refused.
            if (mob.Tribe == AnimalData.TribeCode.Human && TalkWho != 0u && !mob.IsPlayer && !testTalkCancel(mob, TalkTarget, next))
            {
                // 戻らないと行けないのでキャンセル出来ない
                return false;
            }
            mob.NowArea = next;
            return true;
        }
        else
        {
            if (man != null)
            {
                man.CannotMovedResetGoHome();
            }
            return false;
        }

        #endregion

    }
    /// <summary>
    /// Writes the four persistent fields in the fixed order result, action, targetArea, talkWho,
    /// which the loading constructor reads back. The NonSerialized fields are not saved.
    /// </summary>
    public void Save5792()
    {
        SaveManager.Write(result);
        SaveManager.Write(action);
        SaveManager.Write(targetArea);
        SaveManager.Write(talkWho);
    }
    /// <summary>
    /// Builds the instance through the protected constructor, which reads the next four values from
    /// SaveManager.
    /// </summary>
    public static ActionData Load5792()
    {
        return new ActionData();
    }

    /// <summary>
    /// The numeric values are saved as a byte, so existing numbers must not change and new codes
    /// must stay at 255 or below. StandUp and GetUp have no handler in either dispatcher, so they
    /// do nothing on init and finish on their first move.
    /// </summary>
    public enum ActionCode : int
    {
        None = 0,
        Clear = 1,
        PickupItem = 2,
        Fishing = 3,
        Talk = 4,
        DateChase = 5,
        DateLead = 6,
        FreeRandom = 7,
        PickFree = 8,
        Shearing = 9,
        Mine = 10,
        Herb = 11,
        Wheat = 12,
        Vegetable = 13,
        Garden = 14,
        Shed = 15,
        Fodder = 16,
        MakeCheese = 17,
        MatureCheese = 18,
        Loom = 19,
        StockBold = 20,
        MakeCraft = 21,
        StockCraft = 22,
        MakeMedicine = 23,
        StockMedicine = 24,
        MakePerfume = 25,
        ExtractPerfume = 26,
        Flower = 27,
        Tropical = 28,
        Fruit = 29,
        Kitchen = 30,
        Pub = 31,
        ShopWeapon = 32,
        ShopOther = 33,
        ShopFood = 34,
        ShopGift = 35,
        ShopImport = 36,
        ReceiptK = 37,
        ReceiptG = 38,
        LeaderBox = 39,
        GunnerBox = 40,
        Granary = 41,
        Brushing = 42,
        Milking = 43,
        Atrium = 44,
        SitDown = 45,
        StandUp = 46,
        Sleep = 47,
        GetUp = 48,
        ItemGet = 49,
        NormalDelivery = 50,
        CleanPoo = 51,
        Basket = 52,
        StockApple = 53,
        FarmTable = 54,
        PutFoodHome = 55,
        PutFoodTavern = 56,
        EatFoodTable = 57,
        Bathing = 58,
        BuyFoodBazaar = 59,
        BuyItemBazaar = 60,
        EatLunch = 61,
        HugBaby = 62,
        StarFlower = 63,
        SaleBazaar = 64,
        GambleGibble = 65,
        PutItem = 66,
        Smith = 67,
        Interior = 68,
    }
    /// <summary>
    /// Saved as a byte. Pause and Finish both count as finished, Motion marks a running work
    /// animation, and Moving and Stay track travel versus arrival in UpdateNPC and HideMoverArea.
    /// </summary>
    public enum ResultCode : int
    {
        None = 0,
        Moving = 1,
        Stay = 2,
        Motion = 3,
        Finish = 4,
        Pause = 5,
    }
}
