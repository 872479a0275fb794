/*
 * Shows the candidates in a list and, after a yes/no alert for the chosen one, passes that person
 * to the vote callback. Animals are paused under the Etc mode from Initialize until Close.
 */
using System.Collections.Generic;

/// <summary>
/// 投票. 候補者の一覧から一人を選ぶ.
/// </summary>
public class VoteListPanel : HumanListPanel
{
	public delegate void VoteDelegate(HumanData humanData);

	private VoteDelegate voteDelegate;
	private HumanData selectHuman;

	public void Initialize(List<HumanData> members, VoteDelegate voteDelegate, CloseDelegate closeDelegate)
	{
		this.voteDelegate = voteDelegate;
		this.closeDelegate = closeDelegate;
		// Close resumes only while isClosed is false, so this pause is lifted at most once however
		// often Close runs.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		Initialize(members, SystemText.Confirm.GetText());
	}

	public override void SelectCell(HumanListCell cell)
	{
		// Kept for voteButtonClick, which the alert's Yes button reaches by its method name.
		selectHuman = cell.Human;
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, selectHuman.FullName,
			new AlertPanel.ButtonParam[] {
				new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "voteButtonClick", true, AtlasImage.button_foot_green),
			});
	}

	private void voteButtonClick()
	{
		playSE("se_ok");
		if (voteDelegate != null && selectHuman != null)
		{
			voteDelegate(selectHuman);
			// Cleared so the vote is delivered at most once, even if the Yes handler runs again
			// before the panel is gone.
			voteDelegate = null;
		}
		Close();
	}

	public override void Close()
	{
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		}
		base.Close();
	}
}
