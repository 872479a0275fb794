/*
 * Confirms delivering an item for job points, or selling it for amber when the item's PointType is
 * Amber. The caller passes in the multiplier, the largest count allowed, the current points and
 * the cap, and the chosen count is kept in item.Count itself. updateConfirmPanel recomputes every
 * label and button from this state; the number input panel and the All button change the count and
 * then redraw. The delivery button calls the handler once with the item and closes. When selectMax
 * is 0, a warning shows and the count controls and delivery are turned off.
 */
using System;
using UnityEngine;

/// <summary>
/// 報告確認パネル.
/// </summary>
public class ItemDeliveryConfirmPanel : AbstractPanel
{
    /// <summary>
    /// 報告.
    /// </summary>
    /// <param name="item">アイテム.</param>
    public delegate void DeliveryDelegate(ItemData item);

    /// <summary>
    /// ポイントラベル.
    /// </summary>
    public UILabel PointLabel;

    /// <summary>
    /// 個数ラベル.
    /// </summary>
    public UILabel NumLabel;

    /// <summary>
    /// ポイント名ラベル.
    /// </summary>
    public UILabel PointNameLabel;

    /// <summary>
    /// 現在ポイントタイトルラベル.
    /// </summary>
    public UILabel NowPointTitleLabel;

    /// <summary>
    /// 現在ポイントラベル.
    /// </summary>
    public UILabel NowPointLabel;

    /// <summary>
    /// 報告後タイトルラベル.
    /// </summary>
    public UILabel AfterPointTitleLabel;

    /// <summary>
    /// 報告後ラベル.
    /// </summary>
    public UILabel AfterPointLabel;

    /// <summary>
    /// 注意ラベル.
    /// </summary>
    public UILabel WarningLabel;

    /// <summary>
    /// 報告ボタン.
    /// </summary>
    public UIButton DeliveryButton;

    /// <summary>
    /// 数ボタンオブジェクト.
    /// </summary>
    public GameObject NumButtonObject;

    /// <summary>
    /// 全部ボタンオブジェクト.
    /// </summary>
    public GameObject AllButtonObject;

    /// <summary>
    /// 報告するアイテム.
    /// </summary>
    private ItemData item;

    /// <summary>
    /// 現在の値.
    /// </summary>
    private int now;

    /// <summary>
    /// 合計最大値.
    /// </summary>
    private int totalMax;

    /// <summary>
    /// 倍率.
    /// </summary>
    private float magnitude;

    /// <summary>
    /// 報告可能数.
    /// </summary>
    private int selectMax;

    /// <summary>
    /// 報告ハンドラ.
    /// </summary>
    private ItemDeliveryConfirmPanel.DeliveryDelegate deliveryDelegate;

    /// <summary>
    /// セレクト数.
    /// </summary>
    /// <value>The select number.</value>
    private int selectNum
    {
        // The count lives in item.Count, so the item handed to the delivery handler carries the
        // chosen amount.
        get { return this.item.Count; }
        set { this.item.Count = value; }
    }

    /// <summary>
    /// 琥珀で売るかどうか.
    /// </summary>
    private bool isAmber
    {
        get { return this.item.PointType == ItemPointType.Amber; }
    }

    /// <summary>
    /// ポイントの値.
    /// </summary>
    private float point
    {
        // Value of one unit; for example, Point 10 with magnitude 1.5 gives 15.
        get { return this.item.Point * this.magnitude; }
    }

