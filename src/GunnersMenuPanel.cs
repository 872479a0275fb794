/*
 * Gunners menu. It follows the same pause pattern as the gossip menu: it pauses animals in menu
 * mode only when no menu is open, and on Close it resumes them only if it did the pausing. In a DD
 * cup year it hides both ranking buttons. The remaining buttons open the member list, the event
 * list or a ranking mode, and each plays the OK sound.
 */
using UnityEngine;

public class GunnersMenuPanel : AbstractPanel
{
    public UIButton GunnerExploreRankingButton;
    public UIButton GunnerApplicantRankingButton;

    private bool isMenuPauseStart = false;

    public void Initialize()
    {
        if (WorldData.IsMenu == false)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            this.isMenuPauseStart = true;
        }

        addCommonParts(SystemText.TitleGunnersMenu.GetText(), true, true);
        this.initialize();

        // The year is checked once in Initialize, so the buttons do not change while the panel
        // stays open.
        bool isDDCupYear = WorldData.SaveData.Today.IsDDCupYear;
        if (GunnerExploreRankingButton != null) GunnerExploreRankingButton.gameObject.SetActive(isDDCupYear == false);
        if (GunnerApplicantRankingButton != null) GunnerApplicantRankingButton.gameObject.SetActive(isDDCupYear == false);
    }

    public override void Close()
    {
        // Only a panel that started the pause ends it.
        if (isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }

        base.Close();
    }


    public void GunnersMemberListButtonClick()
    {
        Root.AddGroupMemberListPanel(HumanData.Group.Gunner);
        playSE("se_ok");
    }

    public void GunnersEventListButtonClick()
    {
        Root.AddGroupEventListPanel(HumanData.Group.Gunner);
        playSE("se_ok");
    }

    public void GunnerExploreRankingButtonClick()
    {
        Root.AddGunnerRankingPanel(GunnerRankingPanel.Mode.Explore);
        playSE("se_ok");
    }

    public void GunnerApplicantRankingButtonClick()
    {
        Root.AddGunnerRankingPanel(GunnerRankingPanel.Mode.Applicant);
        playSE("se_ok");
    }
}
