// Makes the starting world that a new game loads (Resources/InitialData): the files that WorldData.Load(true) reads,
// written by the game's own save code, for every language folder and every name ResourceLoad.SelectRandomInitialData
// can pick (the same world under each name).
//
//   dotnet run --project tools/InitialData [OUTPUT [LANGUAGE]]
//
// OUTPUT defaults to Resources/InitialData beside Game.sln. Without LANGUAGE the program runs itself once per
// LanguageSettings language (Japanese -> jp/, English -> en/), since names and texts are cached per language.
// For one language it starts the game server stand-in and the GameSystem object on the engine stand-in (as the
// Player does), loads the master tables through the title's own requests, and with WorldData.IsMakingInitialData
// set builds the kingdom with the game's creation methods: the king and consort (KingData.CreateNewKing), a
// striker family in each striker house, knights (CompanyKnight.AddKnight) and townsfolk couples in the free houses
// (WorldData.CreateAdult, courtship and WorldData.MarriageHumans), their children (WorldData.CreateBaby, aged back
// with ProfileData.BackInitAge), Imu in their homes and Lada in the shed. Then it lets the calendar run through the
// game's day skip (WorldData.ExecuteSkip: ScheduleSystem's daily script and silent events) from the new year of the
// last full year before the start to the first day (GameDate.IsBeforeStart turns false): on the first application
// day some townsfolk apply to the gunners and do farm work, so that the year-end sorting fills the gunners and
// farmers; the new year sets up the knights, tournaments, league, school and the rest. It clears the player, puts
// everyone in their beds, sets a steward in the tavern and one in the library (StewardData), saves with WorldData's
// save steps, copies the files and reads them back with WorldData.Load(true).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

static class InitialWorld {
	static int Main(string[] args) {
		Console.OutputEncoding = Encoding.UTF8;
		string output = Path.GetFullPath(args.Length > 0 ? args[0] : defaultOutput());
		if (args.Length > 1) {
			return makeWorld(output, (Languages)Enum.Parse(typeof(Languages), args[1]));
		}
		foreach (Languages language in Enum.GetValues(typeof(Languages))) {
			var start = new ProcessStartInfo(Environment.ProcessPath) { UseShellExecute = false };
			if (Path.GetFileNameWithoutExtension(Environment.ProcessPath) == "dotnet") {
				start.ArgumentList.Add(typeof(InitialWorld).Assembly.Location);
			}
			start.ArgumentList.Add(output);
			start.ArgumentList.Add(language.ToString());
			using (Process child = Process.Start(start)) {
				child.WaitForExit();
				if (child.ExitCode != 0) {
					return child.ExitCode;
				}
			}
		}
		return 0;
	}

