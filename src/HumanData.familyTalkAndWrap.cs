/*
 * Adds family and social behaviour to the human simulation, along with appearance taken from
 * another save slot. The private talkTo* tests weigh relationship, time of day and personality
 * into a percentage chance. When the roll passes, they hand off to StartTalkMove, sometimes after
 * putting an item in hand first. The Recover* methods repair the relationship, job or title state
 * of a loaded character. The Wrap* getters read from a borrowed save-slot character while
 * wrapSlotNo is non-zero and fall back to this human's own data otherwise, so SetWrapSlotPC
 * switches them together. The remaining helpers pick lunches, amulets, move targets and animation
 * layers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
	public void CannotMovedResetGoHome()
	{
		// Whichever date role this human holds, leader or chaser, is ended first; GoHome then runs
		// whether or not there was a date.
		if( IsDateLeader == true ) EndDateMarkLeader();
		else if( IsDateChaser == true ) EndDateMarkChaser();
		
		GoHome();
	}

	/// <summary>調達業務のために昼飯を探し出す</summary>
	public MasterItem ScanLunch( MasterItem.Flags opt )
	{
		// The search runs in this order: the held item, if it is a lunch carrying the opt flags;
		// then a random bag lunch that is not an ingredient; then a random bag lunch of any kind;
		// and null when nothing matches. A bag whose only lunch is an ingredient returns it only
		// at the third step.
		ItemData handitem = HandItem;
		if( handitem.IsExist == true && handitem.TestFlag( MasterItem.Flags.Lunch ) == true && handitem.TestFlag( opt ) == true ) return handitem.Item;
		ItemData[] lunchs = FindBagItems( f => f.IsLunch && f.TestFlag( opt ) && !f.TestFlag( MasterItem.Flags.Ingredient ) );
		if( lunchs != null && lunchs.Length > 0 ) return lunchs[ UnityUtility.RangeRandom( 0, lunchs.Length ) ].Item;
		lunchs = FindBagItems( f => f.IsLunch && f.TestFlag( opt ) );
		if( lunchs != null && lunchs.Length > 0 ) return lunchs[ UnityUtility.RangeRandom( 0, lunchs.Length ) ].Item;
		return null;
	}

	// 次男以降の家出初期パーティー編成
	public bool TestGuest( List<HumanData> list )
	{
		// True only when this human is free to go (not a PvP enemy, hidden, a baby, carrying a
		// baby or critical) and at least one non-null member of list passes the same checks and
		// either shares this home area or is husband, fiance, lover or best friend. An empty list
		// gives false.
		if( IsEnemyPvP == false && IsHide == false && IsBaby == false && IsHaveBaby == false && IsCriticalCondition == false
		&&	list.FindIndex( f => f != null && f.IsEnemyPvP == false && f.IsHide == false && f.IsBaby == false && f.IsHaveBaby == false && f.IsCriticalCondition == false
								&&	( f.HomeArea.IsEqual( HomeArea ) || IsHusband( f ) || IsFiance( f ) || IsLover( f ) || IsBestFriend( f ) )
						 ) >= 0 )
		return true;
		return false;
	}

	// クエストに誘われる条件
	public bool IsFightGuest( bool dd, List<HumanData> fighter, List<AnimalData> judge )
	{
		// The checks run cheapest first: own state, then an empty party, then already being a
		// fighter (matched by ManId) or a judge (matched by AnimalId), each rejecting early.
		if( IsLiving == false || IsHaveBaby == true || IsCriticalCondition == true || IsEnemyPvP == true || IsFetus || IsBaby ) return false;
		if( fighter == null || fighter.Count == 0 ) return false;
		if( fighter.FindIndex( f => f != null && f.ManId == ManId ) >= 0 ) return false;
		if( judge.FindIndex( f => f != null && f.AnimalId == AnimalId ) >= 0 ) return false;
		// Being a fitting guest of the party is enough on its own. When dd is set there is a
		// second route, for fighters, gunners, or anyone who counts a party member as a good
		// friend.
		if( TestGuest( fighter ) == true ) return true;
		if( dd == true )
		{
			if( IsFighter == true || IsGunner == true ) return true;
			if( fighter.FindIndex( f => IsGoodFriend( f ) ) >= 0 ) return true;
		}
		return false;
	}

	// 抱っこシーン開始
	public void StartHugBabyAction( HumanData baby )
	{
		// The flag is cleared before the visibility check. The hug animation is therefore
		// requested at most once per setting of the flag, and it is dropped when either human is
		// out of view.
		if( IsHugBabyActionFlag == true )
		{
			IsHugBabyActionFlag = false;
			if( IsView == true && baby.IsView == true )
			{
				HumanObject.StartHugBabyAction( baby.HumanObject );
			}
		}
	}

	// 実績解除の申請
	public bool CompleteAchievement( AchievementData.Kind what )
	{
		// Only the player unlocks achievements and gets back the result of SetComplete; NPCs get
		// false.
		if( IsPlayer == true ) return WorldData.Achievement.SetComplete( what );
		return false;
	}

	// プレイヤー専用：目的地が設定されたら、自動で移動開始
	public bool StartAutoMove( AreaName area, bool isWarp )
	{
		// Nothing happens for an NPC or when the target is the current area. The return value
		// tells whether a walk was started or a warp done.
		if( IsPlayer == true && area.IsEqual( NowArea ) == false )
		{
			if( isWarp == false )
			{
				// a walk stopped by a talk is taken up again, as StartTalkMove does
				ResumeWalk();
				// Destinations on the player's own farm start the vegetable routine instead of a
				// free walk.
				AreaData.MapType type = AreaData.GetMapType( area );
				if( type == AreaData.MapType.MyFarm ) StartVegetable();
				else StartFreeMove( area );
				// Leaving a Fomos area first sends the human to the exit object that WorldData
				// finds.
				if( AreaData.IsFomosArea( NowArea ) == true ) GotoObject( WorldData.FindExitObject() );
			}
			else ChangeCurrentArea( area, true );
			return true;
		}
		return false;
	}
	/// <summary>
	/// Whether to warp or walk follows the WarpFlag stored in the save data info.
	/// </summary>
	public bool StartAutoMove( AreaName area ) { return StartAutoMove( area, GameSystem.Instance.SaveDataInfo.WarpFlag ); }

	// プレイヤー専用：会話するターゲットが決められたら、自動で会いに行く
	public bool StartAutoMove( AnimalData you )
	{
		if( IsPlayer == true && StartTalkMove( you ) == true )
		{
			// As with area moves, a talk target reached from a Fomos area starts with a walk to
			// the exit.
			if( AreaData.IsFomosArea( NowArea ) == true ) GotoObject( WorldData.FindExitObject() );
			return true;
		}
		return false;
	}

	// 外で遊ぶエリアを決める
	private AreaName getGayaArea()
	{
		// Only living NPCs who are neither critical nor carrying a baby qualify. Students use
		// gayaChild, people-group adults with no fight today use gayaAdult, and anyone else gets
		// unknown.
		if( IsLiving == true && IsCriticalCondition == false && IsHaveBaby == false && IsPlayer == false )
		{
			ScheduleSystem.EventLabel[] childs;
			if( IsStudent == true ) childs = gayaChild;
			else if( IsAdult == true && Company == HumanData.Group.People && IsTodayFight == false ) childs = gayaAdult;
			else childs = null;
			// The parity test lets each candidate go out only on alternate days. ManId 7 on day 12
			// gives 1 against 0, so there is no outing that day, while day 13 matches.
			if( childs != null && ( ManId % 2 ) == ( WorldData.SaveData.Today.ValueDay % 2 ) )
			{
				foreach( ScheduleSystem.EventLabel child in childs )
				{
					// Labels are tried in array order. The first event held today whose area is
					// enabled and has traffic below 30 wins.
					ScheduleData etmp = GameSystem.Instance.ScheduleManager.TestTodayEvent( child );
					if( etmp != null )
					{
						AreaName tmp = etmp.GetArea;
						if( tmp.IsEnable() == true && WorldData.GetAreaTraffic( tmp ) < 30 ) return tmp;
					}
				}
			}
		}
		return AreaName.unknown;
	}

	public FriendRank LoveRank
	{
		get
		{
			// A spouse outranks everything. Otherwise the first living friend in list order with a
			// rank of FreshLover or higher decides, and Unknown means there is no partner.
			if( IsMarriaged == true ) return FriendRank.Husband;
			if( ListFriends != null )
			{
				foreach( FriendInfo info in ListFriends )
				{
					if( info.IsExist == true && info.Data != null && info.Data.IsLiving == true && info.Rank >= FriendRank.FreshLover )
					return info.Rank;
				}
			}
			return FriendRank.Unknown;
		}
	}

	public string WhatDoingAnswer( bool isActivityOnly )
	{
		// While this human wanders freely toward home the answer is a single space, unless only
		// the activity was asked for.
		if( isActivityOnly == false && actionData.Action == ActionData.ActionCode.FreeRandom && TestHome( GoalArea ) == true ) return " ";	// ブランク
		// The activity table is loaded on first use, with the language footer appended to its
		// name, and is then kept in jsonDoing.
		if( jsonDoing == null ) jsonDoing = ResourceLoad.Json( "TalkActivity" + LanguageSettings.ResourceFooter );
		if( jsonDoing != null && actionData.Action != ActionData.ActionCode.None )
		{
			string action = actionData.Action.ToString();
			// The table is keyed first by the ActionCode name, then by adult or child. A human who
			// is neither skips the lookup.
			if( string.IsNullOrEmpty( action ) == false && jsonDoing.ContainsKey( action ) == true )
			{
				string key = null;
				if( IsAdult == true ) key = "adult";
				else if( IsChild == true ) key = "child";
				if( string.IsNullOrEmpty( key ) == false )
				{
					Dictionary<string,object> list = (Dictionary<string,object>)jsonDoing[ action ];
					if( list.ContainsKey( key ) == true ) return (string)list[ key ];
				}
			}
		}
		// When no entry is found, the answer falls back to the age-specific no-reply text, or to
		// an ellipsis for anyone who is neither adult nor child.
		if( IsAdult == true ) return SystemTextExt.GetText( SystemText.AdultReplyNone );
		else if( IsChild == true ) return SystemTextExt.GetText( SystemText.ChildReplyNone );
		return "...";
	}

	// 各イベントが終わったら、タグを指定すれば、その場所まで移動する
	public void ChangePositionForEventEnd( WorldData.Tag tag )
	{
		// Without a current point nothing moves.
		if( nowPoint != null )
		{
			GameObject[] list = GameObject.FindGameObjectsWithTag( WorldData.TagToString( tag ) );
			if( list != null && list.Length > 0 )
			{
				// One tagged object is picked at random, and its position and rotation become the
				// new point. IsAlreadyPos marks the position as set, and a visible model is moved
				// to match.
				GameObject point = list[UnityUtility.RangeRandom( 0, list.Length )];
				SetNowPoint( point.transform.position, point.transform.eulerAngles );
				IsAlreadyPos	= true;
				if( IsView == true ) ViewObject.transform.position = nowPoint.Point;
			}
		}
	}

	// 親に話しかけるかどうかのテスト
	private bool talkToParent( HumanData parent )
	{
		// Only a living parent who shares this home and is not in a dungeon can be approached.
		if
		(	parent != null && parent.IsLiving && parent.HomeArea.IsEqual( HomeArea ) && parent.IsDungeon == false	/// 親は同じ家だな？
		)
		{
			GameDate gd = WorldData.SaveData.Today;
			// When the parent is away from home, nights are ruled out, and for students so are
			// school-day afternoons.
			if( parent.IsArrivedHome == false )
			{
				if( gd.IsNight == true ) return false;
				if( IsStudent == true ) { if( gd.IsHoliday == false && gd.IsAfternoon == true ) return false; }
			}

			int	pp	= 0;								/// talk parameter

			// A parent not yet talked to scores 40 in the same area or 10 elsewhere. On top of
			// that, a student gets 40 on a school-day morning and nothing otherwise, while a
			// non-student gets 10. A parent already talked to is sought only in another area,
			// starting from 0.
			if( IsAlreadyTalk( parent ) == false )
			{
				if( NowArea == parent.NowArea ) pp = 40;
				else pp = 10;
				if( IsStudent ) { if( gd.IsHoliday == false && gd.IsMorning == true ) pp += 40; }
				else pp += 10;
			}
			else {
				if( NowArea == parent.NowArea ) return false;
			}

			// Personality adds between 3 and 9 twice. For example, a positive, gentle student on a
			// school-day morning in the parent's area reaches 40+40+9+9 = 98, so rolls 0 to 97 out
			// of 100 pass.
			if( IsPositive ) pp += 9;
			else if( IsPassive == false ) pp += 6;
			else pp += 3;

			if( IsGentle ) pp += 9;
			else if( IsCruel == false ) pp += 6;
			else pp += 3;

			// The talk counts only if StartTalkMove accepts the parent.
			if( pp > 0 && (UnityUtility.Random() % 100) < pp && StartTalkMove( parent ) == true ) return true;
		}
		return false;
	}

	// どちらかの親に話しかけるかどうかテスト
	private bool talkToParents()
	{
		// The mother is tried first; the father is rolled only if that attempt fails.
		ProfileData mother = profData.Mother;
		if( mother != null && talkToParent( mother.LifeData ) == true ) return true;

		ProfileData father = profData.Father;
		if( father != null && talkToParent( father.LifeData ) == true ) return true;
		return false;
	}

	// 兄弟に話しかけるかどうかのテスト
	private bool talkToBrother()
	{
		// Cruel humans skip this in the morning, and only children take part.
		GameDate gd = WorldData.SaveData.Today;
		if( IsCruel && gd.IsMorning ) return false;	// 冷淡は朝話しかけない

		if( IsChild )
		{
			List<uint> brothers = profData.Brothers;
			if( brothers != null && brothers.Count > 0 )
			{
				// Brothers are scanned from the end of the list. The first found, non-hidden
				// sibling at the same home who is not yet talked to becomes the target with no
				// random roll; in the morning or at night that sibling must also be at home.
				for( int i = brothers.Count - 1; i >= 0; i-- )
				{
					HumanData you = WorldData.FindLifeHuman( brothers[i] );
					if( you != null && you.IsFetus == false && you.IsHide == false && you.HomeArea.IsEqual( HomeArea ) )	// 生きてるし、家も同じ
					{
						if( IsAlreadyTalk( you ) == true ) continue;		// 話しかた済み
						if( (gd.IsMorning || gd.IsNight) && you.NowArea.IsEqual( HomeArea ) == false ) continue;	// 外に出てる時は縄張りから出ない
						if( StartTalkMove( you ) == true ) return true;
					}
				}
			}
		}
		return false;
	}

	// 恋人に話しかけるかどうかテスト
	private bool talkToLover()
	{
		// Only unmarried humans take part, never at night and never without a date.
		if( IsMarriaged == true ) return false;		// 結婚してたらだめー　->　こっちからは終了

		GameDate gd = WorldData.SaveData.Today;
		if( gd == null || gd.IsNight == true ) return false;

		// A lover is preferred over a fiance. With neither, a possible new lover from the friend
		// list is taken without any roll.
		HumanData you = GetLover;
		if( you == null ) you = GetFiance;
		if( you != null )
		{
			if( you.IsLiving == true && you.IsDungeon == false )
			{
				int pp = 0;
				// The base is 70 if not yet talked to (in the morning, only for positive or gentle
				// humans), 20 if already talked to but in another area, and 0 otherwise.
				if( IsAlreadyTalk( you ) == false )
				{
					if( gd.IsMorning == true ) { if( IsPositive || IsGentle ) pp = 70; }
					else pp = 70;
				}
				else if( NowArea != you.NowArea ) pp = 20;
				else pp = 0;

				// Personality moves the chance by 5 either way and age lowers it. A positive,
				// gentle, prime human in the afternoon gets 70+5+5-10 = 70, while a passive,
				// cruel, old one gets 70-5-5-20 = 40.
				if( pp > 0 )
				{
					if( IsPositive ) pp += 5;
					else if( IsPassive ) pp -= 5;
					if( IsGentle ) pp += 5;
					else if( IsCruel ) pp -= 5;

					if( IsPrime ) pp -= 10;
					else if( IsOld ) pp -= 20;
				}

				// A failed roll clears the target, so nothing below runs.
				if( pp <= 0 || (UnityUtility.Random() % 100) >= pp ) you = null;
			}
		}
		else you = NewLoverInFriends;

		if( you != null )
		{
			// Even a new lover is skipped once already talked to.
			if( IsAlreadyTalk( you ) == true ) return false;
			// When the relationship can advance, the held item is dropped first. For a pair who
			// are each other's old lovers, an Engage item from the bag is held. Failing that, when
			// isGifyDaily is false and there is money, one is bought; if the hand is still empty,
			// item 2141 is added and held for ages 15 and up.
			if( TestLoveNextStep( you, true ) == true )	/// 告白プレゼント
			{
				RemoveHandItem( true );
				if( IsOldLover( you ) && you.IsOldLover( this ) )/// 復縁
				{
					ItemData item = FindBagItem( ItemType.Engage );
					if( item.IsExist == true ) SetHandItem( item, true );
					else if( isGifyDaily( you ) == false && ShopData.IsHavePresentMoney( this ) == true )
					{
						ShopData.ChoiceRandomAndBuy( this, 5, 1 );
						item = HandItem;
						if( item.IsExist == false && Age >= 15 )
						{
							item = new ItemData( 2141, 1 );
							AddItem( item );
							SetHandItem( item, true );
						}
					}
				}
			}
			else
			{
				// Otherwise an adult, non-engage gift from the bag is held, or one is bought under
				// the same isGifyDaily and money checks for ages 15 and up. The talk starts either
				// way.
				ItemData item = FindBagItem( f => f.IsAdult && f.IsGift && f.IsEngage == false );
				if( item.IsExist == true ) SetHandItem( item, true );
				else if( Age >= 15 && isGifyDaily( you ) == false && ShopData.IsHavePresentMoney( this ) == true ) ShopData.ChoiceRandomAndBuy( this, 5, 1 );
			}
			return StartTalkMove( you );
		}
		return false;
	}

	// 夫婦に話しかけるかどうかテスト
	private bool talkToHusband()
	{
		// A living spouse is required. At night the spouse must be home, and on weekday mornings
		// and afternoons both must be home.
		if( IsSingle == true ) return false;		// 結婚してないからだめー

		GameDate gd = WorldData.SaveData.Today;

		HumanData you = GetHusband;
		if( you != null && you.IsLiving == true )
		{
			if( gd.IsNight == true )
			{
				if( you.IsArrivedHome == false ) return false;
			}
			if( gd.IsHoliday == false )
			{
				if( gd.IsMorning == true || gd.IsAfternoon == true )
				{
					if( IsArrivedHome == false || you.IsArrivedHome == false )	return false;	// 両方が帰宅してる時だけ会話してください
				}
			}
			// A spouse not yet talked to starts at 70; one already talked to is sought only in
			// another area, starting from 0. Personality then adds between 5 and 15 twice. A
			// positive, gentle human meeting an untalked spouse reaches 100 and always passes,
			// while a repeat visit ranges from 10 to 30.
			int pp = 0;
			if( IsAlreadyTalk( you ) == false ) pp = 70;
			else if( NowArea == you.NowArea ) return false;

			if( IsPositive ) pp += 15;
			else if( IsPassive == false ) pp += 10;
			else pp += 5;
			if( IsGentle ) pp += 15;
			else if( IsCruel == false ) pp += 10;
			else pp += 5;

			if( pp > 0 && (UnityUtility.Random() % 100) < pp ) return StartTalkMove( you );
		}
		return false;
	}

	// 子供に話しかけるかどうかテスト
	private bool talkToChild()
	{
		// Only married humans approach their children, and cruel ones not in the morning.
		if( IsMarriaged == false ) return false;		// 結婚してないからだめー

		GameDate gd = WorldData.SaveData.Today;
		if( IsCruel && gd.IsMorning ) return false;

		List<uint> children = profData.Children;
		if( children != null && children.Count > 0 )
		{
			// Children are scanned from the last. Each is rolled separately, and the first passing
			// roll whose StartTalkMove succeeds ends the scan.
			for( int i = children.Count - 1; i >= 0; i-- )
			{
				HumanData child = WorldData.FindLifeHuman( children[i] );
				if( child != null && child.IsFetus == false && child.IsHide == false && child.HomeArea.IsEqual( HomeArea ) )	// 生きてるし、家も同じ
				{
					int	pp = 0;																		// talk parameter
					// A child already talked to is approached again only as a baby. The chance is
					// 30 for a female or 15 for a male in the same area, and 10 or 5 elsewhere.
					if( IsAlreadyTalk( child ) == true )											// 会話済みメータ
					{
						if( NowArea == child.NowArea ) { if( child.IsBaby == true ) pp = IsFemale ? 30 : 15; }	// もし同じエリアにいればしぐさの確率を上げる
						else { if( child.IsBaby == true ) pp = IsFemale ? 10 : 5; }
					}
					else
					{
						// A new talk starts at 90 for a baby, 70 for a child and 50 otherwise,
						// halved at midnight. A non-baby asleep at home drops to 5, and a child
						// who is away from home in another area drops to 0. An awake child at home
						// at midnight gets 70/2 = 35.
						if( child.IsBaby ) pp = 90;
						else if( child.IsChild ) pp = 70;
						else pp = 50;
						if( gd.IsMidNight ) pp /= 2;
						if( child.IsArrivedHome == true ) 
						{
							if( child.IsBaby == false && child.IsSleeping == true ) pp = 5;
						}
						else
						{
							if( child.NowArea.IsEqual( NowArea ) == false ) pp = 0;
						}
					}

					if( pp > 0 && (UnityUtility.Random() % 100) < pp )
					{
						if( child.IsBaby == true )	// 赤ちゃん待遇
						{
							// A hungry baby gets item 4300 put in hand; the item is added to the
							// bag first if it is missing.
							if( child.IsHungry == true )
							{
								if( IsHaveItem( 4300u ) == false ) AddItem( 4300, 1, false );
								SetHandItem( 4300, true );
							}
						}
						else if( child.IsChild == true )		// 子供待遇
						{
							// Before or on the star day, a child without a star face is offered
							// one. A star face already carried is reused; otherwise one is drawn
							// from starFaces starting at index 1 and added to the bag.
							if( gd.IsBeforeStar == true || gd.IsStarDay == true )
							{
								if( child.isHaveStarFace == false )
								{
									ItemData haveStarFace = this.haveStarFace;
									if( haveStarFace.IsExist == false )
									{
										haveStarFace = new ItemData( starFaces[ UnityUtility.RangeRandom( 1, starFaces.Length ) ], 1 );
										AddItem( haveStarFace );
									}
									SetHandItem( haveStarFace, true );
								}
							}
						}
						if( StartTalkMove( child ) == true ) return true;
					}
				}
			}
		}
		return false;
	}

	// リーダーに合わせて家を遷す
	private bool changeLeadersHouse( HumanData leader, AreaName home )
	{
		// This applies only to a non-PvP human who lives in the leader's home area, is not the
		// leader, and while more than 3 normal free houses remain. In any other case true comes
		// back and nothing changes.
		if( IsEnemyPvP == false && home.IsEnable() == true
		&&	leader != null && leader.ManId != ManId && WorldData.CountFreeHouseNormal > 3 && HomeArea.IsEqual( home ) )
		{
			HumanData husband = GetHusband;
			// The leader's spouse, parents, siblings and children stay and get true. Siblings are
			// checked only when parents are known.
			if( husband != null && leader.ManId == husband.ManId ) return true;
			List<uint> parents = profData.Parents;		// 両親で一人が同じ
			if( parents != null && parents.Count > 0 )
			{
				if( parents.FindIndex( p => p == leader.ManId ) >= 0 ) return true;
				List<uint> brothers = profData.AllBrothers;
				if( brothers != null && brothers.Count > 0 && brothers.FindIndex( b => b == leader.ManId ) >= 0 ) return true;
			}
			List<uint> childs = profData.Children;
			if( childs != null && childs.Count > 0 && childs.FindIndex( c => c == leader.ManId ) >= 0 ) return true;
			// Anyone else moves to a free house, and the method returns false. With no free house
			// they stay, and it returns true.
			AreaName free = WorldData.FreeHouse;
			if( free.IsEnable() == true )
			{
				ChangeNewHouse( free, false, false );	// 引っ越し成功
				return false;
			}
		}
		return true;
	}

	// リーダーに合わせて家を遷す
	public void ChangeLeadersHouseByGoHome()
	{
		// Skipped during dates, in dungeons and for the player. The Knights check runs before the
		// Gunners check, each against its own leader's homes.
		if( IsDate == false && IsDungeon == false && IsPlayer == false )
		{
			changeLeadersHouse( WorldData.Companys.Knights.Leader, AreaData.KnightLeaderHomes );
			changeLeadersHouse( WorldData.Companys.Gunners.Leader, AreaData.GunnerLeaderHomes );
		}
	}

	/// <summary>
	/// Counts human friends ranked above border and returns true once the count exceeds limit. With
	/// limitFriendCount at 10, IsOverLimitFriends passes a limit of 8 and becomes true at the ninth
	/// friend above Acquaintance.
	/// </summary>
	private bool isOverLimitFriends( int limit, FriendRank border )
	{
		if( ListFriends != null )
		{
			foreach( FriendInfo info in ListFriends )
			{
				if( info.IsExist == true && info.Data != null && info.Data.IsHuman == true && info.Rank > border )
				{
					if( --limit < 0 ) return true;
				}
			}
		}
		return false;
	}
	// あと２人しか加入できない状態か？
	public bool IsOverLimitFriends { get { return isOverLimitFriends( limitFriendCount - 2, FriendRank.Acquaintance ); } }
	// あと３人しか加入できない状態か？
	public bool IsOverLimitGoodFriends { get { return isOverLimitFriends( limitFriendCount - 3, FriendRank.Friends ); } }
	// あと４人しか加入できない状態か？
	public bool IsOverLimitBestFriends { get { return isOverLimitFriends( limitFriendCount - 4, FriendRank.GoodFriend ); } }

	/// <summary>一番魅力の低い友人と比較して、相手を選ぶ</summary>
	private bool testChangeFriendByCharm( HumanData you, FriendRank low )
	{
		// The scan starts from the end of the list. The first human friend ranked above low but
		// below FreshLover is the only one compared, and you is chosen only when its charm score
		// is strictly higher.
		if( you != null && ListFriends != null )
		{
			for( int i = ListFriends.Length - 1 ; i >= 0 ; --i ) // 総合Rank順に先に並んでるので一番下の者から比較すると良い。
			{
				FriendInfo info = ListFriends[i];
				if( info.IsExist == true && info.Data != null && info.Data.IsHuman == true && info.Rank > low && info.Rank < FriendRank.FreshLover )
				{
					int pt1 = CalcCharmYou( info.Data.GetHuman );
					int pt2 = CalcCharmYou( you );
					if( pt1 < pt2 ) return true;
					break;
				}
			}
		}
		return false;
	}
	/// <summary>一番魅力の低い知人と比較して、相手を選ぶ</summary>
	public bool TestChangeFriendByCharm( HumanData you ) { return testChangeFriendByCharm( you, FriendRank.Acquaintance ); }
	/// <summary>一番魅力の低い良き友人と比較して、相手を選ぶ</summary>
	public bool TestChangeGoodFriendByCharm( HumanData you ) { return testChangeFriendByCharm( you, FriendRank.Friends ); }
	/// <summary>一番魅力の低い親友と比較して、相手を選ぶ</summary>
	public bool TestChangeBestFriendByCharm( HumanData you ) { return testChangeFriendByCharm( you, FriendRank.GoodFriend ); }

	public void RecoverKing3644()
	{
		// Resets the job to ordinary people and marks the data as changed. A human still living in
		// the king homes has the family moved to a free house, the model reloaded if shown, and
		// setDisableSimleSavePC called. With no free house the home stays.
		changeFlag = true;
		jobTitle = new JobTitle( JobTitle.Index.People );
		Company = Group.People;
		if( HomeArea.IsEqual( AreaData.KingHomes ) )
		{
			AreaName free = WorldData.FreeHouse;
			if( free.IsEnable() == true )
			{
				Familys.ChangeHome( free );
				if( IsView == true ) ViewObject.ReloadModel();
				setDisableSimleSavePC();
			}
		}
	}

	// 帰還チェックで主人公がNPCを見合って、お金足りない前提で掃除と武強化を試みる
	public bool PowerupWeaponNPC()
	{
		// Only NPCs with an equipped weapon below max level qualify.
		if( IsPlayer == false && equipWeapon.IsExist == true && equipWeapon.IsLevelMax == false )	// 武器持ってて、武器強化可能な武器
		{
					int pp = 0;	// 消費pt
					int fp = 0;	// エンチャントptの上げ幅
					// Every powerup item in the bag contributes: EffectValue sums into weapon exp,
					// and cost-type points sum into money spent. With no such item, a single item
					// 3102 is used instead. Two items with effects 5 and 8 and costs 100 and 50
					// give 13 exp for 150 money.
					ItemData[] items = FindBagItems( f => f.Type == ItemType.Powerup );
					if( items == null || items.Length == 0 )
					{
						items = new ItemData[1];
						items[0] = new ItemData( 3102, 1 );		// 葦の墓って固定でいいやｗｗｗ
					}
					foreach( ItemData item in items )
					{
						fp += (int)item.EffectValue;
						if( item.PointType == ItemPointType.Cost ) pp += item.Point;
					}
					AddMoney( - pp );
					equipWeapon.AddExp( fp );
					return true;
		}
		return false;
	}

	// 結婚状態であることを再認識させる
	public void RecoverMarriage3658()
	{
		// For a married adult, the spouse's friend entry is raised to Husband if it sits lower,
		// and date reservations are cleared on both sides.
		if( IsAdult == true )
		{
			HumanData husband = GetHusband;
			if( husband != null )
			{
				if( ListFriends != null )
				{
					int index = FindFriendIndex( husband.ManId );
					if( index >= 0 )
					{
						FriendRank rank = ListFriends[index].Rank;
						if( rank < FriendRank.Husband )
						{
							ListFriends[index].ChangeFriendRank( rank, FriendRank.Husband );
							cleanDateReserve( husband );
							husband.cleanDateReserve( this );
						}
					}
				}
			}
			else
			{
				// Without a spouse, the scheduled wedding decides the expected partner, based on
				// this human's sex and which side of the wedding it is on.
				WeddingData.Info wedding = WorldData.WeddingSchedules.Find( this );
				if( wedding != null && wedding.Female != null && wedding.Male != null )
				{
					HumanData fiance = null;
					if( IsFemale == true && wedding.Female.ManId == ManId ) fiance = wedding.Male;
					else if( IsMale == true && wedding.Male.ManId == ManId ) fiance = wedding.Female;
					if( fiance != null )
					{
						HumanData you = GetFiance;
						if( you != null )
						{
							// If the current fiance is engaged back to someone, nothing changes
							// only when the two point at each other exactly as the wedding says.
							// Otherwise the wedding, this engagement and that partner's engagement
							// are cancelled.
							HumanData women = you.GetFiance;
							if( women != null )
							{
								if( you.ManId == fiance.ManId && women.ManId == ManId ) { }
								else
								{
										WorldData.WeddingSchedules.CancelWedding( wedding.Male, wedding.Female );
										WorldData.WeddingSchedules.CancelWedding( this, you );
										WorldData.WeddingSchedules.CancelWedding( women, women.GetFiance );
								}
							}
							else if( you.GetHusband != null )
							{
								// A fiance already married elsewhere cancels the wedding.
								WorldData.WeddingSchedules.CancelWedding( wedding.Male, wedding.Female );
							}
							else if( you.ManId != fiance.ManId )
							{
								// A fiance other than the wedding partner cancels both the wedding
								// and this engagement.
								WorldData.WeddingSchedules.CancelWedding( wedding.Male, wedding.Female );
								WorldData.WeddingSchedules.CancelWedding( this, you );
							}
							else
							{
								// When the fiance matches, the engagement is set again only if the
								// first friend entry holds Fiance. That entry is lowered to
								// OldLover and SetFiance runs again; if SetFiance fails, the
								// wedding is cancelled.
								if( ListFriends[0].Rank == FriendRank.Fiance )
								{
									ListFriends[0].ChangeFriendRank( FriendRank.Fiance, FriendRank.OldLover );
									if( SetFiance( you ) == true )
									{
										cleanDateReserve( you );
										you.cleanDateReserve( this );
									}
									else WorldData.WeddingSchedules.CancelWedding( wedding.Male, wedding.Female );
								}
								else WorldData.WeddingSchedules.CancelWedding( wedding.Male, wedding.Female );
							}
						}
						else
						{
							// With no fiance at all, the wedding partner is made fiance, or the
							// wedding is cancelled if that fails.
							if( SetFiance( fiance ) == true )
							{
								cleanDateReserve( fiance );
								fiance.cleanDateReserve( this );
							}
							else WorldData.WeddingSchedules.CancelWedding( wedding.Male, wedding.Female );
						}
					}
				}
			}
		}
	}

	// 戦士長の称号が無ければ、本人か自宅、または戦士長である両親か兄弟から引き継ぐ
	public void RecoverOldStriker3742()
	{
		// Adults who already hold the title, travelers and the dead are left alone.
		if( IsAdult == true && IsLiving == true && IsTraveler == false && TestTitles( Titles.Warrior ) == false )	// 訪問者か、称号保持者以外
		{
			if( IsStriker == true || IsStrikerHome == true ) SetTitles( Titles.Warrior ); // 本人か、自宅が正しいホーム
			else
			{
				// Otherwise the title comes from a parent, then from a brother, who is a striker
				// and patriarch of the Strikers. Brothers are looked at only when the parent list
				// is non-empty, and the first match ends the search.
				List<uint> parents = Profile.Parents;
				if( parents != null && parents.Count > 0 )	// もう一歩（両親からたどる）
				{
					foreach( uint parent in parents )
					{
						ProfileData pro = WorldData.FindProfile( parent );
						if( pro != null )
						{
							HumanData life = pro.LifeData;
							if( life != null && life.IsStriker == true && WorldData.Companys.Strikers.IsPatriarch( life ) == true )
							{
								SetTitles( Titles.Warrior );
								return;
							}
						}
					}

					List<uint> brothers = Profile.Brothers;
					if( brothers != null && brothers.Count > 0 )
					{
						foreach( uint brother in brothers )
						{
							ProfileData pro = WorldData.FindProfile( brother );
							if( pro != null )
							{
								HumanData life = pro.LifeData;
								if( life != null && life.IsStriker == true && WorldData.Companys.Strikers.IsPatriarch( life ) == true )
								{
									SetTitles( Titles.Warrior );
									return;
								}
							}
						}
					}
				}
			}
		}
	}

	// 染色ライトアイテムで、開始時の髪色で染め直すかをテスト
	private int getDyeColor( MasterItem what ) { if( what != null ) { int v = (int)what.EffectValue; return ( v == 0 && IsOld == false ) ? OriginalHairColor : v; } return 0; }

	// 他のセーブスロットのキャラクターで見た目を置き換える
	public override byte WrapSlotNo { get { return wrapSlotNo; } }

	/// <summary>
	/// Slot 0 means no wrap. Any other number reads that slot's character from the save data, so
	/// each Wrap getter below follows this value.
	/// </summary>
	public SaveInfo.SlotPC wrapSlotPC
	{
		get
		{
			if( wrapSlotNo > 0 ) return WorldData.SaveData.GetSlotPC( wrapSlotNo );
			return null;
		}
	}

	public SaveInfo.SlotPC WrapSlotPC { get { return wrapSlotPC; } }

	public void SetWrapSlotPC( byte slotNo )
	{
		// Only a non-zero slot that holds a saved character is kept; anything else, 0 included,
		// clears the wrap.
		if( slotNo > 0 && WorldData.SaveData.IsEmptySlot( slotNo ) == false ) wrapSlotNo = slotNo;
		else wrapSlotNo = 0;
	}

	public void ResetWrapSlotPC() { SetWrapSlotPC( 0 ); }

	public override bool IsWrapSlotPC { get { return wrapSlotNo > 0; } }

	public override string WrapName
	{
		get
		{
			// While wrapped, the given name comes from the slot's profile.
			if( wrapSlotPC != null ) return wrapSlotPC.Prof.Name;
			return Name;
		}
	}

	public override string WrapFullName
	{
		get
		{
			// The full name joins the slot's given name and its current family name through the
			// localized format.
			if( wrapSlotPC != null ) return string.Format( SystemTextExt.GetText( SystemText.FullNameFormat ), wrapSlotPC.Prof.Name, wrapSlotPC.Prof.CurFamilyData.Name );
			return FullName;
		}
	}

	public HumanData.Group WrapCompany
	{
		get
		{
			// A wrapped slot with no job reports Unknown rather than this human's company.
			if( wrapSlotPC != null ) return ( wrapSlotPC.Job != null ) ? wrapSlotPC.Job.Group : HumanData.Group.Unknown;
			return Company;
		}
	}

	public bool WrapIsAdult
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Prof.IsAdult;
			return IsAdult;
		}
	}

	public bool WrapIsMale
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Prof.IsMale;
			return IsMale;
		}
	}

	public AccessoryData WrapAccessory
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Accessory;
			return accessoryData;
		}
	}

	public AppearanceData WrapAppearance
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Appearance;
			return Appearance;
		}
	}

	public ProfileData.FaceBaseType WrapFaceBaseType
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Prof.GetFaceBaseType;
			return GetFaceBaseType;
		}
	}

	public ProfileData.FacePartsType WrapFacePartsType
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Prof.GetFacePartsType;
			return GetFacePartsType;
		}
	}

	/// <summary>
	/// While wrapped, parameters come from the slot character, so the Agility, Strength and Spirit
	/// shortcuts below report its current values.
	/// </summary>
	public override AnimalData.Param WrapParam( AnimalData.ParamCode code )
	{
		if( wrapSlotPC != null ) return wrapSlotPC.GetParam( code );
		return GetParam( code );
	}

	public override int WrapAgilityNow { get { return WrapParam( AnimalData.ParamCode.Agility ).Now; } }
	public override int WrapStrengthNow { get { return WrapParam( AnimalData.ParamCode.Strength ).Now; } }
	public override int WrapSpiritNow { get { return WrapParam( AnimalData.ParamCode.Spirit ).Now; } }

	public string WrapBaseName
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Prof.ModelBaseName;
			return Profile.ModelBaseName;
		}
	}

	public uint WrapCostumeId
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.CostumeId;
			return ViewCostumeId;
		}
	}

	public string WrapModelName
	{
		get
		{
			// Model and texture names also need the slot's costume, and they are still resolved
			// with this human passed in.
			if( wrapSlotPC != null && wrapSlotPC.Costume != null ) return wrapSlotPC.Costume.ModelName( this );
			return ModelName;
		}
	}

	public string WrapTextureName
	{
		get
		{
			if( wrapSlotPC != null && wrapSlotPC.Costume != null ) return wrapSlotPC.Costume.TextureName( this );
			return TextureName;
		}
	}

	public PersonalityData WrapPersonality
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Personality;
			return Personality;
		}
	}

	public override EnchantData WrapEnchant
	{
		get
		{
			if( wrapSlotPC != null ) return wrapSlotPC.Enchant;
			return Enchant;
		}
	}

	// 武器の構えと属性からアニメーションレイヤーを決める
	public override int WeaponLayer
	{
		get
		{
			// Layers 1 to 9 follow stance, then attribute, three per stance: one hand is 1 to 3,
			// two hands 4 to 6 and dual wield 7 to 9, each in the order slash, blow, shoot. A
			// two-handed blow weapon gives 5. No weapon, or any other stance or attribute, gives
			// 0.
			WeaponData weapon = Weapon;
			if( weapon.IsExist == true )
			{
				switch( weapon.Stance )
				{
				case global::WeaponStance.OneHand:
					switch( weapon.Attribute )
					{
					case global::WeaponAttribute.Slash:	return 1;
					case global::WeaponAttribute.Blow:	return 2;
					case global::WeaponAttribute.Shoot:	return 3;
					}
					break;
				case global::WeaponStance.TwoHand:
					switch( weapon.Attribute )
					{
					case global::WeaponAttribute.Slash:	return 4;
					case global::WeaponAttribute.Blow:	return 5;
					case global::WeaponAttribute.Shoot:	return 6;
					}
					break;
				case global::WeaponStance.DuelWield:
					switch( weapon.Attribute )
					{
					case global::WeaponAttribute.Slash:	return 7;
					case global::WeaponAttribute.Blow:	return 8;
					case global::WeaponAttribute.Shoot:	return 9;
					}
					break;
				}
			}
			return 0;
		}
	}

	// NPC専用：一番効果の高いお守りを手に持つ
	public bool SelectAmulet()
	{
		// An amulet already in hand counts as success. Otherwise the bag's amulets are sorted best
		// first and the top one is held.
		if( IsPlayer == false )
		{
			if( HandItem.IsAmulet == true ) return true;
			List<ItemData> amulets = FindBagItemList( f => f.IsAmulet );
			if( amulets != null && amulets.Count > 0 )
			{
				amulets.Sort( amuletSelectSortFunc );
				SetHandItem( amulets[0], true );
				return true;
			}
		}
		return false;
	}

	// NPC専用：手に持っているお守りを外す
	public bool RemoveHandAmulet()
	{
		// Only an amulet in hand is removed; any other hand item stays, and false is returned.
		if( IsPlayer == false )
		{
			if( HandItem.IsAmulet == true )
			{
				RemoveHandItem( true );
				return true;
			}
		}
		return false;
	}

	// 効果値、個数、IDの順で降順に並べる
	private static int amuletSelectSortFunc( ItemData x, ItemData y )
	{
		// A negative result puts x first, so the larger effect leads. With effects of 2 for x and
		// 3 for y the difference is 1, and y sorts first. Ties fall to the larger count, then to
		// the larger id.
		float effect = y.EffectValue - x.EffectValue;
		if( effect != 0f ) return ( effect > 0f ) ? 1 : -1;
		int count = y.Count - x.Count;
		if( count != 0 ) return count;
		return (int)( y.Id - x.Id );
	}
}
