/*
 * Confirms making an item from a fusion recipe, either in the kitchen or elsewhere, based on the
 * place. ItemFusionInfoDrawer on the same object holds all of the state this panel reads: whether
 * there are enough materials, the count, the maximum, the stack limit, read-only mode and whether
 * making is possible. Initialize stores the recipe, handler and place, sets up the drawer, sets
 * widget transparency and redraws. The count input writes the new count into the drawer and
 * redraws. The make button calls the handler once with the recipe, place and count, then closes.
 */
using UnityEngine;

/// <summary>
/// アイテム合成確認パネル.
/// </summary>
[RequireComponent(typeof(ItemFusionInfoDrawer))]
public class ItemFusionConfirmPanel : AbstractPanel
{
    /// <summary>
    /// 制作ハンドラ.
    /// </summary>
    /// <param name="itemFusion">合成テーブル.</param>
    /// <param name="place">場所.</param>
    /// <param name="count">数.</param>
    public delegate void FusionDelegate(MasterItemFusion itemFusion, FusionPlace place, int count);

    /// <summary>
    /// メッセージラベル.
    /// </summary>
    public UILabel MessageLabel;

    /// <summary>
    /// 作るボタン.
    /// </summary>
    public UIButton FusionButton;

    /// <summary>
    /// 数入力.
    /// </summary>
    public GameObject NumInputObject;

    /// <summary>
    /// 読み取りモードで半透明にするもの.
    /// </summary>
    public UIWidget[] SemiTransWidgets;

    /// <summary>
    /// どこから呼ばれたか.
    /// </summary>
    private FusionPlace place;

    /// <summary>
    /// アイテム情報描画.
    /// </summary>
    private ItemFusionInfoDrawer infoDrawer;

    /// <summary>
    /// マスター.
    /// </summary>
    private MasterItemFusion itemFusion;

    /// <summary>
    /// 制作ハンドラ.
    /// </summary>
    protected FusionDelegate fusionDelegate;

    /// <summary>
    /// 作るのに必要な材料.
    /// </summary>
    private bool isHaveMaterialItem
    {
        get { return this.infoDrawer.IsHaveMaterialItem; }
    }

    /// <summary>
    /// 一回に作成できる数.
    /// </summary>
    private int fusionCount
    {
        get { return this.infoDrawer.FusionCount; }
    }

    /// <summary>
    /// 一度に作れる数.
    /// </summary>
    private int fusionMax
    {
        get { return this.infoDrawer.FusionMax; }
    }

    /// <summary>
    /// 成果物が所持上限に達するかどうか.
    /// </summary>
    private bool isLimitStackItem
    {
        get { return this.infoDrawer.IsLimitStackItem; }
    }

    /// <summary>
    /// リードオンリーかどうか.
    /// </summary>
    private bool isReadOnly
    {
        get { return this.infoDrawer.IsReadOnly; }
    }

    /// <summary>
    /// 合成できるかどうか.
    /// </summary>
    private bool isFusion
    {
        get { return this.infoDrawer.isFusion; }
    }

    private void Awake()
    {
        // Cached in Awake, before Initialize reads any of the drawer properties.
        this.infoDrawer = this.GetComponent<ItemFusionInfoDrawer>();
    }

    /// <summary>
    /// 初期化.
    /// </summary>
    public void Initialize(MasterItemFusion itemFusion, FusionDelegate fusionDelegate, FusionPlace place, bool isReadOnly)
    {
        this.itemFusion = itemFusion;
        this.fusionDelegate = fusionDelegate;
        this.place = place;
        this.initialize();
        // Must run before the isFusion reads below, which take their values from the drawer.
        this.infoDrawer.Initialize(itemFusion, isReadOnly);

        if (this.NumInputObject != null)
        {
            this.NumInputObject.SetActive(this.isFusion);
        }

        foreach (UIWidget widget in this.SemiTransWidgets)
        {
            if (widget != null)
            {
                float alpha;
                // Read-only mode hides the widgets (alpha 0); otherwise they are opaque when
                // making is possible and half transparent when it is not.
                if (isReadOnly == false)
                {
                    alpha = this.isFusion ? 1f : 0.5f;
                }
                else
                {
                    alpha = 0f;
                }

                widget.alpha = alpha;
            }
        }

        this.reflesh();
    }

    /// <summary>
    /// 再描画.
    /// </summary>
    private void reflesh()
    {
        if (this.MessageLabel != null)
        {
            if (this.isReadOnly == false)
            {
                if (this.isFusion)
                {
                    // The kitchen has its own confirm message; every other place uses the general
                    // one.
                    this.MessageLabel.text = this.place == FusionPlace.Kitchen ? SystemText.KitchenMakeConfirmMessage.GetText() : SystemText.ItemFusionMakeConfirmMessage.GetText();

                    this.MessageLabel.color = AbstractRoot.DefaultTextColor;
                }
                else
                {
                    // The stack limit warning wins over a material shortage; when neither applies,
                    // the text is left as it was but still turns warning colored.
                    if (this.isLimitStackItem)
                    {
                        this.MessageLabel.text = SystemText.WarningItemLimit.GetText();
                    }
                    else if (this.isHaveMaterialItem == false)
                    {
                        this.MessageLabel.text = SystemText.ItemFusionMaterialShortage.GetText();
                    }
                    
                    this.MessageLabel.color = AbstractRoot.WarningTextColor;
                }
            }
            else
            {
                this.MessageLabel.text = null;
            }
        }

        if (this.FusionButton != null)
        {
            if (this.isReadOnly == false)
            {
                // Enabled only when making is possible and the count is above zero.
                NGUIUtility.UIButtonSetEnabled(this.FusionButton, this.isFusion && this.fusionCount > 0);
            }
            else
            {
                // Read-only mode hides the button entirely instead of disabling it.
                this.FusionButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 個数入力ボタンを押した.
    /// </summary>
    public void NumInputButtonClick()
    {
        // The current count and the maximum come from the drawer; the entered number comes back
        // through inputFinished.
        this.Root.AddNumInputPanel(NumInputPanel.Mode.ItemFusion, 0, this.fusionCount, this.fusionMax, 0f, 0, this.inputFinished);
        this.playSE("se_ok");
    }

    /// <summary>
    /// 個数入力が完了した.
    /// </summary>
    private void inputFinished(int num)
    {
        // The count lives in the drawer; the redraw updates the message and button for the new
        // count.
        this.infoDrawer.SetFusionCount(num);
        this.reflesh();
    }

    /// <summary>
    /// 作るボタンを押した.
    /// </summary>
    public void FusionButtonClick()
    {
        // Does nothing in read-only mode; the handler is cleared after one call, so it cannot fire
        // twice.
        if (this.isReadOnly == false)
        {
            if (this.fusionDelegate != null)
            {
                this.fusionDelegate.Invoke(this.itemFusion, this.place, this.fusionCount);
                this.fusionDelegate = null;
            }

            this.Close();
        }
    }
}
