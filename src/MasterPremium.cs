/*
 * Holds one premium-membership master row: a ticket ID, the hours it adds and an active period. It
 * can be built from a parsed API dictionary or from a SerializationInfo. GetObjectData writes the
 * keys the serialization constructor reads back, so a saved copy reloads to the same values.
 * IsActiveDate passes the start and end dates to GameSystem.Instance.IsDateWithin.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// プレミアム会員情報管理のマスターデータ
/// </summary>
[Serializable]
public class MasterPremium : ISerializable
{
	/// <summary>
	/// ID
	/// </summary>
	private uint premiumId;

	/// <summary>
	/// チケットID
	/// </summary>
	private uint ticketId;

	/// <summary>
	/// 加算時間
	/// </summary>
	private uint addHour;

	/// <summary>
	/// 開始日時
	/// </summary>
	private string begDate;

	/// <summary>
	/// 終了日時
	/// </summary>
	private string endDate;

	/// <summary>
	/// 更新日時
	/// </summary>
	private string date;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">取得したAPIパラメータ</param>
	public MasterPremium(Dictionary<string, object> json)
	{
		// Each key is optional; absent numbers become 0 and absent dates null. Present numeric
		// text must fit a uint, so "-1" or "4294967296" makes uint.Parse throw.
		premiumId	= json.ContainsKey("premium_id")	? uint.Parse((string)json["premium_id"])	: 0;
		ticketId	= json.ContainsKey("ticket_id")		? uint.Parse((string)json["ticket_id"])		: 0;
		addHour		= json.ContainsKey("add_hour")		? uint.Parse((string)json["add_hour"])		: 0;
		// The period comes from the beg_active and end_active keys, not beg_date and end_date, and
		// the serialized form keeps those same key names.
		begDate		= json.ContainsKey("beg_active")	? (string)json["beg_active"]				: null;
		endDate		= json.ContainsKey("end_active")	? (string)json["end_active"]				: null;
		date		= json.ContainsKey("date")	? (string)json["date"]				: null;
	}

	/// <summary>
	/// コンストラクタ(取得したシリアライズから作成する)
	/// </summary>
	/// <param name="info">SerializationInfo</param>
	/// <param name="context">StreamingContext</param>
	public MasterPremium(SerializationInfo info, StreamingContext context)
	{
		// Each field is read in its own try block, so a missing entry resets only that field to
		// the JSON constructor's default.
		try { premiumId = info.GetUInt32("premium_id"); }
		catch(SerializationException) { premiumId = 0; }

		try { ticketId = info.GetUInt32("ticket_id"); }
		catch(SerializationException) { ticketId = 0; }

		try { addHour = info.GetUInt32("add_hour"); }
		catch(SerializationException) { addHour = 0; }

		try { begDate = info.GetString("beg_active"); }
		catch(SerializationException) { begDate = null; }

		try { endDate = info.GetString("end_active"); }
		catch(SerializationException) { endDate = null; }

		try { date = info.GetString("date"); }
		catch (SerializationException) { date = null; }
	}

	/// <summary>
	/// IDを取得.
	/// </summary>
	public uint PremiumId { get { return premiumId; } }

	/// <summary>
	/// チケットIDを取得.
	/// </summary>
	public uint TicketId { get { return ticketId; } }

	/// <summary>
	/// 加算時間数を取得.
	/// </summary>
	public uint AddHourValue { get { return addHour; } }

	/// <summary>
	/// 開始日時を取得.
	/// </summary>
	public string BegDate { get { return begDate; } }

	/// <summary>
	/// 終了日時を取得.
	/// </summary>
	public string EndDate { get { return endDate; } }

	/// <summary>
	/// 更新日時を取得.
	/// </summary>
	public string Date { get { return date; } }

	/// <summary>
	/// 開催日時内かどうか.
	/// </summary>
	public bool IsActiveDate { get { return GameSystem.Instance.IsDateWithin(begDate, endDate); } }

	/// <summary>
	/// ISerializable経由のデータ設定
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Keys and types must stay in step with the reads in the serialization constructor, where
		// GetUInt32 reads these uint values back.
		info.AddValue("premium_id", premiumId, typeof(uint));
		info.AddValue("ticket_id", ticketId, typeof(uint));
		info.AddValue("add_hour", addHour, typeof(uint));
		info.AddValue("beg_active", begDate, typeof(string));
		info.AddValue("end_active", endDate, typeof(string));
		info.AddValue("date", date, typeof(string));
	}
}
