/*
 * List of owned skills that can be swapped into the slots of a SkillChangePanel, which owns the
 * slot cells and the selected slot; this panel owns only the selected list cell. Initialize must
 * run first with the parent, since the filter, the slot list and the selection all read through
 * it. The list starts with an empty entry, then the user's skills usable with the parent's weapon
 * attribute, sorted by the pull-down choice. The decision button checks the slots, writes changed
 * slot assignments into User.Skill, saves when anything changed, and closes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// スキルセットパネル（リスト）
/// </summary>
public class SkillChangeListPanel : AbstractListPanel
{
	private SkillChangePanel parentPanel;

	private WeaponAttribute attribute
	{
		get { return parentPanel.Attribute; }
	}

	public SkillChangeCell SelectedEquippedCell
	{
		get { return parentPanel.SelectedEquippedCell; }
	}

	private SkillChangeListCell selectedListCell;

	public SkillChangeListCell SelectedListCell
	{
		get { return selectedListCell; }
		set { selectedListCell = value; }
	}

	public List<SkillChangeCell> EquippedCells
	{
		get { return parentPanel.EquippedCells; }
	}

  [SerializeField]
  public UIPopupList SortPullDown = null;
  private enum SortPullDownCategory:int
  {
    /// <summary>
    /// 攻撃順
    /// </summary>
    AttackDescending = 0,
    /// <summary>
    /// レア度順
    /// </summary>
    RareDescending,
    /// <summary>
    /// レベル順
    /// </summary>
    LevelDescending,
  }

  private SortPullDownCategory sortPullDownValue = SortPullDownCategory.AttackDescending;

	/// <summary>
	/// パネルの初期化
	/// </summary>
	/// <param name="parentPanel">親パネルの参照</param>
	public void Initialize(SkillChangePanel parentPanel)
	{
		this.parentPanel = parentPanel;

    // sortPullDownリストに項目追加
    initializeSortPullDown();
		// 基本初期化
    base.initialize();

		createCellList();
	}

  protected override void addMaskCollider() { /* ブロッカー化しない */ }
  
  protected override void createCellList()
  {
		//空欄のセルを追加
    createCell(SkillData.None);
    // SkillData.None goes first so the list always has an entry for clearing a slot, even when
    // User.Skill is null.
    if (User.Skill != null)
    {
      // A copy is filtered and sorted so User.Skill itself keeps its order.
      List<SkillData> list = new List<SkillData>(User.Skill);
      list.RemoveAll( f => !f.IsForWeapon(attribute) );
      list.Sort( (SkillData a, SkillData b) => { return pulldownSortFunc(a, b); } );
      foreach (SkillData data in list)
      {
        createCell(data);
      }
    }
	}
    
	void createCell(SkillData data)
	{
    GameObject baseObject = createCell();
    if (baseObject != null)
    {
      SkillChangeListCell stageListCell = baseObject.GetComponent<SkillChangeListCell>();
      if (stageListCell != null)
      {
        stageListCell.Initialize(this, data);
      }
    }
  } 

  public void SelectCell(SkillChangeListCell selectCell)
  {
    // Picking a new cell asks the parent to swap it into the selected slot, which only happens
    // when a slot is also selected; picking the same cell again deselects it.
    if (selectedListCell != selectCell)
    {
      selectedListCell = selectCell;
      parentPanel.SwapSkill();
    }
    else
    {
      selectedListCell = null;
    }

    RefleshListCells();
  }

  public void RefleshListCells()
  {
    foreach (GameObject obj in cellList)
    {
      SkillChangeListCell skillCell = obj.GetComponent<SkillChangeListCell>();
      skillCell.Reflesh();
    }
  }

	/// <summary>
	/// 装備決定ボタンが押された時の処理
	/// </summary>
	public void DecisionButtonClick()
	{
		playSE("se_ok");
		// Saving needs at least one normal slot with a skill, and among those at least one attack
		// skill; either failure shows an alert and keeps the list open.
		if (EquippedCells.FindIndex(f => f.Skill.IsExist && !f.IsSpSkill) < 0)
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.PleaseSetNormalSkill), new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), null);
			return;
		}
		if (EquippedCells.FindIndex(f => f.Skill.IsExist && !f.IsSpSkill && f.Skill.IsAttack) < 0)
		{
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.PleaseSetAttackSkill), new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green), null);
			return;
		}

    // is_eqp が違うところを洗い出して書き換えて保存
    bool isWrited = false;
    if( User.Skill != null ) {
      for( int i = 0; i < User.Skill.Count; ++i ) {
        SkillData data = User.Skill[i];
        // Only skills of this attribute or with no attribute are rewritten. A skill found in a slot cell takes that
        // slot, and any other skill is unequipped (None).
        if (data.IsExist && data.IsForWeapon(attribute)) {
          SkillChangeCell cell = EquippedCells.Find(f => f.Skill.IsExist && f.Skill.SkillId == data.SkillId);
          // newSlot keeps the slot value from before the reassignment below, so the comparison
          // that follows detects a change.
          SkillSlot newSlot = data.Slot;
          if (cell != null)
          {
            data.Slot = cell.Slot;
          }
          else
          {
            data.Slot = SkillSlot.None;
          }
          if (data.Slot != newSlot) {
            // Only entries whose slot changed are stored back and mark the list for saving.
            User.Skill[i] = data;
            isWrited = true;
          }
        }
      }
      if (isWrited == true) {
        UserSkillWriteRequest.SaveSkill();
        // ロード回避に暫定でsavepcしちゃう。)
        WorldData.SavePC( false, true );
      }
    }

		parentPanel.CloseList();
		Close();
	}

	public override void CloseButtonClick()
	{
		parentPanel.CloseList();
		base.CloseButtonClick();
	}

  private static string getSortPullDownText(SortPullDownCategory category)
  {
    // Labels double as keys: updateSortPullDownValue maps the selected text back to a category by
    // comparing it with these strings.
    switch (category)
    {
      case SortPullDownCategory.AttackDescending:
      default:
        return SystemTextExt.GetText(SystemText.AttackOrder);
      case SortPullDownCategory.RareDescending:
        return SystemTextExt.GetText(SystemText.RareOrder);
      case SortPullDownCategory.LevelDescending:
        return SystemTextExt.GetText(SystemText.LevelOrder);
    }
  }

  private void initializeSortPullDown()
  {
    if (SortPullDown != null)
    {
      SortPullDown.Clear();
      
      // 項目追加
      foreach (SortPullDownCategory category in System.Enum.GetValues(typeof(SortPullDownCategory)))
      {
        SortPullDown.AddItem(getSortPullDownText(category));
      }
      // 先頭を選択状態にしておく
      SortPullDown.value = SortPullDown.items[0];
      updateSortPullDownValue();
    }
  }

  private void updateSortPullDownValue()
  {
    // Falls back to attack order when the pull-down is missing or its value matches no label.
    sortPullDownValue = SortPullDownCategory.AttackDescending;
    if (SortPullDown != null && SortPullDown.value != null)
    {
      string current = SortPullDown.value;

      // ソート項目一致するものがないか検査
      foreach (SortPullDownCategory enumElement in System.Enum.GetValues(typeof(SortPullDownCategory)))
      {
        string label = getSortPullDownText(enumElement);
        if (current.Equals(label))
        {
          sortPullDownValue = enumElement;
          break;
        }
      }
    }
  }

  // プルダウン値によるソートの抑制を解除
  bool isFirstValueChangeSortPullDown = true;
  public void OnValueChangeSortPullDown()
  {
    // The first value-change event is skipped; initializeSortPullDown sets the value once during
    // setup.
    if (isFirstValueChangeSortPullDown)
    {
      isFirstValueChangeSortPullDown = false;
      return;
    }

    updateSortPullDownValue();
    RefleshCellList();
    playSE("se_input");
  }

  public void SortPullDownButtonClick()
  {
    playSE("se_node");
  }

  private int pulldownSortFunc(SkillData a, SkillData b)
  {
    // Rarity and level orders sort descending and fall back to EffectValue descending on ties;
    // attack order uses EffectValue alone. Example: a with rarity 3 and b with rarity 5 give 5 - 3
    // = 2, a positive result, so b sorts first.
    switch (sortPullDownValue)
    {
      case SortPullDownCategory.RareDescending:
        {
          var comp = b.Rarity - a.Rarity;
          if (comp != 0)
          {
            return comp;
          }
        }
        break;
      case SortPullDownCategory.LevelDescending:
        {
          var comp = b.Level - a.Level;
          if (comp != 0)
          {
            return comp;
          }
        }
        break;
    }
    // 上記プルダウン以外、またはプルダウンの内容がすべて前後一緒だった場合
    return (int)b.EffectValue - (int)a.EffectValue;
  }
}
