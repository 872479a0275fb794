/*
 * Holds one reward-lottery row, built either from a JSON dictionary whose values are all strings
 * or from .NET ISerializable data, and exposes it read-only. GetObjectData writes the same keys
 * that the serialization constructor reads, so a row survives a save and load unchanged;
 * article_type travels as its enum name. TestLottery decides whether the row applies to a given
 * HumanData and Imu state by checking each set bit of flag against the limited-event record from
 * Master and against the human's adult, traveler and weapon-attribute values.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterRewardLottery : ISerializable
{
	private uint	id			= 0;	// 報酬くじ
	private uint	lotteryId	= 0;	// 報酬くじID
	private ushort	wait		= 0;	// 抽選率
	
	private ArticleType	articleType	= ArticleType.Item;	// 受け取るアイテム種別
	private uint		articleId	= 0;				// 受け取るアイテムID
	private ushort		num			= 0;				// 受け取る個数

	/// <summary>
	/// Bit set read by the Is* properties: 1 limited event, 2 Imu, 4 adult non-traveler, 8 slash,
	/// 16 blow, 32 shoot.
	/// </summary>
	private uint	flag = 0;	// フラグ
	private string	date = null;// 更新タイム
	
	/// <summary>
	/// 通常のコンストラクタ
	/// </summary>
	/// <param name='json'>JSONデータ</param>
	public MasterRewardLottery( Dictionary<string,object> json )
	{
		// Each value is cast to string and then parsed; a missing key gives 0, but a present key
		// holding a non-string or non-numeric value throws instead of falling back to the default.
		this.id			= json.ContainsKey( "id" )			? uint.Parse( (string)json[ "id" ] )			: 0;
		this.lotteryId	= json.ContainsKey( "lottery_id" )	? uint.Parse( (string)json[ "lottery_id" ] )	: 0;
		// ushort.Parse throws OverflowException for values above 65535 or below 0, so wait and num
		// must fit that range.
		this.wait		= json.ContainsKey( "wait" )		? ushort.Parse( (string)json[ "wait" ] )		: (ushort)0;

		this.articleType = json.ContainsKey( "article_type" ) ? EnumUtility.Parse<ArticleType>( (string)json[ "article_type" ] ) : ArticleType.Item;
		this.articleId	 = json.ContainsKey( "article_id" )	  ? uint.Parse( (string)json[ "article_id" ] )					  : 0;
		this.num		 = json.ContainsKey( "num" )          ? ushort.Parse( (string)json[ "num" ] )                         : (ushort)0;

		this.flag		= json.ContainsKey( "flag" )		? uint.Parse( (string)json[ "flag" ] )	: 0;
		this.date		= json.ContainsKey( "date" )		? (string)json[ "date" ]				: null;
	}

	/// <summary>
	/// シリアライズ時のコンストラクタ
	/// </summary>
	public MasterRewardLottery( SerializationInfo info, StreamingContext context )
	{
		// Each field is read in its own try because GetValue throws SerializationException when a
		// key is absent; only that field falls back to its default and the rest still load.
		try
		{ this.id = (uint)info.GetValue( "id", typeof(uint) ); } catch( SerializationException ) { this.id = 0; }
		try
		{ this.lotteryId = (uint)info.GetValue( "lottery_id", typeof(uint) ); } catch( SerializationException ) { this.lotteryId = 0; }
		try
		{ this.wait = (ushort)info.GetValue( "wait", typeof(ushort) ); } catch( SerializationException ) { this.wait = 0; }

		// The enum is stored as its name string by GetObjectData, so it is read back as a string
		// and parsed.
		try
		{ this.articleType = EnumUtility.Parse<ArticleType>( info.GetString( "article_type" ) ); } catch( SerializationException ) { this.articleType = ArticleType.Item; }
		try
		{ this.articleId = (uint)info.GetValue( "article_id", typeof(uint) ); } catch( SerializationException ) { this.articleId = 0; }
		try
		{ this.num = (ushort)info.GetValue( "num", typeof(ushort) ); } catch( SerializationException ) { this.num = 0; }

		try
		{ this.flag = (uint)info.GetValue( "flag", typeof(uint) ); } catch( SerializationException ) { this.flag = 0; }
		try
		{ this.date = (string)info.GetValue( "date", typeof(string) ); } catch( SerializationException ) { this.date = null; }
	}

	public uint Id
	{ get{ return this.id; } }
	public uint LotteryId
	{ get{ return this.lotteryId; } }
	public ushort Wait
	{ get{ return this.wait; } }
	
	/// <summary>
	/// アイテム受け取り種別
	/// </summary>
	public ArticleType ArticleType
	{ get{ return this.articleType; } }
	/// <summary>
	/// 受け取るアイテムID
	/// </summary>
	public uint ArticleId
	{ get{ return this.articleId; } }
	/// <summary>
	/// 受け取る個数
	/// </summary>
	public ushort Num
	{ get{ return this.num; } }

	/// <summary>
	/// Example: flag 9 is 1 + 8, so IsLimitedEvent and IsWeaponSlash are true and every other test
	/// is false.
	/// </summary>
	public bool IsLimitedEvent
	{ get{ return (0 != ( this.flag & 1 )); } }
	public bool IsImu
	{ get{ return (0 != ( this.flag & 2 )); } }
	public bool IsAdultNotTraveler
	{ get{ return (0 != ( this.flag & 4 )); } }
    public bool IsWeaponSlash
    { get { return (0 != (this.flag & 8)); } }
    public bool IsWeaponBlow
    { get { return (0 != (this.flag & 16)); } }
    public bool IsWeaponShoot
    { get { return (0 != (this.flag & 32)); } }
    public string Date
	{ get{ return this.date; } }
	
	/// <summary>
	/// シリアライズ用コールバック
	/// </summary>
	public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		// These keys must match the serialization constructor exactly; a key renamed on only one
		// side silently loads as that field's default.
		info.AddValue( "id",                  this.id,                  typeof(uint) );
		info.AddValue( "lottery_id",          this.lotteryId,           typeof(uint) );
		info.AddValue( "wait",                this.wait,                typeof(ushort) );

		info.AddValue( "article_type",        this.articleType.ToString(), typeof(string) );
		info.AddValue( "article_id",          this.articleId,           typeof(uint) );
		info.AddValue( "num",                 this.num,                 typeof(ushort) );

		info.AddValue( "flag",                this.flag,                typeof(uint) );
		info.AddValue( "date",                this.date,                typeof(string) );
	}

    /// <summary> 
    /// 対象となる抽選条件に合致するかテストします。 
    /// </summary> 
    public bool TestLottery( HumanData hd, bool isImu )
    {
        // The result is exactly that of testFlag.
        if (this.testFlag( hd, isImu ) == false) return false;
        return true;
    }

    /// <summary> 
    /// 対象となる抽選条件フラグに合致するかテストします。 
    /// </summary> 
    private bool testFlag(HumanData hd, bool imu)
    {
		// 期間限定イベント中かチェック
		if( this.IsLimitedEvent )
		{
			// A row with the limited-event bit fails when Master has no limited-event record or
			// that record is outside its holding period.
			var limitedEvent = Master.GetLimitedEventRecord();
            if( limitedEvent == null || limitedEvent.IsHoldingPeriod == false ) return false;
		}
        // The Imu bit requires the caller's imu to be true; rows without the bit pass either way.
        if (this.IsImu && !(imu)) return false;

        // With a null hd the adult, traveler and weapon checks are skipped, so the row passes on
        // the limited-event and Imu checks alone.
        if (hd != null)
        {
			// 成人 且つ 旅人以外
			if( this.IsAdultNotTraveler )
			{
                if (!(hd.IsAdult) || hd.IsTraveler) return false;					
			}
            // 武器属性が一致しているかどうか
            if (this.IsWeaponSlash && hd.WeaponAttribute != WeaponAttribute.Slash) return false;
            if (this.IsWeaponBlow && hd.WeaponAttribute != WeaponAttribute.Blow) return false;
            if (this.IsWeaponShoot && hd.WeaponAttribute != WeaponAttribute.Shoot) return false;
        }
        // Reached only when every set bit has passed its check.
        return true;
    }

}
