/*
 * Represents one owned weapon as a small value type. It holds the master-record id, experience and
 * equip flag, plus unsaved-change and delete flags that are not serialized. It can be built from
 * parameters, from a string-valued JSON dictionary, from .NET serialization or from the
 * SaveManager stream. It writes itself back through GetObjectData, JsonValue and Save5792, and
 * only the first two of these carry the delete flag. Every stat is read from the master record,
 * which is fetched on first use and cached in masterWeapon. Level comes from exp, and power and
 * defense grow linearly with level. WeaponAttributeExt maps an attack attribute to its skill
 * attribute, governing parameter and display name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// 武器属性の拡張メソッド
/// </summary>
static class WeaponAttributeExt
{
	/// <summary>
	/// スキル属性の取得
	/// </summary>
	public static SkillAttribute GetSkillAttribute(this WeaponAttribute self)
	{
		// None and any unlisted value map to SkillAttribute.None.
		switch(self) {
		case WeaponAttribute.Slash:	return SkillAttribute.Slash;
		case WeaponAttribute.Blow:	return SkillAttribute.Blow;
		case WeaponAttribute.Shoot:	return SkillAttribute.Shoot;
		default:					return SkillAttribute.None;
		}
	}

	/// <summary>
	/// パラメータコードの取得
	/// </summary>
	public static AnimalData.ParamCode GetParamCode(this WeaponAttribute self)
	{
		switch(self) {
		// default shares the Slash case, so None and unlisted values also yield Agility.
		default:
		case WeaponAttribute.Slash:	return AnimalData.ParamCode.Agility;
		case WeaponAttribute.Blow:	return AnimalData.ParamCode.Strength;
		case WeaponAttribute.Shoot:	return AnimalData.ParamCode.Spirit;
		}
	}

	/// <summary>
	/// 名前の取得
	/// </summary>
	public static string GetName(this WeaponAttribute self)
	{
		switch(self) {
		case WeaponAttribute.Slash:	return SystemText.WeaponSlash.GetText();
		case WeaponAttribute.Blow:	return SystemText.WeaponBlow.GetText();
		case WeaponAttribute.Shoot:	return SystemText.WeaponShoot.GetText();
		// Returns null for None, so callers displaying the name must handle it.
		default:					return null;
		}
	}

	/// <summary>
	/// Lists None first, followed by the three attack attributes.
	/// </summary>
	public static readonly WeaponAttribute[] Attributes = new WeaponAttribute[]{
		WeaponAttribute.None, WeaponAttribute.Slash, WeaponAttribute.Blow, WeaponAttribute.Shoot,
	};
}

/// <summary>
/// 武器データを扱うクラス
/// </summary>
[Serializable]
public struct WeaponData : ISerializable
{
	#region 定数
	// 初期武器のID（キャラ作成時に貸し出すやつの闘技種別ごとのID番号です）
	public const uint DefaultSlash = 101;
	public const uint DefaultBlow = 301;
	public const uint DefaultShoot = 501;
	#endregion

	#region ローカル変数
	/// <summary>
	/// Set by the parameter constructor, AddExp, SetEquipped, SetDeleteMark and RetrySaveMark, and
	/// cleared by ClearChanged. The JSON and serialization constructors start it false.
	/// </summary>
	[NonSerialized] private bool changed;		// false:変更なし true:未保存の変更あり
	private uint weaponId;						// マスターデータのIdNo
	private int exp;							// 経験値
	private byte equipFlag;						// 0:装備していない 1:装備中
	/// <summary>
	/// Not persisted. It is set only through DefaultMark, and Clone does not copy it.
	/// </summary>
	[NonSerialized] private bool defaultMark;
	/// <summary>
	/// Persisted only as the optional delete_flag in the JSON and ISerializable forms, not in
	/// Save5792.
	/// </summary>
	[NonSerialized] private bool isDelete;		// false:存在する true:デリートされてる
	#endregion

	#region 生成
	/// <summary>
	/// Filled on first access by the weapon getter. Because this is a struct, the cached value
	/// lives only in the copy that performed the lookup.
	/// </summary>
	[NonSerialized] private MasterWeapon masterWeapon;
	/// <summary>
	/// Starts with changed = true, so new instances, clones and None all count as unsaved.
	/// </summary>
	public WeaponData(uint weaponId, int exp = 0, byte equipFlag = 0)
	{
		this.weaponId  = weaponId;
		this.exp = exp;
		this.equipFlag = equipFlag;
		this.changed = true;
		this.isDelete = false;
		this.masterWeapon = null;
		this.defaultMark = false;
	}
	/// <summary>
	/// Every value is expected as a string and parsed. A missing weapon_id, exp or equip_flag key
	/// throws, while delete_flag is optional and any nonzero value marks the weapon deleted.
	/// </summary>
	public WeaponData(Dictionary<string, object> json)
	{
		this.weaponId  = uint.Parse((string)json["weapon_id"]);
		this.exp = int.Parse((string)json["exp"]);
		this.equipFlag = byte.Parse((string)json["equip_flag"]);
		this.changed   = false;
		this.isDelete = false;
		if(json.ContainsKey("delete_flag")) {
			int val = int.Parse((string)json["delete_flag"]);
			if(val != 0)
				this.isDelete = true;
		}
		this.masterWeapon = null;
		this.defaultMark = false;
	}
	/// <summary>
	/// A stream without delete_flag raises SerializationException, which is caught so isDelete
	/// stays false.
	/// </summary>
	public WeaponData(SerializationInfo info, StreamingContext context)
	{
		this.weaponId  = info.GetUInt32("weapon_id");
		this.exp = info.GetInt32("exp");
		this.equipFlag = (byte)info.GetValue("equip_flag", typeof(byte));
		this.changed   = false;
		this.isDelete = false;
		try {
			int val = info.GetInt32("delete_flag");
			if(val != 0)
				this.isDelete = true;
		}
		catch(SerializationException) {
			// 互換性エラーなのでキャッチしておく
		}
		this.masterWeapon = null;
		this.defaultMark = false;
	}
	/// <summary>
	/// 有効な状態か調べる
	/// </summary>
	public bool IsExist {
		// Id 0 is the empty weapon; every master-backed getter returns a zero or null default for
		// it.
		get { return weaponId != 0; }
	}
	/// <summary>
	/// 無効な状態を取得する
	/// </summary>
	public static WeaponData None {
		get { return new WeaponData(0); }
	}
	/// <summary>
	/// 変更フラグを調べる
	/// </summary>
	public bool IsChanged {
		get { return changed; }
	}
	/// <summary>
	/// 変更フラグを強制クリアする
	/// </summary>
	public void ClearChanged()
	{
		changed = false;
	}
	/// <summary>
	/// 保存時に失敗したとき、一度だけセーブ許可を与えます
	/// </summary>
	public void RetrySaveMark()
	{
		// Sets the flag again so the next save pass picks the weapon up.
		changed = true;
	}
	/// <summary>
	/// 威力の取得
	/// </summary>
	public static int GetPower(WeaponData weapon, EnchantData enchant, bool isEvent)
	{
		// Takes the event-scaled or level-based power and adds the enchant bonus for the weapon's
		// stance. A stance of None adds nothing. The result is clamped at 0: power 10 with a -15
		// bonus gives 0.
		if(weapon.IsExist) {
			int power = isEvent ? weapon.EventPower : weapon.Power;
			if(enchant != null) {
				switch(weapon.Stance) {
				case WeaponStance.OneHand:	power += (int)enchant.GetEffectValue(ItemType.SpecializeOneHand);	break;
				case WeaponStance.TwoHand:	power += (int)enchant.GetEffectValue(ItemType.SpecializeTwoHand);	break;
				case WeaponStance.DuelWield:power += (int)enchant.GetEffectValue(ItemType.SpecializeDuelWield);break;
				}
			}
			if(power < 0)
				power = 0;
			return power;
		}
		return 0;
	}
	/// <summary>
	/// 防御力の取得
	/// </summary>
	public static int GetDefense(WeaponData weapon, EnchantData enchant, bool isEvent)
	{
		// Unlike GetPower, the sum is not clamped, so a negative enchant value can make it
		// negative.
		if(weapon.IsExist) {
			int defense = isEvent ? weapon.EventDefense : weapon.Defense;
			if(enchant != null) {
				defense += (int)enchant.GetEffectValue(ItemType.Defense);
			}
			return defense;
		}
		return 0;
	}
	#endregion

	#region 状態取得
	public uint WeaponId {
		get { return weaponId; }
	}
	public int Exp {
		get { return exp; }
	}
	public byte EquipFlag {
		get { return equipFlag; }
	}
	public bool DefaultMark {
		get { return defaultMark; }
		set { defaultMark = value; }
	}
	/// <summary>
	/// 削除されているか調べる
	/// </summary>
	public bool IsDelete {
		get { return isDelete; }
	}
	#endregion

	#region 管理処理
	/// <summary>
	/// デリートマークを付け、以後Hashから除外されます
	/// </summary>
	public void SetDeleteMark()
	{
		// Also sets changed so the deletion is included in the next save.
		this.isDelete = true;
		this.changed = true;
	}
	/// <summary>
	/// データ複製
	/// </summary>
	public static WeaponData Clone(WeaponData weapon)
	{
		// Copies only id, exp and equip flag. The copy drops the delete mark, DefaultMark and the
		// cached master record, and starts marked changed.
		if(weapon.IsExist)
			return new WeaponData(weapon.weaponId, weapon.exp, weapon.equipFlag);
		else
			return WeaponData.None;
	}
	/// <summary>
	/// シリアライズ
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// delete_flag is written only when set, which matches the optional read in the
		// serialization constructor.
		info.AddValue("weapon_id",  weaponId,  typeof(uint));
		info.AddValue("exp",        exp,        typeof(int));
		info.AddValue("equip_flag", equipFlag, typeof(byte));
		if(isDelete) {
			int val = 1;
			info.AddValue("delete_flag", val, typeof(int));
		}
	}
	/// <summary>
	/// JSON文字列取得用
	/// </summary>
	public Dictionary<string, object> JsonValue { get {
		// Mirrors the JSON constructor: every value is a string, and delete_flag appears only as
		// "1" when deleted.
		Dictionary<string, object> value = new Dictionary<string, object>();
		value.Add("weapon_id", weaponId.ToString());
		value.Add("exp", exp.ToString());
		value.Add("equip_flag", equipFlag.ToString());
		if(isDelete)
			value.Add("delete_flag", "1");
		return value;
	}}
	#endregion
	//-----------------------------------------------------------------------
	#region 武器マスターデータ
	
	/// <summary>
	/// マスター武器情報を取得します
	/// </summary>
	private MasterWeapon weapon { get {
		// Id 0 returns null without a lookup. A null result from Master is not cached, so the
		// lookup repeats on the next access.
		if(weaponId != 0) {
			if(masterWeapon == null) {
				masterWeapon = Master.GetWeaponRecord(weaponId);
			}
			return masterWeapon;
		}
		return null;
	}}

	/// <summary>
	/// 名前取得します
	/// </summary>
	public string Name { get {
		return weapon != null ? weapon.Name : null;
	}}
	/// <summary>
	/// 装備状態を取得します
	/// </summary>
	public WeaponStance Stance { get {
		return weapon != null ? weapon.Stance : WeaponStance.None;
	}}
	/// <summary>
	/// 属性を取得します
	/// </summary>
	public WeaponAttribute Attribute { get {
		return weapon != null ? weapon.Attribute : WeaponAttribute.None;
	}}
	/// <summary>
	/// 属性スキル種別を取得する
	/// </summary>
	public SkillAttribute SkillAttribute { get {
		return weapon != null ? weapon.SkillAttribute : SkillAttribute.None;
	}}
	/// <summary>
	/// 希少度を取得します
	/// </summary>
	public int Rarity { get {
		return weapon != null ? weapon.Rarity : 0;
	}}

	#region ここから レア度取得
	/// <summary>
	/// ノーマルか調べる
	/// </summary>
	public bool IsRarityNormal { get {
		return weapon != null ? weapon.IsRarityNormal : false;
	}}
	/// <summary>
	/// ノーマル+か調べる
	/// </summary>
	public bool IsRarityNormalPlus { get {
		return weapon != null ? weapon.IsRarityNormalPlus : false;
	}}
	/// <summary>
	/// レアか調べる
	/// </summary>
	public bool IsRarityRare { get {
		return weapon != null ? weapon.IsRarityRare : false;
	}}
	/// <summary>
	/// レア+か調べる
	/// </summary>
	public bool IsRarityRarePlus { get {
		return weapon != null ? weapon.IsRarityRarePlus : false;
	}}
	/// <summary>
	/// レジェンドか調べる
	/// </summary>
	public bool IsRarityLegend { get {
		return weapon != null ? weapon.IsRarityLegend : false;
	}}
	/// <summary>
	/// レジェンド+か調べる
	/// </summary>
	public bool IsRarityLegendPlus { get {
		return weapon != null ? weapon.IsRarityLegendPlus : false;
	}}
	#endregion

	/// <summary>
	/// 現在のレベルを取得します
	/// </summary>
	public int GetLevel(int exp)
	{
		// Passes this weapon's experience table and LevelMax to the master lookup; with no master
		// record it returns 0.
		return weapon != null ? Master.GetLevelFromExp(weapon.ExpId, exp, LevelMax) : 0;
	}
	/// <summary>
	/// 現在のレベルを取得します
	/// </summary>
	public int Level { get {
		return GetLevel(exp);
	}}
	/// <summary>
	/// 武器最大レベルを取得します
	/// </summary>
	public int LevelMax { get {
		return weapon != null ? weapon.LevelMax : 0;
	}}
	/// <summary>
	/// 経験値IDを取得します
	/// </summary>
	public uint ExpId { get {
		return weapon != null ? weapon.ExpId : 0;
	}}
	private static int getPowerFromLevel(int power, int risePower, int level)
	{
		// Levels of 1 or less add nothing. For example, base 20, rise 3 and level 5 give 20 + 4 ×
		// 3 = 32.
		int add = level > 1 ? (level - 1) * risePower : 0;
		return power + add;
	}
	/// <summary>
	/// 指定レベル時の攻撃力を取得します
	/// </summary>
	public int GetPowerFromLevel(int level)
	{
		return weapon != null ? getPowerFromLevel(weapon.Power, weapon.RisePower, level) : 0;
	}
	/// <summary>
	/// 攻撃力の取得
	/// </summary>
	public int Power { get {
		return GetPowerFromLevel(Level);
	}}
	/// <summary>
	/// 指定レベル時の防御力を取得します
	/// </summary>
	public int GetDefenseFromLevel(int level)
	{
		return weapon != null ? getPowerFromLevel(weapon.Defense, weapon.RiseDefense, level) : 0;
	}
	/// <summary>
	/// 防御力の取得
	/// </summary>
	public int Defense { get {
		return GetDefenseFromLevel(Level);
	}}
	/// <summary>
	/// CPを取得します
	/// </summary>
	public int Cp { get {
		return weapon != null ? weapon.Cp : 0;
	}}
	/// <summary>
	/// 命中率を取得します
	/// </summary>
	public int Hit { get {
		return weapon != null ? weapon.Hit : 0;
	}}
	/// <summary>
	/// 回避率を取得します
	/// </summary>
	public int Dodge { get {
		return weapon != null ? weapon.Dodge : 0;
	}}
	/// <summary>
	/// クリティカル率を取得します
	/// </summary>
	public int Critical { get {
		return weapon != null ? weapon.Critical : 0;
	}}
	/// <summary>
	/// 右手モデル名を取得します
	/// </summary>
	public string RightModelName { get {
		return weapon != null ? weapon.RightModelName : null;
	}}
	/// <summary>
	/// 左手モデル名を取得します
	/// </summary>
	public string LeftModelName { get {
		return weapon != null ? weapon.LeftModelName : null;
	}}
	/// <summary>
	/// アイコンスプライト名を取得します
	/// </summary>
	public string IconName { get {
		return weapon != null ? weapon.IconName : null;
	}}
	/// <summary>
	/// 説明文を取得します
	/// </summary>
	public string Description { get {
		return weapon != null ? weapon.Description : null;
	}}
	/// <summary>
	/// カスタムイベントデータ乗算値を取得します
	/// </summary>
	public float EventMag { get {
		return weapon != null ? weapon.EventMag : 0f;
	}}
	/// <summary>
	/// 移動と攻撃用の攻撃力取得
	/// </summary>
	public int EventPower { get {
		if(weapon != null) {
			// Truncates after scaling, so Power 32 with EventMag 1.5 gives 48. Unlike EventDefense
			// there is no fallback, so an EventMag of 0 gives 0.
			return (int)(Power * EventMag);
		}
		return 0;
	}}
	/// <summary>
	/// 移動と攻撃用の防御力取得
	/// </summary>
	public int EventDefense { get {
		if(weapon != null) {
			float mag = EventMag;
			// A magnitude of 0 or less keeps the plain level-based defense instead of zeroing it.
			return (mag > 0) ? (int)(Defense * mag) : Defense;
		}
		return 0;
	}}
	/// <summary>
	/// 右手モデル差し替え名
	/// </summary>
	public string EventRightModelName { get {
		if(weapon != null) {
			string name = weapon.EventRightModelName;
			// An empty event model name falls back to the normal model name.
			return !string.IsNullOrEmpty(name) ? name : RightModelName;
		}
		return null;
	}}
	/// <summary>
	/// 左手モデル差し替え名
	/// </summary>
	public string EventLeftModelName { get {
		if(weapon != null) {
			string name = weapon.EventLeftModelName;
			return !string.IsNullOrEmpty(name) ? name : LeftModelName;
		}
		return null;
	}}
	/// <summary>
	/// 変換に必要なポイントを取得します
	/// </summary>
	public uint Point { get {
		return weapon != null ? weapon.Point : 0;
	}}
	/// <summary>
	/// 変換可能か調べます
	/// </summary>
	public bool IsCanRecycle { get {
		return weapon != null ? weapon.IsCanRecycle : false;
	}}
	/// <summary>
	/// 経験値を取り込みます
	/// </summary>
	public bool AddExp(int value)
	{
		// Ignores non-positive gains and weapons already at max. The gain is added in full, so exp
		// can pass the max threshold. Returns true only when this gain brought the weapon to max.
		if(value > 0 && !IsLevelMax) {
			exp += value;
			changed = true;
			return IsLevelMax;
		}
		return false;
	}
	/// <summary>
	/// 現在のレベルのより経験値(レベル-1以下のレベルによって変動します)
	/// </summary>
	public int ExpNow { get {
		if(weapon != null) {
			// Subtracts the master value for the current level from total exp.
			return exp - Master.GetExpFromLevel(weapon.ExpId, Level);
		}
		return 0;
	}}
	/// <summary>
	/// 次のレベルまでに必要な経験値(このレベルでストップする場合は0)
	/// </summary>
	public int ExpNext { get {
		if(weapon != null) {
			// Reads NextExp from the record for the current level, and gives 0 when no record
			// exists.
			MasterExp master = Master.GetExpRecord(weapon.ExpId, Level);
			if(master != null) {
				return master.NextExp;
			}
		}
		return 0;
	}}
	/// <summary>
	/// 最大経験値の最大値
	/// </summary>
	public int ExpMax { get {
		if(weapon != null) {
			int all = 0;
			// Sums NextExp over levels 1 through LevelMax; a missing record adds nothing.
			for(int i=1; i<=LevelMax; i++) {
				MasterExp master = Master.GetExpRecord(weapon.ExpId, i);
				if(master != null) {
					all += master.NextExp;
				}
			}
			return all;
		}
		return 0;
	}}
	/// <summary>
	/// レベルMAXか調べます
	/// </summary>
	public bool IsLevelMax { get {
		// With no master record both sides are 0, so an empty weapon counts as maxed and AddExp
		// ignores it.
		return Level >= LevelMax;
	}}
	/// <summary>
	/// 装備中か調べます
	/// </summary>
	public bool IsEquipped { get {
		return equipFlag != 0;
	}}
	/// <summary>
	/// 装備するフラグをセットします
	/// </summary>
	public void SetEquipped(bool isEquipped)
	{
		// Marks the weapon changed only when the flag actually flips.
		byte add = equipFlag;
		equipFlag = isEquipped ? (byte)1 : (byte)0;
		if(add != equipFlag) {
			changed = true;
		}
	}
	#endregion
	//-----------------------------------------------------------------------
	#region アイテムセーブ＆ロード
        /// <summary>
        /// セーブ処理
        /// </summary>
        public void Save5792()
        {
            // 保存対象の変数設定
            SaveManager.Write(weaponId);
            // With the write above, fields go out in the order id, exp, equip flag. Load5792 reads
            // them back in exactly that order. Neither the delete mark nor DefaultMark is written.
            SaveManager.Write(exp);
            SaveManager.Write(equipFlag);
        }

        /// <summary>
        /// ロード処理
        /// </summary>
        public static WeaponData Load5792()
        {
            // Reads in the same order Save5792 writes. The parameter constructor is used, so a
            // loaded weapon starts marked changed.
            uint weaponId   = SaveManager.ReadUInt();
            int exp         = SaveManager.ReadInt();
            byte equipFlag  = SaveManager.ReadByte(false);

            return new WeaponData(weaponId, exp, equipFlag);
        }
	#endregion
}
