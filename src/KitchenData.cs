/*
 * Decides which recipes a person may make, and makes them. FindAll filters master recipes by
 * place, season, country level and any quest needed. ListOK narrows that to recipes the person's
 * rank allows, whose materials suffice, and whose result would not exceed its stack limit. Cooking
 * then spends materials, adds the product and fatigue, and starts the work motion for a visible
 * person; MakeMaterialCook combines both for unseen NPCs.
 */
using System.Collections.Generic;

/// <summary>
/// 料理と工作（台所・機織り・工房・薬・チーズ・香水のレシピ）
/// </summary>
public static class KitchenData
{
	/// <summary>その場所で作れるようになっているレシピ（季節・国力・前提クエスト）</summary>
	public static List<MasterItemFusion> FindAll(FusionPlace place, HumanData man)
	{
		var res = new List<MasterItemFusion>();
		if (Master.ItemFusion == null) {
			return res;
		}
		foreach (MasterItemFusion f in Master.ItemFusion) {
			if (f.Place != place || f.FinishedItem == null) {
				continue;
			}
			// Recipes outside the current lottery season or above the current country level are
			// skipped.
			if (!WorldData.SaveData.Today.IsMatchLotterySeason(f.Season) || f.CountryLevel > WorldData.SaveData.CurrentCountryLevel) {
				continue;
			}
			// With no person, any recipe that needs a finished quest is skipped.
			if (f.FinishedQuestId != 0 && (man == null || !man.IsCompletedQuest(f.FinishedQuestId, false))) {
				continue;
			}
			res.Add(f);
		}
		return res;
	}

	/// <summary>職の格でそのレシピを作れるか（台所は誰でも）</summary>
	public static bool CheckRank(HumanData man, FusionRank rank, FusionPlace place)
	{
		// The kitchen and unranked recipes are open to all. A person with no rank may make only D
		// recipes; otherwise their rank must not exceed the recipe's in FusionRank order.
		if (place == FusionPlace.Kitchen || rank == FusionRank.None) {
			return true;
		}
		FusionRank mine = man.RankGroup;
		return (mine == FusionRank.None) ? rank == FusionRank.D : mine <= rank;
	}

	/// <summary>作れる数（素材の数で決まる）</summary>
	private static int countMake(HumanData man, MasterItemFusion f)
	{
		// With no materials the count stays int.MaxValue, so nothing limits it. Example: needing 2
		// of the first material with 7 held gives 3, and needing 1 of the second with 2 held
		// lowers it to 2.
		int n = int.MaxValue;
		if (f.MaterialItemId_1 != 0 && f.MaterialNum_1 > 0) {
			n = man.CountItem(f.MaterialItemId_1) / f.MaterialNum_1;
		}
		if (f.MaterialItemId_2 != 0 && f.MaterialNum_2 > 0) {
			n = System.Math.Min(n, man.CountItem(f.MaterialItemId_2) / f.MaterialNum_2);
		}
		return n;
	}

	/// <summary>素材がそろっているか</summary>
	public static bool TestCooking(HumanData man, MasterItemFusion f)
	{
		return man != null && countMake(man, f) >= 1;
	}

	/// <summary>今作れるレシピ</summary>
	public static List<MasterItemFusion> ListOK(FusionPlace place, HumanData man)
	{
		// For a null man TestCooking fails before IsLimitStackItem is reached.
		return FindAll(place, man).FindAll(f => CheckRank(man, f.Rank, place) && TestCooking(man, f) && !man.IsLimitStackItem(f.FinishedItemId, 1));
	}

	private static ActionData.ActionCode actionOf(FusionPlace place)
	{
		switch (place) {
		case FusionPlace.Loom:		return ActionData.ActionCode.Loom;
		case FusionPlace.Craft:		return ActionData.ActionCode.MakeCraft;
		case FusionPlace.Medicine:	return ActionData.ActionCode.MakeMedicine;
		case FusionPlace.Cheese:	return ActionData.ActionCode.MakeCheese;
		case FusionPlace.Perfume:	return ActionData.ActionCode.MakePerfume;
		default:					return ActionData.ActionCode.Kitchen;
		}
	}

	/// <summary>作る（素材の足りる数まで）。見えている人は作る動作の後に品を手にする</summary>
	public static bool Cooking(HumanData man, MasterItemFusion f, int count = 1)
	{
		if (man == null || f == null) {
			return false;
		}
		// Clamps the request to what the materials allow: asking for 5 when only 2 can be made
		// spends materials for 2.
		count = System.Math.Min(count, countMake(man, f));
		if (count < 1) {
			return false;
		}
		if (f.MaterialItemId_1 != 0 && f.MaterialNum_1 > 0) {
			man.AddItem(f.MaterialItemId_1, -f.MaterialNum_1 * count, false);
		}
		if (f.MaterialItemId_2 != 0 && f.MaterialNum_2 > 0) {
			man.AddItem(f.MaterialItemId_2, -f.MaterialNum_2 * count, false);
		}
		// made is what AddItem reports as added; the motion is shown only when that is above zero.
		int made = man.AddItem(f.FinishedItemId, count, false);
		man.AddFatigue(f.Fatigue);
		if (man.IsPlayer) {
			WorldData.Achievement.SetCooked(f.FinishedItemId);
		}
		if (man.IsView && made > 0) {
			man.SetWorkingMotion(AnimalData.WorkingMotions.WorkMiddle, new ItemData(f.FinishedItemId, made), actionOf(f.Place));
		}
		return true;
	}

	/// <summary>所帯を持つ NPC は手元の素材で一品作っておく</summary>
	public static void MakeMaterialCook(HumanData man)
	{
		// Only unseen NPCs cook this way; the player and visible people are skipped.
		if (man == null || man.IsPlayer || man.IsView) {
			return;
		}
		var list = ListOK(FusionPlace.Kitchen, man);
		if (list.Count > 0) {
			// One recipe is chosen at random and made once.
			Cooking(man, list[UnityUtility.RangeRandom(0, list.Count)]);
		}
	}
}
