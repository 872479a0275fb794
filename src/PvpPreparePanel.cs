/*
 * Shows the player's arena tickets and passes and enables a pay button only for the kinds they
 * own. It closes before calling back the pay or quit delegate supplied by the opener. Each button
 * pays exactly one item of its kind, passed as counts in the order ticket, complimentary,
 * preferential, experience.
 */
using UnityEngine;

/// <summary>
/// 闘技場の準備. 参加券を払って次の試合へ進むか, ここで終えて報酬を受け取る.
/// </summary>
public class PvpPreparePanel : AbstractPanel
{
	public delegate void PayDelegate(int ticket, int complimentary, int preferential, int experience);

	public UILabel TicketLabel;
	public UILabel ComplimentaryLabel;
	public UILabel PreferentialLabel;
	public UILabel ExperienceLabel;
	public UIButton TicketButton;
	public UIButton ComplimentaryButton;
	public UIButton PreferentialButton;
	public UIButton ExperienceButton;
	/// <summary>
	/// 勝ち抜いた数
	/// </summary>
	public UILabel BattleCountLabel;

	private UserArenaData arenaData;
	private PayDelegate payDelegate;
	private CloseDelegate quitDelegate;

	public void Initialize(UserArenaData arenaData, PayDelegate payDelegate, CloseDelegate quitDelegate)
	{
		this.arenaData = arenaData;
		this.payDelegate = payDelegate;
		this.quitDelegate = quitDelegate;
		base.initialize();

		setCount(TicketLabel, UserArenaData.CountTickets);
		setCount(ComplimentaryLabel, UserArenaData.CountComplimentary);
		setCount(PreferentialLabel, UserArenaData.CountPreferential);
		setCount(ExperienceLabel, UserArenaData.CountExperience);
		// Item counts come from UserArenaData's static totals; only the battles won come from the
		// passed arenaData.
		setCount(BattleCountLabel, arenaData.CountBattles);
		NGUIUtility.UIButtonSetEnabled(TicketButton, UserArenaData.CountTickets > 0);
		NGUIUtility.UIButtonSetEnabled(ComplimentaryButton, UserArenaData.CountComplimentary > 0);
		NGUIUtility.UIButtonSetEnabled(PreferentialButton, UserArenaData.CountPreferential > 0);
		NGUIUtility.UIButtonSetEnabled(ExperienceButton, UserArenaData.CountExperience > 0);
	}

	private static void setCount(UILabel label, int count)
	{
		if (label != null)
		{
			label.text = count.ToString();
		}
	}

	private void pay(int ticket, int complimentary, int preferential, int experience)
	{
		playSE("se_ok");
		// The panel closes before the callback runs, and the delegate is cleared after one use, so
		// a second click pays nothing.
		Close();
		if (payDelegate != null)
		{
			payDelegate(ticket, complimentary, preferential, experience);
			payDelegate = null;
		}
	}

	public void TicketButtonClick()
	{
		pay(1, 0, 0, 0);
	}

	public void ComplimentaryButtonClick()
	{
		pay(0, 1, 0, 0);
	}

	public void PreferentialButtonClick()
	{
		pay(0, 0, 1, 0);
	}

	public void ExperienceButtonClick()
	{
		pay(0, 0, 0, 1);
	}

	/// <summary>
	/// ここで終える
	/// </summary>
	public void QuitButtonClick()
	{
		playSE("se_cancel");
		Close();
		// Quit follows the same close-then-call order and also fires at most once.
		if (quitDelegate != null)
		{
			quitDelegate();
			quitDelegate = null;
		}
	}
}
