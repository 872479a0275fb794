/*
 * Defines read-only master records for skills, traps, trap lotteries and the asset bundle version.
 * Each record can be built in two ways. One is from a parsed JSON dictionary whose values are all
 * strings. The other is the ISerializable deserialization constructor, which reads back what
 * GetObjectData wrote under the same key names. Enum fields are carried by name in both paths,
 * through EnumUtility.Parse and ToString. A missing JSON key or serialized entry gives a per-field
 * default instead of failing the whole record. After construction nothing changes the fields; the
 * public properties only read them or derive flags from them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

/// <summary>
/// スキルマスター
/// </summary>
[Serializable]
public class MasterSkill : ISerializable
{
	uint id;
	string name;
	ArticleCategory category;
	SkillType type;
	SkillAttribute attribute;
	WeaponAttribute weaponAttribute;
	byte rarity;
	int levelMax;
	uint expId;
	float effectValue;
	float riseEffectValue;
	float effectValue2;
	/// <summary>
	/// Stored as sbyte, so the hit modifier is limited to -128..127; the Hit property widens it to
	/// int.
	/// </summary>
	sbyte hit;
	sbyte critical;
	byte cost;
	/// <summary>
	/// Kept as the raw string and parsed into SkillRange only when Range is read.
	/// </summary>
	string range;
	/// <summary>
	/// Bit field: bit 0 marks an SP skill, and bits 1 and 2 together give the small, medium or
	/// large size used by the IsXxxAttack properties.
	/// </summary>
	byte spFlag;
	byte count;
	byte countDual;
	string animationName;
	uint selfEffectId;
	uint targetEffectId;
	string iconName;
	string description;
	/// <summary>
	/// Defaults to 1.0 rather than 0 in both constructors, so a skill without an event entry gets a
	/// multiplier that leaves values unchanged.
	/// </summary>
	float eventMag;
	string eventIconName;
	float endTime;
	SkillCamera.Types cameraType;
	string date;

	/// <summary>
	/// Every present value must be a string: a boxed number would fail the (string) cast with
	/// InvalidCastException. Numeric text outside the field's range, such as "300" for a byte,
	/// makes Parse throw. Only absent keys fall back to the defaults written after each colon.
	/// </summary>
	public MasterSkill(Dictionary<string, object> json)
	{
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		type = json.ContainsKey("type") ? EnumUtility.Parse<SkillType>((string)json["type"]) : SkillType.None;
		category = json.ContainsKey("category") ? EnumUtility.Parse<ArticleCategory>((string)json["category"]) : ArticleCategory.None;
		attribute = json.ContainsKey("attribute") ? EnumUtility.Parse<SkillAttribute>((string)json["attribute"]) : SkillAttribute.None;
		// global:: names the enum type explicitly, because this class also has a property called
		// WeaponAttribute.
		weaponAttribute = json.ContainsKey("weapon_attribute") ? EnumUtility.Parse<WeaponAttribute>((string)json["weapon_attribute"]) : global::WeaponAttribute.None;
		rarity = json.ContainsKey("rarity") ? byte.Parse((string)json["rarity"]) : (byte)0;
		levelMax = json.ContainsKey("level_max") ? int.Parse((string)json["level_max"]) : 0;
		expId = json.ContainsKey("exp_id") ? uint.Parse((string)json["exp_id"]) : 0;
		// InvariantCulture makes "1.5" parse the same on every device locale; without it a
		// comma-decimal culture would reject it or read it differently.
		effectValue = json.ContainsKey("effect_value") ? float.Parse((string)json["effect_value"], System.Globalization.CultureInfo.InvariantCulture) : 0.0f;
		riseEffectValue = json.ContainsKey("rise_effect_value") ? float.Parse((string)json["rise_effect_value"], System.Globalization.CultureInfo.InvariantCulture) : 0.0f;
		effectValue2 = json.ContainsKey("effect_value2") ? float.Parse((string)json["effect_value2"], System.Globalization.CultureInfo.InvariantCulture) : 0.0f;
		hit = json.ContainsKey("hit") ? sbyte.Parse((string)json["hit"]) : (sbyte)0;
		critical = json.ContainsKey("critical") ? sbyte.Parse((string)json["critical"]) : (sbyte)0;
		cost = json.ContainsKey("cost") ? byte.Parse((string)json["cost"]) : (byte)0;
		range = json.ContainsKey("range") ? (string)json["range"] : null;
		spFlag = json.ContainsKey("sp_flag") ? byte.Parse((string)json["sp_flag"]) : (byte)0;
		// Defaults to 1 rather than 0, so a skill without a count entry is treated as a single
		// hit; countDual below follows the same rule.
		count = json.ContainsKey("count") ? byte.Parse((string)json["count"]) : (byte)1;
		countDual = json.ContainsKey("count_dual") ? byte.Parse((string)json["count_dual"]) : (byte)1;
		animationName = json.ContainsKey("anime") ? (string)json["anime"] : null;
		selfEffectId = json.ContainsKey("self_effect_id") ? uint.Parse((string)json["self_effect_id"]) : 0;
		targetEffectId = json.ContainsKey("target_effect_id") ? uint.Parse((string)json["target_effect_id"]) : 0;
		iconName = json.ContainsKey("icon") ? (string)json["icon"] : null;
		description = json.ContainsKey("description") ? (string)json["description"] : null;
		eventMag = json.ContainsKey("event_mag") ? float.Parse((string)json["event_mag"], System.Globalization.CultureInfo.InvariantCulture) : 1.0f;
		eventIconName = json.ContainsKey("event_icon") ? (string)json["event_icon"] : null;
		endTime = json.ContainsKey("end_time") ? float.Parse((string)json["end_time"], System.Globalization.CultureInfo.InvariantCulture) : 0.0f;
		cameraType = json.ContainsKey("camera_type") ? EnumUtility.Parse<SkillCamera.Types>((string)json["camera_type"]) : SkillCamera.Types.None;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// デシリアライズ用のコンストラクタ
	/// </summary>
	public MasterSkill(SerializationInfo info, StreamingContext context)
	{
		// Each field is read in its own try block, so a missing entry resets only that field to
		// the same default the JSON constructor uses. GetValue throws SerializationException when
		// the name is absent, and only that exception is caught; any other failure still
		// propagates.
		try
		{
			id = (uint)info.GetValue("id", typeof(uint));
		}
		catch (SerializationException)
		{
			id = 0;
		}
		try
		{
			name = (string)info.GetValue("name", typeof(string));
		}
		catch (SerializationException)
		{
			name = null;
		}
		try
		{
			// Enums were written as their names by GetObjectData, so they are read back as strings
			// and parsed by name, not by numeric value.
			type = EnumUtility.Parse<SkillType>(info.GetString("type"));
		}
		catch (SerializationException)
		{
			type = SkillType.None;
		}
		try
		{
			category = EnumUtility.Parse<ArticleCategory>(info.GetString("category"));
		}
		catch (SerializationException)
		{
			category = ArticleCategory.None;
		}
		try
		{
			attribute = EnumUtility.Parse<SkillAttribute>(info.GetString("attribute"));
		}
		catch (SerializationException)
		{
			attribute = SkillAttribute.None;
		}
		try
		{
			weaponAttribute = EnumUtility.Parse<WeaponAttribute>(info.GetString("weapon_attribute"));
		}
		catch (SerializationException)
		{
			weaponAttribute = global::WeaponAttribute.None;
		}
		try
		{
			rarity = (byte)info.GetValue("rarity", typeof(byte));
		}
		catch (SerializationException)
		{
			rarity = 0;
		}
		try
		{
			levelMax = (int)info.GetValue("level_max", typeof(int));
		}
		catch (SerializationException)
		{
			levelMax = 0;
		}
		try
		{
			expId = (uint)info.GetValue("exp_id", typeof(uint));
		}
		catch (SerializationException)
		{
			expId = 0;
		}
		try
		{
			effectValue = (float)info.GetValue("effect_value", typeof(float));
		}
		catch (SerializationException)
		{
			effectValue = 0.0f;
		}
		try
		{
			riseEffectValue = (float)info.GetValue("rise_effect_value", typeof(float));
		}
		catch (SerializationException)
		{
			riseEffectValue = 0.0f;
		}
		try
		{
			effectValue2 = (float)info.GetValue("effect_value2", typeof(float));
		}
		catch (SerializationException)
		{
			effectValue2 = 0.0f;
		}
		try
		{
			hit = (sbyte)info.GetValue("hit", typeof(sbyte));
		}
		catch (SerializationException)
		{
			hit = 0;
		}
		try
		{
			critical = (sbyte)info.GetValue("critical", typeof(sbyte));
		}
		catch (SerializationException)
		{
			critical = 0;
		}
		try
		{
			cost = (byte)info.GetValue("cost", typeof(byte));
		}
		catch (SerializationException)
		{
			cost = 0;
		}
		try
		{
			range = (string)info.GetValue("range", typeof(string));
		}
		catch (SerializationException)
		{
			range = null;
		}
		try
		{
			spFlag = (byte)info.GetValue("sp_flag", typeof(byte));
		}
		catch (SerializationException)
		{
			spFlag = 0;
		}
		try
		{
			// A missing count entry gives 1 here as well, so old serialized data without this key
			// still yields a single hit.
			count = (byte)info.GetValue("count", typeof(byte));
		}
		catch (SerializationException)
		{
			count = 1;
		}
		try
		{
			countDual = (byte)info.GetValue("count_dual", typeof(byte));
		}
		catch (SerializationException)
		{
			countDual = 1;
		}
		try
		{
			animationName = (string)info.GetValue("anime", typeof(string));
		}
		catch (SerializationException)
		{
			animationName = null;
		}
		try
		{
			selfEffectId = (uint)info.GetValue("self_effect_id", typeof(uint));
		}
		catch (SerializationException)
		{
			selfEffectId = 0;
		}
		try
		{
			targetEffectId = (uint)info.GetValue("target_effect_id", typeof(uint));
		}
		catch (SerializationException)
		{
			targetEffectId = 0;
		}
		try
		{
			iconName = (string)info.GetValue("icon", typeof(string));
		}
		catch (SerializationException)
		{
			iconName = null;
		}
		try
		{
			description = (string)info.GetValue("description", typeof(string));
		}
		catch (SerializationException)
		{
			description = null;
		}
		try
		{
			eventMag = (float)info.GetValue("event_mag", typeof(float));
		}
		catch (SerializationException)
		{
			eventMag = 1.0f;
		}
		try
		{
			eventIconName = (string)info.GetValue("event_icon", typeof(string));
		}
		catch (SerializationException)
		{
			eventIconName = null;
		}
		try
		{
			endTime = (float)info.GetValue("end_time", typeof(float));
		}
		catch (SerializationException)
		{
			endTime = 0.0f;
		}
		try
		{
			cameraType = EnumUtility.Parse<SkillCamera.Types>(info.GetString("camera_type"));
		}
		catch (SerializationException)
		{
			cameraType = SkillCamera.Types.None;
		}
		try
		{
			date = (string)info.GetValue("date", typeof(string));
		}
		catch (SerializationException)
		{
			date = null;
		}
	}
	/// <summary>
	/// ユニークID
	/// </summary>
	public uint Id
	{
		get
		{
			return id;
		}
	}

	/// <summary>
	/// スキル名
	/// </summary>
	public string Name
	{
		get
		{
			return name;
		}
	}

	/// <summary>
	/// スキルのカテゴリ(装備付加スキル or 使用権限スキル)
	/// </summary>
	public ArticleCategory Category
	{
		get
		{
			return category;
		}
	}

	/// <summary>
	/// スキルのカテゴリが使用権限スキルか
	/// </summary>
	public bool IsRightToUse
	{
		get
		{
			// True only for the RightToUse category; equipment-attached skills and None give
			// false.
			return this.Category == ArticleCategory.RightToUse;
		}
	}

	/// <summary>
	/// スキルの種類
	/// </summary>
	public SkillType Type
	{
		get
		{
			return type;
		}
	}

	/// <summary>
	/// スキルが攻撃系技か
	/// </summary>
	public bool IsAttack
	{
		get
		{
			// Six types count as attacks; any other type, including None and Heal, falls to false.
			switch (this.Type)
			{
				case SkillType.Drain:
				case SkillType.Percentage:
				case SkillType.GuardBreak:
				case SkillType.Destruct:
				case SkillType.AttackGuard:
				case SkillType.Attack:
					return true;

				default:
					return false;
			}
		}
	}

	/// <summary>
	/// スキルが回避系技か
	/// </summary>
	public bool IsGuard
	{
		get
		{
			// Five defensive types give true; attack types, Heal and None do not.
			switch (Type)
			{
				case SkillType.Guard:
				case SkillType.Dodge:
				case SkillType.Counter:
				case SkillType.Escape:
				case SkillType.Scapegoat:
					return true;

				default:
					return false;
			}
		}
	}

	/// <summary>
	/// スキルが回復技か
	/// </summary>
	public bool IsHeal
	{
		get
		{
			return Type == SkillType.Heal;
		}
	}

	/// <summary>
	/// スキルがカウンター可能か
	/// </summary>
	public bool IsCanCounter
	{
		get
		{
			// Every attack type except Destruct can be countered, so five of the six IsAttack
			// types give true.
			return this.IsAttack && Type != SkillType.Destruct;
		}
	}

	/// <summary>
	/// スキル効果属性
	/// </summary>
	public SkillAttribute Attribute
	{
		get
		{
			return attribute;
		}
	}

	/// <summary>
	/// 武器属性
	/// </summary>
	public WeaponAttribute WeaponAttribute
	{
		get
		{
			return weaponAttribute;
		}
	}

	/// <summary>
	/// 使用権限スキルのレアリティ
	/// </summary>
	public byte Rarity
	{
		get
		{
			return rarity;
		}
	}

	/// <summary>
	/// スキルの最高LV
	/// </summary>
	public int LevelMax
	{
		get
		{
			return levelMax;
		}
	}

	/// <summary>
	/// スキルレベルを上げるのに必要なクリスタルの種類
	/// </summary>
	public uint ExpId
	{
		get
		{
			return expId;
		}
	}

	/// <summary>
	/// 技の基本威力
	/// </summary>
	public float EffectValue
	{
		get
		{
			return effectValue;
		}
	}

	/// <summary>
	/// 技の最大値に加算される威力
	/// </summary>
	public float RiseEffectValue
	{
		get
		{
			return riseEffectValue;
		}
	}

	/// <summary>
	/// 吸収打撃、割合打撃で、加算される威力
	/// </summary>
	public float EffectValue2
	{
		get
		{
			return effectValue2;
		}
	}

	/// <summary>
	/// 技の命中補正
	/// </summary>
	public int Hit
	{
		get
		{
			return hit;
		}
	}

	/// <summary>
	/// 技のクリティカル補正
	/// </summary>
	public int Critical
	{
		get
		{
			return critical;
		}
	}

	/// <summary>
	/// クリティカル判定が可能か
	/// </summary>
	public bool IsEnableCritical
	{
		get
		{
			// Only Attack and GuardBreak allow a critical check, even though IsAttack covers four
			// more types.
			return Type == SkillType.Attack || Type == SkillType.GuardBreak;
		}
	}

	/// <summary>
	/// 技の消費SP
	/// </summary>
	public int Cost
	{
		get
		{
			return cost;
		}
	}

	/// <summary>
	/// スキルの攻撃レンジ
	/// </summary>
	public SkillRange Range
	{
		get
		{
			// Parsed from the stored string on every read and never cached, so each IsXxxRange
			// property below does one parse per call.
			return EnumUtility.Parse<SkillRange>(range);
		}
	}

	/// <summary>
	/// 全体攻撃か
	/// </summary>
	public bool IsAllRange
	{
		get
		{
			SkillRange range = Range;
			// Matches the three whole-side ranges; single-target ranges give false here and true
			// in IsSingleRange.
			return range == SkillRange.LongAll || range == SkillRange.MiddleAll || range == SkillRange.ShortAll;
		}
	}

	/// <summary>
	/// 単体攻撃か
	/// </summary>
	public bool IsSingleRange
	{
		get
		{
			SkillRange range = Range;
			return range == SkillRange.LongSingle || range == SkillRange.MiddleSingle || range == SkillRange.ShortSingle;
		}
	}

	/// <summary>
	/// 近距離範囲技か
	/// </summary>
	public bool IsShortRange
	{
		get
		{
			SkillRange range = Range;
			// Distance checks ignore the single/all split: ShortSingle and ShortAll both count as
			// short range.
			return range == SkillRange.ShortSingle || range == SkillRange.ShortAll;
		}
	}

	/// <summary>
	/// 中距離範囲技か
	/// </summary>
	public bool IsMiddleRange
	{
		get
		{
			SkillRange range = Range;
			return range == SkillRange.MiddleSingle || range == SkillRange.MiddleAll;
		}
	}

	/// <summary>
	/// 遠距離範囲技か
	/// </summary>
	public bool IsLongRange
	{
		get
		{
			SkillRange range = Range;
			return range == SkillRange.LongSingle || range == SkillRange.LongAll;
		}
	}

	/// <summary>
	/// SP技判定
	/// </summary>
	public bool IsSpSkill
	{
		get
		{
			// Only bit 0 is tested, so it combines freely with the size bits; spFlag 3 is an SP
			// skill and also small.
			return (spFlag & 1) != 0;
		}
	}

	/// <summary>
	/// 小技判定
	/// </summary>
	public bool IsSmallAttack
	{
		get
		{
			// Small means bit 1 set and bit 2 clear. With spFlag 2 (binary 010) this is true,
			// while spFlag 6 (110) fails here and is large instead.
			return ((spFlag & (1 << 1)) != 0) && ((spFlag & (1 << 2)) == 0);
		}
	}

	/// <summary>
	/// 中技判定
	/// </summary>
	public bool IsMediumAttack
	{
		get
		{
			// Medium means bit 2 set and bit 1 clear. For example spFlag 4 (100) or 5 (101) is
			// medium, since bit 0 is not tested.
			return ((spFlag & (1 << 1)) == 0) && ((spFlag & (1 << 2)) != 0);
		}
	}

	/// <summary>
	/// 大技判定
	/// </summary>
	public bool IsLargeAttack
	{
		get
		{
			// Large needs both bits 1 and 2 set, as in spFlag 6 or 7. When both are clear, all
			// three size properties are false.
			return ((spFlag & (1 << 1)) != 0) && ((spFlag & (1 << 2)) != 0);
		}
	}

	/// <summary>
	/// 技の攻撃回数
	/// </summary>
	public int Count
	{
		get
		{
			return count;
		}
	}

	/// <summary>
	/// 双剣使用時の技の攻撃回数
	/// </summary>
	public int CountDual
	{
		get
		{
			return countDual;
		}
	}

	/// <summary>
	/// 技のブレンドシェイプ名称
	/// </summary>
	public string AnimationName
	{
		get
		{
			return animationName;
		}
	}

	/// <summary>
	/// 技の発動者（自分）のエフェクトID
	/// </summary>
	public uint SelfEffectId
	{
		get
		{
			return selfEffectId;
		}
	}

	/// <summary>
	/// Resolves the name through Master.GetEffectName on each read, without storing it;
	/// TargetEffectName works the same way for the target ID.
	/// </summary>
	public string SelfEffectName
	{
		get
		{
			return Master.GetEffectName(selfEffectId);
		}
	}

	/// <summary>
	/// 技の発動対象のエフェクトID
	/// </summary>
	public uint TargetEffectId
	{
		get
		{
			return targetEffectId;
		}
	}

	public string TargetEffectName
	{
		get
		{
			return Master.GetEffectName(targetEffectId);
		}
	}

	/// <summary>
	/// 技のアイコン名
	/// </summary>
	public string IconName
	{
		get
		{
			return iconName;
		}
	}

	/// <summary>
	/// 技の説明文章
	/// </summary>
	public string Description
	{
		get
		{
			return description;
		}
	}

	/// <summary>
	/// イベント倍率
	/// </summary>
	public float EventMag
	{
		get
		{
			return eventMag;
		}
	}

	/// <summary>
	/// イベントアイコン名
	/// </summary>
	public string EventIconName
	{
		get
		{
			return eventIconName;
		}
	}

	/// <summary>
	/// 技の演出時間 0は演出中でも次の行動に移る 0以上の場合は次の行動の待ち時間
	/// </summary>
	public float EndTime
	{
		get
		{
			return endTime;
		}
	}

	/// <summary>
	/// 技発動時のカメラの種類
	/// </summary>
	public SkillCamera.Types CameraType
	{
		get
		{
			return cameraType;
		}
	}

	/// <summary>
	/// データ取得日
	/// </summary>
	public string Date
	{
		get
		{
			return date;
		}
	}

	/// <summary>
	/// シリアライズ
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Keys must match those read by the deserialization constructor, or the field silently
		// falls back to its default on load. Enums are stored as strings through ToString, so
		// renaming an enum member breaks reading older data, while renumbering it does not.
		info.AddValue("id", id, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("type", type.ToString(), typeof(string));
		info.AddValue("category", category.ToString(), typeof(string));
		info.AddValue("attribute", attribute.ToString(), typeof(string));
		info.AddValue("weapon_attribute", weaponAttribute.ToString(), typeof(string));
		info.AddValue("rarity", rarity, typeof(byte));
		info.AddValue("level_max", levelMax, typeof(int));
		info.AddValue("exp_id", expId, typeof(uint));
		info.AddValue("effect_value", effectValue, typeof(float));
		info.AddValue("rise_effect_value", riseEffectValue, typeof(float));
		info.AddValue("effect_value2", effectValue2, typeof(float));
		info.AddValue("hit", hit, typeof(sbyte));
		info.AddValue("critical", critical, typeof(sbyte));
		info.AddValue("cost", cost, typeof(byte));
		// The range is written as its raw string, not as the parsed SkillRange, so the round trip
		// keeps whatever text the JSON held.
		info.AddValue("range", range, typeof(string));
		info.AddValue("sp_flag", spFlag, typeof(byte));
		info.AddValue("count", count, typeof(byte));
		info.AddValue("count_dual", countDual, typeof(byte));
		info.AddValue("anime", animationName, typeof(string));
		info.AddValue("self_effect_id", selfEffectId, typeof(uint));
		info.AddValue("target_effect_id", targetEffectId, typeof(uint));
		info.AddValue("icon", iconName, typeof(string));
		info.AddValue("description", description, typeof(string));
		info.AddValue("event_mag", eventMag, typeof(float));
		info.AddValue("event_icon", eventIconName, typeof(string));
		info.AddValue("end_time", endTime, typeof(float));
		info.AddValue("camera_type", cameraType.ToString(), typeof(string));
		info.AddValue("date", date, typeof(string));
	}
}

/// <summary>
/// TRAPマスター
/// </summary>
[Serializable]
public class MasterTrap : ISerializable
{
	uint id;
	string name;
	TrapType type;
	TrapRange range;
	float value;
	byte count;
	ushort difficulty;
	TrapParamator paramator;
	ItemType guardType;
	uint effectId;
	string date;

	/// <summary>
	/// The defaults here are concrete members rather than None: AddHPVal, All, Agility and
	/// TrapAvoid. A trap row missing those keys therefore still behaves as an HP trap on
	/// everything.
	/// </summary>
	public MasterTrap(Dictionary<string, object> json)
	{
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		type = json.ContainsKey("type") ? EnumUtility.Parse<TrapType>((string)json["type"]) : TrapType.AddHPVal;
		range = json.ContainsKey("range") ? EnumUtility.Parse<TrapRange>((string)json["range"]) : TrapRange.All;
		value = json.ContainsKey("value") ? float.Parse((string)json["value"], System.Globalization.CultureInfo.InvariantCulture) : 0.0f;
		count = json.ContainsKey("count") ? byte.Parse((string)json["count"]) : (byte)0;
		difficulty = json.ContainsKey("difficulty") ? ushort.Parse((string)json["difficulty"]) : (ushort)0;
		paramator = json.ContainsKey("paramator") ? EnumUtility.Parse<TrapParamator>((string)json["paramator"]) : TrapParamator.Agility;
		guardType = json.ContainsKey("guard_type") ? EnumUtility.Parse<ItemType>((string)json["guard_type"]) : ItemType.TrapAvoid;
		effectId = json.ContainsKey("effect_id") ? uint.Parse((string)json["effect_id"]) : 0;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// デシリアライズ用のコンストラクタ
	/// </summary>
	public MasterTrap(SerializationInfo info, StreamingContext context)
	{
		try
		{
			// Typed getters such as GetUInt32 throw SerializationException for a missing name,
			// which the catch turns into the default.
			id = info.GetUInt32("id");
		}
		catch (SerializationException)
		{
			id = 0;
		}
		try
		{
			name = info.GetString("name");
		}
		catch (SerializationException)
		{
			name = null;
		}
		try
		{
			type = EnumUtility.Parse<TrapType>(info.GetString("type"));
		}
		catch (SerializationException)
		{
			type = TrapType.AddHPVal;
		}
		try
		{
			range = EnumUtility.Parse<TrapRange>(info.GetString("range"));
		}
		catch (SerializationException)
		{
			range = TrapRange.All;
		}
		try
		{
			value = (float)info.GetValue("value", typeof(float));
		}
		catch (SerializationException)
		{
			value = 0.0f;
		}
		try
		{
			count = (byte)info.GetValue("count", typeof(byte));
		}
		catch (SerializationException)
		{
			// A missing count entry in serialized data becomes 1 here.
			count = 1;
		}
		try
		{
			difficulty = info.GetUInt16("difficulty");
		}
		catch (SerializationException)
		{
			difficulty = 0;
		}
		try
		{
			paramator = EnumUtility.Parse<TrapParamator>(info.GetString("paramator"));
		}
		catch (SerializationException)
		{
			paramator = TrapParamator.Agility;
		}
		try
		{
			guardType = EnumUtility.Parse<ItemType>(info.GetString("guard_type"));
		}
		catch (SerializationException)
		{
			guardType = ItemType.TrapAvoid;
		}
		try
		{
			effectId = info.GetUInt32("effect_id");
		}
		catch (SerializationException)
		{
			effectId = 0;
		}
		try
		{
			date = info.GetString("date");
		}
		catch (SerializationException)
		{
			date = null;
		}
	}

	/// <summary>
	/// ユニークID
	/// </summary>
	public uint Id
	{
		get
		{
			return id;
		}
	}

	/// <summary>
	/// TRAPの名前
	/// </summary>
	public string Name
	{
		get
		{
			return name;
		}
	}

	/// <summary>
	/// TRAPの種類
	/// </summary>
	public TrapType Type
	{
		get
		{
			return type;
		}
	}

	/// <summary>
	/// 攻撃範囲
	/// </summary>
	public TrapRange Range
	{
		get
		{
			return range;
		}
	}

	/// <summary>
	/// 値
	/// </summary>
	public float Value
	{
		get
		{
			return value;
		}
	}

	/// <summary>
	/// 攻撃回数
	/// </summary>
	public int Count
	{
		get
		{
			return count;
		}
	}

	/// <summary>
	/// 難易度
	/// </summary>
	public ushort Difficulty
	{
		get
		{
			return difficulty;
		}
	}
	/// <summary>
	/// 補正
	/// </summary>
	public TrapParamator Paramator
	{
		get
		{
			return paramator;
		}
	}

	/// <summary>
	/// 無効
	/// </summary>
	public ItemType GuardType
	{
		get
		{
			return guardType;
		}
	}

	/// <summary>
	/// 発動時のエフェクト
	/// </summary>
	public uint EffectId
	{
		get
		{
			return effectId;
		}
	}

	/// <summary>
	/// Looked up through Master.GetEffectName from effectId on every read.
	/// </summary>
	public string EffectName
	{
		get
		{
			return Master.GetEffectName(effectId);
		}
	}

	/// <summary>
	/// データ取得日
	/// </summary>
	public string Date
	{
		get
		{
			return date;
		}
	}

	/// <summary>
	/// HP増減系か
	/// </summary>
	public bool IsAddHP
	{
		get
		{
			// Covers both the percentage and the fixed-value HP variants.
			return Type == TrapType.AddHPPer || Type == TrapType.AddHPVal;
		}
	}

	/// <summary>
	/// SP増減系か
	/// </summary>
	public bool IsAddSP
	{
		get
		{
			return Type == TrapType.AddSPPer || Type == TrapType.AddSPVal;
		}
	}

	/// <summary>
	/// HP/SP増減系か
	/// </summary>
	public bool IsDamage
	{
		get
		{
			// True for any of the four HP or SP types, whatever the sign of value.
			return IsAddHP || IsAddSP;
		}
	}

	/// <summary>
	/// 回復系か
	/// </summary>
	public bool IsHeal
	{
		get
		{
			// Healing is an HP/SP trap with a strictly positive value. For example value 20 heals,
			// while -20 and 0 give false even though IsDamage is true.
			return this.IsDamage && this.value > 0f;
		}
	}

	/// <summary>
	/// シリアライズ
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Entries are looked up by name on load, so writing count before value, unlike the
		// constructor order, has no effect.
		info.AddValue("id", id, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("type", type.ToString(), typeof(string));
		info.AddValue("range", range.ToString(), typeof(string));
		info.AddValue("count", count, typeof(byte));
		info.AddValue("value", value, typeof(float));
		info.AddValue("difficulty", difficulty, typeof(ushort));
		info.AddValue("paramator", paramator.ToString(), typeof(string));
		info.AddValue("guard_type", guardType.ToString(), typeof(string));
		info.AddValue("effect_id", effectId, typeof(uint));
		info.AddValue("date", date, typeof(string));
	}
}

/// <summary>
/// Row of a trap lottery that ties a lottery ID to a wait in turns and a MasterTrap ID, using the
/// same two-path construction as the other records.
/// </summary>
[Serializable]
public class MasterTrapLottery : ISerializable
{
	uint id;
	uint lotteryId;
	ushort wait;
	uint trapId;
	string date;

	/// <summary>
	/// Numeric values must arrive as strings, and absent keys become 0 or null.
	/// </summary>
	public MasterTrapLottery(Dictionary<string, object> json)
	{
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		lotteryId = json.ContainsKey("lottery_id") ? uint.Parse((string)json["lottery_id"]) : 0;
		wait = json.ContainsKey("wait") ? ushort.Parse((string)json["wait"]) : (ushort)0;
		trapId = json.ContainsKey("trap_id") ? uint.Parse((string)json["trap_id"]) : 0;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// デシリアライズ用のコンストラクタ
	/// </summary>
	public MasterTrapLottery(SerializationInfo info, StreamingContext context)
	{
		// Each of the five fields is recovered separately, so a missing entry zeroes only that
		// field.
		try
		{
			id = (uint)info.GetValue("id", typeof(uint));
		}
		catch (SerializationException)
		{
			id = 0;
		}
		try
		{
			lotteryId = (uint)info.GetValue("lottery_id", typeof(uint));
		}
		catch (SerializationException)
		{
			lotteryId = 0;
		}
		try
		{
			wait = (ushort)info.GetValue("wait", typeof(ushort));
		}
		catch (SerializationException)
		{
			wait = 0;
		}
		try
		{
			trapId = (uint)info.GetValue("trap_id", typeof(uint));
		}
		catch (SerializationException)
		{
			trapId = 0;
		}
		try
		{
			date = (string)info.GetValue("date", typeof(string));
		}
		catch (SerializationException)
		{
			date = null;
		}
	}

	/// <summary>
	/// ユニークID
	/// </summary>
	public uint Id
	{
		get
		{
			return this.id;
		}
	}

	/// <summary>
	/// 抽選ID
	/// </summary>
	public uint LotteryId
	{
		get
		{
			return this.lotteryId;
		}
	}

	/// <summary>
	///  次の抽選までのターン数
	/// </summary>
	public ushort Wait
	{
		get
		{
			return this.wait;
		}
	}

	/// <summary>
	/// 抽選でクライアントに送付するトラップのマスターデータのID
	/// </summary>
	public uint TrapId
	{
		get
		{
			return this.trapId;
		}
	}

	/// <summary>
	/// データ取得日
	/// </summary>
	public string Date
	{
		get
		{
			return date;
		}
	}

	/// <summary>
	/// シリアライズ
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", id, typeof(uint));
		info.AddValue("lottery_id", lotteryId, typeof(uint));
		info.AddValue("wait", wait, typeof(ushort));
		info.AddValue("trap_id", trapId, typeof(uint));
		info.AddValue("date", date, typeof(string));
	}
}

[Serializable]
public class MasterVersion : ISerializable
{
	int assetbundleVersion;
	string date;

	/// <summary>
	/// Unlike the other records, no key is checked first. A missing assetbundle_version or date key
	/// throws KeyNotFoundException, and a non-numeric version throws from int.Parse.
	/// </summary>
	public MasterVersion(Dictionary<string, object> json)
	{
		assetbundleVersion = int.Parse((string)json["assetbundle_version"]);
		date = (string)json["date"];
	}

	/// <summary>
	/// デシリアライズ用のコンストラクタ
	/// </summary>
	public MasterVersion(SerializationInfo info, StreamingContext context)
	{
		// A missing entry gives version 0 and a null date instead of an exception.
		try
		{
			assetbundleVersion = (int)info.GetValue("assetbundle_version", typeof(int));
		}
		catch (SerializationException)
		{
			assetbundleVersion = 0;
		}
		try
		{
			date = (string)info.GetValue("date", typeof(string));
		}
		catch (SerializationException)
		{
			date = null;
		}
	}

	public int AssetBundleVersion
	{
		get
		{
			return assetbundleVersion;
		}
	}

	public string Date
	{
		get
		{
			return date;
		}
	}

	/// <summary>
	/// シリアライズ
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// The version is written under the same key the deserialization constructor reads.
		info.AddValue("assetbundle_version", assetbundleVersion, typeof(int));
	}
}
