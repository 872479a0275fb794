/*
 * ShopLicenseExt turns a ShopLicense into its warning text, and MasterShop holds one shop-product
 * row loaded from a string-valued JSON dictionary or from ISerializable data. Article type,
 * currency, season and license are kept as raw strings and are parsed through EnumUtility each
 * time their property is read. The sale period and the Item, Weapon and Skill master records are
 * built lazily and cached in NonSerialized fields, so after deserialization they are rebuilt from
 * Master on first access. Name and Rarity switch on ArticleType and read from whichever of those
 * records matches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using static GameDate;

public static class ShopLicenseExt
{
	/// <summary>
	/// Each listed license maps to its own SystemText entry; any value not listed returns null, so
	/// callers must treat null as having no warning.
	/// </summary>
	public static string GetWarningText( this ShopLicense self )
	{
		switch ( self )
		{
		case ShopLicense.OnlyKnight:      return SystemTextExt.GetText( SystemText.ShopLicenseOnlyKnight );
		case ShopLicense.OnlyStriker:     return SystemTextExt.GetText( SystemText.ShopLicenseOnlyStriker );
		case ShopLicense.OnlyGunner:      return SystemTextExt.GetText( SystemText.ShopLicenseOnlyGunner );
		case ShopLicense.OnlyFarmer:      return SystemTextExt.GetText( SystemText.ShopLicenseOnlyFarmer );
		case ShopLicense.DisableTraveler: return SystemTextExt.GetText( SystemText.ShopLicenseDisableTraveler );
		case ShopLicense.DisableChild:    return SystemTextExt.GetText( SystemText.ShopLicenseDisableChild );
		case ShopLicense.DisableAdult:    return SystemTextExt.GetText( SystemText.ShopLicenseDisableAdult );
		case ShopLicense.OnlyPlayer:      return SystemTextExt.GetText( SystemText.ShopLicenseOnlyPlayer );
		case ShopLicense.OnlyAdultPC:     return SystemTextExt.GetText( SystemText.ShopLicenseOnlyAdultPC );
		case ShopLicense.OnlyChildPC:     return SystemTextExt.GetText( SystemText.ShopLicenseOnlyChildPC );
		default:                          return null;
		}
	}
}

[Serializable]
public class MasterShop : ISerializable
{
	private uint	id					= 0;	// ショップ商品
    /// <summary>
    /// Kept as the raw string; the ArticleType property parses it on every read, as do IsItem,
    /// IsWeapon, IsSkill, Name and Rarity.
    /// </summary>
    private string	articleType			= null;// 購入アイテム種別
    private uint	articleId			= 0;	// 購入アイテムID
	private uint	num					= 0;	// 購入個数
    private uint	materialItemId_1	= 0;	// 素材アイテムID(1個目)
    private uint	materialNum_1		= 0;	// 素材アイテム個数(1個目)
    private uint	materialItemId_2	= 0;	// 素材アイテムID(2個目)
    private uint	materialNum_2		= 0;	// 素材アイテム個数(2個目)
	/// <summary>
	/// Parsed with byte.Parse, so the JSON value must be in 0 to 255 or construction throws.
	/// </summary>
	private byte	shopNo				= 0;	// ショップ番号
	private byte	tab					= 0;	// タブ位置
	private uint	price				= 0;	// 価格
	private string	currency			= null;	// 通貨単位
	private string	startDate			= null;	// 販売開始日
	private string	endDate				= null;	// 販売終了日
	/// <summary>
	/// Not written by GetObjectData; the Range getter rebuilds it from startDate and endDate.
	/// </summary>
	[NonSerialized]
	private RealRange	range			= null;	// 販売期間情報
	/// <summary>
	/// Parsed as a signed int, unlike the other counts, so negative values load without error.
	/// </summary>
	private int		countryLevel		= 0;	// 必要国力値
	private uint	finishedQuestId		= 0;	// 必要クリアクエスト
	private string	season				= null;	// 販売シーズン指定
	private string	license				= null;	// ライセンス
	private uint	bonusLotteryId		= 0;	// ボーナスくじID
	private string	date				= null;	// レコード更新日

	/// <summary>
	/// Filled on first read of Item from Master.GetItemRecord; Item returns null whenever
	/// ArticleType isn't Item. A null lookup result isn't cached, so the lookup repeats on every
	/// read, and Name then returns null and Rarity 0.
	/// </summary>
	[NonSerialized]
	private MasterItem  item    = null; // アイテムマスターインスタンス
	/// <summary>
	/// Filled on first read of Weapon from Master.GetWeaponRecord, and only when ArticleType is
	/// Weapon.
	/// </summary>
	[NonSerialized]
	private MasterWeapon weapon = null; // 武器マスターインスタンス
	/// <summary>
	/// Filled on first read of Skill from Master.GetSkillRecord, and only when ArticleType is
	/// Skill.
	/// </summary>
	[NonSerialized]
	private MasterSkill skill   = null; // スキルマスターインスタンス

	/// <summary>
	/// 通常のコンストラクタ
	/// </summary>
	/// <param name='json'>JSONデータ</param>
	public MasterShop( Dictionary<string,object> json )
	{
		// Every numeric value is cast to string and then parsed; a missing key gives 0 or null,
		// but a present key with a non-numeric or out-of-range value throws rather than
		// defaulting.
		this.id                 = json.ContainsKey( "id" )          ? uint.Parse( (string)json[ "id" ] )            : 0;
		this.articleType        = json.ContainsKey( "article_type" )? (string)json[ "article_type" ]                : null;
		this.articleId          = json.ContainsKey( "article_id" )  ? uint.Parse( (string)json[ "article_id" ] )   : 0;
		this.num                = json.ContainsKey( "num" )         ? uint.Parse( (string)json[ "num" ] )           : 0;
		this.materialItemId_1   = json.ContainsKey( "material_item_id_1" ) ? uint.Parse( (string)json[ "material_item_id_1" ] )   : 0;
		this.materialNum_1      = json.ContainsKey( "material_num_1" ) ? uint.Parse( (string)json[ "material_num_1" ] )   : 0;
		this.materialItemId_2   = json.ContainsKey( "material_item_id_2" ) ? uint.Parse( (string)json[ "material_item_id_2" ] )   : 0;
		// The second material pair is independent of the first; a row with no materials leaves
		// both IDs and counts at 0.
		this.materialNum_2      = json.ContainsKey( "material_num_2" ) ? uint.Parse( (string)json[ "material_num_2" ] )   : 0;
		this.shopNo				= json.ContainsKey( "shop_no" )		? byte.Parse( (string)json[ "shop_no" ] )       : (byte)0;
		this.tab				= json.ContainsKey( "tab" )			? byte.Parse( (string)json[ "tab" ] )           : (byte)0;
		this.price				= json.ContainsKey( "price" )		? uint.Parse( (string)json[ "price" ] )         : 0;
		this.currency			= json.ContainsKey( "currency" )	? (string)json[ "currency" ]                    : null;
		// Dates stay as strings here; they become a RealRange only when Range is read.
		this.startDate			= json.ContainsKey( "start_date" )	? (string)json[ "start_date" ]                  : null;
		this.endDate			= json.ContainsKey( "end_date" )	? (string)json[ "end_date" ]                    : null;
		this.countryLevel		= json.ContainsKey( "country_level")? int.Parse( (string)json[ "country_level" ] )  : 0;
		this.finishedQuestId	= json.ContainsKey( "finished_quest_id" )? uint.Parse( (string)json[ "finished_quest_id" ] )  : 0;
		this.season				= json.ContainsKey( "season" )		? (string)json[ "season" ]                      : null;
		this.license			= json.ContainsKey( "license" )		? (string)json[ "license" ]                     : null;
		// The JSON and serialization key is bonus_lottery, not bonus_lottery_id; IsEnableBonus
		// treats 0, which is also the default when the key is missing, as having no bonus lottery.
		this.bonusLotteryId		= json.ContainsKey( "bonus_lottery" ) ? uint.Parse( (string)json[ "bonus_lottery" ] )	: 0;
		this.date				= json.ContainsKey( "date" )		? (string)json[ "date" ]                        : null;
	}
	
	/// <summary>
	/// シリアライズ時のコンストラクタ
	/// </summary>
	public MasterShop( SerializationInfo info, StreamingContext context )
	{
		// Each field is read in its own try because GetValue throws SerializationException for an
		// absent key; only that field defaults and the others still load.
		try
		{ this.id = (uint)info.GetValue( "id", typeof(uint) ); } catch( SerializationException ) { this.id = 0; }
		try
		{ this.articleType = (string)info.GetValue( "article_type", typeof(string) ); } catch( SerializationException ) { this.articleType = null; }
		try
		{ this.articleId = (uint)info.GetValue( "article_id", typeof(uint) ); } catch( SerializationException ) { this.articleId = 0; }
		try
		{ this.num = (uint)info.GetValue( "num", typeof(uint) ); } catch( SerializationException ) { this.num = 0; }
		try
		{ this.materialItemId_1 = (uint)info.GetValue( "material_item_id_1", typeof(uint) ); } catch( SerializationException ) { this.materialItemId_1 = 0; }
		try
		{ this.materialNum_1 = (uint)info.GetValue( "material_num_1", typeof(uint) ); } catch( SerializationException ) { this.materialNum_1 = 0; }
		try
		{ this.materialItemId_2 = (uint)info.GetValue( "material_item_id_2", typeof(uint) ); } catch( SerializationException ) { this.materialItemId_2 = 0; }
		try
		{ this.materialNum_2 = (uint)info.GetValue( "material_num_2", typeof(uint) ); } catch( SerializationException ) { this.materialNum_2 = 0; }
		try
		{ this.shopNo = (byte)info.GetValue( "shop_no", typeof(byte) ); } catch( SerializationException ) { this.shopNo = 0; }
		try
		{ this.tab = (byte)info.GetValue( "tab", typeof(byte) ); } catch( SerializationException ) { this.tab = 0; }
		try
		{ this.price = (uint)info.GetValue( "price", typeof(uint) ); } catch( SerializationException ) { this.price = 0; }
		try
		{ this.currency = (string)info.GetValue( "currency", typeof(string) ); } catch( SerializationException ) { this.currency = null; }
		try
		{ this.startDate = (string)info.GetValue( "start_date", typeof(string) ); } catch( SerializationException ) { this.startDate = null; }
		try
		{ this.endDate = (string)info.GetValue( "end_date", typeof(string) ); } catch( SerializationException ) { this.endDate = null; }
		try
		{ this.countryLevel = (int)info.GetValue( "country_level", typeof(int) ); } catch( SerializationException ) { this.countryLevel = 0; }
		try
		{ this.finishedQuestId = (uint)info.GetValue( "finished_quest_id", typeof(uint) ); } catch( SerializationException ) { this.finishedQuestId = 0; }
		try
		{ this.season = (string)info.GetValue( "season", typeof(string) ); } catch( SerializationException ) { this.season = null; }
		try
		{ this.license = (string)info.GetValue( "license", typeof(string) ); } catch( SerializationException ) { this.license = null; }
		try
		{ this.bonusLotteryId = (uint)info.GetValue( "bonus_lottery", typeof(uint) ); } catch( SerializationException ) { this.bonusLotteryId = 0; }
		try
		{ this.date = (string)info.GetValue( "date", typeof(string) ); } catch( SerializationException ) { this.date = null; }
	}
	
	/// <summary>
	/// ショップ商品ID
	/// </summary>
	public uint Id
	{ get{ return this.id; } }
	/// <summary>
	/// 購入アイテム種別(日本語表記)
	/// </summary>
	public ArticleType ArticleType
	{ get{ return EnumUtility.Parse<ArticleType>( this.articleType ); } }
	/// <summary>
	/// アイテム商品か
	/// </summary>
	public bool IsItem
	{ get{ return this.ArticleType == ArticleType.Item; } }
	/// <summary>
	/// 武器商品か
	/// </summary>
	public bool IsWeapon
	{ get{ return this.ArticleType == ArticleType.Weapon; } }
	/// <summary>
	/// 投擲武器商品か
	/// </summary>
	public bool IsSkill
	{ get { return this.ArticleType == ArticleType.Skill; } }
	/// <summary>
	/// 購入アイテムID
	/// </summary>
	public uint ArticleId
	{ get{ return this.articleId; } }
	/// <summary>
	/// 購入個数
	/// </summary>
	public int Num
	{ get{ return (int) this.num; } }
	/// <summary>
	/// 素材アイテム1ID
	/// </summary>
	public uint MaterialItemId_1
	{ get{ return this.materialItemId_1; } }
	/// <summary>
	/// 素材アイテム個数
	/// </summary>
	public int MaterialNum_1
	{ get{ return (int) this.materialNum_1; } }
	/// <summary>
	/// 素材アイテム2ID
	/// </summary>
	public uint MaterialItemId_2
	{ get{ return this.materialItemId_2; } }
	/// <summary>
	/// 素材アイテム2個数
	/// </summary>
	public int MaterialNum_2
	{ get{ return (int) this.materialNum_2; } }
	/// <summary>
	/// ショップ番号
	/// </summary>
	public byte ShopNo
	{ get{ return this.shopNo; } }
	/// <summary>
	/// タブ位置
	/// </summary>
	public byte Tab
	{ get{ return this.tab; } }
	/// <summary>
	/// 価格
	/// </summary>
	public int Price
	{ get{ return (int) this.price; } }
	/// <summary>
	/// 通貨単位(日本語表記)
	/// </summary>
	public CurrencyUnit Currency
	{ get{ return EnumUtility.Parse<CurrencyUnit>( this.currency ); } }
    /// <summary>
    /// 広告通貨か
    /// </summary>
    public bool IsAdCurrency
	{ get{ return ( this.Currency == CurrencyUnit.Ad ) ? true : false; } }
    /// <summary>
    /// カレンシーか
    /// </summary>
    public bool IsChargesPay
    {
        // Re-parses the currency string on every read through the Currency property.
        get
        {
            switch ( this.Currency ) {
            // Gem and Ad share one branch, so an Ad-priced row counts here as well as in
            // IsAdCurrency.
            case CurrencyUnit.Gem:
            case CurrencyUnit.Ad:
                return true;
            // Every other currency unit, including whatever the parse of an unexpected string
            // yields, returns false.
            default:
                return false;
            }
        }
    }
	/// <summary>
	/// 販売開始日
	/// </summary>
	public string StartDate
	{ get{ return this.startDate; } }
	/// <summary>
	/// 販売終了日
	/// </summary>
	public string EndDate
	{ get{ return this.endDate; } }
	/// <summary>
	/// 販売期間
	/// </summary>
	public RealRange Range
	{
		// Built lazily so that the date strings are parsed only when the sale period is actually
		// needed.
		get
		{
			// A RealRange is created only when both dates are non-empty; example: startDate set
			// and endDate null leaves range null, this test runs again on every read, and Range
			// returns null.
			if ( this.range == null
			  && string.IsNullOrEmpty( this.startDate ) == false
			  && string.IsNullOrEmpty( this.endDate ) == false
			)
			{ this.range = new RealRange( this.startDate, this.endDate ); }
			// Once created, the same RealRange instance is returned on later reads.
			return this.range;
		}
	}
	/// <summary>
	/// 必要国力値
	/// </summary>
	public int CountryLevel
	{ get{ return this.countryLevel; } }
	/// <summary>
	/// 前提クエストID
	/// </summary>
	public uint FinishedQuestId
	{ get{ return this.finishedQuestId; } }
	/// <summary>
	/// 販売シーズン
	/// </summary>
	public Season Season
	{ get{ return EnumUtility.Parse<Season>( this.season ); } }
	/// <summary>
	/// 販売ライセンス
	/// </summary>
	public ShopLicense License
	{ get{ return EnumUtility.Parse<ShopLicense>( this.license ); } }
	/// <summary>
	/// ボーナスくじID
	/// </summary>
	public uint BonusLotteryId
	{ get{ return this.bonusLotteryId; } }
	/// <summary>
	/// ボーナスくじが設定されているか
	/// </summary>
	public bool IsEnableBonus
	{ get{ return ( this.bonusLotteryId != 0 ) ? true : false; } }
	/// <summary>
	/// 更新日時
	/// </summary>
	public string Date
	{ get{ return this.date; } }

	/// <summary>
	/// アイテムのマスターインスタンスを返します
	/// </summary>
	public MasterItem Item
	{ get{ if ( this.ArticleType == ArticleType.Item ) { if ( this.item == null ) { this.item = Master.GetItemRecord( this.articleId ); } return this.item; } return null; } }

	/// <summary>
	/// 武器のマスターインスタンスを返します
	/// </summary>
	public MasterWeapon Weapon
	{ get{ if ( this.ArticleType == ArticleType.Weapon ) { if ( this.weapon == null ) { this.weapon = Master.GetWeaponRecord( this.articleId ); } return this.weapon; } return null; } }

	/// <summary>
	/// 投擲武器のマスターインスタンスを返します
	/// </summary>
	public MasterSkill Skill
	{ get { if (this.ArticleType == ArticleType.Skill) { if (this.skill == null) { this.skill = Master.GetSkillRecord(this.articleId); } return this.skill; } return null; } }

	/// <summary>
	/// 名前を返します
	/// </summary>
	public string Name
    { get { switch(this.ArticleType ) { case ArticleType.Item: if ( this.Item != null ) { return this.Item.Name; } break; case ArticleType.Weapon: if ( this.Weapon != null ) { return this.Weapon.Name; } break; case ArticleType.Skill: if ( this.Skill != null ) { return this.Skill.Name; } break; } return null; } }

    /// <summary>
    /// レアリティのプロパティを返します。
    /// </summary>
    public int Rarity
    { get { switch(this.ArticleType) { case ArticleType.Item: if ( this.Item != null ) { return this.Item.Rarity; } break; case ArticleType.Weapon: if ( this.Weapon != null ) { return this.Weapon.Rarity; } break; case ArticleType.Skill: if ( this.Skill != null ) { return this.Skill.Rarity; } break; } return 0; } }

    /// <summary>
    /// シリアライズ用コールバック
    /// </summary>
    public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		// Writes the same keys the serialization constructor reads; range and the cached master
		// records are left out and rebuilt after loading.
		info.AddValue( "id", this.id, typeof(uint) );
		// Article type, currency, season and license are written as their raw strings, so the
		// stored text round-trips unparsed.
		info.AddValue( "article_type", this.articleType, typeof(string) );
		info.AddValue( "article_id", this.articleId, typeof(uint) );
		info.AddValue( "num", this.num, typeof(uint) );
		info.AddValue( "material_item_id_1", this.materialItemId_1, typeof(uint) );
		info.AddValue( "material_num_1", this.materialNum_1, typeof(uint) );
		info.AddValue( "material_item_id_2", this.materialItemId_2, typeof(uint) );
		info.AddValue( "material_num_2", this.materialNum_2, typeof(uint) );
		info.AddValue( "shop_no", this.shopNo, typeof(byte) );
		info.AddValue( "tab", this.tab, typeof(byte) );
		info.AddValue( "price", this.price, typeof(uint) );
		info.AddValue( "currency", this.currency, typeof(string) );
		info.AddValue( "start_date", this.startDate, typeof(string) );
		info.AddValue( "end_date", this.endDate, typeof(string) );
		// Written as int to match the (int) read in the serialization constructor; a type mismatch
		// there would make the load fall back to 0.
		info.AddValue( "country_level", this.countryLevel, typeof(int) );
		info.AddValue( "finished_quest_id", this.finishedQuestId, typeof(uint) );
		info.AddValue( "season", this.season, typeof(string) );
		info.AddValue( "license", this.license, typeof(string) );
		// Uses the same bonus_lottery key as both constructors.
		info.AddValue( "bonus_lottery", this.bonusLotteryId, typeof(uint) );
		info.AddValue( "date", this.date, typeof(string) );
	}
}
