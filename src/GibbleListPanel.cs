/*
 * Runs the cup betting counter, with all animals paused in shop mode while it is open. When opened
 * in the cash period, it pays out the player's tickets at once, shows the winnings and builds no
 * list. Otherwise it lists the fighters during the subscription period, and clicking a fighter's
 * cell buys one ticket through cup.Gamble. The money label is redrawn after every payout or
 * purchase.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ギブル(ドラゴンドロップカップの応援券)の購入と換金
/// </summary>
public class GibbleListPanel : AbstractListPanel
{
	public UILabel MoneyLabel;
	public UILabel MessageLabel;

	private CompanyDDCup cup
	{
		get { return WorldData.Companys.DDCup; }
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		addCommonParts(SystemText.DDCupTournament.GetText(), true, true);
		setNoCellLabelText(SystemText.ListNoCell.GetText());
		initialize();

		if (WorldData.SaveData.Today.TestDragonDrop == GameDate.PeriodDD.Cash)
		{
			// 換金期間: 持っているギブルを払い戻す
			GambleData.GibbleCash cash = (cup.Gamble != null) ? cup.Gamble.GetCash(playerData, cup.TournamentWinner, cup.DragonLose) : null;
			// GetCash gives null when nothing is paid, and then the change flag, sound and message
			// are all left untouched.
			if (cash != null)
			{
				cup.IsChanged = true;
				playSE("se_get");
				if (MessageLabel != null)
				{
					MessageLabel.text = string.Format(SystemText.MoneyFormat.GetText(), cash.WinGold);
				}
			}
		}
		else
		{
			createCellList();
		}
		refleshMoneyLabel();
	}

	protected override void createCellList()
	{
		// Cells exist only in the subscription period; in any other period the list stays empty
		// and only the empty-list label is updated.
		if (WorldData.SaveData.Today.TestDragonDrop == GameDate.PeriodDD.Subscription)
		{
			foreach (HumanData fighter in cup.Fighters)
			{
				GameObject obj = createCell();
				if (obj != null)
				{
					GibbleListCell cell = obj.GetComponent<GibbleListCell>();
					if (cell != null)
					{
						// Without a Gamble object every fighter shows odds of 0.
						cell.Initialize(this, fighter, (cup.Gamble != null) ? cup.Gamble.Competitive(fighter) : 0f);
					}
				}
			}
		}
		updateNoCellLabel();
	}

	private void refleshMoneyLabel()
	{
		if (MoneyLabel != null)
		{
			MoneyLabel.text = string.Format(SystemText.HaveMoneyFormat.GetText(), playerData.Money);
		}
	}

	/// <summary>
	/// 出場者を応援する(ギブルを一枚買う)
	/// </summary>
	public void SelectCell(GibbleListCell cell)
	{
		// Buys exactly one ticket. On success the list is rebuilt so the shown odds follow the new
		// bets, and the money label is refreshed either way.
		if (cup.Gamble != null && cup.Gamble.AddSupport(playerData, cell.Fighter, 1))
		{
			cup.IsChanged = true;
			playSE("se_buy");
			RefleshCellList();
		}
		else
		{
			playSE("se_cancel");
		}
		refleshMoneyLabel();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		base.Close();
	}
}
