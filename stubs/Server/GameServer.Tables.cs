// Part of the game server stand-in (see GameServer.cs): the user tables (skills, weapons, items,
// rights, renames, dictionary), the gift box mail and the serial codes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using MiniJSON;

public partial class GameServer
{
	// The fields that identify a row of a user table; a right is one per type and item.
	static readonly string[] rowKeys = { "type", "item_id", "weapon_id", "skill_id" };

	static bool isTable(string name)
	{
		return name != null && Regex.IsMatch(name, "^user_[a-z]+$");
	}

	object readTable(Dictionary<string, string> p, ServerUser user)
	{
		string target = get(p, "target");
		if (!isTable(target))
		{
			return "unknown target";
		}
		return rows(user.Read(target).Values);
	}

	/// <summary>
	/// Rows keyed by number (the client's list positions of the changed rows, so not always from "1"),
	/// each JSON text, replace the rows with the same key; a row with delete_flag "1" is removed. The
	/// answer is the rows written. The reported gem balance ("zandaka") is not kept.
	/// </summary>
	object writeTable(Dictionary<string, string> p, ServerUser user)
	{
		string target = get(p, "target");
		if (!isTable(target))
		{
			return "unknown target";
		}
		Dictionary<string, object> table = user.Read(target);
		List<object> written = new List<object>();
		foreach (string i in p.Keys)
		{
			if (!Regex.IsMatch(i, "^[0-9]+$")) continue;
			Dictionary<string, object> row = Json.Deserialize(p[i]) as Dictionary<string, object>;
			if (row == null)
			{
				return "bad row " + i;
			}
			string key = "";
			foreach (string k in rowKeys)
			{
				if (row.ContainsKey(k)) key += k + "=" + row[k] + ";";
			}
			if (row.ContainsKey("delete_flag") && (string)row["delete_flag"] == "1")
			{
				table.Remove(key);
			}
			else
			{
				table[key] = row;
			}
			written.Add(row);
		}
		user.Write(target, table);
		return rows(written);
	}

	/// <summary>
	/// Puts a letter in the user's gift box. message: "sender\nsubject\nbody"; an empty sender is
	/// the system.
	/// </summary>
	static void addMail(ServerUser user, string message, string kind, string itemId, string count)
	{
		Dictionary<string, object> box = user.Read("mail");
		uint id = 1;
		foreach (string key in box.Keys)
		{
			id = Math.Max(id, uint.Parse(key) + 1);
		}
		box[id.ToString()] = new Dictionary<string, object>
		{
			{ "mail_id", id.ToString() },
			{ "message", message },
			{ "item_id", itemId },
			{ "item_count", count },
			{ "kind", kind },
			{ "readonly", "1" },
			{ "date", now() },
			{ "limit_date", date(utcNow().AddDays(30)) },
		};
		user.Write("mail", box);
	}

	/// <summary>
	/// The letters the player has not read or deleted yet.
	/// </summary>
	object bonus(Dictionary<string, string> p, ServerUser user)
	{
		return rows(user.Read("mail").Values);
	}

	/// <summary>
	/// A letter read or deleted on the client leaves the box.
	/// </summary>
	object mail(Dictionary<string, string> p, ServerUser user)
	{
		Dictionary<string, object> box = user.Read("mail");
		box.Remove(get(p, "mail_id") ?? "");
		user.Write("mail", box);
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// A serial code of data/serial_code.json (beside the master folder) puts its reward in the
	/// user's gift box, once per user; an unknown or used code is answered with an error.
	/// </summary>
	object serial(Dictionary<string, string> p, ServerUser user)
	{
		string code = get(p, "serial_code") ?? "";
		Dictionary<string, object> used = user.Read("serial");
		if (used.ContainsKey(code))
		{
			return "serial code already used";
		}
		string path = Path.Combine(masterDir, "..", "serial_code.json");
		foreach (Dictionary<string, object> row in (List<object>)Json.Deserialize(File.ReadAllText(path)))
		{
			if ((string)row["code"] == code)
			{
				addMail(user, (string)row["message"], (string)row["kind"], (string)row["item_id"], (string)row["item_count"]);
				used[code] = now();
				user.Write("serial", used);
				return new Dictionary<string, object>();
			}
		}
		return "unknown serial code";
	}
}
