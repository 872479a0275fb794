/// <summary>
/// Reach and spread of a skill, parsed from the master by name; None comes first.
/// </summary>
public enum SkillRange
{
	None,
	ShortSingle,
	ShortAll,
	MiddleSingle,
	MiddleAll,
	LongSingle,
	LongAll,
}
