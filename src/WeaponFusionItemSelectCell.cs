/*
 * A material row in the fusion list; its add button plays a confirm sound and hands the cell
 * itself to the owning WeaponFusionItemSelectPanel.
 */
using UnityEngine;

public class WeaponFusionItemSelectCell : ItemListCell
{
    //--------------------------------------------------------------------------
    #region Method
    //--------------------------------------------------------------------------

    //------------------------------
    // 追加ボタンが押された時に呼ばれる
    //------------------------------
    public void AddButtonClick()
    {
        playSE("se_ok");
        (parentPanel as WeaponFusionItemSelectPanel).AddButtonClick(this);
    }

    #endregion
}
