/// <summary>
/// Effect kind of a skill, parsed from the master by name; None comes first.
/// </summary>
public enum SkillType
{
	None,
	Attack,			// 攻撃
	Guard,			// 防御
	Dodge,			// 回避
	Counter,		// 反撃
	AttackGuard,	// 攻撃＋防御
	Heal,			// 回復
	Drain,			// 攻撃力吸収
	Percentage,		// 割り合いダメージ
	GuardBreak,		// 防御無視ダメージ
	Destruct,		// 破壊行動
	Escape,			// 逃走
	Scapegoat,		// 身代わり
}
