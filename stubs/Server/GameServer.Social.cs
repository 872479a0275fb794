// Part of the game server stand-in (see GameServer.cs): event rankings, telemetry, character transfer
// codes, alliances between players and the PvP arena record.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MiniJSON;

public partial class GameServer
{
	static readonly Random random = new Random();

	/// <summary>
	/// Event points per user (rank.json: event id -> point, received, fixed). One of view, rename,
	/// append (points, or "enable" to ask), receive, rollback (the point back to the one last fixed),
	/// fixedPoint (the point as it is now fixed); every answer carries the top 30, the player's own
	/// row and point, whether points may be added (while the event runs, before its period date)
	/// and whether the reward may be received (after the period date, once).
	/// </summary>
	object rank(Dictionary<string, string> p, ServerUser user)
	{
		string eventId = get(p, "event_id") ?? "0";
		Dictionary<string, object> ranks = user.Read("rank");
		Dictionary<string, object> mine = eventRank(ranks, eventId);
		uint add;
		if (get(p, "rename") != null)
		{
			user["nick_name"] = get(p, "rename");
			user.Save();
		}
		else if (uint.TryParse(get(p, "append"), out add) && isHeld(eventId))
		{
			mine["point"] = (uint.Parse((string)mine["point"]) + add).ToString();
		}
		else if (get(p, "receive") != null && canReceive(eventId, mine))
		{
			mine["received"] = "1";
		}
		else if (get(p, "rollback") != null)
		{
			mine["point"] = mine.ContainsKey("fixed") ? mine["fixed"] : "0";
		}
		else if (get(p, "fixedPoint") != null)
		{
			mine["fixed"] = mine["point"];
		}
		ranks[eventId] = mine;
		user.Write("rank", ranks);

		var list = users.All().Select(u =>
		{
			Dictionary<string, object> r = u.Read("rank");
			Dictionary<string, object> e = r.ContainsKey(eventId) ? (Dictionary<string, object>)r[eventId] : null;
			return new { user = u, point = e != null ? uint.Parse((string)e["point"]) : 0, received = e != null ? (string)e["received"] : "0" };
		}).Where(x => x.point > 0).OrderByDescending(x => x.point).ToList();
		List<object> top = new List<object>();
		List<object> me = new List<object>();
		for (int i = 0; i < list.Count; i++)
		{
			Dictionary<string, object> row = new Dictionary<string, object>
			{
				{ "user_id", list[i].user.Id },
				{ "nick_name", list[i].user["nick_name"] ?? list[i].user["user_name"] },
				{ "rank_value", (i + 1).ToString() },
				{ "event_point", list[i].point.ToString() },
				{ "distribution", list[i].received },
			};
			if (i < 30) top.Add(row);
			if (list[i].user.Id == user.Id) me.Add(row);
		}
		return new Dictionary<string, object>
		{
			{ "top30", rows(top) },
			{ "myRank", rows(me) },
			{ "myPoint", (string)mine["point"] },
			{ "enableAdd", isHeld(eventId) ? "enable" : "disable" },
			{ "receive", canReceive(eventId, mine) ? "enable" : "disable" },
		};
	}

	/// <summary>The user's record of the event in rank.json, a new one (no point) if none.</summary>
	static Dictionary<string, object> eventRank(Dictionary<string, object> ranks, string eventId)
	{
		return ranks.ContainsKey(eventId) ? (Dictionary<string, object>)ranks[eventId]
			: new Dictionary<string, object> { { "point", "0" }, { "received", "0" } };
	}

	bool canReceive(string eventId, Dictionary<string, object> mine)
	{
		if ((string)mine["received"] == "1" || (string)mine["point"] == "0") return false;
		return inEvent(eventId, "period_date", "end_date");
	}

	/// <summary>The event's holding period runs: points may be added, the arena is open.</summary>
	bool isHeld(string eventId)
	{
		return inEvent(eventId, "beg_date", "period_date");
	}

