using System;
using System.Collections.Generic;
using UnityEngine;

public static class WorldData
{
	public enum Tag
	{
		Untagged,				// タグなし
		Ballot,					// 兵士募集申請
		MakeCheese,				// チーズ作成場所
		MatureCheese,			// チーズ熟成場所
		MakeCraft,				// クラフティ製作場所
		MakeMedicine,			// 薬製作場所
		DropItem,				// ドロップアイテム
		Feed,					// エキスなどのための森や洞窟
		Fodder,					// 牧草
		Fishing,				// 釣り
		Fruit,					// アイテムになる果実（桑のみなど）
		Garden,					// 庭栽培
		Granary,				// 農場保管庫
		Herb,					// アイテムになる薬草
		StarFlower,				// 星光茸（ドロップ特殊フォーム）
		Kitchen,				// 料理
		Loom,					// 機織り
		Mine,					// 鉱石類
		MakePerfume,			// 香水作成場所
		ExtractPerfume,			// 香水抽出場所
		Plant,					// アイテムになる植物（三つ葉など）
		Receipt1,				// 商品受取本
		Receipt2,				// 商品受取
		Shop1,					// 番台の商品
		Shop2,					// チーズ売り場の商品
		Shop3,					// 香水売り場の商品
		Shop4,					// 香水予約売り場の商品
		Shop5,					// 宝石店の商品
		Shop6,					// 装飾品店の商品
		TropicalBee,            // ハチのファーム(熱帯)
		TropicalFruit,          // 果実のファーム(熱帯)
		TropicalFlower,         // 花のファーム(熱帯)
		AtriumFlower1,          //アトリウムで必要なもの　左半分
		AtriumFlower2,          //アトリウムで必要なもの　右半分
		Vegetable,				// 祭り使用の野菜
		Wheat,					// 小麦
		DateSpot,				// デートスポット
		Delivery,				// 配達物
		Gibble,					// 贈答品
		Engage,					// エンゲージリング
		Chair,					// 椅子
		Bed,					// ベッド
		Register,				// レジ
		Smith,					// 鍛冶場
		Tournament1,			// トーナメント１回戦
		Tournament2,			// トーナメント２回戦
		League,					// リーグ戦
		FarmTable,				// 農家食介
		Bazaar,					// バザー
		BlastFurnace,			// 製鉄兵
		Board1,					// 掲示板１
		Board2,					// 掲示板２
		Board3,					// 掲示板３
		Board4,					// 掲示板４
		Board5,					// 掲示板５
		Board6,					// 掲示板６
		Board7,					// 掲示板７
		FarmPlate,				// 家庭菜園食器
		Basket,					// カゴ（受け渡しに必要）
		StockApple,  			// 備蓄アイテム
		BookShelf,				// 本棚
		Table,					// テーブル
		Exit1,					// マップ出発点
		Exit2,					// マップ出発点
		Exit3,					// マップ出発点
		Exit4,					// マップ出発点
		Exit5,					// マップ出発点
		Exit6,					// マップ出発点
		Exit7,					// マップ出発点
		Exit8,					// マップ出発点
		Exit9,					// マップ出発点
		Exit10,					// マップ出発点
		EntranceWarp,			// マップ出発点二度目の出会い
		Entrance1,				// マップ到着点
		Entrance2,				// マップ到着点
		Entrance3,				// マップ到着点
		Entrance4,				// マップ到着点
		Entrance5,				// マップ到着点
		Entrance6,				// マップ到着点
		Entrance7,				// マップ到着点
		Entrance8,				// マップ到着点
		Entrance9,				// マップ到着点
		Entrance10,				// マップ到着点
		DoorPlate1,				// インテリア用何処でもドア
		DoorPlate2,				// インテリア用何処でもドア
		DoorPlate3,				// インテリア用何処でもドア
		DoorPlate4,				// インテリア用何処でもドア
		DoorPlate5,				// インテリア用何処でもドア
		DoorPlate6,				// インテリア用何処でもドア
		DoorPlate7,				// インテリア用何処でもドア
		DoorPlate8,				// インテリア用何処でもドア
		DoorPlate9,				// インテリア用何処でもドア
		DoorPlate10,			// インテリア用何処でもドア
		RoomList,				// ワープ部屋用リスト
		Farm,					// 農場
		Counter,				// 酒場カウンター
		Cabinet,				// 酒場棚
		TavernKitchen,			// 酒場料理
		StairUp,				// 吹き抜け一階
		StairDown,				// 吹き抜け二階
		Bathing,				// 入浴台
		HouseWheat,				// 豪邸用ファーム小麦
		HouseVegetable,			// 豪邸用ファーム野菜
		Map,					// 地図
		Match,					//	マッチング
		ImuBed,					//	イム用ベッド
		CostumeGacha,			//	装飾品ガチャ
		ItemRecycle,			//	アイテム錬金の器
		TradeShop1,				//	商業所交易品
		FightGacha,				//	戦闘用ガチャ
		WeaponRecycle,			//	武器再生の器
		TradeShop3,				//	商業所香水
		Field,					//	フィールドに触れる
		MapParts,				//	マップ通行用パーツ
		MapItem,				//	マップアイテム
		Fish,					// 釣れる魚
		Purpose,				// 目的地へ
		PC,						// プレイヤーキャラクタ
		NPC,					// ノンプレイヤーキャラクタ
		MainCamera,				// メインカメラ
		InteriorWall,			//	インテリア壁のオブジェクト
		InteriorPlant,			//	インテリア植物のオブジェクト
		InteriorWindow,			//	インテリア窓のオブジェクト
		InteriorMantlepiece,	//	インテリア暖炉のオブジェクト
		InteriorTabletop,		//	インテリア机に置くオブジェクト
		Incubator,				// インキュベーターのオブジェクト

		AdsItem,				// 動画広告アイテム
	}

	private static string[] cacheTags = null;

	public static bool IsMakingInitialData = false;

	public static Bounds CurrentAreaBounds;

	public static bool IsPending = true;

	public static string[] TagStrings {
		get {
			if (cacheTags == null) {
				Array vals = System.Enum.GetValues(typeof(Tag));
				cacheTags = new string[EnumUtility.Length<Tag>()];
				foreach (Tag tag in vals) {
					cacheTags[(int)tag] = tag.ToString();
				}
			}
			return cacheTags;
		}
	}

	public static string TagToString(Tag tag)
	{
		return TagStrings[(int)tag];
	}

	public static GameObject FindWithTag(Tag tag)
	{
		return GameObject.FindWithTag(TagToString(tag));
	}

	public static GameObject[] FindGameObjectsWithTag(Tag tag)
	{
		return GameObject.FindGameObjectsWithTag(TagToString(tag));
	}

	public static bool EqualsTag(string strTag, Tag tag)
	{
		return (strTag != null) ? strTag.Equals(TagToString(tag)) : false;
	}

	public static bool IsZoneTag(Tag tag)
	{
		if (IsInteriorTag(tag)) {
			return true;
		}
		if (tag == Tag.Incubator) {
			return true;
		}
		if (tag == Tag.AdsItem) {
			return true;
		}
		return (tag > Tag.Untagged) && (tag < Tag.Field);
	}

	public static GameObject[] FindExitObjects()
	{
		List<GameObject> resList = new List<GameObject>();
		for (int i = (int)Tag.Exit1; i <= (int)Tag.Exit10; i++) {
			GameObject fieldObj = AreaController.Instance.GetFieldObject((Tag)i);
			if (fieldObj != null) {
				resList.Add(fieldObj);
			}
		}
		return resList.ToArray();
	}

	public static GameObject FindExitObject()
	{
		for (int i = (int)Tag.Exit1; i <= (int)Tag.Exit10; i++) {
			GameObject fieldObj = AreaController.Instance.GetFieldObject((Tag)i);
			if (fieldObj != null) {
				return fieldObj;
			}
		}
		return null;
	}

	public static bool IsExitTag(Tag tag)
	{
		return (tag >= Tag.Exit1) && (tag <= Tag.Exit10);
	}

	public static bool IsInteriorTag(Tag tag)
	{
		return (tag >= Tag.InteriorWall) && (tag <= Tag.InteriorTabletop);
	}

	public static GameObject[] FindEntranceObjects()
	{
		List<GameObject> resList = new List<GameObject>();
		for (int i = (int)Tag.Entrance1; i <= (int)Tag.Entrance10; i++) {
			GameObject fieldObj = AreaController.Instance.GetFieldObject((Tag)i);
			if (fieldObj != null) {
				resList.Add(fieldObj);
			}
		}
		return resList.ToArray();
	}

	public static Tag ExitAreaToTag(AreaName now, AreaName link)
	{
		AreaName[] adjoins = LinkAreaData.GetAdjoin(now);
		if(null != adjoins)
		{
			for(int i = 0; i < adjoins.Length; i++)
			{
				if(adjoins[i] == link)
				{
					return Tag.Exit1 + i;
				}
			}
		}

		return Tag.Untagged;
	}

	public static Tag EntranceAreaToTag(AreaName now, AreaName link)
	{
		AreaName[] adjoins = LinkAreaData.GetAdjoin(now);
		if(null != adjoins)
		{
			for(int i = 0; i < adjoins.Length; i++)
			{
				if(adjoins[i] == link)
				{
					return Tag.Entrance1 + i;
				}
			}
		}

		return Tag.Untagged;
	}

	public static AreaName TagToExitArea(AreaName now, Tag tag)
	{
		if((tag >= Tag.Exit1) && (tag <= Tag.Exit10))
		{
			AreaName [] adjoins = LinkAreaData.GetAdjoin(now);
			if(null != adjoins && 0 < adjoins.Length)
			{
				int index = (int)tag - (int)Tag.Exit1;
				if(0 <= index && index < adjoins.Length)
				{
					return adjoins[index];
				}
			}
		}

		return AreaName.unknown;
	}

	public static AreaName TagToEntranceArea(AreaName now, Tag tag)
	{
		if((tag >= Tag.Entrance1) && (tag <= Tag.Entrance10))
		{
			AreaName [] adjoins = LinkAreaData.GetAdjoin(now);
			if(null != adjoins)
			{
				int index = (int)tag - (int)Tag.Entrance1;
				if(0 <= index && index < adjoins.Length)
				{
					return adjoins[index];
				}
			}
		}

		return AreaName.unknown;
	}

	public static bool IsFarmTableTag(Tag tag)
	{
		switch (tag) {
		case Tag.FarmTable:
		case Tag.Granary:
			return true;
		default:
			return false;
		}
	}

	public static bool IsEntranceTag(Tag tag)
	{
		return ((tag >= Tag.Entrance1) && (tag <= Tag.Entrance10)) || (tag == Tag.EntranceWarp);
	}

	public static Tag EntranceToExitTag(Tag tag)
	{
		switch(tag)
		{
		case Tag.Entrance1:		return Tag.Exit1;
		case Tag.Entrance2:		return Tag.Exit2;
		case Tag.Entrance3:		return Tag.Exit3;
		case Tag.Entrance4:		return Tag.Exit4;
		case Tag.Entrance5:		return Tag.Exit5;
		case Tag.Entrance6:		return Tag.Exit6;
		case Tag.Entrance7:		return Tag.Exit7;
		case Tag.Entrance8:		return Tag.Exit8;
		case Tag.Entrance9:		return Tag.Exit9;
		case Tag.Entrance10:	return Tag.Exit10;
		}

		return WorldData.Tag.Untagged;
	}

	public static bool IsDoorPlateTag(Tag tag)
	{
		return ((tag >= Tag.DoorPlate1) && (tag <= Tag.DoorPlate10));
	}

	public static bool IsGatherTag(Tag tag)
	{
		return (tag == Tag.Plant) || (tag == Tag.Mine) || (tag == Tag.Herb) || (tag == Tag.StarFlower);
	}

	public enum Layer
	{
		Default = 0,        // 当たり判定
		TransparentFX,      //
		IgnoreRaycast,      // 透明な壁（通れない壁）
		Water = 4,
		UI = 5,             // キャラクタリスト
		NGUI = 8,           // NGUI
		FaceCamera = 9,     // カメラ同軸
		Effect = 10,         // エフェクト
		Battle = 11,         // 戦闘
		TalkLeft = 12,       // トーク左
		TalkRight = 13,      // トーク右
		Event = 14,          // イベント
		Character = 15,      // 三角コライダー
		Weapon = 16,         // 武器
	};

	private static string getLayerName(Layer layer) {
		switch (layer) {
		case Layer.IgnoreRaycast:
			return "Ignore Raycast";
		case Layer.NGUI:
			return "2D UI";
		default:
			return layer.ToString();
		}
	}

	public static int GetLayer( Layer layer )
	{
		return LayerMask.NameToLayer( getLayerName(layer) );
	}

	public enum SaveFileName
	{
		Achievement,
		Animals0,
		Animals1,
		Animals2,
		Animals3,
		Animals4,
		Animals5,
		Battle,
		Companys,
		Delete,
		Drops,
		Familys,
		Farms,
		FreeHouse,
		Info,
		Party,
		Profiles,
		Telop,
		Tutorial,
		Version,
		Weather,
		Wedding,
		History,
		Actives,
	}

	private static string[] saveFileNames = {
		"ws_achievement",				// 達成型サクセス記録
		"ws_animals0",					// いる動物たち・モンスター
		"ws_animals1",					// いる動物たち・女性
		"ws_animals2",					// いる動物たち・男性
		"ws_animals3",					// いる動物たち・子供女性
		"ws_animals4",					// いる動物たち・子供男性
		"ws_animals5",					// いる動物たち・戦闘タイプ
		"ws_battle",					// プレイヤーキャラクタ戦闘
		"ws_companys",					// 企業保存用
		"ws_delete",					// 家族削除用
		"ws_drops",						// ドロップアイテム
		"ws_familys",					// 家族保存用
		"ws_farms",						// 農場
		"ws_freehouse",					// フリーした無人住宅データ
		"ws_info",						// サクセスデータ
		"ws_party",						// ダンジョンパーティー
		"ws_profiles",					// プロフィールデータ
		"ws_telop",						// テロップ
		"ws_tutorial",					// チュートリアルの達成状態
		"ws_version",					// バージョンファイル
		"ws_weather",					// 天候
		"ws_wedding",					// 結婚儀式スケジュール
		"ws_history",					// アイテム発見履歴記録
		"ws_actives",					// いる動物たちのアクティブ順
	};

	public const int MaxMoney = 9999999;
	public const int CountLadaShed = 8;
	public const int ItemNameLimit = 12;
	public const int NicknameLimit = 12;

	public static int CharacterNameLimit
	{
		get
		{
			if (LanguageSettings.IsEnglish)
			{
				return 10;
			}

			return 6;
		}
	}

	public static string GetSaveFileName(SaveFileName index)
	{
		if ((int)index < saveFileNames.Length ) {
			return saveFileNames[(int)index];
		}

		return null;
	}

	private static SaveFileName[] cancelSaveFiles = {
		SaveFileName.Battle,			// プレイヤーキャラクタ戦闘
		SaveFileName.Weather,			// 天候
		SaveFileName.Actives,			// いる動物たちのアクティブ順
		SaveFileName.Telop,				// テロップ

		SaveFileName.FreeHouse,			// フリーした無人住宅データ
	};
	public static bool IsSkipSaveFile(string fname)
	{
		if (!string.IsNullOrEmpty(fname)) {
			foreach (var item in cancelSaveFiles) {
				if (fname.Equals(saveFileNames[(int)item])) {
					return true;
				}
			}
		}
		return false;
	}

	public static List<string> GetSaveFileNames(bool isServerSave)
	{
		var list = new List<string>();
		foreach (SaveFileName fileName in Enum.GetValues(typeof(SaveFileName))) {
			if (isServerSave) {
				switch (fileName) {
				case SaveFileName.Telop:
				case SaveFileName.Weather:
				case SaveFileName.Battle:
				case SaveFileName.FreeHouse:
				case SaveFileName.Actives:
					continue;
				}
			}
			list.Add(GetSaveFileName(fileName));
		}
		return list;
	}

	private static AccountData accountData = null;

	public static readonly string FileNameAccount = "ws_account";

	public const int AccountNameLimit = 16;
	public const int AccountPassLimit = 16;

	public static string MyNickname {
		get {
			return accountData != null ? accountData.Nickname : null;
		}

		set {
			if(null != accountData)
			{
				accountData.Nickname = value;
			}
		}
	}

	public static uint MyAccountID {
		get {
			return accountData != null ? accountData.UserNumber : 0;
		}
	}

	public static string MyAccountName {
		get {
			return accountData != null ? accountData.UserName : null;
		}
	}

	public static uint MyAccountNumber {
		get {
			return uint.Parse(GameSystem.Instance.HttpManager.UserNumberOnServer);
		}
	}

	public static string MyAccountPass {
		get {
			return accountData != null ? accountData.UserPass : null;
		}
	}

	public static bool IsAccountStaff {
		get {
			return accountData != null ? accountData.IsStaff : false;
		}
	}

	public static string MyLobiName {
		get {
			return accountData != null ? accountData.LobiName : null;
		}
	}

	public static string LobiEncryptedExternalId {
		get {
			return accountData != null ? accountData.LobiEncryptedExternalId : null;
		}
	}

	public static string LobiEncryptIv {
		get {
			return accountData != null ? accountData.LobiEncryptIv : null;
		}
	}

	public static Dictionary<string, string> GetAccountPair {
		get { return accountData != null ? accountData.MakeParam: null; }
	}

	public static bool IsGuestAccount {
		get {
			string name = MyAccountName;
			if (!string.IsNullOrEmpty(name) && name.Length > 5) {
				string c = name.Substring(0, 5);
				return c.Equals("Guest");
			}
			return false;
		}
	}

	public static void UpdateSkipEnviron(string begTime, int leftCount)
	{
		if (accountData != null) {
			accountData.UpdateSkipEnviron(begTime, leftCount);
		}
	}

	public static Dictionary<string,string> MakeSkipParam()
	{
		var res = new Dictionary<string, string>();
		res["user_id"] = GameSystem.Instance.HttpManager.UserNumberOnServer;
		res["crypt_key"] = GameSystem.Instance.HttpManager.CryptKeyOnServer;

		return null != accountData ? accountData.MakeParamHttp(res) : res;
	}

	public static int GetLeftSkipSec {
		get {
			return accountData == null ? 0 : accountData.GetLeftSkipSec;
		}
	}

	public static int GetLeftSkipCount {
		get {
			return accountData == null ? 0 : accountData.GetLeftSkipCount;
		}
	}

	public static bool DecSkipCount(int dec = 1)
	{
		return accountData.DecSkipCount(dec);
	}
	public static bool AddSkipCount(int add)
	{
		return accountData.AddSkipCount(add);
	}

	public static string fileNameVersion {
		get { return GetSaveFileName(SaveFileName.Version); }
	}

	private static SaveVersion saveVersionId = new SaveVersion();

	private static bool alreadySavedVersion = false;

	public static bool IsAlreadySaved {
		get { return alreadySavedVersion; }
	}

	private static string fileNameSave {
		get { return GetSaveFileName(SaveFileName.Info); }
	}

	public static SaveInfo SaveData = new SaveInfo();


	private static string fileNameProfile {
		get { return GetSaveFileName(SaveFileName.Profiles); }
	}

	public static Dictionary<uint/*manId*/, ProfileData> DicProfiles = new Dictionary<uint, ProfileData>();


	private static string fileNameFamily {
		get { return GetSaveFileName(SaveFileName.Familys); }
	}

	public static List<FamilyData> ListFamilys = new List<FamilyData>();

	private static string fileNameDelFamily {
		get { return GetSaveFileName(SaveFileName.Delete); }
	}

	public static List<FamilyData> ListDelFamilys = new List<FamilyData>();


	public static int AnimalsCount {
		get { return DictAnimals.Count; }
	}

	public static bool IsExistAnimal(uint who)
	{
		return DictAnimals.ContainsKey(who);
	}

	public static Dictionary<uint,AnimalData> DictAnimals = new Dictionary<uint, AnimalData>();


	private static string fileNameAnimal0 {
		get { return GetSaveFileName(SaveFileName.Animals0); }
	}

	private static string fileNameAnimal1 {
		get { return GetSaveFileName(SaveFileName.Animals1); }
	}

	private static string fileNameAnimal2 {
		get { return GetSaveFileName(SaveFileName.Animals2); }
	}

	private static string fileNameAnimal3 {
		get { return GetSaveFileName(SaveFileName.Animals3); }
	}

	private static string fileNameAnimal4 {
		get { return GetSaveFileName(SaveFileName.Animals4); }
	}

	private static string fileNameAnimal5 {
		get { return GetSaveFileName(SaveFileName.Animals5); }
	}

	private static string fileNameActives {
		get { return GetSaveFileName(SaveFileName.Actives); }
	}

	private static List<AnimalData> listActiveAnimals = new List<AnimalData>();


	private static string fileNameCompany {
		get { return GetSaveFileName(SaveFileName.Companys); }
	}

	public static CompanyData Companys = new CompanyData();


	private static string fileNameFreeHouse {
		get { return GetSaveFileName(SaveFileName.FreeHouse); }
	}

	private static List<AreaName> areaFreeHouseNormal = null;

	public static int CountFreeHouseNormal {
		get { return areaFreeHouseNormal != null ? areaFreeHouseNormal.Count : 0; }
	}

	private static bool changeFreeHouse = false;


	private static string fileNameTutorial {
		get { return GetSaveFileName(SaveFileName.Tutorial); }
	}

	public static TutorialData TutorialInfo = new TutorialData();


	private static string fileNameGarden {
		get { return GetSaveFileName(SaveFileName.Farms); }
	}

	public static FarmData FarmDatas = new FarmData();

	public static DropData DropData = new DropData();

	private static BookData bookData = null;
	public static BookData BookData {
		get {
			if(null == bookData)
			{
				bookData = new BookData();
			}
			return bookData;
		}
	}


	private static string fileNameWeather {
		get { return GetSaveFileName(SaveFileName.Weather); }
	}

	private static bool changedWeather = false;

	public static Dictionary<AreaData.WeatherZone,WeatherData> Weathers;


	private static string fileNameParty {
		get { return GetSaveFileName(SaveFileName.Party); }
	}

	public static PartyManager DungeonPartys;


	private static string fileNameWedding {
		get { return GetSaveFileName(SaveFileName.Wedding); }
	}

	public static WeddingData WeddingSchedules;


	private static string fileNameTelop {
		get { return GetSaveFileName(SaveFileName.Telop); }
	}

	public static TelopData TelopMessages;


	private static string fileNameBattle {
		get { return GetSaveFileName(SaveFileName.Battle); }
	}

	public static List<BattleData> ListBattles = new List<BattleData>();


	private static string fileNameAchievement {
		get { return GetSaveFileName(SaveFileName.Achievement); }
	}

	public static AchievementData Achievement = new AchievementData();


	private static string fileNameHistory {
		get { return GetSaveFileName(SaveFileName.History); }
	}

	public static HistoryData History = new HistoryData();

