/*
 * Shows how many tickets the player holds for the gacha this panel handles, and lets one ticket be
 * spent on one lottery draw. While the panel is open, all animals are paused. Initialize picks the
 * gacha and refreshes, each draw refreshes again, and Close resumes the animals.
 */
using UnityEngine;

/// <summary>
/// くじ引き(ガチャ)の基底. 券を一枚使って, くじの品を一つ引く.
/// </summary>
public abstract class GachaPanel : AbstractPanel
{
	public UILabel TicketLabel;
	public UIButton DrawButton;

	private MasterGacha gacha;

	/// <summary>
	/// このパネルのくじか
	/// </summary>
	protected abstract bool isTarget(MasterGacha gacha);

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);
		base.initialize();
		// Takes the first record that is in its active dates and accepted by the subclass. If none
		// matches, gacha is null, the count stays 0 and the draw button is disabled.
		gacha = Master.GetGachaRecord(g => g.IsActiveDate && isTarget(g));
		reflesh();
	}

	private void reflesh()
	{
		int count = (gacha != null) ? playerData.CountItem(gacha.ItemId) : 0;
		if (TicketLabel != null)
		{
			MasterItem ticket = (gacha != null) ? Master.GetItemRecord(gacha.ItemId) : null;
			TicketLabel.text = (ticket != null) ? string.Format(SystemText.HaveCurrencyFormat.GetText(), ticket.Name, count) : null;
		}
		if (DrawButton != null)
		{
			DrawButton.isEnabled = count > 0;
		}
	}

	public void DrawButtonClick()
	{
		if (gacha == null || playerData.CountItem(gacha.ItemId) <= 0)
		{
			playSE("se_cancel");
			return;
		}
		// A ticket is spent only when the lottery returns a result. A null result leaves the item
		// count unchanged, but the label is still refreshed.
		MasterItemLottery result = Master.GetItemLotteryResult(gacha.Lottery1Id);
		if (result != null)
		{
			playerData.AddItem(gacha.ItemId, -1, false);
			playerData.AddItem(result.ItemId, result.Num, false);
			playSE("se_get");
			Root.AddItemGetPanel(result.ItemId, ArticleType.Item, result.Num);
		}
		reflesh();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);
		base.Close();
	}
}
