/*
 * Defines an abstract base for one server request, which sends a post to BaseUrl plus the file a
 * subclass names. The constructor adds the app version to the post parameters and queues the
 * request with the HttpManager, and ChangeConditionWait moves it to Wait once it is sent. Parse
 * decodes the finished WWW reply and reads its info block to set the result code, server version,
 * server time, maintenance, pending and cache state. It then passes the result block to
 * HttpNotify, which either calls error() or success(), both firing the caller's delegates. The
 * error path can also switch to the maintenance or version-up scene. Static members choose the
 * host used for requests and for asset bundles.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using MiniJSON;

public abstract class HttpRequest
{

	/// <summary>
	/// Both delegates receive the request itself, so handlers read Response, ResultCode and
	/// ErrorMessage from it.
	/// </summary>
	public delegate void	SuccessDelegate( HttpRequest request );
	public delegate void	ErrorDelegate( HttpRequest request );


#region result code
	
    /// <summary>
    /// IsError compares ResultCode only against ErrorNone once the request is finished; these Err
    /// codes and any other result string from the server all count as errors.
    /// </summary>
    public static readonly string	ErrorNone = "Done.";		// request end.
    public static readonly string	ErrorNetwork = "Err:999";	// httpの通信でエラー
	public static readonly string	ErrorNoSysInfo = "Err:998";	// SYSINFO がない
	public static readonly string	ErrorNotJson = "Err:997";	// JSON 以外が戻って来た
	public static readonly string	ErrorMaintenance = "Err:996";	// メンテナンス用のファイルがあった
#endregion

#region base msg
	
	private static readonly string	key_header_info						= "info";
	private static readonly string	key_header_result					= "result";
    /// <summary>
    /// Keys read from the info block of a reply; key_server_sys_ver is also the post parameter name
    /// under which the constructor sends the app version.
    /// </summary>
    private static readonly string	key_server_sys_ver					= "$_sys_ver_$";
    private static readonly string	key_server_sys_time					= "$_sys_time_$";
    private static readonly string	key_server_result					= "$_sys_result_$";
	private static readonly string	key_server_service					= "$_sys_service_$";
	private static readonly string	key_server_cache					= "$_sys_cache_$";
	private static readonly string	key_server_sys_refresh_mark			= "$_sys_refresh_$";
	private static readonly string	key_server_sys_ad_left				= "$_sys_ad_left_$";

	/// <summary>
	/// サーバーのバージョンを確認するために比較する文字列
	/// </summary>
	private static readonly string[] ok_server_ver = new string[]
    {
        "1808131629",
        "1808131603", 
        "1808091637",
        "1808091559",
    };

	/// <summary>
	/// Parse strips this prefix from a decrypted body before decoding it, and HttpNotify looks for
	/// it after an org[utf8]= marker in error text.
	/// </summary>
	private static readonly string	key_head_json						= "response[JSON]=";
	private static readonly string	notReachableMsg						= "NotReachable";

	public const string LanguageValue = "jp";

#endregion


#region 公開プロパティ
    private ReqCondition	condition;

	public ReqCondition Condition								{ get { return condition; } }

	private Dictionary<string,string>	postParam = null;
	public Dictionary<string,string> Param				 		{ get { return postParam; } }


	private string	errorMessage = null;
	public string ErrorMessage									{ get { return errorMessage; } }

	private string	warningComment	= null;
	public string WarningComment									{ get { return warningComment; } }

	private string	resultCode = null;
	public string ResultCode									{ get { return resultCode; } }

	private string	serverVersion = null;
	public string ServerVersion									{ get { return serverVersion; } }

	private string serviceMode = null;

	/// <summary>
	/// 受信が終了した後のレスポンスを返却
	/// </summary>
	/// <value>The response.</value>
	private Dictionary<string,object>	response;
	public Dictionary<string,object> Response					{ get { return response; } }

	protected SuccessDelegate	successDelegate;
	protected ErrorDelegate		errorDelegate;

	bool isMaintenance = false;
	/// <summary>
	/// True after a reply reported maintenance or led to the maintenance or version-up scene, or
	/// while GameSystem disables communication for maintenance; setErrorMsg does nothing while this
	/// holds.
	/// </summary>
	public bool IsMaintenance									{ get { return isMaintenance || GameSystem.IsDisableCommunicationByMaintenance; } }
	
	/// <summary>
	/// 無事受信が終了したら、エラー状態を確認する
	/// </summary>
	/// <value><c>true</c> if this instance is error; otherwise, <c>false</c>.</value>
	public bool IsError
	{
		get
		{
			// A request that is still Idle or Wait reports no error, so callers need IsFinished to
			// tell pending from success.
			if( this.IsFinished )
			{	// 終了してきっちり通信できてたら
				if( resultCode != null && resultCode.Equals(ErrorNone) )
				{	// エラー無しのコード
					return false;
				}
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 通信が終了したら true
	/// </summary>
	/// <value><c>true</c> if this instance is finished; otherwise, <c>false</c>.</value>
	public bool IsFinished
	{
		get
		{
			switch( condition )
			{
			case ReqCondition.Done:			// 終了したら(成功)
			case ReqCondition.Error:		// 終了したら(エラー)
				return true;
			}
			return false;
		}
	}
#endregion


#region 共有メソッド、プロパティ

	/// <summary>
	/// 送信ファイルのパス
	/// </summary>
	public virtual string File											{ get { return null; } }

	/// <summary>
	/// 送信先の url
	/// </summary>
	/// <value>The URL.</value>
	public string Url													{ get { return BaseUrl + File; } }

	/// <summary>
	/// リクエストを出したので、wait で待ち状態に移行する
	/// </summary>
	public void ChangeConditionWait()
	{
		condition = ReqCondition.Wait;
	}

	/// <summary>
	/// 再試行が必要となった場合の例外リターン
	/// </summary>
	/// <value><c>true</c> if this instance is abort condition; otherwise, <c>false</c>.</value>
	public bool IsAbortCondition
	{
		get
		{
			// Only a network error whose message is exactly NotReachable qualifies; Parse sets
			// exactly this pair for a null WWW, while a WWW carrying its own error text does not.
			if( !string.IsNullOrEmpty(resultCode) && resultCode.Equals(ErrorNetwork)
				&& !string.IsNullOrEmpty(errorMessage) && errorMessage.Equals(notReachableMsg) )
			{	// 通信エラーで NotReachable だった場合はリトライした方がいい
				return true;
			}
			return false;
		}
	}

	/// <summary>
	/// 戻ってきた文字列を解析する
	/// </summary>
	/// <param name="www"><c>UnityEngine.WWW</c>の結果</param>
	public void Parse(WWW www)
	{
		if( www == null )
		{	// ネットワークエラー
			resultCode = ErrorNetwork;
			errorMessage = notReachableMsg;
			condition = ReqCondition.Error;
			error();
			return;
		}
		// kpi.php replies are not read at all: the request is marked Done, and neither HttpNotify
		// nor a delegate runs.
		if( File.Equals("kpi.php") )
		{	// kpi.php は定型 JSON で、完了返事は結果の json 文字列だけが戻って来る
			resultCode = ErrorNone;
			errorMessage = null;
			condition = ReqCondition.Done;
			return;
		}
		// Starts empty, so HttpNotify gets a non-null dictionary when nothing was parsed; it
		// becomes null when a result entry exists but is not an object.
		var resultObj = new Dictionary<string,object>();
		if( www.error == null )
		{
			Dictionary<string,object> o;
			// A body starting with '.' is treated as encrypted, and only the first line after the
			// dot is decrypted. Any other body, including an empty one, is kept as errorMessage
			// and ends in ErrorNotJson.
			if(!string.IsNullOrEmpty(www.text) && www.text[0].CompareTo('.') == 0){
				string str = www.text.Substring(1);
				string[] line = str.Split('\n');
				if(line!=null && line.Length > 0){
					str = line[0];
				}
				line = null;
				string text = Cipher.DecryptRJ256(str);
				str = null;
				// The length must be strictly greater than the prefix length, so a body that is
				// exactly the prefix is passed on whole.
				if(text.Length>key_head_json.Length){
					string cmp = text.Substring(0,key_head_json.Length);
					if(cmp == key_head_json){
						text = text.Substring(key_head_json.Length);	// 強引づけで消しちゃうよぉ
					}
				}
				o = Json.Deserialize( text ) as Dictionary<string,object>;
				text = null;
			}else{
				o = null;
				errorMessage = www.text;
			}
			if( o != null )
			{	// JSON だった時の処理
				// The result entry becomes the response handed to HttpNotify; when it is a plain
				// string instead of an object, that string becomes the error message.
				if( o.ContainsKey(key_header_result) )
				{
					resultObj = o[key_header_result] as Dictionary<string,object>;
					if( resultObj == null )
					{
						errorMessage = (string)o[key_header_result];
					}
				}

				if( o.ContainsKey(key_header_info) )
				{
					Dictionary<string,object> o_info = o[key_header_info] as Dictionary<string,object>;
					// Version, time and result are read without a ContainsKey check, so each must
					// be present; sys_time must be an integer string because it is parsed for
					// UpdateServerDate below.
					serverVersion = (string)o_info[ key_server_sys_ver];
					string timeStr = (string)o_info[key_server_sys_time];
					resultCode = (string)o_info[key_server_result];

					if( o_info.ContainsKey(key_server_sys_refresh_mark) )
					{
						var nowMaintenanceCheckCode = (string)o_info[key_server_sys_refresh_mark];
						if( !string.IsNullOrEmpty(nowMaintenanceCheckCode) )
						{
							GameSystem.UpdateServerMaintenanceCheckCode( nowMaintenanceCheckCode );
						}
					}

					if( o_info.ContainsKey(key_server_sys_ad_left) )
					{
						// The remaining ad count arrives as a decimal string and is parsed before
						// it goes to AdManager.
						var left = int.Parse((string)o_info[key_server_sys_ad_left]);
						AdManager.UpdateAdsInfo( left );
					}


					// リクエストを受けた時に、アセットバンドルへの通信が、キャッシュを参照するかどうかを調整する
					if( o_info.ContainsKey(key_server_cache) )
					{
						var flag = (string)o_info[key_server_cache];
						if( flag.Equals("enable") )
						{
							EnableCacheServerForAssetBundle();
						}else if( flag.Equals("disable") )
						{
							DisableCacheServerForAssetBundle();
						}
					}
					// Checked in order: Release clears pending, Pending sets it, a value found
					// inside the app version string sets it, Maintenance sets isMaintenance and
					// leaves IsPending untouched, and anything else clears pending. An empty value
					// changes nothing.
					if( o_info.ContainsKey(key_server_service) )
					{
						serviceMode = (string)o_info[key_server_service];
						if( !string.IsNullOrEmpty(serviceMode) )
						{
							if( serviceMode.Equals(ServiceType.Release.ToString()) )
							{	// リリース
								WorldData.IsPending = false;
							}else if( serviceMode.Equals(ServiceType.Pending.ToString()) )
							{	// 再開中
								WorldData.IsPending = true;
							}else if( WorldData.AppVersion.Contains(serviceMode) )
							{	// お試し公開期間中
								WorldData.IsPending = true;
							}else if( serviceMode.Equals(ServiceType.Maintenance.ToString()) )
							{	// メンテナンス
								isMaintenance = true;
							}else
							{	// それ以外
								WorldData.IsPending = false;
							}
						}
					}

					// サーバー日時を設定
					GameSystem.Instance.UpdateServerDate( int.Parse(timeStr.ToString()) );
				}else{
					// Without an info block the version is a placeholder that matches no accepted
					// version, and ErrorNoSysInfo makes the request an error.
					serverVersion = "0.0.0";
					resultCode = ErrorNoSysInfo;
				}
			}else{	// JSON でない文字列が戻って来た
				resultCode = ErrorNotJson;
			}
		}else{	// www.error によりエラー
			resultCode = ErrorNetwork;
			errorMessage = www.error;
		}

		// Set before HttpNotify so its IsError check sees the final state; for example, a JSON
		// reply whose info result is "Done." becomes Done, and every other outcome becomes Error.
		condition = IsError ? ReqCondition.Error : ReqCondition.Done;

		HttpNotify( resultObj );
	}

	/// <summary>
	/// サーバーから戻ってきたバージョンが、規定のバージョンと一致するかを返すよぉ
	/// メンテナンスチェック用と理解してる
	/// </summary>
	/// <returns><c>true</c> if this instance is enable server version; otherwise, <c>false</c>.</returns>
	private bool checkServerVersion()
	{
		// Exact string match against the fixed list; an empty or unlisted version returns false,
		// and HttpNotify then loads the version-up scene.
		if( !string.IsNullOrEmpty( ServerVersion ) )
		{
			foreach( var ok_version in ok_server_ver )
			{
				if( ServerVersion.Equals(ok_version) )
				{
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// チートが実行中かどうか
	/// </summary>
	private bool updateCheater( Dictionary<string,object> res ){
		// Returns true to let the caller continue. A cheater_flag of "0" returns true at once
		// without looking at the global flag. Any other value sets GameSystem.IsCheater, and while
		// that flag is set a maintenance record ending one hour after the current game time is
		// saved, the maintenance scene is loaded, error() runs, and false stops the caller.
		if ( res.ContainsKey("cheater_flag") ) {
			var isCheat = (string)res["cheater_flag"];
			if( isCheat.Equals("0") )
			{
				return true;
			}
			GameSystem.IsCheater = true;
		}
		if( GameSystem.IsCheater ){
			Dictionary<string, object> maintenance = new Dictionary<string, object>();
			DateTime now = GameSystem.Instance.GetNowDateTime;
			now = now.AddHours (1.0);
			maintenance ["end_maintenance"] = GameSystem.Date2String (now);
			GameSystem.Instance.FileManager.WriteCryptoObj ("maintenance", maintenance);
			GameSystem.GoMaintenanceScene ();
			resultCode = ErrorMaintenance;
			isMaintenance = true;
			error();
			return false;
		}
		return true;
	}

	/// <summary>
	/// Takes the error path when IsError holds, when the response is null, or when any error
	/// message exists, even if the result code is Done.
	/// </summary>
	public virtual void HttpNotify( Dictionary<string,object> response )
	{
		this.response = response;

		// エラー時の共通処理
		if (IsError || response == null || ErrorMessage != null) {
			// オレオレエラー
			string message = ErrorMessage;
			if ( message != null ) {
				string [] array = message.Split ('\n');
				// When the first line of the error text is "no data", a later line may carry the
				// original JSON after org[utf8]= and the JSON prefix. Only the first such line is
				// used: its user id and crypt key are stored unless the id is "0", and the cheater
				// flag is checked.
				if ( array.Length >= 2 && array [0] == "no data") {
					string head = "org[utf8]=" + key_head_json;
					foreach (string one in array) {
						if (head.Length < one.Length && one.Substring (0, head.Length).Equals (head)) {
							string data = one.Substring (head.Length);
							Dictionary<string,object> dic = Json.Deserialize(data) as Dictionary<string,object>;
							if ( dic != null && dic.ContainsKey (key_header_result) ) {
								var value = (Dictionary<string,object>)dic [key_header_result];
								if (value.ContainsKey ("user_id") && value.ContainsKey ("crypt_key")) {
									string user_number = (string)value ["user_id"];
									if (user_number != "0") {
										string crypt_key = (string)value ["crypt_key"];
										GameSystem.Instance.HttpManager.UpdateUserInfoPair (user_number, crypt_key);
									}
								}
								if(!updateCheater(value)){
									return;
								}
							}
							break;
						}
					}
					// ここに来るリクエストは、リカバリ関係なので、セーブデータを削除する
					if (File.Equals ("recov2.php")) {
						GameSystem.Instance.FileManager.DeleteLocalSaveData (delInstance: true);
					}
				}
				// Maintenance text has the form NAME=end[,url] with MAINTENANCE somewhere in NAME;
				// for example "MAINTENANCE=E,U\n" stores end_maintenance E and url_maintenance U.
				// This path returns without calling error().
				string[] msg = ErrorMessage.Split ('=');
				if ( msg.Length >= 2 && msg[0].IndexOf("MAINTENANCE") >= 0) {
					var res = new Dictionary<string,object> ();
					var tmpMsgs = msg [1].Split (',');
					res ["end_maintenance"] = tmpMsgs [0];
					if(tmpMsgs.Length >= 2)
						res ["url_maintenance"] = tmpMsgs [1].Replace ("\n", string.Empty);
					isMaintenance = true;
					GameSystem.Instance.FileManager.WriteCryptoObj ("maintenance", res);
					GameSystem.GoMaintenanceScene ();
					return;
				}
			}
			// エラー処理を行って
			error ();
		} else {
			// A user id of "0" counts as absent, so no key pair is stored.
			string userId = null;
			if (Response.ContainsKey ("user_id")) {
				userId = (string)Response ["user_id"];
				if (userId == "0") {
					userId = null;
				}
			}
			bool isCryptKeyUpdate = false;
			// A received key pair is stored, and both entries are removed from Response, so later
			// Count checks see only what is left.
			if (!string.IsNullOrEmpty (userId) && Response.ContainsKey ("crypt_key")) {
				GameSystem.Instance.HttpManager.UpdateUserInfoPair (userId, (string)Response ["crypt_key"]);
				Response.Remove ("user_id");
				Response.Remove ("crypt_key");
				isCryptKeyUpdate = true;
			}

			//メンテナンスタグがあったらメンテナンスへ移行
			if (Response.ContainsKey ("end_maintenance")) {
				GameSystem.Instance.FileManager.WriteCryptoObj ("maintenance", Response);
				GameSystem.GoMaintenanceScene ();
				resultCode = ErrorMaintenance;
				isMaintenance = true;
				error ();
				return;
			}

			// サーバーのバージョンが中途半端な状態だったら、ここで終了する
			if( !checkServerVersion() ){
				GameSystem.GoVersionUpScene ();
				resultCode = ErrorMaintenance;
				isMaintenance = true;
				error ();
				return;
			}

			if( !updateCheater(Response) ){
				return;
			}


			// 各 Request のレスポンス時処理
			if (isCryptKeyUpdate) {
				if ( Response.ContainsKey("skip_count") ) {
					var count = int.Parse((string)Response ["skip_count"]);
					if ( Response.ContainsKey("skip_date") ) {
						var date = (string)Response ["skip_date"];
						WorldData.UpdateSkipEnviron (date, count);
					}else{
						// With no skip_date, a count at or above the account limit uses a fixed
						// past date, while a lower count passes null.
						if( AccountData.LimitSkipCount <= count ){
							WorldData.UpdateSkipEnviron ("2001-01-01 00:00:00", count);
						}else{
							WorldData.UpdateSkipEnviron (null, count);
						}
					}
				}
				PremiumData.UpdatePremium (Response);

				// トークン以外何も受け取っていない場合
				bool isTokenOnly = Response.Count == 1 && Response.ContainsKey ("comment");
				if (isTokenOnly == true) {
					warningComment = (string)Response ["comment"];
					error ();
					return;
				}
			}
			success ();
		}
	}

	protected virtual void success()
	{
		if( successDelegate != null )
		{
			successDelegate(this);
		}
	}
	protected virtual void error()
	{
		// Records the file of the latest failed request in a static field shared by all requests.
		DebugErrorFile = this.File;

		if( errorDelegate != null )
		{
			errorDelegate(this);
		}
		// Sets the global failure code only when none is set yet and the time is not trusted, and
		// clears the failure message.
		if( GameSystem.Instance.IsHttpFailed == 0 && !GameSystem.Instance.IsTrustTime ) {
			GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.NoTrustTime;
			GameSystem.Instance.MsgAssetBundleFailed = null;
		}
	}

	/// <summary>
	/// 送信パラメータに、Unique 引数を追加するよぉ
	/// </summary>
	/// <param name="dic">Dic.</param>
	protected static Dictionary<string,string> addUniqArg(Dictionary<string,string> dic )
	{
		// The key is added only when the UUID plugin returns a non-empty value; the same
		// dictionary is changed in place and returned.
		var uniqueKey = UuidPlugin.GetUUID();
		if( !string.IsNullOrEmpty(uniqueKey) )
		{
			dic ["user_uniq"] = uniqueKey;
		}
		return dic;
	}
#endregion

#region 各種メッセージ表示時の、クッソ独自実装処理群

	protected void setErrorMsg()
	{
		if( IsMaintenance )
		{	// メンテナンス中は処理しない
			return;
		}
		// Picks the most specific text in order: error message, warning comment, result code (a
		// Done code gives a done marker with the file name), otherwise an unknown marker.
		var msg = "err";
		if( !string.IsNullOrEmpty(ErrorMessage) )
		{
			msg = ErrorMessage;
		}else if( !string.IsNullOrEmpty(WarningComment) ){
			msg = WarningComment;
		}else if( !string.IsNullOrEmpty(resultCode) )
		{
			if( resultCode.Equals( ErrorNone ) )
			{	// 終了ff
				msg = "(done:" + File + ")";
			}else
			{	// エラー
				msg = resultCode;
			}
		}else{
            msg = "(unknown:" + File + ")";
        }
		Debug.LogError ( "@2015/05/15 " + File + " " + resultCode );
		GameSystem.Instance.MsgAssetBundleFailed = msg;
	}
#endregion


	// ------------------------------------------------------------
	// ------------------------------------------------------------
	// ------------------------------------------------------------
	// ------------------------------------------------------------
#region 静的なメソッド&& プロパティ


	public enum Environments{
		CloudPublic,
	}
	private static readonly string[] listURL = new string[ 1 ]{
        "https://app.game-host.example/sns04/",
	};

	public static Environments	EnvironmentsURL				{get{ return Environments.CloudPublic; }}
	/// <summary>
	/// serverUrl wins when set; otherwise listURL is indexed by the environment, which is 0 for its
	/// only value, CloudPublic.
	/// </summary>
	public static string		BaseUrl						{get{ return serverUrl ?? listURL[(int)EnvironmentsURL]; }}

	/// <summary>設定 GAME_SERVER_URL（あれば、上の固定のホストに代えてこちらを使う）</summary>
	private static string serverUrl {
		// A non-empty GAME_SERVER_URL environment variable replaces the fixed hosts both here and
		// for asset bundles.
		get {
			var url = System.Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			return string.IsNullOrEmpty(url) ? null : url;
		}
	}

	/// <summary>
	/// アセットバンドルのアクセス先を、お好みで変えられるよぉ
	/// </summary>
	/// <value>The asset bundle URL.</value>
	public static string AssetBundleUrl{
		get{
			// Without serverUrl, cacheFlag indexes assetBundleURL; the AssetBundle/Unity5.6/ path
			// is appended in either case.
			var url = serverUrl ?? assetBundleURL[(int)cacheFlag];
			url += "AssetBundle/";
			url += "Unity5.6/";
			return url;
		}

	}
	enum resCacheFlag {
		cacheEnable,
		cacheDisable,
	}

	readonly static string[] assetBundleURL = new string[2]{
		"https://res.game-host.example/sns04/",
		"https://cdn.game-host.example/sns04/",
	};
	static resCacheFlag cacheFlag = resCacheFlag.cacheEnable;

	public static void DisableCacheServerForAssetBundle()
	{
		cacheFlag = resCacheFlag.cacheEnable;
	}
	public static void EnableCacheServerForAssetBundle()
	{
		cacheFlag = resCacheFlag.cacheEnable;
	}


	/// <summary>
	/// サーバーのサービスモード
	/// </summary>
	public enum ServiceType
	{
		Maintenance,	// メンテナンス
		Pending,		// サービス再開時の猶予期間
		Release,		// 一般のリリース
	}

	public static string DebugErrorFile = null;

#endregion

	[System.Serializable]
	public enum ReqCondition
	{
		Idle,		// 何もしていない
		Wait,		// リクエストを出して、受け取り待ち
		Done,		// 正常に処理完了した
		Error,		// エラーが発生した
	}

	/// <summary>
	/// Creating an instance queues it with the HttpManager at once. A null param becomes a new
	/// dictionary, and a dictionary passed in is changed in place by adding the app version.
	/// </summary>
	public HttpRequest( Dictionary<string,string> param = null, SuccessDelegate successDelegate = null, ErrorDelegate errorDelegate = null)
	{
		this.condition = ReqCondition.Idle;
		this.successDelegate = successDelegate;
		this.errorDelegate = errorDelegate;
		this.response = null;
		this.warningComment = null;

		if( param == null )
		{
			param = new Dictionary<string,string>();
		}
		param [key_server_sys_ver] = WorldData.AppVersion;
		postParam = param;

		errorMessage = null;

		GameSystem.Instance.HttpManager.AddHttpQueue(this);
	}
}
