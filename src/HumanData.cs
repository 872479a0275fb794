/*
 * Holds the state of one human townsperson on top of AnimalData: lifespan, a packed flag word,
 * dates, quests, money, earned points and belongings. One public constructor creates an adult and
 * registers a new family and profile in WorldData. The other creates an unborn baby, with a due
 * date and parameters inherited from both parents. The protected constructor restores the fields
 * from SaveManager in a fixed read order. Most setters raise AnimalData.changeFlag to prompt a
 * save, and quest calls mostly go through questData; a completion effect runs TalkMissionComplete,
 * then questEffectFinished as a panel callback, then questEffectReportFinished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 人間共通.
/// </summary>
[System.Serializable]
public partial class HumanData : AnimalData
{
	/// <summary>人間共通データの合計値.</summary>
	private int sum;

	/// <summary>人間フラグ.</summary>
	private uint phFlags;

	/// <summary>寿命.</summary>
	private short life;

	/// <summary>新規町民フラグの日数.</summary>
	[System.NonSerialized]
	private const byte limitPeopleDays = 2;

	/// <summary>新規町民フラグの残り日数.</summary>
	private byte peopleDays;

	/// <summary>明日のデート.</summary>
	private CoupleDate tomorrowDate;

	/// <summary>今日のデート.</summary>
	private CoupleDate todayDate;

	/// <summary>過去にデートした最後の男ID.</summary>
	private uint afterDateMan;

	/// <summary>友好度の高い人数.</summary>
	private short countLover;

	/// <summary>失恋の回数.</summary>
	private byte brokenHeart;

	/// <summary>クエストのデータ.</summary>
	protected QuestData questData;

	/// <summary>完了直後の演出クエスト.</summary>
	[System.NonSerialized]
	private QuestData.Current effectCompleteQuest;

	/// <summary>プロフィールデータ.</summary>
	[System.NonSerialized]
	protected ProfileData profData;

	/// <summary>マネーキー.</summary>
	private const int keyMoney = 20170607;

	/// <summary>マネー.</summary>
	private int money;

	/// <summary>マネーチェック.</summary>
	[System.NonSerialized]
	private int xorMoney;

	/// <summary>死神たん.</summary>
	private ManID deadPlayer;

	/// <summary>登録できる友達の最大数(デフォルト・プレイヤー).</summary>
	private const int limitFriendCountDefaultPC = 52;

	/// <summary>登録できる友達の最大数(デフォルト・NPC).</summary>
	private const int limitFriendCountDefaultNPC = 32;

	/// <summary>登録できる友達の最大数(最大・プレイヤー).</summary>
	public const int LimitFriendCountMaxPC = 52 + 50;

	/// <summary>お仕事のポイント（借金無し）のローカル上限値.</summary>
	public const int LimitJobPointLocal = 99999;

	/// <summary>冒険のポイント（借金無し）のローカル上限値.</summary>
	public const int LimitExplorePointLocal = 99999;

	/// <summary>学力のポイント（借金無し）のローカル上限値.</summary>
	public const int LimitSchoolPointLocal = 99999;

	/// <summary>お仕事ポイント.</summary>
	private EarnedPoints jobPoint;

	/// <summary>冒険ポイント.</summary>
	private EarnedPoints explorePoint;

	/// <summary>学力ポイント.</summary>
	private EarnedPoints schoolPoint;

	/// <summary>店のローカルな勝負戦績.</summary>
	private WinLossRecord matchPointLocal;

	/// <summary>店の総合勝負戦績.</summary>
	private WinLossRecord matchPointTotal;

	/// <summary>天性技能.</summary>
	protected NativeAbility talentsData;

	/// <summary>志向.</summary>
	protected PersonalityData personality;

	/// <summary>懐妊中の値：<br/>
	/// 予定日数-0: 未懐妊<br/>
	/// 予定日数-1: １日目<br/>
	/// 予定日数-2: ２日目<br/>
	/// ...<br/>
	/// 100： 出産直前<br/>
	/// 1xx: 出産<br/>
	/// .
	/// </summary>
	private byte hcg;

	/// <summary>社内ランク.<br/>
	/// +:昇格中 0:無 -:降格中.
	/// </summary>
	private sbyte companyRank;

	/// <summary>職業階級。//[2.3.0].
	/// </summary>
	private JobTitle jobTitle;

	/// <summary>アクセサリデータ。//[2.3.0].
	/// </summary>
	private AccessoryData accessoryData;

	/// <summary>現在の衣装データ。//[2.3.0].
	/// </summary>
	private CostumeData costumeData;

	/// <summary>ライセンス衣装の有効期限。//[2.3.0].
	/// </summary>
	private GameDate endLicenceCostume;

	/// <summary>アクセサリや衣装データから起こすキャッシュ。<br/>
	/// </summary>
	/// <remarks>
	/// リソースの再ロードの都度起こす
	/// </remarks>
	[System.NonSerialized]
	private MasterCostume cacheCostume;

	/// <summary>フラグワーク.
	/// </summary>
	private uint flgT;

	/// <summary>１個の所持品の数量.</summary>
	public const int LimitStackItem = 999;

	/// <summary>所持品IDと個数.</summary>
	protected Dictionary<uint, int> bagItems;

	/// <summary>所持品の一時保存.</summary>
	[System.NonSerialized]
	protected List<ItemData> tmpBagItems;

	/// <summary>所持品の一時保存.
	/// </summary>
	[System.NonSerialized]
	protected ItemData[] tmpBagItemArray;

	/// <summary>ペットの装備品のインデックス:手持ち.</summary>
	public const int EquipItemTypeHand = 0;

	/// <summary>ペットの装備品のインデックス:お魚釣りの餌.</summary>
	public const int EquipItemTypeFishingBait = 1;

	/// <summary>ペットの装備品のインデックス:移動速度倍率.</summary>
	public const int EquipItemTypeMoveSpeed = 2;

	/// <summary>ペットの装備品のインデックス:最大数.</summary>
	public const int EquipItemTypeMax = 3;

	/// <summary>ペットの装備品.
	/// </summary>
	protected uint[] equipItem;

	/// <summary>現在装備中の移動速度を倍化（以上）するアイテム.<br/>
	/// 一番効力の強い装備のみを記録.<br/>
	/// NULLは未装備を示す.
	/// </summary>
	[System.NonSerialized]
	private ItemData cacheMoveSpeedItem;

	/// <summary>今日のデートはどうやり過ごすか.</summary>
	private byte dateMode;

	/// <summary>紹介待ちの人たち.</summary>
	[System.NonSerialized]
	private List<HumanData> listIntroduce;

	/// <summary>自分のにおい.</summary>
	private byte mySmell;

	/// <summary>1:挑んだダンジョン</summary>
	protected ushort wantDungeon;

	/// <summary>1:ダンジョンメンバー</summary>
	protected List<ManID> dungeonMember;

	/// <summary>1:ダンジョンリーダー</summary>
	protected ManID dungeonLeader;

	/// <summary>旅行先でのお土産.</summary>
	[System.NonSerialized]
	private List<MasterItem> listTravelGift;

	/// <summary>前回のお土産.</summary>
	[System.NonSerialized]
	private TravelPrice saleTravelGift;

	/// <summary>拾ってきた食べもの（調理してない）のリスト.</summary>
	[System.NonSerialized]
	private List<MasterItem> listPickupFoods;

	/// <summary>拾ってきた食べもの（調理してない）のリスト.</summary>
	[System.NonSerialized]
	private List<MasterItem> listPickupSweets;

	/// <summary>拾ってきた食べもの（調理してない）のリスト.</summary>
	[System.NonSerialized]
	private List<MasterItem> listPickupLunches;

	/// <summary>日数：25：モチュ病の発症までの残り日数、0-24：発症中.</summary>
	private byte leftMotyuDays;

	/// <summary>
	/// ショートカットを定義しているか.
	/// </summary>
	[System.NonSerialized]
	private static Dictionary<string, object> jsonDoing = null;

	/// <summary>移動尻尾の結ぶスロット番号.</summary>
	private byte wrapSlotNo;

	/// <summary>今日の運勢データへの参照.</summary>
	[System.NonSerialized]
	private MasterFortune curFortune;

	/// <summary>
	/// 新規の大人の町民を作る.
	/// </summary>
	public HumanData(string pname, string fname, GameDate today, ProfileData.SexCode sex, int age, AppearanceData appear, PersonalityData personality, AreaName home, NativeAbility tal)
		: base(today)
	{
		// Raised before anything else so the newly made person is picked up by the next save.
		AnimalData.changeFlag = true;
		// While no player id is stored (0), the adult built here takes the player slot.
		if (PlayerId == 0)
		{
			PlayerId = AnimalId;
		}
		Tribe = AnimalData.TribeCode.Human;
		IsHide = false;
		// Clears every human flag bit before any flag setter is used on this object.
		initHumanFlags();
		// Lifespan starts at the default day count and is reduced by the person's age on the next
		// lines.
		Life = GameDate.InitialLifeDay;

		// The requested age is passed through UnityUtility.Range with AgeAdult and AgeOld - 1 as
		// its bounds before it drives lifespan, birthday and parameter growth.
		age = UnityUtility.Range(ProfileData.AgeAdult, ProfileData.AgeOld - 1, age);
		DecLifeYear(age);

		// Age in days plus a random RangeRandom(0, GameDate.LimitDay) offset, so two people of the
		// same age get different birthdays counted back from today.
		int daysOld = GameDate.YearToDay(age) + UnityUtility.RangeRandom(0, GameDate.LimitDay);
		GameDate birthday = new GameDate(today.AddDay(-daysOld));
		profData = new ProfileData(AnimalId, pname, birthday, age, sex, appear);
		// Adults are marked as having both entered and finished school.
		profData.IsAdmission = true;
		profData.IsGraduation = true;
		money = 0;

		// Every new adult founds a new family; its id goes into the profile, and both family and
		// profile are registered in WorldData.
		FamilyData family = new FamilyData(AnimalId, fname, home);
		profData.SetNewPerson(family.FamilyId);
		WorldData.ListFamilys.Add(family);
		WorldData.DicProfiles[AnimalId] = profData;

		jobTitle = new JobTitle(global::JobTitle.Index.People);
		Company = Group.People;
		jobPoint = new EarnedPoints();
		explorePoint = new EarnedPoints();
		schoolPoint = new EarnedPoints();
		matchPointLocal = new WinLossRecord();
		matchPointTotal = new WinLossRecord();

		// Copies the supplied talents when given, otherwise builds them with NativeAbility(false);
		// a null personality is replaced with a random one.
		if (tal != null)
		{
			talentsData = new NativeAbility(tal);
		}
		else
		{
			talentsData = new NativeAbility(false);
		}
		this.personality = personality != null ? personality : PersonalityData.CreateRandom();

		tomorrowDate = null;
		todayDate = null;
		questData = new QuestData();
		costumeData = new CostumeData(0);
		accessoryData = new AccessoryData();
		countLover = 0;
		ResetSmell();

		// 年齢に応じてパラメータを育てておく.
		foreach (AnimalData.ParamCode code in Enum.GetValues(typeof(AnimalData.ParamCode)))
		{
			// Each ParamCode gets 150000 to 450000 random experience plus 12000 per year past
			// AgeAdult; a person ten years past it gets 120000 extra on top of the random part.
			int exp = UnityUtility.RangeRandom(150000, 450000) + (age - ProfileData.AgeAdult) * 12000;
			AddParamExp(code, exp);
		}

		setDisableSimleSavePC();
	}

	/// <summary>
	/// 赤ちゃんを作る.
	/// </summary>
	public HumanData(HumanData mama, string pname, GameDate today, ProfileData.SexCode sex, bool yesterday)
		: base(today)
	{
		AnimalData.changeFlag = true;
		// The mother's id is recorded as today's pregnancy and she gets the Pregnant flag before
		// this baby's own flags are cleared.
		WorldData.SaveData.PregnancyTodayID = mama.ManId;
		Tribe = AnimalData.TribeCode.Human;
		mama.setHumanFlags(humanFlags.Pregnant);
		initHumanFlags();
		// The baby stays hidden until it is born.
		IsHide = true;
		Life = GameDate.InitialLifeDay;

		// 出産予定日.
		GameDate birthday = new GameDate(today.ValueYear, today.ValueDay, GameDate.Hour.Morning, GameDate.Koku.First);
		// The due date is ten twelfths of a year from this morning's first koku, using integer
		// division; with a 36-day year that is 36 * 10 / 12 = 30 days, or 29 when yesterday is
		// true.
		int days = GameDate.YearToDay(1) * 10 / 12;
		if (yesterday)
		{
			days--;
		}
		birthday = new GameDate(birthday.AddDay(days));

		// The mother must have a husband here, because the father's param array and randomTalent
		// are read below.
		HumanData papa = mama.GetHusband;
		for (int i = 0; i < param.Length; i++)
		{
			// Parameters are inherited index by index, so the mother's, father's and baby's param
			// arrays are read at the same positions.
			param[i].InheritParents(mama.param[i], papa.param[i]);
		}

		// The profile joins the mother's family, and the baby's appearance is built from both
		// parents.
		profData = new ProfileData(AnimalId, mama.FamilyId, pname, birthday, sex, new AppearanceData(mama, papa));
		money = 0;

		FamilyData family = WorldData.FindFamily(mama.FamilyId);
		// The child is added to the family list only when the mother's family is found in
		// WorldData.
		if (family != null)
		{
			family.AddChild(AnimalId);
		}
		WorldData.DicProfiles[AnimalId] = profData;

		// Babies start with the Baby job title and no company.
		jobTitle = new JobTitle(global::JobTitle.Index.Baby);
		Company = Group.Unknown;
		jobPoint = new EarnedPoints();
		explorePoint = new EarnedPoints();
		matchPointLocal = new WinLossRecord();
		matchPointTotal = new WinLossRecord();
		tomorrowDate = null;
		todayDate = null;
		// Talents are mixed from both parents' random talents, while the personality is random.
		talentsData = new NativeAbility(mama.randomTalent, papa.randomTalent);
		personality = PersonalityData.CreateRandom();
		questData = new QuestData();
		costumeData = new CostumeData(0);
		accessoryData = new AccessoryData();
		countLover = 0;
		ResetSmell();
		setDisableSimleSavePC();
	}

	/// <summary>
	/// セーブデータから読み込む.
	/// </summary>
	protected HumanData()
		: base(AnimalData.TribeCode.Human)
	{
		// Fields are read in exactly this order, so the writer must emit them in the same
		// sequence; one value out of step shifts every read after it.
		sum = SaveManager.ReadInt();
		phFlags = SaveManager.ReadUInt();
		life = SaveManager.ReadShort();
		peopleDays = SaveManager.ReadByte(false);
		afterDateMan = SaveManager.ReadUInt();
		countLover = SaveManager.ReadShort();
		brokenHeart = SaveManager.ReadByte(false);
		money = SaveManager.ReadInt();
		// The check value is derived from the loaded money by XOR with keyMoney rather than read
		// from the file.
		xorMoney = money ^ keyMoney;
		hcg = SaveManager.ReadByte(false);
		companyRank = SaveManager.ReadSByte();
		flgT = SaveManager.ReadUInt();
		dateMode = SaveManager.ReadByte(false);
		mySmell = SaveManager.ReadByte(false);
		wantDungeon = SaveManager.ReadUShort();
		leftMotyuDays = SaveManager.ReadByte(false);
		wrapSlotNo = SaveManager.ReadByte(false);
		bagItems = SaveManager.ReadDictUintInt();
		equipItem = SaveManager.ReadArrayUInt();
		dungeonMember = SaveManager.ReadListManID();

		// Each boolean says whether an object follows; when it is false the field keeps its
		// default null.
		if (SaveManager.ReadBool())
		{
			tomorrowDate = CoupleDate.Load5792();
		}
		if (SaveManager.ReadBool())
		{
			todayDate = CoupleDate.Load5792();
		}
		if (SaveManager.ReadBool())
		{
			questData = global::QuestData.Load5792();
		}

		deadPlayer = SaveManager.ReadManID();

		if (SaveManager.ReadBool())
		{
			jobPoint = EarnedPoints.Load5792();
		}
		if (SaveManager.ReadBool())
		{
			explorePoint = EarnedPoints.Load5792();
		}
		if (SaveManager.ReadBool())
		{
			schoolPoint = EarnedPoints.Load5792();
		}
		if (SaveManager.ReadBool())
		{
			matchPointLocal = WinLossRecord.Load5792();
		}
		if (SaveManager.ReadBool())
		{
			matchPointTotal = WinLossRecord.Load5792();
		}

		talentsData = SaveManager.ReadNativeAbility();
		personality = SaveManager.ReadPersonalityData();
		jobTitle = SaveManager.ReadJobTitle();
		accessoryData = SaveManager.ReadAccessoryData();
		costumeData = SaveManager.ReadCostumeData();
		endLicenceCostume = SaveManager.ReadGameDate();
		dungeonLeader = SaveManager.ReadManID();
	}

	#region サムの更新.
	/// <summary>
	/// サムを更新.
	/// </summary>
	public void UpdateSum()
	{
		// The checksum adds money, age and remaining life, then Now, Max and Exp of every
		// parameter; money 100, age 20 and life 500 give 620 before the parameters. Integer
		// overflow wraps in C#'s default unchecked context.
		sum = this.Money + this.Age + this.Life;

		if (param != null && param.Length > 0)
		{
			for (int i = 0; i < param.Length; i++)
			{
				sum += param[i].Now + param[i].Max + param[i].Exp;
			}
		}
	}

	/// <summary>
	/// サムが一致するか確認.
	/// </summary>
	public bool TestSum()
	{
		// TestSum compares the stored sum with a fresh one but also overwrites it, so after a
		// mismatch a second call returns true.
		int before = sum;
		UpdateSum();
		if (sum == before)
		{
			return true;
		}
		return false;
	}
	#endregion

	/// <summary>友達リストの更新回数.</summary>
	public static int GetChangedCountFriendPC
	{
		get
		{
			return AnimalData.friendListUpdateCount;
		}
	}

	/// <summary>
	/// アクションの公開用取得.
	/// </summary>
	public ActionData.ActionCode ViewAction
	{
		get
		{
			return actionData.Action;
		}
	}

	/// <summary>
	/// 思考の結果（今している行動の名前）.
	/// </summary>
	public string ThinkResult
	{
		get
		{
			// Returns the enum name of the current action code.
			return actionData.Action.ToString();
		}
	}

	/// <summary>
	/// プレイヤーが有効か.
	/// </summary>
	public static bool IsEnablePlayer
	{
		get
		{
			// Player id 0 means no player has been set yet.
			if (PlayerId == 0)
			{
				return false;
			}

			HumanData pcd = WorldData.PlayerData;

			// ゲームオーバー判定が出ていたら遊べない.
			if (pcd == null || pcd.IsDeadEndPcFlag || (pcd.IsTraveler && pcd.IsCriticalCondition))
			{
				return false;
			}

			return true;
		}
	}

	/// <summary>主人公のID.</summary>
	public static uint PlayerId
	{
		get
		{
			return WorldData.SaveData.PlayerId;
		}
		set
		{
			// Stores the id in the save data; unless initial data is being built, the current
			// PlayerData also gets setDisableSimleSavePC.
			AnimalData.changeFlag = true;
			WorldData.SaveData.PlayerId = value;
			if (!WorldData.IsMakingInitialData && WorldData.PlayerData != null)
			{
				WorldData.PlayerData.setDisableSimleSavePC();
			}
		}
	}

	/// <summary>
	/// ManID取得.
	/// </summary>
	public uint ManId
	{
		get
		{
			return AnimalId;
		}
	}

	/// <summary>
	/// 王なら真.
	/// </summary>
	public bool IsKing
	{
		get
		{
			return this.ManId == WorldData.SaveData.KingData.KingId ? true : false;
		}
	}

	/// <summary>
	/// キングの配偶者なら真.
	/// </summary>
	public bool IsKingHusband
	{
		get
		{
			// True only for a person whose husband is the current king.
			HumanData dat = this.GetHusband;
			if (dat != null)
			{
				return dat.IsKing;
			}
			return false;
		}
	}

	/// <summary>人間フラグの状況.</summary>
	private humanFlags profileFlags
	{
		get
		{
			// The stored uint is reinterpreted as the humanFlags enum for bit tests.
			return (humanFlags)phFlags;
		}
	}

	#region 人間フラグのアクセッサ.
	/// <summary>フラグ取得.</summary>
	private bool chkHumanFlags(humanFlags on)
	{
		// True when any bit of the argument is set, so a combined mask passes if one of its flags
		// is on.
		return ((this.profileFlags & on) != 0) ? true : false;
	}

	/// <summary>フラグを真にする.</summary>
	private void setHumanFlags(humanFlags on)
	{
		// OR sets the given bits and leaves all others unchanged.
		phFlags = (uint)((uint)this.profileFlags | (uint)on);
	}

	/// <summary>フラグを偽にする.</summary>
	private void clrHumanFlags(humanFlags off)
	{
		// AND with the complement clears only the given bits.
		phFlags = (uint)((uint)this.profileFlags & ~(uint)off);
	}

	/// <summary>フラグ初期化.</summary>
	private void initHumanFlags()
	{
		phFlags = 0;
	}
	#endregion

	/// <summary>
	/// 求婚をなした旨フラグ.
	/// </summary>
	public bool IsMarryStriker
	{
		get
		{
			return chkHumanFlags(humanFlags.NewMarryStriker);
		}
		set
		{
			AnimalData.changeFlag = true;
			// Only true has an effect; assigning false leaves the flag set, and it is cleared by
			// initHumanFlags.
			if (value == true)
			{
				setHumanFlags(humanFlags.NewMarryStriker);
			}
		}
	}
	/// <summary>
	/// 移住なすフラグ
	/// </summary>
	public bool IsMigrantFlag
	{
		get
		{
			return chkHumanFlags(humanFlags.Migrant);
		}
		set
		{
			AnimalData.changeFlag = true;
			// As with IsMarryStriker, false is ignored, so the migrant flag cannot be cleared
			// through this setter.
			if (value == true)
			{
				setHumanFlags(humanFlags.Migrant);
			}
		}
	}
	/// <summary>
	/// 赤ちゃんを抱くアクションの一部かフラグ.
	/// </summary>
	public bool IsHugBabyActionFlag
	{
		get
		{
			return chkHumanFlags(humanFlags.HugBaby);
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value)
			{
				setHumanFlags(humanFlags.HugBaby);
			}
			else
			{
				clrHumanFlags(humanFlags.HugBaby);
			}
		}
	}

	/// <summary>
	/// ゲームオーバー判定.
	/// </summary>
	public bool IsDeadEndPcFlag
	{
		get
		{
			return chkHumanFlags(humanFlags.Ending);
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value)
			{
				setHumanFlags(humanFlags.Ending);
			}
			else
			{
				clrHumanFlags(humanFlags.Ending);
			}
		}
	}

	/// <summary>
	/// 結婚を求め中.
	/// </summary>
	public bool IsWantMarryFlag
	{
		get
		{
			return chkHumanFlags(humanFlags.WantMarry);
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value)
			{
				setHumanFlags(humanFlags.WantMarry);
			}
			else
			{
				clrHumanFlags(humanFlags.WantMarry);
			}
		}
	}

	/// <summary>
	/// 新たな町民.
	/// </summary>
	public bool IsNewPeople
	{
		get
		{
			return chkHumanFlags(humanFlags.NewPeople);
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value)
			{
				setHumanFlags(humanFlags.NewPeople);
			}
			else
			{
				clrHumanFlags(humanFlags.NewPeople);
			}
		}
	}

	public int Life
	{
		get
		{
			return life;
		}
		set
		{
			// Stored as a short, so values outside the short range wrap on the cast.
			life = (short)value;
			AnimalData.changeFlag = true;
		}
	}

	/// <summary>
	/// 寿命の残り年数.
	/// </summary>
	public int LifeYear
	{
		get
		{
			// Remaining lifespan in days converted to years by GameDate.DayToYear.
			return GameDate.DayToYear(life);
		}
	}

	/// <summary>
	/// 寿命未満６歳か.
	/// </summary>
	public bool IsLifeOver6Year
	{
		get
		{
			// Requires at least 7 remaining years; exactly 6 returns false.
			return LifeYear >= (6 + 1) ? true : false;
		}
	}

	/// <summary>
	/// 寿命未満２歳か.
	/// </summary>
	public bool IsLifeOver2Year
	{
		get
		{
			return LifeYear >= (2 + 1) ? true : false;
		}
	}

	/// <summary>
	/// 寿命が２～６歳の範囲か.
	/// </summary>
	public bool IsLifeRange2and6
	{
		get
		{
			int val = LifeYear;
			// True for 3, 4, 5 or 6 remaining years.
			return val >= (2 + 1) && val < (6 + 1) ? true : false;
		}
	}

	/// <summary>
	/// 空腹を感じているか.
	/// </summary>
	public override bool IsHungry
	{
		get
		{
			return IsTalkHungry;
		}
	}

	/// <summary>新規町民として登録から１～３日か.</summary>
	public bool TestNewPeople3Days
	{
		get
		{
			// Any nonzero day count counts as a new townsperson.
			return peopleDays != 0 ? true : false;
		}
	}

	/// <summary>新規町民として登録されたのが今日か.</summary>
	public bool TestNewPeopleToday
	{
		get
		{
			// With limitPeopleDays of 2, a count of 2 means registered today, while 1 still passes
			// TestNewPeople3Days but not this test.
			return peopleDays == limitPeopleDays ? true : false;
		}
	}

	/// <summary>キスの回数を実績に数える.</summary>
	public void IncCountKiss()
	{
		// Only the player's kisses go into the achievement counter.
		if (IsPlayer)
		{
			WorldData.Achievement.UpdateCount(AchievementData.Condition.Kiss, 1);
		}
	}

	/// <summary>明日のデート.</summary>
	public CoupleDate TomorrowDate
	{
		get
		{
			return tomorrowDate;
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value != null)
			{
				// Stores a new CoupleDate built from the given Data, When and Rendezvous instead
				// of keeping the caller's object.
				tomorrowDate = new CoupleDate(value.Data, value.When, value.Rendezvous);
				setDisableSimleSavePC();
			}
			else
			{
				// Clearing marks the simple save disabled only when a date actually existed;
				// clearing an empty slot skips that call.
				if (tomorrowDate != null)
				{
					setDisableSimleSavePC();
				}
				tomorrowDate = null;
			}
		}
	}

	/// <summary>今日のデート.</summary>
	public CoupleDate TodayDate
	{
		get
		{
			return todayDate;
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value != null)
			{
				todayDate = new CoupleDate(value.Data, value.When, value.Rendezvous);
				setDisableSimleSavePC();
			}
			else
			{
				if (todayDate != null)
				{
					setDisableSimleSavePC();
				}
				todayDate = null;
			}
		}
	}

	/// <summary>今日のデートの相手.</summary>
	public uint TodayDateWho
	{
		get
		{
			// Returns 0 when no date is set for today.
			return todayDate != null ? todayDate.Who : 0;
		}
	}

	/// <summary>今日のデートの集合場所.</summary>
	public AreaName TodayDateRendezvous
	{
		get
		{
			// Returns AreaName.unknown when no date is set for today.
			return todayDate != null ? todayDate.Rendezvous : AreaName.unknown;
		}
	}

	/// <summary>女性が投票完了しているか.</summary>
	public bool IsFinishedVoteM
	{
		get
		{
			return chkHumanFlags(humanFlags.EndVoteM);
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value)
			{
				setHumanFlags(humanFlags.EndVoteM);
			}
			else
			{
				clrHumanFlags(humanFlags.EndVoteM);
			}
		}
	}

	/// <summary>男性が投票完了しているか.</summary>
	public bool IsFinishedVoteF
	{
		get
		{
			return chkHumanFlags(humanFlags.EndVoteF);
		}
		set
		{
			AnimalData.changeFlag = true;
			if (value)
			{
				setHumanFlags(humanFlags.EndVoteF);
			}
			else
			{
				clrHumanFlags(humanFlags.EndVoteF);
			}
		}
	}

	/// <summary>デートを迎えに行くか行ってるか.</summary>
	public bool IsDate
	{
		get
		{
			// True while this person either leads or chases a date.
			return IsDateLeader || IsDateChaser;
		}
	}

	/// <summary>デート真ん中にしてるリーダー.</summary>
	public bool IsDateLeader
	{
		get
		{
			return chkHumanFlags(humanFlags.DateLeader);
		}
	}

	/// <summary>迎えに行っている最中.</summary>
	public bool IsDateChaser
	{
		get
		{
			return chkHumanFlags(humanFlags.DateChaser);
		}
	}

	// リーダー.
	public void BeginDateMarkLeader()
	{
		AnimalData.changeFlag = true;
		setHumanFlags(humanFlags.DateLeader);
	}
	public void EndDateMarkLeader(uint you = 0)
	{
		AnimalData.changeFlag = true;
		// Ending a date clears the role flag, resets the current action and records the partner
		// id, which is 0 by default.
		clrHumanFlags(humanFlags.DateLeader);
		ResetAction();
		this.afterDateMan = you;
	}

	// 迎えに行く人.
	public void BeginDateMarkChaser()
	{
		AnimalData.changeFlag = true;
		setHumanFlags(humanFlags.DateChaser);
		// The chaser's action becomes DateChase, with itself as the target and no area given.
		this.setActionData(ActionData.ActionCode.DateChase, this, AreaName.unknown);
	}
	public void EndDateMarkChaser(uint you = 0)
	{
		AnimalData.changeFlag = true;
		clrHumanFlags(humanFlags.DateChaser);
		ResetAction();
		this.afterDateMan = you;
	}

	/// <summary>現在デート中の相手.</summary>
	public HumanData GetActiveCouple
	{
		get
		{
			// Returns null when no date is set for today.
			if (todayDate != null)
			{
				return todayDate.Data;
			}
			return null;
		}
	}

	/// <summary>仲良しの人数.
	/// 負の数は未集計を示す.
	/// </summary>
	public int CountLover
	{
		get
		{
			return countLover;
		}
	}

	/// <summary>仲良しの人数が未集計なら再集計する.
	/// </summary>
	public void UpdateCountGoodFriends()
	{
		// Only a negative count, meaning not yet tallied, triggers a recount; zero or positive
		// values are kept.
		if (countLover < 0)
		{
			List<HumanData> dat = new List<HumanData>();

			foreach (HumanData d in WorldData.Companys.DictHumans.Values)
			{
				// Counts living humans other than this one that are not PvP enemies and whose
				// friendship toward this person reaches GoodFriend.
				if (d.IsLiving && d.ManId != this.ManId && !d.IsEnemyPvP
					&& d.TestOverFriend(this, FriendRank.GoodFriend))
				{
					dat.Add(d);
				}
			}

			if (dat != null && dat.Count > 0)
			{
				// Truncated to short on storage.
				countLover = (short)dat.Count;
			}
			else
			{
				countLover = 0;
			}
		}
	}

	/// <summary>失恋した回数.</summary>
	public int CountBrokenHeart
	{
		get
		{
			return brokenHeart;
		}
	}

	/// <summary>失恋した回数を増やす.</summary>
	protected void incBrokenHeart()
	{
		// The count stops at 255, the byte maximum; the happiness change and emotion effect still
		// run when it is capped.
		if (brokenHeart < 255)
		{
			brokenHeart++;
			AnimalData.changeFlag = true;		// セーブを促す。
		}

		this.AddHappy(HappyData.Type.BrokenHeart);
		TalkData.AddEmotionEffect(this, 11, WorldData.IsTalk);
	}

	/// <summary>台詞を言った側の人.</summary>
	public uint TalkWho
	{
		get
		{
			return actionData.TalkWho;
		}
	}

	/// <summary>台詞を聞いた側の人.</summary>
	public AnimalData TalkYou
	{
		get
		{
			return actionData.TalkTarget;
		}
	}

	/// <summary>台詞の相手の判定.</summary>
	public bool IsTalkYou(uint you)
	{
		// Compares against the speaker id from the current action, not the listener.
		if (this.TalkWho == you)
		{
			return true;
		}

		return false;
	}

	/// <summary>台詞関係のアクションのタイムアウト.
	/// </summary>
	public override float TalkMoveTimeoutTime
	{
		get
		{
			// 台詞のアクションのタイムアウト.
			float time = base.TalkMoveTimeoutTime;

			// Personality shifts the base timeout by 5 seconds on each axis: positive and gentle
			// adds 10, passive and cruel subtracts 10, and positive with cruel cancels out.
			if (IsHuman)
			{
				HumanData dat = GetHuman;

				if (dat.IsPositive)
				{
					time += (5.0f);
				}
				else if (dat.IsPassive)
				{
					time -= (5.0f);
				}

				if (dat.IsGentle)
				{
					time += (5.0f);
				}
				else if (dat.IsCruel)
				{
					time -= (5.0f);
				}
			}

			return time;
		}
	}

	/// <summary>クエストのデータ.</summary>
	public QuestData QuestData
	{
		get
		{
			return questData;
		}
	}

	/// <summary>現在の進行中クエスト一覧.</summary>
	public List<QuestData.Current> ListCurrentQuest
	{
		get
		{
			return questData.ListCurrent;
		}
	}

	/// <summary>クエストが今まで完了した均一のリスト 全部.</summary>
	public List<QuestData.Finished> ListCompletedQuest
	{
		get
		{
			return questData.ListCompleted;
		}
	}

	/// <summary>クエストは今まで完了しているか.</summary>
	public bool IsCompletedQuest(uint qID, bool retry = false)
	{
		return questData.IsCompleted(qID, retry);
	}

	/// <summary>該当クエストの達成行為をしているかの確認.</summary>
	public bool TestAchievementQuest(uint qID, bool talk)
	{
		return questData.IsAchievement(this, qID, talk);
	}

	/// <summary>達成ボタンを赤く光らせる.</summary>
	private void blinkAchievementButton()
	{
		AreaRoot root = AreaRoot.FindAreaRoot();
		if (root != null)
		{
			root.StartMisisonProgressAnimation();
		}
	}

	/// <summary>所持金系クエストで成立したものがあるか.</summary>
	private bool testGoldBlink()
	{
		// Blinks the achievement button only for the player and only when a money-based quest now
		// qualifies.
		if (IsPlayer && questData.TestBlinkGold())
		{
			blinkAchievementButton();
			return true;
		}
		return false;
	}

	/// <summary>所持アイテム系クエストで成立したものがあるか.</summary>
	private bool testItemBlink(uint what)
	{
		if (IsPlayer && questData.TestBlinkItem(what))
		{
			blinkAchievementButton();
			return true;
		}
		return false;
	}

	/// <summary>所持ポイント系クエストで成立したものがあるか.</summary>
	private bool testPointBlink(MasterQuest.RewardType nType)
	{
		if (IsPlayer && questData.TestBlinkPoint(nType))
		{
			blinkAchievementButton();
			return true;
		}
		return false;
	}

	/// <summary>クエストを記録する.</summary>
	public string ExecCompleteQuest(uint qID)
	{
		// A non-null message means the quest was recorded; null leaves everything unchanged.
		string message = questData.Complete(this, qID);

		if (message != null)
		{
			AnimalData.changeFlag = true; // 自発的なセーブをさせておく。

			// クエストはインスタンシエートされず出現・消失のみだからリビルドを促そう.
			AbstractController ac = AreaController.Instance;
			if (ac != null)
			{
				// Map parts are reloaded through the active AreaController when one exists.
				ac.ReloadMapParts();
			}
		}

		return message;
	}

	/// <summary>クエスト成立直後のトークの演出を開始する.</summary>
	public void TalkMissionComplete(MasterQuest mq)
	{
		// Picks the current quest whose id matches; when none matches, no slide-in panel is
		// started.
		effectCompleteQuest = questData.ListCurrent.Find(q => q.QuestID == mq.QuestId);
		if (effectCompleteQuest != null)
		{
			AbstractRoot root = AbstractRoot.Find();

			// スライドイン演出を開始する.
			if (root != null)
			{
				root.AddSlideInEffectPanel(AbstractRoot.SlideInEffectType.MissionComplete, questEffectFinished, null);
			}
		}
	}

	/// <summary>終了時に呼ばれ確定させる.</summary>
	private void questEffectFinished()
	{
		// This relies on effectCompleteQuest having been set by TalkMissionComplete; the callback
		// is registered only when it was non-null. The report is drawn before the quest is completed,
		// as MissionDetailsPanel does; drawn after, a quest no longer current read as overdue.

		// 開始報告演出を追加する.
		AbstractRoot root = AbstractRoot.Find();
		if (root != null)
		{
			// The report panel closes through questEffectReportFinished, and AdjustTalk runs only
			// when a panel object is returned.
			GameObject mgo = root.AddMissionReportPanel(effectCompleteQuest, questEffectReportFinished);
			if (mgo != null)
			{
				// ボタンにトークコンテンツを差し込む.
				mgo.GetComponent<MissionReportPanel>().AdjustTalk();
			}
		}
		ExecCompleteQuest(effectCompleteQuest.QuestID);
	}

	/// <summary>報告終了時に呼ばれ演出を終了するため指示する.</summary>
	private void questEffectReportFinished()
	{
		AbstractRoot root = AbstractRoot.Find();
		if (root != null)
		{
			// Closes the effect panel when an AbstractRoot is found.
			root.CloseEffectPanel();
		}
	}

	/// <summary>指定クエストの名前.</summary>
	public string TitleQuest(uint qID)
	{
		return global::QuestData.Title(qID);
	}

	/// <summary>指定クエストのグループ.</summary>
	public MasterQuest.ViewGroup GroupQuest(uint qID)
	{
		return questData.Group(qID);
	}

	/// <summary>既読をセットする.</summary>
	public bool SetReadedQuest(uint qID)
	{
		if (questData.SetReaded(qID))
		{
			AnimalData.changeFlag = true; // 自発的なセーブをさせておく。
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>クエストに依存した相応メッセージ.</summary>
	public string MessageQuest(uint qID)
	{
		return questData.Message(qID);
	}

	/// <summary>
	/// 指定クエストの期限までの残り日数. 不定は負.
	/// </summary>
	public int LeftDayQuest(uint qID)
	{
		return questData.Left(qID);
	}

	/// <summary>
	/// 指定クエストが期限切れか.
	/// </summary>
	public bool IsLeftDayOverQuest(uint qID)
	{
		// Returns true for zero and for any negative result from LeftDayQuest.
		return LeftDayQuest(qID) <= 0;
	}

	/// <summary>
	/// 指定クエストが期限なしか.
	/// </summary>
	public bool IsIndefiniteQuest(uint qID)
	{
		// A quest counts as having no deadline when its day count is 0.
		return questData.Days(qID) == 0 ? true : false;
	}

	/// <summary>成立の判定に使う場所.</summary>
	public MasterQuest.OwnerType OwnerQuest(uint qID)
	{
		return questData.Owner(qID);
	}

	/// <summary>完了条件が地理的なものは、確認の都度クエストデータの場所情報を更新しよう.</summary>
	public AreaName AreaQuest(uint qID)
	{
		AreaName areaName = AreaName.unknown;

		// When the goal is already met, library and tavern quests point to their fixed report
		// area; other owner types give AreaName.unknown.
		if (TestAchievementQuest(qID, false))
		{
			switch (OwnerQuest(qID))
			{
				case MasterQuest.OwnerType.Library:
					{
						areaName = AreaName.area_library;
					}
					break;
				case MasterQuest.OwnerType.Tavern:
					{
						areaName = AreaName.area_tavern1;
					}
					break;
			}
		}
		else
		{
			string sName = questData.Area(qID);

			if (!string.IsNullOrEmpty(sName))
			{
				// The $MyHome$ and $MyFarm$ placeholders resolve to this person's own areas; any
				// other non-empty name is parsed as an AreaName.
				if (sName.Equals("$MyHome$"))
				{
					areaName = HomeArea;
				}
				else if (sName.Equals("$MyFarm$"))
				{
					areaName = FarmArea;
				}
				else
				{
					areaName = (AreaName)(EnumUtility.Parse<AreaName>(sName));
				}
			}
		}

		return areaName;
	}

	/// <summary>開始条件を満たしているか、開始記録をする.</summary>
	public bool BeginQuest(uint qID, AnimalData owner)
	{
		if (questData.Begin(this, qID, false, owner))
		{
			AnimalData.changeFlag = true; // 自発的なセーブをさせておく。

			// トラフィック記録.
			if (IsPlayer && owner != null)
			{
				ValbenixKPI.SendBegMission(qID);
			}

			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// ショップのクエスト受注できる状態か.
	/// ScanNewQuestと近い.
	/// </summary>
	public List<uint> ScanShopQuest(MasterQuest.OwnerType type)
	{
		List<uint> lst = questData.ScanShopNewer(this, type);
		return lst;
	}

	/// <summary>
	/// ショップのクエストを受注して記録する.
	/// </summary>
	public bool ShopBeginQuest(uint qID, MasterQuest.OwnerType owner)
	{
		if (questData.ShopBegin(this, qID, false, owner))
		{
			AnimalData.changeFlag = true; // 自発的なセーブをさせておく。
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>現在未着手で受けられるクエストクエストメッセージか.</summary>
	public List<uint> ScanNewQuest(HumanData own)
	{
		List<uint> lst = questData.ScanNewer(this, own);
		return lst;
	}

	/// <summary>地域共通でその番号に割り当てられている場所のクエストを返す.</summary>
	public uint ScanNewStewardQuest(StewardData own, int index = 0)
	{
		// Returns 0 for a negative index or one past the end of the list, so 0 means no quest is
		// available.
		if (index >= 0)
		{
			List<uint> lst = questData.ScanNewSteward(this, own);
			if (lst != null && lst.Count > 0)
			{
				if (index < lst.Count)
				{
					return lst[index];
				}
			}
		}
		return 0;
	}

	/// <summary>最新の図書館クエストのデータへの参照を返す.</summary>
	public MasterQuest GetCurrentLibraryQuest(int index = 0)
	{
		return questData.GetCurrentLibrary(this, index);
	}

	/// <summary>最新の酒場クエストのデータへの参照を返す.</summary>
	public MasterQuest GetCurrentTavernQuest(int index = 0)
	{
		return questData.GetCurrentTavern(this, index);
	}

	/// <summary>最新のユーザークエストのデータへの参照を返す.</summary>
	public MasterQuest GetCurrentHumanQuest(HumanData you, int index = 0)
	{
		return questData.GetCurrentHuman(this, you, index);
	}

	/// <summary>発注者用のトークメッセージを依頼主から取り出す.</summary>
	public string GetQuestTalk(StewardData stwd, int index = 0)
	{
		if (stwd != null)
		{
			// Passes req as false, so a quest already taken wins over a new one.
			MasterQuest mq = this.getStewardQuestData(stwd, false, index);
			if (mq != null)
			{
				return questData.GetTalkQuestMessage(mq);
			}
		}
		return null;
	}

	/// <summary>依頼主からクエストに関連した情報を参照渡しで帰す.</summary>
	private MasterQuest getStewardQuestData(StewardData stwd, bool req, int index = 0)
	{
		MasterQuest mq = null;
		if (stwd != null)
		{
			// With req set, the newest quest not yet taken is tried first, so a first-time request
			// is not answered from old records.
			if (req)
			{
				// 初めて受注する場合を考えて、過去の記録を読み取らず、最新のクエストを取り出してみよう.
				uint uid = this.ScanNewStewardQuest(stwd, index);
				if (uid != 0)
				{
					mq = Master.GetQuestRecord(uid);
					if (mq != null)
					{
						return mq;
					}
				}
			}

			// 過去に受注している可能性を考慮する.
			switch (stwd.Company)
			{
				case StewardData.Group.Library:
					mq = this.GetCurrentLibraryQuest(index);
					break;
				case StewardData.Group.Tavern:
					mq = this.GetCurrentTavernQuest(index);
					break;
				default:
					mq = null;
					break;
			}

			// どちらも指定枠になければ新規の方を適応しなければならない.
			if (mq == null)
			{
				uint uid = this.ScanNewStewardQuest(stwd, index);
				if (uid != 0)
				{
					mq = Master.GetQuestRecord(uid);
				}
			}
		}
		return mq;
	}

	/// <summary>受取人用のトークメッセージを依頼主から取り出す.</summary>
	public string GetQuestRequest(StewardData stwd, int index = 0)
	{
		if (stwd != null)
		{
			// Passes req as true, so a quest not yet taken is tried first.
			MasterQuest mq = this.getStewardQuestData(stwd, true, index);
			if (mq != null)
			{
				return questData.GetTalkRequestMessage(mq);
			}
		}
		return null;
	}

	/// <summary>受取人用のトークメッセージをお願い主から取り出す.</summary>
	public string GetQuestRequest(HumanData you, int index = 0)
	{
		if (you != null)
		{
			MasterQuest mq = this.getHumanQuestData(you, true, index);
			if (mq != null)
			{
				return questData.GetTalkRequestMessage(mq);
			}
		}
		return null;
	}
}
