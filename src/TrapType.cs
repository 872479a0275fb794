/// <summary>
/// Effect of a dungeon trap, parsed from the master by name; a name that does not parse is
/// Undefined.
/// </summary>
public enum TrapType
{
	Undefined,
	AddHPVal,	// HP増減（値）
	AddHPPer,	// HP増減（割合）
	AddSPVal,	// SP増減（値）
	AddSPPer,	// SP増減（割合）
	Encounter,	// 敵と遭遇
	BoostItem,	// ブーストアイテム
}
