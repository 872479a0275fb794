/// <summary>
/// How a weapon is held, parsed from the master by name; None is no weapon.
/// </summary>
public enum WeaponStance
{
	None,
	OneHand,	// 片手
	TwoHand,	// 両手
	DuelWield,	// 二刀流
}
