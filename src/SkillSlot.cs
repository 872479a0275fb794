/// <summary>
/// Equip slot of a skill, saved as a byte; None is an unequipped skill. The five skill slots run
/// from 1 in order, so a slot is also "1 + index".
/// </summary>
public enum SkillSlot
{
	None,
	Skill_1,
	Skill_2,
	Skill_3,
	Skill_4,
	Skill_5,
	SpSkill,
}
