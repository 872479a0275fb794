/*
 * Fills one row of the away-action list from an OfflineData.OfflineInfo, skipping any label or
 * object left unassigned.
 */
using UnityEngine;

/// <summary>
/// 留守中の行動一つの表示
/// </summary>
public class OfflineActionInfoDrawer : AbstractWidget
{
	public UILabel NameLabel;
	/// <summary>
	/// かかる時間(分)
	/// </summary>
	public UILabel MinutesLabel;
	/// <summary>
	/// 料金
	/// </summary>
	public UILabel GoldLabel;
	/// <summary>
	/// 始められない時の印
	/// </summary>
	public GameObject DisableObject;

	public void Initialize(OfflineData.OfflineInfo info)
	{
		if (NameLabel != null)
		{
			NameLabel.text = info.Name;
		}
		if (MinutesLabel != null)
		{
			MinutesLabel.text = info.Minutes.ToString();
		}
		if (GoldLabel != null)
		{
			GoldLabel.text = string.Format(SystemText.MoneyFormat.GetText(), info.Gold);
		}
		if (DisableObject != null)
		{
			// The marker is shown only when the player cannot start this action, since IsEnable
			// checks license, money, materials and condition together.
			DisableObject.SetActive(!info.IsEnable(playerData));
		}
	}
}
