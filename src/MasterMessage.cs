/*
 * Holds one line of conversation text with the conditions it applies to, such as hour, weather,
 * season, speaker, listener and two characters, plus a motion name and face number. The JSON
 * constructor maps absent or empty condition keys to each enum's None. The serialization
 * constructor reads every value through UnityUtility helpers and parses the stored enum names.
 * GetObjectData writes each enum as its name, so a saved record reloads to the same members. When
 * stored data has no usable you_char, the record falls back to None and calls
 * GameSystem.NeedReloadData.
 */
using static ConvertMessage;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// テキストメッセージマスター
/// </summary>
[Serializable]
public class MasterMessage : ISerializable
{
	/// <summary>
	/// マスターデータのパラメータ
	/// </summary>
	private uint id;						// ID
	private string key;						// メッセージ管理キー
	/// <summary>
	/// The condition fields hold None when the JSON gives no value for them; GetObjectData stores
	/// them by name, "None" included.
	/// </summary>
	private MsgHour hour;					// 時間帯
	private MsgWeather weather;				// 天候
	private MsgSeason season;				// 季節
	private MsgPerson speaker;				// 発言者
	private MsgPerson listener;				// 対象者
	private MsgCharacter character;			// 会話キャラクター
	/// <summary>
	/// youCharacter is the only field whose absence in stored data leads to a
	/// GameSystem.NeedReloadData call; see the serialization constructor.
	/// </summary>
	private MsgCharacter youCharacter;		// ユーザー側キャラクター
	private string msg;						// 会話文
	private string motion;					// 身振り
	/// <summary>
	/// face defaults to 0 when its JSON key is missing or empty, and motion stays null in that
	/// case.
	/// </summary>
	private int face;						// 表情
	private string date;					// 更新日時

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">取得したAPIパラメータ</param>
	public MasterMessage(Dictionary<string, object> json)
	{
		// id, key, msg and date are read with the indexer, so a row missing any of them throws
		// KeyNotFoundException; the other keys are optional.
		id = uint.Parse((string)json["id"]);
		key = (string)json["key"];

		// obj is reused for each optional key. getStrJson returns null both for a missing key and
		// for an empty string, so "" and an absent key both take the None branch.
		string obj;
		if((obj = getStrJson("hour", json)) != null)
		{
			hour = EnumUtility.Parse<MsgHour>(obj);
		}
		else
		{
			hour = MsgHour.None;
		}

		if((obj = getStrJson("weather", json)) != null)
		{
			weather = EnumUtility.Parse<MsgWeather>(obj);
		}
		else
		{
			weather = MsgWeather.None;
		}

		if((obj = getStrJson("season", json)) != null)
		{
			season = EnumUtility.Parse<MsgSeason>(obj);
		}
		else
		{
			season = MsgSeason.None;
		}

		if((obj = getStrJson("speaker", json)) != null)
		{
			speaker = EnumUtility.Parse<MsgPerson>(obj);
		}
		else
		{
			speaker = MsgPerson.None;
		}

		if((obj = getStrJson("listener", json)) != null)
		{
			listener = EnumUtility.Parse<MsgPerson>(obj);
		}
		else
		{
			listener = MsgPerson.None;
		}

		if((obj = getStrJson("character", json)) != null)
		{
			character = EnumUtility.Parse<MsgCharacter>(obj);
		}
		else
		{
			character = MsgCharacter.None;
		}

		if((obj = getStrJson("you_char", json)) != null)
		{
			youCharacter = EnumUtility.Parse<MsgCharacter>(obj);
		}
		else
		{
			youCharacter = MsgCharacter.None;
		}

		msg = (string)json["msg"];
		motion = getStrJson("motion", json);

		if((obj = getStrJson("face", json)) != null)
		{
			// A present, non-empty face must be integer text: "3" gives 3, while "smile" makes
			// int.Parse throw FormatException.
			face = int.Parse(obj);
		}
		else
		{
			face = 0;
		}

		date = (string)json["date"];
	}

