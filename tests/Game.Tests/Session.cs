// For the tests: one run of the game on the engine stand-in, on a fresh data folder. Title() starts it as the Player
// does (server stand-in, GameSystem, scene table, scene "Title"); Bare() starts only the server stand-in and the
// GameSystem object. Frames run in fixed steps of 1/30 s, as fast as they go; Dispose closes the game as the device
// does, stops the server and forgets every object and folder. The game is full of statics: tests run one at a time.
// Town() is the fixture for the jobs played in the world: a copy of a new game (First Family, made once per test run
// through character creation and kept as a template), continued from the title to the town in about a second:
//   using Session s = Session.Town();  then s.Me (the player), Session.Panel<T>(), s.Command("zone TAG" / "call PANEL
//   METHOD" / "press TEXT" / "show"; an alert's buttons are "call AlertPanel Button1Click"...), s.Settle() after a
//   command that asks the server, s.PassKoku(n); Restart() and NewDevice() close the game and start it again.
//   Session.Town(LimitedEventType.PvP) plays at hastened time, in the next holding period of an event of that kind.
// Job tests are `public partial class JobTests`, one file per cluster (JobTests.Shops.cs...).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Session : IDisposable {
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	GameServer server;
	bool closed;

	/// <summary>The name the template's player is given at character creation.</summary>
	public const string First = "Robin", Family = "Hale";

	static readonly Lazy<string> template = new Lazy<string>(makeTemplate);

	/// <summary>The users the server stand-in keeps.</summary>
	public ServerUsers ServerUsers { get { return new ServerUsers(DataDir + "-server"); } }

	/// <summary>The player's character.</summary>
	public HumanData Me { get { return WorldData.PlayerData; } }

	/// <summary>The top open panel of that class, or null.</summary>
	public static T Panel<T>() where T : AbstractPanel {
		return AbstractRoot.Find()?.FindPanels<T>().LastOrDefault();
	}

	/// <summary>The area scene has started and the player walks (the world's clock runs while no panel holds it).</summary>
	public static bool InTown {
		get {
			AreaController area = AreaController.Instance;
			return area != null && area.CurrentState == AreaController.State.Walking;
		}
	}

	Session() {
		FrameLoop.Reset();
		UnityEngine.Random.InitState(1);	// every game draws the same numbers from its start: the same new world each run
		ValbenixGem.ResetGemCache();	// the device's gem count is read from this session's folder
	}

	public static Session Title() {
		var s = new Session();
		Player.Start(s.DataDir);
		s.freshDevice();
		return s;
	}

	/// <summary>The server stand-in and the GameSystem object; during: at hastened time, in the next holding period of a
	/// limited event of that kind.</summary>
	public static Session Bare(LimitedEventType during = LimitedEventType.Unknown) {
		var s = new Session();
		hastenTo(during);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", s.DataDir);
		s.server = GameServer.Start(0, s.DataDir + "-server");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", s.server.Url);
		new GameObject("GameSystem").AddComponent<GameSystem>();
		s.freshDevice();
		return s;
	}

	/// <summary>A new game: title, terms, guest login, the character made the quick way (automatic, a woman, named
	/// First Family), the new world, the town.</summary>
	public static Session NewGame() {
		Session s = CharacterCreate();
		s.Command("call CharacterCreatePanel AutoButtonClick");
		s.Command("call AlertPanel Button2Click");
		s.Command("input CharacterCreatePanel NameInputField " + First);
		s.Command("input CharacterCreatePanel FamilyInputField " + Family);
		s.Command("press CharacterCreatePanel/NextButton");
		s.Command("press CharacterCreatePanel/NextButton");
		s.UntilTown();
		return s;
	}

	/// <summary>A fresh device at character creation (J01's path), the caution read.</summary>
	public static Session CharacterCreate() {
		Session s = Title();
		s.Until(() => Panel<TitlePanel>() != null);
		s.Command("press MaskCollider");
		s.Command("call TermsOfServicePanel AgreeButtonClick");
		s.Until(() => Panel<CharacterCreatePanel>() != null && Panel<AlertPanel>() != null);
		s.Command("call AlertPanel Button1Click");
		return s;
	}

	/// <summary>A copy of the template's new game, continued from the title to the town; during: at hastened time, in the
	/// next holding period of a limited event of that kind.</summary>
	public static Session Town(LimitedEventType during = LimitedEventType.Unknown) {
		var s = new Session();
		copy(template.Value, s.DataDir);
		copy(template.Value + "-server", s.DataDir + "-server");
		hastenTo(during);
		Player.Start(s.DataDir);
		s.freshDevice();
		s.Continue();
		return s;
	}

	/// <summary>Hastens the server stand-in's clock to an hour past a date (Japan time, as the master tables write it); the
	/// game hears it with the next reply.</summary>
	public static void HastenTo(string date) {
		GameServer.Ahead = GameSystem.DateString2Time(date, DateTime.MinValue).AddHours(1) - DateTime.UtcNow.AddHours(9);
	}

	// the start of the next holding period of that kind in the server's events table (the tables beside the tests)
	static void hastenTo(LimitedEventType kind) {
		if (kind == LimitedEventType.Unknown) { return; }
		string now = GameSystem.Date2String(DateTime.UtcNow.AddHours(9));
		var table = (List<object>)MiniJSON.Json.Deserialize(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "master", "master_limited_event.json")));
		HastenTo(table.Cast<Dictionary<string, object>>().Select(row => (type: (string)row["type"], beg: (string)row["beg_date"]))
			.First(e => e.type == kind.ToString() && string.CompareOrdinal(e.beg, now) > 0).beg);
	}

	// beside the tests (one run at a time uses a build), made again by each run
	static string makeTemplate() {
		string dir = Path.Combine(AppContext.BaseDirectory, "town");
		foreach (string d in new[] { dir, dir + "-server" }) {
			if (Directory.Exists(d)) { Directory.Delete(d, true); }
		}
		using (Session s = NewGame()) {
			s.Close();
			copy(s.DataDir, dir);
			copy(s.DataDir + "-server", dir + "-server");
		}
		return dir;
	}

	static void copy(string from, string to) {
		foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories)) {
			string target = Path.Combine(to, Path.GetRelativePath(from, file));
			Directory.CreateDirectory(Path.GetDirectoryName(target));
			File.Copy(file, target);
		}
	}

	/// <summary>Closes the game as the device does and starts it again on the same folders, at the title.</summary>
	public void Restart() {
		Close();
		FrameLoop.Reset();
		closed = false;
		Player.Start(DataDir);
		freshDevice();
	}

	/// <summary>Another device on the same server: closes this game and starts one at the title, on a fresh data folder
	/// whose server stand-in keeps a copy of this one's users.</summary>
	public Session NewDevice() {
		Close();
		FrameLoop.Reset();
		var s = new Session();
		copy(DataDir + "-server", s.DataDir + "-server");
		Player.Start(s.DataDir);
		s.freshDevice();
		return s;
	}

	/// <summary>At the title of a saved game: a tap, then the master check, login, the user data and the area scene.</summary>
	public void Continue() {
		Until(() => Panel<TitlePanel>() != null);
		Command("press MaskCollider");
		UntilTown();
	}

	/// <summary>Runs frames until the player walks in an area, closing what the world puts up on arrival (login bonus...),
	/// and no request is in flight.</summary>
	public void UntilTown() {
		Until(() => { Dismiss(); return InTown && !WorldData.IsPauseWorld && Idle; }, 60);
	}

	/// <summary>No save running and no request to the server in flight, so no loading panel (frames run faster than the
	/// replies come).</summary>
	public static bool Idle {
		get {
			GameSystem game = GameSystem.Instance;
			return !game.IsNowSaving && !game.HttpManager.IsCommunication && AbstractRoot.Find()?.IsNowLoadingPanel != true;
		}
	}

	/// <summary>Runs frames until the requests a command started have their replies.</summary>
	public void Settle() {
		Until(() => Idle);
	}

	/// <summary>
	/// Answers what the world puts up by itself, if it is on top: a talk (tap on, the greeting or the first answer), an achievement, the
	/// login bonus, a notice, the review asked after the marriage achievement (No). True if there was one.
	/// </summary>
	public static bool Dismiss() {
		AbstractPanel[] open = AbstractRoot.Find()?.FindPanels<AbstractPanel>().ToArray() ?? new AbstractPanel[0];
		AbstractPanel top = open.LastOrDefault();
		switch (top) {
		case AlertPanel review when open.Length > 1 && open[open.Length - 2] is AchievementGetPanel:
			review.Button1Click();
			return true;
		case TalkPanel talk:
			if (talk.IsWaitChoice) {
				(Greeting(talk) ?? talk.ChoiceButtons[0]).gameObject.SendMessage("OnClick");
			} else {
				talk.ListBackGroundClick();
			}
			return true;
		case AchievementGetPanel:
		case LoginBonusPanel:
		case NoticeInfoPanel:
			top.CloseButtonClick();
			return true;
		}
		return false;
	}

	/// <summary>The greeting among the player's opening lines, if offered (the lines come narrowest first, so the first
	/// may be a duel or a date).</summary>
	public static TalkButtonChoice Greeting(TalkPanel talk) {
		return talk.ChoiceButtons.FirstOrDefault(c => c.gameObject.activeSelf && c.transform.Find("Label").GetComponent<UILabel>().text == "Say hello");
	}

	/// <summary>
	/// Lets koku of game time pass (a koku is 30 s), answering whoever comes to talk and closing popups; frames of a
	/// quarter second, the longest the Player runs (about a third of a second a koku).
	/// </summary>
	public void PassKoku(int koku) {
		int until = WorldData.SaveData.Today.Value + koku;
		Until(() => { Dismiss(); return WorldData.SaveData.Today.Value >= until; }, 5 + 2 * koku, 0.25f);
	}

	// no account remembered from an earlier run in this process, nor the area it was in (a new process reads that from
	// the device's PlayerPrefs)
	void freshDevice() {
		WorldData.CacheClear();
		typeof(WorldData).GetField("currentAreaName", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, AreaName.unknown);
	}

	/// <summary>Runs frames (of step seconds) until done() holds; fails after seconds of real time, naming the script errors
	/// seen and showing the open panels.</summary>
	public void Until(Func<bool> done, double seconds = 20, float step = 1f / 30) {
		var clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) {
				Assert.Fail("timed out after " + seconds + " s; script errors: " + Errors() + "\n" + Player.Command("show"));
			}
			FrameLoop.Step(step);
			Thread.Sleep(1);
		}
	}

	/// <summary>Loads every master table from the server stand-in, as the title does on a fresh device.</summary>
	public void LoadMasters() {
		var tables = ((Master.Type[])Enum.GetValues(typeof(Master.Type))).Select(t => new MasterRequest(t)).ToList();
		Until(() => tables.All(r => r.IsFinished));
	}

	/// <summary>A Player command and what it answers.</summary>
	public string Command(string line) {
		return Player.Command(line);
	}

	/// <summary>The script errors caught so far, distinct.</summary>
	public static string Errors() {
		return FrameLoop.Errors.Count == 0 ? "none" : string.Join("; ", FrameLoop.Errors.Select(e => e.GetType().Name + ": " + e.Message).Distinct());
	}

	/// <summary>Closes the game as the device does (the game saves) and stops the server stand-in; the folders stay.</summary>
	public void Close() {
		if (closed) { return; }
		closed = true;
		// a save under way ends first: the game's statics (the save's temporary folder) outlive the session here
		for (int i = 0; i < 3000 && GameSystem.Instance != null && GameSystem.Instance.IsNowSaving; i++) {
			FrameLoop.Step(1f / 30);
			Thread.Sleep(1);
		}
		if (server == null) {
			Player.Stop();
		} else {
			FrameLoop.Quit();
			server.Stop();
		}
	}

	public void Dispose() {
		Close();
		FrameLoop.Reset();
		GameServer.Ahead = TimeSpan.Zero;
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		foreach (string dir in new[] { DataDir, DataDir + "-server" }) {
			if (Directory.Exists(dir)) { Directory.Delete(dir, true); }
		}
	}
}
