/*
 * Lists the school's lesson days. The panel walks the day indexes from 0 to GameDate.LimitDay − 1
 * and creates a cell only for lesson days. Each cell fills its labels for its day from
 * WorldData.Companys.School.
 */
using UnityEngine;

public class SchoolLessonListCell : AbstractListCell
{
    public UILabel DayAndSubjectLabel;
    public UILabel TeacherLabel;
    public UILabel DescriptionLabel;
	
	public void Initialize(SchoolLessonListPanel parentPanel, int day)
    {
        if (DayAndSubjectLabel != null) {
            // The day is shown 1-based: index 0 is displayed as day 1, next to that day's subject.
            DayAndSubjectLabel.text = string.Format(SystemTextExt.GetText(SystemText.DayAndSubjectFormat), day + 1, WorldData.Companys.School.GetSubjectByDay(day)); 
        }

        if (TeacherLabel != null) {
            HumanData teacher = WorldData.Companys.School.GetDayTeacher(day);
            // When no teacher is set for the day, the label keeps its prefab text.
            if (teacher != null) TeacherLabel.text = string.Format(SystemTextExt.GetText(SystemText.TeacherFormat), teacher.AutoNameLong);
        }

        if (DescriptionLabel != null) {
            DescriptionLabel.text = WorldData.Companys.School.GetDescription(day);
        }
    }
}

public class SchoolLessonListPanel : AbstractListPanel 
{
    public void Initialize()
	{
		string title = HumanData.GetGroupName(HumanData.Group.School) + SystemTextExt.GetText(SystemText.SchoolLessonList);
		addCommonParts(title, true, true);

		base.initialize();
		
		createCellList();
	}
	
	protected override void createCellList()
    {
        // Cells appear in day order, and days without a lesson get no cell.
        for (int day = 0; day < GameDate.LimitDay; day ++) {
			if (WorldData.Companys.School.IsLessonDay(day)) {
				GameObject listCell = createCell();
				
				if (listCell != null) {
					SchoolLessonListCell listObj = listCell.GetComponent<SchoolLessonListCell>();
					if (listObj != null) {
						listObj.Initialize(this, day);
					}
				}
			}
        }
    }
}
