/*
 * Holds a set of static yes/no tests on a speaking pair, a speaker (spk) and a listener (lsn).
 * They cover sex, friendship rank in either direction, lovers and fiancés, dates, temple roles,
 * pregnancy and marriage, location, group membership, tournament results, calendar days and the
 * item in hand. Almost all share the shape (AnimalData spk, AnimalData lsn) returning bool; a few
 * helpers take HumanData or extra arguments. Tests that need human data return a fixed answer when
 * either side has none, usually false. The constructor stores the pair and sizes two bit arrays,
 * flagCall and flagResult, from the count of funcTables.
 */
using System;

public partial class TalkCondition {
	//-----------------------------------------------------------------------
	// コンストラクタ
	//-----------------------------------------------------------------------
	public TalkCondition(AnimalData spk, AnimalData lsn)
	{

		int funcCnt = funcTables.Length;
		// Rounds up so each function gets one bit. For example, 70 functions with a bitFlag of 32
		// give (70 + 31) / 32 = 3 words, since two words would hold only 64 bits.
		int arCnt = (funcCnt + bitFlag - 1) / bitFlag;
		flagCall = new uint[arCnt];
		flagResult = new uint[arCnt];
		// Every word starts at zero, so no bit begins set in either array.
		for(int i=0;i<arCnt;i++) {
			flagCall[i] = 0;
			flagResult[i] = 0;
		}
		// Keeps the pair that this instance was built for.
		speaker = spk;
		listener = lsn;
	}


	//-----------------------------------------------------------------------
	// 本当関数
	//-----------------------------------------------------------------------
	private static bool chkTrue(AnimalData spk, AnimalData lsn)
	{
		// Passes for any pair, including ones without human data.
		return true;
	}

	//-----------------------------------------------------------------------
	// 性格
	//-----------------------------------------------------------------------
	// 話し始め
	private static bool chkSpkFemale(AnimalData spk, AnimalData lsn)
	{
		// Looks only at the speaker; the listener is ignored.
		return spk.IsFemale;
	}
	private static bool chkSpkMale(AnimalData spk, AnimalData lsn)
	{
		return spk.IsMale;
	}
	// 話され始め
	private static bool chkLsnFemale(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsFemale;
	}
	private static bool chkLsnMale(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsMale;
	}
	// 話し始めと話され始めが異性か
	private static bool chkOtherSex(AnimalData spk, AnimalData lsn)
	{
		// Both sides need human data. The speaker's Isei is compared with the listener's Sex, so
		// the result depends on which side speaks.
		if (spk.GetHuman != null && lsn.GetHuman != null) {
			return spk.GetHuman.Isei == lsn.GetHuman.Sex;
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// 友達関係
	//-----------------------------------------------------------------------
	// 恋人ですね？
	private static bool chkSimpleLover(AnimalData spk, AnimalData lsn)
	{
		// Only the speaker's side is asked through IsLover. chkNewLover, by contrast, tests both
		// directions.
		if (spk.GetHuman != null && lsn.GetHuman != null) {
			return spk.GetHuman.IsLover(lsn.GetHuman);
		}
		return false;
	}

	// 恋人になりませんか?と言われるユーザー判定
	private static bool chkNewLover(AnimalData spk, AnimalData lsn)
	{
		// Needs both sides to be human and neither to be engaged. Any failing step returns false
		// at once.
		HumanData man = spk.GetHuman;		// 主人公さん
		HumanData you = lsn.GetHuman;
		if (man != null && you != null && !man.IsEngaged && !you.IsEngaged) {
			//------------------------------------------
			// 1.すでに恋人は異常
			//------------------------------------------
			if (man.IsLover(you) || you.IsLover(man)) {
				return false;
			}
			//------------------------------------------
			// 2.居村を案内した場合
			//------------------------------------------
			if (BloodData.IsCanLover(man, you)) {
				// Both directions must be exactly GoodFriend, because checkFriendRankEqu tests
				// equality. If the speaker ranks the listener as BestFriend, this returns false.
				if (!chkGoodFriend(spk, lsn)) {
					return false;
				}
				if (!chkRevGoodFriend(spk, lsn)) {
					return false;
				}
				// The royal restriction also applies here, with no adult check.
				if (isRoyalMarryNgPair(man, you)) {
					return false;
				}
				return true;
			}
		}
		return false;
	}

	// 主人公^生命体 さん の友達関係を調査する
	private static bool checkFriendRankEqu(AnimalData spk, AnimalData lsn, FriendRank rank)
	{
		// Reads the speaker's own record about the listener, keyed by AnimalId. The two records
		// can differ, so swapping arguments asks the other side.
		FriendInfo fi = spk.FindFriend(lsn.AnimalId);
		if (fi.IsExist) {
			// Matches one rank only; a higher or lower rank gives false.
			if (fi.Rank == rank) {
				return true;
			}
		}
		return false;
	}


	// 嫌われてますよね？
	private static bool chkDontLike(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.DontLike);
	}

	// 仲良しですね？
	private static bool chkFriend(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.Friends);
	}

