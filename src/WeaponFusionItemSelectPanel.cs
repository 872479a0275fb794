/*
 * Lets the player pick powerup materials for the chosen weapon by moving quantities between two
 * lists: the owned materials kept here in items, and the selected list kept by
 * WeaponFusionSelectedItemPanel. Selecting subtracts the chosen amount from items and passes it to
 * the selected panel; removing gives it back and merges it with any stock left. Exp, cost and
 * level previews come from the parent WeaponFusionPanel, which reads the selected panel's totals.
 * Because items is read from the bag only on the first enable, it keeps counts net of selections
 * and of fusions already done while the screen stays open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// 武器アイテム強化のアイテム選択パネル
/// </summary>
public class WeaponFusionItemSelectPanel : ItemListPanel
{
    //--------------------------------------------------------------------------
    #region Variable
    //--------------------------------------------------------------------------

    /// <summary>
    /// 親パネル
    /// </summary>
    public WeaponFusionPanel ParentPanel;

    /// <summary>
    /// 選択された武器情報
    /// </summary>
    public WeaponInfoDrawer SelectedWeaponInfo;

    /// <summary>
    /// 選択されたアイテムリスト
    /// </summary>
    public WeaponFusionSelectedItemPanel SelectedItemListPanel;

    /// <summary>
    /// 決定ボタン
    /// </summary>
    public UIButton DecisionButton;

    /// <summary>
    /// アイテムリスト
    /// </summary>
    private List<ItemData> items;

    /// <summary>
    /// Costラベル
    /// </summary>
    public UILabel CostLabel;

    /// <summary>
    /// Costフォーマット
    /// </summary>
    private const string costFormat = "{0}→{1}";

    /// <summary>
    /// Expラベル
    /// </summary>
    public UILabel ExpLabel;

    /// <summary>
    /// Levelラベル
    /// </summary>
    public UILabel LevelLabel;

    /// <summary>
    /// Levelフォーマット
    /// </summary>
    private const string levelFormat = "{0}→{1}";

    #endregion

    //--------------------------------------------------------------------------
    #region Property
    //--------------------------------------------------------------------------

    /// <summary>
    /// 決定ボタンがアクティブ
    /// </summary>
    private bool isActiveDecisionButton
    {
        // The button enables as soon as one selected entry exists, whether or not the player can
        // afford it; affordability is handled on the confirm panel.
        get { return SelectedItems.Count > 0; }
    }

    /// <summary>
    /// 武器データ
    /// </summary>
    public WeaponData SelectedWeapon
    {
        get { return ParentPanel.SelectedWeapon; }
    }

    /// <summary>
    /// 選択されたアイテムリスト
    /// </summary>
    public List<ItemData> SelectedItems
    {
        // Returns the selected panel's own list object, so the parent's Clear() after a fusion
        // empties this same list.
        get { return SelectedItemListPanel.SelectedItems; }
    }

    /// <summary>
    /// レアリティボーナスEXP
    /// </summary>
    public int RarityBonusExp
    {
        get { return SelectedItemListPanel.RarityBonusExp; }
    }

    /// <summary>
    /// 獲得EXP
    /// </summary>
    public int TotalGetExp
    {
        get { return SelectedItemListPanel.TotalGetExp; }
    }

    /// <summary>
    /// 費用
    /// </summary>
    public int TotalCost
    {
        get { return SelectedItemListPanel.TotalCost; }
    }

    #endregion

    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------------------

    //----------------------------------------------------------
    /// <summary>
    /// 更新処理.
    /// </summary>
    //----------------------------------------------------------
	void Update()
    {
        NGUIUtility.UIButtonSetEnabled(DecisionButton, isActiveDecisionButton);
    }

    //----------------------------------------------------------
    /// <summary>
    /// 初期化処理.
    /// </summary>
    //----------------------------------------------------------
    void OnEnable()
    {
        //--------------------
        // まだ初期化済みではなかったら
        //--------------------
        if (!isInitialize)
        {
            // The first activation builds items from the bag. Later activations keep items as it
            // is and only rebuild both cell lists, so earlier selections and deductions survive a
            // trip back to the base weapon screen.
            initialize();
        }
        //--------------------
        // 初期化済みだったら
        //--------------------
        else
        {
            // リストセルを再作成
            RefleshCellList();
            SelectedItemListPanel.RefleshCellList();
        }

        //--------------------
        // 選択された武器情報
        //--------------------
        SelectedWeaponInfo.Initialize(SelectedWeapon);
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    //--------------------------------------------------------------
    protected override void initialize()
    {
        // Runs only from the first OnEnable, so the bag is read into items only here; later visits
        // rely on RefleshCellList.
        IsInitializedDepth = true;

        // セルが無い場合の文字列をセット
        setNoCellLabelText(SystemTextExt.GetText(SystemText.MaterialListNoCell));

        base.initialize();

        // 素材リスト作成
        items = WorldData.PlayerData.FindBagItemList(f => f.Type == ItemType.Powerup);

        // リストセル生成
        createCellList();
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
        // Sorts items in place by ascending Id before every list build, because entries given back
        // by addSelectItem or RemoveSelectItem are appended at the end.
        items.Sort((x, y) => (int)(x.Id - y.Id));

        return items;
    }

    //--------------------------------------------------------------
    /// <summary>
    /// リストセルを再作成
    /// </summary>
    //--------------------------------------------------------------
    protected override void createCellList()
    {
        // Overridden so the cost, exp and level labels are recomputed each time the material cells
        // are rebuilt.
        base.createCellList();

        // ラベルを更新
        updateLabel();
    }

    //--------------------------------------------------------------
    /// <summary>
    /// ラベルを更新
    /// </summary>
    //--------------------------------------------------------------
    private void updateLabel()
    {
        //---------------------
        // 費用
        //---------------------
        if (CostLabel != null)
        {
            // Uses the fixed arrow format with the parent's tracked money before and after the
            // selected cost. For example, 1200 held and 300 cost gives "1200→900".
            CostLabel.text = string.Format(costFormat, ParentPanel.BeforeMoney, ParentPanel.AfterMoney);
        }

        //---------------------
        // 経験値
        //---------------------
        if (ExpLabel != null)
        {
            ExpLabel.text = string.Format(SystemTextExt.GetText(SystemText.WeaponFusionExpFormat), ParentPanel.BeforeExp, ParentPanel.AfterExp, ParentPanel.RarityBonusExp);
        }

        //---------------------
        // レベル
        //---------------------
        if (LevelLabel != null)
        {
            // Level uses the same arrow format and turns to the warning colour when the projected
            // level equals the weapon's maximum.
            LevelLabel.text = string.Format(levelFormat, ParentPanel.BeforeLevel, ParentPanel.AfterLevel);
            LevelLabel.color = ParentPanel.IsAfterLevelMax ? AbstractRoot.WarningTextColor : AbstractRoot.DefaultTextColor;
        }
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 追加ボタンが押された時に呼ばれる
    /// </summary>
    //--------------------------------------------------------------
    public void AddButtonClick(ItemListCell selectCell)
    {
        //---------------------------
        // 強化後のレベルが最大でなかったら
        //---------------------------
        if (!ParentPanel.IsAfterLevelMax)
        {
            // 選択セルを保持
            this.selectCell = selectCell;

            //---------------------------
            // プレミアムだったら
            //---------------------------
            if (PremiumData.IsPremium)
            {
                //---------------------------
                // 最大数が1より大きかったら
                //---------------------------
                if (selectCell.Item.Count > 1)
                {
                    // A premium player pressing a stack of more than one item gets a quantity
                    // prompt instead of a direct add. The stock entry is looked up again in items
                    // by Id to read its current count.
                    var result = items.Find(f => f.Id == selectCell.Item.Id);
                    if (result.IsExist)
                    {
                        // EXP計算
                        int exp = result.Item.GetPowerupTotalExp(1, SelectedWeapon.Rarity);
                        // This is the exp still missing to the weapon's ExpMax after the current
                        // selection. The enclosing check has already stopped any add once the
                        // projected level is at maximum.
                        int ramainNedExp = ParentPanel.RamainLevelMaxExp;
                        if (exp > 0 && ramainNedExp > 0)
                        {
                            // The prompt's upper limit is the number of single items needed to
                            // close that gap, rounded up, with 0 and the owned count passed to
                            // UnityUtility.Range as bounds. For example, 250 missing exp at 100
                            // per item gives CeilToInt(2.5) = 3.
                            int inputNumMax = UnityUtility.Range(0, result.Count, Mathf.CeilToInt((float)(ramainNedExp) / (float)(exp)));

                            // 数量入力
                            Root.AddNumInputPanel(NumInputPanel.Mode.WeaponFusion, default(int), default(int), inputNumMax, default(float), default(int), inputFinished);
                        }
                    }
                    // The premium multi-item path always returns here, so when the per-item exp or
                    // the gap is zero no prompt opens and nothing is added. Every other case falls
                    // through and adds exactly one item.
                    return;
                }
            }

            // 選択アイテムに追加する
            addSelectItem(new ItemData(selectItem.Id, 1));
        }
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 入力終了
    /// </summary>
    ///<param name="num">入力数</param>
    //--------------------------------------------------------------
    private void inputFinished(int num)
    {
        // 選択アイテムに追加する
        addSelectItem(new ItemData(selectItem.Id, num));
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 選択アイテムに追加する
    /// </summary>
    /// <param name="selectItem">追加するアイテム</param>
    //--------------------------------------------------------------
    private void addSelectItem(ItemData selectItem)
    {
        //----------------------
        // 有効なアイテムと数
        //----------------------
        if (selectItem.IsExist && selectItem.Count > 0)
        {
            // Only an existing item with a count above zero gets here. If the selected panel
            // already holds five entries, AddItem returns false and items is left untouched.
            ItemData item = new ItemData(selectItem.Id, selectItem.Count);

            //---------------------------------
            // 成功したら
            //---------------------------------
            if (SelectedItemListPanel.AddItem(item))
            {
                // The stock below is reduced by selectItem.Count, the amount just chosen, and not
                // by item, whose count AddItem's premium merge adds an earlier selection to.
                uint itemId = item.Id;

                //----------------------
                // 素材リストから検索
                //----------------------
                var result = items.Find(f => f.Id == itemId);
                // Example: with 5 owned and 2 chosen, the entry is removed and re-added with 3,
                // and only the pressed cell and the labels are refreshed. Choosing all 5 leaves
                // nothing, so the entry stays removed and the whole list is rebuilt.
                if (result.IsExist)
                {
                    // 素材リストから削除
                    items.RemoveAll(f => f.Id == itemId);

                    // 素材リストから減らした所持数
                    int num = result.Count - selectItem.Count;

                    //----------------------
                    // まだ素材がまだ余っていたら
                    //----------------------
                    if (num > 0)
                    {
                        // 新規アイテムデータ
                        result = new ItemData(itemId, num);

                        // 素材リストに戻す
                        items.Add(result);

                        // 選択セルの更新
                        selectCell.Initialize(this, result);

                        // ラベルを更新
                        updateLabel();
                    }
                    //----------------------
                    // 素材がもう無かったら
                    //----------------------
                    else
                    {
                        // リフレッシュ
                        RefleshCellList();
                    }
                }
            }
        }
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 選択アイテムから削除する
    /// </summary>
    //--------------------------------------------------------------
    public void RemoveSelectItem(ItemData removeItem)
    {
        // The quantity goes back to items only when the selected panel really held an entry with
        // that Id.
        if (SelectedItemListPanel.RemoveItem(removeItem))
        {
            // Any stock entry still left for the Id is replaced by one merged entry, so 3 left
            // plus 2 returned gives a single entry of 5. With no entry left, the returned count
            // alone is added.
            uint itemId = removeItem.Id;

            // 元の材料リストに追加
            var result = items.Find(f => f.Id == itemId);

            // 素材リストから削除
            if (result.IsExist)
            {
                items.RemoveAll(f => f.Id == itemId);
            }

            // 素材リストに戻す
            items.Add(new ItemData(itemId, result.IsExist ? result.Count + removeItem.Count : removeItem.Count));

            // リストセルの再作成
            RefleshCellList();
        }
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 戻るボタンが押された時に呼ばれる
    /// </summary>
    //--------------------------------------------------------------
    public void BackButtonClick()
    {
        playSE("se_cancel");
        // From material selection this goes back to base weapon selection and hides this panel;
        // the current selection is kept for the next visit.
        ParentPanel.ChangePrevState();
    }

    //--------------------------------------------------------------
    /// <summary>
    /// 決定ボタンが押された時に呼ばれる
    /// </summary>
    //--------------------------------------------------------------
    public void DecisionButtonClick()
    {
        // Checked again here even though Update disables the button, so a click with an empty
        // selection does nothing.
        if (isActiveDecisionButton)
        {
            playSE("se_ok");
            // Moves the parent to the confirm state, which shows the confirm panel on top while
            // this panel stays active.
            ParentPanel.ChangeNextState();
            WorldData.TutorialInfo.Panel(WorldData.PlayerData, TutorialData.ID.SurePowerup);
        }
    }

    #endregion
}
