/*
 * Covers a human's fusion rank, job title, accessories, costume with its licence expiry, title bit
 * flags, a fishing hit roll and the bag inventory. Costume changes go through SetCostume, which is
 * blocked while getCostumeLicence reports an active licence; that check reads endLicenceCostume
 * and may rewrite it through recoverCostumeLicence. Bag lookups read tmpBagItems and
 * tmpBagItemArray, which are built lazily from bagItems, and for the player also from User.Item
 * and the arena counters, so RefreshBagCache must run after any of those sources change. Most
 * mutators set changeFlag, and SwapBagPC moves inventory, money, quests and gear between the old
 * and new player in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class HumanData : AnimalData
{
	#region 所属情報

	/// <summary>
	/// Picks the rank-B job list for the current Company; Temple contributes two jobs, and any
	/// company not listed returns false without calling testRankGroup.
	/// </summary>
	private bool isRankerB
	{
		get
		{
			var jobIndexs = new List<JobTitle.Index>();
			switch (Company) {
			case Group.Knight:
				jobIndexs.Add(JobTitle.Index.KnightHeavy);
				break;
			case Group.Striker:
				jobIndexs.Add(JobTitle.Index.StrikerLeader);
				break;
			case Group.Gunner:
				jobIndexs.Add(JobTitle.Index.GunnerLeader);
				break;
			case Group.Farmer:
				jobIndexs.Add(JobTitle.Index.FarmerSubLeader);
				break;
			case Group.Temple:
				jobIndexs.Add(JobTitle.Index.Priest);
				jobIndexs.Add(JobTitle.Index.Miko);
				break;
			default:
				return false;
			}

			return testRankGroup(jobIndexs);
		}
	}

	/// <summary>
	/// Builds the rank-C job list for Knight, Gunner and Farmer. If testRankGroup rejects it,
	/// holding the Warrior title still qualifies.
	/// </summary>
	private bool isRankerC
	{
		get
		{
			var jobIndexs = default(List<JobTitle.Index>);
			switch (Company) {
			case Group.Knight:
				jobIndexs = new List<JobTitle.Index>() { JobTitle.Index.KnightLight };
				break;
			case Group.Gunner:
				jobIndexs = new List<JobTitle.Index>() { JobTitle.Index.Gunner };
				break;
			case Group.Farmer:
				jobIndexs = new List<JobTitle.Index>() { JobTitle.Index.FarmerCaretakers };
				break;
			default:
				jobIndexs = null;
				break;
			}

			if (testRankGroup(jobIndexs)) {
				return true;
			}

			if (TestTitles(Titles.Warrior)) {
				return true;
			}

			return false;
		}
	}

	/// <summary>
	/// Any adult passes, so inside RankGroup this is the fallback for every adult who fails A, B
	/// and C.
	/// </summary>
	private bool isRankerD
	{
		get { return IsAdult; }
	}

	/// <summary>
	/// Tests A, B, C and D in that order and returns the first that holds, so an adult who passes
	/// both isRankerB and isRankerC gets B. Non-adults always get None without any other test being
	/// run.
	/// </summary>
	public FusionRank RankGroup
	{
		get
		{
			if (IsAdult) {
				if (isRankerA) {
					return FusionRank.A;
				}
				if (isRankerB) {
					return FusionRank.B;
				}
				if (isRankerC) {
					return FusionRank.C;
				}
				if (isRankerD) {
					return FusionRank.D;
				}
			}
			return FusionRank.None;
		}
	}

	#endregion

	#region 役職

	public JobTitle JobTitle
	{
		get { return jobTitle; }
	}

	public string JobTitleLabel
	{
		get { return jobTitle.GetIndexLabel(Sex); }
	}

	public string JobTitleOldLabel
	{
		get { return jobTitle.GetOldIndexLabel(Sex); }
	}

	public bool IsHandTitle( JobTitle.Index title )
	{
		return jobTitle.IsTitle( title );
	}

	/// <summary>
	/// The setter ignores every assignment once the current job is King, and changeFlag stays
	/// untouched in that case. Setting King or KingHusband completes the Royal achievement, except
	/// while WorldData.IsMakingInitialData is true.
	/// </summary>
	public JobTitle.Index CurrentJob
	{
		get { return jobTitle.Value; }
		set
		{
			if( jobTitle.Value != JobTitle.Index.King ) {
				changeFlag = true;
				jobTitle.Value = value;
				if( !WorldData.IsMakingInitialData ) {
					switch( jobTitle.Value ) {
					case JobTitle.Index.King:
					case JobTitle.Index.KingHusband:
						CompleteAchievement( AchievementData.Kind.Royal );
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// Only ORs the Bishop bit into the title flags; the job title is not changed.
	/// </summary>
	public void SetupDummyPriest()
	{
		SetTitles( Titles.Bishop );
	}

	#endregion

	#region アクセサリー

	public override AccessoryData Accessory
	{
		get { return accessoryData; }
	}

	/// <summary>
	/// The human equips from its own bag.
	/// </summary>
	public bool SetAccessory( AccessoryType aType, uint what, bool isUpdateModel = true )
	{
		return SetAccessory( this, aType, what, isUpdateModel );
	}

	/// <summary>
	/// SetEquip's return value is treated as the item taken off, where 0 means the slot was empty.
	/// The new item is taken from user's bag. A removed item goes back to user only when user is
	/// the player: always if this human is the player, otherwise only if the matching IsGave flag
	/// is set. Returns true only when the slot afterwards holds what, so what = 0 succeeds when the
	/// slot ends up empty.
	/// </summary>
	public bool SetAccessory( HumanData user, AccessoryType aType, uint what, bool isUpdateModel = true )
	{
		uint cancel = accessoryData.SetEquip( aType, what );

		// A value of 0 means removal, so nothing is taken from the bag.
		if( (what) > 0 ) {
			user.AddItem( what, -1, false );
		}
		if( cancel > 0 ) {
			if( user.IsPlayer ) {
				// 現在プレイヤーが装着しているアクセサリーをはずし、フラグのチェック無し。
				bool returning = (IsPlayer) ? true : false;
				if( !IsPlayer ) {
					// 外した先がプレイヤーの場合だけ所持フラグを格納する。
					switch( aType ) {
					// Slot types not listed here leave returning false, so their removed item is
					// not given back.
					case AccessoryType.Glass:		returning = IsGaveGlass;	break;
					case AccessoryType.Head:		returning = IsGaveHead;		break;
					case AccessoryType.Hip:			returning = IsGaveHip;		break;
					case AccessoryType.Shoulder:	returning = IsGaveShoulder;	break;
					}
				}
				if( returning )
					user.AddItem( cancel, 1, false );	// 現在プレイヤーが装着していたアクセサリーを離した。
			}
			// The gave flag is cleared on every removal, whoever the user is, so it cannot carry
			// over to the next accessory in that slot.
			switch( aType ) {
			case AccessoryType.Glass:		IsGaveGlass = false;			break;
			case AccessoryType.Shoulder:	IsGaveShoulder = false;			break;
			case AccessoryType.Head:		IsGaveHead = false;				break;
			case AccessoryType.Hip:			IsGaveHip = false;				break;
			}
		}
		if( isUpdateModel && IsView ) {
			HumanObject.ReloadAccessoryModel();
		}
		if( GetCurrentAccessory( aType ) == what ) {
			changeFlag = true;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resolves the slot from the item record: the item must be an accessory, its EffectValue is
	/// used as the accessory record id, and the type must not be Unknown. Any failed lookup returns
	/// false without changing anything.
	/// </summary>
	public bool SetAccessory( uint what, bool isUpdateModel = true )
	{
		var item = Master.GetItemRecord( what );
		if( item != null && item.IsAccessory ) {
			var accessory = Master.GetAccessoryRecord( (uint)item.EffectValue );
			if( accessory != null && accessory.Type != AccessoryType.Unknown ) {
				return SetAccessory( accessory.Type, what, isUpdateModel );
			}
		}
		return false;
	}

	/// <summary>
	/// Equipping 0 empties the slot; the removed item is returned under SetAccessory's rules.
	/// </summary>
	public override void RemoveAccessory( AccessoryType aType )
	{
		SetAccessory( aType, 0 );
	}

	/// <summary>
	/// Each removal uses the default isUpdateModel, so a visible human may reload its accessory
	/// model once per slot.
	/// </summary>
	public void RemoveAccessoryAll()
	{
		foreach( var aType in AccessoryTypeExt.Types ) {
			RemoveAccessory( aType );
		}
	}

	public string AccessoryModelName( AccessoryType aType )
	{
		return accessoryData.ModelName(aType);
	}

	public override bool IsShowAccessory( AccessoryType aType )
	{
		return costumeData.IsShowAccessory(this, aType);
	}

	public bool IsCanEquipAccessory( uint itemId, bool checkHave = true )
	{
		return IsUseItem( itemId, checkHave );
	}

	#endregion

	#region 衣装

	public CostumeData CostumeData
	{
		get { return costumeData; }
	}

	#region 可変化(4474)

	/// <summary>
	/// When a costume is worn but endLicenceCostume was never set, assigns a default GameDate,
	/// which recoverCostumeLicence and TestOutLicence compare against as the no-limit value.
	/// </summary>
	public void RescueCostumeLimit4474()
	{
		if( endLicenceCostume == null && costumeData != null && costumeData.Current != 0 ) {
			// 期限無し
			endLicenceCostume = new GameDate();
		}
	}

	/// <summary>
	/// Callers reach this only after checking that endLicenceCostume is non-null. It acts only when
	/// the expiry still equals the default no-limit date and the worn costume id appears in
	/// ItemLabel.ListCostumeLicences. It then sets the expiry to today, so the `&gt;= Today` test
	/// in isActiveCostumeLicence passes until the day changes.
	/// </summary>
	private bool recoverCostumeLicence()
	{
		// 衣装に対する、商品券を所持しているか検査し、 表示可能状態に設定し直す。
		if( costumeData != null ) {
			uint costumeId;
			if( (costumeId = costumeData.Current) != 0 ) {
				var noLimit = new GameDate();
				if( endLicenceCostume.Value == noLimit.Value ) {
					foreach( uint license in ItemLabel.ListCostumeLicences ) {
						if( license == costumeId ) {
							// 条件を満たしている。
							endLicenceCostume = new GameDate(WorldData.SaveData.Today.Value);
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Strips the worn costume only when its expiry is before today, recovery fails, the expiry is
	/// not the no-limit date, and the costume has a licence group. SetCostume(0) then succeeds
	/// because the failed recovery makes IsRemoveCostume true. Because the costume carries a
	/// licence, it is not returned to the bag. Returns true only when the costume was actually
	/// removed.
	/// </summary>
	public bool TestOutLicence()
	{
		// 強制的に、時間切れ検査
		if( costumeData != null ) {
			uint costumeId;
			if( (costumeId = costumeData.Current) != 0 && endLicenceCostume != null ) {
				if( endLicenceCostume.Value < WorldData.SaveData.Today.Value ) {
					if( recoverCostumeLicence() ) {
						// 再生可能になっているのである。
						return false;
					}
					var noLimit = new GameDate();
					if( endLicenceCostume.Value != noLimit.Value ) {
						// 時間切れ
						var costume = MasterCostume.CvtItem2Costume(costumeData.Current, IsMale);
						if( costume != null && costume.Licence != Group.Unknown ) {
							if( SetCostume(0) ) {
								if( IsView ) {
									// モデルデータを書き換える。
									ViewObject.ReloadModel();
								}
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Active means worn, with an expiry of today or later. Otherwise recovery is attempted, which
	/// can rewrite endLicenceCostume as a side effect.
	/// </summary>
	private bool isActiveCostumeLicence
	{
		get {
			if( costumeData != null && costumeData.Current != 0 && endLicenceCostume != null ) {
				if( endLicenceCostume.Value >= WorldData.SaveData.Today.Value ) {
					return true;
				} else {
					return recoverCostumeLicence();
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Returns the worn costume's licence group only when the licence is active and profData allows
	/// the costume; in every other case it clears cacheCostume and returns Unknown. The
	/// MasterCostume lookup is cached in cacheCostume, which SetCostume refreshes when it puts on a
	/// new costume.
	/// </summary>
	private Group getCostumeLicence
	{
		get
		{
			if( isActiveCostumeLicence ) {
				// 期限切れじゃない場合、証明書のパーミッションを返す。
				if( cacheCostume == null ) {
					cacheCostume = MasterCostume.CvtItem2Costume(costumeData.Current, IsMale);
				}
				if( cacheCostume != null && IsCanEquipCostume(cacheCostume) ) {
					return cacheCostume.Licence;
				}
			}
			cacheCostume = null;
			return Group.Unknown;
		}
	}

	public bool IsCostumeLicence()
	{
		if( getCostumeLicence != Group.Unknown ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Passing Group.Unknown returns true when no licence is active, because that is what
	/// getCostumeLicence returns then.
	/// </summary>
	public bool IsCostumeLicence( Group team )
	{
		if( getCostumeLicence == team ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each of these overloads reads getCostumeLicence once and matches it against any of the given
	/// groups.
	/// </summary>
	public bool IsCostumeLicence( Group team1, Group team2 )
	{
		var team = getCostumeLicence;
		if( team == team1 || team == team2 ) {
			return true;
		}
		return false;
	}

	public bool IsCostumeLicence( Group team1, Group team2, Group team3 )
	{
		var team = getCostumeLicence;
		if( team == team1 || team == team2 || team == team3 ) {
			return true;
		}
		return false;
	}

	public bool IsCostumeLicence( Group team1, Group team2, Group team3, Group team4 )
	{
		var team = getCostumeLicence;
		if( team == team1 || team == team2 || team == team3 || team == team4 ) {
			return true;
		}
		return false;
	}

	public bool IsCostumeLicence( Group team1, Group team2, Group team3, Group team4, Group team5, Group team6 )
	{
		var team = getCostumeLicence;
		if( team == team1 || team == team2 || team == team3 || team == team4 || team == team5 || team == team6 ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// An active licence costume cannot be taken off or replaced. SetCostume and CheckCostumeError
	/// test this first.
	/// </summary>
	public bool IsRemoveCostume
	{
		get
		{
			// 衣装を脱がすことができるか
			if( getCostumeLicence != Group.Unknown ) {
				// 着衣が有効であるなら、脱げない。
				return false;
			}
			return true;
		}
	}

	#endregion

	/// <summary>
	/// The human uses its own bag.
	/// </summary>
	public override bool SetCostume( uint itemId )
	{
		return SetCostume( this, itemId );
	}

	/// <summary>
	/// Returns false when locked by a licence, when the same id is already worn, when profData
	/// forbids the item, or when user holds none of it. Taking off with itemId 0 needs no stock. On
	/// success the old costume may go back to user, the new one is taken from user, and the expiry
	/// is reset.
	/// </summary>
	public bool SetCostume( HumanData user, uint itemId )
	{
		if( !IsRemoveCostume ) {
			// 脱げない
			return false;
		}

		if( costumeData == null || costumeData.Current != itemId ) {
			if( IsCanEquipCostume( itemId ) ) {
				if( itemId == 0 || user.CountItem( itemId ) > 0 ) {
					if( costumeData != null && costumeData.Current != 0 ) {
						// A licence costume gives back 0, so it never returns to the bag. Other
						// costumes go back to user only when user is the player and either this
						// human is the player or IsGaveCostume is set.
						int countCostume = 1;
						var costume = MasterCostume.CvtItem2Costume(costumeData.Current, IsMale);
						if(costume != null && costume.Licence != Group.Unknown ) {
							countCostume = 0;
						}
						if( countCostume > 0 && user.IsPlayer ) {
							bool ganefix = IsPlayer;
							if( !IsPlayer ) {
								// 現在の装備が外したプレイヤーの装備でないにならば所持フラグがないならば引き上げない。
								ganefix = IsGaveCostume;
							}
							if( ganefix ) {
								user.AddItem( costumeData.Current, countCostume, true );
							}
						}
						IsGaveCostume = false;
					}

					if( itemId != 0 ) {
						user.AddItem( itemId, -1, true );
					}

					changeFlag = true;
					// The expiry starts at the no-limit date and changes only for licence
					// costumes.
					costumeData = new CostumeData( itemId );
					endLicenceCostume = new GameDate();
					// 期限無し
					if((cacheCostume = MasterCostume.CvtItem2Costume(itemId, IsMale)) != null) {
						if(cacheCostume.Licence != Group.Unknown) {
							// For example, with today at 120 and Period 30 the expiry becomes 150.
							// The licence stays active through day 150, and TestOutLicence can
							// strip it from day 151.
							endLicenceCostume = new GameDate( (int)(WorldData.SaveData.Today.Value + cacheCostume.Period) );
							if( IsPlayer ) {
								// For the player only, each listed item id completes Disguise plus
								// one more achievement; other licence costumes complete none.
								switch( itemId ) {
								case 5007:
									WorldData.Achievement.SetComplete( AchievementData.Kind.Disguise );
									WorldData.Achievement.SetComplete( AchievementData.Kind.TestKnight );
									break;
								case 5008:
									WorldData.Achievement.SetComplete( AchievementData.Kind.Disguise );
									WorldData.Achievement.SetComplete( AchievementData.Kind.TestStriker );
									break;
								case 5009:
									WorldData.Achievement.SetComplete( AchievementData.Kind.Disguise );
									WorldData.Achievement.SetComplete( AchievementData.Kind.TestGunner );
									break;
								case 5010:
									WorldData.Achievement.SetComplete( AchievementData.Kind.Disguise );
									WorldData.Achievement.SetComplete( AchievementData.Kind.TestFarmer );
									break;
								case 5011:
									WorldData.Achievement.SetComplete( AchievementData.Kind.Disguise );
									WorldData.Achievement.SetComplete( AchievementData.Kind.TestPriest );
									break;
								case 5005:
									WorldData.Achievement.SetComplete( AchievementData.Kind.Disguise );
									WorldData.Achievement.SetComplete( AchievementData.Kind.TestKing );
									break;
								}
							}
						} else {
							cacheCostume = null;
						}
					}
					// Saves whenever the player wears or supplies the costume.
					if( IsPlayer || user.IsPlayer ) {
						WorldData.SavePC( true, false );
					}
					return true;
				}
			}
		}
		return false;
	}

	public bool IsCanEquipCostume( uint itemId )
	{
		return profData.IsCanEquipCostume(itemId);
	}

	public bool IsCanEquipCostume( MasterCostume costume )
	{
		return profData.IsCanEquipCostume( costume );
	}

	/// <summary>
	/// Returns null when the costume may be worn; otherwise it returns the text of the first
	/// failing check. The licence lock is tested first, and only costumes with the People licence
	/// get the further checks: the DDCup restriction, a Today.ValueDay of 27 or more, being
	/// Striker, Temple, King or a leader, and being entered in a tournament that has no winner yet.
	/// </summary>
	public string CheckCostumeError( uint itemId )
	{
		if( !IsRemoveCostume ) {
			return SystemTextExt.GetText(SystemText.CostumeLicenseError);
		}
		var costume = MasterCostume.CvtItem2Costume(itemId, IsMale);
		if( costume != null && costume.Licence == Group.People ) {
			// 平民の衣装だった場合の追加チェック
			if( WorldData.Companys.DDCup.IsDisableCostumePeople(this) ) {
				return SystemTextExt.GetText(SystemText.CostumeDDWinnerError);
			} else if( WorldData.SaveData.Today.ValueDay >= 27 ) {
				return SystemTextExt.GetText(SystemText.CostumePeopleError3);
			} else {
				if( IsStriker || IsTemple || IsKing || WorldData.Companys.Leaders.IsMember(this) ) {
					return SystemTextExt.GetText(SystemText.CostumePeopleError2);
				}
				if( (WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Chivalric) == null && WorldData.Companys.Knights.IsChivalricEntry(this))
				|| (WorldData.Companys.Knights.GetTournamentWinner(CompanyKnight.Category.Choose) == null && WorldData.Companys.Knights.IsChoiceEntry(this))
				|| (WorldData.Companys.DDCup.TournamentWinner == null && WorldData.Companys.DDCup.IsEntry(this)) ) {
					return SystemTextExt.GetText(SystemText.CostumePeopleError1);
				}
			}
		}
		return null;
	}

	public override uint CurrentCostumeItemId
	{
		get
		{
			return costumeData.Current;
		}
	}

	/// <returns>表示に使用する衣装ID。</returns>
	public override uint ViewCostumeId
	{
		get
		{
			return costumeData.GetCostumeID(this);
		}
	}

	public uint EventViewCostumeId
	{
		get
		{
			// Same lookup as ViewCostumeId, but passes false as the second argument.
			return costumeData.GetCostumeID(this, false);
		}
	}

	public uint DefaultCostumeId
	{
		get
		{
			return costumeData.DefaultCostumeId(this);
		}
	}

	/// <summary>
	/// 衣装が表示不可であった時、あるいは 存在自体不可であった場合の、表示できる衣装IDを帰す。
	/// </summary>
	public uint RoomCostumeId
	{
		get
		{
			// Passes null as the costume id; GetRoomCostumeId passes a given id instead.
			return costumeData.RoomCostumeId(this, null);
		}
	}

	/// <summary>
	/// 衣装が表示不可であった時、あるいは 存在自体不可であった場合の、表示できる衣装IDを帰す。
	/// </summary>
	public uint GetRoomCostumeId( uint costumeId )
	{
		return costumeData.RoomCostumeId(this, costumeId);
	}

	#endregion

	#region モデル

	public Human HumanObject
	{
		get { return (Human)ViewObject; }
	}

	public override string BaseName
	{
		get { return Profile.ModelBaseName; }
	}

	public override string ModelName
	{
		get { return costumeData.ModelName(this); }
	}

	public override string TextureName
	{
		get { return costumeData.TextureName(this); }
	}

	/// <summary>
	/// Every human reports size S.
	/// </summary>
	public override ScaleSize GetScaleSize
	{
		get { return ScaleSize.S; }
	}

	#endregion

	/// <summary>
	/// Enum.GetValues returns values sorted by unsigned magnitude, so this returns the text of the
	/// lowest-valued held title in group g that has a string. Returns null if there is none.
	/// </summary>
	public string TitleStringGroup( TitleGroup g )
	{
		foreach( Titles titles in Enum.GetValues(typeof(Titles)) ) {
			if( titles != 0 ) {
				if( g == GetGroupTitle( titles ) ) {
					var title = GetStringTitle( titles );
					if( title != null ) {
						if(TestTitles( titles )) {
							return title;
						}
					}
				}
			}
		}
		return null;
	}

	public string RepresentativeTitleString
	{
		get {
			// Same scan without the group filter. Through TestTitles, MVP also counts for a farmer
			// shop man who has no MVP bit.
			foreach( Titles titles in Enum.GetValues(typeof(Titles)) ) {
				if( titles != 0 ) {
					var title = GetStringTitle( titles );
					if( title != null && TestTitles( titles ) ) {
						return title;
					}
				}
			}
			return null;
		}
	}

	/// <summary>
	/// Flags not listed map to Unknown.
	/// </summary>
	public TitleGroup GetGroupTitle( Titles flag )
	{
		// 称号
		switch( flag ) {
		case Titles.DragonSlayer:	// 称号：竜殺し
		case Titles.Hero:			// 称号：英雄
		case Titles.MasterSword:	// 称号：剣聖
		case Titles.MasterAxe:		// 称号：槍聖
		case Titles.MasterGun:		// 称号：銃聖
		case Titles.SwordMan:		// 称号：剣豪
		case Titles.Warrior:		// 勇士
		case Titles.Gunner:			// 銃士
		case Titles.NextSword:		// 称号：次期剣聖候補
		case Titles.NextGunner:		// 称号：次期銃聖候補
			return TitleGroup.Fight;
		case Titles.MasterBishop:	// 称号：神託の巫女
		case Titles.Bishop:			// 称号：神官
			return TitleGroup.Temple;
		case Titles.MasterFarmer:	// 称号：収穫の達人
		case Titles.BestWorker:		// 称号：ベストファーマー
		case Titles.MVP:			// 称号：MVP
		case Titles.Worker:			// 称号：農家
			return TitleGroup.Job;
		case Titles.EnaChild:		// 称号：エナの子供
		case Titles.Leaders:		// 称号：リーダー
		case Titles.TopStudent:		// 称号：首席
		case Titles.FishMaster:		// 称号：フィッシングマスター
			return TitleGroup.Other;
		}
		return TitleGroup.Unknown;
	}

	/// <summary>
	/// Returns null for unlisted flags, and the title scans above skip those flags.
	/// </summary>
	public string GetStringTitle( Titles flag )
	{
		// 称号
		switch( flag ) {
		case Titles.DragonSlayer:	return SystemTextExt.GetText(SystemText.TitleDragonSlayer);
		case Titles.Hero:			return SystemTextExt.GetText(SystemText.TitleHero);
		case Titles.EnaChild:		return SystemTextExt.GetText(SystemText.TitleEnaChild);
		case Titles.MasterSword:	return SystemTextExt.GetText(SystemText.TitleMasterSword);
		case Titles.MasterAxe:		return SystemTextExt.GetText(SystemText.TitleMasterAxe);
		case Titles.MasterGun:		return SystemTextExt.GetText(SystemText.TitleMasterGun);
		case Titles.Leaders:		return SystemTextExt.GetText(SystemText.TitleLeaders);
		case Titles.SwordMan:		return SystemTextExt.GetText(SystemText.TitleSwordMan);
		case Titles.Warrior:		return SystemTextExt.GetText(SystemText.TitleWarrior);
		case Titles.Gunner:			return SystemTextExt.GetText(SystemText.TitleGunner);
		case Titles.NextSword:		return SystemTextExt.GetText(SystemText.TitleNextSword);
		case Titles.NextGunner:		return SystemTextExt.GetText(SystemText.TitleNextGunner);
		case Titles.MasterFarmer:	return SystemTextExt.GetText(SystemText.TitleMasterFarmer);
		case Titles.BestWorker:		return SystemTextExt.GetText(SystemText.TitleBestWorker);
		case Titles.MVP:			return SystemTextExt.GetText(SystemText.TitleMVP);
		case Titles.Worker:			return SystemTextExt.GetText(SystemText.TitleWorker);
		case Titles.MasterBishop:	return SystemTextExt.GetText(SystemText.TitleMasterBishop);
		case Titles.Bishop:			return SystemTextExt.GetText(SystemText.TitleBishop);
		case Titles.TopStudent:		return SystemTextExt.GetText(SystemText.TitleTopStudent);
		case Titles.FishMaster:		return SystemTextExt.GetText(SystemText.TitleFishMaster);
		}
		return null;
	}

	/// <summary>
	/// Reinterprets the raw flgT field as a Titles bitmask.
	/// </summary>
	private Titles flagTitles
	{
		get { return (Titles)flgT; }
	}

	/// <summary>
	/// Titles are only ever added here, never cleared. The 0x4000 bit is masked out of the request,
	/// so this method cannot set it, and a request that ends up as 0 leaves changeFlag alone. The
	/// achievement switch matches the whole value, so a call with combined flags completes none.
	/// </summary>
	public void SetTitles( Titles flags )
	{
		// 称号フラグは全部見る必要はないけど、一応。
		flags &= (Titles)(~0x4000);

		// フラグの立った情報だけ上書き。
		if( flags != 0 ) {
			flgT = ((uint)flagTitles | (uint)flags);
			changeFlag = true;
		}

		if( IsPlayer ) {
			switch( flags ) {
			case Titles.SwordMan:			WorldData.Achievement.SetComplete( AchievementData.Kind.Knight );					// 称号：剣豪
			WorldData.Achievement.SetComplete( AchievementData.Kind.MartialArtsOrg );	break;	// 称号：勇士
			case Titles.BestWorker:			WorldData.Achievement.SetComplete( AchievementData.Kind.Farmer );					break;	// 称号：ベストワーカー
			case Titles.Gunner:				WorldData.Achievement.SetComplete( AchievementData.Kind.Gunner );					// 称号：銃士
			WorldData.Achievement.SetComplete( AchievementData.Kind.MartialArtsOrg );	break;	// 称号：勇士
			case Titles.Hero:				WorldData.Achievement.SetComplete( AchievementData.Kind.DDCWinner );				break;	// 称号：英雄
			case Titles.TopStudent:			WorldData.Achievement.SetComplete( AchievementData.Kind.TopSeat );					break;	// 称号：首席
			case Titles.FishMaster:			WorldData.Achievement.SetComplete( AchievementData.Kind.FishingExpert );			break;	// 称号：フィッシングマスター
			case Titles.Leaders:			WorldData.Achievement.SetComplete( AchievementData.Kind.Assemblyman );				break;	// 称号：リーダー
			case Titles.Warrior:			WorldData.Achievement.SetComplete( AchievementData.Kind.MartialArtsOrg );			break;	// 称号：勇士
			}
		}
	}

	/// <summary>
	/// True when any requested bit is held. For example, asking for Warrior|Gunner while holding
	/// only Gunner returns true.
	/// </summary>
	public bool TestTitles( Titles flags )
	{
		// MVP称号
		if( ( flags & Titles.MVP ) != 0 && WorldData.Companys.Farmers.IsShopMan(ManId) ) {
			return true;
		}

		// フラグの多重判定はひとまず受け入れるけど、一応 破棄。
		return (( flagTitles & flags ) != 0) ? true : false;
	}

	public bool IsFishMaster
	{
		get { return TestTitles(Titles.FishMaster); }
	}

	/// <summary>
	/// Clears every bit in the 0x8C00 mask and keeps all other titles.
	/// </summary>
	public void ClearWorkerFlag()
	{
		// 全てのワーカ装備フラグを破棄
		flgT = ((uint)flagTitles & ~0x8C00u);
		changeFlag = true;
	}

	/// <summary>
	/// Clears only bit 4 of the title flags.
	/// </summary>
	private void clearEnaChild()
	{
		// Enaの子供称号をスナッチ
		flgT = ((uint)flagTitles & ~4u);
		changeFlag = true;
	}

	#region 発見確率（釣り）

	/// <summary>
	/// The rate is 5 + correct plus the bonuses listed below. For example, boost and a lucky
	/// personality with correct 0 give 5 + 35 + 10 = 50, and the roll hits when RangeRandom(0, 100)
	/// returns less than 50.
	/// </summary>
	public bool HitOrMiss( int correct = 0 )
	{
		// 発見成功率の計算
		int boost = (WorldData.SaveData.IsBoost) ? 35 : 0;							// 幸運なＦＡ　＋３５
		int farmer = IsFarmerCostume ? 10 : 0;										// 農夫の格好　＋１０	※おまけ
		int lucky = talentsData.IsLucky ? 10 : 0;									// 幸運な性格　＋１０
		int birthday = IsBirthday ? 5 : 0;											// 誕生日　　　＋５
		int rareRate = 5 + correct + boost + farmer + lucky + birthday;				// 発見成功率判定

		if( UnityUtility.RangeRandom( 0, 100 ) < rareRate ) {
			// 当たり
			return true;
		}

		return false;
	}

	#endregion

	#region 総合所持品

	/// <summary>
	/// The player's limit is the master item count, or 600 if that list is missing; everyone else
	/// gets 16.
	/// </summary>
	private int limitBag
	{
		get { return IsPlayer ? (Master.Item != null ? Master.Item.Count : 600) : 16; }
	}

	/// <summary>
	/// The list is built once, from positive counts in bagItems and, for the character slot player,
	/// from User.Item and five arena counters under fixed item ids. It stays cached until
	/// RefreshBagCache clears it. For non-players, Book and later categories are removed from the
	/// cached list on every access.
	/// </summary>
	private List<ItemData> bagItemList
	{
		get
		{
			if( tmpBagItems == null ) {
				var items = new List<ItemData>();
				if( bagItems != null ) {
					foreach( var itemId in bagItems.Keys ) {
						int count = bagItems[itemId];
						if( count > 0 ) {
							items.Add( new ItemData( itemId, count ) );
						}
					}
				}
				if( IsCharacterSlotPlayer ) {
					if( User.Item != null ) {
						foreach( UserItem item in User.Item ) {
							if( item.Count > 0 ) {
								items.Add( new ItemData( item.ItemId, item.Count ) );
							}
						}
					}
					if(UserArenaData.CountTickets > 0) {
						items.Add( new ItemData(4700u, UserArenaData.CountTickets) );
					}
					if(UserArenaData.CountComplimentary > 0) {
						items.Add( new ItemData(4702u, UserArenaData.CountComplimentary) );
					}
					if(UserArenaData.CountPreferential > 0) {
						items.Add( new ItemData(4701u, UserArenaData.CountPreferential) );
					}
					if(UserArenaData.CountAnnihilation > 0) {
						items.Add( new ItemData(4603u, UserArenaData.CountAnnihilation) );
					}
					if(UserArenaData.CountExperience > 0) {
						items.Add( new ItemData(4703u, UserArenaData.CountExperience) );
					}
				}
				tmpBagItems = items;
			}
			if( !IsPlayer && tmpBagItems != null ) {
				// PC以外は本の情報を捨てる。
				tmpBagItems.RemoveAll( r => r.Category >= ArticleCategory.Book );
			}
			return tmpBagItems;
		}
	}

	/// <summary>
	/// A separate cached snapshot of bagItemList. RefreshBagCache clears both caches so the two
	/// cannot disagree.
	/// </summary>
	private ItemData[] bagItemArray
	{
		get {
			if( tmpBagItemArray == null ) {
				tmpBagItemArray = bagItemList.ToArray();
			}
			return tmpBagItemArray;
		}
	}

	/// <summary>
	/// Scans from the front and returns ItemData.None on a miss; CountItem reads Count from
	/// whichever it gets.
	/// </summary>
	public ItemData FindBagItem( uint id )
	{
		var items = bagItemArray;
		if( items != null ) {
			for( int i=0 ; i<items.Length ; ++i ) {
				var data = items[i];
				if( data.Id == id ) {
					return data;
				}
			}
		}
		return ItemData.None;
	}

	/// <summary>
	/// Both bounds are inclusive. The scan runs backwards, so the last entry in list order wins,
	/// which means player-side and arena entries come before bagItems.
	/// </summary>
	public ItemData FindBagItem( uint id_min, uint id_max )
	{
		var items = bagItemArray;
		if( items != null ) {
			for( int i=items.Length-1 ; i>=0 ; --i ) {
				var data = items[i];
				if( data.Id >= id_min && data.Id <= id_max ) {
					return data;
				}
			}
		}
		return ItemData.None;
	}

	/// <summary>
	/// Also scans backwards, returning the last entry of that type.
	/// </summary>
	public ItemData FindBagItem( ItemType type )
	{
		var items = bagItemArray;
		if( items != null ) {
			for( int i=items.Length-1 ; i>=0 ; --i ) {
				var data = items[i];
				if( data.Type == type ) {
					return data;
				}
			}
		}
		return ItemData.None;
	}

	/// <summary>
	/// Array.Find returns default(ItemData) on a miss, not ItemData.None as the other overloads do.
	/// </summary>
	public ItemData FindBagItem( Predicate<ItemData> match )
	{
		return Array.Find( bagItemArray, match );
	}

	public ItemData[] FindBagItems( Predicate<ItemData> match )
	{
		return Array.FindAll( bagItemArray, match );
	}

	/// <summary>
	/// Searches the cached list rather than the array; the contents are the same.
	/// </summary>
	public List<ItemData> FindBagItemList( Predicate<ItemData> match )
	{
		return bagItemList.FindAll( match );
	}

	/// <summary>
	/// Counts every key in bagItems, plus for the player each positive User.Item entry and each
	/// non-zero arena counter.
	/// </summary>
	public int BagItemsCount
	{
		get
		{
			int count = 0;
			if( bagItems != null ) {
				count = bagItems.Count;
			}
			if( IsPlayer ) {
				if( User.Item != null ) {
					foreach( UserItem item in User.Item ) {
						if( item.Count > 0 ) {
							++count;
						}
					}
				}
				if(UserArenaData.CountTickets > 0) {
					++count;
				}
				if(UserArenaData.CountComplimentary > 0) {
					++count;
				}
				if(UserArenaData.CountPreferential > 0) {
					++count;
				}
				if(UserArenaData.CountAnnihilation > 0) {
					++count;
				}
				if(UserArenaData.CountExperience > 0) {
					++count;
				}
			}
			return count;
		}
	}

	/// <summary>
	/// For example, a non-player with 16 keys in bagItems is already full.
	/// </summary>
	public bool IsLimitBag
	{
		get { return BagItemsCount >= limitBag; }
	}

	/// <summary>
	/// True when the worn costume has charges or any licence is active; cancelCostume then does not
	/// return the item to the bag.
	/// </summary>
	private bool isCostumeChargesOrLicence
	{
		get
		{
			if( costumeData != null && costumeData.Current != 0 && costumeData.Item != null ) {
				if( costumeData.Item.IsCharges || IsCostumeLicence() ) {
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Returns the removed id, or 0 if nothing was worn. Unlike SetCostume it ignores the licence
	/// lock, and it resets the expiry to the no-limit date.
	/// </summary>
	protected uint cancelCostume()
	{
		// 装備していた衣装をはずして、台帳に摘む。
		uint itemId = 0;
		if( costumeData != null ) {
			if( (itemId = costumeData.Current) != 0 ) {
				changeFlag = true;
				if( !isCostumeChargesOrLicence )
					AddItem( itemId, 1, false );
				costumeData = new CostumeData( 0 );
				endLicenceCostume = new GameDate();
			}
		}
		return itemId;
	}

	/// <summary>
	/// PlayerId points at oldPC while oldPC's accessories and costume are collected, and at this
	/// human before its own are collected. Equipment, bag and money are then swapped, and both bag
	/// caches are refreshed because they were built from the old bagItems.
	/// </summary>
	public void SwapBagPC( HumanData oldPC, bool maxParam, bool isCollectOld, bool isCollectNew )
	{
		if( oldPC != null ) {
			// セーブデータのプレイヤーを本人から身代わり主人公になすりつける。
			WorldData.SaveData.PlayerId = oldPC.ManId;

			// プレイヤーのアクセサリー装着を全部回収する。
			if( isCollectOld ) {
				oldPC.RemoveAccessoryAll();
			}

			// 所持品の【服】と【捨てられない装備品】を 手放させる。　＝＝　【持ち切れない】
			if( isCollectOld || oldPC.isCostumeChargesOrLicence ) {
				oldPC.cancelCostume();
			}

			// セーブデータのプレイヤーを身代わり主人公から、本人になすりつける。
			WorldData.SaveData.PlayerId = ManId;

			// 身代わり主人公しか強制装備不可能なアクセサリーを引っぺがす。
			if( isCollectNew ) {
				RemoveAccessoryAll();
			}

			// 身代わり主人公の現在装備している衣装を強制回収
			if( isCollectNew ) {
				 cancelCostume();
			}

			// 装備
			uint[] equip = oldPC.equipItem;
			oldPC.equipItem = this.equipItem;
			this.equipItem = equip;

			// 手持ち
			var bags = oldPC.bagItems;
			oldPC.bagItems = this.bagItems;
			this.bagItems = bags;
			this.RefreshBagCache(false);
			oldPC.RefreshBagCache(false);

			// 所持金
			int money = oldPC.Money;
			oldPC.Money = this.Money;
			this.Money = money;

			// 子供になる場合はライバル情報を初期化．大人だったら初期化されません．
			if( IsChild ) {
				WorldData.Companys.Rivals.InitialyzeRivals();
			}

			// Swaps each parameter's Max by index; this relies on both humans having at least
			// param.Length entries.
			if( maxParam ) {
				// 二周目以降（遊び）
				// 身代わり主人公のステータスを本人のMaxと交互に引き継ぐ
				for( int i=0 ; i<param.Length ; ++i ) {
					ushort max_param = param[i].Max;
					param[i].Max = oldPC.param[i].Max;
					oldPC.param[i].Max = max_param;
				}
			} else {
				// 本人の場合（初回プレーの引き継ぎ）
				// ゲーム開始人物が次世代到達 称号を得る
				WorldData.Achievement.SetComplete( AchievementData.Kind.Generation );
			}

			// クエスト
			var quest = this.questData;
			this.questData = oldPC.questData;
			oldPC.questData = quest;
			// Weapon and skills below move one way only: oldPC is left with WeaponData.None and
			// null skills.
			if( IsTraveler ) {
				this.QuestData.RestartQuest();	// クエスト旅人は互いに立ち位置を交換するようなイメージです
			}

			// 武器
			this.equipWeapon = oldPC.equipWeapon;
			oldPC.equipWeapon = WeaponData.None;

			// スキル
			this.equipSkills = oldPC.equipSkills;
			oldPC.equipSkills = null;

			// Enrolled humans are redistributed as Student, and adults also as Adult, with oldPC
			// handled before this human.
			if( oldPC.profData.IsAdmission ) {
				// 身代わり主人公が在籍員ならば、場所からは退去させる。
				WorldData.Companys.Distribution( oldPC, MasterDistribution.CategoryIDs.Student, false );
				if(oldPC.IsAdult) {
					WorldData.Companys.Distribution( oldPC, MasterDistribution.CategoryIDs.Adult, false );
				}
			}
			if( profData.IsAdmission ) {
				// 在籍員ならば、場所に入れ直す。
				WorldData.Companys.Distribution( this, MasterDistribution.CategoryIDs.Student, false );
				if(IsAdult) {
					WorldData.Companys.Distribution( this, MasterDistribution.CategoryIDs.Adult, false );
				}
			}

			WorldData.Companys.DistributionByNewJob( oldPC, false, false, false );
		}
	}

	/// <summary>
	/// winnerDD is true only when a DDCup winner exists and has this human's ManId.
	/// </summary>
	public SaveInfo.SlotPC CreateSlotPC()
	{
		bool winnerDD = false;
		if(WorldData.Companys.DDCup.TournamentWinner != null) {
			if(WorldData.Companys.DDCup.TournamentWinner.ManId == ManId) {
				winnerDD = true;
			}
		}
		return new SaveInfo.SlotPC( jobTitle, Profile, costumeData, accessoryData, param, Personality, TalentsData, Enchant, winnerDD );
	}

	/// <summary>
	/// The slot is added at index 0 before the generation counter is increased.
	/// </summary>
	public void AppendSlotPC()
	{
		// 現在の主人公のスナップショットデータを、スロットに次世代プレイヤーとして登録する。
		WorldData.SaveData.AddSlotPC( 0, CreateSlotPC() );
		// 世代を更新
		WorldData.SaveData.IncPlayersGeneration();
	}

	/// <summary>
	/// Id 0 returns 0 without searching; otherwise returns the count of the first matching bag
	/// entry.
	/// </summary>
	public int CountItem( uint what )
	{
		if( what > 0 ) {
			var item = FindBagItem( what );
			return item.Count;
		}
		return 0;
	}

	/// <summary>
	/// Item 4021u checks the friend limit instead of stack size. Premium items are at their limit
	/// exactly when premium has not been bought. For other items, with LimitStackItem 99 and 98
	/// held, add 1 gives 99 &gt; 99, which is false, while add 2 gives true.
	/// </summary>
	public bool IsLimitStackItem( uint what, int add = 1 )
	{
		// アイテムごとの所持限界数判定
		if( what == 4021u ) {
			return limitFriendCount >= LimitFriendCountMaxPC;
		}

		if( Master.IsPremium( what ) ) {		// 特権は関係なく、常に特権の有無で
			return !PremiumData.IsBuyPremium;
		}

		return (( CountItem( what ) + add ) > LimitStackItem);
	}

	/// <summary>
	/// Premium items always report 1. Otherwise the free space LimitStackItem - count is passed
	/// through UnityUtility.Range with bounds 0 and LimitStackItem.
	/// </summary>
	public int RemainingStackItem( uint what, int count )
	{
		// 読み取り専用、特権は関係なく、常に特権の有無で
		if( Master.IsPremium( what ) ) {
			return 1;
		}
		return UnityUtility.Range( 0, LimitStackItem, (LimitStackItem - count) );
	}

	public int RemainingStackItem( uint what )
	{
		return RemainingStackItem( what, CountItem( what ) );
	}

	public bool IsHaveItem(uint what)
	{
		// 持っている
		return ( CountItem( what ) > 0 ) ? true : false;
	}

	/// <summary>
	/// Must be called after bagItems, User.Item or the arena counters change, so the next lookup
	/// rebuilds both caches. equipItemClear also drops equipItem.
	/// </summary>
	public void RefreshBagCache( bool equipItemClear = false )
	{
		tmpBagItems = null;
		tmpBagItemArray = null;

		if( equipItemClear ) {
			equipItem = null;
		}
	}

	#endregion
}
