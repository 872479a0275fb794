/*
 * Holds one notice row of master data with its display period, link, banner, guide ID and a
 * category, loaded either from a parsed API dictionary or from a SerializationInfo. Both loaders
 * turn the category text into CategoryType through setCategory, and GetObjectData writes the
 * category back as its enum name so the next load can parse it again. The remaining fields default
 * to 0 or null when their key is absent. IsActiveDate passes begDate and endDate to GameSystem,
 * while IsCampaign and IsShopNotice group categories for callers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// ローカルお知らせマスター
/// </summary>
[Serializable]
public class MasterLocalNotice : ISerializable
{
	/// <summary>
	/// 種類
	/// </summary>
	public enum CategoryType
	{
		/// <summary>
		/// Unknown is the enum's zero value. In this class it is assigned directly only when the
		/// serialized data lacks a category entry; missing or empty category text goes to Notice
		/// through setCategory instead.
		/// </summary>
		Unknown, // 未初期化
		Notice, // お知らせ
		Gacha, // ガチャ
		Gacha2, // ガチャ2
		Info, // 運営からのお知らせ
		Gacha3, // ガチャ3
		/// <summary>
		/// Shop1 through Shop6, ShopCharges and the three TradeShop members are the ten values
		/// IsShopNotice groups together. A new shop category must be added there as well to count
		/// as a shop notice.
		/// </summary>
		Shop1,
		Shop2,
		Shop3,
		Shop4,
		Shop5,
		Shop6,
		ShopCharges, // 課金周り
		TradeShop1, // 交易所
		TradeShop2, // 交易所
		TradeShop3,	// 交易所
		/// <summary>
		/// Categories are saved and read back by member name, not number. Renaming a member sends
		/// stored data carrying the old name through EnumUtility.Parse with text that no longer
		/// matches.
		/// </summary>
		Campaign, // キャンペーン
	}

	/// <summary>
	/// ID
	/// </summary>
	private uint noticeId;

	/// <summary>
	/// メッセージ
	/// </summary>
	private string msg;

	/// <summary>
	/// 開始日時
	/// </summary>
	private string begDate;

	/// <summary>
	/// 終了日時
	/// </summary>
	private string endDate;

	/// <summary>
	/// 公開日時
	/// </summary>
	private string viewDate;

	/// <summary>
	/// 遷移URL
	/// </summary>
	private string url;

	/// <summary>
	/// 付属画像
	/// </summary>
	private string banner;

	/// <summary>
	/// ガイドID
	/// </summary>
	private uint guideId;

	/// <summary>
	/// 更新日時
	/// </summary>
	private string date;

	/// <summary>
	/// カテゴリ
	/// </summary>
	private MasterLocalNotice.CategoryType category;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">取得したAPIパラメータ</param>
	public MasterLocalNotice(Dictionary<string, object> json)
	{
		// Every key is optional. Present values must be strings, and notice_id and guide_id must
		// parse as unsigned 32-bit integers or uint.Parse throws.
		noticeId	= json.ContainsKey("notice_id")				? uint.Parse((string)json["notice_id"])		: 0;
		begDate		= json.ContainsKey("beg_date")				? (string)json["beg_date"]					: null;
		endDate		= json.ContainsKey("end_date")				? (string)json["end_date"]					: null;
		viewDate	= json.ContainsKey("view_date")				? (string)json["view_date"]					: null;
		msg			= json.ContainsKey("msg")					? (string)json["msg"]						: null;
		url			= json.ContainsKey("url")					? (string)json["url"]						: null;
		banner		= json.ContainsKey("banner")				? (string)json["banner"]					: null;
		guideId		= json.ContainsKey("guide_id")				? uint.Parse((string)json["guide_id"])		: 0;
		date		= json.ContainsKey("date")					? (string)json["date"]						: null;
		// The category is set last through setCategory, which treats a missing key and an empty
		// string alike and picks Notice for both.
		setCategory(json.ContainsKey("category")				? (string)json["category"]					: null);
	}

	/// <summary>
	/// コンストラクタ(取得したシリアライズから作成する)
	/// </summary>
	/// <param name="info">SerializationInfo</param>
	/// <param name="context">StreamingContext</param>
	public MasterLocalNotice(SerializationInfo info, StreamingContext context)
	{
		// Each field has its own try block, so an entry absent from the stored data leaves only
		// that field at its default instead of failing the whole object.
		try { noticeId = info.GetUInt32("notice_id"); }
		catch(SerializationException) { noticeId = 0; }

		try { begDate = info.GetString("beg_date"); }
		catch(SerializationException) { begDate = null; }

		try { endDate = info.GetString("end_date"); }
		catch(SerializationException) { endDate = null; }

		try { viewDate = info.GetString("view_date"); }
		catch(SerializationException) { viewDate = null; }

		try { msg = info.GetString("msg"); }
		catch (SerializationException) { msg = null; }

		try { url = info.GetString("url"); }
		catch(SerializationException) { url = null; }

		try { banner = info.GetString("banner"); }
		catch(SerializationException) { banner = null; }

		try { guideId = info.GetUInt32("guide_id"); }
		catch(SerializationException) { guideId = 0; }

		try { date = info.GetString("date"); }
		catch(SerializationException) { date = null; }

		// A missing category entry lands in the catch and gives Unknown, whereas the JSON
		// constructor turns a missing key into Notice. A stored empty string still reaches
		// setCategory and becomes Notice.
		try { setCategory(info.GetString("category")); }
		catch (SerializationException) { category = CategoryType.Unknown; }
	}

	/// <summary>
	/// ID取得.
	/// </summary>
	public uint NoticeId { get { return noticeId; } }

	/// <summary>
	/// 内容を取得.
	/// </summary>
	public string Message { get { return msg; } }

	/// <summary>
	/// 開始日時を取得
	/// </summary>
	public string BegDate { get { return begDate; } }

	/// <summary>
	/// 終了日時を取得
	/// </summary>
	public string EndDate { get { return endDate; } }

	/// <summary>
	/// データ検索可能な期間内かどうか
	/// </summary>
	public bool IsActiveDate { get { return GameSystem.Instance.IsDateWithin(begDate, endDate); } }

	/// <summary>
	/// 表示開始日時を取得
	/// </summary>
	public string ViewDate { get { return viewDate; } }

	/// <summary>
	/// 遷移URLを取得.
	/// </summary>
	public string Url { get { return url; } }

	/// <summary>
	/// バナー名を取得.
	/// </summary>
	public string Banner { get { return banner; } }

	/// <summary>
	/// ガイドIDを取得.
	/// </summary>
	public uint GuideId { get { return guideId; } }

	/// <summary>
	/// 更新日時を取得
	/// </summary>
	public string Date { get { return date; } }

	/// <summary>
	/// カテゴリを返す
	/// </summary>
	public MasterLocalNotice.CategoryType GetCategory { get { return category; } }

	/// <summary>
	/// カテゴリを設定する
	/// </summary>
	/// <param name="cat">カテゴリ</param>
	private void setCategory(string cat)
	{
		// IsNullOrEmpty covers both a missing value and an empty one, so either way the notice
		// falls back to Notice instead of being parsed.
		if(!string.IsNullOrEmpty(cat))
		{
			category = EnumUtility.Parse<CategoryType>(cat);
		}
		else
		{
			category = CategoryType.Notice;
		}
	}

	/// <summary>
	/// キャンペーングループかどうか
	/// </summary>
	public bool IsCampaign { get { return category == CategoryType.Campaign; } }

	/// <summary>
	/// 課金系のお知らせかどうか
	/// </summary>
	public bool IsShopNotice { get {
		// Ten of the seventeen categories count as shop notices: the six Shop values, ShopCharges
		// and the three TradeShop values. Campaign, Info, Notice, Unknown and the Gacha values do
		// not.
		return
			category == CategoryType.Shop1 ||
			category == CategoryType.Shop2 ||
			category == CategoryType.Shop3 ||
			category == CategoryType.Shop4 ||
			category == CategoryType.Shop5 ||
			category == CategoryType.Shop6 ||
			category == CategoryType.ShopCharges ||
			category == CategoryType.TradeShop1 ||
			category == CategoryType.TradeShop2 ||
			category == CategoryType.TradeShop3;
	} }

	/// <summary>
	/// ISerializableのGetObjectData
	/// </summary>
	/// <param name="info">SerializationInfo</param>
	/// <param name="context">StreamingContext</param>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Keys match the ones the serialization constructor reads. The category is written as its
		// name, for example "Campaign", so setCategory can parse it back to the same member.
		info.AddValue("notice_id", noticeId, typeof(uint));
		info.AddValue("beg_date", begDate, typeof(string));
		info.AddValue("end_date", endDate, typeof(string));
		info.AddValue("view_date", viewDate, typeof(string));
		info.AddValue("msg", msg, typeof(string));
		info.AddValue("url", url, typeof(string));
		info.AddValue("banner", banner, typeof(string));
		info.AddValue("guide_id", guideId, typeof(uint));
		info.AddValue("date", date, typeof(string));
		info.AddValue("category", category.ToString(), typeof(string));
	}
}
