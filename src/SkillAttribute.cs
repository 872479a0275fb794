/// <summary>
/// Attack attribute of a skill; each weapon attribute maps to one (WeaponAttributeExt).
/// </summary>
public enum SkillAttribute
{
	None,
	Slash,
	Blow,
	Shoot,
}
