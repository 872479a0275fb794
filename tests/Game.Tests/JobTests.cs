// One test per job of shared/JOBS.md, run as the Player runs the game: the scene table, the frame loop, the panels
// that AbstractRoot opens and the server stand-in; each asserts what the player sees and what the server keeps.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests {
	[Fact]
	public void J01_Title_TermsMastersLogin_ReachCharacterCreate() {
		using Session s = Session.Title();
		s.Until(() => AbstractRoot.Find()?.FindPanels<TitlePanel>().Count > 0);
		Assert.Contains("[TermsOfServicePanel]", s.Command("press MaskCollider"));
		s.Command("call TermsOfServicePanel AgreeButtonClick");
		s.Until(() => SceneManager.GetActiveScene().name == "CharacterCreate" && AbstractRoot.Find()?.FindPanels<CharacterCreatePanel>().Count > 0);

		Assert.Contains("[CharacterCreatePanel]", s.Command("show"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
		ServerUser user = s.ServerUsers.All().Single();
		Assert.StartsWith("Guest", user["user_name"]);
		Assert.Equal(user["user_name"], WorldData.MyAccountName);
		Assert.Equal(user.Id, GameSystem.Instance.HttpManager.UserNumberOnServer);
		Assert.Equal(user["crypt_key"], GameSystem.Instance.HttpManager.CryptKeyOnServer);
	}
}
