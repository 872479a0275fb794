/*
 * Talk-condition predicates: each private static method takes the speaker (spk) and the listener
 * (lsn) and answers one yes/no question about money, place, time of day, kinship, friendship rank,
 * dating state, company roles or quests. Many first take GetHuman from one or both sides and
 * return false when it is null, so a non-human participant fails. A few pass in that case instead,
 * such as the near-blood check and the date-type negations. Many 'You' predicates reuse a 'Me'
 * predicate by calling it with spk and lsn swapped, and many 'Not' predicates simply negate
 * another one. Time checks read the shared WorldData.SaveData.Today and role checks read
 * WorldData.Companys, so results follow global game state at the moment of the call.
 */
using System;
using System.Collections.Generic;
using static Master;

public partial class TalkCondition
{
	/// <summary>
	/// 金が足りているか
	/// </summary>
	private static bool chkGoldLow500(AnimalData spk, AnimalData lsn)
	{
		// 闘技場入場チケット金額未満しか持っていないか

		if (spk.IsHuman)
		{
			// Only humans carry money here. The speaker passes when Money is strictly below
			// TalkData.GoldArena, so holding exactly that amount fails; non-humans fall through to
			// false.
			return (spk.GetHuman.Money < TalkData.GoldArena);
		}

		return false;
	}

	/// <summary>
	/// This is the complement of chkGolcLow300 for human speakers (Money &gt;= GoldTraining against
	/// Money &lt; GoldTraining). Both return false for a non-human speaker, so negating one does
	/// not give the other.
	/// </summary>
	private static bool chkGoldOver300(AnimalData spk, AnimalData lsn)
	{
		// 無料トレーニング金額以上持っているか

		if (spk.IsHuman)
		{
			return (spk.GetHuman.Money >= TalkData.GoldTraining);
		}

		return false;
	}

	private static bool chkGolcLow300(AnimalData spk, AnimalData lsn)
	{
		// 無料トレーニング金額以上持てないか

		if (spk.IsHuman)
		{
			// The comparison is strict: holding exactly TalkData.GoldTraining gives false here and
			// true in chkGoldOver300.
			return (spk.GetHuman.Money < TalkData.GoldTraining);
		}

		return false;
	}

	/// <summary>
	/// 指定した場所にいるか
	/// </summary>
	private static bool chkArrivedArena1(AnimalData spk, AnimalData lsn)
	{
		// The place flag is read straight off the speaker and the listener is ignored;
		// chkMeNotInArena1 negates this result.
		return spk.IsArrivedArena1;
	}
	/// <summary>
	/// 指定した場所にいるか
	/// </summary>
	private static bool chkArrivedArena3(AnimalData spk, AnimalData lsn)
	{
		return spk.IsArrivedArena3;
	}

