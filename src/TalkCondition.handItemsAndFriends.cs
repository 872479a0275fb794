/*
 * Holds the static talk-condition predicates of TalkCondition. Each takes a speaker and a listener
 * AnimalData and answers one yes-or-no question about them or about the shared game date. Most
 * resolve both sides through GetHuman and return false when a side is not human. "You" forms often
 * call the matching "Me" form with the arguments swapped, and "Not" forms negate another
 * predicate, so their results for non-humans differ case by case. Shared state is only read,
 * through WorldData and its SaveData.Today date; nothing here writes state, and calls can come in
 * any order.
 */
using System;
using UnityEngine;

/// <summary>
/// 条件判定
/// </summary>
public partial class TalkCondition
{
	//-----------------
	// 主語がお兄ちゃん
	//-----------------
	// 身振　お兄ちゃんからご飯を受け取る
	private static bool chkHandWelcome( AnimalData spk , AnimalData lsn )
	{
		// 話す人
		HumanData spkHuman = spk.GetHuman;
		// 聴く人
		HumanData lsnHuman = lsn.GetHuman;
		//
		if( spkHuman != null && lsnHuman != null && !spkHuman.IsTraveler && lsnHuman.IsTraveler ){
			// Passes only when the speaker is a human who is not a traveler and the listener is a
			// human who is a traveler. It then also needs an item in the speaker's hand with id
			// 4400.
			ItemData presentItem = spkHuman.HandItem;
			if( presentItem.IsExist && presentItem.Id == 4400 ){ return true ; } 
		}
		return false ;
	}

	// ここから1～4
	private static bool chkDayGamble1_4( AnimalData spk , AnimalData lsn ){
		// Reads the shared current date; the speaker and listener are ignored. It passes only in a
		// year where IsDDCupYear holds and ValueDay is 0 to 3 inclusive, so four day values
		// qualify.
		GameDate date = WorldData.SaveData.Today;
		// ギャンブル開催年
		if( date.IsDDCupYear && 0 <= date.ValueDay && date.ValueDay <= 3 ){
			return true ;
		}
		return false ;
	}
	// ここから22～29
	private static bool chkDayGamble22_29( AnimalData spk , AnimalData lsn ){
		// Same gate as chkDayGamble1_4 but with ValueDay from 21 to 28 inclusive, eight values in
		// all; for example 20 and 29 both fail.
		GameDate date = WorldData.SaveData.Today;
		// ギャンブル開催年
		if( date.IsDDCupYear && 21 <= date.ValueDay && date.ValueDay <= 28 ){
			return true ;
		}
		return false ;
	}

	// 軽食問答用
	private static bool chkYouHappyLow115( AnimalData spk , AnimalData lsn ){
		// The comparison is strict: a listener Happy of 114 passes and 115 does not. The speaker
		// is not read.
		return ( lsn.Happy < 115 ) ? true : false ;
	}
	// 平旅多人数会話用
	private static bool chkMeNotTraveler( AnimalData spk , AnimalData lsn ){
		// 話す人
		HumanData spkHuman = spk.GetHuman;
		// 話す人が村人で
		if( spkHuman != null ){ return ( !chkTeam( spk , HumanData.Group.Traveler ) ); }
		// A non-human speaker lands here and fails. A human speaker passes only when chkTeam says
		// it is not in HumanData.Group.Traveler.
		return false ;
	}

	// sleep話用
	private static bool chkYouNotLover( AnimalData spk , AnimalData lsn ){
		// True exactly when chkLover15 is false for the same speaker and listener order.
		return ( !chkLover15( spk , lsn ) );
	}

	// OR条件
	private static bool chkStudentOr( AnimalData spk , AnimalData lsn )
	{
		// It is enough for either side to be a student, but both must be humans, so a student
		// talking to an animal fails.
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		if( spkHuman != null && lsnHuman != null ){
			if( spkHuman.IsStudent || lsnHuman.IsStudent ){ return true ; }
		}
		return false ;
	}

	// ここから326のおわり
	private static bool chkMorning1st326_327( AnimalData spk , AnimalData lsn ){
		// 普通の朝ではない
		// 初日の朝か午後でもない
		return ( ( !isNormalMorning() && !is1stDayMorningOrAfternoon() ) );
	}

	// ここから364
	private static bool chkNot364( AnimalData spk , AnimalData lsn ){
		// This is the exact complement of chkMorning1st326_327. That method needs both
		// isNormalMorning and is1stDayMorningOrAfternoon to be false; this one needs at least one
		// to be true, so at any moment exactly one of the pair passes.
		return ( isNormalMorning() || is1stDayMorningOrAfternoon() );
	}


	private static bool chkNotYouTodayEnemy( AnimalData spk , AnimalData lsn )
	{
		// Plain negation of chkYouTodayEnemy, with the argument order unchanged.
		return ( !chkYouTodayEnemy( spk , lsn ) );
	}


