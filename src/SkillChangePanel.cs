/*
 * Slot panel for one weapon attribute: it fills its slot cells from the user's equipped skills,
 * shows cost and attack totals, and opens a SkillChangeListPanel as a child for choosing
 * replacements. A swap needs both a selected slot and a selected list cell; whichever click
 * completes the pair triggers SwapSkill, which puts the list skill into the slot and clears both
 * selections. Closing the list clears both selections and reloads the slots through
 * User.EquippedSkill.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキルセットパネル（スロット）
/// </summary>
public class SkillChangePanel : AbstractPanel
{
	/// <summary>
	/// 背景
	/// </summary>
	public UISprite BackGround;

  /// <summary>
  /// 実験的自動装備ボタン
  /// </summary>
  public UIButton AutoEquipButton;

	/// <summary>
	/// 装備属性ラベル
	/// </summary>
  public UILabel AttributeLabel;

  /// <summary>
  /// CP合計ラベル
  /// </summary>
  public UILabel CpTotalLabel;

  /// <summary>
  /// 攻撃力合計ラベル
  /// </summary>
  public UILabel PowerTotalLabel;

  // 属性に合わせて切り替える要素追加
  public UISprite SubjectBackGround;

  /// <summary>
  /// Indexed by attribute value minus one, so an attribute with value 2 takes the second color;
  /// attributes outside the array's range keep the default colors.
  /// </summary>
  public Color[] attributeBackGroundColors =new Color[]{
    UnityUtility.MakeColor( 183, 205, 235, 255 ),
    UnityUtility.MakeColor( 198, 214, 162, 255 ),
    UnityUtility.MakeColor( 225, 185, 196, 255 ),
  };

	private WeaponAttribute attribute;

  public WeaponAttribute Attribute { get { return attribute; } }

	private SkillChangeCell selectedEquippedCell;
  public SkillChangeCell SelectedEquippedCell { get { return selectedEquippedCell; } }
  
	public List<SkillChangeCell> EquippedCells;

	private bool isEquippedAttribute
	{
		get
		{
			HumanData perData = WorldData.PlayerData;
			return perData.WeaponAttribute == attribute;
		}
	}

  private Vector3 defaultPosition;

  /// <summary>
  /// Looked up on each access from the parent transform; when it is null the panel moves itself
  /// instead.
  /// </summary>
  private SkillSetPanel skillSetPanel { get { return transform.parent.GetComponent<SkillSetPanel>(); } }
  
	private SkillChangeListPanel listPanel;

  public SkillChangeListCell SelectedListCell
  {
    get { return listPanel != null ? listPanel.SelectedListCell : null; }
    set { if (listPanel != null) { listPanel.SelectedListCell = value; } }
  }

	/// <summary>
	/// リストを開くボタン
	/// </summary>
	public UIButton OpenListButton;

	/// <summary>
	/// パネルの初期化
	/// </summary>
	/// <param name="attribute">装備属性</param>
	public void Initialize(WeaponAttribute attribute)
	{
		// 基本初期化
		base.initialize();
		this.attribute = attribute;

    // 装備属性ごとに背景等の色を変える
    if (BackGround != null)
    {
      int index = (int)attribute - 1;
      if (0 <= index && index < attributeBackGroundColors.Length)
      {
        BackGround.color = attributeBackGroundColors[index];
        if (SubjectBackGround != null)
        {
          SubjectBackGround.color = attributeBackGroundColors[index];
        }
      }
    }

		UiUtility.Skill.AttributeLabel( AttributeLabel, attribute );

		refleshEquippedCells();
	}

  protected override void addMaskCollider() { /* ブロッカー化しない */ }

  void Start()
  {
    defaultPosition = transform.localPosition;
  }
  
  /// <summary>
  /// スロット上のアイテムを最新の状態に更新
  /// </summary>
  void refleshEquippedCells()
  {
    List<SkillData> skillList = User.EquippedSkill(attribute);
		foreach ( var cell in EquippedCells )
		{
      // Each slot takes the equipped skill whose Slot matches its own; a null list leaves every
      // slot at SkillData.None.
      SkillData data = (skillList != null) ? skillList.Find( f => f.Slot == cell.Slot ) : SkillData.None;
			cell.Initialize(this, data);
		}

    refleshCells();
  }

  public bool IsOpenList
  {
    get { return listPanel != null; }
  }

  public void OpenListButtonClick()
  {
    playSE("se_ok");
    if (!IsOpenList)
    {
      openList();
    }
  }

  /// <summary>
  /// リストを開く
  /// </summary>
  private void openList()
  {
    if (!IsOpenList)
    {
      if (skillSetPanel != null)
      {
        skillSetPanel.OpenSkillChangePanel(this);
      }
      else
      {
        ListOpenAnimation(true);
      }

      //一覧を開く
      GameObject obj = Root.AddSkillChangeListPanel(this);
      if (obj != null)
      {
        obj.transform.parent = this.transform;
        obj.transform.localPosition = getToPos(true) * -1;
        listPanel = obj.GetComponent<SkillChangeListPanel>();

        toggleOpenListButton();
      }
    }
  }

	/// <summary>
	/// リストを閉じる
	/// </summary>
	public void CloseList()
	{
		if (IsOpenList)
    {    
			if (skillSetPanel != null)
			{
				skillSetPanel.CloseSkillChangePanel();
			}
			else
			{
				ListCloseAnimation();
			}

			listPanel.Close();
			listPanel = null;

			// After the list closes, selections are cleared and slots reloaded so they show what
			// User.EquippedSkill returns rather than swaps made in the cells.
			toggleOpenListButton();

			selectedEquippedCell = null;
			SelectedListCell = null;
			refleshEquippedCells();
		}
	}

	private Vector3 getFromPos()
	{
    return defaultPosition;
  }
  
  private Vector3 getToPos(bool isCurrent)
  {
    Vector3 pos = transform.localPosition;
    if (isCurrent)
    {
      // The open position fixes y to the Slash panel's position so every attribute's panel opens
      // at the same height; the other branch parks it below the screen.
      pos.y = SkillSetPanel.GetPosition(WeaponAttribute.Slash).y;// 先頭と固定
    }
    else
    {
			pos.y = -((Root.ScreenHeight / 2) + 320);// 画面より下の値
		}
		return pos;
	}

	public void ListOpenAnimation(bool isCurrent)
	{
		transform.localPosition = getToPos(isCurrent);
	}

	public void ListCloseAnimation()
	{
		transform.localPosition = getFromPos();
	}

  /// <summary>
  /// The open button and the auto-equip button are shown alternately, depending on whether the list
  /// is open.
  /// </summary>
  private void toggleOpenListButton()
  {
    if (OpenListButton != null)
    {
      OpenListButton.gameObject.SetActive(!IsOpenList);
    }
    if (AutoEquipButton != null)
    {
      AutoEquipButton.gameObject.SetActive(IsOpenList);
    }
  }
  
  public void AutoEquipButtonClick()
  {
    if (IsOpenList)
    {
      playSE("se_ok");
      // Saving happens only when AutoEquipSkills returns true; the list is closed either way,
      // which reloads the slots.
      if ( playerData.AutoEquipSkills(this.attribute) )
      {
        UserSkillWriteRequest.SaveSkill();
        WorldData.SavePC(false, true);
      }
      CloseList();
    }
  }

  public void SelectCell(SkillChangeCell selectCell)
  {
    // Selecting a new slot tries a swap with any selected list cell; selecting the same slot again
    // deselects it. The first slot click also opens the list.
    if (selectedEquippedCell != selectCell)
    {
      selectedEquippedCell = selectCell;
      SwapSkill();
    }
    else
    {
      selectedEquippedCell = null;
    }

    if (!IsOpenList)
    {
      openList();
    }
    else
    {
      listPanel.RefleshListCells();
    }
    refleshCells();
  }

  private void refleshCells()
  {
    // Totals come from the master record of each filled slot: every cost is added, and EffectValue
    // only for attack skills, truncated to int. Example: costs 3 and 4 with one attack skill of
    // EffectValue 120.7 show 7 and 120.
    int cpTotal, powerTotal;
    cpTotal = powerTotal = 0;

    foreach (SkillChangeCell cell in EquippedCells)
    {
      if (cell.Skill.IsExist)
      {
        MasterSkill record = Master.GetSkillRecord( cell.Skill.SkillId );
        cpTotal += record.Cost;

        if ( record.IsAttack )
        {
          powerTotal += (int)( record.EffectValue );
        }
      }
      cell.Reflesh();
    }

    if (CpTotalLabel != null)
    {
      CpTotalLabel.text = cpTotal.ToString();
    }

    if (PowerTotalLabel != null)
    {
      PowerTotalLabel.text = powerTotal.ToString();
    }
  }
  
  public void SwapSkill()
  {
    // Needs both selections; a single selection just waits for the other side.
    if (SelectedListCell == null || selectedEquippedCell == null)
    {
      return;
    }

		foreach (SkillChangeCell cell in EquippedCells)
		{
			if (cell == selectedEquippedCell)
			{
				cell.Initialize(this, SelectedListCell.Skill);
        selectedEquippedCell = null;
        SelectedListCell = null;
        break;
			}
		}

    refleshCells();
    listPanel.RefleshListCells();
  }
}