	public static ThinkData ThinkData = new ThinkData();


	private static Dictionary<AreaName,int> listCountAnimals = new Dictionary<AreaName, int>();
	private static Dictionary<AreaName,int> listCountReserve = new Dictionary<AreaName, int>();

	public static int GetAreaTraffic(AreaName area)
	{
		int num = 0;
		if(!AreaNameExt.IsUnknown(area))
		{
			if(null != listCountAnimals && listCountAnimals.ContainsKey(area))
			{
				num = listCountAnimals[area];
			}
			if(null != listCountReserve && listCountReserve.ContainsKey(area))
			{
				num += listCountReserve[area];
			}
		}

		return num;
	}

	public static void RemoveAreaTraffic(AreaName area)
	{
		if(!AreaNameExt.IsUnknown(area))
		{
			if(null != listCountAnimals && listCountAnimals.ContainsKey(area))
			{
				listCountAnimals[area] = listCountAnimals[area] - 1;
				if(listCountAnimals[area] <= 0)
				{
					listCountAnimals.Remove(area);
				}
			}

			if(null != listCountReserve && listCountReserve.ContainsKey(area))
			{
				listCountReserve[area] = listCountReserve[area] - 1;
				if(listCountReserve[area] <= 0)
				{
					listCountReserve.Remove(area);
				}
			}
		}
	}

	public static void AppendAreaTraffic(AreaName area)
	{
		if(!AreaNameExt.IsUnknown(area))
		{
			if(null != listCountAnimals)
			{
				int val;
				if(listCountAnimals.ContainsKey(area))
				{
					val = listCountAnimals[area] + 1;
				}
				else
				{
					val = 1;
				}

				listCountAnimals[area] = val;
			}
		}
	}

	public static void ReserveAreaTraffic(AreaName area)
	{
		if(!AreaNameExt.IsUnknown(area))
		{
			if(null != listCountReserve)
			{
				int val;
				if(listCountReserve.ContainsKey(area))
				{
					val = listCountReserve[area] + 1;
				}
				else
				{
					val = 1;
				}

				listCountReserve[area] = val;
			}
		}
	}

	public static void UpdateAreaTraffic(AreaName old, AreaName next)
	{
		RemoveAreaTraffic(old);
		AppendAreaTraffic(next);
	}

	private static void initAreaTraffic()
	{
		listCountReserve = new Dictionary<AreaName, int>();
		listCountAnimals = new Dictionary<AreaName, int>();
		foreach(AnimalData ad in DictAnimals.Values)
		{
			AppendAreaTraffic(ad.NowArea);
		}
	}


	public static AreaName NewPortArea {
		get { return AreaName.area_port1; }
	}


	public static string AppVersion {
		get {
			if(null == appVersion)
			{
				string platform = null;
#if UNITY_IOS
				platform = "iPhone";
#elif UNITY_ANDROID
				platform = "Android";
#endif//UNITY_ANDROID
				if(null != platform)
				{
					var dic = ResourceLoad.Json("Versions");
					if(dic.ContainsKey(platform))
					{
						appVersion = (string)dic[platform];
					}
				}
			}

			return appVersion;
		}
	}
	private static string appVersion = null;

	private static string keyCurrentAreaName = "Current Area Name";
	private static AreaName currentAreaName = AreaName.unknown;

	public static Dictionary<string,string> LoadLocalAccount()
	{
		ResetDateGiftCheck();

		if(null != accountData)
		{
			return accountData.MakeParam;
		}

		object obj = GameSystem.Instance.FileManager.ReadCryptoObj(FileNameAccount, true);
		if(null != obj)
		{
			accountData = (AccountData)obj;

			return accountData.MakeParam;
		}

		return null;
	}

	public static Dictionary<string, string> LoadGuestAccount()
	{
		ResetDateGiftCheck();

		AccountData accountData = new AccountData(LoginRequest.AnonymousName, LoginRequest.AnonymousPass, -1, null, null);
		return accountData.MakeParam;
	}

	public static bool SaveAccount(string name, string pass, int left, string nickname, bool isStaff, string begSkip)
	{
		ResetDateGiftCheck();

		accountData = new AccountData(name, pass, left, begSkip, accountData);
		accountData.Nickname = nickname;
		accountData.IsStaff = isStaff;
		return GameSystem.Instance.FileManager.WriteCryptoObj(FileNameAccount, accountData);
	}

	public static void UpdateNickname(string nickname)
	{
		if(accountData != null)
		{
			accountData.Nickname = nickname;
		}
	}
	public static bool SaveAccount(uint uid, string cryptCode)
	{
		if(null != accountData && 0 != uid && cryptCode != null)
		{
			return accountData.UpdateCrypt(uid, cryptCode);
		}
		return false;
	}

	public static bool ChangeAccount(string name, string pass)
	{
		accountData.ChangeAccount(name, pass);
		return GameSystem.Instance.FileManager.WriteCryptoObj(FileNameAccount, accountData);
	}

	public static AreaName LoadCurrentAreaName
	{
		get
		{
			if(AreaNameExt.IsUnknown(currentAreaName))
			{
				string areaName = PlayerPrefs.GetString(keyCurrentAreaName);
				if(!string.IsNullOrEmpty(areaName))
				{
					currentAreaName = EnumUtility.Parse<AreaName>(areaName);
				}
			}

			return currentAreaName;
		}
	}

	public static void SaveCurrentAreaName(AreaName name)
	{
		PlayerPrefs.SetString(keyCurrentAreaName, name.ToString());
		PlayerPrefs.Save();
		currentAreaName = name;
	}

	public static void InitCurrentAreaName()
	{
		if(!PlayerPrefs.HasKey(keyCurrentAreaName))
		{
			SaveCurrentAreaName(NewPortArea);
		}
	}

	public static void LoadCurrentAreaScene()
	{
		foreach(var animal in DictAnimals.Values)
		{
			animal.ViewObject = null;
		}

		GameSystem.Instance.LoadScene(AreaData.GetSceneName(LoadCurrentAreaName), 0.5f);
	}

	public static bool IsSceneAreaOrDungeon( string sceneName )
	{
		if( !string.IsNullOrEmpty( sceneName ) )
		{
			if( sceneName.Contains( "area_" ) || sceneName.Contains( "dungeon_" ) )
			{
				return true;
			}
		}
		return false;
	}

	private static bool checkConflictAnimals3789(AnimalData old, AnimalData add)
	{
		//人を優先して上書きする
		if(old.Tribe != add.Tribe)
		{
			if(old.Tribe == AnimalData.TribeCode.Human)
			{
				return true;
			}
			else if(add.Tribe == AnimalData.TribeCode.Human)
			{
				return false;
			}
		}

		if(old.Tribe == add.Tribe && old.Tribe == AnimalData.TribeCode.Human)
		{
			var oldHum = old.GetHuman;
			var addHum = add.GetHuman;

			if(null != oldHum && null != addHum)
			{
				//片方がその状態か家族の子供である
				if(oldHum.Age == 0 && addHum.Age != 0)
				{
					return false;
				}
				else if(oldHum.Age != 0 && addHum.Age == 0)
				{
					return true;
				}

				if(oldHum.IsLiving && addHum.IsLiving)
				{
					//誕生が若い
					if(oldHum.BirthDay.Value < addHum.BirthDay.Value)
					{
						return false;
					}
				
					//ジョブが上位
					if(oldHum.CurrentJob > addHum.CurrentJob)
					{
						return false;
					}

					//古いデータを採用
					return true;
				}
				else
				{
					if(oldHum.IsLiving)
					{
						return true;
					}
					else if(addHum.IsLiving)
					{
						return false;
					}
				}
			}
		}

		//古いデータを採用
		return true;
	}

	private static List<AnimalData> loadAnimals5792(string fname)
	{
		List<AnimalData> res = null;

		if(SaveManager.LoadOpen(fname, true))
		{
			var length = SaveManager.ReadUShort();
			res = new List<AnimalData>();
			if(0 < length)
			{
				for(int i = 0; i < length; ++i)
				{
					AnimalData mob;
					switch((AnimalData.TribeCode)SaveManager.ReadByte())
					{
					case AnimalData.TribeCode.Human:		mob = HumanData.LoadHuman5792(); break;
					case AnimalData.TribeCode.Dragon:		mob = DragonData.LoadDragon5792(); break;
					case AnimalData.TribeCode.Imu:			mob = ImuData.LoadImu5792(); break;
					case AnimalData.TribeCode.SacredBeast:	mob = BeastData.LoadBeast5792(); break;
					case AnimalData.TribeCode.Mofu:			mob = MofuData.LoadMofu5792(); break;
					case AnimalData.TribeCode.Lada:			mob = LadaData.LoadLada5792(); break;
					case AnimalData.TribeCode.Monster:		mob = MonsterData.LoadMonster5792(); break;
					case AnimalData.TribeCode.Steward:		mob = StewardData.LoadSteward5792(); break;
					default:								mob = null; break;
					}

					if(null != mob)
					{
						res.Add(mob);
					}
					else
					{
						if(null != res)
						{
							res.Clear();
							res = null;
						}

						break;
					}
				}
			}

			SaveManager.Dispose();
		}

		return res;
	}

	private static bool appendObjAnimals(string fname, bool stock, bool new5792)
	{
		List<AnimalData> list = null;
		if(new5792)
		{
			list = loadAnimals5792(fname);
		}
		else
		{
			var obj = GameSystem.Instance.FileManager.ReadCompressObj(fname);
			if(null != obj)
			{
				list = (List<AnimalData>)obj;
			}
		}

		if(null != list)
		{
			int cnt = 0;
			int len = list.Count;
			var stockMonsterList = new List<MonsterData>();
			//	append list
			foreach(AnimalData ad in list)
			{
				if(stock && ad.IsMonster && ad.IsStockSave)
				{
					stockMonsterList.Add(ad.GetMonster);
				}
				else
				{
					if(!new5792)
					{
						if(ad.IsHuman)
						{
							var human = ad.GetHuman;
							if(null != human)
							{
								//人がセーブされていたセーブデータ救済用フィルター
								human.RescueOldSave6018();
							}
						}
					}
				
					var old = FindAnimal(ad.AnimalId);
					if(null != old)
					{
						if(checkConflictAnimals3789(old, ad))
						{
							//古いデータを採用
							continue;
						}
						else
						{
							DictAnimals.Remove(ad.AnimalId);
							old = null;
						}
					}
				
					DictAnimals.Add(ad.AnimalId, ad);
				}

				++cnt;
			}

			if(stock)
			{
				SaveData.StockMonsters = stockMonsterList;
			}

			CleanInchikiList();

			return true;
		}

		return false;
	}

	private static bool loadObjAnimals(bool initialFlag, bool new5792)
	{
		CleanInchikiList();
		DictAnimals = new Dictionary<uint, AnimalData>();
		if(appendObjAnimals(fileNameAnimal0, true, new5792)
		   && appendObjAnimals(fileNameAnimal1, false, new5792)
		   && appendObjAnimals(fileNameAnimal2, false, new5792)
		   && appendObjAnimals(fileNameAnimal3, false, new5792)
		   && appendObjAnimals(fileNameAnimal4, false, new5792)
		   && appendObjAnimals(fileNameAnimal5, false, new5792)
		)
		{
			if(initialFlag)
			{
				cachePlayer = null;
				cacheHuman = null;
				Companys.CleanupListHuman();
			}
			else
			{
				loadPC(new5792);
			}

			if(0 < AnimalsCount)
			{
				//監査用リストに主人公が含まれていない
				bool result = testLoadSumList(DictAnimals);
				if(result)
				{
					loadListActiveAnimals(new5792);
					return true;
				}
			}
		}
		return false;
	}

	private static bool loadOld5792(bool initialFlag)
	{
		bool result = false;

		var obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameSave);
		if(null != obj)
		{
			SaveData = (SaveInfo)obj;
			SaveData.IsChanged = false;

			obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameProfile);
			if(null != obj)
			{
				DicProfiles = (Dictionary<uint, ProfileData>)obj;

				obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameFamily);
				if(null != obj)
				{
					ListFamilys = (List<FamilyData>)obj;

					obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameDelFamily);
					if(null != obj)
					{
						ListDelFamilys = (List<FamilyData>)obj;
					}

					FamilyData.ChangeCancel();

