/*
 * Lists the bag items that can be delivered for one point type, 25 per page, with the usual type
 * filter. Selecting an item works out how many units fit under the 99999 point cap and opens
 * ItemDeliveryConfirmPanel. When that panel confirms, the item goes to the caller's handler and
 * this list closes. Animals are paused in Initialize and resumed in Close; the point labels and
 * the title are set only for the Delivery point type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 報告リストパネル.
/// </summary>
public class ItemDeliveryListPanel : ItemPageListPanel
{
    /// <summary>
    /// 報告.
    /// </summary>
    /// <param name="item">アイテム.</param>
    public delegate void DeliveryDelegate(ItemData item);

    /// <summary>
    /// 現在の仕事ポイントラベル.
    /// </summary>
    public UILabel JobPointLocalLabel;

    /// <summary>
    /// 合計の仕事ポイントラベル.
    /// </summary>
    public UILabel JobPointTotalLabel;

    /// <summary>
    /// 報告確認パネル.
    /// </summary>
    private GameObject confirmPanel;

    /// <summary>
    /// 報告ポイントタイプ.
    /// </summary>
    private ItemPointType pointType;

    /// <summary>
    /// 報告ハンドラ.
    /// </summary>
    private DeliveryDelegate deliveryDelegate;

    /// <summary>
    /// 1ページあたりの表示設定.
    /// </summary>
    protected override int cellLimit
    {
        // Overrides the base page size with 25 cells per page.
        get { return 25; }
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        playSE("se_winopen");
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(ItemPointType pointType, DeliveryDelegate deliveryDelegate)
    {
        this.pointType = pointType;
        this.deliveryDelegate = deliveryDelegate;

        WorldData.PauseAllAnimals(WorldData.PauseMode.Item);

        if (pointType == ItemPointType.Delivery)
        {
            // ポイント表示.
            EarnedPoints point = this.playerData.JobPoint;
            if (this.JobPointLocalLabel != null)
            {
                // When the player has no JobPoint record, 0 is shown for both values.
                this.JobPointLocalLabel.text = string.Format(SystemText.PointLocalFormat.GetText(), point != null ? point.Local : 0);
            }

            if (this.JobPointTotalLabel != null)
            {
                this.JobPointTotalLabel.text = string.Format(SystemText.PointTotalFormat.GetText(), point != null ? point.Total : 0);
            }

            this.addCommonParts(SystemText.TitleItemDelivery.GetText(), true, true);
        }

        this.setNoCellLabelText(SystemText.ItemListNoCell.GetText());
        base.initialize();
        base.createCellList();
    }

    protected override List<ItemData> getItemList()
    {
        // Keeps items that can be delivered for the chosen point type and also pass the type
        // filter.
        return this.playerData.FindBagItemList(f => f.IsCanDelivery(this.pointType) && f.TestSortFlag(this.typePullDownValue));
    }

    /// <summary>
    /// 閉じる.
    /// </summary>
    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        base.Close();
    }

    /// <summary>
    /// セルが選択された.
    /// </summary>
    public override void SelectCell(ItemListCell selectCell)
    {
        // 個数決めるボタン表示.
        this.selectCell = selectCell;

        // Only one confirm panel at a time; the field is cleared only in confirmDeliveryFinished.
        if (this.confirmPanel == null)
        {
            ItemData item = selectCell.Item;
            float magnitude = this.playerData.JobPointMagnitude;
            int selectMax;
            int now = this.playerData.JobPointLocal;
            // Room left under the 99999 cap; for example, 99900 points leaves 99, and 99999 or
            // more leaves 0, which makes selectMax 0.
            int totalMax = UnityUtility.Range(0, 99999, 99999 - now);
            if (totalMax > 0)
            {
                // Starts from the full owned count of this item id.
                selectMax = this.playerData.CountItem(item.Id);

                float f1 = item.Point * magnitude;
                int num = UnityUtility.FloatToInt(UnityUtility.MultipleFloat(f1, selectMax));
                if (num > totalMax)
                {
                    // When the whole stack would pass the remaining room, the count is cut to the
                    // integer from room ÷ unit point plus one; for example, room 99 and unit 10
                    // with 30 owned gives 300 > 99, so the count comes from 99 ÷ 10 plus one, and
                    // the confirm panel clamps the point total to the room.
                    selectMax = UnityUtility.FloatToInt(UnityUtility.DivisionFloat(totalMax, f1)) + 1;
                }
            }
            else
            {
                selectMax = 0;
            }

            // The confirm panel reports back through confirmDeliveryFinished, and its object is
            // kept to block further selections.
            this.confirmPanel = this.Root.AddItemDeliveryConfirmPanel(item, magnitude, selectMax, now, totalMax, this.confirmDeliveryFinished);
        }
    }

    /// <summary>
    /// 納品確認完了.
    /// </summary>
    private void confirmDeliveryFinished(ItemData item)
    {
        // Clears the open-panel marker, forwards the item to the caller once, then closes the
        // list.
        this.confirmPanel = null;

        if (this.deliveryDelegate != null)
        {
            this.deliveryDelegate.Invoke(item);
            this.deliveryDelegate = null;
        }

        this.Close();
    }
}
