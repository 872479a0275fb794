/// <summary>
/// Kind of limited-time event; Unknown when the master gives none or an unknown name.
/// </summary>
public enum LimitedEventType
{
	Unknown,
	Dungeon,
	PvP,
	Job,
}