	/// <summary>Now lies between two dates of the event's master record (from included).</summary>
	bool inEvent(string eventId, string from, string to)
	{
		string path = masterDir == null ? null : Path.Combine(masterDir, "master_limited_event.json");
		if (path == null || !File.Exists(path)) return false;
		string today = now();
		foreach (Dictionary<string, object> e in (List<object>)Json.Deserialize(File.ReadAllText(path)))
		{
			if ((string)e["event_id"] == eventId)
			{
				return string.CompareOrdinal((string)e[from], today) <= 0 && string.CompareOrdinal(today, (string)e[to]) < 0;
			}
		}
		return false;
	}

	/// <summary>
	/// A telemetry event (action, opt01..opt03...; no session): kept in the log (kpi.json, in the
	/// order received) of the account it names (guid), if there is one. The client reads no answer.
	/// </summary>
	object kpi(Dictionary<string, string> p, ServerUser none)
	{
		ServerUser user = users.FindByName(get(p, "guid"));
		if (user != null)
		{
			Dictionary<string, object> log = user.Read("kpi");
			Dictionary<string, object> e = new Dictionary<string, object>();
			foreach (KeyValuePair<string, string> kv in p)
			{
				e[kv.Key] = kv.Value;
			}
			log[(log.Count + 1).ToString()] = e;
			user.Write("kpi", log);
		}
		return new Dictionary<string, object>();
	}

	/// <summary>
	/// add_migrant: keeps the character (JSON text) under a new code. get_migrant: "all" for the
	/// user's own, or a code, looked up among every user.
	/// </summary>
	object migrant(Dictionary<string, string> p, ServerUser user)
	{
		Dictionary<string, object> mine = user.Read("migrant");
		string add = get(p, "add_migrant");
		string code = get(p, "get_migrant");
		if (add != null)
		{
			Dictionary<string, object> row = Json.Deserialize(add) as Dictionary<string, object>;
			if (row == null)
			{
				return "bad migrant";
			}
			uint id = 1;
			foreach (string key in mine.Keys)
			{
				id = Math.Max(id, uint.Parse(key) + 1);
			}
			row["migrant_id"] = id.ToString();
			row["user_id"] = user.Id;
			row["migrant_code"] = newCode();
			mine[id.ToString()] = row;
			user.Write("migrant", mine);
			return new Dictionary<string, object> { { "one_migrant", row } };
		}
		if (code == "all")
		{
			return new Dictionary<string, object> { { "list_migrant", mine.Count > 0 ? (object)mine : "empty" } };
		}
		Dictionary<string, object> found = findMigrant(code);
		return (found != null) ? new Dictionary<string, object> { { "one_migrant", found } } : new Dictionary<string, object> { { "list_migrant", "empty" } };
	}

	Dictionary<string, object> findMigrant(string code)
	{
		foreach (ServerUser u in users.All())
		{
			foreach (Dictionary<string, object> row in u.Read("migrant").Values)
			{
				if (code != null && (string)row["migrant_code"] == code) return row;
			}
		}
		return null;
	}

	/// <summary>
	/// Eight letters and digits, unused so far.
	/// </summary>
	string newCode()
	{
		const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		string code;
		do
		{
			code = new string(Enumerable.Range(0, 8).Select(i => letters[random.Next(letters.Length)]).ToArray());
		} while (findMigrant(code) != null);
		return code;
	}

	/// <summary>
	/// alliance_cmd List, or Allow/Deny/Delete of the alliance with user alliance_usr; both users'
	/// records change. Rows: user_id (the other user), alliance_id, level, user_name.
	/// </summary>
	object alliance(Dictionary<string, string> p, ServerUser user)
	{
		string cmd = get(p, "alliance_cmd");
		if (cmd != "List")
		{
			ServerUser other = users.Find(get(p, "alliance_usr"));
			if (other == null)
			{
				return "no such user";
			}
			string ali = get(p, "alliance_ali") ?? "0";
			string level = get(p, "alliance_lvl") ?? "3";
			setAlliance(user, other, ali, cmd == "Delete" ? null : level);
			setAlliance(other, user, ali, cmd == "Delete" ? null : level);
			return new Dictionary<string, object>();
		}
		List<object> list = new List<object>();
		foreach (Dictionary<string, object> row in user.Read("alliance").Values)
		{
			ServerUser other = users.Find((string)row["user_id"]);
			if (other != null)
			{
				row["user_name"] = other["nick_name"] ?? other["user_name"];
				list.Add(row);
			}
		}
		return rows(list);
	}

