/*
 * Holds the world-level state that goes into a save besides individual animals. That covers ID
 * counters, daily notices, the charm and auto boost timers with the beast a boost summons,
 * parliament and ENA-CON data, country level, the growing dragon, pending stage events, stocked
 * monsters, warp areas, and the SlotPC characters that can be picked for the next game. Most
 * mutators set the changed flag, and IsChanged merges it with the parliament, ENA-CON and
 * player-log flags, so one check tells whether anything needs writing. Persistence runs through
 * Save5792 and Load5792, which write and read fields in one fixed order via SaveManager, calling
 * the same pair on SlotPC and SaveEvent. Beast and dragon are stored as IDs and resolved lazily
 * through WorldData.FindAnimal, and event owners are resolved through WorldData.FindHuman while
 * loading.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static ScheduleSystem;

/// <summary>
/// セーブデータ情報
/// </summary>
[Serializable]
public class SaveInfo
{
	/// <summary>フォルダID</summary>
	private enum saveZone
	{
		// Resources/GameData/SaveFile 内のフォルダ名と一致させること
		sv1, sv2, sv3, sv4, sv5, sv6, sv7, sv8, sv9
	}

	#region ssss
	/// <summary>変更確認</summary>
	[NonSerialized]
	private bool						changed;

	/// <summary>ゲーム日付情報</summary>
	public GameDate						Today;

	/// <summary>PcをPlayerにするためのID</summary>
	protected uint						playerId;

	/// <summary>次に生成する動物のIDを割り当てる数</summary>
	protected uint						nextAnimalId;

	/// <summary>次に生成する家族のIDを割り当てる数</summary>
	protected uint						nextFamilyId;

	/// <summary>次に生成するバトルのIDを割り当てる数</summary>
	protected uint						nextBattleId;

	/// <summary>次の赤ちゃんの性別</summary>
	protected ProfileData.SexCode		sex;

	/// <summary>TodayBaby</summary>
	protected uint						todayBaby;

	/// <summary>KingData（Orz対策）</summary>
	protected KingData					kingData;

	/// <summary>Tomorrow事前死亡通知</summary>
	protected ManID						tomorrowDead;

	/// <summary>Today事前死亡通知</summary>
	protected ManID						todayDead;

	/// <summary>Today誕生数通知（男女も通知）</summary>
	protected ManID						todayBorn;

	/// <summary>学校卒校表彰アナウンス</summary>
	protected ManID						todayStudentPC;

	/// <summary>成人式表彰アナウンス</summary>
	protected ManID						todayAdultPC;

	/// <summary>議会用セーブデータ</summary>
	protected ParliamentaryData			parliamentaryData;
	#endregion
	
	#region ////// 天気管理用ワーク

	/// <summary>新しい天気情報（取得を徐々に廃止したいので）</summary>
	[NonSerialized]
	private Dictionary<AreaData.WeatherZone, WeatherData> weathers;

	#endregion

	#region ////// セーブ・ロードワーク

	/// <summary>ブーストの影響量PC</summary>
	private int							pcCharmBoostValue;

	/// <summary>ブーストの時間PC</summary>
	private int							pcCharmBoostTime;

	/// <summary>野獣のID</summary>
	private uint						beastId;

	/// <summary>野獣データの参照</summary>
	[NonSerialized]
	private BeastData					beastData;

	/// <summary>野獣放牧数</summary>
	private int							beastCount;

	/// <summary>ブーストの正確な時間</summary>
	[NonSerialized]
	private float						leftBoost;

	/// <summary>ブースト自動の時間</summary>
	private System.DateTime				lastAutoBoostTime;

	/// <summary>保存先のフォルダ</summary>
	private saveZone					saveFolderId;

	/// <summary>プレイヤー世代</summary>
	private int							playerGenerations;

	/// <summary>保存スロット数の上限</summary>
	private const int					limitSlotMax = 10;

	/// <summary>保存キャラの上限</summary>
	private int							limitSlot = 3;

	/// <summary>スロットPCデータ</summary>
	[Serializable]
	public class SlotPC
	{
		/// <summary>
		/// A selectable slot character: deep copies of job, profile, parameters, costume,
		/// accessories, personality, birth talent and enchant equipment, plus the player generation
		/// at capture. generation is -1 for a slot made by the load constructor, which is what
		/// IsEmpty tests; profile, parameters and other references may be null on such a slot, so
		/// most getters below fall back to defaults instead of dereferencing.
		/// </summary>
		private int						generation;
		private JobTitle				jobTitle;
		private ProfileData				profData;
		/// <summary>
		/// Indexed by (int)AnimalData.ParamCode; Save5792 and Load5792 handle exactly three
		/// entries, indices 0 to 2.
		/// </summary>
		private AnimalData.Param[]		param;
		private CostumeData				costumeData;
		private AccessoryData			accessoryData;
		private PersonalityData			personality;
		private NativeAbility			talentData;
		private EnchantData				enchantData;
		
		/// <summary>ゲーム用初期化</summary>
		public SlotPC(JobTitle job, ProfileData prof, CostumeData costume, 
			AccessoryData accessory, AnimalData.Param[] p3s, PersonalityData pd, NativeAbility talent, EnchantData ed, bool isHero)
		{
			// The generation comes from the live save's PlayersGeneration, so WorldData.SaveData
			// must already exist when a slot is built with this constructor.
			generation		= WorldData.SaveData.PlayersGeneration;
			// Each source object goes through its copy constructor, so later changes to the live
			// character do not reach the slot.
			jobTitle		= new JobTitle(job);
			profData		= new ProfileData(prof);
			// Only ever sets the hero flag; a false isHero leaves whatever IsHeroSlot the copied
			// profile already carries.
			if(isHero){
				profData.IsHeroSlot = true;
			}
			// A null costume becomes item 0, and an item accepted by ItemLabel.IsCostumeLicences
			// is also reduced to 0, so the slot never keeps that kind of item as its costume.
			uint costumeId = (costume != null) ? costume.Current : 0;
			if(ItemLabel.IsCostumeLicences(costumeId)){
				costumeId = 0;
			}
			costumeData		= new CostumeData(costumeId);
			accessoryData	= new AccessoryData(accessory);
			param			= new AnimalData.Param[p3s.Length];
			for(int i=0;i<p3s.Length;i++){
				param[i]	= new AnimalData.Param(p3s[i]);
			}
			// Null personality and talent are replaced with fresh objects so the getters and the
			// copy constructor have something to copy; enchant data stays null here and is built
			// lazily by the Enchant getter.
			if(pd != null){
				personality	= new PersonalityData(pd);
			}else{
				personality	= PersonalityData.CreateRandom();	// エラー回避
			}
			if(talent != null){
				talentData	= new NativeAbility(talent);
			}else{
				talentData	= new NativeAbility(true);
			}
			if(ed != null){
				enchantData	= new EnchantData(ed);
			}else{
				enchantData	= null;
			}
		}

		/// <summary>ロード用初期化</summary>
		public SlotPC()
		{
			// generation -1 marks the slot as empty for IsEmpty; Load5792 overwrites every field
			// right after.
			generation		= -1;
			jobTitle		= null;
			profData		= null;
			costumeData		= null;
			accessoryData	= null;
			param			= null;
		}

		/// <summary>コピー用初期化</summary>
		public SlotPC(SlotPC copy)
		{
			// Deep copy used by SetPlayerCharacterSlot. It reads Costume, Accessory, Personality,
			// TalentData and Enchant through the getters, so lazy personality, talent and enchant
			// objects are created on the source if they were null; the source's jobTitle,
			// profData, costumeData and param must be non-null.
			generation		= copy.generation;
			jobTitle		= new JobTitle(copy.jobTitle);
			profData		= new ProfileData(copy.profData);
			costumeData		= new CostumeData(copy.Costume.Current);
			accessoryData	= new AccessoryData(copy.Accessory);
			param			= new AnimalData.Param[copy.param.Length];
			for(int i=0;i<param.Length;i++){
				param[i]	= new AnimalData.Param(copy.param[i]);
			}
			personality 	= new PersonalityData(copy.Personality);
			talentData		= new NativeAbility(copy.TalentData);
			enchantData		= new EnchantData(copy.Enchant);
		}
		
		/// <summary>空データかどうか？</summary>
		public bool IsEmpty { get { return (generation < 0) ? true : false; }}

		/// <summary>世代数</summary>
		public int Generation { get { return generation; }}

		/// <summary>職業</summary>
		public JobTitle Job { get { return jobTitle; }}

		/// <summary>プロフィール</summary>
		public ProfileData Prof { get { return profData; }}

		/// <summary>主人公選択かどうか</summary>
		public bool IsHero { get { return profData.IsHeroSlot; }}

		/// <summary>プレイヤーデータかどうか</summary>
		public bool IsPlayer { get { return (profData != null) ? profData.IsPlayer : false; }}

		/// <summary>容姿データの参照</summary>
		public AppearanceData Appearance { get { return (profData != null) ? profData.Appearance : null; }}

		/// <summary>性別</summary>
		public ProfileData.SexCode Sex { get { return (profData != null) ? profData.Sex : ProfileData.SexCode.Unknown; }}

		/// <summary>男かでどうか</summary>
		public bool IsMale { get { return (profData != null) ? profData.IsMale : false; }}

		/// <summary>大人かどうか</summary>
		public bool IsAdult { get { return (profData != null) ? profData.IsAdult : false; }}

		/// <summary>子供かどうか</summary>
		public bool IsChild { get { return (profData != null) ? profData.IsChild : false; }}

		/// <summary>顔のタイプの取得</summary>
		public ProfileData.FaceBaseType GetFaceBaseType { get { return (profData != null) ? profData.GetFaceBaseType : ProfileData.FaceBaseType.Normal; }}
	
		/// <summary>顔のタイプの取得</summary>
		public ProfileData.FacePartsType GetFacePartsType { get { return (profData != null) ? profData.GetFacePartsType : ProfileData.FacePartsType.AdultMale; }}

		/// <summary>ステータスデータの参照</summary>
		public AnimalData.Param GetParam(AnimalData.ParamCode code) { return param[(int)code]; }

		/// <summary>スロットキャラで最も高いステータス</summary>
		public AnimalData.ParamCode HighestParamCode { 
			get {
				// Starts at Agility with a best value of 0 and switches only on a strictly greater
				// Now, so ties keep the code that comes first in ParamCodes and a slot whose
				// values are all 0 or below yields Agility. Example: Now values 4, 9, 9 in
				// ParamCodes order give the second code.
				AnimalData.ParamCode paramCode = AnimalData.ParamCode.Agility;
				int val = 0;
				foreach(AnimalData.ParamCode iterCode in AnimalData.ParamCodes){
					int now = GetParam(iterCode).Now;
					if(now > val){
						paramCode = iterCode;
						val = now;
					}
				}
				return paramCode;
			}
		}

		/// <summary>フルネーム</summary>
		public string FullName { get { return (profData != null) ? profData.FullName : null; }}

		/// <summary>世代</summary>
		public string GenerationText
		{ 
			get 
			{
				// A player profile always reads as the current character regardless of generation;
				// otherwise generation 1 and above get text, while 0, -1 or a missing profile give
				// null.
				if(profData != null){
					if(profData.IsPlayer){
						return SystemText.NowCharacter.GetText();
					}else if(generation == 1){
						return SystemText.FirstGeneration.GetText();
					}else if(generation > 1){
						return string.Format(SystemText.GenerationFormat.GetText(), generation);
					}
				}
				return null;
			}
		}

		/// <summary>アイテムフラグの検証用</summary>
		public bool TestItemFlag(MasterItem what)
		{
			// When TestFlag accepts the combined age mask, the item passes only if it has Adult
			// and the slot is adult, or Child and the slot is a child; an item whose age flags are
			// only Baby or Imu fails for every slot. Items that do not match the mask pass
			// unconditionally.
			if(what.TestFlag(MasterItem.Flags.Baby | MasterItem.Flags.Child | MasterItem.Flags.Adult | MasterItem.Flags.Imu)){
				if(what.TestFlag(MasterItem.Flags.Adult) && IsAdult){
					return true;
				}else if(what.TestFlag(MasterItem.Flags.Child) && IsChild){
					return true;
				}else{
					return false;
				}
			}
			return true;
		}

		/// <summary>髪色変更</summary>
		public bool ChangeHairColor(int hColor)
		{
			return (profData != null) ? profData.ChangeHairColor(hColor) : false;
		}

		/// <summary>髪型変更</summary>
		public bool ChangeHairStyle(AppearanceData.HairType hType)
		{
			return (profData != null) ? profData.ChangeHairStyle(hType) : false;
		}

		/// <summary>アゴ髭変更</summary>
		public bool ChangeBeard(AppearanceData.BeardType newBeard)
		{
			return (profData != null) ? profData.ChangeBeard(newBeard) : false;
		}
		
		/// <summary>衣装データの参照</summary>
		public CostumeData Costume { get { return costumeData; }}
		
		/// <summary>衣装選択アイテム</summary>
		public uint CostumeItemId { get { return (costumeData != null) ? costumeData.Current : 0; }}

		/// <summary>衣装（Animatorのサブステート）の現在値（選択してないときのデフォルト値）</summary>
		public uint CostumeId { 
			get {
				// All three references are needed: the item costume depends on the profile's sex,
				// and the fallback DefaultCostumeId reads jobTitle.Group and the profile.
				if(costumeData != null && profData != null && jobTitle != null){
					// まずアイテムでチェックして
					uint costumeId = costumeData.ItemCostumeId(profData.Sex);
					// 0 means the selected item yields no costume for this sex, so the job default
					// is used instead.
					if (costumeId == 0){
						// ダメだったら職業のデフォルト衣装で最終確認を行う
						costumeId = DefaultCostumeId;
					}
					return costumeId;
				}
				return 0;
			}
		}

		/// <summary>衣装（Animatorのサブステート）のデフォルト値</summary>
		public uint DefaultCostumeId { get { return (costumeData != null) ? costumeData.GetCostumeID(jobTitle.Group, profData) : 0; }}

		/// <summary>衣装選択</summary>
		/// <param name="itemId"></param>
		/// <returns></returns>
		public bool SetCostume(uint itemId)
		{
			// On success the old CostumeData is replaced by a new one built from the item ID
			// rather than edited in place; item 0 is accepted and stores an empty selection.
			if(IsCanEquipCostume(itemId)){
				costumeData = new CostumeData(itemId);
				return true;
			}
			return false;
		}

		/// <summary>衣装はめ込み検証</summary>
		public bool IsCanEquipCostume(uint itemId)
		{
			// Item 0 clears the costume and skips the master and flag checks.
			if(itemId == 0){
				return true;
			}
			// The item needs a master record, must pass the age flags of TestItemFlag, and finally
			// the profile's own check; profData must be non-null to reach that last step.
			MasterItem itemData = Master.GetItemRecord(itemId);
			if(itemData != null && TestItemFlag(itemData)){
				return profData.IsCanEquipCostume(itemId);
			}
			return false;
		}

		/// <summary>装飾品データの参照</summary>
		public AccessoryData Accessory { get { return accessoryData; }}

		/// <summary>装飾品装着切り替え</summary>
		public bool SetAccessory(AccessoryType aType, uint itemId)
		{
			// Accessory data is created on first use, so this always succeeds and returns true.
			if(accessoryData == null){
				accessoryData = new AccessoryData();
			}
			accessoryData.SetEquip(aType, itemId);
			return true;
		}

		/// <summary>装飾品着用IDの取得</summary>
		public uint GetCurrentAccessory(AccessoryType aType)
		{
			return (Accessory != null) ? Accessory.GetCurrentEquip(aType) : 0;
		}

		/// <summary>装飾品はめ込み検証</summary>
		public bool IsCanEquipAccessory(uint itemId)
		{
			// Unlike IsCanEquipCostume there is no special case for 0 and no profile check; only
			// the master record and the age flags decide.
			MasterItem itemData = Master.GetItemRecord(itemId);
			if(itemData != null && TestItemFlag(itemData)){
				return true;
			}
			return false;
		}

		/// <summary>人格データの参照</summary>
		public PersonalityData Personality { get { if(personality == null){personality = PersonalityData.CreateRandom();} return personality; }}

		/// <summary>人格データ選択</summary>
		public bool SetPersonality(PersonalityData pd)
		{
			// Copies into the existing personality object rather than replacing it, and reports
			// true only when the value actually differs.
			if(!Personality.IsEqual(pd)){
				Personality.Copy(pd);
				return true;
			}
			return false;
		}

		/// <summary>生誕データの参照</summary>
		public NativeAbility TalentData { get { if(talentData == null){talentData = new NativeAbility(true);} return talentData; }}
		
		/// <summary>ゲーム用武器の初期IDを作る</summary>
		public uint DefaultWeaponId
		{
			get {
				// 職業によって最大ステータスを固定化
				AnimalData.ParamCode paramCode;
				// The three combat groups get a fixed parameter; any other group falls back to the
				// slot's highest parameter, which the inline note says no job reaches.
				switch(Job.Group){
				case HumanData.Group.Knight:	paramCode = AnimalData.ParamCode.Agility;	break;
				case HumanData.Group.Striker:	paramCode = AnimalData.ParamCode.Strength;	break;
				case HumanData.Group.Gunner:	paramCode = AnimalData.ParamCode.Spirit;	break;
				default:						paramCode = this.HighestParamCode;			break;	// 誰もなれない
				}
				// 各ステータスにあった武器IDにする
				switch(paramCode){
				// Agility shares the default label, so an unmatched code maps to the first ID as
				// well.
				case AnimalData.ParamCode.Agility:	default:	return 101;// 📍01:棒
				case AnimalData.ParamCode.Strength:				return 301;// 📍03:ハンマー
				case AnimalData.ParamCode.Spirit:				return 501;// 📍05:槍
				}
			}
		}

		/// <summary>魔法効果付きの装備品</summary>
		public EnchantData Enchant { get { if(enchantData == null){int limit = LimitEquipEnchant; enchantData = new EnchantData(limit);} return enchantData; }}
		
		/// <summary>魔法効果付きの装備品切り替え</summary>
		public bool SetEnchant(EnchantData ed)
		{
			// A null argument or one equal to the current data leaves the slot untouched and
			// returns false; otherwise a copy is stored.
			if(ed != null && !ed.IsEqual(enchantData)){
				enchantData = new EnchantData(ed);
				return true;
			}
			return false;
		}

		/// <summary>装備数の上限</summary>
		public int LimitEquipEnchant
		{
			get {
				// With enchant data the limit is whatever it holds; without it the limit is
				// computed from generation through UnityUtility.Range with 0 and 3 as bounds, and
				// the Enchant getter builds its data from that value.
				if(enchantData != null){
					return enchantData.LimitEquip;
				}
				return UnityUtility.Range(0, 3, generation);
			}
		}
		
		/// <summary>装備品を照会</summary>
		public ItemData GetEquipEnchant(int ofs)
		{
			// A slot without enchant data, or an offset outside 0 to CountEquip - 1, gives
			// ItemData.None instead of throwing.
			if(enchantData != null && 0 <= ofs && ofs < enchantData.CountEquip){
				return enchantData.Equips[ofs];
			}
			return ItemData.None;
		}

		/// <summary>ゲーム用初期化</summary>
		public HumanData CreateTempHumanData(WeaponData weapon, Dictionary<SkillSlot, SkillData> skills = null)
		{
			// キャラ作成で使わないデータを残しておくことでオブジェクトの点滅問題を減らす
			HumanData newHuman = null;
			// Takes the first human in the world table that is a hidden PvP enemy and reuses it,
			// so a new HumanData is constructed only when no such leftover exists.
			foreach(AnimalData animal in WorldData.DictAnimals.Values){
				if(animal != null && animal.IsHuman){
					if(animal.IsEnemyPvP){
						if(animal.IsHide){
							newHuman = animal.GetHuman;
							break;
						}
					}
				}
			}
			// キャラ作成用の値
			HumanData pc = WorldData.PlayerData;
			// WorldData.PlayerData and this slot's profData must be non-null: the profile supplies
			// name, age, sex and appearance, and the player's home area and current area place the
			// new character.
			string firstName = profData.Name;			
			string familyName = profData.FamilyName;
			int age = profData.Age;
			ProfileData.SexCode sex = profData.Sex;
			AppearanceData appear = profData.Appearance;
			AreaName area = pc.HomeArea;
			// 使わないデータの再利用かどうか
			if(newHuman == null){
				// 完全な新規作成
				newHuman = new HumanData(firstName, familyName, WorldData.SaveData.Today, sex, age, 
					appear, (PersonalityData)null, area, (NativeAbility)null);	// 新規の人格で作りたいのでnull
			}else{
				// 再利用して行う
			}
			// 作成データの共通項目
			if(newHuman != null){
				// PVP敵キャラの初期化
				newHuman.Happy = 0;
				// Reused and new characters go through the same reset: dungeon flag cleared, slot
				// wrapper reset, PvP enemy recycled with this slot's sex, age, area, first name
				// and appearance; then the family name is set and ChangeToEnemyPvP builds the
				// combat body from this slot, the weapon and the optional skills.
				newHuman.SetDungeonFlag(false);
				newHuman.ResetWrapSlotPC();
				newHuman.RecycleEnemyPvP(sex, age, area, firstName, appear);
				// 家族名
				newHuman.Profile.CurFamilyData.Name = familyName;
				// 戦闘用身体作成
				newHuman.ChangeToEnemyPvP(this, weapon, skills);
				// World保存データ
				WorldData.AddAnimal(newHuman);	// 使わないデータはアップデーター対象にしない
				// The character is registered both in the world animal table and in the company
				// human list before it is placed in the player's current area.
				WorldData.Companys.AddListHuman(newHuman);
				// ステージの初期エリア
				newHuman.InitNowArea(pc.NowArea);
				return newHuman;
			}		
			return null;
		}
		
		/// <summary>５７９２セーブ</summary>
		public void Save5792()
		{
			// Field order here must match Load5792 exactly. Profile and parameter blocks are each
			// preceded by a bool so Load5792 knows whether to read them.
			SaveManager.Write(generation);
			SaveManager.Write(jobTitle);
			if(profData != null){
				SaveManager.Write(true);
				profData.Save5792();
			}else{
				SaveManager.Write(false);
			}
			if(param != null){
				SaveManager.Write(true);
				// Exactly three parameters are written, so param needs at least three entries.
				// Load5792 reads Now and Max as ushort, Exp as int, Add as short and Timer as int,
				// so these writes must produce those widths.
				for(int i = 0; i <= 2; i++){
					SaveManager.Write(param[i].Now);
					SaveManager.Write(param[i].Max);
					SaveManager.Write(param[i].Exp);
					SaveManager.Write(param[i].Add);
					SaveManager.Write(param[i].Timer);
				}
			}else{
				SaveManager.Write(false);
			}
			// Ver.1.0.0で追加
			SaveManager.Write(costumeData);
			SaveManager.Write(accessoryData);
			SaveManager.Write(personality);
			// Ver.1.0.0で追加（ステータス管理変更）
			SaveManager.Write(talentData);	// 生誕特性
			// Ver.1.0.3で追加（スロットにキャラごとに特殊能力を変更できるように）
			SaveManager.Write(enchantData);
		}
		/// <summary>セーブデータを現在のバージョンに読み替えて返す</summary>
		public static SlotPC Load5792()
		{
			// Starts from the empty constructor, so a slot saved without profile or parameters
			// comes back with those references null and generation as read.
			SlotPC slotData = new SlotPC();
			slotData.generation		= SaveManager.ReadInt();
			slotData.jobTitle		= SaveManager.ReadJobTitle();
			if(SaveManager.ReadBool()){
				slotData.profData	= ProfileData.Load5792();
			}else{
				slotData.profData	= null;
			}
			if(SaveManager.ReadBool()){
				// Always rebuilds exactly three parameters, matching what Save5792 writes.
				slotData.param		= new AnimalData.Param[3];
				for(int i = 0; i <= 2; i++){
					ushort now		= SaveManager.ReadUShort();
					ushort max		= SaveManager.ReadUShort();
					int exp			= SaveManager.ReadInt();
					short add		= SaveManager.ReadShort();
					int timer		= SaveManager.ReadInt();
					slotData.param[i] = new AnimalData.Param((int)now, (int)max, exp, add, timer);
				}
			}else{
				slotData.param		= null;
			}
			slotData.costumeData	= SaveManager.ReadCostumeData();
			slotData.accessoryData	= SaveManager.ReadAccessoryData();
			slotData.personality	= SaveManager.ReadPersonalityData();
			slotData.talentData		= SaveManager.ReadNativeAbility();
			slotData.enchantData	= SaveManager.ReadEnchantData();
			return slotData;
		}
	}
	/// <summary>スロット用キャラの属性データ</summary>
	
	private List<SlotPC>				saveSlotPC;

	/// <summary>ENA-CON用セーブデータ</summary>
	private EnaConData					enaconDat;

	/// <summary>議会メンバーの参照</summary>
	public List<HumanData> LeaderMembers { get { return parliamentaryData.ListMembers; }}
	#endregion

	#region ////// 初期化・変更管理

	/// <summary>初期化</summary>
	public SaveInfo()
	{
		// Defaults for a new world. Load5792 also starts here, so an object whose presence flag
		// reads false (king or parliament data) stays as the fresh instance made here.
		// nextBattleId and playerGenerations stay 0 and limitSlot keeps its initializer of 3.
		changed				= true;
		playerId			= 0;
		nextAnimalId		= 0;
		nextFamilyId		= 0;
		sex					= ProfileData.SexCode.Male;
		Today				= new GameDate();
		kingData			= new KingData();
		beastId				= 0;
		beastData			= null;
		beastCount			= 0;
		todayBaby			= 0;
		saveFolderId		= saveZone.sv1;
		parliamentaryData	= new ParliamentaryData();
		enaconDat			= new EnaConData();
		countryLevelOld		= 0;
		countryLevelNow		= 0;
		countryExp			= 0;
		PlayersLog			= new PlayersLogData();
	}

	/// <summary>変更があったかどうか</summary>
	public bool IsChanged
	{
		get {
			// Dirty if this object or any of the three child objects reports a change.
			return changed || parliamentaryData.IsChanged || enaconDat.IsChanged || PlayersLog.IsChanged;
		}
		set {
			// The setter pushes the same value into all three children, so setting false after a
			// save clears every flag at once and setting true marks all of them.
			changed = value;
			parliamentaryData.IsChanged = changed;
			enaconDat.IsChanged = changed;
			PlayersLog.IsChanged = changed;
		}
	}

	/// <summary>PcをPlayerにするためのID</summary>
	public uint PlayerId { get { return playerId; } set { changed = true; playerId = value; } }

	/// <summary>次の動物ID（0に戻る場合は更新しない）</summary>
	public uint NextAnimalId
	{
		get {
			// Each read consumes an ID. Example: with nextAnimalId 41 the getter stores and
			// returns 42. At uint.MaxValue the sum wraps to 0, which is returned but not stored,
			// so every later read also returns 0 and nothing is marked changed.
			uint next = nextAnimalId + 1;
			if(next != 0){
				nextAnimalId = next;
				changed = true;
			}
			return next;
		}
	}

	/// <summary>次の家族ID（0に戻る場合は更新しない）</summary>
	public uint NextFamilyId
	{
		get {
			// Same wrap rule as NextAnimalId: once the counter reaches uint.MaxValue each read
			// returns 0 and the counter stays put.
			uint next = nextFamilyId + 1;
			if(next != 0){
				nextFamilyId = next;
				changed = true;
			}
			return next;
		}
	}

	/// <summary>次のバトルID（0に戻る場合は更新しない）</summary>
	public uint NextBattleId
	{
		get {
			// Same consuming counter and wrap rule, for battle IDs.
			uint next = nextBattleId + 1;
			if(next != 0){
				nextBattleId = next;
				changed = true;
			}
			return next;
		}
	}

	/// <summary>次の性別（男女交互）</summary>
	public ProfileData.SexCode NextSex
	{
		get {
			// Flips the stored sex and returns the new value, so successive reads alternate; from
			// the constructor's Male the first read gives Female.
			if(sex == ProfileData.SexCode.Male){
				sex = ProfileData.SexCode.Female;
			}else{
				sex = ProfileData.SexCode.Male;
			}
			changed = true;
			return sex;
		}
	}

	/// <summary>次の赤ちゃんの性別（子供の男女差が大きければ少ない方）</summary>
	public ProfileData.SexCode NextBabySex
	{
		get {
			// Counts only children, babies and fetuses among non-traveler humans; one that is
			// neither male nor female adds to neither count.
			int males = 0;
			int females = 0;
			foreach(AnimalData animal in WorldData.DictAnimals.Values){
				if(animal.IsHuman && !animal.GetHuman.IsTraveler){
					if(animal.GetHuman.IsChild || animal.GetHuman.IsBaby || animal.GetHuman.IsFetus){
						if(animal.IsMale){
							males++;
						}else if(animal.IsFemale){
							females++;
						}
					}
				}
			}
			// A gap of three or more forces the smaller sex without touching the alternation
			// state. Example: 5 boys and 2 girls give Female; 4 and 2 fall through to NextSex,
			// which flips and returns the stored sex.
			if(males - females >= 3){
				return ProfileData.SexCode.Female;
			}
			if(females - males >= 3){
				return ProfileData.SexCode.Male;
			}
			return NextSex;
		}
	}

	/// <summary>最初の性別をランダムに決める</summary>
	public void InitialRandomSex()
	{
		// A roll below 500 from RangeRandom(0, 1000) picks Female; the result seeds the
		// alternation NextSex continues from.
		if(UnityUtility.RangeRandom(0, 1000) < 500){
			sex = ProfileData.SexCode.Female;
		}else{
			sex = ProfileData.SexCode.Male;
		}
		changed = true;
	}

	/// <summary>TodayBaby</summary>
	public uint TodayBaby { get { return todayBaby; } set { todayBaby = value; changed = true; } }

	/// <summary>KingDataの参照</summary>
	public KingData KingData { get { return kingData; }}

	/// <summary>Tomorrow事前死亡通知（前回分はTodayへ）</summary>
	public ManID TomorrowDead
	{
		get { return tomorrowDead; }
		set {
			// Assigning a new value first moves the previous tomorrow notice into todayDead, so
			// one assignment advances both notices.
			todayDead = tomorrowDead;
			tomorrowDead = value;
			changed = true;
		}
	}

	/// <summary>Today事前死亡通知</summary>
	public ManID TodayDead { get { return todayDead; }}

	/// <summary>Today誕生数通知</summary>
	public ManID TodayBorn { get { return todayBorn; } set { todayBorn = value; changed = true; } }

	/// <summary>学校卒校表彰アナウンス</summary>
	public ManID TodayStudent { get { return todayStudentPC; } set { todayStudentPC = value; changed = true; } }

	/// <summary>成人式表彰アナウンス</summary>
	public ManID TodayAdult { get { return todayAdultPC; } set { todayAdultPC = value; changed = true; } }

	#endregion

	#region ////// ブースト・野獣

	/// <summary>PCのブースト残量</summary>
	public int LeftBoostCharmPC
	{
		get {
			// The value only counts while time remains; a value left behind after the timer ran
			// out reads as 0.
			if(pcCharmBoostTime > 0){
				return pcCharmBoostValue;
			}
			return 0;
		}
	}

	/// <summary>PCのブースト時間を減らす</summary>
	public void DecBoostCharmPC()
	{
		// Does nothing at 0. When the decrement reaches 0 the player's perfume is removed once,
		// and later calls do nothing until AddBoostCharmPC adds time again.
		if(pcCharmBoostTime != 0){
			pcCharmBoostTime--;
			if(pcCharmBoostTime <= 0){
				WorldData.PlayerData.DecPerfume();
			}
			changed = true;
		}
	}

	/// <summary>PCのブーストを加算（時間で加重平均）</summary>
	public bool AddBoostCharmPC(int eVal)
	{
		changed = true;
		// An expired boost has its value discarded so the new one starts from eVal alone.
		if(pcCharmBoostTime <= 0){
			pcCharmBoostValue = 0;
		}
		float addTime = 4f;
		// Each addition is worth 4 ticks, and a running boost is blended by time weight. Example:
		// value 10 with 6 ticks left plus eVal 20 gives (10*6 + 20*4) / (6 + 4) = 14, truncated to
		// int, and time becomes 10.
		if(pcCharmBoostValue != 0){
			float curValue = pcCharmBoostValue;
			float curTime = pcCharmBoostTime;
			float addValue = eVal;
			pcCharmBoostValue = (int)((curValue * curTime + addValue * addTime) / (curTime + addTime));
		}else{
			pcCharmBoostValue = eVal;
		}
		pcCharmBoostTime += (int)addTime;
		return true;
	}

	/// <summary>野獣データの参照</summary>
	public BeastData BeastData
	{
		get {
			// The reference is not serialized, so after a load it is resolved from beastId on
			// first access; while the lookup fails it is retried on every read.
			if(beastData == null && beastId != 0){
				AnimalData ad = WorldData.FindAnimal(beastId);
				if(ad != null){
					beastData = ad.GetBeast;
				}
			}
			return beastData;
		}
	}

	/// <summary>ブースト中かどうか</summary>
	public bool IsBoost { get { return WorldData.IsBoost; }}

	/// <summary>ブースト残り時間</summary>
	public float LeftBoost { get { return WorldData.LeftBoost; }}

	/// <summary>ブースト開始</summary>
	public void ResetBoost(bool half, bool view)
	{
		// Starts the world boost, then handles the beast: with none yet, one is created and its ID
		// recorded; a hidden one is sent back to its start area; a visible one adds one more run
		// to beastCount, which ArrivedBeast consumes.
		WorldData.ResetBoost(half);
		changed = true;
		if(this.BeastData == null){
			beastData = WorldData.CreateBeast();
			beastId = this.BeastData.BeastId;
			beastData.ResetStartArea();
		}else if(this.BeastData.IsHide){
			this.BeastData.ResetStartArea();
		}else{
			beastCount++;
		}
		// view plays the summon sound and starts the boost animation on the area root, if one is
		// found.
		if(view){
			GameSystem.Instance.AudioManager.PlaySE("se_summon");
			AreaRoot root = AreaRoot.FindAreaRoot();
			if(root != null){
				root.StartBoostAnimation();
			}
		}
	}

	/// <summary>ブーストを秒数で追加</summary>
	public bool ResetBoost(float sec, bool view)
	{
		// Same beast handling as the other overload, but only when WorldData.AddBoostSec reports
		// that time was added; otherwise nothing changes and false is returned.
		bool added = WorldData.AddBoostSec(sec);
		if(added){
			changed = true;
			if(this.BeastData == null){
				beastData = WorldData.CreateBeast();
				beastId = this.BeastData.BeastId;
				beastData.ResetStartArea();
			}else if(this.BeastData.IsHide){
				this.BeastData.ResetStartArea();
			}else{
				beastCount++;
			}
			if(view){
				GameSystem.Instance.AudioManager.PlaySE("se_summon");
				AreaRoot root = AreaRoot.FindAreaRoot();
				if(root != null){
					root.StartBoostAnimation();
				}
			}
		}
		return added;
	}

	/// <summary>自動ブーストの秒数</summary>
	private float autoBoostSec
	{
		get {
			// Premium players get 1800 seconds of daily auto boost, others 300.
			if(PremiumData.IsPremium){
				return 1800f;
			}
			return 300f;
		}
	}

	/// <summary>ゲーム開始前かどうか</summary>
	private bool isBeforeBegin()
	{
		// Before the game begins counts as true, except on the begin day itself, where only the
		// morning tick with koku 0 counts and the rest of that day is already playable.
		if(WorldData.SaveData.Today.IsBeforeBegin){
			if(WorldData.SaveData.Today.IsBeginDay){
				return WorldData.SaveData.Today.IsMorning && (int)WorldData.SaveData.Today.ValueKoku == 0;
			}
			return true;
		}
		return false;
	}

	/// <summary>一日一回の自動ブースト</summary>
	public void UpdateBoost(float timer)
	{
		// While a boost runs or the game has not begun, the stored time follows the current time,
		// so that calendar day cannot later trigger a boost. Otherwise, at the morning tick with
		// koku 0, a different year, month or day from GetNowDateTime grants one auto boost, stores
		// the new time and saves the player.
		System.DateTime last = lastAutoBoostTime;
		System.DateTime now = GameSystem.Instance.GetNowDateTime;
		if(WorldData.IsBoost || isBeforeBegin()){
			lastAutoBoostTime = now;
			changed = true;
		}else if(WorldData.SaveData.Today.IsMorning && (int)WorldData.SaveData.Today.ValueKoku == 0){
			// 日付が変わっていれば自動ブースト
			if(now.Year != last.Year || now.Month != last.Month || now.Day != last.Day){
				ResetBoost(autoBoostSec, WorldData.PlayerData.IsView);
				lastAutoBoostTime = now;
				changed = true;
				WorldData.SavePC(false, true);
			}
		}
	}

	/// <summary>野獣が目的地に着いた</summary>
	public void ArrivedBeast()
	{
		// Away from the orchard, an active beast that is not drawn is re-added to the current
		// area's animals and sent on its clearing move; nothing else changes.
		if(this.BeastData != null){
			if(!AreaNameExt.IsEqual(this.BeastData.NowArea, AreaName.area_orchard)){
				if(this.BeastData.IsActive && !this.BeastData.IsView){
					WorldData.AppendCurrentAreaAnimals(this.BeastData);
				}
				this.BeastData.StartClearMove();
				return;
			}
			changed = true;
			// At the orchard a queued run from ResetBoost sends it back to its start area. With no
			// runs left it leaves the area and the world, moves to YomiArea and is hidden; its
			// view object is destroyed with a delay, or its pending draw cancelled. beastId is
			// kept.
			if(beastCount > 0){
				// 放牧数が残っていればもう一度
				beastCount--;
				this.BeastData.ResetStartArea();
			}else{
				if(this.BeastData.IsActive){
					WorldData.DeleteCurrentAreaAnimals(this.BeastData);
				}
				this.BeastData.NowArea = AreaData.YomiArea;
				WorldData.RemoveAnimal(this.BeastData);
				this.BeastData.IsHide = true;
				if(this.BeastData.ViewObject != null){
					this.BeastData.ViewObject.SetDelayDestroyMyself();
					this.BeastData.ViewObject = null;
				}else{
					WorldData.CancelWaitDraw(this.BeastData);
				}
			}
		}
	}

	#endregion

	#region ////// 保存先フォルダ

	/// <summary>保存先のフォルダ名</summary>
	public string GetSaveFolder { get { return saveFolderId.ToString(); }}

	/// <summary>保存先のフォルダ名一覧</summary>
	public List<string> GetListSaveFolders
	{
		get {
			List<string> folders = new List<string>();
			// Names follow the saveZone declaration order, sv1 to sv9.
			foreach(saveZone zone in Enum.GetValues(typeof(saveZone))){
				folders.Add(zone.ToString());
			}
			return folders;
		}
	}

	/// <summary>保存先のフォルダ変更</summary>
	public bool ChangeSaveFolder(string folder)
	{
		try {
			// Any exception from EnumUtility.Parse is swallowed and gives false; choosing the
			// current folder also returns false without notifying WorldData. Only a real change
			// calls OnChangedSaveFolder, after the field is updated.
			saveZone zone = EnumUtility.Parse<saveZone>(folder);
			if(zone != saveFolderId){
				saveFolderId = zone;
				WorldData.OnChangedSaveFolder();
				return true;
			}
		} catch {
		}
		return false;
	}

	#endregion

	#region ////// 議会用メソッド

	/// <summary>法の文字列</summary>
	public string Policy2String(ParliamentaryData.Policy pol)
	{
		return parliamentaryData.Policy2String(pol);
	}

	/// <summary>議題の初期化</summary>
	public void InitDiscussion()
	{
		changed = true;
		parliamentaryData.InitDiscussion();
	}

	/// <summary>法案の選択</summary>
	public ParliamentaryData.Policy SelectPolicy(HumanData man, ParliamentaryData.Policy selPol)
	{
		changed = true;
		return parliamentaryData.SelectPolicy(man, selPol);
	}

	/// <summary>NPCの議員が日付に応じて法案を選択</summary>
	public ParliamentaryData.Policy SelectPolicyAutoNPC()
	{
		changed = true;
		// On days 2, 10, 18 and 26 the leader of one group picks a policy; the literal false
		// selects the SelectPolicy(HumanData, bool) overload, not the Policy one. Every other day
		// just returns the current policy, though changed is still set.
		switch(WorldData.SaveData.Today.ValueDay){
		case 2:		return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Knight), false);
		case 10:	return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Gunner), false);
		case 18:	return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Striker), false);
		case 26:	return SelectPolicy(WorldData.Companys.Leaders.GetMember(CompanyLeaders.Groups.Farmer), false);
		default:	return parliamentaryData.CurrentPolicy;
		}
	}

	/// <summary>NPCの議員の賛否</summary>
	public void SetApprovalOrDisapprovalAutoNPC()
	{
		// Skips the player; each other leader goes through WorldData.SaveData, the world's current
		// save object, rather than through this instance directly.
		List<HumanData> members = WorldData.Companys.Leaders.Members;
		if(members != null && members.Count > 0){
			foreach(HumanData member in members){
				if(member.IsPlayer){
					continue;
				}
				WorldData.SaveData.TestApprovalOrDisapproval(member);
			}
		}
	}

	/// <summary>法案の選択</summary>
	public ParliamentaryData.Policy SelectPolicy(HumanData man, bool last30 = false)
	{
		changed = true;
		// Overload taking the last30 flag; the Policy overload above forwards a chosen policy
		// instead. Both set changed before delegating.
		return parliamentaryData.SelectPolicy(man, last30);
	}

	/// <summary>賛否の設定</summary>
	public void SetApprovalOrDisapproval(HumanData pc, bool approval)
	{
		changed = true;
		parliamentaryData.SetApprovalOrDisapproval(pc, approval);
	}

	/// <summary>賛否の確認</summary>
	public bool TestApprovalOrDisapproval(HumanData man)
	{
		return parliamentaryData.TestApprovalOrDisapproval(man);
	}

	/// <summary>議決</summary>
	public ParliamentaryData.Resolution TestResolution()
	{
		// Reads the parliament data's TestResolution property; nothing is stored or marked changed
		// here.
		return parliamentaryData.TestResolution;
	}

	/// <summary>新しい議長</summary>
	public HumanData TestNewPresident { get { return parliamentaryData.TestNewPredident; }}

	/// <summary>紅師団長選挙の得票数</summary>
	public int CountGunnerVote(int index) { return parliamentaryData.CountGunnerVote(index); }

	/// <summary>王による法案の選択</summary>
	public ParliamentaryData.Policy KingSelectPolicy(HumanData man)
	{
		changed = true;
		return parliamentaryData.KingSelectPolicy(man);
	}

	/// <summary>議題の終了</summary>
	public void FinalizeDiscussion()
	{
		changed = true;
		parliamentaryData.FinalizeDiscussion();
	}

	/// <summary>
	/// These flags are read straight from the parliament data, so they follow whatever policy it
	/// currently holds.
	/// </summary>
	public bool IsEmphasisMartial { get { return parliamentaryData.IsEmphasisMartial; }}
	public bool IsEmphasisFarm { get { return parliamentaryData.IsEmphasisFarm; }}
	public bool IsEmphasisLife { get { return parliamentaryData.IsEmphasisLife; }}
	public bool IsEducationQuick { get { return parliamentaryData.IsEducationQuick; }}
	public bool IsEducationPower { get { return parliamentaryData.IsEducationPower; }}
	public bool IsEducationMind { get { return parliamentaryData.IsEducationMind; }}
	public bool IsPromoteMartial { get { return parliamentaryData.IsPromoteMartial; }}
	public bool IsPromoteProcessed { get { return parliamentaryData.IsPromoteProcessed; }}
	public bool IsPromoteDragon { get { return parliamentaryData.IsPromoteDragon; }}
	public bool IsWorkFarm { get { return parliamentaryData.IsWorkFarm; }}
	public bool IsWorkHarvest { get { return parliamentaryData.IsWorkHarvest; }}
	public bool IsWorkBudget { get { return parliamentaryData.IsWorkBudget; }}

	/// <summary>30日朝の議員初期化</summary>
	public void Init30thMember()
	{
		// Delegates the morning reset without setting changed here; the parliament data's own flag
		// still feeds IsChanged.
		parliamentaryData.Init30thMorning();
	}

	#endregion

	#region ////// 議会用データの参照
	
	/// <summary>現行の法</summary>
	public ParliamentaryData.Policy		CurrentPolicy { get { return parliamentaryData.CurrentPolicy; }}

	/// <summary>施行する法</summary>
	public ParliamentaryData.Policy		TargetPolicy { get { return parliamentaryData.TargetPolicy; }}

	/// <summary>他の法案</summary>
	public List<ParliamentaryData.Policy>	OtherPolicys { get { return parliamentaryData.OtherPolicys; }}

	/// <summary>議題</summary>
	public string						DiscussionTitle { get {  return parliamentaryData.Title; }}

	/// <summary>発言メッセージ</summary>
	public List<ParliamentaryData.BoardMessage> GetBulletinBoardMessage { get { return parliamentaryData.GetBoardMessage; } }

	#endregion

	#region ////// プレイヤー世代用メソッド

	/// <summary>PC世代数</summary>
	public int PlayersGeneration { get { return playerGenerations; } }

	/// <summary>次の世代に（キャラ作成中入るので保存するわけではない）</summary>
	public void IncPlayersGeneration()
	{
		// ResetPlayersLog sets the count back to 1, and the SlotPC game constructor reads it as
		// the generation of a newly captured slot.
		changed = true;
		playerGenerations++;
	}

	#endregion

	#region ////// スロット用キャラのメソッド

	/// <summary>スロットキャラの上限</summary>
	public int LimitSlot { get { return limitSlot; } }
	
	/// <summary>スロットキャラを増やす</summary>
	public bool AddLimitSlot(int count)
	{
		if(IsAddLimitSlot(count)){
			// Raises the cap by count with limitSlot and limitSlotMax passed to UnityUtility.Range
			// as bounds; IsAddLimitSlot rejects non-positive counts and a cap already at 10.
			limitSlot = UnityUtility.Range(limitSlot, limitSlotMax, limitSlot + count);
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>スロットキャラを増やせるかチェックする</summary>
	public bool IsAddLimitSlot(int count = 1)
	{
		return (count > 0 && limitSlot < limitSlotMax) ? true : false;
	}

	/// <summary>スロットPCデータの参照</summary>
	public List<SlotPC> ListSlotPC { get { return saveSlotPC; }}

	/// <summary>上限内で選択されたスロットが空かどうか</summary>
	public bool IsEmptySlot(int index)
	{
		// Only slots 1 to limitSlot can be reported empty; slot 0 and indices past the cap always
		// return false. Within range, a missing list, an index past the list end, a null entry or
		// a SlotPC with generation below 0 all count as empty.
		if(0 < index && index <= limitSlot){
			if(saveSlotPC == null){
				return true;
			}
			if(saveSlotPC.Count <= index){
				return true;
			}
			if(saveSlotPC[index] == null){
				return true;
			}
			if(saveSlotPC[index].IsEmpty){
				return true;
			}
		}
		return false;
	}

	/// <summary>次にプレイされるスロットの変更</summary>
	public void AddSlotPC(int index, SlotPC add)
	{
		// Replaces the entry at index rather than inserting: earlier entries are kept, gaps up to
		// index are padded with empty SlotPC objects, and later entries are copied back. Example:
		// a list of 2 and index 4 becomes [old0, old1, empty, empty, add]; a list of 5 and index 2
		// keeps 0, 1, 3 and 4 around add.
		if(0 <= index && index <= limitSlot){
			changed = true;

			int pcs = (saveSlotPC != null) ? saveSlotPC.Count : 0;
			List<SlotPC> saveTmp = new List<SlotPC>();

			// 挿入場所の調整
			for(int i = 0; i < index; i++){
				if(i < pcs){
					saveTmp.Add(saveSlotPC[i]);
				}else{
					saveTmp.Add(new SlotPC());
				}
			}

			// 挿入
			saveTmp.Add(add);

			// 挿入場所以降を復元
			if(saveSlotPC != null){
				for(int i = index + 1; i < saveSlotPC.Count; i++){
					saveTmp.Add(saveSlotPC[i]);
				}
			}

			saveSlotPC = saveTmp;
		}
	}

	/// <summary>主人公キャラを選択する</summary>
	public void SetPlayerCharacterSlot(int index)
	{
		// Copies slot 0 into the given slot through AddSlotPC; the list must already have an entry
		// at 0 or the read throws, and a null slot 0 stores null.
		if(saveSlotPC != null && index > 0){
			// [0]をコピーして上書き保存
			SlotPC backup = (saveSlotPC[0] != null) ? new SlotPC(saveSlotPC[0]) : null;
			AddSlotPC(index, backup);
		}
	}

	/// <summary>次のゲーム用に選択したスロットPCデータを返す</summary>
	public SlotPC GetSlotPC(int index)
	{
		// Slot 0 and indices past limitSlot are never empty by IsEmptySlot, so they reach the
		// bounds check and return whatever entry exists there, even an empty SlotPC; indices 1 to
		// limitSlot return null when empty.
		if(!IsEmptySlot(index)){
			if(saveSlotPC != null){
				if(index < saveSlotPC.Count && index >= 0){
					return saveSlotPC[index];
				}
			}
		}
		return null;
	}
	
	/// <summary>世代数</summary>
	public int GetSlotGenerationValue(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.Generation : 0;
	}
	
	/// <summary>世代テキスト</summary>
	public string GetSlotGenerationText(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.GenerationText : null;
	}

	/// <summary>世代数</summary>
	public int GetCurrentSlotGenerationValue()
	{
		// Index 0 bypasses the emptiness test in GetSlotPC, so an empty SlotPC stored there
		// reports its generation of -1.
		return GetSlotGenerationValue(0);
	}
	
	/// <summary>世代テキスト</summary>
	public string GetCurrentSlotGenerationText()
	{
		return GetSlotGenerationText(0);
	}
	
	/// <summary>フルネーム</summary>
	public string GetSlotFullName(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.FullName : null;
	}

	/// <summary>フルネーム</summary>
	public string GetCurrentSlotFullName()
	{
		return GetSlotFullName(0);
	}

	/// <summary>年齢</summary>
	public int GetSlotAge(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		// A slot found here must have a profile, because Prof.Age is read without a null check.
		return (slot != null) ? slot.Prof.Age : 0;
	}

	/// <summary>職業</summary>
	public string GetSlotJobLabel(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		// Needs the slot's job title; the label depends on the slot's sex, which is Unknown
		// without a profile.
		return (slot != null) ? slot.Job.GetIndexLabel(slot.Sex) : null;
	}

	/// <summary>容姿タイプ（パラメータ用プレハブの切り替え）</summary>
	public ProfileData.FaceBaseType GetSlotFaceBaseType(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.GetFaceBaseType : ProfileData.FaceBaseType.Normal;
	}
	
	/// <summary>容姿タイプ（パラメータ用顔部品の切り替え）</summary>
	public ProfileData.FacePartsType GetSlotFacePartsType(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.GetFacePartsType : ProfileData.FacePartsType.AdultMale;
	}

	/// <summary>容姿データの参照</summary>
	public AppearanceData GetSlotAppearance(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.Appearance : null;
	}

	/// <summary>新規髪色変更</summary>
	public bool SetSlotHairColor(int index, int hColor)
	{
		SlotPC	slot = GetSlotPC(index);
		// changed is set only when the slot exists and the profile reports an actual change; the
		// setters below follow the same pattern.
		if(slot != null && slot.ChangeHairColor(hColor)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>新規髪型変更</summary>
	public bool SetSlotHairStyle(int index, AppearanceData.HairType hType)
	{
		SlotPC	slot = GetSlotPC(index);
		if(slot != null && slot.ChangeHairStyle(hType)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>アゴヒゲ変更</summary>
	public bool SetSlotBeard(int index, AppearanceData.BeardType newBeard)
	{
		SlotPC	slot = GetSlotPC(index);
		if(slot != null && slot.ChangeBeard(newBeard)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>衣装選択アイテム</summary>
	public uint GetSlotCostumeId(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.CostumeId : 0;
	}
	
	/// <summary>衣装選択</summary>
	public bool SetSlotCostume(int index, uint itemId)
	{
		SlotPC	slot = GetSlotPC(index);
		if(slot != null && slot.SetCostume(itemId)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>装飾品データ</summary>
	public AccessoryData GetSlotAccessory(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.Accessory : null;
	}

	/// <summary>装飾品着用IDの取得</summary>
	public bool SetSlotAccessory(int index, AccessoryType aType, uint itemId)
	{
		SlotPC	slot = GetSlotPC(index);
		// SlotPC.SetAccessory always returns true, so any existing slot marks the save as changed.
		if(slot != null && slot.SetAccessory(aType, itemId)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>人格データ</summary>
	public PersonalityData GetSlotPersonality(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		return (slot != null) ? slot.Personality : null;
	}
	
	/// <summary>人格データ選択</summary>
	public bool SetSlotPersonality(int index, PersonalityData pd)
	{
		SlotPC	slot = GetSlotPC(index);
		if(slot != null && slot.SetPersonality(pd)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>魔法効果付きの装備品</summary>
	public EnchantData GetSlotEnchant(int index)
	{
		SlotPC	slot = GetSlotPC(index);
		// Going through the Enchant getter creates the slot's enchant data on first access.
		return (slot != null) ? slot.Enchant : null;
	}
	
	/// <summary>魔法効果付きの装備品切り替え</summary>
	public bool SetSlotEnchant(int index, EnchantData ed)
	{
		SlotPC	slot = GetSlotPC(index);
		if(slot != null && slot.SetEnchant(ed)){
			changed = true;
			return true;
		}
		return false;
	}

	/// <summary>指定したスロットのキャラを返す</summary>
	public HumanData GetSlotWrapHuman(int index)
	{
		// Looks only at players and PvP enemies and returns the first whose WrapSlotNo equals
		// index, or null when none is bound to it.
		foreach(HumanData man in WorldData.Companys.DictHumans.Values){
			if(man.IsPlayer || man.IsEnemyPvP){
				// ちゃんと指定スロットかどうか
				if(man.WrapSlotNo == index){
					return man;
				}
			}
		}
		// 指定スロットのキャラがいない
		return null;
	}
	#endregion

	#region ////// ShopGfxMaker用メソッド

	/// <summary>店舗アイテムIDの読み込み</summary>
	public uint LoadRentalWeaponId(int index)
	{
		// The ID lives in PlayerPrefs rather than the save stream, under a key built from the slot
		// index; a missing key reads as 0. The uint is stored through an int cast and cast back
		// here.
		return (uint)PlayerPrefs.GetInt(string.Format("csc{0}_rw_id", index));
	}
	
	/// <summary>店舗アイテムIDの保存</summary>
	public void SaveRentalWeaponId(int index, uint weaponId)
	{
		PlayerPrefs.SetInt(string.Format("csc{0}_rw_id", index), (int)weaponId);
		// PlayerPrefs.Save writes the preference store right away.
		PlayerPrefs.Save();
	}
	
	/// <summary>スロット数の上限分を削除する</summary>
	public void ResetRentalWeaponId()
	{
		// Clears the keys for all indices 0 to limitSlotMax - 1, whatever the current cap is.
		for(int i = 0; i < limitSlotMax; i++){
			PlayerPrefs.DeleteKey(string.Format("csc{0}_rw_id", i));
		}
	}
	#endregion

	#region ////// ENA-CONメソッド
	
	/// <summary>21日満了</summary>
	public void FinalizeEnaCon21th()
	{
		// 男性の婿確定
		EnaConData.EnaInfo max1 = TopEnaMemberMale;
		// The top-voted male and top-voted female are each finalized with SetEnaChild; a missing
		// top entry or one without a human is skipped.
		if(max1 != null && max1.Human != null){
			max1.Human.SetEnaChild();
		}
		// 女性の嫁確定
		EnaConData.EnaInfo max2 = TopEnaMemberFemale;
		if(max2 != null && max2.Human != null){
			max2.Human.SetEnaChild();
		}
	}
	
	/// <summary>20日タイマー</summary>
	public bool InitEnaCon20th()
	{
		// Passes on the result of the ENA-CON data's own initialization.
		return enaconDat.Initialyze();
	}

	/// <summary>ENA-CON候補かどうか</summary>
	public bool IsEnaconMember(HumanData man)
	{
		if(man != null && enaconDat != null){
			List<HumanData> enaVotes;
			enaVotes = ListEnaMembersMale;
			// Membership is matched by ManId in either candidate list, so a different HumanData
			// object for the same person still counts.
			if(enaVotes != null && enaVotes.Count > 0 && enaVotes.FindIndex(m => m.ManId == man.ManId) >= 0){
				// めあて男性
				return true;
			}
			enaVotes = ListEnaMembersFemale;
			if(enaVotes != null && enaVotes.Count > 0 && enaVotes.FindIndex(m => m.ManId == man.ManId) >= 0){
				// めあて女性
				return true;
			}
		}
		return false;
	}

	/// <summary>ENA-CON候補男性</summary>
	public List<HumanData> ListEnaMembersMale { get { return enaconDat.ListMale; }}

	/// <summary>ENA-CON候補女性</summary>
	public List<HumanData> ListEnaMembersFemale { get { return enaconDat.ListFemale; }}

	/// <summary>ENA-CON候補男性</summary>
	public HumanData GetEnaMemberMale(int index) { return enaconDat.GetMemberMale(index); }

	/// <summary>ENA-CON候補女性</summary>
	public HumanData GetEnaMemberFemale(int index) { return enaconDat.GetMemberFemale(index); }

	/// <summary>ENA-CON投票先男性</summary>
	public void IncEnaMemberMale(int index) { enaconDat.IncMemberMale(index); }

	/// <summary>ENA-CON投票先女性</summary>
	public void IncEnaMemberFemale(int index) { enaconDat.IncMemberFemale(index); }

	/// <summary>ENA-CON投票数上位男性</summary>
	public EnaConData.EnaInfo TopEnaMemberMale { get { return enaconDat.TopMemberMale; }}

	/// <summary>ENA-CON投票数上位女性</summary>
	public EnaConData.EnaInfo TopEnaMemberFemale { get { return enaconDat.TopMemberFemale; }}

	/// <summary>プレイヤーENA-CON投票締め切り</summary>
	public void EnaCongraturations() { enaconDat.Congraturations(); }

	/// <summary>NPCのENA-CON男性側投票</summary>
	public void NpcEnaVoteMale()
	{
		// Each living adult NPC, skipping the player and PvP enemies, votes once: IsFinishedVoteM
		// is checked before the vote and set after it.
		List<HumanData> enaConMale = ListEnaMembersMale;
		foreach(HumanData hd in WorldData.Companys.DictHumans.Values){
			// PlayMakerで操作されるので除外
			if(hd.IsPlayer || hd.IsEnemyPvP){
				continue;
			}
			// 生存していて成人かどうか
			if(hd.IsLiving && hd.IsAdult){
				if(!hd.IsFinishedVoteM){
					// 婚約者、恋人、親友の順で候補を探す
					int memberIndex;
					// The || chain stops at the first search that finds a candidate, leaving
					// memberIndex at that hit: a candidate for whom IsFiance(voter) holds beats a
					// lover, and a lover beats a best friend. With no relation the index is drawn
					// at random over the list.
					if((memberIndex = enaConMale.FindIndex(m => m.IsFiance(hd))) >= 0
					|| (memberIndex = enaConMale.FindIndex(m => m.IsLover(hd))) >= 0
					|| (memberIndex = enaConMale.FindIndex(m => m.IsBestFriend(hd))) >= 0){
					}else{
						// 外れた時はランダムで選択
						memberIndex = UnityUtility.RangeRandom(0, enaConMale.Count);
					}
					// 選ばれた方をアップ
					IncEnaMemberMale(memberIndex);
					// 投票参加済みの印
					hd.IsFinishedVoteM = true;
				}
			}
		}
	}
	
	/// <summary>NPCのENA-CON女性側投票</summary>
	public void NpcEnaVoteFemale()
	{
		// Same flow as NpcEnaVoteMale, using the female list and IsFinishedVoteF.
		List<HumanData> enaConFemale = ListEnaMembersFemale;
		foreach(HumanData hd in WorldData.Companys.DictHumans.Values){
			// PlayMakerで操作されるので除外
			if(hd.IsPlayer || hd.IsEnemyPvP){
				continue;
			}
			// 生存していて成人かどうか
			if(hd.IsLiving && hd.IsAdult){
				if(!hd.IsFinishedVoteF){
					// 婚約者、恋人、親友の順で候補を探す
					int memberIndex;
					if((memberIndex = enaConFemale.FindIndex(m => m.IsFiance(hd))) >= 0
					|| (memberIndex = enaConFemale.FindIndex(m => m.IsLover(hd))) >= 0
					|| (memberIndex = enaConFemale.FindIndex(m => m.IsBestFriend(hd))) >= 0){
					}else{
						// 外れた時はランダムで選択
						memberIndex = UnityUtility.RangeRandom(0, enaConFemale.Count);
					}
					// 選ばれた方をアップ
					IncEnaMemberFemale(memberIndex);
					// 投票参加済みの印
					hd.IsFinishedVoteF = true;
				}
			}
		}
	}

	/// <summary>PlayerのENA-CON投票</summary>
	public void PcEnaVote(HumanData target)
	{
		HumanData player = WorldData.PlayerData;
		List<HumanData> enaConTarget;
		// 対象の性別別
		if(target.IsMale){
			enaConTarget = ListEnaMembersMale;
		}else if(target.IsFemale){
			enaConTarget = ListEnaMembersFemale;
		}else{
			enaConTarget = null;
		}
		// 対象リストがあり・・・
		if(enaConTarget != null && enaConTarget.Count > 0){
			// 対象の人物と一致したデータコードだったら
			int memberIndex = enaConTarget.FindIndex(v => v.ManId == target.ManId);
			if(memberIndex >= 0){
				// さっさと投票
				if(target.IsMale){
					IncEnaMemberMale(memberIndex);
					player.IsFinishedVoteM = true;
				}else if(target.IsFemale){
					IncEnaMemberFemale(memberIndex);
					player.IsFinishedVoteF = true;
				}
			}
		}
	}
	#endregion

	#region // カントリーレベル

	/// <summary>去年のカントリーレベル</summary>
	private int countryLevelOld;

	/// <summary>現在のカントリーレベル</summary>
	private int countryLevelNow;

	/// <summary>現在のカントリー経験値</summary>
	private int countryExp;

	/// <summary>去年のカントリーレベル</summary>
	public int CountryLevelOldYear { get { return countryLevelOld; }}

	/// <summary>現在のカントリーレベル</summary>
	public int CurrentCountryLevel { get { return countryLevelNow; }}

	/// <summary>カントリーレベルの上限</summary>
	private int countryLimitLevel { get { return 255; }}

	/// <summary>現在のカントリー経験値</summary>
	public int CurrentCountryExp { get { return countryExp; }}

	/// <summary>次のカントリーレベルまでの経験値</summary>
	private int countryNextExp
	{
		get {
			// The threshold comes from the master table row 0 at the current level; a missing
			// record gives 0.
			MasterExp gsExp = Master.GetExpRecord(0, countryLevelNow);
			if(gsExp != null){
				return gsExp.NextExp;
			}
			return 0;
		}
	}
	
	/// <summary>カントリー経験値を加算</summary>
	public bool AddCountryExp(int add)
	{
		// Only positive amounts below the level cap count. Reaching the threshold resets
		// experience to 0 and raises the level by one, so surplus is discarded and one call gains
		// at most one level. Example: level 3, exp 80, threshold 100, add 50 gives level 4 with
		// exp 0. With a threshold of 0, experience keeps accumulating without levelling.
		if(add > 0 && countryLevelNow < countryLimitLevel){
			countryExp += add;
			int next = countryNextExp;
			if(next > 0 && countryExp >= next){
				countryExp = 0;
				countryLevelNow++;
			}
		}
		return false;
	}
	
	/// <summary>カントリーレベルを加算</summary>
	public bool AddCountryLevel(int add)
	{
		if(add > 0 && countryLevelNow < countryLimitLevel){
			countryExp = 0;
			// Experience is reset and the new level is passed to UnityUtility.Range with 0 and the
			// cap of 255 as bounds.
			countryLevelNow = UnityUtility.Range(0, countryLimitLevel, countryLevelNow + add);
			return true;
		}
		return false;
	}

	/// <summary>新年にカントリー経験値を加算</summary>
	public void AddExpOnNewYear()
	{
		// これまでの年の値を保持する
		float sum = 0;
		// The level is recorded before any experience is added, so CountryLevelOldYear holds the
		// value from before this new-year gain.
		countryLevelOld = countryLevelNow;
		foreach(HumanData human in WorldData.Companys.DictHumans.Values){
			// プレイヤー以外の生存者・パーティキャラ・大人・旅行者以外
			if(human.IsLiving && !human.IsEnemyPvP && human.IsAdult && !human.IsTraveler){
				if(human.Company != HumanData.Group.School){
					// 制服をきた学生達は除きます
					sum += (float)human.JobPoint.Local * 0.01f;
				}
			}
		}
		// プレイヤーは別会計
		HumanData player = WorldData.PlayerData;
		// The player adds 10 percent. Example: 40 counted humans with 250 local points each give
		// 100, a player with 300 adds 30, and 130 is passed on after truncation to int.
		if(player != null && !player.IsTraveler && player.IsAdult){
			sum += (float)WorldData.PlayerData.JobPoint.Local * 0.1f;
		}
		// 統計
		AddCountryExp((int)sum);
	}

	/// <summary>プレイヤー切り替え時に経験値を加算</summary>
	public void AddExpOnSwapPC()
	{
		// Switching player character is worth a flat 1000 experience, followed by a new player log
		// entry.
		AddCountryExp(1000);
		// プレイヤー世代用ログ
		PlayersLog.MakePlayerLog();
	}

	/// <summary>新規でカントリー登録</summary>
	public void ResetCountryLevel()
	{
		countryLevelOld = 0;
		countryLevelNow = 0;
		countryExp = 0;
	}
	#endregion

	#region // 成長中ドラゴン

	/// <summary>現状ドラゴン</summary>
	private uint dragonId;

	/// <summary>現状ドラゴン</summary>
	[NonSerialized]
	private DragonData dragonData;
	
	/// <summary>現状ドラゴン</summary>
	public DragonData DragonData
	{
		get {
			// Resolved lazily from dragonId like the beast, since the reference itself is not
			// serialized.
			if(dragonData == null && dragonId != 0){
				AnimalData ad = WorldData.FindAnimal(dragonId);
				if(ad != null){
					dragonData = ad.GetDragon;
				}
			}
			return dragonData;
		}
	}
	
	/// <summary>ドラゴンの作成</summary>
	public bool CreateDragon()
	{
		if(this.DragonData == null){
			// A dragon is created only when none resolves from dragonId; the new one is dated from
			// the current game day and registered in the world.
			DragonData pet = new DragonData(WorldData.SaveData.Today);
			if(pet != null){
				dragonId = pet.DragonId;
				WorldData.AddAnimal(pet);
				return true;
			}
		}
		return false;
	}
	#endregion

	// 4/29 プレイヤー世代用
	/// <summary>プレイヤー世代用</summary>
	public PlayersLogData PlayersLog;
	
	/// <summary>プレイヤー世代用ゲーム開始前</summary>
	public void ResetPlayersLog()
	{
		changed = true;
		// Restarts the generation count at 1 and replaces the log with a fresh one holding its
		// first entry.
		playerGenerations = 1;
		PlayersLog = new PlayersLogData();
		PlayersLog.MakePlayerLog();
	}

	#region ////// ステージイベント保存
	
	/// <summary>
	/// Stage events active at save time, replayed by RecoverEvent and trimmed by DelEventList.
	/// </summary>
	private List<SaveEvent> listEvents;

	/// <summary>イベントを保存リストに追加する</summary>
	public void AddEventList(string e, HumanData o1, HumanData o2)
	{
		// Duplicates are not filtered; each call appends another record.
		changed = true;
		if(listEvents == null){
			listEvents = new List<SaveEvent>();
		}
		listEvents.Add(new SaveEvent(e, o1, o2));
	}

	/// <summary>セーブしたイベントが見つからなかったかどうか</summary>
	public bool TestBrokenEventLoad(EventLabel label)
	{
		// ラベルが未設定ならまずい
		if(label != EventLabel.unknown){
			// 1件以上イベントがセーブされていて
			if(listEvents != null && listEvents.Count > 0){
				// スケジュールからプレハブ名を求めた上で
				string prefab = GameSystem.Instance.ScheduleManager.GetPrefabName(label);
				// A known label counts as broken when no events are saved at all, or when its
				// schedule prefab name is absent from the saved list; an unknown label or an empty
				// prefab name never counts as broken.
				if(!string.IsNullOrEmpty(prefab)){
					// のこったイベントリストの中にラベルが存在しないならまずい
					if(listEvents.FindIndex(b => b.TestEvent(prefab)) < 0){
						// してないか切り忘れ
						return true;
					}
				}
			}else{
				// 結局空
				return true;
			}
		}
		return false;
	}
	
	/// <summary>前半と後半が対になるイベント</summary>
	[NonSerialized]
	static Dictionary<EventLabel, EventLabel> eventPairs = new Dictionary<EventLabel, EventLabel>(){
		{EventLabel.Born, EventLabel.BornPartB},
		{EventLabel.MarriagePartA, EventLabel.MarriagePartB},
	};
	
	/// <summary>対のイベントを消しておく</summary>
	private List<SaveEvent> recoverEvent(List<SaveEvent> list, EventLabel eA, EventLabel eB)
	{
		// If the second half of a pair is saved, the first half is dropped so only the later part
		// is replayed.
		string prefabB = GameSystem.Instance.ScheduleManager.GetPrefabName(eB);
		if(list.FindIndex(s => s.TestEvent(prefabB)) >= 0){
			list = removeEvent(list, eA);
		}
		return list;
	}
	
	/// <summary>イベントを消しておく</summary>
	private List<SaveEvent> removeEvent(List<SaveEvent> list, EventLabel eA)
	{
		string prefabA = GameSystem.Instance.ScheduleManager.GetPrefabName(eA);
		// Removes every saved record whose name equals the label's prefab name.
		list.RemoveAll(r => r.TestEvent(prefabA));
		return list;
	}
	
	/// <summary>保存したイベントの復帰</summary>
	public bool RecoverEvent()
	{
		if(listEvents != null && listEvents.Count > 0){
			// Works on a copy and clears the stored list first, marking the save changed, so the
			// stored list is empty while the recovered records are replayed.
			List<SaveEvent> recover = new List<SaveEvent>(listEvents);
			
			listEvents = null;
			changed = true;
			
			// 対象の存在確認と復帰
			foreach(var pair in eventPairs){
				recover = recoverEvent(recover, pair.Key, pair.Value);
			}
			
			// アリーナエリアでは発生しないイベント
			if(AreaController.Instance != null && !AreaController.Instance.IsPvpArea){
				recover = removeEvent(recover, EventLabel.ArenaBegin);
				recover = removeEvent(recover, EventLabel.ArenaEnd);
			}

			// 他キャラのイベントは第三者に話されているのでNPCにして処理再開
			foreach(SaveEvent e in recover){
				// Each record rebuilds its event through AreaController, which is skipped if no
				// controller exists.
				e.Recover();
			}

			return true;
		}
		return false;
	}
	
	/// <summary>イベントの削除</summary> 
	private bool deleteEventList(EventLabel del)
	{
		if(listEvents != null && listEvents.Count > 0){
			// Returns true whenever the prefab name is known, even if no record matched.
			string prefab = GameSystem.Instance.ScheduleManager.GetPrefabName(del);
			if(!string.IsNullOrEmpty(prefab)){
				listEvents.RemoveAll(e => (e.TestEvent(prefab)));

				changed = true;// こっちにもフラグ
				return true;
			}
		}
		return false;
	}

	/// <summary>イベントの削除</summary>
	public void DelEventList(EventLabel label)
	{
		if(listEvents != null && listEvents.Count > 0){
			// Deleting the first half of a pair returns at once without removing anything;
			// deleting the second half also removes the first half before the label itself.
			foreach(var pair in eventPairs)
			{
				if(pair.Key == label){
					return;
				}else if(pair.Value == label){
					deleteEventList(pair.Key);
				}
			}
			
			if(deleteEventList(label)){
				bool autoSave = true;
				// サブイベントでセーブするとゲームができなくなる
				if(WorldData.IsBattlePause){
					switch(label){
					case EventLabel.OpenKnight	:
					case EventLabel.KnightCup1	:
					case EventLabel.OpenChoose	:
					case EventLabel.ChooseCup1	:
					case EventLabel.OpenDDCup	:
					case EventLabel.DragonDropCup1:
					case EventLabel.DragonBattle1:
					case EventLabel.OpenStrikersLeague:
					case EventLabel.StrikersLeague1:
					case EventLabel.ArenaBegin	:	autoSave = false;break;
				}
				}
				// 消えるとダメなイベントもある
				switch(label){
				// Deleting any of these labels never triggers the auto save.
				case EventLabel.Born			:
				case EventLabel.Admission		:
				case EventLabel.Graduation		:
				case EventLabel.Assembly		:
				case EventLabel.AssemblyPartB	:
				case EventLabel.President		:
				case EventLabel.Contest			:
				case EventLabel.ContestPartB	:
				case EventLabel.MarriagePartA	:
				case EventLabel.GunnerElection	:
				case EventLabel.LoverDate10		:
				case EventLabel.AssemblyPartC	:	autoSave = false;break;
				}
				// 基本的にロード画面に切らなければ再生成されないハズ
				if(autoSave){
					// Every other successful deletion saves the player state immediately.
					WorldData.SavePC(false, true);
				}
			}
		}
	}
	
	/// <summary>セーブ用イベントデータ</summary>
	[Serializable]
	public class SaveEvent
	{
		/// <summary>
		/// Owners are held as references in memory and written as ManId, with 0 for none.
		/// </summary>
		private string evtName;
		private HumanData own1;
		private HumanData own2;
		
		public SaveEvent(string e, HumanData o1, HumanData o2)
		{
			evtName = e;
			own1 = o1;
			own2 = o2;
		}
		
		public bool TestEvent(string e)
		{
			// Exact, case-sensitive name comparison; evtName must be non-null.
			return evtName.Equals(e);
		}

		public void Recover()
		{
			AreaController ac = AreaController.Instance;
			if(ac != null){
				// 会話データを読み返す
				ac.MakeEvent(evtName, own1, own2);
			}
		}

		public string Name { get { return evtName; }}

		#region // 5792
		public void Save5792()
		{
			SaveManager.Write(evtName);
			if(own1 != null){
				SaveManager.Write(own1.ManId);
			}else{
				SaveManager.Write(0u);
			}
			if(own2 != null){
				SaveManager.Write(own2.ManId);
			}else{
				SaveManager.Write(0u);
			}
		}

		public static SaveEvent Load5792()
		{
			string evtName		= SaveManager.ReadString();
			uint own1ID 		= SaveManager.ReadUInt();
			uint own2ID 		= SaveManager.ReadUInt();
			// Owner IDs are resolved while the record is read, so the humans must already be
			// findable through WorldData.FindHuman; an ID of 0 becomes null.
			HumanData own1		= (own1ID != 0) ? WorldData.FindHuman(own1ID) : null;
			HumanData own2		= (own2ID != 0) ? WorldData.FindHuman(own2ID) : null;
			return new SaveEvent(evtName, own1, own2);
		}
		#endregion
	}

	/// <summary>終了後会話発生リスト</summary>
	private List<AreaName> endEatEvent;

	/// <summary>初期化</summary>
	public void CleanEndEatEvent()
	{
		// With the list gone, IsEndEatEvent reports false for every human during the morning.
		endEatEvent = null;
		changed = true;
	}
	
	/// <summary>会話イベントが終了済みかどうか</summary>
	public bool IsEndEatEvent(HumanData man)
	{
		// 朝かどうか
		if(!WorldData.SaveData.Today.IsMorning){
			// 終了フラグ無視
			return true;
		}

		// Outside the morning everyone counts as finished; in the morning a human counts when its
		// home area is registered.
		if(endEatEvent != null && endEatEvent.Count > 0){
			if(endEatEvent.FindIndex(e => AreaNameExt.IsEqual(e, man.HomeArea)) >= 0){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>イベント終了を監視するDataを登録</summary>
	public void AddEndEatEvent(HumanData eat)
	{
		// Areas already registered are skipped, and because IsEndEatEvent is true outside the
		// morning, nothing is added then once the list has entries; an empty or missing list
		// always takes the new area.
		if(endEatEvent != null && endEatEvent.Count > 0){
			if(IsEndEatEvent(eat)){
				return;
			}
		}else{
			endEatEvent = new List<AreaName>();
		}
		endEatEvent.Add(eat.HomeArea);
		changed = true;
	}
	#endregion

	/// <summary>YYYY赤ちゃんが生まれた</summary>
	private uint pregnancyToday;
	
	/// <summary>YYYY赤ちゃんが生まれた</summary>
	public uint PregnancyTodayID { get { return pregnancyToday; } set { pregnancyToday = value; changed = true; } }

	#region ////// 借金のカタにとられた
	
	/// <summary>空いてるモンスターの配列控え</summary>
	private List<MonsterData> freeMonsterId;
	
	/// <summary>空いてるモンスター</summary>
	public List<MonsterData> StockMonsters { get { return freeMonsterId; } set { freeMonsterId = value; changed = true; } }
	
	/// <summary>空いてるモンスターかどうか</summary>
	public bool IsStockedMonster(uint who)
	{
		if(freeMonsterId != null && freeMonsterId.Count > 0){
			// Stock entries are identified by AnimalId.
			if(freeMonsterId.FindIndex(s => (s.AnimalId == who)) >= 0){
				return true;
			}
		}
		return false;
	}
	
	/// <summary>配列に追加</summary>
	public bool AddStockMonster(MonsterData add)
	{
		// An animal already stocked is refused; a new one gets IsStockSave set before joining the
		// end of the list.
		if(!IsStockedMonster(add.AnimalId)){
			if(freeMonsterId == null){
				freeMonsterId = new List<MonsterData>();
			}
			add.IsStockSave = true;
			freeMonsterId.Add(add);
			changed = true;
			return true;
		}
		return false;
	}
	
	/// <summary>配列から取り出し</summary>
	public MonsterData GetStockMonster()
	{
		if(freeMonsterId != null && freeMonsterId.Count > 0){
			// Taken from the front, so monsters come out in the order they were stocked, with
			// IsStockSave cleared on the way out.
			MonsterData exist = freeMonsterId[0];
			freeMonsterId.RemoveAt(0);
			exist.IsStockSave = false;
			changed = true;
			return exist;
		}
		return null;
	}
	
	/// <summary>あるものを削除</summary>
	public void RemoveStockMonster(uint who)
	{
		if(freeMonsterId != null && freeMonsterId.Count > 0){
			// Removes every entry with that AnimalId; IsStockSave on the removed objects is left
			// as it was.
			freeMonsterId.RemoveAll(f => (f.AnimalId == who));
		}
	}
	#endregion

	#region ////// ワープエリア管理用

	/// <summary>転移可能な数の上限</summary>
	private int limitWarpArea;
	
	/// <summary>転移可能な数の上限</summary>
	public int LimitWarpArea { get { return WorldData.PlayerData.CountItem(4440) + defaultLimitWarpArea; } }
	
	/// <summary>転移可能な数の初期値</summary>
	private const int defaultLimitWarpArea = 3;

	/// <summary>転移可能な数の上限</summary>
	public const int LimitWarpAreaMax = 20;
	
	/// <summary>記録されているエリア名</summary>
	private List<ushort> saveWarpAreas;
	
	/// <summary>記録されているエリア名数</summary>
	public int WarpAreaCount
	{
		get {
			int count = 0;
			if(saveWarpAreas != null){
				foreach(var area in saveWarpAreas){
					// 0 is the empty marker AddWarpArea pads with, so only non-zero entries are
					// counted.
					if(area != 0){
						count++;
					}
				}
			}
			return count;
		}
	}
	
	/// <summary>現在のエリア名数の上限を増やせるか</summary>
	public bool IsAddWarpSlot { get { return LimitWarpArea < LimitWarpAreaMax; }}

	/// <summary>上限内で選択されたスロットが空かどうか</summary>
	public bool IsEmptyWarpArea(int index)
	{
		// Valid indices run from 0 through LimitWarpArea inclusive; outside that range the slot is
		// reported as not empty. LimitWarpArea reads the player's item count, so
		// WorldData.PlayerData must exist.
		if(0 <= index && index <= LimitWarpArea){
			if(saveWarpAreas == null){
				return true;
			}
			if(saveWarpAreas.Count <= index){
				return true;
			}
			if(saveWarpAreas[index] == 0){
				return true;
			}
		}
		return false;
	}

	/// <summary>転移エリアを登録する</summary>
	public void AddWarpArea(int index, AreaName add)
	{
		// Same replace-with-padding scheme as AddSlotPC, with 0 as the filler. Example: an empty
		// list and index 2 becomes [0, 0, area].
		if(0 <= index && index <= LimitWarpArea){
			changed = true;
			
			int pcs = (saveWarpAreas != null) ? saveWarpAreas.Count : 0;
			List<ushort> saveTmp = new List<ushort>();
			
			// 挿入場所の調整
			for(int i = 0; i < index; i++){
				if(i < pcs){
					saveTmp.Add(saveWarpAreas[i]);
				}else{
					saveTmp.Add(0);
				}
			}
			
			// 挿入
			saveTmp.Add((ushort)add);
			
			// 挿入場所以降を復元
			if(saveWarpAreas != null){
				for(int i = index + 1; i < saveWarpAreas.Count; i++){
					saveTmp.Add(saveWarpAreas[i]);
				}
			}
			
			saveWarpAreas = saveTmp;
		}
	}
	
	/// <summary>記録されているエリア名</summary>
	public AreaName GetWarpArea(int index)
	{
		if(!IsEmptyWarpArea(index)){
			if(saveWarpAreas != null){
				if(index < saveWarpAreas.Count && index >= 0){
					// An empty or out-of-range slot gives AreaName.unknown.
					return (AreaName)saveWarpAreas[index];
				}
			}
		}
		return AreaName.unknown;
	}
	#endregion

	#region // 5792
	/// <summary>
	/// Writes every persistent field in one fixed order; Load5792 must read in exactly the same
	/// order and widths, so a new field belongs at the same position in both. Optional objects are
	/// preceded by a bool, lists by a count.
	/// </summary>
	public void Save5792()
	{
		// 4/27 ADD
		SaveManager.Write(Today);

		SaveManager.Write(playerId);
		SaveManager.Write(nextAnimalId);
		SaveManager.Write(nextFamilyId);
		SaveManager.Write(nextBattleId);
		SaveManager.Write((byte)sex);
		SaveManager.Write(todayBaby);

		if(kingData != null){
			SaveManager.Write(true);
			kingData.Save5792();
		}else{
			SaveManager.Write(false);
		}
		
		SaveManager.Write(tomorrowDead);
		SaveManager.Write(todayDead);
		SaveManager.Write(todayBorn);
		SaveManager.Write(todayStudentPC);
		SaveManager.Write(todayAdultPC);

		if(parliamentaryData != null){
			SaveManager.Write(true);
			parliamentaryData.Save5792();
		}else{
			SaveManager.Write(false);
		}

		SaveManager.Write(pcCharmBoostValue);
		SaveManager.Write(pcCharmBoostTime);
		SaveManager.Write(beastId);
		SaveManager.Write(beastCount);
		SaveManager.Write(lastAutoBoostTime);
		SaveManager.Write((byte)saveFolderId);
		SaveManager.Write(playerGenerations);
		SaveManager.Write(limitSlot);

		// The slot count is a single byte, so at most 255 slots fit; each entry then carries a
		// bool for null.
		if(saveSlotPC != null && saveSlotPC.Count > 0){
			SaveManager.Write((byte)saveSlotPC.Count);
			for(int i = 0; i < saveSlotPC.Count; i++){
				if(saveSlotPC[i] != null){
					SaveManager.Write(true);
					saveSlotPC[i].Save5792();
				}else{
					SaveManager.Write(false);
				}
			}
		}else{
			SaveManager.Write((byte)0);
		}

		// ENA-CONとカントリーレベル
		enaconDat.Save5792();
		// ENA-CON data just above, and the player log after the dragon ID, are written without a
		// presence bool, so both must be non-null when saving.
		SaveManager.Write(countryLevelOld);
		SaveManager.Write(countryLevelNow);
		SaveManager.Write(countryExp);

		// ドラゴンID
		SaveManager.Write(dragonId);
		PlayersLog.Save5792();
		
		// The event count is also a single byte; the end-of-talk areas and stocked monsters use a
		// ushort count.
		if(listEvents != null && listEvents.Count > 0){
			SaveManager.Write((byte)listEvents.Count);
			for (int i = 0; i < listEvents.Count; i++){
				listEvents[i].Save5792();
			}
		}else{
			SaveManager.Write((byte)0);
		}

		if(endEatEvent != null && endEatEvent.Count > 0){
			SaveManager.Write((ushort)endEatEvent.Count);
			for (int i = 0; i < endEatEvent.Count; i++){
				SaveManager.Write((ushort)(endEatEvent[i]));
			}
		}else{
			SaveManager.Write((ushort)0);
		}
		SaveManager.Write(pregnancyToday);

		if(freeMonsterId != null && freeMonsterId.Count > 0){
			SaveManager.Write((ushort)freeMonsterId.Count);
			for(int i = 0; i < freeMonsterId.Count; i++){
				freeMonsterId[i].Save5792();
			}
		}else{
			SaveManager.Write((ushort)0);
		}

		// ワープするエリアリスト
		SaveManager.Write(limitWarpArea);
		// The warp list is written whole through the ushort-list overload and read back with
		// ReadListUShort.
		SaveManager.Write(saveWarpAreas);
	}
	
	/// <summary>セーブデータを現在のバージョンに読み替えて返す</summary>
	public static SaveInfo Load5792()
	{
		// Starts from a default SaveInfo, so when the king or parliament flag reads false the
		// fresh default object is kept rather than null.
		SaveInfo save = new SaveInfo();
		save.Today				= SaveManager.ReadGameDate(); // 4/27 ADD
		save.playerId			= SaveManager.ReadUInt();
		save.nextAnimalId		= SaveManager.ReadUInt();
		save.nextFamilyId		= SaveManager.ReadUInt();
		save.nextBattleId		= SaveManager.ReadUInt();
		// Enum fields travel as single bytes and are cast back without any range check.
		save.sex				= (ProfileData.SexCode)SaveManager.ReadByte(false);
		save.todayBaby			= SaveManager.ReadUInt();
		
		if(SaveManager.ReadBool()){
			save.kingData		= global::KingData.Load5792();
		}
		save.tomorrowDead		= SaveManager.ReadManID();
		save.todayDead			= SaveManager.ReadManID();
		save.todayBorn			= SaveManager.ReadManID();
		save.todayStudentPC		= SaveManager.ReadManID();
		save.todayAdultPC		= SaveManager.ReadManID();
		
		if(SaveManager.ReadBool()){
			save.parliamentaryData = ParliamentaryData.Load5792();
		}
		
		save.pcCharmBoostValue	= SaveManager.ReadInt();
		save.pcCharmBoostTime	= SaveManager.ReadInt();
		save.beastId			= SaveManager.ReadUInt();
		save.beastCount			= SaveManager.ReadInt();
		save.lastAutoBoostTime	= SaveManager.ReadDateTime();
		save.saveFolderId		= (saveZone)SaveManager.ReadByte(false);
		save.playerGenerations	= SaveManager.ReadInt();
		save.limitSlot			= SaveManager.ReadInt();

		// A slot flagged false comes back as a null entry, which IsEmptySlot treats as empty.
		int pcs = SaveManager.ReadByte(false);
		if(pcs > 0){
			save.saveSlotPC		= new List<SlotPC>();
			for(int i = 0; i < pcs; i++){
				if(SaveManager.ReadBool()){
					save.saveSlotPC.Add(SlotPC.Load5792());
				}else{
					save.saveSlotPC.Add(null);
				}
			}
		}

		save.enaconDat			= EnaConData.Load5792();

		save.countryLevelOld	= SaveManager.ReadInt();
		save.countryLevelNow	= SaveManager.ReadInt();
		save.countryExp			= SaveManager.ReadInt();

		save.dragonId			= SaveManager.ReadUInt();
		save.PlayersLog			= PlayersLogData.Load5792();

		// Event owners are resolved in this loop, so humans must be loaded before SaveInfo is
		// read.
		int evts				= SaveManager.ReadByte(false);
		if(evts > 0){
			save.listEvents		= new List<SaveEvent>();
			for(int i = 0; i < evts; i++){
				save.listEvents.Add(SaveEvent.Load5792());
			}
		}
		int aders				= SaveManager.ReadUShort();
		if(aders > 0){
			save.endEatEvent	= new List<AreaName>();
			for(int i = 0; i < aders; i++){
				save.endEatEvent.Add((AreaName)SaveManager.ReadUShort());
			}
		}
		save.pregnancyToday		= SaveManager.ReadUInt();

		// 借金返済で持って行かないこと
		int steals				= SaveManager.ReadUShort();
		if(steals > 0){
			save.freeMonsterId	= new List<MonsterData>();
			for(int i = 0; i < steals; i++){
				// Each record starts with a tribe byte and only Monster records are read; for the
				// stream to line up, every stocked monster's Save5792 must begin with that byte.
				AnimalData.TribeCode tribeCode = (AnimalData.TribeCode)SaveManager.ReadByte(false);
				switch(tribeCode){
				case AnimalData.TribeCode.Monster:	save.freeMonsterId.Add(MonsterData.LoadMonster5792());break;
				}
			}
		}
		
		save.limitWarpArea		= SaveManager.ReadInt();
		save.saveWarpAreas		= SaveManager.ReadListUShort();
		return save;
	}
	#endregion
}