					if(loadObjAnimals(initialFlag, false))
					{
						initAreaTraffic();

						AnimalData.ChangeCancel(false);

						result = true;

						GameSystem.Instance.ScheduleManager.ResetSchedule();

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameCompany);
						if(null != obj)
						{
							Companys = (CompanyData)obj;

							Companys.ChangeCancel();
							Companys.CleanupListHuman();
						}

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameFreeHouse, true);
						{
							if(null != obj)
							{
								areaFreeHouseNormal = (List<AreaName>)obj;
							}
							else
							{
								remakeAreaFreeHouseNormal();
							}

							changeFreeHouse = false;
						}

						int valD = DropData.Load(false);

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameParty);
						if(null != obj)
						{
							DungeonPartys = (PartyManager)obj;
							DungeonPartys.IsChanged = false;
						}

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameWedding);
						if(null != obj)
						{
							WeddingSchedules = (WeddingData)obj;
							WeddingSchedules.IsChanged = false;
						}

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameTutorial);
						if(null != obj)
						{
							TutorialInfo = (TutorialData)obj;
							TutorialInfo.IsChanged = false;
						}

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameTelop, true);
						if(null != obj)
						{
							TelopMessages = (TelopData)obj;
						}
						else
						{
							TelopMessages = new TelopData();
						}
						TelopMessages.IsChanged = false;

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameBattle, true);
						if(null != obj)
						{
							ListBattles = (List<BattleData>)obj;
						}
						else
						{
							ListBattles = new List<BattleData>();
						}
						BattleData.IsChanged = false;

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameAchievement);
						if(null != obj)
						{
							Achievement = (AchievementData)obj;
							Achievement.IsChanged = false;
						}

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameHistory);
						if(null != obj)
						{
							History = (HistoryData)obj;
							History.IsChanged = false;
						}

						obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameGarden);
						if(null != obj)
						{
							FarmDatas = FarmData.LoadFarm((FarmData)obj);

							obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameWeather, true);
							if(null != obj)
							{
								Weathers = (Dictionary<AreaData.WeatherZone, WeatherData>)obj;
							}
							else
							{
								initWeathers();
								UpdateWeathers();
							}
							changedWeather = false;
						}
					}
				}
			}
		}

		return result;
	}

	private static bool loadNew5792(bool initialFlag)
	{
		bool result = false;
		if(SaveManager.LoadOpen(fileNameSave, true))
		{
			SaveData = SaveInfo.Load5792();
			SaveManager.Dispose();

			if(null != SaveData)
			{
				SaveData.IsChanged = false;

				if(SaveManager.LoadOpen(fileNameProfile, true))
				{
					DicProfiles = new Dictionary<uint, ProfileData>();
					var numProfile = SaveManager.ReadInt();
					if(0 != numProfile)
					{
						for(int i = 0; i < numProfile; ++i)
						{
							var key = SaveManager.ReadUInt();
							var pro = ProfileData.Load5792();

							DicProfiles[key] = pro;
						}					
					}
					SaveManager.Dispose();

					if(SaveManager.LoadOpen(fileNameFamily, true))
					{
						ListFamilys = new List<FamilyData>();
						var val = SaveManager.ReadInt();
						for(int i = 0; i < val; ++i)
						{
							ListFamilys.Add(FamilyData.Load5792());
						}
						SaveManager.Dispose();

						if(SaveManager.LoadOpen(fileNameDelFamily, true))
						{
							ListDelFamilys = new List<FamilyData>();
							val = SaveManager.ReadInt();
							for(int i = 0; i < val; ++i)
							{
								ListDelFamilys.Add(FamilyData.Load5792());
							}
							SaveManager.Dispose();
						}

						FamilyData.ChangeCancel();

						if(loadObjAnimals(initialFlag, true))
						{
							initAreaTraffic();

							AnimalData.ChangeCancel(false);

							result = true;

							GameSystem.Instance.ScheduleManager.ResetSchedule();

							if(SaveManager.LoadOpen(fileNameCompany, true))
							{
								Companys = CompanyData.Load5792();
								if(null != Companys)
								{
									Companys.ChangeCancel();
									Companys.CleanupListHuman();
								}

								SaveManager.Dispose();
							}

							areaFreeHouseNormal = null;
							if(SaveManager.LoadOpen(fileNameFreeHouse, true))
							{
								areaFreeHouseNormal = new List<AreaName>();
								var numFree = SaveManager.ReadUShort();
								for(int i = 0; i < numFree; ++i)
								{
									areaFreeHouseNormal.Add((AreaName)SaveManager.ReadUShort());
								}

								SaveManager.Dispose();
							}

							if(null == areaFreeHouseNormal || 0 >= areaFreeHouseNormal.Count)
							{
								remakeAreaFreeHouseNormal();
							}

							changeFreeHouse = false;

							DropData = new DropData();
							int valD = DropData.Load(true);

							if(SaveManager.LoadOpen(fileNameParty, true))
							{
								DungeonPartys = PartyManager.Load5792();
								SaveManager.Dispose();
							}

							if(SaveManager.LoadOpen(fileNameWedding, true))
							{
								WeddingSchedules = WeddingData.Load5792();
								SaveManager.Dispose();
							}

							if(SaveManager.LoadOpen(fileNameTutorial, true))
							{
								TutorialInfo = TutorialData.Load5792();
								SaveManager.Dispose();
							}

							if(SaveManager.LoadOpen(fileNameTelop, true))
							{
								TelopMessages = TelopData.Load5792();
								SaveManager.Dispose();
							}

							if(null == TelopMessages)
							{
								TelopMessages = new TelopData();
							}
							TelopMessages.IsChanged = false;

							ListBattles = new List<BattleData>();
							if(SaveManager.LoadOpen(fileNameBattle, true))
							{
								var numOfBattle = SaveManager.ReadUShort();
								for(int i = 0; i < numOfBattle; ++i)
								{
									if(SaveManager.ReadBool())
									{
										ListBattles.Add(BattleData.Load5792());
									}
								}

								SaveManager.Dispose();
							}

							BattleData.IsChanged = false;

							if(SaveManager.LoadOpen(fileNameAchievement, true))
							{
								Achievement = AchievementData.Load5792();
								SaveManager.Dispose();
							}

							if(SaveManager.LoadOpen(fileNameHistory, true))
							{
								History = HistoryData.Load5792();
								SaveManager.Dispose();
							}

							if(SaveManager.LoadOpen(fileNameGarden, true))
							{
								FarmDatas = FarmData.Load5792();
								SaveManager.Dispose();

								if(null != FarmDatas)
								{
									var newFarmDatas = FarmData.LoadFarm(FarmDatas);
									if(null != newFarmDatas)
									{
										FarmDatas = newFarmDatas;
									}
									FarmDatas.IsChanged = false;

									Weathers = null;
									if(SaveManager.LoadOpen(fileNameWeather, true))
									{
										var numWeather = SaveManager.ReadInt();
										if(0 != numWeather)
										{
											Weathers = new Dictionary<AreaData.WeatherZone, WeatherData>();

											for(int i = 0; i < numWeather; ++i)
											{
												var key = (AreaData.WeatherZone)SaveManager.ReadByte();
												var res = WeatherData.Load5792();
												Weathers[key] = res;
											}

										}

										SaveManager.Dispose();
									}

									if(null == Weathers || 0 >= Weathers.Count)
									{
										initWeathers();
										UpdateWeathers();
									}

									changedWeather = false;

									result = true;
								}
							}
						}
					}
				}
			}
		}

		return result;
	}

	public static bool Load(bool initialFlag = false)
	{
		bool result = false;

		alreadySavedVersion = false;
		IsLoadSaveDataFromServer = false;

		Companys.School.InitLunchList();

		ThinkData = new ThinkData();

		var obj = GameSystem.Instance.FileManager.ReadVersionText(fileNameVersion);
		if(null != obj)
		{
			saveVersionId = (SaveVersion)obj;
			if(saveVersionId.IsCurrentVersion)
			{
				if(saveVersionId.IsNewSave5792)
				{
					result = loadNew5792(initialFlag);
				}
				else
				{
					result = loadOld5792(initialFlag);
					if(result)
					{
						//	旧ファイル方式の場合は簡易セーブが保証されないとして化監査フラグを立てる
						SetDisableSimleSavePC();
					}
				}
			}
		}

		if(result)
		{
			foreach(AnimalData ad in DictAnimals.Values)
			{
				ad.ConvertSaveData();
			}

			var childStudents = new List<HumanData>();
			var pupils = Companys.School.AllStudents;

			//アップデートで色々やらかしているので、アップデート適応の関係者は変な事になっていないかチェック
			{
				SaveData.KingData.RecoverPrince();
				bool before5703 = saveVersionId.IsVersionBefore201610070;
				foreach(var animal in DictAnimals.Values)
				{
					if(animal.IsEnemyPvP)
					{
						continue;
					}

					if(animal.IsHuman)
					{
						HumanData hd = animal.GetHuman;
						if(null != hd)
						{
							if(before5703 && !hd.IsPlayer && !hd.IsMigrantFlag)
							{
								hd.EquipMarkPC5697();
							}

							if(!hd.IsPlayer)
							{
								hd.RescueCostumeLimit4474();
							}

							if(hd.IsLiving)
							{
								if(null != hd.QuestData)
								{
									hd.QuestData.CleanDustQuest();
								}

								if(hd.IsStudent)
								{
									if(pupils.FindIndex(s => s.ManId == hd.ManId) < 0)
									{
										childStudents.Add(hd);
									}
								}
								else if(hd.IsAdult && !hd.IsTraveler)
								{
									//リコードファイルバグ救済
									var children = hd.Profile.Children;
									if(null != children && 0 < children.Count)
									{
										foreach(var pid in children)
										{
											if(0 != pid)
											{
												var pro = FindProfile(pid);
												if(null != pro && pro.IsLiving && pro.IsBaby && pro.LifeData == null)
												{
													hd.Familys.RecoverBaby4150(pid);
												}
											}
										}
									}

									if(hd.IsKing && !hd.Profile.IsKing)
									{
										hd.Profile.IsKing = true;
									}

									//先代城主
									if(hd.IsStrikerHome)
									{
										if(HumanData.Group.People == hd.Company)
										{
											hd.CurrentJob = JobTitle.Index.Striker;
											hd.Company = HumanData.Group.Striker;
										}
									}

									//現在に在籍している人は、引退していたらマスターにする
									if(SaveData.Today.ValueDay != GameDate.GraduationDay
										&& hd.Profile.IsGraduation && !hd.JobTitle.IsTitle(JobTitle.Index.People))
									{
										hd.ChangeToAdult();
									}

									if(HumanData.Group.People == hd.Company)
									{
										hd.RecoverRoyal4595();
									}
								}
							}

							//「イベント」に不正な値が入っていた場合
							if(hd.IsEvent && SaveData.TestBrokenEventLoad(hd.CurrentEvent))
							{
								hd.CurrentEvent = ScheduleSystem.EventLabel.Unknown;
							}

							if(hd.IsPlayer)
							{
								recoverPeopleAchievement3828(hd);
							}
							hd.RecoverMarriage3658();
							hd.RecoverOldStriker3742();

							if(hd.IsFemale)
							{
								if(hd.IsPregnancy)
								{
									hd.Familys.RecoverData3599();
								}
								else if(hd.IsAdult)
								{
									hd.RecoverPregnant3619();
								}
							}

							recoverRoyalOutside(hd);

							recoverFiance4055(hd);

							recoverStriker4135(hd);
						}
					}
					else if(animal.IsImu)
					{
						ImuData im = animal.GetImu;
						if(null != im)
						{
							if(!AreaData.IsImuHome(im.NoraHomeArea))
							{
								var tempLst = AreaData.FreeImuHomes;
								if(null != tempLst && 0 < tempLst.Count)
								{
									im.NoraHomeArea = tempLst[0];
								}
							}
						}
					}
					else if(animal.IsMofu)
					{
						var mofu = animal.GetMofu;
						if(null != mofu)
						{
							//	モフの現在地を修復
							mofu.RecoverMofuNowArea();

							//	8006 不正に飛んだモフの通常着せ替え
							//	どうやら加入時に関連フラグをクリーンアップしても不正着せ替え獲得は起こる模様
							//	ここにあたったら防いであげる
							if(mofu.IsNaked && mofu.IsInMonster
								&& !mofu.IsBattleMember)
							{
								mofu.InitialyzeMofuObject();
							}
						}
					}
				}

				SaveData.KingData.RecoverKing3644();
				Companys.Knights.RecoverRedmine4013();

				DragonData dd = SaveData.DragonData;
				if(null != dd)
				{
					if(dd.IsEnemyPvP)
					{
						DragonData.PopDragon();
					}
				}

				HouseLeader.Cleanup();
			}

			//	孤児のレスキュー
			if(0 < childStudents.Count)
			{
				Companys.School.Recover4202(childStudents);
			}

			Companys.Rivals.Rescue5067();

			//活動報告に生存数を記録したいので
			{
				cachePlayer = null;
				cacheHuman = null;
				Companys.CleanupListHuman();
			}

			dietFamilyList();

			DungeonPartys.Rescue5584();

			//	5488　女王空スロット救済(リスタート)
			if(null != PlayerData)
			{
				RecoverRoyal4134();
				rescue5488(PlayerData);

				//	6002 スニーカーの救済
				rescue6609(PlayerData);

				//	6002
				rescue6585();

				//	8148 前回のクールタイムが不自然に短かった場合のイカサマ防止処理
				var pc = PlayerData;
				if(null != pc)
				{
					bool okGacha = !GameSystem.IsEigyouBougai;
					int curMon = pc.Money;
					if(0 != curMon)
					{
						//	1加算される
						pc.AddMoney(-1);
						int val = curMon - 1;
						if(val == pc.Money)
						{
							pc.AddMoney(1);
							if(curMon != pc.Money)
							{
								okGacha = false;
							}
						}
						else
						{
							okGacha = false;
							pc.Money = 0;
							GameSystem.IsCheater = true;

							if(!GameSystem.IsCheater)
							{
								//	飲まれるイカサマである
								InitialCleanupWorldData();
								return false;
							}
						}
					}

					if(okGacha)
					{
						int cg = ValbenixGem.GetGemCount();
						if(cg > 200000)
						{
							okGacha = false;
						}
					}
					else if(!GameSystem.IsCheater)
					{
						GameSystem.IsCheater = true;
						if(!GameSystem.IsCheater)
						{
							//	営業妨害だった
							okGacha = false;
						}
					}

					if(!okGacha)
					{
						GameSystem.IncEigyouBougai();
					}
				}
			}

			RecoverMofu();
		}
		else
		{
			InitialCleanupWorldData();
		}

		return result;
	}

	public static void Rescue6653(uint qid)
	{
		var work = PlayerData;
		if(null != work)
		{
			if(Achievement.IsCompleted(AchievementData.Kind.WeaponLv_Max))
			{
			}
			else
			{
				if(0 == qid)
				{
					qid = 40002;
				}

				if(40002 == qid)
				{
					var lst = work.ListCurrentQuest;
					if(null != lst && 0 < lst.Count)
					{
						var index = lst.FindIndex(q => q.QuestID == qid);
						if(0 <= index)
						{
							for(int i = 0; i < User.Weapon.Count; ++i)
							{
								if(User.Weapon[i].IsLevelMax)
								{
									Achievement.SetComplete(AchievementData.Kind.WeaponLv_Max);
									break;
								}
							}
						}
					}
				}
			}
		}
	}

	private static void rescue6585()
	{
		Achievement.UpdateCount(AchievementData.Condition.Speed, 1);
		Achievement.UpdateCount(AchievementData.Condition.Stamina, 1);
		Achievement.UpdateCount(AchievementData.Condition.Spirit, 1);
		Achievement.UpdateCount(AchievementData.Condition.All3S, 1);
	}

	private static void rescue6609(HumanData pc)
	{
		if(null != pc)
		{
			if(AreaNameExt.IsEnable(pc.HomeArea))
			{
				if(AreaData.GetHomeKeyword(pc.HomeArea) == AreaData.HomeCategory.Residence)
				{
					if(!Achievement.IsCompleted(AchievementData.Kind.BuyMansion))
					{
						Achievement.SetComplete(AchievementData.Kind.BuyMansion);
					}
				}
			}
		}
	}

	public static uint EventDungeonId5488
	{
		get
		{
			var str = PlayerPrefs.GetString(KeySaveDungeonId);
			if(!string.IsNullOrEmpty(str))
			{
				return uint.Parse(str);
			}

			return 0;
		}
	}

	public static void CleanDungeonId5591(bool flush)
	{
		PlayerPrefs.SetString(KeySaveDungeonId, "0");

		if(flush)
		{
			PlayerPrefs.Save();
		}
	}

	private static void rescue5488(HumanData pc)
	{
		if(null != pc)
		{
			if(pc.IsDungeon && AreaData.IsEventDungeon(pc.NowArea))
			{
				//	PlayerPrefsに記録されたイベントダンジョンのイベントIDを参照し、
				var sid = EventDungeonId5488;
				if(0 != sid)
				{
					//	イベントが継続中かチェック
					var lim = Master.GetLimitedEventRecord();
					if(null != lim)
					{
						if(!lim.IsJob && !lim.IsDungeon || !lim.IsActiveDate || lim.EventId != sid)
						{
							lim = null;
						}
					}
					if(null == lim)
					{
						//	空くなってたら終了フラグをたてる
						DungeonPartys.GoneDungeon(pc);
					}
				}
			}
		}
	}

	public static void RecoverRoyal4134()
	{
		var hd = PlayerData;
		if(null != hd)
		{
			if(Achievement.IsCompleted(AchievementData.Kind.Royal))
			{
			}
			else
			{
				if(AreaNameExt.IsEqual(hd.HomeArea, AreaData.KingHomes))
				{
					Achievement.SetComplete(AchievementData.Kind.Royal);
				}
			}
		}
	}

	private static void recoverFarm4145(HumanData hd)
	{
		FarmDatas.HaveOwn(hd, hd.IsSingle);
	}

	private static void recoverStriker4135(HumanData hd)
	{
		if(hd.IsAdult && hd.IsStriker && Companys.Strikers.IsLeader(hd))
		{
			switch(hd.CurrentJob)
			{
			case JobTitle.Index.Striker:
				hd.CurrentJob = JobTitle.Index.StrikerLeader;
				break;
			}
		}
	}

	private static void recoverFiance4055(HumanData hd)
	{
		if(hd.IsAdult)
		{
			var fiance = hd.GetFiance;
			if(null != fiance)
			{
				var loverFiance = fiance.GetFiance;
				if(null == loverFiance)
				{
					//相手が婚約破棄している

					var work = WeddingSchedules.Find(hd);
					if(null != work && !work.IsDust)
					{
						if(null != work.Male && null != work.Female)
						{
							if(work.Male.ManId == hd.ManId && work.Female.ManId == fiance.ManId
							   ||work.Female.ManId == hd.ManId && work.Male.ManId == fiance.ManId)
							{
								if(fiance.RecoverFiance(hd))
								{
									return;
								}
							}
						}
					}
					else
					{
						if(hd.RecoverFiance(null))
						{
							return;
						}
					}
				}
				else if(loverFiance.ManId == hd.ManId)
				{
					var work = WeddingSchedules.Find(hd);
					if(null != work && !work.IsDust)
					{
						if(null != work.Male && null != work.Female)
						{
							if(work.Male.ManId == hd.ManId && work.Female.ManId == fiance.ManId
							   ||work.Female.ManId == hd.ManId && work.Male.ManId == fiance.ManId)
							{
								//	次の婚約儀式待ち
								if(work.IsFuture)
								{
									return;
								}
							}
						}
					}

					WeddingSchedules.CancelWedding(hd, loverFiance);
				}
			}
		}
	}

	private static void recoverRoyalOutside(HumanData hd)
	{
		if(HumanData.Group.Royal == hd.Company
			&& AreaData.AreaType.King != AreaData.GetAreaType(hd.HomeArea))
		{
			var mate = hd.GetHusband;

			if(hd.IsKing || null != mate && mate.IsKing)
			{
				return;
			}

			var pri = SaveData.KingData.PrinceData;
			if(null != pri)
			{
				if(hd.ManId == pri.ManId || null != mate && mate.ManId == pri.ManId)
				{
					return;
				}

				var boys = pri.Profile.Children;
				if(null != boys && 0 < boys.Count && boys.FindIndex(c => (c == hd.ManId || null != mate && c == mate.ManId)) >= 0)
				{
					return;
				}
			}

			hd.Company = HumanData.Group.People;
		}
	}

	private static void recoverPeopleAchievement3828(HumanData hd)
	{
		if(Achievement.IsCompleted(AchievementData.Kind.People) && hd.IsTraveler && hd.IsHandTitle(JobTitle.Index.People))
		{
			hd.CurrentJob = JobTitle.Index.People;
			hd.Company = HumanData.Group.People;
		}
	}

	public static void CacheClear()
	{
		accountData = null;

		ResetDateGiftCheck();
	}

	public static void InitialCleanupWorldData()
	{
		cachePlayer = null;
		cacheHuman = null;

		pauseMode = PauseMode.None;

		listWaitDraw = null;

		currentAreaGardens = new List<GardenData>();

		delayLoadTimer = 0.0f;
		tick1sec = 0.0f;

		CleanAllJudge();

		newJobHouse = AreaName.unknown;

		saveVersionId = new SaveVersion();
		alreadySavedVersion = false;

		SaveData = new SaveInfo();

		DicProfiles = new Dictionary<uint, ProfileData>();

		CleanInchikiList();

		ListFamilys = new List<FamilyData>();
		ListDelFamilys = new List<FamilyData>();

		DictAnimals = new Dictionary<uint, AnimalData>();

		listActiveAnimals = new List<AnimalData>();
		isChangeActiveList = true;

		DropData = new DropData();

		InitializeGarden();
		InitializeIncubator();

		initAreaTraffic();


		Companys = new CompanyData();

		areaFreeHouseNormal = null;
		changeFreeHouse = true;


		HumanData.PlayerId = 0;


		DungeonPartys = new PartyManager();


		TutorialInfo = new TutorialData();


		WeddingSchedules = new WeddingData();


		TelopMessages = new TelopData();


		ListBattles = new List<BattleData>();


		Achievement = new AchievementData();


		History = new HistoryData();


		initWeathers();

		HouseLeader.Cleanup();
	}

	public static void OnChangedSaveFolder()
	{
		alreadySavedVersion = false;
	}

	private delegate bool funcSaveProc();
	private static funcSaveProc[] functionsSaveProc = {
		saveProcVersion
		,saveProcControl
		,saveProcProfile
		,saveProcFamilys
		,saveProcFreeHouse
		,saveProcCompany
		,saveProcAnimals0
		,saveProcAnimals1
		,saveProcAnimals2
		,saveProcAnimals3
		,saveProcAnimals4
		,saveProcAnimals5
		,saveProcActive
		,saveProcFarm
		,saveProcDrop
		,saveProcDungeon
		,saveProcWedding
		,saveProcWeather
		,saveProcTutorial
		,saveProcTelop
		,saveProcBattle
		,saveProcAchievement
		,saveProcHistory};

	public enum SaveProc
	{
		Version,
		Control,
		Profile,
		Familys,
		FreeHouse,
		Company,
		Animals0,
		Animals1,
		Animals2,
		Animals3,
		Animals4,
		Animals5,
		Active,
		Farm,
		Drop,
		Dungeon,
		Wedding,
		Weather,
		Tutorial,
		Telop,
		Battle,
		Achievement,
		History
	};

	private static funcSaveProc[] functionsLocalSavePC = {
		saveProcVersion
		,saveProcControl
		,saveProcProfile
		,saveProcFamilys
		,saveProcFreeHouse
		,saveProcCompany
		,saveProcFarm
		,saveProcDrop
		,saveProcDungeon
		,saveProcWedding
		,saveProcWeather
		,saveProcTutorial
		,saveProcTelop
		,saveProcBattle
		,saveProcAchievement
		,saveProcHistory
		,SaveFilePC
	};

	private static funcSaveProc[] functionsDungeonSaveProc = {
		saveProcVersion
		,saveProcControl
		,saveProcAnimals0
		,saveProcDungeon
		,saveProcTutorial
		,saveProcBattle
		,saveProcAchievement
		,SaveFilePC
	};

	private static funcSaveProc[] functionsBattleSaveProc = {
		saveProcTutorial
		,saveProcBattle
	};

	private static uint saveTempBegin = 0;
	private static uint saveTempCheck = 0;
	public static bool SaveProcFunc(SaveProc step)
	{
		int val = (int)step;
		if(null != functionsSaveProc && val < functionsSaveProc.Length)
		{
			var item = functionsSaveProc[val];
			if(null != item)
			{
				var res = item();
				if(!res)
				{
					++saveTempCheck;
				}
				return res;
			}
		}

		return false;
	}

	public static bool SaveProcInitialyze(bool isServerSave)
	{
		if(isServerSave)
		{
			//	マスターセーブ前の状態にする
			alreadySavedVersion = false;
		}

		++saveTempCheck;
		saveTempBegin = saveTempCheck;

		GameSystem.Instance.FileManager.CreateSaveTemp();
		return true;
	}

	public static bool SaveProcFinalyze(bool isServerSave, bool result)
	{
		if(saveTempBegin == saveTempCheck)
		{
			if(isServerSave)
			{
				alreadySavedVersion = true;
			}

			GameSystem.Instance.FileManager.FinalyzeSaveTemp(isServerSave && result);
		}

		++saveTempCheck;
		return false;
	}

	private static bool saveProcVersion()
	{
		if(alreadySavedVersion)
		{
		}
		else
		{
			saveVersionId = new SaveVersion();
			if(false == GameSystem.Instance.FileManager.WriteVersionText(fileNameVersion, saveVersionId.Version))
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcControl()
	{
		if(SaveData.IsChanged || !alreadySavedVersion)
		{
			bool result = false;
			if(SaveManager.CreateOpen(fileNameSave))
			{
				SaveData.Save5792();
				SaveManager.CloseSave();
				result = true;
			}
			if(result)
			{
				SaveData.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcProfile()
	{
		if(ProfileData.IsChanged || !alreadySavedVersion)
		{
			bool result = false;
			if(SaveManager.CreateOpen(fileNameProfile))
			{
				SaveManager.Write(DicProfiles.Count);
				foreach(var pair in DicProfiles)
				{
					SaveManager.Write(pair.Key);
					pair.Value.Save5792();
				}
				SaveManager.CloseSave();
				result = true;
			}
			if(result)
			{
				ProfileData.ChangeCancel();
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcFamilys()
	{
		if(FamilyData.IsChanged || !alreadySavedVersion)
		{
			bool result = false;
			if(SaveManager.CreateOpen(fileNameFamily))
			{
				SaveManager.Write(ListFamilys.Count);
				for(int i = 0; i < ListFamilys.Count; ++i)
				{
					ListFamilys[i].Save5792();
				}

				SaveManager.CloseSave();

				if(SaveManager.CreateOpen(fileNameDelFamily))
				{
					if(null != ListDelFamilys && 0 < ListDelFamilys.Count)
					{
						SaveManager.Write(ListDelFamilys.Count);
						for(int i = 0; i < ListDelFamilys.Count; ++i)
						{
							ListDelFamilys[i].Save5792();
						}
					}
					else
					{
						SaveManager.Write(0);
					}
					SaveManager.CloseSave();
				}

				result = true;
			}
			if(result)
			{
				FamilyData.ChangeCancel();
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcFreeHouse()
	{
		if(changeFreeHouse || !alreadySavedVersion)
		{
			bool result = false;
			if(SaveManager.CreateOpen(fileNameFreeHouse))
			{
				if(null != areaFreeHouseNormal && 0 < areaFreeHouseNormal.Count)
				{
					SaveManager.Write((ushort)areaFreeHouseNormal.Count);
				
					for(int i = 0; i < areaFreeHouseNormal.Count; ++i)
					{
						SaveManager.Write((ushort)areaFreeHouseNormal[i]);
					}
				}
				else
				{
					SaveManager.Write((ushort)0);
				}

				SaveManager.CloseSave();
				result = true;
			}
			if(result)
			{
				changeFreeHouse = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcCompany()
	{
		if(Companys.IsChanged || !alreadySavedVersion)
		{
			bool result = false;
			if(SaveManager.CreateOpen(fileNameCompany))
			{
				Companys.Save5792();
				SaveManager.CloseSave();
				result = true;
			}
			if(result)
			{
				Companys.ChangeCancel();
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAnimals()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> listAnimals = getSaveMonsterList();
			var femaleAdults = new List<AnimalData>();
			var maleAdults = new List<AnimalData>();
			var femaleChilds = new List<AnimalData>();
			var maleChilds = new List<AnimalData>();
			var fighterList = new List<AnimalData>();
			
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if (ad.IsHuman)
				{
					if (ad.IsFemale && ad.GetHuman.IsAdult && !ad.GetHuman.IsFighter)
					{
						femaleAdults.Add(ad);
					}
					if (ad.IsMale && ad.GetHuman.IsAdult && !ad.GetHuman.IsFighter)
					{
						maleAdults.Add(ad);
					}
					if (ad.IsFemale && !ad.GetHuman.IsAdult)
					{
						femaleChilds.Add(ad);
					}
					if (ad.IsMale && !ad.GetHuman.IsAdult)
					{
						maleChilds.Add(ad);
					}
					if (ad.GetHuman.IsAdult && ad.GetHuman.IsFighter)
					{
						fighterList.Add(ad);
					}
				}
			}
			//Sum判定のチェック
			updateSumSave(femaleAdults);
			updateSumSave(maleAdults);
			updateSumSave(femaleChilds);
			updateSumSave(maleChilds);
			updateSumSave(fighterList);

			bool res0 = saveAnimals5792(fileNameAnimal0, listAnimals);
			bool res1 = saveAnimals5792(fileNameAnimal1, femaleAdults);
			bool res2 = saveAnimals5792(fileNameAnimal2, maleAdults);
			bool res3 = saveAnimals5792(fileNameAnimal3, femaleChilds);
			bool res4 = saveAnimals5792(fileNameAnimal4, maleChilds);
			bool res5 = saveAnimals5792(fileNameAnimal5, fighterList);

			if(res0 && res1 && res2 && res3 && res4 && res5)
			{
				GameSystem.Instance.FileManager.DeleteLocalSavePC();
				AnimalData.ChangeCancel(true);
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveAnimals5792(string fname, List<AnimalData> list)
	{
		bool result = false;

		if(SaveManager.CreateOpen(fname))
		{
			if(SaveManager.Write((ushort)list.Count))
			{
				result = true;
				for(int i = 0; i < list.Count; ++i)
				{
					result = list[i].Save5792();
					if(!result)
					{
						break;
					}
				}
				SaveManager.CloseSave();
			}

			SaveManager.Dispose();
		}


		return result;
	}

	public static bool SaveFilePC()
	{
		List<AnimalData> listAnimals = null;

		//	5386 苗付く女王問題対策
		//	変更が過去にあったなら、更新されていない情報が溜まって今更苗が着いてる可能性がある
		//	変更の有無でリストを差し替える
		if(AnimalData.IsChanged)
		{
			listAnimals = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				//	主人公とpvpフラグが立ってない苗全部
				if(ad.IsPlayer || ad.IsMofu || ad.IsNeedSaveDungeon)
				{
					listAnimals.Add(ad);
				}
			}
		}
		else
		{
			listAnimals = new List<AnimalData>();
			listAnimals.Add(PlayerData);
		}

		//Sum判定のチェック
		updateSumSave(listAnimals);

		//	セーブしておきたいスタックモンス
		if(null != SaveData.StockMonsters)
		{
			foreach(MonsterData md in SaveData.StockMonsters)
			{
				listAnimals.Add(md);
			}
		}

		bool resPC = saveAnimals5792(localPcSaveFileName, listAnimals);
		if(resPC)
		{
			alreadySavedVersion = true;
		}
		else
		{
			return false;
		}

		return true;
	}

	private static List<AnimalData> getSaveMonsterList()
	{
		List<AnimalData> listAnimals = new List<AnimalData>();

		foreach(AnimalData ad in DictAnimals.Values)
		{
			if(!ad.IsHuman)
			{
				listAnimals.Add(ad);
			}
		}

		//	stock
		var stk = SaveData.StockMonsters;
		if(null != stk)
		{
			foreach(MonsterData md in stk)
			{
				listAnimals.Add(md);
			}
		}
		stk = null;

		return listAnimals;
	}

	private static bool saveProcAnimals0()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> listAnimals = getSaveMonsterList();

			bool res0 = saveAnimals5792(fileNameAnimal0, listAnimals);
			if(!res0)
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAnimals1()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> listFemaleAdults = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if (ad.IsHuman && ad.IsFemale && ad.GetHuman.IsAdult && !ad.GetHuman.IsFighter)
				{
					listFemaleAdults.Add(ad);
				}
			}
			//Sum判定のチェック
			updateSumSave(listFemaleAdults);

			bool res1 = saveAnimals5792(fileNameAnimal1, listFemaleAdults);
			if(!res1)
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAnimals2()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> listMaleAdults = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if (ad.IsHuman && ad.IsMale && ad.GetHuman.IsAdult && !ad.GetHuman.IsFighter)
				{
					listMaleAdults.Add(ad);
				}
			}
			//Sum判定のチェック
			updateSumSave(listMaleAdults);

			bool res2 = saveAnimals5792(fileNameAnimal2, listMaleAdults);
			if(!res2)
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAnimals3()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> listFemaleChilds = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if (ad.IsHuman && ad.IsFemale && !ad.GetHuman.IsAdult)
				{
					listFemaleChilds.Add(ad);
				}
			}
			//Sum判定のチェック
			updateSumSave(listFemaleChilds);

			bool res3 = saveAnimals5792(fileNameAnimal3, listFemaleChilds);
			if(!res3)
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAnimals4()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> listMaleChilds = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if (ad.IsHuman && ad.IsMale && !ad.GetHuman.IsAdult)
				{
					listMaleChilds.Add(ad);
				}
			}
			//Sum判定のチェック
			updateSumSave(listMaleChilds);

			bool res4 = saveAnimals5792(fileNameAnimal4, listMaleChilds);
			if(!res4)
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAnimals5()
	{
		if(AnimalData.IsChanged || !alreadySavedVersion)
		{
			List<AnimalData> fighterList = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if (ad.IsHuman && ad.GetHuman.IsAdult && ad.GetHuman.IsFighter)
				{
					fighterList.Add(ad);
				}
			}
			//Sum判定のチェック
			updateSumSave(fighterList);

			bool res5 = saveAnimals5792(fileNameAnimal5, fighterList);
			if(res5)
			{
				AnimalData.ChangeCancel(true);
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static void updateSumSave (List<AnimalData> list)
	{
		if (null != list && 0 < list.Count)
		{
			foreach (AnimalData ad in list)
			{
				if (ad.IsHuman && ad.IsLiving)
				{
					ad.GetHuman.UpdateSum ();
				}
			}
		}
	}

	private static bool saveProcActive()
	{
		GameSystem.Instance.FileManager.DeleteLocalSavePC();

		if(isChangeActiveList || !alreadySavedVersion)
		{
			if(saveListActiveAnimals())
			{
				isChangeActiveList = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcFarm()
	{
		if(FarmDatas.IsChanged || GardenData.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameGarden))
			{
				FarmDatas.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				GardenData.ChangeCancel();
				FarmDatas.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcDrop()
	{
		bool needForce = !alreadySavedVersion;

		if(DropData.IsChanged || needForce)
		{
			//True:強制ドロップデータ
			if(!DropData.Save(needForce))
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcDungeon()
	{
		if(DungeonPartys.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameParty))
			{
				DungeonPartys.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				DungeonPartys.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcWedding()
	{
		if(WeddingSchedules.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameWedding))
			{
				WeddingSchedules.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				WeddingSchedules.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcWeather()
	{
		if(changedWeather || !alreadySavedVersion)
		{
			changedWeather = false;
			bool result = false;

			if(SaveManager.CreateOpen(fileNameWeather))
			{
				SaveManager.Write(Weathers.Count);

				foreach(var pair in Weathers)
				{
					SaveManager.Write((byte)pair.Key);
					pair.Value.Save5792();
				}

				SaveManager.CloseSave();
				result = true;
			}

			if(!result)
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcTutorial()
	{
		if(TutorialInfo.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameTutorial))
			{
				TutorialInfo.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				TutorialInfo.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcTelop()
	{
		if(TelopMessages.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameTelop))
			{
				TelopMessages.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				TelopMessages.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcBattle()
	{
		if(BattleData.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameBattle))
			{
				SaveManager.Write((ushort)ListBattles.Count);
				for(int i = 0; i < ListBattles.Count; ++i)
				{
					if(null != ListBattles[i])
					{
						SaveManager.Write(true);
						ListBattles[i].Save5792();
					}
					else
					{
						SaveManager.Write(false);
					}
				}

				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				BattleData.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcAchievement()
	{
		if(Achievement.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameAchievement))
			{
				Achievement.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				Achievement.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	private static bool saveProcHistory()
	{
		if(History.IsChanged || !alreadySavedVersion)
		{
			bool result = false;

			if(SaveManager.CreateOpen(fileNameHistory))
			{
				History.Save5792();
				SaveManager.CloseSave();
				result = true;
			}

			if(result)
			{
				History.IsChanged = false;
			}
			else
			{
				return false;
			}
		}

		return true;
	}

	public static bool IsNeedSave()
	{
		if(FamilyData.IsChanged
		   || AnimalData.IsChanged
		   || GardenData.IsChanged
		   || ProfileData.IsChanged
		   || changedWeather
		   || WeddingSchedules.IsChanged
		   || DungeonPartys.IsChanged
		   || TutorialInfo.IsChanged
		   || TelopMessages.IsChanged
		   || BattleData.IsChanged
		   || Achievement.IsChanged
		   || History.IsChanged
		   || isChangeActiveList
		   || DropData.IsChanged
		   || SaveData.IsChanged)
		{
			return true;
		}

		return false;
	}


	public static string localPcSaveFileName {
		get { return "pc_autosave_d"; }
	}

	private static bool loadPC(bool new5792)
	{
		List<AnimalData> list = null;
		if(new5792)
		{
			list = loadAnimals5792(localPcSaveFileName);
		}
		else
		{
			var obj = GameSystem.Instance.FileManager.ReadCompressObj(localPcSaveFileName, true);
			if(null != obj)
			{
				list = (List<AnimalData>)obj;
			}
		}

		if(null != list && 0 < list.Count)
		{
			//	スタック品取り出し
			var lstStock = list.FindAll(m => m.IsStockSave);
			if(null != lstStock && 0 < lstStock.Count)
			{
				var stks = new List<MonsterData>();
				foreach(var ad in lstStock)
				{
					stks.Add(ad.GetMonster);
				}
						
				list.RemoveAll(d => d.IsStockSave);
				foreach(var md in lstStock)
				{
					DictAnimals.Remove(md.AnimalId);
				}
				SaveData.StockMonsters = stks;
				stks = null;
			}
			else
			{
				SaveData.StockMonsters = null;
			}

			//	append list
			foreach(AnimalData data in list)
			{
				AddAnimal(data);
			}
			list = null;

			//	reset current player
			cachePlayer = null;

			//	reset current human
			cacheHuman = null;

			Companys.CleanupListHuman();
		}

		return true;
	}

	private static bool testLoadSumList(Dictionary<uint,AnimalData> list)
	{
		//	的確に監査済みか？
		if(null != list && 0 < list.Count)
		{
			foreach(AnimalData ad in list.Values)
			{
				//	正常でない人がいる
				if(ad.IsHuman && ad.IsLiving && !ad.GetHuman.TestSum()
				   && ad.IsPlayer)
				{
					return false;
				}
			}
		}

		return true;
	}

	//	監査用フラグ
	private static bool isDisableSimpleSavePC = true;

	public static bool IsDisableSimpleSavePC
	{
		get { return isDisableSimpleSavePC; }
	}

	public static void OkSimpleCB()
	{
		//	簡易セーブを復活させる
		GameSystem.Instance.FileManager.DeleteLocalSavePC();
		isDisableSimpleSavePC = false;
	}

	public static void SetDisableSimleSavePC()
	{
		//	一時的にロードした簡易セーブを無効化する事で、パチンコを監査する
		isDisableSimpleSavePC = true;
	}

	public static bool SavePC(bool block, bool show)
	{
		//	デイリー天使は無視する
		if(IsDailyAngel)
		{
			return false;
		}

		//	タイムアタック解放前は無効
		if(SaveData.Today.IsBeforeStart)
		{
			return false;
		}

		if(FamilyData.IsChanged || Companys.IsChanged || ProfileData.IsChanged)
		{
			//	IDでタイムスタンプを持つデータ種に変更が発生したので、子の簡易セーブを無効化する
			SetDisableSimleSavePC();
		}

		if(block)
		{
			//	詰め込んだデータが必要な時に備え、簡易セーブが壊れている場合は保存する
			if(IsDisableSimpleSavePC)
			{
				return Save();
			}
			else
			{
				return saveBlock(functionsLocalSavePC);
			}
		}

		if(IsDisableSimpleSavePC)
		{
			GameSystem.Instance.StartSaveProc(OkSimpleCB, null, false, show);
		}
		else
		{
			GameSystem.Instance.StartLocalSavePcProc(show);
		}

		return false;
	}

	public static string KeySaveDungeonId
	{
		get
		{
			return "EventDungeonId";
		}
	}

	public static bool SaveDungeon()
	{
		//	タイムアタック解放前は無効
		if(SaveData.Today.IsBeforeStart)
		{
			return false;
		}

		if(IsDisableSimpleSavePC)
		{
			return Save();
		}
		else
		{
			return saveBlock(functionsDungeonSaveProc);
		}
	}

	public static bool SaveBattle()
	{
		//	タイムアタック解放前は無効
		if(SaveData.Today.IsBeforeStart)
		{
			return false;
		}

		if(IsDisableSimpleSavePC)
		{
			return Save();
		}
		else
		{
			return saveBlock(functionsBattleSaveProc);
		}
	}

	private static bool saveBlock(funcSaveProc[] listFunc)
	{
		if(GameSystem.Instance.IsNowSaving)
		{
			return false;
		}

		bool resultSaveCheck = true;

		if(IsNeedSave())
		{
			SaveProcInitialyze(false);
			foreach(var step in listFunc)
			{
				if(null != step)
				{
					resultSaveCheck = step();
				}
				else
				{
					resultSaveCheck = false;
				}

				if(!resultSaveCheck)
				{
					++saveTempCheck;
					break;
				}
			}
			SaveProcFinalyze(false, false);
			if(resultSaveCheck)
			{
				alreadySavedVersion = true;
			}
		}

		return resultSaveCheck;
	}

	public static bool Save()
	{
		if(GameSystem.Instance.IsNowSaving)
		{
			return false;
		}

		bool resultSaveCheck = true;

		if(IsNeedSave())
		{
			SaveProcInitialyze(false);
			foreach(var step in functionsSaveProc)
			{
				if(null != step)
				{
					resultSaveCheck = step();
				}
				else
				{
					resultSaveCheck = false;
				}

				if(!resultSaveCheck)
				{
					++saveTempCheck;
					break;
				}
			}
			SaveProcFinalyze(false, false);
			if(resultSaveCheck)
			{
				alreadySavedVersion = true;
			}
		}

		if(resultSaveCheck)
		{
			OkSimpleCB();
		}

		return resultSaveCheck;
	}

	public static List<AnimalData> GetAreaAnimals(AreaName area)
	{
		List<AnimalData> listAreaAnimals = new List<AnimalData>();
		foreach(AnimalData ad in DictAnimals.Values)
		{
			if(ad.NowArea.IsEqual(area) && !ad.IsHide && ad.IsLiving)
			{
				listAreaAnimals.Add(ad);
			}
		}

		return listAreaAnimals;
	}

	public static List<AnimalData> GetDungeonWaitFreeAnimals(AreaName area)
	{
		var lst = GetAreaAnimals(area);
		if(null != lst)
		{
			return lst.FindAll(f => !f.IsDungeon && !f.IsEnemyPvP);
		}

		return null;
	}

	public static List<PartyManager.PartyData> GetDungeonWaitParty(AreaName area)
	{
		return DungeonPartys.ReadyList(area);
	}

	public static List<AnimalData> GetLadaListAll {
		get {
			List<AnimalData> listAreaAnimals = new List<AnimalData>();
			foreach(AnimalData ad in DictAnimals.Values)
			{
				if(ad.Tribe == AnimalData.TribeCode.Lada)
				{
					listAreaAnimals.Add(ad);
				}
			}
			return listAreaAnimals;
		}
	}

	public static List<AnimalData> GetLadaListArea(AreaName area)
	{
		List<AnimalData> list = new List<AnimalData>();
		foreach(AnimalData ad in DictAnimals.Values)
		{
			if((ad.Tribe == AnimalData.TribeCode.Lada) && AreaNameExt.IsEqual(ad.NowArea, area))
			{
				list.Add(ad);
			}
		}
		return list;
	}

	public static List<AnimalData> GetMofuListArea(AreaName area)
	{
		List<AnimalData> list = new List<AnimalData>();
		foreach(AnimalData ad in DictAnimals.Values)
		{
			if( ad.Tribe == AnimalData.TribeCode.Mofu && AreaNameExt.IsEqual(ad.NowArea, area) )
			{
				list.Add(ad);
			}
		}
		return list;
	}

	private static List<AnimalData> currentAreaAnimals = new List<AnimalData>();
	public static List<AnimalData> CurrentAreaAnimals
	{
		get { return currentAreaAnimals; }
	}
	private static bool testFetus(AnimalData ad)
	{
		if(null != ad)
		{
			var hd = ad.GetHuman;
			if(null != hd)
			{
				if(hd.IsFetus)
				{
					return true;
				}
			}
			else if(ad.IsHide)
			{
				return true;
			}
		}

		return false;
	}

	public static void AppendCurrentAreaAnimals(AnimalData man)
	{
		if(currentAreaAnimals.FindIndex(a => a.AnimalId == man.AnimalId) < 0)
		{
			currentAreaAnimals.Add(man);

			var hd = man.GetHuman;
			if(null != hd)
			{
				hd.CleanAutoHello();
			}
		}

		//	描画アニメーションの更新
		if(!man.IsView && null != listWaitDraw)
		{
			if(!testFetus(man))
			{
				if(listWaitDraw.FindIndex(a => a.AnimalId == man.AnimalId) < 0)
				{
					listWaitDraw.Add(man);
				}
			}
		}
	}

	public static void DeleteCurrentAreaAnimals(AnimalData man)
	{
		try
		{
			currentAreaAnimals.Remove(man);
		}
		catch
		{
		}

		var hd = man.GetHuman;
		if(null != hd)
		{
			hd.CleanAutoHello();
		}
	}

	public static ProfileData FindProfile(uint manId)
	{
		if(DicProfiles.ContainsKey(manId))
		{
			return DicProfiles[manId];
		}
		return null;
	}

	public static FamilyData FindFamily(uint famId)
	{
		for(int i = 0; i < ListFamilys.Count; ++i)
		{
			var fam = ListFamilys[i];
			if(null != fam && fam.FamilyId == famId)
			{
				return fam;
			}
		}
		return null;
	}

	public static FamilyData ScanFamilyByHumanID(uint manId)
	{
		var res = ListFamilys.Find(p => (p.IsParentZone(manId)));
		if(null != res)
		{
			return res;
		}

		return ListFamilys.Find(c => ( c.IsChildZone(manId)));
	}

	public static AnimalData FindAnimal(uint animalId)
	{
		if(animalId != 0)
		{
			return DictAnimals.ContainsKey(animalId) ? DictAnimals[animalId] : null;
		}
		return null;
	}

	public static AnimalData FindSteward(StewardData.Group group)
	{
		foreach(AnimalData ad in DictAnimals.Values)
		{
			if (ad.IsSteward && ad.GetSteward.Company == group)
			{
				return ad;
			}
		}
		return null;
	}

	//	プロフィールを参照し、生存中のみデータを返す
	public static HumanData FindLifeHuman(uint animalId)
	{
		if(animalId != 0)
		{
			if(null != cacheHuman && cacheHuman.ManId == animalId)
			{
				if(cacheHuman.IsLiving && !cacheHuman.IsHide)
                {
					return cacheHuman;
				}
				return null;
			}

			var pro = FindProfile(animalId);
			if(pro != null && pro.IsLiving)
			{
				if(null != (cacheHuman = pro.LifeData) && cacheHuman.IsLiving && !cacheHuman.IsHide)
				{
					return cacheHuman;
				}
			}
		}
		return null;
	}

	public static HumanData FindHuman(uint animalId)
	{
		if(animalId != 0)
		{
			if(null != cacheHuman && cacheHuman.ManId == animalId)
			{
				return cacheHuman;
			}

			cacheHuman = Companys.FindHuman(animalId);
			if(null == cacheHuman)
			{
				var ad = FindAnimal(animalId);
				if(null != ad && ad.IsHuman)
				{
					cacheHuman = ad.GetHuman;
				}
			}
			return cacheHuman;
		}
		return null;
	}

	private static HumanData cacheHuman = null;
	private static HumanData cachePlayer = null;
	public static HumanData PlayerData
	{
		get
		{
			if(null == cachePlayer || cachePlayer.ManId != HumanData.PlayerId)
			{
				cachePlayer = FindHuman(HumanData.PlayerId);
			}

			return cachePlayer;
		}
	}

	public static bool IsAlreadyUsedFirstName(string name)
	{
		foreach(HumanData hd in Companys.DictHumans.Values)
		{
			if(hd.Name.Equals(name))
			{
				return true;
			}
		}


		return false;
	}

	public static bool IsAlreadyUsedFamilyName(string name)
	{
		foreach(HumanData hd in Companys.DictHumans.Values)
		{
			if(hd.FamilyName.Equals(name))
			{
				return true;
			}
		}

		return false;
	}

	public static List<HumanData> GetHumans()
	{
		List<HumanData> listHuman = new List<HumanData>();
		foreach(HumanData hd in Companys.DictHumans.Values)
		{
			if(hd.IsLiving && !hd.IsFetus && !hd.IsHide && !hd.IsEnemyPvP)
			{
				listHuman.Add(hd);
			}
		}

		return listHuman;
	}

	public static List<HumanData> GetHumansFromName(string word)
	{
		if (!string.IsNullOrEmpty (word))
		{
			List<HumanData> listHuman = new List<HumanData> ();
			if(LanguageSettings.IsEnglish)
			{
				foreach (HumanData hd in Companys.DictHumans.Values)
				{
					if (hd.IsLiving && !hd.IsFetus && !hd.IsHide)
					{
						if (hd.Name.ToUpper().Contains(word.ToUpper()) || hd.FamilyName.ToUpper().Contains(word.ToUpper()))
						{
							listHuman.Add (hd);
						}
					}
				}
			}
			else
			{
				foreach (HumanData hd in Companys.DictHumans.Values)
				{
					if (hd.IsLiving && !hd.IsFetus && !hd.IsHide)
					{
						if (hd.Name.Contains(word) || hd.FamilyName.Contains(word))
						{
							listHuman.Add (hd);
						}
					}
				}
			}

			return listHuman;
		}
		else
		{
			return GetHumans ();
		}
	}

	public static List<HumanData> GetHumansFromHomeCategory (AreaData.HomeCategory category)
	{
		List<HumanData> listHuman = new List<HumanData> ();
		foreach (HumanData hd in Companys.DictHumans.Values)
		{
			if (hd.IsLiving && !hd.IsFetus && !hd.IsHide && !hd.IsEnemyPvP) 
			{
				if (AreaData.GetHomeKeyword (hd.HomeArea) == category)
				{
					listHuman.Add (hd);
				}
			}
		}
		return listHuman;
	}

	public enum SortType
	{
		AgeAscendingOrder,
		AgeDescendingOrder,
		OlderAscendingOrder,
		OlderDescendingOrder,
		AgilityAscendingOrder,
		AgilityDescendingOrder,
		StrengthAscendingOrder,
		StrengthDescendingOrder,
		SpiritAscendingOrder,
		SpiritDescendingOrder,
		JobPointYearAscendingOrder,
		JobPointYearDescendingOrder,
		ExplorePointYearAscendingOrder,
		ExplorePointYearDescendingOrder
	}

	private delegate int DelegateSort(HumanData x, HumanData y);
	private static Dictionary<WorldData.SortType, DelegateSort> dicSortDelegate = new Dictionary<SortType, DelegateSort>() {
		{SortType.AgeAscendingOrder,			HumanData.SortAgeAscendingOrder},
		{SortType.AgeDescendingOrder,			HumanData.SortAgeDescendingOrder},
		{SortType.OlderAscendingOrder,			HumanData.SortOlderAscendingOrder},
		{SortType.OlderDescendingOrder,			HumanData.SortOlderDescendingOrder},
		{SortType.AgilityAscendingOrder,		HumanData.SortAgilityAscendingOrder},
		{SortType.AgilityDescendingOrder,		HumanData.SortAgilityDescendingOrder},
		{SortType.StrengthAscendingOrder,		HumanData.SortStrengthAscendingOrder},
		{SortType.StrengthDescendingOrder,		HumanData.SortStrengthDescendingOrder},
		{SortType.SpiritAscendingOrder,			HumanData.SortSpiritAscendingOrder},
		{SortType.SpiritDescendingOrder,		HumanData.SortSpiritDescendingOrder},
		{SortType.JobPointYearAscendingOrder,	HumanData.SortJobPointYearAscendingOrder},
		{SortType.JobPointYearDescendingOrder,	HumanData.SortJobPointYearDescendingOrder},
		{SortType.ExplorePointYearAscendingOrder,	HumanData.SortExplorePointYearAscendingOrder},
		{SortType.ExplorePointYearDescendingOrder,	HumanData.SortExplorePointYearDescendingOrder},
	};
	
	public static List<HumanData> SortHuman (SortType order, List<HumanData> list)
	{
		try
		{
			DelegateSort dic = dicSortDelegate[order];
			list.Sort ((x, y) => dic (x, y));
		}
		catch(Exception)
		{
		}
		return list;
	}

	private static AreaName freeHouse
	{
		get
		{
			//	未使用家リスト初期化
			if(null == areaFreeHouseNormal)
			{
				//	住宅リストコピー
				areaFreeHouseNormal = new List<AreaName>();
				foreach(var l in AreaData.HomeAreas)
				{
					if(AreaNameExt.IsEnable(l))
					{
						areaFreeHouseNormal.Add(l);
					}
				}

				//	ソート
				areaFreeHouseNormal.Sort((x, y)=>AreaData.HomePrice(x) - AreaData.HomePrice(y));

				changeFreeHouse = true;
			}

			if(0 < areaFreeHouseNormal.Count)
			{
				//	価格が最低の家を選択
				int limPrice = scanPriceCount(areaFreeHouseNormal);

				int select = UnityEngine.Random.Range(0, limPrice);
				AreaName res = areaFreeHouseNormal[select];

				return res;
			}
			else if(remakeAreaFreeHouseNormal())
			{
				changeFreeHouse = true;
				return freeHouse;
			}
			else
			{
				return AreaName.unknown;
			}
		}
	}

	private static bool remakeAreaFreeHouseNormal()
	{
		//	未使用家リスト生成
		areaFreeHouseNormal = new List<AreaName>();
		foreach(var home in AreaData.HomeAreas)
		{
			if(AreaNameExt.IsUnknown(home))
			{
				continue;
			}

			//	監視用の住民スキャン実施
			var temp = new List<AnimalData>();
			foreach(var mob in DictAnimals.Values)
			{
				if(AreaNameExt.IsEqual(mob.HomeArea, home))
				{
					temp.Add(mob);
				}
			}

			//	empty?
			if(0 >= temp.FindAll(l=>l.IsLiving).Count)
			{
				if(0 > areaFreeHouseNormal.FindIndex(u => u == home))
				{
					areaFreeHouseNormal.Add(home);
					changeFreeHouse = true;
				}
			}
			temp.Clear();
			temp = null;
		}

		if(0 < areaFreeHouseNormal.Count)
		{
			//	ソート
			areaFreeHouseNormal.Sort((x, y)=>AreaData.HomePrice(x) - AreaData.HomePrice(y));

			return true;
		}

		return false;
	}

	public static void UseHouse(AreaName house)
	{
		if(AreaNameExt.IsEnable(house))
		{
			areaFreeHouseNormal.RemoveAll(d=>AreaNameExt.IsEqual(d, house));
			changeFreeHouse = true;
		}
	}

	public static int CountFreeHouse {
		get {
			return null != areaFreeHouseNormal ? areaFreeHouseNormal.Count : 0;
		}
	}

	public static bool TestFreeHouse(AreaName house)
	{
		if(AreaNameExt.IsEnable(house) && null != areaFreeHouseNormal && 0 < areaFreeHouseNormal.Count
			&& areaFreeHouseNormal.FindIndex(h=>AreaNameExt.IsEqual(h, house)) >= 0)
		{
			return true;
		}

		return false;
	}

	//	次の人口の家選び
	public static AreaName FreeHouse
	{
		get
		{
			//	自動選出で使い終わった家を除外
			var area = freeHouse;

			UseHouse(area);

			return area;
		}
	}

	private static int scanPriceCount(List<AreaName> listHomes)
	{
		int i;
		int firstPrice = AreaData.HomePrice(listHomes[0]);
		for(i = 1; i < listHomes.Count; ++i)
		{
			//	一つ以上の家の値段が違う
			if(firstPrice != AreaData.HomePrice(listHomes[i]))
			{
				break;
			}
		}

		return i;
	}

	public static bool PushFreeHouse(AreaName home, HumanData skip = null)
	{
		//	既に同じ住宅が使われていないか？
		if(testHumanByHome(home, skip))
		{
			return false;
		}

		if(AreaData.HomeAreas.FindIndex(h=>AreaNameExt.IsEqual(h, home)) >= 0
			&& areaFreeHouseNormal.FindIndex( f => AreaNameExt.IsEqual(f, home)) < 0)
		{
			areaFreeHouseNormal.Add(home);
			areaFreeHouseNormal.Sort((x, y)=>AreaData.HomePrice(x) - AreaData.HomePrice(y));
			changeFreeHouse = true;
			return true;
		}
		return false;
	}

	private static bool testHumanByHome(AreaName home, HumanData skip = null)
	{
		foreach(HumanData hd in Companys.DictHumans.Values)
		{
			if(hd.IsLiving && !hd.IsEnemyPvP)
			{
				if(null != skip && skip.ManId == hd.ManId)
				{
					continue;
				}

				if(AreaNameExt.IsEqual(hd.HomeArea, home))
				{
					return true;
				}
			}
		}

		return false;
	}

	public static bool TestNormalFreeHouse(AreaName area)
	{
		if(null != areaFreeHouseNormal
			&& 0 <= areaFreeHouseNormal.FindIndex(h=>AreaNameExt.IsEqual(h, area))
			)
		{
			return true;
		}

		return false;
	}

	public static HumanData CreateAdult(string pname, string fname, ProfileData.SexCode sex)
	{
		AreaName home = FreeHouse;
		if(AreaNameExt.IsEnable(home))
		{
			HumanData hd = new HumanData(pname, fname, SaveData.Today, sex, ProfileData.AgeAdult, null, null, home, null);
			hd.AddInitialItem();

			if (hd.IsHaveItem (2401)) {
				hd.SetAccessory (AccessoryType.Glass, 2401, true);
			}

			AddAnimal(hd);
			Companys.AddListHuman(hd);

			FarmDatas.HaveOwn(hd, false);

			Companys.DistributionByNewJob(hd);

			return hd;
		}
		return null;
	}

	public static bool TestMakeBabyLife(HumanData mama)
	{
		if(null != mama)
		{
			var papa = mama.GetHusband;
			if(null != papa)
			{
				var parent = mama;
				if(parent.Life < papa.Life)
				{
					parent = papa;
					papa = mama;
				}

				if (parent.IsLifeOver6Year && papa.IsLifeOver2Year)
				{
					return true;
				}
			}
		}

		return false;
	}

	public static HumanData CreateBaby(HumanData mama, string pname, ProfileData.SexCode sex, bool yesterday)
	{
		if(TestMakeBabyLife(mama))
		{
			AreaName home = mama.HomeArea;

			if(AreaNameExt.IsEnable(home))
			{
				HumanData baby = new HumanData(mama, pname, SaveData.Today, sex, yesterday);
				
				AddAnimal(baby);
				
				return baby;
			}
		}

		return null;
	}

	public static HumanData CreateTraveler(AreaName home, ProfileData.SexCode sex, int age, AppearanceData appear, PersonalityData personality, string name, string family, NativeAbility tal, EnchantData enchant)
	{
		if(AreaNameExt.IsEnable(home))
		{
			if(sex == ProfileData.SexCode.Unknown)
			{
				sex = SaveData.NextSex;
			}

			if(null == name)
			{
				name = NameData.Name(sex);
			}

			if(null == family)
			{
				family = NameData.Family;
			}

			bool numEnchant = (null == tal);

			HumanData hd = new HumanData(name, family, SaveData.Today, sex, age, appear, personality, home, tal);
			hd.ChangeToTraveler(numEnchant, enchant);

			AddAnimal(hd);

			Companys.AddListHuman(hd);

			hd.InitNowArea(NewPortArea);

			return hd;
		}

		return null;
	}

	public static void AddAnimal(AnimalData mob)
	{
		if(null != DictAnimals && null != mob)
		{
			if(mob.IsHuman)
			{
				CleanInchikiList();
			}

			if(DictAnimals.ContainsKey(mob.AnimalId))
			{
				DictAnimals[mob.AnimalId] = mob;
			}
			else
			{
				DictAnimals.Add(mob.AnimalId, mob);
			}
		}
	}

	private static void cleanFriends(HumanData clr)
	{
		if(null != clr)
		{
			foreach(HumanData hd in Companys.DictHumans.Values)
			{
				hd.CleanFriend(clr);
			}
		}
	}

	public static void RemoveAnimal(AnimalData mob)
	{
		if(null != DictAnimals && null != mob)
		{
			DeleteCurrentAreaAnimals(mob);

			HumanData hd = mob.GetHuman;

			if(mob.IsHuman)
			{
				CleanInchikiList();

				cleanFriends(hd);
			}

			if(null != hd && hd.IsTraveler)
			{
			}
			else
			{
				DictAnimals.Remove(mob.AnimalId);
			}

			if(null != listActiveAnimals)
			{
				listActiveAnimals.RemoveAll(r => r.AnimalId == mob.AnimalId);
			}

			if(mob.IsHuman && null != Companys.DictHumans)
			{
				Companys.DictHumans.Remove (mob.AnimalId);
				
				foreach(HumanData other in Companys.DictHumans.Values)
				{
					other.RemoveFriend(mob);
				}
			}
			else if(mob.IsMonster)
			{
				mob.GetMonster.EndOfUseMonster();
			}
		}
	}

	public static bool DeleteHuman(uint man)
	{
		var mob = FindAnimal(man);
		if(null != mob)
		{
			if(mob.Tribe == AnimalData.TribeCode.Human)
			{
				HumanData hd = mob.GetHuman;
				if(hd.IsLiving)
				{
					hd.Kill ();
					Companys.KillData(hd);
				}

				DungeonPartys.GoneDungeon(hd);

				hd.NowArea = AreaData.YomiArea;

				RemoveAnimal(mob);

				if(hd.IsTraveler)
				{
					hd.IsHide = true;
				}
			}
			else
			{
				RemoveAnimal(mob);
				mob.Clean();
			}

			return true;
		}

		return false;
	}

	public static void CleanupFamily()
	{
		if(ListDelFamilys.Count > 0)
		{
			var removeFamily = new List<FamilyData>();

			foreach(var del in ListDelFamilys)
			{
				GameDate offset = new GameDate(SaveData.Today.Value - del.LastAccess.Value);
				//	家族名なし 名前のない家族は削除
				//	空家族かつ一年以上更新無し
				if(string.IsNullOrEmpty(del.Name) || (del.IsEmpty && offset.ValueYear >= 1))
				{
					removeFamily.Add(del);
				}
			}

			if(0 < removeFamily.Count)
			{
				foreach(var del in removeFamily)
				{
					ListDelFamilys.RemoveAll( r=> r.FamilyId == del.FamilyId);
					del.Clean();
					ListFamilys.RemoveAll( r=> r.FamilyId == del.FamilyId);
				}

				removeFamily = null;
			}
		}
	}

	//	リストに保存済みの家族IDの配列を用意する
	//	何処からか参照されているか？
	//	いらない家族だったか？
	private static bool addDietList(List<uint> list, uint add)
	{
		if(0 != add)
		{
			if(ListDelFamilys.Count > 0 && ListDelFamilys.FindIndex(d => d.FamilyId == add) >= 0)
			{
				return false;
			}

			if(list.FindIndex(n => n == add) < 0)
			{
				list.Add(add);
				return true;
			}
		}

		return false;
	}

	private static void dietFamilyList()
	{
		List<uint> keyList = new List<uint>();

		//	いる者が持つ家族ID
		foreach(AnimalData ad in DictAnimals.Values)
		{
			HumanData hd = ad.GetHuman;
			if(null != hd)
			{
				//	現在、前回、配偶者の家族ID
				addDietList(keyList, hd.FamilyId);
				addDietList(keyList, hd.Profile.OldFamilyId);

				//	友人関係
				if(hd.ListFriendsCount > 0)
				{
					//	hdがどう思ってるか
					for(int fix = 0; fix < hd.ListFriendsCount; ++fix)
					{
						var target = hd.ListFriends[fix];
						if(target.IsExist && (null == target.Data) && 0 != target.Who)
						{

							ProfileData friend = FindProfile(target.Who);
							if(null != friend)
							{
								//	現在、前回、配偶者の家族ID
								addDietList(keyList, friend.CurrentFamilyId);
								addDietList(keyList, friend.OldFamilyId);
							}
						}
					}
				}
			}
		}

		//	現在の家族IDを持つ者から連鎖
		int lastIndex = 0;
		while(true)
		{
			//	家族IDからメンバーリスト
			//	メンバーから家族ID
			int per = keyList.Count;
			for(int i = lastIndex; i < per; ++i)
			{
				var fam = FindFamily(keyList[i]);
				if(null != fam)
				{
					//	家族IDでメンバー確認
					var mems = fam.ListFamilys;
					foreach(var mem in mems)
					{
						if(0 == mem)
						{
							continue;
						}

						var pro = FindProfile(mem);
						if(null != pro)
						{
							//	家族IDを探して保存
							addDietList(keyList, pro.CurrentFamilyId);
							addDietList(keyList, pro.OldFamilyId);
						}
					}
				}
			}
			int cont = keyList.Count;
			if(per >= cont)
			{
				break;
			}
			lastIndex = per;
		}

		//	つかってない家ID
		if(ListFamilys.Count > keyList.Count)
		{
			foreach(FamilyData fd in ListFamilys)
			{
				if(keyList.FindIndex(f=>f == fd.FamilyId) < 0
					&& ListDelFamilys.FindIndex(d=>d.FamilyId == fd.FamilyId) < 0)
				{
					ListDelFamilys.Add(fd);
				}
			}

			CleanupFamily();
		}
	}

	private static PauseMode pauseMode = PauseMode.None;

	public static bool IsPauseWorld {
		get {
			return pauseMode > PauseMode.None;
		}
	}

	public static bool IsDailyAngel {
		get {
			return (pauseMode & PauseMode.DailyAngel) != 0;
		}
	}

	public static bool IsMail {
		get {
			return (pauseMode & PauseMode.Mail) != 0;
		}
	}

	public static bool IsLoginBonus {
		get {
			return (pauseMode & PauseMode.LoginBonus) != 0;
		}
	}

	public static bool IsGuideView {
		get {
			return (pauseMode & PauseMode.Guide) != 0;
		}
	}

	public static bool IsItemView {
		get {
			return (pauseMode & PauseMode.Item) != 0;
		}
	}

	public static bool IsMission {
		get {
			return (pauseMode & PauseMode.Mission) != 0;
		}
	}

	public static bool IsTalk {
		get {
			return (pauseMode & PauseMode.Talk) != 0;
		}
	}

	public static bool IsProfile {
		get {
			return (pauseMode & PauseMode.Profile) != 0;
		}
	}

	public static bool IsPauseShop {
		get {
			return (pauseMode & PauseMode.Shop) != 0;
		}
	}

	public static bool IsMenu {
		get {
			return (pauseMode & PauseMode.Menu) != 0;
		}
	}

	public static bool IsBattlePause {
		get {
			return (pauseMode & PauseMode.WaitBattle) != 0;
		}
	}

	public static bool IsBattle5765
	{
		get
		{
			return (pauseMode & (PauseMode.Battle | PauseMode.WaitBattle)) != 0;
		}
	}

	public static bool IsEventPause {
		get {
			return (pauseMode & PauseMode.Event) != 0;
		}
	}

	public static bool IsAlert {
		get {
			return (pauseMode & PauseMode.Alert) != 0;
		}
	}

	public static bool IsBackground {
		get {
			return (pauseMode & PauseMode.Background) != 0;
		}
	}

	[Flags]
	public enum PauseMode {
		None = 0,
		DailyAngel = 1 << 0,
		Item = 1 << 1,
		Mission = 1 << 2,
		Map = 1 << 3,
		Config = 1 << 4,
		Menu = 1 << 5,
		Boost = 1 << 6,
		Fishing = 1 << 7,
		Etc = 1 << 8,
		Mail = 1 << 9,
		ItemFusion = 1 << 10,
		Talk = 1 << 11,
		Profile = 1 << 12,
		Shop = 1 << 13,
		Battle = 1 << 14,
		Event = 1 << 15,
		LoginBonus = 1 << 16,
		Alert = 1 << 17,
		Calendar = 1 << 18,
		Swap = 1 << 19,
		Equip = 1 << 20,
		Web = 1 << 21,
		Ending = 1 << 22,
		Ranking = 1 << 23,
		WarpEvent = 1 << 24,
		Effect = 1 << 25,
		Guide = 1 << 26,
		WaitBattle = 1 << 27,
		Background = 1 << 28,
		SkipSave = 1 << 29,
	};

	private static void cbSaveOK()
	{
	}

	private static void cbSaveNG ()
	{
	}

	public static void PauseAllAnimals(WorldData.PauseMode mode)
	{
		if(!IsPauseWorld)
		{
			GameSystem.Instance.CancelJumpGuard();
			if(mode == PauseMode.DailyAngel)
			{
				//	既にギルツクリルタイ中でした
				SaveData.Today.BackSecAngel();
				SaveData.IsChanged = true;
			}

			if(mode == PauseMode.Alert && !IsAlreadySaved)
			{
			}
			else
			{
				if(mode == PauseMode.DailyAngel)
				{
					//	解放時に家族ファイル好きに保存する新動作試験
					if(SaveData.Today.IsBeforeBegin)
					{
						//	パッシブ緊急脱出挿入の場合はタイムアタックに入っていない
					}
					else
					{
						SavePC(true, false);
					}
				}
			}

			if(mode == PauseMode.DailyAngel)
			{
				SaveData.Today.RecoverSecAngel();
			}

			GameSystem.Instance.IsPause = true;
		}
		pauseMode |= mode;
	}

	public static void PauseEventWarp()
	{
		GameSystem.Instance.IsPause = true;
		pauseMode |= PauseMode.WarpEvent;
	}

	public static bool IsWarpEvent
	{
		get
		{
			return PauseMode.WarpEvent == (pauseMode & PauseMode.WarpEvent) ? true : false;
		}
	}

	public static void ClearEventWarp()
	{
		//	value type can't NOT
		pauseMode &= (PauseMode)(~PauseMode.WarpEvent);
	}

	public static void ResumeAllAnimals(WorldData.PauseMode mode)
	{
		if(pauseMode != PauseMode.None)
		{
			if(mode == PauseMode.None)
			{
				pauseMode = PauseMode.None;
			}
			else
			{
				//	イベントでウィンドウを出した場合、セーブせずメモリ上で再開する
				if(mode == PauseMode.Event && 0 != (pauseMode & PauseMode.SkipSave))
				{
					mode |= PauseMode.SkipSave;
				}
				pauseMode &= ~mode;
			}

			if(pauseMode == PauseMode.None)
			{
				resumeAllAnimals(mode);
			}
		}
	}

	public static void ResumeAllAnimals()
	{
		if(pauseMode != PauseMode.None)
		{
			resumeAllAnimals(pauseMode);
		}
	}

	public static void PauseSingleAnimal(AnimalData mob)
	{
		if(null != mob)
		{
			mob.StopWalk();
		}
	}

	public static void CancelSinglePause(AnimalData mob)
	{
		if(null != mob)
		{
			mob.ResumeWalk();
		}
	}

	private static void resumeAllAnimals(WorldData.PauseMode mode)
	{
		GameSystem.Instance.IsPause = false;

		if(0 != (mode & PauseMode.Alert) && !IsAlreadySaved)
		{
		}
		else
		{
			//	家族ファイル保存をイベント終了のタイミングで実施してみる
			//	家族ファイル同期時には自動保存を有効にしておく
			//	家族ファイルに変更があった場合セーブ出来ない状態に
			if(0 != (mode & PauseMode.Event) && 0 == (mode & PauseMode.SkipSave))
			{
				SavePC(false, false);
			}
		}
	}

	//	return is started dungeon
	//	ラダチェの帰宅移行や自分が结婚するケースに使用
	public static bool MarriageHumans(HumanData leader, HumanData partner, AreaName newHome = AreaName.unknown)
	{
		if(leader.IsMarriaged || partner.IsMarriaged)
		{
			return false;
		}

		//	名家優先権
		{
			if(partner.IsPriorityFamilyName)
			{
				var work = leader;
				leader = partner;
				partner = work;
			}
		}

		if(!leader.IsPlayer && !partner.IsPlayer && !leader.IsPriorityFamilyName && !partner.IsPriorityFamilyName
		   && UnityUtility.RangeRandom(0, 10000) < 5000)
		{
			var work = leader;
			leader = partner;
			partner = work;
		}

		//	old home
		AreaName oldUnmarried0 = leader.HomeArea;
		AreaName oldUnmarried1 = partner.HomeArea;

		if(AreaNameExt.IsUnknown(newHome))
		{
			newHome = scanNewMarriagedHome(leader, partner);
		}

		if(AreaNameExt.IsEnable(newHome))
		{
			//	家族を作る
			FamilyData fd = new FamilyData(leader.FamilyName, newHome, leader, partner, SaveData.Today);
			if(null != fd)
			{
				//	デート終了
				if(leader.IsDate || partner.IsDate)
				{
					TalkData.ExitDate(leader, partner, false);
				}

				//	家族IDをセットする
				UseHouse(newHome);

				leader.SetHusband(partner, false);
			
				leader.Marriage(fd.FamilyId);
				partner.Marriage(fd.FamilyId);
				ListFamilys.Add(fd);

				//	住居を解除する
				if(oldUnmarried0 != newHome)
				{
					PushFreeHouse(oldUnmarried0);
				}

				if(oldUnmarried1 != newHome)
				{
					PushFreeHouse(oldUnmarried1);
				}

				if(BloodData.IsKingOrSuccessor(leader))
				{
					changeNewRoyalByMarriage(leader, partner);
				}
				else if(BloodData.IsKingOrSuccessor(partner))
				{
					changeNewRoyalByMarriage(partner, leader);
				}
				else if(BloodData.IsStrikerOrSuccessor(leader))
				{
					changeNewStrikerByMarriage(leader, partner);
				}
				else if(BloodData.IsStrikerOrSuccessor(partner))
				{
					changeNewStrikerByMarriage(partner, leader);
				}
				else
				{
					changeNewPeopleByMarriage(leader);
					changeNewPeopleByMarriage(partner);
				}

				FarmDatas.MarriagedOwn(leader, partner);

				if(leader.IsPlayer || partner.IsPlayer)
				{
					SaveData.PlayersLog.AddMarry();

					//	達成型サクセス『結婚』
					Achievement.SetComplete(AchievementData.Kind.Marriage);
				}

				return true;
			}
		}
		else
		{
			//	住宅の不足で家族ができない
		}

		return false;
	}

	private static void changeNewRoyalByMarriage(HumanData leader, HumanData partner)
	{
		if(partner.IsStriker)
		{
			//	白い戦士を退職が優先
			Companys.Strikers.Kill(partner);

			//	王族に昇進
			partner.Company = HumanData.Group.Royal;

			if(leader.IsKing)
			{
				partner.CurrentJob = JobTitle.Index.KingHusband;
			}
			else
			{
				partner.CurrentJob = JobTitle.Index.People;
			}
		}

		if(leader.IsKing)
		{
			//	ガンナーリストから除去
			Companys.Gunners.DelCandidate(leader);

			//	配偶者が王
			leader.Company = HumanData.Group.Royal;


			//	王族の伴侶を新設
			KingData.UpdateKingsHusbandJob(partner);
		}
		else
		{
			//	人間
			if(HumanData.Group.People == partner.Company)
			{
				//	王族に昇進
				partner.Company = HumanData.Group.Royal;
			}
		}
	}

	private static void changeNewStrikerByMarriage(HumanData leader, HumanData partner)
	{
		if(HumanData.Group.Striker != partner.Company)
		{
			partner.IsMarryStriker = true;
		}

		switch(partner.Company)
		{
		case HumanData.Group.Farmer:
			//	農家を引退
			Companys.Farmers.Kill(partner);
			break;
		case HumanData.Group.Gunner:
			//	ガンナーを引退
			Companys.Gunners.Kill(partner);
			break;
		case HumanData.Group.Knight:
			//	ナイトを引退
			Companys.Knights.Kill(partner);
			break;
		case HumanData.Group.People:
			//	無職
			break;
		default:
			//	王族
			return;
		}

		//	白い戦士に昇進
		partner.Company = HumanData.Group.Striker;
		partner.CurrentJob = JobTitle.Index.Striker;
		partner.SetTitles(HumanData.Titles.Warrior);

		//	ガンナーリストから除去
		Companys.Gunners.DelCandidate(partner);
		Companys.DistributionByNewJob(partner);
		Companys.Strikers.SetStrikerLog(partner);
	}

	private static void changeNewPeopleByMarriage(HumanData man)
	{
		switch(man.Company)
		{
		case HumanData.Group.Royal:
			//	パートナーを無職に戻す
			man.ChangeToPeople();
			break;

		case HumanData.Group.Striker:
			//	パートナーを無職に戻す
			man.ChangeToPeople();
			break;

		default:
			break;
		}
	}

	private static void addListHouse(List<AreaName> list, AreaName add)
	{
		if(AreaNameExt.IsEnable(add) && 0 > list.FindIndex(s=>AreaNameExt.IsEqual(s, add)))
		{
			list.Add(add);
		}
	}

	private static bool isPatriarch(HumanData man)
	{
		if( Companys.Strikers.IsPatriarch(man) ||
		   Companys.Strikers.IsSuccessor(man) ||
		   Companys.Strikers.IsNextSuccessor(man) )
		{
			return true;
		}
		return false;
	}

	private static bool testTopKnight(HumanData leader, HumanData partner)
	{
		var knight = Companys.Knights.Leader;
		if(null != knight)
		{
			if(leader.ManId == knight.ManId || partner.ManId == knight.ManId)
			{
				return true;
			}
		}

		return false;
	}

	private static bool testTopGunner(HumanData leader, HumanData partner)
	{
		var gunner = Companys.Gunners.Leader;
		if(null != gunner)
		{
			if(leader.ManId == gunner.ManId || partner.ManId == gunner.ManId)
			{
				return true;
			}
		}

		return false;
	}

	private static bool testPriorityLeader(HumanData man)
	{
		//	血統優先者家族と無人家が同じなら新居固定
		if(man.Familys.Leader == man.ManId)
		{
			switch(AreaData.GetHomeKeyword(man.HomeArea))
			{
			case AreaData.HomeCategory.Castle:		return man.IsKnight;
			case AreaData.HomeCategory.Gunner:		return man.IsGunner;
			case AreaData.HomeCategory.Farmer:		return man.IsFarmer;
			}
		}

		return false;
	}

	public static List<AreaName> ScanNewHouseByMarry(HumanData leader, HumanData partner)
	{
		var res = new List<AreaName>();

		//	旧住宅が再利用できるかもしれないので
		addListHouse(res, scanNewMarriagedHome(leader, partner));

		//	昇進よりの判定
		if(leader.IsPlayer || partner.IsPlayer)
		{
			//	王様、昇進は置いとく
			if(leader.IsKing || partner.IsKing || isPatriarch(leader) || isPatriarch(partner))
			{
				return res;
			}

			//	主人公が名門住宅なので一緒に再利用領域に
			if(leader.IsPlayer)
			{
				if(AreaData.GetHomeKeyword(leader.HomeArea) == AreaData.HomeCategory.Residence)
				{
					addListHouse(res, leader.HomeArea);
				}
			}
			if(partner.IsPlayer)
			{
				if(AreaData.GetHomeKeyword(partner.HomeArea) == AreaData.HomeCategory.Residence)
				{
					addListHouse(res, partner.HomeArea);
				}
			}


			if(testTopKnight(leader, partner) || testTopGunner(leader, partner)
				|| testPriorityLeader(leader) || testPriorityLeader(partner))
			{
				return res;
			}

			//	旧住宅の再利用
			if(!testHumanByHome(leader.HomeArea, leader))
			{
				addListHouse(res, leader.HomeArea);
			}
			if(!testHumanByHome(partner.HomeArea, partner))
			{
				addListHouse(res, partner.HomeArea);
			}
		}

		return res;
	}

	private static bool testPairSuccessorKing(HumanData leader, HumanData partner)
	{
		if(SaveData.KingData.SuccessorId == leader.ManId || SaveData.KingData.SuccessorId == partner.ManId)
		{
			return true;
		}

		return false;
	}

	private static AreaName scanNewMarriagedHome(HumanData leader, HumanData partner)
	{
		AreaName resHome = AreaName.unknown;

		if(leader.IsKing || partner.IsKing)
		{
			return AreaData.KingHomes;
		}

		if(isPatriarch(leader))
		{
			return leader.HomeArea;
		}

		if(isPatriarch(partner))
		{
			return partner.HomeArea;
		}

		if(!leader.IsPlayer && leader.Familys.Leader == leader.ManId
		   && AreaData.GetHomeKeyword(leader.HomeArea) == AreaData.HomeCategory.Residence)
		{
			return leader.HomeArea;
		}

		if(!partner.IsPlayer && partner.Familys.Leader == partner.ManId
		   && AreaData.GetHomeKeyword(partner.HomeArea) == AreaData.HomeCategory.Residence)
		{
			return partner.HomeArea;
		}

		if(leader.Company == HumanData.Group.Knight || partner.Company == HumanData.Group.Knight)
		{
			//	ナイト団長は先に返す
			if(testTopKnight(leader, partner))
			{
				return AreaData.KnightLeaderHomes;
			}

			//	騎士の居住確認
			resHome = findFreeHouse(AreaData.KnightHomes, leader, partner, AreaData.HomeCategory.Castle);
			if(AreaNameExt.IsEnable(resHome))
			{
				return resHome;
			}
		}

		if(leader.Company == HumanData.Group.Gunner || partner.Company == HumanData.Group.Gunner)
		{
			//	首領の最初の城を温存
			if(testTopGunner(leader, partner))
			{
				return AreaData.GunnerLeaderHomes;
			}

			if(testPairSuccessorKing(leader, partner))
			{
				resHome = findFreeHouse(AreaData.KnightHomes, leader, partner, AreaData.HomeCategory.Castle);
				if(AreaNameExt.IsEnable(resHome))
				{
					return resHome;
				}
			}

			//	首領候補の居住確認
			resHome = findFreeHouse(AreaData.GunnerHomes, leader, partner, AreaData.HomeCategory.Gunner);
			if(AreaNameExt.IsEnable(resHome))
			{
				return resHome;
			}
		}
		else
		{
			if(testPairSuccessorKing(leader, partner))
			{
				resHome = findFreeHouse(AreaData.KnightHomes, leader, partner, AreaData.HomeCategory.Castle);
				if(AreaNameExt.IsEnable(resHome))
				{
					return resHome;
				}
			}
		}

		if(leader.Company == HumanData.Group.Farmer || partner.Company == HumanData.Group.Farmer)
		{
			//	農家候補の居住確認
			resHome = findFreeHouse(AreaData.FarmersHomes, leader, partner, AreaData.HomeCategory.Farmer);
			if(AreaNameExt.IsEnable(resHome))
			{
				return resHome;
			}
		}

		AreaName area = freeHouse;
		if(AreaNameExt.IsEnable(area))
		{
			return area;
		}

		//	空いてる家がないのでリストにいれた住居を再利用
		return leader.HomeArea;
	}

	private static AreaName findFreeHouse(List<AreaName> homes, HumanData leader, HumanData partner, AreaData.HomeCategory category)
	{
		//	家族の長は優先で戻る
		if(leader.Familys.Leader == leader.ManId && AreaData.GetHomeKeyword(leader.HomeArea) == category)
		{
			return leader.HomeArea;
		}
		if(partner.Familys.Leader == partner.ManId && AreaData.GetHomeKeyword(partner.HomeArea) == category)
		{
			return partner.HomeArea;
		}

		//	独身に戻ってる家があるか？
		foreach(var area in homes)
		{
			if(leader.HomeArea.IsEqual(area) && leader.Familys.IsEmpty)
			{
				return area;
			}
			if(partner.HomeArea.IsEqual(area) && partner.Familys.IsEmpty)
			{
				return area;
			}
		}

		//	独身戻り種しかいない
		List<AreaName> freeList = new List<AreaName>();

		foreach(AreaName area in homes)
		{
			//	住むためには使われていない事が必要です
			if(testHumanByHome(area))
			{
				continue;
			}

			freeList.Add(area);
		}

		if(0 < freeList.Count)
		{
			return freeList[UnityEngine.Random.Range(0, freeList.Count)];
		}

		return AreaName.unknown;
	}

	//	カレンダー上でマスクできる人物リスト
	public static List<AnimalData> ListDelayViewMember
	{
		get { return listWaitDraw; }
	}

	public static int ListDelayViewCount
	{
		get { return null != listWaitDraw ? listWaitDraw.Count : 0; }
	}

	//	戦闘に入るアニメーション加速
	public static bool CancelDelayForBattle(AnimalData ad)
	{
		if(IsDelayDrawing(ad))
		{
			if(null == listBattleFast)
			{
				listBattleFast = new List<AnimalData>();
			}

			if(listBattleFast.FindIndex(f=>f.AnimalId == ad.AnimalId) < 0)
			{
				listBattleFast.Add(ad);
			}

			return true;
		}

		return false;
	}

	//	アニメーション待ちか？
	public static bool IsDelayDrawing(AnimalData ad)
	{
		if(null != listWaitDraw && 0 < listWaitDraw.Count
		   && 0 <= listWaitDraw.FindIndex(d=>d.AnimalId == ad.AnimalId))
		{
			return true;
		}

		return false;
	}

	//	指定した人物をアニメーションリストから外す
	public static void CancelWaitDraw(AnimalData ad)
	{
		if(null != listWaitDraw && 0 < listWaitDraw.Count && null != ad)
		{
			listWaitDraw.RemoveAll(d=>d.AnimalId == ad.AnimalId);
		}
	}

	public static void EraseAnimalView(AnimalData clr)
	{
		//	コントローラーを通し出現させない手続を行う
		AbstractController acc = AbstractController.GetInstance;
		if(null != acc)
		{
			acc.EraseAnimalView(clr, true);
		}
		else
		{
			CancelWaitDraw(clr);
		}
	}

	public static void ResetWaitDraw()
	{
		listWaitDraw = new List<AnimalData>();
	}

	//	使われていないアニメーション順序配列
	private static List<AnimalData> listWaitDraw = null;
	//	戦闘に入った瞬間出現するリスト
	private static List<AnimalData> listBattleFast = null;

	public static List<AnimalData> AreaJumpPlayer(AreaName toArea)
	{
		if(AreaNameExt.IsEnable(toArea))
		{
			var pc = PlayerData;
			if(null == pc)
			{
				return null;
			}

			ResetWaitDraw();
			pc.NowArea = toArea;
			listCountReserve = new Dictionary<AreaName, int>();

			foreach(AnimalData ad in DictAnimals.Values)
			{
				ad.ClearViewObject();
			}

			GameObject pcObj = FindWithTag(WorldData.Tag.PC);
			if(null != pcObj)
			{
				var work = pcObj.GetComponent<Animal>();
				if(null != work)
				{
					pc.ViewObject = work;
				}
			}

			currentAreaGardens = GetAreaGardens(toArea);
			currentAreaAnimals = GetAreaAnimals(toArea);
			var works = CurrentAreaAnimals;

			//	カウントされるイベントに合わせて目の前にいない相方を引張って来ないと恋愛イベントが詰む
			sortListActiveAnimals();

			var loverTowho = new List<HumanData>();

			//	主人公に引張られなかった恋人を探す
			var current = CurrentAreaAnimals;
			foreach(var item in current)
			{
				if(item.GetHuman != null && item.GetHuman.IsDateLeader)
				{
					var boyf = item.GetHuman.GetActiveCouple;
					if(null != boyf && boyf.NowArea != toArea)
					{
						loverTowho.Add(boyf);
					}
				}
			}

			AreaController acc = AreaController.Instance;
			if(null != acc)
			{
				//	人
				foreach(AnimalData ad in works)
				{
					if(ad.IsHide || testFetus(ad))
					{
						continue;
					}

					//	PC
					if(ad.AnimalId == pc.AnimalId)
					{
						ad.ViewObject = pc.ViewObject;
					}
					else
					{
						listWaitDraw.Add(ad);
					}
				}

				//	空きさえあるのならｶﾞﾝｶﾞﾝ足して大丈夫
				int testc = 6 - acc.CharactersCount;
				while(0 < testc--)
				{
					if(!loadDelayAnimals(false))
					{
						break;
					}
				}

				//	引張って来る
				if(loverTowho.Count > 0)
				{
					foreach(var mob in loverTowho)
					{
						mob.NowArea = toArea;
					}
					loverTowho.Clear();
					works = CurrentAreaAnimals;
				}
			}

			return works;
		}

		return null;
	}

	//	パーティーを移動したら 農場は移動しない
	public static void InitializeGarden()
	{
		FarmDatas = new FarmData();
	}

	//	指定したエリアにある農場リストを獲得する
	public static List<GardenData> GetAreaGardens(AreaName area)
	{
		return FarmDatas.Find(area);
	}

	private static List<GardenData> currentAreaGardens = new List<GardenData>();
	public static List<GardenData> CurrentAreaGardens
	{
		get { return currentAreaGardens; }
	}

	private static void initWeathers()
	{
		Weathers = new Dictionary<AreaData.WeatherZone, WeatherData>();
		Weathers[AreaData.WeatherZone.Plain] = new WeatherData(AreaData.WeatherZone.Plain);
		Weathers[AreaData.WeatherZone.Forest] = new WeatherData(AreaData.WeatherZone.Forest);
		Weathers[AreaData.WeatherZone.Mountain] = new WeatherData(AreaData.WeatherZone.Mountain);
		Weathers[AreaData.WeatherZone.ShadyForest] = new WeatherData(AreaData.WeatherZone.ShadyForest);
		Weathers[AreaData.WeatherZone.DuskyForest] = new WeatherData(AreaData.WeatherZone.DuskyForest);
		Weathers[AreaData.WeatherZone.DarkForest] = new WeatherData(AreaData.WeatherZone.DarkForest);
		Weathers[AreaData.WeatherZone.ShadyCave] = new WeatherData(AreaData.WeatherZone.ShadyCave);
		Weathers[AreaData.WeatherZone.DuskyCave] = new WeatherData(AreaData.WeatherZone.DuskyCave);
		Weathers[AreaData.WeatherZone.DarkCave] = new WeatherData(AreaData.WeatherZone.DarkCave);

		changedWeather = true;
	}

	public static void UpdateWeathers()
	{
		foreach(KeyValuePair<AreaData.WeatherZone, WeatherData> pair in Weathers)
		{
			if(pair.Value.UpdateWeather(pair.Key))
			{
				changedWeather = true;
			}
		}

		//	雨や雪の日は庭の世話をする
		foreach(var day in FarmDatas.AllFarms)
		{
			var weather = GetWeather(day.Area);
			if(WeatherData.WeatherType.Rain == weather || WeatherData.WeatherType.Snow == weather)
			{
				var gardens = FarmDatas.Find(day.Area);
				if(null != gardens && 0 < gardens.Count)
				{
					foreach(var garden in gardens)
					{
						if(null != garden)
						{
							garden.Care();
						}
					}
				}
			}
		}
	}

	private static WeatherData.Background getOutsideBG
	{
		get
		{
			switch(AreaData.GetWeatherZone(PlayerData.NowArea))
			{
			case AreaData.WeatherZone.ShadyForest:
			case AreaData.WeatherZone.ShadyCave:
				return WeatherData.Background.Fine;

			case AreaData.WeatherZone.DuskyForest:
			case AreaData.WeatherZone.DarkForest:
			case AreaData.WeatherZone.DuskyCave:
			case AreaData.WeatherZone.DarkCave:
				return WeatherData.Background.Cloudy;

			default:
				if(SaveData.Today.IsWhiteNight)
				{
					return WeatherData.Background.Fine;
				}
				break;
			}

			return WeatherData.Background.Unknown;
		}
	}

	public static WeatherData.Background CurrentBackground
	{
		get
		{
			//	白夜の日にモフとダンジョンの入り口以外の切り替わりを押止する
			if(SaveData.Today.IsWhiteNight)
			{
			}
			else if(SaveData.Today.IsNight || SaveData.Today.IsStarDay)
			{
				return WeatherData.Background.Night;
			}

			HumanData pc = PlayerData;
			if(null != pc)
			{
				//	屋内なら晴れ
				AreaData.WeatherZone zone;
				if(AreaData.IsInside(pc.NowArea))
				{
					zone = AreaData.WeatherZone.Plain;
				}
				else
				{
					//	デフォルト挿入
					var weather = getOutsideBG;
					if(WeatherData.Background.Unknown != weather)
					{
						return weather;
					}

					zone = AreaData.GetWeatherZone(pc.NowArea);
				}

				if(Weathers.ContainsKey(zone))
				{
					switch(Weathers[zone].CurrentWeather)
					{
					case WeatherData.WeatherType.Clear:
					case WeatherData.WeatherType.Fine:
						return WeatherData.Background.Fine;

					default:
						return WeatherData.Background.Cloudy;
					}
				}
			}

			return WeatherData.Background.Unknown;
		}
	}

	public static WeatherData.WeatherType CurrentWeather
	{
		get
		{
			var pc = PlayerData;
			if(null != pc)
			{
				if(pc.IsDeadViewPC)
				{
					return WeatherData.WeatherType.Dead;
				}

				return GetWeather(pc.NowArea);
			}

			return WeatherData.WeatherType.Unknown;
		}
	}

	//	指定したエリアのお天気を獲得する
	public static WeatherData.WeatherType GetWeather(AreaName area)
	{
		WeatherData.WeatherType weather;
		if(AreaData.IsInside(area))
		{
			weather = WeatherData.WeatherType.Fine;
		}
		else
		{
			var zone = AreaData.GetWeatherZone(area);
			switch(zone)
			{
			case AreaData.WeatherZone.ShadyForest:	weather = WeatherData.WeatherType.ShadyForest;	break;
			case AreaData.WeatherZone.DuskyForest:	weather = WeatherData.WeatherType.DuskyForest;	break;
			case AreaData.WeatherZone.DarkForest:	weather = WeatherData.WeatherType.DarkForest;	break;
			case AreaData.WeatherZone.ShadyCave:	weather = WeatherData.WeatherType.ShadyCave;	break;
			case AreaData.WeatherZone.DuskyCave:	weather = WeatherData.WeatherType.DuskyCave;	break;
			case AreaData.WeatherZone.DarkCave:		weather = WeatherData.WeatherType.DarkCave;		break;

			default:
				//	星の日は快晴扱い
				if(SaveData.Today.IsStarDay)
				{
					weather = WeatherData.WeatherType.Clear;
				}
				//	白夜の日は快晴扱い
				else if(SaveData.Today.IsWhiteNight)
				{
					weather = WeatherData.WeatherType.Clear;
				}
				else if(Weathers.ContainsKey(zone))
				{
					weather = Weathers[zone].CurrentWeather;
				}
				else
				{
					weather = WeatherData.WeatherType.Unknown;
				}
				break;
			}
		}

		return weather;
	}

	public static BeastData CreateBeast()
	{
		BeastData beast = new BeastData(SaveData.Today, AreaData.BegBeastArea);
		if(null != beast)
		{
			AddAnimal(beast);
		}
		return beast;
	}

	public static bool TestFinishedDrawPC()
	{
		var hd = PlayerData;
		if(null != hd)
		{
			if(AreaData.IsDungeon(hd.NowArea))
			{
				return true;
			}

			if(hd.IsView)
			{
				var acc = AreaController.Instance;
				if(null != acc)
				{
					delayLoadTimer = 0;
				}
				return true;
			}

			return false;
		}

		return true;
	}

	public static int FrameCount {
		get {
			return viewFrameCount;
		}
	}

	public static bool IsVolgo25F = false;

	static float blankTime = 0f;
	static float delayLoadTimer = 0;
	static float tick1sec = 0f;
	static float secFrame = 0f;
	static int countFrame = 0;
	static int viewFrameCount = 0;

	public static void TickFrame(float deltaTime)
	{
		secFrame += deltaTime;
		++countFrame;
		if(secFrame >= 1)
		{
			viewFrameCount = countFrame;
			countFrame = 0;
			secFrame = 0;
		}

		if(GameSystem.Instance.IsNowSaving)
		{
			return;
		}

		var hd = PlayerData;

		//	プレイヤーが受注中のクエスト監査
		if(GameSystem.Instance.IsNowFade || GameSystem.Instance.IsPause)
		{
			tick1sec = 0;
		}
		else
		{
			tick1sec += Time.deltaTime;
			if(tick1sec >= 1f)
			{
				//	監査時間
				tick1sec = 0;

				//	受注中が判定
				if(null != hd && 0 < hd.TestRealOverQuest())
				{
				}
			}
		}

		if(IsSkipping)
		{
			//	変則ループで精査処理を終わらせるので、専用関数を設ける
			return;
		}

		//	5516 高速クルタイ中のテロップが邪魔
		if(null != hd && AreaData.IsFomosArea(hd.NowArea))
		{
			return;
		}

		loadDelayAnimals(true);

		//	ダンジョンパーティーの待機解除作業
		if(null != DungeonPartys)
		{
			DungeonPartys.RecoverArea();
		}

		//	5540　戦闘中はダンジョン誘いなどの演出を中止
		//	5592　1月1日特殊食卓で試食開始を中止
		//	5604 CD2終盤対策（出立日付き）
		if(GameSystem.Instance.IsPause || IsDailyAngel || IsLoginBonus || isPvP5765())
		{
		}
		else if(AreaNameExt.IsUnknown(newJobHouse))
		{
			//	イベントカレンダーの進行
			if(GameSystem.Instance.ScheduleManager.DelayEventPC())
			{
				blankTime = 1.0f;
			}
			else if(null != PlayerData && PlayerData.IsView)
			{
				if(SaveData.RecoverEvent())
				{
					blankTime = 1f;
				}
				else if(!GameSystem.Instance.IsNowFade && !IsSkipping)
				{
					if (blankTime > 0)
					{
						blankTime -= Time.deltaTime;
					}
					else if(null != hd && hd.IsDungeonMember && !SaveData.Today.IsNight && !hd.IsEvent)
					{
						// ダンジョン誘い
						var dungeonLeader = hd.DungeonLeader;
						if(null != dungeonLeader && dungeonLeader.IsLiving && !dungeonLeader.IsCriticalCondition
							&& !dungeonLeader.IsHaveBaby && !dungeonLeader.IsEvent)
						{
							AreaName togetherDungeon = dungeonLeader.TogetherDungeon;
							if(!AreaNameExt.IsUnknown(togetherDungeon)
								&& AreaNameExt.IsEqual(togetherDungeon, dungeonLeader.NowArea))
							{
								//	シードを持っていない場合は募集に掛からない
								if(!AreaNameExt.IsEqual(hd.NowArea, togetherDungeon)
									&& !hd.IsDungeon
									&& AreaData.TestDungeonLicense(hd, togetherDungeon, true, false))
								{
									var acc = AreaController.Instance;
									if(null != acc)
									{
										acc.CallDungeonPC();
									}
								}
							}
						}
					}
					//	5517　1-チュートリアル到着時→ファイターとびつくイベントが出るのを修正
					//	5556 戦闘解放以前に女王の出産連絡が届いてから戦闘すると王女を探しに出掛けるイベントがおきる
					else if(null != hd && !hd.IsDungeon && IsVolgo25F)
					{
						IsVolgo25F = false;

						if(Achievement.SetComplete(AchievementData.Kind.FitstBossKillCD2Final))
						{
							return;
						}
					}
				}
				GameSystem.Instance.StopPlayRootError ();
			}
		}
		else
		{
			//	特殊エリア解放
			AreaController acc = AreaController.Instance;
			if(null != acc)
			{
				acc.SelectJobHousePanel(newJobHouse);
			}
			newJobHouse = AreaName.unknown;
		}
	}

	private static bool isPvP5765()
	{
		var hd = PlayerData;
		if(null != hd)
		{
			if(AreaData.IsPvpArea(hd.NowArea) || AreaData.IsFomosArea(hd.NowArea))
			{
				return true;
			}

			if(IsBattle5765)
			{
				return true;
			}
		}

		return false;
	}

	private static Animal addCharacter(AnimalData mob)
	{
		AreaController acc = AreaController.Instance;
		if(null != acc)
		{
			return AreaController.Instance.AddCharacter(mob);
		}

		return null;
	}

	private static int getCharactersCount()
	{
		AreaController acc = AreaController.Instance;
		if(null != acc)
		{
			return acc.CharactersCount;
		}

		return 0;
	}

	private static bool loadDelayAnimals(bool schedule)
	{
		if(null != listWaitDraw && 0 < listWaitDraw.Count)
		{
			//	戦闘に入った瞬間出現アニメーションで出たいキャラクターがいれば即時出現させる
			if(null != listBattleFast)
			{
				while(0 < listBattleFast.Count)
				{
					//	先頭を安全に獲得
					AnimalData ad = listBattleFast[0];
					listBattleFast.RemoveAt(0);

					if(null != ad && ad.IsLiving && listWaitDraw.FindIndex(l=> l.AnimalId == ad.AnimalId) >= 0)
					{
						addCharacter(ad);
						CancelWaitDraw(ad);
					}
				}
				listBattleFast = null;
			}

			//	操作させたい人物がいれば即時出現させる
			if(null != listWaitDraw && 0 < listWaitDraw.Count)
			{
				foreach(var ad in listWaitDraw)
				{
					if(null != ad && ActionData.TestPreference(ad, false))
					{
						CancelWaitDraw(ad);

						//	恋人を操作しようとしたので、一緒に出現させる
						if(null != ad.GetHuman && ad.GetHuman.IsDateChaser)
						{
							if(AreaNameExt.IsEqual(ad.GetHuman.NowArea, PlayerData.NowArea)
								&& (IsBattlePause || ad.IsEvent))
							{
								//	戦闘に入るまでは恋人を連れて行かない
							}
							else
							{
								var leader = ad.GetHuman.GetActiveCouple;
								if(null != leader)
								{
									if(listWaitDraw.FindIndex(l=> l.AnimalId == leader.AnimalId) >= 0)
									{
										addCharacter(leader);
										CancelWaitDraw(leader);
									}
									else if(ad.NowArea != leader.NowArea)
									{
										//	一緒に移動する
										return true;
									}
								}
							}
						}

						delayLoadTimer = 0f;
						addCharacter(ad);
						return true;
					}
				}

				delayLoadTimer += Time.deltaTime;

				if(schedule)
				{
					if(GameSystem.Instance.IsPause)
					{
						return false;
					}
				}

				//	位置取りが完成して待機している人物がいるかもしれない
				float testSec = 0.1f;
				if(!schedule || delayLoadTimer >= testSec)
				{
					foreach(var ad in listWaitDraw)
					{
						if(null != ad && ad.IsAlreadyPos)
						{
							CancelWaitDraw(ad);
							addCharacter(ad);
							delayLoadTimer = 0;
							return true;
						}
					}
				}

				//	追加出来るキャラがいるかもしれない
				int cch = getCharactersCount();
				if(cch <= 50)
				{
					if(cch >= 30)
					{
						testSec = (float)cch * 0.1f;
					}
					else if(cch >= 20)
					{
						testSec = (float)cch * 0.03f;
					}

					if(!schedule || delayLoadTimer >= testSec)
					{
						addCharacter(listWaitDraw[0]);
						listWaitDraw.RemoveAt(0);
						delayLoadTimer = 0;
						return true;
					}
				}
			}
		}

		return false;
	}

	public static bool WakeUpDelays(AnimalData mob)
	{
		if(null != mob && mob.AnimalId != PlayerData.AnimalId && null != listWaitDraw && 0 < listWaitDraw.Count)
		{
			AnimalData delayAnimal = listWaitDraw.Find(d => d.AnimalId == mob.AnimalId);
			if(null != delayAnimal)
			{
				//	強制呼起キュー
				addCharacter(delayAnimal);
				CancelWaitDraw(delayAnimal);
				delayLoadTimer = 0f;
				return true;
			}
		}

		return false;
	}

	public static BattleData FindBattle(uint battleId)
	{
		foreach(BattleData bd in ListBattles)
		{
			if(bd.BattleId == battleId)
			{
				return bd;
			}
		}

		return null;
	}

	public static BattleData ScanBattleByAnimalID(uint animalId)
	{
		foreach(BattleData bd in ListBattles)
		{
			if(bd.TestMember(animalId))
			{
				return bd;
			}
		}

		return null;
	}

	public static BattleData ScanBattleByArea(AreaName area)
	{
		foreach(BattleData bd in ListBattles)
		{
			if(AreaNameExt.IsEqual(bd.Area, area))
			{
				return bd;
			}
		}

		return null;
	}

	public static BattleData CreateBattle(MatchData.Group match, AreaName area, GamePoint [] points)
	{
		BattleData bd = new BattleData(match, area, points);
		ListBattles.Add(bd);
		BattleData.IsChanged = true;
		return bd;
	}

	public static bool RemoveBattle(uint battleId)
	{
		if(0 != battleId)
		{
			BattleData bd = FindBattle(battleId);
			if(null != bd)
			{
				if(ListBattles.Remove(bd))
				{
					bd.RemoveAllMember();
					BattleData.IsChanged = true;
					return true;
				}
			}
		}

		return false;
	}

	public static bool SwapPC(HumanData newPC, bool isBagSwap, bool isCollect)
	{
		if(null != newPC && HumanData.PlayerId != newPC.ManId && newPC.IsLiving)
		{
			HumanData pc = PlayerData;

			HumanData.PlayerId = newPC.ManId;

			newPC.ResetGaveFlag();

			newPC.ResetAction();

			newPC.CorrectLimitEquipEnchant();

			Companys.School.ChangedPlayerControl();

			if(isBagSwap)
			{
				newPC.SwapBagPC(pc, false, isCollect, isCollect);
				//	違う店主にしたら衣装を脱がされたので着せておきます
				pc.EquipMarkPC5697 ();
			}
			else
			{
				//	リストキャッシュの再構築
				newPC.RefreshBagCache(true);
				pc.RefreshBagCache(true);
			}

			//	趨心経験値1増えるヨ
			SaveData.AddExpOnSwapPC();

			//	バルーン再開
			ResumeAllAnimals(PauseMode.None);

			//	Call Area Load by New PC
			SaveCurrentAreaName(newPC.NowArea);
			LoadCurrentAreaScene();

			return true;
		}

		return false;
	}

	private static bool isSkipping = false;
	public static bool IsSkipping {
		get { return isSkipping; }

		set
		{
			isSkipping = value;
		}
	}

	public static void ExecuteSkip()
	{
		//	スキップ開始の場合
		if(IsSkipping)
		{
			var lastPhase = new GameDate(SaveData.Today.Value);

			bool endResult = false;

			do
			{
				bool isBegBefore = SaveData.Today.IsBeforeStart;
				float nx = SaveData.Today.AddNextSec();

				if(isBegBefore)
				{
					SaveData.Today.StepKoku(1);
				}
				else
				{
					//	ｻｲﾚﾝﾄﾀﾞﾝｼﾞｮﾝ攻略処理
					do
					{
						DungeonPartys.SilentDungeon();

						//	各エリアのパーティー待機を解除する
						DungeonPartys.RecoverArea();

						//	非常駐NPCの行動処理
						ThinkNPC.BackgroundNPC();

						nx -= 3f;
					}
					while(nx > 0);
					endResult = SaveData.Today.SkipKoku();

					//	常駐NPCの行動処理
					ThinkNPC.ExecuteNPC();
				}

				//	スキップしているなら、カウントだけする
				GameSystem.Instance.ScheduleManager.Check(SaveData.Today);
			}
			while(!endResult && lastPhase.ValueHour == SaveData.Today.ValueHour);

			GameSystem.Instance.ScheduleManager.PrintDelayPanel();

			UpdateWeathers();
		}
	}

//	-------------------------------------------------
//	ゴシップ情報
	public static HumanData GetGossipHero {
		get {
			return Companys.DDCup.TournamentWinner;
		}
	}

	private static HumanData topLover (List<HumanData> list)
	{
		if (null != list && 0 < list.Count)
		{
			foreach (var item in list)
			{
				item.UpdateCountGoodFriends();
			}

			list.Sort ((x, y) => y.CountLover - x.CountLover);
			var man = list [0];
			if (man.CountLover >= 1)
			{
				return man;
			}
		}
		return null;
	}

	public static HumanData GetGossipMoteKing {
		get {
			var list = GetHumans ();
			return topLover (list.FindAll (h => h.IsMale && h.IsAdult));
		}
	}

	public static HumanData GetGossipMoteQueen {
		get {
			var list = GetHumans ();
			return topLover (list.FindAll (h => h.IsFemale && h.IsAdult));
		}
	}

	public static HumanData GetGossipMotePublic {
		get {
			var origin = Companys.DictHumans.Values;
			if (null != origin)
			{
				var dicPeople = new Dictionary<HumanData, int>();
				foreach (var item in origin)
				{
					if (null != item.ListFriends)
					{
						foreach (var sub in item.ListFriends)
						{
							if (null != sub.Data && sub.IsOverFriend)
							{
								var friend = sub.Data.GetHuman;
								//	相手が生きている場合
								if (null != friend && friend.IsLiving)
								{
									var score = dicPeople.ContainsKey (friend) ? dicPeople [friend] : 0;
									dicPeople [friend] = score + 1;
								}
							}
						}
					}
				}

				//	与えられた点数が一番高いヒーロー
				HumanData became = null;
				foreach (var item in dicPeople)
				{
					if (null != became && dicPeople [became] >= item.Value)
					{
						continue;
					}
					became = item.Key;
				}
				return became;
			}

			return null;
		}
	}

	public static HumanData GetGossipMoteAnimal {
		get {
			var list = new List<AnimalData>();
			foreach (var item in DictAnimals.Values)
			{
				if (item.Tribe != AnimalData.TribeCode.Human && item.Tribe != AnimalData.TribeCode.Steward)
				{
					list.Add (item);
				}
			}

			if (null != list)
			{
				var dicPeople = new Dictionary<HumanData, int>();
				foreach (var item in list)
				{
					if (null != item.ListFriends)
					{
						foreach (var sub in item.ListFriends)
						{
							if (null != sub.Data)
							{
								var friend = sub.Data.GetHuman;
								//	相手が生きている場合
								if (null != friend && friend.IsLiving)
								{
									var score = dicPeople.ContainsKey (friend) ? dicPeople [friend] : 0;
									dicPeople [friend] = score + sub.Impression;
								}
							}
						}
					}
				}

				//	与えられた点数が一番高いヒーロー
				HumanData became = null;
				foreach (var item in dicPeople)
				{
					if (null != became && dicPeople [became] >= item.Value)
					{
						continue;
					}
					became = item.Key;
				}
				return became;
			}

			return null;
		}
	}

	public static HumanData GetGossipOldman {
		get {
			var list = GetHumans ();
			list.RemoveAll (h => !h.IsAdult);
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.Age - x.Age);
				return list [0];
			}
			return null;
		}
	}

	public static HumanData GetGossipBrokenHeart {
		get {
			var list = GetHumans ();
			list.RemoveAll (h => !h.IsAdult);
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.CountBrokenHeart - x.CountBrokenHeart);
				var man = list [0];
				if (man.CountBrokenHeart >= 1)
				{
					return man;
				}
			}
			return null;
		}
	}

	public static HumanData GetGossipGoldman {
		get {
			var list = GetHumans ();
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.Money - x.Money);
				var man = list [0];
				if (man.Money > 0)
				{
					return man;
				}
			}
			return null;
		}
	}

	public static HumanData GetGossipStrong {
		get {
			var list = GetHumans ();
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.GetParam (AnimalData.ParamCode.Strength).Now - x.GetParam (AnimalData.ParamCode.Strength).Now);
				return list [0];
			}
			return null;
		}
	}

	public static HumanData GetGossipSpeed {
		get {
			var list = GetHumans ();
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.GetParam (AnimalData.ParamCode.Agility).Now - x.GetParam (AnimalData.ParamCode.Agility).Now);
				return list [0];
			}
			return null;
		}
	}

	public static HumanData GetGossipSpirit {
		get {
			var list = GetHumans ();
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.GetParam (AnimalData.ParamCode.Spirit).Now - x.GetParam (AnimalData.ParamCode.Spirit).Now);
				return list [0];
			}
			return null;
		}
	}

	public static HumanData GetGossip3S {
		get {
			var list = GetHumans ();
			if (null != list && 0 < list.Count)
			{
				list.Sort ((x, y) => y.TotalValue3S - x.TotalValue3S);
				return list [0];
			}
			return null;
		}
	}

	public static HumanData GetGossipEnaKing {
		get {
			var ep = SaveData.TopEnaMemberMale;
			return null != ep ? ep.Human : null;
		}
	}

	public static int GetGossipCountEnaKing {
		get {
			var res = SaveData.TopEnaMemberMale;
			return null != res ? res.Point : 0;
		}
	}

	public static HumanData GetGossipEnaQueen {
		get {
			var ep = SaveData.TopEnaMemberFemale;
			return null != ep ? ep.Human : null;
		}
	}

	public static int GetGossipCountEnaQueen {
		get {
			var res = SaveData.TopEnaMemberFemale;
			return null != res ? res.Point : 0;
		}
	}

	public static HumanData GetGossipFishMaster
	{
		get
		{
			if(!SaveData.Today.IsFishingCompetition)
			{
				var lst = Companys.FishCompe.FishRanking;
				return null != lst && 0 < lst.Count ? (null != lst[0].Human ? lst[0].Human : null) : null;
			}

			return null;
		}
	}

	public static HumanData ScanNewStudentPC()
	{
		return GameDate.AdmissionDay == SaveData.Today.ValueDay && null != SaveData.TodayStudent
			? SaveData.TodayStudent.Data : null;
	}

	public static HumanData ScanNewAdultPC()
	{
		return GameDate.AdmissionDay == SaveData.Today.ValueDay && null != SaveData.TodayAdult
			? SaveData.TodayAdult.Data : null;
	}

	//	音楽イベントのキャッシュ
	private static HumanData cacheJudgeA;
	//	騎士イベントのキャッシュ
	private static HumanData cacheJudgeB;
	//	ストライカーイベントのキャッシュ
	private static HumanData cacheJudgeC;

	public static void CleanAllJudge()
	{
		cacheJudgeA = null;
		cacheJudgeB = null;
		cacheJudgeC = null;
	}

	public static HumanData GetPrince
	{
		get
		{
			HumanData res = SaveData.KingData.PrinceData;
			if(null == res || !res.IsLiving)
			{
				res = null;
			}

			return res;
		}
	}

	private static bool testJudge(HumanData judge)
	{
		if(null != judge && judge.IsLiving && judge.IsAdult && !judge.IsCriticalCondition && !judge.IsHaveBaby
			&& !judge.IsEnemyPvP)
		{
			switch(judge.Company)
			{
			case HumanData.Group.Knight:
			case HumanData.Group.Temple:
			case HumanData.Group.Striker:
				if(!judge.IsTodayFight)
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	private static bool testJudgeA(HumanData judge)
	{
		//	残念ながら現在使用できない職業には音楽家査定は来ないので
		if(null != judge && judge.IsLiving && judge.IsAdult && !judge.IsCriticalCondition && !judge.IsHaveBaby
		   && !judge.IsEnemyPvP)
		{
			switch(judge.Company)
			{
			case HumanData.Group.Temple:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
				return false;

			default:
				if(!judge.IsTodayFight)
				{
					return true;
				}
				break;
			}
		}
		return false;
	}

	public static HumanData GetJudgeA
	{
		get
		{
			if(!testJudgeA(cacheJudgeA))
			{
				cacheJudgeA = null;
			}

			if(null == cacheJudgeA)
			{
				//	王子様にする
				HumanData res = GetPrince;
				if(testJudgeA(res))
				{
					cacheJudgeA = res;
				}
				else
				{
					HumanData kin = SaveData.KingData.Data;
					if(null != kin)
					{
						//	王の監査員が王自身しかいない場合は旦那にやらせる
						res = kin.GetHusband;
						if(testJudgeA(res))
						{
							cacheJudgeA = res;
						}
					}

					if(null == cacheJudgeA)
					{
						HumanData royalPartner = null;
						HumanData swordMan = null;
						HumanData dist = null;
						foreach(var item in Companys.DictHumans.Values)
						{
							if(testJudgeA(item))
							{
								if(null != kin && AreaNameExt.IsEqual(item.HomeArea, kin.HomeArea) && item.IsParent(kin))
								{
									if(null != royalPartner)
									{
										if(royalPartner.Profile.IsElder(item.Profile))
										{
											royalPartner = item;
										}
									}
									else
									{
										royalPartner = item;
									}
								}
								else if(item.TestTitles(HumanData.Titles.SwordMan))
								{
									if(null != swordMan)
									{
										if(swordMan.Profile.IsElder(item.Profile))
										{
											swordMan = item;
										}
									}
									else
									{
										swordMan = item;
									}
								}
								else
								{
									//	より年下
									if(null != dist && item.Profile.IsElder(dist.Profile))
									{
										continue;
									}

									dist = item;
								}
							}
						}
						if(null != royalPartner)
						{
							cacheJudgeA = royalPartner;
						}
						else if(null != swordMan)
						{
							cacheJudgeA = swordMan;
						}
						else
						{
							cacheJudgeA = dist;
						}
					}
				}
			}

			if(!testJudgeA(cacheJudgeA))
			{
				cacheJudgeA = null;
			}

			return cacheJudgeA;
		}
	}

	public static HumanData GetJudgeB {
		get {
			if (null == cacheJudgeB)
			{
				int stagger = Companys.Knights.ListKnights.Count;
				var tourney = Companys.Knights.GetTodayGame (CompanyKnight.Category.Choose);
				if (TournamentData.Index.Unknown != tourney)
				{
					var wave = Companys.Knights.ListKnights.Count >= 8 ? (int)tourney % 4 : 0;

					for(int i = wave; i < stagger; ++i)
					{
						var temp = Companys.Knights.ListKnights [i];
						if(null != temp && temp.IsLiving && !Companys.Knights.IsTodayFighter(temp, CompanyKnight.Category.Limit)
							&& testJudge(temp))
						{
							cacheJudgeB = temp;
							break;
						}
					}
				}
			}

			return cacheJudgeB;
		}
	}

	//	覗き見
	public static HumanData ViewJudgeB(int day)
	{
		int stagger = Companys.Knights.ListKnights.Count;
		var tourney = Companys.Knights.GetTargetGame (CompanyKnight.Category.Choose, day);
		if (TournamentData.Index.Unknown != tourney)
		{
			var wave = Companys.Knights.ListKnights.Count >= 8 ? (int)tourney % 4 : 0;

			for(int i = wave; i < stagger; ++i)
			{
				var temp = Companys.Knights.ListKnights [i];
				if(null != temp && temp.IsLiving && !Companys.Knights.IsTodayFighter(temp, CompanyKnight.Category.Limit)
					&& testJudge(temp))
				{
					return temp;
				}
			}
		}

		return null;

	}

	public static HumanData GetJudgeC {
		get {
			if (null == cacheJudgeC)
			{
				var checkList = new List<HumanData>();

				//	ストライカーを獲得（得るだけで、検査なしはダメ）
				foreach(var item in Companys.DictHumans.Values)
				{
					if(item.IsLiving && item.IsAdult && !item.IsEnemyPvP && item.Company == HumanData.Group.Striker
					&& testJudge(item) && !Companys.Strikers.IsLeader(item))
					{
						checkList.Add(item);
					}
				}

				if(null != checkList)
				{
					var worker = new List<HumanData>();
					//	ストライカーを名誉優先で発掘
					checkList.Sort (HumanListPanel.AgeDescendingSortFunc);
					foreach(var item in checkList)
					{
						if(worker.Count >= 4)
						{
							break;
						}

						if(item.CurrentJob == JobTitle.Index.StrikerHonorary)
						{
							worker.Add(item);
						}
					}

					foreach(var item in checkList)
					{
						if(worker.Count >= 4)
						{
							break;
						}

						if(false == worker.Contains(item))
						{
							worker.Add(item);
						}
					}

					if(worker.Count > 0)
					{
						LeagueData.Matches lm = Companys.Strikers.TodayMatch;
						if(LeagueData.Matches.Unknown != lm)
						{
							int index = ((int)lm - 1) % worker.Count;
							if(worker.Count > index)
							{
								cacheJudgeC = worker[index];
							}
						}
					}
				}
			}

			return cacheJudgeC;
		}
	}

	public static HumanData ViewJudgeC(int day)
	{
		var checkList = new List<HumanData>();

		foreach(var item in Companys.DictHumans.Values)
		{
			if(item.IsLiving && item.IsAdult && !item.IsEnemyPvP && item.Company == HumanData.Group.Striker
				&& testJudge(item) && !Companys.Strikers.IsLeader(item))
			{
				checkList.Add(item);
			}
		}

		if(null != checkList)
		{
			var worker = new List<HumanData>();
			checkList.Sort (HumanListPanel.AgeDescendingSortFunc);
			foreach(var item in checkList)
			{
				if(worker.Count >= 4)
				{
					break;
				}

				if(item.CurrentJob == JobTitle.Index.StrikerHonorary)
				{
					worker.Add(item);
				}
			}

			foreach(var item in checkList)
			{
				if(worker.Count >= 4)
				{
					break;
				}

				if(false == worker.Contains(item))
				{
					worker.Add(item);
				}
			}

			if(worker.Count > 0)
			{
				LeagueData.Matches lm = Companys.Strikers.GetMatch(day);
				if(LeagueData.Matches.Unknown != lm)
				{
					int index = ((int)lm - 1) % worker.Count;
					if(worker.Count > index)
					{
						return worker[index];
					}
				}
			}
		}

		return null;
	}

	private static AreaName newJobHouse;

	public static void PushJobHousePC(AreaName jobHouse)
	{
		newJobHouse = jobHouse;
	}

	private static bool isChangeActiveList;

	public static int CountActiveAnimals ()
	{
		if (null != listActiveAnimals)
		{
			int num = listActiveAnimals.Count;
			if (0 != num)
			{
				return num;
			}
		}
		return AnimalsCount;
	}

	private static List<HumanData> listInchikiNPC;

	public static void CleanInchikiList ()
	{
		listInchikiNPC = null;
		ResetCountMofu ();
	}

	public static HumanData PeekActiveHuman ()
	{
		//	リストが生成されていない場合は生成する
		if (null == listInchikiNPC || listInchikiNPC.Count == 0)
		{
			if(SaveData.Today.IsBeforeStart)
			{
			}
			else
			{
				if (null != Companys && null != Companys.DictHumans && Companys.DictHumans.Count > 0)
				{
					listInchikiNPC = new List<HumanData> ();
					foreach (HumanData hd in Companys.DictHumans.Values)
					{
						if (hd.IsLiving && hd.IsAdult && !hd.IsTraveler && !hd.IsEnemyPvP)
						{
							listInchikiNPC.Add (hd);
						}
					}
				}
			}
		}

		//	リストから一人人選
		if (null != listInchikiNPC && listInchikiNPC.Count > 0)
		{
			return listInchikiNPC[UnityEngine.Random.Range (0, listInchikiNPC.Count)];
		}

		return null;
	}

	public static void RemoveActiveList(AnimalData mob)
	{
		if(null != mob && null != listActiveAnimals && 0 < listActiveAnimals.Count && mob.IsView)
		{
			listActiveAnimals.RemoveAll(r => r.AnimalId == mob.AnimalId);
		}
	}

	public static AnimalData GetActiveAnimal()
	{
		if(null != PlayerData && null != DictAnimals)
		{
			for(int axis = 0; axis < 2; ++axis)
			{
				if((null == listActiveAnimals || listActiveAnimals.Count == 0))
				{
					listActiveAnimals = new List<AnimalData>();
					if(0 < AnimalsCount)
					{
						foreach(AnimalData animal in DictAnimals.Values)
						{
							listActiveAnimals.Add(animal);
						}
					}

					//	アクティブリストを並べ替えて初期化する
					sortListActiveAnimals();
				}

				while(null != listActiveAnimals && 0 < listActiveAnimals.Count)
				{
					//	リストを更新したのでフラグをOnに
					isChangeActiveList = true;

					AnimalData out_ad = listActiveAnimals[0];
					listActiveAnimals.RemoveAt(0);

					if(out_ad.IsLiving && !out_ad.IsHide && !out_ad.IsEvent)
					{
						return out_ad;
					}
				}
			}
		}

		return null;
	}

	private static void sortListActiveAnimals()
	{
		HumanData pc = PlayerData;

		List<AnimalData> listPref = null;
		List<AnimalData> listSame = null;
		List<AnimalData> listFar = null;
		AnimalData tmpPlayer = null;

		foreach(AnimalData ad in listActiveAnimals)
		{
			//	先に主人公を摘み出す
			if(ad.IsPlayer)
			{
				tmpPlayer = ad;
			}
			else
			{
				//	欲求ならいち早く
				if(ActionData.TestPreference(ad, false))
				{
					if(null == listPref)
					{
						listPref = new List<AnimalData>();
					}

					listPref.Add(ad);
				}
				//	近くなら見える範囲にいる確率が高いので
				else if(ad.NowArea == pc.NowArea)
				{
					if(null == listSame)
					{
						listSame = new List<AnimalData>();
					}

					listSame.Add(ad);
				}
				//	遠いならほっとけ
				else
				{
					if(null == listFar)
					{
						listFar = new List<AnimalData>();
					}

					listFar.Add(ad);
				}
			}
		}

		listActiveAnimals.Clear();

		//	主人公はファースト
		if(null != tmpPlayer)
		{
			listActiveAnimals.Add(tmpPlayer);
		}

		//	欲求から順番に代入
		if(null != listPref)
		{
			foreach(var pref in listPref)
			{
				listActiveAnimals.Add(pref);
			}
		}

		//	近くのヤツを追加
		if(null != listSame)
		{
			foreach(var same in listSame)
			{
				listActiveAnimals.Add(same);
			}
		}

		//	遠いの追加
		if(null != listFar)
		{
			foreach(var far in listFar)
			{
				listActiveAnimals.Add(far);
			}
		}

		isChangeActiveList = true;
	}

	private static bool saveListActiveAnimals()
	{
		List<uint> st = new List<uint>();
		if(null != listActiveAnimals && 0 < listActiveAnimals.Count)
		{
			foreach(AnimalData data in listActiveAnimals)
			{
				st.Add(data.AnimalId);
			}
		}

		bool result = false;
		if(SaveManager.CreateOpen(fileNameActives))
		{
			SaveManager.Write(st);
			SaveManager.CloseSave();
			result = true;
		}

		if(result)
		{
			isChangeActiveList = false;
		}

		return result;
	}

	private static bool loadListActiveAnimals(bool new5792)
	{
		listActiveAnimals = new List<AnimalData>();
		isChangeActiveList = false;

		bool result = false;
		List<uint> load = null;
		if(new5792)
		{
			if(SaveManager.LoadOpen(fileNameActives, true))
			{
				load = SaveManager.ReadListUInt();

				SaveManager.Dispose();
				result = true;
			}
		}
		else
		{
			var obj = GameSystem.Instance.FileManager.ReadCompressObj(fileNameActives, true);
			if(null != obj)
			{
				load = (List<uint>)obj;
			}
		}

		if(null != load && 0 < load.Count)
		{
			result = true;
			int cnt = load.Count;
			foreach(uint aid in load)
			{
				AnimalData find = FindAnimal(aid);
				if(null != find)
				{
					listActiveAnimals.Add(find);
				}
				else
				{
					//	退化したスタックモンスターを検査から除外
					if(SaveData.IsStockedMonster(aid))
					{
						--cnt;
						continue;
					}

				}
			}
		}

		return result;
	}

	//------------------------------------------------
	//	認証システム

	private static Dictionary<BonusRequest.GiftMode,DateTime> cacheDateGiftCheck = null;
	public static void ResetDateGiftCheck()
	{
		if(null != cacheDateGiftCheck)
		{
			cacheDateGiftCheck.Clear();
			cacheDateGiftCheck = null;
		}
	}

	public static bool TestNeedGiftCheck(BonusRequest.GiftMode mode)
	{
		if(null != cacheDateGiftCheck && cacheDateGiftCheck.ContainsKey(mode))
		{
			DateTime date = cacheDateGiftCheck[mode];
			DateTime now = GameSystem.Instance.GetNowDateTime;
			if(date.Day != now.Day)
			{
				return true;
			}

			if(mode != BonusRequest.GiftMode.OfflineCheck)
			{
				//	該当時間を跨いでいるなら更新
				if(date.Hour < 10 && 10 <= now.Hour)
				{
					return true;
				}
			}
			//	オフライン獲得は、フラグ獲得時間のズレ対策で常に更新する
			else if(OfflineData.IsCheckEnable)
			{
				if(OfflineData.IsOfflineActive && OfflineData.LeftFinishSec == 0d)
				{
					return true;
				}
			}
			else
			{
				return true;
			}

			return false;
		}

		return true;
	}

	public static void UpdateGiftCheckDate(BonusRequest.GiftMode mode)
	{
		if(null == cacheDateGiftCheck)
		{
			cacheDateGiftCheck = new Dictionary<BonusRequest.GiftMode, DateTime>();
		}

		if(null != cacheDateGiftCheck)
		{
			cacheDateGiftCheck[mode] = GameSystem.Instance.GetNowDateTime;
		}
	}

	public static void CleanOfflineCache()
	{
		if(null != cacheDateGiftCheck
			&& cacheDateGiftCheck.ContainsKey(BonusRequest.GiftMode.OfflineCheck))
		{
			//	オフラインギフト獲得のキャッシュを削除する
			cacheDateGiftCheck.Remove(BonusRequest.GiftMode.OfflineCheck);
		}
	}

	//------------------------------------------------
	//	村ブースト管理
	private static DateTime endOfBoost;
	private static BoostRequest reqBoost;

	public static bool IsBoost {
		get {
			return LeftBoost > 0;
		}
	}

	static float limitBoost {
		get {
			return 60 * 60;
		}
	}

	public static float LeftBoost {
		get {
			DateTime now = GameSystem.Instance.GetNowDateTime;
			if(now < endOfBoost) {
				TimeSpan lest = endOfBoost - now;
				double sec = lest.TotalSeconds;
				if(0 < sec)
				{
					if(sec > limitBoost) {
						sec = limitBoost;
					}
					return (float)(sec / limitBoost);
				}
			}
			return 0;
		}
	}

	public static void SuccessBoost(DateTime res) {
		endOfBoost = res;
		reqBoost = null;

		//	ipView更新
		var acc = AreaController.Instance;
		if(null != acc)
		{
			acc.ReloadMapParts();
		}
	}

	public static void InitBoostCom(string valBoost)
	{
		if(String.IsNullOrEmpty(valBoost) || valBoost.Equals("0000-00-00 00:00:00")) {
			endOfBoost = DateTime.MinValue;
		} else {
			DateTime eob = DateTime.Parse(valBoost);
			SuccessBoost(eob);
		}
	}

	public static bool AddBoostSec(float add)
	{
		if(0 < add) {
			if(DateTime.MaxValue <= endOfBoost) {
				return false;
			}

			DateTime to;
			DateTime now = GameSystem.Instance.GetNowDateTime;
			if(now < endOfBoost) {
				to = endOfBoost.AddSeconds(add);
			} else {
				to = now.AddSeconds(add);
			}

			reqBoost = new BoostRequest(endOfBoost, to);

			return true;
		}

		return false;
	}

	public static void ResetBoost(bool half = false)
	{
		float lim = half ? limitBoost / 2f : limitBoost;
		DateTime now = GameSystem.Instance.GetNowDateTime;
		if(now < endOfBoost) {
			TimeSpan lest = endOfBoost - now;
			double sec = lest.TotalSeconds;
			if(limitBoost <= sec) {
				lim = 0;
			} else if(0 < sec) {
				double dif = limitBoost - sec;
				if(dif < lim) {
					lim = (float)dif;
				}
			}
		}

		if(0 < lim) {
			AddBoostSec(lim);
		}
	}
	//------------------------------------------------
	//	旧ＰＣ制御関係

	//	出生時になどに一定条件満たした老人をここに押し込む
	private class pushOldPcData
	{
		//	押し込んだチュートリアル
		private TutorialData pushTutorial;
		//	押し込んだ達成記録
		private AchievementData pushAchievement;
		private HumanData oldPC;

		public pushOldPcData(HumanData old)
		{
			pushTutorial = TutorialInfo;
			pushAchievement = Achievement;
			oldPC = old;
		}

		public void PopOldPcData()
		{
			HumanData nowPC = PlayerData;
			if(null != nowPC)
			{
				if(null != oldPC && nowPC.ManId != oldPC.ManId)
				{
					TutorialInfo = pushTutorial;
					pushTutorial = null;
					Achievement = pushAchievement;
					pushAchievement = null;
					nowPC.SwapBagPC(oldPC, true, true, true);
				}
			}
		}
	}

	//	押し込んだなら、PC交替したときに交換
	private static pushOldPcData pushData = null;

	public static void PushOldPlayerEnv()
	{
		if(!HumanData.IsEnablePlayer)
		{
			HumanData oldHusk = PlayerData;
			if(null != oldHusk)
			{
				//	死亡位置が登録されていたら止めてはいけない
				if(oldHusk.IsDeadEndPcFlag)
				{
					oldHusk = oldHusk.GetDeadPlayer;
				}
				else
				{
					//	救済フラグがあったら対象になる
					if(oldHusk.IsTraveler && oldHusk.IsCriticalCondition)
					{
					}
					else
					{
						oldHusk = null;
					}
				}
				if(null != oldHusk)
				{
					pushData = new pushOldPcData(oldHusk);
					return;
				}
			}
		}

		pushData = null;
	}

	public static bool PopOldPlayerEnv()
	{
		if(null != pushData)
		{
			pushData.PopOldPcData();
			pushData = null;
			return true;
		}
		return false;
	}

	public static void DropOldPlayerEnv()
	{
		pushData = null;
	}

	public static bool TestOldPlayerEnv()
	{
		if(null != pushData)
		{
			return true;
		}

		return false;
	}

	public static bool IsLoadSaveDataFromServer = false;

	//------------------------------------------------
	//	公共命令記録

	private static string notice_title = null;
	private static string notice_details = null;

	public static string NoticeTitle {
		get { return notice_title; }
	}
	public static bool IsNoticeTitle {
		get { return !String.IsNullOrEmpty(notice_title); }
	}
	public static string NoticeDetails {
		get { return notice_details; }
	}
	public static bool IsNoticeDetails {
		get { return !String.IsNullOrEmpty(notice_details); }
	}

	public static void UpdateNoticeMessage(string title, string details)
	{
		notice_title = title;
		notice_details = details;
	}

	public static bool IsBoostLoveNPC {
		get {
			HumanData hd = PlayerData;
			if (null != hd) {
				if (hd.IsMarriaged || !hd.IsAdult || hd.Profile.IsOverPrime)
					return true;
			}
			return false;
		}
	}

	//	葬儀の人選
	public static HumanData ScanMosyu(ScheduleSystem.EventLabel evt)
	{
		HumanData death = null;
		switch(evt)
		{
		case ScheduleSystem.EventLabel.Funeral:
			{
				if(null != SaveData.TodayDead)
				{
					death = SaveData.TodayDead.Data;
				}
			}
			break;
		case ScheduleSystem.EventLabel.Critical:
			{
				if(null != SaveData.TomorrowDead)
				{
					death = SaveData.TomorrowDead.Data;
				}
			}
			break;
		}

		if(null != death)
		{
			HumanData work = PlayerData;

			if(work.IsDeadViewPC)
			{
				return work;
			}

			List<uint> list;
			list = death.GetHuman.Profile.Children;
			if(null != list)
			{
				foreach(var son in list)
				{
					if((work = FindLifeHuman(son)) != null && work.IsLiving && !work.IsBaby)
					{
						return work;
					}
				}
			}

			work = death.GetHuman.GetHusband;
			if(null != work && work.IsLiving)
			{
				return work;
			}

			if(null != (list = death.GetHuman.Profile.Parents))
			{
				foreach(var farther in list)
				{
					if((work = FindLifeHuman(farther)) != null)
					{
						return work;
					}
				}
			}

			if(null != (list = death.GetHuman.Profile.Brothers))
			{
				foreach(var brother in list)
				{
					if((work = FindLifeHuman(brother)) != null && !work.IsBaby)
					{
						return work;
					}
				}
			}

			if(null != death.ListFriends)
			{
				foreach(var mate in death.ListFriends)
				{
					if(mate.IsExist && null != mate.Data
					   && mate.Data.IsHuman && mate.Data.IsLiving
					   && !mate.Data.GetHuman.IsBaby)
					{
						return mate.Data.GetHuman;
					}
				}
			}
		}

		return null;
	}

	//	本日の新郎を選ぶ
	public static HumanData ScanTodaySinro()
	{
		var work = WeddingSchedules.Today;
		if(null != work)
		{
			if(null != work.Male && work.Male.IsMale)
			{
				return work.Male;
			}

			if(null != work.Female && work.Female.IsMale)
			{
				return work.Female;
			}
		}

		return null;
	}

	//	本日の新婦を選ぶ
	public static HumanData ScanTodaySinpu()
	{
		var work = WeddingSchedules.Today;
		if(null != work)
		{
			if(null != work.Female && work.Female.IsFemale)
			{
				return work.Female;
			}

			if(null != work.Male && work.Male.IsFemale)
			{
				return work.Male;
			}
		}

		return null;
	}

	//	本日の新郎の友達(未来の花婿リスト)
	public static HumanData ScanFriendTodaySinro()
	{
		var sinro = ScanTodaySinro();

		if(null != sinro && null != sinro.ListFriends)
		{
			foreach(var mate in sinro.ListFriends)
			{
				if(null != mate.Data)
				{
					var hum = mate.Data.GetHuman;

					if(null != hum && !hum.IsBaby && hum.Sex == ProfileData.SexCode.Male)
					{
						return hum;
					}
				}
			}
		}

		return null;
	}

	//	本日の新婦の友達(未来の花嫁リスト)
	public static HumanData ScanFriendTodaySinpu()
	{
		var sinpu = ScanTodaySinpu();

		if(null != sinpu && null != sinpu.ListFriends)
		{
			foreach(var mate in sinpu.ListFriends)
			{
				if(null != mate.Data)
				{
					var hum = mate.Data.GetHuman;

					if(null != hum && !hum.IsBaby && hum.Sex == ProfileData.SexCode.Female)
					{
						return hum;
					}
				}
			}
		}

		return null;
	}

	//	本日の新郎の友達(未来の花婿リスト)
	public static List<HumanData> ScanFriendsTodaySinro()
	{
		var sinro = ScanTodaySinro();
		var resList = new List<HumanData>();
		var listMale = new List<HumanData>();
		var listFemale = new List<HumanData>();

		if(null != sinro && null != sinro.ListFriends)
		{
			foreach(var mate in sinro.ListFriends)
			{
				if(null != mate.Data)
				{
					var hum = mate.Data.GetHuman;

					if(null != hum && hum.IsLiving && !hum.IsBaby && !sinro.IsParent(hum) && !sinro.IsFiance(hum) && !sinro.IsHusband(hum))
					{
						if(hum.Sex == ProfileData.SexCode.Female)
						{
							listFemale.Add(hum);
						}
						else if(hum.Sex == ProfileData.SexCode.Male)
						{
							listMale.Add(hum);
						}
					}
				}
			}

			var backup = UnityEngine.Random.state;
			UnityEngine.Random.InitState(SaveData.Today.ValueYear * GameDate.LimitDay + SaveData.Today.ValueDay);
			int turn = UnityEngine.Random.Range(0, 2);

			//	交互に男女を入れる
			while(listMale.Count + listFemale.Count > 0)
			{
				if(0 == turn)
				{
					if(listFemale.Count > 0)
					{
						resList.Add(listFemale[0]);
						listFemale.RemoveAt(0);
					}
					else
					{
						while(listMale.Count > 0)
						{
							resList.Add(listMale[0]);
							listMale.RemoveAt(0);
						}
					}
				}
				else
				{
					if(listMale.Count > 0)
					{
						resList.Add(listMale[0]);
						listMale.RemoveAt(0);
					}
					else
					{
						while(listFemale.Count > 0)
						{
							resList.Add(listFemale[0]);
							listFemale.RemoveAt(0);
						}
					}
				}

				turn = UnityEngine.Random.Range(0, 2);
			}

			UnityEngine.Random.state = backup;
			return resList;
		}

		return null;
	}

	//	本日の新婦の友達(未来の花嫁リスト)
	public static List<HumanData> ScanFriendsTodaySinpu()
	{
		var sinpu = ScanTodaySinpu();
		var resList = new List<HumanData>();
		var listMale = new List<HumanData>();
		var listFemale = new List<HumanData>();

		if(null != sinpu && null != sinpu.ListFriends)
		{
			foreach(var mate in sinpu.ListFriends)
			{
				if(null != mate.Data)
				{
					var hum = mate.Data.GetHuman;
					if(null != hum && hum.IsLiving && !hum.IsBaby && !sinpu.IsParent(hum) && !sinpu.IsFiance(hum) && !sinpu.IsHusband(hum))
					{
						if(hum.Sex == ProfileData.SexCode.Female)
						{
							listFemale.Add(hum);
						}
						else if(hum.Sex == ProfileData.SexCode.Male)
						{
							listMale.Add(hum);
						}
					}
				}
			}

			var backup = UnityEngine.Random.state;
			UnityEngine.Random.InitState(SaveData.Today.ValueYear * GameDate.LimitDay + SaveData.Today.ValueDay);
			int turn = UnityEngine.Random.Range(0, 2);

			//	交互に男女を入れる
			while(listMale.Count + listFemale.Count > 0)
			{
				if(0 == turn)
				{
					if(listFemale.Count > 0)
					{
						resList.Add(listFemale[0]);
						listFemale.RemoveAt(0);
					}
					else
					{
						while(listMale.Count > 0)
						{
							resList.Add(listMale[0]);
							listMale.RemoveAt(0);
						}
					}
				}
				else
				{
					if(listMale.Count > 0)
					{
						resList.Add(listMale[0]);
						listMale.RemoveAt(0);
					}
					else
					{
						while(listFemale.Count > 0)
						{
							resList.Add(listFemale[0]);
							listFemale.RemoveAt(0);
						}
					}
				}

				turn = UnityEngine.Random.Range(0, 2);
			}

			UnityEngine.Random.state = backup;
			return resList;
		}

		return null;
	}

	public static void FinishdAllEnemyPvP()
	{
		List<AnimalData> delLst = new List<AnimalData>();
		foreach(var item in DictAnimals.Values)
		{
			//	pvpフラグ
			if(item.IsHuman && item.IsEnemyPvP)
			{
				delLst.Add(item);
			}
		}

		if(null != delLst && 0 < delLst.Count)
		{
			foreach(var item in delLst)
			{
				var temp = item.GetHuman;
				if(null != temp)
				{
					//	武器防具を外す
					temp.RemoveWeaponAll();

					//	スキルを外す
					temp.RemoveSkillAll();

					temp.ResetWrapSlotPC();

					DeleteCurrentAreaAnimals(temp);
					EraseAnimalView(temp);

					DungeonPartys.GoneDungeon(temp);

					//	マーカー付ける
					temp.IsHide = true;
				}
			}
		}
	}

	private static Dictionary<uint,int> cacheLocalMatch1st = null;

	public static void PushLocalMatchOld(uint who, int point)
	{
		if(null == cacheLocalMatch1st)
		{
			cacheLocalMatch1st = new Dictionary<uint, int>();
		}

		cacheLocalMatch1st[who] = point;
	}

	public static int PeekLocalMatchOld(uint who)
	{
		if(null != cacheLocalMatch1st && cacheLocalMatch1st.ContainsKey(who))
		{
			return cacheLocalMatch1st[who];
		}

		return 0;
	}

	public static void ClearLocalMatchOld()
	{
		if(null != cacheLocalMatch1st)
		{
			cacheLocalMatch1st.Clear();
		}
		cacheLocalMatch1st = null;
	}

	//	モフの数
	private static int countMofu = -1;
	public static void ResetCountMofu()
	{
		countMofu = -1;
	}

	public static int CountMofu()
	{
		if(countMofu < 0)
		{
			countMofu = 0;
			foreach(var item in DictAnimals.Values)
			{
				if(null != item && item.IsMofu)
				{
					++countMofu;
				}
			}
		}

		return countMofu;
	}

	public static void RecoverMofu()
	{
		HumanData hd = WorldData.PlayerData;
		if(null != hd && hd.IsLiving)
		{

			List<AreaName> mofuAreas = new List<AreaName>(AreaData.MofuAreas);
			int stack = mofuAreas.Count * 2;
			if(0 == stack)
			{
				return;
			}

			if(CountMofu() < stack)
			{
				mofuAreas.RemoveAll(r=>r == hd.NowArea);
				for(int i = CountMofu(); i < stack; ++i)
				{
					AreaName area = mofuAreas[UnityUtility.RangeRandom(0, mofuAreas.Count)];
					MofuData mofu = new MofuData(SaveData.Today, area);
					if(null != mofu)
					{
						mofu.NowArea = area;

						AddAnimal(mofu);

						++countMofu;
					}
				}
			}
		}
	}

	//	孵卵器
	private static IncubatorData incubatorDatas = new IncubatorData();
	public static IncubatorData IncubatorDatas {
		get { return incubatorDatas; }
	}

	public static void InitializeIncubator()
	{
		incubatorDatas = new IncubatorData();
	}

	public static void IncubatorDataLoad()
	{
		incubatorDatas = IncubatorData.Load5792();
	}

	public static void IncubatorDataSave()
	{
		incubatorDatas.Save5792();
	}
}
