/// <summary>
/// Skill rank of a maker, A highest; children and unranked people are None.
/// </summary>
public enum FusionRank
{
	None,
	A,
	B,
	C,
	D,
}
