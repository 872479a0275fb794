/*
 * Tracks the player's achievements: which kinds are completed, which completions still wait to be
 * shown, a counter per Condition, and the set of cooked item ids. Every change sets the
 * non-serialized changed flag, which callers read and reset. A new instance starts as changed and
 * a loaded one does not. Display text comes from one shared JSON dictionary keyed by the Kind
 * name, loaded once with an English fallback. Save5792 and Load5792 write and read the four
 * collections in the same fixed order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 達成型サクセス（実績）：達成状態、表示待ちの通知、回数の記録、料理した品
/// 文言は Resources/Text/Achievement_xx（Kind 名ごとに title・description・finish・sort・icon）
/// </summary>
[Serializable]
public class AchievementData
{
	/// <summary>
	/// Kinds are stored as ushort values. Saved data therefore depends on the numeric order of
	/// these members, and inserting one in the middle shifts the meaning of every later saved
	/// value.
	/// </summary>
	public enum Kind
	{
		None = 0,
		// 暮らし
		GrowUp, Generation, Longevity, MakeAccount, FirstMoving, BuyMansion, Rich, Royal, People,
		Disguise, FirstSmell, FirstStair, FirstDataRoom, FirstAquarium, LibraryTalk, FirstGuide, Summon,
		// 仕事
		FirstSow, FirstHarvest, FishingExpert, TestFarmer, Farmer, FarmerSenior, FarmerVice, FarmerLeader,
		TestGunner, Gunner, GunnerSenior, GunnerLeader, TestKnight, Knight, KnightSenior, KnightLeader,
		TestStriker, MartialArtsOrg, TestPriest, TestKing, Monarch, Assemblyman, Chairman, TopSeat,
		// 戦い
		FirstPractice, WinPractice, FirstDungeon, Party, FitstBossKillCD2Final, FangoWeapon, VolgoWeapon,
		WeaponLv_Max, SkillLv_Max, DDCWinner, DragonSlayer, EnaChild,
		// 人付き合い
		Talk, Gift, CloseFriend, BestFriend, Butterfly, Popular, Handler, FirstLover, FirstFiance,
		Marriage, LostLove, MoteKing, MoteQueen,

		Count,		// 番兵（クエストの「実績なし」）
	}

	/// <summary>回数を数える出来事</summary>
	public enum Condition
	{
		/// <summary>
		/// Counters are keyed by the (uint) value of these members, so their order also fixes the
		/// saved keys.
		/// </summary>
		All3S, Speed, Stamina, Spirit,
		Dada, Insect, Honey, Milk, Shear, Mine, PickFlower, PickGrass, PickHerb, Harvest, Garden,
		Goshi, Treasure, Smith, Make,
		Date, Kiss, Friend, MatchWin, Gold, Gem,
	}

	public enum SortType
	{
		None = 0,
		Life,
		Work,
		Fight,
		Friend,
	}

	/// <summary>
	/// Not serialized, so after deserialization the flag starts false.
	/// </summary>
	[NonSerialized]
	private bool changed;
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<ushort> completes;
	private List<ushort> waitViews;
	private Dictionary<uint, int> counts;
	private List<uint> cookeds;

	public AchievementData()
	{
		changed = true;
		completes = new List<ushort>();
		waitViews = new List<ushort>();
		counts = new Dictionary<uint, int>();
		cookeds = new List<uint>();
	}

	#region 達成
	public bool IsCompleted(Kind kind)
	{
		return completes.Contains((ushort)kind);
	}

	public bool IsCompleted(List<Kind> kinds)
	{
		if (kinds != null) {
			foreach (Kind kind in kinds) {
				// Count is the "no achievement" marker and is skipped. A null or empty list counts
				// as completed.
				if (kind != Kind.Count && !IsCompleted(kind)) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>達成（初めてなら通知を待たせて真）</summary>
	public bool SetComplete(Kind kind)
	{
		// Kinds out of range, kinds already completed, and any call while initial data is being
		// made are refused. Each kind is therefore recorded, queued for display and reported at
		// most once.
		if (kind <= Kind.None || kind >= Kind.Count || IsCompleted(kind) || WorldData.IsMakingInitialData) {
			return false;
		}
		completes.Add((ushort)kind);
		waitViews.Add((ushort)kind);
		changed = true;
		ValbenixKPI.SendAchievement(kind);
		return true;
	}

	public bool SetCompletes(List<Kind> kinds)
	{
		if (kinds == null) {
			return false;
		}
		foreach (Kind kind in kinds) {
			// The result of each single completion is ignored. True only means the list was not
			// null.
			SetComplete(kind);
		}
		return true;
	}

	public void Cancel(Kind kind)
	{
		if (completes.Remove((ushort)kind)) {
			// The pending display is removed only when the kind had actually been completed.
			waitViews.Remove((ushort)kind);
			changed = true;
		}
	}

	public bool IsWaitView { get { return waitViews.Count > 0; } }

	public List<Kind> WaitViewList { get { return waitViews.ConvertAll(k => (Kind)k); } }

	public void RemoveWaitView(Kind kind)
	{
		if (waitViews.Remove((ushort)kind)) {
			changed = true;
		}
	}

	/// <summary>一覧に並べる実績</summary>
	public List<Kind> ActiveList {
		get {
			var list = new List<Kind>();
			// Every kind strictly between None and Count is listed, whether completed or not.
			for (Kind k = Kind.None + 1; k < Kind.Count; ++k) {
				list.Add(k);
			}
			return list;
		}
	}
	#endregion

	#region 回数
	public void UpdateCount(Condition cond, int add = 1)
	{
		int now;
		// A missing key reads as 0, so the first call with add 1 stores 1.
		counts.TryGetValue((uint)cond, out now);
		counts[(uint)cond] = now + add;
		changed = true;
	}

	public int CurrentCount(Condition cond)
	{
		int now;
		counts.TryGetValue((uint)cond, out now);
		return now;
	}
	#endregion

	#region 料理
	public bool IsCooked(uint itemId)
	{
		return cookeds.Contains(itemId);
	}

	public void SetCooked(uint itemId)
	{
		// Item id 0 is never recorded, and duplicates are ignored.
		if (itemId != 0 && !cookeds.Contains(itemId)) {
			cookeds.Add(itemId);
			changed = true;
		}
	}
	#endregion

	#region 文言
	/// <summary>
	/// The cache is static and shared by all instances. It is filled once and never cleared, so a
	/// later language change does not reload it.
	/// </summary>
	[NonSerialized]
	private static Dictionary<string, object> cacheTexts;

	private static Dictionary<string, object> texts {
		get {
			if (cacheTexts == null) {
				// Tries the current language's resource, then the English one, then an empty
				// dictionary, so lookups never see null.
				cacheTexts = ResourceLoad.Json("Achievement" + LanguageSettings.ResourceFooter) ?? ResourceLoad.Json("Achievement_en") ?? new Dictionary<string, object>();
			}
			return cacheTexts;
		}
	}

	private static string text(Kind kind, string key)
	{
		var dic = texts.ContainsKey(kind.ToString()) ? texts[kind.ToString()] as Dictionary<string, object> : null;
		return (dic != null && dic.ContainsKey(key)) ? dic[key] as string : null;
	}

	/// <summary>
	/// Fallbacks: the title falls back to the Kind name, the description to empty, the finish
	/// message to the description, and the icon to a name built from the lowercased Kind name.
	/// </summary>
	public string GetTitle(Kind kind) { return text(kind, "title") ?? kind.ToString(); }
	public string GetDescription(Kind kind) { return text(kind, "description") ?? string.Empty; }
	public string GetFinishMessage(Kind kind) { return text(kind, "finish") ?? GetDescription(kind); }
	public string GetIconName(Kind kind) { return text(kind, "icon") ?? "achievement_" + kind.ToString().ToLower(); }

	public SortType GetSortType(Kind kind)
	{
		string sort = text(kind, "sort");
		// A missing sort entry gives None.
		return (sort != null) ? EnumUtility.Parse<SortType>(sort) : SortType.None;
	}

	public static string GetSortTypeText(SortType sortType)
	{
		if (sortType == SortType.None) {
			return SystemText.All.GetText();
		}
		var dic = texts.ContainsKey("SortTypes") ? texts["SortTypes"] as Dictionary<string, object> : null;
		// A missing translation falls back to the enum name.
		return (dic != null && dic.ContainsKey(sortType.ToString())) ? dic[sortType.ToString()] as string : sortType.ToString();
	}
	#endregion

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(completes);
		SaveManager.Write(waitViews);
		SaveManager.Write(counts);
		SaveManager.Write(cookeds);
	}

	public static AchievementData Load5792()
	{
		// The read order must match the write order in Save5792. A null read is replaced by an
		// empty collection.
		var ad = new AchievementData();
		ad.completes = SaveManager.ReadListUShort() ?? new List<ushort>();
		ad.waitViews = SaveManager.ReadListUShort() ?? new List<ushort>();
		ad.counts = SaveManager.ReadDictUintInt() ?? new Dictionary<uint, int>();
		ad.cookeds = SaveManager.ReadListUInt() ?? new List<uint>();
		// Set after construction, because the constructor marks new data as changed.
		ad.changed = false;
		return ad;
	}
	#endregion
}
