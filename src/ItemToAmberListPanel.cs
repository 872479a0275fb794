/*
 * Trades bag items that can be delivered for Amber into a currency item. Each confirmed trade
 * removes the items from the bag at once, while the earned currency gathers in getCurrency and is
 * added to the bag only in Close, followed by a save. The list pages 30 cells at a time, and the
 * currency label shows the owned amount plus the pending amount.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// アイテムをAmberに再配布するパネル。
/// </summary>
public class ItemToAmberListPanel : ItemPageListPanel
{
    public UILabel CurrencyLabel;

    private GameObject confirmPanel;

    private ItemData exchangeItem;
    private uint currencyId;
    /// <summary>
    /// Holds pending currency that is not yet in the bag; its Count grows with each trade.
    /// </summary>
    private ItemData getCurrency;

    /// <summary>
    /// 現在所持している通貨個数
    /// </summary>
    private int currencyHaveCount { get { return playerData.CountItem(currencyId); } }

    /// <summary>
    /// 現在所持している通貨個数(再配布アイテム)
    /// </summary>
    private int currencyCount { get { return currencyHaveCount + getCurrency.Count; } }

    private string currencyName { get { return getCurrency.Name; } }

    /// <summary>
    /// 特殊なページング可能数 30セル
    /// </summary>
    protected override int cellLimit { get { return 30; } }

    private void Start()
    {
        playSE("se_winopen");
    }

    public void Initialize(uint currencyId, AbstractPanel.CloseDelegate closeDelegate = null)
    {
		//閉じるコールバック設定
		this.closeDelegate = closeDelegate;

		WorldData.PauseAllAnimals(WorldData.PauseMode.Shop);

        this.currencyId = currencyId;
        // Starts at 0, so currencyCount equals the owned amount until the first trade.
        getCurrency = new ItemData(currencyId, 0);

        updateCurrencyInfo();
		addCommonParts(SystemText.AmberDeliveryTitle.GetText(), enableFooter: true);

		setNoCellLabelText(SystemText.ItemListNoCell.GetText());

        //初期化
        base.initialize();
        // Calls the base initialize and createCellList directly instead of
        // ItemListPanel.Initialize, so the list comes only from getItemList.
        base.createCellList();
    }

    protected override List<ItemData> getItemList()
    {
        return playerData.FindBagItemList(f => { return (f.IsCanDelivery(ItemPointType.Amber) && f.TestSortFlag(typePullDownValue)); });
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Shop);

        //獲得通貨の反映
        if (getCurrency.Count > 0)
        {
            // Saving, enabling increase, adding, the KPI report and disabling happen in this
            // order, and only when something was earned.
            WorldData.SavePC(true, false);
            UserItem.IsEnableIncrease = true; //ズルしてアイテム追加
            playerData.AddItem(getCurrency);
            //KPI送信
            ValbenixKPI.SendRecycle(0, getCurrency);
            UserItem.IsEnableIncrease = false; //閉める
            GameSystem.Instance.StartSaveProc(cbSaveOk, cbSaveNg, true, true);
        }

        base.Close();
    }

    /// <summary>
	/// アイテム選択を行う。
	/// </summary>
    /// <param name="selectCell"></param>
    public override void SelectCell(ItemListCell selectCell)
    {
        // The base SelectCell is not called, so no selection mark is redrawn.
        this.selectCell = selectCell;

        if (this.confirmPanel == null)
        {
			var item = selectCell.Item;

			// ポイント変換個数は通貨の上限を加味して所有数を設定する

			// ポイント変換可能数
			var deliveryCount = playerData.CountItem(item.Id);
			if(item.Point > 0)
			{
				// ポイント変換可能数はスタックで変換できる通貨数に加味する
				var overPoint = playerData.RemainingStackItem(currencyId, currencyCount);
				var overItem = overPoint / item.Point;
				// The trade cap is the smaller of the owned count and the currency room divided by
				// the point value. For example, Point 10, RemainingStackItem 95 and 20 owned give
				// Math.Min(9, 20) = 9.
				deliveryCount = Math.Min(overItem, deliveryCount);
			}

            this.confirmPanel = Root.AddItemDeliveryConfirmPanel
            (
                item,
                1,
                deliveryCount,
                currencyCount,
				0, //再配布先はAmberのみ
                confirmDeliveryFinished
            );
        }
    }

    /// <summary>
    /// 通貨情報表示更新
    /// </summary>
    private void updateCurrencyInfo()
    {
        if (CurrencyLabel != null)
        {
            CurrencyLabel.text = string.Format(SystemText.HaveCurrencyFormat.GetText(), currencyName, currencyCount);
        }
    }

    private void confirmDeliveryFinished(ItemData item)
    {
        confirmPanel = null;
        exchangeItem = item;

        // 通貨獲得パネルを開く
        ItemData getHaveCurrency = new ItemData(currencyId, item.Point * item.Count);

        // The grant panel shows Point times Count of currency, so 3 items at 10 points show 30.
        Root.AddItemGetPanel(getHaveCurrency, itemGetFinished);
    }

    private void itemGetFinished()
    {
        var item = exchangeItem;
        if (item.IsExist)
        {
            // Items leave the bag here, while the matching currency only joins getCurrency.
            playerData.AddItem(item.Id, -item.Count, false);
            getCurrency.Count += item.Point * item.Count;

            RefleshCellList();
            updateCurrencyInfo();
        }
    }

    private void cbSaveOk() { }
    private void cbSaveNg() { }



}
