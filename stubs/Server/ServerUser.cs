// Part of the game server stand-in (see GameServer.cs): one user's folder under the data folder,
// holding account.json, world.txt and one JSON file per user table.
using System.Collections.Generic;
using System.IO;
using MiniJSON;

public class ServerUser
{
	readonly string dir;

	public string Id { get; private set; }

	/// <summary>
	/// user_name, user_pass, crypt_key, uniq, online, nick_name, skip_count, skip_date, boost.
	/// </summary>
	public Dictionary<string, object> Account { get; private set; }

	public ServerUser(string dir)
	{
		this.dir = dir;
		Id = Path.GetFileName(dir);
		Account = Read("account");
	}

	public string this[string key]
	{
		get { object v; return Account.TryGetValue(key, out v) ? v as string : null; }
		set { Account[key] = value; }
	}

	public void Save()
	{
		Write("account", Account);
	}

	public Dictionary<string, object> Read(string name)
	{
		string path = Path.Combine(dir, name + ".json");
		return File.Exists(path) ? (Dictionary<string, object>)Json.Deserialize(File.ReadAllText(path)) : new Dictionary<string, object>();
	}

	public void Write(string name, Dictionary<string, object> data)
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name + ".json"), Json.Serialize(data));
	}

	public string ReadText(string name)
	{
		string path = Path.Combine(dir, name);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}

	public void WriteText(string name, string text)
	{
		Directory.CreateDirectory(dir);
		File.WriteAllText(Path.Combine(dir, name), text);
	}
}
