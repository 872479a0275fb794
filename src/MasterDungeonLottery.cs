/*
 * Holds one dungeon lottery entry and decides whether a party may take part in it. The record
 * comes from a web data dictionary or from serialization data, and both paths tolerate missing
 * keys. A single uint flag packs the entry conditions as bits of the private dungeonFlags enum,
 * and each bit is exposed by an Is… getter. TestLottery first requires the quest named by
 * finishedQuestId to be completed. testFlag then walks the active party members once, collecting
 * which roles, weapon kinds and member counts are present, and rejects the party if any set flag
 * is unmet.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterDungeonLottery : ISerializable
{
#region Enums

	/// <summary>
	/// ダンジョン抽選フラグ.
	/// </summary>
	[Flags]
	private enum dungeonFlags
	{
		/// <summary>なし</summary>
		None = 0,
		/// <summary>プレイヤーのみ</summary>
		onlyPlayerParty = 1,
		/// <summary>２人以上</summary>
		onlyTwoMember = 2,
		/// <summary>３人</summary>
		onlyThreeMember = 4,
		/// <summary>イマジナライザのみ</summary>
		onlyImuMember = 8,
		/// <summary>ナイトのみ</summary>
		onlyKnightMember = 16,
		/// <summary>ストライカー</summary>
		onlyStrikerMember = 32,
		/// <summary>ガンナーのみ</summary>
		onlyGunnerMember = 64,
		/// <summary>子供のみＰＴ</summary>
		onlyChildParty = 128,
		/// <summary>プレイヤーに抽選実行の確認を表示する</summary>
		confirm = 256,
		/// <summary>片手剣使いのみ</summary>
		weaponSlash = 512,
		/// <summary>ハンマー使いのみ</summary>
		weaponBlow = 1024,
		/// <summary>弓使いのみ</summary>
		weaponShoot = 2048,
	}
#endregion

	private uint id;
	/// <summary>
	/// 抽選ID　T_DungeonLotteryテーブルのidが入る.
	/// </summary>
	private uint lotteryId;
	/// <summary>
	/// 抽選の確率.
	/// </summary>
	private ushort wait;
	/// <summary>
	/// 出現ステージID　MasterDungeonのIDで、出現する先のステージを指定します.
	/// </summary>
	private uint stageId;
	/// <summary>
	/// 抽選条件　以下の条件の合計値を設定してください。
	/// </summary>
	private uint flag;
	/// <summary>
	/// 必要なクリアクエストID.
	/// </summary>
	private uint finishedQuestId;
	/// <summary>
	/// 抽選時に出現するダイアログメッセージ.
	/// </summary>
	private string message;
	private string date;
	
	/// <summary>
	/// Webデータからの生成時のコンストラクタ
	/// </summary>
	public MasterDungeonLottery (Dictionary<string,object> json)
	{
		// Missing keys default to 0 or null. An entry without "flag" therefore has no conditions,
		// and one without "finished_quest_id" needs no quest.
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		lotteryId = json.ContainsKey("lottery_id") ? uint.Parse((string)json["lottery_id"]) : 0;
		wait = json.ContainsKey("wait") ? ushort.Parse((string)json["wait"]) : (ushort)0;
		stageId = json.ContainsKey("stage_id") ? uint.Parse((string)json["stage_id"]) : 0;
		flag = json.ContainsKey("flag") ? uint.Parse((string)json["flag"]) : 0;
		finishedQuestId = json.ContainsKey("finished_quest_id") ? uint.Parse((string)json["finished_quest_id"]) : 0;
		message = json.ContainsKey("message") ? (string)json["message"] : null;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// シリアライズからの生成時のコンストラクタ
	/// </summary>
	public MasterDungeonLottery (SerializationInfo info, StreamingContext context)
	{
		// Uses GetValue with an unboxing cast for each key. A missing key throws
		// SerializationException and falls back to the default, so data lacking a key still
		// restores.
		try { id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { id = 0; }
		try { lotteryId = (uint)info.GetValue("lottery_id", typeof(uint)); } catch (SerializationException) { lotteryId = 0; }
		try { wait = (ushort)info.GetValue("wait", typeof(ushort)); } catch (SerializationException) { wait = 0; }
		try { stageId = (uint)info.GetValue("stage_id", typeof(uint)); } catch (SerializationException) { stageId = 0; }
		try { flag = (uint)info.GetValue("flag", typeof(uint)); } catch (SerializationException) { flag = 0; }
		try { finishedQuestId = (uint)info.GetValue("finished_quest_id", typeof(uint)); } catch (SerializationException) { finishedQuestId = 0; }
		try { message = (string)info.GetValue("message", typeof(string)); } catch (SerializationException) { message = null; }
		try { date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { date = null; }
	}

	public uint Id
	{
		get { return this.id; }
	}

	/// <summary>
	/// 抽選ID　T_DungeonLotteryテーブルのidが入る.
	/// </summary>
	public uint LotteryId
	{
		get { return this.lotteryId; }
	}

	/// <summary>
	/// 抽選の確率.
	/// </summary>
	public ushort Wait
	{
		get { return this.wait; }
	}

	/// <summary>
	/// 出現ステージID　MasterDungeonのIDで、出現する先のステージを指定します.
	/// </summary>
	public uint StageId
	{
		get { return this.stageId; }
	}

	/// <summary>
	/// プレイヤーのみ対象.
	/// </summary>
	public bool IsPlayer
	{
		// Each Is… getter masks flag with a single bit. Example: flag 258 is 256 + 2, so IsConfirm
		// and IsTwoMember are true and every other getter is false.
		get { return( ( this.flag & (uint)( dungeonFlags.onlyPlayerParty ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// ２人以上.
	/// </summary>
	public bool IsTwoMember
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyTwoMember ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// ３人以上.
	/// </summary>
	public bool IsThreeMember
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyThreeMember ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// イマジナライザを含む.
	/// </summary>
	public bool IsImu
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyImuMember ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// ナイトを含む.
	/// </summary>
	public bool IsKnight
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyKnightMember ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// ストライカーを含む.
	/// </summary>
	public bool IsStriker
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyStrikerMember ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// ガンナーを含む.
	/// </summary>
	public bool IsGunner
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyGunnerMember ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// 子供のみ.
	/// </summary>
	public bool IsChildOnly
	{
		get { return( ( this.flag & (uint)( dungeonFlags.onlyChildParty ) ) != (uint)( dungeonFlags.None ) ); }
	}
	/// <summary>
	/// プレイヤーに抽選実行の確認を表示する.
	/// </summary>
	public bool IsConfirm
	{
		get { return( ( this.flag & (uint)( dungeonFlags.confirm ) ) != (uint)( dungeonFlags.None ) ); }
	}
	public bool IsWeaponSlash
	{
		get { return( ( this.flag & (uint)( dungeonFlags.weaponSlash ) ) != (uint)( dungeonFlags.None ) ); }
	}
	public bool IsWeaponBlow
	{
		get { return( ( this.flag & (uint)( dungeonFlags.weaponBlow ) ) != (uint)( dungeonFlags.None ) ); }
	}
	public bool IsWeaponShoot
	{
		get { return( ( this.flag & (uint)( dungeonFlags.weaponShoot ) ) != (uint)( dungeonFlags.None ) ); }
	}

	/// <summary>
	/// 必要なクリアクエストID.
	/// </summary>
	public uint FinishedQuestId
	{
		get { return this.finishedQuestId; }
	}

	/// <summary>
	/// 抽選時に出現するダイアログメッセージ.
	/// </summary>
	public string Message
	{
		get { return this.message; }
	}
	
	public string Date
	{
		get { return this.date; }
	}
	/// <summary>
	/// シリアライズの実行.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("lottery_id", this.lotteryId, typeof(uint));
		info.AddValue("wait", this.wait, typeof(ushort));
		info.AddValue("stage_id", this.stageId, typeof(uint));
		info.AddValue("flag", this.flag, typeof(uint));
		info.AddValue("finished_quest_id", this.finishedQuestId, typeof(uint));
		info.AddValue("message", this.message, typeof(string));
		info.AddValue("date", this.date, typeof(string));
	}

	/// <summary>
	/// パーティデータを渡し、抽選条件が満たされるかを確認.
	/// </summary>
	/// <returns> TRUE：満たす .</returns>
	/// <param name='pd'> パーティデータ .</param>
	public bool TestLottery( PartyManager.PartyData pd )
	{
		// 必要クエストをクリアしているかを調べる
		if( this.finishedQuestId != 0 && ( ! WorldData.PlayerData.IsCompletedQuest( this.finishedQuestId, false ) ) ) return( false );
		// 抽選条件が満たされているかを調べる
		if( ! this.testFlag( pd ) ) return( false );

		// Reached only when the quest check passes, or is skipped because finishedQuestId is 0,
		// and testFlag also passes.
		return( true );
	}

	/// <summary>
	/// パーティデータを渡し、抽選条件が満たされるかを調べる.
	/// </summary>
	/// <returns> TRUE：満たす .</returns>
	/// <param name='pd'> パーティデータ .</param>
	private bool testFlag( PartyManager.PartyData pd )
	{
		// A null party skips every check and passes, so with pd null only the quest requirement
		// can reject the entry.
		if( pd != null )
		{
			// 条件になけれは先の処理を行う必要はないので、判定は不要
			// ただし、全条件をチェックするあまり、falseが続く場合は、判定をくり返し実行する為パフォーマンス低下の可能性がある。
			// （子供のみチェックはtrue時のみ）
			bool iPlayer = false;
			bool iImu = false;
			bool iKnight = false;
			bool iStriker = false;
			bool iGunner = false;
			bool iSlash = false;
			bool iBlow = false;
			bool iShoot = false;
			// Counts active human members only. Imu members set iImu but are not counted, so
			// IsTwoMember and IsThreeMember look at humans alone.
			int members = 0;
			for( int i = 0 ; i < pd.Members.Count ; i++ )
			{
				PartyManager.PartyData.PartyMember pm = pd.Members[i];
				// Null or inactive members are ignored entirely, including by the child-only
				// check.
				if( pm != null && pm.IsActive )
				{
					// 子供のみ
					if( this.IsChildOnly && pm.IsAdult ) return( false );
					// プレイヤー
					if( pm.IsPlayer )
					{
						iPlayer = true;
						// Weapon kinds are recorded only from the player member, and only when the
						// matching flag is set. A non-player member wielding that weapon does not
						// satisfy the flag.
						if( this.IsWeaponSlash && pm.WeaponAttribute == WeaponAttribute.Slash ) iSlash = true;
						if( this.IsWeaponBlow && pm.WeaponAttribute == WeaponAttribute.Blow ) iBlow = true;
						if( this.IsWeaponShoot && pm.WeaponAttribute == WeaponAttribute.Shoot ) iShoot = true;
					}
					// 人間
					if( pm.IsHuman )
					{
						// Roles are recorded only for human members. Each set role flag after the
						// loop needs at least one such member whose IsKnight, IsStriker or
						// IsGunner is true.
						if( pm.IsKnight ) iKnight = true;
						if( pm.IsStriker ) iStriker = true;
						if( pm.IsGunner ) iGunner = true;
						members++;
					}
					// イマジナライザ
					else if( pm.IsImu )
					{
						iImu = true;
					}
				}
			}
			// ３人以上
			if( this.IsThreeMember && members < 3 ) return( false );
			// ２人以上
			if( this.IsTwoMember && members < 2 ) return( false );
			if( this.IsPlayer && ! iPlayer ) return( false );
			if( this.IsKnight && ! iKnight ) return( false );
			if( this.IsStriker && ! iStriker ) return( false );
			if( this.IsGunner && ! iGunner ) return( false );
			if( this.IsImu && ! iImu ) return( false );
			if( this.IsWeaponSlash && ! iSlash ) return( false );
			if( this.IsWeaponBlow && ! iBlow ) return( false );
			if( this.IsWeaponShoot && ! iShoot ) return( false );
		}
		// Every set condition was met, or the party was null.
		return( true );
	}
}
