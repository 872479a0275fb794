/*
 * Lists one cell per gem pack in Unity5Purchase.ListGems and runs a yes/no purchase confirmation.
 * SelectCell stores the chosen cell in currentGem and opens an alert whose buttons call
 * cancelBuyGem or yesBuyGem on this object. The pause panel is disabled in Initialize and enabled
 * again in Close.
 */
using UnityEngine;

public class GemBuyListPanel : AbstractListPanel
{
	public GemCountLabel GemCountLabel;

	/// <summary>
	/// Set by SelectCell and cleared by both alert handlers, so it refers to a pack only while the
	/// confirmation is open.
	/// </summary>
	private GemBuyListCell currentGem = null;

	public void Initialize(CloseDelegate closeDelegate = null)
	{
		GameSystem.SetDisablePausePanel();

		this.closeDelegate = closeDelegate;
		this.addCommonParts(SystemTextExt.GetText(SystemText.BuyGem), true, true);
		this.initialize();

		// リストの作成
		this.createCellList();

		if (this.GemCountLabel != null)
		{
			this.GemCountLabel.Initialize (SystemTextExt.GetText (SystemText.HaveGemFormat), gemCountChanged);
		}
	}

	protected override void createCellList()
	{
		foreach (Unity5Purchase.GemPack vg in Unity5Purchase.ListGems)
		{
			GameObject goGem = this.createCell();
			if (goGem != null)
			{
				GemBuyListCell cell = goGem.GetComponent<GemBuyListCell>();
				if (cell != null)
				{
					cell.Initialize(this,vg);
				}
			}
		}
	}

	public void SelectCell(GemBuyListCell cell)
	{
		currentGem = cell;
		string text = string.Format (SystemTextExt.GetText (SystemText.GemBuySureMessage5),cell.VirtualGem.Name,cell.VirtualGem.StringPrice);
		// The buttons name their handlers as strings on this GameObject, so renaming cancelBuyGem
		// or yesBuyGem breaks the alert.
		Root.AddAlertPanel (AbstractRoot.AlertType.Normal, text,
			new AlertPanel.ButtonParam[] {
				new AlertPanel.ButtonParam (SystemTextExt.GetText (SystemText.No), base.gameObject, "cancelBuyGem", true, AtlasImage.button_foot_green),
				new AlertPanel.ButtonParam (SystemTextExt.GetText (SystemText.Yes), base.gameObject, "yesBuyGem", true, AtlasImage.button_foot_green)
			},
			SystemTextExt.GetText (SystemText.GemBuySureTitle));
	}

	private void cancelBuyGem()
	{
		this.currentGem = null;
		playSE("se_cancel");
	}

	private void yesBuyGem()
	{
		// If OnBuy throws, the loading panel is not added and AutoNowLoading is left as it was;
		// currentGem is still cleared and se_ok still plays.
		try{
			this.currentGem.VirtualGem.OnBuy();
			Root.AddNowLoadingPanel();
			Root.AutoNowLoading = false;
		}catch(System.Exception){
		}
		this.currentGem = null;
		playSE("se_ok");
	}


	public void LegalButtonClick()
	{
		// ウェブパネル開く	
		Root.AddWebPanel(GameSystem.URLType.Regal);
		playSE("se_ok");
	}


	private void gemCountChanged()
	{
	}

	public override void Close ()
	{
		base.Close ();
		// Re-enabled after base Close, pairing with the disable call in Initialize.
		GameSystem.SetEnablePausePanel();
	}
}
