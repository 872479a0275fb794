/// <summary>
/// Fighting style of a weapon, parsed from the master by name; None is no weapon or a skill
/// usable with any weapon.
/// </summary>
public enum WeaponAttribute
{
	None,
	Slash,		// 斬
	Blow,		// 打
	Shoot,		// 射
	Unknown,
}