	/// <summary>
	/// コンストラクタ(取得したシリアライズから作成する)
	/// </summary>
	/// <param name="info">SerializationInfo</param>
	/// <param name="context">StreamingContext</param>
	public MasterMessage(SerializationInfo info, StreamingContext context)
	{
		id = (uint)UnityUtility.GetSerializationInfoValue(info, "id", typeof(uint));
		key = UnityUtility.GetSerializationInfoString(info, "key");
		hour = EnumUtility.Parse<MsgHour>(UnityUtility.GetSerializationInfoString(info, "hour"));
		weather = EnumUtility.Parse<MsgWeather>(UnityUtility.GetSerializationInfoString(info, "weather"));
		season = EnumUtility.Parse<MsgSeason>(UnityUtility.GetSerializationInfoString(info, "season"));
		speaker = EnumUtility.Parse<MsgPerson>(UnityUtility.GetSerializationInfoString(info, "speaker"));
		listener = EnumUtility.Parse<MsgPerson>(UnityUtility.GetSerializationInfoString(info, "listener"));
		character = EnumUtility.Parse<MsgCharacter>(UnityUtility.GetSerializationInfoString(info, "character"));
		// flagNoYouChar records that the stored record lacks a usable you_char. The fallback to
		// None and the reload call wait until every other field has been read.
		var flagNoYouChar = false;
		// The bare catch handles any exception from reading or parsing you_char, not only
		// SerializationException, and treats it the same as a missing or empty entry.
		try
		{
			var youChar = UnityUtility.GetSerializationInfoString(info, "you_char");
			if(string.IsNullOrEmpty(youChar))
			{
				flagNoYouChar = true;
			}
			else
			{
				youCharacter = EnumUtility.Parse<MsgCharacter>(youChar);
			}
		}
		catch
		{
			flagNoYouChar = true;
		}
		msg = UnityUtility.GetSerializationInfoString(info, "msg");
		motion = UnityUtility.GetSerializationInfoString(info, "motion");
		face = (int)UnityUtility.GetSerializationInfoValue(info, "face", typeof(int));
		date = UnityUtility.GetSerializationInfoString(info, "date");

		// シリアライズになく再取得が必要だと判断された場合
		if(flagNoYouChar)
		{
			// Only you_char gets this fallback. The other fields are read through UnityUtility
			// with no local check here.
			youCharacter = MsgCharacter.None;
			GameSystem.NeedReloadData();
		}
	}

	/// <summary>
	/// IDを取得.
	/// </summary>
	public uint Id { get { return id; } }

	/// <summary>
	/// メッセージ管理キーを取得.
	/// </summary>
	public string Key { get { return key; } }

	/// <summary>
	/// 時間帯を取得.
	/// </summary>
	public MsgHour Hour { get { return hour; } }

	/// <summary>
	/// 天候を取得.
	/// </summary>
	public MsgWeather Weather { get { return weather; } }

	/// <summary>
	/// 季節を取得.
	/// </summary>
	public MsgSeason Season { get { return season; } }

	/// <summary>
	/// 発言者を取得.
	/// </summary>
	public MsgPerson Speaker { get { return speaker; } }

	/// <summary>
	/// 対象者を取得.
	/// </summary>
	public MsgPerson Listener { get { return listener; } }

	/// <summary>
	/// 会話キャラクターを取得.
	/// </summary>
	public MsgCharacter Character { get { return character; } }

	/// <summary>
	/// ユーザー側キャラクターを取得.
	/// </summary>
	public MsgCharacter YouCharacter { get { return youCharacter; } }

	/// <summary>
	/// 会話文を取得.
	/// </summary>
	public string Message { get { return msg; } }

	/// <summary>
	/// 身振りを取得.
	/// </summary>
	public string MotionName { get { return motion; } }

	/// <summary>
	/// 表情を取得.
	/// </summary>
	public int FaceNumber { get { return face; } }

	/// <summary>
	/// 更新日時を取得.
	/// </summary>
	public string Date { get { return date; } }


	/// <summary>
	/// キーから値を取得.
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="json">APIパラメータ</param>
	/// <returns>値(無い、または空ならnull)</returns>
	private string getStrJson(string key, Dictionary<string, object> json)
	{
		// A present key must hold a string, or the cast throws InvalidCastException. A null value
		// passes the cast and is returned as null, like an empty string.
		if (json.ContainsKey(key))
		{
			var str = (string)json[key];
			if (!string.IsNullOrEmpty(str))
			{
				return str;
			}
		}
		return null;
	}

	/// <summary>
	/// ISerializable経由のデータ設定
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", id, typeof(uint));
		info.AddValue("key", key, typeof(string));
		// Enums are written as member names, which the serialization constructor parses back with
		// EnumUtility.Parse. A None value is saved as the non-empty text "None", so a you_char
		// written here does not trigger a reload on the next load.
		info.AddValue("hour", hour.ToString(), typeof(string));
		info.AddValue("weather", weather.ToString(), typeof(string));
		info.AddValue("season", season.ToString(), typeof(string));
		info.AddValue("speaker", speaker.ToString(), typeof(string));
		info.AddValue("listener", listener.ToString(), typeof(string));
		info.AddValue("character", character.ToString(), typeof(string));
		info.AddValue("you_char", youCharacter.ToString(), typeof(string));
		info.AddValue("msg", msg, typeof(string));
		info.AddValue("motion", motion, typeof(string));
		info.AddValue("face", face, typeof(int));
		info.AddValue("date", date, typeof(string));
	}
}
