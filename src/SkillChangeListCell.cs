/*
 * One row in the owned-skill list, showing a skill or, when the skill does not exist, the
 * remove-skill entry. Reflesh recolors the button when selected, shows the setting icon for skills
 * already in one of the parent's slots, and dims the listed widgets to half alpha when the row
 * cannot be picked; OnClick forwards to the panel only in that enabled case.
 */
using UnityEngine;

/// <summary>
/// スキルセット用セル
/// </summary>
[RequireComponent(typeof(SkillInfoDrawer))]
[RequireComponent(typeof(UIButton))]
public class SkillChangeListCell : AbstractListCell
{
	private SkillChangeListPanel parentPanel;

	// スキルデータ
	private SkillData skill;
	public SkillData Skill { get { return skill; } }

	//半透明になるウィジェット
	public UIWidget[] SemiTransWidgets;

	/// <summary>
	/// ステータスドロワー
	/// </summary>
	private SkillInfoDrawer infoDrawer;

	/// <summary>
	/// 設定中アイコン
	/// </summary>
	public GameObject SettingIcon;

	/// <summary>
	/// 詳細情報パネル
	/// </summary>
	private GameObject detailsPanel;

	public bool IsSpSkill
	{
		get { return skill.IsExist ? skill.IsSpSkill : false; }
	}

	public bool IsEmpty
	{
		get { return skill.IsExist ? false : true; }
	}

	/// <summary>
    /// セルの初期化
    /// </summary>
    /// <param name="parentPanel"></param>
    /// <param name="skill"></param>
	public void Initialize(SkillChangeListPanel parentPanel, SkillData skill)
	{
		this.parentPanel = parentPanel;
		this.skill = skill;

		Reflesh();
	}

	public void Reflesh()
	{
		if ( infoDrawer == null )
		{
			infoDrawer = GetComponent<SkillInfoDrawer>();
		}
		infoDrawer.Initialize(skill);

		// The empty entry reuses the drawer's name label to show the remove-skill text.
		if (!skill.IsExist)
		{
			infoDrawer.NameLabel.text = SystemTextExt.GetText( SystemText.RemoveSkill );
		}

		if (isSelected)
		{
			NGUIUtility.UIButtonChangeColor(gameObject, AbstractRoot.SelectedCellColor);
		}
		else
		{
			NGUIUtility.UIButtonChangeColor(gameObject, Color.white);
		}
		// 設定中アイコンの表示
		if ( SettingIcon != null )
		{
			SettingIcon.SetActive( ( skill.IsExist && isEquipped ) );
		}

		// 半透明
		foreach ( var item in SemiTransWidgets )
		{
			if ( item != null )
			{
				item.alpha = isEnable ? 1f : 0.5f;
			}
		}
	}

	/// <summary>
	/// このセルが選択されているか
	/// </summary>
	bool isSelected
	{
		get
		{
			if (parentPanel.SelectedListCell == this)
			{
				return true;
			}
			return false;
		}
	}

	bool isEquipped
	{
		get
		{
			if (skill.IsExist)
			{
				// A skill counts as equipped when any slot cell of the panel holds the same
				// SkillId.
				foreach (SkillChangeCell cell in parentPanel.EquippedCells)
				{
					if (cell.Skill.IsExist)
					{
						if (cell.Skill.SkillId == skill.SkillId)
						{
							return true;
						}
					}
				}
			}
			return false;
		}
	}

	bool isEnable
	{
		get
		{
			// The empty entry is disabled while an empty slot is selected; an existing skill is
			// disabled when already equipped, and otherwise, with a slot selected, is enabled only
			// when its special-or-normal kind matches that slot's.
			if (!skill.IsExist)
			{
				if (parentPanel.SelectedEquippedCell != null)
				{
					if (!parentPanel.SelectedEquippedCell.Skill.IsExist)
					{
						return false;
					}
				}
			}
			else
			{
				if (isEquipped)
				{
					return false;
				}

				if (parentPanel.SelectedEquippedCell != null)
				{
					return IsSpSkill == parentPanel.SelectedEquippedCell.IsSpSkill;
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

	/// <summary>
	/// 詳細情報ボタンが押された時の処理
	/// </summary>
	public void DetailsButtonClick()
	{
		// A new details panel opens only while no earlier one is alive; Unity's null check also
		// treats a destroyed panel as null.
		if (detailsPanel == null)
		{
			string title = SystemTextExt.GetText(SystemText.Skill) + SystemTextExt.GetText(SystemText.Description);
			detailsPanel = Root.AddItemDetailsPanel(skill.SkillId, ArticleType.Skill, 1, title);
			playSE("se_ok");
		}
	}
}
