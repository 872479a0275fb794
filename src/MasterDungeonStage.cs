/*
 * Holds one dungeon stage's master-data row: which dungeon and stage it is, what follows it, how
 * encounters with enemies, treasure and traps are spaced and capped, the boss group, the clear
 * reward and the timing. A row is built either from a parsed JSON dictionary whose values are
 * strings, or by binary deserialization. GetObjectData writes the same snake_case keys that the
 * deserialization constructor reads, so the two must be kept in step. Every field is then
 * read-only through getters, and a key absent from either source leaves its field at 0, 0f or null
 * rather than failing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

/// <summary>
/// Implements ISerializable, so the formatter calls GetObjectData to write and the
/// (SerializationInfo, StreamingContext) constructor to read. The reading constructor wraps each
/// field in its own try/catch, because SerializationInfo.GetValue throws SerializationException
/// when a name is absent. One absent entry then resets only that field to its default. For example,
/// a stream without exit_rate loads with ExitRate 0 and every other field intact.
/// </summary>
[Serializable]
public class MasterDungeonStage : ISerializable {
	// ダンジョンid
	private uint dungeonId;
	// ステージid
	private uint stageId;
	// 次のステージID
	private uint nextStageId;
	// 次のステージ抽選ID
	private uint nextStageLotteryId;
	// ステージ名
	private string name;
	// ステージ進行パターン(0:時間勝負 1:フィールド移動式)
	private uint step;
	// 空のマスが続く回数(歩数)
	private ushort blankWait;
	// 敵遭遇抽選テーブルID
	private uint enemyLotteryId;
	// 敵遭遇間隔歩数
	private ushort enemyWait;
	// 敵遭遇回数上限
	private uint enemyLimit;
	// 宝箱の抽選ID
	private uint rewardLotteryId;
	// 宝箱遭遇間隔歩数
	private ushort rewardWait;
	// 宝箱遭遇の抽選回数上限値
	private uint rewardLimit;
	// 宝箱演出ID
	private uint rewardEffectId;
	// 罠の抽選ID
	private uint trapLotteryId;
	// 罠遭遇間隔歩数
	private ushort trapWait;
	// 罠の抽選回数上限値
	private uint trapLimit;
	// ボス
	private uint bossGroupId;
	// この部屋をクリアしたときのダンジョン自動再生ポイント
	private uint clearPoint;
	// 部屋攻略時間
	private float elapsedTime;
	// 出口周りのランダム配置率
	private int exitRate;
	// 最終更新日
	private string date;


	/// <summary>
	/// Builds the row from a JSON object in which numbers arrive as strings. Each key is optional,
	/// and absent keys give 0 or null. A present key must hold a string, because each value is cast
	/// with (string) before parsing. The integer parses then throw FormatException on non-numeric
	/// text and OverflowException on values outside the target type.
	/// </summary>
	public MasterDungeonStage(Dictionary<string, object> json)
	{
		dungeonId = json.ContainsKey("dungeon_id")  ? uint.Parse((string)json["dungeon_id"]) : 0u ;	// ダンジョンid
		stageId = json.ContainsKey("stage_id")  ? uint.Parse((string)json["stage_id"]) : 0u ;	// ステージid
		nextStageId = json.ContainsKey("next_stage_id")  ? uint.Parse((string)json["next_stage_id"]) : 0u ;	// 次のステージID
		nextStageLotteryId = json.ContainsKey("next_stage_lottery_id")  ? uint.Parse((string)json["next_stage_lottery_id"]) : 0u ;	// 次のステージ抽選ID
		// Strings are taken as they are, without parsing. A present key whose value is JSON null
		// leaves name null, just like an absent key.
		name = json.ContainsKey("name")  ? (string)json["name"] : null ;	// ステージ名
		step = json.ContainsKey("step")  ? uint.Parse((string)json["step"]) : 0u ;	// ステージ進行パターン(0:時間勝負 1:フィールド移動式)
		// blank_wait, enemy_wait, reward_wait and trap_wait are parsed as ushort, so they accept 0
		// to 65535. For instance, "70000" throws OverflowException instead of being clamped, while
		// the matching *_limit fields are uint.
		blankWait = json.ContainsKey("blank_wait")  ? ushort.Parse((string)json["blank_wait"]) : (ushort)0 ;	// 空のマスが続く回数(歩数)
		enemyLotteryId = json.ContainsKey("enemy_lottery_id")  ? uint.Parse((string)json["enemy_lottery_id"]) : 0u ;	// 敵遭遇抽選テーブルID
		enemyWait = json.ContainsKey("enemy_wait")  ? ushort.Parse((string)json["enemy_wait"]) : (ushort)0 ;	// 敵遭遇間隔歩数
		enemyLimit = json.ContainsKey("enemy_limit")  ? uint.Parse((string)json["enemy_limit"]) : 0u ;	// 敵遭遇回数上限
		rewardLotteryId = json.ContainsKey("reward_lottery_id")  ? uint.Parse((string)json["reward_lottery_id"]) : 0u ;	// 宝箱の抽選ID
		rewardWait = json.ContainsKey("reward_wait")  ? ushort.Parse((string)json["reward_wait"]) : (ushort)0 ;	// 宝箱遭遇間隔歩数
		rewardLimit = json.ContainsKey("reward_limit")  ? uint.Parse((string)json["reward_limit"]) : 0u ;	// 宝箱遭遇の抽選回数上限値
		rewardEffectId = json.ContainsKey("reward_effect_id")  ? uint.Parse((string)json["reward_effect_id"]) : 0u ;	// 宝箱演出ID
		trapLotteryId = json.ContainsKey("trap_lottery_id")  ? uint.Parse((string)json["trap_lottery_id"]) : 0u ;	// 罠の抽選ID
		trapWait = json.ContainsKey("trap_wait")  ? ushort.Parse((string)json["trap_wait"]) : (ushort)0 ;	// 罠遭遇間隔歩数
		trapLimit = json.ContainsKey("trap_limit")  ? uint.Parse((string)json["trap_limit"]) : 0u ;	// 罠の抽選回数上限値
		bossGroupId = json.ContainsKey("boss_group_id")  ? uint.Parse((string)json["boss_group_id"]) : 0u ;	// ボス
		clearPoint = json.ContainsKey("clear_point")  ? uint.Parse((string)json["clear_point"]) : 0u ;	// この部屋をクリアしたときのダンジョン自動再生ポイント
		// float.Parse uses the invariant culture, so a value like "1.5" reads the same on every
		// device locale.
		elapsedTime = json.ContainsKey("elapsed_time")  ? float.Parse((string)json["elapsed_time"], System.Globalization.CultureInfo.InvariantCulture) : 0f ;	// 部屋攻略時間
		// exit_rate is the only signed field here, so int.Parse accepts a leading minus sign: "-5"
		// becomes -5. The same "-5" in any uint field throws OverflowException.
		exitRate = json.ContainsKey("exit_rate")  ? int.Parse((string)json["exit_rate"]) : 0 ;	// 出口周りのランダム配置率
		// date stays as raw text, and no date parsing happens, so its format is whatever the
		// source sent.
		date = json.ContainsKey("date")  ? (string)json["date"] : null ;	// 最終更新日
	}

	// シリアライズ用に必要
    public MasterDungeonStage(SerializationInfo info, StreamingContext context) {
        // ダンジョンid
		try { dungeonId = (uint)info.GetValue("dungeon_id", typeof(uint)); }
		catch(SerializationException) { dungeonId = 0u; }
		// ステージid
		try { stageId = (uint)info.GetValue("stage_id", typeof(uint)); }
		catch(SerializationException) { stageId = 0u; }
		// 次のステージID
		try { nextStageId = (uint)info.GetValue("next_stage_id", typeof(uint)); }
		catch(SerializationException) { nextStageId = 0u; }
		// 次のステージ抽選ID
		try { nextStageLotteryId = (uint)info.GetValue("next_stage_lottery_id", typeof(uint)); }
		catch(SerializationException) { nextStageLotteryId = 0u; }
		// ステージ名
		try { name = (string)info.GetValue("name", typeof(string)); }
		catch(SerializationException) { name = null; }
		// ステージ進行パターン(0:時間勝負 1:フィールド移動式)
		try { step = (uint)info.GetValue("step", typeof(uint)); }
		catch(SerializationException) { step = 0u; }
		// 空のマスが続く回数(歩数)
		try { blankWait = (ushort)info.GetValue("blank_wait", typeof(ushort)); }
		catch(SerializationException) { blankWait = 0; }
		// 敵遭遇抽選テーブルID
		try { enemyLotteryId = (uint)info.GetValue("enemy_lottery_id", typeof(uint)); }
		catch(SerializationException) { enemyLotteryId = 0u; }
		// 敵遭遇間隔歩数
		try { enemyWait = (ushort)info.GetValue("enemy_wait", typeof(ushort)); }
		catch(SerializationException) { enemyWait = 0; }
		// 敵遭遇回数上限
		try { enemyLimit = (uint)info.GetValue("enemy_limit", typeof(uint)); }
		catch(SerializationException) { enemyLimit = 0u; }
		// 宝箱の抽選ID
		try { rewardLotteryId = (uint)info.GetValue("reward_lottery_id", typeof(uint)); }
		catch(SerializationException) { rewardLotteryId = 0u; }
		// 宝箱遭遇間隔歩数
		try { rewardWait = (ushort)info.GetValue("reward_wait", typeof(ushort)); }
		catch(SerializationException) { rewardWait = 0; }
		// 宝箱遭遇の抽選回数上限値
		try { rewardLimit = (uint)info.GetValue("reward_limit", typeof(uint)); }
		catch(SerializationException) { rewardLimit = 0u; }
		// 宝箱演出ID
		try { rewardEffectId = (uint)info.GetValue("reward_effect_id", typeof(uint)); }
		catch(SerializationException) { rewardEffectId = 0u; }
		// 罠の抽選ID
		try { trapLotteryId = (uint)info.GetValue("trap_lottery_id", typeof(uint)); }
		catch(SerializationException) { trapLotteryId = 0u; }
		// 罠遭遇間隔歩数
		try { trapWait = (ushort)info.GetValue("trap_wait", typeof(ushort)); }
		catch(SerializationException) { trapWait = 0; }
		// 罠の抽選回数上限値
		try { trapLimit = (uint)info.GetValue("trap_limit", typeof(uint)); }
		catch(SerializationException) { trapLimit = 0u; }
		// ボス
		try { bossGroupId = (uint)info.GetValue("boss_group_id", typeof(uint)); }
		catch(SerializationException) { bossGroupId = 0u; }
		// この部屋をクリアしたときのダンジョン自動再生ポイント
		try { clearPoint = (uint)info.GetValue("clear_point", typeof(uint)); }
		catch(SerializationException) { clearPoint = 0u; }
		// 部屋攻略時間
		try { elapsedTime = (float)info.GetValue("elapsed_time", typeof(float)); }
		catch(SerializationException) { elapsedTime = 0f; }
		// 出口周りのランダム配置率
		try { exitRate = (int)info.GetValue("exit_rate", typeof(int)); }
		catch(SerializationException) { exitRate = 0; }
		// 最終更新日
		try { date = (string)info.GetValue("date", typeof(string)); }
		catch(SerializationException) { date = null; }
    }

	// 外部プロパティ
	// ダンジョンid
	public uint DungeonId { get {return dungeonId;} }
	// ステージid
	public uint StageId { get {return stageId;} }
	// 次のステージID
	public uint NextStageId { get {return nextStageId;} }
	// 次のステージ抽選ID
	public uint NextStageLotteryId { get {return nextStageLotteryId;} }
	// ステージ名
	public string Name { get {return name;} }
	// ステージ進行パターン(0:時間勝負 1:フィールド移動式)
	public uint Step { get {return step;} }
	// 空のマスが続く回数(歩数)
	public ushort BlankWait { get {return blankWait;} }
	// 敵遭遇抽選テーブルID
	public uint EnemyLotteryId { get {return enemyLotteryId;} }
	// 敵遭遇間隔歩数
	public ushort EnemyWait { get {return enemyWait;} }
	// 敵遭遇回数上限
	public uint EnemyLimit { get {return enemyLimit;} }
	// 宝箱の抽選ID
	public uint RewardLotteryId { get {return rewardLotteryId;} }
	// 宝箱遭遇間隔歩数
	public ushort RewardWait { get {return rewardWait;} }
	// 宝箱遭遇の抽選回数上限値
	public uint RewardLimit { get {return rewardLimit;} }
	// 宝箱演出
	public uint RewardEffectId { get {return rewardEffectId;} }
	/// <summary>
	/// Not backed by a field and not serialized. Each read looks up the name through
	/// Master.GetEffectName using the stored rewardEffectId, so the result depends on what Master
	/// holds at call time.
	/// </summary>
	public string RewardEffectName { get {return Master.GetEffectName(rewardEffectId);} }
	// 罠の抽選ID
	public uint TrapLotteryId { get {return trapLotteryId;} }
	// 罠遭遇間隔歩数
	public ushort TrapWait { get {return trapWait;} }
	// 罠の抽選回数上限値
	public uint TrapLimit { get {return trapLimit;} }
	// ボス
	public uint BossGroupId { get {return bossGroupId;} }
	// この部屋をクリアしたときのダンジョン自動再生ポイント
	public uint ClearPoint { get {return clearPoint;} }
	// 部屋攻略時間
	public float ElapsedTime { get {return elapsedTime;} }
	// 出口周りのランダム配置率
	public int ExitRate { get {return exitRate;} }
	// 最終更新日
	public string Date { get {return date;} }
    
	// シリアライズ時に呼ばれるメソッド
    public void GetObjectData(SerializationInfo info, StreamingContext context){
        // Each key passed to AddValue must match the string the deserialization constructor reads.
        // A misspelt key raises no error on either side, but that field reloads as its default.
        // Values are boxed with an explicit Type so the stored entry records its exact numeric
        // type.
        info.AddValue("dungeon_id", (object)dungeonId, typeof(uint));
		info.AddValue("stage_id", (object)stageId, typeof(uint));
		info.AddValue("next_stage_id", (object)nextStageId, typeof(uint));
		info.AddValue("next_stage_lottery_id", (object)nextStageLotteryId, typeof(uint));
		// name and date may be null. AddValue stores the null with type string, and the reading
		// constructor casts it back to a null string.
		info.AddValue("name", (object)name, typeof(string));
		info.AddValue("step", (object)step, typeof(uint));
		info.AddValue("blank_wait", (object)blankWait, typeof(ushort));
		info.AddValue("enemy_lottery_id", (object)enemyLotteryId, typeof(uint));
		info.AddValue("enemy_wait", (object)enemyWait, typeof(ushort));
		info.AddValue("enemy_limit", (object)enemyLimit, typeof(uint));
		info.AddValue("reward_lottery_id", (object)rewardLotteryId, typeof(uint));
		info.AddValue("reward_wait", (object)rewardWait, typeof(ushort));
		info.AddValue("reward_limit", (object)rewardLimit, typeof(uint));
		info.AddValue("reward_effect_id", (object)rewardEffectId, typeof(uint));
		info.AddValue("trap_lottery_id", (object)trapLotteryId, typeof(uint));
		info.AddValue("trap_wait", (object)trapWait, typeof(ushort));
		info.AddValue("trap_limit", (object)trapLimit, typeof(uint));
		info.AddValue("boss_group_id", (object)bossGroupId, typeof(uint));
		info.AddValue("clear_point", (object)clearPoint, typeof(uint));
		// Stored as float so it round-trips through binary serialization without the
		// string parsing used in the JSON constructor.
		info.AddValue("elapsed_time", (object)elapsedTime, typeof(float));
		// exitRate is written and read back as int, keeping a sign that the uint fields cannot
		// hold.
		info.AddValue("exit_rate", (object)exitRate, typeof(int));
		info.AddValue("date", (object)date, typeof(string));

	}
}
