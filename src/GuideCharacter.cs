/// <summary>
/// Character shown beside guide and tips messages, parsed by name; None shows nobody.
/// </summary>
public enum GuideCharacter
{
	None,
	Miala,
	Wiala,
	Shop2,
	Shop3,
	Shop4,
	Shop5,
	Shop6,
	Tailor1,
	Tailor2,
}
