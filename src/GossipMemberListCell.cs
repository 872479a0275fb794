/*
 * Builds one row of the gossip list for a single sub-category. Initialize asks the panel's static
 * lookups for the human who holds the title, writes the title, and switches the labels on the
 * required AnimalInfoDrawer so that only the figure that matters for that sub-category is visible.
 * For the fish sub-category it also finds the holder's entry in the fishing competition ranking to
 * show a weight. When the holder is the player, six of the sub-categories mark an achievement
 * complete as a side effect of building the row. A click hands the row back to the owning panel.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AnimalInfoDrawer))]
public class GossipMemberListCell : AbstractListCell
{
    public UILabel SubCategoryLabel;
    /// <summary>
    /// Set in Initialize and used by OnClick, so a click before Initialize has no panel to forward
    /// to.
    /// </summary>
    private GossipMemberListPanel parentPanel;
    /// <summary>
    /// Null when nobody holds the title; ExistOnlyObject and the name label both react to that
    /// case.
    /// </summary>
    private HumanData humanData;
    public HumanData HumanData { get { return humanData; } }
    private GossipMemberListPanel.SubCategory subCategory;
    private GossipMemberListPanel.SubCategory SubCategory { get { return subCategory; } }

    /// <summary>
    /// Active only while the sub-category has a holder.
    /// </summary>
    public GameObject ExistOnlyObject;

    public UILabel FishWeight;

    public void Initialize(GossipMemberListPanel parentPanel, GossipMemberListPanel.SubCategory subCategory)
    {
        this.parentPanel = parentPanel;
        this.subCategory = subCategory;

        humanData = GossipMemberListPanel.GetSubCategoryHuman(subCategory);

        // For the four stat sub-categories the title depends on the holder's sex, so the holder is
        // looked up first and passed in.
        if (SubCategoryLabel != null) SubCategoryLabel.text = GossipMemberListPanel.GetSubCategoryTitle(humanData, subCategory);

        if (ExistOnlyObject != null)
        {
            ExistOnlyObject.SetActive(humanData != null);
        }

        AnimalInfoDrawer ainfo = GetComponent<AnimalInfoDrawer>();
        if (ainfo != null)
        {
            if (ainfo.SexDetailsLabel != null)
            {
                // The sex detail shows for the popularity, age and Enacon sub-categories and is
                // hidden for all the others.
                switch (subCategory)
                {
                    case GossipMemberListPanel.SubCategory.LoversMostMale:
                    case GossipMemberListPanel.SubCategory.LoversMostFemale:
                    case GossipMemberListPanel.SubCategory.PeopleFriendsMost:
                    case GossipMemberListPanel.SubCategory.AnimalFriendsMost:
                    case GossipMemberListPanel.SubCategory.AgeMax:
                    case GossipMemberListPanel.SubCategory.EnaconMale:
                    case GossipMemberListPanel.SubCategory.EnaconFemale:
                        ainfo.SexDetailsLabel.gameObject.SetActive(true);
                        break;
                    default:
                        ainfo.SexDetailsLabel.gameObject.SetActive(false);
                        break;
                }
            }

            // Each of the following stat labels is visible only for its own sub-category, so at
            // most one of them shows on a row.
            if (ainfo.BrokenHeartLabel != null)
                ainfo.BrokenHeartLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.HeartbreakMax);

            if (ainfo.MoneyLabel != null)
                ainfo.MoneyLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.MoneyMax);

            if (ainfo.AgilityLabel != null)
                ainfo.AgilityLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.AgilityMax);
            if (ainfo.StrengthLabel != null)
                ainfo.StrengthLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.StrengthMax);
            if (ainfo.SpiritLabel != null)
                ainfo.SpiritLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.SpiritMax);
            if (ainfo.TotalValue3SLabel != null)
                ainfo.TotalValue3SLabel.gameObject.SetActive(subCategory == GossipMemberListPanel.SubCategory.TotalValue3SMax);

            // With no holder, FishWeight is left in whatever state it already had, neither shown
            // nor hidden here.
            if( humanData!=null && FishWeight!=null)
            {
                if ( subCategory == GossipMemberListPanel.SubCategory.FishMaster)
                {
                    FishWeight.gameObject.SetActive(true);

                    // A null ranking list makes the null-conditional Find yield null, so the
                    // weight text is left unchanged.
                    List<FishingCompetition.FishInfo> reclist = WorldData.Companys.FishCompe.FishRanking;
                    // Entries match on AnimalId, and entries with no Human are skipped rather than
                    // dereferenced.
                    FishingCompetition.FishInfo record = reclist?.Find((h)=>h.Human!=null && h.Human.AnimalId == humanData.AnimalId);
                    if ( record != null && FishWeight != null)
                    {
                        FishWeight.text = string.Format(SystemText.FishWaitFormat.GetText(), SystemText.Record.GetText(), record.Weight);
                    }
                }
                else
                {
                    FishWeight.gameObject.SetActive(false);
                }
            }

            // The drawer is filled before the name override below, so the "none" text is what the
            // name label ends with.
            ainfo.Initialize(humanData);

            if (humanData == null)
                ainfo.NameLabel.text = SystemText.NonePerson.GetText();
            else if (humanData.IsPlayer)
            {
                // Runs each time the row is built while the player holds the title; MoneyMax, the
                // stat, Enacon and fish sub-categories grant nothing here.
                switch (subCategory)
                {
                    case GossipMemberListPanel.SubCategory.LoversMostMale:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.MoteKing);
                        break;
                    case GossipMemberListPanel.SubCategory.LoversMostFemale:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.MoteQueen);
                        break;
                    case GossipMemberListPanel.SubCategory.PeopleFriendsMost:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.Popular);
                        break;
                    case GossipMemberListPanel.SubCategory.AnimalFriendsMost:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.Handler);
                        break;
                    case GossipMemberListPanel.SubCategory.AgeMax:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.Longevity);
                        break;
                    case GossipMemberListPanel.SubCategory.HeartbreakMax:
                        WorldData.Achievement.SetComplete(AchievementData.Kind.LostLove);
                        break;
                }
            }
        }
    }

    public override void OnClick()
    {
        base.OnClick();
        // Passes this row back so the panel can read its HumanData.
        parentPanel.SelectCell(this);
    }
}
