/*
 * Manages a human character's relationship ranks with friends, lovers, fiancés and spouses, and
 * the life-stage, house-moving and recycling changes that reset the character's job and records.
 * Relationship methods look up the other character's entry in ListFriends by id and change its
 * rank through FriendInfo methods. They then set changeFlag, call changeMarkFriendList and usually
 * call setDisableSimleSavePC on both characters. Several checks read ListFriends[0] as the current
 * partner, so SetHusband works only when each side's slot 0 points at the other. Life-stage
 * methods set CurrentJob and Company and rebuild point records before passing the character to
 * WorldData.Companys.DistributionByNewJob.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//人型キャラクターのデータ保持型
public partial class HumanData : AnimalData
{
	#region FRIENDS
	// 恋人以外の友人の親密度が取得できる
	// man->恋人になろうとしてる相手
	// now->変更前の親密度(基準)
	// next->変更後の親密度(目標)
	public bool ChangeFriendRank( AnimalData man, FriendRank now, FriendRank next ) {
		int i;
		// Only the first entry for man is considered: the break below ends the search even when
		// that entry refuses the change, so the method then returns false.
		for( i = 0; i < ListFriends.Length; i++ ) {
			if( ListFriends[i].IsExist && ListFriends[i].Who == man.AnimalId ) {
				if( ListFriends[i].ChangeFriendRank( now, next ) ) {
					int happyValue;
					// The happiness amount depends only on direction; a lower next rank uses
					// DownFriend, and any other case, including next equal to now, uses UpFriend.
					if(now > next) {
						happyValue = HappyData.Value(HappyData.Type.DownFriend);
					} else {
						happyValue = HappyData.Value(HappyData.Type.UpFriend);
					}
					AddHappy(happyValue);
					changeMarkFriendList();
					// Achievements and re-sorting happen only when the other party is the player
					// and the rank rose, so a drop keeps the current list order.
					if( man.IsPlayer && now < next ) {
						switch( next ) {
							case FriendRank.Friends:
								WorldData.Achievement.UpdateCount(AchievementData.Condition.Friend, 1);
								break;
							case FriendRank.GoodFriend:
								WorldData.Achievement.SetComplete(AchievementData.Kind.CloseFriend);
								break;
							case FriendRank.BestFriend:
								WorldData.Achievement.SetComplete(AchievementData.Kind.BestFriend);
								break;
						}
						sortFriends( ListFriends[i].Who );
					}
					return true;
				}
				break;
			}
		}
		return false;
	}

	public override bool SetLover( HumanData man ) {
		HumanData husband = GetHusband;
		// Gives up if this character has a husband, has no friend entries, or if Isei differs from
		// man.Sex.
		if( husband == null && ListFriends != null && ListFriends.Length > 0 && Isei == man.Sex ) {
			// Slot 0 at Fiance or above means a fiancé or spouse exists, so existing lovers are
			// left alone and false is returned.
			if( ListFriends[0].Rank < FriendRank.Fiance ) {
				FriendInfo f = FindFriend( man.ManId );
				// The target must already be a known friend below FreshLover; a character who is
				// already a lover is not set again.
				if( f.IsExist && f.Rank < FriendRank.FreshLover ) {
					if( BloodData.IsCanLover( this, man ) ) {
						// 現在の恋人をクリア
						for( int i = 0; i < ListFriends.Length; i++ ) {
							if( f.Who == ListFriends[i].Who ) {
								ListFriends[i].SetLover();
							}
							else if( ListFriends[i].ClearLover() ) {
								changeMarkFriendList();
								HumanData pastLover = ListFriends[i].Data.GetHuman;
								if( pastLover != null ) {
									pastLover.incBrokenHeart();
								}
							}
						}
						// Re-sorts after the loop so the new lover's entry is ordered by
						// sortFriends before the change is flagged.
						sortFriends( man.ManId );

						changeFlag = true;
						changeMarkFriendList();
						if( IsPlayer || man.IsPlayer ) {
							WorldData.Achievement.SetComplete( AchievementData.Kind.FirstLover );
						}

						// Both characters are flagged, because the relationship now lives in two
						// save records.
						setDisableSimleSavePC();
						man.setDisableSimleSavePC();
						return true;
					}
				}
			}
			else {
				// 交際しようとしてる相手がいるためクリアしない
			}
		}
		else {
			// 自分がすでに結婚している
			// 友人リストが無い
		}

		return false;
	}

	public bool ClearLover() {
		if( ListFriends != null ) {
			for( int i = 0; i < ListFriends.Length; i++ ) {
				// Clears this side's first lover entry, then looks for the partner's matching
				// lover entry pointing back at this character.
				if( ListFriends[i].IsExist && ListFriends[i].IsLover ) {
					ListFriends[i].ClearLover();
					// GetHuman may give null, in which case only this side is cleared and the scan
					// moves on to later entries.
					HumanData partner = ListFriends[i].Data.GetHuman;
					if( partner != null && partner.ListFriends != null ) {
						for( int j = 0; j < partner.ListFriends.Length; j++ ) {
							if( partner.ListFriends[j].Who == AnimalId && partner.ListFriends[j].IsLover ) {
								partner.ListFriends[j].ClearLover();
								// True is returned only once the partner's side is also cleared;
								// if no matching entry exists there, the method keeps scanning and
								// may return false although this side was already changed.
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	// ランク交際(熱愛)(大恋愛)の異性の友人を親密友に変更する
	protected void lover2friend() {
		if( ListFriends != null ) {
			for( int i = 0; i < ListFriends.Length; i++ ) {
				// Every entry that ChangeLoverToBestFriend converts costs that former partner a
				// broken heart; engagement and marriage call this on both characters.
				if( ListFriends[i].ChangeLoverToBestFriend() ) {
					changeMarkFriendList();
					HumanData pastLover = ListFriends[i].Data.GetHuman;
					if( pastLover != null ) {
						pastLover.incBrokenHeart();
					}
				}
			}
		}
	}

	// FiancePanelで解消を選択したとき
	public bool CancelFiance() {
		if( ListFriends != null ) {
			for( int i = 0; i < ListFriends.Length; i++ ) {
				// Cancels only the first fiancé entry on this side and returns without setting
				// changeFlag or touching the other character's list.
				if( ListFriends[i].IsFiance ) {
					ListFriends[i].CancelFiance();
					return true;
				}
			}
		}
		return false;
	}

	// FiancePanelで婚約を選択したとき
	// you=null 既に婚約(プレイヤーの場合)->破棄
	// you!=null 新規に婚約(NPCx->PLx)
	public bool RecoverFiance(HumanData you) {
		if( you != null ) {
			// Impression is raised by 1 before any check, so it increases even when the engagement
			// is refused.
			AddImpression(you, 1);
			int eidx = FindFriendIndex( you.ManId );
			// Requires a known entry below Fiance, both characters able to get engaged and a
			// passing marriage blood check; only this side's entry becomes Fiance.
			if( eidx >= 0 && ListFriends[eidx].Rank < FriendRank.Fiance && IsCanEngagement && you.IsCanEngagement && BloodData.IsCanMarriage( true, this, you ) ) {
				ListFriends[eidx].SetFiance();
				changeFlag = true;
				changeMarkFriendList();
				lover2friend();
				you.lover2friend();

				setDisableSimleSavePC();
				you.setDisableSimleSavePC();
				return true;
			}
		} else {
			// With no partner given, the current fiancé is found through GetFiance and only this
			// side's entry is cancelled.
			HumanData fiance = GetFiance;
			if(fiance != null) {
				int eidx = FindFriendIndex(fiance.ManId);
				if(eidx >= 0) {
					changeFlag = true;
					ListFriends[eidx].CancelFiance();
					changeMarkFriendList();
					setDisableSimleSavePC();
					return true;
				}
			}
		}
		return false;
	}

	// ２人プレイ用
	public override bool SetFiance( HumanData man ) {
		// Both characters must be single with non-empty friend lists, and neither slot 0 may
		// already be at Fiance.
		if( IsSingle && man.IsSingle ) {
			if( ListFriends != null && ListFriends.Length > 0 && man.ListFriends != null && man.ListFriends.Length > 0 ) {
				if( ListFriends[0].Rank < FriendRank.Fiance && man.ListFriends[0].Rank < FriendRank.Fiance ) {
					int apos = FindFriendIndex( man.ManId );
					int bpos = man.FindFriendIndex( ManId );
					if( apos >= 0 && bpos >= 0 ) {
						FriendRank apr = ListFriends[apos].Rank;
						FriendRank bpr = man.ListFriends[bpos].Rank;
						// Each side must already rate the other at FreshLover or above; unlike
						// SetLover, both entries are updated here.
						if( apr >= FriendRank.FreshLover && bpr >= FriendRank.FreshLover ) {
							if( IsCanEngagement && man.IsCanEngagement && BloodData.IsCanMarriage( true, this, man ) ) {
								ListFriends[apos].SetFiance();
								man.ListFriends[bpos].SetFiance();

								changeFlag = true;
								changeMarkFriendList();
								// Other lover entries on both sides are converted after the fiancé
								// entries are set.
								lover2friend();
								man.lover2friend();

								setDisableSimleSavePC();
								man.setDisableSimleSavePC();

								if( IsPlayer || man.IsPlayer ) {
									WorldData.Achievement.SetComplete( AchievementData.Kind.FirstFiance );
								}

								return true;
							} else { // 相手に婚約者がいる
							}
						} else { // 愛人までの親密度以下は交際できない
						}
					} else { // 知らない相手まで交際できない
					}
				} else { // 配偶者がいる相手とは交際できない
				}
			} else { // 人間の架空の相手とは交際できない
			}
		} else { // 誰かと結婚している相手とは交際できない
		}
		return false;
	}

	public override bool SetHusband( HumanData man, bool isCanCheck) {
		// Both slot-0 entries must be Fiance and point at each other; any other arrangement
		// returns false without changes.
		if( IsSingle && man.IsSingle && ListFriends != null && man.ListFriends != null &&
			ListFriends[0].Rank == FriendRank.Fiance && man.ListFriends[0].Rank == FriendRank.Fiance &&
			ListFriends[0].Who == man.ManId && man.ListFriends[0].Who == ManId ) {
			// Passing isCanCheck as false skips the blood check, so the caller decides whether
			// kinship rules apply.
			if(isCanCheck && !BloodData.IsCanMarriage(true, this, man)) {
				return false;
			}

			ListFriends[0].SetHusband();
			man.ListFriends[0].SetHusband();
			changeMarkFriendList();
			changeFlag = true;
			lover2friend();
			man.lover2friend();
			AddHappy(HappyData.Type.Marry);
			man.AddHappy(HappyData.Type.Marry);
			if(WorldData.TelopMessages != null) {
				// Slot 0 of each list is the other spouse, so the report receives the two spouses
				// themselves.
				WorldData.TelopMessages.MarriageReport(ListFriends[0].Data.GetHuman, man.ListFriends[0].Data.GetHuman);
			}

			setDisableSimleSavePC();
			man.setDisableSimleSavePC();

			// Each spouse's pregnancy report flag for the other is reset once the marriage is
			// recorded.
			cleanReportPregnancy(man);
			man.cleanReportPregnancy(this);
			return true;
		}
		return false;
	}
	// 愛人に昇格
	// newRankには友情は含めない.愛人,熱愛,大恋愛のいずれかを入れる
	public bool StepupLove( HumanData man, FriendRank newRank ) {
		if( IsSingle && man.IsSingle ) {
			if( ListFriends != null && man.ListFriends != null ) {
				if( ListFriends[0].Rank < FriendRank.Fiance && man.ListFriends[0].Rank < FriendRank.Fiance ) {
					int apos = FindFriendIndex( man.ManId );
					if( apos >= 0 ) {
						FriendRank apr = ListFriends[apos].Rank;
						// Only a one-step rise is allowed: the current rank's integer must be
						// exactly newRank minus 1, so a request that skips a rank returns false.
						// Only this side's entry changes.
						if( (int) apr == (int)newRank - 1 ) {
							ListFriends[apos].StepupLove( newRank );
							changeFlag = true;
							changeMarkFriendList();
							return true;
						}
					} else { // 知らない相手まで交際できない
					}
				} else { // 配偶者がいる相手とは交際できない
				}
			} else { // 人間の架空の相手とは交際できない
			}
		} else { // 誰かと結婚している相手とは交際できない
		}
		return false;
	}

	public bool TestLowImpression(HumanData you) {
		int idx = FindFriendIndex(you.ManId);
		if(idx >= 0) {
			int lower;
			int charmPoint;

			// PCの場合
			if( IsPlayer ) {
				// The player's threshold is a flat 100 with no charm term.
				lower = 100;
				charmPoint = 0;
			}
			else {
				// For an NPC, charm raises the threshold: with a charm of 30, any impression below
				// 180 counts as low.
				lower = 150;
				charmPoint = CalcCharmYou( you );
			}

			
			if( ListFriends[idx].Impression < lower + charmPoint ) {
				return true;
			}
		}
		// A character who is not in the friend list never counts as low.
		return false;
	}

	public bool TestLoveNextStep(HumanData lover, bool up=true ) {
		int eidx = FindFriendIndex( lover.ManId );
		if( eidx >= 0 ) {
			int pv = 0;
			// Each rank maps to an impression threshold. Negative thresholds test for a fall and
			// positive ones for a rise. Ranks not listed leave pv at 0, so the result is false.
			switch( ListFriends[eidx].Rank ) {
				case FriendRank.Acquaintance:
					// Acquaintance is the only rank where up picks the direction; DontLike and
					// Disagreeable always test a fall, and the other listed ranks always test a
					// rise.
					if( up ) {
						pv = IsPlayer ? 200 : 300;
					} else {
						pv = IsPlayer ? -200 : -100;
					}
					break;
				case FriendRank.DontLike:
					pv = IsPlayer ? -200 : -100;
					break;
				case FriendRank.Friends:
					pv = IsPlayer ? 200 : 300;
					break;
				case FriendRank.Disagreeable:
					pv = IsPlayer ? -300 : -100;
					break;
				case FriendRank.GoodFriend:
					pv = IsPlayer ? 500 : 600;
					break;
				case FriendRank.FreshLover:
					pv = IsPlayer ? 200 : 300;
					break;
				case FriendRank.HandLover:
					pv = IsPlayer ? 400 : 500;
					break;
				case FriendRank.KissLover:
					pv = IsPlayer ? 300 : 400;
					break;
				case FriendRank.OldLover:
					pv = IsPlayer ? 600 : 700;
					break;
			}
			if( pv != 0 ) {
				int value = ListFriends[eidx].Impression;
				// Here charm is added to the impression: an NPC at GoodFriend with impression 550
				// and charm 60 reaches 610, which meets 600, so the result is true.
				int vpoint = (IsPlayer ? 0 : CalcCharmYou( lover ));
				if( pv < 0 ) {
					if( value + vpoint <= pv ) {
						return true;
					}
				}
				else {
					if( value + vpoint >= pv ) {
						return true;
					}
				}
			}
		}
		return false;
	}

	public int CalcCharmYou(HumanData you) {
		int Charm = 0;

		// 相手の性格と自分の性格が共通の場合は、お互いに魅力ポイントが増加してしまう
		Charm += personality.CalcCharm(you.personality);

		// 総合能力値3Sが高い
		Charm += (you.TotalValue3S/20);

		// 年齢が近い
		Charm += (int)((30d - Mathf.Abs((you.Age-Age))) * 4d/3d );

		// 働いている
		if( you.IsAdult ) {
			int avg;
			// With no job record or no counted years the average is 0, which avoids division by
			// zero.
			if (you.jobPoint == null || you.jobPoint.Year<=0) {
				avg = 0;
			} else {
				avg = you.JobPoint.Total / you.JobPoint.Year;
			}
			// Average yearly earnings 0 give 13-8 = 5 and 10000 give 9, scaled by this character's
			// own DiligenceValue; the cast truncates toward zero.
			Charm += (int)((13d - 80000d / (avg + 10000d)) * personality.DiligenceValue);
		}

		// 裕福
		Charm += (int)((13d - 40000d / (you.Money + 5000d)) * (3 - you.personality.GentleValue));

		// エナ系
		if( you.IsEnaChild ) {
			Charm += 20;
		}

		// 英雄系
		if( you.IsDragonSlayer ) {
			Charm+=personality.PositiveValue*3;
		}

		// 才能(能力)
		if( you.IsEnableTalent ) {
			Charm += 10;

			// 才能(魅力)
			if( you.IsCharisma ) {
				Charm += 10;
			}
		}

		//学校
		int levC = 3-personality.GentleValue;
		if( AreaNameExt.IsEqual( you.HomeArea, AreaName.area_residence1 ) ) {
			Charm += (10 * levC);
		}
		else if( AreaNameExt.IsEqual( you.HomeArea, AreaName.area_residence2 ) ) {
			Charm += (6 * levC);
		}
		else if( AreaNameExt.IsEqual( you.HomeArea, AreaName.area_residence3 ) ) {
			Charm += (8 * levC);
		}
		else if( AreaNameExt.IsEqual( you.HomeArea, AreaName.area_residence4 ) ) {
			Charm += (5 * levC);
		}

		// 游翠楼100P達成ボーナス
		if( you.IsPlayer ) {
			// Only the player gets the stored charm boost from the save data.
			Charm += WorldData.SaveData.LeftBoostCharmPC;
		}

		// エンチャント装備中
		if( you.IsEquipEnchant ) {
			Charm += (int)you.GetEnchantEffectValue( ItemType.BoostCharm );
		}

		// Only Bad and Hell smells reduce charm; any other smell adds nothing.
		switch( you.MySmell ) {
			case Smell.Bad:		Charm-=20;	break;
			case Smell.Hell:	Charm-=50;	break;
		}

		return Charm;
	}
	#endregion
	#region Clean Recycle
	public override void Clean() {
		// changeFlag is set before base.Clean runs, then the profile reference is dropped.
		changeFlag = true;
		base.Clean();
		profData = null;
	}

	public void DecLifeYear(int age) {
		// Subtracts age in years from the remaining life days, but never lets Life drop below
		// GameDate.LimitDay.
		int newLife = Life - GameDate.YearToDay(age);
		if( newLife >= GameDate.LimitDay ) {
			Life = newLife;
		}
		else {
			Life = GameDate.LimitDay;
		}
	}

	/// <summary>
	/// Reuses this object as a fresh traveler; every per-character record is replaced so nothing
	/// from the previous character survives.
	/// </summary>
	public void RecycleTraveler(ProfileData.SexCode sex,int age,AreaName home) {
		changeFlag = true;

		GameDate today = WorldData.SaveData.Today;
		if(today != null) {
			// A new GameDate is built from today's value instead of keeping the shared Today
			// reference.
			lastActionDate = new GameDate(today.Value);
		}
		else {
			lastActionDate = null;
		}
		OldArea = AreaName.unknown;
		// The character starts in the new-port area, and that area's traffic count is updated.
		nowPoint = new GamePoint(WorldData.NewPortArea);
		WorldData.AppendAreaTraffic(nowPoint.Area);
		Tribe = AnimalData.TribeCode.Human;
		ResetAction();
		ResetGaveFlag();
		initHumanFlags();
		IsHide = false;
		// Life is reset to the initial amount and then reduced by the chosen age.
		Life = GameDate.InitialLifeDay;
		DecLifeYear(age);

		// The birth date is today minus the age in days minus a random offset up to LimitDay, so
		// characters of the same age get different birthdays.
		int n = GameDate.YearToDay(age) + UnityUtility.RangeRandom(0, GameDate.LimitDay);
		GameDate re = new GameDate(today.AddDay(-n));
		profData.TravelerRecycle(re, age, sex, home, null, null);

		RemoveWeaponAll();
		RemoveSkillAll();
		profData.IsAdmission = true;
		profData.IsGraduation = true;
		money = 0;
		jobTitle = new JobTitle(JobTitle.Index.People);
		Company = Group.People;
		jobPoint = new EarnedPoints();
		explorePoint = new EarnedPoints();
		schoolPoint = new EarnedPoints();
		matchPointLocal = new WinLossRecord();
		matchPointTotal = new WinLossRecord();
		talentsData = new NativeAbility(false);
		personality = PersonalityData.CreateRandom();
		tomorrowDate = null;
		todayDate = null;
		questData = new QuestData();
        costumeData = new CostumeData(0);
		accessoryData = new AccessoryData();
		countLover = 0;
		ResetSmell();
		// ChangeToTraveler with initialize randomizes parameters, assigns the job and clears the
		// friend lists; Marker is reset after it.
		ChangeToTraveler(true, null);
		Marker = 0;
	}

	/// <summary>
	/// Follows the traveler recycling steps, but passes name1st and face to the profile, skips
	/// ResetGaveFlag, and does not call ChangeToTraveler, so parameters and friend lists are kept
	/// and the job stays People.
	/// </summary>
	public void RecycleEnemyPvP(ProfileData.SexCode sex, int age, AreaName home, string name1st, AppearanceData face) {
		changeFlag = true;

		GameDate today = WorldData.SaveData.Today;
		if( today != null ) {
			lastActionDate = new GameDate( today.Value );
		}
		else {
			lastActionDate = null;
		}
		OldArea = AreaName.unknown;
		nowPoint = new GamePoint( WorldData.NewPortArea );
		WorldData.AppendAreaTraffic( nowPoint.Area );
		Tribe = AnimalData.TribeCode.Human;
		ResetAction();
		initHumanFlags();
		IsHide = false;
		Life = GameDate.InitialLifeDay;
		DecLifeYear( age );

		int n = GameDate.YearToDay( age ) + UnityUtility.RangeRandom(0, GameDate.LimitDay);
		GameDate re = new GameDate( today.AddDay( -n ) );
		profData.TravelerRecycle( re, age, sex, home, name1st, face );

		RemoveWeaponAll();
		RemoveSkillAll();
		profData.IsAdmission = true;
		profData.IsGraduation = true;
		money = 0;
		jobTitle = new JobTitle( JobTitle.Index.People );
		Company = Group.People;
		jobPoint = new EarnedPoints();
		explorePoint = new EarnedPoints();
		schoolPoint = new EarnedPoints();
		matchPointLocal = new WinLossRecord();
		matchPointTotal = new WinLossRecord();
		talentsData = new NativeAbility( false );
		personality = PersonalityData.CreateRandom();
		tomorrowDate = null;
		todayDate = null;
		questData = new QuestData();
		costumeData = new CostumeData( 0 );
		accessoryData = new AccessoryData();
		countLover = 0;
		ResetSmell();
		Marker = 0;
	}

	#endregion

	#region ChangingPhase
	public void Marriage( uint newFamilyId ) {
		changeFlag = true;
		// When this character is not a member of its own family (Find gives Limit), has a parents'
		// home and the family is empty, the profile is moved back and the old family found by the
		// returned id is queued for deletion.
		if( Familys.Find(ManId) == FamilyData.FamilyIndex.Limit && ParentsHomeId != 0 && Familys.IsEmpty ) {
			uint leafId = Profile.SetBackPerson();
			if( leafId != 0 ) {
				FamilyData ancient = WorldData.FindFamily( leafId );
				if( ancient != null ) {
					WorldData.ListDelFamilys.Add( ancient );
				}
			}
		}
		Profile.SetMarriage( newFamilyId );
		setDisableSimleSavePC();
	}

	bool testOutRoyal() {
		// 所有者id取得
		HumanData Hus = GetHusband;
		switch( AreaData.GetAreaType( HomeArea ) ) {
			case AreaData.AreaType.King:
				// In a King area, staying requires being king or married to the king; otherwise
				// the character counts as out and testOutRoyal returns true.
				if( !(IsKing || (Hus != null && Hus.IsKing)) ) {
					return true;
				}
				break;
			case AreaData.AreaType.Knight:
				// Knight areas check the Knights leader and Magic areas the Gunners leader; other
				// area types never count as out.
				if( !checkPairOut( Hus, WorldData.Companys.Knights.Leader ) ) {
					return true;
				}
				break;
			case AreaData.AreaType.Magic:
				if( !checkPairOut( Hus, WorldData.Companys.Gunners.Leader ) ) {
					return true;
				}
				break;
			default:
				break;
		}
		return false;
	}
	bool checkPairOut( HumanData hus, HumanData top ) {
		if( top != null ) {
			// True when the leader is this character or the given husband; a null leader gives
			// false.
			if( top.ManId == ManId || (hus != null && top.ManId == hus.ManId) ) {
				return true;
			}
		}
		return false;
	}

	// 引越し権所持判定
	public bool TestHouseMovingPrivilege() {
		int hp;
		// The home must be priced at zero or more, and a zero price is accepted only when
		// testOutRoyal says the character no longer holds the royal post tied to the area.
		if (IsAdult && !IsTraveler && 0 <= (hp = AreaData.HomePrice(HomeArea, this)) && (0<hp || testOutRoyal())) { 
			// 家督継承権がある	 。放浪者でない,領主（傘下）でない
			if( Familys.Leader == ManId || IsPlayer ) {
				// プレイヤーも引越し可とする
				return true;
			}
			else if( Company == Group.Striker ) {
				// A Striker who is not family leader may move only when related to their strikers
				// leader by one of the collateral relations below; parents and children are not
				// listed and give false.
				HumanData lread = WorldData.Companys.Strikers.ScanMyLeader( this );
				if( lread != null ) {
					switch( BloodData.GetRelation( lread.Profile, Profile ) ) {
						case BloodData.Relation.OldestSister:
						case BloodData.Relation.OldestBrother:
						case BloodData.Relation.LittleSister:
						case BloodData.Relation.LittleBrother:
						case BloodData.Relation.ElderAunt:
						case BloodData.Relation.ElderUncle:
						case BloodData.Relation.LittleAunt:
						case BloodData.Relation.LittleUncle:
						case BloodData.Relation.Niece:
						case BloodData.Relation.Nephew:
						case BloodData.Relation.FemaleCousin:
						case BloodData.Relation.MaleCousin:
						case BloodData.Relation.GrandNiece:
						case BloodData.Relation.GreatAunt:
						case BloodData.Relation.GreatUncle:
							return true;
						default:
							break;
					}
				}
			}
		}
		
		return false;
	}
	bool isBrother(HumanData you) {
		if(you != null) {
			List<uint> parents = you.Profile.Parents;
			if( parents != null && parents.Count > 0 ) {
				List<uint> myparents = Profile.Parents;
				if( myparents != null && myparents.Count > 0 ) {
					foreach( uint p in parents ) {
						// Any shared nonzero parent id counts, so half-siblings also count as
						// brothers; a parent id of 0 is ignored.
						if( (p != 0) && myparents.FindIndex( u => u == p ) >= 0 ) {
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	// プレイヤーが移動用の家に引越し or 朝起きたら移動用の家にいる
	public void ChangeNewHouse( AreaName newHome, bool independence, bool pay = false ) {
		// Paid moves and moves into area_kinghome skip all the family checks below and go straight
		// to the panel logic.
		if(!pay && !AreaNameExt.IsEqual(newHome, AreaName.area_kinghome)) {
			// 王居の居住権持ちならば王家全員移動
			if(AreaNameExt.IsEqual(HomeArea, AreaName.area_kinghome)) {
				KingData king = WorldData.SaveData.KingData;
				if(king != null) {
					HumanData khum = king.Data;
					if(khum != null && khum.FamilyId == FamilyId) {
						FamilyData.FamilyIndex finx = Familys.Find(ManId);
						// Members of the king's own family with an index below Successor stay put.
						if(finx < FamilyData.FamilyIndex.Successor) {
							// King-family members whose family index is below Successor do not
							// move.
							return;
						}
					}
				}
			}
			// 住宅・マンションを離れるときは配偶者、親、子供に適用
			if(AreaData.GetHomeKeyword(HomeArea) == AreaData.HomeCategory.Residence) {
				HumanData fbaby = GetHusband;
				// When the player or the player's spouse leaves a residence, the move is queued
				// through PushJobHousePC and nothing else happens now.
				if(IsPlayer || (fbaby != null && fbaby.IsPlayer)) {
					// プレイヤーが引越し
					WorldData.PushJobHousePC(newHome);
					return;
				}
				HumanData pc = WorldData.PlayerData;
				if(pc != null && AreaNameExt.IsEqual(pc.HomeArea, HomeArea)) {
					// プレイヤーと同じ住宅
					if(pc.IsParent(this)) {
						// A parent of the player who shares the player's residence stays; the
						// player's parents and siblings, or anyone whose spouse is one, move out
						// as a new family.
						return;
					} else if(IsParent(pc) || isBrother(pc)) {
						independence = true;
					} else if(fbaby != null) {
						if(fbaby.IsParent(pc) || fbaby.isBrother(pc)) {
							independence = true;
						}
					}
				}
			}
		}
		ChangeNewHouseBySelectPanel(newHome, independence, pay);
	}
	// 引越し選択パネルでの処理
	public void ChangeNewHouseBySelectPanel(AreaName newHome, bool independence, bool pay=false ) {
		changeFlag = true;

		// ファミリーを独立させるか
		FamilyData.FamilyIndex finx = Familys.Find( ManId );
		AreaName prevHome = HomeArea;
		// Only members from Successor up to, but not including, Limit can split off into a new
		// family.
		if( independence && finx >= FamilyData.FamilyIndex.Successor && finx < FamilyData.FamilyIndex.Limit ) {
			FamilyData nf = new FamilyData( AnimalId, FamilyName, newHome );
			profData.SetMarriage( nf.FamilyId );
			WorldData.ListFamilys.Add( nf );
			
			// 農家を所有
			WorldData.FarmDatas.HaveOwn( this, true );
		}

		// ファミリーに引越しさせて所有者にする
		Familys.ChangeHome(newHome);
		Familys.ChangeLeader(ManId);
		if (!AreaNameExt.IsEqual(prevHome, newHome)) {
			WorldData.PushFreeHouse(prevHome, null);
		}

		// お金を払う
		if( pay ) {
			// The price is read from HomeArea after the family's home has been changed, and only a
			// positive price is charged.
			int price = AreaData.HomePrice(HomeArea, this);
			if( price > 0 ) {
				AddMoney(-price);
			}
		}
		else {
			// 王家もしくは大貴族に引越し
			List<uint> children = Profile.Children;
			HumanData hm = GetHusband;
			switch( Company ) {
				case Group.Royal:
					if( IsKing ) {
						if( hm != null ) {
							KingData.UpdateKingsHusbandJob( hm );
						}

						if( children != null && children.Count > 0 ) {
							// n counts same-family children in list order, so the first one takes
							// the successor slot even while still a minor; a living child of
							// another family seen first also uses it.
							int n = 0;
							foreach( uint id in children ) {
								if( (hm = WorldData.FindHuman( id )) != null ) {
									if( hm.FamilyId == FamilyId ) {
										if( hm.IsAdult ) {
											hm.CurrentJob = (n == 0) ? JobTitle.Index.KingSuccessor : JobTitle.Index.KingChild;
										}
										n++;
										if( hm.Company == Group.People ) {
											hm.Company = Group.Royal;
										}
									} else if( n==0 && hm.IsLiving ) {
										n++;
									}
								}
							}
						}
					}
					break;
				case Group.Striker:
					if( hm != null ) {
						if( children == null ) {
							children = new List<uint>();
						}
						// For Strikers the husband is included with the children, and every adult
						// in the same family leaves Farmers, Gunners or Knights to take this
						// character's job and company.
						children.Add( hm.ManId );
					}
					if( children != null && children.Count > 0 ) {
						foreach( uint id in children ) {
							if( (hm = WorldData.FindHuman( id )) != null && hm.FamilyId == FamilyId && hm.IsAdult ) {
								switch( hm.Company ) {
									case Group.Farmer:
										WorldData.Companys.Farmers.Kill(hm);
										break;
									case Group.Gunner:
										WorldData.Companys.Gunners.Kill(hm);
										break;
									case Group.Knight:
										WorldData.Companys.Knights.Kill(hm);
										break;
									default:
										break;
								}
								hm.CurrentJob = CurrentJob;
								hm.Company = Company;
							}
						}
					}
					break;
				default:
					break;
			}
		}

		if(WorldData.TelopMessages != null) {
			WorldData.TelopMessages.NewHouseReport(prevHome, newHome, this);
		}
		
		if( IsPlayer ) {
			WorldData.Achievement.SetComplete( AchievementData.Kind.FirstMoving );
			// Moving into a residence also completes the mansion achievement for the player.
			if( AreaData.GetHomeKeyword( newHome ) == AreaData.HomeCategory.Residence ) {
				WorldData.Achievement.SetComplete( AchievementData.Kind.BuyMansion );
			}
		}

		setDisableSimleSavePC();
	}

	void createLocalMatchPoint() {
		if( matchPointLocal == null ) {
			matchPointLocal = new WinLossRecord();
		}
		else {
			// An existing record is cleared and reused instead of being replaced.
			matchPointLocal.Clear();
		}
	}

	void createTotalMatchPoint() {
		if( matchPointTotal == null ) {
			matchPointTotal = new WinLossRecord();
		}
		else {
			matchPointTotal.Clear();
		}
	}

	public void ChangeToAdult() {
		changeFlag = true;
		Profile.IsGraduation = true;
		IsHide = false;
		CurrentJob = JobTitle.Index.People;
		// A costume the new stage cannot wear is replaced with costume 0.
		if( !IsCanEquipCostume( CurrentCostumeItemId ) ) {
			SetCostume( 0 );
		}
		Company = Group.People;
		createJobPoint();
		createLocalMatchPoint();
		createTotalMatchPoint();
		if( IsMale ) {
			Profile.UpdateBeard();
		}

		List<uint> parents = profData.Parents;
		if( parents != null && parents.Count > 0 ) {
			// Only the first parent who can be found decides the job; the break after the switch
			// stops the loop whatever branch ran.
			foreach( uint parentId in parents ) {
				HumanData parent = WorldData.FindHuman( parentId );
				if( parent != null ) {
					switch( parent.Company ) {
						case Group.Striker:
							CurrentJob = JobTitle.Index.Striker;
							Company = Group.Striker;
							SetTitles( Titles.Warrior );
							if( WorldData.Companys.Strikers.IsLeader( this ) ) {
								CurrentJob = JobTitle.Index.StrikerLeader;
							}
							break;
						default:
							if(parent.IsKing) {
								// A child of the king becomes KingSuccessor unless any sibling is
								// elder per Profile.IsElder, which makes it KingChild.
								JobTitle.Index it = JobTitle.Index.KingSuccessor;	// 現王王妃を親に持ち,長男or長女でない場合は指摘な無しは王位継承権Bになる
								List<uint> brothers = Profile.Brothers;
								if(brothers != null) {
									if(brothers.Count >= 1) {
										foreach(uint bid in brothers) {
											HumanData bro = WorldData.FindHuman(bid);
											if(bro != null) {
												if(Profile.IsElder(bro.Profile)) {
													it = JobTitle.Index.KingChild;
													break;
												}
											}
										}
									}
								}
								CurrentJob = it;
                                Company = Group.Royal;
							}
							break;
					}
					break;
				}
			}
		}
		// Only characters who are still People after the parent checks go through the royal
		// recovery.
		if( Company == Group.People ) {
			RecoverRoyal4595();
		}

		// The job is assigned through DistributionByNewJob before the graduation achievement is
		// completed.
		WorldData.Companys.DistributionByNewJob( this, false, false, true );
		WorldData.CleanInchikiList();
		CompleteAchievement( AchievementData.Kind.GrowUp );

		setDisableSimleSavePC();
	}

	public void RecoverRoyal4595() {
		if( Company == Group.People ) {
			// When recoverRoyal fails, a KingSuccessor who is not the king's recorded successor is
			// moved down to KingChildOld.
			if( recoverRoyal() ) {
				Company = Group.Royal;
			}
			else if( CurrentJob == JobTitle.Index.KingSuccessor && WorldData.SaveData.KingData.SuccessorId != ManId ) {
				// 新王子供との関係検出
				CurrentJob = JobTitle.Index.KingChildOld;
			}
		}
	}

	void createScoolpoint() {
		if( schoolPoint == null ) {
			schoolPoint = new EarnedPoints();
		}
		else {
			// An existing school record has only its year reset.
			schoolPoint.ResetYear();
		}
	}

	public void ChangeToStudent() {
		changeFlag = true;
		IsHide = false;
		profData.IsAdmission = true;
		CurrentJob = JobTitle.Index.Student;
		Company = Group.School;
		createScoolpoint();
		WorldData.Companys.DistributionByNewJob( this, false, true, false );

		setDisableSimleSavePC();
	}

	public void ChangeToToddler() {
		changeFlag = true;
		IsHide = false;
		CurrentJob = JobTitle.Index.Toddler;
		Company = Group.Unknown;
		if( !IsCanEquipCostume( CurrentCostumeItemId ) ) {
			SetCostume( 0 );
		}
		// A visible toddler is put to sleep and its model reloaded so the new stage shows at once.
		if( IsView ) {
			SetIdle( AnimalData.IdleCode.Sleeping );
			ViewObject.ReloadModel();
		}
	}

	protected void cleanReportPregnancy( HumanData papa ) {
		if(papa != null) {
			// Resets the flag on the first entry for papa only; a null papa does nothing.
			for(int i = 0; i < ListFriends.Length; i++) {
				if(ListFriends[i].Who == papa.ManId) {
					ListFriends[i].ResetPregnancyReportFlag();
					changeFlag = true;
					return;
				}
			}
		}
	}

	public void ChangeToBaby() {
		changeFlag = true;
		IsHide = false;
		CurrentJob = JobTitle.Index.Baby;
		Company = Group.Unknown;
		ProfileData mama = Profile.Mother;
		// A living mother found in the world places the baby at her bed area and has her pregnancy
		// flag cleared.
		if(mama != null) {
			if(mama.IsLiving) {
				HumanData m = WorldData.FindHuman(mama.ProfileId);
				if(m != null) {
					NowArea = m.BedArea;
					m.CleanPregnancyFlag();
				}
			}
			// A birth is logged when either parent is the player, even if the mother has died.
			if(Profile.Mother.IsPlayer || (Profile.Father != null && Profile.Father.IsPlayer)) {
				WorldData.SaveData.PlayersLog.AddBorn();
			}
		}

		// The baby joins the current area list only outside initial world building and only when
		// active.
		if(!WorldData.IsMakingInitialData && IsActive) {
			WorldData.AppendCurrentAreaAnimals(this);
		}
	}

	public void ChangeFromPassword(MigrantData.MigrantCharacter guest) {
		int agi = guest.GetParam(ParamCode.Agility);
		int str = guest.GetParam(ParamCode.Strength);
		int sp = guest.GetParam(ParamCode.Spirit);
		// Each of the three copied parameters keeps the guest's value with a random growth value
		// between 140 and 150.
		param[(int)ParamCode.Agility] = new Param(agi, UnityUtility.RangeRandom(140, 150));
		param[(int)ParamCode.Strength] = new Param(str, UnityUtility.RangeRandom(140, 150));
		param[(int)ParamCode.Spirit] = new Param(sp, UnityUtility.RangeRandom(140, 150));
		WorldData.Companys.DistributionByNewJob( this, false );

		setDisableSimleSavePC();

		// The friend lists are dropped after the job assignment, so the imported character starts
		// with no relationships.
		listFriends = null;
		friendInfos = null;
		costumeData = guest.GetCostumeData();
		endLicenceCostume = new GameDate();
		accessoryData = guest.GetAccessoryData();
		RemoveWeaponAll();
		AddWeapon( guest.GetWeapon() );
		// Each guest skill in slots Skill_1 to SpSkill replaces any copy already held, which keeps
		// the same skill from being listed twice.
		for( SkillSlot slot = SkillSlot.Skill_1; slot <= SkillSlot.SpSkill; slot++ ) {
			SkillData skill = guest.GetSkill( slot );
			if( skill.IsExist && skill.SkillId != 0 ) {
				RemoveSkill( skill.SkillId );
				AddSkill( skill, false );
			}
		}
		AutoEquipSkills();
	}

	public void ChangeToTraveler(bool initialize,EnchantData argEnchant) {
		changeFlag = true;
		CurrentJob = JobTitle.Index.Traveler;
		Company = Group.Traveler;
		if(initialize) {
			// Each parameter gets a random base of 90 to 110 and a random growth of 140 to 150,
			// with the other values set to zero.
			for(int i = 0; i < param.Length; i++) {
				int basic = UnityUtility.RangeRandom(90, 110);
				int growing = UnityUtility.RangeRandom(140, 150);
				int slv = 0;
				int sexp = 0;
				int argLostAva = 0;
				param[i] = new Param(basic, growing, slv, sexp, argLostAva);
			}

			WorldData.Companys.DistributionByNewJob(this);
			setDisableSimleSavePC();

			listFriends = null;
			friendInfos = null;
		}
		// A given enchantment is copied through the EnchantData constructor; null removes any
		// enchantment.
		enchantData = (argEnchant != null) ? new EnchantData(argEnchant) : null;
		if(IsView) {
			ViewObject.ReloadModel();
		}
	}
	#endregion
}
