// Part of the game server stand-in (see GameServer.cs): accounts and sessions.
using System;
using System.Collections.Generic;

public partial class GameServer
{
	// LoginRequest.AnonymousName: a guest asking for an account.
	const string AnonymousName = "Anonymous";
	// The login key a client sends to take over a session held by another device.
	const string TakeOverKey = "New Global Session Key";

	object login(Dictionary<string, string> p, ServerUser none)
	{
		string name = get(p, "user_name");
		ServerUser user;
		if (name == AnonymousName)
		{
			user = newUser(null, Guid.NewGuid().ToString("N").Substring(0, 8));
		}
		else
		{
			user = users.FindByName(name);
			if (user == null || user["user_pass"] != get(p, "user_pass"))
			{
				return "login error";
			}
			string uniq = get(p, "user_uniq") ?? "";
			if (user["online"] == "1" && user["uniq"] != uniq && get(p, "login_key") != TakeOverKey)
			{
				return "already login!";
			}
		}
		return session(user, p);
	}

	object create(Dictionary<string, string> p, ServerUser none)
	{
		string name = get(p, "user_name");
		if (string.IsNullOrEmpty(name) || name == AnonymousName || users.FindByName(name) != null)
		{
			return "name already used";
		}
		return session(newUser(name, get(p, "user_pass")), p);
	}

	/// <summary>
	/// A new account starts with a welcome letter in its gift box.
	/// </summary>
	ServerUser newUser(string name, string pass)
	{
		ServerUser user = users.Create(name, pass);
		addMail(user, "\nWelcome\nWelcome to the kingdom. Here is a little something to start with.", "Item", "2501", "1");
		return user;
	}

	/// <summary>
	/// A new session key on every login; the device's id marks who holds the session.
	/// </summary>
	Dictionary<string, object> session(ServerUser user, Dictionary<string, string> p)
	{
		user["crypt_key"] = Guid.NewGuid().ToString("N");
		user["uniq"] = get(p, "user_uniq") ?? "";
		user["online"] = "1";
		user.Save();
		Dictionary<string, object> result = new Dictionary<string, object>
		{
			{ "user_id", user.Id },
			{ "crypt_key", user["crypt_key"] },
			{ "user_name", user["user_name"] },
			{ "user_pass", user["user_pass"] },
			{ "nick_name", user["nick_name"] ?? "" },
			{ "staff", "0" },
			{ "boost", user["boost"] ?? "0000-00-00 00:00:00" },
		};
		addSkip(user, result);
		if (user["premium"] != null) result["premium"] = user["premium"];
		return result;
	}

	static void addSkip(ServerUser user, Dictionary<string, object> result)
	{
		if (user["skip_count"] != null) result["skip_count"] = user["skip_count"];
		if (user["skip_date"] != null) result["skip_date"] = user["skip_date"];
	}

	object logout(Dictionary<string, string> p, ServerUser user)
	{
		user["online"] = "0";
		user.Save();
		return new Dictionary<string, object>();
	}

	object rename(Dictionary<string, string> p, ServerUser user)
	{
		string name = get(p, "new_name");
		ServerUser other = users.FindByName(name);
		if (string.IsNullOrEmpty(name) || name == AnonymousName || (other != null && other.Id != user.Id))
		{
			return "name already used";
		}
		user["user_name"] = name;
		user["user_pass"] = get(p, "new_pass");
		user.Save();
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// Keeps the day-skip counter the client sends and answers it with the session pair.
	/// </summary>
	object skip(Dictionary<string, string> p, ServerUser user)
	{
		if (get(p, "skip_count") != null) user["skip_count"] = get(p, "skip_count");
		if (get(p, "skip_date") != null) user["skip_date"] = get(p, "skip_date");
		user.Save();
		Dictionary<string, object> result = new Dictionary<string, object> { { "user_id", user.Id }, { "crypt_key", user["crypt_key"] } };
		addSkip(user, result);
		return result;
	}

	/// <summary>
	/// The village boost ends at the later of the held end and "to".
	/// </summary>
	object boost(Dictionary<string, string> p, ServerUser user)
	{
		string to = get(p, "to");
		string held = user["boost"];
		if (to != null && (held == null || string.CompareOrdinal(to, held) > 0))
		{
			user["boost"] = to;
			user.Save();
		}
		return new Dictionary<string, object> { { "boost", user["boost"] ?? "0000-00-00 00:00:00" } };
	}
}
