// Stand-in for the Unity player (the host): does for the game what the device's player does. It starts the game
// server stand-in on a free loopback port and sets GAME_SERVER_URL to it, sets GAME_DATA_DIR (as given, else the
// engine's default folder; the server keeps its users in "<that folder>-server" beside it), creates the GameSystem
// object, fills the scene table and loads "Title". Then it runs frames in real time (30 a second) and reads one
// command a line from standard input, so that a script can be piped in (blank lines and "#" lines are skipped):
//   show                      the open panels, top first, with their labels and <button: label>s
//   press TEXT                taps the reachable button whose label or name is TEXT
//   call PANEL METHOD [ARGS]  calls a public handler of a reachable panel, as a button wired in the prefab would
//   input PANEL FIELD TEXT    types TEXT into the panel's UIInput named FIELD and submits it
//   zone TAG                  stands the player in the nearest zone of that tag, as walking there would
//   wait SECONDS              lets the game run
//   state                     scene, area, date, player
//   quit                      (also at the end of input) closes the game as the device does
// Half a second after each command (or at the end of a wait) it prints what changed on the screen: the scene, the
// date, closed panels, new or changed panels. Script errors go to standard error.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program {
	const double frameTime = 1.0 / 30, settleTime = 0.5;

	static string lastScene, lastDate;
	static Dictionary<GameObject, (string name, string text)> lastPanels = new Dictionary<GameObject, (string, string)>(ReferenceEqualityComparer.Instance);
	static int errorsSeen;
	static bool quit;

	static int Main() {
		Console.OutputEncoding = Encoding.UTF8;
		string dataDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Application.persistentDataPath));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		GameServer server = GameServer.Start(0, dataDir + "-server");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Console.WriteLine("server " + server.Url + ", data " + dataDir);

		new GameObject("GameSystem").AddComponent<GameSystem>();
		addScenes();
		FrameLoop.LoadScene("Title");

		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string l;
			while ((l = Console.ReadLine()) != null) { lines.Add(l); }
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		double last = 0, reportAt = 1.0;
		while (!quit) {
			double now = clock.Elapsed.TotalSeconds;
			FrameLoop.Step((float)Math.Min(now - last, 0.25));
			last = now;
			if (reportAt >= 0 && now >= reportAt) {
				report();
				reportAt = -1;
			}
			if (reportAt < 0) {
				if (lines.TryTake(out string line)) {
					double? settle = run(line.Trim());
					if (settle != null) { reportAt = clock.Elapsed.TotalSeconds + settle.Value; }
				} else if (lines.IsCompleted) {
					break;
				}
			}
			double rest = now + frameTime - clock.Elapsed.TotalSeconds;
			if (rest > 0) { Thread.Sleep(TimeSpan.FromSeconds(rest)); }
		}
		FrameLoop.Quit();
		server.Stop();
		return 0;
	}

	/// <summary>
	/// The scene table. Title and CharacterCreate: a UI root with the scene's root class. Each area scene of the
	/// AreaData table: the object "AreaController" with AreaController, or DungeonController for a dungeon (which
	/// makes its own UI root with DungeonRoot when it is initialised).
	/// </summary>
	static void addScenes() {
		FrameLoop.AddScene("Title", () => scene<TitleRoot>("UI Root"));
		FrameLoop.AddScene("CharacterCreate", () => scene<CharacterCreateRoot>("UI Root"));
		var dungeon = new Dictionary<string, bool>();
		try {
			foreach (AreaName area in Enum.GetValues(typeof(AreaName))) {
				string name = AreaData.GetSceneName(area);
				if (!string.IsNullOrEmpty(name)) { dungeon[name] = dungeon.GetValueOrDefault(name) || AreaData.IsDungeon(area); }
			}
		} catch (Exception e) {
			Console.Error.WriteLine("no area scenes: the AreaData table could not be read (" + e.Message + ")");
		}
		foreach (KeyValuePair<string, bool> s in dungeon) {
			if (s.Value) {
				FrameLoop.AddScene(s.Key, () => scene<DungeonController>("AreaController"));
			} else {
				FrameLoop.AddScene(s.Key, () => scene<AreaController>("AreaController"));
			}
		}
	}

	// Built inactive: loading activates the scene's roots, which wakes their scripts.
	static GameObject[] scene<T>(string name) where T : Component {
		var root = new GameObject(name);
		root.SetActive(false);
		root.AddComponent<T>();
		return new[] { root };
	}

	/// <summary>Runs one command; answers how long to let the game run before reporting, or null for none.</summary>
	static double? run(string line) {
		if (line == "" || line.StartsWith("#")) { return null; }
		Console.WriteLine("> " + line);
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest(int n) { string[] p = line.Split((char[])null, n + 1, StringSplitOptions.RemoveEmptyEntries); return p.Length > n ? p[n].Trim() : ""; }
		try {
			switch (w[0]) {
			case "show":
				List<AbstractPanel> open = PanelView.Open();
				if (open.Count == 0) { Console.WriteLine("(no panel)"); }
				lastPanels.Clear();
				foreach (AbstractPanel p in open) {
					string text = PanelView.Render(p);
					lastPanels[p.gameObject] = (PanelView.Name(p.gameObject), text);
					Console.WriteLine(text);
				}
				return null;
			case "press":
				UIButton button = PanelView.FindButton(rest(1));
				if (button == null) { Console.WriteLine("no button \"" + rest(1) + "\" within reach"); return null; }
				if (!button.isEnabled) { Console.WriteLine("\"" + rest(1) + "\" is off"); return null; }
				button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return settleTime;
			case "call":
				return call(w) ? settleTime : null;
			case "input":
				AbstractPanel panel = PanelView.FindPanel(w.Length > 1 ? w[1] : "", out string why);
				UIInput field = panel != null && w.Length > 2 ? PanelView.FindInput(panel, w[2]) : null;
				if (field == null) { Console.WriteLine(why ?? "no input field " + (w.Length > 2 ? w[2] : "") + " on " + w[1]); return null; }
				field.value = rest(3);
				field.Submit();
				return settleTime;
			case "zone":
				string missing = zone(rest(1));
				if (missing != null) { Console.WriteLine(missing); return null; }
				return settleTime;
			case "wait":
				return double.Parse(rest(1), CultureInfo.InvariantCulture);
			case "state":
				Console.WriteLine("scene: " + SceneManager.GetActiveScene().name);
				Console.WriteLine("area: " + (read(() => { AreaName a = WorldData.LoadCurrentAreaName; return a + " (" + AreaData.GetAreaName(a) + ")"; }) ?? "-"));
				Console.WriteLine("date: " + (date() ?? "-"));
				Console.WriteLine("player: " + (read(() => WorldData.PlayerData?.FullName) ?? "-"));
				return null;
			case "quit":
				quit = true;
				return null;
			default:
				Console.WriteLine("commands: show, press TEXT, call PANEL METHOD [ARGS], input PANEL FIELD TEXT, zone TAG, wait SECONDS, state, quit");
				return null;
			}
		} catch (Exception e) {
			e = (e as TargetInvocationException)?.InnerException ?? e;
			Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
			return settleTime;
		}
	}

	/// <summary>call PANEL METHOD [ARGS]: the first public method of the game's own of that name on the panel's scripts that takes the args.</summary>
	static bool call(string[] w) {
		AbstractPanel panel = PanelView.FindPanel(w.Length > 1 ? w[1] : "", out string why);
		if (panel == null || w.Length < 3) { Console.WriteLine(why ?? "call PANEL METHOD [ARGS]"); return false; }
		string[] args = w.Skip(3).ToArray();
		foreach (MonoBehaviour mb in panel.GetComponents<MonoBehaviour>()) {
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)) {
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != w[2] || m.DeclaringType.Assembly != typeof(AbstractPanel).Assembly
					|| args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.IsOptional)) { continue; }
				object[] values = ps.Select((p, i) => i < args.Length ? convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
				if (m.Invoke(mb, values) is IEnumerator routine) { mb.StartCoroutine(routine); }
				return true;
			}
		}
		Console.WriteLine("no public " + w[2] + " taking " + args.Length + " argument(s) on " + w[1]);
		return false;
	}

	static object convert(string s, Type t) {
		if (t == typeof(string)) { return s; }
		if (t.IsEnum) { return Enum.Parse(t, s, true); }
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Puts the player inside the nearest zone of the tag (its trigger volume); entering is then the game's.</summary>
	static string zone(string tag) {
		Animal player = WorldData.PlayerData?.ViewObject;
		if (player == null) { return "no player in this scene"; }
		Zone target = GameObject.FindGameObjectsWithTag(tag).Select(o => PanelView.Get<Zone>(o)).Where(z => z != null)
			.OrderBy(z => Vector3.Distance(z.transform.position, player.transform.position)).FirstOrDefault();
		if (target == null) { return "no zone " + tag + " here"; }
		Collider volume = PanelView.Get<Collider>(target.gameObject);
		if (volume == null) { return "zone " + tag + " has no trigger volume"; }
		if (player.Agent != null) {
			player.Agent.Warp(volume.bounds.center);
		} else {
			player.transform.position = volume.bounds.center;
		}
		return null;
	}

	/// <summary>The game date as the clock shows it, while a world is loaded.</summary>
	static string date() {
		return read(() => {
			if (WorldData.PlayerData == null) { return null; }
			GameDate t = WorldData.SaveData.Today;
			return string.Format(SystemText.YearFormat.GetText(), t.ValueYear) + " " + string.Format(SystemText.DayFormat.GetText(), t.ValueDay + 1)
				+ " [" + GameDate.SeasonString(t.ValueSeason4) + "] " + GameDate.HourKokuString(t.ValueHour, t.ValueKoku);
		});
	}

	static string read(Func<string> get) {
		try {
			return get();
		} catch (Exception) {
			return null;
		}
	}

	/// <summary>Prints what changed on the screen since the last report, and new script errors.</summary>
	static void report() {
		string scene = SceneManager.GetActiveScene().name;
		if (scene != lastScene) { Console.WriteLine("scene: " + scene); }
		lastScene = scene;
		string today = date();
		if (today != null && today != lastDate) { Console.WriteLine("date: " + today); }
		lastDate = today;
		var now = new Dictionary<GameObject, (string name, string text)>(ReferenceEqualityComparer.Instance);
		foreach (AbstractPanel p in PanelView.Open()) { now[p.gameObject] = (PanelView.Name(p.gameObject), PanelView.Render(p)); }
		foreach (var old in lastPanels) {
			if (!now.ContainsKey(old.Key)) { Console.WriteLine("closed: " + old.Value.name); }
		}
		foreach (var p in now) {
			if (!lastPanels.TryGetValue(p.Key, out var old) || old.text != p.Value.text) { Console.WriteLine(p.Value.text); }
		}
		lastPanels = now;
		if (FrameLoop.Errors.Count < errorsSeen) { errorsSeen = 0; }
		var errors = FrameLoop.Errors.Skip(errorsSeen).GroupBy(e => e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		foreach (var e in errors) { Console.Error.WriteLine("script error: " + e.Key + (e.Count() > 1 ? " (" + e.Count() + " times)" : "")); }
		errorsSeen = FrameLoop.Errors.Count;
	}
}
