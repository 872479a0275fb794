/*
 * Holds one enemy-group master row: up to nine enemy IDs in fixed positions, a leader enemy, a
 * reward lottery ID and experience. GetEnemyId turns a zero-based position into the matching
 * field. IsEmpty walks positions 0 to EnemyNumLimit - 1 through GetEnemyId and treats an ID of 0
 * as an unused position. Unlike the other master rows, the JSON constructor requires almost every
 * key, and deserialization goes through UnityUtility.GetSerializationInfoValue instead of a
 * try/catch per field.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

[Serializable]
public class MasterEnemyGroup : ISerializable {
	// ダンジョンスロットID
	private uint id;
	// 1体目の敵ID
	private uint enemyId_1;
	// 2体目の敵ID
	private uint enemyId_2;
	// 3体目の敵ID
	private uint enemyId_3;
	// 4体目の敵ID
	private uint enemyId_4;
	// 5体目の敵ID
	private uint enemyId_5;
	// 6体目の敵ID
	private uint enemyId_6;
	// 7体目の敵ID
	private uint enemyId_7;
	// 8体目の敵ID
	private uint enemyId_8;
	// 9体目の敵ID
	private uint enemyId_9;
	// 報酬抽選ID
	private uint rewardLotteryId;
	// リーダー
	private uint leaderEnemyId;
	// 経験値
	private uint exp;
	// 最終更新日
	private string date;
	
    // 敵の最大配置数
    public const int EnemyNumLimit = 9;

	/// <summary>
	/// Every key except leader_enemy_id is required. An absent one makes the Dictionary indexer
	/// throw KeyNotFoundException, and the row is not built.
	/// </summary>
	public MasterEnemyGroup(Dictionary<string, object> json)
	{
		id = uint.Parse((string)json["id"]);	// ダンジョンスロットID
		enemyId_1 = uint.Parse((string)json["enemy_id_1"]);	// 1体目の敵ID
		enemyId_2 = uint.Parse((string)json["enemy_id_2"]);	// 2体目の敵ID
		enemyId_3 = uint.Parse((string)json["enemy_id_3"]);	// 3体目の敵ID
		enemyId_4 = uint.Parse((string)json["enemy_id_4"]);	// 4体目の敵ID
		enemyId_5 = uint.Parse((string)json["enemy_id_5"]);	// 5体目の敵ID
		enemyId_6 = uint.Parse((string)json["enemy_id_6"]);	// 6体目の敵ID
		enemyId_7 = uint.Parse((string)json["enemy_id_7"]);	// 7体目の敵ID
		enemyId_8 = uint.Parse((string)json["enemy_id_8"]);	// 8体目の敵ID
		enemyId_9 = uint.Parse((string)json["enemy_id_9"]);	// 9体目の敵ID
		rewardLotteryId = uint.Parse((string)json["reward_lottery_id"]);	// 報酬抽選ID
		// leader_enemy_id is the only optional key and falls back to 0, the same value used for an
		// empty enemy position.
		if(json.ContainsKey("leader_enemy_id")) {
			leaderEnemyId = uint.Parse((string)json["leader_enemy_id"]);	// リーダー
		} else {
			leaderEnemyId = 0;
		}
		exp = uint.Parse((string)json["exp"]);	// 経験値
		// date is cast directly with no ContainsKey check. A JSON null gives a null Date, but an
		// absent key throws.
		date = (string)json["date"];	// 最終更新日
	}

	// シリアライズ用に必要
    public MasterEnemyGroup(SerializationInfo info, StreamingContext context) {
        // Each value is read by name through UnityUtility.GetSerializationInfoValue and unboxed
        // with a direct cast. The names must match those written in GetObjectData.
        id = (uint)UnityUtility.GetSerializationInfoValue(info, "id",  typeof(uint));	// ダンジョンスロットID
		enemyId_1 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_1",  typeof(uint));	// 1体目の敵ID
		enemyId_2 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_2",  typeof(uint));	// 2体目の敵ID
		enemyId_3 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_3",  typeof(uint));	// 3体目の敵ID
		enemyId_4 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_4",  typeof(uint));	// 4体目の敵ID
		enemyId_5 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_5",  typeof(uint));	// 5体目の敵ID
		enemyId_6 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_6",  typeof(uint));	// 6体目の敵ID
		enemyId_7 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_7",  typeof(uint));	// 7体目の敵ID
		enemyId_8 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_8",  typeof(uint));	// 8体目の敵ID
		enemyId_9 = (uint)UnityUtility.GetSerializationInfoValue(info, "enemy_id_9",  typeof(uint));	// 9体目の敵ID
		rewardLotteryId = (uint)UnityUtility.GetSerializationInfoValue(info, "reward_lottery_id",  typeof(uint));	// 報酬抽選ID
		leaderEnemyId = (uint)UnityUtility.GetSerializationInfoValue(info, "leader_enemy_id",  typeof(uint));	// リーダー
		exp = (uint)UnityUtility.GetSerializationInfoValue(info, "exp",  typeof(uint));	// 経験値
		date = (string)UnityUtility.GetSerializationInfoValue(info, "date",  typeof(string));	// 最終更新日
    }

	// 外部プロパティ
	// ダンジョンスロットID
	public uint Id { get {return id;} }
	// 1体目の敵ID
	public uint EnemyId_1 { get {return enemyId_1;} }
	// 2体目の敵ID
	public uint EnemyId_2 { get {return enemyId_2;} }
	// 3体目の敵ID
	public uint EnemyId_3 { get {return enemyId_3;} }
	// 4体目の敵ID
	public uint EnemyId_4 { get {return enemyId_4;} }
	// 5体目の敵ID
	public uint EnemyId_5 { get {return enemyId_5;} }
	// 6体目の敵ID
	public uint EnemyId_6 { get {return enemyId_6;} }
	// 7体目の敵ID
	public uint EnemyId_7 { get {return enemyId_7;} }
	// 8体目の敵ID
	public uint EnemyId_8 { get {return enemyId_8;} }
	// 9体目の敵ID
	public uint EnemyId_9 { get {return enemyId_9;} }
	// 報酬抽選ID
	public uint RewardLotteryId { get {return rewardLotteryId;} }
	// リーダー
	public uint LeaderEnemyId { get {return leaderEnemyId;} }
	// 経験値
	public uint Exp { get {return exp;} }
	// 最終更新日
	public string Date { get {return date;} }
    
	// シリアライズ時に呼ばれるメソッド
    public void GetObjectData(SerializationInfo info, StreamingContext context){
        // Writes all fourteen entries under the keys the reading constructor expects, including
        // leader_enemy_id even when it is 0.
        info.AddValue("id", (object)id, typeof(uint));
		info.AddValue("enemy_id_1", (object)enemyId_1, typeof(uint));
		info.AddValue("enemy_id_2", (object)enemyId_2, typeof(uint));
		info.AddValue("enemy_id_3", (object)enemyId_3, typeof(uint));
		info.AddValue("enemy_id_4", (object)enemyId_4, typeof(uint));
		info.AddValue("enemy_id_5", (object)enemyId_5, typeof(uint));
		info.AddValue("enemy_id_6", (object)enemyId_6, typeof(uint));
		info.AddValue("enemy_id_7", (object)enemyId_7, typeof(uint));
		info.AddValue("enemy_id_8", (object)enemyId_8, typeof(uint));
		info.AddValue("enemy_id_9", (object)enemyId_9, typeof(uint));
		info.AddValue("reward_lottery_id", (object)rewardLotteryId, typeof(uint));
		info.AddValue("leader_enemy_id", (object)leaderEnemyId, typeof(uint));
		info.AddValue("exp", (object)exp, typeof(uint));
		info.AddValue("date", (object)date, typeof(string));

	}
	
	/// <summary>
	/// 指定したオフセットの敵IDを返す
	/// </summary>
	public uint GetEnemyId(int ofs)
	{
		// Maps position to field with an offset of one: ofs 0 returns enemyId_1, and ofs 8 returns
		// enemyId_9.
		switch(ofs)
		{
		case 0:
			return enemyId_1;
		case 1:
			return enemyId_2;
		case 2:
			return enemyId_3;
		case 3:
			return enemyId_4;
		case 4:
			return enemyId_5;
		case 5:
			return enemyId_6;
		case 6:
			return enemyId_7;
		case 7:
			return enemyId_8;
		case 8:
			return enemyId_9;
		}
		// Any ofs outside 0 to 8, such as -1 or 9, falls through to 0, which callers cannot tell
		// apart from an empty position.
		return 0;
	}
	
	/// <summary>
	/// 空かどうかの判定
	/// </summary>
	public bool IsEmpty {
		get {
			// EnemyNumLimit is 9, matching the nine switch cases in GetEnemyId. For example, IDs
			// {0,0,5,0,...} return false at i = 2, and only all nine being 0 returns true.
			for(int i = 0; i < EnemyNumLimit; i++) {
				if(GetEnemyId(i) != 0)
					return false;
			}
			return true;
		}
	}
}
