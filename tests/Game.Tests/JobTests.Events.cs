// The limited-time events (J35): the event's ranking, the PvP arena's portal, the event stage (premium only).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J35_LimitedEvents_RankingPvpPortalAndThePremiumOnlyStage() {
		using Session s = Session.Town();
		Assert.False(PremiumData.IsPremium);

		// the event running (Challenge Ruins; its stage listed with no GO without premium, J07), and its ranking from the
		// server: nobody has points yet
		s.Command("call AreaMainPanel LimitedEventButtonClick");
		s.Command("call LimitedEventAutoMoveListPanel RankingButtonClick");
		s.Settle();
		string ranking = s.Command("show");
		Assert.Contains("Current Ranking", ranking);
		Assert.Contains("Unranked", ranking);
		Assert.Contains("0 pt", ranking);
		Assert.True(s.ServerUsers.All().Single().Read("rank").ContainsKey("1"));
		s.Command("call LimitedEventRankingListPanel CloseButtonClick");
		s.Command("call LimitedEventAutoMoveListPanel CloseButtonClick");
		Assert.False(WorldData.IsPauseWorld);

		// the server's calendar turns to an arena event: the list's GO takes the player to the arena, whose portal offers
		// the player's own character
		Master.LimitedEvent.Clear();
		Master.AddLimitedEventRecord(new MasterLimitedEvent(new Dictionary<string, object> { { "event_id", "2" }, { "name", "Arena Cup" },
			{ "type", "PvP" }, { "description", "Win in a row." }, { "beg_date", "2024-01-01 00:00:00" }, { "period_date", "2037-12-24 00:00:00" },
			{ "end_date", "2037-12-31 23:59:59" }, { "url", "event/2" }, { "banner", "banner_event_2" }, { "date", "2024-01-01 00:00:00" } }));
		s.Command("call AreaMainPanel LimitedEventButtonClick");
		s.Command("call LimitedEventAutoMoveListCell GoButtonClick");
		s.Until(() => { Session.Dismiss(); return Session.Panel<LimitedEventPortalPanel>() != null && Session.Idle; }, 30);
		Assert.Equal(AreaName.area_pvp_arena, WorldData.LoadCurrentAreaName);
		Assert.Equal(0, Session.Panel<LimitedEventPortalPanel>().GetComponentsInChildren<LimitedEventPortalCell>().Single().SlotNo);

		// the entry goes to the server; with no arena ticket the player can only leave, out to the arena square
		s.Command("call LimitedEventPortalCell DecisionButtonClick");
		s.Settle();
		Dictionary<string, object> arena = s.ServerUsers.All().Single().Read("arena");
		Assert.Equal(("entry", "2"), (arena["pvp_cmd"], arena["event_id"]));
		Assert.Contains(Session.First, (string)arena["player"]);
		Assert.Equal("0", Session.Panel<PvpPreparePanel>().TicketLabel.text);
		s.Command("call PvpPreparePanel QuitButtonClick");
		s.Until(() => Session.InTown && Session.Idle, 30);
		Assert.Equal(AreaName.area_outsidearena, WorldData.LoadCurrentAreaName);
		Assert.Equal("abort", s.ServerUsers.All().Single().Read("arena")["pvp_cmd"]);

		// on foot to the huge rock (striker village, mountain path): its exit to the ruins lets nobody through without premium
		walk(s, 7, 3, 2);
		Assert.Equal(AreaName.area_hugerock, WorldData.LoadCurrentAreaName);
		s.Command("zone Exit2");
		s.Command("wait 1");
		Assert.Equal(AreaName.area_hugerock, WorldData.LoadCurrentAreaName);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
