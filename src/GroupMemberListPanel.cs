/*
 * Roster panel for one group. Initialize picks that group's member list from WorldData.Companys,
 * builds a title from the group name, and passes both to the base HumanListPanel. Each created
 * cell shows its SchoolPoint child only for the school and its JobPoint child for every other
 * group.
 */
using UnityEngine;

public class GroupMemberListPanel : HumanListPanel
{
    /// <summary>
    /// Set before the base Initialize call, because createCell reads it for each cell.
    /// </summary>
    private HumanData.Group group;
    public HumanData.Group Group { get { return this.group; } }

    public void Initialize(HumanData.Group group)
    {
        this.group = group;

        System.Collections.Generic.List<HumanData> humans;
        switch (this.group)
        {
            case HumanData.Group.Knight:
                humans = WorldData.Companys.Knights.ListKnights;
                break;
            case HumanData.Group.Striker:
                humans = WorldData.Companys.Strikers.ListFamilyStrikers;
                break;
            case HumanData.Group.Gunner:
                humans = WorldData.Companys.Gunners.CurrentMembers;
                break;
            case HumanData.Group.Farmer:
                humans = WorldData.Companys.Farmers.AllMembers;
                break;
            case HumanData.Group.School:
                humans = WorldData.Companys.School.AllStudents;
                break;
            default:
                // A group outside the switch passes a null list to the base.
                humans = null;
                break;
        }

        string label = HumanData.GetGroupName(this.group );
        // For School the title is group name, then the student word, then the roster word; other
        // groups get group name and the roster word only.
        if (this.group == HumanData.Group.School)
        {
            label += SystemText.Student.GetText();
        }
        label += SystemText.Roster.GetText();

        this.Initialize(humans, label);
    }

    protected override GameObject createCell(HumanData human)
    {
        GameObject obj = base.createCell(human);
        if( obj != null)
        {
            // Children are found by name, so a prefab without them is left untouched.
            Transform tf = obj.transform.Find("SchoolPoint");
                if (tf != null)
                    tf.gameObject.SetActive(this.group == HumanData.Group.School);
            
            tf = obj.transform.Find("JobPoint");
            if (tf != null)
                tf.gameObject.SetActive(this.group != HumanData.Group.School);
        }
        return obj;
    }
}
