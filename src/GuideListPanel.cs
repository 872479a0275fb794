/*
 * Builds the guide list. Initialize sets up the panel, adds one cell per guide book in Id order,
 * and records the first-guide achievement. Clicking a finished cell opens a guide panel for that
 * book.
 */
using System;

public class GuideListPanel : AbstractListPanel
{
	public void Initialize()
	{
		addCommonParts(SystemTextExt.GetText(SystemText.TitleGuideList));
		base.initialize();
		createCellList();

		WorldData.Achievement.SetComplete(AchievementData.Kind.FirstGuide);
	}

	protected override void createCellList()
	{
		var list = Master.GuideBook;
		if (list != null)
		{
			list.Sort((x, y) => (int)(x.Id - y.Id));
			foreach (var value in list)
			{
				var obj = createCell();
				if (obj != null)
				{
					var cell = obj.GetComponent<GuideListCell>();
					if (cell != null) cell.Initialize(this, value);
				}
			}
		}
	}

	GuidePanel guidePanel;

	/// <summary>
	/// A guide opens only while no panel is held, so repeated clicks do not stack panels; the new
	/// panel's mask colour gets alpha 0.8.
	/// </summary>
	public void SelectCell(GuideListCell cell)
	{
		if (guidePanel == null)
		{
			var obj = Root.AddGuidePanel(cell.GuideBook.GuideId);
			if (obj != null)
			{
				guidePanel = obj.GetComponent<GuidePanel>();
				var col = guidePanel.GetMaskColliderColor();
				col.a = 0.8f;
				guidePanel.SetMaskColliderColor(col);
			}
		}
	}
}
