// The jobs that run by themselves in the world: the clock and weather (B1), the day skip (B4), saving and loading (B5).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void B1_WorldClock_StepsKokuAndHours_WeatherTurnsOnlyAtTheHour() {
		using Session s = Session.Town();
		GameDate today = WorldData.SaveData.Today;
		var kokus = new List<int>();
		var changes = new List<(int koku, int zones)>();
		for (int i = 0; i < 12; i++) {
			Dictionary<AreaData.WeatherZone, WeatherData.WeatherType> before = weathers();
			s.PassKoku(1);
			kokus.Add(today.Value);
			changes.Add(((int)today.ValueKoku, weathers().Count(w => w.Value != before[w.Key])));
			// the clock on the main panel shows the new time
			Assert.Equal(GameDate.HourKokuString(today.ValueHour, today.ValueKoku), Session.Panel<AreaMainPanel>().DateTimeDrawer.TimeLabel.text);
		}
		// one koku a step; the weather holds through the hour and is drawn again as the hour turns (in three random zones,
		// three hours in a row: all unchanged by chance about once in a million)
		Assert.Equal(Enumerable.Range(kokus[0], 12), kokus);
		Assert.All(changes.Where(c => c.koku != (int)GameDate.Koku.First), c => Assert.Equal(0, c.zones));
		Assert.Contains(changes, c => c.koku == (int)GameDate.Koku.First && c.zones > 0);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	static Dictionary<AreaData.WeatherZone, WeatherData.WeatherType> weathers() {
		return WorldData.Weathers.ToDictionary(w => w.Key, w => w.Value.CurrentWeather);
	}

	[Fact]
	public void B4_DaySkip_RunsTheWorldToTheNextHour() {
		using Session s = Session.Town();
		GameDate today = WorldData.SaveData.Today;
		int skips = WorldData.GetLeftSkipCount, hour = (int)today.ValueHour;
		Dictionary<uint, AreaName> where = people().ToDictionary(h => h.ManId, h => h.NowArea);

		s.Command("call AreaMainPanel SkipButtonClick");
		s.Until(() => !WorldData.IsSkipping && !GameSystem.Instance.IsNowFade);

		Assert.Equal((hour + 1, GameDate.Koku.First), ((int)today.ValueHour, today.ValueKoku));
		Assert.Equal(skips - 1, WorldData.GetLeftSkipCount);
		// the townsfolk went about their business meanwhile
		Assert.Contains(people(), h => where.TryGetValue(h.ManId, out AreaName was) && was != h.NowArea);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	static IEnumerable<HumanData> people() {
		return WorldData.DictAnimals.Values.Where(a => a.IsHuman && a.IsLiving && !a.IsPlayer).Select(a => a.GetHuman);
	}

	[Fact]
	public void B5_SavedLocallyAndOnTheServer_ContinuedAndRecoveredOnANewDevice() {
		using Session s = Session.Town();
		// save to the server from the settings: OK (a guest is warned, once a day: later)
		s.Command("call AreaMainPanel ConfigButtonClick");
		s.Command("call ConfigPanel SaveServerButtonClick");
		if (s.Command("call AlertPanel Button2Click").Contains("Later")) { s.Command("call AlertPanel Button1Click"); }
		s.Settle();
		Assert.Contains("Saved to the server.", s.Command("show"));
		s.Command("call AlertPanel Button1Click");
		(string, int) onServer = (s.Me.FullName, WorldData.SaveData.Today.Value);
		string account = WorldData.MyAccountName, password = WorldData.MyAccountPass;
		Assert.NotNull(s.ServerUsers.FindByName(account));

		// the game goes on a koku and closes (saving on the device); started again, it goes on from there
		s.PassKoku(1);
		(string, int) onDevice = (s.Me.FullName, WorldData.SaveData.Today.Value);
		s.Restart();
		s.Continue();
		Assert.Equal(onDevice, (s.Me.FullName, WorldData.SaveData.Today.Value));

		// a new device: the account entered at the title takes over the session and recovers the world from the server
		using Session d = s.NewDevice();
		d.Until(() => Session.Panel<TitlePanel>() != null);
		d.Command("call TitlePanel AccountInputButtonClick");
		d.Until(() => Session.Panel<AccountInputPanel>() != null);
		d.Command("input AccountInputPanel NameInputField " + account);
		d.Command("input AccountInputPanel PasswordInputField " + password);
		Assert.Contains("Log in with this account?", d.Command("call AccountInputPanel DecisionButtonClick"));
		d.Command("call AlertPanel Button1Click");
		d.UntilTown();
		Assert.Equal(onServer, (d.Me.FullName, WorldData.SaveData.Today.Value));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
