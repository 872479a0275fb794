/*
 * Builds the player's calendar: one list of CalendarInfo entries covering the rest of this year
 * and the next one. It draws on the schedule manager's events, the player's dates, a pending
 * birth, neighbours' birthdays and the wedding anniversary. ListCalendars walks every ScheduleData
 * over the days, and the display category decides whether the player gets the entry. The helper
 * tests and getBirthdayString append entries to the same list. CalendarInfo wraps each entry with
 * its people, and turns it into a title, description, icon sort rank and time text. GetDayTitle
 * maps a day index to a fixed holiday name.
 */
using System;
using System.Collections.Generic;

public static class CalendarData {

	static private Predicate<HumanData> aft;

	/// <summary>
	/// Returns null when the schedule manager has no event list; otherwise the order is scheduled
	/// events, then dates, birth, birthdays and anniversary.
	/// </summary>
	static public List<CalendarInfo> ListCalendars {
		get {
			List<ScheduleData> list = GameSystem.Instance.ScheduleManager.ListEventsAll;
			if (list != null) {
				List<CalendarInfo> result = new List<CalendarInfo>();
				GameDate today = WorldData.SaveData.Today;
				int thisYear = today.ValueYear;
				int fromDay = today.ValueDay;
				int toYear = thisYear + 1;
				int toDay = GameDate.LimitDay;
				HumanData pc = WorldData.PlayerData;

				foreach (ScheduleData sd in list) {
					// Each schedule is placed in one year only. If it matches this year, days
					// fromDay through LimitDay-1 are scanned and next year is never checked. Only
					// a schedule that misses this year but matches next year scans from day 0.
					int year0=0, year1=0;
					if (sd.TestCalendarYear(thisYear)) {
						year0 = fromDay;
						year1 = thisYear;
					}
					else if (sd.TestCalendarYear(toYear)) {
						year0 = 0;
						year1 = toYear;
					}
					else {
						continue;
					}
					for( int day = year0; day < toDay; day++) {
						if (sd.TestCalendarDay(day)) {
							switch( sd.Category) {
							case ScheduleData.Display.None:// 非表示
								break;
							case ScheduleData.Display.Public:// 街で開催されるイベント
							{
									switch( sd.GetLabel) {
									// A coronation is listed only for today's day and only while
									// it is still morning. It then goes through the same
									// TestEnvironment check as default, so it also needs a
									// non-empty list of people.
									case ScheduleSystem.EventLabel.Coronation:// 即位
										if (day != fromDay || !WorldData.SaveData.Today.IsMorning) {
											break;
										}
										goto default;
									case ScheduleSystem.EventLabel.Festival1:// 収穫祭
										result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
										break;
									default:
										// Other public events are listed only when TestEnvironment
										// returns at least one person, and those people are stored
										// with the entry.
										List<HumanData> who = sd.TestEnvironment(year1, day);
										if (who != null && who.Count > 0) {
											result.Add (new CalendarInfo(year1, day, sd, who));
										}
										break;
									}
								}
								break;
							case ScheduleData.Display.Personal:// プレイヤーのデート
								// Player fight days are only looked at in the current year.
								// Next-year matches of Personal schedules add nothing.
								if (year1 == thisYear) {
									switch(sd.GetLabel) {
									case ScheduleSystem.EventLabel.DragonDropCup1:// ドラゴンドロップカップ前日
										// Listed if the player is among that day's paired
										// fighters, or else is the priest master. The DDCup,
										// Knights, Choose and Strikers cases follow this same
										// pattern with their own fallback person.
										if (testFightSchedule(WorldData.Companys.DDCup.GetPairFighter(day))) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										if (testFightSchedule(WorldData.Companys.Temples.GetPriestMaster)) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										break;
									case ScheduleSystem.EventLabel.KnightCup1:// 騎士勲章授与式前日
									case ScheduleSystem.EventLabel.OpenKnight:// +
										if (testFightSchedule(WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Chivalric, day))) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										if (testFightSchedule(WorldData.Companys.Temples.GetPriestMaster)) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										break;
									case ScheduleSystem.EventLabel.ChooseCup1:// 選定式前日
									case ScheduleSystem.EventLabel.OpenChoose:// +
										if (testFightSchedule(WorldData.Companys.Knights.GetPairFighter(CompanyKnight.Category.Choose, day))) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										if (testFightSchedule(WorldData.ViewJudgeB(day))) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										break;
									case ScheduleSystem.EventLabel.StrikersLeague1:// ストライカーズリーグ
									case ScheduleSystem.EventLabel.OpenStrikersLeague:// +
										if (testFightSchedule(WorldData.Companys.Strikers.GetPairFighter(day))) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										if (testFightSchedule(WorldData.ViewJudgeC(day))) {
											result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
											break;
										}
										break;
										
									}
								}
								break;
							case ScheduleData.Display.Family: // ファミリー情報手帳昨年ログ
							{
									switch( sd.GetLabel) {
									case ScheduleSystem.EventLabel.Funeral: // 葬式
										// A funeral can only appear on today's day. It is listed
										// when someone died today and shares the player's home
										// area, and it carries the dead person's id.
										if (day == fromDay && WorldData.SaveData.TodayDead != null) {
											HumanData who= WorldData.SaveData.TodayDead.Data;
											if (pc.HomeArea == who.HomeArea) {
												result.Add (new CalendarInfo(thisYear, day, sd, who.ManId));
											}
										}
										break;
									case ScheduleSystem.EventLabel.MarriagePartA:// おめでとう
										// A wedding is listed only when testFamilyMarriage picks a
										// non-zero id, meaning the player or a same-area spouse is
										// involved.
										WeddingData.Info info = WorldData.WeddingSchedules.TestMarryDay(year1, day);
										if (info != null) {
											uint who = testFamilyMarriage(pc, info.Male, info.Female);
											if (who != 0U) {
												result.Add (new CalendarInfo(year1, day, sd, who));
											}
										}
										break;
									case ScheduleSystem.EventLabel.Born: // 出産
										break;
									default:
										break;
									}
								}
								break;
							case ScheduleData.Display.School:// 学校の会
							{
									// Players in the School group always get school days. Anyone
									// else gets a day only when they are that day's teacher.
									if (pc.Company != HumanData.Group.School) {
										HumanData one = WorldData.Companys.School.GetDayTeacher(day);
										if (one == null || one.ManId != pc.ManId) {
											break; 
										}
									}
									result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								}
								break;
							case ScheduleData.Display.Leaders: // リーダーの会
								if (WorldData.Companys.Leaders.IsMember(pc)) {
									result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								}
								break;
							case ScheduleData.Display.Gunner: // 市民軍上納金
								if (pc.Company == HumanData.Group.Gunner) {
									result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								}
								break;
							case ScheduleData.Display.Farm: // 農協会費
								if (pc.Company == HumanData.Group.Farmer) {
									result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								}
								break;
							case ScheduleData.Display.Knight: // 騎士募集
								if (pc.Company == HumanData.Group.Knight) {
									result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								}
								break;
							case ScheduleData.Display.Striker:
								if (pc.Company == HumanData.Group.Striker) {
									result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								}
								break;
							// Any category not handled above is listed unconditionally with no
							// people.
							default:
								result.Add (new CalendarInfo(year1, day, sd, (List<HumanData>)null));
								break;
							}
						}
					}
				}
				// デート

				string buff = "* * Afternoon First area_gatepark LoverDate Personal";
				// Both date entries reuse one fixed token set split on spaces. Each builds a fresh
				// ScheduleData from the tokens, with the partner from the player's date data.
				string[] tokens = buff.Split(new char[]{' '});
				buff = null;
				if (pc.TodayDate != null) {
					result.Add (new CalendarInfo(thisYear, fromDay, new ScheduleData(tokens), pc.TodayDate.Who));
				}
				if (pc.TomorrowDate != null) {
					// Tomorrow's date is placed at fromDay+1 in this year with no year rollover
					// applied.
					result.Add (new CalendarInfo(thisYear, fromDay+1, new ScheduleData(tokens), pc.TomorrowDate.Who));
				}
				tokens = null;
				// 順番は大事
				HumanData my = null;
				// `my` is the household's mother: the player if female, else the husband returned
				// by GetHusband. It may be null, and the birth entries below depend on it.
				if (pc.IsFemale) {
					my = pc;
				}
				else {
					my = pc.GetHusband;
				}
				// 近い妊娠中の出産日
				// 誕生日
				if (my != null && my.IsLiving && my.IsPregnancy && my.IsMarriaged) {
					// The expected birth is read from the mother's last child. It is only listed
					// while that record still exists and is a fetus, and it is dated on the
					// fetus's birthday.
					uint fetusID = my.Profile.LastChild;
					AnimalData fetusdata = WorldData.FindAnimal(fetusID);
					if (fetusdata != null) {
						HumanData fetus = fetusdata.GetHuman;
						if (fetus != null && fetus.IsFetus) {
							GameDate birthdate = fetus.BirthDay;
							result = getBirthdayString(result, my.ManId, "{0:D} {1:D} Night First {2} Born Family", birthdate.ValueYear, birthdate.ValueDay, my.HomeArea);
						}
					}
				}

				List<HumanData> neighbors = new List<HumanData>();
				// Neighbours are every non-fetus, non-PvP-enemy human whose home area equals the
				// player's.
				foreach (HumanData guy in WorldData.Companys.DictHumans.Values) {
					if (!guy.IsFetus 
						&& !guy.IsEnemyPvP 
						&& AreaNameExt.IsEqual(guy.HomeArea, pc.HomeArea)) {
						neighbors.Add(guy);
					}
				}
				foreach (HumanData guy in neighbors) {
					// A newborn whose birthday is today becomes a Born entry under the mother's id
					// and area. It is skipped when `my` is null. Every other neighbour gets a
					// Birthday entry on their birth day in this year.
					if (guy.Age == 0 && guy.IsBirthday) {
						if (my != null) {
							result = getBirthdayString(result, my.ManId, "{0:D} {1:D} Night First {2} Born Family", thisYear, guy.BirthDay.ValueDay, my.HomeArea);
						} 
					}
					else {
						result = getBirthdayString(result, guy.ManId, "{0:D} {1:D} Night First {2} Birthday Family", thisYear, guy.BirthDay.ValueDay, guy.HomeArea);
					}
				}
				neighbors = null;
				// 結婚記念日
				if (pc.IsMarriaged && pc.Familys.MarriageDay != null) {
					result = getBirthdayString(result, pc.ManId, "{0:D} {1:D} Evening First {2} WeddingAniv Personal", thisYear, pc.Familys.MarriageDay.ValueDay, pc.HomeArea);
				}
				return result;
			}
			return null;
		}
	}

	static private uint testFamilyMarriage(HumanData pc, HumanData male, HumanData female) {
		// Priority order: either spouse being the player returns the player's id; otherwise the
		// male is tried first, then the female, by matching home area. The result 0 means no one
		// qualifies and the caller skips the wedding.
		if (male != null && female != null) {
			if (male.IsPlayer || female.IsPlayer) {
				return pc.ManId; 
			}
			else if (male.HomeArea == pc.HomeArea) {
				return male.ManId;
			}
			else if (female.HomeArea == pc.HomeArea) {
				return female.ManId; 
			}
		}
		return 0U; 
	}

	/// <summary>
	/// True only when the list is non-null, non-empty and holds the player. A null or empty list
	/// gives false.
	/// </summary>
	static private bool testFightSchedule(List<HumanData> fighters) {
		if (fighters != null && fighters.Count > 0) {
			if (fighters.FindIndex((HumanData f) => { return f.IsPlayer; }) >= 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The single-fighter overload is true only for a non-null fighter who is the player.
	/// </summary>
	static private bool testFightSchedule(HumanData fighter) {
		if (fighter != null && fighter.IsPlayer) {
			return true;
		}
		return false;
	}

	static private List<CalendarInfo> getBirthdayString(List<CalendarInfo> list, uint who, string form, int y, int d, AreaName h) {
		// The format is filled and split on spaces into tokens for ScheduleData. For example, y=3,
		// d=12 and area X with the Birthday format give "3 12 Night First X Birthday Family",
		// which is seven tokens.
		string buff = string.Format(form, y, d, h.ToString());
		string[] tokens = buff.Split(new char[]{' '});
		buff = null;
		// For Birthday and WeddingAniv, tokens 2 to 4 (the time words and the area) are set to
		// null before the ScheduleData is built. Born entries keep them.
		if (tokens != null && 5 < tokens.Length) {
			if ( tokens[5].Equals("Birthday") || tokens[5].Equals("WeddingAniv")) {
				tokens[4] = null;
				tokens[2] = null;
				tokens[3] = null;
			}
		}
		list.Add (new CalendarInfo(y, d, new ScheduleData(tokens), who));
		return list;
	}

	// 今日の暦
	private enum iconLevel {
		/// <summary>
		/// The declaration order is the icon sort rank. IconSortLevel parses an icon name into this
		/// enum, so ico_elect sorts first and ico_general last.
		/// </summary>
		ico_elect=0, ico_battle, ico_job, ico_funeral, ico_marriage, ico_birth, ico_school, ico_date, ico_cake, ico_general
	}

	public class CalendarInfo {
		private int year;
		private int day;
		private ScheduleData orgSchedule;
		private List<HumanData> listWho;
		public CalendarInfo(int yy, int dd, ScheduleData sd, List<HumanData> list) { year = yy; day = dd; orgSchedule = sd; listWho = list;}
		/// <summary>
		/// When the id is 0 or FindHuman finds no one, listWho stays null. Description then falls
		/// back to the plain event name.
		/// </summary>
		public CalendarInfo(int yy, int dd, ScheduleData sd, uint who) { 
			year = yy; day = dd; orgSchedule = sd; listWho = null;
			if (who != 0U) {
				HumanData guy = WorldData.Companys.FindHuman(who);
				if (guy != null) {
					listWho = new List<HumanData>();
					listWho.Add(guy);
				}
			}
		}
		public string IconName { get { return GameSystem.Instance.ScheduleManager.GetIcon(Label);}}
		public int Year { get { return year; } }
		public int Day { get { return day; } }
		public AreaName Area { get { return orgSchedule.GetArea; } }
		public ScheduleSystem.EventLabel Label { get { return orgSchedule.GetLabel; } }
		public string Name { get { return GameSystem.Instance.ScheduleManager.GetTitle(Label); } }

		/// <summary>
		/// Wedding labels match any non-null person. Knight and DragonDrop cups match anyone other
		/// than the priest master or priest slave. Choose and Strikers cups match only when judge B
		/// or C exists and is a different person.
		/// </summary>
		private bool testPairMatch(HumanData you2) {
			if (you2 != null) {
				switch (Label) {
				case ScheduleSystem.EventLabel.MarriagePartA:	// 結婚式
				case ScheduleSystem.EventLabel.MarriagePartB:
					return true;
				case ScheduleSystem.EventLabel.KnightCup1:		// 騎士団
				case ScheduleSystem.EventLabel.KnightCup2:		
				case ScheduleSystem.EventLabel.DragonDropCup1:	// ドラドロカップ
				case ScheduleSystem.EventLabel.DragonDropCup2:
					if (WorldData.Companys.Temples.WhoPriestMaster != you2.ManId && WorldData.Companys.Temples.WhoPriestSlave != you2.ManId) {
						return true;
					}
					break;
				case ScheduleSystem.EventLabel.ChooseCup1:		// 選定式
				case ScheduleSystem.EventLabel.ChooseCup2:		
					HumanData b = WorldData.GetJudgeB;
					if (b != null && b.ManId != you2.ManId) {
						return true;
					}
					break;
				case ScheduleSystem.EventLabel.StrikersLeague1:	// ストライカーズリーグ
				case ScheduleSystem.EventLabel.StrikersLeague2:	
					HumanData c = WorldData.GetJudgeC;
					if (c != null && c.ManId != you2.ManId) {
						return true;
					}
					break;
				}
			}
			return false;
		}

		public string Description { 
			get { 
				if (orgSchedule.Category == ScheduleData.Display.Personal
					|| orgSchedule.Category == ScheduleData.Display.Family
					|| orgSchedule.Category == ScheduleData.Display.Public
				) {
					// Name-bearing descriptions are only produced for Personal, Family and Public
					// entries that have people attached. Every other case returns the plain title.
					if (listWho != null && listWho.Count > 0) {
						switch (Label) {
						case ScheduleSystem.EventLabel.MarriagePartA:	// 結婚式
							// A wedding checks both spouses, so limit is 2. Funeral, birth,
							// birthday and anniversary check only the first person.
							return makeDescription(2);
						case ScheduleSystem.EventLabel.Funeral:		// 葬式
						case ScheduleSystem.EventLabel.Born:
						case ScheduleSystem.EventLabel.Birthday:
						case ScheduleSystem.EventLabel.WeddingAniv:
							return makeDescription(1);
						case ScheduleSystem.EventLabel.LoverDate:
							return addNameDescription(SystemTextExt.GetText(SystemText.CalendarDescriptionFormat1));
						}
					}
				}
				return Name;
			} 
		}

		string makeDescription(int limit) {
			// Limit is clamped to the list size. If any checked person is the player, the bare
			// event name is returned; otherwise the first person's name is put into the second
			// format.
			if (listWho.Count < limit) {
				limit = listWho.Count;
			}
			for (int i = 0; i < limit; i++) {
				HumanData guy = listWho[i];
				if (guy != null && guy.IsPlayer) {
					return Name;
				}
			}
			return addNameDescription(SystemTextExt.GetText(SystemText.CalendarDescriptionFormat2));
		}

		string addNameDescription(string form) {
			// In the format, {0} is the first listed person's name and {1} is the event title; the
			// caller guarantees the list is non-empty.
			return string.Format(form, listWho[0].Name, Name);
		}

		// ソートレベル判断

		public int IconSortLevel {
			get {
				string iconname = GameSystem.Instance.ScheduleManager.GetIcon(Label);
				if (!string.IsNullOrEmpty(iconname)) {
					try {
						// An icon name that is empty or is not an iconLevel member (the parse
						// throws) gives 999. That entry then sorts after all known icons.
						iconLevel level = EnumUtility.Parse<iconLevel>(iconname);
						return (int)level;
					}
					catch {

					}
				}
				return 999;
			}
		}

		// 時刻情報

		public GameDate.Hour Hour { get { if (orgSchedule != null) { return orgSchedule.GetHour(); } return GameDate.Hour.Limit; } }

		public string GetStrTime() {
			// Returns null when there is no schedule; otherwise the hour and koku are formatted
			// together.
			if (orgSchedule != null) {
				GameDate.Hour h = orgSchedule.GetHour();
				GameDate.Koku k = orgSchedule.GetKoku();
				return GameDate.HourKokuString(h, k);
			}
			return null;
		}
		
	}

	// 本日の暦

	static public string WhatsToday {
		get {
			// Today's title is looked up with yearOffsetDD 0, meaning the current year.
			int day = WorldData.SaveData.Today.ValueDay;
			return GetDayTitle(day, 0);
		}
	}

	static public string GetDayTitle(int day, int yearOffsetDD) {
		// 開催日
		switch (day) {
		case 0:
			return SystemTextExt.GetText(SystemText.NewYear);
		case 1:
			return SystemTextExt.GetText(SystemText.StartOfWork);
		case 4:
			return SystemTextExt.GetText(SystemText.WheatHarvest);
		case 7:
			return SystemTextExt.GetText(SystemText.HarvestDay);
		case 11:
			return SystemTextExt.GetText(SystemText.SummerSolstice);
		case 19:
			return SystemTextExt.GetText(SystemText.StarDay);
		case 20:
			// Day 20 is White Night only in a DDCup year when yearOffsetDD is 0, or in the year
			// before one when yearOffsetDD is 1. Any other offset, or a non-matching year, falls
			// through to null.
			if ( (yearOffsetDD == 0 && WorldData.SaveData.Today.IsDDCupYear) 
				|| (yearOffsetDD == 1 && WorldData.SaveData.Today.IsDDCupBefore)) {
				return SystemTextExt.GetText(SystemText.WhiteNight);
			}
			break;
		case 21:
			return SystemTextExt.GetText(SystemText.PomFruitHarvest);
		case 24:
			return SystemTextExt.GetText(SystemText.WheatSowing);
		case 26:
			return SystemTextExt.GetText(SystemText.WinterSolstice);
		case 28:
			return SystemTextExt.GetText(SystemText.EndOfWork);
		// Days 3, 15, 23, 27 and 29 all return the same Vacation text.
		case 23: // 休日
		case 27: 
		case 29: 
		case 3: 
		case 15: 
			return SystemTextExt.GetText(SystemText.Vacation);
		}
		return null;
	}
}
