/*
 * Holds one read-only distribution record that pairs a category id with an article type, article
 * id and quantity. The record is loaded from a web data dictionary of strings or restored from
 * serialization data, and GetObjectData writes it back. The nested CategoryIDs enum names the
 * category values, but the record keeps categoryId as a plain uint and never converts it, so any
 * comparison with the enum needs a cast. The article type stays a string until ArticleType is
 * read. Construction, restore and GetObjectData share one set of snake_case keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterDistribution : ISerializable
{
#region Enums

	/// <summary>
	/// カテゴリID.
	/// </summary>
	public enum CategoryIDs
	{
		/// <summary>なし</summary>
		None					= 0,
		/// <summary>冒険者たちのキャンプ【1回目】</summary>
		InitializeNPC_1			= 1,
		/// <summary>冒険者たちのキャンプ【2回目】</summary>
		InitializeNPC_2			= 2,
		/// <summary>冒険者たちのキャンプ【3回目】</summary>
		InitializeNPC_3			= 3,
		/// <summary>冒険者たちのキャンプ【4回目】</summary>
		InitializeNPC_4			= 4,
		/// <summary>冒険者たちのキャンプ【5回目】</summary>
		InitializeNPC_5			= 5,
		/// <summary>冒険者たちのキャンプ【6回目】</summary>
		InitializeNPC_6			= 6,
		/// <summary>冒険者たちのキャンプ【7回目】</summary>
		InitializeNPC_7			= 7,
		/// <summary>冒険者たちのキャンプ【8回目】</summary>
		InitializeNPC_8			= 8,
		/// <summary>冒険者たちのキャンプ【9回目】</summary>
		InitializeNPC_9			= 9,
		/// <summary>冒険者たちのキャンプ【10回目】</summary>
		InitializeNPC_10		= 10,
		/// <summary>冒険者たちのキャンプ【11回目】</summary>
		InitializeNPC_11		= 11,
		/// <summary>冒険者たちのキャンプ【12回目】</summary>
		InitializeNPC_12		= 12,
		/// <summary>冒険者たちのキャンプ【13回目】</summary>
		InitializeNPC_13		= 13,
		/// <summary>冒険者たちのキャンプ【14回目】</summary>
		InitializeNPC_14		= 14,
		/// <summary>冒険者たちのキャンプ【15回目】</summary>
		InitializeNPC_15		= 15,
		/// <summary>冒険者たちのキャンプ【16(現在の最終)回目】</summary>
		InitializeNPC_16		= 16,
		
		/// <summary>プレイヤー配置</summary>
		InitializePC_1			= 17,
		
		/// <summary>見習い</summary>
		Student					= 18,
		/// <summary>探検者</summary>
		Adult					= 19,
		/// <summary>旅人</summary>
		Traveler				= 20,
		/// <summary>騎士</summary>
		Knight					= 21,
		/// <summary>ナイトリーダー</summary>
		KnightLeader			= 22,
		/// <summary>ストライカー</summary>
		Striker					= 23,
		/// <summary>ストライカーリーダー</summary>
		StrikerLeader			= 24,
		/// <summary>ガンナー</summary>
		Gunner					= 25,
		/// <summary>ガンナーリーダー</summary>
		GunnerLeader			= 26,
		/// <summary>王様</summary>
		King					= 27,
		
		/// <summary>剣技闘技場優勝：騎士</summary>
		DDWinKnight				= 28,
		/// <summary>剣技闘技場優勝：ストライカー</summary>
		DDWinStriker			= 29,
		/// <summary>剣技闘技場優勝：ガンナー</summary>
		DDWinGunner				= 30,
		/// <summary>剣技闘技場2位</summary>
		DDCupSecond				= 31,
		/// <summary>英雄騎士</summary>
		HeroKnight				= 32,
		/// <summary>英雄ストライカー</summary>
		HeroStriker				= 33,
		/// <summary>英雄ガンナー</summary>
		HeroGunner				= 34,
		
		/// <summary>ナイツちゃんぴおん</summary>
		KnightsChivalricChamp	= 35,
		/// <summary>ナイツちゃんぴおん2位</summary>
		KnightsChivalricSecond	= 36,
		/// <summary>ナイツ選抜ちゃんぴおん</summary>
		KnightsChooseChamp		= 37,
		/// <summary>ナイツ選抜ちゃんぴおん2位</summary>
		KnightsChooseSecond		= 38,
		/// <summary>ストライカーズリーグちゃんぴおん</summary>
		StrikersLeagueChamp		= 39,
		/// <summary>ストライカーズリーグちゃんぴおん2位</summary>
		StrikersLeagueSecond	= 40,
		/// <summary>エナジーコンテストちゃんぴおん</summary>
		EnaConChamp				= 41,
		/// <summary>エナジーコンテストメンバー</summary>
		EnaConMember			= 42,
		/// <summary>釣りおおかみ座ちゃんぴおん</summary>
		FishingChamp			= 43,
		/// <summary>釣りおおかみ座メンバー</summary>
		FishingSecond			= 44,
		/// <summary>釣りおおかみ座メンバー</summary>
		FishingThird			= 45,
	}
#endregion

	/// <summary>
	/// Record id, read from the "id" key and exposed unchanged by Id.
	/// </summary>
	private uint id;
	/// <summary>
	/// カテゴリID.
	/// </summary>
	private uint categoryId;
	/// <summary>
	/// アイテムタイプ.
	/// </summary>
	private string articleType;
	/// <summary>
	/// アイテムオブジェクトID.
	/// </summary>
	private uint articleId;
	/// <summary>
	/// 数量.
	/// </summary>
	private ushort num;
	/// <summary>
	/// Kept as the raw string from "date". Nothing here parses or compares it.
	/// </summary>
	private string date;
	
	/// <summary>
	/// Webデータからの生成時のコンストラクタ
	/// </summary>
	public MasterDistribution (Dictionary<string,object> json)
	{
		// All six keys are required. The indexer throws KeyNotFoundException for a missing key,
		// and the casts throw InvalidCastException for non-string values.
		id = uint.Parse((string)json["id"]);
		categoryId = uint.Parse((string)json["category_id"]);
		articleType = (string)json["article_type"];
		articleId = uint.Parse((string)json["article_id"]);
		// ushort.Parse bounds the quantity to 0..65535. Both "70000" and a negative string such as
		// "-1" throw OverflowException.
		num = ushort.Parse((string)json["num"]);
		date = (string)json["date"];
	}

	/// <summary>
	/// シリアライズからの生成時のコンストラクタ
	/// </summary>
	public MasterDistribution (SerializationInfo info, StreamingContext context)
	{
		// Mirrors GetObjectData key for key. Each unboxing cast needs the stored object to be
		// exactly the requested type, so num must come back as a ushort, not an int.
		id = (uint)UnityUtility.GetSerializationInfoValue(info, "id", typeof(uint));
		categoryId = (uint)UnityUtility.GetSerializationInfoValue(info, "category_id", typeof(uint));
		articleType = (string)UnityUtility.GetSerializationInfoValue(info, "article_type", typeof(string));
		articleId = (uint)UnityUtility.GetSerializationInfoValue(info, "article_id", typeof(uint));
		num = (ushort)UnityUtility.GetSerializationInfoValue(info, "num", typeof(ushort));
		date = (string)UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));
	}

	public uint Id
	{
		get { return this.id; }
	}

	/// <summary>
	/// カテゴリID.
	/// </summary>
	public uint CategoryId
	{
		get { return this.categoryId; }
	}

	/// <summary>
	/// アイテムタイプ.
	/// </summary>
	public ArticleType ArticleType
	{
		// Converts the stored string on each read, so repeated reads repeat the parse. The field
		// itself never holds the enum.
		get { return EnumUtility.Parse<ArticleType>(this.articleType); }
	}

	/// <summary>
	/// アイテムオブジェクトID.
	/// </summary>
	public uint ArticleId
	{
		get { return this.articleId; }
	}

	/// <summary>
	/// 数量.
	/// </summary>
	public ushort Num
	{
		get { return this.num; }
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
		// Writes articleType as the raw string rather than the parsed enum, so saving and
		// restoring never run the ArticleType conversion.
		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("category_id", this.categoryId, typeof(uint));
		info.AddValue("article_type", this.articleType, typeof(string));
		info.AddValue("article_id", this.articleId, typeof(uint));
		info.AddValue("num", this.num, typeof(ushort));
		info.AddValue("date", this.date, typeof(string));
	}
}
