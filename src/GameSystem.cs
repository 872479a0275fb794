/*
 * A persistent singleton that owns the managers and per-device settings, runs the fade and
 * scene-change state, keeps a server-based clock, and drives world saving. Awake creates the
 * managers once and hooks scene loading. Update advances the fade and, while a world is live,
 * ticks it. LoadScene fades to black and loads; then onSceneLoaded initializes the new controller
 * and fades back in, with isSceneChangeNow and isJumpGuard bracketing the change. Saving is a
 * coroutine that runs one step per frame and records upload progress in PlayerPrefs through
 * ServerSaveCondition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

using Json = MiniJSON.Json;

/// <summary>
/// ゲーム全体を管理するシングルトン（シーンをまたいで残る）
/// 通信・アセットバンドル・ファイル・音・スケジュールの各マネージャーを持ち、
/// サーバー時刻、フェード、シーンの読み込み、セーブの手順、毎フレームの世界の処理を受け持つ。
/// </summary>
public class GameSystem : MonoBehaviour
{
	#region 型
	public delegate void Callback();

	public enum HttpErrorCode
	{
		None = 0,
		DictSaveFailed,
		IlligalGem,
		IlligalMigrant,
		IlligalPvP,
		ItemSaveFailed,
		NoTrustTime,
		PremiumFailed,
		SkipSaveFailed,
		WorldSaveFailed,
	}

	public enum URLType
	{
		AppDownload,
		Contact,
		ItemDetails,
		ProductionStaff,
		Regal,
		TermsOfService,
		WhatsNew,
	}

	public enum FadeColor
	{
		FadeBlack,
		FadeWhite,
	}

	/// <summary>途中で終わったサーバーへの送信を、次にエリアに入ったときにやり直すための状態</summary>
	public enum ServerSaveCondition
	{
		None,
		LocalSaving,
		ServerSaving,
		AddPointStart,
		AddPointEnd,
	}

	/// <summary>端末ごとの設定（PlayerPrefs に保存）</summary>
	public class LocalSaveData
	{
		public enum AnimationMode
		{
			Normal,
			High,
			Skip,
		}

		public enum NameType
		{
			JapFullName,	// 家名 名前
			OldFullName,	// 名前 家名
			FamilyName,		// 家名だけ
		}

		public float VolumeBGM = 1f;
		public float VolumeSE = 1f;
		public NamePlateCell.ShowCategory NamePlateCategory = NamePlateCell.ShowCategory.All;
		public AnimationMode BattleAnimationMode = AnimationMode.Normal;
		public AnimationMode ExploreAnimationMode = AnimationMode.Normal;
		/// <summary>
		/// Chosen from the current language when the object is built.
		/// </summary>
		public NameType NamePlate = LanguageSettings.IsJapanese ? NameType.JapFullName : NameType.OldFullName;
		public bool IsNeedCacheClear = false;
		public bool WarpFlag = false;

		private const string keyHead = "local_";

		/// <summary>
		/// Each field is read from keyHead plus its name, falling back to the field's initializer
		/// when the key is absent. Enums are stored as ints, so reordering an enum changes what
		/// saved numbers mean.
		/// </summary>
		public static LocalSaveData Load()
		{
			var data = new LocalSaveData();
			data.VolumeBGM = PlayerPrefs.GetFloat(keyHead + "VolumeBGM", data.VolumeBGM);
			data.VolumeSE = PlayerPrefs.GetFloat(keyHead + "VolumeSE", data.VolumeSE);
			data.NamePlateCategory = (NamePlateCell.ShowCategory)PlayerPrefs.GetInt(keyHead + "NamePlateCategory", (int)data.NamePlateCategory);
			data.BattleAnimationMode = (AnimationMode)PlayerPrefs.GetInt(keyHead + "BattleAnimationMode", (int)data.BattleAnimationMode);
			data.ExploreAnimationMode = (AnimationMode)PlayerPrefs.GetInt(keyHead + "ExploreAnimationMode", (int)data.ExploreAnimationMode);
			data.NamePlate = (NameType)PlayerPrefs.GetInt(keyHead + "NamePlate", (int)data.NamePlate);
			data.IsNeedCacheClear = PlayerPrefs.GetInt(keyHead + "IsNeedCacheClear", 0) != 0;
			data.WarpFlag = PlayerPrefs.GetInt(keyHead + "WarpFlag", 0) != 0;
			return data;
		}

		public void Save()
		{
			PlayerPrefs.SetFloat(keyHead + "VolumeBGM", VolumeBGM);
			PlayerPrefs.SetFloat(keyHead + "VolumeSE", VolumeSE);
			PlayerPrefs.SetInt(keyHead + "NamePlateCategory", (int)NamePlateCategory);
			PlayerPrefs.SetInt(keyHead + "BattleAnimationMode", (int)BattleAnimationMode);
			PlayerPrefs.SetInt(keyHead + "ExploreAnimationMode", (int)ExploreAnimationMode);
			PlayerPrefs.SetInt(keyHead + "NamePlate", (int)NamePlate);
			PlayerPrefs.SetInt(keyHead + "IsNeedCacheClear", IsNeedCacheClear ? 1 : 0);
			PlayerPrefs.SetInt(keyHead + "WarpFlag", WarpFlag ? 1 : 0);
			// Flushes to disk at once; it is called on pause, on quit and from NeedReloadData.
			PlayerPrefs.Save();
		}
	}

	#endregion

	#region シングルトンとマネージャー
	private static GameSystem instance;
	public static GameSystem Instance { get { return instance; } }

	public HttpSystem HttpManager { get; private set; }
	public AssetBundleManager AssetBundleManager { get; private set; }
	public FileSystem FileManager { get; private set; }
	public AudioSystem AudioManager { get; private set; }
	public ScheduleSystem ScheduleManager { get; private set; }

	public LocalSaveData SaveDataInfo { get; private set; }

	/// <summary>モデル描画用の、画面外の位置</summary>
	public static readonly Vector3 SubspacePosition1 = new Vector3(0f, -1000f, 0f);
	public static readonly Vector3 SubspacePosition2 = new Vector3(1000f, -1000f, 0f);

	private static FelloPush felloPush;

	/// <summary>
	/// Created on first call and reused for the rest of the process.
	/// </summary>
	public static FelloPush GetFelloPush()
	{
		if (felloPush == null)
		{
			felloPush = new FelloPush();
		}
		return felloPush;
	}

	void Awake()
	{
		// A second GameSystem destroys its own object, so only the first instance and its managers
		// remain.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Set before LocalSaveData.Load because the NamePlate default reads the language.
		LanguageSettings.CurrentLanguage = Application.systemLanguage == SystemLanguage.Japanese ? Languages.Japanese : Languages.English;

		SaveDataInfo = LocalSaveData.Load();
		// Restores the upload progress left by an earlier run, so an interrupted save stays
		// visible after a restart.
		serverSaveCondition = (ServerSaveCondition)PlayerPrefs.GetInt(keyServerSaveCondition, 0);

		FileManager = new FileSystem();
		// マスターはキャッシュから（タイトルの確認で新しいものだけ取り直す）
		Master.Initialize();
		gameObject.AddComponent<ResourceLoad>();
		// Managers are components on this object, so they persist with it across scenes.
		HttpManager = gameObject.AddComponent<HttpSystem>();
		AssetBundleManager = gameObject.AddComponent<AssetBundleManager>();
		AudioManager = gameObject.AddComponent<AudioSystem>();
		ScheduleManager = gameObject.AddComponent<ScheduleSystem>();

		SceneManager.sceneLoaded += onSceneLoaded;
		Unity5Purchase.PurchaseFailed = onPurchaseFailed;
	}

	void OnDestroy()
	{
		// Only the live instance unhooks and clears the static; a destroyed duplicate leaves both
		// alone.
		if (instance == this)
		{
			SceneManager.sceneLoaded -= onSceneLoaded;
			instance = null;
		}
	}

	void Update()
	{
		updateFade();

		// 世界の毎フレームの処理（エリアかダンジョンのシーンで、世界がある間）
		if (!isSceneChangeNow && AbstractController.GetInstance != null && WorldData.PlayerData != null)
		{
			WorldData.TickFrame(Time.deltaTime);
			// Boost time does not advance while a save is in progress or while the world is
			// skipping.
			if (!isNowSaving && !WorldData.IsSkipping)
			{
				WorldData.SaveData.UpdateBoost(Time.deltaTime);
			}
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Settings are written on every pause, since a backgrounded app may be killed without
			// OnApplicationQuit.
			WriteLocalSaveData();
			// The player snapshot is skipped while a full save runs, or while the pause panel is
			// disabled.
			if (enablePausePanel && !isNowSaving && WorldData.PlayerData != null)
			{
				// バックグラウンドに回る前に、今の状態を残しておく
				WorldData.SavePC(true, false);
			}
			NotificateData.SetupLocalNotifications();
		}
		else
		{
			NotificateData.CleanupLocalNotifications();
		}
	}

	void OnApplicationQuit()
	{
		WriteLocalSaveData();
	}

	public void WriteLocalSaveData()
	{
		SaveDataInfo.Save();
	}

	/// <summary>キャッシュ（マスター）を作り直す必要がある：次のタイトルで確認する</summary>
	public static void NeedReloadData()
	{
		if (instance != null)
		{
			instance.SaveDataInfo.IsNeedCacheClear = true;
			instance.WriteLocalSaveData();
		}
	}

	public void ExecResourceUnload()
	{
		ResourceLoad.Unload();
		GC.Collect();
	}
	#endregion

	#region 時刻
	private DateTime serverDate;
	private readonly Stopwatch serverDateWatch = new Stopwatch();
	private bool isTrustTime = false;

	/// <summary>サーバーの時刻を受け取った（以後はそこからの経過で今を出す）</summary>
	public bool IsTrustTime { get { return isTrustTime; } }

	/// <summary>今（日本時間）。サーバーの時刻がまだなければ端末の時計から</summary>
	public DateTime GetNowDateTime
	{
		get
		{
			// Once a server time has arrived, now is that time plus a monotonic Stopwatch, so
			// changing the device clock has no effect. Before that, it is UTC plus nine hours.
			if (isTrustTime)
			{
				return serverDate.AddTicks(serverDateWatch.Elapsed.Ticks);
			}
			return DateTime.UtcNow.AddHours(9);
		}
	}

	public string NowDateString { get { return Date2String(GetNowDateTime); } }

	/// <summary>HTTP の応答のサーバー時刻（UNIX 秒）</summary>
	public void UpdateServerDate(int unixTime)
	{
		// The stopwatch restarts here, so elapsed time is counted from this response.
		serverDate = DateTimeOffset.FromUnixTimeSeconds(unixTime).UtcDateTime.AddHours(9);
		serverDateWatch.Restart();
		isTrustTime = true;
	}

	/// <summary>端末の時刻を、サーバーの時計に合わせる</summary>
	public DateTime ConvertRealDate(DateTime date)
	{
		// Adds the gap between the server-based now (UTC+9) and the device's local now. On a
		// device set to UTC with an accurate clock, the shift is about +9 hours.
		return date + (GetNowDateTime - DateTime.Now);
	}

	/// <summary>beg &lt;= 今 &lt; end（どちらかが空なら常に内）</summary>
	public bool IsDateWithin(string beg, string end)
	{
		if (string.IsNullOrEmpty(beg) || string.IsNullOrEmpty(end))
		{
			return true;
		}
		string now = NowDateString;
		// Ordinal comparison works because dateFormat is fixed-width and zero-padded, so string
		// order equals time order. beg is inclusive and end exclusive.
		return string.CompareOrdinal(beg, now) <= 0 && string.CompareOrdinal(end, now) > 0;
	}

	private const string dateFormat = "yyyy-MM-dd HH:mm:ss";

	public static string Date2String(DateTime date)
	{
		return date.ToString(dateFormat, CultureInfo.InvariantCulture);
	}

	public static DateTime DateString2Time(string text, DateTime fallback)
	{
		DateTime res;
		// Only the exact dateFormat layout parses; empty or other text returns fallback.
		if (!string.IsNullOrEmpty(text) && DateTime.TryParseExact(text, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out res))
		{
			return res;
		}
		return fallback;
	}

	/// <summary>サーバーの日時（日本時間）を表示用に。英語版は米国東部時間で出す</summary>
	public static string ChangeFormatDateStringJST2EST(string text, bool isTime = true)
	{
		DateTime date;
		if (string.IsNullOrEmpty(text) || !DateTime.TryParseExact(text, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
		{
			// Text that does not parse is shown unchanged rather than failing.
			return text;
		}
		if (LanguageSettings.IsJapanese)
		{
			return date.ToString(isTime ? "yyyy/MM/dd HH:mm" : "yyyy/MM/dd", CultureInfo.InvariantCulture);
		}
		// no date (DateTime.MinValue, as an unknown premium limit) has no earlier hour
		date = (date.Ticks >= TimeSpan.TicksPerHour * 14) ? date.AddHours(-14) : date;
		return date.ToString(isTime ? "MM/dd/yyyy HH:mm" : "MM/dd/yyyy", CultureInfo.InvariantCulture) + (isTime ? " EST" : string.Empty);
	}
	#endregion

	#region 状態
	public bool IsPause { get; set; }

	/// <summary>
	/// Set only by saveProc. Update and OnApplicationPause read it to skip boost time and the pause
	/// snapshot during a save.
	/// </summary>
	private bool isNowSaving = false;
	public bool IsNowSaving { get { return isNowSaving; } }

	private bool isSceneChangeNow = false;
	public bool IsSceneChangeNow { get { return isSceneChangeNow; } }

	private bool isDebugMode = false;
	public bool IsDebugMode { get { return isDebugMode; } }

	private bool enablePreload = true;
	public bool EnablePreload { get { return enablePreload; } }

	public float TimeScale { set { Time.timeScale = value; } }

	public HttpErrorCode IsHttpFailed { get; set; }

	private string msgAssetBundleFailed;
	public string MsgAssetBundleFailed { set { msgAssetBundleFailed = value; } }

	/// <summary>シーンを移った直後は、プレイヤーの自動行動を始めない</summary>
	private bool isJumpGuard = false;
	public bool IsJumpGuard { get { return isJumpGuard; } }

	public void CancelJumpGuard()
	{
		isJumpGuard = false;
	}

	/// <summary>root 化された端末を見つけたら遊べなくする（この環境には検出する仕組みがない）</summary>
	public void StopPlayRootError()
	{
	}

	public static bool IsCheater { get; set; }

	private static int countEigyouBougai = 0;
	public static bool IsEigyouBougai { get { return countEigyouBougai > 0; } }

	/// <summary>
	/// The count only increases here, and the new count is reported after each increment.
	/// </summary>
	public static void IncEigyouBougai()
	{
		++countEigyouBougai;
		ValbenixKPI.SendEigyouBougai(countEigyouBougai);
	}

	/// <summary>
	/// Static, so it outlives scene changes; OnApplicationPause reads it to decide whether to
	/// snapshot the player.
	/// </summary>
	private static bool enablePausePanel = false;
	public static void SetEnablePausePanel() { enablePausePanel = true; }
	public static void SetDisablePausePanel() { enablePausePanel = false; }

	public void SetSleepEnabled(bool enabled)
	{
		Screen.sleepTimeout = enabled ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
	}
	#endregion

	#region メンテナンス
	private static string maintenanceCheckCode;

	/// <summary>遊んでいる間にメンテナンスがあった（サーバーの確認コードが変わった）：タイトルに戻るまで通信しない</summary>
	public static bool IsDisableCommunicationByMaintenance { get; private set; }

	public static void UpdateServerMaintenanceCheckCode(string code)
	{
		// The first code received is only stored. Any later different code blocks communication
		// until GoTitle clears the flag.
		if (maintenanceCheckCode != null && maintenanceCheckCode != code)
		{
			IsDisableCommunicationByMaintenance = true;
		}
		maintenanceCheckCode = code;
	}

	public static void GoMaintenanceScene()
	{
		if (instance != null)
		{
			instance.LoadScene("Maintenance", 0.5f);
		}
	}

	public static void GoVersionUpScene()
	{
		if (instance != null)
		{
			instance.LoadScene("VersionUp", 0.5f);
		}
	}
	#endregion

	#region URL
	/// <summary>
	/// Indexed by URLType, so the order must match the enum and each new URLType needs an entry
	/// here.
	/// </summary>
	private static readonly string[] urlFiles = {
		"download.html",	// AppDownload
		"contact.html",		// Contact
		"item.html",		// ItemDetails
		"staff.html",		// ProductionStaff
		"regal.html",		// Regal
		"terms.html",		// TermsOfService
		"news.html",		// WhatsNew
	};

	/// <summary>ページの置き場所（ゲームサーバーの web/）</summary>
	public string GetURLHeader(URLType type)
	{
		return HttpRequest.BaseUrl + "web/" + LanguageSettings.ResourceFolder;
	}

	public string GetURL(URLType type)
	{
		return GetURLHeader(type) + urlFiles[(int)type];
	}
	#endregion

	#region 自動戦闘・広告
	private bool isAutoBattle = false;
	private bool isAutoExplore = false;
	public bool IsAutoBattle { get { return isAutoBattle; } }
	public bool IsAutoExplore { get { return isAutoExplore; } }
	public void SetEnableAutoBattle() { isAutoBattle = true; }
	public void SetDisableAutoBattle() { isAutoBattle = false; }
	public void SetDisableAutoExplore() { isAutoExplore = false; }

	// 広告ネットワーク（AdManager）に広告を頼んでいる間だけ立ち、その答えで下りる
	private bool isAdListFlg = false;
	private bool isAdCutInFlg = false;
	public bool IsAdListFlg { get { return isAdListFlg; } }
	public bool IsAdCutInFlg { get { return isAdCutInFlg; } }
	/// <summary>
	/// The flag is raised before the request and lowered by the callback whatever its result, so it
	/// stays set until the ad network answers.
	/// </summary>
	public void AdListView() { isAdListFlg = true; AdManager.ShowAd(shown => isAdListFlg = false); }
	public void AdCutIn() { isAdCutInFlg = true; AdManager.ShowAd(shown => isAdCutInFlg = false); }

	/// <summary>ストアが GEM を売らなかった：購入の間のロード中表示を下ろす</summary>
	private static void onPurchaseFailed(Unity5Purchase.GemPack pack)
	{
		// Does nothing when no root is found. Otherwise it removes the loading panel and turns
		// automatic loading display back on.
		AbstractRoot root = AbstractRoot.Find();
		if (root != null)
		{
			root.RemoveNowLoadingPanel();
			root.AutoNowLoading = true;
		}
	}
	#endregion

	#region フェード
	private float fadeAlpha = 0f;
	private float fadeTarget = 0f;
	private float fadeSpeed = 0f;

	public float FadeAlpha { get { return fadeAlpha; } }
	/// <summary>The screen is changing: a fade runs, or a scene change is under way (black until the new scene is in), so the
	/// old scene's world must not open panels or events that the load would then drop</summary>
	public bool IsNowFade { get { return fadeAlpha != fadeTarget || isSceneChangeNow; } }

	/// <summary>画面が見えてくる（不透明から透明へ）</summary>
	public void BegFadeIn(float time, FadeColor color)
	{
		begFade(1f, 0f, time, color);
	}

	/// <summary>画面が隠れていく（透明から不透明へ）</summary>
	public void BegFadeOut(float time, FadeColor color)
	{
		begFade(0f, 1f, time, color);
	}

	/// <summary>
	/// A non-positive time jumps straight to the target. Otherwise alpha restarts at from and moves
	/// at 1/time per second; 0.5 s gives speed 2.
	/// </summary>
	private void begFade(float from, float to, float time, FadeColor color)
	{
		fadeTarget = to;
		if (time <= 0f)
		{
			fadeAlpha = to;
			fadeSpeed = 0f;
		}
		else
		{
			fadeAlpha = from;
			fadeSpeed = 1f / time;
		}
	}

	private void updateFade()
	{
		if (fadeAlpha != fadeTarget)
		{
			// MoveTowards never overshoots, so alpha ends exactly equal to fadeTarget, and the
			// equality checks in loadScene and IsNowFade can finish.
			fadeAlpha = Mathf.MoveTowards(fadeAlpha, fadeTarget, fadeSpeed * Time.deltaTime);
		}
		if (isJumpGuard && !isSceneChangeNow && fadeAlpha == 0f)
		{
			// 新しいシーンが見えたら、プレイヤーの自動行動を許す
			isJumpGuard = false;
		}
	}
	#endregion

	#region シーン
	private float sceneFadeTime = 0f;

	/// <summary>フェードアウトしてシーンを読み込み、シーンのコントローラーを初期化してフェードインする</summary>
	public void LoadScene(string sceneName, float fadeTime)
	{
		// A request during a scene change is dropped, not queued.
		if (isSceneChangeNow)
		{
			return;
		}
		StartCoroutine(loadScene(sceneName, fadeTime));
	}

	private IEnumerator loadScene(string sceneName, float fadeTime)
	{
		// This flag stops world ticking and keeps IsNowFade true until onSceneLoaded clears it.
		isSceneChangeNow = true;
		isJumpGuard = true;
		// Stored so the fade-in after loading uses the same duration as this fade-out.
		sceneFadeTime = fadeTime;
		BegFadeOut(fadeTime, FadeColor.FadeBlack);
		while (fadeAlpha != fadeTarget)
		{
			yield return null;
		}
		// Loading starts only once the screen is fully black.
		SceneManager.LoadScene(sceneName);
	}

	/// <summary>シーンのオブジェクトが揃ったところ（Start の前）でコントローラーを初期化する</summary>
	private void onSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		// Unloads resources and collects garbage before the new controller initializes.
		ExecResourceUnload();
		AbstractController controller = AbstractController.GetInstance;
		if (controller != null)
		{
			controller.Initialize();
		}
		// The flag is cleared before fading in, so world ticks resume while the screen is still
		// black. The jump guard stays on until alpha returns to 0.
		isSceneChangeNow = false;
		BegFadeIn(sceneFadeTime, FadeColor.FadeBlack);
	}

	public void GoTitle()
	{
		// Clears per-session states, including the maintenance block, before returning to the
		// title.
		IsPause = false;
		isAutoBattle = false;
		isAutoExplore = false;
		IsDisableCommunicationByMaintenance = false;
		LoadScene("Title", 0.5f);
	}
	#endregion

	#region セーブ
	private const string keyServerSaveCondition = "ServerSaveCondition";
	private ServerSaveCondition serverSaveCondition;

	public ServerSaveCondition GetServerSaveCondition()
	{
		return serverSaveCondition;
	}

	public void ChangeServerSaveCondition(ServerSaveCondition condition)
	{
		serverSaveCondition = condition;
		// Written and flushed at once, so the state survives the process being killed mid-save.
		PlayerPrefs.SetInt(keyServerSaveCondition, (int)condition);
		PlayerPrefs.Save();
	}

	public void ResetServerSaveCondition()
	{
		ChangeServerSaveCondition(ServerSaveCondition.None);
	}

	/// <summary>
	/// 世界を保存する（一フレームに一手順）。サーバーへの保存なら、続けて世界のファイルを送る
	/// </summary>
	public void StartSaveProc(Callback ok = null, Callback ng = null, bool isServerSave = true, bool isShow = false)
	{
		// A request during a save is ignored, and neither of its callbacks is ever called.
		if (isNowSaving)
		{
			return;
		}
		StartCoroutine(saveProc(ok, ng, isServerSave, isShow));
	}

	private IEnumerator saveProc(Callback ok, Callback ng, bool isServerSave, bool isShow)
	{
		isNowSaving = true;
		showSaving(isShow, true);
		// If an earlier run left AddPointStart, this save never touches the condition, so that
		// marker survives.
		bool isRetrySave = serverSaveCondition != ServerSaveCondition.AddPointStart;
		if (isServerSave && isRetrySave)
		{
			ChangeServerSaveCondition(ServerSaveCondition.LocalSaving);
		}

		WorldData.SaveProcInitialyze(isServerSave);
		bool result = true;
		// Steps run in WorldData.SaveProc enum order, one per frame. The first step that returns
		// false aborts the rest and fails the save.
		foreach (WorldData.SaveProc step in Enum.GetValues(typeof(WorldData.SaveProc)))
		{
			if (!WorldData.SaveProcFunc(step))
			{
				result = false;
				break;
			}
			yield return null;
		}

		if (result && isServerSave)
		{
			if (isRetrySave)
			{
				ChangeServerSaveCondition(ServerSaveCondition.ServerSaving);
			}
			// The upload is polled once per frame, and an error result fails the whole save.
			var request = new UserWorldSaveRequest(makeServerWorld());
			while (!request.IsFinished)
			{
				yield return null;
			}
			result = !request.IsError;
		}

		WorldData.SaveProcFinalyze(isServerSave, result);
		// The condition resets only after a complete server save. On failure, LocalSaving or
		// ServerSaving stays stored for a later retry.
		if (isServerSave && result && isRetrySave)
		{
			ResetServerSaveCondition();
		}

		// Flags are cleared and the loading panel removed before the callback, so a callback may
		// start another save.
		isNowSaving = false;
		showSaving(isShow, false);

		Callback cb = result ? ok : ng;
		if (cb != null)
		{
			cb();
		}
	}

	/// <summary>サーバーに送る世界：ファイル名 → 中身（Base64）の JSON</summary>
	private static string makeServerWorld()
	{
		var world = new Dictionary<string, object>();
		foreach (string fname in WorldData.GetSaveFileNames(true))
		{
			byte[] data = FileSystem.ReadSaveFile(fname);
			// Files that read as null are left out of the JSON.
			if (data != null)
			{
				world[fname] = Convert.ToBase64String(data);
			}
		}
		return Json.Serialize(world);
	}

	/// <summary>プレイヤーの簡易セーブ</summary>
	public void StartLocalSavePcProc(bool isShow)
	{
		// Has no isNowSaving guard and does not set it, so it can overlap a full save.
		StartCoroutine(localSavePcProc(isShow));
	}

	private IEnumerator localSavePcProc(bool isShow)
	{
		showSaving(isShow, true);
		// Waits one frame so the loading panel can appear before the player save runs.
		yield return null;
		WorldData.SavePC(true, isShow);
		showSaving(isShow, false);
	}

	private static void showSaving(bool isShow, bool isBegin)
	{
		// Does nothing when isShow is false or when no root is found.
		if (isShow)
		{
			AbstractRoot root = AbstractRoot.Find();
			if (root != null)
			{
				if (isBegin)
				{
					root.AddNowLoadingPanel();
				}
				else
				{
					root.RemoveNowLoadingPanel();
				}
			}
		}
	}
	#endregion

	#region イベントポイント・お知らせ
	private const string keyLocalEventPoint = "LocalEventPoint";
	private const string keyNoticeInfo = "NoticeInfo";

	/// <summary>まだサーバーに送っていないイベントポイント</summary>
	public int LoadLocalEventPoint()
	{
		return PlayerPrefs.GetInt(keyLocalEventPoint, 0);
	}

	public void SaveLocalEventPoint(int point)
	{
		// Adds to the stored total instead of replacing it: 3 stored plus 5 gives 8.
		PlayerPrefs.SetInt(keyLocalEventPoint, LoadLocalEventPoint() + point);
		PlayerPrefs.Save();
	}

	public void ResetLocalEventPoint()
	{
		PlayerPrefs.DeleteKey(keyLocalEventPoint);
		PlayerPrefs.Save();
	}

	/// <summary>もう見せたお知らせの ID</summary>
	public List<uint> GetNoticeInfo()
	{
		var list = new List<uint>();
		// An empty stored string splits into one empty entry that fails to parse, so nothing
		// stored yields an empty list. Malformed entries are skipped the same way.
		foreach (string id in PlayerPrefs.GetString(keyNoticeInfo, string.Empty).Split(','))
		{
			uint val;
			if (uint.TryParse(id, out val))
			{
				list.Add(val);
			}
		}
		return list;
	}

	public void SaveNoticeInfo(uint noticeId)
	{
		List<uint> list = GetNoticeInfo();
		// IDs already present are not written again, so the stored list has no duplicates.
		if (!list.Contains(noticeId))
		{
			list.Add(noticeId);
			PlayerPrefs.SetString(keyNoticeInfo, string.Join(",", list));
			PlayerPrefs.Save();
		}
	}
	#endregion
}