	/// <summary>
	/// 『私』が指定された人を紹介出来る状態で、『相手』が未婚の成人で指定された人が未だ紹介されていない状態かのチェック
	/// </summary>
	private static bool chkIntroduce1st(AnimalData spk, AnimalData lsn)
	{
		// 『相手』 is the listener and 『私』 the speaker. A speaker without a friend list stops at false
		// before any friend lookup.
		HumanData lover = lsn.GetHuman;	//『相手』
		HumanData man = spk.GetHuman;	//『私』

		// 必須条件データ等がおかしい？
		if ((lover == null) || (man == null) || (spk.ListFriends == null))
		{
			return false;
		}
		// The listener must be an adult, single and have no lover at all, and the speaker must
		// have someone at introduce index 0 for that listener. Failing any one of these four ends
		// the check.
		if (
			(lover.IsAdult == false) ||
			(lover.IsSingle == false) ||
			(lover.GetAllLover != null) ||
			(man.GetIntroduceIndex(lover, 0) == null)
		)
		{
			return false;
		}

		// 未結婚の場合可能性あり
		else
		{
			// 相手にとって最初の紹介イベントが起こっていない場合
			if (lover.ListFriends != null)
			{
				// A listener who already has an introduction entry from FindIntroduce is rejected.
				// A listener with no friend list skips this test.
				if (lover.FindIntroduce().IsExist == true)
				{
					return false;
				}
			}

			// 事件性のある出会いまでは初対面扱い
			if (spk.FindFriend(lover.ManId).IsExist == true)
			{
				// The final pass needs the speaker to already hold a friend entry for the
				// listener's ManId; without one the method falls through to false at the end.
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 『私』は初回紹介も済んでいるか
	/// </summary>
	private static bool chkIntroduce2nd(AnimalData spk, AnimalData lsn)
	{
		// The result is true only when the speaker has a friend record for the listener and that
		// record's IsIntroduce flag is set. A missing record, or a non-human on either side, gives
		// false.
		HumanData man = spk.GetHuman;
		HumanData lover = lsn.GetHuman;

		if ((man != null) && (lover != null))
		{
			FriendInfo info = man.FindFriend(lover.ManId);
			if (info.IsExist == true)
			{
				return info.IsIntroduce;
			}
		}

		return false;
	}

	/// <summary>
	/// 相手は赤ん坊ではない大人か
	/// </summary>
	private static bool chkYouPeople(AnimalData spk, AnimalData lsn)
	{
		HumanData lover = lsn.GetHuman;

		if (lover != null)
		{
			// Being an adult is not enough: a listener flagged IsTraveler is excluded as well.
			return (lover.IsAdult == true) && (lover.IsTraveler == false);
		}

		return false;
	}
	private static bool chkYouHuman(AnimalData spk, AnimalData lsn)
	{
		HumanData lover = lsn.GetHuman;
		if (lover != null)
		{
			// This only asks whether the listener has human data at all; age and role are not
			// looked at.
			return true;
		}
		return false;
	}
	private static bool chkYouNotBaby(AnimalData spk, AnimalData lsn)
	{
		HumanData lover = lsn.GetHuman;

		if (lover != null)
		{
			// A non-human listener yields false here, not true, even though it is not a baby.
			return (lover.IsBaby == false);
		}

		return false;
	}

	/// <summary>
	/// 朝または昼か
	/// </summary>
	private static bool chkTimeMorningA(AnimalData spk, AnimalData lsn)
	{
		// Morning and Afternoon pass, and every other Hour value falls to false.
		switch (WorldData.SaveData.Today.ValueHour)
		{
			case GameDate.Hour.Morning:
			case GameDate.Hour.Afternoon:
				return true;
		}
		return false;
	}

	/// <summary>
	/// 『相手』は近親者ではないか
	/// </summary>
	private static bool chkYouNotNearBlood3(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData lover = lsn.GetHuman;

		if ((man != null) && (lover != null))
		{
			// GetRelation compares the two profiles; Unknown means no tracked kinship and keeps
			// the result true.
			BloodData.Relation val = BloodData.GetRelation(man.Profile, lover.Profile);
			switch (val)
			{
				case BloodData.Relation.Unknown:	//親子じゃないし兄弟でもない
					break;
				default:
					//「一親等」「二親等」「三親等」に収まるなら「近親者同士である」
					if (val <= BloodData.Relation.GreatGrandChild)
					{
						// Relations are compared by enum order. Any non-Unknown value at or below
						// GreatGrandChild counts as close kin and blocks the talk, while values
						// ordered after it pass.
						return false;
					}
					break;
			}
		}
		// Unlike most checks here, a missing human on either side also returns true, because the
		// null guard skips straight to this line.
		return true;
	}
	/// <summary>
	/// 相手と家族か
	/// </summary>
	private static bool isFamily(HumanData me, HumanData you)
	{
		// Family here means both humans share a HomeArea by IsEqual; null on either side is never
		// family.
		if (
			(me != null) &&
			(you != null) &&
			(me.HomeArea.IsEqual(you.HomeArea) == true)
		)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// 親友以上か家族か
	/// </summary>
	private static bool chkYouBestFriendFam(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if ((me != null) && (you != null))
		{
			// Family passes whatever the friendship. Otherwise only the speaker's own view through
			// IsBestFriend is consulted, not the listener's.
			if (
					(isFamily(me, you) == true) ||
				(me.IsBestFriend(you) == true)
			)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 良友以上と家族か
	/// </summary>
	private static bool chkYouGoodFriendFam(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if ((me != null) && (you != null))
		{
			// This has the same shape as the best-friend check, but the friendship side is
			// TestOverFriend at FriendRank.GoodFriend, seen from the speaker only; the next method
			// uses FriendRank.Friends.
			if (
				(isFamily(me, you) == true) ||
				(me.TestOverFriend(you, FriendRank.GoodFriend) == true)
			)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 友人以上と家族か
	/// </summary>
	private static bool chkYouFriendFam(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if ((me != null) && (you != null))
		{
			if (
				(isFamily(me, you) == true) ||
				(me.TestOverFriend(you, FriendRank.Friends) == true)
			)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// ダンジョン仲間か
	/// </summary>
	private static bool chkYouDungeonMate(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		// Exclusions run first: a baby or fetus on either side, or a child on either side who is
		// not a student, fails even when the pair is family. Children who are students may still
		// pass.
		if ((me != null) && (you != null))
		{
			// 子供同士は除外
			if (
				(me.IsBaby == true) ||
					(me.IsFetus == true) ||
					(you.IsBaby == true) ||
					(you.IsFetus == true) ||
					(
						((me.IsChild == true) && (me.IsStudent == false)) ||
						((you.IsChild == true) && (you.IsStudent == false))
					)
			)
			{
				// 除外
				return false;
			}
			// 家族なら条件必須
			if (isFamily(me, you) == true)
			{
				// Family is checked before friendship, so relatives skip the good-friend test
				// entirely.
				return true;
			}

			// あとは友情使えば？
			if (chkYouGoodFriendRel3(spk, lsn) == true)
			{
				// Non-family pairs fall back to chkYouGoodFriendRel3 with the same arguments.
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 手持ちのアイテムがおすそわけ可能か
	/// </summary>
	private static bool chkOkEquipYouHandMe(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;

		if (me != null)
		{
			ItemData item = me.HandItem;
			if (item.IsExist == true)
			{
				// The flag picks which listener category the held item must allow; it stays None
				// when no category matches.
				MasterItem.Flags flags = MasterItem.Flags.None;
				if (lsn.IsHuman == true)
				{
					HumanData human = lsn.GetHuman;
					// Adult is tested before Baby and then Child, so the first that holds wins. A
					// human matching none of them leaves the flag at None.
					if (human.IsAdult == true)
					{
						flags = MasterItem.Flags.Adult;
					}
					else
					if (human.IsBaby == true)
					{
						flags = MasterItem.Flags.Baby;
					}
					else
					if (human.IsChild == true)
					{
						flags = MasterItem.Flags.Child;
					}
				}
				else
				if (lsn.IsImu == true)
				{
					// A non-human listener qualifies only when IsImu; any other creature keeps
					// None.
					flags = MasterItem.Flags.Imu;
				}
				// 対象がなんでもない場合は不可
				if (
					(flags != MasterItem.Flags.None) &&
					(item.Item.TestFlag(flags) == true)
				)
				{
					// None is rejected before TestFlag, so an unclassified listener never passes.
					// For example, an adult listener and an item whose flags include Adult give
					// true.
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 年の差はどちら側か
	/// </summary>
	private static bool chkSpeakOverOldman(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// IsOld is read from the speaker only; chkListenOverOldman is the same test on the
			// listener.
			if (me.IsOld)
			{
				return true;
			}
		}
		return false;
	}
	private static bool chkListenOverOldman(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null)
		{
			if (you.IsOld)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 対象が成人か
	/// </summary>
	private static bool chkSpeakAdult(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// Adulthood here comes from Profile.IsPrime, not from the IsAdult property used by
			// other checks in this class.
			if (me.Profile.IsPrime)
			{
				return true;
			}
		}
		return false;
	}
	private static bool chkListenAdult(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null)
		{
			if (you.Profile.IsPrime)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 家族か
	/// </summary>
	private static bool chkFamily(AnimalData spk, AnimalData lsn)
	{
		// GetHuman is passed straight through, and isFamily returns false when either side is
		// null.
		return isFamily(spk.GetHuman, lsn.GetHuman);
	}
	/// <summary>
	/// 対象が傭兵の長か
	/// </summary>
	private static bool chkSpeakStrikerMaster(AnimalData spk, AnimalData lsn)
	{
		// Leadership is decided entirely by WorldData.Companys.Strikers.IsLeader on the speaker's
		// human data. The listener variant below passes lsn instead, and the successor pair
		// follows the same pattern.
		return WorldData.Companys.Strikers.IsLeader(spk.GetHuman);
	}
	private static bool chkListenStrikerMaster(AnimalData spk, AnimalData lsn)
	{
		return WorldData.Companys.Strikers.IsLeader(lsn.GetHuman);
	}
	/// <summary>
	/// 対象が傭兵の後継者か
	/// </summary>
	private static bool chkSpeakStrikerSlave(AnimalData spk, AnimalData lsn)
	{
		return WorldData.Companys.Strikers.IsSuccessor(spk.GetHuman);
	}
	private static bool chkListenStrikerSlave(AnimalData spk, AnimalData lsn)
	{
		return WorldData.Companys.Strikers.IsSuccessor(lsn.GetHuman);
	}
	/// <summary>
	/// 『相手』は勤勉なのか
	/// </summary>
	private static bool chkListenDiligencePos(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null)
		{
			// A non-human listener gives false here and in chkListenDiligenceNeg, so the two are
			// not complements.
			return you.IsDiligentPos;
		}
		return false;
	}
	/// <summary>
	/// 『相手』は怠惰なのか
	/// </summary>
	private static bool chkListenDiligenceNeg(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null)
		{
			return you.IsDiligentNeg;
		}
		return false;
	}
	/// <summary>
	/// ダンジョンに行った事がないか
	/// </summary>
	private static bool chkSpkEmptyDungeon(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;

		if (me != null)
		{
			// TogetherDungeon.IsUnknown is read as "has never been to a dungeon"; a non-human
			// speaker gives false.
			if (me.TogetherDungeon.IsUnknown() == true)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 該当要素番号が空でないか
	/// </summary>
	private static bool testIntroduceIndex(HumanData me, HumanData you, int index)
	{
		// The index selects which introduce slot to test; chkIntroduce1, 2 and 3 use 0, 1 and 2. A
		// null entry at that slot means nobody to introduce.
		if (
			(me != null) &&
			(you != null) &&
			(me.GetIntroduceIndex(you, index) != null)
		)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// 『相手』の一人目の友人を紹介できるキャラは、自分のどれか
	/// </summary>
	private static bool chkIntroduce1(AnimalData spk, AnimalData lsn)
	{
		return testIntroduceIndex(spk.GetHuman, lsn.GetHuman, 0);
	}
	/// <summary>
	/// 『相手』の二人目の友人を紹介できるキャラは、自分のどれか
	/// </summary>
	private static bool chkIntroduce2(AnimalData spk, AnimalData lsn)
	{
		return testIntroduceIndex(spk.GetHuman, lsn.GetHuman, 1);
	}
	/// <summary>
	/// 『相手』の三人目の友人を紹介できるキャラは、自分のどれか
	/// </summary>
	private static bool chkIntroduce3(AnimalData spk, AnimalData lsn)
	{
		return testIntroduceIndex(spk.GetHuman, lsn.GetHuman, 2);
	}

	/// <summary>
	/// 該当デートか？
	/// </summary>
	private static bool testDateType(HumanData man, HumanData.DateType type)
	{
		// This tests equality with the human's NowDateType. A null human never matches, so each
		// chkNot... wrapper built on it returns true for non-humans.
		if (
			(man != null) &&
			(type == man.NowDateType)
		)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// 『私』は闘技場１次予選進出者に選ばれたか
	/// 12はデートイベントを起こす為に必要なので、成功条件ではない
	/// </summary>
	private static bool chkPairOption12(AnimalData spk, AnimalData lsn)
	{
		return testDateType(spk.GetHuman, HumanData.DateType.Arena1);
	}
	/// <summary>
	/// 12以外はダメ
	/// </summary>
	private static bool chkNotPairOption12(AnimalData spk, AnimalData lsn)
	{
		// Because this is a pure negation, it also passes when the speaker is not human.
		return (chkPairOption12(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は闘技場２次予選進出者に選ばれたか
	/// 13はデートイベントを起こす為に必要なので、成功条件ではない
	/// </summary>
	private static bool chkPairOption13(AnimalData spk, AnimalData lsn)
	{
		return testDateType(spk.GetHuman, HumanData.DateType.Arena3);
	}
	/// <summary>
	/// 13以外はダメ
	/// </summary>
	private static bool chkNotPairOption13(AnimalData spk, AnimalData lsn)
	{
		return (chkPairOption13(spk, lsn) == false);
	}
	/// <summary>
	/// 『戦災孤児』への回答は、結果次第でデートイベントは起こらないか
	/// 15ならOK
	/// </summary>
	private static bool chkPairOption15(AnimalData spk, AnimalData lsn)
	{
		return testDateType(spk.GetHuman, HumanData.DateType.InheritStriker);
	}
	/// <summary>
	/// 15以外はダメ
	/// </summary>
	private static bool chkNotPairOption15(AnimalData spk, AnimalData lsn)
	{
		return (chkPairOption15(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は酒場にいるか
	/// </summary>
	private static bool chkPlaceBar(AnimalData spk, AnimalData lsn)
	{
		// Tavern presence is a flag on the speaker; chkMeNotInBar negates it.
		return spk.IsArrivedTavern;
	}
	/// <summary>
	/// 『私』は福引場にいるか
	/// </summary>
	private static bool chkPlaceLuckTower(AnimalData spk, AnimalData lsn)
	{
		return spk.IsArrivedToweroffortune;
	}
	/// <summary>
	/// 相手の自宅で口説いていないか
	/// </summary>
	private static bool chkNotYouHome(AnimalData spk, AnimalData lsn)
	{
		// The check passes only when both sides are human and the listener is away from home; the
		// speaker's location is not consulted.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if (
			(me != null) &&
			(you != null) &&
			(you.IsArrivedHome == false)
		)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// 05は無視
	/// </summary>
	private static bool chkPairOption05(AnimalData spk, AnimalData lsn)
	{
		// This tests the Home date type; chkNotPairOption05 below negates it.
		return testDateType(spk.GetHuman, HumanData.DateType.Home);
	}
	/// <summary>
	/// 05以外はダメ
	/// </summary>
	private static bool chkNotPairOption05(AnimalData spk, AnimalData lsn)
	{
		return (chkPairOption05(spk, lsn) == false);
	}
	/// <summary>
	/// 夕方以降に自分が喧嘩イベントを起こしたか
	/// </summary>
	private static bool chkMyFight(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData lover = lsn.GetHuman;

		if ((me != null) && (lover != null))
		{
			// Fights only count in the evening or at night. Earlier in the day this returns false
			// even if IsTodayFight is set.
			if (
				(WorldData.SaveData.Today.IsEvening == true) ||
				(WorldData.SaveData.Today.IsNight == true)
			)
			{
				return me.IsTodayFight;
			}
		}
		return false;
	}
	/// <summary>
	/// 相手は喧嘩イベントを起こしたか
	/// </summary>
	private static bool chkYouFight(AnimalData spk, AnimalData lsn)
	{
		// This reuses chkMyFight with the roles swapped, so it reads the listener's IsTodayFight
		// under the same time rule.
		return chkMyFight(lsn, spk);
	}

	/// <summary>
	/// 一緒に帰れるか
	/// </summary>
	private static bool chkGoHomeTogether(AnimalData spk, AnimalData lsn)
	{
		// A baby or fetus on either side rules the pair out before any relationship is tested.
		HumanData man = spk.GetHuman;
		HumanData lover = lsn.GetHuman;

		// 同じ家に帰れる関係があるか
		if (
			(man != null) &&
			(lover != null) &&
				(man.IsBaby == false) &&
				(lover.IsBaby == false) &&
				(man.IsFetus == false) &&
				(lover.IsFetus == false)
			)
		{
			// Because && binds tighter than ||, each mutual pair (lover, fiance, best friend)
			// forms its own alternative. Two children also pass as mutual good friends, and any
			// pair whose HomeArea compares equal with == passes as family.
			if (
				(
					(man.IsChild == true) &&
					(lover.IsChild == true) &&
					(man.IsGoodFriend(lover) == true) &&
					(lover.IsGoodFriend(man) == true)
				) ||
				(man.IsLover(lover) == true) &&
					(lover.IsLover(man) == true) ||
				(man.IsFiance(lover) == true) &&
					(lover.IsFiance(man) == true) ||
				(man.IsBestFriend(lover) == true) &&
					(lover.IsBestFriend(man) == true) ||
				// 家族同士
				(man.HomeArea == lover.HomeArea)
			)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 貴方には今の用事はないか
	/// </summary>
	private static bool chkNotYouPurposeNow(AnimalData spk, AnimalData lsn)
	{
		// If the listener is already heading to where the speaker stands, it has a purpose there
		// and the check fails.
		if (lsn.GoalArea.IsEqual(spk.NowArea) == true)
		{
			return false;
		}

		// A human listener whose goal and the speaker's current area both pass TestHome also
		// fails. A non-human listener skips this test and passes.
		HumanData you = lsn.GetHuman;
		if ((you != null) &&
			(you.TestHome(you.GoalArea) == true) &&
			(you.TestHome(spk.NowArea) == true)
		)
		{
			return false;
		}
		return true;
	}
	/// <summary>
	/// 『私』はフラれ確定か
	/// </summary>
	private static bool chkOkMeByeByeLover(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData lover = lsn.GetHuman;

		if ((me != null) && (lover != null))
		{
			// The speaker's top entry from GetTopGoodFriendIsei is the candidate; the listener
			// only has to be human.
			FriendInfo info = me.GetTopGoodFriendIsei();
			if (info.IsExist == true)
			{
				HumanData spender = info.Data.GetHuman;
				// All five must hold: the candidate is human, passes TestLoveNextStep with the
				// speaker (true), is an adult, has no lover, and may marry the speaker according
				// to BloodData.IsCanMarriage.
				if ((spender != null) &&
					(me.TestLoveNextStep(spender, true) == true) &&
					(spender.IsAdult == true) &&
					(spender.GetAllLover == null) &&
					(BloodData.IsCanMarriage(false, me, spender) == true)
				)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 王族か教会の導師か傭兵
	/// </summary>
	private static bool chkNotElite(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if (man != null)
		{
			// Royal, Temple, Knight, Striker and Gunner break out to false, and any other group
			// returns true. A non-human speaker gives false.
			switch (man.Company)
			{
				case HumanData.Group.Royal:
				case HumanData.Group.Temple:
				case HumanData.Group.Knight:
				case HumanData.Group.Striker:
				case HumanData.Group.Gunner:
					break;

				default:
					return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 貴方は現在交際済みか
	/// </summary>
	private static bool chkYouHaveLover(AnimalData spk, AnimalData lsn)
	{
		HumanData lover = lsn.GetHuman;
		if (lover != null)
		{
			// A non-human listener gives false here and in chkYouNotHaveLover, so the pair are not
			// exact opposites.
			if (lover.GetLover != null)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 貴方は現在交際していないか
	/// </summary>
	private static bool chkYouNotHaveLover(AnimalData spk, AnimalData lsn)
	{
		HumanData lover = lsn.GetHuman;
		if (lover != null)
		{
			if (lover.GetLover == null)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 『私』は恋愛関係を打ち切るか
	/// </summary>
	private static bool chkMeEndLove(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// TestChangeLover on the speaker decides the result, which is returned unchanged for
			// humans.
			if (me.TestChangeLover() == true)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 恋愛関係破棄でないか
	/// </summary>
	private static bool chkMeNotEndLove(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// This uses IsGentle0 rather than TestChangeLover, so it is not the negation of
			// chkMeEndLove.
			if (me.IsGentle0 == false)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 双方ともプレイヤーではないか
	/// </summary>
	private static bool chkAllNPC(AnimalData spk, AnimalData lsn)
	{
		// IsPlayer is read on AnimalData directly, so non-humans count as NPCs here.
		return (spk.IsPlayer == false) && (lsn.IsPlayer == false);
	}
	/// <summary>
	/// プレイヤーではない旅人か
	/// </summary>
	private static bool chkEmptyPeople(AnimalData spk, AnimalData lsn)
	{
		// Pure negation of chkFreeTraveler.
		return (chkFreeTraveler(spk, lsn) == false);
	}
	/// <summary>
	/// NPCが遊び歩けるか
	/// </summary>
	private static bool chkEnableAutoMove(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		// Both must be human, neither may be in critical condition, and neither may have
		// IsHaveBaby set; one failure blocks the pair.
		if (
			(me != null) &&
			(you != null) &&
				(me.IsCriticalCondition == false) &&
				(you.IsCriticalCondition == false) &&
				(me.IsHaveBaby == false) &&
				(you.IsHaveBaby == false)
			)
		{
			// 行動前提条件クリア
			return true;
		}

		return false;
	}
	/// <summary>
	/// 修正通過条件：旅人はキトクか
	/// </summary>
	private static bool chkNotKitoku5(AnimalData spk, AnimalData lsn)
	{
		// 修正通過条件：旅人はキトク５でアウト
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// The test is strictly above 5: Life 6 passes, Life 5 or lower fails, and a non-human
			// speaker fails.
			if (me.Life > 5)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 『私』が空アクセサリ装備な状態か
	/// </summary>
	private static bool chkMeOutAccessory(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	/// <summary>
	/// 『私』は疲労がいくらか溜まって、スタミナが４０を下回っているか
	/// </summary>
	private static bool chkMeFatigueOver50(AnimalData spk, AnimalData lsn)
	{
		// This returns the speaker's IsFatigueHalf flag; chkMeFatigueLow negates it.
		return spk.IsFatigueHalf;
	}
	/// <summary>
	/// 『私』は睡眠を取らなくても良い状態で居続ける事が出来ているか
	/// </summary>
	private static bool chkMeFatigueLow(AnimalData spk, AnimalData lsn)
	{
		return (chkMeFatigueOver50(spk, lsn) == false);
	}

	/// <summary>
	/// 双方が成人PCかNPCか確認する
	/// </summary>
	private static bool chkPairAdultPeople(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if ((me != null) && (you != null))
		{
			// Travelers are excluded through the Company group here, whereas chkYouPeople reads
			// IsTraveler.
			if (
				(me.IsAdult == true) &&
				(you.IsAdult == true) &&
				(me.Company != HumanData.Group.Traveler) &&
				(you.Company != HumanData.Group.Traveler)
			)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 貴方は旅人ではないか
	/// </summary>
	private static bool chkYouNotTraveler(AnimalData spk, AnimalData lsn)
	{
		// Negation of chkYouTraveler.
		return (chkYouTraveler(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は居酒屋で飲んでいるイベント中ではないか
	/// </summary>
	private static bool chkMeNotInBar(AnimalData spk, AnimalData lsn)
	{
		// Negation of chkPlaceBar; the tavern flag belongs to the speaker.
		return (chkPlaceBar(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は福引所イベント中ではないか
	/// </summary>
	private static bool chkMeNotInHappyTower(AnimalData spk, AnimalData lsn)
	{
		return (chkPlaceLuckTower(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は中庭イベント中ではないか
	/// </summary>
	private static bool chkMeNotInAtriumGarden(AnimalData spk, AnimalData lsn)
	{
		return (chkMyAtriumGarden(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は教会イベント中ではないか
	/// </summary>
	private static bool chkMeNotInTemple(AnimalData spk, AnimalData lsn)
	{
		return (chkAreaTemple(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は闘技場の門番イベント中ではないか
	/// </summary>
	private static bool chkMeNotInArena1(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivedArena1(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は祭りの実況者イベント中ではないか
	/// </summary>
	private static bool chkMeNotInArena3(AnimalData spk, AnimalData lsn)
	{
		return (chkArrivedArena3(spk, lsn) == false);
	}
	/// <summary>
	/// 『私』は牧場イベント中ではないか
	/// </summary>
	private static bool chkMeNotInRanch(AnimalData spk, AnimalData lsn)
	{
		// The ranch, waterfall, rock and thermae checks read the speaker's arrival flags directly
		// instead of going through a positive predicate.
		return (spk.IsArrivedRanch == false);
	}
	/// <summary>
	/// 『私』は滝イベント中ではないか
	/// </summary>
	private static bool chkMeNotInWaterFall(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsArrivedWaterFall == false);
	}
	/// <summary>
	/// 『私』は岩場イベント中ではないか
	/// </summary>
	private static bool chkMeNotInNiveRock(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsArrivedHugerock == false);
	}
	/// <summary>
	/// 『私』は温泉イベント中ではないか
	/// </summary>
	private static bool chkMeNotInThermae(AnimalData spk, AnimalData lsn)
	{
		return (spk.IsArrivedThermae == false);
	}
	/// <summary>
	/// 自由旅行者と教会前で話せるか
	/// </summary>
	private static bool chkViewTempleGlass(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if ((me != null) && (you != null))
		{
			// Only the speaker's IsTemple decides, yet both sides must be human.
			if (me.IsTemple == false)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 旅人イベントで話せるか
	/// </summary>
	private static bool chkViewTravelSholder(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	/// <summary>
	/// 自由旅行者がダンジョン探索イベント中ではないか
	/// </summary>
	private static bool chkNotExploreDungeon(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;

		if (me != null)
		{
			// The result is true while the speaker's IsOutNowDungeon is false.
			if (me.IsOutNowDungeon == false)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 『私』は王族か
	/// </summary>
	private static bool chkMeRoyal(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// This returns the speaker's IsRoyal; chkYouRoyal swaps the arguments to ask about the
			// listener.
			return me.IsRoyal;
		}
		return false;
	}
	/// <summary>
	/// 『貴方』は王族か
	/// </summary>
	private static bool chkYouRoyal(AnimalData spk, AnimalData lsn)
	{
		return chkMeRoyal(lsn, spk);
	}

	/// <summary>
	/// 『私』は王族本人か、直系かそのスペア枠である
	/// </summary>
	private static bool chkMeKingOrPrince(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// A reigning king passes at once; otherwise the saved prince data decides.
			if (me.IsKing == true)
			{
				return true;
			}
			else
			{
				// 互換対策
				HumanData prince = WorldData.SaveData.KingData.PrinceData;
				// When no prince is recorded, only a king can pass.
				if (prince != null)
				{
					// 他が王子なら見つけた自分を選ぶ
					if (prince.ManId == me.ManId)
					{
						// The speaker is the prince, matched by ManId.
						return true;
					}
					else
					// 王子でも無いなら、王子に第一子を求められた自分を選ぶ
					if (
						(prince.IsAdult == true) &&
						(prince.Profile.FirstChild == me.ManId)
					)
					{
						// Otherwise the speaker passes if the prince is an adult and the prince's
						// recorded FirstChild matches the speaker's ManId. A non-adult prince only
						// ever matches himself.
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 『貴方』は王族本人か、直系かそのスペア枠である
	/// </summary>
	private static bool chkYouKingOrPrince(AnimalData spk, AnimalData lsn)
	{
		return chkMeKingOrPrince(lsn, spk);
	}

	/// <summary>
	/// 『私』は傭兵団長か兵士筆頭か
	/// </summary>
	private static bool chkMeStrikerLeadChild(AnimalData spk, AnimalData lsn)
	{
		// Patriarch is checked before successor, and either role passes. The speaker's human data
		// is handed to both company checks as is.
		HumanData me = spk.GetHuman;

		// 傭兵長である
		if (WorldData.Companys.Strikers.IsPatriarch(me) == true)
		{
			return true;
		}
		// 傭兵筆頭である
		else
		if (WorldData.Companys.Strikers.IsSuccessor(me) == true)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 『貴方』は傭兵団長か兵士筆頭か
	/// </summary>
	private static bool chkYouStrikerLeadChild(AnimalData spk, AnimalData lsn)
	{
		return chkMeStrikerLeadChild(lsn, spk);
	}

	/// <summary>
	/// 『私』は砲兵団長
	/// </summary>
	private static bool chkMeTopGunner(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// This compares ManId with the Gunners leader, and no leader means false; the Knights
			// check below works the same way.
			HumanData is_leader = WorldData.Companys.Gunners.Leader;
			if ((is_leader != null) && (is_leader.ManId == me.ManId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 『貴方』は砲兵団長
	/// </summary>
	private static bool chkYouTopGunner(AnimalData spk, AnimalData lsn)
	{
		return chkMeTopGunner(lsn, spk);
	}

	/// <summary>
	/// 『私』は近衛団長
	/// </summary>
	private static bool chkMeTopKnight(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			HumanData is_leader = WorldData.Companys.Knights.Leader;
			if ((is_leader != null) && (is_leader.ManId == me.ManId))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 『貴方』は近衛団長
	/// </summary>
	private static bool chkYouTopKnight(AnimalData spk, AnimalData lsn)
	{
		return chkMeTopKnight(lsn, spk);
	}

	/// <summary>
	/// 『私』は初代か
	/// </summary>
	private static bool chkMeFirst(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// This returns the speaker's IsFirstGeneration; chkYouFirst swaps the arguments.
			return me.IsFirstGeneration;
		}
		return false;
	}

	/// <summary>
	/// 『貴方』は初代か
	/// </summary>
	private static bool chkYouFirst(AnimalData spk, AnimalData lsn)
	{
		return chkMeFirst(lsn, spk);
	}

	/// <summary>
	/// 『私』は砲兵か
	/// </summary>
	private static bool chkMeGunner(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;

		if (me != null)
		{
			return me.IsGunner;
		}

		return false;
	}

	/// <summary>
	/// 『私』は近衛か
	/// </summary>
	private static bool chkMeKnight(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;

		if (me != null)
		{
			return me.IsKnight;
		}

		return false;
	}

	/// <summary>
	/// 朝と昼で夜と夕方以外ならOK
	/// </summary>
	private static bool chkMorningAfternoon1(AnimalData spk, AnimalData lsn)
	{
		// Night always fails.
		if (WorldData.SaveData.Today.IsNight)
		{
			return false;
		}
		if (WorldData.SaveData.Today.IsEvening)
		{
			// Evening passes only in its Early koku: Evening with Early gives true, and Evening at
			// any other koku gives false. Hours that are neither night nor evening fall through to
			// true.
			if (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.Early)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// 両方が妊娠届出中の場合のみ発生
	/// </summary>
	private static bool chkEndEffect52(AnimalData spk, AnimalData lsn)
	{
		HumanData spk2 = spk.GetHuman;
		HumanData lsn2 = lsn.GetHuman;
		if (spk2 != null && lsn2 != null)
		{
			// Either partner being pregnant is enough to go on, but both must report the pregnancy
			// to each other through IsAlreadyReportPregnancy(..., true).
			if (spk2.IsPregnancy || lsn2.IsPregnancy)
			{
				if (spk2.IsAlreadyReportPregnancy(lsn2, true)
				&& lsn2.IsAlreadyReportPregnancy(spk2, true))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 傭兵か
	/// </summary>
	private static bool chkSpkStriker(AnimalData spk, AnimalData lsn)
	{
		HumanData spk2 = spk.GetHuman;

		if (spk2 != null)
		{
			// This compares the Company group only; striker rank is not considered.
			if (spk2.Company == HumanData.Group.Striker)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 現在接吻を許可される関係性があるか
	/// </summary>
	private static bool chkCoupleKiss(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData lover = lsn.GetHuman;
		if ((man != null) && (lover != null))
		{
			// Fiance or husband status seen from the speaker's side is enough, while plain lovers
			// must be lovers in both directions.
			if (man.IsFiance(lover) || man.IsHusband(lover))
			{
				return true;
			}
			else
			if ((man.IsLover(lover)) && (lover.IsLover(man)))
			{
				return true;
			}
		}
		return false;
	}
	private static bool chkNotCoupleKiss(AnimalData spk, AnimalData lsn)
	{
		// Because this is a negation, it also passes for non-human pairs.
		return (chkCoupleKiss(spk, lsn) == false);
	}

	/// <summary>
	/// 『私』は『貴方』の匂いが気になる状態異常か
	/// </summary>
	private static bool chkYouBadSmell(AnimalData spk, AnimalData lsn)
	{
		HumanData man = lsn.GetHuman;
		if (man != null)
		{
			// The smell flag is the listener's own IsStinking.
			return man.IsStinking;
		}
		return false;
	}

	/// <summary>
	/// 『私』と『貴方』は長い時間（現在LootStatus2日以上）一緒だが、
	/// 交際済みの間柄になってから未だ６日以内であり、現在故人同士でもない場合真
	/// </summary>
	private static bool chkCoupleLeft2Life(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData lover = lsn.GetHuman;
		if ((man != null) && (lover != null))
		{
			// Both must pass IsLifeOver2Year and at least one IsLifeOver6Year. For example, both
			// over 2 with one over 6 gives true, and both over 2 with neither over 6 gives false.
			if (
				(man.IsLifeOver2Year == true) &&
				(lover.IsLifeOver2Year == true) &&
				(
					(man.IsLifeOver6Year == true) ||
					(lover.IsLifeOver6Year == true)
			))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 此方がプレゼントを手持ちにしているか
	/// </summary>
	private static bool chkMeHandGift(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;

		if (man != null)
		{
			ItemData item = man.HandItem;
			if (
				(item.IsExist == true) &&
				(item.TestFlag(MasterItem.Flags.Gift))
			)
			{
				// Gift-flagged items still fail when their type is Perfume, Toy, Amulet or Engage;
				// Perfume falls through to the shared break. Any other gift type passes.
				switch (item.Type)
				{
					case ItemType.Perfume:

					case ItemType.Toy:
					case ItemType.Amulet:
					case ItemType.Engage:
						break;
					default:
						return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// 三日以内に来たキャラか
	/// </summary>
	private static bool chkMeNewPeople(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if (man != null)
		{
			return man.TestNewPeople3Days;
		}
		return false;
	}

	/// <summary>
	/// 此方が中庭を使っているか
	/// </summary>
	private static bool chkDateOpt6(AnimalData spk, AnimalData lsn)
	{
		// This tests the AtriumGarden date type; chkNotDateOpt6 negates it and so passes for
		// non-humans.
		return testDateType(spk.GetHuman, HumanData.DateType.AtriumGarden);
	}
	/// <summary>
	/// opt6以外ならokという逆判定
	/// </summary>
	private static bool chkNotDateOpt6(AnimalData spk, AnimalData lsn)
	{
		return (chkDateOpt6(spk, lsn) == false);
	}

	/// <summary>
	/// 双方が何のイベントにもなっていないか
	/// </summary>
	private static bool chkNotDatePromiss(AnimalData spk, AnimalData lsn)
	{
		// Both sides must be human and neither may have a TodayDate.
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if ((me != null) && (you != null) &&
			(me.TodayDate == null) && (you.TodayDate == null))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 子供のダンジョン探索はuseConditionにて除外判定済みなので戦闘探索のみ弾く
	/// </summary>
	private static bool chkMeChildDate(AnimalData spk, AnimalData lsn)
	{
		// The talk is blocked when the speaker is a student on a non-holiday morning or on the
		// first day up to afternoon. Otherwise the result is true, including for non-humans.
		if (
			chkMeStudentMorning(spk, lsn) ||
			chkMeStudentDay1st(spk, lsn)
		)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 子供のダンジョン探索はuseConditionにて除外判定済みなので戦闘探索のみ弾く
	/// </summary>
	private static bool chkYouChildDate(AnimalData spk, AnimalData lsn)
	{
		// The listener version is built from the swapped student checks.
		if (
			chkYouStudentMorning(spk, lsn) ||
			chkYouStudentDay1st(spk, lsn)
		)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// 正しい朝か
	/// </summary>
	private static bool isNormalMorning()
	{
		//一週間目か週末の朝は含まない
		if (!WorldData.SaveData.Today.IsHoliday)
		{
			// Holidays never count as a normal morning; on other days the result is IsMorning.
			return WorldData.SaveData.Today.IsMorning;
		}
		return false;
	}

	/// <summary>
	/// 一日目の午前か午後か
	/// </summary>
	private static bool is1stDayMorningOrAfternoon()
	{
		// ValueDay 0 is treated as the first day.
		if (WorldData.SaveData.Today.ValueDay == 0)	// 一日目
		{
			// This relies on Hour enum order: any hour ordered at or before Afternoon passes.
			if (WorldData.SaveData.Today.ValueHour <= GameDate.Hour.Afternoon)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 自分が学生で朝か
	/// </summary>
	private static bool chkMeStudentMorning(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;

		if (man != null)
		{
			if (man.IsStudent)
			{
				// A student speaker is judged by the shared isNormalMorning; non-students fail.
				return isNormalMorning();
			}
		}
		return false;
	}

	/// <summary>
	/// 相手が学生で朝か
	/// </summary>
	private static bool chkYouStudentMorning(AnimalData spk, AnimalData lsn)
	{
		return chkMeStudentMorning(lsn, spk);
	}

	/// <summary>
	/// 子供で一日目か
	/// </summary>
	private static bool chkMeStudentDay1st(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;

		if (man != null)
		{
			if (man.IsStudent)
			{
				// This follows the same pattern as chkMeStudentMorning but uses the first-day
				// window.
				return is1stDayMorningOrAfternoon();
			}
		}
		return false;
	}

	/// <summary>
	/// 子供で一日目か
	/// </summary>
	private static bool chkYouStudentDay1st(AnimalData spk, AnimalData lsn)
	{
		return chkMeStudentDay1st(lsn, spk);
	}

	/// <summary>
	/// 朝だけか
	/// </summary>
	private static bool chkTimeOnlyMorning(AnimalData spk, AnimalData lsn)
	{
		// Only the Morning hour passes, unlike chkTimeMorningA, which also accepts Afternoon.
		if (WorldData.SaveData.Today.ValueHour == GameDate.Hour.Morning)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 自分は付き合ったか結婚しているか
	/// </summary>
	private static bool chkMeLoverAndFamily(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;

		if (man != null)
		{
			// 結婚済みか婚約済みか恋愛済みか
			HumanData partner;
			// Husband, fiance and lover are tried in that order, and each counts only while
			// IsLiving. A dead husband does not stop a living lover from passing.
			partner = man.GetHusband;
			if (partner != null)
			{
				if (partner.IsLiving == true)
				{
					return true;
				}
			}

			partner = man.GetFiance;
			if (partner != null)
			{
				if (partner.IsLiving == true)
				{
					return true;
				}
			}

			partner = man.GetLover;
			if (partner != null)
			{
				if (partner.IsLiving == true)
				{
					return true;
				}
			}

			// 仲間には含めない事に
		}
		return false;
	}
	/// <summary>
	/// 自分は司祭長か
	/// </summary>
	private static bool chkMeMasterTemple(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;

		if (man != null)
		{
			// The temple master is looked up by ManId in the Temples company.
			return WorldData.Companys.Temples.IsMaster(man.ManId);
		}
		return false;
	}
	/// <summary>
	/// 相手は司祭長か
	/// </summary>
	private static bool chkYouMasterTemple(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;

		if (you != null)
		{
			return WorldData.Companys.Temples.IsMaster(you.ManId);
		}
		return false;
	}

	/// <summary>
	/// 赤ん坊がフェイスマスクをしていないか
	/// </summary>
	private static bool chkYouNotEquipFaceMask(AnimalData spk, AnimalData lsn)
	{
		// Negation of chkYouEquipFaceMask.
		return (chkYouEquipFaceMask(spk, lsn) == false);
	}

	/// <summary>
	/// この状態か
	/// </summary>
	private static bool chkMeStanding(AnimalData spk, AnimalData lsn)
	{
		return spk.IsStanding;
	}

	/// <summary>
	/// 友達でも何でもない赤の他人か
	/// </summary>
	private static bool chkYouOthers(AnimalData spk, AnimalData lsn)
	{
		HumanData pc = spk.GetHuman;
		HumanData npc = lsn.GetHuman;

		if ((pc != null) && (npc != null))
		{
			// 知人以上の繋がりが無ければＯＫ
			FriendInfo info = pc.FindFriend(npc.ManId);
			// The speaker's record for the listener is checked first. If it exists, only an
			// acquaintance-level record passes and the listener's record is not consulted.
			if (info.IsExist == true)
			{
				if (info.IsAcquaintance == true)
				{
					return true;
				}
			}
			else
			{
				// Without a speaker record, the listener's record for the speaker decides the same
				// way. No record on either side counts as strangers and passes.
				info = npc.FindFriend(pc.ManId);
				if (info.IsExist == true)
				{
					if (info.IsAcquaintance == true)
					{
						return true;
					}
				}
				else
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// 私にクエストを渡したいのは貴方か
	/// </summary>
	private static bool chkQuestOwnMe(AnimalData spk, AnimalData lsn)
	{
		// The argument order is reversed here: the listener is the quest owner and the speaker the
		// receiver.
		return testQuestOwnHumanIndex(lsn.GetHuman, spk.GetHuman);
	}
	/// <summary>
	/// 私は貴方にクエストを渡したい
	/// </summary>
	private static bool chkQuestOwnYou(AnimalData spk, AnimalData lsn)
	{
		return testQuestOwnHumanIndex(spk.GetHuman, lsn.GetHuman);
	}
	/// <summary>
	/// 該当インデックス要素があるか
	/// </summary>
	private static bool testQuestOwnHumanIndex(HumanData man, HumanData you, int index = 0)
	{
		// The owner must be the player and the other an NPC. The index defaults to 0, so one
		// scanned quest id suffices, while index 2 would need at least three.
		if (
			(man != null) &&
			(you != null) &&
			(index >= 0) &&
			(man.IsPlayer == true) &&
			(you.IsPlayer == false)
		)
		{
			// A null or empty list from ScanNewQuest fails the check.
			List<uint> list = man.ScanNewQuest(you);
			if ((list != null) && (list.Count > 0) && (index < list.Count))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// NPCに指定番号のクエストを進行中か
	/// </summary>
	private static bool chkActiveQuestNPCIndex(AnimalData spk, AnimalData lsn, int index)
	{
		HumanData pc = spk.GetHuman;
		HumanData npc = lsn.GetHuman;

		// The speaker must be the player and hold a current quest for the NPC at that index;
		// chkActiveQuestNPC asks for index 0.
		if (
			(pc != null) &&
			(npc != null) &&
			(pc.IsPlayer == true) &&
			(pc.GetCurrentHumanQuest(npc, index) != null)
		)
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// NPCにクエスト進行中か
	/// </summary>
	private static bool chkActiveQuestNPC(AnimalData spk, AnimalData lsn)
	{
		return chkActiveQuestNPCIndex(spk, lsn, 0);
	}

	// true = 屋外
	private static bool chkOutside(AnimalData spk, AnimalData lsn)
	{
		// Outdoors is decided by AreaData.IsOutsideTalk on the speaker's current area; chkInside
		// is its exact negation.
		return AreaData.IsOutsideTalk(spk.NowArea);
	}

	// true = 屋内
	private static bool chkInside(AnimalData spk, AnimalData lsn)
	{
		return (AreaData.IsOutsideTalk(spk.NowArea) == false);
	}

	/// <summary>
	/// 時間は夕方以降か
	/// </summary>
	private static bool chkTimeEveningNight(AnimalData spk, AnimalData lsn)
	{
		// Only Evening and Night pass.
		switch (WorldData.SaveData.Today.ValueHour)
		{
			case GameDate.Hour.Evening:
			case GameDate.Hour.Night:
				return true;
		}
		return false;
	}
	private static bool chkDayTime(AnimalData spk, AnimalData lsn)
	{
		// Only night is excluded, so evening counts as daytime here.
		return (WorldData.SaveData.Today.IsNight == false);
	}
	/// <summary>
	/// 夜か
	/// </summary>
	private static bool chkTimeNight(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.IsNight;
	}
	/// <summary>
	/// 午後か
	/// </summary>
	private static bool chkTimeAfternoon(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.IsAfternoon;
	}

	/// <summary>
	/// 貴方は不運状態ではないか
	/// </summary>
	private static bool chkYouHappyM115(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null)
		{
			if (you.IsUnHappy == false)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// 私は満腹状態か
	/// </summary>
	private static bool chkMeManpuku8over(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			// Full means IsTalkHungry7 is false. The hungry check below is the opposite for
			// humans, and both fail for non-humans.
			if (me.IsTalkHungry7 == false)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 私は空腹状態か
	/// </summary>
	private static bool chkMeManpuku8lower(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			if (me.IsTalkHungry7 == true)
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 私はNPCか
	/// </summary>
	private static bool chkMeNPC(AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null)
		{
			return (me.IsPlayer == false);
		}
		return false;
	}
	/// <summary>
	/// 相手は空腹ではないか
	/// </summary>
	private static bool chkYouHungry2Upper(AnimalData spk, AnimalData lsn)
	{
		// IsTalkHungry is read on AnimalData, so non-human listeners are tested too.
		return (lsn.IsTalkHungry == false);
	}

	/// <summary>
	/// 現在各年度特有のイベント中か
	/// </summary>
	private static bool chkThisWhiteYear(AnimalData spk, AnimalData lsn)
	{
		// This returns Today.IsDDCupYear; chkThisNormalYear negates it.
		return WorldData.SaveData.Today.IsDDCupYear;
	}
	/// <summary>
	/// 現在各年度特有のイベント中ではないか
	/// </summary>
	private static bool chkThisNormalYear(AnimalData spk, AnimalData lsn)
	{
		return (chkThisWhiteYear(spk, lsn) == false);
	}

	/// <summary>
	/// 対象がＮＰＣか
	/// </summary>
	private static bool chkYouNPC(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null)
		{
			return (you.IsPlayer == false);
		}
		return false;
	}

	/// <summary>
	/// 印象が低すぎやしないか
	/// </summary>
	private static bool chkLowImpress(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if ((man != null) && (you != null))
		{
			// TestLowImpression from the speaker toward the listener decides the result; a
			// non-human on either side gives false.
			return man.TestLowImpression(you);
		}
		return false;
	}
}
