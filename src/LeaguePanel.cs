/*
 * Shows the strikers' league fighters, one name per line, and the winner, or the no-person text
 * when there is none.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// ストライカーの射撃リーグ. 出場者と優勝者.
/// </summary>
public class LeaguePanel : AbstractPanel
{
	public UILabel FightersLabel;
	public UILabel WinnerLabel;
	private bool isMenuPauseStart = false;

	public void Initialize()
	{
		// Pauses only if no menu is already active, and remembers this so Close resumes only the
		// pause this panel started.
		if (!WorldData.IsMenu) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			isMenuPauseStart = true;
		}
		addCommonParts(SystemText.TitleStrikersMenu.GetText(), true, true);
		base.initialize();

		CompanyStriker strikers = WorldData.Companys.Strikers;
		if (FightersLabel != null)
		{
			StringBuilder names = new StringBuilder();
			foreach (HumanData man in strikers.LeagueFighters)
			{
				names.AppendLine(man.FullName);
			}
			FightersLabel.text = names.ToString();
		}
		if (WinnerLabel != null)
		{
			HumanData winner = strikers.LeagueWinner;
			WinnerLabel.text = (winner != null) ? winner.FullName : SystemText.NonePerson.GetText();
		}
	}

	public override void Close()
	{
		if (isMenuPauseStart) {
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
		}
		base.Close();
	}
}
