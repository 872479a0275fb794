/*
 * Holds one slot of the combo being built. It remembers the skill and its position so that a click
 * can ask the battle panel to remove that position.
 */
using UnityEngine;

/// <summary>
/// 組んだコンボの一枠. 押すとその技をコンボから外す.
/// </summary>
[RequireComponent(typeof(UIButton))]
public class BattleComboSkillButton : AbstractWidget
{
	public SkillInfoDrawer SkillInfo;

	private BattlePanel parentPanel;
	private SkillData skill = SkillData.None;
	private int index;

	public SkillData Skill
	{
		get { return skill; }
	}

	public int Index
	{
		get { return index; }
	}

	public bool IsEnabled
	{
		get { return GetComponent<UIButton>().isEnabled; }
		set { GetComponent<UIButton>().isEnabled = value; }
	}

	public void Initialize(BattlePanel parentPanel)
	{
		this.parentPanel = parentPanel;
		// A slot always starts empty, with the skill drawer hidden.
		Reset();
	}

	public void SetSkill(SkillData skill, int index)
	{
		this.skill = skill;
		this.index = index;
		if (SkillInfo != null)
		{
			SkillInfo.gameObject.SetActive(true);
			SkillInfo.Initialize(skill);
		}
	}

	public void Reset()
	{
		skill = SkillData.None;
		if (SkillInfo != null)
		{
			SkillInfo.gameObject.SetActive(false);
		}
	}

	public void OnClick()
	{
		// Empty slots, disabled buttons and buttons with no panel do nothing. The removal sends
		// the stored index, so that index must match this slot's position in the panel's combo.
		if (IsEnabled && parentPanel != null && skill.IsExist)
		{
			playSE("se_cancel");
			parentPanel.RemoveComboSkillMenu(index);
		}
	}
}
