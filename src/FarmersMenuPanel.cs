/*
 * Opens the farmer board with animals paused in menu mode, and Close resumes them. Its two buttons
 * open the member list and the event list for the Farmer group, each followed by the OK sound.
 */
using UnityEngine;

/// <summary>
/// 農家の掲示板
/// </summary>
public class FarmersMenuPanel : AbstractPanel
{
	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);

		addCommonParts(SystemTextExt.GetText(SystemText.CompanyFarmer), true, true);

		base.initialize();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);

		base.Close();
	}

	public void MemberListButtonClick()
	{
		Root.AddGroupMemberListPanel(HumanData.Group.Farmer);
		playSE("se_ok");
	}

	public void EventListButtonClick()
	{
		Root.AddGroupEventListPanel(HumanData.Group.Farmer);
		playSE("se_ok");
	}
}
