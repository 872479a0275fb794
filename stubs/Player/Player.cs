// Stand-in for the Unity player (the host): does for the game what the device's player does, callable from a
// console (Program) or a test. Start(dataDir) starts the game server stand-in on a free loopback port and sets
// GAME_SERVER_URL to it, sets GAME_DATA_DIR (as given, else the engine's default folder; the server keeps its users
// in "<that folder>-server" beside it), creates the GameSystem object, fills the scene table and loads "Title".
// Frames run in real time (30 a second) while Wait or Command lets the game run. Command(line) runs one command
// (blank lines and "#" lines do nothing):
//   show                      the open panels, top first, with their labels, <slider = value>s and <button: label>s
//   press TEXT                taps the reachable button whose label or name is TEXT, or that TEXT names as a path
//   call PART METHOD [ARGS]   calls a public handler of a part of a reachable panel, as a button wired in the prefab would
//   input PANEL FIELD TEXT    types TEXT into the panel's text field FIELD and submits it, or moves its slider to TEXT
//                             (0 to 1), or picks the item TEXT of its pull-down
//   zone TAG                  stands the player in the nearest zone of that tag, as walking there would
//   walk NAME                 walks the player up to the person or animal of that name in this area, nearer to them than anyone else,
//                             and keeps them beside the one named until the next command
//   wait SECONDS              lets the game run
//   state                     scene, area, date, player
//   quit                      (also at the end of input) closes the game as the device does
// and answers what the player sees: the command's own output, then, after letting the game run half a second (or
// the wait), what changed on the screen: the scene, the date, closed panels, new or changed panels. Script errors
// go to ErrorOut (standard error by default).
// A part is named by a path (PanelView.Find): PANEL, or PANEL/PART/..., or a part of any reachable panel by its name
// (cell_0); NAME:TEXT is the one named NAME that shows TEXT (SkillChangePanel:Slash).
using System;
using System.Collections;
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

public static class Player {
	const double frameTime = 1.0 / 30, settleTime = 0.5;

	static GameServer server;
	static readonly Stopwatch clock = new Stopwatch();
	static double last;
	static string lastScene, lastDate;
	static Dictionary<GameObject, (string name, string text)> lastPanels = new Dictionary<GameObject, (string, string)>(ReferenceEqualityComparer.Instance);
	static int errorsSeen;
	static Animal walkedTo;	// the one that walk named: the player stays beside them until the next command

	/// <summary>Where script errors are written.</summary>
	public static TextWriter ErrorOut = Console.Error;

	/// <summary>True once the quit command has run.</summary>
	public static bool HasQuit { get; private set; }

	/// <summary>Starts the server stand-in and the game at the title; answers the server's URL and the data folder.</summary>
	public static string Start(string dataDir = null) {
		if (!string.IsNullOrEmpty(dataDir)) { Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir); }
		dataDir = Path.TrimEndingDirectorySeparator(Path.GetFullPath(Application.persistentDataPath));
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		server = GameServer.Start(0, dataDir + "-server");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		HasQuit = false;
		lastScene = lastDate = null;
		lastPanels.Clear();
		errorsSeen = 0;

