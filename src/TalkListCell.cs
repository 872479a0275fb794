/*
 * Shows one entry of the talk history. Initialize fills the label with text from
 * AbstractWidget.GetKinsokuText. When size-following widgets are set, it re-anchors them and fits
 * the BoxCollider to the new widget bounds. Reflesh runs from Initialize and every frame. It asks
 * the parent panel whether this entry is the newest, and shows the tap icon only then and only
 * while no choice is pending. Clicks go on to the panel.
 */
using System;
using UnityEngine;

/// <summary>
/// 会話リストのセル
/// </summary>
public class TalkListCell : AbstractListCell {
	public UILabel MessageLabel;	//メッセージラベル
	public GameObject TapIcon;

	private TalkPanel parentPanel;	//親パネルの参照
	private TalkPanel.TalkHistory history;	//会話履歴(循環参照なので気をつける)

	private bool isCurrentHistory = false;	//最新の会話履歴
	
	public UIWidget[] VariableSizeWidget;
	
	public int Index {
		get {
			return history.Index;
		}
	}
	
	public bool IsCurrentHistory {
		get {
			return isCurrentHistory;
		}
	}

	void Update() {
		Reflesh();
	}
	
	public void Initialize(TalkPanel parentPanel, TalkPanel.TalkHistory history) {
		this.parentPanel = parentPanel;
		this.history = history;
		if (MessageLabel != null) {
			MessageLabel.text = AbstractWidget.GetKinsokuText(MessageLabel, history.Message);

			// メッセージラベル高さに応じて, コントロールサイズ変更
			if (VariableSizeWidget != null) {
				MessageLabel.ResizeCollider();
				
				// サイズ・位置を、更新
				for (int i=0; i<VariableSizeWidget.Length; i++) {
					VariableSizeWidget[i].ResetAndUpdateAnchors();
					VariableSizeWidget[i].ResizeCollider();
				}

				// 当たり判定ボックスも更新する
				BoxCollider box = gameObject.GetComponent<BoxCollider>();
				if (box != null) {
					Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(gameObject.transform);
					box.size = bounds.size;
					box.center = bounds.center;
				}
			}
		}
		Reflesh();
	}

	public void Reflesh() {
		// The panel compares this object by reference with the first entry of its history list, so
		// only the cell built from that exact object counts as current.
		isCurrentHistory = parentPanel.IsCurrentHistory(history);

		if (this.TapIcon != null) {
			if (isCurrentHistory && parentPanel.IsWaitChoice == false) {
				TapIcon.SetActive(true);
			} else {
				TapIcon.SetActive(false);
			}
		}
	}

	/***************************************************************************
	// 外部インターフェイス
	/***************************************************************************/
	public override void OnClick() {
		parentPanel.SelectCell(this);
	}
}
