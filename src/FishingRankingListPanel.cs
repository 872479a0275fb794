/*
 * Shows the given catch and the competition's top ten on two labels while animals are paused in
 * ranking mode. Close resumes them.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 釣り大会の順位. 今回の釣果と上位の一覧.
/// </summary>
public class FishingRankingListPanel : AbstractPanel
{
	/// <summary>
	/// 表示する順位の数
	/// </summary>
	private const int showRankMax = 10;

	public UILabel RecordLabel;
	public UILabel RankingLabel;

	public void Initialize(FishingCompetition.FishInfo info)
	{
		WorldData.PauseAllAnimals(WorldData.PauseMode.Ranking);
		addCommonParts(SystemText.TitleFishMaster.GetText(), true, true);
		base.initialize();

		if (RecordLabel != null)
		{
			// Without an info, or when its human no longer resolves, the record label is cleared.
			RecordLabel.text = (info != null && info.Human != null) ? info.Human.FullName + " " + info.Weight : null;
		}
		if (RankingLabel != null)
		{
			StringBuilder text = new StringBuilder();
			int rank = 0;
			foreach (FishingCompetition.FishInfo fish in WorldData.Companys.FishCompe.FishRanking)
			{
				// The counter is 1-based and is raised before the check, so entries 1 to 10 are
				// listed and the loop stops on the 11th. A missing human leaves an empty name
				// between the rank and the weight.
				if (++rank > showRankMax)
				{
					break;
				}
				HumanData man = fish.Human;
				text.AppendLine(string.Format(SystemText.RankFormat.GetText(), rank) + " " + ((man != null) ? man.FullName : null) + " " + fish.Weight);
			}
			RankingLabel.text = text.ToString();
		}
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Ranking);
		base.Close();
	}
}
