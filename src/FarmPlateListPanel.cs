/*
 * Lists every farm block of the current area with its owner on one label. Animals are paused in
 * menu mode on open, and Close resumes them.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 小麦畑の看板. このエリアの区画と持ち主の一覧.
/// </summary>
public class FarmPlateListPanel : AbstractPanel
{
	public UILabel PlateListLabel;

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
		addCommonParts(AreaData.GetAreaName(WorldData.LoadCurrentAreaName), true, true);
		base.initialize();

		if (PlateListLabel != null)
		{
			StringBuilder text = new StringBuilder();
			// Block ids run from 1 to FarmBlockNum inclusive, and ids with no plate are skipped.
			// Each plate gives one line of address, a space, then the owner, or the NonePerson
			// text when OwnerName is null.
			for (int block = 1; block <= AreaData.FarmBlockNum; block++)
			{
				FarmData.FarmPlate plate = WorldData.FarmDatas.GetFarmPlateFromBlockId(WorldData.LoadCurrentAreaName, (uint)block);
				if (plate != null)
				{
					string owner = plate.OwnerName;
					text.AppendLine(plate.Address + " " + (owner != null ? owner : SystemText.NonePerson.GetText()));
				}
			}
			PlateListLabel.text = text.ToString();
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		base.Close();
	}
}
