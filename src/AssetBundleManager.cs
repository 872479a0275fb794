/*
 * Downloads Unity AssetBundles for the running platform and hands each one's main asset to caller
 * callbacks. LoadAssetBundle queues one downloadingData per caller, but only the first request for
 * a URL starts a downloadAndCache coroutine; every waiter for that URL gets the same result, and
 * the entries are removed when the coroutine ends. The coroutines share one manifest bundle,
 * loaded once and guarded by downloadingManifest, which supplies the hash for cache-or-download
 * requests. Loaded main assets can be kept in a per-FileType memory cache, and a JSON-driven
 * preload list feeds requests through the same path.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class AssetBundleManager : MonoBehaviour
{
	//------------------------------
	//define
	//------------------------------
	public delegate void FinishDelegate(UnityEngine.Object mainAsset);

	const int collectivelyCount = 2; // 一括取得時の同時取得数

	/// <summary>
	/// Counts coroutines that have passed the concurrency gate in downloadAndCache; it is
	/// incremented after the gate and decremented when the download loop finishes.
	/// </summary>
	int countDownloading = 0; // ダウンロード中取得数

	public enum UnloadMode
	{
		None,                       // 何もアンロードしない
		Unload,                     // AssetBundle.Unload(false)を呼ぶ
		UnloadAllLoadedObjects,     // AssetBundle.Unload(true)を呼ぶ
	}

	const int limitAssetDownloadCount = 8; // 同時アセットダウンロード数

	/// <summary>
	/// 180 seconds, measured by adding Time.deltaTime each frame, so time spent paused does not
	/// count.
	/// </summary>
	const float timeoutAssetDownload = 3 * 60f; // ダウンロードのタイムアウト秒数

	// ダウンロードデータ
	class downloadingData
	{
		private string url;
		private FinishDelegate finishDelegate;
		private bool isComponent;
		private bool isAborted;

		/// <summary>
		/// finishDelegate must not be null, since its Target is read here; a static method has a
		/// null Target, which makes isComponent false.
		/// </summary>
		public downloadingData(string url, FinishDelegate finishDelegate)
		{
			this.url = url;
			this.finishDelegate = finishDelegate;
			var comp = finishDelegate.Target as MonoBehaviour;
			this.isComponent = comp != null;
			this.isAborted = false;
		}

		public string Url
		{
			get { return url; }
		}

		public FinishDelegate FinishDelegate
		{
			// If the callback was bound to a MonoBehaviour that has since been destroyed, Unity's
			// null comparison is true and null is returned, so the result is never delivered to a
			// dead component.
			get
			{
				var fd = finishDelegate;
				if (fd != null) {
					var comp = fd.Target as MonoBehaviour;
					if (isComponent && comp == null) {
						fd = null;
					}
				}
				return fd;
			}
		}

		public bool IsAborted
		{
			get { return isAborted; }
			set { isAborted = value; }
		}
	}
	AssetBundle manifestBundle = null;
	/// <summary>
	/// Set while one coroutine fetches the manifest; other coroutines spin on it so the manifest is
	/// requested only once at a time.
	/// </summary>
	bool downloadingManifest = false;
	bool isQuit = false;
	public Dictionary<FileType, UnloadMode> LoadAssetBundleInfo { get; private set; }
	/// <summary>
	/// Holds one entry per caller; several entries may share a URL, and all of them are removed
	/// together when that URL's coroutine ends.
	/// </summary>
	List<downloadingData> downloadingList = new List<downloadingData>();

	private void Awake()
	{
		initializePreLoadList();
		initializeLoadAssetBundleInfo();
	}

	/// <summary>
	/// IsAborted is read only by updateTimeout here, so aborting lets a Scene or CharacterPrefab
	/// download time out again rather than cancelling it.
	/// </summary>
	public void Reset()
	{
		foreach (var dd in downloadingList) {
			if (dd != null) {
				dd.IsAborted = true;
			}
		}
		assetCaches = null;
		Caching.CleanCache();
		if (manifestBundle != null) {
			manifestBundle.Unload(true);
			manifestBundle = null;
		}
	}


	static RuntimePlatform getPlatform()
	{
		return Application.platform;
	}

	static string getEnvironmentURL()
	{
		var url = HttpRequest.AssetBundleUrl;
		switch (getPlatform()) {
		case RuntimePlatform.IPhonePlayer: return url + "iOS/";
		case RuntimePlatform.Android: return url + "Android/";
		default: return url + "Web/";
		}
	}
	
	/// <summary>
	/// Example on Android with fileName "x": AssetBundleUrl + "Android/" + "x" +
	/// ".android.unity3d".
	/// </summary>
	static string getAssetBundleURL(string path)
	{
		return getEnvironmentURL() + path + getAssetExtension;
	}

	static string getAssetExtension
	{
		get
		{
			switch (getPlatform()) {
			case RuntimePlatform.IPhonePlayer: return ".iphone.unity3d";
			case RuntimePlatform.Android: return ".android.unity3d";
			default: return ".unity3d";
			}
		}
	}
	/// <summary>
	/// Example on Android: AssetBundleUrl + "Android/Android", the platform folder followed by a
	/// bundle with the same name.
	/// </summary>
	static string getManifestURL()
	{
		var url = getEnvironmentURL();
		switch (getPlatform()) {
		case RuntimePlatform.IPhonePlayer: return url + "iOS";
		case RuntimePlatform.Android: return url + "Android";
		default: return url + "Web";
		}
	}

	/// <summary>
	/// A null or empty fileName is ignored and the callback is never called. With UnloadMode.Unload
	/// a memory-cache hit calls the callback synchronously, before this method returns.
	/// </summary>
	public void LoadAssetBundle(string fileName, FileType fileType, UnloadMode unload, FinishDelegate finishDelegate, int limitCount = limitAssetDownloadCount)
	{
		if (!string.IsNullOrEmpty(fileName)) {
			var mainAsset = (unload == UnloadMode.Unload) ? getAssetCache(fileName, fileType) : null;
			if (mainAsset != null) {
				finishDelegate(mainAsset);
				return;
			}
			var url = getAssetBundleURL(fileName);
			// The check comes before the Add, so the first caller for a URL starts the coroutine
			// and later callers only join the list.
			if (downloadingList.FindIndex(f => f.Url.Equals(url)) < 0) {
				StartCoroutine(downloadAndCache(fileName, fileType, unload, limitCount));
			}
			downloadingList.Add(new downloadingData(url, finishDelegate));
		}
	}

	void initializeLoadAssetBundleInfo()
	{
		if (LoadAssetBundleInfo == null) {
			LoadAssetBundleInfo = new Dictionary<FileType, UnloadMode>();
			LoadAssetBundleInfo.Add(FileType.Scene, UnloadMode.None);
			LoadAssetBundleInfo.Add(FileType.Audio, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.Animator, UnloadMode.Unload);

			LoadAssetBundleInfo.Add(FileType.CharacterTexture, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.ItemTexture, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.WeaponTexture, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.SkillTexture, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.GuideTexture, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.EtcTexture, UnloadMode.Unload);

			LoadAssetBundleInfo.Add(FileType.CharacterPrefab, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.WeaponPrefab, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.AccessoryPrefab, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.HairPrefab, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.FarmPrefab, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.EffectPrefab, UnloadMode.Unload);
			LoadAssetBundleInfo.Add(FileType.InteriorPrefab, UnloadMode.Unload);
		}
	}

	public enum FileType
	{
		Scene,
		Audio,
		Animator,

		CharacterTexture,
		ItemTexture,
		WeaponTexture,
		SkillTexture,
		GuideTexture,
		EtcTexture,

		CharacterPrefab,
		WeaponPrefab,
		AccessoryPrefab,
		HairPrefab,
		FarmPrefab,
		EffectPrefab,
		InteriorPrefab,
	}

	/// <summary>
	/// Looks up the default UnloadMode for the type; a type missing from the table is silently
	/// dropped. Calling the initializer again covers use before Awake.
	/// </summary>
	public void LoadAssetBundle(string fileName, FileType type, FinishDelegate finishDelegate)
	{
		initializeLoadAssetBundleInfo();
		if (LoadAssetBundleInfo.ContainsKey(type)) {
			LoadAssetBundle(fileName, type, LoadAssetBundleInfo[type], finishDelegate);
		}
		else {
		}
	}
	public void LoadScene(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.Scene, finishDelegate);
	}
	public void LoadAudio(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.Audio, finishDelegate);
	}
	public void LoadAnimator(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.Animator, finishDelegate);
	}

	public void LoadCharacterTexture(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.CharacterTexture, finishDelegate);
	}
	public void LoadItemTexture(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.ItemTexture, finishDelegate);
	}

	public void LoadWeaponTexture(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.WeaponTexture, finishDelegate);
	}

	public void LoadSkillTexture(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.SkillTexture, finishDelegate);
	}
	public void LoadGuideTexture(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.GuideTexture, finishDelegate);
	}
	public void LoadEtcTexture(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.EtcTexture, finishDelegate);
	}
	public void LoadCharacterPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.CharacterPrefab, finishDelegate);
	}
	public void LoadWeaponPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.WeaponPrefab, finishDelegate);
	}
	public void LoadAccessoryPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.AccessoryPrefab, finishDelegate);
	}
	public void LoadHairPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.HairPrefab, finishDelegate);
	}
	public void LoadFarmPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.FarmPrefab, finishDelegate);
	}
	public void LoadEffectPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.EffectPrefab, finishDelegate);
	}
	public void LoadInteriorPrefab(string fileName, FinishDelegate finishDelegate)
	{
		LoadAssetBundle(fileName, FileType.InteriorPrefab, finishDelegate);
	}

	AssetBundleManifest getManifest()
	{
		if (manifestBundle != null) {
			return manifestBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest;
		}
		return null;
	}
	/// <summary>
	/// For CharacterPrefab and Scene, the elapsed time is reset to 0 while at least one live waiter
	/// remains for the URL and none of the live ones is aborted, so such downloads don't time out
	/// while a waiter exists. Other types keep the value unchanged.
	/// </summary>
	float updateTimeout(float timeout, FileType fileType, string url)
	{
		switch (fileType) {
		case FileType.CharacterPrefab:
		case FileType.Scene:
			var a = false;
			foreach (var down in downloadingList.FindAll(f => f.Url.Equals(url))) {
				if (down.FinishDelegate != null) {
					if (down.IsAborted) {
						return timeout;
					}
					a = true;
				}
			}
			if (a) {
				return 0f;
			}
			break;
		}
		return timeout;
	}

	void OnApplicationQuit()
	{
		isQuit = true;
	}

	/// <summary>
	/// Runs once per device. When the PlayerPrefs key is empty it clears the memory cache and
	/// Unity's disk cache, drops the manifest, deletes files matching "f_*" via the FileManager,
	/// and stores a marker so later calls do nothing.
	/// </summary>
	void cleanCacheUnity55to56()
	{
		const string key = "unity5.6.1p1";
		const string clr = "clear";
		var s = PlayerPrefs.GetString(key);
		if (string.IsNullOrEmpty(s)) {
			assetCaches = null;

			Caching.CleanCache();
			PlayerPrefs.SetString(key, clr);
			PlayerPrefs.Save();
			if (manifestBundle != null) {
				manifestBundle.Unload(true);
				manifestBundle = null;
			}
			var gs = GameSystem.Instance;
			if (gs != null) {
				var fm = gs.FileManager;
				if (fm != null) {
					fm.DeleteFiles("f_*");
				}
			}
		}
	}

	IEnumerator downloadAndCache(string fileName, FileType fileType, UnloadMode unload, int limitCount)
	{
		while (!Caching.ready) {
			if (isQuit) {
				yield break;
			}
			yield return null;
		}
		// Waits while more than limitCount downloads are active. With limitCount 2, it proceeds
		// while the count is 0, 1 or 2.
		while (countDownloading > limitCount) {
			if (isQuit) {
				yield break;
			}
			yield return null;
		}
		countDownloading++;
		var finished = false;
		cleanCacheUnity55to56();


		while (downloadingManifest) {
			if (isQuit) {
				yield break;
			}
			yield return null;
		}
		var url = getAssetBundleURL(fileName);
		var manifest = getManifest();
		if (isQuit) {
			yield break;
		}
		// Only the coroutine that finds no loaded manifest fetches it. The others wait above and
		// then reuse manifestBundle.
		if (manifest == null) {
			downloadingManifest = true;
			var manifestUrl = getManifestURL();
			var wwwManifest = new WWW(manifestUrl); // キャッシュを使わずダウンロード
	
			string err = null;
			if (isQuit) {
				yield break;
			}
			if (wwwManifest != null) {
				var timeout = 0f;
				// Like asset downloads, the manifest request gives up after the accumulated
				// timeout, which updateTimeout may keep resetting.
				while (!wwwManifest.isDone && timeout < timeoutAssetDownload) {
					timeout += Time.deltaTime;
					timeout = updateTimeout(timeout, fileType, url);
					yield return null;
				}
				if (isQuit) {
					yield break;
				}
				if (!wwwManifest.isDone) {
					err = "timeout";
				}
				else if (wwwManifest.error != null) {
					err = wwwManifest.error;
				}
			}
			else {
				err = "abort?";
			}
			if (err == null) {
				manifestBundle = wwwManifest.assetBundle;
				manifest = manifestBundle != null ? manifestBundle.LoadAsset("AssetBundleManifest") as AssetBundleManifest : null;
			}
			// When no manifest could be loaded, finished is set so every waiter for this URL
			// receives null and the download loop is skipped.
			if (manifest == null) {
				var mes = string.Format("Manifest download error={0}:\nURL={1}", err, manifestUrl);
				finished = true;
			}
			if (wwwManifest != null) {
				wwwManifest.Dispose();
			}
			wwwManifest = null;
			downloadingManifest = false;
		}
		if (isQuit) {
			yield break;
		}
		if (finished) {
			foreach (var down in downloadingList.FindAll(f => f.Url.Equals(url))) {
				if (down.FinishDelegate != null) {
					down.FinishDelegate(null);
				}
			}
		}
		int retryCount = 0;

		while (!finished) {
			if (isQuit) {
				yield break;
			}
	
			// The manifest is keyed by fileName plus the platform extension, for example
			// "x.android.unity3d". The hash lets LoadFromCacheOrDownload reuse a cached copy only
			// when it matches.
			var hash = manifest.GetAssetBundleHash(fileName + getAssetExtension);
			var www = WWW.LoadFromCacheOrDownload(url, hash);
			if (isQuit) {
				yield break;
			}
			var timeout = 0f;
			while (!www.isDone && timeout < timeoutAssetDownload) {
				if (isQuit) {
					yield break;
				}
				timeout += Time.deltaTime;
				timeout = updateTimeout(timeout, fileType, url);
				yield return null;
			}
			AssetBundle assetBundle = null;
			string err = null;
			if (isQuit) {
				yield break;
			}
			if (!www.isDone) {
				err = "timeout";
			}
			else if (www.error != null) {
				err = www.error;
			}
			if (err != null) {
				var mes = string.Format("WWW error={0}:\nURL={1},retry={2}", err, url, retryCount);
				// Errors whose text lacks "404" are retried while retryCount is 0, 1 or 2, giving
				// at most four attempts. A 404, or the fourth failure, falls through with a null
				// bundle, so the callbacks receive null.
				if (!err.Contains("404")) {
					if (retryCount++ < 3) {
						www.Dispose();
						continue;
					}
				}
			}
			else {
				assetBundle = www.assetBundle;
			}
			if (isQuit) {
				yield break;
			}
			UnityEngine.Object mainAsset = null;
			if (assetBundle != null) {
				// UnloadMode.None hands over the AssetBundle itself. A Scene under any other mode
				// gets no main asset. Every other type loads the asset named fileName.
				if (unload == UnloadMode.None) {
					mainAsset = assetBundle;
				}
				else if (fileType != FileType.Scene) {
					var req = assetBundle.LoadAssetAsync(fileName);
					while (!req.isDone) {
						yield return null;
					}
					mainAsset = req.asset;
				}
			}
			if (isQuit) {
				yield break;
			}
			// Callbacks run before the bundle is unloaded below. With UnloadAllLoadedObjects the
			// objects they receive are destroyed right after they return.
			foreach (var down in downloadingList.FindAll(f => f.Url.Equals(url))) {
				if (isQuit) {
					yield break;
				}
				if (down.FinishDelegate != null) {
					down.FinishDelegate(mainAsset);
				}
			}
			if (isQuit) {
				yield break;
			}
			// Under Unload the main asset is stored in the memory cache if not already there.
			// Unload(false) keeps loaded objects alive, so the cached asset stays usable.
			if (assetBundle != null) {
				switch (unload) {
				case UnloadMode.Unload:
					if (fileType != FileType.Scene && getAssetCache(fileName, fileType) == null) {
						setAssetCache(fileName, fileType, mainAsset);
					}
					assetBundle.Unload(false);
					break;
				case UnloadMode.UnloadAllLoadedObjects:
					assetBundle.Unload(true);
					break;
				}
			}
			www.Dispose();

			finished = true;
		}

		countDownloading--;

		// Removes every waiter for this URL at once, so a later LoadAssetBundle for it starts a
		// fresh coroutine.
		downloadingList.RemoveAll(f => f.Url.Equals(url));
	}

	//------------------------------
	//preLoad
	//------------------------------
	// プレロードリスト
	public class PreLoadData
	{
		FileType type;
		string file;
		public PreLoadData(FileType type, string file)
		{
			this.type = type;
			this.file = file;
		}
		public FileType Type { get { return type; } }
		public string File { get { return file; } }
	}
	List<PreLoadData> preLoadList = null;
	// ロード終了カウント
	int preLoadedCount = 0;
	public int PreLoadTotal { get { return preLoadList != null ? preLoadList.Count : 0; } }
	public int PreLoadedCount { get { return preLoadedCount; } }
	/// <summary>
	/// With no preload list the total is 0, so this is true at once.
	/// </summary>
	public bool IsPreloadFinished { get { return preLoadedCount >= PreLoadTotal; } }
	/// <summary>
	/// Returns the entry at index preLoadedCount, or null once that index leaves the list's range.
	/// </summary>
	PreLoadData currentPreloadData
	{
		get
		{
			if (preLoadList != null && preLoadedCount >= 0 && preLoadedCount < preLoadList.Count) {
				return preLoadList[preLoadedCount];
			}
			return null;
		}
	}

	/// <summary>
	/// Each FileType name is a key in the JSON whose "files" value is a comma-separated list. For
	/// example, Audio with files "a,b" adds (Audio, a) and (Audio, b) in that order.
	/// </summary>
	void initializePreLoadList()
	{
		if (preLoadList == null) {
			var json = ResourceLoad.Json("AssetBundlePreLoad");
			if (json != null) {
				preLoadList = new List<PreLoadData>();
				foreach (FileType fileType in System.Enum.GetValues(typeof(FileType))) {
					var key = fileType.ToString();
					if (json.ContainsKey(key)) {
						var dictionary = (Dictionary<string, object>)json[key];
						if (dictionary != null) {
							key = "files";
							var tmp = dictionary.ContainsKey(key) ? (string)dictionary[key] : null;
							if (!string.IsNullOrEmpty(tmp)){
								var arr = tmp.Split(',');
								if (arr != null) {
									foreach (var file in arr) {
										preLoadList.Add(new PreLoadData(fileType, file));
									}
								}
							}
						}
					}
				}
			}
			else {
			}
		}
	}

	/// <summary>
	/// Every entry is requested with Unload mode and a concurrency limit of collectivelyCount.
	/// </summary>
	public void StartPreLoad()
	{
		preLoadedCount = 0;
		if (preLoadList != null) {
			for (int index = 0; index < preLoadList.Count; index++) {
				var data = preLoadList[index];
				if (data != null) {
					LoadAssetBundle(data.File, data.Type, UnloadMode.Unload, preloadFileFinished, collectivelyCount);
				}
			}
		}
	}

	/// <summary>
	/// Counts failures too, since failed downloads call back with null. Cache hits call back
	/// synchronously inside StartPreLoad.
	/// </summary>
	void preloadFileFinished(UnityEngine.Object mainAsset)
	{
		preLoadedCount++;
	}

	//------------------------------
	//cache
	//------------------------------
	private struct assetCacheData
	{
		private string name;
		private UnityEngine.Object mainAsset;

		public assetCacheData(string name, UnityEngine.Object mainAsset)
		{
			this.name = name;
			this.mainAsset = mainAsset;
		}

		public string Name
		{
			get { return name; }
		}
		public UnityEngine.Object MainAsset
		{
			get { return mainAsset; }
		}
		/// <summary>
		/// List.Find returns a default struct with a null name when nothing matches, so this flag
		/// tells a miss from a hit.
		/// </summary>
		public bool IsExist
		{
			get { return name != null && mainAsset != null; }
		}
	}
	Dictionary<FileType, List<assetCacheData>> assetCaches = null;

	/// <summary>
	/// A limit of 0 turns memory caching off for that type, so lookups miss and stores are skipped.
	/// </summary>
	static int getFileTypeCacheLimit(FileType type)
	{
		switch (type) {
		case FileType.Scene:				return 0;
		case FileType.Animator:				return 6;
		case FileType.Audio:				return 0;
		case FileType.CharacterTexture:		return 100;
		case FileType.ItemTexture:			return 500;
		case FileType.WeaponTexture:		return 100;
		case FileType.SkillTexture:			return 100;
		case FileType.GuideTexture:			return 0;
		case FileType.EtcTexture:			return 0;
		case FileType.CharacterPrefab:		return 100;
		case FileType.WeaponPrefab:			return 80;
		case FileType.AccessoryPrefab:		return 50;
		case FileType.HairPrefab:			return 100;
		case FileType.FarmPrefab:			return 100;
		case FileType.EffectPrefab:			return 100;
		case FileType.InteriorPrefab:		return 100;
		default:return 0;
		}
	}

	UnityEngine.Object getAssetCache(string name, FileType type)
	{
		var limit = getFileTypeCacheLimit(type);
		if (limit > 0 && assetCaches != null) {
			var cs = assetCaches.ContainsKey(type) ? assetCaches[type] : null;
			if (cs != null) {
				var cache = cs.Find(f => f.IsExist && f.Name.Equals(name));
				if (cache.IsExist) {
					return cache.MainAsset;
				}
			}
		}
		return null;
	}

	void setAssetCache(string name, FileType type, UnityEngine.Object mainAsset)
	{
		var limit = getFileTypeCacheLimit(type);
		if (limit > 0) {
			if (assetCaches == null) {
				assetCaches = new Dictionary<FileType, List<assetCacheData>>();
			}
			// Eviction starts only once a type's list holds more than limit entries, and removes
			// the oldest at index 0. With limit 6, the seventh entry is added without eviction.
			// When the next one arrives, the oldest is removed before it is added.
			if (getAssetCache(name, type) == null) {
				var cs = assetCaches.ContainsKey(type) ? assetCaches[type] : null;
				if (cs != null) {
					if (cs.Count > limit) {
						cs.RemoveAt(0);
					}
				}
				else {
					cs = new List<assetCacheData>();
					assetCaches[type] = cs;
				}
				cs.Add(new assetCacheData(name, mainAsset));
			}
		}
	}
}
