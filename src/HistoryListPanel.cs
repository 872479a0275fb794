/*
 * Lists the town history while animals are paused in Etc mode, one row per message. createCellList
 * walks every history entry and each of its messages, so an entry with three messages gives three
 * rows sharing its time text.
 */
using UnityEngine;

/// <summary>
/// 町の歴史の一覧
/// </summary>
public class HistoryListPanel : AbstractListPanel
{
	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		addCommonParts(SystemText.Record.GetText(), true, true);
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();
		createCellList();
	}

	protected override void createCellList()
	{
		foreach (HistoryData.HistoryInfo info in WorldData.History.ListAll)
		{
			string when = info.WhenStr;
			foreach (string message in info.Messages)
			{
				GameObject obj = createCell();
				if (obj != null)
				{
					HistoryListCell cell = obj.GetComponent<HistoryListCell>();
					if (cell != null)
					{
						cell.Initialize(when, message);
					}
				}
			}
		}
		updateNoCellLabel();
	}

	public override void Close()
	{
		// The isClosed check keeps a second Close from resuming the pause twice.
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		}
		base.Close();
	}
}
