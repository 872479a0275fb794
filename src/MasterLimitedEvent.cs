using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// イベント情報管理のマスターデータ
/// </summary>
[Serializable]
public class MasterLimitedEvent : ISerializable
{
	/// <summary>
	/// ID
	/// </summary>
	private uint eventId;

	/// <summary>
	/// イベント名
	/// </summary>
	private string name;

	/// <summary>
	/// タイプ
	/// </summary>
	private string type;

	/// <summary>
	/// 詳細文
	/// </summary>
	private string description;

	/// <summary>
	/// 開始日時
	/// </summary>
	private string begDate;

	/// <summary>
	/// 開催期間日時
	/// </summary>
	private string periodDate;

	/// <summary>
	/// 終了日時
	/// </summary>
	private string endDate;

	/// <summary>
	/// 遷移URL
	/// </summary>
	private string url;

	/// <summary>
	/// バナー
	/// </summary>
	private string banner;

	/// <summary>
	/// 更新日時
	/// </summary>
	private string date;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">取得したAPIパラメータ</param>
	public MasterLimitedEvent(Dictionary<string, object> json)
	{
		// Unlike the other masters every key is required here: a missing key throws
		// KeyNotFoundException and the record is not built.
		eventId	 = uint.Parse((string)json["event_id"]);
		name		= (string)json["name"];
		type		= (string)json["type"];
		description = (string)json["description"];
		begDate	 = (string)json["beg_date"];
		periodDate  = (string)json["period_date"];
		endDate	 = (string)json["end_date"];
		url		 = (string)json["url"];
		banner	  = (string)json["banner"];
		date		= (string)json["date"];
	}

	/// <summary>
	/// コンストラクタ(取得したシリアライズから作成する)
	/// </summary>
	/// <param name="info">SerializationInfo</param>
	/// <param name="context">StreamingContext</param>
	public MasterLimitedEvent(SerializationInfo info, StreamingContext context)
	{
		// GetUInt32 and GetString read the same names written by GetObjectData; a missing name
		// falls back to 0 or null instead of failing the whole load.
		try { eventId = info.GetUInt32("event_id"); }
		catch (SerializationException) { eventId = 0; }

		// A missing name restores as null, so callers reading Name must handle null.
		try { name = info.GetString("name"); }
		catch (SerializationException) { name = null; }

		// A null type later reads as LimitedEventType.Unknown through the Type property.
		try { type = info.GetString("type"); }
		catch (SerializationException) { type = null; }

		try { description = info.GetString("description"); }
		catch (SerializationException) { description = null; }

		try { begDate = info.GetString("beg_date"); }
		catch (SerializationException) { begDate = null; }

		// periodDate is the second bound used by IsHoldingPeriod, and endDate below is the bound
		// used by IsActiveDate, so the two checks can disagree for the same event.
		try { periodDate = info.GetString("period_date"); }
		catch (SerializationException) { periodDate = null; }

		try { endDate = info.GetString("end_date"); }
		catch (SerializationException) { endDate = null; }

		try { url = info.GetString("url"); }
		catch (SerializationException) { url = null; }

		try { banner = info.GetString("banner"); }
		catch (SerializationException) { banner = null; }

		try { date = info.GetString("date"); }
		catch (SerializationException) { date = null; }
	}

	/// <summary>
	/// IDを取得.
	/// </summary>
	public uint EventId { get { return eventId; } }

	/// <summary>
	/// イベント名を取得.
	/// </summary>
	public string Name { get { return name; } }

	/// <summary>
	/// タイプを取得.
	/// </summary>
	public LimitedEventType Type { get { return type != null ? EnumUtility.Parse<LimitedEventType>(type) : LimitedEventType.Unknown; } }

	/// <summary>
	/// ダンジョン系のイベントかどうか.
	/// </summary>
	public bool IsDungeon { get { return Type == LimitedEventType.Dungeon; } }

	/// <summary>
	/// PVP系のイベントかどうか.
	/// </summary>
	public bool IsPvp { get { return Type == LimitedEventType.PvP; } }

	/// <summary>
	/// 降臨系のイベントかどうか.
	/// </summary>
	public bool IsJob { get { return Type == LimitedEventType.Job; } }

	/// <summary>
	/// 詳細文を取得.
	/// </summary>
	public string Description { get { return description; } }

	/// <summary>
	/// 公開日時を取得.
	/// </summary>
	public string BegDate { get { return begDate; } }

	/// <summary>
	/// 開催期間日時を取得.
	/// </summary>
	public string PeriodDate { get { return periodDate; } }

	/// <summary>
	/// 開催期間内かどうか.
	/// </summary>
	public bool IsHoldingPeriod { get { return GameSystem.Instance.IsDateWithin(begDate, periodDate); } }

	/// <summary>
	/// 終了日付を取得.
	/// </summary>
	public string EndDate { get { return endDate; } }

	/// <summary>
	/// 開催日時内かどうか.
	/// </summary>
	public bool IsActiveDate { get { return GameSystem.Instance.IsDateWithin(begDate, endDate); } }

	/// <summary>
	/// 遷移URLを取得.
	/// </summary>
	public string Url { get { return url; } }

	/// <summary>
	/// バナー名を取得.
	/// </summary>
	public string Banner { get { return banner; } }

	/// <summary>
	/// 更新日時を取得
	/// </summary>
	public string Date { get { return date; } }

	/// <summary>
	/// GetObjectData
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// type is stored as its raw string so the Type property parses it the same way for server
		// and cached records.
		info.AddValue("event_id", eventId, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("type", type, typeof(string));
		info.AddValue("description", description, typeof(string));
		info.AddValue("beg_date", begDate, typeof(string));
		info.AddValue("period_date", periodDate, typeof(string));
		info.AddValue("end_date", endDate, typeof(string));
		info.AddValue("url", url, typeof(string));
		info.AddValue("banner", banner, typeof(string));
		info.AddValue("date", date, typeof(string));
	}
}
