/*
 * Runs the effect of a finished talk between two characters, chosen by an integer code, and
 * changes their relationships, dates, items, money, quests, pregnancies and dungeon plans. Execute
 * looks the code up in funcTables, clears the shared saveFlag, runs the handler, then adds one
 * impression point in each direction and saves the player data if the handler set saveFlag and a
 * player took part. Handlers that trigger scripted scenes only record a label and two owners
 * through makeEvent. A later call to StartEvent plays that scene visibly or hands it to the
 * schedule manager silently, then clears the record. GetDungeonList picks a shared dungeon from a
 * JSON table, using a ranked group list for each participant.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// All state here is static and shared across every talk. Only one pending event (eventLabel,
/// eventOwner1, eventOwner2) is held, so a second makeEvent before StartEvent replaces the first.
/// saveFlag is only meaningful for the duration of one Execute call.
/// </summary>
public static class TalkEffect
{
	/// <summary>
	/// Price multipliers passed to MasterItem.RatePrice by buyTravelGiftH, buyTravelGiftR and
	/// buyTravelGiftL respectively.
	/// </summary>
	public const float GiftHighPrice = 1.3f;
	public const float GiftNormalPrice = 1.0f;
	public const float GiftLowPrice = 0.7f;

	/// <summary>
	/// Label of the scene queued by makeEvent. Unknown means nothing is pending, which isMakeEvent
	/// checks.
	/// </summary>
	private static ScheduleSystem.EventLabel eventLabel;
	/// <summary>
	/// First owner of the queued scene. It is passed first to both AreaController.MakeEvent and
	/// AddTalkEventArg, and handlers choose whether the speaker or the listener goes here.
	/// </summary>
	private static AnimalData eventOwner1;
	private static AnimalData eventOwner2;


	/// <summary>上昇なし</summary>
	private static void exeNone(AnimalData speaker, AnimalData listener, int option)
	{
	}

	/// <summary>明日のデート予定を組む</summary>
	private static void exeReservedDate(AnimalData speaker, AnimalData listener, int option)
	{
		// A reservation is made only when both are humans and neither already has a date for
		// tomorrow, so an existing reservation is never overwritten.
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null && spk.TomorrowDate == null && lsn.TomorrowDate == null)
		{
			// Both records get the same hour and area so the two sides of the reservation agree;
			// each one points at the other person.
			GameDate.Hour hour = GameDate.Hour.Afternoon;
			List<AreaName> areas = AreaData.RendezvousAreas;
			// The area is drawn at random from the rendezvous list, using the list count as the
			// upper bound of the index draw.
			AreaName area = areas[UnityUtility.RangeRandom(0, areas.Count)];
			spk.TomorrowDate = new HumanData.CoupleDate(lsn, hour, area);
			lsn.TomorrowDate = new HumanData.CoupleDate(spk, hour, area);
		}
	}

	/// <summary>デートを始める</summary>
	private static void exeStartDate(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// An option of zero or less continues a date that was already reserved for today. Both
			// people must hold a TodayDate and each must be the other's active couple, otherwise
			// nothing happens. A positive option creates an impromptu date instead.
			if (option <= 0)
			{
				if (spk.TodayDate == null || lsn.TodayDate == null)
				{
					return;
				}
				HumanData couple = spk.GetActiveCouple;
				if (couple == null || couple.ManId != lsn.ManId)
				{
					return;
				}
				couple = lsn.GetActiveCouple;
				if (couple == null || couple.ManId != spk.ManId)
				{
					return;
				}
				// The date achievement counts only on the reserved-date path and only when a
				// player is one of the pair.
				if (speaker.IsPlayer || listener.IsPlayer)
				{
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Date, 1);
				}
			}
			else
			{
				// An impromptu date is refused if either person already has a date today. It is
				// set for the current hour in the speaker's current area.
				if (spk.TodayDate != null || lsn.TodayDate != null)
				{
					return;
				}
				GameDate.Hour hour = WorldData.SaveData.Today.ValueHour;
				AreaName area = spk.NowArea;
				spk.TodayDate = new HumanData.CoupleDate(lsn, hour, area);
				lsn.TodayDate = new HumanData.CoupleDate(spk, hour, area);
			}
			// The listener always leads and the speaker follows, and the listener walks to the
			// date spot with the option passed through. exeStartDateSpeaker swaps the arguments to
			// reverse these roles.
			lsn.BeginDateMarkLeader();
			spk.BeginDateMarkChaser();
			lsn.GoDateSpot(spk, option);
		}
	}

	/// <summary>
	/// Shared by every handler that must end a running date before doing something else. The true
	/// flag is passed through unchanged to TalkData.ExitDate.
	/// </summary>
	private static void exitDate(HumanData hdSpk, HumanData hdLsn)
	{
		TalkData.ExitDate(hdSpk, hdLsn, true);
	}

	/// <summary>デートから抜ける</summary>
	private static void exeExitDate(AnimalData speaker, AnimalData listener, int option)
	{
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>
	/// The four re-employment handlers follow the same pattern: they queue a scene with the speaker
	/// as first owner, then end any date between the two.
	/// </summary>
	private static void exeNewPriestMaster(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewPriestMaster, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	private static void exeNewMikoMaster(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewMikoMaster, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	private static void exeNewPriestSlave(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewPriestSlave, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	private static void exeNewMikoSlave(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.NewMikoSlave, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>恋人になる</summary>
	private static void exeNewLover(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// The 100-point impression boost is one-way, from speaker to listener, and is applied
			// before SetLover whether or not that call succeeds.
			spk.AddImpression(lsn, 100);
			// IsNewPeople is raised only when SetLover reports success and the speaker is a
			// traveler.
			if (spk.SetLover(lsn) && spk.IsTraveler)
			{
				spk.IsNewPeople = true;
			}
		}
	}

	/// <summary>
	/// Raises the speaker's lover stage toward the listener to HandLover. The next two handlers do
	/// the same with KissLover and OldLover.
	/// </summary>
	private static void exeStepupLove2(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			spk.StepupLove(lsn, FriendRank.HandLover);
		}
	}

	private static void exeStepupLove3(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			spk.StepupLove(lsn, FriendRank.KissLover);
		}
	}

	private static void exeStepupLove4(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			spk.StepupLove(lsn, FriendRank.OldLover);
		}
	}

	/// <summary>婚約する</summary>
	private static void exeEngage(AnimalData speaker, AnimalData listener, int option)
	{
		// Queues LoverDate10 with the speaker as first owner. exeProposeEvent queues the same
		// label with the owners reversed.
		makeEvent(ScheduleSystem.EventLabel.LoverDate10, speaker, listener);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>結婚する</summary>
	private static void exeMarriage(AnimalData speaker, AnimalData listener, int option)
	{
		// Marriage is set from the speaker's side with the listener's human record. The true flag
		// is passed as given.
		speaker.SetHusband(listener.GetHuman, true);
	}

	/// <summary>前の子供が育っているか</summary>
	public static bool TestLastChild(HumanData mama)
	{
		// Returns false for a null mother. Otherwise it returns true unless she is married and her
		// last recorded child still exists and is age 0, a fetus or a baby. Example: a married
		// woman whose last child is a baby gets false, while an unmarried woman, a zero LastChild
		// id, or a child record no longer found in the world all give true.
		if (mama != null)
		{
			if (mama.IsMarriaged)
			{
				uint lastId = mama.Profile.LastChild;
				if (lastId != 0u)
				{
					AnimalData last = WorldData.FindAnimal(lastId);
					if (last != null)
					{
						HumanData child = last.GetHuman;
						if (child != null)
						{
							if (child.Age == 0 || child.IsFetus || child.IsBaby)
							{
								return false;
							}
						}
					}
				}
			}
			return true;
		}
		return false;
	}

	private static bool pregnantCheckerBaby(AreaName chkHome, HumanData chkMan)
	{
		// Counts only a human in the same home area who is not a PvP enemy. The caller scans every
		// animal in the world with this test to see whether a fetus or baby already lives in that
		// home.
		if (chkMan != null && chkMan.IsEnemyPvP == false && AreaNameExt.IsEqual(chkMan.HomeArea, chkHome))
		{
			if (chkMan.IsFetus || chkMan.IsBaby)
			{
				return true;
			}
		}
		return false;
	}

	private static bool pregnantCheckerRoyal(HumanData mama, HumanData papa)
	{
		// The royal rule applies only when both king and prince exist and share a home area. In
		// every other case the couple passes.
		HumanData king = WorldData.SaveData.KingData.Data;
		HumanData prince = WorldData.SaveData.KingData.PrinceData;
		if (prince != null && king != null)
		{
			if (AreaNameExt.IsEqual(prince.HomeArea, king.HomeArea) == false)
			{
				return true;
			}
			HumanData other;
			// A couple that includes the prince is checked against the king's household, and a
			// couple that includes a king is checked against the prince's. Any other couple
			// passes.
			if (mama.ManId == prince.ManId || papa.ManId == prince.ManId)
			{
				other = king;
			}
			else if (mama.IsKing || papa.IsKing)
			{
				other = prince;
			}
			else
			{
				return true;
			}
			// The other royal household blocks conception if its member is pregnant, if that
			// member is male and the partner returned by GetHusband is pregnant, or if
			// TestLastChild says its last child has not grown yet.
			if (other.IsPregnancy)
			{
				return false;
			}
			if (other.IsMale)
			{
				HumanData wife = other.GetHusband;
				if (wife != null && wife.IsPregnancy)
				{
					return false;
				}
			}
			if (TestLastChild(other) == false)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>子供ができない状態か</summary>
	public static bool TestInfertility(HumanData mama, bool disableLifeCheck = false)
	{
		// Returns true when the woman cannot conceive now. Anything other than an adult,
		// non-pregnant female on a day with no baby yet born in the world (TodayBaby is 0) is
		// infertile at once.
		if (mama != null && mama.IsFemale && mama.IsAdult && mama.IsPregnancy == false && WorldData.SaveData.TodayBaby == 0u)
		{
			// Without a spouse from GetHusband the code falls through to the final return true.
			HumanData papa = mama.GetHusband;
			if (papa != null && mama != null)
			{
				// The lifespan test in WorldData.TestMakeBabyLife can be skipped with
				// disableLifeCheck.
				if (disableLifeCheck == false && WorldData.TestMakeBabyLife(mama) == false)
				{
					return true;
				}
				bool isPlayer = mama.IsPlayer || papa.IsPlayer;
				int maxChildren;
				// The child cap depends on housing. With 8 or more free normal houses it is 6, or
				// 2 if either partner is old. With fewer houses, player couples are capped at 2
				// and NPC couples at 0. Example: an NPC couple with 7 free houses gets a cap of 0,
				// so the count test below always fails and the method returns true.
				if (WorldData.CountFreeHouseNormal >= 8)
				{
					if (papa.IsOld || mama.IsOld)
					{
						maxChildren = 2;
					}
					else
					{
						maxChildren = 6;
					}
				}
				else if (isPlayer)
				{
					maxChildren = 2;
				}
				else
				{
					maxChildren = 0;
				}

				if (mama.Familys.CountChildren < maxChildren)
				{
					// When under the cap, each remaining check can still block: an ungrown last
					// child, the royal household rule, and a fetus or baby already in the home.
					if (TestLastChild(mama) == false)
					{
						return true;
					}
					if (pregnantCheckerRoyal(mama, papa) == false)
					{
						return true;
					}
					bool checkHome = false;
					// Only Royal and Striker members, or anyone whose home area is a Residence,
					// are subject to the one-infant-per-home scan.
					switch (mama.Company)
					{
						case HumanData.Group.Royal:
						case HumanData.Group.Striker:
							checkHome = true;
							break;
						default:
							if (AreaData.GetHomeKeyword(mama.HomeArea) == AreaData.HomeCategory.Residence)
							{
								checkHome = true;
							}
							break;
					}
					if (checkHome)
					{
						bool found = false;
						// Scans every animal in the world and stops at the first fetus or baby
						// sharing the mother's home area.
						foreach (AnimalData animal in WorldData.DictAnimals.Values)
						{
							if (pregnantCheckerBaby(mama.HomeArea, animal.GetHuman))
							{
								found = true;
								break;
							}
						}
						if (found)
						{
							return true;
						}
					}
					// False here is the only path meaning a child can be conceived.
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>子供ができる</summary>
	private static void exeMakeChild(AnimalData speaker, AnimalData listener, int option)
	{
		// The speaker is taken as the father and the listener as the mother. Both must be adult
		// humans.
		HumanData papa = speaker.GetHuman;
		HumanData mama = listener.GetHuman;
		if (papa != null && papa.IsAdult && mama != null && mama.IsAdult)
		{
			// If the listener is not female the roles swap. If the speaker is not female either,
			// nothing happens.
			if (mama.IsFemale == false)
			{
				mama = papa;
				papa = listener.GetHuman;
				if (mama.IsFemale == false)
				{
					return;
				}
			}

			// The heart particle shows whenever a player is involved, before fertility is checked,
			// so it appears even when no child results.
			if (speaker.IsPlayer || listener.IsPlayer)
			{
				AreaRoot root = AreaRoot.FindAreaRoot();
				if (root != null && root.TalkPanel != null)
				{
					root.TalkPanel.CreateParticle(TalkPanel.ParticleType.HeartRanbuParticle);
				}
			}

			if (TestInfertility(mama, false))
			{
				return;
			}

			// For player pairs the Make achievement is counted before the dice roll, but not while
			// initial world data is being built. NPC pairs may only conceive at night and return
			// early by day.
			if (speaker.IsPlayer || listener.IsPlayer)
			{
				if (WorldData.IsMakingInitialData == false)
				{
					WorldData.Achievement.UpdateCount(AchievementData.Condition.Make, 1);
				}
			}
			else if (WorldData.SaveData.Today.IsNight == false)
			{
				return;
			}

			bool isPlayer = mama.IsPlayer || papa.IsPlayer;
			int babyCount = WorldData.Companys.BabyCount;
			int children = mama.Familys.CountChildren;
			int rate;
			// The rate is in thousandths. A first child is certain for royals or a striker home.
			// Otherwise it falls as the world's baby count rises, and player couples get double
			// the NPC rate. Example: a player couple, no children, 12 babies in the world gives
			// 600, a 60% chance.
			if (children == 0)
			{
				if (mama.IsRoyal || papa.IsRoyal || mama.IsStrikerHome)
				{
					rate = 1000;
				}
				else if (babyCount < 10)
				{
					rate = isPlayer ? 800 : 400;
				}
				else if (babyCount <= 16)
				{
					rate = isPlayer ? 600 : 300;
				}
				else
				{
					rate = isPlayer ? 400 : 200;
				}
			}
			else if (children == 1)
			{
				// For a second child the rate is halved by integer division when either partner is
				// old. Example: an NPC couple with 5 world babies and an old partner gets 300 / 2
				// = 150.
				if (babyCount < 10)
				{
					rate = isPlayer ? 600 : 300;
				}
				else if (babyCount <= 16)
				{
					rate = isPlayer ? 300 : 150;
				}
				else
				{
					rate = isPlayer ? 200 : 0;
				}
				if (rate > 0)
				{
					if (papa.IsOld || mama.IsOld)
					{
						rate /= 2;
					}
				}
			}
			else if (children < 6)
			{
				if (babyCount < 10)
				{
					rate = isPlayer ? 400 : 200;
				}
				else if (babyCount <= 16)
				{
					rate = isPlayer ? 200 : 0;
				}
				else
				{
					rate = isPlayer ? 100 : 0;
				}
				if (rate > 0)
				{
					// From the third to the sixth child, Prime halves the rate and takes
					// precedence over Old, which sets it to 0.
					if (papa.IsPrime || mama.IsPrime)
					{
						rate /= 2;
					}
					else if (papa.IsOld || mama.IsOld)
					{
						rate = 0;
					}
				}
			}
			else
			{
				// Six or more children never conceive here, whatever TestInfertility allowed.
				return;
			}

			// Succeeds when the roll in 0..999 is below the rate. The baby's sex comes from
			// NextBabySex and its name is generated for that sex.
			if (UnityUtility.RangeRandom(0, 1000) < rate)
			{
				ProfileData.SexCode sex = WorldData.SaveData.NextBabySex;
				string name = NameData.Name(sex);
				HumanData baby = WorldData.CreateBaby(mama, name, sex, false);
				if (baby != null)
				{
					// Recording the baby's id in TodayBaby makes TestInfertility refuse every
					// other conception while it stays nonzero.
					WorldData.SaveData.TodayBaby = baby.ManId;
				}
			}
		}
	}

	/// <summary>相手全肯定</summary>
	private static void exeLikeImpression(AnimalData speaker, AnimalData listener, int option)
	{
		// The boost is asymmetric: 10000 from speaker to listener and 5000 back, on top of the +1
		// each way from Execute.
		speaker.AddImpression(listener, 10000);
		listener.AddImpression(speaker, 5000);
	}

	/// <summary>結婚式の予約をして婚約する</summary>
	public static void OpenProposePanel(HumanData spk, HumanData lsn)
	{
		if (spk != null && lsn != null)
		{
			// SetWedding returns null when no wedding can be booked, in which case nothing else
			// happens.
			WeddingData.Info info = WorldData.WeddingSchedules.SetWedding(spk, lsn);
			if (info != null)
			{
				// The reservation panel opens only when a player is the bride or groom, and it
				// opens before the engagement is attempted.
				if (info.Male.IsPlayer || info.Female.IsPlayer)
				{
					AreaRoot root = AreaRoot.FindAreaRoot();
					if (root != null)
					{
						root.AddWeddingReservationPanel(null);
					}
				}
				// If the engagement is refused, the just-booked wedding is cancelled so no
				// reservation remains without a fiance.
				if (spk.SetFiance(lsn) == false)
				{
					WorldData.WeddingSchedules.CancelWedding(spk, lsn);
				}
			}
		}
	}

	private static void exeChallengeEngage(AnimalData speaker, AnimalData listener, int option)
	{
		OpenProposePanel(speaker.GetHuman, listener.GetHuman);
		exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>乗り換え</summary>
	private static void exeSwapPC(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		// Only a player speaker can switch control to the listener. The swap panel opens in Talk
		// mode and the talk panel is closed behind it.
		if (spk != null && lsn != null && spk.IsPlayer)
		{
			AreaRoot root = AreaRoot.FindAreaRoot();
			if (root != null)
			{
				root.AddSwapPlayerPanel(AreaRoot.SwapPlayerMode.Talk, lsn);
				if (root.TalkPanel != null)
				{
					root.TalkPanel.Close();
				}
			}
		}
	}

	/// <summary>戦う</summary>
	private static void exeBattle(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			HumanData player;
			HumanData enemy;
			// The player side becomes the player fighter. When neither side is a player both stay
			// null, and the NPC branch below runs instead of a real battle.
			if (spk.IsPlayer)
			{
				player = spk;
				enemy = lsn;
			}
			else if (lsn.IsPlayer)
			{
				player = lsn;
				enemy = spk;
			}
			else
			{
				enemy = null;
				player = null;
			}

			// Any date is ended first. Then each side gains 70% of its own MaxFatigue with integer
			// division, e.g. 55 * 7 / 10 = 38.
			exitDate(spk, lsn);
			spk.AddFatigue(spk.MaxFatigue * 7 / 10);
			lsn.AddFatigue(lsn.MaxFatigue * 7 / 10);

			if (player != null && enemy != null)
			{
				// A player fight creates a FreeBattle, closes the talk panel and saves the player
				// data. Two NPCs instead each gain 200 weapon-based experience in all parameters.
				AreaController.Instance.CreateBattle(MatchData.Group.FreeBattle, player, enemy, 0u);
				closeTalkPanel();
				if (player.IsPlayer || enemy.IsPlayer)
				{
					WorldData.SavePC(false, true);
				}
			}
			else
			{
				spk.AddAllParamExpFromWeapon(200);
				lsn.AddAllParamExpFromWeapon(200);
			}
		}
	}

	private static bool changeFriendRank(HumanData spk, HumanData lsn, FriendRank now, FriendRank next)
	{
		if (spk != null && lsn != null)
		{
			// Only the speaker's view of the relationship is changed, and only if it is currently
			// at now. The result is false for missing humans, and the handlers below ignore it.
			return spk.ChangeFriendRank(lsn, now, next);
		}
		return false;
	}

	private static void exeChangeFriend1(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Acquaintance, FriendRank.Friends);
	}

	private static void exeChangeFriend2(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Friends, FriendRank.GoodFriend);
	}

	private static void exeChangeFriend3(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.GoodFriend, FriendRank.BestFriend);
	}

	private static void exeChangeFriend4(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.BestFriend, FriendRank.GoodFriend);
	}

	private static void exeChangeFriend5(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// The speaker side is called with false and the listener side with true, so the two
			// directions are not handled identically.
			spk.Lover2Friend(lsn, false);
			lsn.Lover2Friend(spk, true);
		}
	}

	private static void exeChangeFriend6(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Acquaintance, FriendRank.DontLike);
	}

	private static void exeChangeFriend7(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.DontLike, FriendRank.Disagreeable);
	}

	private static void exeChangeFriend8(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Disagreeable, FriendRank.Rival);
	}

	/// <summary>手持ちアイテムを渡す(useなら使わせる)</summary>
	private static void giveUse(AnimalData speaker, AnimalData listener, ItemType it, bool use)
	{
		// Moves one unit of the speaker's held item to the listener. ItemType.None as it accepts
		// any held type. The speaker's hand is emptied only when the last unit is gone.
		HumanData spk = speaker != null ? speaker.GetHuman : null;
		if (spk != null && listener != null)
		{
			ItemData item = spk.HandItem;
			if (item.IsExist)
			{
				if (it == ItemType.None || item.Type == it)
				{
					spk.AddItem(item.Id, -1, false);
					if (spk.CountItem(item.Id) <= 0)
					{
						spk.RemoveHandItem(true);
					}

					if (listener.IsHuman)
					{
						HumanData lsn = listener.GetHuman;
						// Item 4400 is placed in the listener's hand without being added to the
						// listener's inventory. Every other item gains one inventory unit first.
						if (item.Id != 4400u)
						{
							lsn.AddItem(item.Id, 1, false);
						}
						lsn.SetHandItem(item, true);

						// With use, the listener tries to use the item at once. When the giver is
						// the player, the matching IsGave flag is raised for costumes and the four
						// accessory slots.
						bool used = false;
						if (use)
						{
							used = lsn.UseItem(item.Item);
							if (spk.IsPlayer)
							{
								if (item.IsCostume)
								{
									lsn.IsGaveCostume = true;
								}
								else if (item.IsAccessory)
								{
									switch (item.GetAccessoryType())
									{
										case AccessoryType.Glass:
											lsn.IsGaveGlass = true;
											break;
										case AccessoryType.Shoulder:
											lsn.IsGaveShoulder = true;
											break;
										case AccessoryType.Head:
											lsn.IsGaveHead = true;
											break;
										case AccessoryType.Hip:
											lsn.IsGaveHip = true;
											break;
									}
								}
							}
						}

						// Gifts add EffectValue2 as impression when it is positive, complete the
						// speaker's Gift achievement and set the speaker's daily gift mark toward
						// the listener.
						if (item.IsGift)
						{
							int imp = (int)item.EffectValue2;
							if (imp > 0)
							{
								lsn.AddImpression(spk, imp);
							}
							spk.CompleteAchievement(AchievementData.Kind.Gift);
							// An NPC who was meant to use a None- or Engage-type gift and could
							// not loses the unit again, so the gift does not stay in the
							// inventory.
							if (lsn.IsPlayer == false && use && used == false)
							{
								if (item.Type == ItemType.None || item.Type == ItemType.Engage)
								{
									lsn.AddItem(item.Id, -1, false);
								}
							}
							spk.SetGifyDaily(lsn);
						}

						// NPC listeners never keep the item in hand after the exchange. A player
						// listener keeps holding it.
						if (lsn.IsPlayer == false)
						{
							lsn.RemoveHandItem(true);
						}
					}
					else if (listener.IsImu)
					{
						ImuData imu = listener.GetImu;
						if (use)
						{
							// For an imu, use applies the item by type. Food returns a gift item
							// to the speaker, who holds it and plays the get animation if the
							// speaker is a visible player. Dye, costume and accessory apply only
							// when TestItemFlag allows that item.
							switch (item.Type)
							{
								case ItemType.ImuFood:
									{
										ItemData gift = imu.EatImuFood(item.Item);
										if (gift.IsExist)
										{
											spk.AddItem(gift);
											spk.SetHandItem(gift.Id, true);
											if (speaker.IsPlayer && speaker.IsView)
											{
												spk.HumanObject.StartItemGetAction(gift, false);
											}
										}
									}
									break;
								case ItemType.ImuDye:
									if (imu.TestItemFlag(item.Item))
									{
										imu.ChangeBodyColor((byte)item.EffectValue);
									}
									break;
								case ItemType.Costume:
									if (imu.TestItemFlag(item.Item))
									{
										imu.SetCostume(item.Id);
										if (imu.IsView)
										{
											imu.ViewObject.ReloadModel();
										}
									}
									break;
								case ItemType.Accessory:
									if (imu.TestItemFlag(item.Item))
									{
										imu.SetAccessory(item.Id);
									}
									break;
							}
						}
						else
						{
							imu.EatItem(item.Item);
						}
					}

					// Set whenever the held item matched and one unit left the speaker, so Execute
					// saves if a player was involved.
					saveFlag = true;
				}
			}
		}
	}

	private static void exeYouEquipCostume(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.Costume, true);
	}

	private static void exeYouEquipAccessory(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.Accessory, true);
	}

	private static void exeYouUseMyItem(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.None, true);
	}

	private static void exeGiveItem(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.None, false);
	}

	private static void exeYouChangeColor(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.Dye, true);
	}

	/// <summary>髪型を変える</summary>
	private static void exeYouChangeStyle(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		// Requires the speaker to hold a barber item. With a player on either side the hair change
		// panel opens. Between NPCs the barber item is passed and used directly.
		if (spk != null && lsn != null && spk.HandItemType == ItemType.Barber)
		{
			if (spk.IsPlayer || lsn.IsPlayer)
			{
				AreaRoot root = AreaRoot.FindAreaRoot();
				if (root != null)
				{
					root.AddHairChangePanel(spk, lsn, 0, null);
				}
			}
			else
			{
				giveUse(speaker, listener, ItemType.Barber, true);
			}
		}
	}

	/// <summary>相手の行き先へついていく</summary>
	private static void exeMoveCopy(AnimalData speaker, AnimalData listener, int option)
	{
		// The speaker follows only when the listener's destination is neither where the speaker
		// already is nor where the speaker is already heading.
		if (listener.GoalArea != speaker.NowArea && listener.GoalArea != speaker.GoalArea)
		{
			speaker.StartFreeMove(listener.GoalArea);
		}
	}

	/// <summary>ダンジョン仲間に加える</summary>
	private static void exeAddMember(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		// A dungeon must already be stored in the speaker's TogetherDungeon, for example by
		// exeSaveDungeon. Both set off only if the listener actually joined.
		if (spk != null && lsn != null && spk.TogetherDungeon.IsEnable())
		{
			if (spk.JoinDungeonMember(lsn, false))
			{
				spk.GoTogetherDungeon();
				lsn.GoTogetherDungeon();
			}
		}
	}

	private static void exeCarryBaby(AnimalData speaker, AnimalData listener, int option)
	{
	}

	/// <summary>手持ちアイテムを売る</summary>
	private static void exeSaleHandItem(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			ItemData item = spk.HandItem;
			if (item.IsExist)
			{
				// The buyer pays 70% of the list price with integer division, e.g. 250 becomes
				// 175. A price of 0 after rounding, or a buyer with too little money, cancels the
				// sale.
				int price = item.Price * 7 / 10;
				if (price > 0 && lsn.Money >= price)
				{
					lsn.AddMoney(-price);
					spk.AddMoney(price);
					spk.AddItem(item.Id, -1, false);
					// Unlike giveUse, the seller's hand is cleared even if more units of the item
					// remain.
					spk.RemoveHandItem(true);
					lsn.AddItem(item.Id, 1, false);
				}
			}
		}
	}

	private static void exeNewQuestLibrary(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData stw = speaker.GetSteward;
		HumanData lsn = listener.GetHuman;
		// Only a Library steward speaking to a player grants a library quest. option picks which
		// candidate ScanNewStewardQuest returns, and 0 means none was found.
		if (stw != null && lsn != null && stw.Company == StewardData.Group.Library && lsn.IsPlayer)
		{
			uint questId = lsn.ScanNewStewardQuest(stw, option);
			if (questId != 0u)
			{
				lsn.BeginQuest(questId, stw);
			}
		}
	}

	private static void exeNewQuestTavern(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData stw = speaker.GetSteward;
		HumanData lsn = listener.GetHuman;
		if (stw != null && lsn != null && stw.Company == StewardData.Group.Tavern && lsn.IsPlayer)
		{
			uint questId = lsn.ScanNewStewardQuest(stw, option);
			if (questId != 0u)
			{
				lsn.BeginQuest(questId, stw);
			}
		}
	}

	private static void exeEndQuestLibrary(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData stw = speaker.GetSteward;
		HumanData lsn = listener.GetHuman;
		if (stw != null && lsn != null && stw.Company == StewardData.Group.Library && lsn.IsPlayer)
		{
			// option selects which of the player's current library quests is completed. Null means
			// there is nothing to complete.
			MasterQuest quest = lsn.GetCurrentLibraryQuest(option);
			if (quest != null)
			{
				lsn.TalkMissionComplete(quest);
			}
		}
	}

	private static void exeEndQuestTavern(AnimalData speaker, AnimalData listener, int option)
	{
		StewardData stw = speaker.GetSteward;
		HumanData lsn = listener.GetHuman;
		if (stw != null && lsn != null && stw.Company == StewardData.Group.Tavern && lsn.IsPlayer)
		{
			MasterQuest quest = lsn.GetCurrentTavernQuest(option);
			if (quest != null)
			{
				lsn.TalkMissionComplete(quest);
			}
		}
	}

	/// <summary>服を脱ぐ</summary>
	private static void exeTakeOffCostume(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		uint id = 0;

		// For NPCs the current costume id is remembered, so the unit can be removed from inventory
		// after taking it off. Players keep the item.
		if (spk != null && spk.IsPlayer == false)
		{
			id = spk.CostumeData.Current;
		}
		// The model reloads only when SetCostume reported a change and the character is on screen.
		if (speaker.SetCostume(0) && speaker.IsView)
		{
			speaker.ViewObject.ReloadModel();
		}

		if (id > 0)
		{
			spk.AddItem(id, -1, false);
		}
	}

	/// <summary>メガネを外す</summary>
	private static void exeTakeOffAccessory1(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		uint id = 0;

		if (spk != null && spk.IsPlayer == false)
		{
			// Same pattern for the glass slot: an NPC loses the removed accessory from inventory,
			// a player keeps it.
			id = spk.GetCurrentAccessory(AccessoryType.Glass);
		}
		speaker.RemoveAccessory(AccessoryType.Glass);

		if (id > 0)
		{
			spk.AddItem(id, -1, false);
		}
	}

	private static void exeStartDateSpeaker(AnimalData speaker, AnimalData listener, int option)
	{
		// Calls exeStartDate with the speaker and listener swapped, so the speaker leads the date.
		exeStartDate(listener, speaker, option);
	}

	private static void exeUpImpNormal(AnimalData speaker, AnimalData listener, int option)
	{
		// Net effect per talk includes Execute's +1. Example: exeDownImpNormal leaves
		// speaker-to-listener impression at -10 + 1 = -9, and listener-to-speaker at +1.
		speaker.AddImpression(listener, 10);
	}

	private static void exeDownImpNormal(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.AddImpression(listener, -10);
	}

	private static void exeUpImpGrate(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.AddImpression(listener, 50);
	}

	private static void exeDownImpGrate(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.AddImpression(listener, -50);
	}

	/// <summary>手持ちアイテムの名前を変える</summary>
	private static void exeSetDictionary(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		StewardData stw = listener.GetSteward;
		// Only a player speaker talking to a Library steward can rename the held item, and only
		// through the AreaController input.
		if (spk != null && stw != null && spk.IsPlayer && stw.Company == StewardData.Group.Library)
		{
			AreaController ac = AreaController.Instance;
			if (ac != null)
			{
				ItemData item = spk.HandItem;
				if (item.IsExist)
				{
					MasterItem mi = item.Item;
					if (mi != null)
					{
						ac.ItemRenameInputOpen(mi);
					}
				}
			}
		}
	}

	/// <summary>赤ちゃんにミルクを飲ませる</summary>
	private static void exeGiveMilk(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null && spk.IsAdult && lsn.IsBaby)
		{
			ItemData item = spk.HandItem;
			// Only held item 4300 is fed. giveUse is then called with ItemType.None, so the type
			// is not checked again.
			if (item.IsExist && item.Id == 4300u)
			{
				giveUse(spk, lsn, ItemType.None, true);
			}
		}
	}

	/// <summary>赤ちゃんに玩具をあげる</summary>
	private static void exeGiveToy(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null && spk.IsAdult && lsn.IsBaby)
		{
			// Only an adult can give, only to a baby, and only a Toy-type held item.
			giveUse(spk, lsn, ItemType.Toy, true);
		}
	}

	/// <summary>マフラーを外す</summary>
	private static void exeTakeOffAccessory2(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		uint id = 0;

		if (spk != null && spk.IsPlayer == false)
		{
			id = spk.GetCurrentAccessory(AccessoryType.Shoulder);
		}
		speaker.RemoveAccessory(AccessoryType.Shoulder);

		if (id > 0)
		{
			spk.AddItem(id, -1, false);
		}
	}

	private static void exeReportPregnancy(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			// Called in both directions with false, and the returned values are discarded. The
			// next two handlers follow the same shape.
			spk.IsAlreadyReportPregnancy(lsn, false);
			lsn.IsAlreadyReportPregnancy(spk, false);
		}
	}

	private static void exeReportBornLeft5day(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			spk.IsAlreadyReportBorn5(lsn, false);
			lsn.IsAlreadyReportBorn5(spk, false);
		}
	}

	private static void exeReportKitoku5day(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
			spk.IsAlreadyReportKitoku5(lsn, false);
			lsn.IsAlreadyReportKitoku5(spk, false);
		}
	}


	static List<TalkEffect.dungeonGroup> sortGroup(
		List<TalkEffect.dungeonGroup> list,
		TalkEffect.dungeonGroup top)
	{
		// Moves top to the front and keeps the other entries in order. The list is unchanged when
		// top is absent or already first. Example: [none, knight_major, striker_major, ...] with
		// striker_major gives [striker_major, none, knight_major, ...].
		int top_pos = list.FindIndex(g =>
		{
			return (g == top);
		});
		if (top_pos > 0)
		{
			list.RemoveAt(top_pos);
			list.Insert(0, top);
		}
		return list;
	}


	static List<TalkEffect.dungeonGroup> makeGroupList(
		HumanData man,
		HumanData you)
	{
		List<TalkEffect.dungeonGroup> groups = new List<TalkEffect.dungeonGroup>();
		// Starts from every group in declaration order, so none is first unless a preferred group
		// is moved ahead of it.
		foreach (TalkEffect.dungeonGroup code in Enum.GetValues(typeof(TalkEffect.dungeonGroup)))
		{
			groups.Add(code);
		}

		dungeonGroup top = dungeonGroup.none;

		// A man's own costume licence takes priority in the order knight, striker, gunner. A
		// dragon slayer or king without one adopts the partner's affiliation or licence instead.
		// Otherwise his own membership is used.
		if(man.IsCostumeLicence(HumanData.Group.Knight))
		{
			top = dungeonGroup.knight_major;
		}
		else if(man.IsCostumeLicence(HumanData.Group.Striker))
		{
			top = dungeonGroup.striker_major;
		}
		else if (man.IsCostumeLicence(HumanData.Group.Gunner))
		{
			top = dungeonGroup.gunner_major;
		}
		else if(man.IsDragonSlayer || man.IsKing)
		{
			if (you.IsKnight || you.IsCostumeLicence(HumanData.Group.Knight))
			{
				top = dungeonGroup.knight_major;
			}
			else if (you.IsStriker || you.IsCostumeLicence(HumanData.Group.Striker))
			{
				top = dungeonGroup.striker_major;
			}
			else if (you.IsGunner || you.IsCostumeLicence(HumanData.Group.Gunner))
			{
				top = dungeonGroup.gunner_major;
			}
		}
		else if(man.IsKnight)
		{
			top = dungeonGroup.knight_major;
		}
		else if (man.IsStriker)
		{
			top = dungeonGroup.striker_major;
		}
		else if (man.IsGunner)
		{
			top = dungeonGroup.gunner_major;
		}

		if(top != dungeonGroup.none)
		{
			groups = sortGroup(groups, top);
		}
		
		return groups;
	}

	/// <summary>探索メンバーの調査と挿入</summary>
	private static void exeSaveDungeon(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
            // Dungeon leaders keep their own choice. Everyone else stores the dungeon that
            // GetDungeonList gives for this pair at the option index, which may be unknown.
            if (spk.IsDungeonLeader == false)
            {
                spk.TogetherDungeon = TalkEffect.GetDungeonList(spk, lsn, option);
            }
		}
	}

	/// <summary>探索終了時のメンバーの削除</summary>
	private static void exeDropDungeon(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null)
		{
            if (spk.IsDungeonLeader == false)
            {
                // Clearing to unknown disables the check that exeAddMember makes.
                spk.TogetherDungeon = AreaName.unknown;
            }
		}
	}

	/// <summary>性癖の変更</summary>
	private static void exeChangePeople(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
        
		if (spk != null)
		{

            // Only an NPC traveler is marked as a new person and reset to the traveler's default
            // life.
            if (spk.IsPlayer == false)
			{
                if (spk.Company == HumanData.Group.Traveler)
                {
                    spk.IsNewPeople = true;
                    WorldData.Companys.Traveler.SetupDefaultLife(spk);
                }
			}
		}
	}

	/// <summary>結婚希望者へ</summary>
	private static void exeWantMarry(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		if (spk != null)
		{
            // The wish to marry is recorded only for someone IsSlave reports as a temple member.
            if (WorldData.Companys.Temples.IsSlave(spk.ManId))
            {
                spk.IsWantMarryFlag = true;
            }
		}
	}

	/// <summary>代闘士を次代闘士に</summary>
	private static void exeInheritStrikerEvent(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

        if (spk != null && lsn != null)
        {
            // Queues NextStriker with the speaker as first owner and ends any date. The actual
            // hand-over happens in exeInheritStrikerFunc.
            TalkEffect.makeEvent(ScheduleSystem.EventLabel.NextStriker, spk, lsn);
			TalkEffect.exitDate(spk, lsn);
		}
	}
	

	/// <summary>満足度20↑</summary>
	private static void exeUpHappy20(AnimalData speaker, AnimalData listener, int option)
	{
		// Applies the happiness entry Talk60up to the speaker.
		speaker.AddHappy(HappyData.Type.Talk60up);
	}

	/// <summary>空腹↑</summary>
	private static void exeUpHungry(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.IncHungry();
	}

	/// <summary>臭ってるよ</summary>
	private static void exeBadSmell(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData human = speaker.GetHuman;
		if (human != null)
		{
			// Values below 10 out of 0 to 159 give a 1-in-16 chance that the speaker is marked as
			// smelling.
			int i = UnityUtility.RangeRandom(0, 16 * 10);
			if (i < 10)
			{
				human.SetBadSmell();
			}
		}
	}


	/// <summary>旅人がお土産を買ってくる</summary>
	private static void buyTravelGift(AnimalData speaker, AnimalData listener, int option, float rate)
	{
		// The listener is the traveler selling souvenirs and the speaker is the buyer.
		HumanData trv = listener.GetHuman;
		HumanData hum = speaker.GetHuman;

		// option is 1 to 3 and picks souvenir slot 0 to 2. Other values do nothing.
		if (trv != null && hum != null && option >= 1 && option <= 3)
		{
			MasterItem mi = trv.PickupTravelGift(option - 1);
			if (mi != null)
			{
				// The price is the item's price scaled by the given multiplier. It must be
				// positive and within the buyer's money, or no trade happens.
				int price = mi.RatePrice(rate);
				if (price > 0 && price <= hum.Money)
				{
					trv.AddItem(mi.Id, -1, false);
					trv.AddMoney(price);

					hum.AddItem(mi.Id, 1, false);
					hum.AddMoney(-price);

					// A player buyer ends up holding the souvenir. An NPC buyer who happens to be
					// holding the same item has it cleared from hand.
					if (hum.IsPlayer)
					{
						hum.SetHandItem(mi.Id, true);
					}
					else if (hum.HandItem.IsExist)
					{
						if (hum.HandItem.Id == mi.Id)
						{
							hum.RemoveHandItem(true);
						}
					}

				}
			}
		}
	}

	private static void buyTravelGiftH(AnimalData speaker, AnimalData listener, int option)
	{
		buyTravelGift(speaker, listener, option, GiftHighPrice);
	}
	private static void buyTravelGiftR(AnimalData speaker, AnimalData listener, int option)
	{
		buyTravelGift(speaker, listener, option, GiftNormalPrice);
	}
	private static void buyTravelGiftL(AnimalData speaker, AnimalData listener, int option)
	{
		buyTravelGift(speaker, listener, option, GiftLowPrice);
	}


	/// <summary>デート予定のキャンセル</summary>
	private static void exeCancelDateReserve(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		// A reservation is cleared only when neither person is currently leading or following a
		// date, so a date in progress keeps its TodayDate.
		if (spk != null && lsn != null
			&& spk.IsDateLeader == false && spk.IsDateChaser == false && lsn.IsDateLeader == false && lsn.IsDateChaser == false)
		{
			spk.TodayDate = null;
			lsn.TodayDate = null;
		}
	}

	/// <summary>喫茶店代の支払い</summary>
	private static void exePay500all(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
			// Each side pays 120 here, and 60 each in exePay300all. No balance check is made
			// before the deduction.
			spk.AddMoney(-120);
			lsn.AddMoney(-120);
		}
	}

	/// <summary>公園代の支払い</summary>
	private static void exePay300all(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
			spk.AddMoney(-60);
			lsn.AddMoney(-60);
		}
	}

	/// <summary>紹介してくれる人を探して相手に教える。</summary>
	private static void exeGoIntroduce(AnimalData speaker, AnimalData listener, int option)
	{
		// When someone to introduce is found, the speaker walks to that person to talk. Otherwise
		// nothing happens.
		FriendInfo f = speaker.FindIntroduce();
		if(f.IsExist)
		{
			speaker.StartTalkMove(f.Data);
			return;
		}

		// 紹介できる人間がみつからなかったので割愛する
	}

	/// <summary>紹介リストにセットされた人間を知ったこととする</summary>
	private static void exeSetIntroduce(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
			// option picks an entry from the listener's introduction list for this speaker.
			HumanData you = lsn.GetIntroduceIndex(spk, option);
			if (you != null)
			{
				// A 1-point impression makes the speaker aware of the introduced person. If that
				// person is in the speaker's friend list, the entry is then flagged for
				// introduction.
				spk.AddImpression(you, 1);

				// 友人リストで紹介対象にする
				int i = spk.FindFriendIndex(you.ManId);
				if (i >= 0)
				{
					spk.ListFriends[i].IsIntroduce = true;
				}
			}
		}
	}

	/// <summary>紹介候補リストのクリア</summary>
	private static void exeClearIntroduce(AnimalData speaker, AnimalData listener, int option)
	{
		if (speaker.ListFriends != null)
		{
			// 友人リストのクリア
			for (int i = 0; i < speaker.ListFriends.Length; i++)
			{
				// Every flagged friend entry is reset, and then the listener's introduction cache
				// is also cleared.
				if (speaker.ListFriends[i].IsExist && speaker.ListFriends[i].IsIntroduce)
				{
					speaker.ListFriends[i].IsIntroduce = false;
				}
			}

			HumanData lsn = listener.GetHuman;
			if (lsn != null)
			{
				lsn.CleanIntroduceCache();
			}
		}
	}

	/// <summary>代闘士の次代闘士に就任する</summary>
	private static void exeInheritStrikerFunc(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData nextMan = listener.GetHuman;
		HumanData nowMan = speaker.GetHuman;

		if(nextMan != null && nowMan != null)
		{
			// A patriarch speaker names the listener as the new successor. A current successor
			// speaker passes the position to the listener. Anyone else changes nothing.
			if(WorldData.Companys.Strikers.IsPatriarch(nowMan))
			{
				WorldData.Companys.Strikers.SetNewSuccessor(nowMan, nextMan);
			}
			else if(WorldData.Companys.Strikers.IsSuccessor(nowMan))
			{
				WorldData.Companys.Strikers.ChangeSuccessor(nowMan, nextMan);
			}
		}
	}


	/// <summary>デートイベントの発動</summary>
	private static void exeLoverEvent(AnimalData speaker, AnimalData listener, int option)
	{
		ScheduleSystem.EventLabel label;
		// The scene is chosen by the first place the speaker has arrived at, in the order listed.
		// With no match no scene is queued, but the date still ends and the kiss still counts.
		if (speaker.IsArrivedRanch)
		{
			label = ScheduleSystem.EventLabel.LoverDate01;
		}
		else if (speaker.IsArrivedStoneBridge)
		{
			label = ScheduleSystem.EventLabel.LoverDate02;
		}
		else if (speaker.IsArrivedTavern)
		{
			label = ScheduleSystem.EventLabel.LoverDate03;
		}
		else if (speaker.IsArrivedWaterFall)
		{
			label = ScheduleSystem.EventLabel.LoverDate04;
		}
		else if (speaker.IsArrivedHugerock)
		{
			label = ScheduleSystem.EventLabel.LoverDate05;
		}
		else if (speaker.IsArrivedThermae)
		{
			label = ScheduleSystem.EventLabel.LoverDate06;
		}
		else if (speaker.IsArrivedToweroffortune)
		{
			label = ScheduleSystem.EventLabel.LoverDate07;
		}
		else if (speaker.IsArrivedAtriumGarden)
		{
			label = ScheduleSystem.EventLabel.LoverDate08;
		}
		else
		{
			label = ScheduleSystem.EventLabel.Unknown;
		}

		if (label != ScheduleSystem.EventLabel.Unknown)
		{
			// The listener is queued as first owner here, the reverse of exeEngage.
			makeEvent(label, listener, speaker);
		}

        TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);
        incKissCount(speaker);
	}

	/// <summary>告白イベントの発動</summary>
	private static void exeNewLoveEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.LoverDate09, listener, speaker);
		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);
        incKissCount(speaker);
    }

	/// <summary>プロポーズイベントの発動</summary>
	private static void exeProposeEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.LoverDate10, listener, speaker);
		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);
        incKissCount(speaker);
    }

	/// <summary>友人イベントの発動</summary>
	private static void exeBestFriendEvent(AnimalData speaker, AnimalData listener, int option)
	{
		int impmota = 0;
		HumanData friend = listener.GetHuman;
		HumanData spk = speaker.GetHuman;
		// The outing costs 75 charged to the listener. If the listener has less, the speaker pays
		// the shortfall and the listener is still charged the full 75. Example: with 50, the
		// speaker pays 25.
		if (friend.Money < 75)
		{
			impmota = 75 - friend.Money;

			spk.AddMoney(-impmota);
		}
		friend.AddMoney(-75);


		makeEvent(ScheduleSystem.EventLabel.PlayFriend, listener, speaker);
		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);

	}

	/// <summary>二人で飲もうか</summary>
	private static void exeDrinkEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.Drink, listener, speaker);
		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);

	}

	/// <summary>直メンイベントの発動</summary>
	private static void exeChildEvent(AnimalData speaker, AnimalData listener, int option)
	{
		makeEvent(ScheduleSystem.EventLabel.ChildDate, listener, speaker);
		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);

	}

	/// <summary>親向けイベント発生(親発信)</summary>
	private static void exeOyakoEventOya(AnimalData speaker, AnimalData listener, int option)
	{
		ScheduleSystem.EventLabel label;
		// The parent-side and child-side variants pick different scenes at the waterfall and the
		// thermae but share Drink2 at the tavern.
		if (speaker.IsArrivedWaterFall)
		{
			label = ScheduleSystem.EventLabel.ParentDate1;
		}
		else if (speaker.IsArrivedThermae)
		{
			label = ScheduleSystem.EventLabel.ParentDate3;
		}
		else if (speaker.IsArrivedTavern)
		{
			label = ScheduleSystem.EventLabel.Drink2;
		}
		else
		{
			label = ScheduleSystem.EventLabel.Unknown;
		}

		if (label != ScheduleSystem.EventLabel.Unknown)
		{
			makeEvent(label, listener, speaker);
		}

		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);
	}

	/// <summary>親向けイベント発生(子発信)</summary>
	private static void exeOyakoEventKo(AnimalData speaker, AnimalData listener, int option)
	{
		ScheduleSystem.EventLabel label;
		if (speaker.IsArrivedWaterFall)
		{
			label = ScheduleSystem.EventLabel.ParentDate2;
		}
		else if (speaker.IsArrivedThermae)
		{
			label = ScheduleSystem.EventLabel.ParentDate4;
		}
		else if (speaker.IsArrivedTavern)
		{
			label = ScheduleSystem.EventLabel.Drink2;
		}
		else
		{
			label = ScheduleSystem.EventLabel.Unknown;
		}

		if (label != ScheduleSystem.EventLabel.Unknown)
		{
			makeEvent(label, listener, speaker);
		}

		TalkEffect.exitDate(speaker.GetHuman, listener.GetHuman);
	}

	private static void exeCountKiss(AnimalData speaker, AnimalData listener, int option)
	{
		incKissCount(speaker);
	}

	private static void incKissCount(AnimalData mob)
	{
		// Non-human speakers are skipped because the kiss count lives on HumanData.
		if (mob.IsHuman)
		{
			mob.GetHuman.IncCountKiss();
		}
	}

	/// <summary>犬で遊ぶ</summary>
	private static void exeGivePlay(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
			giveUse(spk, lsn, ItemType.Toy, true);
		}
	}

	/// <summary>ダンジョン降りるときの案内済みフラグを下す</summary>
	private static void exeClearDungeonExitMark(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData hum = listener.GetHuman;
		if (hum != null)
		{
			hum.ClearOutDungeon();
		}
	}

	/// <summary>赤ちゃんに抱っこしてもらう</summary>
	private static void exeHugBaby(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		
		if(spk != null && lsn != null)
		{
			// The hug flag goes to whichever side is the adult when the other is a baby. Other
			// pairings set nothing.
			if(spk.IsAdult && lsn.IsBaby)
			{
				spk.IsHugBabyActionFlag = true;
			}
			else if(spk.IsBaby && lsn.IsAdult)
			{
				lsn.IsHugBabyActionFlag = true;
			}
		}
	}

	private static void exeGiveHugMilk(AnimalData speaker, AnimalData listener, int option)
	{
		// The flag is set first, then exeGiveMilk runs with its own adult-and-baby checks.
		exeHugBaby(speaker, listener, option);
		exeGiveMilk(speaker, listener, option);
	}

	private static void exeGiveHugToy(AnimalData speaker, AnimalData listener, int option)
	{
		exeHugBaby(speaker, listener, option);
		exeGiveToy(speaker, listener, option);
	}

	private static void exeGiveGift(AnimalData speaker, AnimalData listener, int option)
	{
		exeYouUseMyItem(speaker, listener, option);
	}

	private static void exeHumanQuestReceive(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData lsn = listener.GetHuman;
		HumanData spk = speaker.GetHuman;
		// Arguments are reordered so the listener is the quest owner and the speaker receives it.
		// exeHumanQuestRequest passes them the other way round.
		exeHumanQuestPC(lsn, spk, option);
	}

	private static void exeHumanQuestRequest(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		exeHumanQuestPC(spk, lsn, option);
	}

	/// <summary>依頼か報酬かは主人公依存</summary>
	private static void exeHumanQuestPC(HumanData owner, HumanData receiver, int option)
	{
		// The owner must be an NPC and the receiver the player. option is an index into
		// ScanNewQuest's list and must be within it.
		if (owner != null && receiver != null && owner.IsPlayer == false && receiver.IsPlayer == true && option >= 0)
		{
			List<uint> idList = receiver.ScanNewQuest(owner);
			if (idList != null && idList.Count > 0 && option < idList.Count)
			{
				receiver.BeginQuest(idList[option], owner);
			}
		}
	}

	private static void exeHumanQuestComplete(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null && lsn.IsPlayer)
		{
			// The listener must be the player. option selects which of the player's current quests
			// from this speaker completes.
			MasterQuest quest = lsn.GetCurrentHumanQuest(spk, option);
			if (quest != null)
			{
				lsn.TalkMissionComplete(quest);
			}
		}
	}

	private static void exeWithWorkFishing(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
            // The date ends first. The speaker chooses a destination itself (unknown means none
            // given), and the listener is sent to the same goal area only if the speaker's start
            // succeeded and the area is valid. The next three work handlers follow the same
            // pattern.
            exitDate(spk, lsn);
			if(spk.StartFishingMove(AreaName.unknown))
			{
				AreaName area = spk.GoalArea;
				if(area.IsEnable())
				{
					lsn.StartFishingMove(area);
				}
			}
		}
	}

	private static void exeWithWorkPlant(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
            exitDate(spk, lsn);
            if (spk.StartPickupFree(AreaName.unknown))
			{
				AreaName area = spk.GoalArea;
				if (area.IsEnable())
				{
					lsn.StartPickupFree(area);
				}
			}
		}
	}

	private static void exeWithWorkMine(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
            exitDate(spk, lsn);
            if (spk.StartGetMine(AreaName.unknown))
			{
				AreaName area = spk.GoalArea;
				if (area.IsEnable())
				{
					lsn.StartGetMine(area);
				}
			}
		}
	}

	private static void exeWithWorkHerb(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;

		if (spk != null && lsn != null)
		{
            exitDate(spk, lsn);
            if (spk.StartGetHerb(AreaName.unknown))
			{
				AreaName area = spk.GoalArea;
				if (area.IsEnable())
				{
					lsn.StartGetHerb(area);
				}
			}
		}
	}

	private static void exeChangeFriend9(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.GoodFriend, FriendRank.Friends);
	}

	private static void exeChangeFriendA(AnimalData speaker, AnimalData listener, int option)
	{
		changeFriendRank(speaker.GetHuman, listener.GetHuman, FriendRank.Friends, FriendRank.Acquaintance);
	}

	private static void exePanelShop1(AnimalData speaker, AnimalData listener, int option)
	{
		AreaRoot root = AreaRoot.FindAreaRoot();
		if (root != null)
		{
			// The listener resumes walking, shop 1 opens, and the talk panel closes so the shop
			// takes over.
			listener.ResumeWalk();
			root.AddShopPanel(1u, null);
			if (root.TalkPanel != null)
			{
				root.TalkPanel.Close();
			}
		}
	}

	private static void exeGoodByeLove(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		if(spk != null && spk.IsAdult)
		{
			HumanData lsn = spk.GetLover;
            // An adult speaker breaks up with the current lover on both sides, but not with a
            // fiance.
            if (lsn != null && spk.IsFiance(lsn) == false)
			{
				spk.Lover2Friend(lsn, true);
				lsn.Lover2Friend(spk, true);
			}
		}
	}

	/// <summary>返せ(愛情度リセットして候補出して帰る)</summary>
	private static void exeResetImpression0(AnimalData speaker, AnimalData listener, int option)
	{
		speaker.ResetImpression(listener);
	}

	/// <summary>ゴミを捨てる</summary>
	private static void exeCleanHandItem(AnimalData speaker, AnimalData listener, int option)
	{
		// Despite the local's name, this is the speaker's own held item. One unit is discarded,
		// and the hand model refreshes when none remain and the character is visible.
		HumanData lsn = speaker.GetHuman;
		if (lsn != null)
		{
			ItemData item = lsn.HandItem;
			if (item.IsExist)
			{
				if (lsn.AddItem(item.Id, -1, false) <= 0)
				{
					if (lsn.IsView)
					{
						lsn.HumanObject.UpdateHandItem();
					}
				}
			}
		}
	}

    private static void exeRenameByItem(AnimalData speaker, AnimalData listener, int option)
    {
        AreaController area = AreaController.Instance;
        if(area != null)
        {
            area.RenameByItem(listener);
        }
    }

	//===========================================================================================

    /// <summary>おこづかいあげる</summary>
    private static void exeGivePocketMoney(AnimalData speaker, AnimalData listener, int option)
    {
        HumanData spk = speaker.GetHuman;
        HumanData lsn = listener.GetHuman;
        if (spk != null && lsn != null)
        {
			// option is the amount transferred. Zero or negative does nothing, and the speaker's
			// balance is not checked.
			if(option > 0)
			{
				spk.AddMoney(-option);
				lsn.AddMoney(option);
			}
        }
    }

	//===========================================================================================
	// 2016/1/22 ジャンル選択アイテム集めイベント

    private static uint[] listCandys = new uint[]
    {
				1602u, 1604u,
				1608u, 1612u, 1617u, 1618u, 1619u, 1620u,
    };

	/// <summary>たまごを使う</summary>
	private static void exeUseEgg(AnimalData speaker, AnimalData listener, int option)
    {
        HumanData spk = speaker.GetHuman;
        HumanData lsn = listener.GetHuman;
		if(spk != null && lsn != null)
		{
			// Both lifespans are extended. The partner with less Life (the second one on a tie)
			// gets LimitDay * 3 + 10 unless already over two years. The other gets LimitDay * 7 +
			// 10 unless already over six years. Example: if LimitDay were 30, these would be 100
			// and 220.
			int cutoff_spk = (GameDate.LimitDay * 3) + 10;
			int cutoff_lsn = (GameDate.LimitDay * 7) + 10;
			HumanData spk2;
			HumanData lsn2;
			if(spk.Life < lsn.Life)
			{
				spk2 = spk;
				lsn2 = lsn;
			}
			else
			{
				lsn2 = spk;
				spk2 = lsn;
			}

			if(spk2.IsLifeOver2Year == false)
			{
				spk2.Life = cutoff_spk;
			}
			if(lsn2.IsLifeOver6Year == false)
			{
				lsn2.Life = cutoff_lsn;
			}

			const uint itemId = 4407;
			// One unit of item 4407 is used from the speaker if any is held in inventory,
			// otherwise from the listener. The lifespan change happens even if neither has one.
			if (spk.CountItem(itemId) > 0)
			{
				spk.AddItem(itemId, -1, false);
			} else if (lsn.CountItem(itemId) > 0)
			{
				lsn.AddItem(itemId, -1, false);
			}
		}
    }

    /// <summary>拾った飴を渡す</summary>
	private static void exeGiveCandy(AnimalData speaker, AnimalData listener, int option)
    {
        HumanData lsn = listener.GetHuman;
        if (lsn != null)
        {
			// The listener receives one random candy from listCandys and holds it. The speaker is
			// not involved.
			uint itemId = listCandys[UnityUtility.RangeRandom(0, listCandys.Length)];
			lsn.AddItem(itemId, 1, false);
			lsn.SetHandItem(itemId, true);
        }
    }

	/// <summary>御使いに餌をやる</summary>
	private static void exeGiveImuFood(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		if(spk != null && listener.IsImu)
		{
			giveUse(spk, listener, ItemType.ImuFood, true);
            saveFlag = true;

        }
	}

	/// <summary>対等翻訳モード</summary>
	private static void exeFriendImu(AnimalData speaker, AnimalData listener, int option)
	{
		ImuData imu = null;
		HumanData life = null;
		// Whichever side is the imu becomes imu, and the other side's human is the one it
		// befriends.
		if(speaker.IsImu)
		{
			imu = speaker.GetImu;
			life = listener.GetHuman;
		}
		else
		{
			imu = listener.GetImu;
			life = speaker.GetHuman;
		}

		// The human must be living. The imu takes that human as owner, and the human's rank toward
		// the imu goes from Acquaintance to Friends.
		if(imu != null && life != null && life.IsLiving)
		{
			imu.SetOwner(life);
			life.ChangeFriendRank(imu, FriendRank.Acquaintance, FriendRank.Friends);
			saveFlag = true;
		}
	}

	/// <summary>対等翻訳モード(解除)</summary>
	private static void exeCancelFriendImu(AnimalData speaker, AnimalData listener, int option)
	{
		ImuData imu = null;
		HumanData life = null;
		if(speaker.IsImu)
		{
			imu = speaker.GetImu;
			life = listener.GetHuman;
		}
		else
		{
			imu = listener.GetImu;
			life = speaker.GetHuman;
		}

		// Undoes the friendship without the living check, and it leaves saveFlag unset.
		if (imu != null && life != null)
		{
			imu.RemoveFriend(life);
			life.ChangeFriendRank(imu, FriendRank.Friends, FriendRank.Acquaintance);
        }
	}

	/// <summary>冠を外す</summary>
	private static void exeFreeHead(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		uint id = 0;

		if(spk != null && spk.IsPlayer == false)
		{
			// Same take-off pattern as the other slots, applied to the head slot.
			id = spk.GetCurrentAccessory(AccessoryType.Head);
		}
		speaker.RemoveAccessory(AccessoryType.Head);

		if(id > 0)
		{
			spk.AddItem(id, -1, false);
		}
	}

	/// <summary>染料を渡す</summary>
	private static void exeGiveImuDye(AnimalData speaker, AnimalData listener, int option)
	{
		giveUse(speaker, listener, ItemType.ImuDye, true);
	}

	/// <summary>性格変更</summary>
	private static void exeChangeYouPersonal(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		// The player must hold a Personality item. That item and the listener are passed to the
		// change panel.
		if (spk != null && lsn != null && spk.IsPlayer && spk.HandItemType == ItemType.Personality)
		{
			AreaRoot root = AreaRoot.FindAreaRoot();
			if (root != null)
			{
				root.AddPersonalityChangePanel(
					spk.HandItem.Item,
					lsn,
					0,
					null);
			}
		}
	}

	private static void exeEnchantChange(AnimalData speaker, AnimalData listener, int option)
	{
		const uint chantItemId = 4901u;
		HumanData spk = speaker.GetHuman;
		if (spk != null && spk.IsPlayer)
		{
			// Needs held item 4901. One unit is taken as soon as the enchant panel opens.
			if (spk.HandItemId == chantItemId)
			{
				AreaRoot root = AreaRoot.FindAreaRoot();
				if (root != null)
				{
					root.AddEnchantChangeListPanel(listener, 0, null);
					spk.AddItem(chantItemId, -1, false);
					if(spk.IsView)
					{
						spk.HumanObject.UpdateHandItem();
					}
				}
			}
		}
	}

	private static void exeFetusSexChange(AnimalData speaker, AnimalData listener, int option)
	{
		const uint sexChangeItemId = 4412u;
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null && spk.IsPlayer)
		{
			if (spk.HandItemId == sexChangeItemId)
			{
				HumanData mama;

				// The speaker is preferred as the mother if pregnant, otherwise the listener. With
				// neither pregnant nothing happens.
				if(spk.IsFemale && spk.IsPregnancy)
				{
					mama = spk;
				}
				else if(lsn.IsFemale && lsn.IsPregnancy)
				{
					mama = lsn;
				}
				else
				{
					mama = null;
				}

				if (mama != null)
				{

					List<HumanData> babys = mama.GetBabys(true);
					if(babys != null)
					{
                        // option is cast directly to a SexCode. Each unborn baby whose sex
                        // actually changes is given a fresh name for the new sex.
                        ProfileData.SexCode sex = (ProfileData.SexCode)option;
                        if(sex != ProfileData.SexCode.Unknown)
                        {
                            foreach (HumanData r in babys)
                            {
                                if (r.Profile.ChangeSex(sex))
                                {
                                    r.Profile.Rename(NameData.Name(sex));
                                }
                            }
                            // The item is used once after the loop even when no baby changed, and
                            // the player data is saved at once.
                            spk.AddItem(sexChangeItemId, -1, true);

                            if (spk.IsView)
                            {
                                spk.HumanObject.UpdateHandItem();
                            }

                            WorldData.SetDisableSimleSavePC();
                            WorldData.SavePC(true, false);
                        }
					}
				}
			}
		}
	}

	private static void exeChangeYouFace(AnimalData speaker, AnimalData listener, int option)
	{
		const uint chantItemId = 2501;
		HumanData spk = speaker.GetHuman;
		HumanData lsn = listener.GetHuman;
		if (spk != null && lsn != null && spk.IsPlayer)
		{
			// Requires held item 2501 and opens the face change panel. No item is taken here.
			if (spk.HandItemId == chantItemId)
			{
				AreaRoot root = AreaRoot.FindAreaRoot();
				if (root != null)
				{
					root.AddFaceChangePanel(spk, lsn, 0, null);
				}
			}
		}
	}

	/// <summary>帽子を外す</summary>
	private static void exeFreeHip(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		uint id = 0;

		if (spk != null && spk.IsPlayer == false)
		{
			// Same take-off pattern, applied to the hip slot.
			id = spk.GetCurrentAccessory(AccessoryType.Hip);
		}
		speaker.RemoveAccessory(AccessoryType.Hip);

		if (id > 0)
		{
			spk.AddItem(id, -1, false);
		}
	}

	/// <summary>服を返す</summary>
	private static void exeReturnCostume(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData human = listener.GetHuman;
		if(human != null)
		{
			if(speaker.IsHuman || speaker.IsImu)
			{
				// The costume goes to the listener. A human speaker also loses the unit from
				// inventory, while an imu speaker is only stripped. Nothing moves if SetCostume(0)
				// fails.
				uint id = speaker.CurrentCostumeItemId;
				if (id > 0 && speaker.SetCostume(0))
				{
					if (speaker.IsView)
					{
						speaker.ViewObject.ReloadModel();
					}
					human.AddItem(id, 1, false);

					saveFlag = true;

					if(speaker.IsHuman)
					{
						HumanData sphu = speaker.GetHuman;
						if(sphu != null)
						{
							sphu.AddItem(id, -1, false);
						}
					}
				}
			}
		}
	}

	/// <summary>アクセサリを外す</summary>
	private static void returnAccessory(AnimalData speaker, AnimalData listener, AccessoryType aType)
	{
		
		HumanData human = listener.GetHuman;
		if(human != null)
		{
			if (speaker.IsHuman || speaker.IsImu)
			{
				// The same hand-back as exeReturnCostume, done for one accessory slot.
				uint id = speaker.GetCurrentAccessory(aType);
				if(id > 0)
				{
					speaker.RemoveAccessory(aType);
					human.AddItem(id, 1, false);

					saveFlag = true;

					HumanData sphu = speaker.GetHuman;
					if (sphu != null)
					{
						sphu.AddItem(id, -1, false);
					}
				}
			}
		}
	}

	/// <summary>メガネ</summary>
	private static void exeReturnGlass(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Glass);
	}

	/// <summary>スカーフ</summary>
	private static void exeReturnShoulder(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Shoulder);
	}

	/// <summary>帽子</summary>
	private static void exeReturnHead(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Head);
	}

	/// <summary>ハンドバッグ</summary>
	private static void exeReturnHip(AnimalData speaker, AnimalData listener, int option)
	{
		returnAccessory(speaker, listener, AccessoryType.Hip);
	}

	/// <summary>寝ていたら起きる</summary>
	private static void exeYouGetupBed(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData lsn = listener.GetHuman;
		if (lsn != null)
		{
			// A visible listener plays the getting-up action at the current point. An off-screen
			// one is set to standing idle. Either way the current action is reset.
			if(lsn.IsView)
			{
				lsn.ViewObject.GetUp(lsn.NowPoint.Point);
			}else {
				lsn.SetIdle(AnimalData.IdleCode.Standing);
			}
			lsn.ResetAction();
		}
	}

	/// <summary>かばんから食料を渡す</summary>
	private static void exeGiveBagFood(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		if(spk != null)
		{
			// option picks a food from the speaker's bag. It is put in hand first, because giveUse
			// always works on the held item.
			MasterItem handItem = spk.GetPickupFood(option);
			if (handItem != null)
			{
				if (handItem.Id != spk.HandItemId)
				{
					spk.SetHandItem(handItem.Id, false);
				}
				giveUse(speaker, listener, ItemType.Food, false);
			}	
		}
	}

	/// <summary>かばんから食料を渡す</summary>
	private static void exeGiveBagLunch(AnimalData speaker, AnimalData listener, int option)
	{
		giveLunchUse( speaker,  listener,  option, false);
	}

	/// <summary>
	/// Shared by the lunch handlers. use decides whether the listener eats the lunch at once or
	/// only receives it.
	/// </summary>
	private static void giveLunchUse(AnimalData speaker, AnimalData listener, int option, bool use)
	{
		HumanData spk = speaker.GetHuman;
		if (spk != null)
		{
			MasterItem handItem = spk.GetPickupLunch(option);
			if (handItem != null)
			{
				if (handItem.Id != spk.HandItemId)
				{
					spk.SetHandItem(handItem.Id, false);
				}
				giveUse(speaker, listener, ItemType.Food, use);
			}
		}
	}

	/// <summary>かばんから食料を渡す</summary>
	private static void exeGiveBagSweets(AnimalData speaker, AnimalData listener, int option)
	{
		HumanData spk = speaker.GetHuman;
		if (spk != null)
		{
			MasterItem handItem = spk.GetPickupSweets(option);
			if (handItem != null)
			{
				if (handItem.Id != spk.HandItemId)
				{
					spk.SetHandItem(handItem.Id, false);
				}
				giveUse(speaker, listener, ItemType.Food, false);
			}
			
		}
	}

	/// <summary>かばんから食べさせる</summary>
	private static void exeGiveEatBagLunch(AnimalData speaker, AnimalData listener, int option)
	{
		giveLunchUse(speaker, listener, option, true);
	}

	private static ItemData pickipMakeFood(bool isLunch, HumanData you)
	{
		if(you != null)
		{
			// Candidates are master items with ids 1300 to 1799 that are not event items and are
			// marked IsChild and IsTableFood. For lunches, non-lunch items are removed.
			List<MasterItem> listItems = Master.Item;
			if(listItems != null)
			{
				List<MasterItem> listFood = listItems.FindAll(f =>
				{
					return f.Id >= 1300 && f.Id < 1800 && f.Id != 543u && f.IsEvent == false && f.IsChild && f.IsTableFood;
				});
				if(listFood != null && listFood.Count > 0)
				{
					if(isLunch)
					{
						listFood.RemoveAll(r =>
						{
							return (r.IsLunch == false);
						});
					}

					if(listFood != null && listFood.Count > 0)
					{
						// A random candidate is added to the listener's inventory and put in hand.
						// ItemData.None is returned when nothing qualified.
						MasterItem data = listFood[UnityUtility.RangeRandom(0, listFood.Count)];
						ItemData id = new ItemData(data.Id, 1);
						if (id.IsExist)
						{
							you.AddItem(id);
							you.SetHandItem(id, true);
							return id;
						}
					}
				}
			}
		}
		return ItemData.None;
	}

	private static void exeGiveMakeFood(AnimalData speaker, AnimalData listener, int option)
	{
		pickipMakeFood(false, listener.GetHuman);
	}

	private static void exeGiveMakeLunch(AnimalData speaker, AnimalData listener, int option)
	{
		pickipMakeFood(true, listener.GetHuman);
	}
	//===========================================================================================

	#region イベントばらまき

	private static bool isMakeEvent
	{
		get
		{
			// A scene is pending only when a label and both owners are set.
			return (eventLabel != ScheduleSystem.EventLabel.Unknown && eventOwner1 != null && eventOwner2 != null);
		}
	}

	private static void clearEvent()
	{
		TalkEffect.eventLabel = ScheduleSystem.EventLabel.Unknown;
		TalkEffect.eventOwner2 = null;
		TalkEffect.eventOwner1 = null;
	}

	private static void makeEvent(
		ScheduleSystem.EventLabel evtLabel,
		AnimalData owner1,
		AnimalData owner2
		)
	{
		TalkEffect.eventLabel = evtLabel;
		TalkEffect.eventOwner1 = owner1;
		TalkEffect.eventOwner2 = owner2;
	}

	public static void StartEvent()
	{
		// Without a pending scene this does nothing, so it can be called after every talk.
		if (!isMakeEvent)
		{
			return;
		}

		// Before the day starts the visible path is skipped and the scene runs silently.
		if(WorldData.SaveData.Today.IsBeforeStart == true)
		{
			
		}
		else if (eventOwner1.IsActive || eventOwner2.IsActive)
		{
			// The scene plays on screen only when either owner is active, a player is one of them
			// and an AreaController exists. Its prefab name comes from the label.
			if (eventOwner1.IsPlayer || eventOwner2.IsPlayer)
			{
				AreaController ac = AreaController.Instance;
				if (ac != null)
				{
					ac.MakeEvent(
						GameSystem.Instance.ScheduleManager.GetPrefabName(eventLabel),
						eventOwner1.GetHuman,
						eventOwner2.GetHuman);

					clearEvent();

					return;
				}
			}
		}

		// Otherwise the owners are handed to the schedule manager and a "silentEvent" message with
		// the label name is sent to it. A receiving method with that exact name must exist for
		// each label.
		string eventName = eventLabel.ToString();
		GameSystem.Instance.ScheduleManager.AddTalkEventArg(eventName, eventOwner1, eventOwner2);
		GameSystem.Instance.ScheduleManager.SendMessage("silentEvent" + eventName);

        clearEvent();
	}

	#endregion

	#region 関数テーブルメソッド

	/// <summary>
	/// こういう関数
	/// </summary>
	/// <param name="speaker"></param>
	/// <param name="listener"></param>
	/// <param name="option"></param>
	private delegate void funcDelegate(AnimalData speaker, AnimalData listener, int option);

	/// <summary>
	/// The index in this array is the talk code. Inserting or reordering entries changes what every
	/// later code runs.
	/// </summary>
	private static TalkEffect.funcDelegate[] funcTables = new TalkEffect.funcDelegate[] {
		exeNone,                    // 0 なにもなし
		exeReservedDate,            // 1 予定デートにする
		exeStartDate,               // 2 デートにする
		exeExitDate,                // 3 デートから抜ける
		exeNewPriestMaster,         // 4 再就職（司祭）
		exeNewMikoMaster,           // 5 再就職（巫女）
		exeNewPriestSlave,          // 6 再就職（司祭→信徒）
		exeNewMikoSlave,            // 7 再就職（巫女→信徒）
		exeNewLover,                // 8 恋人になる
		exeStepupLove2,             // 9 告白
		exeStepupLove3,             // 10 プロポーズ
		exeStepupLove4,             // 11 友人になる
		exeEngage,                  // 12 婚約する
		exeMarriage,                // 13 結婚する
		exeMakeChild,               // 14 子供ができる
		exeLikeImpression,          // 15 相手全肯定
		exeChallengeEngage,         // 16 挑戦婚約する
		exeSwapPC,                  // 17 乗り換え
		exeBattle,                  // 18 戦う
		exeChangeFriend1,           // 19 友人（知り合い→友達）
		exeChangeFriend2,           // 20 友人（友達→親友）
		exeChangeFriend3,           // 21 友人（親友→大親友）
		exeChangeFriend4,           // 22 友人（大親友→親友）
		exeChangeFriend5,           // 23 友人（恋人→親友）
		exeChangeFriend6,           // 24 友人（知り合い→やな奴）
		exeChangeFriend7,           // 25 友人（やな奴→大嫌い）
		exeChangeFriend8,           // 26 友人（大嫌い→ライバル）
		exeYouEquipCostume,         // 27 コスチューム指定された
		exeYouEquipAccessory,       // 28 アクセサリ指定された
		exeYouUseMyItem,            // 29 アイテムくわせる
		exeGiveItem,                // 30 アイテムあげる
		exeYouChangeColor,          // 31 染色してあげる
		exeYouChangeStyle,          // 32 髪型いじってあげる
		exeMoveCopy,                // 33 その場所行く
		exeAddMember,               // 34 ダンジョン仲間に加える
		exeCarryBaby,               // 35 赤ん坊を預ける
		exeSaleHandItem,            // 36 アイテム売る
		exeNewQuestLibrary,         // 37 新依頼受ける（図書館）
		exeNewQuestTavern,          // 38 新依頼受ける（酒場）
		exeEndQuestLibrary,         // 39 依頼達成（図書館）
		exeEndQuestTavern,          // 40 依頼達成（酒場）
		exeTakeOffCostume,          // 41 服を脱ぐ
		exeTakeOffAccessory1,       // 42 アクセサリを脱ぐ（メガネ系）
		exeStartDateSpeaker,        // 43 デートにする(speaker-listener逆)
		exeUpImpNormal,             // 44 状態表示（愛情度A↑）
		exeDownImpNormal,           // 45 状態表示（愛情度A↓）
		exeUpImpGrate,              // 46 状態表示（愛情度Z↑）
		exeDownImpGrate,            // 47 状態表示（愛情度Z↓）
		exeSetDictionary,           // 48 アイテム名を変更する
		exeGiveMilk,                // 49 赤ちゃんにミルクを飲ませる
		exeGiveToy,                 // 50 赤ちゃんに玩具をあげる
		exeTakeOffAccessory2,       // 51 アクセサリを脱ぐ（マフラー系）
		exeReportPregnancy,         // 52 おめでたイベント
		exeReportBornLeft5day,      // 53 5日規制イベント
		exeReportKitoku5day,        // 54 禱告規制イベント
		exeInheritStrikerEvent,     // 55 代闘士の次代闘士
		exeSaveDungeon,             // 56 パーティメンバー保存
		exeDropDungeon,             // 57 パーティメンバー削除
		exeChangePeople,            // 58 新しい人を引っ張ってくる
		exeWantMarry,               // 59 結婚希望する
		exeUpHappy20,               // 60 満足度UP
		exeUpHungry,                // 61 空腹値UP
		exeBadSmell,                // 62 臭ってるよ
		buyTravelGiftH,             // 63 旅人がお土産を買ってくる(連れ歩いてるお土産[高])
		buyTravelGiftR,             // 64 旅人がお土産を買ってくる(連れ歩いてるお土産[標準])
		buyTravelGiftL,             // 65 旅人がお土産を買ってくる(連れ歩いてるお土産[安])
		exeCancelDateReserve,       // 66 予定デートをキャンセルする
		exePay500all,               // 67 全員から喫茶店料金支払い
		exePay300all,               // 68 全員から公園代支払い
		exeGoIntroduce,             // 69 紹介してくれる人を探してきて対象に教える
		exeSetIntroduce,            // 70 指定された紹介候補を自分を知った人に設定する
		exeClearIntroduce,          // 71 紹介候補リストのクリア
		exeInheritStrikerFunc,      // 72 次代闘士の設定をこっちに移す
		exeLoverEvent,              // 73 頭お花畑イベント
		exeNewLoveEvent,            // 74 告白時のデートイベント
		exeProposeEvent,            // 75 プロポーズ時のデートイベント
		exeBestFriendEvent,         // 76 身も心も紡がれて
		exeDrinkEvent,              // 77 二人で飲もうか
		exeChildEvent,              // 78 直メンイベント
		exeOyakoEventOya,           // 79 親に言う(親から
		exeOyakoEventKo,            // 80 親に言う(子から
		exeCountKiss,               // 81 キスカウント
		exeGivePlay,                // 82 犬で遊ぶ
		exeClearDungeonExitMark,    // 83 帰還の話済みマークを消す
		exeHugBaby,                 // 84 赤ちゃんに抱っこしてもらう

		exeGiveHugMilk,             // 85 赤ちゃんに抱っこしてもらいながらミルクを飲ませる
		exeGiveHugToy,              // 86 赤ちゃんに抱っこしてもらいながら玩具をあげる
		exeGiveGift,                // 87 あげる(ギフトデータ用)
		exeHumanQuestReceive,       // 88 人間の見てる依頼を受ける
		exeHumanQuestRequest,       // 89 人間の見てる依頼を渡す
		exeHumanQuestComplete,      // 90 人間依頼を終わらせる

		exeWithWorkFishing,         // 91 漁業についていく
		exeWithWorkPlant,           // 92 農業についていく
		exeWithWorkMine,            // 93 鉱業についていく
		exeWithWorkHerb,            // 94 薬草取りについていく
		exeChangeFriend9,           // 95 友人（大親友→友達）
		exeChangeFriendA,           // 96 友人（友達→知り合い）
		exePanelShop1,              // 97 商品購入パネル
		exeGoodByeLove,             // 98 恋人と別れる
		exeResetImpression0,        // 99 愛情度リセットして帰る
		exeCleanHandItem,           // 100 ゴミを捨てる
		exeRenameByItem,            // 101 筆ペンとかがあれば名前を変えれる

		exeGivePocketMoney,         // 102 おこづかいあげる
		exeUseEgg,                  // 103 不死鳥の卵
		exeGiveCandy,               // 104 飴玉
		exeGiveImuFood,             // 105 御使いに餌をやる
		exeFriendImu,               // 106 対等翻訳モード
		exeCancelFriendImu,         // 107 対等翻訳モード(解除)
		exeFreeHead,                // 108 冠を外す
		exeGiveImuDye,              // 109 染料あげる
		exeChangeYouPersonal,       // 110 性格変更
		exeEnchantChange,           // 111 強化変更
		exeFetusSexChange,          // 112 胎児の性別変更
		exeChangeYouFace,           // 113 表情変更
		exeFreeHip,                 // 114 帽子を外す
		exeReturnCostume,           // 115 服を返す
		exeReturnGlass,             // 116 アクセサリを外す（メガネ系）
		exeReturnShoulder,          // 117 アクセサリを外す（マフラー系）
		exeReturnHead,              // 118 アクセサリを外す（帽子系）
		exeReturnHip,               // 119 アクセサリを外す（ハンドバッグ系）
		exeYouGetupBed,             // 120 起きなさい

		exeGiveBagFood,             // 121 かばんから食べ物を渡す
		exeGiveBagLunch,            // 122 かばんから弁当を渡す
		exeGiveBagSweets,           // 123 かばんからお菓子を渡す

		exeGiveEatBagLunch,         // 124 かばんから食べ物を食わせる

		exeGiveMakeFood,            // 125 作って渡す メシ
		exeGiveMakeLunch,           // 126 作って渡す 弁当
	};

	#endregion

	/// <summary>
	/// データベースからID参照で実行する。
	/// セーブが必要な効果ならプレイヤーデータを保存する
	/// </summary>
	/// <param name="code"></param>
	/// <param name="speaker"></param>
	/// <param name="listener"></param>
	/// <param name="option"></param>
	public static bool Execute(int code, AnimalData speaker, AnimalData listener, int option)
	{
		// Codes beyond the table are ignored. While skipping, any talk involving a player runs no
		// effect.
		if (code < funcTables.Length)
		{
			if (WorldData.IsSkipping)
			{
				if (speaker.IsPlayer || listener.IsPlayer)
				{
					return false;
				}
			}

			TalkEffect.funcDelegate func = funcTables[code];
			if (func != null)
			{
				// saveFlag is reset before each handler so that only this call's effects decide
				// whether to save.
				saveFlag = false;
				func(speaker, listener, option);
				// Every dispatched effect, exeNone included, adds one impression point in each
				// direction after the handler runs.
				speaker.AddImpression(listener, 1);
				listener.AddImpression(speaker, 1);
				if(saveFlag)
				{
					if (speaker.IsPlayer || listener.IsPlayer)
					{
						WorldData.SetDisableSimleSavePC();
						WorldData.SavePC(true, false);
					}
				}
			}
		}
		// Always returns false, whether or not a handler ran.
		return false;
	}

	/// <summary>
	/// 全員閉じる
	/// </summary>
	private static void closeTalkPanel()
	{
		AreaRoot root = AreaRoot.FindAreaRoot();
		if (root != null)
		{
			if (root.TalkPanel != null)
			{
				root.TalkPanel.Close();
			}
		}
	}
	#region ダンジョングループリスト

	/// <summary>
	/// ダンジョング立候補
	/// </summary>
	private enum dungeonGroup
	{
		/// <summary>
		/// Member names are used as keys in the DungeonList JSON through ToString, so renaming one
		/// breaks the lookup.
		/// </summary>
		none,

		knight_major, // 騎士長属性
		striker_major,
		gunner_major,

		warrior_major, // 戦士属性

		citizen, // 大人
		child, // 子供
		traveler, // 旅人
	}

	#endregion

	/// <summary>
	/// Loaded on first use. If the load returns null, it is tried again on the next call.
	/// </summary>
	private static Dictionary<string, object> jsonDungeonList = null;

	/// <summary>
	/// 編成されるメンバーの選定
	/// </summary>
	/// <param name="spk"></param>
	/// <param name="lsn"></param>
	/// <param name="index"></param>
	/// <returns></returns>
	public static AreaName GetDungeonList(HumanData spk, HumanData lsn, int index)
	{
		if (spk != null && lsn != null)
		{
			// A leader's own dungeon is returned only for index 0. Every other index gives
			// unknown.
			if (spk.IsDungeonLeader)
			{
				// ダンジョンリーダーの公開はこの関数を通さない
				if (index == 0)
				{
					return spk.TogetherDungeon;
				}
				return AreaName.unknown;
			}

			if (jsonDungeonList == null)
				jsonDungeonList = ResourceLoad.Json("DungeonList");
			if (jsonDungeonList != null)
			{
				List<dungeonGroup> spkGp = makeGroupList(spk, lsn);
				List<dungeonGroup> lsnGp = makeGroupList(lsn, spk);

				// Tries the speaker's groups in ranked order, then the listener's groups within
				// that row. The first pair whose key exists and whose group each person qualifies
				// for, with a comma list long enough for index, wins. Example: a row "citizen"
				// holding "A,B" with index 1 parses "B" into an AreaName.
				foreach (TalkEffect.dungeonGroup i in spkGp)
				{
					string i_str = i.ToString();
					if (jsonDungeonList.ContainsKey(i_str) && testGroupDungeon(spk, i))
					{
						Dictionary<string, object> res_1 = (Dictionary<string, object>)jsonDungeonList[i_str];
						foreach (TalkEffect.dungeonGroup j in lsnGp)
						{
							string j_str = j.ToString();
							if (res_1.ContainsKey(j_str) && testGroupDungeon(lsn, j))
							{
								string num = (string)res_1[j_str];
								string[] ids = num.Split(new char[] { ',' });
								// When index is out of range for this list, the search goes on to
								// later groups instead of stopping.
								if (ids != null && index >= 0 && index < ids.Length)
								{
									return EnumUtility.Parse<AreaName>(ids[index]);
								}
							}
						}
					}
				}
			}
		}
		return AreaName.unknown;
	}

	private static bool testGroupDungeon(HumanData man, dungeonGroup dg)
	{
		if (man != null)
		{
			switch (dg)
			{
				case TalkEffect.dungeonGroup.knight_major:
                    // Each major group accepts veterans of that affiliation, holders of that
                    // costume licence or a royal one, kings and dragon slayers.
                    return man.IsKnightOld || man.IsCostumeLicence(HumanData.Group.Knight, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer;
				case TalkEffect.dungeonGroup.gunner_major:
                    return man.IsGunnerOld || man.IsCostumeLicence(HumanData.Group.Gunner, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer;
				case TalkEffect.dungeonGroup.striker_major:
                    return man.IsStrikerOld || man.IsCostumeLicence(HumanData.Group.Striker, HumanData.Group.Royal) || man.IsKing || man.IsDragonSlayer;
                    
				case TalkEffect.dungeonGroup.warrior_major:
                    return (
                        man.IsKnightOld ||
                        man.IsStrikerOld ||
                        man.IsGunnerOld ||
                        man.IsCostumeLicence(HumanData.Group.Knight,
                            HumanData.Group.Striker,
                            HumanData.Group.Gunner,
                            HumanData.Group.Royal) ||
                        man.IsKing ||
                        man.IsDragonSlayer);
				case TalkEffect.dungeonGroup.citizen:
					return (man.IsAdult && !man.IsTraveler);
				case TalkEffect.dungeonGroup.child:
					return (man.IsChild && !man.IsFetus && !man.IsBaby);
				case TalkEffect.dungeonGroup.traveler:
					return man.IsTraveler;
				case TalkEffect.dungeonGroup.none:
					// none accepts anyone who is not a fetus or baby. It is first in an unranked
					// list, so its JSON row is tried first.
					return (!man.IsFetus && !man.IsBaby);
			}
		}
		return false;
	}

	/// <summary>
	/// Set by handlers that move items or change an imu relationship. Execute reads it to decide
	/// whether to save.
	/// </summary>
	private static bool saveFlag = false;

}