	static string defaultOutput() {
		for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent) {
			if (File.Exists(Path.Combine(d.FullName, "Game.sln"))) {
				return Path.Combine(d.FullName, "Resources", "InitialData");
			}
		}
		return Path.Combine("Resources", "InitialData");
	}

	static int makeWorld(string output, Languages language) {
		UnityEngine.Random.InitState(1 + (int)language);
		string work = Path.Combine(Path.GetTempPath(), "initialdata-" + Environment.ProcessId);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", work);
		GameServer server = GameServer.Start(0, work + "-server");
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		try {
			new GameObject("GameSystem").AddComponent<GameSystem>();
			// After GameSystem, which sets the language from the host's.
			LanguageSettings.CurrentLanguage = language;
			loadMasters();
			build();
			runCalendar();
			finish();
			save();
			write(output);
			return check() ? 0 : 1;
		} catch (Exception e) {
			Console.Error.WriteLine(language + ": " + e);
			return 1;
		} finally {
			FrameLoop.Quit();
			server.Stop();
			foreach (string dir in new[] { work, work + "-server" }) {
				if (Directory.Exists(dir)) { Directory.Delete(dir, true); }
			}
		}
	}

	/// <summary>The title's master check and downloads, against the server stand-in.</summary>
	static void loadMasters() {
		Master.Initialize();
		var check = new MasterCheckRequest();
		wait(check);
		var requests = new List<HttpRequest>();
		foreach (Master.Type type in Enum.GetValues(typeof(Master.Type))) {
			if (check.IsMasterLoad(type)) { requests.Add(new MasterRequest(type)); }
		}
		foreach (HttpRequest request in requests) { wait(request); }
	}

	static void wait(HttpRequest request) {
		Stopwatch clock = Stopwatch.StartNew();
		while (!request.IsFinished) {
			if (clock.Elapsed.TotalSeconds > 60) { throw new TimeoutException(request.File + " did not answer"); }
			FrameLoop.Step(1f / 30);
			Thread.Sleep(2);
		}
		if (request.IsError) { throw new InvalidOperationException(request.File + ": " + request.ResultCode + " " + request.ErrorMessage); }
	}

	static int range(int min, int max) { return UnityUtility.RangeRandom(min, max); }

	// ---- the kingdom ----
	/// <summary>Builds the people and animals on the last night of the year before the first year the calendar runs.</summary>
	static void build() {
		WorldData.IsMakingInitialData = true;
		WorldData.InitialCleanupWorldData();
		GameDate today = WorldData.SaveData.Today;
		today.Set(new GameDate(firstYear() - 1, GameDate.LimitDay - 1, GameDate.Hour.Night, GameDate.Koku.Fourth).Value);

		foreach (AreaName home in AreaData.ImuHomes) {
			var imu = new ImuData(today, home);
			imu.NowArea = home;
			WorldData.AddAnimal(imu);
		}
		AreaName shed = AreaData.LadaHouse;
		if (shed.IsEnable()) {
			for (int i = 0; i < WorldData.CountLadaShed; i++) {
				var lada = new LadaData(today, shed);
				lada.NowArea = shed;
				WorldData.AddAnimal(lada);
			}
		}

		HumanData king = WorldData.SaveData.KingData.CreateNewKing();
		if (king == null) { throw new InvalidOperationException("no king: KingData.CreateNewKing found no free house"); }
		grow(king, range(4, 10));
		family(king, adult(king.Isei, range(3, 10)), AreaData.KingHomes, 2);

		foreach (AreaName house in AreaData.StrikerHomes) {
			// The head of the house is a striker as ChangeToAdult makes a striker's child one; the league setup seats
			// the head, and marrying the head brings the spouse into the house's company.
			HumanData head = adult(WorldData.SaveData.NextSex, range(4, 10));
			if (head == null) { break; }
			head.ChangeNewHouse(house, true);
			head.CurrentJob = JobTitle.Index.Striker;
			head.Company = HumanData.Group.Striker;
			head.SetTitles(HumanData.Titles.Warrior);
			WorldData.Companys.DistributionByNewJob(head);
			WorldData.Companys.Strikers.SetupLeague();
			family(head, adult(head.Isei, range(3, 10)), house, range(1, 4));
		}

		int knights = AreaData.KnightHomes.Count + 1;
		for (int i = 0; i < knights; i++) {
			HumanData knight = adult(WorldData.SaveData.NextSex, range(0, 8));
			if (knight == null || !WorldData.Companys.Knights.AddKnight(knight)) { break; }
			if (i % 2 == 0) {
				family(knight, adult(knight.Isei, range(0, 8)), knight.HomeArea, range(0, 3));
			}
		}

		// Townsfolk couples while two houses stay free for newcomers (a couple takes two houses until it marries).
		while (WorldData.CountFreeHouse > 2) {
			HumanData a = adult(WorldData.SaveData.NextSex, range(0, 12));
			HumanData b = (a != null) ? adult(a.Isei, range(0, 12)) : null;
			if (b == null) { break; }
			family(a, b, AreaName.unknown, range(0, 4));
		}
		// The roll of people takes the children in as a load does (CreateBaby only adds the animal).
		WorldData.Companys.CleanupListHuman();
	}

	/// <summary>
	/// The last year before the start whose gunner applications (days 1-5, not in a Dragon Drop Cup year) and
	/// year-end sorting run: the calendar runs from its new year.
	/// </summary>
	static int firstYear() {
		int begin = 0;
		while (new GameDate(begin, 0, GameDate.Hour.Morning, GameDate.Koku.First).IsBeforeStart) { begin++; }
		int year = begin - 1;
		while (new GameDate(year, 0, GameDate.Hour.Morning, GameDate.Koku.First).IsDDCupYear) { year--; }
		return year;
	}

	/// <summary>A new adult (WorldData.CreateAdult makes one of ProfileData.AgeAdult in a free house), years older.</summary>
	static HumanData adult(ProfileData.SexCode sex, int years) {
		HumanData man = WorldData.CreateAdult(NameData.Name(sex), NameData.Family, sex);
		if (man != null) { grow(man, years); }
		return man;
	}

	/// <summary>Makes an adult years older, as the adult constructor does for its age: birthday, life, parameters.</summary>
	static void grow(HumanData man, int years) {
		if (years <= 0) { return; }
		man.Profile.BackInitAge(years);
		man.DecLifeYear(years);
		foreach (AnimalData.ParamCode code in Enum.GetValues(typeof(AnimalData.ParamCode))) {
			man.AddParamExp(code, years * 12000);
		}
	}

	/// <summary>
	/// Courtship as HumanData.MakeSilentCouple does it (which refuses a first-generation partner for a royal, allowed
	/// while making the world), engagement and marriage (into home, or where the game houses the couple), children.
	/// </summary>
	static void family(HumanData a, HumanData b, AreaName home, int children) {
		if (a == null || b == null) { return; }
		a.AddImpression(b, 1000);
		b.AddImpression(a, 1000);
		if (!a.SetLover(b) || !b.SetLover(a) || !a.SetFiance(b) || !WorldData.MarriageHumans(a, b, home)) {
			Console.Error.WriteLine("no marriage: " + a.Name + ", " + b.Name);
			return;
		}
		HumanData mama = a.IsFemale ? a : b;
		for (int i = 0; i < children; i++) {
			ProfileData.SexCode sex = WorldData.SaveData.NextSex;
			HumanData child = WorldData.CreateBaby(mama, NameData.Name(sex), sex, false);
			if (child == null) { break; }
			// Born since the younger parent grew up, still a child on the first day; the baby is due in ten twelfths
			// of a year, so a year more back makes it born age years ago.
			int age = range(0, Math.Min(ProfileData.AgeStudent, Math.Min(a.Age, b.Age) - ProfileData.AgeAdult) + 1);
			child.Profile.BackInitAge(age + 1);
			child.DecLifeYear(age);
			child.ChangeToBaby();
			if (age >= ProfileData.AgeStudent) {
				child.ChangeToStudent();
			} else if (age >= ProfileData.AgeTodder) {
				child.ChangeToToddler();
			}
		}
	}

	/// <summary>The day skip (before the start it only steps the clock and the schedule) up to the first day.</summary>
	static void runCalendar() {
		GameSystem.Instance.ScheduleManager.ResetSchedule();
		int year = WorldData.SaveData.Today.ValueYear + 1;
		bool applied = false;
		WorldData.IsSkipping = true;
		while (WorldData.SaveData.Today.IsBeforeStart) {
			WorldData.ExecuteSkip();
			GameDate today = WorldData.SaveData.Today;
			if (!applied && today.ValueYear == year && today.ValueDay == 1) {
				applications();
				applied = true;
			}
		}
		WorldData.IsSkipping = false;
	}

	/// <summary>
	/// What townsfolk do on the first application day: every third applies to the gunners, every third after that
	/// works the wheat fields (the year-end sorting takes gunners from the applicants, farmers by job points).
	/// </summary>
	static void applications() {
		int gunners = 0, farmers = 0, turn = 0;
		foreach (HumanData man in WorldData.Companys.DictHumans.Values.ToList()) {
			if (!man.IsLiving || !man.IsAdult || man.Company != HumanData.Group.People) { continue; }
			switch (turn++ % 3) {
			case 0:
				if (gunners < CompanyGunner.CountExective + CompanyGunner.CountMember && WorldData.Companys.Gunners.AddCandidate(man, false) > 0) { gunners++; }
				break;
			case 1:
				if (farmers < CompanyFarmer.CountArank + CompanyFarmer.CountBrank + CompanyFarmer.CountCrank) {
					man.AddJobPoint(JobPointData.Type.Wheat);
					farmers++;
				}
				break;
			}
		}
	}

	/// <summary>
	/// No player yet (CompanyTraveler.MakePlayer makes one); everyone wakes at home on the first morning. A steward serves
	/// in the tavern and one in the library (StewardData takes its group from its home), made last so that the numbers
	/// drawn for the people stay as they were.
	/// </summary>
	static void finish() {
		HumanData.PlayerId = 0;
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			if (man.IsLiving && !man.IsHide && !man.NowArea.IsEqual(man.BedArea)) {
				man.NowArea = man.BedArea;
			}
		}
		foreach (AreaName home in new[] { AreaName.area_tavern1, AreaName.area_library }) {
			var steward = new StewardData(WorldData.SaveData.Today, home);
			steward.NowArea = home;
			WorldData.AddAnimal(steward);
		}
	}

	// ---- files ----
	static void save() {
		WorldData.SaveProcInitialyze(false);
		foreach (WorldData.SaveProc step in Enum.GetValues(typeof(WorldData.SaveProc))) {
			if (!WorldData.SaveProcFunc(step)) {
				throw new InvalidOperationException("save step " + step + " failed (an empty ws_animals group can't be saved: " + census() + ")");
			}
		}
		WorldData.SaveProcFinalyze(false, true);
	}

	/// <summary>
	/// Each save file as ResourceLoad.InitialData reads it: OUTPUT/language folder + zone/save folder_file.bytes, for
	/// every zone of its initialZone list.
	/// </summary>
	static void write(string output) {
		Type zones = typeof(ResourceLoad).GetNestedType("initialZone", BindingFlags.NonPublic);
		string prefix = WorldData.SaveData.GetSaveFolder + "_";
		foreach (string zone in Enum.GetNames(zones)) {
			string dir = Path.Combine(output, LanguageSettings.ResourceFolder + zone);
			Directory.CreateDirectory(dir);
			foreach (string name in WorldData.GetSaveFileNames(false)) {
				string file = Path.Combine(dir, prefix + name + ".bytes");
				byte[] data = GameSystem.Instance.FileManager.ReadFile(name);
				if (data != null) {
					File.WriteAllBytes(file, data);
				} else if (File.Exists(file)) {
					File.Delete(file);
				}
			}
		}
	}

	/// <summary>The living people by company and the other animals.</summary>
	static string census() {
		List<HumanData> living = WorldData.Companys.DictHumans.Values.Where(m => m.IsLiving).ToList();
		return living.Count + " people (" + string.Join(", ", living.GroupBy(m => m.Company).OrderBy(g => g.Key).Select(g => g.Key + " " + g.Count()))
			+ "; " + living.Count(m => !m.IsAdult && m.IsFemale) + " girls, " + living.Count(m => !m.IsAdult && m.IsMale) + " boys), "
			+ (WorldData.AnimalsCount - WorldData.Companys.DictHumans.Count) + " other animals";
	}

	/// <summary>Reads the files back as a new game does and tells what the world holds.</summary>
	static bool check() {
		WorldData.IsMakingInitialData = false;
		WorldData.InitialCleanupWorldData();
		if (!WorldData.Load(true)) {
			Console.Error.WriteLine(LanguageSettings.CurrentLanguage + ": WorldData.Load(true) failed on the files written"
				+ " (each ws_animals file needs an animal: non-humans, women, men, girls, boys, knights or strikers)");
			return false;
		}
		HumanData king = WorldData.SaveData.KingData.Data;
		Console.WriteLine(LanguageSettings.CurrentLanguage + ": " + WorldData.SaveData.Today.ToString + ", " + census() + ", "
			+ WorldData.Companys.DictHumans.Values.Where(m => m.IsLiving).Select(m => m.HomeArea).Distinct().Count() + " houses, "
			+ WorldData.ListFamilys.Count + " families, king " + (king != null ? king.Name + " " + king.FamilyName : "none"));
		foreach (Exception e in FrameLoop.Errors) {
			Console.Error.WriteLine("script error while making the world: " + e.Message);
		}
		return true;
	}
}
