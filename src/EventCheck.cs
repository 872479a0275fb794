/// <summary>
/// 行事の配役の判定
/// </summary>
public static class EventCheck
{
	/// <summary>王が主役の行事（王が具合が悪くても代わりを立てない）</summary>
	public static bool IsKingEvent(ScheduleSystem.EventLabel label)
	{
		switch (label) {
		case ScheduleSystem.EventLabel.NewYear:
		case ScheduleSystem.EventLabel.Coronation:
		case ScheduleSystem.EventLabel.AssemblyPartC:
		case ScheduleSystem.EventLabel.AssemblyPartD:
		case ScheduleSystem.EventLabel.President:
		case ScheduleSystem.EventLabel.PresidentPartB:
			return true;
		default:
			return false;
		}
	}

	/// <summary>神官長・神官（priest）か神子長・神子が出られない時の代わり：喪主でない神殿の人</summary>
	public static HumanData FindTemple5143(bool priest, uint mosyuId)
	{
		foreach (HumanData man in WorldData.Companys.DictHumans.Values) {
			// A true priest selects men, otherwise women. The person must be a living adult in the
			// Temple group, not the one with mosyuId, not enemy PvP, not critical and without a
			// baby.
			if (man.IsLiving && man.IsAdult && !man.IsEnemyPvP && man.Company == HumanData.Group.Temple
				&& man.IsMale == priest && man.ManId != mosyuId && !man.IsCriticalCondition && !man.IsHaveBaby) {
				// Returns the first match in DictHumans' enumeration order, or null when no one
				// qualifies.
				return man;
			}
		}
		return null;
	}
}
