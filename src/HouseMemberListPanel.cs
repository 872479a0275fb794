/*
 * Shows the people whose home is the chosen house, and can move the view into that house through
 * an open door plate panel.
 */
using System.Collections.Generic;

/// <summary>
/// 家の住人の一覧. 家に入ることもできる.
/// </summary>
public class HouseMemberListPanel : HumanListPanel
{
	private AreaName house;

	public void Initialize(ZoneDoorPlate doorPlate, int index, CloseDelegate closeDelegate = null)
	{
		this.closeDelegate = closeDelegate;
		house = doorPlate.GetTargetHouse(index);
		// Members are every human for whom TestHome matches the house; the list may be empty.
		List<HumanData> members = WorldData.GetHumans().FindAll(f => f.TestHome(house));
		Initialize(members, AreaData.GetAreaName(house));
	}

	/// <summary>
	/// 家に入る
	/// </summary>
	public void EnterButtonClick()
	{
		playSE("se_ok");
		List<DoorPlatePanel> doorPlates = Root.FindPanels<DoorPlatePanel>();
		// The last door plate panel returned by Root.FindPanels changes area; with none open, only
		// the sound plays.
		if (doorPlates.Count > 0)
		{
			doorPlates[doorPlates.Count - 1].ChangeArea(house);
		}
	}
}
