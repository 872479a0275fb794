/// <summary>
/// Label of the number a skill of each type shows as its effect value.
/// </summary>
public static class SkillTypeExt
{
	/// <summary>
	/// Rates (dodge, counter, escape, percentage damage) show a rate label; None shows nothing.
	/// </summary>
	public static string GetEffectValueText(this SkillType self)
	{
		switch (self)
		{
		case SkillType.None:		return string.Empty;
		case SkillType.Heal:		return SystemText.SkillEffectRecovery.GetText();
		case SkillType.Guard:		return SystemText.SkillEffectDefense.GetText();
		case SkillType.Dodge:
		case SkillType.Counter:
		case SkillType.Escape:
		case SkillType.Percentage:	return SystemText.SkillEffectRate.GetText();
		default:					return SystemText.Power.GetText();
		}
	}
}
