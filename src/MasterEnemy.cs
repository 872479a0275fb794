/*
 * Holds one enemy master row: name, attack type, combat stats, model and texture, size, weapon,
 * and up to five skill IDs plus a special skill. Rows come from string-valued JSON or from binary
 * deserialization, with absent keys defaulting to 0 or null, and GetObjectData writes them back
 * under the same keys. type and size are stored as raw strings and are converted to EnemyType and
 * AnimalData.ScaleSize by EnumUtility.Parse only when the Type or Size property is read.
 * GetSkillId maps a SkillSlot to the matching skill field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

/// <summary>
/// The deserialization constructor guards each GetValue with a catch for SerializationException, so
/// an entry absent from the stream resets only that one field to 0 or null.
/// </summary>
[Serializable]
public class MasterEnemy : ISerializable {
	// ID
	private uint id;
	// 敵の名前
	private string name;
	// 攻撃タイプ
	private string type;
	// 体力
	private uint hp;
	// SP
	private uint sp;
	// 素早さ
	private uint agility;
	// 体力
	private uint strength;
	// 精神力
	private uint spirit;
	// モデル名
	private string modelName;
	// テクスチャID
	private uint textureId;
	// テクスチャカラー
	private byte color;
	// サイズ
	private string size;
	// 装備武器
	private uint weaponId;
	// スキル1
	private uint skillId_1;
	// スキル2
	private uint skillId_2;
	// スキル3
	private uint skillId_3;
	// スキル4
	private uint skillId_4;
	// スキル5
	private uint skillId_5;
	// 必殺技スキル
	private uint spSkillId;
	// 最終更新日
	private string date;


	/// <summary>
	/// Builds the row from a JSON dictionary whose numbers are strings. Absent keys default to 0 or
	/// null. A present value that is not a string fails the (string) cast, and bad number text
	/// fails the parse.
	/// </summary>
	public MasterEnemy(Dictionary<string, object> json)
	{
		id = json.ContainsKey("id")  ? uint.Parse((string)json["id"]) : 0u ;	// ID
		name = json.ContainsKey("name")  ? (string)json["name"] : null ;	// 敵の名前
		// type is kept as text, so an unexpected value is not caught here. It reaches
		// EnumUtility.Parse only later, when Type is read.
		type = json.ContainsKey("type")  ? (string)json["type"] : null ;	// 攻撃タイプ
		// hp and sp are parsed as uint but exposed by Hp and Sp as int. In an unchecked context, a
		// stored value above 2147483647 comes out negative through those casts.
		hp = json.ContainsKey("hp")  ? uint.Parse((string)json["hp"]) : 0u ;	// 体力
		sp = json.ContainsKey("sp")  ? uint.Parse((string)json["sp"]) : 0u ;	// SP
		agility = json.ContainsKey("agility")  ? uint.Parse((string)json["agility"]) : 0u ;	// 素早さ
		strength = json.ContainsKey("strength")  ? uint.Parse((string)json["strength"]) : 0u ;	// 体力
		spirit = json.ContainsKey("spirit")  ? uint.Parse((string)json["spirit"]) : 0u ;	// 精神力
		modelName = json.ContainsKey("model_name")  ? (string)json["model_name"] : null ;	// モデル名
		textureId = json.ContainsKey("texture_id")  ? uint.Parse((string)json["texture_id"]) : 0u ;	// テクスチャID
		// color is a byte, so only "0" to "255" parse, and "256" throws OverflowException.
		color = json.ContainsKey("color")  ? byte.Parse((string)json["color"]) : (byte)0 ;	// テクスチャカラー
		// size is likewise kept as text and is converted to AnimalData.ScaleSize on each read of
		// Size.
		size = json.ContainsKey("size")  ? (string)json["size"] : null ;	// サイズ
		weaponId = json.ContainsKey("weapon_id")  ? uint.Parse((string)json["weapon_id"]) : 0u ;	// 装備武器
		// The five skill IDs and sp_skill_id are separate fields rather than an array. GetSkillId
		// is the single place that maps slots onto them, so adding a slot means adding a new
		// field, JSON key, serialization entry and switch case.
		skillId_1 = json.ContainsKey("skill_id_1")  ? uint.Parse((string)json["skill_id_1"]) : 0u ;	// スキル1
		skillId_2 = json.ContainsKey("skill_id_2")  ? uint.Parse((string)json["skill_id_2"]) : 0u ;	// スキル2
		skillId_3 = json.ContainsKey("skill_id_3")  ? uint.Parse((string)json["skill_id_3"]) : 0u ;	// スキル3
		skillId_4 = json.ContainsKey("skill_id_4")  ? uint.Parse((string)json["skill_id_4"]) : 0u ;	// スキル4
		skillId_5 = json.ContainsKey("skill_id_5")  ? uint.Parse((string)json["skill_id_5"]) : 0u ;	// スキル5
		spSkillId = json.ContainsKey("sp_skill_id")  ? uint.Parse((string)json["sp_skill_id"]) : 0u ;	// 必殺技スキル
		date = json.ContainsKey("date")  ? (string)json["date"] : null ;	// 最終更新日
	}

	// シリアライズ用に必要
    public MasterEnemy(SerializationInfo info, StreamingContext context) {
        // ID
		try { id = (uint)info.GetValue("id", typeof(uint)); }
		catch(SerializationException) { id = 0u; }
		// 敵の名前
		try { name = (string)info.GetValue("name", typeof(string)); }
		catch(SerializationException) { name = null; }
		// 攻撃タイプ
		try { type = (string)info.GetValue("type", typeof(string)); }
		catch(SerializationException) { type = null; }
		// 体力
		try { hp = (uint)info.GetValue("hp", typeof(uint)); }
		catch(SerializationException) { hp = 0u; }
		// SP
		try { sp = (uint)info.GetValue("sp", typeof(uint)); }
		catch(SerializationException) { sp = 0u; }
		// 素早さ
		try { agility = (uint)info.GetValue("agility", typeof(uint)); }
		catch(SerializationException) { agility = 0u; }
		// 体力
		try { strength = (uint)info.GetValue("strength", typeof(uint)); }
		catch(SerializationException) { strength = 0u; }
		// 精神力
		try { spirit = (uint)info.GetValue("spirit", typeof(uint)); }
		catch(SerializationException) { spirit = 0u; }
		// モデル名
		try { modelName = (string)info.GetValue("model_name", typeof(string)); }
		catch(SerializationException) { modelName = null; }
		// テクスチャID
		try { textureId = (uint)info.GetValue("texture_id", typeof(uint)); }
		catch(SerializationException) { textureId = 0u; }
		// テクスチャカラー
		try { color = (byte)info.GetValue("color", typeof(byte)); }
		catch(SerializationException) { color = 0; }
		// サイズ
		try { size = (string)info.GetValue("size", typeof(string)); }
		catch(SerializationException) { size = null; }
		// 装備武器
		try { weaponId = (uint)info.GetValue("weapon_id", typeof(uint)); }
		catch(SerializationException) { weaponId = 0u; }
		// スキル1
		try { skillId_1 = (uint)info.GetValue("skill_id_1", typeof(uint)); }
		catch(SerializationException) { skillId_1 = 0u; }
		// スキル2
		try { skillId_2 = (uint)info.GetValue("skill_id_2", typeof(uint)); }
		catch(SerializationException) { skillId_2 = 0u; }
		// スキル3
		try { skillId_3 = (uint)info.GetValue("skill_id_3", typeof(uint)); }
		catch(SerializationException) { skillId_3 = 0u; }
		// スキル4
		try { skillId_4 = (uint)info.GetValue("skill_id_4", typeof(uint)); }
		catch(SerializationException) { skillId_4 = 0u; }
		// スキル5
		try { skillId_5 = (uint)info.GetValue("skill_id_5", typeof(uint)); }
		catch(SerializationException) { skillId_5 = 0u; }
		// 必殺技スキル
		try { spSkillId = (uint)info.GetValue("sp_skill_id", typeof(uint)); }
		catch(SerializationException) { spSkillId = 0u; }
		// 最終更新日
		try { date = (string)info.GetValue("date", typeof(string)); }
		catch(SerializationException) { date = null; }
    }

	// 外部プロパティ
	// ID
	public uint Id { get {return id;} }
	// 敵の名前
	public string Name { get {return name;} }
	// 攻撃タイプ
	public EnemyType Type { get { return EnumUtility.Parse<EnemyType>(type); } }
	// 体力
	public int Hp { get { return (int)hp; } }
	// SP
	public int Sp { get { return (int)sp; } }
	// 素早さ
	public uint Agility { get {return agility;} }
	// 体力
	public uint Strength { get {return strength;} }
	// 精神力
	public uint Spirit { get {return spirit;} }
	// モデル名
	public string ModelName { get {return modelName;} }
	// テクスチャID
	public uint TextureId { get {return textureId;} }
	// テクスチャカラー
	public byte Color { get {return color;} }
	// サイズ
	public AnimalData.ScaleSize Size { get { return EnumUtility.Parse<AnimalData.ScaleSize>(size); } }
	// 装備武器
	public uint WeaponId { get {return weaponId;} }
	// スキル1
	public uint SkillId_1 { get {return skillId_1;} }
	// スキル2
	public uint SkillId_2 { get {return skillId_2;} }
	// スキル3
	public uint SkillId_3 { get {return skillId_3;} }
	// スキル4
	public uint SkillId_4 { get {return skillId_4;} }
	// スキル5
	public uint SkillId_5 { get {return skillId_5;} }
	// 必殺技スキル
	public uint SpSkillId { get {return spSkillId;} }
	// 最終更新日
	public string Date { get {return date;} }
    
	// シリアライズ時に呼ばれるメソッド
    public void GetObjectData(SerializationInfo info, StreamingContext context){
        // Writes type and size as their raw strings, not as the parsed enums, so a round trip
        // preserves exactly the text that came from JSON.
        info.AddValue("id", (object)id, typeof(uint));
		info.AddValue("name", (object)name, typeof(string));
		info.AddValue("type", (object)type, typeof(string));
		info.AddValue("hp", (object)hp, typeof(uint));
		info.AddValue("sp", (object)sp, typeof(uint));
		info.AddValue("agility", (object)agility, typeof(uint));
		info.AddValue("strength", (object)strength, typeof(uint));
		info.AddValue("spirit", (object)spirit, typeof(uint));
		info.AddValue("model_name", (object)modelName, typeof(string));
		info.AddValue("texture_id", (object)textureId, typeof(uint));
		// color is serialized with type byte and read back as byte by the reading constructor, so
		// its type must stay the same in both places.
		info.AddValue("color", (object)color, typeof(byte));
		info.AddValue("size", (object)size, typeof(string));
		info.AddValue("weapon_id", (object)weaponId, typeof(uint));
		info.AddValue("skill_id_1", (object)skillId_1, typeof(uint));
		info.AddValue("skill_id_2", (object)skillId_2, typeof(uint));
		info.AddValue("skill_id_3", (object)skillId_3, typeof(uint));
		info.AddValue("skill_id_4", (object)skillId_4, typeof(uint));
		info.AddValue("skill_id_5", (object)skillId_5, typeof(uint));
		info.AddValue("sp_skill_id", (object)spSkillId, typeof(uint));
		info.AddValue("date", (object)date, typeof(string));

	}
    /// <summary>
    /// idを指定してスキルゲット
    /// </summary>
    public uint GetSkillId(SkillSlot slot)
    {
        // Picks the field for the given slot. For example, SkillSlot.Skill_3 returns skillId_3 and
        // SkillSlot.SpSkill returns spSkillId.
        switch(slot)
        {
        case SkillSlot.Skill_1:
            return skillId_1;
        case SkillSlot.Skill_2:
            return skillId_2;
        case SkillSlot.Skill_3:
            return skillId_3;
        case SkillSlot.Skill_4:
            return skillId_4;
        case SkillSlot.Skill_5:
            return skillId_5;
        case SkillSlot.SpSkill:
            return spSkillId;
        // Any other SkillSlot value returns 0, the same value an unset skill field holds, so
        // callers see both cases as no skill.
        default:
            return 0;
        }
    }
}
