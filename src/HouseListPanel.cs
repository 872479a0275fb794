/*
 * Lists the houses named by the parent door plate panel, each with its leader, and sends the
 * chosen row's index back to that panel's HouseInfo. Closing this list also closes the door plate
 * panel.
 */
using UnityEngine;

/// <summary>
/// 集合住宅の家の一覧. 選んだ家の住人を見る.
/// </summary>
public class HouseListPanel : AbstractListPanel
{
	private DoorPlatePanel parentPanel;

	public void Initialize(DoorPlatePanel parentPanel)
	{
		this.parentPanel = parentPanel;
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();
		createCellList();
	}

	protected override void createCellList()
	{
		AreaName[] houses = parentPanel.DoorPlate.TargetHouses;
		if (houses != null)
		{
			for (int i = 0; i < houses.Length; i++)
			{
				GameObject obj = createCell();
				if (obj != null)
				{
					HouseListCell cell = obj.GetComponent<HouseListCell>();
					if (cell != null)
					{
						// The same index picks both the house and its leader, so TargetHouses and
						// GetLeader must share their order.
						cell.Initialize(this, i, houses[i], parentPanel.DoorPlate.GetLeader(i));
					}
				}
			}
		}
		updateNoCellLabel();
	}

	public virtual void SelectCell(HouseListCell cell)
	{
		parentPanel.HouseInfo(cell.Index);
	}

	public override void Close()
	{
		base.Close();
		// The parent is closed after this panel and only when set; a list created without a parent
		// closes only itself.
		if (parentPanel != null)
		{
			parentPanel.Close();
		}
	}
}
