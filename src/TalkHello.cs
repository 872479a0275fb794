/// <summary>
/// Replaces the placeholders $(HELLO)$, $(weather)$ and $(season)$ in a talk line with text chosen
/// by speaker, listener and the current game state. Speaker and listener are each sorted into one
/// of nine kinds; if either has no human, the kind is Limit and the text is returned untouched. For
/// each placeholder found, getTotalIndex turns the hour, weather or season slot plus the two kinds
/// into a line number within that key's text resource, and a missing resource or a line past its
/// end gives "...". A placeholder whose state matches no case is left in place.
/// </summary>
public static class TalkHello
{
	private enum helloIndex
	{
		Adult, Child, Baby,
		King, Queen, Priest, Miko, Fighter, Traveler,
		Limit,
	}
	private enum keyHello
	{
		HELLO,
		weather,
		season,
	}
	/// <summary>
	/// Ordered like keyHello: Convert walks the keys in enum order and uses the same position here,
	/// so both lists must stay aligned.
	/// </summary>
	private static string[] convertHello = new string[] {
		"TalkHello",
		"TalkWeather",
		"TalkSeason",
	};
	/// <summary>
	/// The two markers wrap the enum name, e.g. keyHello.weather becomes "$(weather)$".
	/// </summary>
	private static string headKey { get { return "$("; } }
	private static string footKey { get { return ")$"; } }

	private static helloIndex getHelloIndex(HumanData man)
	{
		if (man != null) {
			// Group rules come before age: a royal who is not king, or a temple member who is
			// neither male nor female, falls through to Adult, Baby or Child.
			switch (man.Company) {
			case HumanData.Group.Royal:
				if (man.IsKing) {
					if (man.IsMale) return helloIndex.King;
					if (man.IsFemale) return helloIndex.Queen;
				}
				break;
			case HumanData.Group.Temple:
				if (man.IsMale) return helloIndex.Priest;
				if (man.IsFemale) return helloIndex.Miko;
				break;
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
				return helloIndex.Fighter;
			case HumanData.Group.Traveler:
				return helloIndex.Traveler;
			}
			if (man.IsAdult) return helloIndex.Adult;
			if (man.IsBaby) return helloIndex.Baby;
			return helloIndex.Child;
		}
		return helloIndex.Limit;
	}
	private static string key2str(keyHello key)
	{
		return string.Format("{0}{1}{2}", headKey, key.ToString(), footKey);
	}
	private static int getTotalIndex(keyHello key, helloIndex spk, helloIndex lsn)
	{
		int rs_ = -1;
		switch (key) {
		case keyHello.HELLO:
			switch (WorldData.SaveData.Today.ValueHour) {
			case GameDate.Hour.Morning:	rs_ = 0; break;
			case GameDate.Hour.Night:	rs_ = 2; break;
			default:					rs_ = 1; break;
			}
			break;
		case keyHello.weather:
			// A star day overrides the weather with slot 5; weather types not listed leave -1, so
			// that placeholder is not replaced.
			if (WorldData.SaveData.Today.IsStarDay) rs_ = 5;
			else {
				switch (WorldData.CurrentWeather) {
				case WeatherData.WeatherType.Fine:
				case WeatherData.WeatherType.Clear:	rs_ = 0; break;
				case WeatherData.WeatherType.Cloudy:	rs_ = 1; break;
				case WeatherData.WeatherType.Rain:	rs_ = 2; break;
				case WeatherData.WeatherType.Snow:	rs_ = 3; break;
				case WeatherData.WeatherType.Mist:
				case WeatherData.WeatherType.Fog:		rs_ = 4; break;
				}
			}
			break;
		case keyHello.season:
			switch (WorldData.SaveData.Today.ValueSeason4) {
			case GameDate.Season.Spring:	rs_ = 0; break;
			case GameDate.Season.Summer:	rs_ = 1; break;
			case GameDate.Season.Autumn:	rs_ = 2; break;
			case GameDate.Season.Winter:	rs_ = 3; break;
			}
			break;
		}
		if (rs_ >= 0) {
			// Each slot spans Limit*Limit = 81 lines, then speaker*9 + listener; e.g. night (2)
			// with a Priest (5) speaking to a Child (1) gives 2*81 + 5*9 + 1 = 208.
			rs_ *= (int)helloIndex.Limit * (int)helloIndex.Limit;
			return rs_ + ((int)spk * (int)helloIndex.Limit + (int)lsn);
		}
		return -1;
	}
	public static string Convert(string msg, AnimalData speaker, AnimalData listener)
	{
		string rs_ = msg;
		// Quick check for any placeholder before the two speakers are classified.
		if (rs_.Contains(headKey)) {
			helloIndex spk_ = getHelloIndex(speaker.GetHuman);
			helloIndex lsn_ = getHelloIndex(listener.GetHuman);
			if (spk_ != helloIndex.Limit && lsn_ != helloIndex.Limit) {
				int ndx_ = 0;
				foreach (keyHello key_ in System.Enum.GetValues(typeof(keyHello))) {
					string oldval_ = key2str(key_);
					if (rs_.Contains(oldval_)) {
						int hln_ = getTotalIndex(key_, spk_, lsn_);
						if (hln_ >= 0) {
							var hlns_ = ResourceLoad.Textlines(convertHello[ndx_]);
							string newval_;
							if (hlns_ != null && hln_ < hlns_.Length) newval_ = hlns_[hln_];
							else newval_ = "...";
							rs_ = rs_.Replace(oldval_, newval_);
						}
					}
					// ndx_ advances for every key, matched or not, so it stays the index into
					// convertHello.
					ndx_++;
				}
			}
		}
		return rs_;
	}
}
