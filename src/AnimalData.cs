/*
 * Holds the base state of a creature in the world: three growth stats (Param), hunger, happiness,
 * a ranked friend list, fatigue, location, idle pose, current action, equipped weapon, skills and
 * enchantments, together with the rules that change them. One constructor creates a fresh creature
 * and the other reads one back field by field, in the same order Save5792 writes them. Most
 * mutators set the static changeFlag, so a change to any creature marks the whole save dirty until
 * ChangeCancel clears it. Area moves, working animations, NPC action choice and placement on scene
 * load all go through actionData and the optional view object. Many of these steps only act while
 * IsView is true.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 動物のデータ基底クラス
/// </summary>
[System.Serializable]
public class AnimalData
{
    /// <summary>
    /// 3S
    /// </summary>
	public enum ParamCode {
        /// <summary>
        /// 素早さ
        /// </summary>
		Agility = 0,
        /// <summary>
        /// 体力
        /// </summary>
		Strength = 1,
        /// <summary>
        /// 霊力
        /// </summary>
		Spirit = 2,
    }
    /// <summary>
    /// 3Sを配列で指定する時の定数
    /// </summary>
    public static readonly ParamCode[] ParamCodes = {
        ParamCode.Agility, ParamCode.Strength, ParamCode.Spirit,
        };
    /// <summary>
    /// 3Sの表示名
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public static string GetParamText(ParamCode code)
    {
        // Agility and Strength map to their own texts; any other value, Spirit or an undefined
        // code, falls through to the Spirit text.
        switch (code) {
            case ParamCode.Agility:
                return SystemText.Agility.GetText();
            case ParamCode.Strength:
                return SystemText.Strength.GetText();
        }
        return SystemText.Spirit.GetText();
    }

    /// <summary>
    /// 3Sを構造体で現す
    /// </summary>
    [System.Serializable]
    public struct Param {
        /// <summary>
        /// レベルの上限
        /// </summary>
        [System.NonSerialized]
        public const int LimitLevel = 255;
        /// <summary>
        /// 人間のレベルの上限
        /// </summary>
        [System.NonSerialized]
        public const int LimitHuman = 255;
        /// <summary>
        /// Add機能を削った時の限界値
        /// </summary>
        [System.NonSerialized]
        public const int LimitParam = 384;
        /// <summary>
        /// Current level of the stat. AddExp raises it, and IsLimitLevel treats LimitLevel (255) as
        /// the cap.
        /// </summary>
        public ushort Now;
        /// <summary>
        /// Soft cap on growth: getNextExp doubles the cost of every level at or above Max, and
        /// InheritParents derives a child's Max from the parents' values.
        /// </summary>
        public ushort Max;
        /// <summary>
        /// Experience carried toward the next level. AddExp subtracts each level's cost from it, so
        /// after the loop it holds only the part not yet spent.
        /// </summary>
        public int Exp;
        /// <summary>
        /// Stored and saved with the stat. Within this class it is only bounded in the constructor
        /// and copied through save and load.
        /// </summary>
        public short Add;
        /// <summary>
        /// Saved and restored with the stat; this class does not otherwise read it.
        /// </summary>
        public int Timer;
        public Param(int _now, int _max, int _exp, int _add, int _timer)
        {
            // Now, Max and Add go through UnityUtility.Range with 0 and LimitLevel as bounds
            // before they are narrowed to ushort or short. Exp and Timer are stored exactly as
            // given.
            Now = (ushort)UnityUtility.Range(0, LimitLevel, _now);
            Max = (ushort)UnityUtility.Range(0, LimitLevel, _max);
            Exp = _exp;
            Add = (short)UnityUtility.Range(0, LimitLevel, _add);
            Timer = _timer;
        }
        /// <summary>今と最大が同じ値</summary>
        public Param(int value) : this(value, value, 0, 0, 0)
        {
        }
        /// <summary>今の値と最大</summary>
        public Param(int _now, int _max) : this(_now, _max, 0, 0, 0)
        {
        }
        /// <summary>
        /// Copies all five fields as they are, without the Range bounding that the five-argument
        /// constructor applies.
        /// </summary>
        public Param(Param copy)
        {
            Now = copy.Now;
            Max = copy.Max;
            Exp = copy.Exp;
            Add = copy.Add;
            Timer = copy.Timer;
        }
        private static int limitOverExp
        {
            // Fixed cost that getNextExp returns once the level has reached LimitLevel.
            get { return 131070; }
        }
        /// <summary>継承時の上限値</summary>
        private int limitPrivate
        {
            get
            {
                // Upper bound that InheritParents applies to an inherited Max, before the final
                // LimitLevel bounding.
                return 200;
            }
        }
        /// <summary>累計経験値</summary>
        public int TotalExp
        {
            get
            {
                // Rebuilds cumulative experience by summing the cost of every level below Now and
                // adding the partial Exp. Costs are taken with the current Max, so levels at or
                // above Max count double. With Now 2, level costs 100 and 120 and Exp 30, the
                // total is 250.
                int totalExp = 0;

                for (int i = 0; i < Now; i++)
                {
                    int nextExp = getNextExp(i);
                    totalExp += nextExp;
                }

                return totalExp + Exp;

            }
        }
        public int AddExp(int value)
        {
            // Returns the number of levels gained. Nothing happens at the level cap or for zero or
            // negative input. With hypothetical costs: Now 30, Exp 50 and value 100 give Exp 150.
            // If NextExp is 120, the loop leaves Exp 30 and Now 31, stops when the next cost is
            // above 30, and returns 1.
            int level = 0;
            if (IsLimitLevel == false && value > 0) {
                Exp += value;
                while (Exp > 0) {
                    int nextExp = NextExp;
                    // A cost of 0 or less, which getNextExp returns when no master record exists,
                    // stops the loop, so Now never rises without experience being spent.
                    if (nextExp <= 0 || Exp < nextExp) {
                        break;
                    }
                    Exp -= nextExp;
                    Now += 1;
                    level++;
                    // On reaching LimitLevel the leftover experience is discarded, so the capped
                    // stat holds 0 Exp at that point.
                    if (Now >= LimitLevel) {
                        Exp = 0;
                        break;
                    }
                }
                // changeFlag is the outer class's static save-dirty flag, so gaining experience on
                // a stored stat marks the whole save as changed.
                changeFlag = true;
            }
            return level;
        }
        /// <summary>
        /// LvUpに必要な経験値
        /// Maxを超えると２倍
        /// </summary>
        /// <param name="now"></param>
        /// <returns></returns>
        private int getNextExp(int now)
        {
            // Cost to advance from level `now`. At or past LimitLevel it is the fixed
            // limitOverExp. Otherwise it is the master table's NextExp for `now` (record group 1),
            // doubled when `now` is at or above Max: a record value of 100 with now 150 and Max
            // 145 costs 200. Negative levels or missing records cost 0.
            if (now >= LimitLevel) {
                return limitOverExp;
            }
            if (now >= 0) {
                MasterExp mex = Master.GetExpRecord(1, now);
                if (mex != null) {
                    int nex = mex.NextExp;
                    if (now >= Max) {
                        nex *= 2;
                    }
                    return nex;
                }
            }
            return 0;
        }
        public int NextExp
        {
            get
            {
                // Cost of the next level from the current Now. AddExp, TotalExp and AddParamLevel
                // all go through the same getNextExp rule.
                return getNextExp(Now);
            }
        }
        public bool IsLimitLevel
        {
            get
            {	// クリア済みならLimit
                // True from LimitLevel upward. AddExp refuses experience in this state.
                return Now >= LimitLevel;
            }
        }
        /// <summary>
        /// Builds a fresh all-zero stat on every access, since Param is a value type.
        /// </summary>
        public static Param None { get { return new Param(0, 0, 0, 0, 0); } }
        public void InheritParents(Param mama, Param papa)
        {
            // Picks one parent's Max from a RangeRandom(0, 1000) draw compared with 500, then adds
            // a bonus of (higher parent Now − 100) / 10 when that is at least 1. Example: mother's
            // Max 140 is chosen and the parents' Now are 180 and 120, so the bonus is (180 − 100)
            // / 10 = 8 and Max becomes 148. With a best Now of 105 or less the bonus is 0.
            int level = (UnityUtility.RangeRandom(0, 1000) < 500) ? (int)mama.Max : (int)papa.Max;
            int maxlevel = (mama.Now >= papa.Now) ? (int)mama.Now : (int)papa.Now;
            int num = (maxlevel - 100) / 10;
            if (num < 1)
            {
                num = 0;
            }
            level = level + num;

            // Caps the inherited level at limitPrivate (200), so 195 + 12 = 207 becomes 200 before
            // the LimitLevel bounding.
            if (level > limitPrivate) {
                level = limitPrivate;
            }

            // Only Max is inherited; Now, Exp, Add and Timer of this stat keep their values.
            Max = (ushort)UnityUtility.Range(0, LimitLevel, level);
        }
    }

    /// <summary>
    /// 目に見えない目的地
    /// </summary>
    public struct RemainTimer
    {
        /// <summary>
        /// Object the creature is heading toward. IsExist only checks that this reference is set.
        /// </summary>
        public GameObject goal;
        /// <summary>
        /// Remaining path distance that the navigation agent reported on the last update where no
        /// path was pending.
        /// </summary>
        public float remain;
        /// <summary>
        /// Seconds spent not moving while pathing. It returns to zero whenever the view reports
        /// IsMoving, and IsFrozen compares it with 30.
        /// </summary>
        public float timer;
        /// <summary>
        /// Seconds added on every update where the view's agent was enabled and the action's pause
        /// timer was off, whether or not the creature moved.
        /// </summary>
        public float total;
        public RemainTimer(GameObject goal = null)
        {
            // Keeps the goal and zeros all three timers; ResetTimer uses this to restart timing
            // toward the same goal.
            this.goal = goal;
            remain = timer = total = 0f;
        }
        public bool IsExist
        {
            get { return goal != null; }
        }
        /// <summary>
        /// 移動中の経過時間を更新する
        /// </summary>
        public RemainTimer UpdateTimer(Animal viewObject)
        {
            // RemainTimer is a struct, so this changes the caller's copy and returns it. Callers
            // must store the result, as UpdateViewMove does with remainGoal =
            // remainGoal.UpdateTimer(...). Nothing is updated when there is no view, the agent is
            // disabled or the action's pause timer is running.
            if (viewObject != null && viewObject.AgentEnabled && viewObject.Data.IsPauseTimer == false) {
                total += Time.deltaTime;
                // While the agent is still computing a path, the remaining distance and the stall
                // timer are left as they are; only total advances.
                if (viewObject.Agent.pathPending == false) {
                    remain = viewObject.Agent.remainingDistance;
                    if (viewObject.IsMoving) {
                        timer = 0f;
                    } else {
                        timer += Time.deltaTime;
                    }
                }
            }
            return this;
        }
        /// <summary>
        /// 止まったままか
        /// </summary>
        public bool IsFrozen
        {
            // Thirty seconds of standing still while pathing counts as stuck, and UpdateViewMove
            // then stops treating the goal as live.
            get { return timer >= 30f; }
        }
        public RemainTimer ResetTimer()
        {
            // Returns a new value rather than changing this one, so the caller must assign it.
            return new RemainTimer(goal);
        }
    }

    /// <summary>
    /// Bit flags kept in bFlags as a raw uint that is written to and read from the save directly,
    /// so existing bit positions must keep their values for old saves to load correctly.
    /// </summary>
    [Flags]
    protected enum animalFlags
    {
        None = 0,
        Hide = 1<<0,			//!< 非表示
        MaxHappy = 1 << 1,      //!< 幸福度最大
        MinHappy = 1 << 2,      //!< 不幸度最大
        BattleMember = 1 << 3,  //!< 戦闘パーティ参加中
        RivalMorning = 1<<4,    //!< 午前のライバルイベント終了
        RivalAfternoon = 1<<5,  //!< 午後のライバルイベント終了
        RivalEvening = 1<<6,    //!< 夕方のライバルイベント終了
        RivalNight = 1<<7,      //!< 夜のライバルイベント終了
        StopWalk = 1 << 8,      //!< 歩き停止中
        OldView = 1 << 9,       //!< 一つ前の時間帯で表示した
        AlreadyPos = 1 << 10,	//!< ポジション設定済み
        NeedSaveBattle = 1 << 11, //!< 街から戦闘に参加した優先チェック
        StockMonster = 1<<12,   //!< ストックされているモンスターセーブフラグ
        EnemyPvP  = 1 << 13,    //!< Enemy NPC
        Dungeon = 1 << 14,      //!< ダンジョン管理下
        GaveCostume = 1 << 15,  //!< 服の防具をあげた
        /// <summary>
        /// Like GaveCostume, each of these four bits has its own Is property that marks the save
        /// dirty, and ResetGaveFlag clears them all.
        /// </summary>
        GaveGlass = 1 << 16,
        GaveShoulder = 1 << 17,
        GaveHead = 1 << 18,
        GaveHip = 1 << 19,
    }
    /// <summary>
    /// Holds every animalFlags bit. Apart from load and save, only chkBasicFlags, setBasicFlags and
    /// clrBasicFlags read or write it, through basicFlags.
    /// </summary>
    protected uint bFlags;
    /// <summary>満腹度</summary>
    protected byte hungry;
    /// <summary>幸福値の下限</summary>
    public const int MinHappyValue = -127;
    /// <summary>幸福値の上限</summary>
    public const int MaxHappyValue = 127;
    /// <summary>幸福値計算用</summary>
    public const int HappyRange = 115;
    /// <summary>幸福値計算用</summary>
    protected const int happyRange2 = 96;

    /// <summary>
    /// Signed byte that the Happy setter and AddHappy pass through Range with MinHappyValue and
    /// MaxHappyValue (−127 and 127) as bounds. Values of ±115 (HappyRange) or beyond drive the
    /// MaxHappy and MinHappy flags.
    /// </summary>
    private sbyte happy;
    /// <summary>
    /// 友達達
    /// </summary>
    [System.NonSerialized]
    protected List<FriendData> listFriends;
    /// <summary>
    /// 友達達
    /// </summary>
    protected FriendInfo[] friendInfos;
    /// <summary>動物の番号</summary>
    private uint animalId;
    /// <summary>思考番号(デバッグ用)</summary>
    protected ushort thinkId;
    /// <summary>3S param[Agi|Str|Spe]</summary>
    protected AnimalData.Param[] param = new AnimalData.Param[] {
        new AnimalData.Param(     0,     0,     0,     0,     0),	// test agi
        new AnimalData.Param(     0,     0,     0,     0,     0),	// test Str
        new AnimalData.Param(     0,     0,     0,     0,     0),	// test Spi
    };
    /// <summary>疲労ポイント</summary>
    private int fatiguePoint;
    /// <summary>最終的に行動した日時</summary>
    protected GameDate lastActionDate;
    /// <summary>エリア</summary>
    protected GamePoint nowPoint;
    /// <summary>保存時のオールドエリア</summary>
    private ushort saveOldArea;
    /// <summary>
    /// 脱走カウンタ
    /// </summary>
    [System.NonSerialized]
    protected int countRescue;
    /// <summary>種族コード</summary>
    protected byte tribe;
    /// <summary>行動データ</summary>
    protected ActionData actionData;
    /// <summary>動物のアイドリング状態</summary>
    protected byte idle;
    /// <summary>アニメション状態</summary>
    [System.NonSerialized]
    protected WorkingMotions currentMotion;
    /// <summary>モーション開始時間</summary>
    [System.NonSerialized]
    private float safeMotionBegTime;
    /// <summary>WorkingMotionの終了時に使う引き数</summary>
    [System.NonSerialized]
    private object endWorkingMotionParam;
    /// <summary>終了時に使うアクションモード</summary>
    [System.NonSerialized]
    protected ActionData.ActionCode saveActionCode;
    /// <summary>
    /// モーションの強制終了する時間
    /// </summary>
    private const float workingMotionTimeoutLimit = 5f;
    /// <summary>アクセサリーの変更カウンター</summary>
    [System.NonSerialized]
    protected int changeBagChecker;
    /// <summary>装備している武器</summary>
    protected WeaponData equipWeapon;
    /// <summary>もっている武器</summary>
    protected List<WeaponData> weapons;
    /// <summary>
    /// 保有スキル
    /// </summary>
    [System.NonSerialized]
    protected List<SkillData> skills;
    /// <summary>
    /// 装備スキル
    /// </summary>
    protected SkillData[] equipSkills;
    /// <summary>表示用インスタンス</summary>
    [System.NonSerialized]
    private Animal viewObject;
    /// <summary>目に見えない目的地</summary>
    [System.NonSerialized]
    private RemainTimer remainGoal;
    /// <summary>
    /// 体色なし
    /// </summary>
    public const byte BodyColorNone = 0;
   
    /// <summary>
    /// 何重がけまでゆるすか
    /// </summary>
    private const int markerLimit = 8;
    /// <summary>過去のマーキング</summary>
    private byte marker;

    /// <summary>
    /// Raw byte behind curEvent, saved and loaded directly, so the event label must fit in a byte.
    /// </summary>
    protected byte curEvt;
    /// <summary>強化装備</summary>
    protected EnchantData enchantData;

    /// <summary>友達リスト用</summary>
    [System.NonSerialized]
    protected static int friendListUpdateCount = 0;
    /// <summary>
    /// 保存の必要があるか
    /// </summary>
    [System.NonSerialized]
    protected static bool changeFlag = false;
    /// <summary>
    /// 新規作成
    /// </summary>
    /// <returns></returns>
    public AnimalData(GameDate today)
    {
		// Takes the next serial id from save data; NewSerialID also marks the save dirty when that
		// id is non-zero.
		animalId = NewSerialID;

        // Every stat starts at level 30 with a Max drawn by RangeRandom(140, 150), and with no
        // experience, Add or Timer.
        for (int i = 0; i < param.Length; i++) {
            int now = 30;
            int max = UnityUtility.RangeRandom(140, 150);
            int exp = 0;
            int add = 0;
            int timer = 0;
            param[i] = new Param(now, max, exp, add, timer);
        }
		// Stores a copy of the given date's value rather than the object itself, so later Set
		// calls in UpdateTimer only change this copy.
		lastActionDate = (today != null)? new GameDate (today.Value): null;

		saveOldArea = 0;
		// A new creature appears in the area given by WorldData.NewPortArea and is counted in that
		// area's traffic at once.
		nowPoint = new GamePoint(WorldData.NewPortArea);
		WorldData.AppendAreaTraffic(nowPoint.Area);

        // Tribe is Unknown at this point, so IsHuman and the other tribe checks are false while
        // ResetAction runs.
        Tribe = AnimalData.TribeCode.Unknown;
		ResetAction();
	}

    /// <summary>
    /// セーブデータからの読み込み
    /// </summary>
    protected AnimalData(TribeCode iniTrib)
    {
        // Reads the fields in exactly the order Save5792 writes them after its leading tribe byte;
        // here the tribe comes in as the argument instead. Any change to one of these two methods
        // must be mirrored in the other.
        tribe = (byte)iniTrib;
        animalId = SaveManager.ReadUInt();
        // An id of 0 marks an empty record. Save5792 writes nothing after it, so reading stops
        // here and the other fields keep their initializer or default values.
        if (animalId == 0) {
            return;
        }
        bFlags = SaveManager.ReadUInt();
		hungry = SaveManager.ReadByte();

		happy = SaveManager.ReadSByte();

		// The friend count is a single byte. Zero leaves friendInfos null rather than an empty
		// array.
		int num = SaveManager.ReadByte();
		if (num > 0) {
			friendInfos = new FriendInfo[num];
			for (int i = 0; i < num; i++) {
				friendInfos[i] = FriendInfo.Load5792 ();
			}
		}

        thinkId = SaveManager.ReadUShort();

        // Replaces the initializer array. Each stat goes through the five-argument Param
        // constructor, so loaded Now, Max and Add pass through the same Range bounds as new
        // values.
        param = new Param[3];

        for (int i = 0; i <= 2; i++) {
            ushort now = SaveManager.ReadUShort();
            ushort max = SaveManager.ReadUShort();
            int exp = SaveManager.ReadInt();
            short add = SaveManager.ReadShort();
            int timer = SaveManager.ReadInt();
            param[i] = new Param(now, max, exp, add, timer);
        }

		fatiguePoint = SaveManager.ReadInt();

		saveOldArea = SaveManager.ReadUShort();
        idle = SaveManager.ReadByte();
        marker = SaveManager.ReadByte();
        curEvt = SaveManager.ReadByte();

        equipWeapon = WeaponData.Load5792();
        num = SaveManager.ReadByte();
        if (num > 0) {
            equipSkills = new SkillData[num];
            for (int i = 0; i < num; i++) { 
                equipSkills[i] = SkillData.Load5792();
            }
        }
        // nowPoint and actionData are each preceded by a presence flag and stay null when that
        // flag is false.
        lastActionDate = SaveManager.ReadGameDate();
		if (SaveManager.ReadBool ()) {
			nowPoint = GamePoint.Load5792 ();
		}
		if (SaveManager.ReadBool ()) {
			actionData = ActionData.Load5792 ();
		}
        // The legacy lists listFriends, weapons and skills are not read here and remain null after
        // loading.
        enchantData = SaveManager.ReadEnchantData();
    }

    /// <summary>
    /// 友達リストの更新を記録
    /// </summary>
    protected void changeMarkFriendList()
	{
        // Counts only changes to the player's own friend list; sortFriends calls this after every
        // reorder.
        if (IsPlayer) {
            friendListUpdateCount++;
        }
    }

    /// <summary>
    /// Typed view of bFlags that the three flag helpers work through.
    /// </summary>
    private animalFlags basicFlags { get { return (animalFlags)bFlags; } }
    /// <summary>
    /// 条件確認
    /// </summary>
    /// <param name="on"></param>
    /// <returns></returns>
    protected bool chkBasicFlags(animalFlags on)
    {
        // True when any bit of `on` is set, so passing several flags tests whether at least one of
        // them is set.
        return (basicFlags & on) != 0;
    }
    /// <summary>
    /// セット
    /// </summary>
    /// <param name="on"></param>
    protected void setBasicFlags(animalFlags on)
    {
        // Sets the bits without touching changeFlag; callers that need the save marked set
        // changeFlag themselves.
        bFlags = (uint)(basicFlags | on);
    }
    /// <summary>
    /// クリア
    /// </summary>
    /// <param name="off"></param>
    protected void clrBasicFlags(animalFlags off)
    {
        // Clears only the given bits and, like setBasicFlags, leaves changeFlag alone.
        bFlags = (uint)(basicFlags & (~off));
    }
    /// <summary>
    /// ストックされてます
    /// </summary>
    public bool IsStockSave
    {
        get {
            return chkBasicFlags(animalFlags.StockMonster);
        }
        // Unlike most neighbouring flag properties, this setter does not mark the save as changed.
        set {
            if (value) {
                setBasicFlags(animalFlags.StockMonster);
            } else {
                clrBasicFlags(animalFlags.StockMonster);
            }
        }
    }
    /// <summary>
    /// ポジション設定済み
    /// </summary>
    public bool IsAlreadyPos
    {
        get
        {
            // Cleared on every area change so that InitializeCurrentPoint computes a new position.
            // It is set again once a position has been chosen or copied from the view.
            return chkBasicFlags(animalFlags.AlreadyPos);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.AlreadyPos);
            }
            else
            {
                clrBasicFlags(animalFlags.AlreadyPos);
            }
        }
    }
    /// <summary>
    /// 一つ前の表示かを古い場所から判断する
    /// </summary>
    public bool IsOldView
    {
        get
        {
            // The NowArea setter sets this when the creature was active before the move or is
            // active after it. InitializeCurrentPoint reads it to place the creature at the
            // entrance it came through.
            return chkBasicFlags(animalFlags.OldView);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.OldView);
            }
            else
            {
                clrBasicFlags(animalFlags.OldView);
            }
        }
    }

    /// <summary>
    /// 画面表示を停止
    /// </summary>
    public bool IsHide
    {
        // The NowArea setter uses this to decide whether to update the area lists, and a hidden
        // creature is not added to the new area's animals.
        get { return chkBasicFlags(animalFlags.Hide); }
        set { 
            changeFlag = true;
            if (value) {
                setBasicFlags(animalFlags.Hide);
            } else {
                clrBasicFlags(animalFlags.Hide);
            }
        }
    }
    /// <summary>
    /// 動物たちの移動を停止
    /// </summary>
    public bool IsStoppedWalk
    {
		get { 
			// The answer comes only from the view object, so it is false whenever no initialized
			// view exists.
			if (IsView) {
				return ViewObject.IsStoppedWalk;
			}
			return false;
		}
    }
    /// <summary>
    /// 服をあげた
    /// </summary>
    public bool IsGaveCostume
    {
        get
        {
            // Set when a costume was given. ResetGaveFlag clears it together with the four
            // accessory bits.
            return chkBasicFlags(animalFlags.GaveCostume);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.GaveCostume);
            }
            else
            {
                clrBasicFlags(animalFlags.GaveCostume);
            }
        }
    }
    public bool IsGaveGlass
    {
        get
        {
            return chkBasicFlags(animalFlags.GaveGlass);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.GaveGlass);
            }
            else
            {
                clrBasicFlags(animalFlags.GaveGlass);
            }
        }
    }
    public bool IsGaveShoulder
    {
        get
        {
            return chkBasicFlags(animalFlags.GaveShoulder);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.GaveShoulder);
            }
            else
            {
                clrBasicFlags(animalFlags.GaveShoulder);
            }
        }
    }
    public bool IsGaveHead
    {
        get
        {
            return chkBasicFlags(animalFlags.GaveHead);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.GaveHead);
            }
            else
            {
                clrBasicFlags(animalFlags.GaveHead);
            }
        }
    }
    public bool IsGaveHip
    {
        get
        {
            return chkBasicFlags(animalFlags.GaveHip);
        }
        set
        {
            changeFlag = true;
            if (value)
            {
                setBasicFlags(animalFlags.GaveHip);
            }
            else
            {
                clrBasicFlags(animalFlags.GaveHip);
            }
        }
    }
    public void ResetGaveFlag()
    {
        // Goes through the properties, so each clear also sets changeFlag.
        IsGaveCostume = false;
        IsGaveGlass = false;
        IsGaveShoulder = false;
        IsGaveHead = false;
        IsGaveHip = false;
    }

    /// <summary>走っているか</summary>
    public virtual bool IsRunning { get { return false; } }
    /// <summary>性別</summary>
    public virtual ProfileData.SexCode Sex { get { return ProfileData.SexCode.Unknown; } }
    /// <summary>女か</summary>
    public virtual bool IsFemale { get { return false; } }
    /// <summary>男か</summary>
    public virtual bool IsMale { get { return false; } }
    /// <summary>生きているか</summary>
    public virtual bool IsLiving { get { return true; } }
    /// <summary>手動操作か</summary>
    public bool IsManual
    {
        get {
            // Only the player can be under manual control. While under home restraint and not yet
            // home, while leading or following a date, or in the dead-view state, actionData stays
            // in charge. Otherwise manual control applies once the current action has finished or
            // was never set.
            if (IsPlayer) {
                HumanData human = GetHuman;
                if (human.IsHomeRestraint && !human.IsArrivedHome) {
                    return false;
                }
                if (human.IsDateLeader || human.IsDateChaser || human.IsDeadViewPC) {
                    return false;
                }
                return actionData.IsFinished || actionData.IsUnknown;
            }
            return false;
        }
    }

    /// <summary>
    /// 戦闘中
    /// </summary>
    public bool IsBattle { get { return ViewObject != null ? ViewObject.IsBattle : false; } }
    /// <summary>
    /// パーティフラグ
    /// </summary>
    public bool IsBattleMember
    {
        get { return chkBasicFlags(animalFlags.BattleMember); }
        set
        {
            // Joining a party also raises NeedSaveBattle, while leaving clears only BattleMember.
            // NeedSaveBattle then stays set until ClearNeedSaveFlag succeeds.
            if (value) {
                setBasicFlags(animalFlags.BattleMember | animalFlags.NeedSaveBattle);
            } else {
                clrBasicFlags(animalFlags.BattleMember);
            }
            changeFlag = true;
        }
    }
    /// <summary>
    /// ダンジョン関係で保存が必要か
    /// </summary>
    public bool IsNeedSaveDungeon
    {
        get {
            // Only humans report NeedSaveBattle here. Other tribes answer false even when the bit
            // is set, and setDisableSimleSavePC sets that bit for any tribe.
            if (IsHuman) {
                return chkBasicFlags(animalFlags.NeedSaveBattle);
            }
            return false;
        }
    }
    /// <summary>
    /// どっちかが敵対フラグ
    /// </summary>
    public bool IsEnemyPvP
    {
        get
        {
            return chkBasicFlags(animalFlags.EnemyPvP);
        }
        set
        {
            // Only turning the flag on marks the save dirty; clearing it does not.
            if (value) {
                changeFlag = true;
                setBasicFlags(animalFlags.EnemyPvP);
            } else {
                clrBasicFlags(animalFlags.EnemyPvP);
            }
        }
    }
    /// <summary>
    /// ダンジョンや戦闘中はクリアできない
    /// </summary>
    /// <returns></returns>
    public bool ClearNeedSaveFlag()
    {
        // Refuses, and returns false, while a human is in a dungeon or a battle party, so the
        // pending save mark survives. Other tribes are always cleared. ChangeCancel calls this for
        // every creature after a full save.
        if (IsHuman) {
            HumanData human = GetHuman;
            if (human.IsDungeon || human.IsBattleMember) {
                return false;
            }
        }
        clrBasicFlags(animalFlags.NeedSaveBattle);
        return true;
    }

    public virtual string FullName { get { return Name; } }

    /// <summary>腹いっぱいの数値</summary>
    protected int limitHungry
    {
        // Top of the hunger scale. Hungry, IncHungry and DecHungry pass values through Range with
        // 0 and this value as bounds, and IsFullHungry tests for equality with it.
        get { return 15; }
    }
    protected int pooHungry
    {
        // At 12 or more IsFullyFed is true; the full scale runs from 0 to 15.
        get { return 12; }
    }
    protected int pooResetHungry
    {
        get { return 10; }
    }
    /// <summary>腹いっぱいだった時質問されない数値</summary>
    protected int stuffedHungry
    {
        // Below 7, IsHungry and IsTalkHungry7 report hunger.
        get { return 7; }
    }
    /// <summary>腹いっぱいだった時質問されない数値</summary>
    protected int talkHungry
    {
        // Below 2, IsTalkHungry reports hunger.
        get { return 2; }
    }

    /// <summary>
    /// おなかのすき具合
    /// </summary>
    public int Hungry
	{
        get { return hungry; }
        // Passes the value through Range with bounds 0 and limitHungry before the byte cast, and
        // marks the save dirty.
        set { hungry = (byte)UnityUtility.Range(0, limitHungry, value); changeFlag = true; }
    }
    /// <summary>
    /// 満腹
    /// </summary>
    public bool IsFullHungry { get { return hungry == limitHungry; } }
    /// <summary>
    /// 空腹
    /// </summary>
    public bool IsZeroHungry { get { return hungry == 0; } }

    /// <summary>
	/// おなかすいた
	/// </summary>
    public virtual bool IsHungry { get { return hungry < stuffedHungry; } }

    /// <summary>
	/// おなかすいた
	/// </summary>
    public bool IsTalkHungry7 { get { return hungry < stuffedHungry; } }
    /// <summary>
	/// おなかすいた
	/// </summary>
    public bool IsTalkHungry { get { return hungry < talkHungry; } }
    /// <summary>
    /// On the 0 to 15 scale: 12 or more is fully fed, below 7 is hungry, and below 2 is hungry
    /// enough for talk.
    /// </summary>
    public bool IsFullyFed { get { return hungry >= pooHungry; } }

    public void DecHungry()
    {
        // Steps by one through the same bounds as the setter, so decrementing at 0 hands −1 to
        // Range rather than subtracting from the byte.
        hungry = (byte)UnityUtility.Range(0, limitHungry, hungry - 1);
        changeFlag = true;
    }
    public void IncHungry()
    {
        hungry = (byte)UnityUtility.Range(0, limitHungry, hungry + 1);
        changeFlag = true;
    }
    /// <summary>
    /// 現在の時間帯のライバルイベントが終了済みか
    /// 未終了なら終了済みにする
    /// </summary>
    private bool isRivalHourEnd
    {
        get {
            // Reading this property has a side effect. The first read in a time slot marks that
            // slot done and returns false, and later reads in the same slot return true.
            // AddParamExp relies on this to grant at most one rival catch-up level per slot. Hours
            // outside the four listed slots never report done.
            switch (WorldData.SaveData.Today.ValueHour) {
                case GameDate.Hour.Morning:
                    if (chkBasicFlags(animalFlags.RivalMorning)) {
                        return true;
                    } else {
                        changeFlag = true;
                        setBasicFlags(animalFlags.RivalMorning);
                    }
                    break;
                case GameDate.Hour.Afternoon:
                    if (chkBasicFlags(animalFlags.RivalAfternoon)) {
                        return true;
                    } else {
                        changeFlag = true;
                        setBasicFlags(animalFlags.RivalAfternoon);
                    }
                    break;
                case GameDate.Hour.Evening:
                    if (chkBasicFlags(animalFlags.RivalEvening)) {
                        return true;
                    } else {
                        changeFlag = true;
                        setBasicFlags(animalFlags.RivalEvening);
                    }
                    break;
                case GameDate.Hour.Night:
                    if (chkBasicFlags(animalFlags.RivalNight)) {
                        return true;
                    } else {
                        changeFlag = true;
                        setBasicFlags(animalFlags.RivalNight);
                    }
                    break;
                default:
                    break;
            }
            return false;
        }
        set {
            // Only false has an effect: it clears all four slot bits. ToZeroImpression does this
            // when the day changes.
            if (value == false) {
                changeFlag = true;
                clrBasicFlags(animalFlags.RivalMorning | animalFlags.RivalAfternoon | animalFlags.RivalEvening | animalFlags.RivalNight);
            }
        }
    }
    private bool isRivalMorningEnd
    {
        get {
            // Reads the morning bit without the marking side effect that isRivalHourEnd has.
            return chkBasicFlags(animalFlags.RivalMorning);
        }
    }

    /// <summary>
    /// ふん
    /// </summary>
    /// <returns></returns>
    public virtual bool DropPoo()
    {
        // The base implementation reports that nothing was dropped.
        return false;
    }
    /// <summary>
    /// 幸福度
    /// </summary>
    public int Happy
    {
        get { return happy; }
        // Passes the value through Range with −127 and 127 as bounds, marks the save dirty, and
        // refreshes the happiness flags and effects. AddHappy does the same for a delta.
        set { happy = (sbyte)UnityUtility.Range(MinHappyValue, MaxHappyValue, value); changeFlag = true; updateHappyEffect(); }
    }
    /// <summary>
    /// にこちゃん
    /// </summary>
    private void updateHappyEffect()
    {
        // The old flag states are read first, so each bit is written only when it changes.
        // Happiness of 115 or more sets MaxHappy, −115 or less sets MinHappy, and values in
        // between clear them. Example: 120 sets MaxHappy, and a later drop to 110 clears it. The
        // permanent view effect is refreshed afterwards in every case.
        bool f = IsHappy;
        bool u = IsUnHappy;
        if (happy >= HappyRange) {
            if (f == false) {
                setBasicFlags(animalFlags.MaxHappy);
            }
        } else {
            if (f) {
                clrBasicFlags(animalFlags.MaxHappy);
            }
        }
        if (happy <= -HappyRange) {
            if (u == false) {
                setBasicFlags(animalFlags.MinHappy);
            }
        } else {
            if (u) {
                clrBasicFlags(animalFlags.MinHappy);
            }
        }
        updatePermanencyEffect();
    }
    /// <summary>
    /// 幸福度を増減させる
    /// </summary>
    public int AddHappy(HappyData.Type hdv)
    {
        // Looks up the delta for this kind of happiness event and applies it through
        // AddHappy(int).
        int val = HappyData.Value(hdv);
        return AddHappy(val);
    }
    /// <summary>
    /// 幸福度を増減させる
    /// </summary>
    /// <param name="add"></param>
    public int AddHappy(int add)
    {
        // Returns the value after bounding. Happy 120 plus 20 goes through Range with 127 as the
        // upper bound, and MaxHappy is then set.
        happy = (sbyte)UnityUtility.Range(MinHappyValue, MaxHappyValue, happy + add);
        updateHappyEffect();
        changeFlag = true;
        return happy;
    }
    /// <summary>
    /// かなしみ
    /// </summary>
    public bool IsUnHappy
    {
        get
        {
            return chkBasicFlags(animalFlags.MinHappy);
        }
    }
    /// <summary>
    /// よろこび
    /// </summary>
    public bool IsHappy
    {
        get
        {
            return chkBasicFlags(animalFlags.MaxHappy);
        }
    }

    /// <summary>
    /// The base creature has no friend slots. This 0 also makes isFriendTribe false, which blocks
    /// AddImpression and ResetImpression.
    /// </summary>
    protected virtual int limitFriendCount { get { return 0; } }
    public int LimitFriendCount { get { return limitFriendCount; } }
    /// <summary>
    /// Returns the live array, so calls such as ClearTodayTalkMark on ListFriends[i] change the
    /// stored entries in place.
    /// </summary>
    public FriendInfo[] ListFriends { get { return friendInfos; } }
    /// <summary>
	/// 中間ファイル変換前処理
	/// 可変インスタンスはNull
    /// NPCの装備品は決まった職業の武器スキルだけが入る
	/// </summary>
	public void ConvertSaveData()
    {
        // Moves the legacy list fields into the compact saved ones before saving: friends into
        // friendInfos, an NPC's weapon list into equipWeapon, and slotted skills into equipSkills.
        // Each legacy list is set to null afterwards, so a second call changes nothing further.
        if (listFriends != null) {
            if (listFriends.Count > 0 && friendInfos == null) {
                List<FriendInfo> save = new List<FriendInfo>();
                for (int i = 0; i < listFriends.Count; i++) {
                    FriendData data = listFriends[i];
                    if (data != null) {
                        // An entry without live data is kept only when its profile exists and has
                        // a DeathDay; other such entries are dropped.
                        if (data.Data == null) {
                            ProfileData one = WorldData.FindProfile(data.Who);
                            if (one == null || one.DeathDay == null) {
                                continue;
                            }
                        }
                        save.Add(new FriendInfo(data));
                    }
                }
                friendInfos = save.ToArray();
            }
            listFriends = null;
        }
        if (weapons != null) {
            // Players keep their weapons in User, so only NPCs choose a weapon here: first any
            // existing entry flagged as equipped, otherwise the best one picked by
            // AutoEquipWeapon.
            if (IsPlayer == false) {
                if (equipWeapon.IsExist == false) {
                    foreach (WeaponData one in weapons) {
                        if (one.IsExist && one.IsEquipped) {
                            equipWeapon = one;
                            break;
                        }
                    }
                    if (equipWeapon.IsExist == false) {
                        AutoEquipWeapon(weapons);
                    }
                }
            }
            weapons = null;
        }
        if (skills != null) {
            if (skills.Count > 0 && equipSkills == null) {
                List<SkillData> list = null;
                for (int i = 0; i < skills.Count; i++) {
                    SkillData one = skills[i];
                    // Only skills assigned to a slot are kept, so an NPC stores nothing but its
                    // equipped skills.
                    if (one.IsExist && one.Slot != SkillSlot.None) {
                        if (list == null) {
                            list = new List<SkillData>();
                        }
                        list.Add(one);
                    }
                }
                if (list != null) {
                    equipSkills = list.ToArray();
                }
            }
            skills = null;
        }
    }
    public int ListFriendsCount
    {
        get {
            return (ListFriends != null) ? ListFriends.Length : 0;
        }
    }
    /// <summary>
    /// 友達を登録するときに限界オーバーしていないか確認する
    /// </summary>
    /// <param name="fd"></param>
    protected void addFriend(FriendInfo fd)
    {
        // Entries that do not exist are ignored. When the list is full, its last entry, the lowest
        // after sortFriends, is replaced outright if it is only an Acquaintance. Otherwise that
        // entry loses one impression point and the new friend is appended, which leaves the list
        // one over the limit until sortFriends drops its last entry.
        if (fd.IsExist)
        {
            int count = ListFriendsCount;
            if (count >= limitFriendCount)
            {
                // 最悪の相手を削除して無条件に追加する
                int nx = count - 1;
                if (friendInfos[nx].Rank == FriendRank.Acquaintance) {
                    friendInfos[nx] = fd;
                    return;
                }
                friendInfos[nx].AddImpression(-1);	// 無条件で知人に降格
            }
            if (friendInfos == null || friendInfos.Length == 0) {
                friendInfos = new FriendInfo[1];
                friendInfos[0] = fd;
            } else {
                // The array is rebuilt through a List because an array cannot grow in place.
                List<FriendInfo> links = new List<FriendInfo>(friendInfos);
                links.Add(fd);
                friendInfos = links.ToArray();
            }
        }
    }
	/// <summary>
	/// 友達を一人削除
	/// </summary>
	public void RemoveFriend(AnimalData mob)
	{
		// Removes every entry whose Who equals the other creature's id; the other creature's own
		// list is not touched.
		if (mob != null && ListFriends != null && ListFriends.Length > 0) {
            List<FriendInfo> links = new List<FriendInfo>(friendInfos);
            links.RemoveAll(f => { return (f.Who == mob.AnimalId); });
            friendInfos = links.ToArray();
		}
	}
	/// <summary>
	/// 友達を削除
	/// </summary>
	protected void removeAllFriends()
	{
        friendInfos = null;
    }
    /// <summary>
    /// 友達情報を返す
    /// </summary>
    public FriendInfo FindFriend(uint who)
    {
        // Returns the first existing entry for the id, or FriendInfo.None when the list is missing
        // or has no match.
        if (ListFriends != null) {
            for (int i = 0; i < ListFriends.Length; i++) {
                FriendInfo fd = ListFriends[i];
                if (fd.IsExist && fd.Who == who) {
                    return fd;
                }
            }
        }
        return FriendInfo.None;
    }
    /// <summary>
    /// 紹介する友達情報を返す
    /// </summary>
    public FriendInfo FindIntroduce()
    {
        // Returns the first existing entry flagged IsIntroduce in list order, which after
        // sortFriends is the highest-scoring such entry.
        if (ListFriends != null) {
            for (int i = 0; i < ListFriends.Length; i++) {
                FriendInfo fd = ListFriends[i];
                if (fd.IsExist && fd.IsIntroduce) {
                    return fd;
                }
            }
        }
        return FriendInfo.None;
    }
    /// <summary>
    /// 友達リストの位置を返す
    /// </summary>
    public int FindFriendIndex(uint who)
    {
		// A result of −1 means not found; callers index ListFriends only after checking for a
		// non-negative result.
		if (ListFriends != null) {
			for (int i = 0; i < ListFriends.Length; i++) {
				FriendInfo fd = ListFriends [i];
				if (fd.IsExist && fd.Who == who) {
					return i;
				}
			}
		}
		return -1;
	}
    /// <summary>
    /// ランクを返す
    /// </summary>
    public FriendRank FindFriendRank(uint who)
    {
        int index = FindFriendIndex(who);
        if (index >= 0) {
            return ListFriends[index].Rank;
        }
        return FriendRank.Unknown;
    }
    /// <summary>
    /// 今日もう話したか
    /// </summary>
    /// <param name="mob"></param>
    /// <returns></returns>
    public bool IsAlreadyTalk(AnimalData mob)
    {
		// A creature that is null or not in the list counts as not yet talked to today.
		if (mob != null) {
			int index = FindFriendIndex (mob.AnimalId);
			if (index >= 0) {
				return ListFriends [index].IsAlreadyTalk;
			}
		}
		return false;
	}
    /// <summary>
    /// 話していない状態にする
    /// </summary>
    /// <param name="mob"></param>
    public void ClearTodayTalkMark(AnimalData mob)
    {
        if (mob != null) {
            int ind = FindFriendIndex(mob.AnimalId);
            if (ind >= 0) {
                ListFriends[ind].ClearTodayTalkMark();
            }
        }
    }
    /// <summary>
    /// 人間からプレゼント
    /// </summary>
    /// <param name="mob"></param>
    public void SetGifyDaily(AnimalData mob)
    {
        // A gift is recorded only from a human who is already in the friend list.
        if (mob != null && mob.IsHuman) {
            int ind = FindFriendIndex(mob.AnimalId);
            if (ind >= 0) {
				ListFriends [ind].SetGiftDaily ();
			}
		}
	}
    /// <summary>
    /// 人間からプレゼントもらったか
    /// </summary>
    /// <param name="mob"></param>
    protected bool isGifyDaily(AnimalData mob)
    {
		if (mob != null && mob.IsHuman) {
			int index = FindFriendIndex (mob.AnimalId);
			if (index >= 0) {
				return ListFriends [index].IsGiftDaily;
			}
		}
		return false;
	}
    /// <summary>
    /// 婚約できるか
    /// </summary>
    public virtual bool IsCanEngagement
    {
        get { return false; }
    }
    public virtual bool IsCanLover
    {
        get { return false; }
    }
    /// <summary>
    /// ランクごとの数を数える
    /// </summary>
    /// <param name="rank"></param>
    /// <param name="bc"></param>
    /// <param name="gc"></param>
    /// <param name="fc"></param>
    private void updateCountFriend(FriendRank rank, ref int bc, ref int gc, ref int fc)
    {
        // Adds one rank to the cumulative tiers that limitCheckFriend uses. DontLike and Friends
        // count as friends; Disagreeable and GoodFriend also count as good friends; any other rank
        // except Unknown and Acquaintance counts in all three tiers.
        switch (rank) {
            case FriendRank.Unknown:
                break;
            case FriendRank.Acquaintance:
                break;
            case FriendRank.DontLike:
            case FriendRank.Friends:
                fc++;
                break;
            case FriendRank.Disagreeable:
            case FriendRank.GoodFriend:
                gc++;
                fc++;
                break;
            default:
                bc++;
                gc++;
                fc++;
                break;
        }

    }
    /// <summary>
    /// ランクごとの人数制限を超えたら降格させる
    /// </summary>
    /// <returns></returns>
    protected bool limitCheckFriend(uint priority)
    {
        bool isChange = false;
        // Tier caps come from the friend limit. With limitFriendCount 10 the best tier holds at
        // most 6 entries, the good tier 7 and the friends tier 8, and each tier also counts the
        // entries of the tiers above it.
        int c3 = limitFriendCount - 4;
        int c2 = limitFriendCount - 3;
        int c1 = limitFriendCount - 2;
        int bestFriend = 0;
        int goodFriend = 0;
        int friends = 0;

        // For an NPC the player's entry is counted first and then skipped in the loop, so it is
        // never demoted here. The priority creature, whose relation has just changed, is handled
        // the same way.
        if (IsPlayer == false) {
            int pcind = FindFriendIndex(HumanData.PlayerId);
            if (pcind >= 0) {
                updateCountFriend(ListFriends[pcind].Rank, ref bestFriend, ref goodFriend, ref friends);
            }
        }
        if (priority != 0 && HumanData.PlayerId != priority) {
            int pcind = FindFriendIndex(priority);
            if (pcind >= 0) {
                updateCountFriend(ListFriends[pcind].Rank, ref bestFriend, ref goodFriend, ref friends);
            }
        }

		// Walks the list in sorted order, so the entries that overflow a tier are the
		// lowest-scoring ones in it. Entries without live data are neither counted nor demoted.
		for (int i = 0; i < ListFriends.Length; i++) {
            if (ListFriends[i].Data == null) {
                continue;
            }
            if (ListFriends[i].Data.IsPlayer) {
                continue;
            }
            if (priority != 0 && ListFriends[i].Who == priority) {
                continue;
            }
            FriendRank r = ListFriends[i].Rank;
            // Ranks above BestFriend fill all three tiers but are never demoted.
            if (r > FriendRank.BestFriend) {
                bestFriend++;
                goodFriend++;
                friends++;
            } else {
                switch (r) {
                    case FriendRank.DontLike:
                    case FriendRank.Friends:
                        // Overflow in the friends tier drops the entry to Acquaintance and takes
                        // back the count. With limit 10, the ninth counted friend is demoted.
                        if (++friends > c1) {
                            friends--;
                            ListFriends[i].ChangeFriendRank(r, FriendRank.Acquaintance);
                            isChange = true;
                        }
                        break;
                    case FriendRank.Disagreeable:
                    case FriendRank.GoodFriend:
                        friends++;
                        if (++goodFriend > c2) {
                            goodFriend--;
                            // Overflowing entries in the good and best tiers move down by two enum
                            // values, so each of these ranks must have its demotion target
                            // declared exactly two values below it.
                            ListFriends[i].ChangeFriendRank(r, (FriendRank)((int)r - 2));
                            isChange = true;
                        }
                        break;
                    case FriendRank.Rival:
                    case FriendRank.BestFriend:
                        friends++;
                        goodFriend++;
                        if (++bestFriend > c3) {
                            bestFriend--;
                            ListFriends[i].ChangeFriendRank(r, (FriendRank)((int)r - 2));
                            isChange = true;
                        }
                        break;
                }
            }
        }
        return isChange;
    }
	/// <summary>
	/// 順位付け
	/// </summary>
    protected void sortFriends(uint priority = 0)
    {
        // Sorts by SortValue with the highest first, demotes entries that exceed the tier caps,
        // re-sorts when anything was demoted, and then drops at most one trailing entry when the
        // list is longer than limitFriendCount; that is the single extra entry addFriend can add.
        if (ListFriends != null && ListFriends.Length > 0) {
            List<FriendInfo> links = new List<FriendInfo>(friendInfos);
            // The subtracting comparator yields descending order, which relies on the difference
            // of two SortValues fitting in an int.
            links.Sort((x, y) => { return y.SortValue - x.SortValue; });
            friendInfos = links.ToArray();

            if (limitCheckFriend(priority)) {
                links = new List<FriendInfo>(friendInfos);
                links.Sort((x, y) => { return y.SortValue - x.SortValue; });            
            }

            // When nothing was demoted, links still holds the list sorted in the first pass, and
            // trimming works on that.
            if (links.Count > limitFriendCount) {
                links.RemoveAt(links.Count - 1);
            }

            friendInfos = links.ToArray();
            changeMarkFriendList();
        }
    }
    /// <summary>
    /// 仲良しになれる種族か
    /// </summary>
    protected bool isFriendTribe { get { return (limitFriendCount > 0); } }
    /// <summary>
    /// 人間以外の生きている友達の数
    /// </summary>
    /// <returns></returns>
    public int CountAnimalFriend()
    {
        // Counts friends whose live data exists, is living and is not human; entries without data
        // are ignored.
        int count = 0;
        if (ListFriends != null) {
            for (int i = 0; i < ListFriends.Length; i++) {
                AnimalData an = ListFriends[i].Data;
                if (an != null && an.IsLiving && an.IsHuman == false) {
                    count++;
                }
            }
        }
        return count;
    }
    /// <summary>
    /// 相手への仲良し度
    /// </summary>
    /// <param name="you"></param>
    /// <returns></returns>
    public int ImpressionYou(AnimalData you)
    {
        // Returns 0 for a null or unlisted creature, which looks the same as a listed entry with
        // neutral impression.
        if (you != null) {
            int index = FindFriendIndex(you.animalId);
            if (index >= 0) {
                return ListFriends[index].Impression;
            }
        }
        return 0;
    }
    /// <summary>
    /// 仲良し度をゼロにする
    /// </summary>
    public void ResetImpression(AnimalData you)
    {
        // Brings the impression back to zero by adding its negative through AddImpression. It
        // needs two distinct creatures that both have friend slots, and the reverse relation is
        // left as it is.
        if (you != null && animalId != you.animalId && isFriendTribe && you.isFriendTribe) {
			if (ListFriends != null) {
				int index = FindFriendIndex (you.AnimalId);
                if (index >= 0) {
                    ListFriends[index].AddImpression(-ListFriends[index].Impression);
                }
            }
        }
    }

    /// <summary>
    /// 仲良し度
    /// </summary>
    /// <param name="man"></param>
    /// <param name="imp"></param>
    public void AddImpression(AnimalData man, int imp)
    {
        // Updates only this creature's view of `man`. Pairs where either side is a PvP enemy are
        // ignored entirely, as are self-relations and tribes without friend slots.
        if (IsEnemyPvP || man.IsEnemyPvP) {
            return;
        }
        if (animalId != man.animalId && isFriendTribe && man.isFriendTribe) {
            // Relations involving the player are never scaled. The block below scales only
            // positive gains between two adult NPC humans.
            if (IsPlayer || man.IsPlayer) {
            } else {
                HumanData me = GetHuman;
                HumanData ot = man.GetHuman;
                if (imp > 0 && me != null && me.IsAdult && ot != null && ot.IsAdult) {
                    float cnt;
                    // Scale factors: 1, or 1.5 with IsBoostLoveNPC, when either adult is younger
                    // than AgeAdult + 2; otherwise 1.5, or 3 with the boost. Example: imp 10
                    // between two older adults with the boost becomes 30, and imp 3 at 1.5
                    // truncates to 4.
                    if (me.Age < ProfileData.AgeAdult + 2 || ot.Age < ProfileData.AgeAdult + 2) {
                        if (WorldData.IsBoostLoveNPC) {
                            cnt = 1.5f;
                        } else {
                            cnt = 1f;
                        }
                    } else {
                        if (WorldData.IsBoostLoveNPC) {
                            cnt = 3f;
                        } else {
                            cnt = 1.5f;
                        }
                    }
                    imp = (int)(imp * cnt);
                }
            }
            bool isFind = false;
			if (ListFriends != null) {
				int ind = FindFriendIndex (man.AnimalId);
				if (ind >= 0) {
                    ListFriends[ind].AddImpression(imp);
                    isFind = true;
                }
			}
			// An unlisted creature becomes a new entry carrying the impression, and it is added
			// under the limit rules of addFriend.
			if (! isFind) {
                FriendInfo info = new FriendInfo(man);
                info.AddImpression(imp);
                addFriend(info);
            }
            // Sorting with man's id as priority keeps the relation that just changed out of the
            // demotion pass.
            sortFriends(man.AnimalId);
        }
    }
    /// <summary>
    /// 付き合う
    /// </summary>
    /// <param name="man"></param>
    /// <returns></returns>
    public virtual bool SetLover(HumanData man)
    {
		return false;
	}
    /// <summary>
    /// 婚約
    /// </summary>
    /// <param name="man"></param>
    /// <returns></returns>
    public virtual bool SetFiance(HumanData man)
    {
		return false;
	}
    /// <summary>
    /// 結婚
    /// </summary>
    /// <param name="man"></param>
    /// <returns></returns>
    public virtual bool SetHusband(HumanData man, bool isCanCheck)
    {
        return false;
    }
    /// <summary>
    /// ご挨拶
    /// </summary>
    public string SayAutoHello(AnimalData hit)
    {
        // The hit argument is not used; the text always comes from AutoHelloText.
        return AutoHelloText;
	}
    /// <summary>
    /// 一日一回のあいさつの初期化
    /// </summary>
	public void CleanAutoHello()
    {
        if (ListFriends != null) {
            for (int i = 0; i < ListFriends.Length; i++) {
                ListFriends[i].ResetAutoHello();
            }
        }
    }
    private void updateZeroHappy()
    {
        // 空腹の人間は幸福度が0以下なら変えない
        if (Tribe == TribeCode.Human && IsHungry) {
            // A hungry human whose happiness is zero or below keeps that value instead of decaying
            // toward zero.
            if (Happy <= 0) {
                return;
            }
        }
        // Happiness decays by 5% and the cast truncates toward zero: 100 becomes 95 and −50
        // becomes −47 (from −47.5). Going through the Happy setter also refreshes the flags.
        Happy = (int)(Happy * 0.95f);
    }
    /// <summary>
	/// 日付変更時に仲良し度などを０にする
	/// </summary>
	public virtual void ToZeroImpression()
    {
        // Daily reset. While initial data is being generated creatures start full; otherwise
        // hunger drops by 8 with a floor of 0, so 15 becomes 7 and 5 becomes 0.
        if (WorldData.IsMakingInitialData) {
            Hungry = limitHungry;
        } else {
            Hungry = Math.Max(0, Hungry - 8);
        }
        updateZeroHappy();
        // Every friend entry is reset through ToZero, then the list is re-sorted and trimmed. The
        // four rival slots and StopWalk are cleared for the new day.
        if (ListFriends != null) {
            changeFlag = true;
            for (int i = 0; i < ListFriends.Length; i++) {
                ListFriends[i].ToZero();
            }
            sortFriends();
        }
        isRivalHourEnd = false;
        clrBasicFlags(animalFlags.StopWalk);
    }
    /// <summary>
    /// 保存が必要
    /// </summary>
    public static bool IsChanged
    {
        // A single static flag shared by all creatures; a change to any creature sets it.
        get { return changeFlag; }
    }
    /// <summary>
    /// キャンセル
    /// </summary>
    public static void ChangeCancel(bool fullsave)
    {
        // Drops the dirty mark. With fullsave every creature also tries ClearNeedSaveFlag, which
        // keeps the mark for humans still in a dungeon or a battle party.
        changeFlag = false;
        if (fullsave && WorldData.DictAnimals != null && WorldData.AnimalsCount > 0) {
            foreach (AnimalData one in WorldData.DictAnimals.Values) {
                one.ClearNeedSaveFlag();
            }
        }
    }
    /// <summary>
    /// 新しいID
    /// </summary>
    public uint NewSerialID
    {
        get {
            // Reads the next id from save data and marks the save dirty when it is non-zero. An id
            // of 0 would make Save5792 write an empty record.
            uint id = WorldData.SaveData.NextAnimalId;
            if (id != 0) {
                AnimalData.changeFlag = true;
            }
			return id;
        }
    }
	/// <summary>
	/// 動物の番号
	/// </summary>
	public uint AnimalId { get { return animalId; } }
    /// <summary>
    /// プレイヤーかどうか
    /// </summary>
    public bool IsPlayer {
        get {
            // Always false while initial data is being generated; otherwise true only for a
            // non-zero id equal to the save's PlayerId.
            if (WorldData.IsMakingInitialData) {
                return false;
            }
            return (AnimalId != 0 && AnimalId == WorldData.SaveData.PlayerId); 
        }
    }
	public virtual string Name { get { return null; } }
	public virtual string PlateName { get { return Name; } }
    /// <summary>
    /// 総合内容
    /// </summary>
    public Param[] GetParams
    {
        get {
            // Returns the live array. Param is a struct, so calls through an element of this array
            // change the stored stat, while copies taken from it do not.
            return param;
        }
    }

    /// <summary>
    /// 素早さ、体力、精神力で一番高いもの
    /// </summary>
    /// <returns></returns>
    public ParamCode Best3S
    {
        get {
            // Returns the index of the highest Now. Ties keep the earlier index because the
            // comparison is strict, so equal stats report Agility. The index is cast to ParamCode,
            // which relies on the array order Agility, Strength, Spirit.
            int bestinx = 0;
            for (int i = 1; i < param.Length; i++) {
                if (param[bestinx].Now < param[i].Now) {
                    bestinx = i;
                }
            }
            return (ParamCode)bestinx;
        }
    }
    public int TotalValue3S
    {
        get {
            return param[(int)ParamCode.Agility].Now + param[(int)ParamCode.Strength].Now + param[(int)ParamCode.Spirit].Now;
        }
    }
    public int AverageValue3S
    {
        get {
            int total = TotalValue3S;
            if (total != 0) {
                // Integer average: 100 + 101 + 101 = 302 gives 100.
                return (int)(total / 3);
            }
            return 0;
        }
    }

    /// <summary>
    /// 3Sアクセス
    /// </summary>
    /// <param name="code"></param>
    /// <returns></returns>
    public Param GetParam(ParamCode code)
    {
        // Returns a copy, so AddExp on the result would not change the stored stat; AddParamExp
        // therefore works on this.param directly.
        return param[(int)code];
    }
    /// <summary>
    /// パラメータが1上がったの文字でエフェクト表示
    /// </summary>
    /// <param name="code"></param>
    private void levelupEffect(ParamCode code)
    {
        // Picks the effect name for the stat and shows it above the view; AddEffectToTop does
        // nothing without an initialized view.
        string name = null;
        switch (code) {
            case ParamCode.Agility:
                name = "upagi";
                break;
            case ParamCode.Strength:
                name = "upstr";
                break;
            case ParamCode.Spirit:
                name = "upspr";
                break;
            default:
                return;
        }
        AddEffectToTop(name);
    }

    /// <summary>
    /// パラメータを上げる
	/// 外部呼び出し
    /// </summary>
    public void AddParamLevel(ParamCode code, int value)
    {
        // Raises a stat by up to `value` levels by passing exactly the missing experience for each
        // next level through AddParamExp, so boosts, mirroring to the active human and
        // achievements still apply. It stops early when no experience is needed or when no level
        // followed, as happens at the cap.
        while (value-- > 0) {
            int inx = this.param[(int)code].Now;
            int next = this.param[(int)code].NextExp;
            int exp = this.param[(int)code].Exp;
            int need = next - exp;
            if (need > 0) {
                AddParamExp(code, need);
                if (inx < this.param[(int)code].Now) {
                    continue;
                }
            }
            break;
        }
        // The achievement is counted per level gained, inside AddParamExp.
    }

	/// <summary>
	/// 実績の更新
	/// </summary>
	/// <param name="code"></param>
	private void updateAchivement3S(ParamCode code)
	{
		// Only the player earns these achievements: one step on the stat's own counter and one on
		// All3S, for each call that gained at least one level.
		if(IsPlayer) {
			switch (code) {
				case ParamCode.Agility:
					WorldData.Achievement.UpdateCount (AchievementData.Condition.Speed, 1);
					break;
				case ParamCode.Strength:
					WorldData.Achievement.UpdateCount (AchievementData.Condition.Stamina, 1);
					break;
				case ParamCode.Spirit:
					WorldData.Achievement.UpdateCount (AchievementData.Condition.Spirit, 1);
					break;
			}
			WorldData.Achievement.UpdateCount (AchievementData.Condition.All3S, 1);
		}
	}
    /// <summary>
    /// パラメータの経験値を加算する
	/// 外部から呼ばれます
    /// </summary>
    public  void AddParamExp(ParamCode code, int value)
    {
		// プレイヤーが経験値を獲得したら操作中の人間にも反映される (プレイヤー以外の人間)
		if(IsPlayer) {
			// The player's experience is also handed, before any boost, to the active human when
			// that human is not the player.
			HumanData hc = WorldData.PeekActiveHuman ();
			if (hc != null && hc.IsPlayer == false) {
				hc.AddParamExp (code, value);
			}
		}
		if (IsHuman) {
			HumanData hd = GetHuman;
			if (hd != null) {
				// A human's own boost may change the amount before it reaches the stat.
				value = hd.GetExpBoost3S (code, value);
			}
		}

		// 3Sの加算
		int lv = this.param [(int)code].AddExp (value);
		// AddExp ran on the array element itself, so the level change is stored. Any level gained
		// shows the effect and counts toward achievements.
		if (lv > 0) {
			levelupEffect (code);
			updateAchivement3S(code);
		} else if (IsPlayer == false && IsHuman && WorldData.Companys.Rivals.IsFightRival(GetHuman)) {
			// When no level was gained, a fighting rival NPC whose 3S total is below the player's
			// gets a catch-up. At most once per time slot, through isRivalHourEnd, one random stat
			// still below its Max receives exactly enough experience for one level.
			HumanData pc = WorldData.PlayerData;
			if (pc != null && pc.TotalValue3S > TotalValue3S) {
				if (isRivalHourEnd == false) {
					ParamCode par = EnumUtility.Random<ParamCode> ();
					if (param[(int)par].Now < param[(int)par].Max) {
						// The amount is NextExp minus Exp, so exactly one level is granted,
						// without the human boost and without an achievement.
						lv = param [(int)par].AddExp (param [(int)par].NextExp - param [(int)par].Exp);
						if (lv > 0) {
							levelupEffect (par);
						}
					}
                }
			}
		}
    }
    /// <summary>
    /// 経験値をもらう。
	/// 外部から呼ばれます
    /// </summary>
    public void AddAllParamExpFromWeapon(int total)
    {
        // Spreads weapon experience over all three stats through GetParamExpFromWeapon, skipping
        // any stat whose share rounds down to 0.
        if (total > 0) {
            foreach (ParamCode code in Enum.GetValues(typeof(ParamCode))) {
                int expr = GetParamExpFromWeapon(code, total);
                if (expr > 0) {
                    AddParamExp(code, expr);
                }
            }
        }
    }
    /// <summary>
    /// 武器にあったのを足す
    /// </summary>
    public int GetParamExpFromWeapon(ParamCode code, int total)
    {
        if (total > 0) {
            // The stat that matches the weapon's attribute gets half and the others a quarter: a
            // total of 100 yields 50, 25 and 25, while a total of 3 yields 1, 0 and 0, so only the
            // matching stat gains.
            return (code == WeaponAttributeExt.GetParamCode(WeaponAttribute)) ? total / 2 : total / 4;
        }
        return 0;
    }
	/// <summary>
	/// 外部から呼ばれます
	/// 全パラメータに均等に経験値を加算
	/// </summary>
	public void AddAllParamExp(int total)
	{
        if (total > 0) {
            // Each stat gets total / 3 with the remainder dropped: 10 gives 3 each, and totals
            // below 3 give nothing.
            int expr = total / 3;
            if (expr > 0) {
                foreach (ParamCode code in Enum.GetValues(typeof(ParamCode))) {
                    AddParamExp(code, expr);
                }
            }
        }
    }
    /// <summary>
    /// 3Sのうち最小のやつ
    /// </summary>
    /// <returns></returns>
    public int MinValue3S()
    {
        // A value of 0 doubles as the not-yet-set marker, so a stat at 0 is replaced by any later
        // one. Now values 0, 40 and 30 give 30, and only three zero stats return 0.
        int val = 0;
        foreach (ParamCode code in Enum.GetValues(typeof(ParamCode))) {
            int anxgi = param[(int)code].Now;
            if (val == 0 || anxgi < val) {
                val = anxgi;
            }
        }
        return val;
    }
    /// <summary>素早さ</summary>
    public int AgilityNow
    {
        get { return param[(int)ParamCode.Agility].Now; }
    }
    /// <summary>体力</summary>
    public int StrengthNow
    {
        get { return param[(int)ParamCode.Strength].Now; }
    }
    /// <summary>精神力</summary>
    public int SpiritNow
    {
        get { return param[(int)ParamCode.Spirit].Now; }
    }
    /// <summary>エンチャントの加算値</summary>
    public int ParamBoost(ParamCode code)
    {
        // Counts only while at least one enchantment is equipped. An undefined code shares the
        // default label with Agility.
        if (IsEquipEnchant) {
            ItemType type;
            switch (code) {
                default:
                case ParamCode.Agility:
                    type = ItemType.BoostAgility;
                    break;
                case ParamCode.Strength:
                    type = ItemType.BoostStrength;
                    break;
                case ParamCode.Spirit:
                    type = ItemType.BoostSpirit;
                    break;
            }
            return (int)(GetEnchantEffectValue(type));
        }
        return 0;
    }
    /// <summary>エンチャント込みの素早さ</summary>
    public int AgilityBoost { get { return UnityUtility.Range(0, Param.LimitParam, AgilityNow + ParamBoost(ParamCode.Agility)); } }
    /// <summary>エンチャント込みの体力</summary>
    public int StrengthBoost { get { return UnityUtility.Range(0, Param.LimitParam, StrengthNow + ParamBoost(ParamCode.Strength)); } }
    /// <summary>エンチャント込みの精神力</summary>
    public int SpiritBoost { get { return UnityUtility.Range(0, Param.LimitParam, SpiritNow + ParamBoost(ParamCode.Spirit)); } }
    public int NowFatigue { get { return fatiguePoint; } }
	public void AddFatigue(int value)
	{
        // Positive values raise fatigue and negative values lower it. Increases are ignored where
        // AreaData.IsFomosArea holds for the current area. The result passes through Range with 0
        // and MaxFatigue as bounds, the save is marked only when the value actually changed, and
        // any increase also triggers TalkData.AddEmotionEffect for this creature.
        if (value != 0) {
            // ジャングル、火山は回復しないことにする
            if (value > 0 && AreaData.IsFomosArea(NowArea)) {
                return;
            }
            var old = fatiguePoint;
            fatiguePoint = UnityUtility.Range(0, MaxFatigue, fatiguePoint + value);
            if (old != fatiguePoint) {
                AnimalData.changeFlag = true;
            }
            if (value > 0) {
                TalkData.AddEmotionEffect(this, 6, WorldData.IsTalk);
            }
        }
    }
    public void AddFatigueMax()
    {
        // Adding the full maximum drives fatigue to the upper bound whatever its current value,
        // unless the area ignores increases.
        AddFatigue(MaxFatigue);
    }
    public int MaxFatigue
    {
        get {
            // Strength counts fully, Spirit at 0.75 and Agility at 0.25, scaled by 100/512 and
            // truncated. A new creature at 30/30/30 gets (30 + 7.5 + 22.5) × 100 / 512 = 11, and
            // stats of 150 each give 58.
            return (int)((StrengthNow + (AgilityNow * 0.25f) + (SpiritNow * 0.75f)) * 100f / 512f);
        }
    }
	/// <summary>
	/// NPCが疲れたかどうか判断
	/// </summary>
	public bool IsFatigueNPC
	{
		get {
            // Below 25% of the maximum an NPC is never tired, and at 90% or more it always is. In
            // between, the chance grows with fatigue through RangeRandom(0, max) <= NowFatigue.
            // With a maximum of 58 the two thresholds are 14 and 52.
            int max = MaxFatigue;
            if (NowFatigue >= (max * 25 / 100)) {
                if (NowFatigue >= (max * 90 / 100) || UnityUtility.RangeRandom(0, max) <= NowFatigue) {
                    return true;
                }
            }
			return false;
		}
	}
    /// <summary>
    /// These percentage thresholds use integer arithmetic, so with a maximum of 11 half is 5 and
    /// 80% is 8.
    /// </summary>
    public bool IsFatigueMax { get { return NowFatigue >= MaxFatigue; } }
    public bool IsFatigueHalf { get { return NowFatigue >= MaxFatigue * 50 / 100; } }
	public bool IsFatigue80Per { get { return NowFatigue >= MaxFatigue * 80 / 100; } }
    /// <summary>
    /// 採取限界値を決める
    /// </summary>
    public bool TestFatigueByGather
    {
        get {
            // Returns true only from 80% of the maximum upward, by comparing RangeRandom(0, 100)
            // with a threshold of 50 below 90%, 75 below the maximum, and 100 at or above it.
            int max = MaxFatigue;
            int now = NowFatigue;
            if (now >= (max * 80 / 100)) {  // 80%
                int per;
                if (now >= (max * 90 / 100)) {  // 90%
                    if (now >= max) {
                        per = 100;
                    } else {
                        per = 75;
                    }
                } else {
                    per = 50;
                }
                if (UnityUtility.RangeRandom(0, 100) <= per) {
                    return true;
                }
            }
            return false;
        }
    }
	public bool IsView
	{
        get {
            // Needs an attached and initialized view and is false while initial data is being
            // generated, so every view-dependent step is skipped then.
            return ViewObject != null && ViewObject.IsInitialized && (WorldData.IsMakingInitialData == false);
        }
	}
    /// <summary>
    /// アクティブプレイヤーと同じエリアか
    /// </summary>
    public bool IsActive
	{
		get {
			// The player is always active. Other creatures are active only when in the player's
			// area, and never when no player data exists.
			if (IsPlayer) {
				return true;
			}
			HumanData pc = WorldData.PlayerData;
			if (pc != null) {
				return AreaNameExt.IsEqual (pc.NowArea, NowArea);
			}
			return false;
		}
	}
    /// <summary>
    /// 現在のポイント
    /// </summary>
    public GamePoint NowPoint
    {
        get { return nowPoint; }
    }
    /// <summary>
    /// ポイント変更
    /// </summary>
    public void SetNowPoint(Vector3 position, Vector3 angle)
    {
        // Writes into the existing GamePoint; nothing is stored when nowPoint is null.
        if (nowPoint != null) {
            nowPoint.Point = position;
            nowPoint.Angle = angle;
        }
    }
    /// <summary>
    /// ポイント変更
    /// </summary>
    public void SetNowPoint(Vector3 position)
    {
        if (nowPoint != null) {
            nowPoint.Point = position;
        }
    }
    /// <summary>
    /// ポイントのベクトル
    /// </summary>
    public Vector3 PointV3
    {
        // Reads nowPoint directly; unlike NowArea it has no fallback for a null point.
        get { return nowPoint.Point; }
    }
    public virtual AreaName HomeArea { get { return AreaName.unknown; } }
	public virtual AreaName BedArea { get { return HomeArea; } }
    /// <summary>
    /// 家のエリアか照らし合わせる	
    /// </summary>
    /// <param name="area"></param>
    /// <returns></returns>
    public bool TestHome(AreaName area)
    {
        // Matches the home area exactly or, for an area that AreaData.IsHome2FArea accepts, the
        // same name with the home's trailing 1F replaced: a home named houseA1F would match
        // houseA2F, which has the same length and prefix. Unknown areas never match.
        AreaName home = HomeArea;
        if (home.IsUnknown() || area.IsUnknown()) {
            return false;
        }
        if (AreaNameExt.IsEqual(home, area)) {
            return true;
        }
        if (AreaData.IsHome2FArea(area)) {
            string ss = home.ToString();
            string se = area.ToString();
            int hn = ss.Length;
            // hn > 2 keeps a non-empty prefix after the two-character floor suffix is removed.
            if (hn > 2 && se.Length == hn) {
                int stp = hn - 2;
                string l1 = ss.Substring(stp);
                if (l1 == "1F") {
                    string l0 = ss.Substring(0, stp);
                    string rt = se.Substring(0, stp);
                    if (l0.Equals(rt)) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 家についたか
    /// </summary>
    public bool IsArrivedHome
    {
        get { return TestHome(NowArea); }
    }
    /// <summary>
    /// エリア移動時の疲労回復
    /// </summary>
    private void updateAreaChangeFatigue()
    {
        // Arriving at the home area or the thermae area removes all fatigue, and any other area
        // removes half, rounded down: 41 loses 20 and becomes 21.
        int up;
        if (NowArea == HomeArea || NowArea == AreaData.ThermaeArea) {
            up = -NowFatigue;
        } else {
            up = -(NowFatigue / 2);
        }
        AddFatigue(up);
    }
    /// <summary>前にいたエリア</summary>
    public AreaName OldArea
    {
        // Stored as the ushort saveOldArea, so AreaName values must fit in 16 bits.
        get { return (AreaName)saveOldArea; }
        set {
            changeFlag = true;
            saveOldArea = (ushort)value;
        }
    }
	/// <summary>
	/// プレイヤーを追いかけてきたか
	/// </summary>
	public bool IsPlayersChase
	{
        get {
            // True only when this creature and the player both have a known previous area and this
            // creature was flagged as visible when it last moved.
            if (OldArea.IsUnknown () || WorldData.PlayerData == null || WorldData.PlayerData.OldArea.IsUnknown ()) {
			} else if (IsOldView) {
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// エリアを作る時専用
	/// </summary>
	public void InitNowArea(AreaName area)
	{
		// Places the creature while areas are being built. Unlike the NowArea setter, it does not
		// cancel motions, change fatigue or remove the creature from the previous area's lists,
		// and it always adds it to the current area's animals.
		AreaName save = NowArea;
		
		OldArea = save;

		nowPoint = new GamePoint (area);
		SetIdle (IdleCode.Standing);

		WorldData.UpdateAreaTraffic (save, nowPoint.Area);
		WorldData.AppendCurrentAreaAnimals (this);
		IsAlreadyPos = false;
        if (IsHuman) {
			HumanData hd = GetHuman;
			hd.ClearOutDungeon();  // ダンジョンターゲット消す
        }
    }
    /// <summary>現在のエリア</summary>
    public AreaName NowArea
    {
        // A creature without a point reports AreaName.unknown.
        get { return nowPoint != null ? nowPoint.Area : AreaName.unknown; }
        set {
			AreaName save = NowArea;
			// A move to the area already held is ignored, as long as that area is enabled.
			if (save.IsEnable () && AreaNameExt.IsEqual (save, value)) {
				return;
			}
			// A visible human who is a PvP enemy does not move; it is hidden instead and keeps its
			// area.
			if(IsHuman && IsEnemyPvP && IsHide == false) {
				IsHide = true;
				return;
			}

			// Whether the creature was active is captured before the move, so IsOldView below is
			// true when it was visible on either side of the move.
			bool act = IsActive;
			OldArea = save;
			CancelWorkingMotion ();
			// 移動前の情報の消去
			actionData.ClrOldAction ();

			// While nowPoint still holds the old area, a hidden, active or player creature is
			// removed from the current area's list and its view is erased.
			if (IsHide || IsActive || IsPlayer) {
				WorldData.DeleteCurrentAreaAnimals (this);
				WorldData.EraseAnimalView (this);
			}

            // A new GamePoint drops the old position, so InitializeCurrentPoint has to compute one
            // for the new area; IsAlreadyPos is cleared below for the same reason.
            nowPoint = new GamePoint(value);
			AreaName aret = nowPoint.Area;
            updateAreaChangeFatigue();
            SetIdle(IdleCode.Standing);
            // どこからどこへ動いたかを記録する
            WorldData.UpdateAreaTraffic(save, aret);
               
            // Only a visible creature that ends up in the player's area, or the player itself,
            // joins the current area's animal list.
            if (IsHide == false) {
                if (IsActive || IsPlayer) { 
                    WorldData.AppendCurrentAreaAnimals(this);
                }
            }
			if (act || IsActive) {
				IsOldView = true;
			} else {
				IsOldView = false;
			}
			IsAlreadyPos = false;
            if (IsHuman) {
                HumanData human = GetHuman;
				human.ClearOutDungeon ();  // ダンジョンターゲット消す
                if (IsPlayer) {
                    if (AreaNameExt.IsEqual(aret, AreaName.area_reference)) {
                        WorldData.Achievement.SetComplete(AchievementData.Kind.FirstDataRoom);
                    } else if (AreaNameExt.IsEqual(aret, AreaName.area_reference2)) {
                        WorldData.Achievement.SetComplete(AchievementData.Kind.FirstAquarium);
                    }
                } else {
                    // An NPC human who has just arrived home has the talked-today mark cleared for
                    // the spouse when married, for both parents when a child, and for a random
                    // friend otherwise.
                    if (human.TestHome(OldArea) == false && human.TestHome(aret)) {
                        if (human.IsMarriaged) {
                            HumanData hu = human.GetHusband;
                            if (hu != null) {
                                human.ClearTodayTalkMark(hu);
                            }
                        } else if (human.IsChild) {
                            ProfileData pfi = human.Profile.Mother;
                            if (pfi != null) {
                                human.ClearTodayTalkMark(pfi.LifeData);
                            }
                            pfi = human.Profile.Father;
                            if (pfi != null) {
                                human.ClearTodayTalkMark(pfi.LifeData);
                            }
                        } else {
                            human.ClearTodayTalkMarkRandom();
                        }
                    }
                }
			}
		}
    }

	/// <summary>
	/// 管理エリアチェンジ
	/// </summary>
	public void ChangeCurrentArea(AreaName area, bool sceneChange = true)
	{
		// Ends any battle this creature is in and, when its dungeon party has reached a dead end,
		// its dungeon flag, before the move. When the player leaves, a talk target standing in an
		// entrance area resumes walking and, if it is following a date, is sent on to another
		// area.
		BattleData bd = WorldData.ScanBattleByAnimalID (animalId);
        if (bd != null) {
            WorldData.RemoveBattle (bd.BattleId);
        }
        if (IsDungeon && WorldData.DungeonPartys.DeadEnd(AnimalId)) {
            SetDungeonFlag(false);
        }
		if (IsPlayer) {
			AnimalData talkTarget = actionData.TalkTarget;
			if (talkTarget != null && talkTarget.IsPlayer == false && AreaData.IsEntranceArea (talkTarget.NowArea)) {
				if (talkTarget.IsStoppedWalk) {
					talkTarget.ResumeWalk ();
				}
				AreaName back = AreaName.unknown;
				// For a date follower with an NPC partner: a partner in the same area walks one
				// adjoining area toward its goal and the follower is sent to that same area; a
				// partner elsewhere becomes the follower's destination.
				if (talkTarget.IsHuman && talkTarget.GetHuman.IsDateChaser) {
					HumanData dt = talkTarget.GetHuman.GetActiveCouple;
					if (dt != null && dt.IsPlayer == false) {
						if (dt.IsStoppedWalk) {
							dt.ResumeWalk ();
						}
						if (AreaNameExt.IsEqual (dt.NowArea, talkTarget.NowArea)) {
							if (AreaNameExt.IsEqual (dt.NowArea, dt.GoalArea) == false) {
								back = LinkAreaData.Adjoin(dt.NowArea, dt.GoalArea);
								if (back.IsEnable()) {
									dt.ChangeCurrentArea (back);
								}
							}
						} else {
							back = dt.NowArea;
						}
					} else {
						// A date follower without an NPC partner steps one adjoining area toward
						// its own goal, or goes home when no such area exists.
						if (AreaNameExt.IsEqual (talkTarget.NowArea, talkTarget.GoalArea) == false) {
							back = LinkAreaData.Adjoin (talkTarget.NowArea, talkTarget.GoalArea);
						}
						if (back.IsEnable () == false) {
							back = talkTarget.HomeArea;
						}
					}
				} 
				if (back.IsEnable ()) {
					talkTarget.ChangeCurrentArea (back);
				}
			}
		}
		// The move itself happens through the NowArea setter, after the talk target has been dealt
		// with.
		NowArea = area;

        if (IsPlayer && sceneChange) {
            // The player's scene is reloaded only when the active scene is not already named after
            // the new area.
            if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals(area.ToString())) {
                WorldData.ResetWaitDraw();
                WorldData.SaveCurrentAreaName(area);
                WorldData.LoadCurrentAreaScene();
            }
        }
		countRescue = 0;	// 脱走のカウンタリセット
	}
	public void EventWarp(AreaName area)
	{
		// Forces a move for an event. It ends a running date, leaves a dungeon party, moves to the
		// area and then sets OldArea to that same area, and resets the action unless the human is
		// under home restraint.
		HumanData hum = GetHuman;
		if (hum != null && hum.IsDate) {
			HumanData.CoupleDate cd = hum.TodayDate;
			if (cd != null) {
				TalkData.ExitDate (hum, cd.Data, false);
			}
		}
		if (IsDungeon) {
			WorldData.DungeonPartys.DeadEnd (AnimalId);
			SetDungeonFlag(false);
		}

		if (AreaNameExt.IsEqual (NowArea, area) == false) {
			ChangeCurrentArea (area);
			OldArea = area;
			if (hum == null || hum.IsHomeRestraint == false) {
				ResetAction ();	// これが大事
			}
		}
		// A human who is not standing has PlayerMove called at its current position, unless it is
		// at home or the target is one of the listed areas.
		if (IsStanding == false) {
			if (hum != null) {
				if (hum.IsArrivedHome ||
					AreaNameExt.IsEqual (area, AreaName.area_classroom) ||
					AreaNameExt.IsEqual (area, AreaName.area_tavern1) ||
                    AreaNameExt.IsEqual(area, AreaName.area_altar) ||
                    AreaNameExt.IsEqual(area, AreaName.area_thrones)) {
                    return;     // はいってはいけない条件
                }
			}
			if (hum != null) {
				Human human = hum.HumanObject;
				if (human != null) {
					human.PlayerMove (human.transform.position);
				}
			}
		}
	}
    /// <summary>
	/// いきなりゲームが始まった時ポジション決め
	/// </summary>
    public GamePoint InitializeCurrentPoint(AreaName area)
    {
		// Chooses a position on scene load and returns it. It returns null without a point, when
		// neither this creature nor the player is in the area, or for monsters. Placement tries in
		// turn: the saved position, the date partner's position, a free bed, a free chair, the
		// entrance linked to the previous area, the player's warp gate, a random purpose or
		// entrance object, and finally the origin.
		if (nowPoint == null) {
			return null;
		}
        if (NowArea.IsUnknown() || AreaNameExt.IsEqual(NowArea, area) == false) {
            if (AreaNameExt.IsEqual(WorldData.PlayerData.NowArea, area) == false)
            {
                return null;
            }
            // When this creature is not recorded in the area but the player is, the previous area
            // is cleared and placement continues.
            saveOldArea = 0;
        }
        if (IsMonster) {
			return null;
		}
		if (IsAlreadyPos) {
			// A saved position containing NaN is discarded. A valid one is reused only for a
			// standing creature, so sitters and sleepers claim a seat or bed again.
			if (float.IsNaN (nowPoint.Point.x) || float.IsNaN (nowPoint.Point.y) || float.IsNaN (nowPoint.Point.z)) {
				IsAlreadyPos = false;
			} else if (IsStanding) {
				return nowPoint;
			}
		}
		bool retry = false;
        if (IsHuman) {
            HumanData dat = GetHuman;
            if (dat != null) {
                HumanData pair = dat.GetActiveCouple;
                if (pair != null) {
                    if ((dat.IsDateChaser && pair.IsDateLeader) ||
                        (dat.IsDateLeader && pair.IsDateChaser)) {
                        // 互いの場所を知ってる
                        if (pair.GetActiveCouple.ManId == dat.ManId && AreaNameExt.IsEqual(area, pair.NowArea) && pair.IsView) {
                            SetNowPoint(GetObjectPosition(pair.ViewObject.gameObject), pair.NowPoint.Angle);
                            retry = true;
                        }
                    }
                }
            }
        }
        // The bed and chair steps run whether or not an earlier step found a point. Each claims
        // the nearest free zone by setting its StayCharacter.
        if (IsSleeping) {
            if (IsHuman) {
                List<GameObject> sotBed = findNearChairOrBed(WorldData.Tag.Bed);
                if (sotBed != null) {
                    foreach (GameObject zoneO in sotBed) {
                        ZoneBed zoneB = zoneO.GetComponent<ZoneBed>();
                        if (zoneB != null && zoneB.IsStayCharacter == false) {
                            zoneB.StayCharacter = ViewObject;
                            var lastt = zoneB.SleepMarker;
                            if (lastt != null) {
                                SetNowPoint(lastt.position, lastt.eulerAngles);
                                retry = true;
                                break;
                            }
                        }
                    }
                }
            } else if (IsImu) {
                List<GameObject> sotBed = findNearChairOrBed(WorldData.Tag.ImuBed);
                if (sotBed != null) {
                    foreach (GameObject zoneO in sotBed) {
                        Zone zoneB = zoneO.GetComponent<Zone>();
                        if (zoneB != null && zoneB.IsStayCharacter == false) {
                            zoneB.StayCharacter = ViewObject;
                            SetNowPoint(zoneB.transform.position, zoneB.transform.eulerAngles);
                            retry = true;
                            break;
                        }
                    }
                }
            }
        }
        if (IsSitting) {
            List<GameObject> sotChair = findNearChairOrBed(WorldData.Tag.Chair);
            if (sotChair != null) {
                foreach (GameObject zoneO in sotChair) {
                    ZoneChair zoneC = zoneO.GetComponent<ZoneChair>();
                    if (zoneC != null && zoneC.IsStayCharacter == false) {
                        zoneC.StayCharacter = ViewObject;
                        var sit = zoneC.SitDownMarker;
                        if (sit != null) {
                            SetNowPoint(sit.position, sit.eulerAngles);
                            retry = true;
                            break;
                        }
                    }
                }
            }
        }
        // Entrance placement applies only when no earlier step placed the creature and it was
        // flagged visible when it moved.
        if (OldArea.IsEnable () && IsOldView && retry == false) {
            GameObject[] array = WorldData.FindEntranceObjects();
            foreach (GameObject zoneO in array) {
                ZoneEntrance zoneE = zoneO.GetComponent<ZoneEntrance>();
                if (zoneE != null) {
                    AreaName link = zoneE.LinkAreaName;
                    AreaName oldar = OldArea;
                    // For the player an entrance area may stand in for the previous area: after
                    // leaving a home, the entrance linked to that home; after a public space or
                    // the tavern, the entrance linked to the current area.
                    if (IsPlayer && AreaData.IsEntranceArea(link)) {
                        if (AreaData.IsHomeArea(oldar)) {
                            if (AreaNameExt.IsEqual(link, AreaData.GetAreaLinkEntrance(oldar))) {
                                oldar = link;
                            }
                        } else if (AreaData.IsPublicSpaceArea(oldar) || oldar == AreaName.area_tavern1) {
                            if (AreaNameExt.IsEqual(link, AreaData.GetAreaLinkEntrance(NowArea))) {
                                oldar = link;
                            }
                        }
                    }
                    if (AreaNameExt.IsEqual(link, oldar)) {
                        SetNowPoint(GetObjectPosition(zoneO), zoneE.transform.eulerAngles);
                        retry = true;
                        break;
                    }
                }
            }
        }
        if (retry == false) {
            if (IsPlayer == true) {
                GameObject warpGate = WorldData.FindWithTag(WorldData.Tag.EntranceWarp);
                if (warpGate != null) {
                    ZoneEntrance entGate = warpGate.GetComponent<ZoneEntrance>();
                    if (entGate != null) {
                        SetNowPoint(GetObjectPosition(warpGate), entGate.transform.eulerAngles);
                        retry = true;
                    }
                }
            }
        }
        if (retry == false) {
            // Purpose-tagged objects are preferred, and entrances are the fallback when none
            // exist.
            GameObject[] go = WorldData.FindGameObjectsWithTag(WorldData.Tag.Purpose);
            if (go == null || go.Length == 0) {
                go = WorldData.FindEntranceObjects();
            }
            if (go != null && go.Length > 0) {
				GameObject one = go[UnityUtility.RangeRandom(0, go.Length)];
				if (one != null) {
					SetNowPoint(GetObjectPosition(one), one.transform.eulerAngles);
					retry = true;
				}
            }
        }
        if (retry == false) {
            // With no usable object at all, the creature is placed at the origin.
            SetNowPoint(Vector3.zero, Vector3.zero);
        } 
        // Marks the position as set and records this area as the previous one, so a later call
        // here reuses the point while the creature stands.
        IsAlreadyPos = true;
        OldArea = area;
        return nowPoint;
    }
    /// <summary>
    /// 指定タグのオブジェクトを集めてソートして返す
    /// </summary>
    private List<GameObject> findNearChairOrBed(WorldData.Tag tag)
    {
        // Orders the tagged objects by distance from the current point. The comparator scales the
        // difference by 1000 and truncates it, so objects within 0.001 units of each other compare
        // as equal.
        GameObject[] array = WorldData.FindGameObjectsWithTag(tag);
        if (array != null) {
            List<GameObject> list = new List<GameObject>(array);
            list.Sort((x, y) => {
                float dx = Vector3.Distance(NowPoint.Point, x.transform.position);
                float dy = Vector3.Distance(NowPoint.Point, y.transform.position);
                return (int)((dx - dy) * 1000f);
            });
            return list;
        }
        return null;
    }
	/// <summary>
	/// 移動先
	/// </summary>
	public AreaName GoalArea
	{
		get { 
            // A date leader always reports its action's target. A finished or unset action means
            // the goal is the current area, and a date follower heads for its partner's current
            // area.
            if (IsHuman && GetHuman.IsDateLeader) {
			} else if (actionData.IsFinished || actionData.IsUnknown) {
				return NowArea;
			} else if (IsHuman && GetHuman.IsDateChaser) {
				HumanData hd = GetHuman.GetActiveCouple;
				if (hd != null) {
					return hd.NowArea;
				}
			}
			return actionData.TargetArea;
		}
	}
	/// <summary>
	/// 移動先
	/// </summary>
	public string GoalAreaName
	{
		get { return AreaData.GetAreaName(GoalArea); }
	}
	/// <summary>
	/// 種族
	/// </summary>
	public TribeCode Tribe { get { return (AnimalData.TribeCode)tribe; } set { changeFlag = true; tribe = (byte)value; } }
	/// <summary>
	/// 行動設定
	/// </summary>
	/// <param name="act"></param>
	/// <param name="mob"></param>
	protected bool setActionData(ActionData.ActionCode act, AnimalData mob, AreaName def = AreaName.unknown)
	{
		// Travelers are never given wheat or vegetable work; those requests become fishing.
		if (mob.IsHuman) {
			HumanData mobHuman = mob.GetHuman;
            if (mobHuman.IsTraveler) {
                // 旅行者に畑仕事をさせない
                switch (act) {
                    case ActionData.ActionCode.Wheat:
                        act = ActionData.ActionCode.Fishing;
                        break;
                    case ActionData.ActionCode.Vegetable:
                        act = ActionData.ActionCode.Fishing;
                        break;
			}
            }
        }
        changeFlag = true;
        // Every action change first ends a running work motion, so its end callback runs before
        // the new ActionData replaces the old one.
        CancelWorkingMotion ();
		// Talk uses the ActionData constructor that takes only the partner; every other action
		// also passes the default area.
		if (act != ActionData.ActionCode.Talk) {
            actionData = new ActionData (act, mob, def);
		} else {
			if (IsPlayer == false && IsHuman && (GetHuman).IsAdult) {
				if (act == ActionData.ActionCode.Fishing) {
					if (WorldData.SaveData.Today.IsHarvestDay) {
						uint blo = 410u;
						HumanData me = GetHuman;
						if (me != null) {
							if (me.CountItem (blo) <= 0) {
                                if (WorldData.SaveData.Today.IsFishingCompetition) {
                                    me.AddItem(blo, 5, false);
								} else if (ShopData.ChoiceRandomAndBuy (me, 3, 1) != null) { // 暗転するかも
								}
							}
						}
					}
				}
			}
            actionData = new ActionData(mob);
		}
        return true;
	}
	/// <summary>
	/// 目的地への移動設定
	/// </summary>
	/// <param name="goal"></param>
	protected bool setActionData(AreaName goal)
	{
		// Refuses a destination that the dungeon license check rejects. An NPC human heading home
		// outside a date and outside a dungeon also updates the leader's house.
		if (AreaData.TestDungeonLicense (this, goal, true, false) == false) {
			return false;
		}
        if (IsHuman && IsPlayer == false) {
            HumanData human = GetHuman;
            if (human.TestHome (goal)) {
                if (human.IsDate == false && human.IsDungeon == false) {
				human.ChangeLeadersHouseByGoHome ();
                }
			}
		}
        changeFlag = true;
        CancelWorkingMotion ();
        actionData = new ActionData(goal);
        return true;
    }
	/// <summary>
	/// 行動と目的地の設定
	/// </summary>
	/// <param name="act"></param>
	/// <param name="goal"></param>
	protected bool setActionData(ActionData.ActionCode act, AreaName goal)
	{
		changeFlag = true;
		CancelWorkingMotion ();
		actionData = new ActionData(act, goal);
		return true;
	}
    /// <summary>
    /// 動物のアイドリング状態
    /// </summary>
    protected IdleCode idleCondition
    {
        // Stored as a byte so it can be saved directly; every assignment marks the save dirty.
        get { return (IdleCode)idle; }
        set { idle = (byte)value; changeFlag = true; }
    }
    public IdleCode GetIdle()
    {
        return idleCondition;
    }
    public virtual void SetIdle(IdleCode idle)
    {
        idleCondition = idle;
    }
    public virtual bool IsStanding { get { return (idleCondition == IdleCode.Standing); } }
	public virtual bool IsSitting { get { return (idleCondition == IdleCode.Sitting); } }
	public virtual bool IsSleeping { get { return (idleCondition == IdleCode.Sleeping); } }
	/// <summary>
	/// 動物のアイドリング状態
	/// </summary>
	public enum IdleCode {
		/// <summary>立っている</summary>
		Standing = 0,
		/// <summary>座っている</summary>
		Sitting = 1,
		/// <summary>寝ている</summary>
		Sleeping = 2,
	}
	/// <summary>作業モーション</summary>
	public enum WorkingMotions
	{
		/// <summary>なし</summary>
		None = 0,
		/// <summary>上</summary>
		WorkTop,
		/// <summary>真ん中</summary>
		WorkMiddle,
		/// <summary>下</summary>
		WorkBottom,
		/// <summary>採掘</summary>
		Mining,
		/// <summary>釣り</summary>
		FishingStart,
		/// <summary>普通のアイテム取得</summary>
		NormalItemGet,
		/// <summary>レアアイテム取得</summary>
		RareItemGet,
		/// <summary>毛刈り</summary>
		ShearingNormal,
		/// <summary>モンスターの毛刈り</summary>
		ShearingMonster,
		/// <summary>座る</summary>
		SitDown,
		/// <summary>寝る</summary>
		Sleep,
        PutItem,
        StandEat,
        SitDownEat,
		HugBaby,
		PickupItem,
	}
	/// <summary>
	/// Animator state names, one for each WorkingMotions value in declaration order: 17 entries for
	/// 17 members, with null for None.
	/// </summary>
	[System.NonSerialized]
	private static readonly string[] workMotionName = { null,
														"work_top",
														"work_middle",
														"work_bottom",
														"mining",
														"fishing_start",
														"fishing_Success",
														"fishing_great_Success",
														"kegari",
														"kegari_monster",
                                                        "sitdown",
														"sleep",
                                                        "item_put",
                                                        "stand_eat",
                                                        "sitdown_eat",
														"hug_baby",
														"item_pickup",
															};
    /// <summary>
    /// アニメーションの名前取得
    /// </summary>
    /// <param name="motion"></param>
    /// <returns></returns>
    public static string GetWorkMotionName(WorkingMotions motion)
	{
        // Indexes the table by enum value, so a new WorkingMotions member needs a name at the
        // matching position.
        return workMotionName[(int)motion];
	}

	/// <summary>
	/// 現在作業中か
	/// </summary>
	public bool IsWorkingMotion
	{
		get {
            // Counts only while the view is shown in the player's area and the action is in its
            // working phase. Reading it has a side effect: once 5 seconds have passed since
            // SetWorkingMotion, a motion still running is ended and false is returned, which acts
            // as a timeout.
            if (IsView && AreaNameExt.IsEqual(WorldData.PlayerData.NowArea, NowArea) && actionData.IsWorkingMotion) {
				// Real time is used, so the timeout keeps running when Unity's time scale changes.
				float now = Time.realtimeSinceStartup;
				if (now - safeMotionBegTime < workingMotionTimeoutLimit) {
					return true;
				}
                if (currentMotion != WorkingMotions.None) {		// 終わってない時だけ
                        EndWorkingMotion ();
				}
			}
			return false;
		}
    }
    /// <summary>
    /// モーション中断時のアイテム戻しと
    /// 終了時のアイテム出し
    /// </summary>
    public void EndWorkingMotion()
    {
        // Does nothing without a running motion. The motion, its parameter and its action code are
        // copied and cleared before any callback runs, so a callback that reaches EndWorkingMotion
        // again returns at once.
        if (currentMotion == WorkingMotions.None) {
            return;
        }
        object param = endWorkingMotionParam;
        WorkingMotions motion = currentMotion;
        ActionData.ActionCode act = saveActionCode;

        endWorkingMotionParam = null;
        currentMotion = WorkingMotions.None;
        saveActionCode = ActionData.ActionCode.None;

        // Date actions keep running. An NPC whose saved action was bathing, when its current
        // action is no longer bathing, keeps that current action; every other case finishes it.
        switch (actionData.Action) {
            case ActionData.ActionCode.DateLead:
            case ActionData.ActionCode.DateChase:
                break;
            default:
                if (IsPlayer == false && actionData.Action != ActionData.ActionCode.Bathing && act == ActionData.ActionCode.Bathing) {
                    // 風呂に入るときにIDLEになる
                } else {
                    actionData.SetFinish();
                }
                break;
        }
        if(IsView && IsHuman) {
            Human unit = (Human)ViewObject;
			// For NPC humans, sitting down after placing food starts eating at a table, and
			// finishing a seated meal sends them home.
			if (IsHuman && IsPlayer == false) {
				switch (motion) {
					case WorkingMotions.SitDown:
						if (actionData.Action == ActionData.ActionCode.PutFoodHome || actionData.Action == ActionData.ActionCode.PutFoodTavern) {
							this.GetHuman.StartEatFoodTable ();
							unit.ZoneAction (WorldData.Tag.Table);
						}
						break;
					case WorkingMotions.SitDownEat:
						this.GetHuman.GoHome ();
                        break;
				}
			}
			// The saved action code chooses the view's end callback. The casts require that
			// SetWorkingMotion was given a parameter of the matching type for that action.
			switch (act) {
				case ActionData.ActionCode.Milking:
					unit.EndMilking ((ItemData)param);
					break;
				case ActionData.ActionCode.Brushing:
					unit.EndBrushing ();
					break;
				case ActionData.ActionCode.Shearing:
					unit.EndShearing ((MofuData)param);
					break;
				case ActionData.ActionCode.SitDown:
					unit.EndChairAction ();
					break;
				case ActionData.ActionCode.Sleep:
					unit.EndBedAction ();
					break;
				case ActionData.ActionCode.ItemGet:
					unit.EndItemGetMotion((ItemData)param);
					break;
				case ActionData.ActionCode.PickFree:
					unit.EndPlantAction ();
					break;
				case ActionData.ActionCode.Herb:
					unit.EndHerbAction ();
					break;
				case ActionData.ActionCode.Mine:
					unit.EndMineAction ();
					break;
				case ActionData.ActionCode.StarFlower:
					unit.EndStarFlowerAction ();
					break;
                case ActionData.ActionCode.Fishing:
					unit.EndFishing((FishingData)param);
					break;
				case ActionData.ActionCode.Shed:
					unit.EndFeedAction ();
					break;
				case ActionData.ActionCode.Fodder:
					unit.EndFodderAction ();
					break;
				case ActionData.ActionCode.Wheat:
					unit.EndWheatAction ();
					break;
				case ActionData.ActionCode.Vegetable:
					unit.EndVegetableAction ();
					break;
				case ActionData.ActionCode.Garden:
					unit.EndGardenAction ();
					break;
				case ActionData.ActionCode.Atrium:
					unit.EndAtriumAction ();
					break;
				case ActionData.ActionCode.Tropical:
					unit.EndTropicalAction ();
					break;
				case ActionData.ActionCode.NormalDelivery:
					if (param != null) {
						unit.EndDeliveryAction ((ItemData)param);
					}
					break;
				case ActionData.ActionCode.StockCraft:
					unit.EndBlastFurnaceAction ();
					break;
                case ActionData.ActionCode.MatureCheese:
					unit.EndMatureCheeseAction ();
					break;
                case ActionData.ActionCode.ExtractPerfume:
					unit.EndExtractPerfumeAction ();
                    break;
                case ActionData.ActionCode.Fruit:
                    unit.EndFruitAction();
					break;
				case ActionData.ActionCode.Loom:
				case ActionData.ActionCode.MakeCraft:
                case ActionData.ActionCode.MakeMedicine:
				case ActionData.ActionCode.MakePerfume:
				case ActionData.ActionCode.Kitchen:
					unit.EndKitchenAction ((ItemData)param);
					break;
				case ActionData.ActionCode.MakeCheese:
					unit.EndMakeCheeseAction ((ItemData)param);
					break;
				case ActionData.ActionCode.Basket:
					unit.EndBasketAction ();
					break;
				case ActionData.ActionCode.StockApple:
					unit.EndStockAppleAction ();
					break;
				case ActionData.ActionCode.Granary:
					unit.EndGranaryAction ();
					break;
				case ActionData.ActionCode.FarmTable:
					unit.EndFarmTableAction ();
					break;
				case ActionData.ActionCode.EatFoodTable:
					unit.EndTableAction ();
					break;
				case ActionData.ActionCode.Bathing:
					unit.EndBathingAction ();
					break;
                case ActionData.ActionCode.EatLunch:
                    unit.EndEatLunchAction();
                    break;
				case ActionData.ActionCode.HugBaby:
					unit.EndHugBabyAction ((Human)param);
					break;
				case ActionData.ActionCode.SaleBazaar:
					unit.EndSaleBazaarAction ();
					break;
				case ActionData.ActionCode.PutItem:
					unit.EndPutItemAction ((DropData.DropInfo)param);
					break;
				case ActionData.ActionCode.PickupItem:
					unit.EndDropItemAction ((GameObject)param);
					break;
                case ActionData.ActionCode.Smith:
                    unit.EndSmithAction();
                    break;
                case ActionData.ActionCode.Interior:
                    unit.EndInteriorAction();
                    break;
				default:
					break;
			}
		}
    }
	public void CancelWorkingMotion()
	{
		// Applies only while IsWorkingMotion is still true, and that read may itself end a
		// timed-out motion. The view then returns to the stand animation.
		if (actionData != null && IsView && IsWorkingMotion) {
			EndWorkingMotion ();
			currentMotion = WorkingMotions.None;
			ViewObject.AnimatorPlay ("stand");
		}
	}
    public void SetWorkingMotion(WorkingMotions motion, object param = null, ActionData.ActionCode act = ActionData.ActionCode.None)
    {
        // Ends any earlier motion and stops walking before starting the new one. Without a shown
        // view, or for None, the action is finished at once instead.
        if (IsView && motion != WorkingMotions.None) {
            EndWorkingMotion();
            StopWalk();
            safeMotionBegTime = Time.realtimeSinceStartup;
            if (act == ActionData.ActionCode.None) {
                // Without an explicit code the current action is saved, so EndWorkingMotion later
                // runs the callback for that action.
                saveActionCode = actionData.Action;
            } else {
                saveActionCode = act;
            }
			currentMotion = motion;
            endWorkingMotionParam = param;
            ViewObject.AnimatorPlay(GetWorkMotionName(motion));
            actionData.SetWorkingMotion();
        } else {
            actionData.SetFinish();
        }
    }
	/// <summary>
	/// 武器が変化したときカウンター
	/// ViwerDataStatusで使う
	/// </summary>
	public int GetChangeBagChecker
	{
		get { return changeBagChecker; }
	}
	/// <summary>
	/// 装備している
	/// </summary>
	public WeaponData Weapon
	{
		get {
            // The player's weapons live in User; an NPC holds only the single equipWeapon.
            return IsPlayer ? User.EquippedWeapon : equipWeapon;
        }
	}	
	/// <summary>
	/// 武器ID
	/// </summary>
	public uint WeaponId
	{
		get {
			WeaponData wd = Weapon;
			return wd.IsExist ? wd.WeaponId : 0;
		}
	}
    /// <summary>
    /// 指定ID武器の所持してるか
    /// </summary>
    /// <param name="weaponId"></param>
    /// <returns></returns>
    public bool IsHaveWeapon(uint weaponId)
	{
        // For NPCs only the equipped weapon counts, since no other weapon is kept. Id 0 is never
        // owned.
        if (weaponId != 0) {
            if (IsPlayer) {
                if (User.Weapon != null) {
                    return User.Weapon.FindIndex((f) => { return f.WeaponId == weaponId; }) >= 0;
                }
            } else {
			return equipWeapon.WeaponId == weaponId;
		}
        }
        return false;
	}
    /// <summary>
    /// 武器追加
    /// </summary>
    /// <param name="weaponId"></param>
    public bool AddWeapon(uint weaponId)
    {
        return weaponId > 0 ? AddWeapon(new WeaponData(weaponId, 0, 0)) : false;
    }
    /// <summary>
    /// 武器追加
    /// </summary>
    /// <param name="weapon"></param>
    public bool AddWeapon(WeaponData weapon)
    {
        // Adds only a weapon that exists and is not owned yet, and bumps changeBagChecker for the
        // status view on success.
        if (weapon.IsExist && IsHaveWeapon(weapon.WeaponId) == false) {
            // 追加
            if (IsPlayer) {
				if (User.Weapon == null) {
					User.Weapon = new List<WeaponData> ();
				}
				User.Weapon.Add (weapon);
				// A weapon that arrives flagged as equipped triggers SetEquipped(false) on each
				// list entry. Otherwise, when no entry reports being equipped, the new weapon is
				// marked equipped and written back into the last position, where it was just
				// added.
				if(weapon.IsEquipped) {
					foreach (WeaponData one in User.Weapon) {
						one.SetEquipped (false);
					}
				} else {
					if (User.Weapon.FindIndex(f => f.IsEquipped) < 0) {
						weapon.SetEquipped (true);
						User.Weapon[User.Weapon.Count - 1] = weapon;
					}
				}
				// Player weapon changes are written through UserWeaponWriteRequest, and the ids
				// listed in the switch also complete weapon achievements.
				UserWeaponWriteRequest.SaveWeapon ();
                switch (weapon.WeaponId) {
                    case 160:
                    case 360:
                    case 560:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.FangoWeapon);
                        break;
                    case 161:
                    case 361:
                    case 561:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.VolgoWeapon);
                        break;
                }
            } else {
                // An NPC that already holds a weapon compares the old and new ones through
                // AutoEquipWeapon and keeps only the winner.
                var links = new List<WeaponData>();
                if (equipWeapon.IsExist) {
                    links.Add(equipWeapon);
                    links.Add(weapon);
                    AutoEquipWeapon(links);
                } else {
				equipWeapon = weapon;
			}
            }
			AnimalData.changeFlag = true;
            changeBagChecker++;
            return true;
        }
        return false;
    }
    /// <summary>
    /// 武器消去
    /// </summary>
    /// <param name="weaponId"></param>
    public bool RemoveWeapon(uint weaponId)
    {
        // The player's weapon is only marked for deletion and written back, not removed from the
        // list. An NPC simply loses a matching equipped weapon.
        if (IsPlayer) {
            if (User.Weapon != null && User.Weapon.Count > 0) {
                var idx = User.Weapon.FindIndex(w => w.WeaponId == weaponId);
                if (idx >= 0) {
                    var weap = User.Weapon[idx];
                    weap.SetDeleteMark();
                    User.Weapon[idx] = weap;
                    UserWeaponWriteRequest.SaveWeapon ();
                    return true;
                }
            }
        } else {
            if (equipWeapon.IsExist && equipWeapon.WeaponId == weaponId) {
                equipWeapon = WeaponData.None;
			AnimalData.changeFlag = true;
            return true;
        }
    }
        return false;
    }
	/// <summary>
	/// 外部から使用 for NPC
	/// </summary>
    public void RemoveWeaponAll()
    {
        if (IsPlayer == false) {
            if (equipWeapon.IsExist) {
                equipWeapon = WeaponData.None;
			AnimalData.changeFlag = true;
		}
        }
    }
    /// <summary>
    /// 複数追加
    /// </summary>
    /// <param name="weaponIds"></param>
    public bool AddWeapons(List<uint> weaponIds)
    {
        // Players get each missing id added unequipped, with one write request. NPCs collect the
        // missing ids and let AutoEquipWeapon keep the best. Returns true when anything was added.
        if (weaponIds != null && weaponIds.Count > 0) {
            var aic = 0;
            if (IsPlayer) {
                foreach (var wi in weaponIds) {
                    if (IsHaveWeapon(wi) == false) {
                        if (User.Weapon == null) {
                            User.Weapon = new List<WeaponData>();
                        }
                        User.Weapon.Add(new WeaponData(wi, 0, 0));
                        aic++;
			}
                }
                if (aic > 0) {
                    UserWeaponWriteRequest.SaveWeapon();
                }
            } else {
                List<WeaponData> links = null;
                foreach (var wi in weaponIds) {
                    if (IsHaveWeapon(wi) == false) {
                        if (links == null) {
                            links = new List<WeaponData>();
                        }
                        links.Add(new WeaponData(wi, 0, 0));
                        aic++;
                    }
                }
                if (aic > 0) {
                    AutoEquipWeapon(links);
                }
            }
            if (aic > 0) {
			    changeBagChecker += aic;
			    AnimalData.changeFlag = true;
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// もっている武器より最強武器を装備させる
    /// </summary>
    public bool AutoEquipWeapon(List<WeaponData> weapons)
    {
        // Starts from the current weapon and replaces it with each candidate that is not worse,
        // comparing Rarity, then Power, then Level. On a full tie with a different attribute, the
        // current weapon stays when its attribute suits the human's company or, with no listed
        // company, the best stat: Slash for Knight or Agility, Blow for Striker or Strength, Shoot
        // for Gunner or Spirit. Non-humans keep the current weapon on such ties.
        if (weapons != null) {
            var old = Weapon;
            var wea = old;
            foreach (var one in weapons) {
                if (wea.IsExist == false) {
                    wea = one;
                    continue;
                } else {
                    if (one.Rarity < wea.Rarity) {
                        continue;
                    } else if (one.Rarity == wea.Rarity) {
                        if (one.Power < wea.Power) {
                            continue;
                        } else if (one.Power == wea.Power) {
                            if (one.Level < wea.Level) {
                                continue;
                            } else if (one.Level == wea.Level) {
                                // A full tie with the same attribute keeps the earlier weapon.
                                if (one.Attribute == wea.Attribute) {
                                    continue;
                                } else {
                                    HumanData human = GetHuman;
                                    if (human != null) {
                                        switch (human.Company) {
                                            case HumanData.Group.Knight:
                                                if (wea.Attribute == WeaponAttribute.Slash) {
                                                    continue;
                                                }
                                                break;
                                            case HumanData.Group.Striker:
                                                if (wea.Attribute == WeaponAttribute.Blow) {
                                                    continue;
                                                }
                                                break;
                                            case HumanData.Group.Gunner:
                                                if (wea.Attribute == WeaponAttribute.Shoot) {
                                                    continue;
                                                }
                                                break;
                                            default:
                                                switch (Best3S) {
                                                    case AnimalData.ParamCode.Agility:
                                                        if (wea.Attribute == WeaponAttribute.Slash) {
                                                            continue;
                                                        }
                                                        break;
                                                    case AnimalData.ParamCode.Strength:
                                                        if (wea.Attribute == WeaponAttribute.Blow) {
                                                            continue;
                                                        }
                                                        break;
                                                    case AnimalData.ParamCode.Spirit:
                                                        if (wea.Attribute == WeaponAttribute.Shoot) {
                                                            continue;
                                                        }
                                                        break;
                                                }
                                                break;
                                        }
                                    } else {
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                wea = one;
            }
            // Nothing changes when the winner is the weapon already held. An NPC stores the
            // winner, and for the player SetEquipped is called on the winner and on the previous
            // weapon.
            if (wea.IsExist) {
                if (old.IsExist == false || old.WeaponId != wea.WeaponId) {
                    if (IsPlayer) {
                        if (wea.IsExist) {
                            wea.SetEquipped(true);
                            if (old.IsExist) {
                                old.SetEquipped(false);
                            }
                            AnimalData.changeFlag = true;
                            return true;
                        }
                    } else {
                        equipWeapon = wea;
                        AnimalData.changeFlag = true;
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 合算値
    /// </summary>
    public int WeaponPower(bool isEvent)
    {
        // Combines the held weapon with the enchantments through WeaponData.GetPower;
        // WeaponDefense does the same for defense.
        return WeaponData.GetPower(Weapon, enchantData, isEvent);
    }
    /// <summary>
    /// 合算値
    /// </summary>
    public int WeaponDefense(bool isEvent)
    {
        return WeaponData.GetDefense(Weapon, enchantData, isEvent);
    }
	/// <summary>
	/// 武器性質
	/// </summary>
	public WeaponAttribute WeaponAttribute
	{
		get {
            return Weapon.IsExist ? Weapon.Attribute : WeaponAttribute.None;
        }
	}
	public WeaponStance WeaponStance
	{
		get {
            return Weapon.IsExist ? Weapon.Stance : WeaponStance.None;
        }
	}
    /// <summary>
    /// 表示武器のレイヤー
    /// </summary>
    public virtual int WeaponLayer
    {
        get { return 0; }
    }
	public SkillData[] Skills
	{
		get {
            // Players get an array copy of their list, or null without one. NPCs get the stored
            // array itself, which may be null.
            if (IsPlayer) {
                if (User.Skill != null) {
                    return User.Skill.ToArray();
                }
            } else {
			return equipSkills;
		}
            return null;
        }
    }
    /// <summary>
    /// 武器属性とスロット指定でスキルの取得
    /// </summary>
    /// <param name="attribute"></param>
    /// <param name="slot"></param>
    /// <returns></returns>
    private SkillData getSkill(WeaponAttribute attribute, SkillSlot slot)
    {
        // The player matches skills through IsForWeapon, and NPCs by exact WeaponAttribute. Both
        // return the first match in the slot, or SkillData.None.
        if (IsPlayer) {
            if (User.Skill != null) {
                for (int i = 0; i < User.Skill.Count; i++) {
                    if (User.Skill[i].IsForWeapon(attribute)) {
                        if (User.Skill[i].Slot == slot) {
                            return User.Skill[i];
                        }
                    }
                }
            }
        } else if (equipSkills != null) {
            for (int i = 0; i < equipSkills.Length; i++) {
                if (equipSkills[i].IsExist && equipSkills[i].WeaponAttribute == attribute && equipSkills[i].Slot == slot) {
                    return equipSkills[i];
                }
            }
        }
        return SkillData.None;
    }

    /// <summary>
    /// スキル関数群
    /// 装備している武器に対応した現在セットしているスキルを返す
    /// </summary>
    /// <param name="slot"></param>
    /// <returns></returns>
    public SkillData GetActiveSkill(SkillSlot slot)
    {
        // Slot None never matches; other slots are resolved against the attribute of the weapon
        // currently held.
        if (slot != SkillSlot.None) {
            return getSkill(WeaponAttribute, slot);
        }
        return SkillData.None;
    }
    /// <summary>
    /// 『スキル』
    /// </summary>
    public SkillData Skill1
    {
		get { return GetActiveSkill (SkillSlot.Skill_1); }
    }
    /// <summary>
    /// 『スキル』
    /// </summary>
    public SkillData Skill2
    {
		get { return GetActiveSkill (SkillSlot.Skill_2); }
    }
    /// <summary>
    /// 『スキル』
    /// </summary>
    public SkillData Skill3
    {
		get { return GetActiveSkill (SkillSlot.Skill_3); }
    }
    /// <summary>
    /// 『スキル』
    /// </summary>
    public SkillData Skill4
    {
		get { return GetActiveSkill (SkillSlot.Skill_4); }
    }
    /// <summary>
    /// 『スキル』
    /// </summary>
    public SkillData Skill5
    {
		get { return GetActiveSkill (SkillSlot.Skill_5); }
    }
    /// <summary>
    /// 『スキル』
    /// </summary>
    public SkillData SpSkill
    {
		get { return GetActiveSkill (SkillSlot.SpSkill); }
    }
    /// <summary>
    /// （IDで）スキルを追加
    /// </summary>
    public bool AddSkill(uint skillId, SkillSlot slot = SkillSlot.None, int exp = 0)
    {
        return skillId > 0 ? AddSkill(new SkillData(skillId, slot, exp)) : false;
    }
    /// <summary>
    /// （IDで）スキルを削除
    /// </summary>
    public bool RemoveSkill(uint skillId)
    {
        // Only NPCs lose skills here. Afterwards AutoEquipSkills refills the slots and, when any
        // slot changed, drops the skills left without one.
        if (IsPlayer == false && skillId != 0 && IsHaveSkill(skillId)) {
            if (equipSkills != null) {
                List<SkillData> list = new List<SkillData>(equipSkills);
                list.RemoveAll((f) => { return f.SkillId == skillId; });
                equipSkills = list.ToArray();
            }
            AutoEquipSkills();
            return true;
        }
        return false;
    }
	/// <summary>
	/// 外部から使用 for NPC
	/// </summary>
	public void RemoveSkillAll()
	{
		if (IsPlayer == false && equipSkills != null) {
            equipSkills = null;
		AnimalData.changeFlag = true;
		}
	}
	/// <summary>
	/// スキル追加
	/// </summary>
	public bool AddSkill(SkillData skill, bool autoEquip = true)
    {
        // Only an existing skill not yet owned is added. A skill that arrives with a slot first
        // frees the first skill holding that slot for the same attribute, so each slot keeps one
        // occupant per attribute.
        if (skill.IsExist && IsHaveSkill(skill) == false) {
       		if (skill.Slot != SkillSlot.None) {
       			if (IsPlayer) { 
       				if (User.Skill != null) {
       					for (int i = 0; i < User.Skill.Count; i++) {
       						SkillData one = User.Skill[i];
       						if (one.IsExist && one.Slot == skill.Slot && one.WeaponAttribute == skill.WeaponAttribute) {
       							one.Slot = SkillSlot.None;
       							User.Skill[i] = one;
       							break;
       						}
       					}
       				}
       			} else {
       				if (equipSkills != null) {
       					for (int i = 0; i < equipSkills.Length; i++) {
       						if (equipSkills[i].IsExist && equipSkills[i].Slot == skill.Slot && equipSkills[i].WeaponAttribute == skill.WeaponAttribute) {
       							equipSkills [i].Slot = SkillSlot.None;
       							break;
       						}
       					}
       				}
       			}
       		}
            if (IsPlayer) {
				if (User.Skill == null) {
					User.Skill = new List<SkillData> ();
				}
				User.Skill.Add(skill);
				UserSkillWriteRequest.SaveSkill ();
            } else {
                if (equipSkills != null) {
                    // The NPC array grows by one; with autoEquip the slot assignment is then
                    // recomputed for every attribute.
                    Array.Resize(ref equipSkills, equipSkills.Length + 1);
                    equipSkills[equipSkills.Length - 1] = skill;
                } else {
                    equipSkills = new SkillData[1];
                    equipSkills[0] = skill;
                }
				if (autoEquip) {
					AutoEquipSkills ();
                }
            }
			AnimalData.changeFlag = true;
			changeBagChecker++;
			return true;
		}
		return false;
	}
	/// <summary>
	/// 複数追加
	/// </summary>
	/// <param name="skillIds"></param>
    public bool AddSkills(List<uint> skillIds)
    {
        // Appends the missing ids without a slot. For the player, links is User.Skill itself, so
        // entries are added in place. When anything was added, the caller's list is rewritten to
        // hold only the ids actually added.
        if (skillIds != null && skillIds.Count > 0) {
            var aic = 0;
			List<SkillData> links = null;
            List<uint> appended = new List<uint>();
			if (IsPlayer) {
				links = User.Skill;
            } else if (equipSkills != null) {
				links = new List<SkillData> (equipSkills);
			}
			if (links == null) {
				links = new List<SkillData>();
			}
            foreach (var wi in skillIds) {
                if (IsHaveSkill(wi) == false) {
					links.Add(new SkillData(wi, SkillSlot.None, 0));
					aic++;
                    appended.Add(wi);
                }
            }
            if (aic > 0) {
				if (IsPlayer) {
					User.Skill = links;
					UserSkillWriteRequest.SaveSkill ();
				} else {
					equipSkills = links.ToArray ();
					AutoEquipSkills ();
				}
                changeBagChecker += aic;
                AnimalData.changeFlag = true;
                skillIds.Clear();
                skillIds.AddRange(appended);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 装備武器に対してそれぞれのスロットに対応する最強スキルを装備
    /// </summary>
    public bool AutoEquipSkills(WeaponAttribute weaponAttribute)
    {
		// Redistributes one attribute's skills among the slots. The original slot of each skill is
		// remembered in dict, and every slot of the attribute is cleared. Each slot that had an
		// occupant is refilled through EquipSkillinSlot, which may keep or upgrade it. Slots it
		// declines, and slots that were empty, are filled in a forced second pass, declined ones
		// first. Returns true when any skill ended in a different slot than before.
		if (weaponAttribute == WeaponAttribute.None) {
            return false;
        }
        List<SkillData> list = null;
        if (IsPlayer) {
            list = User.Skill;
        } else if (equipSkills != null) {
            list = new List<SkillData>(equipSkills);
        }
		Dictionary<uint, SkillSlot> dict = new Dictionary<uint, SkillSlot>();
		if (list != null && list.Count > 0) {
			for (int i = 0; i < list.Count; i++) {
                SkillData one = list[i];
                if (one.IsExist && one.WeaponAttribute == weaponAttribute) {
                    // For a duplicated skill id, only the first entry records its slot.
                    if (dict.ContainsKey(one.SkillId) == false) {
                        dict.Add(one.SkillId, one.Slot);
                    }
                    one.Slot = SkillSlot.None;
                    list[i] = one;
				}
            }
            // The working copy next receives the slot swaps, while dict keeps the original slots
            // for the final comparison.
            Dictionary<uint, SkillSlot> next = new Dictionary<uint, SkillSlot>(dict);
            List<SkillSlot> forces = new List<SkillSlot>();

            foreach (SkillSlot key in Enum.GetValues(typeof(SkillSlot))) {
                if (key == SkillSlot.None) {
                    continue;
                }
                if (dict.ContainsValue(key)) {
                    if (EquipSkillinSlot(weaponAttribute, key, ref list, ref next) == false) {
                        forces.Insert(0, key);
                    }
                } else {
                    forces.Add(key);
                }
            }
            foreach (var key in forces) {
                EquipSkillinSlot(weaponAttribute, key, ref list, ref next, true);
            }
			bool retry = false;
			for (int i = 0; i < list.Count; i++) {
				SkillData one = list[i];
				if (one.IsExist && one.WeaponAttribute == weaponAttribute) {
                    // IsChanged is set on skills whose slot moved and cleared on the others.
                    SkillSlot sloto = dict[one.SkillId];
                    if (one.Slot != sloto) {
                        one.IsChanged = true;
                        retry = true;
                    } else {
                        one.IsChanged = false;
                    }
                    list[i] = one;
                }
            }
            // The list is written back only when something moved; for NPCs that replaces the
            // array.
            if (retry) {
                if (IsPlayer) {
                    User.Skill = list;
                } else {
                    equipSkills = list.ToArray();
                }
                changeFlag = true;
            }
            return retry;
        }
        return false;
    }
    /// <summary>
    /// 全武器属性について最強スキルを装備
    /// </summary>
    public bool AutoEquipSkills()
    {
        bool retry = false;
        // Runs the per-attribute pass for each attribute in WeaponAttributeExt.Attributes. NPCs
        // then drop the skills left without a slot, so they keep only equipped ones.
        foreach (WeaponAttribute wa in WeaponAttributeExt.Attributes) {
            if (AutoEquipSkills(wa)) {
                retry = true;
            }
        }
        if (IsPlayer == false && retry) {
            RemoveNoneEquipSkills();
        }
        return retry;
    }

    /// <summary>
    /// 指定スロットに対応する最強スキルを装備
    /// </summary>
    public bool EquipSkillinSlot(WeaponAttribute weaponAttribute, SkillSlot slot, ref List<SkillData> skills, ref Dictionary<uint, SkillSlot> dict, bool force = false)
    {
        // first becomes the skill that dict records for this slot and that is currently unslotted,
        // that is, the slot's former occupant.
        SkillData first = SkillData.None;

        foreach (var kv in dict) {
            if (kv.Value == slot) {
                foreach (var one in skills) {
                    if (one.SkillId == kv.Key && one.Slot == SkillSlot.None) {
                        first = one;
                    }
                }
            }
        }
        List<SkillData> links = new List<SkillData>();
        // SP skills compete only for SpSkill and ordinary skills only for the five numbered slots.
        // The candidates are unslotted skills of the attribute, ordered by the slot's sort
        // function.
        bool boo = (slot == SkillSlot.SpSkill);
        foreach (var one in skills) {
            if (one.WeaponAttribute == weaponAttribute && one.Slot == SkillSlot.None && one.IsSpSkill == boo) {
                links.Add(one);
            }
        }
        if (links.Count > 0) {
            switch (slot) {
                case SkillSlot.Skill_1:
                    links.Sort(SkillData.Slot1SortFunc);
                    break;
                case SkillSlot.Skill_2:
                    links.Sort(SkillData.Slot2SortFunc);
                    break;
                case SkillSlot.Skill_3:
                    links.Sort(SkillData.Slot3SortFunc);
                    break;
                case SkillSlot.Skill_4:
                    links.Sort(SkillData.Slot4SortFunc);
                    break;
                case SkillSlot.Skill_5:
                    links.Sort(SkillData.Slot5SortFunc);
                    break;
                case SkillSlot.SpSkill:
                    links.Sort(SkillData.SPSlotSortFunc);
                    break;

            }
            // Outside the forced pass a slot is declined (false) when the former occupant lacks
            // the slot's trait and either the best candidate lacks it too or the occupant is
            // rarer. The caller then fills the slot in the forced pass.
            if (force == false) {
                switch (slot) {
                    case SkillSlot.Skill_1:
                        if (first.IsGuard == false && (links[0].IsGuard == false || first.Rarity > links[0].Rarity)) {
                            return false;
                        }
                        break;
                    case SkillSlot.Skill_2:
                        if (first.IsAllRange == false && (links[0].IsAllRange == false || first.Rarity > links[0].Rarity)) {
                            return false;
                        }
                        break;
                    case SkillSlot.Skill_3:
                        if (first.IsLargeAttack == false && (links[0].IsLargeAttack == false || first.Rarity > links[0].Rarity)) {
                            return false;
                        }
                        break;
                    case SkillSlot.Skill_4:
                        if (first.IsSmallAttack == false && (links[0].IsSmallAttack == false || first.Rarity > links[0].Rarity)) {
                            return false;
                        }
                        break;
                    case SkillSlot.Skill_5:
                        if (first.IsMediumAttack == false && (links[0].IsMediumAttack == false || first.Rarity > links[0].Rarity)) {
                            return false;
                        }
                        break;
                }
            }
            // Takes the first candidate in sort order that is not less rare than the former
            // occupant; reaching the occupant itself keeps it. When the occupant is replaced, the
            // dict slots of the two are swapped, so the candidate's old slot can go to the
            // occupant later.
            for (int i = 0; i < links.Count; i++) {
                if (first.SkillId == links[i].SkillId) {
                    break;
                }
                if (first.IsExist && first.Rarity > links[i].Rarity) {
                    continue;
                }
                if (first.IsExist) {
	                var one =  first.SkillId;
	                // Both ids are in dict, because it recorded every skill of this attribute
	                // before the slots were cleared.
	                SkillSlot sloto = dict[one];
	                var serv = links[i].SkillId;
	                SkillSlot slots = dict[serv];
	                dict.Remove(one);
	                dict.Remove(serv);
	                dict.Add(one, slots);
	                dict.Add(serv, sloto);
				}
                first = links[i];
                break;
            }
            // The chosen skill gets the slot and replaces its entry in the list, found by id.
            if (first.IsExist) {
                first.Slot = slot;
                for (int i = 0; i < skills.Count; i++) {
                    if (skills[i].IsExist) {
                        if (skills[i].SkillId == first.SkillId) {
                            skills[i] = first;
                            break;
                        }
                    }
                }
            }
        }
        return true;
    }
    /// <summary>
    /// 装備していないスキルを消去する
    /// </summary>
    public void RemoveNoneEquipSkills()
    {
        if (equipSkills != null) {
            List<SkillData> list = new List<SkillData>(equipSkills);
            list.RemoveAll((f) => { return f.Slot == SkillSlot.None; });
            equipSkills = list.ToArray();
        }
    }
    public bool IsHaveSkill(uint skillId)
    {
        if (skillId != 0) {
            if (IsPlayer) {
                if (User.Skill != null) {
                    return User.Skill.FindIndex((f) => { return f.SkillId == skillId; }) >= 0;
                }
            } else if (equipSkills != null) {
                for (int i = 0; i < equipSkills.Length; i++) {
                    if (equipSkills[i].SkillId == skillId) {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    public bool IsHaveSkill(SkillData skill)
    {
        return skill.IsExist ? IsHaveSkill(skill.SkillId) : false;
    }
	/// <summary>
	/// スロットにスキルがセットされているか
	/// </summary>
	public bool IsSetSkill(SkillSlot slot)
	{
        return getSkill(WeaponAttribute, slot).IsExist;
    }
    /// <summary>
    /// 特別なスキルを使っているか
    /// </summary>
    public bool IsSetSPSkill
    {
        get { return IsSetSkill(SkillSlot.SpSkill); }
    }
    /// <summary>
    /// スキル経験値を加算する
    /// </summary>
    public void AddSkillExp(WeaponAttribute attribute, SkillSlot slot, int value)
    {
        // Adds experience to the skill in the given slot for the attribute, with the same matching
        // rules as getSkill; only the first match gains.
        if (slot == SkillSlot.None) {
            return;
        }
        if (IsPlayer) {
            if (User.Skill != null) {
                for (int i = 0; i < User.Skill.Count; i++) {
                    if (User.Skill[i].IsExist) {
                        if (User.Skill[i].IsForWeapon(attribute)) {
                            if (User.Skill[i].Slot == slot) {
                                var wk = User.Skill[i];
                                wk.AddExp(value, true);
                                wk.IsChanged = true;
                                User.Skill[i] = wk;
                            AnimalData.changeFlag = true;
                                break;
                            }
                        }
                    }
                }
            }
        } else if (equipSkills != null) {
            for (int i = 0; i < equipSkills.Length; i++) {
                if (equipSkills[i].IsExist && equipSkills[i].WeaponAttribute == attribute && equipSkills[i].Slot == slot) {
                    SkillData sdd = equipSkills[i];
                    sdd.AddExp(value, false);
                    equipSkills[i] = sdd;
                    AnimalData.changeFlag = true;
                    break;
                }
            }
        }
    }
    /// <summary>
    /// 表示用インスタンス
    /// </summary>
    public Animal ViewObject
    {
        get { return viewObject; }
        set { viewObject = value; }
    }
    /// <summary>
    /// 目に見えない目的地
    /// </summary>
    public RemainTimer RemainGoal
    {
        get { return remainGoal; }
        set { remainGoal = value; }
    }
    public void ClearRemainGoal()
    {
        // default(RemainTimer) leaves goal null, so IsExist becomes false.
        remainGoal = default(RemainTimer);
    }
    /// <summary>
    /// 到着とみなす距離
    /// </summary>
    public virtual float ArrivedGoalDistance
    {
        get { return 0.4f; }
    }
	/// <summary>
	/// 表示オブジェクト名
	/// </summary>
    public string ViewObjectName
    {
        // For example, a Mofu with id 42 is named Mofu_42, and the player is named Player_
        // followed by its id.
        get { return (IsPlayer ? "Player" : Tribe.ToString()) + "_" + AnimalId; }
    }
	/// <summary>
	/// 表示オブジェクトのタグ
	/// </summary>
	public WorldData.Tag ViewObjectTag
	{
		get {
			return IsPlayer ? WorldData.Tag.PC : WorldData.Tag.NPC;
		}
	}
	/// <summary>
	/// ベース名
	/// </summary>
	public virtual string BaseName { get { return null; } }
	/// <summary>
	/// モデル本体名
	/// </summary>
	public virtual string ModelName { get { return null; } }
	/// <summary>
	/// テクスチャー名
	/// </summary>
	public virtual string TextureName { get { return null; } }
	/// <summary>
	/// サイズ
	/// S　M　L
	/// </summary>
	public virtual ScaleSize GetScaleSize { get { return ScaleSize.S; } }
    /// <summary>
    /// 『Resource』影の名前
    /// </summary>
    public string ShadowName
    {
        get
        {
            // For example, ScaleSize.S gives shadow_S.
            return "shadow_" + GetScaleSize.ToString();
        }
    }
    public virtual byte BodyColor { get { return BodyColorNone; } }
    /// <summary>
    /// 表示アピアランス
    /// </summary>
    public virtual AppearanceData Appearance { get { return null; } }
	/// <summary>
	/// 顔の変化
	/// </summary>
	public virtual void ChangeFace(int face)
	{
	}
	/// <summary>
	/// ご挨拶
	/// </summary>
	public virtual string AutoHelloText
	{
		get {
			return null;
		}
	}
	/// <summary>
	/// 行動の待ち時間の最小
	/// </summary>
	public virtual int ActionWaitMin
	{
		get { 
			return 1;
		}
	}
	/// <summary>
	/// 行動の待ち時間の最大
	/// </summary>
	public virtual int ActionWaitMax
	{
        get { 
			return 3;
		}
	}
    /// <summary>人間か</summary>
    public bool IsHuman { get { return Tribe == TribeCode.Human; } }
    /// <summary>
    /// The tribe code chooses the cast. An explicit cast throws when the runtime type does not
    /// match the subclass, so Tribe must agree with the object's class; other tribes get null.
    /// </summary>
    public HumanData GetHuman { get { return IsHuman ? (HumanData)this : null; } }
    public bool IsImu { get { return Tribe == TribeCode.Imu; } }
    public ImuData GetImu { get { return IsImu ? (ImuData)this : null; } }
    public bool IsBeast { get { return Tribe == TribeCode.SacredBeast; } }
    public BeastData GetBeast { get { return IsBeast ? (BeastData)this : null; } }
    public bool IsMofu { get { return Tribe == TribeCode.Mofu; } }
	public MofuData GetMofu { get { return IsMofu ? (MofuData)this : null; } }
    public bool IsLada { get { return Tribe == TribeCode.Lada; } }
    public LadaData GetLada { get { return IsLada ? (LadaData)this : null; } }
    public bool IsMonster { get { return Tribe == TribeCode.Monster; } }
    public MonsterData GetMonster { get { return IsMonster ? (MonsterData)this : null; } }
    public bool IsSteward { get { return Tribe == TribeCode.Steward; } }
    public StewardData GetSteward { get { return IsSteward ? (StewardData)this : null; } }
    public bool IsDragon { get { return Tribe == TribeCode.Dragon; } }
    public DragonData GetDragon { get { return IsDragon ? (DragonData)this : null; } }
    /// <summary>話しかけられるかどうか</summary>
    public bool IsPossibleSpeak
	{
        get { return IsLiving && (IsHuman || IsSteward || IsImu); }
	}

	public enum ScaleSize
	{
		S = 0,
		M = 1,
		L = 2,
	}
	/// <summary>種族</summary>
    public enum TribeCode
    {
        /// <summary>
        /// Stored as a byte and saved, so values must stay within 0..255 and existing numbers must
        /// not change.
        /// </summary>
        Unknown = 0,
        Human = 1,
        Dragon = 2,
        Imu = 3,
        SacredBeast = 4,
        Mofu = 5,
        Lada = 6,
        Monster = 7,
		Steward = 8,
    }
	/// <summary>
	/// 過去のマーキング
	/// </summary>
	public int Marker
	{
		get { return marker; }
        // Passes the value through Range with 0 and markerLimit (8) as bounds, and marks the save
        // only on a real change.
        set { byte mark = (byte)UnityUtility.Range(0, markerLimit, value);
			if (marker != mark) {
				marker = mark;
				changeFlag = true;
			}
		}
	}
	/// <summary>
	/// 過去のマーキング
	/// </summary>
	public string MarkerName
	{
		get {
			if (IsLiving) {
				// For example, a living creature with marker 3 gives marker_3, marker 0 gives
				// null, and any creature that is not living gives marker_dead.
				return marker > 0 ? string.Format ("marker_{0}", marker) : null;
			} else {
                return "marker_dead";
			}
		}
	}
	public virtual void Clean()
	{
		// Releases the creature: clears its date and point, removes its area traffic entry, resets
		// the tribe, and destroys the view after a delay or, when there is no view, cancels a
		// pending draw.
		lastActionDate = null;
        if (nowPoint != null) {
            WorldData.RemoveAreaTraffic(nowPoint.Area);
        }
        nowPoint = null;
		Tribe = AnimalData.TribeCode.Unknown;
		if (ViewObject != null) {
			ViewObject.SetDelayDestroyMyself();
			ViewObject = null;
		} else {
			WorldData.CancelWaitDraw(this);
		}
    }
    /// <summary>
    /// 自由移動中のプレイヤー
    /// </summary>
    public bool IsFreeMovePC
    {
        get {
            if (IsPlayer) {
                return actionData != null && actionData.Action == ActionData.ActionCode.FreeRandom &&
                    actionData.Result == ActionData.ResultCode.Moving;
            }
            return false;
        }
    }
    /// <summary>
    /// 行動をリセットする
    /// </summary>
    public void ResetAction()
	{
        // A dating human keeps its action. Otherwise the action becomes None with the creature
        // itself as target, and any view destination is cancelled.
        if (IsHuman && GetHuman.IsDate) {
            // さわらないで
        } else {
		    setActionData(ActionData.ActionCode.None, this, AreaName.unknown);
		    if (IsView) {
			    ViewObject.CancelDestination();
            }
		}
	}
	/// <summary>
	/// ビュー解除
	/// </summary>
	public void ClearViewObject()
	{
		ViewObject = null;
	}
    /// <summary>
    /// 何分行動ストップしているか？
    /// </summary>
    /// <param name="now"></param>
    /// <returns></returns>
    public int StoppedTime(GameDate now)
    {
        // Difference between the two date values; lastActionDate must not be null.
        return now.Value - lastActionDate.Value;
    }
    /// <summary>
    /// 最終行動日時の更新
    /// </summary>
    /// <param name="now"></param>
    public void UpdateTimer(GameDate now)
    {
        if (now != null) {
            // Reuses the stored date unless it compares equal to WorldData.SaveData.Today. In that
            // case, or when no date is stored, a new GameDate is created instead of calling Set.
            if (lastActionDate != null && lastActionDate != WorldData.SaveData.Today) {
                lastActionDate.Set(now.Value, 0);
            } else {
                lastActionDate = new GameDate(now.Value);
            }
        }
    }
    /// <summary>
    /// 歩きを止める
    /// </summary>
    public void StopWalk()
    {
        if (IsView) {
            ViewObject.StopWalk();
        }
    }
	/// <summary>
	/// 歩きを再開する
	/// </summary>
    public void ResumeWalk()
    {
		// Ends any work motion first, even when no view exists.
		EndWorkingMotion ();
        if (IsView) {
            ViewObject.ResumeWalk();
        }
    }
	/// <summary>
	/// 停止したままの歩きを再開する
	/// </summary>
	protected virtual void rescueStopWalk()
	{
        if (IsStoppedWalk) {
            if (IsView == false) {
				ResumeWalk();
			}
        }   
	}
	/// <summary>
	/// 行動チェック
	/// </summary>
	public virtual bool UpdateActionNPC(bool hide)
	{
		// Runs the NPC's action for this update. Dead, manually controlled or event-bound
		// creatures do nothing, nor do shown creatures stopped because they were called. Dungeon
		// members only think about their party, and hidden movers use HideMoverArea.
		rescueStopWalk();
        if (IsLiving == false || IsManual || IsEvent) {
			return false;
		}
		if (IsView && IsStoppedWalk && ViewObject.IsCalled) {
			return false;
		}
		if (IsDungeon) {
			thinkDungeonParty ();
			return false;
		}
		if (hide) {
			return actionData.HideMoverArea (this);
		}
		return actionData.UpdateNPC(this);
	}
	/// <summary>
    /// トーク中移動開始する
    /// </summary>
	/// <param name="you"></param>
	/// <returns></returns>
	public bool StartTalkMove(AnimalData you)
    {
        // Both sides must be able to speak and must be different creatures. Walking resumes before
        // the talk action replaces the current one.
        if (you != null && IsPossibleSpeak && you.IsPossibleSpeak && you.AnimalId != AnimalId) {
            ResumeWalk();
            return setActionData(ActionData.ActionCode.Talk, you);
        }
        return false;
    }
    /// <summary>
    /// 釣りに出かける
    /// </summary>
    public bool StartFishingMove(AreaName def = AreaName.unknown)
    {
        if (setActionData(ActionData.ActionCode.Fishing, this, def)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 天然資源を取りに出かける
    /// </summary>
    public bool StartGetHerb(AreaName def = AreaName.unknown)
    {
        return setActionData(ActionData.ActionCode.Herb, this, def);
    }
    /// <summary>
    /// 薬を作る
    /// </summary>
    public bool StartMakeMedicine()
    {
        return setActionData(ActionData.ActionCode.MakeMedicine, this, AreaName.unknown);
    }
    /// <summary>
    /// 天然資源を取りに出かける
    /// </summary>
    public bool StartGetMine(AreaName def = AreaName.unknown)
    {
        return setActionData(ActionData.ActionCode.Mine, this, def);
    }
    /// <summary>
    /// 作業を始める
    /// </summary>
    public bool StartMakeCraft()
    {
            return setActionData(ActionData.ActionCode.MakeCraft, this, AreaName.unknown);
    }
    /// <summary>
    /// 作業を始める
    /// </summary>
    public bool StartPickupFree(AreaName def = AreaName.unknown)
    {
        return setActionData(ActionData.ActionCode.PickFree, this, def);
    }
    /// <summary>
    /// 作業を始める
    /// </summary>
    public bool StartStarFlower()
    {
            return setActionData(ActionData.ActionCode.StarFlower, this, AreaName.unknown);
    }
    /// <summary>
    /// 家畜の世話を始める
    /// </summary>
    public bool StartBrushing()
    {
        return setActionData(ActionData.ActionCode.Brushing, this, AreaName.unknown);
    }
    /// <summary>
    /// 乳しぼり
    /// </summary>
    public bool StartMilking()
    {
		return setActionData(ActionData.ActionCode.Milking, this, AreaName.unknown);
    }
    /// <summary>
    /// 毛刈り
    /// </summary>
    public bool StartShearing(AreaName def = AreaName.unknown)
    {
        if (setActionData(ActionData.ActionCode.Shearing, this, def)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// いすにすわる
    /// </summary>
    public bool StartSitDown()
    {
        return setActionData(ActionData.ActionCode.SitDown, this, AreaName.unknown);
    }
    /// <summary>
    /// ねる
    /// </summary>
    public bool StartSleep()
    {
        if (setActionData(ActionData.ActionCode.Sleep, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 素材で調理の指定
    /// </summary>
    public bool StartKitchen()
    {
        if(setActionData(ActionData.ActionCode.Kitchen, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 店に行く
    /// </summary>
    public bool StartShop(int shopNo = 0)
    {
		// Without a number, a shop code is drawn by RangeRandom(2, 7), so the pub (1) is never
		// drawn. Any value outside 1..6 is refused.
		if (shopNo == 0) {
			shopNo = UnityUtility.RangeRandom (2, 7);
		}
		ActionData.ActionCode code;
		switch (shopNo) {
		case 1:
			code = ActionData.ActionCode.Pub;
			break;
		case 2:
			code = ActionData.ActionCode.ShopWeapon;
			break;
		case 3:
			code = ActionData.ActionCode.ShopOther;
			break;
		case 4:
			code = ActionData.ActionCode.ShopFood;
			break;
		case 5:
			code = ActionData.ActionCode.ShopGift;
			break;
		case 6:
			code = ActionData.ActionCode.ShopImport;
			break;
		default:
			return false;
		}
        if(setActionData(code, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 麦の世話
    /// </summary>
    public bool StartWheat()
    {
        if (setActionData(ActionData.ActionCode.Wheat, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 野菜の世話
    /// </summary>
    public bool StartVegetable()
    {
        return setActionData(ActionData.ActionCode.Vegetable, this, AreaName.unknown);
    }
    /// <summary>
    /// 庭の世話
    /// </summary>
    public bool StartGarden()
    {
        return setActionData(ActionData.ActionCode.Garden, this, AreaName.unknown);
    }
    /// <summary>
    /// 竜舎
    /// </summary>
    public bool StartShed()
    {
        return setActionData(ActionData.ActionCode.Shed, this, AreaName.unknown);
    }
    /// <summary>
    /// 干し草
    /// </summary>
    public bool StartFodder()
    {
        return setActionData(ActionData.ActionCode.Fodder, this, AreaName.unknown);
    }
	/// <summary>
	/// 機織り
	/// </summary>
	public bool StartLoom()
	{
        if(setActionData(ActionData.ActionCode.Loom, this, AreaName.unknown)){
             return true;
            }
		return false;
    }
    /// <summary>
	/// アトリウムガーデン
	/// </summary>
	public bool StartAtrium()
	{
		return setActionData(ActionData.ActionCode.Atrium, this, AreaName.unknown);
	}
	/// <summary>
	/// 香水を作る
	/// </summary>
	public bool StartMakePerfume()
	{
        if(setActionData(ActionData.ActionCode.MakePerfume, this, AreaName.unknown)){
             return true;
            }
        return false;
    }	
	/// <summary>
    /// トロピカル
    /// </summary>
    public bool StartTropical()
    {
		return setActionData(ActionData.ActionCode.Tropical, this, AreaName.unknown);
    }
    /// <summary>
    /// 食事スポットに置く
    /// </summary>
    public bool StartPutItem()
    {
        return setActionData(ActionData.ActionCode.PutItem, this, AreaName.unknown);
    }
    /// <summary>
    /// アイテムを拾う
    /// </summary>
    public bool StartItemGet()
    {
        return setActionData(ActionData.ActionCode.ItemGet, this, AreaName.unknown);
    }
	/// <summary>
	/// 配達
	/// </summary>
	public bool StartNormalDelivery()
	{
        if(setActionData(ActionData.ActionCode.NormalDelivery, this, AreaName.unknown)){
             return true;
            }
        return false;
    }
    /// <summary>
    /// 在庫を作る
    /// </summary>
    public bool StartStockCraft()
    {
		if(setActionData(ActionData.ActionCode.StockCraft, this, AreaName.unknown)) {
				return true;
    		}
        return false;
    }
	/// <summary>
	/// 武器の強化
	/// </summary>
	public bool StartSmith()
	{
		// Requires a human holding a weapon below its maximum level and a power-up item in the
		// bag.
		HumanData hd = GetHuman;
		if (hd != null) {
			WeaponData wd = Weapon;
			if (wd.IsExist && wd.IsLevelMax == false) {
				if (hd.FindBagItem (ItemType.Powerup).IsExist) {
					if (setActionData (ActionData.ActionCode.Smith, this, AreaName.unknown)) {
						return true;
					}
				}
			}
		}
		return false;
	}
    /// <summary>
    /// チーズの熟成
    /// </summary>
    public bool StartMatureCheese()
    {
		if(setActionData(ActionData.ActionCode.MatureCheese, this, AreaName.unknown)) {
				return true;
    		}
        return false;
    }
    /// <summary>
    /// チーズを作る
    /// </summary>
    public bool StartMakeCheese()
    {
		return setActionData(ActionData.ActionCode.MakeCheese, this, AreaName.unknown);
    }
    /// <summary>
    /// 香料の抽出
    /// </summary>
    public bool StartExtractPerfume()
    {
		if(setActionData(ActionData.ActionCode.ExtractPerfume, this, AreaName.unknown)) {
				return true;
    		}
        return false;
    }
	/// <summary>
	/// 果物
	/// </summary>
	public bool StartFruit()
	{

		return setActionData(ActionData.ActionCode.Fruit, this, AreaName.unknown);
	}
    /// <summary>
    /// かご
    /// </summary>
    public bool StartBasket()
    {
        return setActionData(ActionData.ActionCode.Basket, this, AreaName.unknown);
    }
    /// <summary>
    /// 倉庫でりんごを扱う行動
    /// </summary>
    public bool StartStockApple()
    {
        return setActionData(ActionData.ActionCode.StockApple, this, AreaName.unknown);
    }
    /// <summary>
    /// 穀物倉庫
    /// </summary>
    public bool StartGranary()
    {
		if(setActionData(ActionData.ActionCode.Granary, this, AreaName.unknown)) {
            return true;
		}
		return false;
    }
	/// <summary>
	/// 農作業台
	/// </summary>
	public bool StartFarmTable()
	{
		if (IsHuman && GetHuman.IsTraveler) {
                return false;
		}
		if (setActionData (ActionData.ActionCode.FarmTable, this, AreaName.unknown)) {
            return true;
		}
        return false;
    }
    /// <summary>
    /// 酒場に食事を置く
    /// </summary>
    public bool StartPutFoodTavern()
    {
        if (setActionData(ActionData.ActionCode.PutFoodTavern, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 家に食事を置く
    /// </summary>
    public bool StartPutFoodHome()
    {
        if (setActionData(ActionData.ActionCode.PutFoodHome, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// テーブルで食べる
    /// </summary>
    public bool StartEatFoodTable()
    {
        if (setActionData(ActionData.ActionCode.EatFoodTable, this, AreaName.unknown)) {
        }
        return false;
    }
    /// <summary>
    /// どこでもいいからご飯を食べる
    /// </summary>
    public bool StartEatLunch()
    {
        return setActionData(ActionData.ActionCode.EatLunch, this, AreaName.unknown);
    }
    /// <summary>
    /// あかちゃん抱っこしたいときは
    /// </summary>
    public bool StartHugBaby()
    {
        return setActionData(ActionData.ActionCode.HugBaby, this, AreaName.unknown);
    }
    /// <summary>
    /// お風呂に入る
    /// </summary>
    public bool StartBathing()
    {
        if (setActionData(ActionData.ActionCode.Bathing, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
	/// <summary>
	/// バザーで食べ物を買う
	/// </summary>
    public bool StartBuyFoodBazaar()
    {
		if (setActionData(ActionData.ActionCode.BuyFoodBazaar, this, AreaName.unknown)) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// バザーでアイテムを買う
	/// </summary>
	public bool StartBuyItemBazaar()
	{
		if (setActionData(ActionData.ActionCode.BuyItemBazaar, this, AreaName.unknown)) {
            return true;
		}
		return false;
    }
	/// <summary>
	/// バザーで売る
	/// </summary>
	public bool StartSaleBazaar()
	{
		return setActionData(ActionData.ActionCode.SaleBazaar, this, AreaName.unknown);
	}
	/// <summary>
	/// 自由移動開始する
	/// </summary>
	/// <param name="goal"></param>
	public virtual bool StartFreeMove(AreaName goal = AreaName.unknown)
    {
        // Without a goal the creature roams at random; with one it travels there through
        // setActionData(goal), which may refuse on the license check.
        if (goal.IsUnknown()) {
			return setActionData(ActionData.ActionCode.FreeRandom, this, AreaName.unknown);
        } else {
			return setActionData (goal);
		}
    }
    /// <summary>
    /// アイテムを拾う行動
    /// </summary>
    public bool StartPickupItem()
    {
        if (setActionData(ActionData.ActionCode.PickupItem, this, AreaName.unknown)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 行動をクリアする
    /// </summary>
    public bool StartClearMove()
    {
        return setActionData(ActionData.ActionCode.Clear, this, AreaName.unknown);
    }
    /// <summary>
    /// システムの指示待ちなら
	/// </summary>
    protected virtual bool npcSystemThink()
    {
        return false;
    }
	/// <summary>
	/// プレイヤー一人用
	/// </summary>
	protected bool talkNPC2PC(bool all)
	{
        // Lets an NPC human walk to the player when it is near the top of the player's friend list
        // and has not talked to the player today. Only the first max entries count: 1 in the
        // morning, 2 in the afternoon, 3 in the evening and none otherwise, doubled for a gentle
        // NPC and capped by the list length. With all, the whole list counts.
        if (WorldData.IsSkipping == false && IsHuman) {
            HumanData human = WorldData.PlayerData;
            if (human != null && human.IsDeadViewPC == false && human.IsDate == false) {
                int len = human.ListFriendsCount;
                if (len > 0) {
                    int max;
                    if (all) {
                        max = len;
                    } else {
                        if (WorldData.SaveData.Today.IsMorning) {
                            max = 1;
                        } else if (WorldData.SaveData.Today.IsAfternoon) {
                            max = 2;
                        } else if (WorldData.SaveData.Today.IsEvening) {
                            max = 3;
                        } else {
                            max = 0;
                        }
                    }
                    if (GetHuman.IsGentle) {
                        max *= 2;
                    }
                    if (len < max) {
                        max = len;
                    }
                    for (int i = 0; i < max; i++) {
                        if (human.ListFriends[i].Who == animalId && human.ListFriends[i].IsAlreadyTalk == false) {
                            HumanData myself = GetHuman;
                            if (IsLiving && myself.IsHaveBaby == false && myself.IsCriticalCondition == false && IsEvent == false
                                && myself.IsFetus == false && myself.IsBaby == false) {
                                // An NPC already in the player's area is skipped instead of being
                                // sent to walk.
                                if (AreaNameExt.IsEqual(human.NowArea, NowArea)) {
                                    continue;
                                }
                                // Without all, adults only approach adults and children only
                                // approach children.
                                if (all || (human.IsAdult && myself.IsAdult) || (human.IsChild && myself.IsChild)) {
                                    if (StartTalkMove(human)) {
                                        return true;
                                    }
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
    /// NPCの行動を決める
    /// </summary>
    public bool InitialyzeActionNPC()
    {
        // Chooses the next NPC action. Hidden or manual creatures just reset, a subclass system
        // decision wins next, and then the think table decides; only when it returns 0 is a
        // fallback drawn.
        if (IsHide || IsManual) {
			ResetAction ();
			return true;
		}
        if (npcSystemThink()) {
            return true;
        }
        ActionData.ActionCode code;
        changeFlag = true;
        thinkId = WorldData.ThinkData.ChoiceAndExecute(this);
        if (thinkId == 0) {
            // The fallback table holds eleven entries, eight of them FreeRandom, so roaming is the
            // most likely pick.
            ActionData.ActionCode[] acts = { ActionData.ActionCode.PickupItem, ActionData.ActionCode.Fishing, ActionData.ActionCode.Talk,
                ActionData.ActionCode.FreeRandom, ActionData.ActionCode.FreeRandom, ActionData.ActionCode.FreeRandom, ActionData.ActionCode.FreeRandom,
                ActionData.ActionCode.FreeRandom, ActionData.ActionCode.FreeRandom, ActionData.ActionCode.FreeRandom, ActionData.ActionCode.FreeRandom };
            int rag = UnityUtility.RangeRandom(0, acts.Length);
            code = acts[rag];
            HumanData human = GetHuman;
            // A non-player human outside the player's area always tries to talk instead.
            if (human != null && IsPlayer == false && AreaNameExt.IsEqual(WorldData.PlayerData.NowArea, human.NowArea) == false) {
                code = ActionData.ActionCode.Talk;
            }
            if (code == ActionData.ActionCode.Talk) {
                if (human != null && human.IsPlayer == false) {
                    HumanData hu = WorldData.PlayerData;
                    // An NPC that knows the player looks for other partners: its own living human
                    // friends not yet talked to, plus the player's friends when none of its own
                    // entries is marked as talked. One is picked at random. An NPC that does not
                    // know the player walks to the player.
                    if (human.FindFriendIndex(hu.ManId) >= 0) {
                        List<HumanData> list = new List<HumanData>();
                        if (human.ListFriends != null) {
                            foreach (var fr in human.ListFriends) {
                                if (fr.Data != null && fr.Data.IsLiving && fr.Who != hu.ManId && fr.IsAlreadyTalk == false && fr.Data.GetHuman != null) {
                                    list.Add(fr.Data.GetHuman);
                                }
                            }
                        }
                        if (hu.ListFriends != null) {
                            foreach (var fr in hu.ListFriends) {
                                if (fr.Data != null && fr.Data.IsLiving && fr.Who != human.ManId) {
                                    bool all = false;
                                    if (human.ListFriends != null) {
                                        foreach (var s in human.ListFriends) {
                                            if (s.IsAlreadyTalk) {
                                                all = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (all) {
                                        continue;
                                    }
                                    if (fr.Data.GetHuman != null) {
                                        list.Add(fr.Data.GetHuman);
                                    }
                                }
                            }
                        }
                        if (list.Count > 0) {
                            return StartTalkMove(list[UnityUtility.RangeRandom(0, list.Count)]);
                        }
                    } else {
                        return StartTalkMove(hu);
                    }
                }
                // Talk falls back to roaming when no partner was found or the creature is not an
                // NPC human.
                code = ActionData.ActionCode.FreeRandom;
            }
            return setActionData(code, this);
        }
        // A non-zero think id means the think table has already chosen and started an action.
        return true;
    }
	/// <summary>
	/// ポジションの修正
	/// </summary>
	public void UpdateViewPC()
	{
		// Copies the view's transform into nowPoint. A dating human also runs the movement update,
		// and any other human checks its license.
		if (IsView) {
			SetNowPoint (ViewObject.transform.position, ViewObject.transform.eulerAngles);
			if (IsHuman) {
				HumanData hd = GetHuman;
                if (hd.IsDate) {
					UpdateViewMove();
				} else {
                    hd.TestOutLicence();
            }
        }
    }
    }
    /// <summary>
    /// 行動方向を設定する
    /// </summary>
    public bool UpdateViewMove()
	{
		// Syncs the point from a view with its agent enabled and decides the next step. While a
		// goal is being approached and the creature has not been stuck for 30 seconds, only nearby
		// talk is checked; otherwise the NPC action update runs. Dungeon humans and monsters are
		// left alone. It returns false on every path.
		if (IsView) {
			if (IsHuman) {
				HumanData hd = GetHuman;
				if (hd != null) {
                    hd.TestOutLicence();
					if (hd.IsDungeon) {
						return false;
					}
            }
			} else if(IsMonster) {
				return false;
			}
			if (ViewObject.AgentEnabled) {
					bool notice = false;
					SetNowPoint (ViewObject.transform.position, ViewObject.transform.eulerAngles);
					IsAlreadyPos = true;
					if (ViewObject.IsArrivedGoal () == false) {
						if (RemainGoal.IsExist) {
							notice = true;
							// A dating creature's goal moves with its partner, so its stall timer
							// is not advanced.
							if (IsHuman && GetHuman.IsDate) {
								// ゴールが移動してしまうので何もしない
							} else {
								remainGoal = remainGoal.UpdateTimer (ViewObject);
								if (remainGoal.IsFrozen) {
									notice = false;
								}
							}
						}
					}
					if (notice) {
						actionData.CheckNearTalk (GetHuman);
                    } else {
                        UpdateActionNPC (false);
                    }
                }
        }
		return false;
    }
    /// <summary>
    /// 隣のエリアへ移動する
    /// </summary>
    /// <param name="link"></param>
    public bool GoJumpArea(AreaName link)
    {
        // A creature standing in the exit zone toward link jumps at once. Otherwise it walks to a
        // random entrance object for the link when it is not already in that zone and one exists,
        // and to a random exit object if not. Without a view, the hidden goal is dropped and the
        // move counts as done.
        if (IsView) {
            WorldData.Tag ext = WorldData.ExitAreaToTag(NowArea, link);
            if (ViewObject.IsStayZoneTag(ext)) {
                 ViewObject.JumpNextArea (link);
                return true;
            } else {
                WorldData.Tag ent = WorldData.EntranceAreaToTag(NowArea, link);
                if (ViewObject.IsStayZoneTag(ent) == false) {
	                var sotax = AreaController.Instance.GetFieldObjects(ent);
	                if (sotax != null && sotax.Length > 0) {
	                    return GotoObject(sotax[UnityUtility.RangeRandom(0, sotax.Length)]);
						}
					}
                var sot = AreaController.Instance.GetFieldObjects(ext);
                if (sot != null && sot.Length > 0) {
                return GotoObject(sot[UnityUtility.RangeRandom(0, sot.Length)]);
                    }
                return false;
            }
        } else {
            if (RemainGoal.IsExist) {
                // 避ける目的は終了する
                ClearRemainGoal();
            }
            return true;
        }
    }
    /// <summary>
    /// ゲームオブジェクト内のランダムなポイントを返す
    /// </summary>
    /// <param name="gObj"></param>
    /// <returns></returns>
    public Vector3 GetObjectPosition(GameObject gObj)
    {
        // Treats the object's local scale as the size of a box around its position, shrinks it to
        // 90%, picks a random point inside and rotates that offset with the object. A scale of (2,
        // 1, 4) gives offsets within ±0.9, ±0.45 and ±1.8 before rotation.
        if (gObj != null) {
            float xs = gObj.transform.localScale.x * 0.9f;
            float ys = gObj.transform.localScale.y * 0.9f;
            float zs = gObj.transform.localScale.z * 0.9f;
            Vector3 addPoint = new Vector3((0 - xs / 2) + UnityEngine.Random.Range(0f, xs), (0 - ys / 2) + UnityEngine.Random.Range(0f, ys), (0 - zs / 2) + UnityEngine.Random.Range(0f, zs));
            addPoint = gObj.transform.rotation * addPoint;
            return new Vector3(gObj.transform.position.x + addPoint.x, gObj.transform.position.y + addPoint.y, gObj.transform.position.z + addPoint.z);
        }
        // Vector3.zero stands for no object, and GotoObject treats that result as failure.
        return Vector3.zero;
    }
    /// <summary>
    /// 指定の場所に行く
    /// </summary>
    /// <param name="position"></param>
    public bool GotoObject(GameObject purposeObj, Vector3 position)
    {
        // The hidden goal is recorded before the destination is set, so it stays even when there
        // is no view or SetDestination fails.
        RemainGoal = new AnimalData.RemainTimer(purposeObj);
        if (IsView && ViewObject.SetDestination(position)) {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 指定の場所に行く
    /// </summary>
    public bool GotoObject(GameObject purposeObj)
    {
        Vector3 v = GetObjectPosition(purposeObj);
        if (v != Vector3.zero) {
            return GotoObject(purposeObj, v);
        }
        return false;
    }
	/// <summary>
	/// 食事計算
	/// </summary>
	/// <param name="what"></param>
	/// <returns></returns>
	public virtual bool EatItem(MasterItem what)
	{
		return false;
	}
    [System.NonSerialized]
    private static Dictionary<string, object> dicProfileHelp = null;
    private Dictionary<string, object> jsonProfileHelp
    {
        get {
            // Loads the ProfileHelp JSON with the current language's suffix on first use and keeps
            // it in a static cache shared by all creatures. Entries are keyed by tribe name;
            // stewards have one entry per home area name, and a steward without an enabled, listed
            // home gets null.
            if (dicProfileHelp == null) {
                dicProfileHelp = ResourceLoad.Json("ProfileHelp" + LanguageSettings.ResourceFooter);
            }
            if (dicProfileHelp != null) {
                var key = Tribe.ToString();
                if (dicProfileHelp.ContainsKey(key)) {
                    var hh = (Dictionary<string, object>)dicProfileHelp[key];
                    if (hh != null) {
                        if (Tribe == TribeCode.Steward) {
                            AreaName home = HomeArea;
                            if (home.IsEnable()) {
                                string ho = home.ToString();
                                if (hh.ContainsKey(ho)) {
                                    return (Dictionary<string, object>)hh[ho];
                                }
                            }
                        } else {
                            return hh;
                        }
                    }
                }
            }
            return null;
        }
    }
    /// <summary>プロフィールの説明</summary>
    public string EasyProfileHelp
    {
        get {
            var dic = jsonProfileHelp;
            if (dic != null) {
                var val = "description";
                if (dic.ContainsKey(val)) {
                    return (string)dic[val];
                }
            }
            return null;
        }
    }
    /// <summary>プロフィールの肩書</summary>
    public string EasyProfileJob
    {
        get {
            var dic = jsonProfileHelp;
            if (dic != null) {
                var val = "title";
                if (dic.ContainsKey(val)) {
                    return (string)dic[val];
                }
            }
            return null;
        }
    }
    /// <summary>初期名</summary>
    protected string getInitialName(int opt = 0)
    {
        // Keys are name plus two digits, so opt 3 reads name03.
        string key = string.Format("name{0:D2}", opt);
        var dic = jsonProfileHelp;
        if (dic != null && dic.ContainsKey(key)) {
            return (string)dic[key];
        }
        return null;
    }
    /// <summary>
    /// 永久的なエフェクトの更新
    /// </summary>
    protected void updatePermanencyEffect()
	{
		if (IsView) {
			ViewObject.UpdatePermanencyEffect ();
		}
	}
	/// <summary>
	/// 頭上にエフェクトを出す
	/// </summary>
	public void AddEffectToOverhead(string name)
	{
		if (IsView) {
            ViewObject.AddEffectToOverhead(name);
		}
	}
	/// <summary>
	/// 頂上にエフェクトを出す
	/// </summary>
	public void AddEffectToTop(string name)
	{
		if (IsView) {
			 ViewObject.AddEffectToTop (name);
		}
	}

    protected ScheduleSystem.EventLabel curEvent
    {
        get { return (ScheduleSystem.EventLabel)curEvt; }
        set { curEvt = (byte)value; changeFlag = true; }
    }

    /// <summary>
    /// Any event other than None counts. UpdateActionNPC and talkNPC2PC leave creatures in an event
    /// alone.
    /// </summary>
    public bool IsEvent { get { return curEvent != ScheduleSystem.EventLabel.None; } }
	public ScheduleSystem.EventLabel CurrentEvent
	{
		get { return curEvent; }
		// Setting any event also raises NeedSaveBattle and, for the player, disables the simple
		// save.
		set { 
			changeFlag = true; 
            curEvent = value;
            setDisableSimleSavePC();
		}
	}
    public bool IsArrivedRanch
    {
        get {
            // Each IsArrived property compares NowArea with one fixed area through
            // AreaNameExt.IsEqual.
            return AreaNameExt.IsEqual(NowArea, AreaName.area_ranch2) ? true : false;
        }
    }
	public bool IsArrivedStoneBridge
	{
		get {
			return AreaNameExt.IsEqual (NowArea, AreaName.area_stonebridge) ? true : false;
		}
	}
	public bool IsArrivedTavern
	{
		get {
			return AreaNameExt.IsEqual (NowArea, AreaData.PubArea) ? true : false;
		}
	}
    public bool IsArrivedWaterFall
    {
        get {
            return AreaNameExt.IsEqual(NowArea, AreaName.area_waterfall) ? true : false;
        }
    }
	/// <summary>
	/// 岩
	/// </summary>
	public bool IsArrivedHugerock
	{
		get {
			return AreaNameExt.IsEqual (NowArea, AreaName.area_hugerock) ? true : false;
		}
	}
    public bool IsArrivedThermae
	{
		get { 
			return AreaNameExt.IsEqual (NowArea, AreaName.area_thermae) ? true : false;
		}
	}
    public bool IsArrivedToweroffortune
	{
		get { 
			return AreaNameExt.IsEqual (NowArea, AreaName.area_toweroffortune) ? true : false;
		}
	}
    public bool IsArrivedAtriumGarden
    {
        get { 
			return AreaNameExt.IsEqual (NowArea, AreaName.area_garden_p) ? true : false;
		}
	}
    public bool IsArrivedArena1
	{
        get { 
			return AreaNameExt.IsEqual (NowArea, AreaName.area_arena1) ? true : false;
		}
	}
    public bool IsArrivedArena3
	{
        get { 
			return AreaNameExt.IsEqual (NowArea, AreaName.area_arena3) ? true : false;
		}
	}
    public bool IsArrivedGatePark
	{
        get { 
			return AreaNameExt.IsEqual (NowArea, AreaName.area_gatepark) ? true : false;
		}
    }
	/// <summary>
	/// セーブを命令する
	/// </summary>
    protected void setDisableSimleSavePC()
    {
        // The NeedSaveBattle bit is set for every tribe, although IsNeedSaveDungeon reads it only
        // for humans.
        if (IsPlayer) {
			WorldData.SetDisableSimleSavePC ();
        }
        setBasicFlags(animalFlags.NeedSaveBattle);
	}
	public void SetPauseTimer(int second)
	{
		// Passes straight to actionData, which must exist; RemainTimer.UpdateTimer reads the
		// result through IsPauseTimer.
		actionData.SetPauseTimer (second);
	}
	public bool IsPauseTimer { get { return actionData.IsPauseTimer; } }
    /// <summary>
    /// The Wrap members default to this creature's own data. Overrides change what all the Wrap
    /// totals and boosts below report, because they are built on these virtual members.
    /// </summary>
    public virtual byte WrapSlotNo { get { return 0; } }
    public virtual bool IsWrapSlotPC { get { return false; } }
    public virtual string WrapName { get { return Name; } }
    public virtual string WrapFullName { get { return FullName; } }
    public virtual Param WrapParam(ParamCode code) { return GetParam(code); }
    public virtual int WrapAgilityNow { get { return WrapParam(ParamCode.Agility).Now; } }
    public virtual int WrapStrengthNow { get { return WrapParam(ParamCode.Strength).Now; } }
    public virtual int WrapSpiritNow { get { return WrapParam(ParamCode.Spirit).Now; } }
    public int WrapTotalValue3S { get { return WrapAgilityNow + WrapStrengthNow + WrapSpiritNow; } }
    /// <summary>
    /// Integer division without the zero check of AverageValue3S, which gives the same result.
    /// </summary>
    public int WrapAverageValue3S { get { return WrapTotalValue3S / 3; } }
    public virtual EnchantData WrapEnchant { get { return Enchant; } }
    public int WrapParamBoost(ParamCode code)
    {
        // Unlike ParamBoost, this reads the effect value from WrapEnchant even when nothing is
        // equipped.
        var ed = WrapEnchant;
        if (ed != null) {
            ItemType type;
            switch (code) {
                default:
                case ParamCode.Agility:
                    type = ItemType.BoostAgility;
                    break;
                case ParamCode.Strength:
                    type = ItemType.BoostStrength;
                    break;
                case ParamCode.Spirit:
                    type = ItemType.BoostSpirit;
                    break;
            }
            return (int)ed.GetEffectValue(type);
        }
        return 0;
    }
    /// <summary>エンチャント込みの素早さ</summary>
    public int WrapAgilityBoost { get { return UnityUtility.Range(0, Param.LimitParam, WrapAgilityNow + WrapParamBoost(ParamCode.Agility)); } }
    /// <summary>エンチャント込みの体力</summary>
    public int WrapStrengthBoost { get { return UnityUtility.Range(0, Param.LimitParam, WrapStrengthNow + WrapParamBoost(ParamCode.Strength)); } }
    /// <summary>エンチャント込みの精神力</summary>
    public int WrapSpiritBoost { get { return UnityUtility.Range(0, Param.LimitParam, WrapSpiritNow + WrapParamBoost(ParamCode.Spirit)); } }
    /// <summary>
    /// ダンジョンに行けるか
    /// </summary>
    public virtual bool IsCanDungeon
    {
        get { return false; }
    }
	/// <summary>
	/// ダンジョン進入フラグ
	/// </summary>
	public bool IsDungeon
	{
		get { return chkBasicFlags(animalFlags.Dungeon); }
	}
    /// <summary>
    /// ダンジョン進入フラグの設定
    /// </summary>
    /// <param name="value"></param>
    public virtual void SetDungeonFlag(bool value)
    {
    }
    protected PartyManager.PartyData findDungeonParty()
    {
        // Returns the party that holds this creature. When none does and the creature is not
        // waiting to return, the dungeon flag is dropped.
        var dungeonParty = WorldData.DungeonPartys.Find(AnimalId);
        if (dungeonParty != null) {
            return dungeonParty;
        } else {
            if (WorldData.DungeonPartys.IsWaitReturns(AnimalId) == false) {
                SetDungeonFlag(false);
		}
	}
        return null;
    }
    protected virtual void thinkDungeonParty()
    {
        var dungeonParty = findDungeonParty();
        if (dungeonParty != null) {
            switch (dungeonParty.PartyResult) {
                case PartyManager.PartyData.Result.Ready:
                case PartyManager.PartyData.Result.Explore:
                case PartyManager.PartyData.Result.Finished:
                    // なにもしない
                    break;
            }
        }
	}
    /// <summary>強化装備</summary>
    public EnchantData Enchant
    {
        get {
            // Created on first use for humans and Imu, with the slot count from LimitEquipEnchant;
            // other tribes get null.
            if (IsHuman || IsImu) {
                if (enchantData == null) {
                    enchantData = new EnchantData(LimitEquipEnchant);
                }
                return enchantData;
            }
            return null;
        }
    }
    /// <summary>
    /// 強化装備
    /// </summary>
    /// <param name="ed"></param>
    public bool SetEnchant(EnchantData ed)
    {
        if (IsHuman || IsImu) {
			 // Stores a copy of ed, and only when it differs from the current data.
			 if (ed != null && ed.IsEqual (enchantData) == false) {
                enchantData = new EnchantData(ed);
                AnimalData.changeFlag = true;
                return true;
            }
        }
        return false;
    }
    private int defaultLimitEquipEnchant
    {
        get {
            // The player gets the save's generation count passed through Range with bounds 1 and
            // 3. First-generation NPC humans get 1 slot, other humans 2, Imu 1, and other tribes
            // none.
            if (IsHuman) {
                if (IsPlayer) {
                    return UnityUtility.Range(1, 3, WorldData.SaveData.PlayersGeneration);
                } else if (GetHuman.IsFirstGeneration) {
                    return 1;
                } else {
                    return 2;
                }
            } else if (IsImu) {
                return 1;
            }
            return 0;
        }
    }
    /// <summary>スロット数</summary>
    public int LimitEquipEnchant
    {
        get {
            return enchantData != null ? enchantData.LimitEquip : defaultLimitEquipEnchant;
        }
    }
    /// <summary>過去仕様修正</summary>
    public void CorrectLimitEquipEnchant()
    {
        // Only raises an existing slot count up to the current default; a larger stored count is
        // kept as it is.
        if (enchantData != null) {
            int now = defaultLimitEquipEnchant;
            int old = enchantData.LimitEquip;
            if (now > old) {
                enchantData.AddLimitEquip(now - old);
            }
        }
    }
    /// <summary>強化装備</summary>
    public bool IsEquipEnchant { get { return enchantData != null && enchantData.CountEquip > 0; } }
    /// <summary>特殊効果値</summary>
    public float GetEnchantEffectValue(ItemType type)
    {
        return enchantData != null ? enchantData.GetEffectValue(type) : 0;
    }
    /// <summary>強化装備順アイテム</summary>
    public ItemData GetEquipEnchant(int ofs)
    {
        // Offsets outside the equipped range return ItemData.None.
        if (enchantData != null && ofs >= 0 && ofs < enchantData.CountEquip) {
            return enchantData.Equips[ofs];
        }
        return ItemData.None;
    }
	/// <summary>
	/// エンチャント消去
	/// 外部呼び出し
	/// </summary>
	public void RemoveEnchantAll()
	{
		// Only NPCs lose their enchantment data here; the player's is kept.
		if (IsPlayer == false&& enchantData != null) {
            enchantData = null;
			AnimalData.changeFlag = true;
        }

	}
    /// <summary>
    /// 外部呼び出し
    /// </summary>
    public virtual bool TestItemFlag(MasterItem what)
    {
        return false;
    }
    /// <summary>
    /// 着てる服
    /// </summary>
    public virtual uint CurrentCostumeItemId { get { return 0; } }
    public bool IsEquipCostume { get { return CurrentCostumeItemId != 0; } }
    /// <summary>
    /// 表示する服
    /// </summary>
    public virtual uint ViewCostumeId { get { return 0; } }
    /// <summary>
    /// ワードローブとして表示する状態
    /// </summary>
    public MasterCostume ViewCostume { get { return Master.GetCostumeRecord(ViewCostumeId); } }
    public virtual bool SetCostume(uint itemId)
    {
        return false;
    }
    /// <summary>
    /// アクセサリー装備
    /// </summary>
    public virtual AccessoryData Accessory { get { return null; } }
    /// <summary>
    /// 装備中のアクセサリーを返す
    /// </summary>
    public uint GetCurrentAccessory(AccessoryType aType)
    {
        return Accessory != null ? Accessory.GetCurrentEquip(aType) : 0;
    }
    /// <summary>
    /// アクセサリーをしている
    /// </summary>
    public bool IsEquipAccessory(AccessoryType aType)
    {
        return GetCurrentAccessory(aType) != 0;
    }
    public bool IsEquipGlass
    {
        get { return IsEquipAccessory(AccessoryType.Glass); }
    }
    public bool IsEquipShoulder
    {
        get { return IsEquipAccessory(AccessoryType.Shoulder); }
    }
    public bool IsEquipHead
    {
        get { return IsEquipAccessory(AccessoryType.Head); }
    }
    public bool IsEquipHip
    {
        get { return IsEquipAccessory(AccessoryType.Hip); }
    }
    public virtual bool IsShowAccessory(AccessoryType aType)
    {
        return false;
    }
    public virtual void RemoveAccessory(AccessoryType aType)
    { }
    public virtual float TalkMoveTimeoutTime { get { return 50; } }
    /// <summary>
    /// 保存
    /// </summary>
    public virtual bool Save5792()
    {
        // Writes the tribe byte and the id first. An id of 0 ends the record, matching the early
        // return of the loading constructor, and the order of everything below must stay identical
        // to that constructor's reads.
        SaveManager.Write(tribe);
        SaveManager.Write(animalId);
        if (animalId == 0) {
            return false;
        }
        SaveManager.Write(bFlags);
		SaveManager.Write(hungry);
		SaveManager.Write(happy);

		if (friendInfos != null && friendInfos.Length > 0) {
			// Counts are written as a single byte, so the list must stay at or below 255 entries
			// to be read back correctly; the same holds for equipSkills.
			SaveManager.Write ((byte)friendInfos.Length);
			foreach (FriendInfo fd in friendInfos) {
				fd.Save5792 ();
			}
		} else {
			SaveManager.Write ((byte)0);
		}
        SaveManager.Write(thinkId);
        for (int i = 0; i <= 2; i++)
        {
            // The five Param fields are written in the order the loader reads them: Now, Max, Exp,
            // Add, Timer.
            SaveManager.Write(param[i].Now);
            SaveManager.Write(param[i].Max);
            SaveManager.Write(param[i].Exp);
            SaveManager.Write(param[i].Add);
            SaveManager.Write(param[i].Timer);
        }
        SaveManager.Write(fatiguePoint);
		SaveManager.Write(saveOldArea);
        SaveManager.Write(idle);
        SaveManager.Write(marker);
        SaveManager.Write(curEvt);
		equipWeapon.Save5792();
		if (equipSkills != null && equipSkills.Length > 0) {
			SaveManager.Write((byte)equipSkills.Length);
			foreach (SkillData sd in equipSkills) {
				sd.Save5792();
			}
		} else {
			SaveManager.Write((byte)0);
		}

        SaveManager.Write(lastActionDate);
        // Presence flags come before the optional point and action, as the loader expects.
        if (nowPoint != null) {
            SaveManager.Write(true);
            nowPoint.Save5792();
        } else {
            SaveManager.Write(false);
        }
		if (actionData != null) {
			SaveManager.Write (true);
			actionData.Save5792 ();
		} else {
			SaveManager.Write (false);
		}
        SaveManager.Write(enchantData);
        return true;
    }
};
