/*
 * Shows the name of the current area and of the player's home area. Animals are paused in
 * Initialize and resumed in Close, both with the Map pause mode.
 */
using UnityEngine;

/// <summary>
/// 町の地図. 今いる所と自分の家.
/// </summary>
public class MapPanel : AbstractPanel
{
	public UILabel CurrentAreaLabel;
	public UILabel HomeAreaLabel;

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Map);
		base.initialize();

		if (CurrentAreaLabel != null)
		{
			CurrentAreaLabel.text = AreaData.CurrentAreaName;
		}
		if (HomeAreaLabel != null)
		{
			HomeAreaLabel.text = AreaData.GetAreaName(playerData.HomeArea);
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Map);
		base.Close();
	}
}