	//------------
	//  姿勢
	//------------
	// 相手が立っている
	private static bool chkYouStanding( AnimalData spk , AnimalData lsn )
	{
		// The posture checks read AnimalData flags directly, with no human lookup, so they work
		// for animals as well as humans.
		if( lsn.IsStanding ){ return true; }
		return false ;
	}
	// 話し手が座っている
	private static bool chkMeSitting( AnimalData spk , AnimalData lsn )
	{
		if( spk.IsSitting ){ return true ; }
		return false ;
	}
	// 相手が座っている
	private static bool chkYouSitting( AnimalData spk , AnimalData lsn )
	{
		if( lsn.IsSitting ){ return true ; }
		return false ;
	}
	// 話し手が寝ている
	private static bool chkMeSleeping( AnimalData spk , AnimalData lsn )
	{
		if( spk.IsSleeping ){ return true; }
		return false ;
	}
	// 相手が寝ている
	private static bool chkYouSleeping( AnimalData spk , AnimalData lsn )
	{
		if( lsn.IsSleeping ){ return true ; }
		return false ;
	}
	// 話し手が立ってない
	private static bool chkNotMeStanding( AnimalData spk , AnimalData lsn )
	{
		// Each Not posture check negates a single flag. For example, chkNotMeStanding is true for
		// a sitting or sleeping speaker and for any other speaker whose IsStanding is false.
		return !spk.IsStanding ;
	}
	// 相手が立ってない
	private static bool chkNotYouStanding( AnimalData spk , AnimalData lsn )
	{
		return !lsn.IsStanding ;
	}
	// 話し手が座ってない
	private static bool chkNotMeSitting( AnimalData spk , AnimalData lsn )
	{
		return !spk.IsSitting ;
	}
	// 相手が座ってない
	private static bool chkNotYouSitting( AnimalData spk , AnimalData lsn )
	{
		return !lsn.IsSitting ;
	}
	// 話し手が寝てない
	private static bool chkNotMeSleeping( AnimalData spk , AnimalData lsn )
	{
		return !spk.IsSleeping ;
	}
	// 相手が寝てない
	private static bool chkNotYouSleeping( AnimalData spk , AnimalData lsn )
	{
		return !lsn.IsSleeping ;
	}
	// 話し手が産んだ日
	private static bool chkMeBoneToday( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Returns the speaker's IsHaveBaby flag; a non-human speaker yields false.
		if( spkHuman != null ){ return spkHuman.IsHaveBaby; }
		return false ;
	}
	// 話し手がピンチ明け
	private static bool chkMeKitokuToday( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){ return spkHuman.IsCriticalCondition; }
		return false ;
	}
	// 相手が産んだ日
	private static bool chkYouBoneToday( AnimalData spk , AnimalData lsn )
	{
		// Mirror of chkMeBoneToday: the listener goes into the speaker slot, so the listener's
		// human data is tested. chkYouKitokuToday below mirrors chkMeKitokuToday the same way.
		return chkMeBoneToday( lsn , spk );
	}
	// 相手がピンチ明け
	private static bool chkYouKitokuToday( AnimalData spk , AnimalData lsn )
	{
		return chkMeKitokuToday( lsn , spk );
	}
	// 相手は友人
	private static bool chkNotYouOthers( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		if( spkHuman != null && lsnHuman != null ){
			// Passes when chkYouNearFriend holds for the pair, or when the speaker's friend list
			// has any entry for the listener's ManId. An entry of any rank is enough.
			if( chkYouNearFriend( spkHuman , lsnHuman ) || spkHuman.FindFriend( lsnHuman.ManId ).IsExist ){ return true ; }
		}
		return false ;
	}

	//------------
	//  依頼
	//------------
	// 新本依頼がない
	private static bool chkNotNewBookQuest( AnimalData spk , AnimalData lsn )
	{
		return ( !chkNewBookQuest( spk , lsn ) );
	}
	// 新バル依頼がない
	private static bool chkNotNewBarQuest( AnimalData spk , AnimalData lsn )
	{
		return ( !chkNewBarQuest( spk , lsn ) );
	}

	//------------
	//  目的意識
	//------------
	private static bool chkYouPurposeNow( AnimalData spk , AnimalData lsn ){
		// The positive form is built by negating chkNotYouPurposeNow, with the same arguments.
		return !chkNotYouPurposeNow( spk , lsn ) ;
	}

	//------------
	//  手
	//------------
	private static bool chkNotMyHandFlower( AnimalData spk , AnimalData lsn )
	{
		if( spk.IsHuman && lsn.IsHuman ){
			// Unlike most Not checks here, this one fails instead of passing when either side is
			// not human. For animals it is therefore not the complement of chkMyHandFlower.
			return ( !chkMyHandFlower( spk , lsn ) );
		}
		return false ;
	}

	// 子供を作る条件
	private static bool chkOkMakeChild( AnimalData spk , AnimalData lsn )
	{
		// Needs both sides human and spkHuman.IsHusband(lsnHuman). The wife is picked speaker
		// first: the speaker if female, otherwise the listener if female.
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		// 片方が男性で、片方が女性でお互い結婚してる場合……
		if( spkHuman != null && lsnHuman != null && spkHuman.IsHusband( lsnHuman ) ){
			// 奥さんを取得
			HumanData fataler_wife = null ;
			// 話者が女性
			if( spkHuman.IsFemale ){ fataler_wife = spkHuman; }
			// 相手が女性
			else if( lsnHuman.IsFemale ){ fataler_wife = lsnHuman; }
			// テストチェック
			if( TalkEffect.TestLastChild( fataler_wife ) ){
				// Because && binds tighter than ||, this reads as (neither is pregnant) or
				// (neither has already reported a pregnancy to the other, with true passed). So a
				// pregnancy that neither side has reported still lets the check pass.
				if( !spkHuman.IsPregnancy && !lsnHuman.IsPregnancy || 
					!spkHuman.IsAlreadyReportPregnancy( lsnHuman , true ) && !lsnHuman.IsAlreadyReportPregnancy( spkHuman , true ) ){ return true; }
			}
		}
		return false ;
	}
	// ここから179のおしまい
	private static bool chkMeLifeLow2Year( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// True when the speaker's IsLifeOver2Year is false. A non-human speaker gives false, and
		// so does chkMyLeftLifeUpper2, so the two are not complements for animals.
		if( spkHuman != null ){ return ( !spkHuman.IsLifeOver2Year ); }
		return false ;
	}

	// ここから385
	private static bool chkYouNotBadSmell( AnimalData spk , AnimalData lsn )
	{
		// 聴く人
		HumanData lsnHuman = lsn.GetHuman;
		// バッドスメルの時は分岐先へ
		if( lsnHuman != null ){ return ( !lsnHuman.IsStinking ); }
		// A stinking listener fails, and so does a non-human listener.
		return false ;
	}
	// ここから378のおしまい
	// おにいちゃんの持っている物がバイバイ
	private static bool isHandByeByeItem( HumanData man )
	{
		// Shared by chkMyHand4401 and chkMyNoHand4401. A null man returns false, so
		// chkMyNoHand4401 passes for any non-human speaker.
		if( man != null ){
			if( man.HandItem.IsExist ){
				if( man.HandItem.Id == 4401 ){ return true ; }
			}
		}
		return false ;
	}
	private static bool chkMyHand4401( AnimalData spk , AnimalData lsn )
	{
		return isHandByeByeItem( spk.GetHuman );
	}
	private static bool chkMyNoHand4401( AnimalData spk , AnimalData lsn )
	{
		return !isHandByeByeItem( spk.GetHuman );
	}

	// みんな隊のお兄ちゃん
	// 明日戦うパート……
	private static bool chkYouBeforeBattle( AnimalData spk , AnimalData lsn )
	{
		HumanData lsnHuman = lsn.GetHuman;
		if( lsnHuman != null ){
			// A listener who fights tomorrow always passes. One who fights today passes only while
			// the shared date IsMorning or IsAfternoon, and fails later that day.
			if( lsnHuman.IsTomorrowFight ){ return true; }
			if( lsnHuman.IsTodayFight ){
				if( WorldData.SaveData.Today.IsMorning || WorldData.SaveData.Today.IsAfternoon ){ return true; }
			}
		}
		return false ;
	}
	private static bool chkMyFreeLove( AnimalData spk , AnimalData lsn )
	{
		// Negation of chkMeLoverAndFamily, with the same arguments.
		return ( !chkMeLoverAndFamily( spk , lsn ) );
	}
	// 話し手が出戦していない
	private static bool chkMeNotBattleToday( AnimalData spk , AnimalData lsn )
	{
		return ( !chkTodayFighter( spk , lsn ) ); 
	}
	// 相手は出戦している
	private static bool chkYouBattleToday( AnimalData spk , AnimalData lsn )
	{
		// Swapping the arguments into chkTodayFighter tests the listener. chkYouNotBattleToday
		// negates this form, and chkMeNotBattleToday negates the speaker form.
		return chkTodayFighter( lsn , spk ); 
	}
	// 相手は出戦してはいない
	private static bool chkYouNotBattleToday( AnimalData spk , AnimalData lsn )
	{
		return ( !chkYouBattleToday( spk , lsn ) ); 
	}
	// 話者が別れ持っている
	private static bool chkMyHandByeByeItem( AnimalData spk , AnimalData lsn )
	{
		// Tests hand item id 4402, which is a different id from the 4401 tested by
		// isHandByeByeItem.
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が持っている
			ItemData item = spkHuman.HandItem; 
			// 話してる人がアイテムを持っている場合……
			if( item.IsExist && item.Id == 4402 ){ return true; }
		}
		return false ;
	}
	// 話者が別れ持っていない
	private static bool chkMyNotHandByeByeItem( AnimalData spk , AnimalData lsn )
	{
		return ( !chkMyHandByeByeItem( spk , lsn ) );
	}
	// 話者が知人上限
	private static bool chkMyLimitFriends( AnimalData spk , AnimalData lsn )
	{
		// The limit checks for friends, good friends and best friends all follow one pattern. Both
		// the check and its Not form return false for a non-human speaker, so neither passes for
		// an animal.
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が知人数の上限に達したか.
			return spkHuman.IsOverLimitFriends ;
		}
		return false;
	}
	// 話者が知人上限以下
	private static bool chkMyNotLimitFriends( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が知人数の上限に達したか.
			return !spkHuman.IsOverLimitFriends ;
		}
		return false;
	}
	// 話者が新知人上書き可能
	private static bool chkOverriteFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		HumanData lsnHuman = lsn.GetHuman ;
		if( spkHuman != null && lsnHuman != null ){
			// Decided by the speaker's TestChangeFriendByCharm against the listener.
			// chkNotOverriteFriend negates the whole method, so it passes whenever either side is
			// not human.
			return spkHuman.TestChangeFriendByCharm( lsnHuman ) ;
		}
		return false;
	}
	// 話者が新知人上書き不可能
	private static bool chkNotOverriteFriend( AnimalData spk , AnimalData lsn )
	{
		return !chkOverriteFriend( spk ,lsn ) ;
	}
	// 話者が良知人上限
	private static bool chkMyLimitGoodFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が知人数の上限に達したか.
			return spkHuman.IsOverLimitGoodFriends ;
		}
		return false;
	}
	// 話者が良知人上限以下
	private static bool chkMyNotLimitGoodFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が知人数の上限に達したか.
			return !spkHuman.IsOverLimitGoodFriends ;
		}
		return false;
	}
	// 話者が新良知人上書き可能
	private static bool chkOverriteGoodFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		HumanData lsnHuman = lsn.GetHuman ;
		if( spkHuman != null && lsnHuman != null ){
			// Same shape as chkOverriteFriend, using TestChangeGoodFriendByCharm; its Not form
			// likewise passes for non-humans.
			return spkHuman.TestChangeGoodFriendByCharm( lsnHuman ) ;
		}
		return false;
	}
	// 話者が新良知人上書き不可能
	private static bool chkNotOverriteGoodFriend( AnimalData spk , AnimalData lsn )
	{
		return !chkOverriteGoodFriend( spk , lsn ) ;
	}
	// 話者が親友上限
	private static bool chkMyLimitBestFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が知人数の上限に達したか.
			return spkHuman.IsOverLimitBestFriends ;
		}
		return false;
	}
	// 話者が親友上限以下
	private static bool chkMyNotLimitBestFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 話してる人が知人数の上限に達したか.
			return !spkHuman.IsOverLimitBestFriends ;
		}
		return false;
	}
	// 話者が新親友上書き可能
	private static bool chkOverriteBestFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		HumanData lsnHuman = lsn.GetHuman ;
		if( spkHuman != null && lsnHuman != null ){
			// Same shape again, using TestChangeBestFriendByCharm; its Not form likewise passes
			// for non-humans.
			return spkHuman.TestChangeBestFriendByCharm( lsnHuman ) ;
		}
		return false;
	}
	// 話者が新親友上書き不可能
	private static bool chkNotOverriteBestFriend( AnimalData spk , AnimalData lsn )
	{
		return !chkOverriteBestFriend( spk , lsn ) ;
	}
	// 相手は嫁や友人、知人以外
	private static bool chkYouOthers2( AnimalData spk , AnimalData lsn )
	{
		// Negation of chkNotYouOthers. It passes when the listener is neither a near friend nor
		// anywhere in the speaker's friend list, and also whenever either side is not human.
		return ( !chkNotYouOthers( spk , lsn ) )  ;
	}
	// 相手は話し手の友人でも知人でもない
	private static bool chkYouLowFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		if( spkHuman != null && lsnHuman != null ){
			// チャンス
			if( chkYouNearFriend( spkHuman , lsnHuman ) ){ return false ; }
			// ランク
			FriendInfo fInfo = spkHuman.FindFriend( lsnHuman.ManId );
			// A near friend has already failed above. A friend entry with Rank above 3 also fails,
			// while Rank 3 or below, or no entry at all, passes. For example, Rank 4 fails and
			// Rank 3 passes.
			if( fInfo.IsExist && (int)fInfo.Rank > 3 ){ return false ; }
			return true ;
		}
		return false ;
	}
	// 話者は相手を知人としていない
	private static bool chkMyNotYourFriend( AnimalData spk , AnimalData lsn )
	{
		// Puts the listener first in the call to checkFriendRankEqu with FriendRank.Friends, then
		// negates the result.
		return ( !checkFriendRankEqu( lsn , spk , FriendRank.Friends ) ) ;
	}
	// 相手は話者を知人としていない
	private static bool chkYouNotMyFriend( AnimalData spk , AnimalData lsn )
	{
		// chkYouLowFriend with roles swapped, so the listener's friend list is searched for the
		// speaker.
		return chkYouLowFriend( lsn , spk );
	}

	// 相手は話し手に知人以上の仲良し度がある
	private static bool chkYouFriendRel3( AnimalData spk , AnimalData lsn ){
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		if( spkHuman != null && lsnHuman != null ){
			// Family returns true before any rank lookup. Otherwise a friend entry with Rank 3 or
			// more passes, and if that fails, BloodData.TestSpeakRelation3 decides.
			if( isFamily( spkHuman , lsnHuman ) ){ return true ; } // 家族なら仲良し判定はしない
			FriendInfo fInfo = spkHuman.FindFriend( lsnHuman.ManId );
			if( fInfo.IsExist && (int)fInfo.Rank >= 3 ){ return true ; }
			if( BloodData.TestSpeakRelation3( spk.GetHuman , lsn.GetHuman ) ){ return true ; }
		}
		return false ;
	}
	public static bool ChkYouFriendRel3( AnimalData spk , AnimalData lsn ){
		// Public entry that checks both AnimalData arguments for null before calling the private
		// check, which reads GetHuman on both.
		if( spk != null && lsn != null ){ return chkYouFriendRel3( spk , lsn ); }
		return false ;
	}
	// 相手は話し手に良知人以上の仲良し度がある
	private static bool chkYouGoodFriendRel3( AnimalData spk , AnimalData lsn ){
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		if( spkHuman != null && lsnHuman != null ){
			if( isFamily( spkHuman , lsnHuman ) ){ return true ; } // 家族なら仲良し判定はしない
			FriendInfo fInfo = spkHuman.FindFriend( lsnHuman.ManId );
			// Same chain as chkYouFriendRel3 but with a threshold of Rank 5. A Rank 3 or 4 friend
			// passes only through family or TestSpeakRelation3.
			if( fInfo.IsExist && (int)fInfo.Rank >= 5 ){ return true ; }
			if( BloodData.TestSpeakRelation3( spk.GetHuman , lsn.GetHuman ) ){ return true ; }
		}
		return false ;
	}
	// 相手は話し手に分かれ可能以上の仲良し度がある
	private static bool chkYouRel3( AnimalData spk , AnimalData lsn ){
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		// There is no rank lookup here, so only family or TestSpeakRelation3 can make this pass.
		// The GetHuman results are passed on exactly as returned.
		if( isFamily( spkHuman , lsnHuman ) ){ return true ; } // 家族なら仲良し判定はしない
		return BloodData.TestSpeakRelation3( spkHuman , lsnHuman ) ;
	}
	// 相手が恋人
	private static bool chkLoverYou( AnimalData spk , AnimalData lsn )
	{
		// The direction is reversed from most checks here: the speaker's AnimalId is looked up in
		// the listener's friend list, and that entry's IsLover flag is the result.
		FriendInfo f = lsn.FindFriend( spk.AnimalId );
		if( f.IsExist ){ return f.IsLover; }
		return false ;
	}
	// 改名改装→おにいちゃんの持っている物が改名改装
	private static bool chkHandRenameChild( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData item = spkHuman.HandItem;
			// Tests hand item id 4403.
			if( item.IsExist && item.Id == 4403 ){ return true ; }
		}
		return false ;
	}
	// 相手の所持金が120gいじょう
	private static bool chkHandYouMoney120( AnimalData spk , AnimalData lsn )
	{
		// Swaps the roles so chkGoldOver500 tests the listener's money; chkHandYouMoney060 does
		// the same with chkGolcLow300.
		return chkGoldOver500( lsn , spk );
	}
	// 相手の所持金が60ごいか
	private static bool chkHandYouMoney060( AnimalData spk , AnimalData lsn )
	{
		return chkGolcLow300( lsn , spk );
	}
	// 不妊が原因である
	private static bool chkInfertility( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		// The wife is the speaker if female, otherwise the listener if female. With no female
		// side, the method returns false without calling TestInfertility, so chkNotInfertility
		// passes for such pairs and for non-humans.
		if( spkHuman != null && lsnHuman != null ){
			// 奥さんを取得
			HumanData fataler_wife = null ;
			// 話者が女性
			if( spkHuman.IsFemale ){ fataler_wife = spkHuman; }
			// 相手が女性
			else if( lsnHuman.IsFemale ){ fataler_wife = lsnHuman; }
			// お医者さんの作業
			if( fataler_wife != null ){ return TalkEffect.TestInfertility( fataler_wife , true ); }
		}
		return false ;
	}
	// 不妊が原因ではない
	private static bool chkNotInfertility( AnimalData spk , AnimalData lsn )
	{
		return !chkInfertility( spk , lsn ) ;
	}
	// 村のNPCの空き部屋が16こ以上ある
	private static bool chkFreeTravelerNPC( AnimalData spk , AnimalData lsn )
	{
		// Reads a shared world count and ignores both arguments; 16 free houses pass and 15 fail.
		return ( WorldData.CountFreeHouseNormal >= 16 );
	}
	// 話者が悠久のお守りを持っていない
	private static bool chkNotMeHandAmulet( AnimalData spk , AnimalData lsn )
	{
		return !chkMeHandAmulet( spk , lsn ) ;
	}
	// 話者が泥団子を持っている
	private static bool chkMeHandMudDumpling( AnimalData spk , AnimalData lsn )
	{
		// Hands the GetHuman result straight to testHandItemId with id 585.
		return testHandItemId( spk.GetHuman , 585 );
	}
	// 話者がマスク装備
	private static bool chkMeEquipFaceMask( AnimalData spk , AnimalData lsn )
	{
		return testEquipFaceMask( spk.GetHuman );
	}
	// 話者がマスク未装備
	private static bool chkNotMeEquipFaceMask( AnimalData spk , AnimalData lsn )
	{
		return !chkMeEquipFaceMask( spk , lsn );
	}
	// 話者が老人以外
	private static bool chkMeNotOldman( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// False for a non-human speaker. chkYouNotOldman applies the same test to the listener by
		// swapping the arguments.
		if( spkHuman != null && !spkHuman.IsOld ){ return true ; }
		return false ;
	}
	// 相手が老人以外
	private static bool chkYouNotOldman( AnimalData spk , AnimalData lsn )
	{
		return chkMeNotOldman( lsn , spk );
	}
	// 話者がの子供が1以上
	private static bool chkMeNotEmptyChild( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// 子連れ調査で
		if( spkHuman != null && spkHuman.Profile.CountChild != 0 ){ return true; }
		return false ;
	}
	// 話者がの子供が0
	private static bool chkMeEmptyChild( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// 子連れ調査で
		if( spkHuman != null && spkHuman.Profile.CountChild == 0 ){ return true; }
		return false ;
	}
	// 卵を何か持っている
	private static bool testHandEgg( HumanData man )
	{
		if( man != null ){
			// Despite the name, this searches the whole bag with FindBagItem for an item with id
			// 4407, not just the hand slot.
			if( man.FindBagItem( ( ItemData bagItem ) => { return ( bagItem.Id == 4407 ); } ).IsExist ){ return true; }
		} 
		return false ;
	}
	// 話者か相手が卵を持っていたら
	private static bool chkHandEgg( AnimalData spk , AnimalData lsn )
	{
		// It is enough for either side to carry such an item, so chkNotHandEgg passes only when
		// neither does.
		if( testHandEgg( spk.GetHuman ) || testHandEgg( lsn.GetHuman ) ){ return true; }
		return false ;
	}
	// 話者か相手が卵を持っていなかったら
	private static bool chkNotHandEgg( AnimalData spk , AnimalData lsn )
	{
		return !chkHandEgg( spk , lsn ) ;
	}

	private static bool chkLifeLeft2to6( AnimalData spk , AnimalData lsn ){
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		if( spkHuman != null && lsnHuman != null ){
			// Both sides must be human and both must satisfy IsLifeRange2and6; one side in range
			// is not enough.
			if( spkHuman.IsLifeRange2and6 && lsnHuman.IsLifeRange2and6 ){ return true ; }
		}
		return false ;
	}

	// 相手に寿命が残り2年未満しかいないか
	private static bool chkYouLowLeft2Year( AnimalData spk , AnimalData lsn )
	{
		return chkMeLifeLow2Year( lsn , spk );
	}
	// 話者と相手が25歳以上
	private static bool chkAgeUpper25( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		// 両方がNPCで
		if( spkHuman != null && lsnHuman != null && ( spkHuman.Age >= 25 ) && ( lsnHuman.Age >= 25 ) ){ return true ; }
		return false ;
	}
	// 話者と相手に25歳未満がいる
	private static bool chkAgeLower25( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		HumanData lsnHuman = lsn.GetHuman;
		// 両方がNPCで
		if( spkHuman != null && lsnHuman != null ){
			// 25歳未満かの
			if( spkHuman.Age < 25 || lsnHuman.Age < 25 ){ return true ; }
		}
		return false ;
	}
	// ここから352
	private static bool chkHandCandy( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData presentItem = spkHuman.HandItem;
			// An empty hand or a non-human speaker fails here, so chkNotHandCandy passes in those
			// cases.
			if( presentItem.IsExist ){ return ItemLabel.IsCandy( presentItem.Id ); }
		}
		return false ;
	}
	private static bool chkNotHandCandy( AnimalData spk , AnimalData lsn )
	{
		return !chkHandCandy( spk , lsn );
	}

	// 話者は寿命が残り2年以上
	private static bool chkMyLeftLifeUpper2( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Returns IsLifeOver2Year as it is; chkYouLeftLifeUpper2 swaps the arguments to test the
		// listener.
		if( spkHuman != null ){ return spkHuman.IsLifeOver2Year; }
		return false ;
	}
	// 相手は寿命が残り2年以上
	private static bool chkYouLeftLifeUpper2( AnimalData spk , AnimalData lsn )
	{
		return chkMyLeftLifeUpper2( lsn , spk );
	}
	// 相手はエリート
	private static bool chkYouElite( AnimalData spk , AnimalData lsn )
	{
		return chkMeElite( lsn , spk );
	}
	// 相手はエリートではない
	private static bool chkYouNotElite( AnimalData spk , AnimalData lsn )
	{
		return chkNotElite( lsn , spk );
	}
	// 相手は農民では無い
	private static bool chkYouNotFarmer( AnimalData spk , AnimalData lsn )
	{
		// Negates chkTeam for the listener and HumanData.Group.Farmer.
		return ( !chkTeam( lsn , HumanData.Group.Farmer ) );
	}
	// 相手は赤ちゃん牛ではない
	private static bool chkYouNotImu( AnimalData spk , AnimalData lsn )
	{
		// IsImu is read directly on AnimalData, with no human lookup.
		return !lsn.IsImu ;
	}
	// 話者は赤ちゃん牛ではない
	private static bool chkMeNotImu( AnimalData spk , AnimalData lsn )
	{
		return !spk.IsImu ;
	}
	// 話者がきょう結婚
	private static bool chkMeWeddingToday( AnimalData spk , AnimalData lsn )
	{
		// IsHuman is tested first, and && short-circuits, so GetHuman is read only for humans. The
		// other three wedding checks rely on the same order.
		return ( spk.IsHuman && spk.GetHuman.IsTodayWedding ) ;
	}
	// 相手がきょう結婚
	private static bool chkYouWeddingToday( AnimalData spk , AnimalData lsn )
	{
		return ( lsn.IsHuman && lsn.GetHuman.IsTodayWedding );
	}
	// 話者があした結婚
	private static bool chkMeWeddingTomorrow( AnimalData spk , AnimalData lsn )
	{
		return ( spk.IsHuman && spk.GetHuman.IsTomorrowWedding ) ;
	}
	// 相手があした結婚
	private static bool chkYouWeddingTomorrow( AnimalData spk , AnimalData lsn )
	{
		return ( lsn.IsHuman && lsn.GetHuman.IsTomorrowWedding );
	}
	// 分かれ持ちが改名改装
	private static bool chkHandRenameImu( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData item = spkHuman.HandItem;
			// Tests hand item id 4408.
			if( item.IsExist && item.Id == 4408 ){ return true ; }
		}
		return false ;
	}
	// 話者がよい品質の手持ち物がある
	private static bool chkMeHandHighQuality( AnimalData spk , AnimalData lsn )
	{
		// The four quality checks pass the GetHuman result to testHandItemFlag with either
		// HighQuality or LowQuality.
		return testHandItemFlag( spk.GetHuman , MasterItem.Flags.HighQuality ) ;
	}
	// 相手がよい品質の手持ち物がある
	private static bool chkYouHandHighQuality( AnimalData spk , AnimalData lsn )
	{
		return testHandItemFlag( lsn.GetHuman , MasterItem.Flags.HighQuality ) ;
	}
	// 話者がわるい品質の手持ち物がある
	private static bool chkMeHandLowQuality( AnimalData spk , AnimalData lsn )
	{
		return testHandItemFlag( spk.GetHuman , MasterItem.Flags.LowQuality ) ;
	}
	// 相手がわるい品質の手持ち物がある
	private static bool chkYouHandLowQuality( AnimalData spk , AnimalData lsn )
	{
		return testHandItemFlag( lsn.GetHuman , MasterItem.Flags.LowQuality ) ;
	}
	// 話者の手持ちが赤ちゃん牛のご飯
	private static bool chkHandImuFood( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData item = spkHuman.HandItem;
			// Matches by item Type, not id, so any hand item of type ImuFood passes.
			if( item.IsExist && item.Type == ItemType.ImuFood ){ return true ; }
		}
		return false ;
	}
	// 話者の手持ちが赤ちゃん牛と仲良しになるすずらん
	private static bool chkHandImuFriend( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData item = spkHuman.HandItem;
			// Tests hand item id 4410.
			if( item.IsExist && item.Id == 4410 ){ return true ; }
		}
		return false ;
	}
	// 話者が人で相手が赤ちゃん牛で飼い主である
	private static bool chkOwnerMan( AnimalData spk , AnimalData lsn )
	{
		// Needs a human speaker and an Imu listener, then calls checkFriendRankEqu with the
		// speaker first and FriendRank.Friends.
		if( spk.IsHuman && lsn.IsImu ){ return checkFriendRankEqu( spk , lsn , FriendRank.Friends ); }
		return false ;
	}
	// 話者が赤ちゃん牛で相手が人で飼い主である
	private static bool chkOwnerImu( AnimalData spk , AnimalData lsn )
	{
		// Same rank test as chkOwnerMan but with an Imu speaker and a human listener, and the
		// speaker still passed first.
		if( spk.IsImu && lsn.IsHuman ){ return checkFriendRankEqu( spk , lsn , FriendRank.Friends ); }
		return false ;
	}
	// 話者が人で相手が赤ちゃん牛で飼い主でない
	private static bool chkNotOwnerMan( AnimalData spk , AnimalData lsn )
	{
		// Negation of chkOwnerMan, so it also passes for any pair that is not a human speaker with
		// an Imu listener.
		return !chkOwnerMan( spk , lsn );
	}
	// 話者が赤ちゃん牛で相手が人で飼い主でない
	private static bool chkNotOwnerImu( AnimalData spk , AnimalData lsn )
	{
		return !chkOwnerImu( spk , lsn );
	}
	// 相手が赤ちゃん牛で話者が人で飼い主である
	private static bool chkYouOwnerMan( AnimalData spk , AnimalData lsn )
	{
		// Same kinds as chkOwnerMan, but the listener is passed first to checkFriendRankEqu.
		if( lsn.IsImu && spk.IsHuman ){ return checkFriendRankEqu( lsn , spk , FriendRank.Friends ); }
		return false ;
	}
	// 相手が赤ちゃん牛で話者が人で飼い主でない
	private static bool chkNotYouOwnerMan( AnimalData spk , AnimalData lsn )
	{
		return !chkYouOwnerMan( spk , lsn );
	}
	// 話者がいっときの人である
	private static bool chkMeMigrant( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Returns IsMigrantFlag; chkYouMigrant below reads the same flag on the listener.
		if( spkHuman != null ){ return spkHuman.IsMigrantFlag; }
		return false ;
	}
	// 相手がいっときの人である
	private static bool chkYouMigrant( AnimalData spk , AnimalData lsn )
	{
		HumanData lsnHuman = lsn.GetHuman;
		if( lsnHuman != null ){ return lsnHuman.IsMigrantFlag; }
		return false ;
	}
	// 話者がいっときで今日まれびと扱い
	private static bool chkTodayMigrant( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Both the migrant flag and TestNewPeopleToday must hold; a non-migrant speaker fails
		// without the second test running.
		if( spkHuman != null && spkHuman.IsMigrantFlag ){ return spkHuman.TestNewPeopleToday; }
		return false ;
	}
	// 相手が旦那で無い
	private static bool chkNotYouHusband( AnimalData spk , AnimalData lsn )
	{
		// Negation of chkHusband, with the same arguments.
		return ( !chkHusband( spk , lsn ) ) ;
	}
	// 身振のフラグチェック専
	// 相手がチェック？
	private static bool chkYouChangeHead( AnimalData spk , AnimalData lsn )
	{
		return false;
	}
	// 相手はメガネにしていいです
	private static bool chkYouChangeGlass( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman ;
		HumanData lsnHuman = lsn.GetHuman ;
		if( spkHuman != null && lsnHuman != null ){
			// Looks up the listener in the speaker's friend list and returns that entry's
			// IsChangeGlass; with no entry, the result is false.
			FriendInfo f = spkHuman.FindFriend( lsnHuman.ManId );
			if( f.IsExist ){ return f.IsChangeGlass; }
		}
		return false ;
	}
	// 相手はおまかえリ専
	private static bool chkYouChangeBack( AnimalData spk , AnimalData lsn )
	{
		return false ;
	}
	// おにいちゃんが身につけられるものを受け取った
	private static bool chkMeHandHead( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData item = spkHuman.HandItem ;
			// The hand item must exist, must not be IsCharges, must be of type Accessory, and must
			// have the Head accessory type. chkMeHandHip applies the same rule with Hip.
			if( item.IsExist && !item.IsCharges && item.Type == ItemType.Accessory && 
				item.Item.GetAccessoryType() == AccessoryType.Head ){ return true; }
		} 
		return false ;
	}
	// 相手は頭のアクセサリーをして居る
	private static bool chkYouEquipHead( AnimalData spk , AnimalData lsn )
	{
		// Any nonzero value from GetCurrentAccessory for the Head slot counts as wearing a head
		// accessory.
		return ( lsn.GetCurrentAccessory( AccessoryType.Head ) != 0 ) ;
	}
	// おにいちゃんが赤ちゃん牛の毛染めを受け取った
	private static bool chkMeHandImuDye( AnimalData spk , AnimalData lsn )
	{
		// Runs only for a human speaker, passing true as the third argument to testHandItemType
		// with ItemType.ImuDye.
		if( spk.IsHuman ){ return testHandItemType( spk.GetHuman , ItemType.ImuDye , true ); }
		return false ;
	}
	// 性格心があるか
	private static bool chkHandHeartDrop( AnimalData spk , AnimalData lsn )
	{
		// Same shape as chkMeHandImuDye, using ItemType.Personality.
		if( spk.IsHuman ){ return testHandItemType( spk.GetHuman , ItemType.Personality , true ); }
		return false ;
	}
	// 付け替え可能かどうか
	private static bool chkHandEnchantChange( AnimalData spk , AnimalData lsn )
	{
		// First the hand item must be id 4901. Then the speaker's bag is searched for any item
		// that is IsEnchant and whose Item passes the listener's TestItemFlag.
		HumanData spkHuman = spk.GetHuman ;
		if( spkHuman != null ){
			// 付け替え杖を帰って
			if( testHandItemId( spkHuman , 4901 ) ){
				// 非メッセージフラグ
				return spkHuman.FindBagItem( ( ItemData f ) => {
					// The lambda captures lsn, so each bag item is judged against the listener
					// rather than the speaker.
					return f.IsEnchant && lsn.TestItemFlag( f.Item ); 
				} ).IsExist ;
			}
		}
		return false ;
	}
	// 赤ちゃん牛のご飯がある
	private static bool chkHandForImu( AnimalData spk , AnimalData lsn )
	{
		// Checks the Imu flag on the speaker's hand item through testHandItemFlag.
		return testHandItemFlag( spk.GetHuman , MasterItem.Flags.Imu );
	}
	//---------
	// 以上その他
	//---------


	// 胎児性別チェーンジ
	private static bool chkHandFetusSexChange( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Tests hand item id 4412.
		if( spkHuman != null ){ return testHandItemId( spkHuman , 4412 ); }
		return false ;
	}

	//-------------
	// バル依頼No2
	// バル依頼No3
	//-------------

	// NEW依頼があるか
	private static bool chkNewBarQuest2( AnimalData spk , AnimalData lsn ){
		// chkNewStewardQuest with the Tavern group. The method ending in 2 passes index 1 and the
		// one ending in 3 passes index 2.
		return chkNewStewardQuest( spk , lsn , StewardData.Group.Tavern , 1 );
	}
	// NEW依頼があるか
	private static bool chkNewBarQuest3( AnimalData spk , AnimalData lsn ){
		return chkNewStewardQuest( spk , lsn , StewardData.Group.Tavern , 2 );
	}

	//-------------
	// 本依頼No2
	// 本依頼No3
	//-------------

	// NEW依頼があるか
	private static bool chkNewBookQuest2( AnimalData spk , AnimalData lsn ){
		// Same index pattern as the tavern pair, but for the Library group.
		return chkNewStewardQuest( spk , lsn , StewardData.Group.Library , 1 );
	}
	// NEW依頼があるか
	private static bool chkNewBookQuest3( AnimalData spk , AnimalData lsn ){
		return chkNewStewardQuest( spk , lsn , StewardData.Group.Library , 2 );
	}

	//-----------------------------
	// 側近専属依頼個人チェック
	//-----------------------------
	// 休息所名を使った会話内容
	// とある個人が対象の依頼を持っているかの
	// おにい専属の依頼
	private static bool chkQuestOwnMe2( AnimalData spk , AnimalData lsn ){
		// The "Me" forms pass the listener first to testQuestOwnHumanIndex, and the "You" forms
		// pass the speaker first; indexes are 1 and 2.
		return testQuestOwnHumanIndex( lsn.GetHuman , spk.GetHuman , 1 );
	}
	// おにい専属の依頼
	private static bool chkQuestOwnMe3( AnimalData spk , AnimalData lsn ){
		return testQuestOwnHumanIndex( lsn.GetHuman , spk.GetHuman , 2 ) ;
	}
	// 相手専属の依頼
	private static bool chkQuestOwnYou2( AnimalData spk , AnimalData lsn ){
		return testQuestOwnHumanIndex( spk.GetHuman , lsn.GetHuman , 1 );
	}
	// 相手専属の依頼
	private static bool chkQuestOwnYou3( AnimalData spk , AnimalData lsn ){
		return testQuestOwnHumanIndex( spk.GetHuman , lsn.GetHuman , 2 );
	}


	//-----------------------------
	// 本の受注チェック
	//-----------------------------
	// 休息所名を使った会話内容
	// 本を受けてるおにい
	private static bool chkNowBookQuest2( AnimalData spk , AnimalData lsn ){
		// As with the other numbered pairs, the method ending in 2 passes index 1 and the one
		// ending in 3 passes index 2.
		return chkNowBookQuestIndex( spk , lsn , 1 );
	}
	// 本を受けてるおにい
	private static bool chkNowBookQuest3( AnimalData spk , AnimalData lsn ){
		return chkNowBookQuestIndex( spk , lsn , 2 );
	}

	//-----------------------------
	// バルの受注チェック
	//-----------------------------
	// 休息所名を使った会話内容
	// バル系の受けてるおにい
	private static bool chkNowBarQuest2( AnimalData spk , AnimalData lsn ){
		// Same index pattern, for the tavern quests in progress.
		return chkNowBarQuestIndex( spk , lsn , 1 );
	}
	// バル系の受けてるおにい
	private static bool chkNowBarQuest3( AnimalData spk , AnimalData lsn ){
		return chkNowBarQuestIndex( spk , lsn , 2 );
	}


	// 誰かの専属の依頼を受けたか受けてないかをチェック
	private static bool chkActiveQuestNPC2( AnimalData spk , AnimalData lsn ){
		// Same index pattern, passed to chkActiveQuestNPCIndex.
		return chkActiveQuestNPCIndex( spk , lsn , 1 );
	}
	private static bool chkActiveQuestNPC3( AnimalData spk , AnimalData lsn ){
		return chkActiveQuestNPCIndex( spk , lsn , 2 );
	}


	// 話者がPCじゃない
	private static bool chkMeNotPC( AnimalData spk , AnimalData lsn ){
		// IsPlayer is read directly on AnimalData, so non-human speakers are covered too.
		return !spk.IsPlayer ;
	}

	// こっちでの条件
	// 顔を変える手持ちアイテムを持っている
	private static bool chkHandFaceChange( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Tests hand item id 2501.
		if( spkHuman != null ){ return testHandItemId( spkHuman , 2501 ); }
		return false ;
	}
	// 話者がデオドラントを持っている
	private static bool chkMeHandDeodorant( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		// Tests hand item id 2210.
		if( spkHuman != null ){ return testHandItemId( spkHuman , 2210 ); }
		return false ;
	}


	// おにいちゃんが腰のアクセサリーを受け取った
	private static bool chkMeHandHip( AnimalData spk , AnimalData lsn )
	{
		HumanData spkHuman = spk.GetHuman;
		if( spkHuman != null ){
			ItemData item = spkHuman.HandItem ;
			// Same rule as chkMeHandHead, but the accessory type must be Hip.
			if( item.IsExist && !item.IsCharges && item.Type == ItemType.Accessory && 
				item.Item.GetAccessoryType() == AccessoryType.Hip ){ return true; }
		} 
		return false ;
	}
	// 相手は腰のアクセサリーをして居る
	private static bool chkYouEquipHip( AnimalData spk , AnimalData lsn )
	{
		return ( lsn.GetCurrentAccessory( AccessoryType.Hip ) != 0 ) ;
	}
	// 今日来たのは釣り人
	private static bool chkArrivalDateFishing( AnimalData spk , AnimalData lsn )
	{
		// Each arrival check first requires chkArrivalDateSpot, then tests the speaker's human
		// date type with testDateType.
		if( chkArrivalDateSpot( spk , lsn ) ){ return testDateType( spk.GetHuman , HumanData.DateType.DateFishing ); }
		return false ;
	}
	// 今日来たのは植物学者
	private static bool chkArrivalDatePlant( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){ return testDateType( spk.GetHuman , HumanData.DateType.DatePlant ); }
		return false ;
	}
	// 今日来たのは地学者
	private static bool chkArrivalDateMine( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){ return testDateType( spk.GetHuman , HumanData.DateType.DateMine ); }
		return false ;
	}
	// 今日来たのは薬学者
	private static bool chkArrivalDateHerb( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){ return testDateType( spk.GetHuman , HumanData.DateType.DateHerb ); }
		return false ;
	}
	// 今日来たのは恋人仲間
	private static bool chkArrivalDateLover( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){
			// Any one of the Lover, Fiance or Husband date types is enough.
			if( testDateType( spk.GetHuman , HumanData.DateType.Lover ) || 
				testDateType( spk.GetHuman , HumanData.DateType.Fiance ) || 
				testDateType( spk.GetHuman , HumanData.DateType.Husband ) ){
					return true ; 
			}
		}
		return false ;
	}
	// 今日来たのは友達仲間
	private static bool chkArrivalDateFriend( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){
			// Any one of the Friend, BestFriend or Child date types is enough.
			if( testDateType( spk.GetHuman , HumanData.DateType.Friend ) || 
				testDateType( spk.GetHuman , HumanData.DateType.BestFriend ) || 
				testDateType( spk.GetHuman , HumanData.DateType.Child ) ){
					return true ; 
			}
		}
		return false ;
	}
	// 今日来たのは達人, 巫女
	private static bool chkArrivalDateMaster( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){
			// Either PriestMaster or MikoMaster is enough.
			if( testDateType( spk.GetHuman , HumanData.DateType.PriestMaster ) || 
				testDateType( spk.GetHuman , HumanData.DateType.MikoMaster ) ){
					return true ; 
			}
		}
		return false ;
	}
	// 今日来たのは未熟者, 弟子
	private static bool chkArrivalDateSlave( AnimalData spk , AnimalData lsn )
	{
		if( chkArrivalDateSpot( spk , lsn ) ){
			// Either PriestSlave or MikoSlave is enough.
			if( testDateType( spk.GetHuman , HumanData.DateType.PriestSlave ) || 
				testDateType( spk.GetHuman , HumanData.DateType.MikoSlave ) ){
					return true ; 
			}
		}
		return false ;
	}
}
