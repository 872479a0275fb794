/*
 * Runs one random skip action for the player and returns the message describing it. At night
 * nothing happens; otherwise a random SkipAction grants money, job or school points, explore
 * points or impressions, plus parameter exp, using the fixed amounts exposed as properties.
 * Message text differs for adults and children, and a Talk result also fills the Friends list with
 * the characters whose impression was raised.
 */
using System;
using System.Collections.Generic;

public static class SkipData
{
	public enum SkipAction
	{
		None,
		Gold,
		Working,
		Explore,
		Talk,
	}

	public static int Gold { get { return 200; } }
	public static int Delivery { get { return 50; } }
	public static int School { get { return 1; } }
	public static int Explore { get { return 12; } }
	public static int Exp10 { get { return 10; } }
	public static int Exp20 { get { return 20; } }
	public static int ExpMini { get { return 100; } }
	public static int ExpBig { get { return 1040; } }
	public static int Imp { get { return 200; } }
	static List<HumanData> friends;
	public static List<HumanData> Friends { get { return friends; } }

	public static string ExecutePlayersSkipAction()
	{
		SkipAction action;
		if(WorldData.SaveData.Today.IsNight)
		{
			action = SkipAction.None;
		}
		else
		{
			// A single reroll lowers the chance of None but does not rule it out.
			action = EnumUtility.Random<SkipAction>();
			if(action == SkipAction.None)
			{
				action = EnumUtility.Random<SkipAction>();
			}
		}
		var pc = WorldData.PlayerData;
		// Reset before the switch so Friends never carries a list over from an earlier call; only
		// Talk refills it.
		friends = null;
		string str = null;
		switch(action)
		{
		case SkipAction.Gold:
			pc.AddMoney(SkipData.Gold);
			pc.AddAllParamExp(SkipData.ExpMini);
			if(pc.IsAdult)
			{
				str = string.Format(SystemTextExt.GetText(SystemText.SkipActionGold), SkipData.Gold, SkipData.ExpMini);
			}
			else
			{
				str = string.Format(SystemTextExt.GetText(SystemText.SkipActionChildGold), SkipData.Gold, SkipData.ExpMini);
			}
			break;
		case SkipAction.Working:
			if(pc.IsAdult)
			{
				pc.AddAllParamExp(SkipData.ExpMini);
				pc.AddJobPoint(SkipData.Delivery, false);
				str = string.Format(SystemTextExt.GetText(SystemText.SkipActionWorking), SkipData.Delivery, SkipData.ExpMini);
			}
			else if(pc.IsStudent && !WorldData.SaveData.Today.IsHoliday)
			{
				pc.AddAllParamExp(SkipData.ExpMini);
				pc.AddSchoolPoint(SkipData.School);
				str = string.Format(SystemTextExt.GetText(SystemText.SkipActionChildWorking), SkipData.School, SkipData.ExpMini);
			}
			else
			{
				str = SystemTextExt.GetText(SystemText.SkipActionNone);
			}
			break;
		case SkipAction.Explore:
			pc.AddExplorePoint(SkipData.Explore, true);
			pc.AddAllParamExp(SkipData.ExpBig);
			if(pc.IsAdult)
			{
				str = string.Format(SystemTextExt.GetText(SystemText.SkipActionExplore), SkipData.Explore, SkipData.ExpBig);
			}
			else
			{
				str = string.Format(SystemTextExt.GetText(SystemText.SkipActionChildExplore), SkipData.Explore, SkipData.ExpBig);
			}
			break;
		case SkipAction.Talk:
			SkipData.talk(pc);
			if(pc.IsAdult)
			{
				str = SystemTextExt.GetText(SystemText.SkipActionTalk);
			}
			else
			{
				str = SystemTextExt.GetText(SystemText.SkipActionChildTalk);
			}
			break;
		default:
			str = SystemTextExt.GetText(SystemText.SkipActionNone);
			break;
		}
		return str;
	}

	private static void talk(HumanData pc)
	{
		friends = new List<HumanData>();
		for(int i = 0; i < 3; ++i)
		{
			var cm = WorldData.Companys.RandomHuman();
			// Random picks may repeat or land on the player, and those failing the filter are
			// skipped, so the list can hold fewer than three entries or duplicates.
			if(cm != null && pc.ManId != cm.ManId && cm.IsLiving && cm.IsBaby == false && cm.IsEnemyPvP == false)
			{
				pc.AddImpression(cm, SkipData.Imp);
				friends.Add(cm);
			}
		}
		int listCount = pc.ListFriendsCount;
		if(listCount > 0)
		{
			// At most four picks from the friend list, each drawn independently, so the same
			// friend can gain impression more than once.
			int loop = listCount > 4 ? 4 : listCount;
			while(0 < loop--)
			{
				int index = UnityUtility.RangeRandom(0, listCount);
				var fd = pc.ListFriends[index].Data;
				// Here the player's id is compared with AnimalId, and the human behind the friend
				// entry is what goes into friends.
				if(fd != null && fd.AnimalId != pc.ManId && fd.IsLiving && fd.GetHuman != null && fd.GetHuman.IsBaby == false)
				{
					pc.AddImpression(fd, Imp);
					friends.Add(fd.GetHuman);
				}
			}
		}
	}
}
