/*
 * One row of a weapon list. Initialize stores the weapon and its parent panel, tints the button
 * for default weapons, and fills a WeaponInfoDrawer on the same object. A click forwards the cell
 * to the parent WeaponListPanel, and the details button opens an item details panel for the
 * weapon.
 */
using UnityEngine;

public class WeaponListCell : AbstractListCell
{
    //--------------------------------------------------------------------------
    #region Property
    //--------------------------------------------------------------------------

    private WeaponListPanel parentPanel;
    private WeaponInfoDrawer infoDrawer;

    /// <summary>
    /// 武器データ
    /// </summary>
    public WeaponData Data { get; set; }

    #endregion

    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------------------

    //------------------------------
    /// <summary>
    /// 武器データで初期化する
    /// </summary>
    /// <param name="weapon">Weapon data</param>
    //------------------------------
    public void Initialize(WeaponListPanel parentPanel, WeaponData weapon)
    {
        //----------------------
        // 有効な武器データだったら作成
        //----------------------
        if (weapon.IsExist)
        {
            // Only an existing weapon sets these fields; otherwise the cell keeps whatever parent
            // and data it had before.
            this.parentPanel = parentPanel;
            this.Data = weapon;

            Color color;

            // デフォルト武器の場合は色を変える
            if (weapon.DefaultMark)
            {
                // Default weapons use the character slot colour, and all others use white.
                color = AbstractRoot.CharacterSlotCellColor;
            }
            else
            {
                color = Color.white;
            }

            NGUIUtility.UIButtonChangeColor(gameObject, color);

            infoDrawer = GetComponent<WeaponInfoDrawer>();
            if (infoDrawer != null)
            {
                infoDrawer.Initialize(weapon);
            }
        }
    }

    //--------------------------------------------------------------------------
    /// <summary>
    /// 選択アクション
    /// </summary>
    //--------------------------------------------------------------------------
    public override void OnClick()
    {
        base.OnClick();

        parentPanel.SelectCell(this);
    }

    /// <summary>
    /// Holds the opened details panel, and presses do nothing while it is alive. Unity's null check
    /// treats a destroyed panel as null, so a press after it closes creates a new one, and OnClick
    /// is passed in so the details panel can trigger this cell's selection.
    /// </summary>
    private GameObject detailsPanel;
    public void DetailsButtonClick()
    {
        // 生成済みでなかったら生成する
        if (detailsPanel == null)
        {
            // 武器画面・アイテム画面の詳細画面の場合
            string panelTitle = SystemTextExt.GetText(SystemText.Weapon) + SystemTextExt.GetText(SystemText.Description);

            // 詳細画面パネルを使用する
            detailsPanel = Root.AddItemDetailsPanel(Data.WeaponId, ArticleType.Weapon, 1, panelTitle, null, OnClick);

            // The sound plays only when a new details panel is created.
            playSE("se_ok");
        }
    }

    #endregion
}
