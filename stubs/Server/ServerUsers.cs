// Part of the game server stand-in (see GameServer.cs): the users under <data>/users/<user_id>/.
using System;
using System.Collections.Generic;
using System.IO;

public class ServerUsers
{
	readonly string root;

	public ServerUsers(string dataDir)
	{
		root = Path.Combine(dataDir, "users");
		Directory.CreateDirectory(root);
	}

	public IEnumerable<ServerUser> All()
	{
		foreach (string dir in Directory.GetDirectories(root))
		{
			yield return new ServerUser(dir);
		}
	}

	public ServerUser Find(string id)
	{
		uint n;
		return (uint.TryParse(id, out n) && Directory.Exists(Path.Combine(root, n.ToString()))) ? new ServerUser(Path.Combine(root, n.ToString())) : null;
	}

	/// <summary>
	/// The user whose current session key this is.
	/// </summary>
	public ServerUser FindSession(string id, string cryptKey)
	{
		ServerUser user = Find(id);
		return (user != null && cryptKey != null && cryptKey == user["crypt_key"]) ? user : null;
	}

	/// <summary>
	/// Names are unique without regard to case.
	/// </summary>
	public ServerUser FindByName(string name)
	{
		foreach (ServerUser user in All())
		{
			if (string.Equals(user["user_name"], name, StringComparison.OrdinalIgnoreCase)) return user;
		}
		return null;
	}

	/// <summary>
	/// Ids count up from 1; a null name makes the user "Guest" + id.
	/// </summary>
	public ServerUser Create(string name, string pass)
	{
		uint id = 0;
		foreach (string dir in Directory.GetDirectories(root))
		{
			uint n;
			if (uint.TryParse(Path.GetFileName(dir), out n) && n > id) id = n;
		}
		id++;
		ServerUser user = new ServerUser(Path.Combine(root, id.ToString()));
		user["user_name"] = name ?? "Guest" + id.ToString("D6");
		user["user_pass"] = pass;
		user.Save();
		return user;
	}
}
