/*
 * A skill button in the battle command list. Clicking an enabled button that has a panel and a
 * real skill asks the panel to add that skill to the combo.
 */
using UnityEngine;

/// <summary>
/// 戦闘のスキルボタン. 押すとコンボに加わる.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class BattleCommandSkillButton : AbstractWidget
{
	public SkillInfoDrawer SkillInfo;

	private BattlePanel parentPanel;
	private SkillData skill = SkillData.None;

	public SkillData Skill
	{
		get { return skill; }
	}

	public bool IsEnabled
	{
		get { return GetComponent<UIButton>().isEnabled; }
		set { GetComponent<UIButton>().isEnabled = value; }
	}

	public void Initialize(BattlePanel parentPanel, SkillData skill)
	{
		this.parentPanel = parentPanel;
		this.skill = skill;
		if (SkillInfo != null)
		{
			SkillInfo.Initialize(skill);
		}
	}

	public void OnClick()
	{
		if (IsEnabled && parentPanel != null && skill.IsExist)
		{
			// The confirm sound plays only when the panel accepts the skill, so a refused add
			// makes no sound.
			if (parentPanel.AddComboSkillMenu(skill))
			{
				playSE("se_ok");
			}
		}
	}
}
