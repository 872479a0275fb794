/*
 * Extends the human list cell for group rosters. After the base fills the info drawer, it puts the
 * job title in front of the name and puts local-point captions in front of the two point labels.
 * Each label keeps the text the base wrote at its end, so the base call must come first.
 */
using UnityEngine;

public class GroupMemberListCell : HumanListCell
{
    public override void Initialize(HumanListPanel parentPanel, HumanData human)
    {
        base.Initialize(parentPanel, human);

        if (human != null)
        {
            if (this.infoDrawer.NameLabel != null)
                this.infoDrawer.NameLabel.text = human.JobTitleLabel + "　" + this.infoDrawer.NameLabel.text;

            if (this.infoDrawer.JobOrSchoolPointLocalLabel != null)
            {
                // Adults get the job point caption and minors the school point caption, followed
                // by an ellipsis and the existing value.
                string textJobOrSchoolPoint = human.IsAdult ? SystemText.JobPoint.GetText() : SystemText.SchoolPoint.GetText();
                this.infoDrawer.JobOrSchoolPointLocalLabel.text = SystemText.PointLocal.GetText() + textJobOrSchoolPoint + "…" + this.infoDrawer.JobOrSchoolPointLocalLabel.text;
            }
            if (this.infoDrawer.ExplorePointLocalLabel != null)
                this.infoDrawer.ExplorePointLocalLabel.text = SystemText.PointLocal.GetText() + SystemText.ExplorePoint.GetText() + "…" + this.infoDrawer.ExplorePointLocalLabel.text;
        }
    }
}
