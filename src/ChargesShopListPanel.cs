/*
 * Builds and runs the charges shop list. Initialize pauses animals if no shop pause is active yet,
 * sets up the common parts, and finds an optional CellTemplate2 for ad-currency rows. It then
 * selects tab 1 and creates one cell per matching MasterShop record. When a cell is selected, an
 * ad-currency article is bought at once, with an alert if that fails; any other article opens one
 * buy confirmation panel, whose close callback clears the stored reference. Close resumes the
 * animals only when this panel did the pausing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class ChargesShopListPanel : AbstractListPanel
{
	private ShopData shopData;
	private GameObject confirmPanel = null;
	public GemCountLabel GemCountLabel;
	/// <summary>
	/// Set only when Initialize itself starts the shop pause, so Close does not resume a pause that
	/// was already active before this panel opened.
	/// </summary>
	private bool isPauseStart = false;

	//現在のタブ
	private int currentTab;

	/// <summary>
	/// Template for ad-currency rows, found as a child named CellTemplate2 of scrollViewTable; it
	/// stays null when that child is absent.
	/// </summary>
	protected GameObject cellTemplate2 = null;

	/// <summary>
	/// お店の初期化
	/// </summary>
	/// <param name="shop">お店の情報</param>
	/// <param name="closeDelegate">閉じたときのデリゲート</param>
	public void Initialize(ShopData shop,CloseDelegate closeDelegate)
	{
		// 商店が開かれたら銅貨を落としていた動物を止める
		if (WorldData.IsPauseShop == false) {
			WorldData.PauseAllAnimals (WorldData.PauseMode.Shop);
			isPauseStart = true;
		}
		ValbenixGem.SetReady();

		this.closeDelegate = closeDelegate;
		shopData = shop;

		this.addCommonParts(shopData.ShopName,true, true);
		this.setNoCellLabelText(SystemTextExt.GetText(SystemText.ListNoCell));
		this.initialize();

		// 広告用セルテンプレートの取得
		if (this.IsInitialize && this.scrollViewTable != null) {
			var trans = this.scrollViewTable.transform.Find ("CellTemplate2");
			if (trans != null) {
				cellTemplate2 = trans.gameObject;
				// The template is hidden so it never shows as a row itself; createCell clones it
				// for ad-currency records.
				cellTemplate2.SetActive (false);
			}
		}

		// 開いたときはタブ1に設定する
		this.changeTab (1,false);

		// リストの作成
		this.createCellList();

		if (this.GemCountLabel != null)
		{
			this.GemCountLabel.Initialize (SystemTextExt.GetText (SystemText.HaveGemFormat), gemCountChanged);
		}

		// The guide panel is added only when quest 99 is completed and the shop id is 100.
		if (playerData.IsCompletedQuest(99) &&
			shop.ShopId == 100 ) {	// チャージショップ
				Root.AddShopGuidePanel(MasterLocalNotice.CategoryType.ShopCharges);
		}
	}

	/// <summary>
	/// リストセルの作成
	/// </summary>
	protected override void createCellList()
	{
		// The loop below runs over a new list holding the same records as ListShop.
		List<MasterShop> temp = new List<MasterShop>(this.shopData.ListShop);

		// リストにセルを追加
		if (temp != null)
		{
			// 現在のタブを選んで操作
			foreach (MasterShop ms in temp) {
				// Tab 1 shows only records whose Tab is 1, while tab 2 shows every record. For
				// example, a record with Tab 1 appears on both tabs, and a record with Tab 2
				// appears only on tab 2.
				if ((ms.Tab == currentTab) || (currentTab == 2)) {
					createCell(ms);
				}
			}
		}

		updateNoCellLabel();
	}


	private void createCell (MasterShop shop)
	{
		GameObject go;
		// Ad-currency records are cloned from cellTemplate2 into scrollViewTable; all others use
		// the default template.
		if (shop.IsAdCurrency) {
						go = createCell (cellTemplate2, scrollViewTable);
				} else {
						go = createCell ();
				}
		if (go != null)
		{
			ChargesShopListCell cell = go.GetComponent<ChargesShopListCell>();
			if (cell != null)
			{
				cell.Initialize(this,shop);
			}
		}
	}

	/// <summary>
	/// 破棄
	/// </summary>
	public override void Close ()
	{
		// Mirrors isPauseStart from Initialize, so the pause is lifted only by the panel that set
		// it.
		if (isPauseStart) {
			// 商店が閉じられたら銅貨を落としていた動物を再開させる
			WorldData.ResumeAllAnimals (WorldData.PauseMode.Shop);
		}
		base.Close ();
	}

	/// <summary>
	/// Gemの数が変更されたときに呼ばれる
	/// </summary>
	private void gemCountChanged()
	{
	}

	public void GemBuyButtonClick()
	{
		Root.AddGemBuyListPanel();
		playSE("se_ok");
	}

	public void ItemDetailsButtonClick ()
	{
		Root.AddWebPanel (GameSystem.URLType.ItemDetails);
		playSE ("se_ok");
	}

	public void SelectCell(ChargesShopListCell cell)
	{
		// Ad-currency articles skip the confirmation panel and go straight to ShopData.Buy. When
		// it returns false, an alert with a single close button is shown and se_cancel is played.
		if (cell.Shop.IsAdCurrency) {
						if (ShopData.Buy (playerData, cell.Shop)) {
			
						} else {
								//広告を表示できないメッセージ
								Root.AddAlertPanel (AbstractRoot.AlertType.Normal, SystemTextExt.GetText (SystemText.CannotAdShow), new AlertPanel.ButtonParam (SystemTextExt.GetText (SystemText.Close), null, null, true, AtlasImage.button_foot_green));
								playSE ("se_cancel");
						}
		} else {
		
				// While a confirmation panel is open, further selections are ignored;
				// confirmPanelClosed resets the reference so a new one can open.
				if (this.confirmPanel == null) {
						//cellをお店で購入確認画面に渡す
						this.confirmPanel = Root.AddShopBuyConfirmPanel (cell.Shop, confirmPanelClosed);
				}
		}
	}

	// 購入確認画面が閉じられたときに呼ばれる
	private void confirmPanelClosed()
	{
		confirmPanel = null;
	}

	/// <summary>
	/// タブ1押下
	/// </summary>
	public void Tab1ButtonClick()
	{
		changeTab (1,true);
	}
	/// <summary>
	/// タブ2押下
	/// </summary>
	public void Tab2ButtonClick()
	{
		changeTab (2,true);
	}

	/// <summary>
	/// タブの切り替え処理
	/// </summary>
	/// <param name="tab">タブ番号</param>
	/// <param name="isReflesh">リストを更新するか</param>
	private void changeTab(int tab,bool isReflesh)
	{
		// Selecting the current tab does nothing, with no refresh and no sound. currentTab starts
		// at 0, so the call from Initialize always switches to tab 1. There it passes false, since
		// createCellList runs right after it. Toggle indexes are zero-based: tab 1 maps to toggle
		// 0.
		if (tab != currentTab)
		{
			this.currentTab = tab;
			this.toggleController.SetActiveToggle(tab - 1);

			if (isReflesh)
				RefleshCellList();
			playSE("se_tab");
		}
	}
}