    /// <summary>
    /// 仕事ポイント報告できるかどうか.
    /// </summary>
    private bool isDelivery
    {
        // Delivery is possible only when the caller allowed at least one unit.
        get { return this.selectMax > 0; }
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(ItemData item, float magnitude, int selectMax, int now, int totalMax, ItemDeliveryConfirmPanel.DeliveryDelegate deliveryDelegate)
    {
        this.initialize();
        this.item = item;
        this.magnitude = magnitude;
        this.selectMax = selectMax;
        // Starts at 1 when delivery is possible and at 0 otherwise, which also keeps the delivery
        // button disabled.
        this.selectNum = selectMax > 0 ? 1 : 0;
        this.now = now;
        this.totalMax = totalMax;
        this.deliveryDelegate = deliveryDelegate;

        ItemInfoDrawer infoDrawer = this.GetComponent<ItemInfoDrawer>();
        if (infoDrawer != null)
        {
            infoDrawer.Initialize(this.item);
        }

        this.updateConfirmPanel();
    }

    /// <summary>
    /// ConfirmPanel 更新.
    /// </summary>
    private void updateConfirmPanel()
    {
        // Total = unit point times count, turned into an int by FloatToInt, then clamped to
        // 0..totalMax unless totalMax is 0, when the clamp is skipped; for example, 15 × 3 = 45,
        // shown as 40 when totalMax is 40.
        int num = UnityUtility.FloatToInt(UnityUtility.MultipleFloat(this.point, this.selectNum));
        if (this.totalMax != 0)
        {
            num = UnityUtility.Range(0, this.totalMax, num);
        }

        if (this.NumLabel != null)
        {
            this.NumLabel.text = this.selectNum.ToString();
        }

        if (this.PointLabel != null)
        {
            this.PointLabel.text = string.Format("{0:#,0}", num);
        }

        if (this.PointNameLabel != null)
        {
            if (this.isAmber)
            {
                this.PointNameLabel.text = SystemText.Price.GetText();
            }
            else
            {
                this.PointNameLabel.text = SystemText.JobP.GetText();
            }
        }

        if (this.NowPointTitleLabel != null)
        {
            this.NowPointTitleLabel.text = this.isAmber ? SystemText.Amber.GetText() : SystemText.YearJobPoint.GetText();
        }

        if (this.NowPointLabel != null)
        {
            this.NowPointLabel.text = string.Format("{0:#,0}", this.now);
        }

        if (this.AfterPointTitleLabel != null)
        {
            this.AfterPointTitleLabel.text = this.isAmber ? SystemText.BalanceAfterSale.GetText() : SystemText.PointAfterDelivery.GetText();
        }

        if (this.AfterPointLabel != null)
        {
            // The resulting balance is now + total clamped to 0..99999, so now 99990 with a total
            // of 45 shows 99999; "-" is shown when delivery is not possible.
            this.AfterPointLabel.text = this.isDelivery ? string.Format("{0:#,0}", UnityUtility.Range(0, 99999, this.now + num)) : "-";
        }

        if (this.WarningLabel != null)
        {
            // A null message clears the warning whenever delivery is possible.
            string message = null;
            if (isDelivery == false)
            {
                if (this.isAmber)
                {
                    message = SystemText.WarningAmberOver.GetText();
                }
                else
                {
                    message = SystemText.WarningJobPointOver.GetText();
                }
            }

            this.WarningLabel.text = message;
        }

        if (this.DeliveryButton != null)
        {
            UILabel label = this.DeliveryButton.GetComponentInChildren<UILabel>();
            if (label != null)
            {
                if (this.isAmber)
                {
                    label.text = SystemText.Sale.GetText();
                }
                else
                {
                    label.text = SystemText.ButtonDelivery.GetText();
                }
            }

            // Also needs a count above zero, so a count set to 0 through the input panel blocks
            // delivery.
            this.DeliveryButton.isEnabled = this.isDelivery && this.selectNum > 0;
        }

        if (this.NumButtonObject != null)
        {
            this.NumButtonObject.SetActive(this.isDelivery);
        }

        if (this.AllButtonObject != null)
        {
            this.AllButtonObject.SetActive(this.isDelivery);
        }
    }

    /// <summary>
    /// 数ボタンが押された.
    /// </summary>
    public void NumButtonClick()
    {
        if (this.isDelivery)
        {
            this.playSE("se_ok");
            NumInputPanel.Mode mode = this.isAmber ? NumInputPanel.Mode.DeliveryAmber : NumInputPanel.Mode.DeliveryJobPoint;
            // The number panel gets the same current points, count, maximum, unit point and cap,
            // so it can show the same limits; the entered count comes back through inputFinished.
            this.Root.AddNumInputPanel(mode, this.now, this.selectNum, this.selectMax, this.point, this.totalMax, this.inputFinished);
        }
    }

    /// <summary>
    /// 個数入力が完了.
    /// </summary>
    private void inputFinished(int num)
    {
        // Writes the count into item.Count and redraws all labels from it.
        this.selectNum = num;
        this.updateConfirmPanel();
    }

    /// <summary>
    /// 全部ボタンが押された.
    /// </summary>
    public void AllButtonClick()
    {
        if (this.isDelivery)
        {
            // All jumps straight to the largest count the caller allowed.
            this.selectNum = this.selectMax;
            this.updateConfirmPanel();
            this.playSE("se_ok");
        }
    }

    /// <summary>
    /// 納品ボタンが押された.
    /// </summary>
    public void DeliveryButtonClick()
    {
        if (this.isDelivery)
        {
            this.playSE("se_ok");

            if (this.deliveryDelegate != null)
            {
                // The handler is cleared after the call, so a second click before the panel closes
                // cannot deliver twice.
                this.deliveryDelegate.Invoke(this.item);
                this.deliveryDelegate = null;
            }

            this.Close();
        }
    }
}
