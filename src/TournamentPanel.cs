/*
 * Shows a tournament sheet for one of three contests: the entrants, today's two fighters and the
 * winner. Initialize must be called once to choose the contest. It pauses the world's animals for
 * the menu unless a menu is already open, builds the common panel parts under the contest title,
 * and then reads either the cup's fields or the knights' getters for the chosen category. Close
 * resumes the animals only when this panel started the pause, so a pause held by an outer menu is
 * left alone.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// トーナメント表. 出場者, 今日の試合, 優勝者.
/// </summary>
public class TournamentPanel : AbstractPanel
{
	public enum Mode
	{
		DDCup,				// ドラゴンドロップカップ
		KnightsChivalric,	// 騎士団長決定戦
		KnightsChoose,		// 王 決定戦
	}

	public UILabel FightersLabel;
	public UILabel TodayLeftLabel;
	public UILabel TodayRightLabel;
	public UILabel WinnerLabel;

	private Mode mode;
	/// <summary>
	/// Set only when Initialize itself paused the animals. Close reads it so that the pause is
	/// undone once, and only by the panel that started it.
	/// </summary>
	private bool isMenuPauseStart = false;

	public void Initialize(Mode mode)
	{
		this.mode = mode;
		if (!WorldData.IsMenu) {
			WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);
			isMenuPauseStart = true;
		}

		string title;
		switch (mode)
		{
		case Mode.DDCup: title = SystemText.DDCupTournament.GetText(); break;
		case Mode.KnightsChivalric: title = SystemText.KnightsChivalricTournament.GetText(); break;
		// The only mode that reaches this branch is KnightsChoose, so it gets this title.
		default: title = SystemText.TitleNextSword.GetText(); break;
		}
		addCommonParts(title, true, true);
		base.initialize();

		List<HumanData> fighters;
		HumanData left, right, winner;
		if (mode == Mode.DDCup)
		{
			CompanyDDCup cup = WorldData.Companys.DDCup;
			fighters = cup.Fighters;
			left = cup.TodayLeft;
			right = cup.TodayRight;
			winner = cup.TournamentWinner;
		}
		else
		{
			CompanyKnight knights = WorldData.Companys.Knights;
			// The category and the fighter list are chosen by the same mode test, so KnightsChoose
			// always reads the Choose data.
			CompanyKnight.Category cat = (mode == Mode.KnightsChivalric) ? CompanyKnight.Category.Chivalric : CompanyKnight.Category.Choose;
			fighters = (mode == Mode.KnightsChivalric) ? knights.ChivalricFighters : knights.ChooseFighters;
			left = knights.GetTodayLeftFighter(cat);
			right = knights.GetTodayRightFighter(cat);
			winner = knights.GetTournamentWinner(cat);
		}

		if (FightersLabel != null)
		{
			StringBuilder names = new StringBuilder();
			// A null fighter list leaves the label empty instead of failing.
			if (fighters != null)
			{
				foreach (HumanData man in fighters)
				{
					names.AppendLine(man.FullName);
				}
			}
			FightersLabel.text = names.ToString();
		}
		setName(TodayLeftLabel, left);
		setName(TodayRightLabel, right);
		setName(WinnerLabel, winner);
	}

	private static void setName(UILabel label, HumanData man)
	{
		if (label != null)
		{
			// A missing fighter, such as when there is no winner yet, shows the no-person text
			// instead of a blank.
			label.text = (man != null) ? man.FullName : SystemText.NonePerson.GetText();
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
