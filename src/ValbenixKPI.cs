/*
 * Sends analytics (KPI) events to kpi.php. Each public Send method starts from makeBaseKPI, which
 * fills action, app version, OS, OS version, UUID and account name. It then stores event-specific
 * values under opt01 to opt03, sometimes adds price, and queues the dictionary as a KpiRequest
 * through the game's HTTP manager. Several events share createDefaultPair12 for a
 * game-date/money-or-level pair. The only state kept between calls is the last cheat-report time,
 * which limits SendCheatGem to one send per day.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ValbenixKPI {
	/// <summary>
	/// makeBaseKPI sends each member's name as the action text through ToString. Renaming a member
	/// therefore changes the string the server receives.
	/// </summary>
	public enum ActionID {
		Start,
		End,			
		Buy,			
		Use,	
		Gem,
		BegMission,
		EndMission,
		Achievement,	
		NewYear,			
		Trade,
		ButtonSkip,
		OrderCaravan,
		ExpressCaravan,
		BuyGem,
		CheatGem,
		BuyPremium,
		UseCoupon,
		CheatRoot,
		BrokenSave,
		DungeonStageClear,
		MemoryAlter,
		EigyouBougai,
		Migrant,
		Trade201,
		Trade202,
		Trade203,
		Recycle,
		DungeonWeapon,		//地下迷宮クリアしてゲットした武器
		DungeonSkill,		//地下迷宮クリアしてゲットした教典
		Ticket,				//闘技会出場権開始
		Boss,				//闘技会ボス討伐
		Arena,				//闘技会アリーナ優勝
	};


	/// <summary>
	/// Reported as the os value on every event, whatever platform the game is actually running on.
	/// </summary>
	private const string kindOS = "android";
	private const string optKey1 = "opt01";
	private const string optKey2 = "opt02";
	private const string optKey3 = "opt03";
	/// <summary>
	/// Starts at DateTime's default value, so the first SendCheatGem after launch passes the
	/// one-day check. As a private static field it lives only in memory, so the limit starts over
	/// on each launch.
	/// </summary>
	private static DateTime oldCheatTime;

	/// <summary>
	/// Cuts the dotted version token out of the OS description, taking the text around the first
	/// '.' up to the nearest space, '/', '-', '(' or ')' on each side. For "Android OS 8.1.0 /
	/// API-27": n=12, left="Android OS 8" gives pos2=11, right=".1.0 / API-27" gives len=4, so the
	/// result is Substring(11, 5) = "8.1.0". A null or empty string, or one with no dot, is
	/// returned unchanged.
	/// </summary>
	private static string getOsVer() {
		string osVer = SystemInfo.operatingSystem;
		if (!string.IsNullOrEmpty(osVer)) {
			int n = osVer.IndexOf(".");
			if (n >= 0) {
				char[] sep = new char[]{' ', '/', '-', '(', ')'};
				string left = osVer.Substring(0, n);
				int pos1 = left.LastIndexOfAny(sep);
				int pos2 = 0;
				if (pos1 >= 0) {
					pos2 = pos1 + 1;
				}
				string right = osVer.Substring(n);
				int len = right.IndexOfAny(sep);
				if (len < 0) {
					len = right.Length;
				}
				return osVer.Substring(pos2, n + len - pos2);
			}
		}
		return osVer;
	}

	/// <summary>
	/// 基本情報を作成する
	/// </summary>
	/// <returns>The KPI base.</returns>
	private static Dictionary<string, string> makeBaseKPI(ActionID act)
	{
		var ret = new Dictionary<string, string>();
		ret["action"] = act.ToString();
		string ver = WorldData.AppVersion;
		if( !string.IsNullOrEmpty( ver ) ){
			// The version string is split on spaces and only the third token is sent. For "a b
			// 1.2.3", appver becomes "1.2.3"; with fewer than three tokens, appver is left out.
			string[] vers = ver.Split( new char[]{' '} );
			if (vers != null && vers.Length >= (2 + 1)) {
				ret["appver"] = vers [2];
			}
		}
		ret["os"] = kindOS;
		ret["osver"] = getOsVer ();
		ret["udid"] = UuidPlugin.GetUUID ();
		ret["guid"] = WorldData.MyAccountName;
		return ret;
	}
	

	/// <summary>
	/// Fire-and-forget. KpiRequest has no callbacks, so the caller never learns whether the send
	/// succeeded.
	/// </summary>
	private static void connectHttp(Dictionary<string, string> kpi)
	{
		GameSystem.Instance.HttpManager.AddHttpQueue( new KpiRequest( kpi ) );
	}

	/// <summary>
	/// 現在のゲーム内日付をdateフォーマットの文字列で返す
	/// </summary>
	/// <returns>The game date string.</returns>
	private static string nowGameDateString()
	{
		return WorldData.SaveData.Today.ToString;
	}
	
	/// <summary>
	/// opt01 is always the current game date. When isMoney2 is true, opt02 is the player's money,
	/// or -1 if there is no player; otherwise it is the current country level.
	/// </summary>
	private static Dictionary<string, string> createDefaultPair12(ActionID act, bool isMoney2)
	{
		Dictionary<string, string> kpi = makeBaseKPI (act);
		kpi[optKey1] = nowGameDateString ();
		int vv = 0;
		//	所持金を使うＫＰＩなら、プレイヤーの現在の所持金をおくる
		if( isMoney2 ){
			HumanData man = WorldData.PlayerData;
			if( man != null ){
				vv = man.Money;
			}else{
				vv = -1;
			}
		}else{
			vv = WorldData.SaveData.CurrentCountryLevel;
		}
		kpi[optKey2] = vv.ToString();
		return kpi;
	}
	
	/// <summary>
	/// 一連のpair付きのＫＰＩを送信する
	/// </summary>
	public static void SendCodeSingle(ActionID act)
	{
		var kpi = createDefaultPair12 (act, false);
		// Events sent this way carry the game date, country level and current gem count.
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();

		connectHttp(kpi);
	}
	
	public static void SendStart( string createDate )
	{
		// Unlike most events, Start leaves opt01 unset, and sets opt02 only when a creation date
		// is given.
		var kpi = makeBaseKPI (ActionID.Start);
		if( !string.IsNullOrEmpty( createDate ) ){
			kpi[optKey2] = createDate;
		}
		
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
		
		connectHttp(kpi);
		
		//	最初の起動の時にＧＥＭチートの確認を入れます
		if (ValbenixGem.ForKPI5978()) {
			// The cheat report is queued after the Start event. It is still subject to
			// SendCheatGem's one-day limit.
			SendCheatGem ();
		}
	}
	
	public static void SendEnd()
	{
		SendCodeSingle (ActionID.End);
	}
	
	/// <summary>
	/// 商品を購入。
	/// </summary>
	/// <param name="aType">A type.</param>
	/// <param name="what">What.</param>
	/// <param name="count">Count.</param>
	public static void SendBuy(ArticleType aType, uint what, int count, int price)
	{
		var kpi = makeBaseKPI (ActionID.Buy);
		kpi[optKey1] = aType.ToString();
		kpi[optKey2] = what.ToString();
		kpi[optKey3] = count.ToString();
		kpi["price"] = price.ToString();

		connectHttp(kpi);
	}
	
	/**
	 *	売却。商人屋
	 */
	public static void SendTrade(ArticleType aType, uint what, int count, int price, int shopNo)
	{
		// Shops 201 to 203 get their own action names. Any other shop number is reported as plain
		// Trade, and shopNo itself is not sent.
		ActionID act;
		switch( shopNo ){
		case 201:	//  商人屋1
			act = ActionID.Trade201;
			break;
		case 202:	//  商人屋2
			act = ActionID.Trade202;
			break;
		case 203:	//  商人屋3
			act = ActionID.Trade203;
			break;
		default:
			act = ActionID.Trade;
			break;
		}
		var kpi = makeBaseKPI (act);
		kpi[optKey1] = aType.ToString();
		kpi[optKey2] = what.ToString();
		kpi[optKey3] = count.ToString();
		kpi["price"] = price.ToString();
		
		connectHttp(kpi);
	}

	/**
	 *	消費
	 */
	public static void SendUse(ArticleType aType, uint what)
	{
		var kpi = makeBaseKPI (ActionID.Use);
		kpi[optKey1] = aType.ToString();
		kpi[optKey2] = what.ToString();
		
		connectHttp(kpi);
	}
	
	public static void SendGem(string genre, uint what, int price)
	{
		var kpi = makeBaseKPI (ActionID.Gem);
		kpi[optKey1] = genre;
		kpi[optKey2] = what.ToString();
		//	現在のＧＥＭ保持数を送る
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();

		kpi["price"] = price.ToString();
		connectHttp(kpi);
	}
	
	/// <summary>
	/// The article type's enum name is used as the genre string.
	/// </summary>
	public static void SendGem(ArticleType aType, uint what, int price)
	{
		SendGem( aType.ToString(), what, price );
	}
	
	/// <summary>
	/// Joins the non-zero ids with commas and skips zeros. For [3, 0, 7], the first id turns null
	/// into "", which gives "3"; 0 is skipped; 7 appends ",7", giving "3,7". A null list, an empty
	/// list or all zeros returns null.
	/// </summary>
	private static string makeStrIntList( List<uint> list )
	{
		string strWhat = null;
		if( list != null && list.Count > 0 ){
			foreach( uint what in list ){
				if (what != 0) {
					if (string.IsNullOrEmpty (strWhat)) {
						strWhat = string.Empty;
					} else {
						strWhat += ",";
					}
					strWhat += what.ToString ();
				}
			}
		}
		return strWhat;
	}

	/// <summary>
	/// Writes the player's full name only when a player exists and the name is non-empty. Otherwise
	/// the key keeps whatever it held before.
	/// </summary>
	private static void setPlayerName(Dictionary<string, string> kpi, string key)
	{
		HumanData man = WorldData.PlayerData;
		if( man != null && kpi != null && !string.IsNullOrEmpty( key ) ){
			string myName = man.FullName;
			if( !string.IsNullOrEmpty( myName ) ){
				kpi[key]=myName;
			}
		}
	}
	
	/// <summary>
	/// イベント進行依頼を送る
	/// </summary>
	/// <param name="whats">Whats.</param>
	public static void SendBegMission(List<uint> whats)
	{
		var kpi = createDefaultPair12 (ActionID.BegMission, true);
		// Overwrites the money value that createDefaultPair12 put in opt02. If there is no player
		// or the name is empty, the money (or -1) stays.
		setPlayerName( kpi, optKey2 );
		kpi[optKey3] = makeStrIntList(whats);
		
		connectHttp(kpi);
	}
	/// <summary>
	/// イベント進行依頼を送る
	/// </summary>
	/// <param name="what">What.</param>
	public static void SendBegMission(uint what)
	{
		var kpi = createDefaultPair12 (ActionID.BegMission, true);
		setPlayerName( kpi, optKey2 );
		kpi[optKey3] = what.ToString();
		
		connectHttp(kpi);
	}
	
	/// <summary>
	/// イベントをクリアした事を送る
	/// </summary>
	/// <param name="what">What.</param>
	public static void SendEndMission(uint what)
	{
		var kpi = createDefaultPair12 (ActionID.EndMission, true);
		kpi[optKey3] = what.ToString();
		
		connectHttp(kpi);
	}
	
	/// <summary>
	/// 成績を送る
	/// </summary>
	public static void SendAchievement(AchievementData.Kind what)
	{
		var kpi = createDefaultPair12 (ActionID.Achievement, true);
		kpi[optKey3] = what.ToString();

		connectHttp(kpi);
	}

	/// <summary>
	/// 新年の挨拶
	/// </summary>
	public static void SendNewYear()
	{
		var kpi = createDefaultPair12 (ActionID.NewYear, false);
		// opt02 carries the country level (isMoney2 is false), and opt03 carries the player's
		// money.
		kpi[optKey3] = WorldData.PlayerData.Money.ToString();
		
		connectHttp(kpi);
	}
	
	/**
	 *	交易品を依頼
	 */
	public static void SendOrderCaravan( uint id )
	{
		var kpi = makeBaseKPI (ActionID.OrderCaravan);
		kpi[optKey1] = id.ToString();
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
		
		connectHttp(kpi);
	}

	/**
	 *	急送依頼
	 */
	public static void SendExpressCaravan( uint id, int leftMinute, int price )
	{
		var kpi = makeBaseKPI (ActionID.ExpressCaravan);
		kpi[optKey1] = id.ToString();
		kpi[optKey2] = leftMinute.ToString();
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();

		kpi["price"] = price.ToString();
		connectHttp(kpi);
	}

	/**
	 * ジェム課金
	 */
	public static void SendBuyGem( int add )
	{
		var kpi = makeBaseKPI (ActionID.BuyGem);
		kpi[optKey1] = nowGameDateString();
		kpi[optKey2] = add.ToString();
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();

		connectHttp(kpi);

		// After queueing the KPI, the gem purchase is also passed to UuidPlugin.
		UuidPlugin.KpiGemBuy(add);
	}
	/// <summary>
	/// 課金ステ状態にして購入
	/// </summary>
	/// <param name="what">成功したPremiumのID</param>
	/// <param name="add">追加されるGEM数</param>
	public static void SendBuyPremium(uint what, int add)
	{
		var kpi = makeBaseKPI (ActionID.BuyPremium);
		kpi[optKey1] = what.ToString();
		kpi[optKey2] = add.ToString();
		kpi[optKey3] = ValbenixGem.GetGemCount().ToString();
		connectHttp(kpi);
	}
	/// <summary>
	/// ＭＯＤを仕込まれた瞬間か、それに気がついたらおくるKPI
	/// </summary>
	public static void SendCheatGem()
	{
		// The limit uses GameSystem's clock, not the game date. oldCheatTime moves only when a
		// report is actually sent; a call 23 hours after the last sent report does nothing.
		DateTime now = GameSystem.Instance.GetNowDateTime;
		//連続送信を避ける為に、1日に1回を限度とさせて頂きます。
		if ((now - oldCheatTime).TotalDays >= 1) {
			oldCheatTime = now;
			var kpi = makeBaseKPI (ActionID.CheatGem);
			kpi [optKey1] = nowGameDateString ();
			kpi [optKey2] = ValbenixGem.GemValOriginalForKPI.ToString ();
			kpi [optKey3] = ValbenixGem.GemValCheatForKPI.ToString ();
			connectHttp (kpi);
		}
	}
	/**
	 *	ｒｏｏｔチート検知
	 */
	public static void SendCheatRoot()
	{
		var kpi = makeBaseKPI (ActionID.CheatRoot);
		kpi [optKey1] = nowGameDateString ();
		connectHttp(kpi);
	}
	/**
	 *	セーブデータ破損検知
	 */
	public static void SendBrokenSave()
	{
		var kpi = makeBaseKPI (ActionID.BrokenSave);
		kpi [optKey1] = nowGameDateString ();
		connectHttp(kpi);
	}
	
	/// <summary>
	/// ダンジョンの特定ステージをクリアしたら送るKPI
	/// </summary>
	public static void SendDungeonStageClear(string dungeonName, int stageLevel)
	{
		var kpi = makeBaseKPI (ActionID.DungeonStageClear);
		kpi [optKey1] = nowGameDateString ();
		kpi [optKey2] = dungeonName;
		kpi [optKey3] = stageLevel.ToString();
		connectHttp(kpi);
	}

	/**
	 *	記憶改竄が発生した事を送る
	 */
	public static void SendMemoryAlter()
	{
		var kpi = makeBaseKPI (ActionID.MemoryAlter);
		kpi [optKey1] = nowGameDateString ();
		connectHttp(kpi);
	}

	/**
	 *	営業ボーナス
	 */
	public static void SendEigyouBougai( int val )
	{
		var kpi = makeBaseKPI (ActionID.EigyouBougai);
		HumanData man = WorldData.PlayerData;
		kpi [optKey1] = ValbenixGem.GetGemCount().ToString();
		// A missing player is reported as 0 money here, whereas createDefaultPair12 uses -1.
		kpi [optKey2] = (man!=null?man.Money:0).ToString();
		kpi [optKey3] = val.ToString();
		connectHttp(kpi);
	}
	/**
	 *	移民
	 */
	public static void SendMigrant( uint migId )
	{
		var kpi = makeBaseKPI (ActionID.Migrant);
		kpi [optKey1] = nowGameDateString ();
		kpi [optKey2] = migId.ToString();
		connectHttp(kpi);
	}

	/**
	 *	再生産
	 */
	public static void SendRecycle( uint wepId, ItemData pay )
	{
		var kpi = makeBaseKPI (ActionID.Recycle);
		kpi [optKey1] = wepId.ToString();
		kpi [optKey2] = pay.Id.ToString();
		kpi [optKey3] = pay.Count.ToString();
		connectHttp(kpi);
	}

	/// <summary>
	/// ダンジョンのエリアクリアしたら送るKPI
	/// </summary>
	public static void SendDungeonAreaClear(string dungeonName, uint stageLevel, uint wepId, bool isWeapon)
	{
		//	ドロップがあれば送る
		if( wepId != 0 )
		{
			// Sends nothing when wepId is 0. isWeapon picks DungeonWeapon or DungeonSkill as the
			// action.
			var kpi = makeBaseKPI ((isWeapon?(ActionID.DungeonWeapon):(ActionID.DungeonSkill)));
			kpi [optKey1] = wepId.ToString();
			kpi [optKey2] = dungeonName;
			kpi [optKey3] = stageLevel.ToString();
			connectHttp(kpi);
		}
	}

	public static void SendTicket( uint what, int dif, int cnt )
	{
		// A zero id sends nothing.
		if (what != 0) {
			var kpi = makeBaseKPI (ActionID.Ticket);
			kpi [optKey1] = what.ToString ();
			kpi [optKey2] = dif.ToString ();
			kpi [optKey3] = cnt.ToString ();
			connectHttp (kpi);
		}
	}

	public static void SendBoss( uint stageId, int turn )
	{
		var kpi = makeBaseKPI (ActionID.Boss);
		kpi [optKey1] = stageId.ToString ();
		kpi [optKey2] = turn.ToString ();
		connectHttp (kpi);
	}

	public static void SendArena( uint enemyId, int turn )
	{
		var kpi = makeBaseKPI (ActionID.Arena);
		kpi [optKey1] = enemyId.ToString ();
		kpi [optKey2] = turn.ToString ();
		connectHttp (kpi);
	}
}

/// <summary>
/// Passes the KPI dictionary straight to HttpRequest with null success and error delegates and
/// targets kpi.php.
/// </summary>
public class KpiRequest : HttpRequest
{
	public KpiRequest( Dictionary<string, string> kpi )
		: base(kpi, null,null)
	{
	}
	
	public override string File
	{
		get{ return "kpi.php";}
	}
}
