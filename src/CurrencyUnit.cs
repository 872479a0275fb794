/// <summary>
/// What a shop article is paid with; None means it is traded for materials.
/// </summary>
public enum CurrencyUnit
{
	None,
	Gold,
	Gem,
	Ad,
}
