// Stand-in for the game's web server (the "*.php" endpoints under sns04/ that HttpRequest and its
// subclasses call). It listens on 127.0.0.1, takes the form field "acc" (the request parameters as
// JSON, encrypted with the game's own Cipher) and answers "." + Cipher("response[JSON]=" + JSON),
// the JSON being {"info": {...}, "result": {...}} with every value a string. Accounts, world saves
// and the user tables are kept per user in files under its data folder; master tables come from
// data/master. Gems are never granted; premium only for a held ticket (bought with gems or sent in a letter). Asset bundles (GET under AssetBundle/, the
// manifest included) are answered blank: the art is not part of the project, and the engine
// stand-in reads a downloaded bundle as a placeholder. So are the game's web pages (GET under web/,
// where a notice's url without a host points).
//
// Command line: Server <port> [dataDir] [masterDir]
// In process:   GameServer server = GameServer.Start(port, dataDir, masterDir); ... server.Stop();
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MiniJSON;

public partial class GameServer
{
	/// <summary>
	/// A reply sent as it is, not encrypted (the "no data" answer of recov2.php).
	/// </summary>
	class PlainText
	{
		public string Text;
		public PlainText(string text) { Text = text; }
	}

	delegate object Handler(Dictionary<string, string> param, ServerUser user);

	// The versions HttpRequest accepts; the first is answered.
	const string ServerVersion = "1808131629";

	readonly HttpListener listener = new HttpListener();
	readonly Dictionary<string, Handler> handlers;
	readonly Dictionary<string, Handler> openHandlers;
	readonly string masterDir;
	readonly ServerUsers users;
	Thread thread;

	public int Port { get; private set; }

	/// <summary>
	/// How far the stand-in's clock runs ahead of the machine's (hastened time; none unless a test sets it): every time
	/// it reports ($_sys_time_$) or stores.
	/// </summary>
	public static TimeSpan Ahead;

	/// <summary>
	/// The base URL for GAME_SERVER_URL.
	/// </summary>
	public string Url { get { return "http://127.0.0.1:" + Port + "/sns04/"; } }

	GameServer(string dataDir, string masterDir)
	{
		this.masterDir = masterDir;
		users = new ServerUsers(dataDir);
		// Requests that come before a session exists.
		openHandlers = new Dictionary<string, Handler>
		{
			{ "check.php", check },
			{ "master.php", master },
			{ "login.php", login },
			{ "create.php", create },
			{ "kpi.php", kpi },
		};
		// Requests that carry user_id and crypt_key.
		handlers = new Dictionary<string, Handler>
		{
			{ "logout.php", logout },
			{ "rename.php", rename },
			{ "skip.php", skip },
			{ "boost.php", boost },
			{ "premium.php", premium },
			{ "gem.php", gem },
			{ "save2.php", save },
			{ "recov2.php", recover },
			{ "user.php", readTable },
			{ "write.php", writeTable },
			{ "bonus.php", bonus },
			{ "mail.php", mail },
			{ "serial.php", serial },
			{ "rank.php", rank },
			{ "migrant.php", migrant },
			{ "alliance.php", alliance },
			{ "pvp.php", pvp },
		};
	}

	/// <summary>
	/// Starts listening on 127.0.0.1:port (0: a free port). masterDir null: the "master" folder next
	/// to the program, else data/master above it.
	/// </summary>
	public static GameServer Start(int port, string dataDir, string masterDir = null)
	{
		GameServer server = new GameServer(dataDir, masterDir ?? findMasterDir());
		if (port == 0)
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		server.Port = port;
		server.listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.listener.Start();
		server.thread = new Thread(server.run) { IsBackground = true, Name = "GameServer" };
		server.thread.Start();
		return server;
	}

	public void Stop()
	{
		listener.Close();
		thread.Join();
	}

	public static void Main(string[] args)
	{
		int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
		string dataDir = args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-server");
		GameServer server = Start(port, dataDir, args.Length > 2 ? args[2] : null);
		Console.WriteLine("game server on " + server.Url + " (data " + dataDir + ", masters " + server.masterDir + ")");
		Thread.Sleep(Timeout.Infinite);
	}

