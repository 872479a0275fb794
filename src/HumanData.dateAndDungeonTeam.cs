/*
 * Adds the human side of several game systems to the shared animal model: date planning, choosing
 * farm and delivery work, searching for lovers and people to introduce, item eating, smell level,
 * dungeon team forming and checks on past jobs. GoDateSpot loads a date-type-to-areas map from the
 * "DateArea" JSON the first time it is needed. It turns an option code into a date type, picks an
 * area that both people hold the dungeon license for, and starts a DateLead action. A dungeon team
 * is stored as the leader's dungeonMember list of ManID plus a dungeonLeader link on each member.
 * JoinDungeonMember and CancelTogetherDungeon update both sides, and most team accessors first
 * call checkNightDungeon, which breaks the team up at night or when the meeting area's license
 * check fails.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//==================================================
// 人間のデータ.
//==================================================
public partial class HumanData : AnimalData
{
	//==========================================
	// メソッド -デート.
	//==========================================

	// デートの試行.
	HumanData.DateType testPartner( HumanData you )
	{
		// Non-adults always get Child. For adults the checks run in this order: marriage, then
		// exact Fiance or BestFriend rank, then any rank at or above FreshLover, which counts as
		// Lover. An adult with no friend entry, or with a lower rank, gets Friend.
		if( IsAdult ){
			// 結婚している.
			if( IsHusband( you ) ){
				return HumanData.DateType.Husband;
			}
			
			// 友好関係.
			var friend_info = FindFriend( you.ManId );
			if( friend_info.IsExist ){
				switch( friend_info.Rank ){
				  case FriendRank.Fiance	: return HumanData.DateType.Fiance;
				  case FriendRank.BestFriend: return HumanData.DateType.BestFriend;
				}
				// This relies on FriendRank being ordered. Fiance and BestFriend are handled just
				// above, so they keep their own types even if they rank above FreshLover.
				if( FriendRank.FreshLover <= friend_info.Rank ){
					return HumanData.DateType.Lover;
				}
			}
			return HumanData.DateType.Friend;
		} else {
			return HumanData.DateType.Child;
		}
	}

	// エリアをランダムで返す.
	AreaName selectRandomArea( AreaName[] list )
	{
		// A null or empty list gives AreaName.unknown. GoDateSpot then finds no spot through
		// AreaNameExt.IsEnable and may still choose one from datePurpose for that date type.
		if( list != null && 0 < list.Length ){
			return AreaData.LotteryRandomArea( list );
		}
		return AreaName.unknown;
	}
	
	// デートスポット選択.
	public void GoDateSpot( HumanData chaser, int option )
	{
		var type = DateType.Unknown;
		
		// 初めて起動したら、JSON参照.
		if( datePurpose == null )
		{
			// datePurpose is filled only while it is null. If the JSON fails to load it stays
			// null, the load is tried again on the next call, and the check below stops any action
			// from starting.
			var values = ResourceLoad.Json( "DateArea" );
			if( values != null ) {
				datePurpose = new Dictionary<HumanData.DateType,List<AreaName>>();
				// The Home, MyHome and InheritStriker keys are skipped because those types take
				// their spot from a home area further down, not from this map.
				foreach( var value in values )
				{
					// 解析できないキーは無視.
					if( value.Key.Equals( "Home" ) ||
						value.Key.Equals( "MyHome" ) ||
						value.Key.Equals( "InheritStriker" )
					) continue;
					
					// エリア解析.
					string text = (string)(value.Value);
					// Each value is a comma-separated list of area names, and every entry is
					// parsed to AreaName. For example, a value holding two names separated by a
					// comma gives a two-element list for that date type.
					string[] array = text.Split( new char[]{ ',' } );
					if( array != null && 0 < array.Length ){
						List<AreaName> areas = new List<AreaName>();
						foreach( var area in array ){
							areas.Add( EnumUtility.Parse<AreaName>(area) );
						}
						// DateType格納.
						datePurpose[ EnumUtility.Parse<HumanData.DateType>(value.Key) ] = areas;
					}
				}
			}
		}
		
		AreaName spot = AreaName.unknown;
		bool noStart = false;
		// The sign of option is a flag and its size selects the type. For example, -3 selects the
		// Bar areas, but once a spot is found the type is replaced by the relationship type from
		// testPartner, so dateMode records something like Lover instead of Bar.
		if( option < 0 ){
			option = -option;
			noStart = true;
		}
		// Options outside 0 to 19 leave the type as Unknown, so no action starts. Cases 16 to 19
		// pick the spot here and skip the datePurpose lookup.
		switch( option ){
		  case 0: type = testPartner( chaser ); break;
		  case 1: type = chaser.IsMale ? HumanData.DateType.PriestMaster : HumanData.DateType.MikoMaster; break;
		  case 2: type = chaser.IsMale ? HumanData.DateType.PriestSlave : HumanData.DateType.MikoSlave; break;
		  case 3: type = HumanData.DateType.Bar; break;
		  
		  case 4: type = HumanData.DateType.Alter; break;
		  case 5: type = HumanData.DateType.Home; break;
		  case 6: type = HumanData.DateType.AtriumGarden; break;
		  case 7: type = HumanData.DateType.NiveRock; break;
		  case 8: type = HumanData.DateType.Waterfall; break;
		  case 9: type = HumanData.DateType.LuckTower; break;
		  case 10: type = HumanData.DateType.PublicSpa; break;
		  case 11: type = HumanData.DateType.Ranch; break;
		  case 12: type = HumanData.DateType.Arena1; break;
		  case 13: type = HumanData.DateType.Arena3; break;
		  
		  case 14: type = HumanData.DateType.MyHome; break;
		  case 15: type = HumanData.DateType.InheritStriker; break;

		  // Fishing areas come from the chaser if the chaser is a fish master; otherwise they come
		  // from this person.
		  case 16: type = HumanData.DateType.DateFishing; spot = selectRandomArea( AreaData.GetFishingSpotAreas( chaser.IsFishMaster ? chaser : this ) ); break;
		  case 17: type = HumanData.DateType.DatePlant; spot = selectRandomArea( AreaData.PlantAreas ); break;
		  case 18: type = HumanData.DateType.DateMine; spot = selectRandomArea( AreaData.MineAreas ); break;
		  case 19: type = HumanData.DateType.DateHerb; spot = selectRandomArea( AreaData.HerbAreas ); break;
		}
		if( type != HumanData.DateType.Unknown && datePurpose != null )
		{
			// 場所がまだ決まっていない場合、適当な場所を選ぶ.
			if( !AreaNameExt.IsEnable( spot ) ){
				// 家.
				if( type == HumanData.DateType.Home ){
					// Home means the chaser's home, while MyHome and InheritStriker use this
					// person's own HomeArea.
					spot = chaser.HomeArea;
				}
				// マイホーム.
				else if( type == HumanData.DateType.MyHome || type == HumanData.DateType.InheritStriker ){
					spot = HomeArea;
				}
				else if( datePurpose.ContainsKey( type ) ){
					// The entry is copied so that RemoveAll below does not shrink the shared list
					// stored in datePurpose.
					var area_list = new List<AreaName>( datePurpose[ type ] );
					// Areas are filtered first by this person's dungeon license and then by the
					// chaser's. The second pass runs only if the first left something.
					if( 0 < area_list.Count )
					{
						// ドロップ場所の制限解放をしていなければ、リストから消す.
						area_list.RemoveAll(
							(AreaName a) => { return !AreaData.TestDungeonLicense( this, a, true, false ); }
						);
						// 制限解放の対象者がいなければ、リストから消す.
						if( 0 < area_list.Count )
						{
							// 主に、ダンジョン.
							area_list.RemoveAll(
								(AreaName a) => { return !AreaData.TestDungeonLicense( chaser, a, true, false ); }
							);
						}
					}
					if( 0 < area_list.Count ){
						// Picks one of the areas that survived both license filters. If none are
						// left, the spot stays unknown and no date starts.
						spot = area_list[ UnityUtility.RangeRandom( 0, area_list.Count ) ];
					} else {
						spot = AreaName.unknown;
					}
				}
			}

			if( AreaNameExt.IsEnable( spot ) ){
				// noStartフラグがtrueなら、通常の誘い.
				if( noStart ){
					type = testPartner( chaser );
				}
				// The date type is stored as a byte before DateLead is set up with the chosen
				// target area.
				dateMode = (byte)type;
				setActionData( ActionData.ActionCode.DateLead, spot );
			}
		}
	}
	
	// デート復帰.
	public bool RecoverDateLead()
	{
		// A DateLead is issued again only when a date type is active, the current action is still
		// DateLead, its target is valid, and this person is not there yet. In that case it returns
		// true, and in every other case it returns false.
		if( NowDateType != HumanData.DateType.Unknown && actionData != null && actionData.Action == ActionData.ActionCode.DateLead ){
			if( AreaNameExt.IsEnable( actionData.TargetArea ) ){
				if( !AreaNameExt.IsEqual( actionData.TargetArea, NowArea ) ){
					// ToStart.
					setActionData( ActionData.ActionCode.DateLead, actionData.TargetArea );
					return true;
				}
			}
		}
		return false;
	}
	
	// 家族チェック.
	public bool TestFamily( HumanData you )
	{
		// 同じ家.
		if( AreaNameExt.IsEqual( HomeArea, you.HomeArea ) ){
			return true;
		}
		// 同じ苗字の相手.
		if( this.FamilyId != 0 ){
			if( this.FamilyId == you.FamilyId ){
				return true;
			}
			// 血縁関係.
			if( BloodData.TestSpeakRelation3( this, you ) ){
				return true;
			}
		}
		return false;
	}

	//==========================================
	// メソッド.
	//==========================================
	
	public bool StartFarmMove( string option )
	{
		// Wheat and Vegetable are matched against their enum names and the other options against
		// fixed strings. A null, empty or unknown option leaves None, which falls back to a random
		// choice at the end.
		ActionData.ActionCode action = ActionData.ActionCode.None;
		if( !string.IsNullOrEmpty( option ) ){
			if( option == ActionData.ActionCode.Wheat.ToString() ){
				action = ActionData.ActionCode.Wheat;
			}
			else if( option == ActionData.ActionCode.Vegetable.ToString() ){
				action = ActionData.ActionCode.Vegetable;
			}
			else if( option == "Tropical" ){
				action = ActionData.ActionCode.Tropical;
			}
			else if( option == "Atrium" ){
				action = ActionData.ActionCode.Atrium;
			}
			// 牧場.
			else if( option == "Lada" ){
				// CleanPoo needs no item 960 in hand and a non-empty poo area list. It also needs
				// either this person to be standing in one of those areas or Rank to be below the
				// area count plus 4. For example, with 2 areas and Rank 5, 5 < 6, so CleanPoo is
				// chosen.
				if( CountItem( 960 ) == 0 ){
					var area_list = WorldData.DropData.ListAreaPoo();
					if( area_list != null && 0 < area_list.Count ){
						if( 0 <= area_list.FindIndex( (AreaName p) => { return AreaNameExt.IsEqual( p, NowArea ); } )
						 || Rank < area_list.Count + 4	// ポーイの記録残数.
						){
							action = ActionData.ActionCode.CleanPoo;
						}
					}
				}
				if( action == ActionData.ActionCode.None ){
					var feeds = WorldData.DropData.FindFeeds( AreaData.LadaHouse );
					// With fewer than 8 feeds at LadaHouse, the choice is Shed when holding item
					// 960, Fodder for adult farmers, and Brushing for everyone else. With 8 or
					// more feeds, the ranch animals are checked for milking instead.
					if( feeds.Count < 8 ){
						if( 0 < CountItem( 960 ) ){
							action = ActionData.ActionCode.Shed;
						} else {
							if( IsAdult && Company == HumanData.Group.Farmer ){
								action = ActionData.ActionCode.Fodder;
							} else {
								action = ActionData.ActionCode.Brushing;
							}
						}
					}
					// ブラシ、搾乳.
					else {
						// 牧場内にいる全動物.
						bool is_target = false;
						// Milking is chosen as soon as any ranch animal has Happy above 0;
						// otherwise Brushing is chosen.
						foreach( var animal in WorldData.GetLadaListAll ){
							if( 0 < animal.Happy ){
								is_target = true;
								break;
							}
						}
						if( is_target ){
							action = ActionData.ActionCode.Milking;
						}
						// ブラシ.
						else {
							action = ActionData.ActionCode.Brushing;
						}
					}
				}
			}
			// チーズ関係.
			else if( option == "Cheese" ){
				// Only adult farmers get a cheese action: MatureCheese when holding item 920 or
				// 921, otherwise MakeCheese. Anyone else falls through to the random fallback.
				if( IsAdult && Company == HumanData.Group.Farmer ){
					if( IsHaveItem( 920 ) || IsHaveItem( 921 ) ){
						action = ActionData.ActionCode.MatureCheese;
					} else {
						action = ActionData.ActionCode.MakeCheese;
					}
				}
			}
		}
		if( action == ActionData.ActionCode.None ){
			// The fallback is an even split: a roll below 500 out of 0 to 1000 gives Vegetable,
			// and anything else gives Wheat.
			if( UnityUtility.RangeRandom( 0, 1000 ) < 500 ){
				action = ActionData.ActionCode.Vegetable;
			} else {
				action = ActionData.ActionCode.Wheat;
			}
		}
		return setActionData( action, this, AreaName.unknown );
	}

	// 配達.
	public bool StartDelivery( AreaName goal )
	{
		// An invalid goal returns false. When away from the goal, the result of StartFreeMove is
		// returned, and a failed move also ends in false. The delivery action itself is chosen
		// only once NowArea equals the goal.
		if( AreaNameExt.IsEnable( goal ) )
		{
			if( !AreaNameExt.IsEqual( NowArea, goal ) ){
				if( StartFreeMove( goal ) ){
					return true;
				}
			}
			// 到着確認.
			else {
				switch( Company ){
				  // Farmers deliver by location and day: at area_workshop_f they get MatureCheese,
				  // when Today.ValueDay is 4 they get Granary, and otherwise NormalDelivery. Every
				  // other company maps to a single fixed action.
				  case HumanData.Group.Farmer:
					if( AreaNameExt.IsEqual( goal, AreaName.area_workshop_f ) ){
						return setActionData( ActionData.ActionCode.MatureCheese, this, AreaName.unknown );
					}
					// 穀物庫.
					if( WorldData.SaveData.Today.ValueDay == 4 ){
						return setActionData( ActionData.ActionCode.Granary, this, AreaName.unknown );
					}
					// 通常渡し.
					return setActionData( ActionData.ActionCode.NormalDelivery, this, AreaName.unknown );
				  case HumanData.Group.Knight:
					return setActionData( ActionData.ActionCode.StockBold, this, AreaName.unknown );
				  case HumanData.Group.Striker:
					return setActionData( ActionData.ActionCode.StockCraft, this, AreaName.unknown );
				  case HumanData.Group.Temple:		// 神殿は香水職人なので保管庫.
					return setActionData( ActionData.ActionCode.ExtractPerfume, this, AreaName.unknown );
				  case HumanData.Group.Gunner:
					return setActionData( ActionData.ActionCode.StockMedicine, this, AreaName.unknown );
				  default:
					return setActionData( ActionData.ActionCode.NormalDelivery, this, AreaName.unknown );
				}
			}
		}
		return false;
	}
	
	// 友好度から、新しく付き合えそうな相手を探す.
	public HumanData NewLoverInFriends {
		get {
			// Only living people who can take a lover get a result; all others get null.
			if( IsLiving && IsCanLover ){
				HumanData you = null;
				if( ListFriends != null ){
					foreach( FriendInfo info in ListFriends ){
						// One friend entry with null Data stops the whole search with null, so the
						// all-humans pass below is skipped as well.
						if( info.Data == null ){
							// Friendsのデータに異常がある場合は中断.
							return null;
						}
						var hd = info.Data.GetHuman;
						// その友達が生きていて、恋人ではなく、条件に合った相手か.
						if( hd != null && hd.IsLiving && !hd.IsEngaged && BloodData.IsCanLover( this, hd ) ){
							// 話したことがあるなら、一番歳が近い相手を選んでいく.
							if( info.IsAlreadyTalk ){
								// 異性の候補がすでに登録されているなら比較対象.
								if( you != null )
								{
									// Among friends already talked to, a single candidate is
									// preferred over a non-single one. When both have the same
									// status, the one closest in age wins, and on a tie the
									// earlier one stays. For example, at Age 25 with a current
									// pick aged 30 (gap 5), a friend aged 22 (gap 3) replaces it.
									bool you_single = you.IsSingle;
									bool hd_single = hd.IsSingle;
									// 結婚済みと、非ソロの異性とでは、
									if( !you_single && hd_single ){
										// 独身の方を優先.
									}
									// 結婚済みと、ソロの異性とでは、
									else if( you_single && !hd_single ){
										// 来た順に.
										continue;
									}
									// 恋愛要素として相手の方が若い方が良い.
									else {
										// 歳が近い方.
										int now = Mathf.Abs( this.Age - you.Age );
										int tar = Mathf.Abs( this.Age - hd.Age );
										if( now <= tar )
										{
											continue;
										}
									}
								}
								you = hd;	// same.
							}
							// 話したことがないなら、すぐに決定.
							else {
								// The first eligible friend this person has never talked to is
								// returned at once, ahead of any talked-to candidate found so far.
								return hd;
							}
						}
					}
					// Any friend candidate wins here. Otherwise the search runs over every human,
					// with you still null.
					if( you != null ){
						return you;
					}
				}

				// フレンドに異性が見当たらない時、フレンドと関係なく総当たり.
				foreach( var man in WorldData.Companys.DictHumans.Values ){
					// 生きていて、恋人と一緒でなく、敵でもなく、話したことがない異性か.
					if( man.IsLiving && !man.IsEngaged && !man.IsEnemyPvP && BloodData.IsCanLover( this, man ) ){
						// This empty branch skips people where talk has happened in either
						// direction, so the second pass keeps only strangers, chosen by the
						// closest age with ties keeping the earlier one.
						if( IsAlreadyTalk( man ) || man.IsAlreadyTalk( this ) ){
						} else {
							// 異性の候補がすでに登録されているなら比較対象.
							if( you != null )
							{
								// 歳が近い方.
								int now = Mathf.Abs( this.Age - you.Age );
								int tar = Mathf.Abs( this.Age - man.Age );
								if( now <= tar )
								{
									continue;
								}
							}
							you = man;	// same.
						}
					}
				}
				
				return you;
			}
			return null;
		}
	}
		
	// 妊娠したことは知っているか.
	public bool IsAlreadyReportPregnancy( HumanData man, bool test = true )
	{
		// With test true this only reads the flag. With test false it sets the flag, marks the
		// data changed, disables the player's simple save and returns true. The result is false if
		// man is null or is not a friend. The next two methods follow the same pattern for their
		// own flags.
		if( man != null ){
			int index = FindFriendIndex( man.ManId );
			if( 0 <= index ){
				if( test ){
					return ListFriends[ index ].IsKnownPregnancy;
				} else {
					changeFlag = true;
					ListFriends[ index ].IsKnownPregnancy = true;
					if( IsPlayer ){
						WorldData.SetDisableSimleSavePC();
					}
					return true;
				}
			}
		}
		return false;
	}

	// 出産5日前を知っているか.
	public bool IsAlreadyReportBorn5( HumanData man, bool test = true )
	{
		// Same read-or-set pattern as IsAlreadyReportPregnancy, applied to IsKnownBornLeft5.
		if( man != null ){
			int index = FindFriendIndex( man.ManId );
			if( 0 <= index ){
				if( test ){
					return ListFriends[ index ].IsKnownBornLeft5;
				} else {
					changeFlag = true;
					ListFriends[ index ].IsKnownBornLeft5 = true;
					if( IsPlayer ){
						WorldData.SetDisableSimleSavePC();
					}
					return true;
				}
			}
		}
		return false;
	}

	// 男の子の祈祷を知っているか.
	public bool IsAlreadyReportKitoku5( HumanData man, bool test = true )
	{
		// Same read-or-set pattern as IsAlreadyReportPregnancy, applied to IsKnownKitoku.
		if( man != null ){
			int index = FindFriendIndex( man.ManId );
			if( 0 <= index ){
				if( test ){
					return ListFriends[ index ].IsKnownKitoku;
				} else {
					changeFlag = true;
					ListFriends[ index ].IsKnownKitoku = true;
					if( IsPlayer ){
						WorldData.SetDisableSimleSavePC();
					}
					return true;
				}
			}
		}
		return false;
	}

	// 紹介済みか.
	public bool IsIntroduceYou( HumanData man )
	{
		if( man != null ){
			var friend = FindFriend( man.ManId );
			if( friend.IsExist ){
				return friend.IsIntroduce;
			}
		}
		return false;
	}

	// 紹介キャッシュのクリア.
	public void CleanIntroduceCache()
	{
		// The cache does not record which you it was built for. A later GetIntroduceIndex call for
		// a different person reuses the old list until this runs.
		listIntroduce = null;
	}
	
	// 恋の紹介役としての性別チェック.
	void updateIntroduce( HumanData you )
	{
		// The list is built only when no cache exists. It is not rebuilt when friends change.
		if( you != null && listIntroduce == null && ListFriends != null )
		{
			listIntroduce = new List<HumanData>();
			ProfileData.SexCode isei = you.Isei;
			foreach( var info in ListFriends )
			{
				if( info.Data != null && info.Data.IsHuman ){
					HumanData hd = info.Data.GetHuman;
					// A candidate must be a living adult of you's opposite sex, single, not you,
					// and living in a different home area. The inner check also requires no lover,
					// no friendship with you, and no blood relation to you.
					if( hd != null && hd.ManId != you.ManId && hd.IsLiving && hd.Sex == isei && hd.IsAdult && hd.IsSingle && !AreaNameExt.IsEqual( hd.HomeArea, you.HomeArea ) ){
						if( hd.GetAllLover == null &&	// まだ恋人がいない.
							!you.FindFriend( hd.ManId ).IsExist &&	// プレイヤーと知り合いでもない.
							!BloodData.TestSpeakRelation3( you, hd )	// 血縁関係にない.
						 ){
							// ok.
							listIntroduce.Add( hd );
						}
					}
				}
			}
		}
	}
	
	// 紹介候補を参照.
	public HumanData GetIntroduceIndex( HumanData you, int index )
	{
		if( you != null && ListFriends != null )
		{
			updateIntroduce( you );
			// An index outside the list returns null, so callers can step index up from 0 until
			// null comes back.
			if( listIntroduce != null && 0 < listIntroduce.Count && 0 <= index && index < listIntroduce.Count )
			{
				return listIntroduce[ index ];
			}
		}
		return null;
	}
	
	// 神殿解雇・引退条件.
	bool testEndTemple {
		get {
			if( ListFriends != null )
			{
				// Only the current priest or miko slave can qualify. The check looks at the first
				// friend entry, which must exist, be alive and reach a rank that depends on
				// personality: BestFriend if cruel, GoodFriend if gentle, and Friends otherwise.
				if( WorldData.Companys.Temples.WhoPriestSlave == AnimalId ||
					WorldData.Companys.Temples.WhoMikoSlave == AnimalId
				){
					var info = ListFriends[ 0 ];
					if( info.IsExist && info.Data != null && info.Data.IsLiving )
					{
						// Try To 解雇・引退.
						if( IsCruel ){
							if( FriendRank.BestFriend <= info.Rank ){
								return true;
							}
						} else if( IsGentle ){
							if( FriendRank.GoodFriend <= info.Rank ){		// とても好き.
								return true;
							}
						} else {
							if( FriendRank.Friends <= info.Rank ){
								return true;
							}
						}
					}
				}
			}
			return false;
		}
	}
	
	// ストライカー終了条件.
	HumanData testEndStriker {
		get {
			// The check applies to people who are old, or inactive and past their prime. It
			// returns the first adult child found alive by FindLifeHuman, in Profile.Children
			// order.
			if( Profile.IsOld || (IsInactive && Profile.IsOverPrime) )
			{
				List<uint> children = Profile.Children;
				if( children != null ){
					foreach( var i in children )
					{
						HumanData child = WorldData.FindLifeHuman( i );
						if( child != null && child.IsAdult ){
							return child;
						}
					}
				}
			}
			return null;
		}
	}
	
	// 新規恋人候補を検索する.
	HumanData scanNewLover {
		get {
			HumanData result = null;
			List<HumanData> list = new List<HumanData>();
			foreach( HumanData man in WorldData.Companys.DictHumans.Values )
			{
				if( man.ManId == AnimalId ){
					continue;
				}
				// A candidate must be a living adult of this person's opposite sex who is single,
				// has no fiance, is not a PvP enemy and has never been talked to.
				if( man.IsLiving && man.IsAdult && GetHuman.Isei == man.Sex && man.GetFiance == null && man.IsSingle && !man.IsEnemyPvP && !IsAlreadyTalk( man ) ){
					// A player is kept as a fallback and the scan goes on. A candidate with no
					// lover at all is returned at once. Candidates who already have lovers go into
					// a random draw, and only when that draw is empty is the player, or null,
					// returned.
					if( man.IsPlayer ){
						result = man;
						continue;
					}
					// まだ誰かと恋仲にあるか?
					if( man.GetAllLover == null ){
						// 一人目はすぐに決定.
						return man;
					}
					// 恋人がいる相手は抽選候補.
					list.Add( man );
				}
			}
			if( list.Count > 0 ){
				return list[ UnityUtility.RangeRandom( 0, list.Count ) ];
			}
			return result;
		}
	}
	
	// 会話すべき相手.
	HumanData getSystemTalk { get {
		HumanData result;
		
		// Company-specific targets are checked first. Temple slaves who meet the end condition get
		// the next slave candidate from Temples, strikers get an adult child as successor, and
		// migrant travelers get the player if the player is a friend.
		switch( Company )
		{
		  case Group.Temple:
			if( testEndTemple ){
				if( WorldData.Companys.Temples.WhoPriestSlave == ManId ){
					return WorldData.Companys.Temples.ScanNewPriestSlaveCandidate;
				}
				if( WorldData.Companys.Temples.WhoMikoSlave == ManId ){
					return WorldData.Companys.Temples.ScanNewMikoSlaveCandidate;
				}
			}
			break;
		  case Group.Striker:
			if( (result = testEndStriker) != null )
			{
				return result;
			}
			break;
		  case Group.Traveler:
			if( IsMigrantFlag ){
				// 一期一会の挨拶.
				var info_p = FindFriend( PlayerId );
				if( info_p.IsExist ){
					return WorldData.PlayerData;
				}
			}
			break;
		}

		// For adults, having no lover leads to scanNewLover. A single person returns the lover
		// only when positive. A non-single person returns the lover only when they have no
		// children, share NowArea with the lover and have arrived home.
		if( IsAdult ){
			// まず、付き合う.
			result = GetAllLover;
			if( result == null ){
				return scanNewLover;
			}
			if( IsSingle ){
				if( IsPositive ){
					return result;
				}
			}
			// 相手と子がいない場合でも、「家が近いしね」
			else if( Profile.CountChild == 0 && NowArea == result.NowArea && IsArrivedHome ){
				return result;
			}
		}
		return null;
	} }

	public override bool StartFreeMove( AreaName goal = AreaName.unknown )
	{
		// Only an open-ended move, with an unknown goal, can be turned into a talk. A target that
		// has already been talked to is skipped, and a failed StartTalkMove also falls back to the
		// base free move.
		if( AreaNameExt.IsUnknown( goal ) )
		{
			var theHuman = getSystemTalk;
			if( theHuman != null )
			{
				if( IsAlreadyTalk( theHuman ) ){
					// 話し済みは対象外.
				} else {
					// まず話しかける.
					if( StartTalkMove( theHuman ) ){
						return true;
					}
				}
			}
		}

		// ok.
		return base.StartFreeMove( goal );
	}
	
	// フィッシング最大値.
	public int FishingTensionMax
	{
		get {
			// Integer division truncates. For example, stats of 120, 100 and 80 give 300 / 5 + 100
			// = 160. Agriculture and the farmer costume each add 50, and an equipped enchant adds
			// its FishingRecovery value.
			int value = ( AgilityNow + StrengthNow + SpiritNow ) / 5 + 100;
			// 農作業台.
			if( IsAgriculture ){
				value += 50;
			}
			// 農民服.
			if( IsFarmerCostume ){
				value += 50;
			}
			// 釣能草.
			if( IsEquipEnchant ){
				value += (int)GetEnchantEffectValue( ItemType.FishingRecovery );
			}
			return value;
		}
	}
	
	// 顔ベースタイプ情報.
	public ProfileData.FaceBaseType GetFaceBaseType { get {
		return Profile.GetFaceBaseType;
	} }

	// 顔パーツタイプ情報.
	public ProfileData.FacePartsType GetFacePartsType { get {
		return Profile.GetFacePartsType;
	} }

	// 顔パーツ変更.
	public override void ChangeFace( int face )
	{
		// A face value of 0 means no change, so TalkData is not called.
		if( face != 0 ){
			TalkData.ChangeFaceParts( this, face );
		}
	}

	//------------------------------------------
	// アイテム摂取.
	//------------------------------------------
	
	// 食事.
	public override bool EatItem( MasterItem what )
	{
		if( what != null )
		{
			changeFlag = true;
			
			// 機嫌と空腹と経験値.
			if( what.Type == ItemType.StatusUp ){
				AddAllParamExp( (int)what.EffectValue );
			} else {
				uint work_id = (uint)what.EffectValue;
				MasterFood record = Master.GetFoodRecord( work_id );
				if( record != null ){
					// 機嫌値.
					int work = record.Happy;
					if( work != 0 ){
						int now = Happy;
						// While Happy is strictly between -115 and 115, now plus work is passed to
						// UnityUtility.Range with -114 and 114 as bounds. A value at or beyond
						// ±115 goes through AddHappy instead.
						if( -115 < now && now < 115 ){
							Happy = UnityUtility.Range( -114, 114, now + work );
						} else {
							AddHappy( work );
						}
					}
					// 空腹値.
					work = record.Manpuku;
					if( work != 0 ){
						Hungry = Hungry + work;
					}
					uint pow;
					// Each non-zero experience field goes to its own parameter: ExpSpeed to
					// Agility, ExpStamina to Strength and ExpSpirit to Spirit.
					if( ( pow = record.ExpSpeed ) != 0 ){
						AddParamExp( ParamCode.Agility, (int)pow );
					}
					if( ( pow = record.ExpStamina ) != 0 ){
						AddParamExp( ParamCode.Strength, (int)pow );
					}
					if( ( pow = record.ExpSpirit ) != 0 ){
						AddParamExp( ParamCode.Spirit, (int)pow );
					}
				}
			}
			
			// 性格変化.
			switch( what.Id ){
			  case 2000:
				if( UnityUtility.RangeRandom( 0, 1000 ) < 100 ){		// 一応確率.
					personality.DecGentle();
				}
				break;
			  case 2001:
				if( UnityUtility.RangeRandom( 0, 1000 ) < 200 ){		// 一応確率.
					personality.DecGentle();
				}
				break;
			}
			
			// デート以外は、行動を終了する.
			switch( actionData.Action )
			{
			  case ActionData.ActionCode.DateLead:
			  case ActionData.ActionCode.DateChase:
				// デートは終わらせない.
				break;
			  default:
				actionData.SetFinish();
				break;
			}

			return true;
		}
		return false;
	}

	//==================================
	// メソッド -Smell.
	//==================================
	
	// 匂いのレベルをセットする.
	public Smell MySmell {
		get		{ return (Smell)mySmell; }
		set {
			// Setting the same level does nothing. A player who crosses from below Bad to Bad or
			// above completes the FirstSmell achievement. Every real change marks the data changed
			// and refreshes permanent effects.
			if( MySmell != value ){
				// Smell解放.
				if( IsPlayer && (Smell)mySmell < Smell.Bad && Smell.Bad <= value ){
					CompleteAchievement( AchievementData.Kind.FirstSmell );
				}

				mySmell = (byte)value;
				changeFlag = true;
				
				updatePermanencyEffect();
			}
		}
	}
	
	// にお◯である.
	public bool IsNoneSmell	 { get { return (Smell)mySmell == Smell.None ? true : false; } }
	// にお◯である.
	public bool IsGoodSmell	 { get { return MySmell == Smell.Good ? true : false; } }
	// 臭いである.
	public bool IsStinking	 { get { return Smell.Bad <= (Smell)mySmell ? true : false; } }
	
	// にお◯にする.
	public void ResetSmell()	{ MySmell = Smell.None; }
	
	// にお◯になる.
	public Smell IncPerfume()
	{
		// Steps one enum value upward until it reaches Hell, and relies on Smell's numeric order.
		if( MySmell != Smell.Hell ){
			MySmell = (Smell)( (int)MySmell + 1 );
		}
		return MySmell;
	}
	
	// 匂いが控えめになる.
	public Smell DecPerfume()
	{
		// Only Good drops back to None; Bad and Hell stay as they are.
		if( MySmell == Smell.Good ){
			MySmell = Smell.None;
		}
		return MySmell;
	}
	
	// 匂い悪い.
	public Smell SetBadSmell()
	{
		// None becomes Bad and any other level, Good included, becomes Hell. The BadSmell mood
		// penalty is applied in every case.
		if( (Smell)mySmell == Smell.None ){
			MySmell = Smell.Bad;
		} else {
			MySmell = Smell.Hell;
		}
		AddHappy( HappyData.Type.BadSmell );
		return MySmell;
	}

	//==================================
	// メソッド -Dungeon.
	//==================================

	// ダンジョンに行けるかどうか.
	public override bool IsCanDungeon {
		get {
			// Students and adults can go, but only while alive.
			if( IsLiving ){
				if( IsStudent || IsAdult ){
					return true;
				}
			}
			return false;
		}
	}

	// 出征フラグを設定.
	public override void SetDungeonFlag( bool value )
	{
		// Entering clears OutDungeon and sets the Dungeon and NeedSaveBattle flags.
		if( value ){
			clrHumanFlags( HumanData.humanFlags.OutDungeon );
			setBasicFlags( AnimalData.animalFlags.Dungeon );
			setBasicFlags( AnimalData.animalFlags.NeedSaveBattle );
		} else {
			// クリアーの時に行動取り消ししたくないので、以下を適用させよう.
			bool flag = IsDungeon;		
			clrBasicFlags( AnimalData.animalFlags.Dungeon );
			if( flag ){
				setHumanFlags( HumanData.humanFlags.OutDungeon );
				ResetAction();
			}

			ResetWrapSlotPC();
		}
		changeFlag = true;
		setDisableSimleSavePC();
	}
	
	// ダンジョンにいく行程をキャンセルした.
	public bool IsOutNowDungeon {
		get {
			return chkHumanFlags( HumanData.humanFlags.OutDungeon );
		}
	}

	// ダンジョンの意思をリセット.
	public void ClearOutDungeon()
	{
		clrHumanFlags( HumanData.humanFlags.OutDungeon );
		// Also clears afterDateMan, so the dungeon intent and that stored value are reset
		// together.
		afterDateMan = 0;
	}
	
	// シフトで、誰が行かなかった事になるか.
	public int GetDungeonAbortValue {
		get {
			return personality.GetRetireRateDungeon;
		}
	}
	
	// 集合し終わったか？
	public bool IsArrivedWithDungeon {
		get {
			AreaName want = AreaName.unknown;
			// The leader uses its own meeting area and a member uses the leader's. Both accessors
			// can disband the team first, and with no known target the result is false.
			if( IsDungeonLeader ){
				want = (AreaName)wantDungeon;
			} else {
				HumanData leader = DungeonLeader;
				if( leader != null ){
					want = (AreaName)leader.wantDungeon;
				}
			}
			if( want != AreaName.unknown ){
				return AreaNameExt.IsEqual( NowArea, want );
			}
			return false;
		}
	}
	
	// 夜か解放条件外なら、ダンジョン集合を解散する.
	bool checkNightDungeon()
	{
		// Fires at night or when TogetherDungeon fails the license check for this person. It
		// returns true in that case even if this person has no team.
		if( WorldData.SaveData.Today.IsNight ||
			!AreaData.IsDungeonLicense( TogetherDungeon, this )
		){
			HumanData leader = null;
			// A leader clears every member in its own list and then itself, all with clean=true. A
			// member has no list, so only its own fields are cleared.
			if( dungeonMember != null && 0 < dungeonMember.Count ){
				leader = this;
			} else if( dungeonLeader != null ){
				leader = dungeonLeader.Data;
			}
			if( leader != null )
			{
				if( dungeonMember != null && 0 < dungeonMember.Count ){
					// List構造.
					foreach( var who in dungeonMember ){
						who.Data.CancelTogetherDungeon( null, true );
					}
				}
				this.CancelTogetherDungeon( null, true );
			}
			return true;
		}
		return false;
	}
	
	//------------------------------------------
	// アクセス.
	//------------------------------------------
	
	// 集合場所.
	public AreaName TogetherDungeon { get { return (AreaName)wantDungeon; } set { changeFlag = true; wantDungeon = (ushort)value; } }
	
	// リーダーの仲間.
	public List<HumanData> TeamDungeons {
		get {
			// This empty branch means the team was just disbanded, so null is returned.
			if( checkNightDungeon() ){
			}
			else if( dungeonMember != null && 0 < dungeonMember.Count ){
				List<HumanData> team = new List<HumanData>();
				foreach( var who in dungeonMember ){
					// Members with null Data are skipped, and repeated ManIds are kept once. An
					// empty result returns null instead of an empty list.
					if( who.Data != null ){
						if( 0 < team.Count ){
							// 同じメンバーがいたら対象外.
							if( 0 <= team.FindIndex( (HumanData f) => { return f.ManId == who.Who; } ) ){
								// same member.
								continue;
							}
						}
						team.Add( who.Data );
					}
				}
				if( 0 < team.Count ){
					return team;
				}
			}
			return null;
		}
	}
	
	// ダンジョンリーダー.
	public bool IsDungeonLeader {
		get {
			// A leader is anyone with a non-empty member list after the night and license check.
			if( checkNightDungeon() ){
			}
			else if( dungeonMember != null && 0 < dungeonMember.Count ){
				return true;
			}
			return false;
		}
	}
	public HumanData DungeonLeader {
		get {
			if( checkNightDungeon() ){
			}
			else if( dungeonLeader != null ){
				return dungeonLeader.Data;
			}
			return null;
		}
	}
	
	// ダンジョンメンバー.
	public bool IsDungeonMember {
		get {
			if( checkNightDungeon() ){
			}
			else if( dungeonLeader != null ){
				return true;
			}
			return false;
		}
	}
	
	// ダンジョン集合で、プレイヤーが関わっているか.
	public bool IsDungeonWithPC {
		get {
			// Players and people already in a dungeon always get false. So does anyone when it is
			// night, when no meeting area is set, or when already standing at the meeting area.
			if( !IsPlayer && !IsDungeon ){
				// 夜なら参加できないのでキャンセル.
				if( checkNightDungeon() ){
				}
				// 集合場所が決まっていない.
				else if( AreaNameExt.IsUnknown( (AreaName)wantDungeon ) ){
				}
				// 集合場所についていたら、キャンセル.
				else if( AreaNameExt.IsEqual( NowArea, (AreaName)wantDungeon ) ){
				}
				// チームに参加しているなら、リーダーがプレイヤーか.
				else if( IsDungeonMember ){
					return dungeonLeader.Data.IsPlayer;
				}
				// チームを作っているなら、メンバーにプレイヤーがいるか.
				else if( dungeonMember != null && 0 < dungeonMember.Count ){
					return dungeonMember.FindIndex( (ManID d) => { return d.Data.IsPlayer; } ) >= 0 ? true : false;
				}
			}
			return false;
		}
	}
	
	// 他人混合ダンジョンに参加できるか？
	public bool IsJoinDungeon {
		get {
			if( checkNightDungeon() ){
				return false;
			}
			if( IsDungeonMember ){
				return false;
			}
			// A leader with 2 members is full, which matches the limit JoinDungeonMember enforces,
			// and a member cannot join another team.
			if( dungeonMember != null && 2 <= dungeonMember.Count ){
				return false;
			}
			return true;
		}
	}
	
	//------------------------------------------
	// ダンジョン参加査定.
	//------------------------------------------

	// メンバー参加リスト個人情報を登録する. リーダーへの登録.
	public bool JoinDungeonMember( HumanData man, bool testOnly )
	{
		// This person is the leader and man is the joiner. The join is refused if man leads a team
		// of his own or if either side already has a leader. The same man cannot be added twice,
		// because his dungeonLeader is set on the first join.
		if( checkNightDungeon() ){
			return false;
		}
		if( man.dungeonMember != null && 0 < man.dungeonMember.Count ){
			// 自分が人数を集めているようでは登録しない.
			return false;
		}
		if( dungeonLeader == null && man.dungeonLeader == null ){
			if( dungeonMember != null ){
				// もう充足しているなら、登録しない.
				if( 2 <= dungeonMember.Count ){
					return false;
				}
			} else {
				// 登録できるなら、Listを作る.
				if( testOnly ){
					return true;
				} else {
					dungeonMember = new List<ManID>();
				}
			}
			
			if( !testOnly ){
				changeFlag = true;
				dungeonMember.Add( new ManID( man ) );
				// Both links are written together, the leader's member entry and the member's
				// leader link, and the achievement is awarded on every real join.
				man.dungeonLeader = new ManID( this );
				
				setDisableSimleSavePC();
				man.setDisableSimleSavePC();
				
				CompleteAchievement( AchievementData.Kind.Party );
			}
			return true;
		}
		return false;
	}
	
	// 組んだが、クリアーしたので解放する.
	public void CancelTogetherDungeon( HumanData man, bool clean )
	{
		// 強制リセット.
		if( clean ){
			// clean=true clears only this person's leader, members and meeting area, and man is
			// ignored.
			changeFlag = true;
			dungeonLeader = null;
			dungeonMember = null;
			wantDungeon = 0;
			
			setDisableSimleSavePC();
		}
		
		else if( man != null ){
			// メンバーが解除. リーダーへの解除.
			if( dungeonLeader != null ){
				// When this person is a member of man, it drops its own link and removes itself
				// from man's list. If the list becomes empty, man's list and meeting area are
				// cleared too.
				if( dungeonLeader.Who == man.ManId ){
					changeFlag = true;
					dungeonLeader = null;
					man.dungeonMember.RemoveAll( (ManID r) => { return r.Who == ManId; } );
					if( man.dungeonMember.Count == 0 ){
						man.dungeonMember = null;
						man.wantDungeon = 0;
					}
					man.setDisableSimleSavePC();
				}
			}
			// リーダーが解除. メンバーへの解除.
			else if( dungeonMember != null && man.dungeonLeader != null ){
				// When this person leads man, the reverse happens: man's link is cleared and man
				// is removed from this list, and an empty list also clears the meeting area.
				if( man.dungeonLeader.Who == ManId ){
					changeFlag = true;
					man.dungeonLeader = null;
					dungeonMember.RemoveAll( (ManID r) => { return r.Who == man.ManId; } );
					if( dungeonMember.Count == 0 ){
						dungeonMember = null;
						wantDungeon = 0;
					}
					man.setDisableSimleSavePC();
				}
			}
		}
	}
	
	// 集合.
	public void WarpTogetherDungeon()
	{
		// 集合.
		if( checkNightDungeon() )
		{}
		else if( IsDungeonLeader && !WorldData.SaveData.Today.IsNight )
		{
			AreaName dng = (AreaName)wantDungeon;
			// 集合場所が未設定ならワープしない.
			if( !AreaNameExt.IsUnknown( dng ) ){
				if( !AreaNameExt.IsEqual( NowArea, dng ) ){
					// The leader and each member warp separately, each only if
					// testWarpTogetherDungeon allows it. Members can therefore arrive even when
					// the leader stays behind.
					if( testWarpTogetherDungeon( dng, this ) ){
						ChangeCurrentArea( dng, true );
					}
				}
				// メンバー移送.
				foreach( var who in dungeonMember ){
					if( who != null ){
						HumanData mem = who.Data;
						if( testWarpTogetherDungeon( dng, mem ) ){
							mem.ChangeCurrentArea( dng, true );
						}
					}
				}
			}
		}
	}
	// ダンジョン地にワープできる人か.
	private bool testWarpTogetherDungeon( AreaName dng, HumanData hd )
	{
		// To warp, a person must be alive, not in critical condition, not in an event, not
		// carrying a baby and not the player. They must also be away from the target, not already
		// in a dungeon, and hold its license.
		if( hd != null && hd.IsLiving && !hd.IsCriticalCondition && !hd.IsEvent && !hd.IsHaveBaby && !hd.IsPlayer ){
			// 現在地と設定が違う場合とか.
			if(	!AreaNameExt.IsEqual( hd.NowArea, dng ) ){
				if( !hd.IsDungeon ){
					// 解放条件に違反してないか.
					if( AreaData.TestDungeonLicense( hd, dng, true, false ) ){
						return true;
					}
				}
			}
		}
		return false;
	}

	//==================================
	// メソッド -経歴.
	//==================================

	// 過去の肩書きに含まれるか.
	private bool testOldFighter( List<JobTitle.Index> list )
	{
		// Returns true as soon as any index in the list appears among the old job labels.
		foreach( var index in list ){
			if( jobTitle.TestOldLabel( index ) ){
				return true;
			}
		}
		return false;
	}

	// 騎士経験者.
	public bool IsKnightOld {
		get {
			// Counts both current membership in the company and a matching earned title. The
			// Striker and Gunner checks below follow the same rule.
			if( Company == HumanData.Group.Knight ){
				return true;
			}
			if( TestTitles( HumanData.Titles.SwordMan ) ){
				return true;
			}
			return false;
		}
	}

	// ストライカー経験者.
	public bool IsStrikerOld {
		get {
			if( Company == HumanData.Group.Striker ){
				return true;
			}
			if( TestTitles( HumanData.Titles.Warrior ) ){
				return true;
			}
			return false;
		}
	}

	// ガンナー経験者.
	public bool IsGunnerOld {
		get {
			if( Company == HumanData.Group.Gunner ){
				return true;
			}
			if( TestTitles( HumanData.Titles.Gunner ) ){
				return true;
			}
			return false;
		}
	}
}
