/*
 * Lists the player's item dictionary entries from User.DictItem, filtered by a dictionary type
 * pull-down, and shows an entry's details in InfoDrawer when a cell is selected. The pull-down is
 * filled with every DictionaryType value, with None labelled All. The selected label is mapped
 * back to a type by comparing texts. The first change notice is skipped; each later change
 * re-reads the type and redraws the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 道具図鑑パネル.
/// </summary>
public class ItemDictionaryPanel : AbstractListPanel
{
    /// <summary>
    /// アイテム表示.
    /// </summary>
    public UserDictInfoDrawer InfoDrawer;

    /// <summary>
    /// アイテム分類ボタン.
    /// </summary>
    public UIPopupList TypePullDown;

    /// <summary>
    ///　アイテム分類選択肢.
    /// </summary>
    protected DictionaryType typePullDownValue;

    /// <summary>
    /// 一回目の通知フラグ.
    /// </summary>
    private bool isFirstValueChangeTypePullDown = true;

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize()
    {
        this.initializeTypePullDown();

        this.addCommonParts(SystemText.ItemDictionary.GetText(), true, true);
        this.setNoCellLabelText(SystemText.ItemDictionaryNoCell.GetText());
        this.initialize();
        this.createCellList();

        this.InfoDrawer.gameObject.SetActive(false);
    }

    protected override void createCellList()
    {
        // A null or empty list creates no cells and only updates the no-cell label.
        List<UserDict> userDicts = User.DictItem;

        if (userDicts != null && userDicts.Count > 0)
        {
            DictionaryType sortType = this.typePullDownValue;
            // None means All, so the list stays unfiltered.
            if (sortType != DictionaryType.None)
            {
                userDicts = userDicts.FindAll(f => f.MasterItem.DictType == sortType);
            }

            foreach (UserDict userDict in userDicts)
            {
                GameObject cell = this.createCell();
                if (cell != null)
                {
                    ItemDictonaryCell script = cell.GetComponent<ItemDictonaryCell>();
                    if (script != null)
                    {
                        script.Initialize(this, userDict);
                    }
                }
            }
        }

        this.updateNoCellLabel();
    }

    /// <summary>
    /// セルが選択された.
    /// </summary>
    public void SelectCell(ItemDictonaryCell cell)
    {
        this.InfoDrawer.Initialize(cell.Dict);
        this.InfoDrawer.gameObject.SetActive(true);
    }

    /// <summary>
    /// 詳細パネルを消すボタン.
    /// </summary>
    public void InfoCloseButtonClick()
    {
        this.playSE("se_ok");
        this.InfoDrawer.gameObject.SetActive(false);
    }

    /// <summary>
    /// 図鑑分類選択肢作成.
    /// </summary>
    protected void initializeTypePullDown()
    {
        if (this.TypePullDown != null)
        {
            this.TypePullDown.Clear();

            // Entries are added in enum order, and None gets the All text instead of its own.
            foreach (DictionaryType i in Enum.GetValues(typeof(DictionaryType)))
            {
                string text = i != DictionaryType.None ? i.GetText() : SystemText.All.GetText();

                this.TypePullDown.AddItem(text);
            }

            // Selects the first entry and reads it back so the field matches the label.
            this.TypePullDown.value = this.TypePullDown.items[0];
            this.updateTypePullDownValue();
        }
    }

    /// <summary>
    /// 図鑑分類選択肢更新.
    /// </summary>
    protected void updateTypePullDownValue()
    {
        // Falls back to None; if no type's text matches the label, for example when All is chosen,
        // the list stays unfiltered.
        this.typePullDownValue = DictionaryType.None;
        if (this.TypePullDown != null && this.TypePullDown.value != null)
        {
            string value = this.TypePullDown.value;
            foreach (DictionaryType i in Enum.GetValues(typeof(DictionaryType)))
            {
                string text = i.GetText();
                if (value.Equals(text))
                {
                    this.typePullDownValue = i;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 分類が選択された.
    /// </summary>
    public void OnValueChangeTypePullDown()
    {
        // The flag starts true and is cleared here, so only the very first notice is ignored.
        if (this.isFirstValueChangeTypePullDown)
        {
            // パネル表示時のラベル初期化通知を拾わない
            this.isFirstValueChangeTypePullDown = false;
            return;
        }

        this.updateTypePullDownValue();
        // Redraws the list with the newly chosen type.
        this.RefleshCellList();
        this.playSE("se_input");
    }

    /// <summary>
    /// 分類ボタンが押された.
    /// </summary>
    public void TypePullDownButtonClick()
    {
        this.playSE("se_node");
    }
}
