/*
 * School menu that pauses the animals only when no menu already has them paused, resumes them on
 * Close only in that case, and opens the teacher, student, lesson and event lists.
 */
using UnityEngine;

public class SchoolMenuPanel : AbstractPanel 
{
	private bool isMenuPauseStart = false;
	
    public void Initialize()
	{
		if (!WorldData.IsMenu) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			// Recorded so Close resumes only a pause that this panel started.
			isMenuPauseStart = true;
		}
		
        addCommonParts(SystemTextExt.GetText(SystemText.TitleSchoolMenu), true, true);

		base.initialize();
    }
	
	public override void /* virtual */ Close()
    {
		if (isMenuPauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		
		base.Close ();
    }

    public void SchoolTeacherListButtonClick()
    {
        Root.AddSchoolTeacherListPanel();
        playSE("se_ok");
    }

    public void SchoolStudentListButtonClick()
    {
		Root.AddGroupMemberListPanel(HumanData.Group.School);
		playSE("se_ok");
    }

    public void SchoolLessonListButtonClick()
    {
        Root.AddSchoolLessonListPanel();
        playSE("se_ok");
    }

    public void SchoolEventListButtonClick()
    {
		Root.AddGroupEventListPanel(HumanData.Group.School);
        playSE("se_ok");
    }
}
