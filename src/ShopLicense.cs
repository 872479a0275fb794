/// <summary>
/// Who may buy a shop article, parsed from the master by name; None is anyone.
/// </summary>
public enum ShopLicense
{
	None,
	OnlyKnight,
	OnlyStriker,
	OnlyGunner,
	OnlyFarmer,
	DisableTraveler,
	DisableChild,
	DisableAdult,
	OnlyPlayer,
	OnlyAdultPC,
	OnlyChildPC,
}
