/*
 * Shows an arena result: it stores the close callback, runs the base setup, then writes the battle
 * count into the label if one is assigned.
 */
using UnityEngine;

/// <summary>
/// 闘技場の結果. 勝ち抜いた数を見せる.
/// </summary>
public class PvpResultPanel : AbstractPanel
{
	public UILabel BattleCountLabel;

	public void Initialize(UserArenaData arenaData, CloseDelegate closeDelegate)
	{
		this.closeDelegate = closeDelegate;
		base.initialize();
		if (BattleCountLabel != null)
		{
			BattleCountLabel.text = arenaData.CountBattles.ToString();
		}
	}
}
