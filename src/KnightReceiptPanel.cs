/*
 * Lets the player apply for the knights' selection while animals are paused in menu mode. Each
 * refresh reads the company live to enable the button, show the remaining free places and mark
 * whether the player has entered.
 */
using UnityEngine;

/// <summary>
/// 騎士団(王 決定戦)の申し込み受付
/// </summary>
public class KnightReceiptPanel : AbstractPanel
{
	public UIButton EntryButton;
	/// <summary>
	/// 残りの出場枠
	/// </summary>
	public UILabel FreeCountLabel;
	public UILabel EntryLabel;

	private CompanyKnight knights
	{
		get { return WorldData.Companys.Knights; }
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
		addCommonParts(SystemText.TitleKnightsMenu.GetText(), true, true);
		base.initialize();
		reflesh();
	}

	private void reflesh()
	{
		bool isEntry = knights.IsChoiceEntry(playerData);
		if (EntryButton != null)
		{
			// Entry needs the player not yet entered, the application period, and the player's
			// qualification.
			EntryButton.isEnabled = !isEntry && knights.IsApplicationPeriod && knights.IsApplicationQualification(playerData);
		}
		if (FreeCountLabel != null)
		{
			FreeCountLabel.text = knights.GetChooseFreeCount().ToString();
		}
		if (EntryLabel != null)
		{
			EntryLabel.gameObject.SetActive(isEntry);
		}
	}

	public void EntryButtonClick()
	{
		// The display is recomputed afterwards whether or not the entry was accepted.
		if (knights.AddChoiceEntry(playerData))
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
