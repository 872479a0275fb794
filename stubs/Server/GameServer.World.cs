// Part of the game server stand-in (see GameServer.cs): master tables, world save and recovery.
using System.Collections.Generic;
using System.IO;
using MiniJSON;

public partial class GameServer
{
	/// <summary>
	/// Each master table's name with the time its file last changed; a client whose cache is older
	/// downloads the table.
	/// </summary>
	object check(Dictionary<string, string> p, ServerUser none)
	{
		Dictionary<string, object> result = new Dictionary<string, object>();
		if (masterDir != null)
		{
			foreach (string path in Directory.GetFiles(masterDir, "master_*.json"))
			{
				result[Path.GetFileNameWithoutExtension(path)] = date(File.GetLastWriteTimeUtc(path));
			}
		}
		return result;
	}

	/// <summary>
	/// The rows of data/master/&lt;name&gt;.json (an array of objects), every value as a string; a notice's url without a
	/// host is a page of this server's.
	/// </summary>
	object master(Dictionary<string, string> p, ServerUser none)
	{
		string name = get(p, "name");
		string path = (masterDir != null && name != null && !name.Contains("/") && !name.Contains("\\")) ? Path.Combine(masterDir, name + ".json") : null;
		if (path == null || !File.Exists(path))
		{
			return "no master " + name;
		}
		List<object> list = new List<object>();
		foreach (object row in (List<object>)Json.Deserialize(File.ReadAllText(path)))
		{
			Dictionary<string, object> strings = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> kv in (Dictionary<string, object>)row)
			{
				strings[kv.Key] = (kv.Value is string) ? kv.Value : Json.Serialize(kv.Value);
				if (name == "master_notice" && kv.Key == "url" && (string)kv.Value != "" && !((string)kv.Value).Contains("://"))
				{
					strings[kv.Key] = Url + kv.Value;
				}
			}
			list.Add(strings);
		}
		return rows(list);
	}

	/// <summary>
	/// The world as the client packed it, kept verbatim.
	/// </summary>
	object save(Dictionary<string, string> p, ServerUser user)
	{
		string data = get(p, "savedata");
		if (data == null)
		{
			return "no savedata";
		}
		user.WriteText("world.txt", data);
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// The saved world: a save that is a JSON object comes back as the result itself, any other text
	/// under "savedata". Without a save the answer is the plain "no data" text, which makes the
	/// client drop its local save and create a character.
	/// </summary>
	object recover(Dictionary<string, string> p, ServerUser user)
	{
		string data = user.ReadText("world.txt");
		if (data == null)
		{
			Dictionary<string, object> session = new Dictionary<string, object> { { "user_id", user.Id }, { "crypt_key", user["crypt_key"] } };
			return new PlainText("no data\n" + user.Id + "\norg[utf8]=response[JSON]=" + Json.Serialize(new Dictionary<string, object> { { "result", session } }));
		}
		Dictionary<string, object> world = Json.Deserialize(data) as Dictionary<string, object>;
		return world ?? new Dictionary<string, object> { { "savedata", data } };
	}
}
