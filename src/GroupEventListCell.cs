/*
 * One row of a group's event list. It stores the event label and reads the title, day, area and
 * description from the schedule manager on each access. Initialize writes the title, day and area
 * into their labels through format strings. A click forwards the row to the panel, which shows the
 * description.
 */
using UnityEngine;

public class GroupEventListCell : AbstractListCell
{
    public UILabel TitleLabel;
    public UILabel DayLabel;
    public UILabel AreaLabel;

    private GroupEventListPanel parentPanel;

    private ScheduleSystem.EventLabel ev;
    public ScheduleSystem.EventLabel Event { get { return ev; } }

    /// <summary>
    /// Fetched through GameSystem.Instance on every access, so the text reflects the schedule at
    /// the time it is read.
    /// </summary>
    private ScheduleSystem schedule { get { return GameSystem.Instance.ScheduleManager; } }

    public string Title { get { return schedule.GetTitle(ev); } }
    public string Day { get { return schedule.GetDayString(ev); } }

    /// <summary>
    /// Empty when FindArea returns an area that IsEnable rejects, and the location format then
    /// receives an empty value.
    /// </summary>
    public string Area { get { AreaName an = schedule.FindArea(ev); return AreaNameExt.IsEnable(an) ? AreaData.GetAreaName(an) : string.Empty; } }

    public string Description { get { return schedule.GetDescription(ev); } }

    public void Initialize(GroupEventListPanel parentPanel, ScheduleSystem.EventLabel ev)
    {
        this.parentPanel = parentPanel;
        this.ev = ev;

        if (TitleLabel != null) TitleLabel.text = Title;
        // The day and area are wrapped in localized format strings; the title is written as it is.
        if (DayLabel != null) DayLabel.text = string.Format(SystemText.EventDateFormat.GetText(), Day);
        if (AreaLabel != null) AreaLabel.text = string.Format(SystemText.EventLocationFormat.GetText(), Area);
    }

    public override void OnClick()
    {
        base.OnClick();
        this.parentPanel.SelectCell(this);
    }
}
