/*
 * Holds the materials chosen for the current fusion, up to five entries, and computes the cost and
 * exp totals that the item selection panel and WeaponFusionPanel read. Adds come from
 * WeaponFusionItemSelectPanel, and pressing a cell here hands the item back to that panel, which
 * calls RemoveItem. In premium mode entries with the same Id merge into one with a summed count.
 * Otherwise each add is its own entry, and the count label is stripped from the cell template.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class WeaponFusionSelectedItemPanel : ItemListPanel
{
    //--------------------------------------------------------------------------
    #region Variable
    //--------------------------------------------------------------------------

    /// <summary>
    /// 親パネル
    /// </summary>
    public WeaponFusionItemSelectPanel ParentPanel;

    /// <summary>
    /// 選択されたアイテムリスト
    /// </summary>
    private List<ItemData> selectedItems = new List<ItemData>();

    /// <summary>
    /// 選択上限数
    /// </summary>
    public const int SelectItemLimit = 5;

    #endregion

    //--------------------------------------------------------------------------
    #region Property
    //--------------------------------------------------------------------------

    /// <summary>
    /// 選択されたアイテムリスト
    /// </summary>
    public List<ItemData> SelectedItems
    {
        get { return selectedItems; }
    }

    /// <summary>
    /// 費用
    /// </summary>
    public int TotalCost
    {
        get
        {
            int total = 0;
            foreach (var item in selectedItems)
            {
                // Only items whose point type is Cost add to the total, each as Point times Count;
                // Point 50 with Count 3 adds 150.
                if (item.PointType == ItemPointType.Cost)
                {
                    total += item.Point * item.Count;
                }
            }

            return total;
        }
    }

    /// <summary>
    /// 基礎EXP
    /// </summary>
    public int NormalExp
    {
        get
        {
            int total = 0;
            foreach (var item in selectedItems)
            {
                total += item.GetPowerupNormalExp();
            }
            return total;
        }
    }

    /// <summary>
    /// レアリティボーナスEXP
    /// </summary>
    public int RarityBonusExp
    {
        get
        {
            int total = 0;
            // The bonus depends on the base weapon's rarity, taken as 0 when no weapon is
            // selected.
            int rarity = ParentPanel.SelectedWeapon.IsExist ? ParentPanel.SelectedWeapon.Rarity : 0;
            foreach (var item in selectedItems)
            {
                total += item.GetPowerupBonusExp(rarity);
            }
            return total;
        }
    }

    /// <summary>
    /// 獲得EXP
    /// </summary>
    public int TotalGetExp
    {
        // This sum is the full exp gain the parent panels add to the weapon.
        get { return NormalExp + RarityBonusExp; }
    }

    #endregion

    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------------------

    //----------------------------------------------------------
    /// <summary>
    /// 初期化処理.
    /// </summary>
    //----------------------------------------------------------
    void OnEnable()
    {
        if (!isInitialize)
        {
            initialize();
        }
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    //--------------------------------------------------------------
    protected override void initialize()
    {
        IsInitializedDepth = true;

        base.initialize();
    }

    //--------------------------------------------------------------
    /// <summary>
    /// マスク用コライダーを追加する
    /// </summary>
    //--------------------------------------------------------------
    protected override void addMaskCollider()
    {
        // 何もしない
    }


    //----------------------------------------------------------
    /// <summary>
    /// アイテムリストを挿入するコールバック
    /// </summary>
    /// <returns>sortしたアイテムリスト</returns>
    //----------------------------------------------------------
    protected override List<ItemData> getItemList()
    {
        // Returns the live list, so the cells always show the current selection.
        return selectedItems;
    }

    //----------------------------------------------------------
    /// <summary>
    /// セルを生成するコールバック
    /// </summary>
    //----------------------------------------------------------
    protected override GameObject createCell()
    {
        // プレミアム時以外は個数ラベルを削除
        if (!PremiumData.IsPremium)
        {
            // The template itself is changed, so every cell made from it lacks the count label.
            // Setting the field to null stops later calls from destroying the label again.
            var cell = cellTemplate.GetComponent<ItemListCell>();
            if (cell != null && cell.ItemInfo != null && cell.ItemInfo.NumLabel != null)
            {
                Destroy(cell.ItemInfo.NumLabel.gameObject);
                cell.ItemInfo.NumLabel = null;
            }
        }
        return base.createCell();
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 押されたセル情報を使用する
    /// </summary>
    //--------------------------------------------------------------
    public override void SelectCell(ItemListCell selectCell)
    {
        base.SelectCell(selectCell);
        // Pressing a selected cell returns its item to the material list through the item
        // selection panel, which then calls RemoveItem here.
        ParentPanel.RemoveSelectItem(selectItem);
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 選択アイテムから削除する
    /// </summary>
    //--------------------------------------------------------------
    public bool RemoveItem(ItemData item)
    {
        // Only the first entry with the Id is removed; in non-premium mode other entries with the
        // same Id stay selected.
        int index = selectedItems.FindIndex(f => f.Id == item.Id);
        if (index >= 0)
        {
            selectedItems.RemoveAt(index);
            RefleshCellList();

            return true;
        }
        return false;
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 選択アイテムに追加する
    /// </summary>
    //--------------------------------------------------------------
    public bool AddItem(ItemData item)
    {
        // The five-entry limit is checked before any merge, so with five entries even an Id
        // already present is rejected and false is returned.
        if (selectedItems.Count < SelectItemLimit)
        {
            if (PremiumData.IsPremium)
            {
                // 既に同じアイテムのIDがある場合は加算する
                var result = selectedItems.Find(f => f.Id == item.Id);
                if (result.IsExist)
                {
                    // Premium merge: an existing entry of 2 and a new 3 become a single entry of
                    // 5, appended at the end.
                    item.Count += result.Count;
                    selectedItems.RemoveAll(f => f.Id == item.Id);

                }
            }

            // 新規追加
            selectedItems.Add(item);

            // リストセルの再作成
            RefleshCellList();

            return true;
        }

        return false;
    }

    #endregion
}
