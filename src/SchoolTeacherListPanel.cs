/*
 * Teacher roster built on HumanListPanel, titled with the school group name plus the words for
 * teacher and roster. It overrides createCell to write each teacher's course into the cell's child
 * "CourceLabel".
 */
using UnityEngine;

public class SchoolTeacherListPanel : HumanListPanel 
{
	// ----- ----- ----- ----- ----- 
    public void Initialize()
	{
		string title = HumanData.GetGroupName(HumanData.Group.School) + SystemTextExt.GetText(SystemText.Teacher) + SystemTextExt.GetText(SystemText.Roster);

		// Hands the school's teacher list and the title to the base list initializer, which builds
		// the cells through the override below.
		Initialize(WorldData.Companys.School.ListTeachers, title);
    }
	
    protected override GameObject createCell(HumanData human)
    {
        GameObject cell = base.createCell(human);
        if (cell != null) {
            string cource = WorldData.Companys.School.TeacherCourse(human);
            // With no course, or with no child named "CourceLabel" or no UILabel on it, the label
            // keeps its prefab text.
            if (!string.IsNullOrEmpty(cource)) {
                Transform courceNameTransform = cell.transform.Find("CourceLabel");
                if (courceNameTransform != null) {
                    UILabel courceName = courceNameTransform.GetComponent<UILabel>();
                    if (courceName != null) {
                        courceName.text = string.Format(SystemTextExt.GetText(SystemText.TeacherFormat), cource);                        
                    }
                }
            }
        }
        return cell;
    }
}