	static void setAlliance(ServerUser user, ServerUser other, string allianceId, string level)
	{
		Dictionary<string, object> table = user.Read("alliance");
		if (level == null)
		{
			table.Remove(other.Id);
		}
		else
		{
			table[other.Id] = new Dictionary<string, object> { { "user_id", other.Id }, { "alliance_id", allianceId }, { "level", level } };
		}
		user.Write("alliance", table);
	}

	/// <summary>
	/// The user's arena record: every parameter the client sends but the session pair is kept, and
	/// the whole record is answered, with the run's status for the event asked about: entry makes
	/// it Entry with no battles; pay (from Entry) draws an opponent from the other users' entries
	/// for the event and makes it Start with that copy as enemy (nobody else entered: it stays
	/// Entry); win counts a battle, and a point in the event's ranking (rank.php; the client sends
	/// the arena's points nowhere else), and makes it Next; next goes back to Entry; lose and abort end
	/// the run (Unknown). The enemy is answered only while a battle is on. An event that is not in its holding period
	/// (by the master table) is over: Wait, and no command acts.
	/// </summary>
	object pvp(Dictionary<string, string> p, ServerUser user)
	{
		Dictionary<string, object> arena = user.Read("arena");
		string eventId = get(p, "event_id");
		bool held = isHeld(eventId);
		Func<Dictionary<string, object>, bool> forEvent = a => a.ContainsKey("event_id") && (string)a["event_id"] == eventId;
		string status = !held ? "Wait" : (arena.ContainsKey("status") && forEvent(arena)) ? (string)arena["status"] : "Unknown";
		string cmd = held ? get(p, "pvp_cmd") : null;
		if (cmd == "entry")
		{
			status = "Entry";
			arena["battles"] = "0";
		}
		else if (cmd == "pay" && status == "Entry")
		{
			List<Dictionary<string, object>> entries = users.All().Where(u => u.Id != user.Id).Select(u => u.Read("arena"))
				.Where(a => forEvent(a) && a.ContainsKey("player"))
				.Select(a => (Dictionary<string, object>)Json.Deserialize((string)a["player"])).ToList();
			if (entries.Count > 0)
			{
				Dictionary<string, object> enemy = entries[random.Next(entries.Count)];
				enemy["migrant_id"] = "0";	// a copy for the arena, no migrant
				status = "Start";
				arena["enemy"] = enemy;
			}
		}
		else if (cmd == "win" && status == "Start")
		{
			status = "Next";
			arena["battles"] = (int.Parse((string)arena["battles"]) + 1).ToString();
			Dictionary<string, object> ranks = user.Read("rank");
			Dictionary<string, object> mine = eventRank(ranks, eventId);
			mine["point"] = (uint.Parse((string)mine["point"]) + 1).ToString();
			ranks[eventId] = mine;
			user.Write("rank", ranks);
		}
		else if (cmd == "next" && status == "Next")
		{
			status = "Entry";
		}
		else if (cmd == "lose" || cmd == "abort")
		{
			status = "Unknown";
		}
		if (status != "Start")
		{
			arena.Remove("enemy");
		}
		foreach (KeyValuePair<string, string> kv in p)
		{
			if (kv.Key != "user_id" && kv.Key != "crypt_key" && !kv.Key.StartsWith("$_sys"))
			{
				arena[kv.Key] = kv.Value;
			}
		}
		arena["status"] = status;
		user.Write("arena", arena);
		return arena;
	}
}
