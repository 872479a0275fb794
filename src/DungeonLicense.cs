/// <summary>
/// Who may enter a dungeon, parsed from the master by name; All when none is given.
/// </summary>
public enum DungeonLicense
{
	All,
	Adult,
	AdultNotTraveler,
	Fighter,
	Knight,
	Striker,
	Gunner,
	DragonSlayer,
	PlayerOnly,
	Invittes,
}
