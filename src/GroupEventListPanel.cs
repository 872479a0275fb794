/*
 * Lists a group's yearly events. Initialize builds the title from the group name, fills a fixed,
 * ordered list of event labels for that group, and createCellList then makes one cell per event.
 * In a DD cup year, DragonDropCup1 replaces the middle event for Knight and Striker, and it is
 * added as an extra event for Gunner. Selecting a row opens an alert that shows the event
 * description, with the title and a close button.
 */
using UnityEngine;
using System.Collections.Generic;

public class GroupEventListPanel : AbstractListPanel
{
    private List<ScheduleSystem.EventLabel> events;

    public void Initialize(HumanData.Group group)
    {
        string title = HumanData.GetGroupName(group) + SystemText.EventList.GetText();
        addCommonParts(title, true, true);
        this.initialize();

        // A new list is made on each Initialize; a group outside the switch leaves it empty, so no
        // cells are built.
        this.events = new List<ScheduleSystem.EventLabel>();
        switch (group)
        {
            case HumanData.Group.Knight:
                this.events.Add(ScheduleSystem.EventLabel.KnightNewYear);
                // For Knight in a DD cup year the list is KnightNewYear, DragonDropCup1,
                // KnightYearEnd; in other years KnightCup1 takes the middle slot.
                if (WorldData.SaveData.Today.IsDDCupYear)
                {
                    this.events.Add(ScheduleSystem.EventLabel.DragonDropCup1);
                }
                else
                {
                    this.events.Add(ScheduleSystem.EventLabel.KnightCup1);
                }
                this.events.Add(ScheduleSystem.EventLabel.KnightYearEnd);
                break;
            case HumanData.Group.Striker:
                this.events.Add(ScheduleSystem.EventLabel.StrikersNewYear);
                if (WorldData.SaveData.Today.IsDDCupYear)
                {
                    this.events.Add(ScheduleSystem.EventLabel.DragonDropCup1);
                }
                else
                {
                    this.events.Add(ScheduleSystem.EventLabel.StrikersLeague1);
                }
                this.events.Add(ScheduleSystem.EventLabel.StrikersYearEnd);
                break;
            case HumanData.Group.Gunner:
                this.events.Add(ScheduleSystem.EventLabel.GunnerNewYear);
                // Gunner has no replacement event: a DD cup year gives four entries, other years
                // give three.
                if (WorldData.SaveData.Today.IsDDCupYear)
                {
                    this.events.Add(ScheduleSystem.EventLabel.DragonDropCup1);
                }
                this.events.Add(ScheduleSystem.EventLabel.GunnerYearEnd);
                this.events.Add(ScheduleSystem.EventLabel.GunnerElection);
                break;
            case HumanData.Group.Farmer:
                // Farmer and School lists do not depend on the year: seven and three events.
                this.events.Add(ScheduleSystem.EventLabel.FarmerNewYear);
                this.events.Add(ScheduleSystem.EventLabel.FarmerWheatCropBeg);
                this.events.Add(ScheduleSystem.EventLabel.FarmerFestival);
                this.events.Add(ScheduleSystem.EventLabel.StarDay);
                this.events.Add(ScheduleSystem.EventLabel.FarmerFruitCropBeg);
                this.events.Add(ScheduleSystem.EventLabel.FarmerWheatPlantBeg);
                this.events.Add(ScheduleSystem.EventLabel.FarmerYearEnd);
                break;
            case HumanData.Group.School:
                this.events.Add(ScheduleSystem.EventLabel.Admission);
                this.events.Add(ScheduleSystem.EventLabel.School);
                this.events.Add(ScheduleSystem.EventLabel.Graduation);
                break;
            default:
                break;
        }


        this.createCellList();

        return;
    }

    protected override void createCellList()
    {
        if (this.events != null)
        {
            // List order is cell order; cells that fail to create or lack the component are
            // skipped.
            foreach (ScheduleSystem.EventLabel ev in this.events)
            {
                GameObject cellObj = createCell();
                if (cellObj != null)
                {
                    GroupEventListCell cell = cellObj.GetComponent<GroupEventListCell>();
                    if (cell != null)
                    {
                        cell.Initialize(this, ev);
                    }
                }
            }
        }
    }

    public void SelectCell(GroupEventListCell cell)
    {
        // The close button targets this panel's gameObject, with its handler named by a string.
        this.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, cell.Description,
            new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), cell.Title, true);
    }
}
