/*
 * Holds the static predicates that decide whether a talk topic applies to a speaker and a
 * listener. Each takes two AnimalData values and returns a bool. Most resolve both sides to
 * HumanData through GetHuman and return false when either is null, then test hand items,
 * friendship records, family links, calendar values or group membership. A few helpers (testOyako,
 * testSchedule, testEquipFaceMask, isWarrior, isNormalPeople) are shared by several predicates.
 * Many "You" variants just call the matching "My" variant with the two arguments swapped.
 */
using System;
using System.Collections.Generic;

public partial class TalkCondition
{
	/// <summary>
	/// True when the speaker is human and the listener wears any costume (nonzero id), unless the
	/// listener's HumanData maps that costume to a licensed one, which gives false. If the listener
	/// has no HumanData, the licence lookup is skipped and a worn costume alone gives true.
	/// </summary>
	static bool chkYouEquipCostume (AnimalData spk, AnimalData lsn)
	{
		//着ている私しか着ていない服が着ていならOK
		if (spk.IsHuman && lsn.CurrentCostumeItemId != 0) {
			HumanData who = lsn.GetHuman;
			if (who != null) {
				// The lookup gets both the item id and IsMale. A null result is treated like an
				// unlicensed costume and falls through to true.
				MasterCostume mc = MasterCostume.CvtItem2Costume (who.CurrentCostumeItemId, who.IsMale);
				if (mc != null && mc.IsLicence) {
					//限定衣装を着ている
					return false;
				}
			}
			// 着ている
			return true;
		}
		return false;
	}

	/// <summary>
	/// Any nonzero id in the listener's Glass slot passes. testEquipFaceMask reads the same slot,
	/// so a listener wearing a face mask passes this check too.
	/// </summary>
	static bool chkYouEquipGlass (AnimalData spk, AnimalData lsn)
	{
		// メガネを身に着けている
		if (lsn.GetCurrentAccessory (AccessoryType.Glass) != 0)
			return true;
			
		return false;
	}

	/// <summary>
	/// Both sides must be human, the speaker must hold a Dye-type item, and the listener's
	/// IsUseItem must accept that exact held item id. The held item id is only read after the type
	/// test passes.
	/// </summary>
	static bool chkMeHandHairColor (AnimalData spk, AnimalData lsn)
	{
		//手に持っているアイテムが染料
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null
		    && testHandItemType (me, ItemType.Dye, true)
		    && you.IsUseItem (me.HandItemId, false)) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Only the speaker's held item type is tested. The listener only has to be human.
	/// </summary>
	static bool chkMeHandHairStyle (AnimalData spk, AnimalData lsn)
	{
		//私が手に持っているアイテムが理容品
		if (spk.IsHuman && lsn.IsHuman) {
			return testHandItemType (spk.GetHuman, ItemType.Barber, true);
		}
		return false;
	}
	
	/// <summary>
	/// Tests the Ingredient flag on the held item rather than an item type.
	/// </summary>
	static bool chkMeHandFood (AnimalData spk, AnimalData lsn)
	{
		//私が手に持っているアイテムが食材
		if (spk.IsHuman && lsn.IsHuman) {
			return testHandItemFlag (spk.GetHuman, MasterItem.Flags.Ingredient);
		}
		return false;
	}
	
	/// <summary>
	/// Food-type items qualify only without the Lunch flag. The listener is never examined, so a
	/// non-human listener still passes. Short-circuiting keeps GetHuman from being read for a
	/// non-human speaker.
	/// </summary>
	static bool chkMeHandCook (AnimalData spk, AnimalData lsn)
	{
		//私が手に持っているアイテムが食べ物
		return spk.IsHuman && testHandItemType (spk.GetHuman, ItemType.Food, true) && testHandItemFlag (spk.GetHuman, MasterItem.Flags.Lunch) == false;
	}
	