		new GameObject("GameSystem").AddComponent<GameSystem>();
		addScenes();
		FrameLoop.LoadScene("Title");
		clock.Restart();
		last = 0;
		return "server " + server.Url + ", data " + dataDir;
	}

	/// <summary>Closes the game as the device does (the app goes to the background, then closes) and stops the server stand-in.</summary>
	public static void Stop() {
		FrameLoop.Pause(true);
		FrameLoop.Quit();
		server?.Stop();
		server = null;
	}

	/// <summary>One frame, of the real time since the last one (at most a quarter second).</summary>
	public static void Step() {
		double now = clock.Elapsed.TotalSeconds;
		FrameLoop.Step((float)Math.Min(now - last, 0.25));
		last = now;
		if (walkedTo != null) { standBeside(walkedTo); }
	}

	/// <summary>Lets the game run for seconds of real time, at 30 frames a second.</summary>
	public static void Wait(double seconds) {
		double until = clock.Elapsed.TotalSeconds + seconds;
		do {
			double start = clock.Elapsed.TotalSeconds;
			Step();
			double rest = start + frameTime - clock.Elapsed.TotalSeconds;
			if (rest > 0) { Thread.Sleep(TimeSpan.FromSeconds(rest)); }
		} while (clock.Elapsed.TotalSeconds < until);
	}

	/// <summary>Runs one command, lets the game run, and answers what the command printed and what changed on the screen.</summary>
	public static string Command(string line) {
		var output = new StringBuilder();
		double? settle = run(line.Trim(), output);
		if (settle != null) {
			Wait(settle.Value);
			output.Append(Report());
		}
		return output.ToString();
	}

	/// <summary>
	/// The scene table. Title and CharacterCreate: a UI root with the scene's root class. Each area scene of the
	/// AreaData table: the object "AreaController" with AreaController, or DungeonController for a dungeon (which
	/// makes its own UI root with DungeonRoot when it is initialised), and what AreaScene puts in the area.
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
			ErrorOut.WriteLine("no area scenes: the AreaData table could not be read (" + e.Message + ")");
		}
		foreach (KeyValuePair<string, bool> s in dungeon) {
			if (s.Value) {
				FrameLoop.AddScene(s.Key, () => AreaScene.Build(s.Key, scene<DungeonController>("AreaController")));
			} else {
				FrameLoop.AddScene(s.Key, () => AreaScene.Build(s.Key, scene<AreaController>("AreaController")));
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
	static double? run(string line, StringBuilder o) {
		if (line == "" || line.StartsWith("#")) { return null; }
		walkedTo = null;
		o.AppendLine("> " + line);
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string rest(int n) { string[] p = line.Split((char[])null, n + 1, StringSplitOptions.RemoveEmptyEntries); return p.Length > n ? p[n].Trim() : ""; }
		try {
			switch (w[0]) {
			case "show":
				List<AbstractPanel> open = PanelView.Open();
				if (open.Count == 0) { o.AppendLine("(no panel)"); }
				lastPanels.Clear();
				foreach (AbstractPanel p in open) {
					string text = PanelView.Render(p);
					lastPanels[p.gameObject] = (PanelView.Name(p.gameObject), text);
					o.AppendLine(text);
				}
				return null;
			case "press":
				UIButton button = PanelView.FindButton(rest(1));
				if (button == null) { o.AppendLine("no button \"" + rest(1) + "\" within reach"); return null; }
				if (!button.isEnabled) { o.AppendLine("\"" + rest(1) + "\" is off"); return null; }
				button.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				return settleTime;
			case "call":
				return call(w, o) ? settleTime : null;
			case "input":
				string why = "input PANEL FIELD TEXT";
				GameObject control = w.Length > 2 ? PanelView.Find(w[1] + "/" + w[2], out why) : null;
				string wrong = control != null ? PanelView.Input(control, rest(3)) : why;
				if (wrong != null) { o.AppendLine(wrong); return null; }
				return settleTime;
			case "zone":
				string missing = zone(rest(1));
				if (missing != null) { o.AppendLine(missing); return null; }
				return settleTime;
			case "walk":
				string nobody = walk(rest(1));
				if (nobody != null) { o.AppendLine(nobody); return null; }
				return settleTime;
			case "wait":
				return double.Parse(rest(1), CultureInfo.InvariantCulture);
			case "state":
				o.AppendLine("scene: " + SceneManager.GetActiveScene().name);
				o.AppendLine("area: " + (read(() => { AreaName a = WorldData.LoadCurrentAreaName; return a + " (" + AreaData.GetAreaName(a) + ")"; }) ?? "-"));
				o.AppendLine("date: " + (date() ?? "-"));
				o.AppendLine("player: " + (read(() => WorldData.PlayerData?.FullName) ?? "-"));
				return null;
			case "quit":
				HasQuit = true;
				return null;
			default:
				o.AppendLine("commands: show, press TEXT, call PART METHOD [ARGS], input PANEL FIELD TEXT, zone TAG, walk NAME, wait SECONDS, state, quit");
				return null;
			}
		} catch (Exception e) {
			e = (e as TargetInvocationException)?.InnerException ?? e;
			o.AppendLine("error: " + e.GetType().Name + ": " + e.Message);
			ErrorOut.WriteLine(e);
			return settleTime;
		}
	}

	/// <summary>call PART METHOD [ARGS]: the first public method of the game's own of that name on the part's scripts that takes the args.</summary>
	static bool call(string[] w, StringBuilder o) {
		GameObject part = PanelView.Find(w.Length > 1 ? w[1] : "", out string why);
		if (part == null || w.Length < 3) { o.AppendLine(why ?? "call PART METHOD [ARGS]"); return false; }
		string[] args = w.Skip(3).ToArray();
		foreach (MonoBehaviour mb in part.GetComponents<MonoBehaviour>()) {
			foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)) {
				ParameterInfo[] ps = m.GetParameters();
				if (m.Name != w[2] || m.DeclaringType.Assembly != typeof(AbstractPanel).Assembly
					|| args.Length > ps.Length || ps.Skip(args.Length).Any(p => !p.IsOptional)) { continue; }
				object[] values = ps.Select((p, i) => i < args.Length ? convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
				if (m.Invoke(mb, values) is IEnumerator routine) { mb.StartCoroutine(routine); }
				return true;
			}
		}
		o.AppendLine("no public " + w[2] + " taking " + args.Length + " argument(s) on " + w[1]);
		return false;
	}

	static object convert(string s, Type t) {
		if (t == typeof(string)) { return s; }
		if (t.IsEnum) { return Enum.Parse(t, s, true); }
		return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>Puts the player just outside the nearest zone of the tag and walks them into its trigger volume; entering is then the game's.</summary>
	static string zone(string tag) {
		Animal player = WorldData.PlayerData?.ViewObject;
		if (player == null) { return "no player in this scene"; }
		Zone target = GameObject.FindGameObjectsWithTag(tag).Select(o => PanelView.Get<Zone>(o)).Where(z => z != null)
			.OrderBy(z => Vector3.Distance(z.transform.position, player.transform.position)).FirstOrDefault();
		if (target == null) { return "no zone " + tag + " here"; }
		Collider volume = PanelView.Get<Collider>(target.gameObject);
		if (volume == null) { return "zone " + tag + " has no trigger volume"; }
		// a player who stands in the zone (a walk-in that a talk stopped, or saved there) is put clear of it with its own
		// collider, so that it leaves the zone and enters it again
		bool inside = player.IsStayZone(target) && player.Collider != null;
		float clear = volume.bounds.extents.x + (inside ? player.Collider.bounds.extents.x : 0f) + 0.5f;
		Vector3 outside = volume.bounds.center + new Vector3(clear, 0f, 0f);
		if (player.Agent != null) {
			player.Agent.Warp(outside);
			player.PlayerMove(volume.bounds.center);
		} else {
			player.transform.position = volume.bounds.center;
		}
		return null;
	}

	/// <summary>Walks the player up to the one of that name (full or first name) standing in this area, nearer than anyone else.</summary>
	static string walk(string name) {
		Animal player = WorldData.PlayerData?.ViewObject;
		if (player == null) { return "no player in this scene"; }
		Animal target = WorldData.CurrentAreaAnimals.Where(a => !a.IsPlayer && (a.FullName == name || a.Name == name))
			.Select(a => a.ViewObject).FirstOrDefault(v => v != null && !v.Data.IsHide && v.transform.position.y > GameSystem.SubspacePosition1.y);
		if (target == null) { return "nobody named " + name + " here"; }
		walkedTo = target;
		standBeside(target);
		return null;
	}

	/// <summary>Stands the player a step to the side of target, nearer where another stands close to them, so that target is the
	/// nearest to the player.</summary>
	static void standBeside(Animal target) {
		Animal player = WorldData.PlayerData?.ViewObject;
		if (player == null) { return; }
		float others = WorldData.CurrentAreaAnimals.Select(a => a.ViewObject).Where(v => v != null && v != target && v != player)
			.Select(v => Vector3.Distance(v.transform.position, target.transform.position)).DefaultIfEmpty(3f).Min();
		Vector3 beside = target.transform.position + new Vector3(Mathf.Min(1f, others / 3f), 0f, 0f);
		if (player.Agent != null) {
			player.Agent.Warp(beside);
		} else {
			player.transform.position = beside;
		}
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

	/// <summary>What changed on the screen since the last report; new script errors go to ErrorOut.</summary>
	public static string Report() {
		var o = new StringBuilder();
		string scene = SceneManager.GetActiveScene().name;
		if (scene != lastScene) { o.AppendLine("scene: " + scene); }
		lastScene = scene;
		string today = date();
		if (today != null && today != lastDate) { o.AppendLine("date: " + today); }
		lastDate = today;
		var now = new Dictionary<GameObject, (string name, string text)>(ReferenceEqualityComparer.Instance);
		foreach (AbstractPanel p in PanelView.Open()) { now[p.gameObject] = (PanelView.Name(p.gameObject), PanelView.Render(p)); }
		foreach (var old in lastPanels) {
			if (!now.ContainsKey(old.Key)) { o.AppendLine("closed: " + old.Value.name); }
		}
		foreach (var p in now) {
			if (!lastPanels.TryGetValue(p.Key, out var old) || old.text != p.Value.text) { o.AppendLine(p.Value.text); }
		}
		lastPanels = now;
		if (FrameLoop.Errors.Count < errorsSeen) { errorsSeen = 0; }
		var errors = FrameLoop.Errors.Skip(errorsSeen).GroupBy(e => e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n')[0].Trim());
		foreach (var e in errors) { ErrorOut.WriteLine("script error: " + e.Key + (e.Count() > 1 ? " (" + e.Count() + " times)" : "")); }
		errorsSeen = FrameLoop.Errors.Count;
		return o.ToString();
	}
}
