/*
 * Top gossip board menu. Initialize pauses all animals in menu mode, but only when no menu is
 * already open, and records that it did so. It then labels each button with the same title lookups
 * that the list panels use. Each button opens the hero panel or a member-list panel for one
 * category and plays the OK sound. Close resumes the animals only when this panel did the pausing,
 * so a panel opened over another menu leaves the pause to that menu.
 */
using UnityEngine;

public class GossipMenuPanel : AbstractPanel
{
    public UILabel HeroTitleLabel;
    public UILabel PopularOfKingdomTitleLabel;
    public UILabel RecordOfKingdomTitleLabel;
    public UILabel RecordOfPeopleTitleLabel;
    public UILabel EnaconTitleLabel;
    public UILabel FishMasterLabel;

    /// <summary>
    /// True only when this instance started the menu pause; Close reads it to decide whether to
    /// resume.
    /// </summary>
    private bool isMenuPauseStart = false;

    public void Initialize()
    {
        if (WorldData.IsMenu == false)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
            this.isMenuPauseStart = true;
        }

        addCommonParts(SystemText.GossipBoard.GetText(), true, true);
        this.initialize();

        if (HeroTitleLabel != null) HeroTitleLabel.text = GossipHeroPanel.GetCategoryTitle();
        if (PopularOfKingdomTitleLabel != null) PopularOfKingdomTitleLabel.text = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.PopularOfKingdom);
        if (RecordOfKingdomTitleLabel != null) RecordOfKingdomTitleLabel.text = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.RecordOfKingdom);
        if (RecordOfPeopleTitleLabel != null) RecordOfPeopleTitleLabel.text = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.RecordOfPeople);
        if (EnaconTitleLabel != null) EnaconTitleLabel.text = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.Enacon);
        if (FishMasterLabel != null) FishMasterLabel.text = GossipMemberListPanel.GetCategoryTitle(GossipMemberListPanel.Category.FishMaster);

    }

    public override void Close()
    {
        // Resumes before base.Close runs.
        if (isMenuPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        }

        base.Close();
    }


    public void HeroButtonClick()
    {
        // Each button handler opens its panel and then plays the OK sound.
        Root.AddGossipHeroPanel();
        playSE("se_ok");
    }

    public void PopularOfKingdomButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.PopularOfKingdom);
        playSE("se_ok");
    }

    public void RecordOfKingdomButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.RecordOfKingdom);
        playSE("se_ok");
    }

    public void RecordOfPeopleButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.RecordOfPeople);
        playSE("se_ok");
    }

    public void EnaconButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.Enacon);
        playSE("se_ok");
    }

    public void FishMasterButtonClick()
    {
        Root.AddGossipMemberListPanel(GossipMemberListPanel.Category.FishMaster);
        playSE("se_ok");
    }

}