	/// <summary>
	/// This is the one hand check here that passes false as the third argument of testHandItemType.
	/// </summary>
	static bool chkMeHandAmulet (AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman && lsn.IsHuman) {
			return testHandItemType (spk.GetHuman, ItemType.Amulet, false);
		}
		return false;
	}
	
	static bool chkMeHandRing (AnimalData spk, AnimalData lsn)
	{
		//私が手に持っているアイテムが指輪
		if (spk.IsHuman && lsn.IsHuman) {
			if (testHandItemType (spk.GetHuman, ItemType.Engage, true)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Sharing a home area gives true outright. Otherwise a lover, fiance, husband or best-friend
	/// record, or BloodData.TestSpeakRelation3 on the pair, gives true. The friend record is read
	/// from the speaker's side only.
	/// </summary>
	static bool chkYouNearFriend (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;

		if (me != null && you != null) {
			// 同じ町
			if (me.HomeArea.IsEqual (you.HomeArea))
				return true;
			else {
				//私と相手が友情マックス！
				FriendInfo fi = me.FindFriend (you.ManId);
				// IsExist is checked before any status flag is read, so a pair with no record
				// falls through to the blood-relation test.
				if (fi.IsExist) {
					if (fi.IsLover || fi.IsFiance || fi.IsHusband || fi.IsBestFriend)
						return true;
				}
				if (BloodData.TestSpeakRelation3 (spk.GetHuman, lsn.GetHuman)) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Reads only the speaker's record about the listener; the reverse record is not consulted.
	/// </summary>
	static bool chkYouOverFriend (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		
		if (me != null && you != null) {
			//100超えた友達
			FriendInfo fi = me.FindFriend (you.ManId);
			if (fi.IsExist && fi.IsOverFriend) {
				return true;
			}
		}
		return false;
	}
	
	//ダンジョンうろついてOK？
	static bool chkAreaDungeon (AnimalData spk, AnimalData lsn)
	{
		// Only the speaker's current area type matters; the listener is ignored.
		return AreaData.GetAreaType (spk.NowArea) == AreaData.AreaType.AccessDungeon;
	}
	
	
	//ダンジョンは入る前？
	static bool chkBeforeDungeon (AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		// For a human listener, exactly one of chkBeforeDungeon and chkAfterDungeon holds. Both
		// are false when the listener is not human.
		if (you != null && !you.IsOutNowDungeon) {
			return true;
		}
		return false;
	}
	
	//ダンジョンは入った後？	
	static bool chkAfterDungeon (AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if (you != null && you.IsOutNowDungeon) {
			return true;
		}
		return false;	
	}
	
	/// <summary>
	/// Asks whether me is a parent of you, by looking for me's ManId in you's parent list. Argument
	/// order matters, which is why chkOyako calls it both ways. A null side or a null or empty
	/// parent list gives false.
	/// </summary>
	static bool testOyako (HumanData me, HumanData you)
	{
		// 親
		if (me != null && you != null && you.Profile.Parents != null && you.Profile.Parents.Count > 0) {
			foreach (uint id in you.Profile.Parents) {
				//親子
				if (id == me.ManId) {
					// 親子
					return true;
				}
			}
		}		
		return false;
	}
	
	/// <summary>
	/// The speaker must be adult, the listener a baby, both in the same current area (NowArea, not
	/// HomeArea), and the speaker one of the listener's parents.
	/// </summary>
	static bool chkYouMyBaby (AnimalData spk, AnimalData lsn)
	{
		//私と相手が親子
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		
		if (me != null && you != null
		    && me.IsAdult && you.IsBaby && me.NowArea.IsEqual (you.NowArea)) {
			return testOyako (me, you);
		}
		return false;
	}
	
	static bool chkYouJoinDungeon (AnimalData spk, AnimalData lsn)
	{
		//ダンジョンに参加中
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		
		// Neither side may be in an event. The speaker's JoinDungeonMember must accept the
		// listener, and then the listener's schedule must be free. testSchedule runs only after
		// JoinDungeonMember passes.
		if (me != null && you != null && !me.IsEvent && !you.IsEvent
		    && me.JoinDungeonMember (you, true)
		    && testSchedule (you)		    
		) {
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// False when the man has a today date whose Who is nonzero, or when the schedule manager holds
	/// a reservation for him; otherwise true. man is dereferenced without a null check, so callers
	/// pass non-null HumanData.
	/// </summary>
	static bool testSchedule (HumanData man)
	{
		//家でお休み中ではない
		if (man.TodayDate != null && man.TodayDate.Who != 0)
			return false;
		
		//ランランタウン中ではない
		if (GameSystem.Instance.ScheduleManager.TestReserve (man))
			return false;
		
		return true;
	}
	
	static bool chkCanJoinDungeon (AnimalData spk, AnimalData lsn)
	{
		//ダンジョンに参加出来る（ダンジョン参加フラグ＆休日中ではない）
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		
		// Unlike chkYouJoinDungeon, the join flag and the schedule tested here belong to the
		// speaker.
		if (me != null && you != null && !me.IsEvent && !you.IsEvent
		    && me.IsJoinDungeon && testSchedule (me) 
		) {
			return true;
		}
		return false;
	}
	
	// スチュワードプッシュのクエストがまだ届いてないかを判定する
	static bool chkNewStewardQuest (AnimalData spk, AnimalData lsn, StewardData.Group group, int index)
	{
		// Works in either direction: whichever side is the steward supplies StewardData, and the
		// other side supplies HumanData. If neither pairing matches, both stay null and the result
		// is false. Otherwise the steward's Company must equal group and ScanNewStewardQuest must
		// return nonzero for index.
		StewardData stew = null;
		HumanData you = null;
		if (spk.IsSteward && lsn.IsPlayer) {
			stew = spk.GetSteward;
			you = lsn.GetHuman;
		} else if (spk.IsPlayer && lsn.IsSteward) {
			stew = lsn.GetSteward;
			you = spk.GetHuman;
		}
		
		if(stew != null && you != null && stew.Company == group 
		   && you.IsPlayer && you.ScanNewStewardQuest (stew, index) != 0) {
			return true;
		}
		return false;
	}

	// 本館の新規クエスト
	static bool chkNewBookQuest (AnimalData spk, AnimalData lsn)
	{
		// Library steward, quest slot 0.
		return chkNewStewardQuest (spk, lsn, StewardData.Group.Library, 0);
	}

	// BARの新規クエスト
	static bool chkNewBarQuest (AnimalData spk, AnimalData lsn)
	{
		// Tavern steward, quest slot 0.
		return chkNewStewardQuest (spk, lsn, StewardData.Group.Tavern, 0);
	}

	// スチュワードプッシュの現在クエストを持っているか(本館)
	static bool chkNowBookQuestIndex (AnimalData spk, AnimalData lsn, int index)
	{
		// Uses the same two-way role resolution as chkNewStewardQuest, limited to a Library
		// steward. True when the player's current library quest at index exists and
		// TestAchievementQuest on its id, with true, passes.
		HumanData	me	= null;
		StewardData	stew = null;
		if (spk.IsPlayer && lsn.IsSteward) {
			me   = spk.GetHuman;
			stew = lsn.GetSteward;
		} else if (lsn.IsPlayer && spk.IsSteward) {
			me   = lsn.GetHuman;
			stew = spk.GetSteward;
		}
		
		if(stew != null && me != null && stew.Company == StewardData.Group.Library && me.IsPlayer) {
			MasterQuest	cq	= me.GetCurrentLibraryQuest( index );
			if(cq != null && me.TestAchievementQuest( cq.QuestId, true )) {
				return true;
			}
		}
		return false;
	}

	// スチュワードプッシュの現在クエストを持っているか(本館)
	static bool chkNowBookQuest(AnimalData spk, AnimalData lsn)
	{
		return chkNowBookQuestIndex( spk, lsn, 0 );
	}

	// スチュワードプッシュの現在クエストを持っているか(BAR)
	static bool chkNowBarQuestIndex(AnimalData spk, AnimalData lsn, int index)
	{
		// Tavern counterpart of chkNowBookQuestIndex; it reads GetCurrentTavernQuest instead.
		HumanData	me = null;
		StewardData	stew = null;
		if (spk.IsPlayer && lsn.IsSteward) {
			me   = spk.GetHuman;
			stew = lsn.GetSteward;
		} else if (lsn.IsPlayer && spk.IsSteward) {
			me   = lsn.GetHuman;
			stew = spk.GetSteward;
		}
		
		if(stew != null && me != null && stew.Company == StewardData.Group.Tavern && me.IsPlayer) {
			MasterQuest	cq	= me.GetCurrentTavernQuest( index );
			if(cq != null && me.TestAchievementQuest( cq.QuestId, true )) {
				return true;
			}
		}
		return false;
	}

	// スチュワードプッシュの現在クエストを持っているか(BAR)
	static bool chkNowBarQuest(AnimalData spk, AnimalData lsn)
	{
		return chkNowBarQuestIndex( spk, lsn, 0 );
	}
	
	static bool chkAfterDate (AnimalData spk, AnimalData lsn)
	{
		//私と相手がデート後
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		
		// Each side's TestAfterDate must name the other's ManId. A value set on one side only is
		// not enough.
		if (me != null && you != null && me.TestAfterDate == you.ManId && you.TestAfterDate == me.ManId) {
			return true;
		}
		return false;
	}
	
	static bool chkMeEngaged (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		// Returns only the speaker's IsEngaged. The listener must be human but is not otherwise
		// read.
		if (me != null && you != null)
			return me.IsEngaged;
		
		return false;
	}
	
	static bool chkEqualSex (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		
		if (me != null && you != null && me.Sex == you.Sex) {
			return true;
		}
		return false;
	}
	
	
	//戦力1区画？
	static bool chkMeElite (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		if (me != null) {
			// Five speaker groups count: Royal, Temple, Knight, Striker and Gunner. isWarrior uses
			// the same list without Temple.
			switch (me.Company) {
			case HumanData.Group.Royal:
			case HumanData.Group.Temple:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
				return true;
			}
		}		
		return false;
	}
	
	//相手が子供で私が親？
	static bool chkYouChildMeParent (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData spouse = lsn.GetHuman;
		
		// Like chkYouMyBaby, but the listener must be IsChild rather than IsBaby, and there is no
		// same-area test.
		if (me != null && spouse != null
		    && me.IsAdult && spouse.IsChild) {
			return testOyako (me, spouse);
		}
		return false;
	}

	static bool chkMeHandMild (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (me != null && you != null) {
			ItemData ii = me.HandItem;
			// The held item must exist and have exactly id 4300. No type or flag is consulted.
			if (ii.IsExist && ii.Id == 4300) {
				return true;
			}
		}
		return false;
	}
	
	static bool chkMeHandToy (AnimalData spk, AnimalData lsn)
	{
		//私が手に持っているアイテムがオモチャ
		return spk.IsHuman && lsn.IsHuman && testHandItemType (spk.GetHuman, ItemType.Toy, true);
	}

	#region 恋愛(ネイティブ)	
	static bool chkOkLoveNextStep (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// Both love-step predicates call TestLoveNextStep; this one passes true,
		// chkOkMinusNextStep passes false.
		return me != null && you != null && me.TestLoveNextStep (you, true);
	}
	
	static bool chkOkMinusNextStep (AnimalData spk, AnimalData lsn)
	{	
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		return me != null && you != null && me.TestLoveNextStep (you, false);
	}
	
	/// <summary>
	/// Uses AnimalData.FindFriend with AnimalId, so neither side needs HumanData.
	/// </summary>
	static bool chkYouLover1_4 (AnimalData spk, AnimalData lsn)
	{
		//私と相手が恋人
		FriendInfo fi = spk.FindFriend (lsn.AnimalId);
		if (fi.IsExist && fi.IsLover)
			return true;
		return false;
	}

	static bool chkOyako (AnimalData spk, AnimalData lsn)
	{
		//私と相手が親子
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		
		if (me != null && you != null) {
			// A parent link in either direction counts, but neither side may be a baby. An adult
			// with a child who is not a baby passes; the same adult with a baby fails.
			if (testOyako (me, you) || testOyako (you, me)) {
				if (!me.IsBaby && !you.IsBaby)
					return true;
			}
		}
		return false;
	}
	
	static bool chkMyHandFlower (AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman && lsn.IsHuman) {
			HumanData me = spk.GetHuman;
			ItemData ii = me.HandItem;
			// The held item must exist and have exactly id 2140.
			if (ii.IsExist && ii.Id == 2140) {
				return true;
			}
		}
		return false;
	}
	
	static bool chkNoTodayDate (AnimalData spk, AnimalData lsn)
	{
		//今日がデート前ではない
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		// Passes only when the speaker has no active couple. The listener's couple state is not
		// read.
		if (me != null && you != null && me.GetActiveCouple == null)
			return true;
		
		return false;
	}

	static bool chkYouEquipShoulder (AnimalData spk, AnimalData lsn)
	{
		//アクセサリーを身に着けている
		if (lsn.GetCurrentAccessory (AccessoryType.Shoulder) != 0)
			return true;
			
		return false;
	}
	
	/// <summary>
	/// Plain negation of chkOkLoveNextStep, so it is also true when either side is not human.
	/// </summary>
	static bool chkErrLoveNextStep (AnimalData spk, AnimalData lsn)
	{
		return !chkOkLoveNextStep (spk, lsn);
	}
	
	//init呼び出し条件
	static bool chkListenerHome (AnimalData spk, AnimalData lsn)
	{		
		//自宅に帰って来た
		HumanData you = lsn.GetHuman;
		// A human listener answers from IsArrivedHome. Any other listener compares its current
		// area with its home area, but only when both areas are enabled; otherwise false.
		if (you != null)
			return you.IsArrivedHome;
		else if (lsn.NowArea.IsEnable () && lsn.HomeArea.IsEnable ())
			return lsn.NowArea.IsEqual (lsn.HomeArea);
		return false;
	}

	//イムが聞き手
	static bool chkListenerImu (AnimalData spk, AnimalData lsn)
	{
		// The Imu and Lada predicates each return one flag from one side, with no human check.
		return lsn.IsImu;
	}
	//イムが話し手
	static bool chkSpeakerImu (AnimalData spk, AnimalData lsn)
	{
		return spk.IsImu;
	}
	
	//ラダが聞き手
	static bool chkListenerLada (AnimalData spk, AnimalData lsn)
	{
		return lsn.IsLada;
	}
	
	static bool chkSpeakerLada (AnimalData spk, AnimalData lsn)
	{
		return spk.IsLada;
	}

	//化粧水呼び出し
	static bool chkHandStarDayMask (AnimalData spk, AnimalData lsn)
	{	
		//私が手に持っているアイテム：化粧水
		if (spk.IsHuman && lsn.IsHuman) {
			return testHandItemFlag (spk.GetHuman, MasterItem.Flags.FaceMask);
		}
		return false;
	}
	
	/// <summary>
	/// Face masks are found in the Glass accessory slot. The worn id is resolved through
	/// Master.GetItemRecord and must carry the FaceMask flag. A null man, an empty slot (zero) or
	/// an unknown record all give false.
	/// </summary>
	static bool testEquipFaceMask (HumanData man)
	{
		if (man != null) {
			uint id = man.GetCurrentAccessory (AccessoryType.Glass);
			if (id != 0) {
				MasterItem item = Master.GetItemRecord (id);
				if (item != null) {
					return item.TestFlag (MasterItem.Flags.FaceMask);
				}
			}
		}
		return false;
	}
	
	//マスク呼び出し
	static bool chkYouEquipFaceMask (AnimalData spk, AnimalData lsn)
	{	
		//アクセサリーを身に着けている
		return testEquipFaceMask (lsn.GetHuman);
	}
	
	//聞き手が話し手の親
	static bool chkYouParentMeChild (AnimalData spk, AnimalData lsn)
	{
		// 話し手が子
		HumanData relHm = spk.GetHuman;
		// Calls testOyako(listener, speaker), so it is true when the listener appears in the
		// speaker's parent list. Unlike chkYouChildMeParent, no age flags are checked.
		HumanData relHs = lsn.GetHuman;		
		if (relHm != null && relHs != null) {
			return testOyako (relHs, relHm);
		}
		return false;
	}
	
	static bool chkSpeakPregnancyAfter (AnimalData spk, AnimalData lsn)
	{
		//話し手の妊娠報告が終わっている??		
		HumanData relHs = spk.GetHuman;
		//妊婦
		if (relHs != null && relHs.IsFemale && relHs.IsPregnancy) {
			//親にもう報告されているかチェック
			uint moToday = WorldData.SaveData.TodayBaby;
			if (moToday != 0) {
				List<uint> lid = relHs.Familys.GetChildrenID;
				if (lid != null && lid.Count > 0) {
					foreach (uint id in lid) {
						if (moToday == id) {
							return false;
						}
					}
				}
			}
			return true;
		}
		return false;
	}
	
	
	/// <summary>
	/// Same test with the roles swapped, so it asks about the listener.
	/// </summary>
	static bool chkYouPregnancyAfter (AnimalData spk, AnimalData lsn)
	{
		//聞き手の妊娠報告が終わっている??		
		return chkSpeakPregnancyAfter (lsn, spk);
	}
	
	static bool chkNoReportPregnancy (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		// At least one side must be pregnant. Neither side may already have reported to the other,
		// with IsAlreadyReportPregnancy asked from both directions.
		if (me != null && you != null
		    && (me.IsPregnancy || you.IsPregnancy)
		    && (!me.IsAlreadyReportPregnancy (you, true) && !you.IsAlreadyReportPregnancy (me, true))
		) {
			return true;
		}
		return false;
	}
	
	//私が妊婦
	static bool chkMyBornLeft5day (AnimalData spk, AnimalData lsn)
	{		
		//出産５日前
		HumanData fm = spk.GetHuman;
		// Only a female speaker is tested; TestNearBorn decides the window.
		if (fm != null && fm.IsFemale) {
			return fm.TestNearBorn;
		}
		return false;
	}
	
	static bool chkYouBornLeft5day (AnimalData spk, AnimalData lsn)
	{
		//　聞き手が妊婦
		return chkMyBornLeft5day (lsn, spk);
	}
	
	static bool chkNoReportBorn5day (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		// Both report directions must still be unreported. Unlike chkNoReportPregnancy, it does
		// not itself require a pregnancy.
		if (me != null && you != null
	    	&& (!me.IsAlreadyReportBorn5 (you, true) && !you.IsAlreadyReportBorn5 (me, true))) {
			return true;
		}
		return false;
	}
	
	static bool chkMyKitokuLeft5day (AnimalData spk, AnimalData lsn)
	{
		//赤ん坊が気絶５日前
		HumanData me = spk.GetHuman;
		// Life of 5 or less passes, including zero or negative values. Age is not checked here.
		if (me != null && me.Life <= 5) {
			return true;
		}
		return false;
	}
	
	static bool chkYouKitokuLeft5day (AnimalData spk, AnimalData lsn)
	{
		//赤ん坊が気絶５日前
		return chkMyKitokuLeft5day (lsn, spk);
	}
	
	static bool chkNoReportKitoku (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		// Same two-way unreported test as chkNoReportBorn5day, using the Kitoku report flags.
		if (me != null && you != null
		    && (!me.IsAlreadyReportKitoku5 (you, true) && !you.IsAlreadyReportKitoku5 (me, true))
	       ) {
			return true;
		}
		return false;
	}
	
	static bool chkYouIzoku (AnimalData spk, AnimalData lsn)
	{
		//遺族
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// Needs a TodayDead record. True when the dead person's Who matches the listener's
		// husband's ManId; otherwise true when TodayDead.Data is a parent of the listener. The
		// speaker only has to be human.
		if (me != null && you != null && WorldData.SaveData.TodayDead != null) {
			if (you.GetHusband != null && you.GetHusband.ManId == WorldData.SaveData.TodayDead.Who)
				return true;
			return testOyako (WorldData.SaveData.TodayDead.Data, you);
		}
	
		return false;
	}	
	#endregion
	
	static bool chkYouOverGoodFriend (AnimalData spk, AnimalData lsn)
	{
		// Uses AnimalData ids, so non-human pairs can pass when a record exists.
		FriendInfo fi = spk.FindFriend (lsn.AnimalId);
		if (fi.IsExist)
			return fi.IsOverGoodFriend;
		return false;
	}

	//修道院関係
	#region	
	
	static bool chkBeforeInori (AnimalData spk, AnimalData lsn)
	{
		//今日がお祈り前？		
		if (WorldData.SaveData.Today.ValueDay == 7 && WorldData.SaveData.Today.ValueHour == 0) {
			// Day 7 at hour value 0 counts as before prayer. chkAfterInori takes any other hour of
			// day 7, so the two never hold together, and both fail on every other day.
			return true;
		}
		return false;
	}
	
	static bool chkAfterInori (AnimalData spk, AnimalData lsn)
	{
		//今日がお祈り後？		
		if (WorldData.SaveData.Today.ValueDay == 7 && WorldData.SaveData.Today.ValueHour != 0) {
			return true;
		}
		return false;
	}	
	
	/// <summary>
	/// Returns the speaker's IsTemple flag when both sides are human; nothing else about the
	/// listener is read.
	/// </summary>
	static bool chkNoOutAccessory (AnimalData spk, AnimalData lsn)
	{
		//技能を外していない
		HumanData hs = spk.GetHuman;
		HumanData hl = lsn.GetHuman;
		if (hs != null && hl != null) {
			return hs.IsTemple;
		}
		return false;
	}
	#endregion

	//幼稚園
	#region	
	
	static bool chkMyAdmission (AnimalData spk, AnimalData lsn)
	{
		//入園式の日に、
		if (WorldData.SaveData.Today.ValueDay == GameDate.AdmissionDay) {
			//朝か昼
			if (WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsAfternoon) {
				// Reached only on AdmissionDay in the morning or afternoon. The listener must be
				// human, but only the speaker is searched for in the School.Kindergarten list,
				// matched by ManId.
				HumanData hs = spk.GetHuman;
				HumanData hl = lsn.GetHuman;
				if (hs != null && hl != null) {
					//入園予定者
					List<HumanData> ld = WorldData.Companys.School.Kindergarten ();
					if (ld != null && ld.Count > 0) {
						// FindIndex returns -1 when no entry has the speaker's ManId, so idx >= 0
						// means found.
						int idx = ld.FindIndex (delegate(HumanData m) {
							return m.ManId == hs.ManId;					
						});
						if (idx >= 0) {
							return true;				
						}		
					}
				}
			}
		}
		return false;
	}
	
	static bool chkYouAdmission (AnimalData spk, AnimalData lsn)
	{
		// Swapped call: asks whether the listener is due for admission.
		return chkMyAdmission (lsn, spk);
	}
	
	static bool chkMyGraduarion (AnimalData spk, AnimalData lsn)
	{		
		//卒園式に、
		if (WorldData.SaveData.Today.ValueDay == GameDate.GraduationDay) {
			//朝だったら
			if (WorldData.SaveData.Today.IsMorning) {
				// Graduation allows the morning only and searches School.Student3rd rather than
				// the kindergarten list.
				HumanData hs = spk.GetHuman;
				HumanData hl = lsn.GetHuman;
				if (hs != null && hl != null) {
					//卒園予定者
					List<HumanData> ld = WorldData.Companys.School.Student3rd;
					if (ld != null && ld.Count > 0) {
						int idx = ld.FindIndex (delegate(HumanData m) {
							return m.ManId == hs.ManId;					
						});
						if (idx >= 0) {
							return true;				
						}						
				    }
				}
			}
		}
		return false;
	}	
	static bool chkYouGraduarion (AnimalData spk, AnimalData lsn)
	{
		return chkMyGraduarion (lsn, spk);
	}	
	#endregion
	
	//決闘
	#region	
	static bool chkStrikerMaster (AnimalData spk, AnimalData lsn)
	{
		HumanData hs = spk.GetHuman;
		HumanData hm = lsn.GetHuman;	
		// The speaker must be a Striker whom the Strikers company counts as a successor. The
		// listener only needs to be human.
		if (hs != null && hm != null && hs.Company == HumanData.Group.Striker
			//親か兄に召喚
			&& WorldData.Companys.Strikers.IsSuccessor (hs)) {
			return true;	
		}
		
		return false;
	}
	
	static bool chkStrikerChild (AnimalData spk, AnimalData lsn)
	{
		//私と貴方がストライカー
		//貴方が成人未婚
		//貴方より若い都市民ではない		
		//私の子か兄弟
		HumanData hs = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		// The listener must be adult, single, IsElder against the speaker's profile, and not the
		// Strikers leader. A leader speaker then searches its Children list, and a successor
		// speaker its Brothers list. A speaker who is neither leaves lid null and gets false.
		if (hs != null && you != null && hs.Company == HumanData.Group.Striker
			&& you.IsAdult && you.IsSingle && you.Profile.IsElder (hs.Profile)
			&& !WorldData.Companys.Strikers.IsLeader (you)
		) {
			//子か兄弟に限定
			List<uint> lid = null;
			if (WorldData.Companys.Strikers.IsLeader (hs) == true) {
				//子供
				lid = hs.Profile.Children;
			} else if (WorldData.Companys.Strikers.IsSuccessor (hs) == true) {
				//兄弟
				lid	= hs.Profile.Brothers;
			}
			if (lid != null && lid.Count > 0) {						
				int idx = lid.FindIndex (delegate(uint m) {
					return m == you.ManId;
				});		
				if (idx >= 0) {
					return true;				
				}						
			}
		}
		
		return false;
	}
	
	static bool chkNotMarStriker (AnimalData spk, AnimalData lsn)
	{
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		//話し手か聞き手がストライカー、または相手が成人してない場合は条件OK
		if (me != null && you != null) {
			// True if either side is a Striker whom BloodData.IsCanMarryStriker rejects with the
			// other side as partner. Each check passes the Striker as the first argument.
			if (me.Company == HumanData.Group.Striker && 
			    !BloodData.IsCanMarryStriker (me, you)) {
				return true;
			}
			if (you.Company == HumanData.Group.Striker && 
			    !BloodData.IsCanMarryStriker (you, me)) {
				return true;
			}
		}
		return false;
	}	
	
	static bool chkTodayFighter (AnimalData spk, AnimalData lsn)
	{
		//今日の戦士判定
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		if (me != null && you != null) {
			// Outside morning and afternoon the result is false even when IsTodayFight is set.
			if (WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsAfternoon) {
				return me.IsTodayFight;
			}
		}
		return false;
	}
	#endregion
	
	//ダンジョンに褒める
	#region	
	
	static bool chkFixedDungeon (AnimalData spk, AnimalData lsn)
	{
		HumanData hs = spk.GetHuman;
		HumanData hm = lsn.GetHuman;
		// Only the speaker's TogetherDungeon must be enabled. chkListenDungen adds
		// AreaData.TestDungeonLicense to ask whether the listener can still enter that dungeon.
		if (hs != null && hm != null && hs.TogetherDungeon.IsEnable ()) {
			return true;
		}
		return false;
	}
	
	static bool chkListenDungen (AnimalData spk, AnimalData lsn)
	{
		HumanData hs = spk.GetHuman;
		HumanData hm = lsn.GetHuman;
		if (hs != null && hm != null && hs.TogetherDungeon.IsEnable () && 
			//まだ入れる状態
		    AreaData.TestDungeonLicense (hm, hs.TogetherDungeon, true, false)) {
			return true;
		}
		return false;	
	}
	#endregion
	
	static bool chkTravelOrChild (AnimalData spk, AnimalData lsn)
	{
		//いずれかが学生か旅商人か
		HumanData hs = spk.GetHuman;
		HumanData hm = lsn.GetHuman;
		// Any one of the four traveler or student flags, on either side, is enough.
		if (hs != null && hm != null && 
		    (hs.IsTraveler || hs.IsStudent || hm.IsTraveler || hm.IsStudent)
		) {
			return true;
		}
		return false;
	}
	
	static bool chkNotMarriageJob (AnimalData spk, AnimalData lsn)
	{
		//結婚できない職業
		return !BloodData.IsCanMarriage (true, spk.GetHuman, lsn.GetHuman);
	}
	
	static bool chkYouHungry7 (AnimalData spk, AnimalData lsn)
	{
		// 腹減り7以上
		return lsn.IsTalkHungry;
	}
	
	static bool chkMyHungry7 (AnimalData spk, AnimalData lsn)
	{
		// 自分が腹減り7以上
		return spk.IsTalkHungry;
	}
		
	static bool chkMyHungry15 (AnimalData spk, AnimalData lsn)
	{
		// 自分が腹減り15
		return spk.IsFullHungry;
	}
		
	/// <summary>
	/// Negation of IsFullHungry, so every hunger value short of full passes.
	/// </summary>
	static bool chkMyHungry14 (AnimalData spk, AnimalData lsn)
	{
		// 自分が腹減りが15でない
		return spk.IsFullHungry == false;
	}
		
	/// <summary>
	/// Happy of 115 or more passes and 114 fails. The unhappy checks need -115 or lower, so values
	/// from -114 to 114 satisfy neither.
	/// </summary>
	static bool chkYouHappy100 (AnimalData spk, AnimalData lsn)
	{
		// 幸福度が115以上
		return lsn.Happy >= 115 ? true : false;
	}
	static bool chkYouUnhappy100 (AnimalData spk, AnimalData lsn)
	{
		// 不幸度が-115以下
		return lsn.Happy <= -115 ? true : false;
	}
	
	static bool chkMyHappy100 (AnimalData spk, AnimalData lsn)
	{
		//私の幸福度が115以上
		return spk.Happy >= 115 ? true : false;
	}
	
	static bool chkMyUnHappy100 (AnimalData spk, AnimalData lsn)
	{
		// 自分の不幸度が-115以下
		return spk.Happy <= -115 ? true : false;
	}
	
	static bool chkYouSlaveTemple (AnimalData spk, AnimalData lsn)
	{
		//奴隷僧見習い
		HumanData hl = lsn.GetHuman;
		if (hl != null && hl.Company == HumanData.Group.Temple) {
			// Only Temple-group listeners are asked about IsSlave; any other group gives false.
			return WorldData.Companys.Temples.IsSlave (hl.ManId);
		}
		return false;
	}
	static bool chkMySlaveTemple (AnimalData spk, AnimalData lsn)
	{
		//自分が奴隷僧見習い
		HumanData hs = spk.GetHuman;
		if (hs != null && hs.Company == HumanData.Group.Temple) {
			return WorldData.Companys.Temples.IsSlave (hs.ManId);
		}
		return false;
	}
	static bool chkYouFreeTemple (AnimalData spk, AnimalData lsn)
	{
		// 僧見習い（oasis以外）
		HumanData hl = lsn.GetHuman;
		// True for any human listener whose IsWantMarryFlag is false. The group is not checked.
		return hl != null && hl.IsWantMarryFlag == false;
	}
	static bool chkMyAtriumGarden (AnimalData spk, AnimalData lsn)
	{
		//オアシスに到着済みか
		return spk.IsArrivedAtriumGarden;
	}
	
	static bool chkYouLover1_3 (AnimalData spk, AnimalData lsn)
	{
		//私は相手と恋人1.3以上
		HumanData me = spk.GetHuman;
		HumanData you = lsn.GetHuman;	
		if (me != null && you != null) {
			// Reads the speaker's record about the listener for IsLover1_3.
			FriendInfo fi = me.FindFriend (you.ManId);
			if (fi.IsExist && fi.IsLover1_3)
				return true;
		}
		return false;
	}
	
	//魚マスター判定
	static bool chkYouHaveFishMaster (AnimalData spk, AnimalData lsn)
	{
		HumanData hs = lsn.GetHuman;
		if (hs != null) {
			// 所持しているか
			return hs.IsFishMaster;
		}
		return false;
	}
	
	//話し手の手にリネーム可能アイテムを持ってるか	
	static bool chkSpkHandRenameItem (AnimalData spk, AnimalData lsn)
	{
		HumanData hs = spk.GetHuman;
		if (hs != null) {
			// Asks User.IsEnableRename about the held item id. An empty hand gives false.
			ItemData item = hs.HandItem;
			if (item.IsExist)
				return User.IsEnableRename (item.Id);
		}
		return false;
	}
	
	//聞き手がリネーム可能アイテムを持ってるか
	static bool chkLsnHaveRenameItem (AnimalData spk, AnimalData lsn)
	{
		HumanData hl = lsn.GetHuman;
		if (hl != null) {
			// Searches the listener's bag with the same rename test; the IsExist of the returned
			// item decides.
			if (hl.FindBagItem ((ItemData fi) => {
				return User.IsEnableRename (fi.Id);	
			}).IsExist)
				return true;
		}
		return false;
	}
	
	static bool chkSpkPeople (AnimalData spk, AnimalData lsn)
	{
		//話し手が都市民かどうか
		HumanData hs = spk.GetHuman;
		// Adult and in any group other than Traveler.
		if (hs != null && hs.IsAdult && hs.Company != HumanData.Group.Traveler)
			return true;
		return false;
	}	
	
	static bool chkSpkHaveTravelGift1 (AnimalData spk, AnimalData lsn)
	{
		//話し手の旅商リストにランク1アイテムがある
		HumanData hs = spk.GetHuman;
		// Ranks 1 to 3 map to indices 0 to 2 of PickupTravelGift. A non-null result means an item
		// exists at that rank.
		if (hs != null && hs.PickupTravelGift (0) != null)
		    return true;
		
		return false;
	}
	
	static bool chkSpkHaveTravelGift2 (AnimalData spk, AnimalData lsn)
	{
		//話し手の旅商リストにランク2アイテムがある
		HumanData hs = spk.GetHuman;
		if (hs != null && hs.PickupTravelGift (1) != null)
		    return true;
		
		return false;		
	}
	
	static bool chkSpkHaveTravelGift3 (AnimalData spk, AnimalData lsn)
	{
		//話し手の旅商リストにランク3アイテムがある
		HumanData hs = spk.GetHuman;
		if (hs != null && hs.PickupTravelGift (2) != null)
		    return true;

		return false;		
	}
	
	static bool chkSpkSaleTravelGiftH (AnimalData spk, AnimalData lsn)
	{		
		//最高品が売り切れる
		HumanData hs = spk.GetHuman;
		if (hs != null)
		    return hs.IsSaleTravelGiftHigh;
			    
		return false;		
	}
	
	static bool chkSpkSaleTravelGiftR (AnimalData spk, AnimalData lsn)
	{		
		//通常品が売り切れる
		HumanData hs = spk.GetHuman;
		if (hs != null)
		    return hs.IsSaleTravelGiftRegular;
			    
		return false;		
	}
	
	static bool chkSpkSaleTravelGiftL (AnimalData spk, AnimalData lsn)
	{		
		//商品が不良品のみ
		HumanData hs = spk.GetHuman;
		if (hs != null)
		    return hs.IsSaleTravelGiftLow;
			    
		return false;		
	}	

	static bool chkSpkBuyTravelGift (AnimalData spk, AnimalData lsn)
	{
		//旅商から買い取れる強さの商品がある
		HumanData hs = spk.GetHuman;
		HumanData hl = lsn.GetHuman;
		if (hs != null && hl != null) {
			// The speaker must be the player or have IsBuyTravelGift set.
			if (((hs.IsPlayer || hs.IsBuyTravelGift)) == true) {
				int cost	= 0;
				// Takes the highest Price among the listener's three gift slots. The speaker's
				// Money must exceed 1.3 times that price, truncated to int. For example, prices
				// 150, 200 and an empty slot give cost 200 and threshold 260, so Money 261 passes
				// and 260 fails. With no gifts, cost stays 0 and the result is false.
				for( int i=0 ; i<3 ; ++i ) {
					MasterItem	material	= hl.PickupTravelGift( i );
					if(material != null && cost < material.Price) {
						cost	= material.Price;
					}
				}
				
				if (cost > 0 && (int)((float)cost * 1.3f) < hs.Money) {
					return true;		//強さが1以上で卸値の1.3倍の金額を持っている相手
		    	}
			}
		}

		return false;		
	}	

	/// <summary>
	/// Needs at least eight free normal houses; seven fails.
	/// </summary>
	static bool chkFreeTraveler (AnimalData spk, AnimalData lsn)
	{
		//余剰の空きが必要最小量以上空いているかどうか判定(入城受け入れ条件判定に使用）
		return WorldData.CountFreeHouseNormal >= 8;
	}
	#region 自由行動イベント優先度調整処理
	static bool chkAfternoonDateTime (AnimalData spk, AnimalData lsn)
	{
		//現在の時刻が昼
		switch (WorldData.SaveData.Today.ValueHour) {
		// Afternoon and Evening both count. Every other hour, including night, gives false.
		case GameDate.Hour.Afternoon:
			return true;
		case GameDate.Hour.Evening:
			return true;
		default:
			return false;	
		}	
	}

	static bool chkDateTimeNG (AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.IsNight;	
	}

	static bool chkFreeDateTimeOK (AnimalData spk, AnimalData lsn)
	{				
		//最初の日には起こらない(チュートリアル優先)
		if ( WorldData.SaveData.Today.IsNight == false ) {
			// Never true at night. Outside night both sides must be human. In the morning cases
			// named by isNormalMorning or is1stDayMorningOrAfternoon, a student, a temple member
			// or a Leaders member on either side makes it false. At any other non-night time a
			// human pair passes.
			HumanData me = spk.GetHuman;
			HumanData you = lsn.GetHuman;
			if (me != null && you != null) {
				//通常の朝、最初の日の朝昼
				if ((isNormalMorning () || is1stDayMorningOrAfternoon ())) {
					//ただし戦士は訓練に行くので、生徒と戦士は呼ばない
					if (me.IsStudent || you.IsStudent
				    || me.IsTemple || you.IsTemple		//僧見習い
				    || WorldData.Companys.Leaders.IsMember( me ) || WorldData.Companys.Leaders.IsMember( you )	//戦士リーダー含む
					) {
					    return false;
				    }
				}
				return true;
			}
		}
		return false;
	}
		
	//闘技場試合緩和条件（城下町リアルエンカウント）
	//闘技場・戦闘試合が行われない日付か？
	static bool chkNotBattleToday (AnimalData spk, AnimalData lsn)
	{
		// In both year kinds, days 7, 11, 15 and 19 inside the range pass and other days inside it
		// fail. Days outside the range fall through to true. The range is 4–20 in a DDCup year and
		// 4–22 otherwise. So day 12 gives false, day 3 gives true, and day 21 gives true in a
		// DDCup year but false otherwise.
		int day = WorldData.SaveData.Today.ValueDay;
		if (WorldData.SaveData.Today.IsDDCupYear) {
			//デジデジカップ年
			if (4 <= day && day <= 20) {
				switch (day) {
				case 7:
				case 11:
				case 15:
				case 19:
					return true;
				default:
					return false;	
				}
			}
		} else {
			//通常年
			if (4 <= day && day <= 22 ) {
				switch (day) {
			case 7:
			case 11:
			case 15:
			case 19:
				return true;
			default:
				return false;	
			}
			}
		}
	
		return true;
	}
	#endregion	
		
	static bool isWarrior (HumanData man)
	{
		//戦士
		if (man != null) {
			// Royal, Knight, Striker and Gunner; Temple, which chkMeElite accepts, is left out
			// here.
			switch (man.Company) {
			case HumanData.Group.Royal:
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
				return true;
			}
		}
		return false;			
	}
	
	static bool chkWarrior2 (AnimalData spk, AnimalData lsn)
	{
		HumanData hs = spk.GetHuman;
		HumanData hm = lsn.GetHuman;
		// Both sides must be in a warrior group; a null side fails.
		return isWarrior (hs) && isWarrior (hm);
	}

	static bool isNormalPeople (HumanData man)
	{
		//一般人
		if (man != null) {
			// Temple appears here as well as in chkMeElite's list, so a Temple member counts both
			// as elite and as ordinary people.
			switch (man.Company) {
			case HumanData.Group.Farmer:
			case HumanData.Group.People:
			case HumanData.Group.Traveler:
			case HumanData.Group.Temple:
				return true;
			}
		}
		return false;			
	}
	
	static bool chkWarrirNotWarrior2 (AnimalData spk, AnimalData lsn)
	{
		//一般人
		HumanData hs = spk.GetHuman;
		HumanData hm = lsn.GetHuman;
		// Both sides must be in an ordinary-people group; a null side fails.
		return isNormalPeople (hs) && isNormalPeople (hm);
	}
	
	static bool chkGoldOver500 (AnimalData spk, AnimalData lsn)
	{
		// A non-human speaker gives false without Money being read.
		if (spk.IsHuman) {
			// The threshold is TalkData.GoldArena, inclusive.
			return spk.GetHuman.Money >= TalkData.GoldArena ? true : false;
		}
		return false;
	}			
}
