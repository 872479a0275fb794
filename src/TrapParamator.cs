/// <summary>
/// Parameter tested to avoid a trap; Agility when the master gives none.
/// </summary>
public enum TrapParamator
{
	Agility,
	Strength,
	Spirit,
	Unavoidable,
}
