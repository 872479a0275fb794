/*
 * Shows the result of a delivery: the delivered input items, the local and total points before and
 * after the gain, and, on close, a summary of any items received. Animals are paused in Etc mode
 * from Initialize until Close.
 */
using System;
using UnityEngine;

public class DeliveryResultPanel : AbstractPanel {
	/// <summary>
	/// Before and after values: local 120 with Point 30 gives "120→150".
	/// </summary>
	private const string pointFormat = "{0}→{1}";

	[SerializeField]
	ItemInfoDrawer[] itemInfoArray;
	[SerializeField]
	UITable table;

	HumanData.ResultDelivery result;

	public UILabel PointLocalLabel;
	public UILabel PointTotalLabel;

	bool isExistInput {
		get {
			return result.ListInput != null && result.ListInput.Length > 0;
		}
	}

	bool isExistOutput {
		get {
			return result.ListOutput != null && result.ListOutput.Count > 0;
		}
	}

	public ItemData OutputItem1 {
		get {
			return result.ListOutput != null && result.ListOutput.Count > 0 ? result.ListOutput[0] : ItemData.None;
		}
	}

	public ItemData OutputItem2 {
		get {
			return result.ListOutput != null && result.ListOutput.Count > 1 ? result.ListOutput[1] : ItemData.None;
		}
	}

	void Start(){
		playSE("se_get");
	}

	public void Initialize(HumanData.ResultDelivery result, int local, int total) {
		initialize();
		
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		
		this.result = result;
		
		// Each drawer shows one input item in order. Drawers beyond the input count are hidden,
		// and inputs beyond the drawer count are not shown. The table is repositioned afterwards
		// so the layout follows the active rows.
		for (int i = 0; i < itemInfoArray.Length; i++) {
			if (i < result.ListInput.Length) {
				itemInfoArray[i].gameObject.SetActive(true);
				itemInfoArray[i].Initialize(result.ListInput[i]);
			} else {
				itemInfoArray[i].gameObject.SetActive(false);
			}
		}
		
		table.Reposition();
		
		if (PointLocalLabel != null) {
			string pointText = string.Format(pointFormat, local, local + result.Point);
			PointLocalLabel.text = string.Format(SystemText.YearPointLabelFormat.GetText(), pointText);
		}
		
		if (PointTotalLabel != null) {
			string pointText = string.Format(pointFormat, total, total + result.Point);
			PointTotalLabel.text = string.Format(SystemText.TotalPointLabelFormat.GetText(), pointText);
		}
	}

	/// <summary>
	/// Joins one formatted entry per output item with the separator between entries, then appends
	/// the closing report text; two items give entry1, separator, entry2, report. Returns null when
	/// there is no output.
	/// </summary>
	string getResultOutputMessage() {
		var outputItems = result.ListOutput;
		if (outputItems != null && outputItems.Count > 0) {
			string itemStr = string.Empty;
			string kugiriStr = SystemText.KugiriDelivery.GetText();
			string whatStr = SystemText.WhatDelivery.GetText();
			
			foreach (var item in outputItems) {
				if (!string.IsNullOrEmpty(itemStr)) {
					itemStr += kugiriStr;
				}
				itemStr += string.Format(whatStr, item.Name, item.Count);
			}
			
			itemStr += SystemText.ReportDelivery.GetText();
			
			return itemStr;
		}
		return null;
	}
	
	/// <summary>
	/// With outputs, the summary alert is shown and this panel is disabled, and closing that alert
	/// then closes the panel. Without outputs, the base close runs at once.
	/// </summary>
	public override void CloseButtonClick() {
		string resultText = getResultOutputMessage();
		if (resultText != null) {
			playSE("se_cancel");
			Root.AddAlertPanel(AbstractRoot.AlertType.Normal, resultText, 
				new AlertPanel.ButtonParam(SystemText.Close.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green));
			PanelEnabled = false;
		} else {
			base.CloseButtonClick();
		}
	}
	
	protected override void alertCloseButtonClick() {
		base.alertCloseButtonClick();
		Close();
	}
	
	public override void Close() {
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}
}
