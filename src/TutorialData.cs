/*
 * Records which one-time tutorial guides and which unlocked guidebook entries the player has
 * already seen, and opens them through the root panel. Panel turns a tutorial ID into a guide ID
 * by adding it to BaseGuideId. showUnlockedGuide runs when the player enters an area, gets an item
 * or gets an achievement, and opens at most one guidebook entry whose conditions are met. Both
 * paths act only for the player, only when initial data is not being built, and only when a root
 * exists. Each newly recorded entry sets the changed flag so the data is saved.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// チュートリアル：初めての出来事で一度だけ出すガイド（ガイドID = BaseGuideId + ID）と、
/// 条件を満たして読めるようになったガイドブックの案内
/// </summary>
[Serializable]
public class TutorialData
{
	public enum ID
	{
		FirstBattle = 1,
		FirstLose,
		PubBattle,
		AttackSP,
		EatFood,
		PickupFlower,
		FinishedOil,
		UseBlastFurnace,
		UsedLoom,
		UsedPharmacy,
		UseCraft,
		MakeCheese,
		MakeBottle,
		FinishedCheese,
		FinishedBottle,
		FirstPowerUp,
		SelectShard,
		SurePowerup,
		EndPowerup,
		LimitFriend40,
		LimitFriendFull,
		RecoverSkip,
		SaveServer,
		FirstAddCSC,
	}

	/// <summary>チュートリアルのガイドIDの始まり</summary>
	public const uint BaseGuideId = 9000;

	[NonSerialized]
	private bool changed;
	/// <summary>
	/// This flag is not serialized. Construction sets it, loading clears it, and each newly
	/// recorded ID or guide sets it again.
	/// </summary>
	public bool IsChanged { get { return changed; } set { changed = value; } }

	private List<ushort> shownIds;
	private List<uint> shownGuides;

	public TutorialData()
	{
		changed = true;
		shownIds = new List<ushort>();
		shownGuides = new List<uint>();
	}

	private static bool canShow(HumanData man)
	{
		return man != null && man.IsPlayer && !WorldData.IsMakingInitialData && AbstractRoot.Find() != null;
	}

	/// <summary>ガイドを出したら真（閉じた後に callback）。once なら一度きり</summary>
	public bool Panel(HumanData man, ID id, AbstractPanel.CloseDelegate callback = null, bool once = true)
	{
		// When once is false, a guide that was already shown can open again. When once is true, it
		// returns false instead.
		if (!canShow(man) || (once && shownIds.Contains((ushort)id))) {
			return false;
		}
		// For example, FirstLose is 2, so its guide ID is 9002.
		uint guideId = BaseGuideId + (uint)id;
		// An ID with no guide record is not recorded, so it is tried again the next time.
		if (Master.GetGuideRecord(guideId) == null) {
			return false;
		}
		if (!shownIds.Contains((ushort)id)) {
			shownIds.Add((ushort)id);
			changed = true;
		}
		AbstractRoot.Find().AddGuidePanel(guideId, callback);
		return true;
	}

	/// <summary>読めるようになったガイドブックを一つ案内する</summary>
	private bool showUnlockedGuide(HumanData man)
	{
		if (!canShow(man) || Master.GuideBook == null) {
			return false;
		}
		foreach (MasterGuideBook gb in Master.GuideBook) {
			// Entries with neither an achievement condition nor a quest condition are skipped, so
			// this path never announces them.
			if (shownGuides.Contains(gb.GuideId) || (gb.FinishedAchievement == AchievementData.Kind.None && gb.FinishedQuestId == 0)) {
				continue;
			}
			if ((gb.FinishedAchievement == AchievementData.Kind.None || WorldData.Achievement.IsCompleted(gb.FinishedAchievement))
				&& (gb.FinishedQuestId == 0 || man.IsCompletedQuest(gb.FinishedQuestId, false))) {
				shownGuides.Add(gb.GuideId);
				changed = true;
				AbstractRoot.Find().AddGuidePanel(gb.GuideId);
				// Returning on the first match means each call opens at most one guide. Any other
				// ready guides wait for the next trigger.
				return true;
			}
		}
		return false;
	}

	public void EnterArea(HumanData man) { showUnlockedGuide(man); }
	public void GetItem(HumanData man) { showUnlockedGuide(man); }

	public void GetAchievement(HumanData man, AchievementData.Kind kind)
	{
		if (kind != AchievementData.Kind.None) {
			showUnlockedGuide(man);
		}
	}

	#region // 5792
	public void Save5792()
	{
		SaveManager.Write(shownIds);
		SaveManager.Write(shownGuides);
	}

	public static TutorialData Load5792()
	{
		var td = new TutorialData();
		// A null list from the reader becomes an empty list, so later Contains and Add calls still
		// work.
		td.shownIds = SaveManager.ReadListUShort() ?? new List<ushort>();
		td.shownGuides = SaveManager.ReadListUInt() ?? new List<uint>();
		td.changed = false;
		return td;
	}
	#endregion
}
