/// <summary>
/// Acts as a list row for one guide book. Initialize counts the book as finished when its
/// achievement and quest requirements are both met, where a requirement of 0 counts as met. The row
/// shows the title or a not-complete text, and only finished rows pass clicks on to the panel.
/// </summary>
public class GuideListCell : AbstractListCell
{
	public UILabel TitleLabel;

	GuideListPanel parentPanel;
	MasterGuideBook guideBook;
	public MasterGuideBook GuideBook { get { return guideBook; } }
	bool isFinished;

	public void Initialize(GuideListPanel parentPanel, MasterGuideBook gb)
	{
		this.parentPanel = parentPanel;
		guideBook = gb;
		isFinished = ( gb.FinishedAchievement == 0 || WorldData.Achievement.IsCompleted(gb.FinishedAchievement)) &&
					 (gb.FinishedQuestId == 0 || WorldData.PlayerData.IsCompletedQuest(gb.FinishedQuestId, false));
		if (TitleLabel != null)
		{
			TitleLabel.text = isFinished ? gb.Title : SystemTextExt.GetText(SystemText.AchievementNotComplete);
		}
	}

	public override void OnClick ()
	{
		if (isFinished)
		{
			base.OnClick();
			parentPanel.SelectCell(this);
		}
	}
}
