/*
 * Picks dialogue variants and fills "$(keyword)$" placeholders in message text for a speaker and a
 * listener. Convert builds one ConvertMessage per call, which records the current hour, the
 * weather, both season values and the blood relations in each direction. It then hands each
 * keyword and the converter to Master.FindMatchMessage and splices in the text, motion or face
 * number of the returned record. TestCondition ANDs five kinds of filter: hour, weather, season,
 * person and character. The person and character filters are resolved by reflection from enum
 * member names, so renaming a member also means renaming its public testMsgPerson method or "Is"
 * property.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Reflection;

public class ConvertMessage
{
	/// <summary>
	/// None matches any hour. Day, MorningAndAfternoon and EveningAndNight are composites that
	/// testMsgHour checks explicitly. Every other member is matched by name against GameDate.Hour,
	/// so those names must stay identical.
	/// </summary>
	public enum MsgHour
	{
		None,
		Day,
		Morning,
		Afternoon,
		Evening,
		Night,
		MorningAndAfternoon,
		EveningAndNight
	}

	/// <summary>
	/// Fine also accepts Clear and Cloudy also accepts Mist. Every member is still compared by name
	/// against WeatherData.WeatherType, so Rain matches only a weather type literally named Rain.
	/// </summary>
	public enum MsgWeather
	{
		None,
		Fine,
		Cloudy,
		Rain,
		Snow,
		Fog
	}

	/// <summary>
	/// Named days are checked against a zero-based ValueDay, so Day2 tests 1 and Last30 tests 29.
	/// Spring, Summer, Autumn, Winter, EclipseDay and WhiteNight have no case of their own and
	/// match by name against curSeasonV or curSeason4.
	/// </summary>
	public enum MsgSeason
	{
		None,
		NewYearsDay,
		Spring,
		Summer,
		Autumn,
		Winter,
		EclipseDay,
		WhiteNight,
		HarvestDay,
		BeforeStar,
		Wheat5,
		Festival7,
		Festival8,
		Fruit22,
		Last30,
		NotHoliday,
		Holiday,
		ActiveEvent,
		Day2,
		Day3,
		Day4,
		Day9,
		Day18,
		Day24,
		Day25,
		Day29,
		MatchDay,
		NotMatchDay,
		SpeakerBD,
		ListenerBD,
		WeddingAnniv,
		RichHarvest,
		CheapHarvest,
		WhiteNightDragoon
	}

	/// <summary>
	/// Each member other than None is dispatched to the public method "testMsgPerson" + name.
	/// Membership in listSingles or listPairs decides whether that method receives one human or
	/// two. Butler1 and Butler2 receive a StewardData instead. If the method is missing, GetMethod
	/// returns null and the Invoke call throws.
	/// </summary>
	public enum MsgPerson
	{
		None,
		Male,
		Female,
		Boy,
		Girl,
		Adult,
		Child,
		Elder,
		Younger,
		YoungerMale,
		YoungerFemale,
		Lover,
		Mate,
		BestFriend,
		CloseFriendMale,
		CloseFriendFemale,
		FriendMale,
		FriendFemale,
		Acquaintance,
		GrandFather,
		GrandMother,
		Father,
		Mother,
		StepFather,
		StepMother,
		MyChild,
		MyChildMajor,
		MyChildMinor,
		Son,
		Daughter,
		ElderSister,
		YoungerSister,
		ElderBrother,
		YoungerBrother,
		RelationElder,
		Monarch,
		Prince,
		WarriorMajor,
		WarriorMinor,
		KnightMajor,
		KnightMinor,
		StrikerMajor,
		StrikerMinor,
		GunnerMajor,
		GunnerMinor,
		Worker,
		Citizen,
		Traveler,
		Butler1,
		Butler2,
		Baby,
		ExecutiveAcquaintance,
		Family,
		ElderFamily,
		YoungerFamily,
		Sibling,
		ElderSibling,
		YoungerSibling,
		Friend,
		Parents,
		NPC,
		PC,
		Student,
		Toddler,
		SonMinor,
		SonMajor,
		DaughterMinor,
		DaughterMajor,
		CloseMaleMinor,
		CloseFemaleMinor,
		FriendFemaleMinor,
		FriendMaleMinor,
		FamilyMinor,
		FamilyBoyMinor,
		FamilyGirlMinor,
		Fiance,
		Hero,
		Dragoon,
		DDParticipant,
		DDKnight,
		DDStriker,
		DDGunner
	}

	/// <summary>
	/// Each member other than None is read as the bool property "Is" + name on the runtime type of
	/// the character, so Diligent2 reads IsDiligent2.
	/// </summary>
	public enum MsgCharacter
	{
		None,
		Gentle3,
		Gentle2,
		Gentle1,
		Gentle0,
		GentlePos,
		GentleNeg,
		Positive3,
		Positive2,
		Positive1,
		Positive0,
		Diligent3,
		Diligent2,
		Diligent1,
		Diligent0
	}

	/// <summary>
	/// Person kinds that test only the character itself; their methods take a single HumanData. A
	/// member missing from both lists always tests false.
	/// </summary>
	private static MsgPerson[] listSingles = new MsgPerson[]
	{
		MsgPerson.Male,
		MsgPerson.Female,
		MsgPerson.Boy,
		MsgPerson.Girl,
		MsgPerson.Adult,
		MsgPerson.Child,
		MsgPerson.Monarch,
		MsgPerson.Prince,
		MsgPerson.WarriorMajor,
		MsgPerson.WarriorMinor,
		MsgPerson.KnightMajor,
		MsgPerson.KnightMinor,
		MsgPerson.StrikerMajor,
		MsgPerson.StrikerMinor,
		MsgPerson.GunnerMajor,
		MsgPerson.GunnerMinor,
		MsgPerson.Worker,
		MsgPerson.Citizen,
		MsgPerson.Traveler,
		MsgPerson.Baby,
		MsgPerson.NPC,
		MsgPerson.PC,
		MsgPerson.Student,
		MsgPerson.Toddler,
		MsgPerson.Hero,
		MsgPerson.Dragoon,
		MsgPerson.DDParticipant,
		MsgPerson.DDKnight,
		MsgPerson.DDStriker,
		MsgPerson.DDGunner
	};

	/// <summary>
	/// Person kinds that relate the tested character to the other party. They are evaluated only
	/// when both parties are human and have different AnimalIds.
	/// </summary>
	private static MsgPerson[] listPairs = new MsgPerson[]
	{
		MsgPerson.Elder,
		MsgPerson.Younger,
		MsgPerson.YoungerMale,
		MsgPerson.YoungerFemale,
		MsgPerson.Lover,
		MsgPerson.Mate,
		MsgPerson.BestFriend,
		MsgPerson.CloseFriendMale,
		MsgPerson.CloseFriendFemale,
		MsgPerson.FriendMale,
		MsgPerson.FriendFemale,
		MsgPerson.Acquaintance,
		MsgPerson.GrandFather,
		MsgPerson.GrandMother,
		MsgPerson.Father,
		MsgPerson.Mother,
		MsgPerson.StepFather,
		MsgPerson.StepMother,
		MsgPerson.MyChild,
		MsgPerson.MyChildMajor,
		MsgPerson.MyChildMinor,
		MsgPerson.Son,
		MsgPerson.Daughter,
		MsgPerson.ElderSister,
		MsgPerson.YoungerSister,
		MsgPerson.ElderBrother,
		MsgPerson.YoungerBrother,
		MsgPerson.RelationElder,
		MsgPerson.ExecutiveAcquaintance,
		MsgPerson.Family,
		MsgPerson.ElderFamily,
		MsgPerson.YoungerFamily,
		MsgPerson.Sibling,
		MsgPerson.ElderSibling,
		MsgPerson.YoungerSibling,
		MsgPerson.Friend,
		MsgPerson.Parents,
		MsgPerson.SonMinor,
		MsgPerson.SonMajor,
		MsgPerson.DaughterMinor,
		MsgPerson.DaughterMajor,
		MsgPerson.CloseMaleMinor,
		MsgPerson.CloseFemaleMinor,
		MsgPerson.FriendFemaleMinor,
		MsgPerson.FriendMaleMinor,
		MsgPerson.FamilyMinor,
		MsgPerson.FamilyBoyMinor,
		MsgPerson.FamilyGirlMinor,
		MsgPerson.Fiance
	};

	/// <summary>
	/// Hour, weather and seasons are read once in the constructor, so every message tested through
	/// this instance sees the same moment.
	/// </summary>
	private GameDate.Hour curHour;
	private WeatherData.WeatherType curWeather;
	/// <summary>
	/// Both season values are compared by name in the default branch of testMsgSeason; a match on
	/// either one is enough.
	/// </summary>
	private GameDate.Season curSeasonV;
	private GameDate.Season curSeason4;
	/// <summary>
	/// Built lazily from the static arrays the first time a person kind needs them.
	/// </summary>
	private List<MsgPerson> cacheSingles;
	private List<MsgPerson> cachePairs;
	/// <summary>
	/// Both directions are computed only when both parties are human and are otherwise Unknown.
	/// getRelation chooses between them based on which party is being tested.
	/// </summary>
	private BloodData.Relation me2you;
	private BloodData.Relation you2me;
	private AnimalData speaker;
	private AnimalData listener;

	/// <summary>
	/// Both arguments must be non-null because their IsHuman is read unconditionally.
	/// </summary>
	public ConvertMessage(AnimalData spk, AnimalData lsn)
	{
		curHour = WorldData.SaveData.Today.ValueHour;
		curWeather = WorldData.CurrentWeather;
		var player = WorldData.PlayerData;
		// When the player is inside an area, the weather is overridden. Star days and white nights
		// force Clear; otherwise the Plain zone's weather is used if that zone exists, else the
		// global weather is kept.
		if (player != null && AreaData.IsInside(player.NowArea))
		{
			if (WorldData.SaveData.Today.IsStarDay)
			{
				curWeather = WeatherData.WeatherType.Clear;
			}
			else if (WorldData.SaveData.Today.IsWhiteNight)
			{
				curWeather = WeatherData.WeatherType.Clear;
			}
			else if (WorldData.Weathers.ContainsKey(AreaData.WeatherZone.Plain))
			{
				curWeather = WorldData.Weathers[AreaData.WeatherZone.Plain].CurrentWeather;
			}
		}
		curSeasonV = WorldData.SaveData.Today.ValueSeasonDay;
		curSeason4 = WorldData.SaveData.Today.ValueSeason4;
		speaker = spk;
		listener = lsn;
		if (spk.IsHuman && lsn.IsHuman)
		{
			me2you = BloodData.GetRelation(spk.GetHuman.Profile, lsn.GetHuman.Profile);
			you2me = BloodData.GetRelation(lsn.GetHuman.Profile, spk.GetHuman.Profile);
		}
		else
		{
			me2you = (you2me = BloodData.Relation.Unknown);
		}
	}

	/// <summary>
	/// Day is true for every hour except Night. The default branch compares names, so
	/// MsgHour.Evening matches GameDate.Hour.Evening.
	/// </summary>
	private bool testMsgHour(MsgHour mh)
	{
		switch (mh)
		{
		case MsgHour.None:
			return true;
		case MsgHour.Day:
			return curHour != GameDate.Hour.Night;
		case MsgHour.MorningAndAfternoon:
			return curHour == GameDate.Hour.Morning || curHour == GameDate.Hour.Afternoon;
		case MsgHour.EveningAndNight:
			return curHour == GameDate.Hour.Evening || curHour == GameDate.Hour.Night;
		default:
			return mh.ToString().Equals(curHour.ToString());
		}
	}

	/// <summary>
	/// The Fine and Cloudy cases only add an extra accepted type and then fall through to the name
	/// comparison. A WeatherType literally named Fine or Cloudy would still match.
	/// </summary>
	private bool testMsgWeather(MsgWeather mw)
	{
		switch (mw)
		{
		case MsgWeather.None:
			return true;
		case MsgWeather.Fine:
			if (curWeather == WeatherData.WeatherType.Clear)
			{
				return true;
			}
			break;
		case MsgWeather.Cloudy:
			if (curWeather == WeatherData.WeatherType.Mist)
			{
				return true;
			}
			break;
		}
		if (curWeather.ToString().Equals(mw.ToString()))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// spk and lsn come from GetHuman; only the birthday and anniversary branches null-check them.
	/// HarvestDay and Festival8 both test ValueDay 7.
	/// </summary>
	private bool testMsgSeason(MsgSeason ms, HumanData spk, HumanData lsn)
	{
		var today = WorldData.SaveData.Today;
		switch (ms)
		{
		case MsgSeason.None:
			return true;
		case MsgSeason.NewYearsDay:
			return today.ValueDay == 0;
		case MsgSeason.HarvestDay:
			return today.ValueDay == 7;
		case MsgSeason.BeforeStar:
			return today.ValueDay == 18;
		case MsgSeason.Wheat5:
			return today.ValueDay == 4;
		case MsgSeason.Festival7:
			return today.ValueDay == 6;
		case MsgSeason.Festival8:
			return today.ValueDay == 7;
		case MsgSeason.Fruit22:
			return today.ValueDay == 21;
		case MsgSeason.Last30:
			return today.ValueDay == 29;
		case MsgSeason.NotHoliday:
			return !today.IsHoliday;
		case MsgSeason.Holiday:
			return today.IsHoliday;
		case MsgSeason.ActiveEvent:
			var limEv = Master.GetLimitedEventRecord();
			if (limEv != null && limEv.IsActiveDate)
			{
				return true;
			}
			return false;
		case MsgSeason.Day2:
			return today.ValueDay == 1;
		case MsgSeason.Day3:
			return today.ValueDay == 2;
		case MsgSeason.Day4:
			return today.ValueDay == 3;
		case MsgSeason.Day9:
			return today.ValueDay == 8;
		case MsgSeason.Day18:
			return today.ValueDay == 17;
		case MsgSeason.Day24:
			return today.ValueDay == 23;
		case MsgSeason.Day25:
			return today.ValueDay == 24;
		case MsgSeason.Day29:
			return today.ValueDay == 28;
		// A white night always counts as a match day, and a holiday never does. Otherwise the
		// range is days 4 to 17 in a DDCup year and 4 to 22 in other years. For example, ValueDay
		// 20 is false in a cup year and true otherwise.
		case MsgSeason.MatchDay:
			if (today.IsWhiteNight)
			{
				return true;
			}
			if (!today.IsHoliday)
			{
				if (today.IsDDCupYear)
				{
					return today.ValueDay >= 4 && today.ValueDay <= 17;
				}
				return today.ValueDay >= 4 && today.ValueDay <= 22;
			}
			return false;
		case MsgSeason.NotMatchDay:
			// Defined as the exact negation of MatchDay, so both cases change together.
			return !testMsgSeason(MsgSeason.MatchDay, spk, lsn);
		case MsgSeason.SpeakerBD:
			if (spk != null)
			{
				return spk.IsBirthday;
			}
			return false;
		case MsgSeason.ListenerBD:
			if (lsn != null)
			{
				return lsn.IsBirthday;
			}
			return false;
		case MsgSeason.WeddingAnniv:
			// Only the day values are compared, so the marriage date's ValueDay must equal
			// today's; unmarried or null speakers are false.
			if (spk != null && spk.IsMarriaged)
			{
				return spk.Familys.MarriageDay.ValueDay == today.ValueDay;
			}
			return false;
		case MsgSeason.RichHarvest:
			return today.IsHarvestDay && WorldData.SaveData.IsWorkBudget;
		case MsgSeason.CheapHarvest:
			return today.IsHarvestDay && !WorldData.SaveData.IsWorkBudget;
		case MsgSeason.WhiteNightDragoon:
			// Requires a white night that has reached evening or night, and then a dragon slayer
			// recorded for the DDCup.
			if (today.IsWhiteNight && (today.IsEvening || today.IsNight))
			{
				return WorldData.Companys.DDCup.IsDragonSlayer;
			}
			return false;
		// For example, MsgSeason.Winter matches when either curSeasonV or curSeason4 has the name
		// Winter.
		default:
			{
				string msgid = ms.ToString();
				if (msgid.Equals(curSeasonV.ToString()))
				{
					return true;
				}
				if (msgid.Equals(curSeason4.ToString()))
				{
					return true;
				}
				return false;
			}
		}
	}

	/// <summary>
	/// "me" must be the speaker or the listener, matched by AnimalId, and the other one becomes
	/// "you". Any third character returns false before any kind other than None is tested.
	/// </summary>
	private bool testMsgPerson(MsgPerson mp, AnimalData me)
	{
		if (mp == MsgPerson.None)
		{
			return true;
		}
		AnimalData you;
		if (speaker.AnimalId == me.AnimalId)
		{
			you = listener;
		}
		else if (listener.AnimalId == me.AnimalId)
		{
			you = speaker;
		}
		else
		{
			return false;
		}
		string msgid = "testMsgPerson" + mp.ToString();
		// Butler kinds bypass the human checks and pass me.GetSteward, which may be null; the
		// butler methods treat null as false.
		if (mp == MsgPerson.Butler1 || mp == MsgPerson.Butler2)
		{
			MethodInfo method = GetType().GetMethod(msgid);
			return (bool)method.Invoke(this, new object[]
			{
				me.GetSteward
			});
		}
		if (cachePairs == null)
		{
			cachePairs = new List<MsgPerson>(listPairs);
		}
		// If speaker and listener share an id, pair kinds drop into the single branch, are not
		// found there and return false. A pair kind with a non-human party also ends at the final
		// return false.
		if (me.AnimalId != you.AnimalId && cachePairs.FindIndex((MsgPerson p) => p == mp) >= 0)
		{
			if (me.IsHuman && you.IsHuman)
			{
				MethodInfo method2 = GetType().GetMethod(msgid);
				return (bool)method2.Invoke(this, new object[]
				{
					me.GetHuman,
					you.GetHuman
				});
			}
		}
		else if (me.IsHuman)
		{
			if (cacheSingles == null)
			{
				cacheSingles = new List<MsgPerson>(listSingles);
			}
			if (cacheSingles.FindIndex((MsgPerson s) => s == mp) >= 0)
			{
				MethodInfo method3 = GetType().GetMethod(msgid);
				return (bool)method3.Invoke(this, new object[]
				{
					me.GetHuman
				});
			}
		}
		return false;
	}

	/// <summary>
	/// Male and Female require an adult. Children are covered by Boy and Girl, so a boy never
	/// matches Male.
	/// </summary>
	public bool testMsgPersonMale(HumanData me)
	{
		return me.IsAdult && me.IsMale;
	}

	public bool testMsgPersonFemale(HumanData me)
	{
		return me.IsAdult && me.IsFemale;
	}

	public bool testMsgPersonBoy(HumanData me)
	{
		return me.IsChild && me.IsMale;
	}

	public bool testMsgPersonGirl(HumanData me)
	{
		return me.IsChild && me.IsFemale;
	}

	public bool testMsgPersonAdult(HumanData me)
	{
		return me.IsAdult;
	}

	public bool testMsgPersonChild(HumanData me)
	{
		return me.IsChild;
	}

	/// <summary>
	/// Elder and Younger call IsElder with the profiles swapped. The gendered Younger variants add
	/// the tested character's own gender.
	/// </summary>
	public bool testMsgPersonElder(HumanData me, HumanData you)
	{
		return you.Profile.IsElder(me.Profile);
	}

	public bool testMsgPersonYounger(HumanData me, HumanData you)
	{
		return me.Profile.IsElder(you.Profile);
	}

	public bool testMsgPersonYoungerMale(HumanData me, HumanData you)
	{
		return me.IsMale && me.Profile.IsElder(you.Profile);
	}

	public bool testMsgPersonYoungerFemale(HumanData me, HumanData you)
	{
		return me.IsFemale && me.Profile.IsElder(you.Profile);
	}

	/// <summary>
	/// An engagement also counts as Lover, so a fiance matches both Lover and Fiance.
	/// </summary>
	public bool testMsgPersonLover(HumanData me, HumanData you)
	{
		return me.IsLover(you) || me.IsFiance(you);
	}

	public bool testMsgPersonMate(HumanData me, HumanData you)
	{
		return me.IsHusband(you);
	}

	public bool testMsgPersonBestFriend(HumanData me, HumanData you)
	{
		return me.IsBestFriend(you);
	}

	public bool testMsgPersonCloseFriendMale(HumanData me, HumanData you)
	{
		return me.IsMale && me.IsGoodFriend(you);
	}

	public bool testMsgPersonCloseFriendFemale(HumanData me, HumanData you)
	{
		return me.IsFemale && me.IsGoodFriend(you);
	}

	public bool testMsgPersonFriendMale(HumanData me, HumanData you)
	{
		return me.IsMale && me.IsFriend(you);
	}

	public bool testMsgPersonFriendFemale(HumanData me, HumanData you)
	{
		return me.IsFemale && me.IsFriend(you);
	}

	/// <summary>
	/// True only when the home areas differ and neither side lists the other above
	/// FriendRank.Unknown.
	/// </summary>
	public bool testMsgPersonAcquaintance(HumanData me, HumanData you)
	{
		if (!me.HomeArea.IsEqual(you.HomeArea) && noListFriend(me, you) && noListFriend(you, me))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns true when either side is null, when you is absent from me's friend list, or when you
	/// is listed at Unknown rank or below.
	/// </summary>
	private bool noListFriend(HumanData me, HumanData you)
	{
		if (me != null && you != null)
		{
			int num = me.FindFriendIndex(you.ManId);
			if (num >= 0)
			{
				FriendRank rank = me.ListFriends[num].Rank;
				if (rank > FriendRank.Unknown)
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// When the tested character is the speaker it returns you2me, and when it is the listener it
	/// returns me2you. Any other id, or null, gives Unknown. The you argument of the relation tests
	/// is not used.
	/// </summary>
	private BloodData.Relation getRelation(HumanData me)
	{
		if (me != null)
		{
			if (me.ManId == speaker.AnimalId)
			{
				return you2me;
			}
			if (me.ManId == listener.AnimalId)
			{
				return me2you;
			}
		}
		return BloodData.Relation.Unknown;
	}

	public bool testMsgPersonGrandFather(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.GrandFather;
	}

	public bool testMsgPersonGrandMother(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.GrandMother;
	}

	public bool testMsgPersonFather(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.Father;
	}

	public bool testMsgPersonMother(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.Mother;
	}

	public bool testMsgPersonStepFather(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.FatherInLaw;
	}

	public bool testMsgPersonStepMother(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.MotherInLaw;
	}

	/// <summary>
	/// Son, Daughter and the gender-neutral Child all count.
	/// </summary>
	public bool testMsgPersonMyChild(HumanData me, HumanData you)
	{
		switch (getRelation(me))
		{
		case BloodData.Relation.Son:
		case BloodData.Relation.Daughter:
		case BloodData.Relation.Child:
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// MyChildMajor and MyChildMinor use IsAdult and IsChild. SonMinor and the other Minor variants
	/// below test only !IsAdult.
	/// </summary>
	public bool testMsgPersonMyChildMajor(HumanData me, HumanData you)
	{
		return me.IsAdult && testMsgPersonMyChild(me, you);
	}

	public bool testMsgPersonMyChildMinor(HumanData me, HumanData you)
	{
		return me.IsChild && testMsgPersonMyChild(me, you);
	}

	public bool testMsgPersonSon(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.Son;
	}

	public bool testMsgPersonDaughter(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.Daughter;
	}

	public bool testMsgPersonElderSister(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.OldestSister;
	}

	public bool testMsgPersonYoungerSister(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.LittleSister;
	}

	public bool testMsgPersonElderBrother(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.OldestBrother;
	}

	public bool testMsgPersonYoungerBrother(HumanData me, HumanData you)
	{
		return getRelation(me) == BloodData.Relation.LittleBrother;
	}

	public bool testMsgPersonRelationElder(HumanData me, HumanData you)
	{
		// RelationElder relies on the declared order of BloodData.Relation: only relations at or
		// before LittleBrother (parents, children, grandparents and siblings) qualify.
		return testMsgPersonElder(me, you) && getRelation(me) <= BloodData.Relation.LittleBrother;
	}

	/// <summary>
	/// Monarch needs the king after coronation. Prince accepts the king before coronation or
	/// whoever holds KingData.SuccessorId.
	/// </summary>
	public bool testMsgPersonMonarch(HumanData me)
	{
		return me.IsKing && WorldData.SaveData.KingData.IsCoronation;
	}

	public bool testMsgPersonPrince(HumanData me)
	{
		return (me.IsKing && !WorldData.SaveData.KingData.IsCoronation) || WorldData.SaveData.KingData.SuccessorId == me.ManId;
	}

	/// <summary>
	/// Major is any of the three "Old" flags. Minor is IsFighter or membership in the Gunner group.
	/// </summary>
	public bool testMsgPersonWarriorMajor(HumanData me)
	{
		return me.IsKnightOld || me.IsStrikerOld || me.IsGunnerOld;
	}

	public bool testMsgPersonWarriorMinor(HumanData me)
	{
		return me.IsFighter || me.Company == HumanData.Group.Gunner;
	}

	public bool testMsgPersonKnightMajor(HumanData me)
	{
		return me.IsKnightOld;
	}

	public bool testMsgPersonKnightMinor(HumanData me)
	{
		return me.Company == HumanData.Group.Knight;
	}

	public bool testMsgPersonStrikerMajor(HumanData me)
	{
		return me.IsStrikerOld;
	}

	public bool testMsgPersonStrikerMinor(HumanData me)
	{
		return me.Company == HumanData.Group.Striker;
	}

	public bool testMsgPersonGunnerMajor(HumanData me)
	{
		return me.IsGunnerOld;
	}

	public bool testMsgPersonGunnerMinor(HumanData me)
	{
		return me.Company == HumanData.Group.Gunner;
	}

	public bool testMsgPersonWorker(HumanData me)
	{
		return me.Company == HumanData.Group.Farmer;
	}

	public bool testMsgPersonCitizen(HumanData me)
	{
		return me.IsAdult && !me.IsTraveler;
	}

	public bool testMsgPersonTraveler(HumanData me)
	{
		return me.IsTraveler;
	}

	/// <summary>
	/// Tavern and Library stewards are the only two butler kinds; a null steward is false for both.
	/// </summary>
	public bool testMsgPersonButler1(StewardData me)
	{
		if (me != null)
		{
			return me.Company == StewardData.Group.Tavern;
		}
		return false;
	}

	public bool testMsgPersonButler2(StewardData me)
	{
		if (me != null)
		{
			return me.Company == StewardData.Group.Library;
		}
		return false;
	}

	public bool testMsgPersonBaby(HumanData me)
	{
		return me.IsBaby;
	}

	/// <summary>
	/// Only adults in the six listed groups qualify, and they must still pass
	/// testMsgPersonAcquaintance.
	/// </summary>
	public bool testMsgPersonExecutiveAcquaintance(HumanData me, HumanData you)
	{
		if (me.IsAdult)
		{
			switch (me.Company)
			{
			case HumanData.Group.Knight:
			case HumanData.Group.Striker:
			case HumanData.Group.Gunner:
			case HumanData.Group.Royal:
			case HumanData.Group.Temple:
			case HumanData.Group.Farmer:
				return testMsgPersonAcquaintance(me, you);
			}
		}
		return false;
	}

	/// <summary>
	/// TestSpeakFamily is called with the other party first. The Elder and Younger variants first
	/// apply the same IsElder ordering as testMsgPersonElder and testMsgPersonYounger.
	/// </summary>
	public bool testMsgPersonFamily(HumanData me, HumanData you)
	{
		return BloodData.TestSpeakFamily(you, me);
	}

	public bool testMsgPersonElderFamily(HumanData me, HumanData you)
	{
		if (you.Profile.IsElder(me.Profile))
		{
			return BloodData.TestSpeakFamily(you, me);
		}
		return false;
	}

	public bool testMsgPersonYoungerFamily(HumanData me, HumanData you)
	{
		if (me.Profile.IsElder(you.Profile))
		{
			return BloodData.TestSpeakFamily(you, me);
		}
		return false;
	}

	/// <summary>
	/// Looks for me's ManId in the other party's Brothers list; a null or empty list gives false.
	/// </summary>
	public bool testMsgPersonSibling(HumanData me, HumanData you)
	{
		List<uint> list = you.Profile.Brothers;
		if (list != null && list.Count > 0 && list.FindIndex((uint b) => b == me.ManId) >= 0)
		{
			return true;
		}
		return false;
	}

	public bool testMsgPersonElderSibling(HumanData me, HumanData you)
	{
		if (testMsgPersonSibling(me, you) && you.Profile.IsElder(me.Profile))
		{
			return true;
		}
		return false;
	}

	public bool testMsgPersonYoungerSibling(HumanData me, HumanData you)
	{
		if (testMsgPersonSibling(me, you) && me.Profile.IsElder(you.Profile))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only me's friend list is consulted, so friendship here is one-directional.
	/// </summary>
	public bool testMsgPersonFriend(HumanData me, HumanData you)
	{
		if (!BloodData.TestSpeakFamily(you, me))
		{
			int num = me.FindFriendIndex(you.ManId);
			if (num >= 0)
			{
				FriendRank rank = me.ListFriends[num].Rank;
				// Ranks from GoodFriend upward count as friends, except Husband. Family members are
				// excluded first.
				if (rank >= FriendRank.GoodFriend && rank != FriendRank.Husband)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// True when me appears in the other party's Parents list, meaning the tested character is a
	/// parent of the other.
	/// </summary>
	public bool testMsgPersonParents(HumanData me, HumanData you)
	{
		List<uint> list = you.Profile.Parents;
		if (list != null && list.Count > 0 && list.FindIndex((uint f) => f == me.ManId) >= 0)
		{
			return true;
		}
		return false;
	}

	public bool testMsgPersonNPC(HumanData me)
	{
		return !me.IsPlayer;
	}

	public bool testMsgPersonPC(HumanData me)
	{
		return me.IsPlayer;
	}

	public bool testMsgPersonStudent(HumanData me)
	{
		return me.IsStudent;
	}

	public bool testMsgPersonToddler(HumanData me)
	{
		return me.IsToddler;
	}

	public bool testMsgPersonSonMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonSon(me, you);
		}
		return false;
	}

	public bool testMsgPersonSonMajor(HumanData me, HumanData you)
	{
		if (me.IsAdult)
		{
			return testMsgPersonSon(me, you);
		}
		return false;
	}

	public bool testMsgPersonDaughterMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonDaughter(me, you);
		}
		return false;
	}

	public bool testMsgPersonDaughterMajor(HumanData me, HumanData you)
	{
		if (me.IsAdult)
		{
			return testMsgPersonDaughter(me, you);
		}
		return false;
	}

	public bool testMsgPersonCloseMaleMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonCloseFriendMale(me, you);
		}
		return false;
	}

	public bool testMsgPersonCloseFemaleMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonCloseFriendFemale(me, you);
		}
		return false;
	}

	public bool testMsgPersonFriendFemaleMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonFriendFemale(me, you);
		}
		return false;
	}

	public bool testMsgPersonFriendMaleMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonFriendMale(me, you);
		}
		return false;
	}

	public bool testMsgPersonFamilyMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult)
		{
			return testMsgPersonFamily(me, you);
		}
		return false;
	}

	public bool testMsgPersonFamilyBoyMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult && me.IsMale)
		{
			return testMsgPersonFamily(me, you);
		}
		return false;
	}

	public bool testMsgPersonFamilyGirlMinor(HumanData me, HumanData you)
	{
		if (!me.IsAdult && me.IsFemale)
		{
			return testMsgPersonFamily(me, you);
		}
		return false;
	}

	public bool testMsgPersonFiance(HumanData me, HumanData you)
	{
		return me.IsFiance(you);
	}

	/// <summary>
	/// Only in a DDCup year, and only for the human whose ManId equals the tournament winner's.
	/// Dragoon additionally needs IsDragonSlayer.
	/// </summary>
	public bool testMsgPersonHero(HumanData me)
	{
		if (me != null && WorldData.SaveData.Today.IsDDCupYear)
		{
			HumanData tournamentWinner = WorldData.Companys.DDCup.TournamentWinner;
			if (tournamentWinner != null && me.ManId == tournamentWinner.ManId)
			{
				return true;
			}
		}
		return false;
	}

	public bool testMsgPersonDragoon(HumanData me)
	{
		if (testMsgPersonHero(me) && WorldData.Companys.DDCup.IsDragonSlayer)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// The DDKnight, DDStriker and DDGunner tests below add only a role flag on top of this entry
	/// check.
	/// </summary>
	public bool testMsgPersonDDParticipant(HumanData me)
	{
		if (me != null && WorldData.SaveData.Today.IsDDCupYear && WorldData.Companys.DDCup.IsEntry(me))
		{
			return true;
		}
		return false;
	}

	public bool testMsgPersonDDKnight(HumanData me)
	{
		if (me != null && me.IsKnight)
		{
			return testMsgPersonDDParticipant(me);
		}
		return false;
	}

	public bool testMsgPersonDDStriker(HumanData me)
	{
		if (me != null && me.IsStriker)
		{
			return testMsgPersonDDParticipant(me);
		}
		return false;
	}

	public bool testMsgPersonDDGunner(HumanData me)
	{
		if (me != null && me.IsGunner)
		{
			return testMsgPersonDDParticipant(me);
		}
		return false;
	}

	/// <summary>
	/// Non-human characters fail every kind except None. For humans, a missing "Is" property makes
	/// GetProperty return null and the call throws.
	/// </summary>
	private bool testMsgCharacter(MsgCharacter mc, AnimalData who)
	{
		if (mc == MsgCharacter.None)
		{
			return true;
		}
		if (who.IsHuman)
		{
			Type type = who.GetType();
			PropertyInfo property = type.GetProperty("Is" + mc.ToString());
			bool flag = (bool)property.GetValue(who, null);
			return flag;
		}
		return false;
	}

	/// <summary>
	/// Checks run in order and short-circuit. Person and character tests apply the message's
	/// Speaker and Character to the speaker, and its Listener and YouCharacter to the listener.
	/// </summary>
	public bool TestCondition(MasterMessage msg)
	{
		if (msg != null && testMsgHour(msg.Hour) && testMsgWeather(msg.Weather) && testMsgSeason(msg.Season, speaker.GetHuman, listener.GetHuman) && testMsgPerson(msg.Speaker, speaker) && testMsgPerson(msg.Listener, listener) && testMsgCharacter(msg.Character, speaker) && testMsgCharacter(msg.YouCharacter, listener))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Both markers are two characters long, which getKeyword relies on when it skips past the
	/// header with start += 2.
	/// </summary>
	private static string headKey
	{
		get
		{
			return "$(";
		}
	}

	private static string footKey
	{
		get
		{
			return ")$";
		}
	}

	/// <summary>
	/// Returns the text between the first "$(" and the next ")$" after it. For "Hi $(name)$!",
	/// start is 3 and end is 9, giving "name". An empty "$()$" or a missing footer returns null.
	/// </summary>
	private static string getKeyword(string msg)
	{
		if (!string.IsNullOrEmpty(msg))
		{
			int start = msg.IndexOf(headKey);
			if (start >= 0)
			{
				int end = msg.IndexOf(footKey, start);
				start += 2;
				if (end > start)
				{
					return msg.Substring(start, end - start);
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Each found keyword is replaced everywhere it appears by the matching record's Message, or by
	/// its MotionName when isMotion is set. The loop stops at the first keyword with no match,
	/// leaving it and any later placeholders untouched.
	/// </summary>
	public static string Convert(string msg, AnimalData spk, AnimalData lsn, bool isMotion, bool isFace)
	{
		if (msg != null && msg.IndexOf("$(") >= 0)
		{
			ConvertMessage convertMessage = new ConvertMessage(spk, lsn);
			if (convertMessage != null)
			{
				string keyword;
				while ((keyword = getKeyword(msg)) != null)
				{
					MasterMessage masterMessage = Master.FindMatchMessage(keyword, convertMessage);
					if (masterMessage != null)
					{
						string value;
						if (isMotion)
						{
							value = masterMessage.MotionName;
						}
						else
						{
							// With isFace and not isMotion, the whole result is the face number of
							// the first matched keyword, and the rest of the text is discarded.
							if (isFace)
							{
								return masterMessage.FaceNumber.ToString();
							}
							value = masterMessage.Message;
						}
						msg = msg.Replace(headKey + keyword + footKey, value);
					}
					else
					{
						break;
					}
				}
			}
		}
		return msg;
	}
}
