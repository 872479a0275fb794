/*
 * Loads the area link table from JSON once and answers neighbour and route questions. allLinks
 * builds a dictionary from area name to its neighbour list. Adjoin searches it breadth first to
 * find the first step toward a goal, and GetExitArea picks where leaving a building leads.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// エリアのつながり（Resources/Text/LinkAreaData: エリア名 → 隣のエリア名の並び。並び順が Exit1～10 の番号）
/// </summary>
public static class LinkAreaData
{
	private static Dictionary<AreaName, AreaName[]> links = null;
	private static readonly AreaName[] none = new AreaName[0];

	private static Dictionary<AreaName, AreaName[]> allLinks {
		get {
			// When the JSON cannot be loaded, an empty dictionary is returned without being
			// cached, so the next access tries loading again.
			if (links == null) {
				var dic = new Dictionary<AreaName, AreaName[]>();
				var json = ResourceLoad.Json("LinkAreaData");
				if (json != null) {
					foreach (var pair in json) {
						var list = pair.Value as List<object>;
						if (list != null) {
							// A repeated key keeps the last list read.
							dic[EnumUtility.Parse<AreaName>(pair.Key)] = list.ConvertAll(a => EnumUtility.Parse<AreaName>((string)a)).ToArray();
						}
					}
					links = dic;
				}
				return dic;
			}
			return links;
		}
	}

	/// <summary>隣のエリア（なければ空）</summary>
	public static AreaName[] GetAdjoin(this AreaName area)
	{
		AreaName[] res;
		return allLinks.TryGetValue(area, out res) ? res : none;
	}

	/// <summary>goal へ向かうとき次に入るエリア（一番近い道。行けなければ unknown）</summary>
	public static AreaName Adjoin(AreaName now, AreaName goal, Animal view = null)
	{
		if (now.IsUnknown() || goal.IsUnknown() || now == goal) {
			return AreaName.unknown;
		}
		// Without a link table every area counts as next to every other, so people still reach
		// their goal in one step.
		if (allLinks.Count == 0) {
			return goal;
		}
		// from maps each reached area to the area it was reached from. Breadth-first order makes
		// the first path found to goal a shortest one.
		var from = new Dictionary<AreaName, AreaName>();
		var queue = new Queue<AreaName>();
		queue.Enqueue(now);
		from[now] = now;
		while (queue.Count > 0) {
			AreaName cur = queue.Dequeue();
			foreach (AreaName next in GetAdjoin(cur)) {
				if (from.ContainsKey(next)) {
					continue;
				}
				from[next] = cur;
				// Walks back from goal to the area whose predecessor is now. Example: with links
				// A→B and B→C, going from A to C records B from A and C from B, so the walk
				// returns B.
				if (next == goal) {
					AreaName step = next;
					while (from[step] != now) {
						step = from[step];
					}
					return step;
				}
				queue.Enqueue(next);
			}
		}
		// goal cannot be reached from now.
		return AreaName.unknown;
	}

	/// <summary>建物やダンジョンから出た先（家でない最初の隣）</summary>
	public static AreaName GetExitArea(AreaName area)
	{
		// Takes the first neighbour that is neither a home nor a dungeon; failing that the first
		// neighbour, and with none, unknown.
		foreach (AreaName next in GetAdjoin(area)) {
			if (!AreaData.IsHomeArea(next) && !AreaData.IsDungeon(next)) {
				return next;
			}
		}
		AreaName[] adjoin = GetAdjoin(area);
		return adjoin.Length > 0 ? adjoin[0] : AreaName.unknown;
	}
}
