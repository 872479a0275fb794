// Save and load: the game's own local save (GameSystem.StartSaveProc: WorldData's steps through SaveManager and each
// class's Save5792) and WorldData.Load, on a small world built with the game's own constructors.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class SaveTests {
	[Fact]
	public void SmallWorld_SavedAndLoadedBackEqual() {
		using Session s = Session.Bare();
		s.LoadMasters();
		buildWorld();
		string[] built = world();
		save(s);
		WorldData.InitialCleanupWorldData();
		Assert.True(WorldData.Load(false), Session.Errors());

		Assert.Equal(built, world());
		HumanData anna = WorldData.PlayerData;
		Assert.Equal("Anna", anna.Name);
		Assert.Equal(3, anna.CountItem(100));
		Assert.Equal("Ben", anna.GetHusband.Name);
		Assert.Equal(250, anna.GetHusband.Money);
		Assert.Equal(new[] { "Dora", "Emil" }, anna.Profile.Children.Select(id => WorldData.DicProfiles[id].Name).OrderBy(n => n));
	}

	[Fact]
	public void WorldWithoutFighters_SavedAndLoadedBack() {
		using Session s = Session.Bare();
		s.LoadMasters();
		buildWorld(false);
		string[] built = world();
		save(s);
		WorldData.InitialCleanupWorldData();
		Assert.True(WorldData.Load(false), Session.Errors());
		Assert.Equal(built, world());
	}

	[Fact]
	public void BrokenPeopleFile_IsRefused() {
		using Session s = Session.Bare();
		s.LoadMasters();
		buildWorld();
		save(s);
		string people = Path.Combine(s.DataDir, "files", WorldData.GetSaveFileName(WorldData.SaveFileName.Animals1));
		byte[] data = File.ReadAllBytes(people);
		data[data.Length / 2] ^= 0x40;
		File.WriteAllBytes(people, data);

		WorldData.InitialCleanupWorldData();
		// the title then recovers the world from the server
		Assert.False(WorldData.Load(false));
		Assert.False(HumanData.IsEnablePlayer);
	}

	/// <summary>
	/// The player Anna (with seeds in her bag) married to Ben (with money) with a daughter and a son, the knight Carl (unless left out), an Imu,
	/// and the mofus that a load would bring in.
	/// </summary>
	static void buildWorld(bool knight = true) {
		WorldData.InitialCleanupWorldData();
		GameDate today = WorldData.SaveData.Today;
		today.Set(new GameDate(21, 3, GameDate.Hour.Afternoon, GameDate.Koku.Second).Value);
		WorldData.AddAnimal(new ImuData(today, AreaData.ImuHomes[0]));
		HumanData anna = WorldData.CreateAdult("Anna", "Smith", ProfileData.SexCode.Female);
		HumanData ben = WorldData.CreateAdult("Ben", "Brown", ProfileData.SexCode.Male);
		if (knight) { Assert.True(WorldData.Companys.Knights.AddKnight(WorldData.CreateAdult("Carl", "Stone", ProfileData.SexCode.Male))); }
		anna.AddImpression(ben, 1000);
		ben.AddImpression(anna, 1000);
		Assert.True(anna.SetLover(ben) && ben.SetLover(anna) && anna.SetFiance(ben) && WorldData.MarriageHumans(anna, ben));
		Assert.NotNull(WorldData.CreateBaby(anna, "Dora", ProfileData.SexCode.Female, false));
		Assert.NotNull(WorldData.CreateBaby(anna, "Emil", ProfileData.SexCode.Male, false));
		WorldData.Companys.CleanupListHuman();
		WorldData.RecoverMofu();
		anna.AddItem(100, 3);
		// (a load checks the player's purse by taking 1 G and giving it back, which shares the gain with others)
		ben.AddMoney(250);
	}

	static void save(Session s) {
		bool? saved = null;
		GameSystem.Instance.StartSaveProc(() => saved = true, () => saved = false, false);
		s.Until(() => saved != null);
		Assert.True(saved, "the save failed; script errors: " + Session.Errors());
	}

	/// <summary>The world as the player would tell it apart: the date, and each animal's kind, home, parameters and,
	/// for a person, name, birthday, life, money, bag, spouse, children, company and job.</summary>
	static string[] world() {
		var lines = new List<string> { "today " + WorldData.SaveData.Today.Value };
		foreach (AnimalData a in WorldData.DictAnimals.Values.OrderBy(a => a.AnimalId)) {
			string line = a.AnimalId + " " + a.Tribe + " " + a.HomeArea + " " + string.Join(",", Enum.GetValues<AnimalData.ParamCode>()
				.Select(c => { AnimalData.Param p = a.GetParam(c); return p.Now + "/" + p.Max + "/" + p.Exp; }));
			if (a.GetHuman is HumanData h) {
				line += " " + h.FullName + " born " + h.Profile.BirthDay.Value + " life " + h.Life + " money " + h.Money
					+ " bag " + string.Join(",", h.FindBagItemList(i => true)?.Select(i => i.Id + "x" + i.Count) ?? new string[0])
					+ " spouse " + h.GetHusband?.AnimalId + " children " + string.Join(",", h.Profile.Children ?? new List<uint>()) + " " + h.Company + " " + h.CurrentJob;
			}
			lines.Add(line);
		}
		return lines.ToArray();
	}
}
