/*
 * One equipped-skill slot inside SkillChangePanel: it holds the skill the panel assigns, redraws
 * it through the sibling SkillInfoDrawer, and picks a selected or unselected frame sprite. Clicks
 * reach the panel only when the list's current selection fits this slot's kind.
 */
using UnityEngine;

/// <summary>
/// 装備スキル変更用セル
/// </summary>
[RequireComponent(typeof(SkillInfoDrawer))]
public class SkillChangeCell : AbstractListCell
{
	public UISprite BackGround;

  private SkillChangePanel parentPanel;

	private SkillData skill;

  private SkillInfoDrawer infoDrawer;
  
  SkillChangeListCell selectedListCell
  {
    get { return parentPanel != null ? parentPanel.SelectedListCell : null; }
  }

  public SkillSlot Slot
  {
    // The slot is parsed from the GameObject's name, so each cell object must be named after a
    // SkillSlot value.
    get { return EnumUtility.Parse<SkillSlot>(gameObject.name); }
  }

	public SkillData Skill { get { return skill; } }

	public bool IsSpSkill
	{
		get { return Slot == SkillSlot.SpSkill; }
	}

  private void Awake()
  {
    infoDrawer = GetComponent<SkillInfoDrawer>();
  }
  
	public void Initialize(SkillChangePanel parentPanel, SkillData skill)
	{
    this.parentPanel = parentPanel;
		this.skill = skill;
	}

	public void Reflesh()
	{
    infoDrawer.Initialize(skill);
    if (BackGround != null)
    {
			AtlasImage imageIndex;
			if ( !IsSpSkill )
			{
				imageIndex = isSelected ? AtlasImage.SkillChange_Skill_Frame_Selected : AtlasImage.SkillChange_Skill_Frame_UnSelect;
			}
			else
			{
				imageIndex = isSelected ? AtlasImage.SkillChange_Special_Frame_Selected : AtlasImage.SkillChange_Special_Frame_UnSelect;
			}
      BackGround.spriteName = imageIndex.GetName();
    }
	}

	bool isSelected
	{
		get
		{
			if ( parentPanel.SelectedEquippedCell == this ) return true;
			return false;
		}
	}

  bool isEnable
  {
    get
    {
      // With no list selection any slot is clickable; the special slot accepts only a special
      // skill or the empty entry, and a normal slot rejects a special skill.
      if (selectedListCell != null)
      {
        if (IsSpSkill)
        {
          if (selectedListCell.IsSpSkill || selectedListCell.IsEmpty) return true;
          return false;
        }
        else if (selectedListCell.IsSpSkill)
        {
          return false;
        }
      }
      return true;
    }
  }

  public override void OnClick()
  {
		if (isEnable)
		{
			base.OnClick();
			parentPanel.SelectCell(this);
		}
  }
}
