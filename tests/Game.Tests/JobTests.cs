// One test per job of shared/JOBS.md, run as the Player runs the game: the scene table, the frame loop, the panels
// that AbstractRoot opens and the server stand-in; each asserts what the player sees and what the server keeps.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public partial class JobTests {
	[Fact]
	public void J01_Title_TermsMastersLogin_ReachCharacterCreate() {
		using Session s = Session.Title();
		s.Until(() => AbstractRoot.Find()?.FindPanels<TitlePanel>().Count > 0);
		// the title's options: account entry, cache clear, save delete
		Assert.Contains("<AccountInputButton>\n  <CacheClearButton>", s.Command("press OptionButton"));
		s.Command("press OptionPanel/CloseButton");
		Assert.DoesNotContain("<AccountInputButton>", s.Command("show"));
		Assert.Contains("<AgreeButton>", s.Command("press MaskCollider"));
		s.Command("press AgreeButton");
		s.Until(() => SceneManager.GetActiveScene().name == "CharacterCreate" && AbstractRoot.Find()?.FindPanels<CharacterCreatePanel>().Count > 0);

		Assert.Contains("[CharacterCreatePanel]", s.Command("show"));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
		ServerUser user = s.ServerUsers.All().Single();
		Assert.StartsWith("Guest", user["user_name"]);
		Assert.Equal(user["user_name"], WorldData.MyAccountName);
		Assert.Equal(user.Id, GameSystem.Instance.HttpManager.UserNumberOnServer);
		Assert.Equal(user["crypt_key"], GameSystem.Instance.HttpManager.CryptKeyOnServer);
	}

	[Fact]
	public void J02_CharacterCreate_AutoThenManual_BeginsTheWorldInTown() {
		using Session s = Session.CharacterCreate();
		CharacterCreatePanel panel = Session.Panel<CharacterCreatePanel>();
		// automatic, a woman: a name is drawn and the name step comes next
		s.Command("call CharacterCreatePanel AutoButtonClick");
		s.Command("call AlertPanel Button2Click");
		Assert.Equal("Sex: Woman", panel.SexLabel.text);
		Assert.NotEmpty(panel.NameInputField.value);

		// back, and by hand: looks, face, name, personality, glasses
		s.Command("press CharacterCreatePanel/PrevButton");
		s.Command("call CharacterCreatePanel ManualButtonClick");
		choose(panel.SexUpButtonClick, panel.SexLabel, "Sex: Man");
		choose(panel.HairStyleUpButtonClick, panel.HairStyleLabel, "Hairstyle: 4");
		choose(panel.HairColorUpButtonClick, panel.HairColorLabel, "Hair color: Red");
		choose(panel.BeardUpButtonClick, panel.BeardLabel, "Beard: Mustache");
		choose(panel.SkinColorUpButtonClick, panel.SkinColorLabel, "Skin: 2");
		s.Command("press CharacterCreatePanel/NextButton");
		choose(panel.EyebrowUpButtonClick, panel.EyebrowLabel, "Eyebrows: 6");
		choose(panel.EyesUpButtonClick, panel.EyesLabel, "Eyes: 18");
		choose(panel.MouthUpButtonClick, panel.MouthLabel, "Mouth: 8");
		s.Command("press CharacterCreatePanel/NextButton");
		s.Command("input CharacterCreatePanel NameInputField Alder");
		s.Command("input CharacterCreatePanel FamilyInputField Finch");
		panel.PersonalityUpButtonClick();
		string personality = panel.PersonalityLabel.text;
		choose(panel.GlassUpButtonClick, panel.GlassLabel, "Glasses: Yes");
		Assert.Contains("Name: Alder Finch", s.Command("press CharacterCreatePanel/NextButton"));
		s.Command("press CharacterCreatePanel/NextButton");
		s.UntilTown();

		HumanData me = s.Me;
		Assert.Equal(("Alder Finch", ProfileData.SexCode.Male, (AppearanceData.HairType)3, AppearanceData.HairColorRed, AppearanceData.BeardType.Mustache),
			(me.FullName, me.Sex, me.HairStyle, me.OriginalHairColor, me.CurrentBeard));
		Assert.Equal(((AppearanceData.SkinColors)1, 5, 17, 7, true), (me.SkinColor, me.Eyebrow, me.Eyes, me.Mouth, me.IsEquipGlass));
		Assert.EndsWith(me.Personality.ToString, personality);
		// the new world's town: the player on the main panel, and the townsfolk walking in
		Assert.Contains("Alder Finch", s.Command("show"));
		s.Until(() => WorldData.CurrentAreaAnimals.Any(a => a.IsHuman && !a.IsPlayer && a.ViewObject != null));
		Assert.True(FrameLoop.Errors.Count == 0, Session.Errors());
	}

	/// <summary>Taps a chooser's up button until its label shows text.</summary>
	static void choose(System.Action up, UILabel label, string text) {
		for (int i = 0; i < 40 && label.text != text; i++) { up(); }
		Assert.Equal(text, label.text);
	}
}
