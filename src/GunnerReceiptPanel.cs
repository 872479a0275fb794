/*
 * Lets the player apply to join the gunners while all animals are paused in menu mode. Each
 * refresh reads the company state live, so the button, candidate count and entered mark follow the
 * latest application.
 */
using UnityEngine;

/// <summary>
/// 射撃教官(ガンナー)の入団希望の受付
/// </summary>
public class GunnerReceiptPanel : AbstractPanel
{
	public UIButton EntryButton;
	/// <summary>
	/// 希望者の数
	/// </summary>
	public UILabel CandidateCountLabel;
	public UILabel EntryLabel;

	private CompanyGunner gunners
	{
		get { return WorldData.Companys.Gunners; }
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
		addCommonParts(SystemText.TitleGunnersMenu.GetText(), true, true);
		base.initialize();
		reflesh();
	}

	private void reflesh()
	{
		// The button is enabled only for a player who has not yet entered, and only during the
		// application period.
		bool isEntry = gunners.IsCandidate(playerData);
		if (EntryButton != null)
		{
			EntryButton.isEnabled = !isEntry && gunners.IsApplicationPeriod;
		}
		if (CandidateCountLabel != null)
		{
			CandidateCountLabel.text = gunners.GetCandidateList.Count.ToString();
		}
		if (EntryLabel != null)
		{
			EntryLabel.gameObject.SetActive(isEntry);
		}
	}

	public void EntryButtonClick()
	{
		// AddCandidate reports success by a count above zero; the display is recomputed whatever
		// the outcome.
		if (gunners.AddCandidate(playerData) > 0)
		{
			playSE("se_ok");
		}
		else
		{
			playSE("se_cancel");
		}
		reflesh();
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		base.Close();
	}
}
