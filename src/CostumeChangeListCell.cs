/*
 * List cell for the costume change screen. It runs the base item cell setup and then sets the
 * selected mark's label to the Equipped text. Its panel property casts the parent panel, giving
 * null for any other panel type.
 */
using UnityEngine;

//==============================================================================
/**
@brief		衣装変更リストのセル(衣装などはここでカスタマイズする)
 */
//==============================================================================
public class CostumeChangeListCell : ItemListCell
{
    /// <summary>
    /// 呼び出しもとのパネル
    /// </summary>
    private CostumeChangePanel costumeChangePanel
    {
        get
        {
            return this.parentPanel as CostumeChangePanel;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public override void Initialize(ItemListPanel parentPanel, ItemData item)
    {
        base.Initialize(parentPanel, item);

        this.SetSelectedMarkLabel(SystemTextExt.GetText(SystemText.Equipped));
    }
}
