/*
 * Holds one equipped skill entry as a value type: a skill id, an equip slot and accumulated
 * proficiency exp. Every other attribute is looked up lazily from the master skill record and
 * reads as zero, null or None when the id is 0 or no record exists. An entry can be built in code,
 * from a string-valued JSON dictionary, through .NET serialization, or from the versioned local
 * save, and the changed flag records edits made after loading. Level, effect value and exp
 * progress are derived from exp through the master exp tables on every read. Static comparison
 * functions, built on the private priority tables near the end, order skills for the equip slots
 * and for battle selection.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

// ～で使う装備中のスキルデータ
[System.Serializable]
public struct SkillData : System.Runtime.Serialization.ISerializable
{
	/// <summary>
	/// Not serialized; set true by the code constructor, by Slot changes and by AddExp, and false
	/// by the JSON and deserialization constructors, so a freshly received entry starts unchanged.
	/// </summary>
	[System.NonSerialized]
	private bool changed;
	/// <summary>
	/// Zero marks an empty entry; IsExist, the master lookup and the save format all key off it.
	/// </summary>
	private uint skillId;
	/// <summary>
	/// Stored as a byte and cast to and from SkillSlot in the Slot property, serialization and save
	/// code.
	/// </summary>
	private byte slot;		// SkillSlot
	/// <summary>
	/// Total accumulated proficiency, not progress within the current level; Level and ExpNow are
	/// derived from it.
	/// </summary>
	private int exp;
	/// <summary>
	/// Cache for the master record, filled by the skill property on first access and never
	/// serialized, so every constructor starts it null.
	/// </summary>
	[System.NonSerialized]
	private MasterSkill masterSkill;

	/// <summary>
	/// Code-side constructor; it marks the entry changed, so entries made by None, Clone and
	/// Load5792 all start changed.
	/// </summary>
	public SkillData(uint skillId, SkillSlot slot = SkillSlot.None, int exp = 0)
	{
		this.skillId = skillId;
		this.slot = (byte)slot;
		this.exp = exp;
		this.changed = true;
		this.masterSkill = null;
	}
	// スキルデータの更新情報として受け取る
	public SkillData(Dictionary<string, System.Object> json)
	{
		// Every value arrives as a string; a missing key or unparsable text throws rather than
		// defaulting, and the keys match those written by JsonValue.
		this.skillId = uint.Parse((string)json["skill_id"]);
		this.slot = byte.Parse((string)json["slot"]);
		this.exp = int.Parse((string)json["exp"]);
		this.changed = false;	// ここではFalse
		this.masterSkill = null;
	}
	public SkillData(SerializationInfo info, StreamingContext context)
	{
		// Keys and types mirror GetObjectData.
		this.skillId = info.GetUInt32("skill_id");
		this.slot = (byte)info.GetValue("slot", typeof(byte));
		this.exp = (int)info.GetValue("exp", typeof(int));
		this.changed = false;	// ここではFalse
		this.masterSkill = null;
	}

	// スキル指定があるかどうか？
	public bool IsExist
	{
		get { return (this.skillId != 0); }
	}
	public static SkillData None
	{
		// Skill id 0 with no slot and no exp, so every master-derived property reads as its empty
		// default.
		get { return new SkillData(0); }
	}

	// 変更されているのかどうか
	public bool IsChanged
	{
		get { return this.changed; }
		set { this.changed = value; }
	}

	// スキルのID
	public uint SkillId
	{
		get { return this.skillId; }
	}

	// スキルの装備スロットだけ後付けで変更できる
	public SkillSlot Slot
	{
		get { return (SkillSlot)this.slot; }
		set
		{
			// Comparing first keeps an assignment of the same slot from marking the entry changed.
			if(this.Slot != value)
			{
				this.slot = (byte)value;
				this.changed = true;
			}
		}
	}

	// 現在のスキル熟練度の増加分
	public int Exp { get { return exp; } }

	// スキル熟練度を増やす
	public void AddExp(int value, bool isPC)
	{
		// Zero or negative amounts, and any amount once the skill is at max level, are ignored and
		// leave changed untouched.
		if(value > 0)
		{
			if(!IsLevelMax)
			{
				this.exp += value;
				this.changed = true;
				// Because a skill already at max never reaches here, this fires only on the call
				// that crosses into max level, and only when isPC is true.
				if(isPC && this.IsLevelMax)
				{
					// スキル最大レベルにしました
					WorldData.Achievement.SetComplete(AchievementData.Kind.SkillLv_Max);
				}
			}
		}
	}

	// 次のレベルアップまでの現在のスキル熟練度フレーム差分
	public int ExpNow
	{
		get
		{
			if(skill != null)
			{
				// Subtracts the exp total at which the current level begins; for example, if that
				// total is 100 and exp is 130, this returns 30.
				return this.exp - Master.GetExpFromLevel(skill.ExpId, Level);
			}
			return 0;
		}
	}

	// 次のレベルアップまでの必要スキル熟練度
	public int ExpNext
	{
		get
		{
			if(skill != null)
			{
				// NextExp comes from the exp record for the current level; a missing record or an
				// empty entry gives 0.
				MasterExp expRecord = Master.GetExpRecord(skill.ExpId, Level);
				if(expRecord != null)
				{
					return expRecord.NextExp;
				}
			}
			return 0;
		}
	}

	// レベルMAXかどうか
	public bool IsLevelMax
	{
		// An entry with no master record has Level 0 and LevelMax 0, so it counts as max level and
		// AddExp ignores it.
		get { return this.Level >= this.LevelMax; }
	}

	// クローン生成
	public static SkillData Clone(SkillData skill)
	{
		// Copies only id, slot and exp, so the copy starts changed with an empty master cache; an
		// empty entry becomes None.
		return skill.IsExist ? new SkillData(skill.skillId, skill.Slot, skill.exp) : None;
	}

	// シリアライズ情報取得
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Only the three persistent fields are written; changed and the cache are reset by the
		// deserialization constructor.
		info.AddValue("skill_id", this.skillId);
		info.AddValue("slot", this.slot);
		info.AddValue("exp", this.exp);
	}

	// Json形式のパラメーターを取得する
	public Dictionary<string, object> JsonValue
	{
		get
		{
			Dictionary<string, object> ret = new Dictionary<string, object>();
			// Values are written as strings so the JSON constructor can parse them back with the
			// same keys.
			ret.Add("skill_id", this.skillId.ToString());
			ret.Add("slot", this.slot.ToString());
			ret.Add("exp", this.exp.ToString());

			return ret;
		}
	}

	// マスターデータ系
	// ----------------------

	// マスターデータ
	private MasterSkill skill
	{
		get
		{
			// Id 0 skips the master lookup and returns null, which every accessor below turns into
			// its default.
			if(this.skillId != 0)
			{
				if(this.masterSkill == null)
				{
					// Looked up once and kept; a lookup that returns null is tried again on the
					// next access.
					this.masterSkill = Master.GetSkillRecord(this.skillId);
				}
				return this.masterSkill;
			}
			return null;
		}
	}

	// スキル名
	public string Name
	{
		get { return (this.skill != null) ? this.skill.Name : null; }
	}

	// スキルタイプ
	public SkillType Type
	{
		get { return (skill != null) ? skill.Type : SkillType.None; }
	}

	// 攻撃型？
	public bool IsAttack
	{
		get { return (this.skill != null) ? this.skill.IsAttack : false; }
	}

	// 防御型？
	public bool IsGuard
	{
		get { return (this.skill != null) ? this.skill.IsGuard : false; }
	}

	// 回復型？
	public bool IsHeal
	{
		get { return (this.skill != null) ? this.skill.IsHeal : false; }
	}
	
	// カウンター可能な攻撃型？
	public bool IsCanCounter
	{
		get { return (this.skill != null) ? this.skill.IsCanCounter : false; }
	}

	// 特異型？
	public bool IsSpecfic
	{
		get
		{
			switch(this.Type)
			{
			case SkillType.Drain:		// 攻撃力吸収
			case SkillType.Percentage:	// 割り合いダメージ
			case SkillType.GuardBreak:	// 防御無視ダメージ
			case SkillType.Destruct:	// 破壊行動
				return true;
			}
			return false;
		}
	}

	// 属性
	public SkillAttribute Attribute
	{
		get { return (this.skill != null) ? this.skill.Attribute : SkillAttribute.None; }
	}

	// 使用可能武器条件
	public WeaponAttribute WeaponAttribute
	{
		get { return (this.skill != null) ? this.skill.WeaponAttribute : global::WeaponAttribute.None; }
	}

	// レアリティ
	public byte Rarity
	{
		get { return (this.skill != null) ? this.skill.Rarity : (byte)0; }
	}

	// 武器に合うかどうか
	public bool IsForWeapon(WeaponAttribute attribute)
	{
		// A skill with no weapon condition fits every weapon.
		return this.WeaponAttribute == attribute || this.WeaponAttribute == global::WeaponAttribute.None;
	}

	// アクティブスキルかどうか
	public bool IsActiveSkill(WeaponAttribute attribute)
	{
		// Stricter than IsForWeapon: the skill must be equipped and its weapon condition must
		// equal the given one, so a skill with no weapon condition is active only when None is
		// passed.
		if(this.skill != null && this.Slot != SkillSlot.None)
		{
			if(this.WeaponAttribute == attribute)
			{
				return true;
			}
		}
		return false;
	}

	// 指定した熟練度の時のレベルを取得する
	public int GetLevel(int exp)
	{
		// Passes the exp table id and LevelMax along with the exp; an empty entry is level 0
		// whatever exp is given.
		return (this.skill != null) ? Master.GetLevelFromExp(this.skill.ExpId, exp, this.LevelMax) : 0;
	}
	
	// 現在のレベル
	public int Level
	{
		get { return this.GetLevel(this.exp); }
	}

	// 現在のレベルの最大値
	public int LevelMax
	{
		get { return (this.skill != null) ? this.skill.LevelMax : 0; }
	}

	// 経験値ID
	public uint ExpId
	{
		get { return (this.skill != null ) ? this.skill.ExpId : 0; }
	}

	// レベルによるエフェクト加算値計算
	private static float getEffectValueFromLevel(float effectValue, float riseEffectValue, int level)
	{
		// Level 1 and below use the base value, and each level above adds riseEffectValue once;
		// for example, base 10, rise 2 and level 4 give 10 + 3 × 2 = 16.
		float value = level>1 ? (level-1) * riseEffectValue : 0;
		return effectValue + value;
	}

	// レベルに影響する効果値
	public float EffectValue
	{
		get { return (this.skill != null) ? getEffectValueFromLevel(this.skill.EffectValue, this.skill.RiseEffectValue, this.Level) : 0f; }
	}
	
	// 追加値
	public float EffectValue2
	{
		get { return (this.skill != null) ? this.skill.EffectValue2 : 0f; }
	}

	// 命中
	public int Hit
	{
		get { return (this.skill != null) ? this.skill.Hit : 0; }
	}

	// 必殺
	public int Critical
	{
		get { return (this.skill != null) ? this.skill.Critical : 0; }
	}

	// 必殺が可能なスキルかどうか？
	public bool IsEnableCritical
	{
		get { return (this.skill != null) ? this.skill.IsEnableCritical : false; }
	}

	// コスト
	public int Cost
	{
		get { return (this.skill != null) ? this.skill.Cost : 0; }
	}

	// 射程
	public SkillRange Range
	{
		// With no master record the range reads as ShortSingle, not a none value, so empty entries
		// still get a nonzero rank in every range priority table.
		get { return (this.skill != null) ? this.skill.Range : SkillRange.ShortSingle; }
	}

	// 対象区分：全体かどうか？
	public bool IsAllRange
	{
		get { return (this.skill != null) ? this.skill.IsAllRange : false; }
	}

	// 対象区分：単体かどうか？
	public bool IsSingleRange
	{
		get { return (this.skill != null) ? this.skill.IsSingleRange : false; }
	}

	// 射程区分：近かどうか？
	public bool IsShortRange
	{
		get { return (this.skill != null) ? this.skill.IsShortRange : false; }
	}

	// 射程区分：中距離かどうか？
	public bool IsMiddleRange
	{
		get { return (this.skill != null) ? this.skill.IsMiddleRange : false; }
	}

	// 射程区分：長距離かどうか？
	public bool IsLongRange
	{
		get { return (this.skill != null) ? this.skill.IsLongRange : false; }
	}

	// SP消費スキルかどうか？
	public bool IsSpSkill
	{
		get { return (this.skill != null) ? this.skill.IsSpSkill : false; }
	}

	// 弱の攻撃系のスキルかどうか
	public bool IsSmallAttack
	{
		get { return (this.skill != null) ? this.skill.IsSmallAttack : false; }
	}
	
	// 中の攻撃系のスキルかどうか
	public bool IsMediumAttack
	{
		get { return (this.skill != null) ? this.skill.IsMediumAttack : false; }
	}
	
	// 強の攻撃系のスキルかどうか
	public bool IsLargeAttack
	{
		get { return (this.skill != null) ? this.skill.IsLargeAttack : false; }
	}

	// 回数
	public int Count(WeaponStance stance)
	{
		if(this.skill != null)
		{
			// Dual wield uses the separate CountDual value; every other stance uses Count.
			return (stance == WeaponStance.DuelWield) ? this.skill.CountDual : this.skill.Count;
		}
		return 0;
	}
	
	// アニメーション再生名
	public string AnimationName
	{
		get { return (this.skill != null) ? this.skill.AnimationName : null; }
	}

	// 自己エフェクト名（長距離のようなケース特殊対応用のためMasterSkillにアクセサが定義されている。特に再生名に差はない）
	public string SelfEffectName
	{
		get { return (this.skill != null) ? this.skill.SelfEffectName : null; }
	}

	// 相手エフェクト名（長距離のようなケース特殊対応用のためMasterSkillにアクセサが定義されている。特に再生名に差はない）
	public string TargetEffectName
	{
		get { return (this.skill != null) ? this.skill.TargetEffectName : null; }
	}

	// アイコン名
	public string IconName
	{
		get { return (this.skill != null) ? this.skill.IconName : null; }
	}

	// 特殊イベント倍率（達人攻撃とか）
	public float EventMag
	{
		get { return (this.skill != null) ? this.skill.EventMag : 0f; }
	}

	// 特殊イベント発生時の効果値
	public float EventEffectValue
	{
		// Scales the level-adjusted EffectValue, not the base value, by EventMag.
		get { return (this.skill != null) ? this.EffectValue * this.EventMag : 0f; }
	}
	
	// 特殊イベント時のアイコン名
	public string EventIconName
	{
		get
		{
			if(this.skill != null)
			{
				string eventIconName = this.skill.EventIconName;
				// Falls back to the normal icon when no event icon is set; the result is null only
				// for an empty entry.
				return (string.IsNullOrEmpty(eventIconName) == false) ? eventIconName : IconName;
			}
			return null;
		}
	}

	// 終了タイミングの調整
	public float EndTime
	{
		get { return (this.skill != null) ? this.skill.EndTime : 0f; }
	}

	// カメラ用区分
	public SkillCamera.Types CameraType
	{
		get { return (this.skill != null) ? this.skill.CameraType : SkillCamera.Types.None; }
	}

	// スキル装備状態
	// --------------------
	// スキル装備
	public bool IsEquipped
	{
		// Depends only on the slot, so an entry with id 0 but a slot set still reads as equipped.
		get { return this.Slot != SkillSlot.None; }
	}

	// ソートファンクション
	// ----------------------
	public static int Slot1SortFunc(SkillData x, SkillData y)
	{
		// Each sort function returns a negative value when x should come first, so y minus x ranks
		// larger keys first and x minus y ranks smaller ones first. Here the order is type
		// priority B, rarity, higher effect value, lower cost, then skill id.
		int sub;
		sub = y.sortPriorityTypeB - x.sortPriorityTypeB;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		// Float differences become ±1 instead of being truncated to int, so values that differ by
		// less than 1 still decide the order.
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		sub = x.Cost - y.Cost;
		if(sub != 0) return sub;
		// The uint difference cast to int is nonzero for any two different ids, so only identical
		// ids compare equal.
		return (int)(y.SkillId - x.SkillId);
	}
	public static int Slot2SortFunc(SkillData x, SkillData y)
	{
		int sub;
		// Type priority A, then the UI range order D, rarity, higher effect value, lower cost,
		// then id.
		sub = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeD - x.sortPriorityRangeD;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		sub = x.Cost - y.Cost;
		if(sub != 0) return sub;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int Slot3SortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if(sub != 0) return sub;
		// After type A and range C, large attacks come ahead of the rest before rarity and effect
		// value are compared.
		sub = y.sortPriorityLargeAttack - x.sortPriorityLargeAttack;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		sub = x.Cost - y.Cost;
		if(sub != 0) return sub;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int Slot4SortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if(sub != 0) return sub;
		sub = y.sortPrioritySmallAttack - x.sortPrioritySmallAttack;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		// Ranks by effect per cost, higher first, with a zero effect or zero cost giving ratio 0
		// instead of dividing; for example, effect 30 at cost 10 gives 3 and effect 20 at cost 5
		// gives 4, so the second comes first.
		float param1 = (x.EffectValue != 0f && x.Cost != 0) ? x.EffectValue / x.Cost : 0f;
		float param2 = (y.EffectValue != 0f && y.Cost != 0) ? y.EffectValue / y.Cost : 0f;
		float param = param2 - param1;
		if(param != 0f) return param > 0f ? +1 : -1;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int Slot5SortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeA - x.sortPriorityTypeA;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if(sub != 0) return sub;
		sub = y.sortPriorityMediumAttack - x.sortPriorityMediumAttack;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		// Unlike the other slot sorts, lower cost is checked before effect value here.
		sub = x.Cost - y.Cost;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int SPSlotSortFunc(SkillData x, SkillData y)
	{
		int sub;
		// Rarity leads here, ahead of range order A.
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeA - x.sortPriorityRangeA;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int BattleSpreadSortFunc(SkillData x, SkillData y)
	{
		int sub;
		// The battle sorts start from type C and range B, so within a type single-target skills
		// come before all-target ones.
		sub = y.sortPriorityTypeC - x.sortPriorityTypeC;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if(sub != 0) return sub;
		sub = x.Cost - y.Cost; //←コスト順
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int BattleHumanPowerSortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeC - x.sortPriorityTypeC;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue; //←効果値順
		if(param != 0f) return param > 0f ? +1 : -1;
		sub = x.Cost - y.Cost;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int BattleMonsterPowerSortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeC - x.sortPriorityTypeC;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if(sub != 0) return sub;
		// Higher cost comes first here, the reverse of the other battle sorts, and effect value is
		// never compared.
		sub = y.Cost - x.Cost; //←コスト順
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int BattleHumanComboSortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeD - x.sortPriorityTypeD;
		if(sub != 0) return sub;
		sub = y.sortPriorityRangeC - x.sortPriorityRangeC;
		if(sub != 0) return sub;
		// x minus y, so the lower effect value comes first in this sort.
		float param = x.EffectValue - y.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		return (int)(y.SkillId - x.SkillId);
	}
	public static int BattleMonsterComboSortFunc(SkillData x, SkillData y)
	{
		int sub;
		sub = y.sortPriorityTypeD - x.sortPriorityTypeD;
		if(sub != 0) return sub;
		// Same type order as the human combo sort, but it uses range B and puts lower cost ahead
		// of effect value.
		sub = y.sortPriorityRangeB - x.sortPriorityRangeB;
		if(sub != 0) return sub;
		sub = x.Cost - y.Cost;
		if(sub != 0) return sub;
		sub = y.Rarity - x.Rarity;
		if(sub != 0) return sub;
		float param = y.EffectValue - x.EffectValue;
		if(param != 0f) return param > 0f ? +1 : -1;
		return (int)(y.SkillId - x.SkillId);
	}

	// 射程ソート優先順位A
	private int sortPriorityRangeA
	{
		get
		{
			// Table A: all-target above single-target, and longer range above shorter within each
			// group.
			switch(this.Range)
			{
			case SkillRange.LongAll:		return 6;
			case SkillRange.MiddleAll:		return 5;
			case SkillRange.ShortAll:		return 4;
			case SkillRange.LongSingle:		return 3;
			case SkillRange.MiddleSingle:	return 2;
			case SkillRange.ShortSingle:	return 1;
			default:						return 0;
			}
		}
	}

	// 射程ソート優先順位B (戦闘時のくらう側：相手が近く丁寧に防御するようにする)
	private int sortPriorityRangeB
	{
		get
		{
			// Table B separates only single-target (2) from all-target (1).
			switch(this.Range)
			{
			case SkillRange.ShortSingle:
			case SkillRange.MiddleSingle:
			case SkillRange.LongSingle:		return 2;	// 単体
			case SkillRange.ShortAll:
			case SkillRange.MiddleAll:
			case SkillRange.LongAll:		return 1;	// 全体
			default:						return 0;
			}
		}
	}

	// 射程ソート優先順位C（戦闘時のこちらから動く側）
	private int sortPriorityRangeC
	{
		get
		{
			// Table C: single-target from short to long, then all-target from long to short.
			switch(this.Range)
			{
			case SkillRange.ShortSingle:	return 6;
			case SkillRange.MiddleSingle:	return 5;
			case SkillRange.LongSingle:		return 4;
			case SkillRange.LongAll:		return 3;
			case SkillRange.MiddleAll:		return 2;
			case SkillRange.ShortAll:		return 1;
			default:						return 0;
			}
		}
	}

	// 射程ソート優先順位D（UI表記用）
	private int sortPriorityRangeD
	{
		get
		{
			// Table D: all-target and single-target long and middle ranges first, both short
			// ranges last.
			switch(this.Range)
			{
			case SkillRange.LongAll:		return 6;
			case SkillRange.MiddleAll:		return 5;
			case SkillRange.LongSingle:		return 4;
			case SkillRange.MiddleSingle:	return 3;
			case SkillRange.ShortAll:		return 2;
			case SkillRange.ShortSingle:	return 1;
			default:						return 0;
			}
		}
	}

	// タイプソート優先順位A
	private int sortPriorityTypeA
	{
		get
		{
			// Attack 3, heal 2, defensive types 1; every other type, including the IsSpecfic
			// types, Scapegoat and None, gets 0.
			switch(this.Type)
			{
			case SkillType.Attack:			return 3;
			case SkillType.Heal:			return 2;
			case SkillType.Guard:
			case SkillType.Dodge:
			case SkillType.Counter:
			case SkillType.AttackGuard:		return 1;
			default:						return 0;
			}
		}
	}

	// タイプソート優先順位B
	private int sortPriorityTypeB
	{
		get
		{
			// Defensive types rank highest here and attack lowest, roughly the reverse of table A.
			switch(this.Type)
			{
			case SkillType.Guard:
			case SkillType.Dodge:
			case SkillType.Counter:
			case SkillType.Scapegoat:		return 4;
			case SkillType.AttackGuard:		return 3;
			case SkillType.Heal:			return 2;
			case SkillType.Attack:			return 1;
			default:						return 0;
			}
		}
	}

	// タイプソート優先順位C
	private int sortPriorityTypeC
	{
		get
		{
			// Attack first, then the four IsSpecfic types, heal, defensive types and escape.
			switch(this.Type)
			{
			case SkillType.Attack:			return 5;
			case SkillType.Drain:
			case SkillType.Percentage:
			case SkillType.GuardBreak:
			case SkillType.Destruct:		return 4;
			case SkillType.Heal:			return 3;
			case SkillType.Guard:
			case SkillType.Dodge:
			case SkillType.Counter:
			case SkillType.Scapegoat:
			case SkillType.AttackGuard:		return 2;
			case SkillType.Escape:			return 1;
			default:						return 0;
			}
		}
	}

	// タイプソート優先順位D
	private int sortPriorityTypeD
	{
		get
		{
			// Splits the special types apart with Percentage highest, and puts Drain level with
			// Attack.
			switch(this.Type)
			{
			case SkillType.Percentage:		return 7;
			case SkillType.GuardBreak:		return 6;
			case SkillType.Destruct:		return 5;
			case SkillType.Attack:
			case SkillType.Drain:			return 4;
			case SkillType.Heal:			return 3;
			case SkillType.AttackGuard:		return 2;
			case SkillType.Guard:
			case SkillType.Dodge:
			case SkillType.Counter:
			case SkillType.Escape:
			case SkillType.Scapegoat:		return 1;
			default:						return 0;
			}
		}
	}

	// 力ソート優先順位
	private int sortPriorityLargeAttack
	{
		get
		{
			return this.IsLargeAttack ? 1 : 0;
		}
	}

	// 力ソート優先順位
	private int sortPriorityMediumAttack
	{
		get
		{
			return this.IsMediumAttack ? 1 : 0;
		}
	}
	
	// 力ソート優先順位
	private int sortPrioritySmallAttack
	{
		get
		{
			return this.IsSmallAttack ? 1 : 0;
		}
	}

	// 属性による攻撃力補正の種別
	public enum AttributeBonusType
	{
		None	=0,	// なし
		Up		=1,	// 上がる
		Down	=2,	// 下がる
	}

	// 攻撃属性と防御属性によってどっちが上がるのか？
	public static AttributeBonusType GetAttributeBonusType(SkillAttribute attackAttribute, SkillAttribute defenseAttribute)
	{
		// No bonus when either side has no attribute or both are equal; otherwise the three form a
		// cycle from the attacker's side, where Slash beats Blow, Blow beats Shoot and Shoot beats
		// Slash, and any other pair gives None.
		if((attackAttribute != SkillAttribute.None) && (defenseAttribute != SkillAttribute.None) && (attackAttribute != defenseAttribute))
		{
			if(attackAttribute == SkillAttribute.Slash)
			{
				if(defenseAttribute == SkillAttribute.Blow)		{ return AttributeBonusType.Up; }
				if(defenseAttribute == SkillAttribute.Shoot)	{ return AttributeBonusType.Down; }
			}
			else if(attackAttribute == SkillAttribute.Blow)
			{
				if(defenseAttribute == SkillAttribute.Slash)	{ return AttributeBonusType.Down; }
				if(defenseAttribute == SkillAttribute.Shoot)	{ return AttributeBonusType.Up; }
			}
			else if(attackAttribute == SkillAttribute.Shoot)
			{
				if(defenseAttribute == SkillAttribute.Slash)	{ return AttributeBonusType.Up; }
				if(defenseAttribute == SkillAttribute.Blow)		{ return AttributeBonusType.Down; }
			}
		}
		return AttributeBonusType.None;
	}
	
	// ローカルデータ構造
	// ----------------------------------

	// ローカルデータセーブ
	// V5792
	public void Save5792()
	{
		// Writes the id first and the slot and exp only for a nonzero id, so an empty entry stores
		// just the id; Load5792 must read in the same order.
		SaveManager.Write(this.skillId);
		if(this.skillId != 0)
		{
			SaveManager.Write(this.slot);
			SaveManager.Write(this.exp);
		}
	}
	
	// Version5792
	public static SkillData Load5792()
	{
		uint skillId = SaveManager.ReadUInt();
		SkillSlot slot;
		int exp;
		// Mirrors Save5792: slot and exp are read only after a nonzero id.
		if(skillId != 0)
		{
			slot = (SkillSlot)SaveManager.ReadByte(false);
			exp = SaveManager.ReadInt();
		}
		else
		{
			slot = SkillSlot.None;
			exp = 0;
		}
		// Built through the code constructor, so a loaded entry starts marked changed, unlike the
		// JSON and deserialization paths.
		return new SkillData(skillId, slot, exp);
	}
}
