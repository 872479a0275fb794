/*
 * Drives the daily calendar from Check, which is called with the current game time. A new day runs
 * the once-a-day world updates and rebuilds that day's row list, and each new time value starts
 * the rows set for that hour and koku. A started event is queued in pendings when the visible
 * player is in its area; otherwise its silent handler runs at once, found by reflection and called
 * with SendMessage. DelayEventPC takes queued events one at a time and falls back to the silent
 * handler if the player has left. Events started from conversations pass their two participants
 * through talkEventArgs, which the matching silent handler takes once.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 暦とイベントの進行
/// 刻ごとに Check を受け、日が変わったら一日の処理をし、その刻の予定（Resources/Text/ScheduleData）を始める。
/// プレイヤーがその場にいればイベントとして見せ（AreaController.MakeEvent、DelayEventPC で順に）、
/// いなければ見せずに結果だけを出す（SendMessage("silentEvent" + イベント名)）。
/// イベントの名前・説明・アイコンは Resources/Text/ScheduleText_jp / _en（イベント名 TAB アイコン TAB 名前 TAB 説明）。
/// </summary>
public class ScheduleSystem : MonoBehaviour
{
	/// <summary>
	/// Label names are also the prefab names, the keys in the text file and the silentEvent method
	/// suffixes, because all of these are looked up by the label's string.
	/// </summary>
	public enum EventLabel
	{
		/// <summary>
		/// Unknown and unknown are aliases of None, so parsing either spelling gives value 0.
		/// </summary>
		None = 0,
		Unknown = None,
		unknown = None,

		// 式典・行事
		NewYear,
		Coronation,
		Festival1,
		StarDay,
		Contest,
		ContestPartB,
		ContestPartC,
		Assembly,
		AssemblyPartB,
		AssemblyPartC,
		AssemblyPartD,
		President,
		PresidentPartB,
		GunnerElection,
		GunnerElectionPartB,

		// 学校
		School,
		Admission,
		Graduation,

		// 仲間内
		KnightNewYear,
		KnightYearEnd,
		StrikersNewYear,
		StrikersYearEnd,
		GunnerNewYear,
		GunnerYearEnd,
		FarmerNewYear,
		FarmerYearEnd,
		FarmerFestival,
		FarmerWheatCropBeg,
		FarmerWheatCropEnd,
		FarmerFruitCropBeg,
		FarmerFruitCropEnd,
		FarmerWheatPlantBeg,
		FarmerWheatPlantEnd,

		// 試合
		OpenKnight,
		KnightCup1,
		KnightCup2,
		CloseKnight,
		OpenChoose,
		ChooseCup1,
		ChooseCup2,
		CloseChoose,
		OpenStrikersLeague,
		StrikersLeague1,
		StrikersLeague2,
		CloseStrikersLeague,
		OpenDDCup,
		DragonDropCup1,
		DragonDropCup2,
		CloseDDCup,
		DragonBattle1,
		DragonBattle2,
		DragonSlayer,
		ArenaBegin,
		ArenaEnd,

		// 家族
		Critical,
		Funeral,
		Born,
		BornPartB,
		MarriagePartA,
		MarriagePartB,
		Birthday,
		WeddingAniv,
		Dinner,

		// 会話から起きるもの
		LoverDate,
		LoverDate01,
		LoverDate02,
		LoverDate03,
		LoverDate04,
		LoverDate05,
		LoverDate06,
		LoverDate07,
		LoverDate08,
		LoverDate09,
		LoverDate10,
		PlayFriend,
		Drink,
		Drink2,
		ChildDate,
		ParentDate1,
		ParentDate2,
		ParentDate3,
		ParentDate4,
		NewPriestMaster,
		NewPriestSlave,
		NewMikoMaster,
		NewMikoSlave,
		NextStriker,
	}

	/// <summary>プレイヤーの前で始めるのを待っているイベント</summary>
	private class Pending
	{
		public EventLabel Label;
		public AreaName Area;
	}

	/// <summary>イベント名ごとの表示情報</summary>
	private class Info
	{
		public string Icon;
		public string Title;
		public string Description;
	}

	/// <summary>
	/// Set in Awake. The static ResetTitle goes through it, so it does nothing before this
	/// component wakes.
	/// </summary>
	private static ScheduleSystem instance;

	/// <summary>
	/// Loaded on first use of ListEventsAll and kept from then on.
	/// </summary>
	private List<ScheduleData> listEvents;
	private Dictionary<EventLabel, Info> infos;
	/// <summary>
	/// Rows whose year and day match the current day; rebuilt on each day change and in
	/// ResetSchedule.
	/// </summary>
	private List<ScheduleData> todayEvents = new List<ScheduleData>();
	/// <summary>
	/// First-in, first-out queue of events waiting to be shown to the player. While it is
	/// non-empty, IsSkipTimeEvent reports true.
	/// </summary>
	private readonly List<Pending> pendings = new List<Pending>();
	private readonly List<string> delayMessages = new List<string>();
	/// <summary>
	/// Keyed by the label's name, one pair per event name; a later AddTalkEventArg for the same
	/// name overwrites the earlier pair.
	/// </summary>
	private readonly Dictionary<string, AnimalData[]> talkEventArgs = new Dictionary<string, AnimalData[]>();
	/// <summary>
	/// dayKey of the last day handled; -1 makes the next Check run the daily step.
	/// </summary>
	private int lastDay = -1;
	/// <summary>
	/// Last GameDate.Value handled. int.MinValue makes the first Check after a reset always scan
	/// the rows.
	/// </summary>
	private int lastCheck = int.MinValue;

	void Awake()
	{
		instance = this;
	}

	#region 表
	/// <summary>スケジュール表の全行</summary>
	public List<ScheduleData> ListEventsAll
	{
		get
		{
			if (listEvents == null)
			{
				listEvents = new List<ScheduleData>();
				string[] lines = ResourceLoad.Textlines("ScheduleData");
				if (lines != null)
				{
					foreach (string line in lines)
					{
						string text = line.Trim();
						// Blank lines and lines starting with # are skipped.
						if (text.Length == 0 || text.StartsWith("#"))
						{
							continue;
						}
						// Spaces and tabs both separate columns, and a run of them counts as one.
						listEvents.Add(new ScheduleData(text.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)));
					}
				}
			}
			return listEvents;
		}
	}

	private Info getInfo(EventLabel label)
	{
		if (infos == null)
		{
			infos = new Dictionary<EventLabel, Info>();
			string[] lines = ResourceLoad.Textlines("ScheduleText" + LanguageSettings.ResourceFooter);
			if (lines != null)
			{
				foreach (string line in lines)
				{
					string[] cols = line.Split('\t');
					EventLabel key;
					// Lines with fewer than four columns or an unknown event name are ignored; a
					// repeated name keeps the later line.
					if (cols.Length >= 4 && Enum.TryParse(cols[0], out key))
					{
						infos[key] = new Info { Icon = cols[1], Title = cols[2], Description = UnityUtility.ReplaceLineCode(cols[3]) };
					}
				}
			}
		}
		Info info;
		return infos.TryGetValue(label, out info) ? info : null;
	}

	/// <summary>イベントのプレハブ（Resources/Event/ の下）</summary>
	public string GetPrefabName(EventLabel label)
	{
		// The prefab name is the enum name itself, so renaming a label also needs its prefab
		// renamed.
		return (label != EventLabel.None) ? label.ToString() : null;
	}

	public string GetIcon(EventLabel label)
	{
		Info info = getInfo(label);
		return (info != null) ? info.Icon : null;
	}

	public string GetTitle(EventLabel label)
	{
		Info info = getInfo(label);
		// Without a text entry the title falls back to the enum name, the icon to null and the
		// description to empty.
		return (info != null) ? info.Title : label.ToString();
	}

	public string GetDescription(EventLabel label)
	{
		Info info = getInfo(label);
		return (info != null) ? info.Description : string.Empty;
	}

	/// <summary>今年その行事がある日（「n日」を並べたもの）</summary>
	public string GetDayString(EventLabel label)
	{
		int year = WorldData.SaveData.Today.ValueYear;
		var days = new List<string>();
		// Tests every day of the current year against all rows with this label. The shown day is
		// 1-based, so day index 0 prints as day 1.
		for (int day = 0; day < GameDate.LimitDay; ++day)
		{
			if (ListEventsAll.Exists(sd => sd.GetLabel == label && sd.TestCalendarHeld(year, day)))
			{
				days.Add(string.Format(SystemText.DayFormat.GetText(), day + 1));
			}
		}
		return string.Join(", ", days);
	}

	/// <summary>行事の開かれるエリア</summary>
	public AreaName FindArea(EventLabel label)
	{
		// Only the first row with this label, in file order, is used.
		ScheduleData sd = ListEventsAll.Find(s => s.GetLabel == label);
		return (sd != null) ? sd.GetArea : AreaName.unknown;
	}

	/// <summary>今日その行事があれば、その行</summary>
	public ScheduleData TestTodayEvent(EventLabel label)
	{
		GameDate today = WorldData.SaveData.Today;
		foreach (ScheduleData sd in ListEventsAll)
		{
			if (sd.GetLabel == label)
			{
				// A row counts only if it has participants today, so a scheduled event with nobody
				// in it gives null.
				List<HumanData> who = sd.TestEnvironment(today.ValueYear, today.ValueDay);
				if (who != null && who.Count > 0)
				{
					return sd;
				}
			}
		}
		return null;
	}

	/// <summary>今日これからの行事に出る人か</summary>
	public bool TestReserve(HumanData man)
	{
		if (man == null)
		{
			return false;
		}
		GameDate today = WorldData.SaveData.Today;
		// Hour and koku are folded into one ordinal with a factor of 4 per hour; for example, hour
		// 2 and koku 3 give 11.
		int now = (int)today.ValueHour * 4 + (int)today.ValueKoku;
		foreach (ScheduleData sd in todayEvents)
		{
			// Rows without a set hour and rows already past are skipped; a row at the current koku
			// still counts.
			if (sd.GetHour() == GameDate.Hour.Limit || (int)sd.GetHour() * 4 + (int)sd.GetKoku() < now)
			{
				continue;
			}
			List<HumanData> who = sd.TestEnvironment(today.ValueYear, today.ValueDay);
			if (who != null && who.Exists(h => h.ManId == man.ManId))
			{
				return true;
			}
		}
		return false;
	}
	#endregion

	#region 進行
	/// <summary>タイトルに戻った：前の世界の予定を忘れる</summary>
	public static void ResetTitle()
	{
		if (instance != null)
		{
			instance.lastDay = -1;
			// ResetSchedule sets lastDay to today again whenever a current date exists, so -1
			// stays only when there is none.
			instance.ResetSchedule();
		}
	}

	/// <summary>世界を読み込んだ：今日の一日の処理は済んでいるものとして、待ちを捨てる</summary>
	public void ResetSchedule()
	{
		pendings.Clear();
		delayMessages.Clear();
		talkEventArgs.Clear();
		lastCheck = int.MinValue;
		GameDate today = WorldData.SaveData.Today;
		if (today != null)
		{
			// Marks today as already handled, so loading a world does not run daily() again.
			lastDay = dayKey(today);
			makeTodayEvents(today);
		}
	}

	private static int dayKey(GameDate date)
	{
		// Unique per day: year 1, day 0 gives LimitDay, one past the last day of year 0.
		return date.ValueYear * GameDate.LimitDay + date.ValueDay;
	}

	private void makeTodayEvents(GameDate today)
	{
		todayEvents = ListEventsAll.FindAll(s => s.TestCalendarYear(today.ValueYear) && s.TestCalendarDay(today.ValueDay));
	}

	/// <summary>刻が進んだ</summary>
	public void Check(GameDate today)
	{
		// The day change runs first, so todayEvents is current before the rows are matched below.
		if (dayKey(today) != lastDay)
		{
			lastDay = dayKey(today);
			makeTodayEvents(today);
			daily(today);
		}
		// Repeat calls with the same Value return here, so rows are not started twice for one time
		// value.
		if (today.Value == lastCheck)
		{
			return;
		}
		lastCheck = today.Value;

		foreach (ScheduleData sd in todayEvents)
		{
			// Only rows set exactly at this hour and koku start now.
			if (sd.GetHour() != today.ValueHour || sd.GetKoku() != today.ValueKoku)
			{
				continue;
			}
			List<HumanData> who = sd.TestEnvironment(today.ValueYear, today.ValueDay);
			if (who == null || who.Count == 0)
			{
				continue;
			}
			AreaName area = sd.GetArea;
			// The participant list is non-empty here, so who[0] exists for rows without an area.
			if (area.IsUnknown())
			{
				area = who[0].HomeArea;
			}
			startEvent(today, sd.GetLabel, area);
		}
	}

	/// <summary>一日の始まりの処理</summary>
	private void daily(GameDate today)
	{
		// Iterates a copy so changes to the dictionary during the calls cannot break the
		// enumeration.
		foreach (AnimalData animal in new List<AnimalData>(WorldData.DictAnimals.Values))
		{
			animal.ToZeroImpression();
		}
		foreach (ProfileData profile in new List<ProfileData>(WorldData.DicProfiles.Values))
		{
			profile.IncDay();
		}
		// 昨日の危篤の人は今日の葬儀へ、命の尽きた人が今日の危篤
		WorldData.SaveData.TomorrowDead = scanDying();
		// 懐妊は一日に一組まで（今日の分を空ける）、今日が出産予定日の母は出産に（TodayBorn）
		WorldData.SaveData.TodayBaby = 0u;
		HumanData.ResetDailyPregnancy();
		WorldData.SaveData.TodayBorn = null;
		scanBorn(today);
		WorldData.ThinkData.InitialyzeDaily();
		WorldData.SaveData.CleanEndEatEvent();
		// Extra step on the year's last day index.
		if (today.ValueDay == GameDate.LimitDay - 1)
		{
			WorldData.SaveData.Init30thMember();
		}

		int gold = WorldInit.InitialyzeDaily();
		// Earnings are queued for PrintDelayPanel rather than shown now, and nothing is queued
		// before the game has started.
		if (gold > 0 && !today.IsBeforeStart)
		{
			delayMessages.Add(SystemText.Earnings.GetText() + " " + string.Format(SystemText.MoneyFormat.GetText(), gold));
		}
		if (today.ValueDay == 0 && !today.IsBeforeStart && WorldData.PlayerData != null)
		{
			ValbenixKPI.SendNewYear();
		}
	}

	/// <summary>命（Life）の尽きた人を一人、危篤にする（その日の夕方に息を引き取る）</summary>
	private static ManID scanDying()
	{
		foreach (HumanData man in WorldData.Companys.DictHumans.Values)
		{
			// Only the first match in dictionary order becomes critical each day; the others are
			// found on later days if they still match.
			if (man.IsLiving && !man.IsFetus && !man.IsEnemyPvP && man.Life <= 0)
			{
				man.SetCriticalCondition();
				return new ManID(man);
			}
		}
		return null;
	}

	/// <summary>今日生まれる子（隠れた胎児）を持つ母を一人、出産にする（その夜の誕生イベントへ）</summary>
	private static void scanBorn(GameDate today)
	{
		foreach (HumanData mama in WorldData.Companys.DictHumans.Values)
		{
			if (mama.IsLiving && mama.IsPregnancy && !mama.IsHaveBaby)
			{
				List<HumanData> babys = mama.GetBabys(true);
				// Compares whole days through dayKey, so the time of day in BirthDay does not
				// matter.
				if (babys != null && babys.Exists(b => dayKey(b.Profile.BirthDay) == dayKey(today)))
				{
					// At most one mother per day is set to give birth.
					mama.SetHaveBaby();
					return;
				}
			}
		}
	}

	private void startEvent(GameDate today, EventLabel label, AreaName area)
	{
		HumanData pc = WorldData.PlayerData;
		// The event is shown only after the start, when not skipping, with an area scene loaded
		// and the visible player standing in that area. Otherwise the result is applied silently.
		if (!today.IsBeforeStart && !WorldData.IsSkipping && AreaController.Instance != null
			&& pc != null && pc.IsView && pc.NowArea.IsEqual(area))
		{
			pendings.Add(new Pending { Label = label, Area = area });
		}
		else
		{
			runSilent(label);
		}
	}

	private void runSilent(EventLabel label)
	{
		string name = "silentEvent" + label;
		// Labels without a silentEvent method are skipped, because Unity's SendMessage would
		// otherwise log a missing-receiver error.
		if (GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null)
		{
			// SendMessage also reaches methods of the same name on other components of this
			// GameObject.
			SendMessage(name);
		}
	}

	/// <summary>プレイヤーの前で始めるイベントがあるあいだは、時間を止める</summary>
	public bool IsSkipTimeEvent { get { return pendings.Count > 0; } }

	/// <summary>待っているイベントを一つ始める（始めたら true）</summary>
	public bool DelayEventPC()
	{
		if (pendings.Count == 0)
		{
			return false;
		}
		AreaController ac = AreaController.Instance;
		HumanData pc = WorldData.PlayerData;
		if (ac == null || pc == null)
		{
			return false;
		}
		Pending first = pendings[0];
		// A dead player also sends the event to silent handling.
		if (!pc.IsLiving || !pc.NowArea.IsEqual(first.Area))
		{
			// その場を離れたので、見せずに済ませる
			pendings.RemoveAt(0);
			runSilent(first.Label);
			return false;
		}
		// A busy area, a busy player or a fade leaves the event queued for a later call. Since
		// only the head is checked, it also holds back the events behind it.
		if (ac.IsEvent || pc.IsEvent || GameSystem.Instance.IsNowFade)
		{
			return false;
		}
		pendings.RemoveAt(0);
		// The event is removed before MakeEvent, so it cannot start twice.
		ac.MakeEvent(GetPrefabName(first.Label), null, null);
		return true;
	}

	/// <summary>溜めておいた知らせを出す</summary>
	public void PrintDelayPanel()
	{
		// While skipping, messages stay queued for a later call.
		if (delayMessages.Count == 0 || WorldData.IsSkipping)
		{
			return;
		}
		AreaRoot root = AreaRoot.FindAreaRoot();
		// Messages are cleared only after they are shown; with no main panel they wait.
		if (root != null && root.MainPanel != null)
		{
			foreach (string msg in delayMessages)
			{
				root.MainPanel.ShowMicroAlert(msg);
			}
			delayMessages.Clear();
		}
	}

	/// <summary>会話から起きたイベントの当事者（次の silentEvent が使う）</summary>
	public void AddTalkEventArg(string eventName, AnimalData owner1, AnimalData owner2)
	{
		talkEventArgs[eventName] = new AnimalData[] { owner1, owner2 };
	}

	private HumanData[] takeTalkEventArg(EventLabel label)
	{
		AnimalData[] args;
		// The entry is removed even when a participant no longer resolves to a human, so old
		// arguments never reach a later event.
		if (talkEventArgs.TryGetValue(label.ToString(), out args))
		{
			talkEventArgs.Remove(label.ToString());
			HumanData o1 = (args[0] != null) ? args[0].GetHuman : null;
			HumanData o2 = (args[1] != null) ? args[1].GetHuman : null;
			// Both participants must resolve to humans, or the result is null.
			if (o1 != null && o2 != null)
			{
				return new HumanData[] { o1, o2 };
			}
		}
		return null;
	}
	#endregion

	#region 見せずに済ませるイベント（SendMessage で呼ばれる）
	// 試合：勝敗を決める（第二部は MatchData から送られてくる）
	private void silentEventKnightCup1() { WorldData.Companys.Matches.UpdateMatch(EventLabel.KnightCup1, false); }
	private void silentEventChooseCup1() { WorldData.Companys.Matches.UpdateMatch(EventLabel.ChooseCup1, false); }
	private void silentEventStrikersLeague1() { WorldData.Companys.Matches.UpdateMatch(EventLabel.StrikersLeague1, false); }
	private void silentEventDragonDropCup1() { WorldData.Companys.Matches.UpdateMatch(EventLabel.DragonDropCup1, false); }
	private void silentEventDragonBattle1() { WorldData.Companys.Matches.UpdateMatch(EventLabel.DragonBattle1, false); }
	// 勝ち名乗り（見せた時と同じく、その日の二人と優勝者が互いに親しくなる）
	private void silentEventKnightCup2() { knightCup2(CompanyKnight.Category.Chivalric); }
	private void silentEventChooseCup2() { knightCup2(CompanyKnight.Category.Choose); }
	private void silentEventStrikersLeague2()
	{
		CompanyStriker strikers = WorldData.Companys.Strikers;
		matchActors(strikers.TodayLeftFighter, strikers.TodayRightFighter, strikers.LeagueWinner);
	}
	private void silentEventDragonDropCup2()
	{
		CompanyDDCup cup = WorldData.Companys.DDCup;
		matchActors(cup.TodayLeft, cup.TodayRight, cup.TournamentWinner);
	}
	// ドラゴン戦の第二部は役者のいない語りだけ（勝敗は第一部で決まっている）
	private void silentEventDragonBattle2() { }

	private void knightCup2(CompanyKnight.Category cat)
	{
		CompanyKnight knights = WorldData.Companys.Knights;
		matchActors(knights.GetTodayLeftFighter(cat), knights.GetTodayRightFighter(cat), knights.GetTournamentWinner(cat));
	}

	/// <summary>イベントの役者（左・右の出場者、優勝者）のうち、生きている人（プレイヤーでない）同士</summary>
	private static void matchActors(params HumanData[] actors)
	{
		// Filters out nulls, dead people and the player before passing the rest to
		// ActorsImpression.
		EventData.ActorsImpression(new List<HumanData>(Array.FindAll(actors, h => h != null && h.IsLiving && !h.IsPlayer)));
	}

	private void silentEventCoronation()
	{
		WorldData.SaveData.KingData.CompleteCoronation();
	}

	/// <summary>収穫祭：釣り大会の表彰</summary>
	private void silentEventFestival1()
	{
		if (WorldData.Companys.FishCompe != null)
		{
			WorldData.Companys.FishCompe.Prize();
		}
	}

	/// <summary>エナコン：男女の投票と表彰</summary>
	private void silentEventContest()
	{
		WorldData.SaveData.NpcEnaVoteMale();
		WorldData.SaveData.NpcEnaVoteFemale();
		WorldData.SaveData.EnaCongraturations();
	}

	/// <summary>議会：その日の議員が議題を出し、賛否を取り、王が裁決する</summary>
	private void silentEventAssembly()
	{
		CompanyLeaders.Groups group;
		switch (WorldData.SaveData.Today.ValueDay)
		{
		// Only these days have a proposing group; on any other day nothing is decided.
		case 2: group = CompanyLeaders.Groups.Knight; break;
		case 10: group = CompanyLeaders.Groups.Gunner; break;
		case 18: group = CompanyLeaders.Groups.Striker; break;
		case 26: group = CompanyLeaders.Groups.Farmer; break;
		default: return;
		}
		HumanData entry = WorldData.Companys.Leaders.GetMember(group);
		if (entry != null)
		{
			// The day's group leader proposes first, then come the NPC steps, the resolution test,
			// the king's choice and the wrap-up, in this order.
			WorldData.SaveData.SelectPolicy(entry, false);
		}
		WorldData.SaveData.SelectPolicyAutoNPC();
		WorldData.SaveData.SetApprovalOrDisapprovalAutoNPC();
		WorldData.SaveData.TestResolution();
		HumanData king = WorldData.SaveData.KingData.Data;
		if (king != null)
		{
			WorldData.SaveData.KingSelectPolicy(king);
		}
		WorldData.SaveData.FinalizeDiscussion();
	}

	/// <summary>社長選び：議員と王が投票する（29日）</summary>
	private void silentEventPresident()
	{
		// Copied so that adding the king and removing the player do not change EventMembers.
		var list = new List<HumanData>(WorldData.Companys.Leaders.EventMembers);
		HumanData king = WorldData.SaveData.KingData.Data;
		if (king != null)
		{
			list.Add(king);
		}
		list.RemoveAll(m => m.IsPlayer);
		for (int i = 0; i < list.Count; ++i)
		{
			// The flag is true only for the last voter.
			WorldData.SaveData.SelectPolicy(list[i], i == list.Count - 1);
		}
		HumanData newPresident = WorldData.SaveData.TestNewPresident;
		if (newPresident != null)
		{
			WorldData.Companys.Leaders.Leader = newPresident;
		}
	}

	/// <summary>紅師団長選挙：団員が候補に投票する</summary>
	private void silentEventGunnerElection()
	{
		List<HumanData> candidates = WorldData.Companys.Gunners.VoteMember();
		if (candidates.Count > 0)
		{
			foreach (HumanData man in WorldData.Companys.Gunners.CurrentMembers)
			{
				if (!man.IsPlayer)
				{
					int index = UnityUtility.RangeRandom(0, candidates.Count);
					// Each non-player member votes for a policy offset from Gunner1 by a randomly
					// chosen candidate index.
					WorldData.SaveData.SelectPolicy(man, (ParliamentaryData.Policy)((int)ParliamentaryData.Policy.Gunner1 + index));
				}
			}
		}
		// Runs even when there are no candidates.
		WorldData.Companys.Gunners.NextChief();
	}

	/// <summary>授業：生徒に学校の点</summary>
	private void silentEventSchool()
	{
		if (WorldData.Companys.School.GetTodayTeacher != null)
		{
			foreach (HumanData student in WorldData.Companys.School.AllStudents)
			{
				student.AddSchoolPoint(SkipData.School);
			}
		}
	}

	/// <summary>入学</summary>
	private void silentEventAdmission()
	{
		foreach (HumanData child in WorldData.Companys.School.Kindergarten())
		{
			// Only children not yet in any group are enrolled.
			if (child.Company == HumanData.Group.Unknown)
			{
				child.ChangeToStudent();
			}
		}
	}

	/// <summary>卒業</summary>
	private void silentEventGraduation()
	{
		// Iterates a copy so the loop is unaffected if a graduate leaves AllStudents.
		foreach (HumanData student in new List<HumanData>(WorldData.Companys.School.AllStudents))
		{
			if (student.Profile.IsAdultAge && student.Profile.IsStudent)
			{
				student.ChangeToAdult();
			}
		}
	}

	/// <summary>危篤：明日亡くなる人が息を引き取る</summary>
	private void silentEventCritical()
	{
		ManID dead = WorldData.SaveData.TomorrowDead;
		if (dead != null && dead.Data != null)
		{
			// Called only when someone actually dies.
			WorldData.SetDisableSimleSavePC();
			dead.Data.Kill();
		}
	}

	/// <summary>出産：今日生まれた子を赤ちゃんにする</summary>
	private void silentEventBorn()
	{
		ManID mother = WorldData.SaveData.TodayBorn;
		if (mother != null && mother.Data != null)
		{
			List<HumanData> babys = mother.Data.GetTodayBabys(true);
			if (babys != null)
			{
				WorldData.SetDisableSimleSavePC();
				foreach (HumanData baby in babys)
				{
					baby.ChangeToBaby();
				}
			}
		}
	}

	/// <summary>結婚式</summary>
	private void silentEventMarriagePartA()
	{
		WeddingData.Info info = WorldData.WeddingSchedules.Today;
		if (info != null && info.Male != null && info.Female != null)
		{
			WorldData.MarriageHumans(info.Male, info.Female, AreaName.unknown);
		}
	}

	// 会話から起きたイベント（owner1 が話しかけた側、owner2 が受けた側）
	private void silentEventNewPriestMaster() { inheritTemple(EventLabel.NewPriestMaster); }
	private void silentEventNewPriestSlave() { inheritTemple(EventLabel.NewPriestSlave); }
	private void silentEventNewMikoMaster() { inheritTemple(EventLabel.NewMikoMaster); }
	private void silentEventNewMikoSlave() { inheritTemple(EventLabel.NewMikoSlave); }

	/// <summary>今の務めの人（owner1）から次の人（owner2）へ</summary>
	private void inheritTemple(EventLabel label)
	{
		HumanData[] owners = takeTalkEventArg(label);
		// Skipped when the talk arguments are gone or both sides are the same person. owner2 is
		// passed first, as the successor.
		if (owners != null && owners[0].ManId != owners[1].ManId)
		{
			WorldData.Companys.Temples.ChangeNextGeneration(owners[1], owners[0]);
		}
	}

	private void silentEventNextStriker()
	{
		HumanData[] owners = takeTalkEventArg(EventLabel.NextStriker);
		if (owners != null && owners[0].ManId != owners[1].ManId)
		{
			WorldData.Companys.Strikers.Inherit(owners[1], owners[0]);
		}
	}

	/// <summary>プロポーズ：婚約して式を予約する</summary>
	private void silentEventLoverDate10()
	{
		HumanData[] owners = takeTalkEventArg(EventLabel.LoverDate10);
		if (owners != null)
		{
			// Opens the proposal panel even on the silent path.
			TalkEffect.OpenProposePanel(owners[0], owners[1]);
		}
	}

	// 見せるだけのイベント（結果は会話の方で済んでいる）
	private void silentEventLoverDate01() { takeTalkEventArg(EventLabel.LoverDate01); }
	private void silentEventLoverDate02() { takeTalkEventArg(EventLabel.LoverDate02); }
	private void silentEventLoverDate03() { takeTalkEventArg(EventLabel.LoverDate03); }
	private void silentEventLoverDate04() { takeTalkEventArg(EventLabel.LoverDate04); }
	private void silentEventLoverDate05() { takeTalkEventArg(EventLabel.LoverDate05); }
	private void silentEventLoverDate06() { takeTalkEventArg(EventLabel.LoverDate06); }
	private void silentEventLoverDate07() { takeTalkEventArg(EventLabel.LoverDate07); }
	private void silentEventLoverDate08() { takeTalkEventArg(EventLabel.LoverDate08); }
	private void silentEventLoverDate09() { takeTalkEventArg(EventLabel.LoverDate09); }
	private void silentEventPlayFriend() { takeTalkEventArg(EventLabel.PlayFriend); }
	private void silentEventDrink() { takeTalkEventArg(EventLabel.Drink); }
	private void silentEventDrink2() { takeTalkEventArg(EventLabel.Drink2); }
	private void silentEventChildDate() { takeTalkEventArg(EventLabel.ChildDate); }
	private void silentEventParentDate1() { takeTalkEventArg(EventLabel.ParentDate1); }
	private void silentEventParentDate2() { takeTalkEventArg(EventLabel.ParentDate2); }
	private void silentEventParentDate3() { takeTalkEventArg(EventLabel.ParentDate3); }
	private void silentEventParentDate4() { takeTalkEventArg(EventLabel.ParentDate4); }
	#endregion
}
