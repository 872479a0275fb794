/*
 * Chooses and holds the current weather for a weather zone. One table, loaded from the
 * "WeatherData" JSON resource and shared by every instance, maps zone to day to hour to
 * weather-name/percentage pairs. A "*" key stands in for a missing day or hour. CurrentWeather
 * returns the held weather when it is known and otherwise rolls a weighted random pick.
 * UpdateWeather clears the held value, rolls, stores the result and reports whether it changed.
 * Only the weather byte is saved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 天候データクラス
/// </summary>
[Serializable]
public class WeatherData
{
	/// <summary>
	/// Static cache shared by all instances, filled on first need by initialyze.
	/// </summary>
	[NonSerialized] static Dictionary<string,object> jsonWeather = null;

	/// <summary>
	/// 天候種類
	/// </summary>
	public enum WeatherType
	{
		Unknown,
		Fine,
		Clear,
		Cloudy,
		Rain,
		Snow,
		Mist,
		Fog,
		Dead,
		ShadyForest,
		DuskyForest,
		DarkForest,
		ShadyCave,
		DuskyCave,
		DarkCave,
	}
	public enum Background
	{
		Unknown,
		Fine,
		Cloudy,
		Night,
	}

	/// <summary>
	/// Zone used for the next roll. When Unknown, it is resolved from the player's area, or from
	/// the new-port area when there is no player.
	/// </summary>
	[NonSerialized] private AreaData.WeatherZone tmpZone;
	private WeatherType curWeather;

	public WeatherData()
	{
		initialyze();
		curWeather = WeatherType.Unknown;
		UpdateWeather(AreaData.WeatherZone.Unknown);
	}
	public WeatherData(AreaData.WeatherZone zone)
	{
		initialyze();
		curWeather = WeatherType.Unknown;
		UpdateWeather(zone);
	}

	/// <summary>
	/// ロード用、CalculateWeatherを実行するまで天気は不明になる
	/// </summary>
	protected WeatherData(bool load)
	{
		// Reads the single byte written by Save5792. A saved Unknown triggers a fresh roll on the
		// next CurrentWeather read.
		curWeather = (WeatherType)SaveManager.ReadByte(false);
		tmpZone = AreaData.WeatherZone.Unknown;
		initialyze();
	}

	/// <summary>
	/// 現在の天気を取得する
	/// </summary>
	public WeatherType CurrentWeather { get {
		if(curWeather != WeatherType.Unknown)
			return curWeather;

		// 条件を取得、指定がなかったらエラーNoneを返す
		int day = WorldData.SaveData.Today.ValueDay + 1;
		GameDate.Hour hour = WorldData.SaveData.Today.ValueHour;
		if(tmpZone == AreaData.WeatherZone.Unknown) {
			HumanData player = WorldData.PlayerData;
			AreaName area = (player != null) ? player.NowArea : WorldData.NewPortArea;
			tmpZone = AreaData.GetWeatherZone(area);
		}
		AreaData.WeatherZone zone = tmpZone;

		string name = day.ToString();
		initialyze();
		if(jsonWeather.ContainsKey(zone.ToString())) {
			// 該当場所情報を取得、指定がなかったらerrorを返す
			Dictionary<string, object> jsonDay = (Dictionary<string, object>)jsonWeather[zone.ToString()];
			if(jsonDay == null)
				return WeatherType.Unknown;

			// 日を元にJson日付情報を取得、指定がなかったら指定パターンで検査
			if(!jsonDay.ContainsKey(name))
				name = "*";
			if(jsonDay.ContainsKey(name)) {
				Dictionary<string, object> jsonHour = (Dictionary<string, object>)jsonDay[name];
				if(jsonHour == null)
					return WeatherType.Unknown;

				// 時間を元にJson日付時間情報を取得、指定がなかったら指定パターンで検査
				string nameHour = hour.ToString();
				if(!jsonHour.ContainsKey(nameHour))
					nameHour = "*";
				if(jsonHour.ContainsKey(nameHour)) {
					Dictionary<string, object> json = (Dictionary<string, object>)jsonHour[nameHour];
					if(json == null)
						return WeatherType.Unknown;

					// Subtracts each weight from the roll and returns the first entry that brings
					// it to 0 or below. For example, with Fine 60 and Rain 40, a roll of 70 goes
					// to 10 after Fine and then to -30, so Rain is picked. Weights that never
					// reach the roll give Unknown.
					int rand = UnityUtility.RangeRandom(0, 100);
					foreach(KeyValuePair<string,object> pair in json) {
						// 指定された値から検査分を減算、それが0以下だったら、Weatherを返して処理を終了する
						rand -= int.Parse((string)pair.Value);
						if(rand <= 0)
							return EnumUtility.Parse<WeatherType>(pair.Key);
					}
					return WeatherType.Unknown;		// 有効な値が検出できなかった場合
				}
				return WeatherType.Unknown;
			}
			return WeatherType.Unknown;
		}
		else {
			return WeatherType.Unknown;
		}
	}}
	private static void initialyze()
	{
		if(jsonWeather == null) {
			jsonWeather = ResourceLoad.Json( "WeatherData" );
		}
	}

	/// <summary>
	/// 天気を展開する、これ自体はあまり処理負荷がない
	/// </summary>
	public bool UpdateWeather(AreaData.WeatherZone zone)
	{
		tmpZone = zone;
		WeatherType prev = curWeather;
		curWeather = WeatherType.Unknown;

		// curWeather was cleared just above, so this always rolls a new pick instead of returning
		// the old value.
		WeatherType update = CurrentWeather;
		bool modified = false;
		if(prev != update)
			modified = true;
		curWeather = update;

		return modified;
	}

	/// <summary>
	/// 入力保存用関数
	/// </summary>
	public void Save5792()
	{
		// 保存対象の変数設定
		SaveManager.Write((byte)curWeather);
	}

	/// <summary>
	/// ロード処理
	/// </summary>
	public static WeatherData Load5792()
	{
		// Builds the instance through the protected loading constructor, which reads from the save
		// stream.
		return new WeatherData(true);
	}

}
