/*
 * Picks and caches one representative person for each home area. Refresh walks every human in
 * WorldData.Companys.DictHumans, ranks the living, non-PvP-enemy ones per enabled area, and keeps
 * each area's front entry in the shared static map. GetLeader and IsLeader call Refresh before
 * reading that map, and Cleanup drops the map so the next lookup rebuilds it.
 */
using System.Collections.Generic;

public static class HouseLeader
{
	/// <summary>
	/// Null until the first Refresh. Once filled, it is reused until Cleanup runs, even if the
	/// humans change.
	/// </summary>
	private static Dictionary<AreaName, HumanData> leaders = null;

	public static void Cleanup()
	{
		if(leaders != null)
		{
			leaders.Clear();
			leaders = null;
		}
	}

	public static bool IsLeader(HumanData man)
	{
		if(man != null)
		{
			HumanData leader = GetLeader(man.HomeArea);
			// Matches by ManId, so a different HumanData object for the same person still counts.
			if(leader != null && leader.ManId == man.ManId)
			{
				return(true);
			}
		}
		return(false);
	}

	public static HumanData GetLeader(AreaName home)
	{
		if(home.IsEnable() == true)
		{
			Refresh();
			if(leaders.ContainsKey(home) == true)
			{
				return(leaders[home]);
			}
		}
		return(null);
	}

	private static bool testLeader(HumanData hd)
	{
		if(hd != null && hd.Familys.Leader == hd.ManId)
		{
			return(true);
		}
		return(false);
	}
	private static bool testSubLeader(HumanData hd)
	{
		if(hd != null && hd.Familys.Husband == hd.ManId)
		{
			return(true);
		}
		return(false);
	}

	public static void Refresh()
	{
		// A non-empty map is reused, but an empty result is rebuilt on every call.
		if(leaders != null && leaders.Count > 0)
		{
			return;
		}
		// 順位付けのため一時的にリストに
		Dictionary<AreaName, List<HumanData>> temp = new Dictionary<AreaName, List<HumanData>>();
		foreach(HumanData hd in WorldData.Companys.DictHumans.Values)
		{
			if(hd.IsLiving == true && hd.IsEnemyPvP == false)
			{
				AreaName area = hd.HomeArea;
				if(area.IsEnable() == true)
				{
					// 順位を付けて格納
					List<HumanData> castes;
					if(temp.ContainsKey(area) == true)
					{
						castes = temp[area];
					}
					else
					{
						castes = new List<HumanData>();
					}
					// 既に加入済
					if(castes.Count > 0 && castes.FindIndex(delegate(HumanData m)
					{
						return(m.ManId == hd.ManId);
					}) >= 0)
					{
						continue;
					}
					// 優先するステータスの場合はTRUE
					bool first = false;
					// Only the front entry is compared: a newcomer that outranks it goes to index
					// 0, otherwise it is appended. Family leaders rank above husbands, who rank
					// above everyone else, and within a rank the smaller BirthDay.Value wins. On
					// ties, the earlier entry stays in front. Example: plain A (10), husband B
					// (20) and leader C (30), seen in that order, put A, then B, then C in front.
					if(castes.Count > 0)
					{
						HumanData last = castes[0];
						if(testLeader(hd) == true)
						{
							if(testLeader(last) == false || hd.BirthDay.Value < last.BirthDay.Value)
							{
								first = true;
							}
						}
						else if(testSubLeader(hd) == true)
						{
							if(testLeader(last) == true)
							{}
							else if(testSubLeader(last) == true)
							{
								if(hd.BirthDay.Value < last.BirthDay.Value)
								{
									first = true;
								}
							}
							else
							{
								first = true;
							}
						}
						else
						{
							if(testLeader(last) == true || testSubLeader(last) == true)
							{}
							else
							{
								if(hd.BirthDay.Value < last.BirthDay.Value)
								{
									first = true;
								}
							}
						}
					}
					if(first == true)
					{
						castes.Insert(0, hd);
					}
					else
					{
						castes.Add(hd);
					}
					temp[area] = castes;
				}
			}
		}
		// 選ばれた代表者を選出
		leaders = new Dictionary<AreaName, HumanData>();
		foreach(var s in temp)
		{
			List<HumanData> castes = s.Value;
			if(castes != null && castes.Count > 0)
			{
				leaders[s.Key] = castes[0];
			}
		}
	}
}