	// ケンカしてますよね？
	private static bool chkDisagreeable(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.Disagreeable);
	}

	// 仲のいい人ですよね？
	private static bool chkGoodFriend(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.GoodFriend);
	}

	// ライバルだと認めていますよね？
	private static bool chkRival(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.Rival);
	}

	// 親友の人ですよね？
	private static bool chkBestFriend(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.BestFriend);
	}

	// 初々しい恋人ですよね？
	private static bool chkFreshLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.FreshLover);
	}

	// どきどき恋人ですよね？
	private static bool chkHandLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.HandLover);
	}

	// ときめき恋人ですよね？
	private static bool chkKissLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.KissLover);
	}

	// 公認の恋人ですよね？
	private static bool chkOldLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(spk, lsn, FriendRank.OldLover);
	}

	// 相思相愛ですよね？
	private static bool chkFiance(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (man != null && you != null) {
			// Engagement must be mutual. Each side's GetFiance must point to the other by ManId.
			// If A's fiancé is B but B's is C, the result is false.
			HumanData manx = man.GetFiance;
			if (manx != null) {
				HumanData youx = you.GetFiance;
				if (youx != null && manx.ManId == you.ManId && youx.ManId == man.ManId) {
					return true;
				}
			}
		}
		return false;
	}

	// 結婚していますよね？
	private static bool chkHusband(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if (man != null && you != null) {
			// Delegates to the speaker's IsHusband, with the listener as the argument.
			return man.IsHusband(you);
		}
		return false;
	}

	// 彼（彼女）ですよね？
	private static bool chkLover15(AnimalData spk, AnimalData lsn)
	{
		// Passes on the lover or fiancé flags of the speaker's record, whatever rank that record
		// holds.
		FriendInfo fi = spk.FindFriend(lsn.AnimalId);
		if (fi.IsExist) {
			if (fi.IsLover || fi.IsFiance) {
				return true;
			}
		}
		return false;
	}


	// あなたは、あたしを嫌ってますよね？
	private static bool chkRevDontLike(AnimalData spk, AnimalData lsn)
	{
		// Arguments are swapped, so this reads how the listener ranks the speaker. Every chkRev
		// test below works the same way.
		return checkFriendRankEqu(lsn,spk, FriendRank.DontLike);
	}

	// 仲良しですよね？
	private static bool chkRevFriend(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.Friends);
	}

	// ケンカしてますよね？
	private static bool chkRevDisagreeable(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.Disagreeable);
	}

	// あなたは、あたしと仲のいい人ですよね？
	private static bool chkRevGoodFriend(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.GoodFriend);
	}

	// あなたは、あたしをライバルだと認めていますよね？
	private static bool chkRevRival(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.Rival);
	}

	// あなたは、あたしの親友の人ですよね？
	private static bool chkRevBestFriend(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.BestFriend);
	}

	// あなたは、あたしの初々しい恋人ですよね？
	private static bool chkRevFreshLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.FreshLover);
	}

	// あなたは、あたしとどきどき恋人ですよね？
	private static bool chkRevHandLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.HandLover);
	}

	// あなたは、あたしとときめき恋人ですよね？
	private static bool chkRevKissLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.KissLover);
	}

	// あなたは、あたしと公認の恋人ですよね？
	private static bool chkRevOldLover(AnimalData spk, AnimalData lsn)
	{
		return checkFriendRankEqu(lsn, spk, FriendRank.OldLover);
	}





	// すっごく好かれている
	private static bool chkVeryLike(AnimalData spk, AnimalData lsn)
	{
		// Uses the IsVeryLike flag of the speaker's record instead of a rank. The result is false
		// when no record exists.
		FriendInfo fi = spk.FindFriend(lsn.AnimalId);
		if (fi.IsExist) {
			return fi.IsVeryLike;
		}
		return false;
	}

	// すっごく嫌われている
	private static bool chkVeryHate(AnimalData spk, AnimalData lsn)
	{
		// Mirrors chkVeryLike with the IsVeryHate flag.
		FriendInfo fi = spk.FindFriend(lsn.AnimalId);
		if (fi.IsExist) {
			return fi.IsVeryHate;
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// デート関係
	//-----------------------------------------------------------------------
	// 明日デートOK
	private static bool chkDateTomorrowOK(AnimalData spk, AnimalData lsn)
	{
		// Looks only at the speaker's tomorrow date, whoever the partner is.
		if (spk.GetHuman != null) {
			return (spk.GetHuman.TomorrowDate != null);
		}
		return false;
	}

	// 明日デートNO
	private static bool chkDateTomorrowNO(AnimalData spk, AnimalData lsn)
	{
		// Non-humans fail both this and chkDateTomorrowOK, so the two are not exact opposites.
		if (spk.GetHuman != null) {
			return (spk.GetHuman.TomorrowDate == null);
		}
		return false;
	}

	// 本日デートOK
	private static bool chkDateTodayDate(AnimalData spk, AnimalData lsn)
	{
		// Passes when the speaker has any date today, with anyone.
		if (spk.GetHuman != null) {
			return (spk.GetHuman.TodayDate != null);
		}
		return false;
	}

	// 本日のデート相手です
	private static bool chkDateYou(AnimalData spk, AnimalData lsn)
	{
		if (spk.GetHuman != null && lsn.GetHuman != null) {
			HumanData.CoupleDate hdate = spk.GetHuman.TodayDate;
			if(hdate != null) {
				// Compares the date partner's id with the listener's AnimalId.
				return hdate.Who == lsn.AnimalId;
			}
		}
		return false;
	}

	/// <summary>
	/// Unlike chkDateYou, this gives true when either side is not human or the speaker has no date
	/// today. It is false only when today's partner is the listener.
	/// </summary>
	private static bool chkNotDateYou(AnimalData spk, AnimalData lsn)
	{
		if (spk.GetHuman != null && lsn.GetHuman != null) {
			HumanData.CoupleDate hdate = spk.GetHuman.TodayDate;
			if(hdate != null) {
				return hdate.Who != lsn.AnimalId;
			}
		}
		return true;
	}

	// デート中
	private static bool chkDateWaitArea(AnimalData spk, AnimalData lsn)
	{
		if (spk.GetHuman != null && spk.GetHuman.TodayDate != null) {
			// Passes when the speaker stands in the date's Rendezvous area.
			if (spk.GetHuman.TodayDate.Rendezvous == spk.NowArea)
				return true;
		}
		return false;
	}

	// デート中じゃない
	private static bool chkNotDateWaitArea(AnimalData spk, AnimalData lsn)
	{
		// Exact opposite of chkDateWaitArea, so it is true for non-humans too.
		return !chkDateWaitArea(spk, lsn);
	}

	// デートスポットに着いている
	private static bool chkArrivalDateSpot(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = spk.GetHuman;
		// The speaker must lead a date and the listener must follow. The speaker's active couple
		// must then be the listener by ManId. Areas are not compared.
		if(dater != null && dater.IsDateLeader) {
			HumanData dateu = lsn.GetHuman;
			if(dateu != null) {
				if(dateu.IsDateChaser) {
					if(dater.GetActiveCouple.ManId == dateu.ManId) {
						return true;
					}
				}
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// 弟子候補関係
	//-----------------------------------------------------------------------
	// 主人公は、神官の弟子候補です
	private static bool chkYouPriestMasterCandidate(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		// Only a human in the temple group who is the player or has retired from the temple
		// qualifies. The listener is then tested by the temple company.
		if(man != null && man.IsTemple) {
			if(man.IsPlayer || man.IsTempleRetire()) {
				return WorldData.Companys.Temples.TestPriestMasterCandidate(lsn);
			}
		}
		return false;
	}
	// 主人公は、巫女の弟子候補です
	private static bool chkYouMikoMasterCandidate(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && man.IsTemple) {
			if(man.IsPlayer || man.IsTempleRetire()) {
				return WorldData.Companys.Temples.TestMikoMasterCandidate(lsn);
			}
		}
		return false;
	}
	// 主人公は、神官の弟子候補見習いです
	private static bool chkYouPriestSlaveCandidate(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && man.IsTemple) {
			if(man.IsPlayer || man.IsTempleRetire()) {
				return WorldData.Companys.Temples.TestPriestSlaveCandidate(lsn);
			}
		}
		return false;
	}
	// 主人公は、巫女の弟子候補見習いです
	private static bool chkYouMikoSlaveCandidate(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && man.IsTemple) {
			if(man.IsPlayer || man.IsTempleRetire()) {
				return WorldData.Companys.Temples.TestMikoSlaveCandidate(lsn);
			}
		}
		return false;
	}
	// げ、主人公が神官マジ
	private static bool chkPriestMaster(AnimalData spk, AnimalData lsn)
	{
		// Compares the stored holder of the role with the speaker, not the listener. The three
		// tests below follow the same pattern for their own roles.
		if (WorldData.Companys.Temples.WhoPriestMaster == spk.AnimalId) {
			return true;
		}
		return false;
	}
	// げ、主人公が巫女マジ
	private static bool chkMikoMaster(AnimalData spk, AnimalData lsn)
	{
		if (WorldData.Companys.Temples.WhoMikoMaster == spk.AnimalId) {
			return true;
		}
		return false;
	}
	// げ、主人公が神官見習い
	private static bool chkPriestSlave(AnimalData spk, AnimalData lsn)
	{
		if (WorldData.Companys.Temples.WhoPriestSlave == spk.AnimalId) {
			return true;
		}
		return false;
	}
	// げ、主人公が巫女見習い
	private static bool chkMikoMaSlave(AnimalData spk, AnimalData lsn)
	{
		if (WorldData.Companys.Temples.WhoMikoSlave == spk.AnimalId) {
			return true;
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// 家に着いている
	//-----------------------------------------------------------------------
	private static bool chkMyHome(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = spk.GetHuman;
		if(dater != null) {
			// Humans report their own arrival flag. Other animals compare their home area with
			// their current area.
			return dater.IsArrivedHome;
		}
		return (spk.HomeArea == spk.NowArea);
	}

	//-----------------------------------------------------------------------
	// 妊娠中
	//-----------------------------------------------------------------------
	private static bool chkYouMaternity(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = lsn.GetHuman;
		if(dater != null) {
			// Checks the listener; chkMeMaternity below checks the speaker.
			return dater.IsPregnancy;
		}
		return false;
	}
	private static bool chkMeMaternity(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = spk.GetHuman;
		if(dater != null) {
			return dater.IsPregnancy;
		}
		return false;
	}
	private static bool chkNotAllMaternity(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = spk.GetHuman;
		HumanData dater2 = lsn.GetHuman;
		// False only when both sides are human and at least one is pregnant. If either side lacks
		// human data, the result is true.
		if(dater != null && dater2 != null) {
			if(dater.IsPregnancy || dater2.IsPregnancy) {
				return false;
			}
		}
		return true;
	}

	//-----------------------------------------------------------------------
	// 結婚済み
	//-----------------------------------------------------------------------
	private static bool chkMeMarriaged(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = spk.GetHuman;
		if(dater != null) {
			// A non-human gives false both here and in chkMeSingle, so married and single are not
			// exact opposites.
			return dater.IsMarriaged;
		}
		return false;
	}
	private static bool chkYouMarriaged(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = lsn.GetHuman;
		if(dater != null) {
			return dater.IsMarriaged;
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// 独身
	//-----------------------------------------------------------------------
	private static bool chkMeSingle(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = spk.GetHuman;
		if(dater != null) {
			return dater.IsSingle;
		}
		return false;
	}
	private static bool chkYouSingle(AnimalData spk, AnimalData lsn)
	{
		HumanData dater = lsn.GetHuman;
		if(dater != null) {
			return dater.IsSingle;
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// プレーヤーです
	//-----------------------------------------------------------------------
	private static bool chkMePC(AnimalData spk, AnimalData lsn)
	{
		// Reads the flag straight from AnimalData, so non-humans can be tested too.
		return spk.IsPlayer;
	}
	private static bool chkYouPC(AnimalData spk, AnimalData lsn)
	{
		return lsn.IsPlayer;
	}

	//-----------------------------------------------------------------------
	// 海釣りしています
	//-----------------------------------------------------------------------
	private static bool chkAreaFishing(AnimalData spk, AnimalData lsn)
	{
		// Uses the speaker's area for every location test below.
		return AreaData.IsAreaFishing(spk.NowArea);
	}

	//-----------------------------------------------------------------------
	// 村にいます
	//-----------------------------------------------------------------------
	private static bool chkAreaHomeTown(AnimalData spk, AnimalData lsn)
	{
		// Passes only when the area type is PublicSpace.
		return (AreaData.GetAreaType(spk.NowArea) == AreaData.AreaType.PublicSpace);
	}

	//-----------------------------------------------------------------------
	// ショップ街にいます
	//-----------------------------------------------------------------------
	private static bool chkAreaShopStreat(AnimalData spk, AnimalData lsn)
	{
		return (AreaData.GetAreaType(spk.NowArea) == AreaData.AreaType.Market);
	}


	//-----------------------------------------------------------------------
	// 神殿にいます
	//-----------------------------------------------------------------------
	private static bool chkAreaTemple(AnimalData spk, AnimalData lsn)
	{
		AreaName nw = spk.NowArea;
		// Scans zone_temples in order with IsEqual and stops at the first match. An empty list
		// gives false.
		foreach(AreaName a in zone_temples) {
			if(a.IsEqual(nw)) {
				return true;
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// とあるエリアにいます
	//-----------------------------------------------------------------------
	private static bool chkAreaFarm(AnimalData spk, AnimalData lsn)
	{
		// Passes when the area type is Farm. The listed farm areas and the suburb street also
		// pass, even if their type is something else.
		if(AreaData.GetAreaType(spk.NowArea) == AreaData.AreaType.Farm) {
			return true;
		}
		switch(spk.NowArea) {
		case AreaName.area_farmstreet:
		case AreaName.area_farm1:
		case AreaName.area_farm2:
		case AreaName.area_farm3:
		case AreaName.area_farm4:
		case AreaName.area_farm5:
		case AreaName.area_farm6:
		case AreaName.area_farm7:
		case AreaName.area_farm8:
		case AreaName.area_suburbstreet:
			return true;
		}
		return false;
	}


	//-----------------------------------------------------------------------
	// （大人限定）
	//-----------------------------------------------------------------------

	private static bool chkYouFighter(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		// Children never pass. Only adults in Knight, Gunner or Striker count. Temple, Farmer and
		// Traveler members do not.
		if(you != null && you.IsAdult) {
			switch(you.Company)
			{
			case HumanData.Group.Knight:
			case HumanData.Group.Gunner:
			case HumanData.Group.Striker:
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Shared by the group tests below: the one being tested must be human, adult, and have Company
	/// equal to the given group.
	/// </summary>
	private static bool chkTeam(AnimalData mob, HumanData.Group team)
	{
		HumanData you = mob.GetHuman;
		if(you != null && you.IsAdult && (you.Company == team)) {
			return true;
		}
		return false;
	}

	// あなたは、神官ですか
	private static bool chkYouTemple(AnimalData spk, AnimalData lsn)
	{
		// Tests the listener. chkMeTraveler below is the only one that tests the speaker.
		return chkTeam(lsn, HumanData.Group.Temple);
	}

	// あなたは、騎士ですか
	private static bool chkYouKnight(AnimalData spk, AnimalData lsn)
	{
		return chkTeam(lsn, HumanData.Group.Knight);
	}

	// あなたは、闘士ですか
	private static bool chkYouStriker(AnimalData spk, AnimalData lsn)
	{
		return chkTeam(lsn, HumanData.Group.Striker);
	}

	// あなたは、銃士ですか
	private static bool chkYouGunner(AnimalData spk, AnimalData lsn)
	{
		return chkTeam(lsn, HumanData.Group.Gunner);
	}

	// あなたは、畑人ですか
	private static bool chkYouFarm(AnimalData spk, AnimalData lsn)
	{
		return chkTeam(lsn, HumanData.Group.Farmer);
	}

	// あなたは、旅人ですか
	private static bool chkYouTraveler(AnimalData spk, AnimalData lsn)
	{
		return chkTeam(lsn, HumanData.Group.Traveler);
	}

	// あなたは、王様ですか
	private static bool chkYouKing(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		// IsKing has no adult requirement, unlike the group tests.
		if(you != null && you.IsKing) {
			return true;
		}
		return false;
	}

	// あなたは、酒場のマスターですか
	private static bool chkYouBar(AnimalData spk, AnimalData lsn)
	{
		// Bar and library roles come from steward data, not human data, so a listener without a
		// steward record fails.
		StewardData you = lsn.GetSteward;
		if(you != null && you.Company == StewardData.Group.Tavern) {
			return true;
		}
		return false;
	}

	// あなたは、図書館の司書さんですか
	private static bool chkYouBook(AnimalData spk, AnimalData lsn)
	{
		StewardData you = lsn.GetSteward;
		if(you != null && you.Company == StewardData.Group.Library) {
			return true;
		}
		return false;
	}

	// 私は、旅人ですか
	private static bool chkMeTraveler(AnimalData spk, AnimalData lsn)
	{
		return chkTeam(spk, HumanData.Group.Traveler);
	}

	//-----------------------------------------------------------------------
	// ラベル限定
	//-----------------------------------------------------------------------

	// あなたは店のラベルです
	private static bool chkYouLabel(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	//-----------------------------------------------------------------------
	// 若返りの薬
	//-----------------------------------------------------------------------

	// あなたは、私の髪型を変更しましたか
	private static bool chkYouChangeStyle(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			// Searches the speaker's friends by the listener's ManId. The IsChangeHairStyle flag
			// of that record is the answer.
			FriendInfo fi = man.FindFriend(you.ManId);
			if(fi.IsExist) {
				return fi.IsChangeHairStyle;
			}
		}
		return false;
	}

	// あなたは、私の髪色を変更しましたか
	private static bool chkYouChangeColor(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			// Same lookup as chkYouChangeStyle, reading IsChangeHairColor.
			FriendInfo fi = man.FindFriend(you.ManId);
			if(fi.IsExist) {
				return fi.IsChangeHairColor;
			}
		}
		return false;
	}

	// あなたは、私の服を変更しましたか
	private static bool chkYouChangeCostume(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			// Same lookup, reading IsChangeCostume.
			FriendInfo fi = man.FindFriend(you.ManId);
			if(fi.IsExist) {
				return fi.IsChangeCostume;
			}
		}
		return false;
	}

	// あなたは、私の髭を変更しましたか
	private static bool chkYouChangeBeard(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			// Same lookup, reading IsChangeBeard.
			FriendInfo fi = man.FindFriend(you.ManId);
			if(fi.IsExist) {
				return fi.IsChangeBeard;
			}
		}
		return false;
	}

	// あなたは、私のアクセサリを変更しましたか
	private static bool chkYouChangeAccessory(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	// 僕、珍しい武器装備しているでしょう？
	private static bool chkYouEquipRareWeapon(AnimalData spk, AnimalData lsn)
	{
		return false;
	}

	// 僕、珍しい服装しているでしょう？
	private static bool chkYouEquipRareCostume(AnimalData spk, AnimalData lsn)
	{
		return false;
	}


	//-----------------------------------------------------------------------
	// 戦士たちの戦い
	//-----------------------------------------------------------------------
	// 今日、勝った人かどうか判別する統一関数
	static private bool isTodayWinner(HumanData man)
	{
		// A null person is never a winner.
		if (man != null) {
			// In a DDCup year only the DDCup winner counts. In other years, each of three results
			// is checked in turn: the Choose and Chivalric knight categories, then the striker
			// company.
			if (WorldData.SaveData.Today.IsDDCupYear) {
				HumanData x = WorldData.Companys.DDCup.TodayWinner;
				if (x != null && x.AnimalId == man.AnimalId) {
					return true;
				}
			}
			else {
				HumanData x;
				x = WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Choose);
				if (x != null && x.AnimalId == man.AnimalId) {
					return true;
				}
				x = WorldData.Companys.Knights.GetTodayWinner(CompanyKnight.Category.Chivalric);
				if (x != null && x.AnimalId == man.AnimalId) {
					return true;
				}
				x = WorldData.Companys.Strikers.TodayWinner;
				if (x != null && x.AnimalId == man.AnimalId) {
					return true;
				}
			}
		}
		return false;
	}

	// 貴方は今日のチャンピオンです
	static private bool chkYouWinBattle(AnimalData spk, AnimalData lsn)
	{
		// Uses the listener's human data, which may be null. isTodayWinner then returns false.
		HumanData man = lsn.GetHuman;
		return isTodayWinner(man);
	}

	// 貴方は今日のチャンピオンじゃありません
	static private bool chkYouLoseBattle(AnimalData spk, AnimalData lsn)
	{
		HumanData man = lsn.GetHuman;
		// As the negation, this is true for a listener without human data.
		return !isTodayWinner(man);
	}

	// 私は今日のチャンピオンです
	static private bool chkMeWinBattle(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		return isTodayWinner(man);
	}

	// 私は今日のチャンピオンじゃありません
	static private bool chkMeLoseBattle(AnimalData spk, AnimalData lsn)
	{
		// True for a speaker without human data, as in chkYouLoseBattle.
		HumanData man = spk.GetHuman;
		return !isTodayWinner(man);
	}

	// 対戦相手判定
	static private HumanData getEnemy(HumanData man)
	{
		// Finds the other fighter of the bout the person stands in, matching by ManId. Brackets
		// are searched in the same order as isTodayWinner, and the first match wins. The result is
		// null when the person fights in none.
		if (man != null) {
			HumanData tall, tarf;
			if (WorldData.SaveData.Today.IsDDCupYear) {
				tall = WorldData.Companys.DDCup.TodayLeft;
				tarf = WorldData.Companys.DDCup.TodayRight;
				if (tall != null && tall.ManId == man.ManId) {
					return tarf;
				}
				if (tarf != null && tarf.ManId == man.ManId) {
					return tall;
				}
			}
			else {
				tall = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Choose);
				tarf = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Choose);
				if (tall != null && tall.ManId == man.ManId) {
					return tarf;
				}
				if (tarf != null && tarf.ManId == man.ManId) {
					return tall;
				}
				tall = WorldData.Companys.Knights.GetTodayLeftFighter(CompanyKnight.Category.Chivalric);
				tarf = WorldData.Companys.Knights.GetTodayRightFighter(CompanyKnight.Category.Chivalric);
				if (tall != null && tall.ManId == man.ManId) {
					return tarf;
				}
				if (tarf != null && tarf.ManId == man.ManId) {
					return tall;
				}
				tall = WorldData.Companys.Strikers.TodayLeftFighter;
				tarf = WorldData.Companys.Strikers.TodayRightFighter;
				if (tall != null && tall.ManId == man.ManId) {
					return tarf;
				}
				if (tarf != null && tarf.ManId == man.ManId) {
					return tall;
				}
			}
		}
		return null;
	}

	// 今日のお前の対戦相手か？
	static private bool chkYouTodayEnemy(AnimalData spk, AnimalData lsn)
	{
		// The listener must be human and must be the speaker's opponent. If the speaker has no
		// human data, getEnemy gets null and the result is false.
		HumanData you = lsn.GetHuman;
		if(you != null) {
			HumanData enemy = getEnemy(spk.GetHuman);
			if(enemy != null && enemy.ManId == you.ManId) {
				return true;
			}
		}
		return false;
	}

	// 戦士の対戦前
	static private bool chkBeforeBattle(AnimalData spk, AnimalData lsn)
	{
		// Before battle means an hour below 2. At hour 2 the day moves to chkAfterBattle. Both
		// tests share the same day rules, so on an excluded day both are false.
		if ((int)WorldData.SaveData.Today.ValueHour < 2) {
			int nd = WorldData.SaveData.Today.ValueDay;
			// In a DDCup year, day 18 and any day above 20 are excluded before battleDays is
			// searched.
			if (WorldData.SaveData.Today.IsDDCupYear) {
				if (nd == 18 || nd > 20) {						// DDCup
					return false;
				}
			}
			// Linear search of battleDays. A day not listed gives false at any hour.
			foreach (int d in battleDays) {
				if (d == nd) {
					return true;
				}
			}
		}
		return false;
	}

	// 戦士の対戦中/後
	static private bool chkAfterBattle(AnimalData spk, AnimalData lsn)
	{
		// Mirrors chkBeforeBattle for hours from 2 up.
		if ((int)WorldData.SaveData.Today.ValueHour >= 2) {
			int nd = WorldData.SaveData.Today.ValueDay;
			if (WorldData.SaveData.Today.IsDDCupYear) {
				if (nd == 18 || nd > 20) {						// DDCup
					return false;
				}
			}
			foreach (int d in battleDays) {
				if (d == nd) {
					return true;
				}
			}
		}
		return false;
	}


	//-----------------------------------------------------------------------
	// 大人（条件なし)
	//-----------------------------------------------------------------------
	// あなたは大人ですか
	static private bool chkYouAdult(AnimalData spk, AnimalData lsn)
	{
		HumanData man = lsn.GetHuman;
		// Only human records can be adult; other animals always fail.
		if(man != null && man.IsAdult) {
			return true;
		}
		return false;
	}
	// 私は大人ですか
	static private bool chkMeAdult(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && man.IsAdult) {
			return true;
		}
		return false;
	}


	// あなたは子供ですか
	static private bool chkYouChild(AnimalData spk, AnimalData lsn)
	{
		HumanData man = lsn.GetHuman;
		// Babies are excluded here, so a baby passes only chkYoubaby.
		if(man != null && man.IsChild && !man.IsBaby) {
			return true;
		}
		return false;
	}
	// 私は子供ですか
	static private bool chkMeChild(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && man.IsChild && !man.IsBaby) {
			return true;
		}
		return false;
	}
	// あなたは生徒ですか
	static private bool chkYouStudent(AnimalData spk, AnimalData lsn)
	{
		HumanData man = lsn.GetHuman;
		// Tests IsStudent alone, independent of the child checks above.
		if(man != null && man.IsStudent) {
			return true;
		}
		return false;
	}
	// 私は生徒ですか
	static private bool chkMeStudent(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && man.IsStudent) {
			return true;
		}
		return false;
	}

	// お前は赤ちゃんだろ
	static private bool chkYoubaby(AnimalData spk, AnimalData lsn)
	{
		HumanData man = lsn.GetHuman;
		if(man != null && man.IsBaby) {
			return true;
		}
		return false;
	}


	//-----------------------------------------------------------------------
	// 環境
	//-----------------------------------------------------------------------

	static private bool chkDayStar19(AnimalData spk, AnimalData lsn)
	{
		// In each calendar test below, the number in the method name is one more than the ValueDay
		// it compares. Both chkDayStar21 and chkDayFruit21 test 20, so they pass on the same days.
		return WorldData.SaveData.Today.ValueDay == 18;
	}

	static private bool chkDayStar20(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 19;
	}

	static private bool chkDayStar21(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 20;
	}

	static private bool chkDayFestival07(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 6;
	}

	static private bool chkDayFestival08(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 7;
	}

	static private bool chkDayFestival09(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 8;
	}

	static private bool chkDayNewYear30(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 29;
	}

	static private bool chkDayNewYear01(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 0;
	}

	static private bool chkDayNewYear02(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 1;
	}

	static private bool chkDayWheat04(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 3;
	}

	static private bool chkDayWheat05(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 4;
	}

	static private bool chkDayWheat06(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 5;
	}

	static private bool chkDayFruit21(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 20;
	}

	static private bool chkDayFruit22(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 21;
	}

	static private bool chkDayFruit23(AnimalData spk, AnimalData lsn)
	{
		return WorldData.SaveData.Today.ValueDay == 22;
	}

	static private bool chkDayBeforeEnacon(AnimalData spk, AnimalData lsn)
	{
		bool t = false;
		// Day 19 is split by hour. Before hour 1 it counts as before, and from hour 1 on it counts
		// as after, through chkDayAfterEnacon.
		if (WorldData.SaveData.Today.ValueDay == 19 &&
		    (int)WorldData.SaveData.Today.ValueHour < 1) {
			t = true;
		}
		return t;
	}


	static private bool chkDayAfterEnacon(AnimalData spk, AnimalData lsn)
	{
		bool t = false;
		if (WorldData.SaveData.Today.ValueDay == 19 &&
		    (int)WorldData.SaveData.Today.ValueHour >= 1) {
			t = true;
		}
		return t;
	}

	// あなたは知人ですか(島民リストを見る前)
	static private bool chkYouKnown(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			// Reads whether the speaker knows the listener, from the speaker's record.
			FriendInfo fi = man.FindFriend(you.ManId);
			if (fi.IsExist) {
				return fi.IsAcquaintance;
			}
		}
		return false;
	}

	// 私は知られてますか(島民リストを見る前)
	static private bool chkMeKnown(AnimalData spk, AnimalData lsn)
	{
		// spkとlsnが異なるので受け取る順番に注意
		HumanData man = lsn.GetHuman;
		// The roles are reversed here, so this reads the listener's record about the speaker.
		HumanData you = spk.GetHuman;
		if(man != null && you != null) {
			FriendInfo fi = man.FindFriend(you.ManId);
			if (fi.IsExist) {
				return fi.IsAcquaintance;
			}
		}
		return false;
	}

	//-----------------------------------------------------------------------
	// 特色
	//-----------------------------------------------------------------------

	/////////////////////
	// 結婚が出来ない……
	/////////////////////
	static private bool isRoyalMarryNgPair(HumanData man, HumanData you)
	{
		// The check is symmetric: either side being royal blocks the pair if the other side is
		// first generation or a top striker. Callers must pass non-null records.
		if(man.IsRoyal) {
			// 主人公は王家
			if(you.IsFirstGeneration || you.IsTopStriker) {
				return true;
			}
		}
		if(you.IsRoyal) {
			// あなたは王家
			if(man.IsFirstGeneration || man.IsTopStriker) {
				return true;
			}
		}
		return false;
	}

	// 王族の結婚不可能
	private static bool chkErrorKingMarry(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			// Applies the royal restriction only when both sides are adult. chkNewLover uses it
			// without that condition.
			if(man.IsAdult && you.IsAdult) {
				// 王家に嫁ぐことは古より不可能
				if(isRoyalMarryNgPair(man, you)) {
					return true;
				}
			}
		}
		return false;
	}

	// 騎士/銃士がくっつく
	private static bool chkErrorKnightMarry(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		HumanData you = lsn.GetHuman;
		if(man != null && you != null) {
			if(man.IsAdult && you.IsAdult) {
				// Both leaders must exist. The pair matches when it holds the gunner leader and
				// the knight leader in either order. For example, the gunner leader speaking to
				// the knight leader passes, and so does the reverse.
				HumanData gunner = WorldData.Companys.Gunners.Leader;
				HumanData knight = WorldData.Companys.Knights.Leader;
				if(gunner != null && knight != null) {
					if(gunner.ManId == man.ManId || gunner.ManId == you.ManId) {
						if(knight.ManId == man.ManId || knight.ManId == you.ManId) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	// 結婚できる関係か
	private static bool chkEnableMarry(AnimalData spk, AnimalData lsn)
	{
		// Hands both human records to BloodData with true as the first argument, without checking
		// them for null here.
		return BloodData.IsCanMarriage(true, spk.GetHuman, lsn.GetHuman);
	}



	// 主人公は lsnを持っていますか？
	private static bool chkYouHandItem(AnimalData spk, AnimalData lsn)
	{
		HumanData you = lsn.GetHuman;
		if(you != null) {
			// Any existing item in the listener's hand passes, of whatever kind.
			return you.HandItem.IsExist;
		}
		return false;
	}

	/// <summary>
	/// Compares the held item's id only when an item exists, so an empty hand never matches an id.
	/// </summary>
	private static bool testHandItemId(HumanData man, uint what)
	{
		if(man != null) {
			if(man.HandItem.IsExist) {
				return man.HandItemId == what;
			}
		}
		return false;
	}

	private static bool testHandItemType(HumanData man, ItemType what, bool allowCharges=true)
	{
		if(man != null) {
			ItemData id = man.HandItem;
			if(id.IsExist) {
				// When allowCharges is false, items marked IsCharges are rejected before the type
				// is compared. For example, a charged perfume fails for chkMeHandPerfume.
				if(allowCharges || !id.IsCharges) {
					if(id.Type == what) {
						return true;
					}
				}
			}
		}
		return false;
	}

	private static bool testHandAccessory(HumanData man, AccessoryType what)
	{
		if(man != null) {
			ItemData id = man.HandItem;
			// Needs an existing item whose accessory type equals the requested one.
			if(id.IsExist && id.GetAccessoryType() == what) {
				return true;
			}
		}
		return false;
	}

	private static bool testHandItemFlag(HumanData man, MasterItem.Flags what)
	{
		if(man != null) {
			if(man.HandItem.IsExist) {
				// Reads a master flag of the held item, only when an item exists.
				return man.HandItem.TestFlag(what);
			}
		}
		return false;
	}

	// お弁当持ってます
	private static bool chkMeHandBento(AnimalData spk, AnimalData lsn)
	{
		// The held item must be food and also carry the Lunch flag.
		if(spk.IsHuman && testHandItemType(spk.GetHuman, ItemType.Food)) {
			return testHandItemFlag(spk.GetHuman, MasterItem.Flags.Lunch);
		}
		return false;
	}

	// 香水持ってます
	private static bool chkMeHandPerfume(AnimalData spk, AnimalData lsn)
	{
		// Both sides must be human. Only the speaker's hand is tested, and charged items are
		// excluded.
		if(spk.IsHuman && lsn.IsHuman) {
			return testHandItemType(spk.GetHuman, ItemType.Perfume, false);
		}
		return false;
	}

	// 衣類持ってます
	private static bool chkMeHandCostume(AnimalData spk, AnimalData lsn)
	{
		HumanData man = spk.GetHuman;
		if(man != null && testHandItemType(man, ItemType.Costume, false)) {
			ItemData id = man.HandItem;
			// Converts the item into a costume using the speaker's sex. Licence costumes are
			// rejected, but a failed conversion returning null still passes.
			MasterCostume x = MasterCostume.CvtItem2Costume(id.Id, man.IsMale);
			if (x != null && x.IsLicence) {
				return false;
			}
			return true;
		}
		return false;
	}

	// 装飾品持ってます
	private static bool chkMeHandAccessory(AnimalData spk, AnimalData lsn)
	{
		if (spk.IsHuman) {
			HumanData man = spk.GetHuman;
			// The accessory test runs only when IsHandFaces(false) is false. Charged accessories
			// are excluded.
			if (!man.IsHandFaces(false)) {
				return testHandItemType(man, ItemType.Accessory, false);
			}
		}
		return false;
	}
}
