// For the tests: one run of the game on the engine stand-in, on a fresh data folder. Title() starts it as the Player
// does (server stand-in, GameSystem, scene table, scene "Title"); Bare() starts only the server stand-in and the
// GameSystem object. Frames run in fixed steps of 1/30 s, as fast as they go; Dispose closes the game as the device
// does, stops the server and forgets every object and folder. The game is full of statics: tests run one at a time.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

sealed class Session : IDisposable {
	public readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	GameServer server;

	/// <summary>The users the server stand-in keeps.</summary>
	public ServerUsers ServerUsers { get { return new ServerUsers(DataDir + "-server"); } }

	Session() {
		FrameLoop.Reset();
	}

	public static Session Title() {
		var s = new Session();
		Player.Start(s.DataDir);
		s.freshDevice();
		return s;
	}

	public static Session Bare() {
		var s = new Session();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", s.DataDir);
		s.server = GameServer.Start(0, s.DataDir + "-server");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", s.server.Url);
		new GameObject("GameSystem").AddComponent<GameSystem>();
		s.freshDevice();
		return s;
	}

	// no account remembered from an earlier run in this process
	void freshDevice() {
		WorldData.CacheClear();
	}

	/// <summary>Runs frames until done() holds; fails after seconds of real time, naming the script errors seen.</summary>
	public void Until(Func<bool> done, double seconds = 20) {
		var clock = Stopwatch.StartNew();
		while (!done()) {
			if (clock.Elapsed.TotalSeconds > seconds) {
				Assert.Fail("timed out after " + seconds + " s; script errors: " + Errors());
			}
			FrameLoop.Step(1f / 30);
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

	public void Dispose() {
		if (server == null) {
			Player.Stop();
		} else {
			FrameLoop.Quit();
			server.Stop();
		}
		FrameLoop.Reset();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
		foreach (string dir in new[] { DataDir, DataDir + "-server" }) {
			if (Directory.Exists(dir)) { Directory.Delete(dir, true); }
		}
	}
}
