/*
 * Knights group menu: it pauses the animals in Menu mode each time it opens and resumes them on
 * Close, and its buttons open member, event and tournament panels. In a DD cup year the tournament
 * label and button switch to the DD cup, and the choose-tournament button is hidden.
 */
using UnityEngine;

public class KnightsMenuPanel : AbstractPanel 
{
	public UILabel KnightsChivalricTournamentLabel = null;
	public UIButton KnightsChooseTournamentButton = null;

    public void Initialize()
	{
        // #ED 超雑
        WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);

        addCommonParts(SystemTextExt.GetText(SystemText.TitleKnightsMenu), true, true);

		base.initialize();
		
		// #LC ------------------
		if (KnightsChivalricTournamentLabel != null) {
			// Uses the same IsDDCupYear test as KnightsChivalricTournamentButtonClick, so the
			// label always matches the panel mode the button opens.
			if (WorldData.SaveData.Today.IsDDCupYear){
				KnightsChivalricTournamentLabel.text = SystemTextExt.GetText(SystemText.DDCupTournament);
			}else{
				KnightsChivalricTournamentLabel.text = SystemTextExt.GetText(SystemText.KnightsChivalricTournament);
			}
		}
		// IsDDCupYearの時は非表示
		bool knightsChooseActive = !WorldData.SaveData.Today.IsDDCupYear;
		if (KnightsChooseTournamentButton != null) {
			KnightsChooseTournamentButton.gameObject.SetActive(knightsChooseActive);
		}
    }
	
	/// <summary>
	/// Resumes without any check, unlike the menus that track isMenuPauseStart; this matches the
	/// pause made in every Initialize.
	/// </summary>
	public override void /* virtual */ Close()
    {
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);

		base.Close();
    }

    public void MemberListButtonClick()
    {
		Root.AddGroupMemberListPanel(HumanData.Group.Knight);
        playSE("se_ok");
    }
    
    public void EventListButtonClick()
    {
		Root.AddGroupEventListPanel(HumanData.Group.Knight);
        playSE("se_ok");
    }

    public void KnightsChivalricTournamentButtonClick()
    {
		// #LC ------------------ 分岐作成
		if (WorldData.SaveData.Today.IsDDCupYear){
			Root.AddTournamentPanel(TournamentPanel.Mode.DDCup);
		}else{
			Root.AddTournamentPanel(TournamentPanel.Mode.KnightsChivalric);
		}
        playSE("se_ok");
    }

	public void KnightsChooseTournamentButtonClick()
	{
		// This button is reachable only outside a DD cup year, because Initialize hides it
		// otherwise.
		Root.AddTournamentPanel(TournamentPanel.Mode.KnightsChoose);
		playSE("se_ok");
	}
}
