/*
 * Extension methods that sort ScheduleSystem.EventLabel values into fight events with their
 * ceremonies, new year gatherings and year-end gatherings; the alias keeps the case lists short.
 */
using EventLabel = ScheduleSystem.EventLabel;

/// <summary>
/// イベントの種類分け
/// </summary>
public static class EventLabelExt
{
	/// <summary>試合とその式典</summary>
	public static bool IsFightEvent(this EventLabel self)
	{
		// Labels not listed fall through to false, so a new match label must be added here to
		// count as a fight event.
		switch (self)
		{
		case EventLabel.OpenKnight:
		case EventLabel.KnightCup1:
		case EventLabel.KnightCup2:
		case EventLabel.CloseKnight:
		case EventLabel.OpenChoose:
		case EventLabel.ChooseCup1:
		case EventLabel.ChooseCup2:
		case EventLabel.CloseChoose:
		case EventLabel.OpenStrikersLeague:
		case EventLabel.StrikersLeague1:
		case EventLabel.StrikersLeague2:
		case EventLabel.CloseStrikersLeague:
		case EventLabel.OpenDDCup:
		case EventLabel.DragonDropCup1:
		case EventLabel.DragonDropCup2:
		case EventLabel.CloseDDCup:
		case EventLabel.DragonBattle1:
		case EventLabel.DragonBattle2:
			return true;
		}
		return false;
	}

	/// <summary>新年の集まり</summary>
	public static bool IsNewYearEvent(this EventLabel self)
	{
		switch (self)
		{
		// NewYear counts alongside each group's own new year label.
		case EventLabel.NewYear:
		case EventLabel.KnightNewYear:
		case EventLabel.StrikersNewYear:
		case EventLabel.GunnerNewYear:
		case EventLabel.FarmerNewYear:
			return true;
		}
		return false;
	}

	/// <summary>年末の集まり</summary>
	public static bool IsYearEndEvent(this EventLabel self)
	{
		switch (self)
		{
		case EventLabel.KnightYearEnd:
		case EventLabel.StrikersYearEnd:
		case EventLabel.GunnerYearEnd:
		case EventLabel.FarmerYearEnd:
			return true;
		}
		return false;
	}
}
