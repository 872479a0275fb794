// Stand-in for the Unity player (the host), its console: starts the game with Player.Start (GAME_DATA_DIR as set,
// else the engine's default folder), then reads one command a line from standard input, so that a script can be
// piped in, and prints what each shows (Player lists the commands). The game keeps running in real time between
// commands; it closes at "quit" or at the end of the input.
//   dotnet run --project stubs/Player < stubs/Player/example.txt
using System;
using System.Collections.Concurrent;
using System.Text;
using System.Threading;

static class Program {
	static int Main() {
		Console.OutputEncoding = Encoding.UTF8;
		Console.WriteLine(Player.Start());

		var lines = new BlockingCollection<string>();
		new Thread(() => {
			string l;
			while ((l = Console.ReadLine()) != null) { lines.Add(l); }
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Player.Wait(1.0);
		Console.Write(Player.Report());
		while (!Player.HasQuit) {
			if (lines.TryTake(out string line)) {
				Console.Write(Player.Command(line));
			} else if (lines.IsCompleted) {
				break;
			} else {
				Player.Wait(0);
			}
		}
		Player.Stop();
		return 0;
	}
}
