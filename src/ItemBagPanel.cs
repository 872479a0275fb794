/*
 * Shows the player's bag items (those with the Bag attribute that pass the type pull-down) as a
 * paged list. It lets the player take an item into the hand or put it away, use or remove the hand
 * item, and inspect or unequip equipped items. Initialize pauses animals in Item mode and restores
 * the last type and sort choices from static fields before building the list. Close stores those
 * choices back, resumes animals and updates the hand item on the human object. Taking out, using
 * or removing an item ends in reflesh, which redraws the bag list, the equip list and the hand
 * item display together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具袋パネル.
/// </summary>
public class ItemBagPanel : ItemPageListPanel
{
    /// <summary>
    /// ソート選択肢のセーブ用.
    /// </summary>
    private static ItemSortFlags saveTypePullDownValue;

    /// <summary>
    /// ソート選択のセーブ用.
    /// </summary>
    private static ItemListPanel.SortPullDownCategory saveSortPullDownValue;

    /// <summary>
    /// 表示中かどうか.
    /// </summary>
    private bool isShowPanel;

    /// <summary>
    /// 選択されたアイテムの更新パネル.
    /// </summary>
    public TweenPosition selectItemPanel;

    /// <summary>
    /// 所持金ラベル.
    /// </summary>
    public UILabel MoneyLabel;

    /// <summary>
    /// 持っているアイテムの表示.
    /// </summary>
    public HandItemDrawer HandItemDrawer;

    /// <summary>
    /// 装備アイテムリストパネル.
    /// </summary>
    public EquipItemListPanel EquipItemPanel;

    /// <summary>
    /// 装備アイテムの詳細パネル.
    /// </summary>
    public UIPanel EquipItemDetailsPanel;

    /// <summary>
    /// サイドメニューの装備解除ボタン.
    /// </summary>
    public UIButton EquipItemRemoveButton;

    /// <summary>
    /// 始め.
    /// </summary>
    private void Start()
    {
        playSE("se_bag");
    }

    /// <summary>
    /// 更新.
    /// </summary>
    private void Update()
    {
        // アイテムパーツ詳細表示消失埋め込み対応
        if (this.isShowPanel && !this.HandItemDrawer.IsShowPanel)
        {
            // HandItemUseButtonClick sets the flag when using the hand item opened the drawer's
            // detail panel; once that panel is gone, the views are redrawn once and the flag is
            // cleared, so the refresh does not repeat every frame.
            this.reflesh();
            this.isShowPanel = false;
        }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        // Animals stay paused until Close resumes them, so every way out of this panel has to pass
        // through Close.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Item);

        this.addCommonParts(SystemText.Bag.GetText(), true, true);
        this.setNoCellLabelText(SystemText.ItemSelectListNoCell.GetText());
        this.HandItemDrawer.Reflesh();
        this.EquipItemPanel.IsInitializedDepth = true;
        this.EquipItemPanel.Initialize(this);
        // The equip details panel starts hidden and only appears through
        // OpenEquipItemDetailsPanel.
        this.EquipItemDetailsPanel.gameObject.SetActive(false);
        this.initialize();
        this.RefleshMoneyLabel();

        // Restores the filter chosen when the panel was last closed; on the first opening the
        // static field still holds its default value; the pull-down label is synced only when the
        // control exists.
        this.typePullDownValue = ItemBagPanel.saveTypePullDownValue;
        if (this.TypePullDown != null)
        {
            this.TypePullDown.value = this.typePullDownValue.GetLabelText();
        }

        this.sortPullDownValue = ItemBagPanel.saveSortPullDownValue;
        if (this.SortPullDown != null)
        {
            this.SortPullDown.value = getSortPullDownText(this.sortPullDownValue);
        }

        // Built only after the saved type and sort values are restored, so the first list already
        // uses them.
        this.createCellList();
    }

    protected override List<ItemData> getItemList()
    {
        // Keeps only Bag-attribute items that match the current type filter; the filter is the
        // restored value or the one chosen later in the pull-down.
        return this.playerData.FindBagItemList(f => f.Attribute == ItemAttribute.Bag && f.TestSortFlag(this.typePullDownValue));
    }

    /// <summary>
    /// 再表示.
    /// </summary>
    private void reflesh()
    {
        // Taking out, using or removing an item can change all three views, so they are redrawn
        // together.
        this.RefleshCellList();
        this.EquipItemPanel.RefleshCellList();
        this.HandItemDrawer.Reflesh();
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public override void Close()
    {
        // Static fields outlive this instance, so the next Initialize shows the same filter and
        // sort.
        ItemBagPanel.saveTypePullDownValue = this.typePullDownValue;
        ItemBagPanel.saveSortPullDownValue = this.sortPullDownValue;

        // このパネルで行った装備変更を反映しとく
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        // Applies hand item changes made while the panel was open to the human object before the
        // base close runs.
        this.playerData.HumanObject.UpdateHandItem();

        base.Close();
    }

    /// <summary>
    /// ×ボタンが押された.
    /// </summary>
    public override void CloseButtonClick()
    {
        this.playSE("se_bag");
        this.Close();
    }

    /// <summary>
    /// 特殊道具ボタンが押された.
    /// </summary>
    public void SpecialItemButtonClick()
    {
        this.Root.AddSpecialItemListPanel();
        this.playSE("se_ok");
    }

    /// <summary>
    /// セルが選択された.
    /// </summary>
    /// <param name="selectCell">Select cell.</param>
    public override void SelectCell(ItemListCell selectCell)
    {
        base.SelectCell(selectCell);
        // Choosing the item already in hand puts it away; any other choice takes
        // the chosen item into the hand and slides the select panel in.
        if (!this.playerData.HandItem.IsExist || this.playerData.HandItem.Id != selectCell.Item.Id)
        {
            this.selectItemPanel.gameObject.SetActive(true);
            this.selectItemPanel.PlayForward();
            this.playerData.SetHandItem(selectCell.Item, false);
            this.playSE("se_bagtakeout");
        }
        else
        {
            // 解除
            this.playerData.RemoveHandItem(false);
            this.playSE("se_bagputaway");
        }

        if (this.HandItemDrawer != null)
        {
            this.HandItemDrawer.Reflesh();
        }

        // Each bag cell is redrawn, not only the selected one, so any cell whose display depends
        // on the hand item picks up the change.
        foreach (GameObject cell in this.cellList)
        {
            cell.GetComponent<ItemBagListCell>().Reflesh();
        }
    }

    /// <summary>
    /// 手持ちアイテム.使う.
    /// </summary>
    public void HandItemUseButtonClick()
    {
        // The use goes through the drawer, and then one of three outcomes follows: a lunch closes
        // the whole panel; if the drawer opened its detail panel, the redraw waits for Update to
        // see it close; otherwise the select panel slides back and the views redraw now.
        this.HandItemDrawer.UseButtonClick();

        // お弁当のときはパネルすべて閉じる.
        if (this.playerData.HandItem.IsLunch)
        {
            this.Close();
        }
        else if (HandItemDrawer.IsShowPanel)
        {
            isShowPanel = true;
        }
        else
        {
            this.selectItemPanel.PlayReverse();
            this.reflesh();
        }
    }

    /// <summary>
    /// 手持ちアイテム.外す.
    /// </summary>
    public void HandItemRemoveButtonClick()
    {
        // The select panel slides out first; the drawer then removes the hand item, and the views
        // are redrawn to show the empty hand.
        this.selectItemPanel.PlayReverse();
        this.HandItemDrawer.RemoveButtonClick();
        this.reflesh();
    }

    /// <summary>
    /// 装備しているアイテムを閉じるボタン.
    /// </summary>
    public void EquipItemCloseButtonClock()
    {
        this.closeEquipItemDetailsPanel();
    }

    /// <summary>
    /// 装備しているアイテムの詳細パネル表示.
    /// </summary>
    public void OpenEquipItemDetailsPanel(ItemData item)
    {
        // Slides the hand item select panel away so only the equipped item's details stay in view.
        this.selectItemPanel.PlayReverse();

        if (this.EquipItemDetailsPanel != null)
        {
            this.EquipItemDetailsPanel.gameObject.SetActive(true);
            this.EquipItemDetailsPanel.GetComponent<ItemInfoDrawer>().Initialize(item);
        }

        if (this.EquipItemRemoveButton != null)
        {
            // Disabled for an empty item, and for a costume while playerData.IsRemoveCostume is
            // false.
            this.EquipItemRemoveButton.isEnabled = this.isRemoveEquipItem(item);
        }
    }

    /// <summary>
    /// 装備しているアイテムの詳細パネルを閉じる.
    /// </summary>
    private void closeEquipItemDetailsPanel()
    {
        this.EquipItemDetailsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// 解除の可否.
    /// </summary>
    private bool isRemoveEquipItem(ItemData item)
    {
        // An empty item always gives false; a costume follows IsRemoveCostume; any other existing
        // item gives true.
        if (item.IsExist)
        {
            if (item.Type == ItemType.Costume) // コスチューム.
            {
                return this.playerData.IsRemoveCostume;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// 装備している物の解除ボタン押した.
    /// </summary>
    public void EquipItemRemoveButtonClick()
    {
        // The item comes from the details drawer, so it is the one last passed to
        // OpenEquipItemDetailsPanel.
        ItemData item = this.EquipItemDetailsPanel.GetComponent<ItemInfoDrawer>().Item;

        if (item.IsExist)
        {
            if (this.isRemoveEquipItem(item))
            {
                if (item.Type == ItemType.Costume)
                {
                    // The model is reloaded only when SetCostume returns true.
                    if (this.playerData.SetCostume(0))
                    {
                        this.playerData.ViewObject.ReloadModel();
                    }
                }
                else if (item.Type == ItemType.Accessory)
                {
                    // EffectValue is cast to uint to look up the accessory record; the accessory
                    // is removed by the record's Type, so nothing is removed when no record is
                    // found.
                    MasterAccessory master = Master.GetAccessoryRecord((uint)item.EffectValue);
                    if (master != null)
                    {
                        this.playerData.RemoveAccessory(master.Type);
                    }
                }
                else if (item.Type == ItemType.FishingBait)
                {
                    this.playerData.SetFishingBaitItem(0);
                }
                else if (item.Type == ItemType.MoveSpeed)
                {
                    this.playerData.SetMoveSpeedItem(0);
                }

                // Runs after every branch, including item types with no removal branch, so the
                // views redraw and the details panel closes either way.
                this.reflesh();
                this.closeEquipItemDetailsPanel();
            }
        }
    }

    /// <summary>
    /// セレクトパネル閉じる.
    /// </summary>
    public void SelectItemPanelClose()
    {
        // Ignored while the base panel has its buttons disabled, so no cancel sound or tween plays
        // then.
        if (this.isEnableButtons)
        {
            this.selectItemPanel.PlayReverse();
            this.playSE("se_cancel");
        }
    }

    /// <summary>
    /// 所持金.
    /// </summary>
    public void RefleshMoneyLabel()
    {
        if (this.MoneyLabel != null)
        {
            // The money value fills the HaveMoneyFormat text; nothing happens when no label is
            // assigned.
            this.MoneyLabel.text = string.Format(SystemText.HaveMoneyFormat.GetText(), this.playerData.Money);
        }
    }
}
