// The limited-time events (J35): the event's ranking, the PvP arena (entry, a paid battle, the result), the event stage
// (premium only).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J35_LimitedEvents_RankingPvpArenaBattleAndThePremiumOnlyStage() {
		using Session s = Session.Town();
		equipSlashSkills(s);
		Assert.False(PremiumData.IsPremium);

		// the event running (the flower festival; the ruins' stage listed with no GO without premium, J07), and its ranking
		// from the server: nobody has points yet
		s.Command("call AreaMainPanel LimitedEventButtonClick");
		s.Command("call LimitedEventAutoMoveListPanel RankingButtonClick");
		s.Settle();
		string ranking = s.Command("show");
		Assert.Contains("Current Ranking", ranking);
		Assert.Contains("Unranked", ranking);
		Assert.Contains("0 pt", ranking);
		Assert.True(s.ServerUsers.All().Single().Read("rank").ContainsKey("3"));
		s.Command("call LimitedEventRankingListPanel CloseButtonClick");
		s.Command("call LimitedEventAutoMoveListPanel CloseButtonClick");
		Assert.False(WorldData.IsPauseWorld);

		// the calendar turns to the master's arena cup: the game reads one event at a time (the first listed whose dates
		// hold), so the events before it are taken off the list, as when they end. The list's GO takes the player to the
		// arena, whose portal offers the player's own character
		Master.LimitedEvent.RemoveAll(e => !e.IsPvp);
		s.Command("call AreaMainPanel LimitedEventButtonClick");
		s.Command("call LimitedEventAutoMoveListCell GoButtonClick");
		s.Until(() => { Session.Dismiss(); return Session.Panel<LimitedEventPortalPanel>() != null && Session.Idle; }, 30);
		Assert.Equal(AreaName.area_pvp_arena, WorldData.LoadCurrentAreaName);
		Assert.Equal(0, Session.Panel<LimitedEventPortalPanel>().GetComponentsInChildren<LimitedEventPortalCell>().Single().SlotNo);

		// the entry goes to the server, a copy of the player's character; no arena ticket yet
		s.Command("call LimitedEventPortalCell DecisionButtonClick");
		s.Settle();
		ServerUser user = s.ServerUsers.All().Single();
		Dictionary<string, object> arena = user.Read("arena");
		Assert.Equal(("entry", "2", "Entry"), (arena["pvp_cmd"], arena["event_id"], arena["status"]));
		Assert.Contains(Session.First, (string)arena["player"]);
		Assert.Equal("0", Session.Panel<PvpPreparePanel>().TicketLabel.text);

		// another player has entered the cup with a weaker character; with an arena ticket the player pays, meets that
		// character in the arena and wins: one battle won, the next offered
		ServerUser other = s.ServerUsers.Create("Rival", null);
		var rival = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)arena["player"]);
		(rival["user_id"], rival["name_first"], rival["speed"], rival["stamina"], rival["spirit"]) = (other.Id, "Rival", "1", "1", "1");
		other.Write("arena", new Dictionary<string, object> { { "event_id", "2" }, { "player", MiniJSON.Json.Serialize(rival) } });
		s.Me.AddItem(4700, 1);
		s.Command("call PvpPreparePanel TicketButtonClick");
		PeopleSteps.Until(s, () => Session.Panel<BattlePanel>() != null);
		Assert.Equal(0, UserArenaData.CountTickets);
		Assert.Equal("Rival", AreaController.Instance.CurrentBattleData.EnemyMembers.Single().Data.Name);
		fight(s, () => Session.Panel<BattlePanel>() == null || Session.Panel<EventPanel>() != null);
		PeopleSteps.Until(s, () => Session.Panel<PvpPreparePanel>() != null);
		Assert.Equal("1", Session.Panel<PvpPreparePanel>().BattleCountLabel.text);
		arena = user.Read("arena");
		Assert.Equal(("Entry", "1"), (arena["status"], arena["battles"]));

		// the player leaves with the result, out to the arena square
		Assert.Contains("[PvpResultPanel]", s.Command("call PvpPreparePanel QuitButtonClick"));
		s.Command("call PvpResultPanel CloseButtonClick");
		s.Until(() => Session.InTown && Session.Idle && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "area_outsidearena", 30);
		arena = user.Read("arena");
		Assert.Equal(("abort", "Unknown"), (arena["pvp_cmd"], arena["status"]));

		// on foot to the huge rock (striker village, mountain path): its exit to the ruins lets nobody through without premium
		walk(s, 7, 3, 2);
		Assert.Equal(AreaName.area_hugerock, WorldData.LoadCurrentAreaName);
		s.Command("zone Exit2");
		s.Command("wait 1");
		Assert.Equal(AreaName.area_hugerock, WorldData.LoadCurrentAreaName);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
