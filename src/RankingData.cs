/*
 * Wraps one rank.php request for the active limited event and holds what it returns: the top list,
 * the list around the player, the player's own entry, and the reward and add-point flags. Each
 * factory calls the constructor, which finds the event id, records the player's server id in the
 * static playerId and builds a RankingRequest. successRanking parses the response, then finished
 * calls one callback. Rollback and fixedPoint requests sit in static lists and are resent after
 * failures from a shared budget of five. Readers use index 0 for the player and 1-based positions
 * into either list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RankingData
{
	
	#region enum

	/// <summary>
	/// リクエストモード
	/// </summary>
	public enum rankMode
	{
		/// <summary>
		/// Each name is sent as a request parameter key through mode.ToString(), with the factory's
		/// opt string as its value. Renaming a member therefore changes what the server receives.
		/// </summary>
		view,
		rename,
		append,
		receive,
		rollback,
		fixedPoint
	};

	#endregion

	#region delegate

	public delegate void NgCB();
	public delegate void OkCB();

	#endregion

	#region RankingInfo Class

	/// <summary>
	/// One ranking row. Absent keys leave uid, point and rank at 0 and name at null.
	/// </summary>
	public class RankingInfo
	{
		private const string keyUser = "user_id";
		
		private const string keyName = "nick_name";
		
		private const string keyRank = "rank_value";
		
		private const string keyPoint = "event_point";
		
		private const string keyReward = "receive";

		private const string keyDistribution = "distribution";
		
		protected uint uid = 0;
		
		protected uint point = 0;
		
		protected uint rank = 0;
		
		protected string name = null;
		
		protected bool reward = false;

		/// <summary>
		/// 複製コンストラクタ
		/// </summary>
		/// <param name="cpy">複製対象</param>
		public RankingInfo(RankingInfo cpy)
		{
			uid = cpy.uid;
			point = cpy.point;
			rank = cpy.rank;
			name = cpy.name;
			reward = cpy.reward;
		}

		/// <summary>
		/// ポイントコンストラクタ
		/// </summary>
		/// <param name="pt">プレイヤーのポイント</param>
		public RankingInfo(uint pt)
		{
			uid = 0;
			point = pt;
			rank = 0;
			name = null;
			reward = false;
		}

		/// <summary>
		/// jsonドクセル
		/// </summary>
		/// <param name="json">jsonデータ</param>
		/// <param name="receive">報酬受け取り可能フラグ</param>
		public RankingInfo(Dictionary<string, object> json, bool receive)
		{
			if (json != null)
			{
				uid = json2uint(json, keyUser);
				point = json2uint(json, keyPoint);
				rank = json2uint(json, keyRank);
				name = json2str(json, keyName);
				reward = false;
				// Only the player's own row, in a response flagged for reward, with an empty or
				// "0" distribution value is marked as reward.
				if (receive == true && TestPlayer(uid) == true)
				{
					string dist = json2str(json, keyDistribution);
					if (string.IsNullOrEmpty(dist) || dist.Equals("0"))
					{
						reward = true;
					}
				}
			}
			else
			{
				uid = 0;
				point = 0;
				rank = 0;
				name = null;
				reward = false;
			}
		}

		/// <summary>
		/// デバッグ情報
		/// </summary>
		public uint DebugUserID { get { return uid; } }

		/// <summary>
		/// プレイヤー確認
		/// </summary>
		public bool IsPlayer { get { return TestPlayer(uid); } }
		
		/// <summary>
		/// ポイント
		/// </summary>
		public uint Point { get { return point; } }

		/// <summary>
		/// ランク
		/// </summary>
		public uint Rank { get { return rank; } }
		
		/// <summary>
		/// プレイヤー名
		/// </summary>
		public string Name { get { return name; } }

		/// <summary>
		/// 報酬プレゼント
		/// </summary>
		public bool IsReward { get { return reward; } }
		
		// json string to param
		private string json2str(Dictionary<string, object> dic, string key)
		{
			if (dic != null && dic.ContainsKey(key))
			{
				// Values must be strings. A number or nested object here makes the cast throw
				// InvalidCastException.
				return (string)dic[key];
			}
			
			return null;
		}

		// json uint to param
		private uint json2uint(Dictionary<string, object> dic, string key)
		{
			string str = json2str(dic, key);
			if (string.IsNullOrEmpty(str) == false)
			{
				uint param;
				// uint.Parse throws on non-digits, a minus sign or values above uint.MaxValue, and
				// the exception leaves the constructor.
				param = uint.Parse(str);
				return param;
			}
			
			return 0;
		}

		/// <summary>
		/// ポイント変更
		/// </summary>
		/// <param name="pt">ポイント</param>
		public void ChangePoint(uint pt)
		{
			point = pt;
		}

	}	// End of Class RankingInfo

	#endregion

	#region fields

	// http通信 
	protected rankMode curMode;

	protected OkCB successCB;

	protected NgCB errorCB;

	protected RankingRequest request;

	/// <summary>
	/// Shared by all instances and RankingInfo.TestPlayer. Each constructor that builds a request
	/// overwrites it, and it is 0 when no server user number is known.
	/// </summary>
	private static uint playerId = 0;

	// ランキング情報 topX人
	protected List<RankingInfo> rankInfoTop = null;

	// ランキング情報 自分を中心にX人
	protected List<RankingInfo> rankInfoMe = null;

	// ランキング情報　自分の情報
	protected RankingInfo myRank = null;

	// 箱開けフラグ
	protected bool isReward = false;

	// 加点可能判断フラグ
	protected bool isEnableAdd = true;
	#endregion

	#region Creator

	/// <summary>
	/// クラスをすべて初期化する
	/// </summary>
	protected RankingData(rankMode mode, OkCB ok, NgCB ng, string opt)
	{
		uint eId = this.scanEventId();
		// Rename proceeds even without an active event and then sends event_id 0. Every other mode
		// needs a non-zero event id.
		if (eId != 0 || mode == rankMode.rename)
		{
			curMode = mode;
			successCB = ok;
			errorCB = ng;
			
			rankInfoTop = null;
			rankInfoMe = null;

			string uid = GameSystem.Instance.HttpManager.UserNumberOnServer;
			if (string.IsNullOrEmpty(uid) == false)
			{
				// Parsed again from the same property. A non-numeric user number throws here
				// before any request is built.
				playerId = uint.Parse(GameSystem.Instance.HttpManager.UserNumberOnServer);
			}
			else
			{
				playerId = 0;
			}
			
			request = new RankingRequest(
				eId,
				mode.ToString(),
				opt, 
				successRanking, 
				errorRanking
			);
		}
		else
		{
			// With no event, the instance is cleared and ok runs synchronously inside the
			// constructor, before the caller receives the instance.
			Clean();
			if(ok != null){
				ok();
			}
		}
	}

	#endregion

	#region property

	/// <summary>
	/// Compares against the static playerId, so the answer depends on the most recently constructed
	/// instance.
	/// </summary>
	public static bool TestPlayer(uint uid)
	{
		return ((playerId == uid) ? true : false);
	}

	/// <summary>
	/// 通信エラー判定
	/// </summary>
	public bool IsError { get { return (request != null) ? request.IsError : false; } }

	/// <summary>
	/// 終了判定フラグ
	/// </summary>
	protected bool isFinished { get { return (request != null) ? request.IsFinished : true; } }

	/// <summary>
	/// メンテ警告が返ってきているか
	/// </summary>
	public bool IsWarning { get { return (request != null) ? !string.IsNullOrEmpty(request.WarningComment) : false; } }

	#endregion

	#region static methods

	/// <summary>
	/// ランキング情報要求
	/// </summary>
	/// <param name="ok">通信成功時のデリゲート</param>
	/// <param name="ng">通信失敗時のデリゲート</param>
	/// <returns>インスタンス</returns>
	public static RankingData ViewRequest(OkCB ok, NgCB ng)
	{
		return new RankingData(rankMode.view, ok, ng, null);
	}

	/// <summary>
	/// プレイヤー名変更要求
	/// </summary>
	/// <param name="nickname">プレイヤー名</param>
	/// <param name="ok">通信成功時のデリゲート</param>
	/// <param name="ng">通信失敗時のデリゲート</param>
	/// <returns>インスタンス</returns>
	public static RankingData NicknameRequest(string nickname, OkCB ok, NgCB ng)
	{
		
			return new RankingData(rankMode.rename, ok, ng, nickname);
		
	}

	/// <summary>
	/// ポイント加点要求
	/// </summary>
	/// <param name="add">加算ポイント</param>
	/// <param name="ok">通信成功時のデリゲート</param>
	/// <param name="ng">通信失敗時のデリゲート</param>
	public static RankingData PointRequest(uint add, OkCB ok, NgCB ng)
	{
		// The save condition is set to AddPointStart before the request. Only a successful
		// response in append mode sets AddPointEnd.
		GameSystem.Instance.ChangeServerSaveCondition(GameSystem.ServerSaveCondition.AddPointStart);
		return new RankingData(rankMode.append, ok, ng, add.ToString());
	}

	/// <summary>      
	/// ポイント加点要求でロック中かを知る
	/// </summary>
	/// <param name="ok">通信成功時のデリゲート</param>
	/// <param name="ng">通信失敗時のデリゲート</param>
	public static RankingData EnablePointRequest(OkCB ok, NgCB ng)
	{
		// Uses append mode with the value "enable" to ask whether adding is locked. The answer
		// ends up in IsEnableAddPoint, and its success also reports AddPointEnd.
		return new RankingData(rankMode.append, ok, ng, "enable");
	}

	/// <summary>
	/// 報酬受け取り要求
	/// </summary>
	/// <param name="ok">通信成功時のデリゲート</param>
	/// <param name="ng">通信失敗時のデリゲート</param>
	/// <returns>インスタンス</returns>
	public static RankingData ReceiveRequest(OkCB ok, NgCB ng)
	{
		// Sends receive=1. The parsed reward flags appear through IsReward and IsReceived.
		return new RankingData(rankMode.receive, ok, ng, "1");
	}

	#endregion

	#region fixed 441-8

	/// <summary>
	/// Always true, so both RollbackRequest and FixedPointRequest always send.
	/// </summary>
	private static bool isEnableRollback { get { return true; } }
	
	private static int retry4918rollback;

	private static void initRetryCount4918rollback()
	{
		retry4918rollback = 5;
	}

	private static List<RankingData> listRollbacks;
	
	public static void RollbackRequest()
	{
		if (isEnableRollback == true)
		{
			// The list and its retry budget are created only on the first call. Later calls add
			// requests that share the same budget.
			if (listRollbacks == null)
			{
				listRollbacks = new List<RankingData>();
				initRetryCount4918rollback();
			}
			begRollbackReq();
		}
	}

	private static void begRollbackReq()
	{
		// When no event is active, the constructor runs okRollbackCB before Add. That instance
		// then enters the list with no request and is removed by a later callback.
		listRollbacks.Add(new RankingData(rankMode.rollback, okRollbackCB, ngRollbackCB, "rollback" ) );
	}
	
	private static void okRollbackCB()
	{
		if (listRollbacks != null)
		{
			// finished nulls request before calling back. Every completed instance, failed or not,
			// therefore reads isFinished true and IsError false and is removed; only requests
			// still in flight stay.
			listRollbacks.RemoveAll(ok => ok.isFinished && (ok.IsError == false));
		}
		initRetryCount4918rollback();
	}

	private static void ngRollbackCB()
	{
		if (listRollbacks != null)
		{
			listRollbacks.RemoveAll(ok => ok.isFinished);	// ちゃんと終ることを期待して
		}
		// From a budget of 5, five failures in a row send five more requests and a sixth failure
		// stops. Any success in between restores the budget to 5.
		if (0 < retry4918rollback)
		{
			--retry4918rollback;
			begRollbackReq();
		}
	}

	private static int retry4918fixedPoint;

	private static void initRetryCount4918fixedPoint()
	{
		retry4918fixedPoint = 5;
	}

	private static List<RankingData> listFixedPoints;

	public static void FixedPointRequest()
	{
		if (isEnableRollback == true)
		{
			if (listFixedPoints == null)
			{
				listFixedPoints = new List<RankingData>();
				initRetryCount4918fixedPoint();
			}
			listFixedPoints.Add(new RankingData(rankMode.fixedPoint, okFixedPointCB, ngFixedPointCB, "fixedPoint"));
		}
	}

	static void okFixedPointCB()
	{
		if (listFixedPoints != null)
		{
			listFixedPoints.RemoveAll(ok => ok.isFinished && (ok.IsError == false));	// ちゃんと終ることを期待して
		}
		initRetryCount4918fixedPoint();
	}

	static void ngFixedPointCB()
	{
		if (listFixedPoints != null)
		{
			listFixedPoints.RemoveAll(ok => ok.isFinished);	// ちゃんと終ることを期待して
		}
		if (0 < retry4918fixedPoint)
		{
			--retry4918fixedPoint;
			// The retry goes back through the public entry, so it is added to the same list and
			// uses the same budget.
			FixedPointRequest();
		}
	}

	#endregion

	#region public methods

	/// <summary>
	/// リクエストに必要なイベントIDを取得
	/// </summary>
	/// <returns>イベントID</returns>
	private uint scanEventId()
	{
		List<MasterLimitedEvent> list = Master.LimitedEvent;
		if (list != null && 0 < list.Count)
		{
			// The first event with an active date is chosen. An event id of 0 is treated the same
			// as having no event.
			MasterLimitedEvent a = list.Find(e => e.IsActiveDate);
			if (a != null && a.EventId != 0)
			{
				return a.EventId;
			}
		}
		return 0;
	}


	/// <summary>
	/// 終了処理
	/// </summary>
	/// <param name="result">通信成功：true、失敗：false</param>
	private void finished(bool result)
	{
		// Clearing request first makes IsError false and isFinished true while the callbacks run.
		request = null;
		if (result == true)
		{
			if(successCB != null){
				successCB();
			}
		}
		else
		{
			// Only the two lists are cleared on failure. myRank, isReward and isEnableAdd keep the
			// values from an earlier success.
			rankInfoTop = null;
			rankInfoMe = null;
			if(errorCB != null){
				errorCB();
			}
		}
	}

	/// <summary>
	/// 通信時の失敗ルーチン
	/// </summary>
	private void errorRanking(HttpRequest req)
	{
		finished(false);
	}

	/// <summary>
	/// 通信時の成功ルーチン
	/// </summary>
	private void successRanking(HttpRequest req)
	{
		bool result = false;

		if (req.Response != null)
		{
			// An empty response leaves result false, so the error callback runs.
			if (req.Response.Count == 0)
			{
				// 空で帰ることはないはずだよ。 嫌いだよ
			}
			else
			{
				string rcv = "receive";
				isReward = false;
				if (req.Response.ContainsKey(rcv))
				{
					string strRcv = (string)req.Response[rcv];
					// Any value other than "enable", or a missing key, leaves rewards off for this
					// response.
					if (strRcv.Equals("enable"))
					{
						isReward = true;
					}
				}

				string addKey = "enableAdd";
				isEnableAdd = true;
				if (req.Response.ContainsKey(addKey))
				{
					string strAdd = (string)req.Response[addKey];
					// Adding stays allowed unless the server sends exactly "disable".
					if (strAdd.Equals("disable"))
					{
						isEnableAdd = false;
					}
				}
				foreach (KeyValuePair<string, object> wariate in req.Response)
				{
					if (wariate.Key.Equals("top30"))
					{
						rankInfoTop = new List<RankingInfo>();
						// Each value is a dictionary of row dictionaries. Rows whose rank parses
						// to 0, including a missing rank, are dropped.
						foreach (KeyValuePair<string, object> native in (Dictionary<string, object>)wariate.Value)
						{
							RankingInfo rank = new RankingInfo((Dictionary<string, object>)native.Value, isReward);
							if (rank.Rank > 0)
							{
								rankInfoTop.Add(rank);
							}
						}
					}
					else if (wariate.Key.Equals("myRank"))
					{
						rankInfoMe = new List<RankingInfo>();
						foreach (KeyValuePair<string, object> native in (Dictionary<string, object>)wariate.Value)
						{
							RankingInfo rank = new RankingInfo((Dictionary<string, object>)native.Value, isReward);
							if (rank.Rank > 0)
							{
								rankInfoMe.Add(rank);
								if (rank.IsPlayer)
								{
									// A copy is kept so ChangePoint below does not alter the entry
									// in rankInfoMe.
									myRank = new RankingInfo(rank);
								}
							}
						}
						if (2 <= rankInfoMe.Count)
						{
							// Sorts ascending by rank. The uint difference wraps and the cast
							// brings it back, so 3 - 5 becomes -2 in the default unchecked
							// context.
							rankInfoMe.Sort((x, y) => (int)(x.Rank - y.Rank));
						}
					}
				}
				if (req.Response.ContainsKey("myPoint"))
				{
					string pt = (string)req.Response["myPoint"];
					if (string.IsNullOrEmpty(pt) == false)
					{
						uint nowPt = uint.Parse(pt);
						if (myRank != null)
						{
							myRank.ChangePoint(nowPt);
						}
						else
						{
							// If the player was not in myRank, a point-only entry is made with
							// rank 0 and no name.
							myRank = new RankingInfo(nowPt);
						}
					}
				}
				result = true;
				if (curMode == rankMode.append)
				{
					GameSystem.Instance.ChangeServerSaveCondition(GameSystem.ServerSaveCondition.AddPointEnd);
				}
			}
		}

		finished(result);
	}

	/// <summary>
	/// クラスをすべて初期化する
	/// </summary>
	public void Clean()
	{
		// Resets the mode, callbacks, request and lists but keeps myRank and both flags.
		curMode = rankMode.view;
		successCB = null;
		errorCB = null;
		request = null;
		rankInfoTop = null;
		rankInfoMe = null;
	}

	/// <summary>
	/// 指定受信データのランキング人数取得
	/// </summary>
	/// <param name="page2">受信データ [ false:top100 / true:me50 ( Default: top100 )]</param>
	/// <returns>ランキング人数</returns>
	public int GetCountTop10( bool page2 = false )
	{
		// page2 picks the list around the player; otherwise the top list is used. A list never
		// received counts as 0.
		List<RankingInfo> rank = ( page2 ? rankInfoMe : rankInfoTop);
		return (rank != null) ? rank.Count : 0;
	}

	/// <summary>
	/// 報酬フラグ
	/// </summary>
	/// <returns>true:報酬あり false:報酬なし</returns>
	public bool IsReward()
	{
		return isReward;
	}

	/// <summary>
	/// 報酬受け取り済みフラグ
	/// </summary>
	/// <returns>true:受け取り済み false:受け取っていない</returns>
	public bool IsReceived()
	{
		return (myRank != null) ? myRank.IsReward : false;
	}

	/// <summary>
	/// ポイント加算可能フラグ
	/// </summary>
	/// <returns>true:可能 false:不可能</returns>
	public bool IsEnableAddPoint()
	{
		return isEnableAdd;
	}

	/// <summary>
	/// ニックネームの取得
	/// </summary>
	/// <param name="index">(0: 自分情報 | (1～20 or 1～50) 自分を中心に測ったランキング情報)</param>
	/// <param name="page2">受信データ [ false:top100 / true:me50 ( Default: top100 )]</param>
	/// <returns>ニックネーム</returns>
	public string GetNickname(int index, bool page2 = false)
	{
		// Index 0 reads the player's own entry. Other indexes are 1-based, so index 1 reads list
		// position 0.
		if (index == 0)
		{
			if (myRank != null)
			{
				return myRank.Name;
			}
		}
		else
		{
			int no = index - 1;
			List<RankingInfo> rank = (page2 ? rankInfoMe : rankInfoTop);
			// Positions outside the list return null.
			if (0 <= no && no < rank.Count)
			{
				return rank[no].Name;
			}
		}
		return null;
	}

	/// <summary>
	/// ランキング順位を取得
	/// </summary>
	/// <param name="index">(0: 自分情報 | (1～20 or 1～50) 自分を中心に測ったランキング情報)</param>
	/// <param name="page2">受信データ [ false:top100 / true:me50 ( Default: top100 )]</param>
	/// <returns>ランキング順位</returns>
	public uint GetRank(int index, bool page2 = false)
	{
		if (index == 0)
		{
			if (myRank != null)
			{
				return myRank.Rank;
			}
		}
		else
		{
			int no = index - 1;
			List<RankingInfo> rank = (page2 ? rankInfoMe : rankInfoTop);
			if (0 <= no && no < rank.Count)
			{
				// Missing entries give rank 0, the same value dropped rows had.
				return rank[no].Rank;
			}
		}
		return 0;
	}

	/// <summary>
	/// ポイントを取得
	/// </summary>
	/// <param name="index">(0: 自分情報 | (1～20 or 1～50) 自分を中心に測ったランキング情報)</param>
	/// <param name="page2">受信データ [ false:top100 / true:me50 ( Default: top100 )]</param>
	/// <returns>ポイント</returns>
	public uint GetPoint(int index, bool page2 = false)
	{
		if (index == 0)
		{
			if (myRank != null)
			{
				return myRank.Point;
			}
		}
		else
		{
			int no = index - 1;
			List<RankingInfo> rank = (page2 ? rankInfoMe : rankInfoTop);
			if (0 <= no && no < rank.Count)
			{
				// The player's point may come from myPoint rather than from the row itself.
				return rank[no].Point;
			}
		}
		return 0;
	}

	/// <summary>
	/// プレイヤー判定
	/// </summary>
	/// <param name="index">(0: 自分情報 | (1～20 or 1～50) 自分を中心に測ったランキング情報)</param>
	/// <param name="page2">受信データ [ false:top100 / true:me50 ( Default: top100 )]</param>
	/// <returns>true:プレイヤー、false:それ以外</returns>
	public bool IsPlayer(int index, bool page2 = false)
	{
		if (index == 0)
		{
			if (myRank != null)
			{
				return myRank.IsPlayer;
			}
		}
		else
		{
			int no = index - 1;
			List<RankingInfo> rank = (page2 ? rankInfoMe : rankInfoTop);
			if (0 <= no && no < rank.Count)
			{
				// Compares the row's user id with the static playerId.
				return rank[no].IsPlayer;
			}
		}
		return false;
	}

	#endregion

}
