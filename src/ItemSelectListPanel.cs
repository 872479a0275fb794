/*
 * Item picker shown as a dialog over the player's bag. Items come from playerData through an
 * optional match predicate plus the type filter, and choosing one either opens a use-confirmation
 * panel or closes at once. Close reports the chosen item, or ItemData.None, to the use delegate
 * and resumes the animals paused in Initialize. A nonzero shopNo adds a shop button that either
 * opens the shop directly or offers an automatic move to the market area.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// ダイアログ上にアイテム選択リストを表示する。
/// </summary>
public class ItemSelectListPanel : ItemListPanel
{
    /// <summary> アイテムを使用する場合に発火するデリゲート </summary>
	public delegate void UseDelegate(ItemData item);
    
    /// <summary>
    /// Extra filter on bag items; when it is null, only the type pulldown filters.
    /// </summary>
    private Predicate<ItemData> match;
    private bool isConfirm;
    private UseDelegate useDelegate;
    protected ItemData toUseItem;

    private GameObject confirmPanel;

	//ショップボタン用追加 Start
	public UIButton ShopButton;
	public GameObject CloseButton;

	//購入毎にショップパネルに戻る設定の為shopNoを失わないように保持
	private uint shopNo;

	//未確認マスターデータでの移動先ハードコーディング
	private const AreaName goShopArea = AreaName.area_marketstreet;
	//ショップボタン用追加 End

	private bool isExistUseDelegate { get { return (useDelegate != null); } }


    private void Start()
    {
        playSE("se_winopen");
    }

	public void Initialize
	(
		Predicate<ItemData> match,
		UseDelegate useDelegate,
		bool isConfirm = true,
		string title = null,
		string message = null,
		uint shopNo = 0,
		AbstractPanel.CloseDelegate closeDelegate = null
	)
	{
		// Paused here with the Item mode and resumed with the same mode in Close.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Item);
        this.match = match;
        this.useDelegate = useDelegate;

		this.shopNo = shopNo;

		this.isConfirm = isConfirm;
		toUseItem = ItemData.None;

		// ショップボタンがある場合の設定
		if (ShopButton != null)
		{
			// With shopNo 0, the shop button is hidden and the close button is moved to x = 0.
			var isShow = isShowShopButton;

			// ショップ情報が取得できない場合は、表示しない。
			ShopButton.gameObject.SetActive(isShow);

			// ショップボタンを表示しない場合は閉じるボタン位置を変更
			if (CloseButton != null && !isShowShopButton)
			{
				// 閉じるボタン位置強制変更
				CloseButton.transform.localPosition = new Vector3(0, CloseButton.gameObject.transform.localPosition.y, CloseButton.gameObject.transform.localPosition.z);
			}

			if (isShow)
			{
				//ボタン文言変更
				var label = ShopButton.GetComponentInChildren<UILabel>();
				if (label != null)
				{
					label.text = isNormalShop ? SystemText.GoMarket.GetText() : SystemText.Shop.GetText();
				}
				if(isChargesShop)
				{
					// 専用ショップ(チャージ)はボタンの背景色変更
					ShopButton.normalSprite = AtlasImage.button_foot_red.GetName();
				}

			}
		}

		//空説明変更
		setNoCellLabelText(SystemText.ItemSelectListNoCell.GetText());

		//表示
		Initialize(null, title, message, closeDelegate);
	}

    /// <summary>
    /// The list is read from the bag on every rebuild, so purchases or uses appear after
    /// RefleshCellList; itemList stays null for this panel.
    /// </summary>
    protected override List<ItemData> getItemList()
    {
        if (match != null)
        {
            var list = playerData.FindBagItemList(match);
            return (list != null) ? list.FindAll(f => { return f.TestSortFlag(typePullDownValue); }) : null;
        }
        else
        {
            return playerData.FindBagItemList(f => { return f.TestSortFlag(typePullDownValue); });
        }
    }


    /// <summary>
    /// The delegate fires once, with toUseItem as set by useItem or the None value from Initialize.
    /// It is then cleared, so a second Close does not fire it again.
    /// </summary>
    public override void Close()
    {
        if (useDelegate != null)
        {
            useDelegate(toUseItem);
            useDelegate = null;
        }
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Item);
        base.Close();
    }

    /// <summary>
    /// アイテム選択を行う。
    /// </summary>
    /// <param name="selectCell"></param>
    public override void SelectCell(ItemListCell selectCell)
	{
		// With no use delegate, a tap only marks the cell; an item that does not exist never
		// triggers use.
		base.SelectCell(selectCell);

		// アイテム使用コールバックが設定されている場合
		if (isExistUseDelegate)
		{
			// アイテム決定時はUseDelegateを通知する
			if (selectItem.IsExist)
			{
				if (isConfirm)
				{
					openConfirmPanel(selectItem);
				}
				else
				{
					useItem(selectItem);
				}
			}
		}
	}

	/// <summary>
	/// アイテムを使用する。
	/// 
	/// </summary>
	/// <param name="item"></param>
	protected void useItem(ItemData item)
    {
        // The item is stored before Close so that the delegate fired there receives it.
        toUseItem = item;
        Close();
    }

    private void openConfirmPanel(ItemData item)
    {
        // A confirm panel is opened only while none is held, and its use button calls useItem.
        if (this.confirmPanel == null)
        {
            this.confirmPanel = Root.AddItemUseConfirmPanel
            (
                item,
                useItem,
                item.UseConfirmText,
                item.UseButtonText,
                null,
                null,
                null
            );
        }
    }


	//ショップボタン用追加 Start


	/// <summary>
	/// ショップボタンを表示するかどうかの判定
	/// </summary>
	private bool isShowShopButton { get { return shopNo != 0; } }

	/// <summary>
	/// 通常ショップ(商店街)かどうか
	/// </summary>
	private bool isNormalShop { get { return ShopData.IsNormalShop(shopNo); } }

	/// <summary>
	/// 専用ショップ(チャージ)かどうか
	/// </summary>
	private bool isChargesShop { get { return ShopData.IsChargesShop(shopNo); } }

	/// <summary>
	/// ショップボタンを押したとき
	/// </summary>
	public void ShopButtonClick()
	{
		if (isShowShopButton)
		{
			playSE("se_ok");
			if (isNormalShop)
			{
				// 経由していく必要があるショップなら自動移動ダイアログに入る
				var message = string.Format(SystemText.AutoMoveConfirmFormat.GetText(), AreaData.GetAreaName(goShopArea));

				// The alert buttons reach this object's methods by their name strings, so those
				// strings must match the method names.
				Root.AddAlertPanel
				(
					AbstractRoot.AlertType.Normal,
					message,
					new AlertPanel.ButtonParam[]
					{
						new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
						new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "goShopButtonClick", true, AtlasImage.button_foot_green)
					},
					null,
					true
				);
			}
			else
			{
				// 経由していく必要が無いショップならそのまま開く
				Root.AddShopPanel(shopNo, shopClosed);
			}

		}
	}

	/// <summary>
	/// Rebuilds the list after the shop closes, since the bag may have changed.
	/// </summary>
	private void shopClosed()
	{
        RefleshCellList();
    }


	/// <summary>
	/// ショップボタンを押した後の自動実行処理
	/// </summary>
	private void goShopButtonClick()
	{
		playSE("se_ok");
		// The automatic move starts before this panel closes, so Close still reports whatever
		// toUseItem holds, None unless an item was used.
		playerData.StartAutoMove(goShopArea);
		Close();
	}

	//ショップボタン用追加 End
}
