/*
 * Offers a given list of houses to move into, pausing animals in Etc mode while open. Picking a
 * row closes the panel and then hands the chosen house to the finish callback once. It builds
 * cells from its own house list instead of a door plate, so no parent panel is set.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 新しい家を選ぶ(結婚・仕事での引越し)
/// </summary>
public class HouseSelectListPanel : HouseListPanel
{
	public delegate void FinishDelegate(AreaName newHome);

	public UILabel MessageLabel;

	private List<AreaName> houses;
	private FinishDelegate finishDelegate;

	public void Initialize(List<AreaName> houses, FinishDelegate finishDelegate, string message, HumanData male, HumanData female)
	{
		this.houses = houses;
		this.finishDelegate = finishDelegate;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		if (MessageLabel != null)
		{
			MessageLabel.text = GetKinsokuText(MessageLabel, message);
		}
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();
		createCellList();
	}

	protected override void createCellList()
	{
		for (int i = 0; i < houses.Count; i++)
		{
			GameObject obj = createCell();
			if (obj != null)
			{
				HouseListCell cell = obj.GetComponent<HouseListCell>();
				if (cell != null)
				{
					// Leaders come from HouseLeader for each offered house rather than from a door
					// plate.
					cell.Initialize(this, i, houses[i], HouseLeader.GetLeader(houses[i]));
				}
			}
		}
		updateNoCellLabel();
	}

	public override void SelectCell(HouseListCell cell)
	{
		playSE("se_ok");
		// The house is read before Close, and the callback runs after the panel is closed.
		// Clearing the callback keeps a second selection from calling it again.
		AreaName newHome = houses[cell.Index];
		Close();
		if (finishDelegate != null)
		{
			finishDelegate(newHome);
			finishDelegate = null;
		}
	}

	public override void Close()
	{
		// Resumes only on the first Close.
		if (!isClosed)
		{
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		}
		base.Close();
	}
}
