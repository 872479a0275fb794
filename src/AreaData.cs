/*
 * Holds fixed data for every area, loaded on first use from a JSON resource chosen by language,
 * and answers queries about areas: name, scene, music, weather, price, map position and who may
 * enter. Every per-area lookup goes through getAreaInfo, which reads the shared dictionary built
 * once by allAreaInfo and falls back to a fresh default record for areas the data does not list.
 * Searches by type or flag scan that dictionary, and their results are either rebuilt on each call
 * or cached in static fields after the first scan. TestDungeonLicense holds the entry rules, and
 * CheckDungeonLicense, FreeRandomAreas and ChoiceRandomDungeon rely on it to filter where a
 * character may go.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class AreaData
{
	/// <summary>
	/// Members are read by name from the JSON "type" and "discount" strings, so renaming one
	/// changes which data records match it. Home2F and Striker2F are grouped by IsHome2FArea, and
	/// Reserved marks an area that IsCanNotEnterNPCArea treats as closed to non-players.
	/// </summary>
	public enum AreaType
	{
		None,
		Port,
		Home,
		Farm,
		Dungeon,
		King,
		Knight,
		Striker,
		Magic,
		Tavern,
		Miko,
		Priest,
		Entrance,
		AccessFarm,
		Stadium1,
		Stadium2,
		Stadium3,
		Pub,
		Market,
		PublicSpace,
		AccessDungeon,
		AccessDungeon1_k,
		AccessDungeon2_k,
		AccessDungeon3_k,
		AccessDungeon1_s,
		AccessDungeon2_s,
		AccessDungeon3_s,
		AccessDungeon1_m,
		AccessDungeon2_m,
		AccessDungeon3_m,
		AtriumGarden,
		GreenHouse,
		CraftKnight,
		CraftStriker,
		CraftGunner,
		Ranch,
		CowShed,
		CraftCheese,
		Orchard,
		ImportShop,
		SocietyHall,
		Parliament,
		Thermae,
		Rendezvous,
		Alter,
		OutsideStadium1,
		OutsideStadium2,
		StrikerVillage,
		Bazaar,
		EventDungeon,
		Reserved,
		Home2F,
		Striker2F
	}

	/// <summary>
	/// Read from the JSON "keyword" field. Unknown is the default for areas without a keyword, and
	/// FreeRandomAreas skips every area whose keyword is anything other than Unknown.
	/// </summary>
	public enum HomeCategory
	{
		Unknown,
		Unique,
		Residence,
		Castle,
		Striker,
		Gunner,
		Farmer,
		Fountain,
		Tavern
	}

	/// <summary>
	/// Read from the JSON "map_type" field. In this class only MyHome is tested, by IsHomeArea.
	/// </summary>
	public enum MapType
	{
		None,
		Normal,
		MyHome,
		MyFarm,
		Tavern,
		Library
	}

	/// <summary>
	/// Read from the JSON "WeatherType" field. IsInside, IsOutsideOption, IsOutsideBGM and
	/// IsOutsideTalk each split these members into inside and outside in a different way.
	/// </summary>
	public enum WeatherZone
	{
		Unknown,
		Indoor,
		Plain,
		Forest,
		Mountain,
		ShadyForest,
		DuskyForest,
		DarkForest,
		ShadyCave,
		DuskyCave,
		DarkCave
	}

	/// <summary>
	/// One record per area. Every field is public and writable because the loader starts from the
	/// None defaults and overwrites only the fields that the JSON supplies.
	/// </summary>
	private class areaInfo
	{
		public AreaName Area;

		public string Name;

		public AreaType Type;

		public HomeCategory Keyword;

		/// <summary>
		/// Base price before HomePrice applies its lock check and company discount.
		/// </summary>
		public int Price;

		/// <summary>
		/// The AreaType whose matching company pays one tenth of Price in HomePrice; None means no
		/// discount applies.
		/// </summary>
		public AreaType Discount;

		public string Bgm;

		public string BgmNight;

		public string Scene;

		public WeatherZone Weather;

		public bool IsMofu;

		public bool IsMine;

		public bool IsHerb;

		public bool IsFishing;

		public bool IsPlant;

		public bool IsDateSpot;

		public bool IsDelivery;

		public MapType Map;

		public float AutoMoveX;

		public float AutoMoveY;

		/// <summary>
		/// Holds the JSON value multiplied by three, not the raw value.
		/// </summary>
		public int CameraType;

		public float MapX;

		public float MapY;

		public float ColliderR;

		/// <summary>
		/// Builds a new instance on every access, so the loader can change the copy it gets for one
		/// entry without touching other records or later fallbacks. The defaults are price
		/// 10000000, collider radius 2, and empty, zero or false for everything else.
		/// </summary>
		public static areaInfo None => new areaInfo(AreaName.unknown, null, AreaType.None, HomeCategory.Unknown, 10000000, AreaType.None, null, null, null, WeatherZone.Unknown, MapType.None, isMofu: false, isMine: false, isHerb: false, isFishing: false, isPlant: false, isDateSpot: false, isDelivery: false, 0f, 0f, 0, 0f, 0f, 2f);

		/// <summary>
		/// True only when Area was set to a real name; the None fallback keeps AreaName.unknown.
		/// </summary>
		public bool IsExist => Area != AreaName.unknown;

		public areaInfo(AreaName area, string name, AreaType type, HomeCategory keyword, int price, AreaType discount, string bgm, string bgmNight, string scene, WeatherZone weather, MapType map, bool isMofu, bool isMine, bool isHerb, bool isFishing, bool isPlant, bool isDateSpot, bool isDelivery, float autoMoveX, float autoMoveY, int cameraType, float mapX, float mapY, float colliderR)
		{
			Area = area;
			Name = name;
			Type = type;
			Keyword = keyword;
			Price = price;
			Discount = discount;
			Bgm = bgm;
			BgmNight = bgmNight;
			Scene = scene;
			Weather = weather;
			IsMofu = isMofu;
			IsMine = isMine;
			IsHerb = isHerb;
			IsFishing = isFishing;
			IsPlant = isPlant;
			IsDateSpot = isDateSpot;
			IsDelivery = isDelivery;
			Map = map;
			AutoMoveX = autoMoveX;
			AutoMoveY = autoMoveY;
			CameraType = cameraType;
			MapX = mapX;
			MapY = mapY;
			ColliderR = colliderR;
		}
	}

	/// <summary>
	/// Null until allAreaInfo has loaded the resource. If the resource is missing it stays null, so
	/// the next access tries the load again.
	/// </summary>
	private static Dictionary<AreaName, areaInfo> areaInfos;

	public const int FarmBlockNum = 8;

	public const int FarmSoilNum = 12;

	/// <summary>
	/// Fixed candidate home areas, read by IsImuHome and FreeImuHomes.
	/// </summary>
	public static readonly AreaName[] ImuHomes = new AreaName[12]
	{
		AreaName.area_kinghome,
		AreaName.area_garden_c,
		AreaName.area_garden_p,
		AreaName.area_tavern1,
		AreaName.area_stable,
		AreaName.area_orchard,
		AreaName.area_classroom,
		AreaName.area_reference,
		AreaName.area_marketstreet,
		AreaName.area_castlestreet,
		AreaName.area_river_m,
		AreaName.area_workshop_s
	};

	public static AreaName YomiArea => AreaName.area_yomi;

	public static AreaName BegBeastArea => AreaName.area_trail;

	/// <summary>
	/// Builds the whole table on the first access and returns the cached dictionary after that.
	/// Each JSON key becomes one entry, and each field present with non-empty text replaces its
	/// default.
	/// </summary>
	private static Dictionary<AreaName, areaInfo> allAreaInfo
	{
		get
		{
			if (areaInfos == null)
			{
				Dictionary<AreaName, areaInfo> dictionary = new Dictionary<AreaName, areaInfo>();
				// The resource name gets the current language suffix, so each language has its own
				// data. A null result leaves areaInfos unset.
				Dictionary<string, object> dictionary2 = ResourceLoad.Json("AreaData" + LanguageSettings.ResourceFooter);
				if (dictionary2 != null)
				{
					using (Dictionary<string, object>.Enumerator enumerator = dictionary2.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							KeyValuePair<string, object> current = enumerator.Current;
							AreaName areaName = EnumUtility.Parse<AreaName>(current.Key);
							// Takes a fresh copy of the defaults so fields missing from this entry
							// keep the None values.
							areaInfo areaInfo = areaInfo.None;
							areaInfo.Area = areaName;
							// An entry whose value is null is still added, with every field left
							// at its default apart from Area.
							Dictionary<string, object> dictionary3 = (Dictionary<string, object>)current.Value;
							if (dictionary3 != null)
							{
								// Each field follows the same pattern: a missing key or empty text
								// keeps the default. The (string) cast throws for non-string
								// values, so every field must be stored as text.
								string text = (dictionary3.ContainsKey("name") ? ((string)dictionary3["name"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Name = text;
								}
								text = (dictionary3.ContainsKey("type") ? ((string)dictionary3["type"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Type = EnumUtility.Parse<AreaType>(text);
								}
								text = (dictionary3.ContainsKey("keyword") ? ((string)dictionary3["keyword"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Keyword = EnumUtility.Parse<HomeCategory>(text);
								}
								text = (dictionary3.ContainsKey("price") ? ((string)dictionary3["price"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Price = UnityUtility.ParseInt(text);
								}
								text = (dictionary3.ContainsKey("discount") ? ((string)dictionary3["discount"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Discount = EnumUtility.Parse<AreaType>(text);
								}
								text = (dictionary3.ContainsKey("bgm") ? ((string)dictionary3["bgm"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Bgm = text;
								}
								text = (dictionary3.ContainsKey("bgm_night") ? ((string)dictionary3["bgm_night"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.BgmNight = text;
								}
								text = (dictionary3.ContainsKey("scene") ? ((string)dictionary3["scene"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Scene = text;
								}
								text = (dictionary3.ContainsKey("WeatherType") ? ((string)dictionary3["WeatherType"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Weather = EnumUtility.Parse<WeatherZone>(text);
								}
								text = (dictionary3.ContainsKey("map_type") ? ((string)dictionary3["map_type"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.Map = EnumUtility.Parse<MapType>(text);
								}
								text = (dictionary3.ContainsKey("Mofu") ? ((string)dictionary3["Mofu"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsMofu = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("Mine") ? ((string)dictionary3["Mine"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsMine = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("Herb") ? ((string)dictionary3["Herb"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsHerb = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("Fishing") ? ((string)dictionary3["Fishing"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsFishing = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("Plant") ? ((string)dictionary3["Plant"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsPlant = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("DateSpot") ? ((string)dictionary3["DateSpot"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsDateSpot = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("Delivery") ? ((string)dictionary3["Delivery"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.IsDelivery = UnityUtility.ParseBool(text);
								}
								text = (dictionary3.ContainsKey("automove_x") ? ((string)dictionary3["automove_x"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.AutoMoveX = UnityUtility.ParseFloat(text);
								}
								text = (dictionary3.ContainsKey("automove_y") ? ((string)dictionary3["automove_y"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.AutoMoveY = UnityUtility.ParseFloat(text);
								}
								text = (dictionary3.ContainsKey("CameraType") ? ((string)dictionary3["CameraType"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									// The stored value is three times the parsed number; for
									// example "2" gives 6, which GetEventCameraType returns
									// unchanged.
									areaInfo.CameraType = UnityUtility.ParseInt(text) * 3;
								}
								text = (dictionary3.ContainsKey("map_x") ? ((string)dictionary3["map_x"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.MapX = UnityUtility.ParseFloat(text);
								}
								text = (dictionary3.ContainsKey("map_y") ? ((string)dictionary3["map_y"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.MapY = UnityUtility.ParseFloat(text);
								}
								text = (dictionary3.ContainsKey("collider_r") ? ((string)dictionary3["collider_r"]) : null);
								if (!string.IsNullOrEmpty(text))
								{
									areaInfo.ColliderR = UnityUtility.ParseFloat(text);
								}
							}
							// Dictionary.Add throws if two keys parse to the same AreaName.
							dictionary.Add(areaName, areaInfo);
						}
					}
					// The cache is assigned only after the loop finishes, so an exception during
					// parsing leaves areaInfos null.
					areaInfos = dictionary;
				}
			}
			return areaInfos;
		}
	}

	/// <summary>
	/// Cache fields for the single-area properties below. AreaName.unknown means not found yet, so
	/// a getter scans again on every call until an area of its type exists.
	/// </summary>
	private static AreaName cacheMikoHome = AreaName.unknown;

	private static AreaName cachePriestHome = AreaName.unknown;

	private static AreaName cacheKingHome = AreaName.unknown;

	private static AreaName cacheKnightLeaderHome = AreaName.unknown;

	private static AreaName cacheGunnerLeaderHome = AreaName.unknown;

	private static AreaName thermaeArea = AreaName.unknown;

	private static AreaName ladaHouse = AreaName.unknown;

	private static AreaName cheeseArea = AreaName.unknown;

	private static AreaName craftKingArea = AreaName.unknown;

	private static AreaName craftStrikerArea = AreaName.unknown;

	private static AreaName craftGunnerArea = AreaName.unknown;

	private static AreaName atriumGardenArea = AreaName.unknown;

	private static AreaName greenHouseArea = AreaName.unknown;

	private static AreaName orchardArea = AreaName.unknown;

	private static AreaName pubArea = AreaName.unknown;

	private static AreaName marketArea = AreaName.unknown;

	private static AreaName importShopArea = AreaName.unknown;

	private static AreaName stadium2Area = AreaName.unknown;

	private static AreaName societyHalLArea = AreaName.unknown;

	private static AreaName parliamentArea = AreaName.unknown;

	/// <summary>
	/// Returns the loaded record or a fresh None record. Callers therefore get null names, scenes
	/// and music, Type None, Keyword Unknown and price 10000000 for unlisted areas.
	/// </summary>
	private static areaInfo getAreaInfo(AreaName area)
	{
		if (allAreaInfo.ContainsKey(area))
		{
			return allAreaInfo[area];
		}
		return areaInfo.None;
	}

	/// <summary>
	/// Unknown maps to the "all categories" label, and any value outside the listed members returns
	/// null.
	/// </summary>
	public static string GetHomeCategoryLabel(HomeCategory category)
	{
		switch (category)
		{
		case HomeCategory.Unknown:
			return SystemTextExt.GetText(SystemText.HomeCategoryAll);
		case HomeCategory.Unique:
			return SystemTextExt.GetText(SystemText.HomeCategoryUnique);
		case HomeCategory.Residence:
			return SystemTextExt.GetText(SystemText.HomeCategoryResidence);
		case HomeCategory.Castle:
			return SystemTextExt.GetText(SystemText.HomeCategoryCastle);
		case HomeCategory.Striker:
			return SystemTextExt.GetText(SystemText.HomeCategoryStriker);
		case HomeCategory.Gunner:
			return SystemTextExt.GetText(SystemText.HomeCategoryGunner);
		case HomeCategory.Farmer:
			return SystemTextExt.GetText(SystemText.HomeCategoryFarmer);
		case HomeCategory.Fountain:
			return SystemTextExt.GetText(SystemText.HomeCategoryFountain);
		case HomeCategory.Tavern:
			return SystemTextExt.GetText(SystemText.HomeCategoryTavern);
		default:
			return null;
		}
	}

	public static HomeCategory GetHomeKeyword(AreaName home)
	{
		return getAreaInfo(home).Keyword;
	}

	/// <summary>
	/// Returns false when the man's home has the Unique, Residence or Striker keyword and he, or
	/// his husband, is the leader of his family. Every other home keyword returns true.
	/// </summary>
	public static bool TestEnableLeaderHouse(HumanData man)
	{
		switch (GetHomeKeyword(man.HomeArea))
		{
		case HomeCategory.Unique:
		case HomeCategory.Residence:
		case HomeCategory.Striker:
			// GetHusband is checked for null before its ManId is read, so an unmarried man is
			// tested only against his own id.
			if (man.Familys.Leader == man.ManId || (man.GetHusband != null && man.Familys.Leader == man.GetHusband.ManId))
			{
				return false;
			}
			break;
		}
		return true;
	}

	public static WeatherZone GetWeatherZone(AreaName area)
	{
		return getAreaInfo(area).Weather;
	}

	/// <summary>
	/// True for Plain, Forest, Mountain and the three forest variants; false for caves, Indoor and
	/// Unknown.
	/// </summary>
	public static bool IsOutsideOption(AreaName area)
	{
		switch (GetWeatherZone(area))
		{
		case WeatherZone.ShadyCave:
		case WeatherZone.DuskyCave:
		case WeatherZone.DarkCave:
		case WeatherZone.Unknown:
		case WeatherZone.Indoor:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Only Indoor counts as inside, so an area with Unknown weather is neither inside here nor
	/// outside in IsOutsideOption.
	/// </summary>
	public static bool IsInside(AreaName area)
	{
		WeatherZone weatherZone = GetWeatherZone(area);
		if (weatherZone != WeatherZone.Indoor)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Narrower than IsOutsideOption because the forest variants are also excluded, which leaves
	/// Plain, Forest and Mountain.
	/// </summary>
	public static bool IsOutsideBGM(AreaName area)
	{
		switch (GetWeatherZone(area))
		{
		case WeatherZone.Unknown:
		case WeatherZone.Indoor:
		case WeatherZone.ShadyForest:
		case WeatherZone.DuskyForest:
		case WeatherZone.DarkForest:
		case WeatherZone.ShadyCave:
		case WeatherZone.DuskyCave:
		case WeatherZone.DarkCave:
			return false;
		default:
			return true;
		}
	}

	/// <summary>
	/// Lists the outside zones explicitly. It agrees with IsOutsideBGM for every declared member,
	/// but returns false for any value outside the enum, where IsOutsideBGM returns true.
	/// </summary>
	public static bool IsOutsideTalk(AreaName area)
	{
		switch (GetWeatherZone(area))
		{
		case WeatherZone.Plain:
		case WeatherZone.Forest:
		case WeatherZone.Mountain:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Event dungeons count as dungeons here. DungeonAreas and ChoiceRandomDungeon's default list
	/// include only the plain Dungeon type.
	/// </summary>
	public static bool IsDungeon(AreaName area)
	{
		AreaType areaType = GetAreaType(area);
		if (areaType == AreaType.Dungeon || areaType == AreaType.EventDungeon)
		{
			return true;
		}
		return false;
	}

	public static bool IsEventDungeon(this AreaName area)
	{
		if (GetAreaType(area) == AreaType.EventDungeon)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null when entry is allowed or the area is not a dungeon, and otherwise returns the
	/// text of the first failing check. The checks run in order: record missing or out of period,
	/// then midnight, then license, then a reserved schedule.
	/// </summary>
	public static string CheckDungeonLicense(AreaName area, HumanData man)
	{
		string result = null;
		if (man != null && IsDungeon(area))
		{
			MasterDungeon dungeonRecord = Master.GetDungeonRecord(area);
			if (dungeonRecord == null || !dungeonRecord.IsActiveDate)
			{
				result = SystemTextExt.GetText(SystemText.DungeonOutOfPeriod);
			}
			else if (WorldData.SaveData.Today.IsMidNight)
			{
				result = SystemTextExt.GetText(SystemText.DungeonCancelNight);
			}
			else if (!TestDungeonLicense(man, man.NowArea, testReserve: false))
			{
				result = string.Format(SystemTextExt.GetText(SystemText.DungeonCannotEnter), GetDungeonLicenseText(WorldData.PlayerData.NowArea));
			}
			else if (GameSystem.Instance.ScheduleManager.TestReserve(WorldData.PlayerData))
			{
				result = SystemTextExt.GetText(SystemText.DungeonCancelEnter);
			}
		}
		return result;
	}

	/// <summary>
	/// True exactly when CheckDungeonLicense produced no message, which includes a null man or a
	/// non-dungeon area.
	/// </summary>
	public static bool IsDungeonLicense(AreaName area, HumanData man)
	{
		return CheckDungeonLicense(area, man) == null;
	}

	public static string GetSceneName(AreaName key)
	{
		return getAreaInfo(key).Scene;
	}

	/// <summary>
	/// Reads WorldData.LoadCurrentAreaName on every access; nothing is cached.
	/// </summary>
	public static string CurrentSceneName => GetSceneName(WorldData.LoadCurrentAreaName);

	public static string GetAreaName(this AreaName key)
	{
		return getAreaInfo(key).Name;
	}

	public static string CurrentAreaName => GetAreaName(WorldData.LoadCurrentAreaName);

	public static AreaType GetAreaType(AreaName key)
	{
		return getAreaInfo(key).Type;
	}

	public static AreaType GetDiscountType(AreaName key)
	{
		return getAreaInfo(key).Discount;
	}

	public static AreaType CurrentAreaType => GetAreaType(WorldData.LoadCurrentAreaName);

	/// <summary>
	/// Returns a new list on each call, in dictionary enumeration order, so callers may change it
	/// freely.
	/// </summary>
	private static List<AreaName> findAreas(AreaType type)
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.Type == type)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns the first match in dictionary enumeration order, so when several areas share a type,
	/// which one is returned depends on that order. Returns unknown when there is no match.
	/// </summary>
	private static AreaName findArea(AreaType type)
	{
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.Type == type)
			{
				return value.Area;
			}
		}
		return AreaName.unknown;
	}

	/// <summary>
	/// This finder and the other flag finders below share one pattern: a new list of every area
	/// whose flag is set, with no filtering by entry rules.
	/// </summary>
	private static List<AreaName> findMofuAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsMofu)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	private static List<AreaName> findMineAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsMine)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	private static List<AreaName> findHerbAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsHerb)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	private static List<AreaName> findFishingAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsFishing)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	/// <summary>
	/// True only outside area_fomos, when today's ValueKoku is between 0 and 2 inclusive, and when
	/// ZoneData gives a positive fishing hit value for the area today.
	/// </summary>
	public static bool IsFishingSpot(AreaName area)
	{
		if (!IsFomosArea(area) && (int)WorldData.SaveData.Today.ValueKoku >= 0 && (int)WorldData.SaveData.Today.ValueKoku <= 2 && ZoneData.GetFishingHitValue(area, WorldData.SaveData.Today) > 0)
		{
			return true;
		}
		return false;
	}

	private static List<AreaName> findPlantAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsPlant)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	private static List<AreaName> findDateSpotAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsDateSpot)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	private static List<AreaName> findDeliveryAreas()
	{
		List<AreaName> list = new List<AreaName>();
		foreach (areaInfo value in allAreaInfo.Values)
		{
			if (value.IsDelivery)
			{
				list.Add(value.Area);
			}
		}
		return list;
	}

	/// <summary>
	/// A null array returns false; otherwise this is a linear scan for an equal entry.
	/// </summary>
	public static bool IsContainsArea(AreaName[] areas, AreaName key)
	{
		if (areas != null)
		{
			for (int i = 0; i < areas.Length; i++)
			{
				AreaName areaName = areas[i];
				if (areaName == key)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// These list properties run a new scan on every access and are never cached.
	/// </summary>
	public static List<AreaName> HomeAreas => findAreas(AreaType.Home);

	public static List<AreaName> DungeonAreas => findAreas(AreaType.Dungeon);

	public static List<AreaName> TravelerHomes => findAreas(AreaType.Tavern);

	public static List<AreaName> StrikerHomes => findAreas(AreaType.Striker);

	/// <summary>
	/// Cached after the first scan that finds a Miko-type area. The other single-area properties
	/// below follow the same pattern.
	/// </summary>
	public static AreaName MikoHomes
	{
		get
		{
			if (AreaNameExt.IsUnknown(cacheMikoHome))
			{
				cacheMikoHome = findArea(AreaType.Miko);
			}
			return cacheMikoHome;
		}
	}

	public static AreaName PriestHomes
	{
		get
		{
			if (AreaNameExt.IsUnknown(cachePriestHome))
			{
				cachePriestHome = findArea(AreaType.Priest);
			}
			return cachePriestHome;
		}
	}

	public static AreaName KingHomes
	{
		get
		{
			if (AreaNameExt.IsUnknown(cacheKingHome))
			{
				cacheKingHome = findArea(AreaType.King);
			}
			return cacheKingHome;
		}
	}

	/// <summary>
	/// Picks the Knight-type area with the Unique keyword. If none matches, List.Find returns the
	/// enum's default value. An empty search leaves the cache unknown, so the scan repeats on the
	/// next call.
	/// </summary>
	public static AreaName KnightLeaderHomes
	{
		get
		{
			if (AreaNameExt.IsUnknown(cacheKnightLeaderHome))
			{
				List<AreaName> list = findAreas(AreaType.Knight);
				if (list != null && list.Count > 0)
				{
					cacheKnightLeaderHome = list.Find((AreaName g) => GetHomeKeyword(g) == HomeCategory.Unique);
				}
			}
			return cacheKnightLeaderHome;
		}
	}

	public static AreaName GunnerLeaderHomes
	{
		get
		{
			if (AreaNameExt.IsUnknown(cacheGunnerLeaderHome))
			{
				List<AreaName> list = findAreas(AreaType.Magic);
				if (list != null && list.Count > 0)
				{
					cacheGunnerLeaderHome = list.Find((AreaName g) => GetHomeKeyword(g) == HomeCategory.Unique);
				}
			}
			return cacheGunnerLeaderHome;
		}
	}

	public static List<AreaName> Farms => findAreas(AreaType.Farm);

	/// <summary>
	/// Keeps Home-type areas whose discount type equals aType. For example, KnightHomes are the
	/// homes that members of the Knight company buy at a discount.
	/// </summary>
	private static List<AreaName> getDiscountHouse(AreaType aType)
	{
		List<AreaName> list = findAreas(AreaType.Home);
		List<AreaName> list2 = new List<AreaName>();
		foreach (AreaName item in list)
		{
			if (GetDiscountType(item) == aType)
			{
				list2.Add(item);
			}
		}
		list = null;
		return list2;
	}

	public static List<AreaName> KnightHomes => getDiscountHouse(AreaType.Knight);

	public static List<AreaName> GunnerHomes => getDiscountHouse(AreaType.Magic);

	public static List<AreaName> FarmersHomes => getDiscountHouse(AreaType.Farm);

	public static AreaName ThermaeArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(thermaeArea))
			{
				thermaeArea = findArea(AreaType.Thermae);
			}
			return thermaeArea;
		}
	}

	public static AreaName LadaHouse
	{
		get
		{
			if (AreaNameExt.IsUnknown(ladaHouse))
			{
				ladaHouse = findArea(AreaType.CowShed);
			}
			return ladaHouse;
		}
	}

	public static AreaName CraftCheeseArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(cheeseArea))
			{
				cheeseArea = findArea(AreaType.CraftCheese);
			}
			return cheeseArea;
		}
	}

	/// <summary>
	/// The result is cached in the field craftKingArea.
	/// </summary>
	public static AreaName CraftKnightArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(craftKingArea))
			{
				craftKingArea = findArea(AreaType.CraftKnight);
			}
			return craftKingArea;
		}
	}

	public static AreaName CraftStrikerArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(craftStrikerArea))
			{
				craftStrikerArea = findArea(AreaType.CraftStriker);
			}
			return craftStrikerArea;
		}
	}

	public static AreaName CraftGunnerArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(craftGunnerArea))
			{
				craftGunnerArea = findArea(AreaType.CraftGunner);
			}
			return craftGunnerArea;
		}
	}

	public static AreaName AtriumGardenArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(atriumGardenArea))
			{
				atriumGardenArea = findArea(AreaType.AtriumGarden);
			}
			return atriumGardenArea;
		}
	}

	public static AreaName GreenHouseArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(greenHouseArea))
			{
				greenHouseArea = findArea(AreaType.GreenHouse);
			}
			return greenHouseArea;
		}
	}

	public static AreaName OrchardArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(orchardArea))
			{
				orchardArea = findArea(AreaType.Orchard);
			}
			return orchardArea;
		}
	}

	public static AreaName PubArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(pubArea))
			{
				pubArea = findArea(AreaType.Pub);
			}
			return pubArea;
		}
	}

	public static AreaName MarketArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(marketArea))
			{
				marketArea = findArea(AreaType.Market);
			}
			return marketArea;
		}
	}

	public static AreaName ImportShopArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(importShopArea))
			{
				importShopArea = findArea(AreaType.ImportShop);
			}
			return importShopArea;
		}
	}

	public static AreaName Stadium2Area
	{
		get
		{
			if (AreaNameExt.IsUnknown(stadium2Area))
			{
				stadium2Area = findArea(AreaType.Stadium2);
			}
			return stadium2Area;
		}
	}

	public static AreaName SocietyHallArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(societyHalLArea))
			{
				societyHalLArea = findArea(AreaType.SocietyHall);
			}
			return societyHalLArea;
		}
	}

	public static AreaName ParliamentArea
	{
		get
		{
			if (AreaNameExt.IsUnknown(parliamentArea))
			{
				parliamentArea = findArea(AreaType.Parliament);
			}
			return parliamentArea;
		}
	}

	/// <summary>
	/// Rebuilt on every access, like the other List properties.
	/// </summary>
	public static List<AreaName> LadaRanch => findAreas(AreaType.Ranch);

	/// <summary>
	/// Built once, without the areas that IsCanNotEnterNPCArea blocks, then cached. Callers receive
	/// the shared array itself, so changing its elements changes the cache. The other flag arrays
	/// below work the same way.
	/// </summary>
	public static AreaName[] MofuAreas
	{
		get
		{
			if (mofuAreas == null)
			{
				List<AreaName> list = findMofuAreas();
				list.RemoveAll(IsCanNotEnterNPCArea);
				mofuAreas = list.ToArray();
			}
			return mofuAreas;
		}
	}

	public static AreaName[] MineAreas
	{
		get
		{
			if (mineAreas == null)
			{
				List<AreaName> list = findMineAreas();
				list.RemoveAll(IsCanNotEnterNPCArea);
				mineAreas = list.ToArray();
			}
			return mineAreas;
		}
	}

	public static AreaName[] HerbAreas
	{
		get
		{
			if (herbAreas == null)
			{
				List<AreaName> list = findHerbAreas();
				list.RemoveAll(IsCanNotEnterNPCArea);
				herbAreas = list.ToArray();
			}
			return herbAreas;
		}
	}

	public static AreaName[] FishingAreas
	{
		get
		{
			if (fishingAreas == null)
			{
				List<AreaName> list = findFishingAreas();
				list.RemoveAll(IsCanNotEnterNPCArea);
				fishingAreas = list.ToArray();
			}
			return fishingAreas;
		}
	}

	/// <summary>
	/// Null until the matching public property fills it on first read.
	/// </summary>
	private static AreaName[] mofuAreas { get; set; }

	private static AreaName[] mineAreas { get; set; }

	private static AreaName[] herbAreas { get; set; }

	private static AreaName[] fishingAreas { get; set; }

	/// <summary>
	/// Tests the filtered list, so a fishing area blocked for non-players returns false here.
	/// </summary>
	public static bool IsAreaFishing(AreaName area)
	{
		return IsContainsArea(FishingAreas, area);
	}

	/// <summary>
	/// For a human fish master, narrows FishingAreas to spots that IsFishingSpot accepts now, while
	/// always keeping the mob's current area if it is in the list. Everyone else, or a filter that
	/// leaves nothing, gets the full cached array.
	/// </summary>
	public static AreaName[] GetFishingSpotAreas(AnimalData mob)
	{
		if (mob != null && mob.IsHuman && mob.GetHuman.IsFishMaster)
		{
			List<AreaName> list = new List<AreaName>(FishingAreas);
			// Removes an area only when it is both elsewhere and not a current fishing spot.
			list.RemoveAll((AreaName f) => f != mob.NowArea && !IsFishingSpot(f));
			if (list.Count > 0)
			{
				return list.ToArray();
			}
		}
		return FishingAreas;
	}

	public static AreaName[] PlantAreas
	{
		get
		{
			if (plantAreas == null)
			{
				List<AreaName> list = findPlantAreas();
				list.RemoveAll(IsCanNotEnterNPCArea);
				plantAreas = list.ToArray();
			}
			return plantAreas;
		}
	}

	private static AreaName[] plantAreas { get; set; }

	public static List<AreaName> RendezvousAreas => findAreas(AreaType.Rendezvous);

	public static AreaName[] DeliveryAreas
	{
		get
		{
			if (deliveryAreas == null)
			{
				List<AreaName> list = findDeliveryAreas();
				list.RemoveAll(IsCanNotEnterNPCArea);
				deliveryAreas = list.ToArray();
			}
			return deliveryAreas;
		}
	}

	private static AreaName[] deliveryAreas { get; set; }

	/// <summary>
	/// Returns the category that is still locked, or Unknown when nothing blocks the house. The
	/// lock applies only to a player who does not already own the house, and only the Fountain,
	/// Castle, Farmer and Gunner keywords are gated, each by its own completed achievement.
	/// </summary>
	public static HomeCategory IsUnlockedHouse(HumanData pc, AreaName house)
	{
		if (pc != null && pc.IsPlayer && !pc.TestHome(house))
		{
			switch (GetHomeKeyword(house))
			{
			case HomeCategory.Fountain:
				if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Rich))
				{
					return HomeCategory.Fountain;
				}
				break;
			case HomeCategory.Castle:
				if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Knight))
				{
					return HomeCategory.Castle;
				}
				break;
			case HomeCategory.Farmer:
				if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Farmer))
				{
					return HomeCategory.Farmer;
				}
				break;
			case HomeCategory.Gunner:
				if (!WorldData.Achievement.IsCompleted(AchievementData.Kind.Gunner))
				{
					return HomeCategory.Gunner;
				}
				break;
			}
		}
		return HomeCategory.Unknown;
	}

	/// <summary>
	/// Returns -2 while the house is locked for this man; otherwise it returns the base price,
	/// divided by ten when the area's discount type matches the man's company. A null man skips
	/// both the lock and the discount.
	/// </summary>
	public static int HomePrice(AreaName key, HumanData man = null)
	{
		if (IsUnlockedHouse(man, key) != HomeCategory.Unknown)
		{
			return -2;
		}
		int num = getAreaInfo(key).Price;
		if (man != null)
		{
			AreaType discountType = GetDiscountType(key);
			if (discountType != AreaType.None)
			{
				bool flag = false;
				switch (discountType)
				{
				case AreaType.Farm:
					if (man.Company == HumanData.Group.Farmer)
					{
						flag = true;
					}
					break;
				case AreaType.Knight:
					if (man.Company == HumanData.Group.Knight)
					{
						flag = true;
					}
					break;
				case AreaType.Magic:
					if (man.Company == HumanData.Group.Gunner)
					{
						flag = true;
					}
					break;
				}
				if (flag)
				{
					// Integer division drops the remainder; for example, 12345 becomes 1234.
					num /= 10;
				}
			}
		}
		return num;
	}

	public static string GetAreaBGM(AreaName key)
	{
		return getAreaInfo(key).Bgm;
	}

	public static string GetAreaNightBGM(AreaName key)
	{
		return getAreaInfo(key).BgmNight;
	}

	/// <summary>
	/// Stores and returns a string; this class never reads it.
	/// </summary>
	public static string EventBGM
	{
		get
		{
			return eventBGM;
		}
		set
		{
			eventBGM = value;
		}
	}

	private static string eventBGM { get; set; }

	/// <summary>
	/// Null when no dungeon record exists for the area.
	/// </summary>
	public static string GetDungeonLicenseText(AreaName area)
	{
		MasterDungeon dungeonRecord = Master.GetDungeonRecord(area);
		return dungeonRecord?.LicenseText;
	}

	/// <summary>
	/// Decides whether a mob may enter an area. Dungeons apply the full license rules, the PvP
	/// arena is open only to the player during a holding period, and any other area is open except
	/// that non-players may not enter blocked areas. A null mob, a non-human mob in a dungeon, or
	/// any case that falls through returns false.
	/// </summary>
	public static bool TestDungeonLicense(AnimalData mob, AreaName area, bool testReserve, bool skipPremium = false)
	{
		if (mob != null)
		{
			// Applies to every area type, so non-players are turned away from blocked areas before
			// any other rule runs.
			if (!mob.IsPlayer && IsCanNotEnterNPCArea(area))
			{
				return false;
			}
			if (IsDungeon(area))
			{
				HumanData getHuman = mob.GetHuman;
				// A mob with no human data, or one that cannot go to dungeons, skips every rule
				// below and ends at false.
				if (getHuman != null && getHuman.IsCanDungeon)
				{
					MasterDungeon dungeonRecord = Master.GetDungeonRecord(area);
					if (dungeonRecord != null && dungeonRecord.IsActiveDate)
					{
						// The four challenge dungeons need premium status unless skipPremium is
						// set.
						if (!skipPremium && IsPremiumArea(area) && !PremiumData.IsPremium)
						{
							return false;
						}
						if (testReserve && GameSystem.Instance.ScheduleManager.TestReserve(getHuman))
						{
							return false;
						}
						DungeonLicense license = dungeonRecord.License;
						// PlayerOnly and Invittes dungeons return the result of the player test
						// alone, before any rank bypass is checked.
						if (license == DungeonLicense.PlayerOnly || license == DungeonLicense.Invittes)
						{
							return mob.IsPlayer;
						}
						// Dragon slayers, kings and holders of the royal costume license pass
						// every license except DragonSlayer, which only the player passes.
						if (getHuman.IsDragonSlayer || getHuman.IsKing || getHuman.IsCostumeLicence(HumanData.Group.Royal))
						{
							if (license == DungeonLicense.DragonSlayer)
							{
								return getHuman.IsPlayer;
							}
							return true;
						}
						switch (license)
						{
						case DungeonLicense.All:
							return true;
						case DungeonLicense.Adult:
						case DungeonLicense.AdultNotTraveler:
							// Adult lets any adult in, and AdultNotTraveler lets in adults who are
							// not travelers. For example, an adult traveler passes Adult but fails
							// AdultNotTraveler unless one of the listed costume licenses applies.
							if (getHuman.IsAdult && (license == DungeonLicense.Adult || !getHuman.IsTraveler))
							{
								return true;
							}
							// A costume license from any of these six groups also passes both
							// adult licenses, whatever the age.
							if (getHuman.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Striker, HumanData.Group.Gunner, HumanData.Group.Farmer, HumanData.Group.Temple, HumanData.Group.People))
							{
								return true;
							}
							break;
						case DungeonLicense.Fighter:
							if (getHuman.IsAdult && (getHuman.IsRoyal || getHuman.IsKnightOld || getHuman.IsStrikerOld || getHuman.IsGunnerOld))
							{
								return true;
							}
							if (getHuman.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Striker, HumanData.Group.Gunner))
							{
								return true;
							}
							break;
						case DungeonLicense.Knight:
							if (getHuman.IsAdult && getHuman.IsKnightOld)
							{
								return true;
							}
							if (getHuman.IsCostumeLicence(HumanData.Group.Knight))
							{
								return true;
							}
							break;
						case DungeonLicense.Striker:
							if (getHuman.IsAdult && getHuman.IsStrikerOld)
							{
								return true;
							}
							if (getHuman.IsCostumeLicence(HumanData.Group.Striker))
							{
								return true;
							}
							break;
						case DungeonLicense.Gunner:
							if (getHuman.IsAdult && getHuman.IsGunnerOld)
							{
								return true;
							}
							if (getHuman.IsCostumeLicence(HumanData.Group.Gunner))
							{
								return true;
							}
							break;
						}
					}
				}
			}
			else if (IsPvpArea(area))
			{
				// Only the player can pass, and only while a limited event marked as PvP is in its
				// holding period; everything else falls through to false.
				if (mob.IsPlayer)
				{
					MasterLimitedEvent limitedEventRecord = Master.GetLimitedEventRecord();
					if (limitedEventRecord != null && limitedEventRecord.IsPvp)
					{
						return limitedEventRecord.IsHoldingPeriod;
					}
				}
			}
			else
			{
				// Non-players were already rejected for blocked areas at the top, so this branch
				// returns true whenever it is reached.
				if (IsCanNotEnterNPCArea(area))
				{
					return mob.IsPlayer;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Collects every area the mob may wander to at random; a null mob returns null rather than an
	/// empty array.
	/// </summary>
	public static AreaName[] FreeRandomAreas(AnimalData mob)
	{
		if (mob != null)
		{
			List<AreaName> list = new List<AreaName>();
			foreach (areaInfo value in allAreaInfo.Values)
			{
				AreaName area = value.Area;
				AreaType areaType = GetAreaType(area);
				// Skips farms for humans, plus entrances, bazaars, cow sheds, blocked areas, any
				// area with a home keyword, upper-floor homes, and areas that TestDungeonLicense
				// refuses, including when a schedule is reserved.
				if ((mob.IsHuman && areaType == AreaType.Farm) || areaType == AreaType.Entrance || areaType == AreaType.Bazaar || areaType == AreaType.CowShed || IsCanNotEnterNPCArea(area) || GetHomeKeyword(area) != HomeCategory.Unknown || IsHome2FArea(area) || !TestDungeonLicense(mob, area, testReserve: true))
				{
					continue;
				}
				list.Add(area);
			}
			return list.ToArray();
		}
		return null;
	}

	/// <summary>
	/// Weighted random pick in which busier areas get smaller values; null or empty input returns
	/// unknown.
	/// </summary>
	public static AreaName LotteryRandomArea(AreaName[] areas)
	{
		if (areas != null && areas.Length > 0)
		{
			int[] array = new int[areas.Length];
			for (int i = 0; i < areas.Length; i++)
			{
				AreaName area = areas[i];
				// The value passed to UnityUtility.Range is 50 minus the area's traffic, with
				// bounds 1 and 50; for example, traffic 10 gives 40.
				array[i] = UnityUtility.Range(1, 50, 50 - WorldData.GetAreaTraffic(area));
			}
			return areas[UnityUtility.Lottery(array)];
		}
		return AreaName.unknown;
	}

	/// <summary>
	/// Knights, gunners and strikers draw from their own dungeon category. Everyone else draws from
	/// all Dungeon-type areas. Unlicensed choices are then removed before a random pick.
	/// </summary>
	public static AreaName ChoiceRandomDungeon(HumanData man)
	{
		List<AreaName> list;
		if (man.IsKnight)
		{
			list = new List<AreaName>(MasterDungeon.GetCategoryAreas(MasterDungeon.Categories.NorthForest));
		}
		else if (man.IsGunner)
		{
			list = new List<AreaName>(MasterDungeon.GetCategoryAreas(MasterDungeon.Categories.OldCity));
		}
		else if (man.IsStriker)
		{
			list = new List<AreaName>(MasterDungeon.GetCategoryAreas(MasterDungeon.Categories.Mountain));
		}
		else
		{
			// DungeonAreas builds a new list, and the category branches copy into new lists, so
			// the RemoveAll below never touches shared data.
			list = DungeonAreas;
		}
		if (list != null && list.Count > 0)
		{
			// Uses the reserve test, so a man with a reserved schedule ends up with an empty list
			// and gets unknown.
			list.RemoveAll((AreaName d) => !TestDungeonLicense(man, d, testReserve: true));
			if (list.Count > 0)
			{
				return list[UnityUtility.RangeRandom(0, list.Count)];
			}
		}
		return AreaName.unknown;
	}

	public static MapType GetMapType(AreaName area)
	{
		return getAreaInfo(area).Map;
	}

	public static float GetMapPositionX(AreaName area)
	{
		return getAreaInfo(area).MapX;
	}

	public static float GetMapPositionY(AreaName area)
	{
		return getAreaInfo(area).MapY;
	}

	public static float GetAutoMovePositionX(AreaName area)
	{
		return getAreaInfo(area).AutoMoveX;
	}

	public static float GetAutoMovePositionY(AreaName area)
	{
		return getAreaInfo(area).AutoMoveY;
	}

	/// <summary>
	/// Caches the base price of one fixed fountain area. A null man means no lock and no discount;
	/// a zero result is not cached and is looked up again on the next call.
	/// </summary>
	public static int GetFoutainPrice
	{
		get
		{
			if (cacheFountainPrice == 0)
			{
				cacheFountainPrice = HomePrice(AreaName.area_fountain_1_1_1, null);
			}
			return cacheFountainPrice;
		}
	}

	private static int cacheFountainPrice { get; set; }

	public static int GetEventCameraType(AreaName key)
	{
		return getAreaInfo(key).CameraType;
	}

	public static float GetColliderRadius(AreaName area)
	{
		return getAreaInfo(area).ColliderR;
	}

	/// <summary>
	/// Returns the first adjoining area of Entrance type, or unknown when there is none or no
	/// adjacency data.
	/// </summary>
	public static AreaName GetAreaLinkEntrance(AreaName areaName)
	{
		AreaName[] adjoin = LinkAreaData.GetAdjoin(areaName);
		if (adjoin != null)
		{
			AreaName[] array = adjoin;
			foreach (AreaName areaName2 in array)
			{
				if (IsEntranceArea(areaName2))
				{
					return areaName2;
				}
			}
		}
		return AreaName.unknown;
	}

	/// <summary>
	/// Only for entrance areas: returns the first adjoining area that is not a home map, or unknown
	/// otherwise.
	/// </summary>
	public static AreaName GetEntranceAreaExit(this AreaName areaName)
	{
		if (IsEntranceArea(areaName))
		{
			AreaName[] adjoin = LinkAreaData.GetAdjoin(areaName);
			if (adjoin != null)
			{
				AreaName[] array = adjoin;
				foreach (AreaName areaName2 in array)
				{
					if (!IsHomeArea(areaName2))
					{
						return areaName2;
					}
				}
			}
		}
		return AreaName.unknown;
	}

	public static bool IsEntranceArea(this AreaName areaName)
	{
		return GetAreaType(areaName) == AreaType.Entrance;
	}

	public static bool IsHome2FArea(AreaName areaName)
	{
		switch (GetAreaType(areaName))
		{
		case AreaType.Home2F:
		case AreaType.Striker2F:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Tests the map type, not the area type, so it agrees with the Home area type only where the
	/// data sets both.
	/// </summary>
	public static bool IsHomeArea(this AreaName areaName)
	{
		return GetMapType(areaName) == MapType.MyHome;
	}

	public static bool IsPublicSpaceArea(AreaName areaName)
	{
		return GetAreaType(areaName) == AreaType.PublicSpace;
	}

	public static bool IsPvpArea(this AreaName area)
	{
		if (area == AreaName.area_pvp_arena)
		{
			return true;
		}
		return false;
	}

	public static bool IsPremiumArea(AreaName area)
	{
		switch (area)
		{
		case AreaName.dungeon_challenge1:
		case AreaName.dungeon_challenge2:
		case AreaName.dungeon_challenge3:
		case AreaName.dungeon_challenge4:
			return true;
		default:
			return false;
		}
	}

	public static bool IsFomosArea(AreaName area)
	{
		if (area == AreaName.area_fomos)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Blocks the PvP arena, Reserved-type areas and area_fomos. Non-players may never enter these,
	/// and the cached activity arrays exclude them.
	/// </summary>
	public static bool IsCanNotEnterNPCArea(AreaName area)
	{
		if (IsPvpArea(area) || GetAreaType(area) == AreaType.Reserved || IsFomosArea(area))
		{
			return true;
		}
		return false;
	}

	public static bool IsImuHome(AreaName area)
	{
		AreaName[] imuHomes = ImuHomes;
		foreach (AreaName areaName in imuHomes)
		{
			if (areaName == area)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Starts from a new copy of ImuHomes and removes each home already recorded as some Imu
	/// animal's NoraHomeArea, so the result lists the unclaimed homes.
	/// </summary>
	public static List<AreaName> FreeImuHomes
	{
		get
		{
			List<AreaName> list = new List<AreaName>(ImuHomes);
			if (WorldData.DictAnimals != null)
			{
				foreach (AnimalData value in WorldData.DictAnimals.Values)
				{
					if (value != null && value.IsImu && list.Contains(value.GetImu.NoraHomeArea))
					{
						list.Remove(value.GetImu.NoraHomeArea);
					}
				}
			}
			return list;
		}
	}
}
