/*
 * Strikers group menu that pauses the animals only when no menu already has them paused, resumes
 * them on Close only in that case, and opens member, event and league panels. The league button is
 * hidden during a DD cup year.
 */
using UnityEngine;

public class StrikersMenuPanel : AbstractPanel 
{
	private bool isMenuPauseStart = false;

    // #LC ----- ----- LEAGUE大会解放
    public UIButton StrikersLeagueButton;

    public void Initialize()
	{
		if (!WorldData.IsMenu) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			// Recorded so Close resumes only a pause that this panel started.
			isMenuPauseStart = true;
		}
        
        addCommonParts(SystemTextExt.GetText(SystemText.TitleStrikersMenu), true, true);

		base.initialize();

        // #LC ----- ----- LEAGUE大会解放
        if (StrikersLeagueButton != null) {
            // IsDDCupYearの時は非表示
            bool active = !WorldData.SaveData.Today.IsDDCupYear;
            // The league button shows only outside a DD cup year, so StrikersLeagueButtonClick
            // runs only then.
            StrikersLeagueButton.gameObject.SetActive(active);
        }
    }
	
	public override void /* virtual */ Close()
    {
		if (isMenuPauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		
		base.Close ();
    }

    public void StrikersMemberListButtonClick()
    {
		Root.AddGroupMemberListPanel(HumanData.Group.Striker);
        playSE("se_ok");
    }
    
    public void StrikersEventListButtonClick()
    {
		Root.AddGroupEventListPanel(HumanData.Group.Striker);
        playSE("se_ok");
    }

    public void StrikersLeagueButtonClick()
    {
        Root.AddLeaguePanel();
        playSE("se_ok");
    }
}
