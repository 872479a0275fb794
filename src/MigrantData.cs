/*
 * Sends migrant requests through MigrantRequest and collects the characters returned into a list.
 * Callers use Append, ViewOne or ViewList, each of which builds a one-entry argument dictionary
 * and passes it to beginCom. beginCom creates a fresh instance and a request wired to that
 * instance's onFinishedLoad and onErrorLoad. On success the response is parsed into
 * MigrantCharacter objects, deduplicated by Code, and the caller's success callback runs; on error
 * the failure callback runs, and either way both callbacks are then cleared. MigrantCharacter
 * captures a character from live player data, a save slot or server JSON, and ToJson writes it
 * back in the form the JSON constructor reads.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class MigrantData
{
	/// <summary>
	/// Null until the first character is parsed from a response, so ListMigrants can return null
	/// after an empty or failed load.
	/// </summary>
	private List<MigrantCharacter> listMigrant;

	/// <summary>
	/// Assigned by beginCom; the constructor leaves it null.
	/// </summary>
	protected MigrantRequest	reqHttp;

	// callback
	public delegate void CallbackSuccess();
	public delegate void CallbackFailed();
	
	private CallbackSuccess	userCBok;
	private CallbackFailed	userCBng;

	/// <summary>
	/// Protected so instances come only from the static factories, which also attach the request.
	/// </summary>
	protected MigrantData( CallbackSuccess cbOK = null, CallbackFailed cbNG = null )
	{
		this.userCBok	= cbOK;
		this.userCBng	= cbNG;

		this.reqHttp = null;
	}

	public List<MigrantCharacter> ListMigrants { get { return this.listMigrant; } }

	#region client API
	/// <summary>
	/// keyOne and keyAll are response keys read by onFinishedLoad; keyAdd and keyGet are request
	/// argument keys.
	/// </summary>
	private const string keyOne = "one_migrant";
	private const string keyAll = "list_migrant";
	private const string keyAdd = "add_migrant";
	private const string keyGet = "get_migrant";

	/// <summary>
	/// Serializes the string dictionary from ToJson into one JSON string under add_migrant. Both
	/// callbacks are optional and may be null.
	/// </summary>
	public static MigrantData Append( MigrantCharacter migPc, CallbackSuccess cbOK = null, CallbackFailed cbNG = null )
	{
		Dictionary<string, string> arg = new Dictionary<string, string>();
		arg[keyAdd] = MiniJSON.Json.Serialize(migPc.ToJson());

		return beginCom(cbOK, cbNG, arg);
	}

	public static MigrantData ViewList( CallbackSuccess cbOK, CallbackFailed cbNG )
	{
		// Sends "all" as the code under get_migrant, the same argument ViewOne uses for a single
		// code.
		return ViewOne("all", cbOK, cbNG);
	}

	public static MigrantData ViewOne( string code, CallbackSuccess cbOK, CallbackFailed cbNG )
	{
		Dictionary<string, string> arg = new Dictionary<string, string>();
		arg[keyGet] = code;
		return beginCom(cbOK, cbNG, arg);
	}
		
	/// <summary>
	/// Returns the new instance at once; its ListMigrants is filled later inside onFinishedLoad.
	/// The final argument 10 is passed to MigrantRequest as is.
	/// </summary>
	private static MigrantData beginCom( CallbackSuccess cbOK, CallbackFailed cbNG, Dictionary<string, string>arg )
	{
		MigrantData data = new MigrantData(cbOK, cbNG);

		data.reqHttp = new MigrantRequest(arg, data.onFinishedLoad, data.onErrorLoad, 10);
		return data;
	}

	/// <summary>
	/// Builds a character from one record and appends it, first removing any entries with the same
	/// Code so the latest copy wins. Example: list [A "x", B "y"] plus a new "x" gives [B "y", new
	/// "x"]. When the list is null or empty, a new list is allocated before the add.
	/// </summary>
	private void updateListMigrantJson( Dictionary<string, object> json )
	{
		MigrantCharacter me = new MigrantCharacter(json);

		// データの重複を省く
		if (this.listMigrant != null && this.listMigrant.Count > 0) {
			if (this.listMigrant.FindIndex((m) => m.Code.Equals(me.Code)) >= 0) {
				this.listMigrant.RemoveAll((d) => d.Code.Equals(me.Code));
			}
		}
		else {
			this.listMigrant = new List<MigrantCharacter>();
		}

		this.listMigrant.Add(me);
	}
		
	protected void onFinishedLoad( HttpRequest req )
	{
		// A null response skips parsing but still reaches the success callback, with the list
		// untouched. one_migrant is tested before list_migrant, so a response carrying both is
		// read only as a single record.
		if (req.Response != null) {
			if (req.Response.ContainsKey(keyOne)) {
				this.updateListMigrantJson((Dictionary<string, object>)req.Response[keyOne]);
			} else if (req.Response.ContainsKey(keyAll)) {
				// 未取得の場合がある
				if (req.Response[keyAll] is string) {
					string res = (string)req.Response[keyAll];
					if (res.Equals("empty")) {


					}
				}
				else {
					// Otherwise list_migrant is a dictionary whose keys are ignored and whose
					// values are each one character record.
					Dictionary<string, object> dicMigs = (Dictionary<string, object>)req.Response[keyAll];
					foreach (KeyValuePair<string, object> kv in dicMigs) {
						this.updateListMigrantJson((Dictionary<string, object>)kv.Value);
					}
				}
			}

		}

		// Runs whether or not any record was found.
		if( this.userCBok != null ) {
			this.userCBok();
		}
		// With both callbacks cleared, each user callback fires at most once per instance, and an
		// error arriving after success calls nothing.
		this.cleanCB();
	}
	protected void onErrorLoad( HttpRequest req )
	{
		if( this.userCBng != null ) {
			this.userCBng();
		}
		this.cleanCB();
	}

	private void cleanCB()
	{
		this.userCBok	= null;
		this.userCBng	= null;
	}
	#endregion

	/// <summary>
	/// Snapshot of one character for the migrant feature. The two constructors that take local data
	/// leave code null and migId 0. A null code is what later gives Age and CostumeId their local
	/// behaviour; the JSON constructor sets code only when migrant_code is present.
	/// </summary>
	public class MigrantCharacter {
		// 軍師が管理するID
		private uint				migId;
		// キャラ識別コード
		private string				code;
		// 所有者
		private uint				owner;

		// 難民のプロフィール
		private string				nameFirst;
		private string				nameFamily;

		// パラメータにつながるやつら
		private int 				speed;
		private int 				stamina;
		private int 				spirit;

		// ちよつと出かけでも着る服
		private uint				costumeId;
		private CostumeData			cacheCostumeData;

		// 年齢
		private int					age;
		private ProfileData.SexCode	sex;

		private uint				accessoryGlass;
		private uint				accessoryShoulder;
		private uint				accessoryHead;
		private uint				accessoryHip;
	
		// 装備品
		private WeaponData						equipWeapon;
		private Dictionary<SkillSlot, SkillData>equipSkill;
	
		// ジョブ
		private JobTitle						job;

		// 顔かたち
		private AppearanceData					face;

		/// <summary>
		/// Maps each skill JSON key to its slot, six in all. The constructors iterate this map to
		/// fill equipSkill and ToJson iterates it to write, so a slot added here is both read and
		/// written.
		/// </summary>
		private static readonly Dictionary<string, SkillSlot> keySkills = new Dictionary<string, SkillSlot>()
		{
			{"skill1", SkillSlot.Skill_1},
			{"skill2", SkillSlot.Skill_2},
			{"skill3", SkillSlot.Skill_3},
			{"skill4", SkillSlot.Skill_4},
			{"skill5", SkillSlot.Skill_5},
			{"skillsp", SkillSlot.SpSkill},
		};

		private PersonalityData					personality;
		private NativeAbility					talentData;
		private EnchantData						enchantData;

		/// <summary>
		/// Captures a live HumanData, and owner is always the local account. If pc is null, only
		/// owner and code are set and every other field keeps its default.
		/// </summary>
		public MigrantCharacter( HumanData pc )
		{
			this.owner = WorldData.MyAccountNumber;
			this.code = null;

			if (pc != null) {
				this.nameFirst	= pc.Name;
				this.nameFamily	= pc.FamilyName;

				this.speed	= pc.GetParam(AnimalData.ParamCode.Agility).Now;
				this.stamina= pc.GetParam(AnimalData.ParamCode.Strength).Now;
				this.spirit	= pc.GetParam(AnimalData.ParamCode.Spirit).Now;

				// Goes through setCostumeItemId, so a 0 or licence item ID is stored as 0.
				this.setCostumeItemId(pc.CurrentCostumeItemId);

				this.age = pc.Age;
				this.sex = pc.Sex;
				//おでかけファッション用
				this.accessoryGlass		= pc.GetCurrentAccessory(AccessoryType.Glass);
				this.accessoryShoulder	= pc.GetCurrentAccessory(AccessoryType.Shoulder);
				this.accessoryHead		= pc.GetCurrentAccessory(AccessoryType.Head);
				this.accessoryHip		= pc.GetCurrentAccessory(AccessoryType.Hip);

				// The weapon is rebuilt from its JsonValue only when one exists; otherwise
				// equipWeapon keeps its default.
				var wp = pc.Weapon;
				if( wp.IsExist ) {
					this.equipWeapon = new WeaponData(wp.JsonValue);
				}

				// Every slot in keySkills gets an entry holding whatever GetActiveSkill returns
				// for it.
				this.equipSkill = new Dictionary<SkillSlot, SkillData>();
				foreach (SkillSlot slot in keySkills.Values) {
					equipSkill[slot] = pc.GetActiveSkill(slot);
				}

				this.job		= new JobTitle(pc.JobTitle);

				this.face		= new AppearanceData(pc.Appearance);

				this.personality= new PersonalityData(pc.Personality);

				this.talentData = new NativeAbility(pc.TalentsData);

				this.enchantData= new EnchantData(pc.Enchant);
			}
		}

		/// <summary>
		/// Captures a save slot. Profile, stats, costume, accessories, job, face, personality,
		/// talent and enchant come from the slot. The weapon and skills come from
		/// WorldData.PlayerData, the current player, not from the slot.
		/// </summary>
		public MigrantCharacter( SaveInfo.SlotPC slot )
		{
			this.owner = WorldData.MyAccountNumber;
			this.code = null;

			if( slot != null ) {
				this.nameFirst	= slot.Prof.Name;
				this.nameFamily	= slot.Prof.FamilyName;

				this.speed	= slot.GetParam(AnimalData.ParamCode.Agility).Now;
				this.stamina= slot.GetParam(AnimalData.ParamCode.Strength).Now;
				this.spirit	= slot.GetParam(AnimalData.ParamCode.Spirit).Now;

				this.setCostumeItemId(slot.CostumeItemId);

				this.age = slot.Prof.Age;
				this.sex = slot.Prof.Sex;

				accessoryGlass	= slot.Accessory.GetCurrentEquip(AccessoryType.Glass);
				accessoryShoulder= slot.Accessory.GetCurrentEquip(AccessoryType.Shoulder);
				accessoryHead	= slot.Accessory.GetCurrentEquip(AccessoryType.Head);
				accessoryHip	= slot.Accessory.GetCurrentEquip(AccessoryType.Hip);

				if( WorldData.PlayerData != null ) {
					var wp = WorldData.PlayerData.Weapon;					
					if( wp.IsExist ) {
						this.equipWeapon = new WeaponData(wp.JsonValue);
					}

					this.equipSkill = new Dictionary<SkillSlot, SkillData>();
					foreach (SkillSlot slot2 in keySkills.Values) {
						equipSkill[slot2] = WorldData.PlayerData.GetActiveSkill(slot2);
					}
				} else {
					// With no current player data, the weapon is None and equipSkill null, so
					// GetSkill returns SkillData.None for every slot and ToJson writes no skill
					// keys.
					this.equipWeapon = WeaponData.None;
					this.equipSkill = null;
				}

				this.job		= new JobTitle(slot.Job);
				this.face		= new AppearanceData(slot.Appearance);

				this.personality= new PersonalityData(slot.Personality);
				this.talentData	= new NativeAbility(slot.TalentData);

				this.enchantData= new EnchantData(slot.Enchant);
			}
		}
		
		/// <summary>
		/// Parses one server record whose values are strings. Keys read with the plain indexer must
		/// be present or KeyNotFoundException is thrown: migrant_id, user_id, the names, stats,
		/// costume, age, sex, glass, shoulder, job and face. All other keys are optional and get
		/// defaults.
		/// </summary>
		public MigrantCharacter( Dictionary<string, object> json )
		{
			this.migId		= uint.Parse( (string)json[ "migrant_id" ] );
			this.owner		= uint.Parse( (string)json[ "user_id" ] );
			if (json.ContainsKey("migrant_code")) {
				this.code = (string)json["migrant_code"];
			}
			this.nameFirst	= (string)json["name_first"];
			this.nameFamily	= (string)json["name_family"];

			this.speed		= int.Parse( (string)json[ "speed" ] );
			this.stamina	= int.Parse( (string)json[ "stamina" ] );
			this.spirit		= int.Parse( (string)json[ "spirit" ] );

			this.setCostumeItemId(uint.Parse( (string)json["costume"]));

			this.age = int.Parse((string)json ["age"]);
			this.sex = EnumUtility.Parse<ProfileData.SexCode>((string)json ["sex"]);

			this.accessoryGlass		= uint.Parse( (string)json[ "glass" ] );
			this.accessoryShoulder	= uint.Parse( (string)json[ "shoulder" ] );
			// head and hip may be missing or empty; either case gives 0.
			this.accessoryHead		= 0;
			if(json.ContainsKey("head")) {
				string head = (string)json["head"];
				if (!string.IsNullOrEmpty(head)) {
					this.accessoryHead	= uint.Parse( head );
				}
			}
			this.accessoryHip		= 0;
			if(json.ContainsKey("hip")) {
				string hip = (string)json["hip"];
				if (!string.IsNullOrEmpty(hip )) {
					this.accessoryHip	= uint.Parse( hip );
				}
			}

			// 武器 "weapon":{"id":"3","power":"25","quantity":"10","degree_break":"0"}},
			this.equipWeapon = WeaponData.None;
			// The weapon arrives as a nested JSON string. It is used only if it deserializes to a
			// dictionary with more than two keys; otherwise WeaponData.None stays. The sample
			// above has four keys.
			if (json.ContainsKey("weapon")) {
				string wep = (string)json["weapon"];
				if (!string.IsNullOrEmpty(wep)) {
					Dictionary<string, object> jWep = Json.Deserialize(wep) as Dictionary<string, object>;
					if( jWep != null && jWep.Count > 2) {
						this.equipWeapon = new WeaponData(jWep);
					}
				}
			}

			// "skill1":"{\"id\":\"1\",\"attackMag_Percent\":\"15\",\"probability_Percent\":\"30\",\"rotatePenalty_Percent\":\"0\",\"critical_Percent\":\"0\"}",
			this.equipSkill = new Dictionary<SkillSlot, SkillData>();
			foreach (KeyValuePair<string, SkillSlot> pair in keySkills) {
				if (json.ContainsKey(pair.Key)) {
					string skj = (string)json[pair.Key];
					// Requiring more than two characters skips "{}"; a slot without an entry later
					// reads as SkillData.None.
					if (!string.IsNullOrEmpty(skj) && skj.Length > 2) {
						Dictionary<string, object> skd = Json.Deserialize(skj) as Dictionary<string, object>;
						this.equipSkill[pair.Value] = new SkillData(skd);
					}
				}
			}

			// ジョブ
			// "259,0,false,0,4,0"が返ってくる
			this.job = new JobTitle();
			// When the string is empty, job stays a default JobTitle.
			string sData = (string)json ["job"];
			if (!string.IsNullOrEmpty(sData)) {
				this.job.FromStringForLoadPVP(sData);
			}

			// 顔かたち
			sData = (string)json ["face"];
			// An empty face string leaves face null.
			if (!string.IsNullOrEmpty(sData)) {
				this.face = new AppearanceData(sData);
			}

			// 性格
			sData = json.ContainsKey("personality") ? (string)json["personality"] : null;
			if (!string.IsNullOrEmpty(sData)) {
				this.personality = new PersonalityData(sData);
			} else {
				// A missing personality is replaced with a random one, so two loads of the same
				// record can differ.
				this.personality = PersonalityData.CreateRandom();
			}

			// 才能
			sData = json.ContainsKey("talent") ? (string)json["talent"] : null;
			if (!string.IsNullOrEmpty(sData)) {
				this.talentData = new NativeAbility(sData);
			} else {
				// A missing talent falls back to NativeAbility(true).
				this.talentData = new NativeAbility(true);
			}

			// エンチャント
			sData = json.ContainsKey ("enchant") ? (string)json ["enchant"] : null;
			// The same length test as for skills treats "{}" as no enchant data.
			if (!string.IsNullOrEmpty(sData) && sData.Length > 2) {
				this.enchantData = new EnchantData(sData);
			}
			else {
				this.enchantData = null;
			}
		}
		/// <summary>
		/// PVPでの難民キャラID
		/// </summary>
		public uint MigrantId { get { return migId; } }
		/// <summary>
		/// 漫遊中の難民ID(同盟用ID)
		/// </summary>
		public string Code { get { return code; } }

		public uint Owner { get { return this.owner; } }
		public string	NameFirst { get { return this.nameFirst;} }
		public string	NameFamily { get { return this.nameFamily;} }

		public string FullName {
			get {
				// The localized FullNameFormat text decides where the first and family names
				// appear.
				return string.Format(SystemTextExt.GetText(SystemText.FullNameFormat), nameFirst, nameFamily);
			}
		}

		/// <summary>
		/// パラメータ
		/// </summary>
		/// <returns>The param.</returns>
		/// <param name="code">Code.</param>
		public int GetParam( AnimalData.ParamCode code )
		{
			// Only the three stored stats are mapped, and any other code gives 0. In JSON, Agility
			// is stored under speed and Strength under stamina.
			switch( code ) {
			case AnimalData.ParamCode.Agility:
				return this.speed;
			case AnimalData.ParamCode.Strength:
				return this.stamina;
			case AnimalData.ParamCode.Spirit:
				return this.spirit;
			default:
				return 0;
			}
		}

		/// <summary>
		/// ちょっとそこまでな着る服
		/// </summary>
		/// <value>The costume item identifier.</value>
		public uint CostumeItemId { get { return this.costumeId;} }
		/// <summary>
		/// 適切に選択された着る服
		/// </summary>
		/// <value>The costume identifier.</value>
		public uint CostumeId
		{
			// Works in two steps. It first takes the costume's sex-specific ID; if that is 0, it
			// picks a generic costume by group, sex and prime age. Example: a Student or Toddler
			// job always uses School. Any other job uses its own group only when code is null, so
			// a server migrant with a code stays Traveler. The result is 0 only when data is null.
			get{
				// 服データ取得
				CostumeData	data = GetCostumeData();
				uint costume = 0;
				if (data != null && Sex != ProfileData.SexCode.Unknown) {
					costume = data.ItemCostumeId(Sex);
				}
				// 服選択
				if (costume == 0 && data != null) {
					HumanData.Group hGroup = HumanData.Group.Traveler;
					if (this.Job() != null) {
						switch (this.Job().Value) {
						case JobTitle.Index.Student:
						case JobTitle.Index.Toddler:
							hGroup = HumanData.Group.School;
							break;
						default:
							// 貴族青年などもってると難民が豹変する
							if (this.code == null) {
								hGroup = this.Job().Group;
							}
							break;
						}
					}
					// Uses the Age getter, so for a character with a code the value after
					// UnityUtility.Range decides prime.
					bool prime = this.Age >= ProfileData.AgePrime;
					return data.GetCostumeID(hGroup, false, this.Sex, prime, false, false);
				}
				return costume;
			}
		}
		private void setCostumeItemId( uint cId )
		{
			// Example: cId 0, or any ID that ItemLabel.IsCostumeLicences accepts, stores 0; any
			// other ID is kept as given.
			if (cId == 0 || ItemLabel.IsCostumeLicences(cId)) {
				this.costumeId = 0;
			} else {
				this.costumeId = cId;
			}
		}
		/// <summary>
		/// 着る服IDから服情報を取得
		/// </summary>
		/// <returns>The costume data.</returns>
		public CostumeData GetCostumeData()
		{
			// Built once from costumeId and then reused. costumeId is set only in constructors, so
			// the cache stays matched to it.
			if (cacheCostumeData == null) {
				cacheCostumeData = new CostumeData(this.costumeId);
			}
			return cacheCostumeData;
		}

		/// <summary>
		/// 取得した年齢
		/// </summary>
		/// <value>The original age.</value>
		public int OriginalAge { get { return this.age; } }
		/// <summary>
		/// 取得処理を行なった上の年齢
		/// </summary>
		/// <value>The age.</value>
		public int Age {
			get {
				// A character with a code has its age passed through UnityUtility.Range with
				// AgeAdult and AgeOld - 1; a local one returns the stored age. ToJson writes the
				// stored age, not this value.
				if (this.code != null) {
					return UnityUtility.Range(ProfileData.AgeAdult, ProfileData.AgeOld - 1, this.age);
				}
				return this.age;
			}
		}

		/// <summary>
		/// 表示用の年齢帯テキスト
		/// </summary>
		/// <value>The age level text.</value>
		public string AgeLevelText {
			get {
				string ageText = null;
				// IsPrime and IsOld never overlap, so any age below AgePrime falls through to the
				// young text.
				if (IsPrime) {
					ageText = SystemTextExt.GetText(SystemText.AgePrime);
				} else if (IsOld) {
					ageText = SystemTextExt.GetText(SystemText.AgeOld);
				} else {
					ageText = SystemTextExt.GetText(SystemText.AgeYoung);
				}
				return ageText;
			}
		}
		/// <summary>
		/// 性別
		/// </summary>
		/// <value>The sex.</value>
		public ProfileData.SexCode Sex { get { return this.sex; } }

		/// <summary>
		/// 女性フラグ
		/// </summary>
		/// <value><c>true</c> if this instance is female; otherwise, <c>false</c>.</value>
		public bool IsFemale { get { return Sex == ProfileData.SexCode.Female; } }

		/// <summary>
		/// 男性フラグ
		/// </summary>
		/// <value><c>true</c> if this instance is male; otherwise, <c>false</c>.</value>
		public bool IsMale { get { return Sex == ProfileData.SexCode.Male; } }

		/// <summary>
		/// 装飾品を取得
		/// </summary>
		/// <returns>The accessory data.</returns>
		public AccessoryData GetAccessoryData()
		{
			// Builds a fresh AccessoryData on each call, so edits to the result do not change this
			// character.
			AccessoryData data = new AccessoryData();
			data.SetEquip(AccessoryType.Glass, this.accessoryGlass);
			data.SetEquip(AccessoryType.Shoulder, this.accessoryShoulder);
			data.SetEquip(AccessoryType.Head, this.accessoryHead);
			data.SetEquip(AccessoryType.Hip, this.accessoryHip);
			return data;
		}

		/// <summary>
		/// 装飾品を取得
		/// </summary>
		/// <returns>The current accessory.</returns>
		/// <param name="aType">Type.</param>
		public uint GetCurrentAccessory( AccessoryType aType )
		{
			switch (aType) {
			case AccessoryType.Glass  :
				return this.accessoryGlass;
			case AccessoryType.Shoulder :
				return this.accessoryShoulder;
			case AccessoryType.Head :
				return this.accessoryHead;
			case AccessoryType.Hip :
				return this.accessoryHip;
			}
			// Unlisted accessory types return 0, the same value used for an empty slot.
			return 0;
		}

		/// <summary>
		/// 武器データを読み込みます
		/// </summary>
		/// <returns>The weapon.</returns>
		public WeaponData GetWeapon()
		{
			return this.equipWeapon;
		}

		/// <summary>
		/// スキルデータを読み込みます
		/// </summary>
		/// <returns>The skill.</returns>
		/// <param name="slot">Slot.</param>
		public SkillData GetSkill( SkillSlot slot )
		{
			// A null equipSkill and a slot with no entry both give SkillData.None, so callers need
			// no null check.
			if (this.equipSkill != null && this.equipSkill.ContainsKey(slot)) {
				return this.equipSkill[slot];
			}
			return SkillData.None;
		}

		// ジョブ
		public JobTitle Job() { return this.job; }
		// 顔かたち
		public AppearanceData GetAppearanceData() { return this.face;}

		/// <summary>
		/// 老年期フラグ
		/// </summary>
		/// <value><c>true</c> if this instance is old; otherwise, <c>false</c>.</value>
		public bool IsOld { get { return Age >= ProfileData.AgeOld; } }
		/// <summary>
		/// 男盛りフラグ
		/// </summary>
		/// <value><c>true</c> if this instance is prime; otherwise, <c>false</c>.</value>
		public bool IsPrime { get { return ProfileData.AgePrime <= Age && Age < ProfileData.AgeOld; } }

		public ProfileData.FaceBaseType GetFaceBaseType {
			get {
				if (IsOld) {
					return ProfileData.FaceBaseType.Elder;
				}
				return ProfileData.FaceBaseType.Normal;
			}
		}
		public ProfileData.FacePartsType GetFacePartsType {
			// Anything other than Male, including Unknown, gets the female parts type.
			get { return IsMale ? ProfileData.FacePartsType.AdultMale : ProfileData.FacePartsType.AdultFemale; }
		}

		public PersonalityData Personality { get { return this.personality; } }
		public NativeAbility TalentData { get{ return this.talentData;} }
		public EnchantData GetEnchantData() { return this.enchantData; }
		/// <summary>
		/// 装備可能な数
		/// </summary>
		/// <value>The limit equip count.</value>
		public int LimitEquipEnchant {
			get {
				if (this.enchantData != null) {
					return this.enchantData.LimitEquip;
				}
				return 0;
			}
		}
		/// <summary>
		/// 装備エンチャントを取得
		/// </summary>
		/// <returns>The equip.</returns>
		/// <param name="ofs">Ofs.</param>
		public ItemData GetEquipEnchant( int ofs )
		{
			// ofs must lie from 0 to CountEquip - 1; an out-of-range index or missing enchant data
			// gives ItemData.None.
			if (this.enchantData != null && ofs >= 0 && ofs < this.enchantData.CountEquip) {
				return this.enchantData.Equips[ofs];
			}
			return ItemData.None;
		}

		/// <summary>
		/// Writes the string dictionary that the JSON constructor reads back, with the nested
		/// weapon, skill and enchant data serialized into JSON strings. migrant_id is never
		/// written, and migrant_code only when code is non-empty. costume is the already normalized
		/// costumeId, and age is the stored value.
		/// </summary>
		public Dictionary<string,string> ToJson()
		{
			Dictionary<string,string> dat = new Dictionary<string, string>();
			dat["user_id"]		= this.owner.ToString();
			if( !string.IsNullOrEmpty(this.code) ) {
				dat["migrant_code"] = this.code;
			}
			dat["name_first"]	= this.nameFirst;
			dat["name_family"]	= this.nameFamily;

			dat["speed"]	= this.speed.ToString();
			dat["stamina"]	= this.stamina.ToString();
			dat["spirit"]	= this.spirit.ToString();
		
			dat["costume"]	= costumeId.ToString();

			dat["age"]	= this.age.ToString();
			
			dat["sex"]	= this.sex.ToString();

			dat["glass"]	= this.accessoryGlass.ToString();
			dat["shoulder"]	= this.accessoryShoulder.ToString();
			dat["head"]		= this.accessoryHead.ToString();
			dat["hip"]		= this.accessoryHip.ToString();

			if( this.equipWeapon.IsExist ) {
				string jwp = MiniJSON.Json.Serialize(this.equipWeapon.JsonValue);
				if( !string.IsNullOrEmpty(jwp) ){
					dat["weapon"] = jwp;
				}
			}

			if( this.equipSkill != null && this.equipSkill.Count > 0 ) {
				// Only slots holding an existing skill are written, so after a reload the other
				// slots have no entry.
				foreach (KeyValuePair<string, SkillSlot> pair in keySkills) {
					SkillData sk = this.GetSkill(pair.Value);
					if( sk.IsExist ) {
						dat[pair.Key] = MiniJSON.Json.Serialize(sk.JsonValue);
					}
				}
			}

			dat["job"]		= job.ToStringForSavePVP();
			dat["face"]		= face.ToJsonString();
			
			dat["personality"] = this.personality.ToSaveString();
			dat["talent"]	= this.talentData.ToSaveString();

			// Omitted when there is no enchant data, which the JSON constructor reads back as
			// null.
			string enc = this.enchantData != null ? this.enchantData.MakeJsonString() : null;
			if (!string.IsNullOrEmpty(enc)) {
				dat["enchant"]= enc;
			}

			return dat;		
		}
    }
}
