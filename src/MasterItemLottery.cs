/*
 * Holds one row of item-lottery master data, built either from a parsed API dictionary whose
 * values are strings or from a SerializationInfo when a stored copy is read back. Both
 * constructors give a missing key the value 0 or null. GetObjectData writes the same key names the
 * serialization constructor reads, so writing and then reading returns the same field values. The
 * season is kept as raw text and converted to GameDate.Season each time the Season property is
 * read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// マスターアイテム抽選クラス
/// </summary>
[Serializable]
public class MasterItemLottery : ISerializable
{
	/// <summary>
	/// ID
	/// </summary>
	private uint id;

	/// <summary>
	/// 抽選ID
	/// </summary>
	private uint lotteryId;

	/// <summary>
	/// 確率
	/// </summary>
	private ushort wait;

	/// <summary>
	/// 主城レベル条件
	/// </summary>
	private int countryLevel;

	/// <summary>
	/// クリア条件クエストID
	/// </summary>
	private uint finishedQuestId;

	/// <summary>
	/// イベントシーズン
	/// </summary>
	private string season;

	/// <summary>
	/// アイテムID
	/// </summary>
	private uint itemId;

	/// <summary>
	/// 数値
	/// </summary>
	private ushort num;

	/// <summary>
	/// 更新日時
	/// </summary>
	private string date;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">取得したAPIパラメータ</param>
	public MasterItemLottery(Dictionary<string, object> json)
	{
		// Every key is optional: a missing key leaves 0 for numbers and null for text. A key that
		// is present must hold a string, since the (string) cast throws InvalidCastException for
		// any other boxed type.
		id				  = json.ContainsKey("id")                ? uint.Parse((string)json["id"])               : 0;
		lotteryId		   = json.ContainsKey("lottery_id")        ? uint.Parse((string)json["lottery_id"])       : 0;
		// ushort holds 0 to 65535, so text such as "70000" makes ushort.Parse throw
		// OverflowException instead of clamping; num below has the same limit.
		wait				= json.ContainsKey("wait")              ? ushort.Parse((string)json["wait"])               : (ushort)0;
		// countryLevel is the only signed number here, so int.Parse accepts text like "-1", which
		// uint.Parse rejects for the uint fields.
		countryLevel		= json.ContainsKey("country_level")     ? int.Parse((string)json["country_level"])     : 0;
		finishedQuestId	 = json.ContainsKey("finished_quest_id") ? uint.Parse((string)json["finished_quest_id"]) : 0;
		// season is kept unparsed; the Season property runs EnumUtility.Parse on it at every read,
		// so a bad value surfaces only then.
		season			  = json.ContainsKey("season")            ? (string)json["season"]                       : null;
		itemId			  = json.ContainsKey("item_id")           ? uint.Parse((string)json["item_id"])          : 0;
		num				 = json.ContainsKey("num")               ? ushort.Parse((string)json["num"])            : (ushort)0;
		date				= json.ContainsKey("date")              ? (string)json["date"]                         : null;
	}

	/// <summary>
	/// コンストラクタ(取得したシリアライズから作成する)
	/// </summary>
	/// <param name="info">SerializationInfo</param>
	/// <param name="context">StreamingContext</param>
	public MasterItemLottery(SerializationInfo info, StreamingContext context)
	{
		// Each field is read in its own try block, so a stored entry that is missing costs only
		// that field. It falls back to the same default the JSON constructor uses, and the rest of
		// the object still loads.
		try { id = (uint)info.GetValue("id", typeof(uint)); }
		catch (SerializationException) { id = 0; }

		try { lotteryId = (uint)info.GetValue("lottery_id", typeof(uint)); }
		catch (SerializationException) { lotteryId = 0; }

		try { wait = (ushort)info.GetValue("wait", typeof(ushort)); }
		catch (SerializationException) { wait = 0; }

		try { countryLevel = (int)info.GetValue("country_level", typeof(int)); }
		catch (SerializationException) { countryLevel = 0; }

		try { finishedQuestId = (uint)info.GetValue("finished_quest_id", typeof(uint)); }
		catch (SerializationException) { finishedQuestId = 0; }

		try { season = (string)info.GetValue("season", typeof(string)); }
		catch (SerializationException) { season = null; }

		try { itemId = (uint)info.GetValue("item_id", typeof(uint)); }
		catch (SerializationException) { itemId = 0; }

		try { num = (ushort)info.GetValue("num", typeof(ushort)); }
		catch (SerializationException) { num = 0; }

		try { date = (string)info.GetValue("date", typeof(string)); }
		catch (SerializationException) { date = null; }
	}

	/// <summary>
	/// IDを取得.
	/// </summary>
	public uint Id { get { return id; } }

	/// <summary>
	/// 抽選IDを取得.
	/// </summary>
	public uint LotteryId { get { return lotteryId; } }

	/// <summary>
	/// 確率を取得.
	/// </summary>
	public ushort Wait { get { return wait; } }

	/// <summary>
	/// 主城レベルを取得.
	/// </summary>
	public int CountryLevel { get { return countryLevel; } }

	/// <summary>
	/// クリア条件クエストIDを取得.
	/// </summary>
	public uint FinishedQuestId { get { return finishedQuestId; } }

	/// <summary>
	/// 季節イベント名を取得.
	/// </summary>
	public GameDate.Season Season { get { return EnumUtility.Parse<GameDate.Season>(season); } }

	/// <summary>
	/// アイテムIDを取得.
	/// </summary>
	public uint ItemId { get { return itemId; } }

	/// <summary>
	/// 数値を取得.
	/// </summary>
	public ushort Num { get { return num; } }

	/// <summary>
	/// 更新日時を取得.
	/// </summary>
	public string Date { get { return date; } }

	/// <summary>
	/// ISerializable経由のデータ設定
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		// Key names and types here must match the ones the serialization constructor reads.
		// Renaming a key on only one side silently turns that field into its default on the next
		// load.
		info.AddValue("id", id, typeof(uint));
		info.AddValue("lottery_id", lotteryId, typeof(uint));
		info.AddValue("wait", wait, typeof(ushort));
		info.AddValue("country_level", countryLevel, typeof(int));
		info.AddValue("finished_quest_id", finishedQuestId, typeof(uint));
		info.AddValue("season", season, typeof(string));
		info.AddValue("item_id", itemId, typeof(uint));
		info.AddValue("num", num, typeof(ushort));
		info.AddValue("date", date, typeof(string));
	}
}
