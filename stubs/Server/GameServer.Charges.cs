// Part of the game server stand-in (see GameServer.cs): the paid goods of a user's record: the gem balance, the
// articles paid with gems (or sent in a letter) still held, the premium end and the day's ad views. Nothing here adds gems or
// premium by itself: the balance changes only by a spend, premium only by a held ticket.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using MiniJSON;

public partial class GameServer
{
	// Rewarded ad views a user may watch a day.
	const int AdViewsPerDay = 3;

	/// <summary>
	/// The user's gem balance ("gem" in the account record, 0 if none). action "use": "gem" gems paid for an article
	/// (article_type, article_id, count), refused past the balance; a paid item is kept as held (held.json) for the
	/// request that hands it out (premium.php). No other action: gems are never added here.
	/// </summary>
	object gem(Dictionary<string, string> p, ServerUser user)
	{
		int balance = int.Parse(user["gem"] ?? "0");
		int price, count;
		if (get(p, "action") != "use" || !int.TryParse(get(p, "gem"), out price) || price < 0 || !int.TryParse(get(p, "count"), out count))
		{
			return "bad gem request";
		}
		if (price > balance)
		{
			return "not enough gems";
		}
		user["gem"] = (balance - price).ToString();
		user.Save();
		if (get(p, "article_type") == "Item")
		{
			Dictionary<string, object> held = user.Read("held");
			string id = get(p, "article_id") ?? "";
			held[id] = (heldCount(held, id) + count).ToString();
			user.Write("held", held);
		}
		return new Dictionary<string, object> { { "gem", user["gem"] } };
	}

	static int heldCount(Dictionary<string, object> held, string id)
	{
		return held.ContainsKey(id) ? int.Parse((string)held[id]) : 0;
	}

	/// <summary>
	/// The item that letters in the user's gift box deliver becomes held (their count moves to held.json): the client
	/// uses a premium ticket as it takes it from the letter, before it reports the letter read (mail.php).
	/// </summary>
	static void holdMailed(ServerUser user, Dictionary<string, object> held, string id)
	{
		Dictionary<string, object> box = user.Read("mail");
		bool moved = false;
		foreach (Dictionary<string, object> letter in box.Values)
		{
			if ((string)letter["kind"] == "Item" && (string)letter["item_id"] == id && (string)letter["item_count"] != "0")
			{
				held[id] = (heldCount(held, id) + int.Parse((string)letter["item_count"])).ToString();
				letter["item_count"] = "0";
				moved = true;
			}
		}
		if (moved)
		{
			user.Write("mail", box);
			user.Write("held", held);
		}
	}

	/// <summary>
	/// premium_ticket, premium_count: uses that many of the user's held tickets (bought, or sent in a letter); each adds its master_premium term
	/// (add_hour, while the record is active) to the premium end ("premium"), counted from now if it has passed. The
	/// answer carries the session pair and the end, as the client reads it.
	/// </summary>
	object premium(Dictionary<string, string> p, ServerUser user)
	{
		string ticket = get(p, "premium_ticket") ?? "";
		Dictionary<string, object> held = user.Read("held");
		holdMailed(user, held, ticket);
		Dictionary<string, object> term = premiumTerm(ticket);
		int count;
		if (term == null || !int.TryParse(get(p, "premium_count"), out count) || count <= 0 || count > heldCount(held, ticket))
		{
			return "no premium ticket";
		}
		DateTime today = utcNow().AddHours(9);
		DateTime end;
		if (!DateTime.TryParseExact(user["premium"], "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out end) || end < today)
		{
			end = today;
		}
		user["premium"] = end.AddHours(int.Parse((string)term["add_hour"]) * count).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
		user.Save();
		held[ticket] = (heldCount(held, ticket) - count).ToString();
		user.Write("held", held);
		return new Dictionary<string, object> { { "user_id", user.Id }, { "crypt_key", user["crypt_key"] }, { "premium", user["premium"] } };
	}

	/// <summary>
	/// The active master_premium record of that ticket, or null.
	/// </summary>
	Dictionary<string, object> premiumTerm(string ticket)
	{
		string path = (masterDir != null) ? Path.Combine(masterDir, "master_premium.json") : null;
		if (path == null || !File.Exists(path)) return null;
		string today = now();
		foreach (Dictionary<string, object> e in (List<object>)Json.Deserialize(File.ReadAllText(path)))
		{
			if ((string)e["ticket_id"] == ticket && string.CompareOrdinal((string)e["beg_active"], today) <= 0 && string.CompareOrdinal(today, (string)e["end_active"]) < 0)
			{
				return e;
			}
		}
		return null;
	}

	/// <summary>
	/// The ad views the user has left today ($_sys_ad_left_$): the day's allowance, set in the user's record (ad_date,
	/// ad_left) at the first answer of each day (Japan time).
	/// </summary>
	static string adsLeft(ServerUser user)
	{
		string today = now().Substring(0, 10);
		if (user["ad_date"] != today)
		{
			user["ad_date"] = today;
			user["ad_left"] = AdViewsPerDay.ToString();
			user.Save();
		}
		return user["ad_left"];
	}
}
