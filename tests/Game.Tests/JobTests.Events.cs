// The limited-time events (J35): the event's ranking, the PvP arena (a ticket bought, entry, a paid battle, the result, the
// win in the ranking), the event stage (premium only).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J35_LimitedEvents_RankingPvpArenaBattleAndThePremiumOnlyStage() {
		// a week of the arena cup
		using Session s = Session.Town(LimitedEventType.PvP);
		equipSlashSkills(s);
		Assert.False(PremiumData.IsPremium);
		string cup = Master.GetLimitedEventRecord().EventId.ToString();

		// the event running, and its ranking from the server: nobody has points yet
		string cupRanking() {
			s.Command("press LimitedEventButton");
			s.Command("press RankingButton");
			s.Settle();
			string shown = s.Command("show");
			s.Command("call LimitedEventRankingListPanel CloseButtonClick");
			s.Command("call LimitedEventAutoMoveListPanel CloseButtonClick");
			return shown;
		}
		string ranking = cupRanking();
		Assert.Contains("Current Ranking", ranking);
		Assert.Contains("Unranked", ranking);
		Assert.Contains("0 pt", ranking);
		Assert.True(s.ServerUsers.All().Single().Read("rank").ContainsKey(cup));
		Assert.False(WorldData.IsPauseWorld);

		// an arena ticket from the charges shop, for 10 gems (the test's own gift)
		giveGems(s, 10, 10);
		Town.Quiet(s);
		s.Command("call AreaMainPanel ShopMenuButtonClick");
		s.Command("call ShopMenuPanel ChargesShopButtonClick");
		s.Command("call ChargesShopListCell:Arena OnClick");
		s.Command("press ShopBuyConfirmPanel/BuyButton");
		s.Settle();
		Assert.Equal((1, 0, "0"), (UserArenaData.CountTickets, ValbenixGem.GetGemCount(), s.ServerUsers.All().Single()["gem"]));
		s.Command("call ChargesShopListPanel CloseButtonClick");
		s.Command("call ShopMenuPanel CloseButtonClick");

		// the list's GO takes the player to the arena, whose portal offers the player's own character
		Town.Quiet(s);
		s.Command("press AreaMainPanel/LimitedEventButton");
		s.Command("press LimitedEventAutoMoveListPanel/cell_0/GoButton");
		s.Until(() => { Session.Dismiss(); return Session.Panel<LimitedEventPortalPanel>() != null && Session.Idle; }, 30);
		Assert.Equal(AreaName.area_pvp_arena, WorldData.LoadCurrentAreaName);
		Assert.Equal(0, Session.Panel<LimitedEventPortalPanel>().GetComponentsInChildren<LimitedEventPortalCell>().Single().SlotNo);

		// the entry goes to the server, a copy of the player's character; the ticket held
		s.Command("call LimitedEventPortalCell DecisionButtonClick");
		s.Settle();
		ServerUser user = s.ServerUsers.All().Single();
		Dictionary<string, object> arena = user.Read("arena");
		Assert.Equal(("entry", cup, "Entry"), (arena["pvp_cmd"], arena["event_id"], arena["status"]));
		Assert.Contains(Session.First, (string)arena["player"]);
		Assert.Equal("1", Session.Panel<PvpPreparePanel>().TicketLabel.text);

		// another player has entered the cup with a weaker character; the player pays the ticket, meets that character in
		// the arena and wins: one battle won, the next offered
		ServerUser other = s.ServerUsers.Create("Rival", null);
		var rival = (Dictionary<string, object>)MiniJSON.Json.Deserialize((string)arena["player"]);
		(rival["user_id"], rival["name_first"], rival["speed"], rival["stamina"], rival["spirit"]) = (other.Id, "Rival", "1", "1", "1");
		other.Write("arena", new Dictionary<string, object> { { "event_id", cup }, { "player", MiniJSON.Json.Serialize(rival) } });
		s.Command("press TicketButton");
		PeopleSteps.Until(s, () => Session.Panel<BattlePanel>() != null);
		Assert.Equal(0, UserArenaData.CountTickets);
		Assert.Equal("Rival", AreaController.Instance.CurrentBattleData.EnemyMembers.Single().Data.Name);
		fight(s, () => Session.Panel<BattlePanel>() == null || Session.Panel<EventPanel>() != null);
		PeopleSteps.Until(s, () => Session.Panel<PvpPreparePanel>() != null);
		Assert.Equal("1", Session.Panel<PvpPreparePanel>().BattleCountLabel.text);
		Assert.Contains("\"TicketButton\" is off", s.Command("press TicketButton"));
		arena = user.Read("arena");
		Assert.Equal(("Entry", "1"), (arena["status"], arena["battles"]));

		// the player leaves with the result, out to the arena square
		Assert.Contains("[PvpResultPanel]", s.Command("call PvpPreparePanel QuitButtonClick"));
		s.Command("call PvpResultPanel CloseButtonClick");
		s.Until(() => Session.InTown && Session.Idle && UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "area_outsidearena", 30);
		arena = user.Read("arena");
		Assert.Equal(("abort", "Unknown"), (arena["pvp_cmd"], arena["status"]));

		// the win is the player's point in the cup's ranking
		Town.Quiet(s);
		Assert.Contains("1 pt", cupRanking());

		// on foot to the huge rock (striker village, mountain path): its exit to the ruins lets nobody through without premium
		Town.WalkTo(s, AreaName.area_hugerock);
		Assert.Equal(AreaName.area_hugerock, WorldData.LoadCurrentAreaName);
		s.Command("zone Exit2");
		s.Command("wait 1");
		Assert.Equal(AreaName.area_hugerock, WorldData.LoadCurrentAreaName);
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}
}