	static string findMasterDir()
	{
		string dir = Path.Combine(AppContext.BaseDirectory, "master");
		if (Directory.Exists(dir)) return dir;
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
		{
			dir = Path.Combine(d.FullName, "data", "master");
			if (Directory.Exists(dir)) return dir;
		}
		return null;
	}

	void run()
	{
		while (listener.IsListening)
		{
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (HttpListenerException) { return; }
			catch (ObjectDisposedException) { return; }
			try { serve(context); }
			catch (Exception e) { Console.Error.WriteLine(e); }
			finally { context.Response.Close(); }
		}
	}

	void serve(HttpListenerContext context)
	{
		if (context.Request.HttpMethod == "GET" && (context.Request.Url.AbsolutePath.Contains("/AssetBundle/") || context.Request.Url.AbsolutePath.Contains("/web/")))
		{
			return;
		}
		string file = Path.GetFileName(context.Request.Url.AbsolutePath);
		string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
		string acc = null;
		foreach (string pair in body.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq > 0 && pair.Substring(0, eq) == "acc")
			{
				acc = Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' ')).Replace(' ', '+');
			}
		}
		Handler handler;
		object result;
		ServerUser user = null;
		if (acc == null)
		{
			context.Response.StatusCode = 404;
			result = new PlainText("not found: " + file);
		}
		else if (openHandlers.TryGetValue(file, out handler))
		{
			result = handler(decode(acc), null);
		}
		else if (handlers.TryGetValue(file, out handler))
		{
			Dictionary<string, string> param = decode(acc);
			user = users.FindSession(get(param, "user_id"), get(param, "crypt_key"));
			result = (user != null) ? handler(param, user) : "invalid session";
		}
		else
		{
			context.Response.StatusCode = 404;
			result = new PlainText("not found: " + file);
		}
		byte[] bytes = Encoding.UTF8.GetBytes(result is PlainText ? ((PlainText)result).Text : encode(result, user));
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	static Dictionary<string, string> decode(string acc)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		Dictionary<string, object> json = Json.Deserialize(Cipher.DecryptRJ256(acc)) as Dictionary<string, object>;
		if (json != null)
		{
			foreach (KeyValuePair<string, object> kv in json)
			{
				param[kv.Key] = kv.Value as string;
			}
		}
		return param;
	}

	/// <summary>
	/// result: an object, or a string for an error message; user: the session's, whose ad views left are told.
	/// </summary>
	static string encode(object result, ServerUser user)
	{
		Dictionary<string, object> info = new Dictionary<string, object>
		{
			{ "$_sys_ver_$", ServerVersion },
			{ "$_sys_time_$", new DateTimeOffset(utcNow()).ToUnixTimeSeconds().ToString() },
			{ "$_sys_result_$", result as string ?? "Done." },
			{ "$_sys_service_$", "Release" },
		};
		if (user != null) info["$_sys_ad_left_$"] = adsLeft(user);
		string json = Json.Serialize(new Dictionary<string, object> { { "info", info }, { "result", result } });
		return "." + Cipher.EncryptRJ256("response[JSON]=" + json);
	}

	static string get(Dictionary<string, string> param, string key)
	{
		string value;
		return param.TryGetValue(key, out value) ? value : null;
	}

	/// <summary>
	/// Dates as the game writes them: Japan time (UTC+9), "yyyy-MM-dd HH:mm:ss".
	/// </summary>
	static string date(DateTime utc)
	{
		return utc.AddHours(9).ToString("yyyy-MM-dd HH:mm:ss");
	}

	static string now()
	{
		return date(utcNow());
	}

	static DateTime utcNow()
	{
		return DateTime.UtcNow + Ahead;
	}

	/// <summary>
	/// Rows keyed "1".."n", as the client reads lists.
	/// </summary>
	static Dictionary<string, object> rows(IEnumerable<object> list)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		foreach (object row in list)
		{
			result[(result.Count + 1).ToString()] = row;
		}
		return result;
	}
}
