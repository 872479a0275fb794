/*
 * Runs a panel that holds an NGUI scroll view whose cells are cloned from a hidden "CellTemplate"
 * child. initialize finds the layout child ("Grid", or else "Table") and the template. A subclass
 * fills the list by overriding createCellList and calling createCell, which records each clone in
 * cellList. RefleshCellList destroys the old cells, rebuilds them (after a short Invoke delay, or
 * at once when time is paused), then repositions the layout and scrolls back to the top. The
 * no-cell label is shown or hidden from whether cellList has any entries.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AbstractListPanel : AbstractPanel {
	
	protected bool isInitialize = false;
	public bool IsInitialize {
		get { return isInitialize; }
	}

	/// <summary>
	/// スクロールビュー
	/// </summary>
	public UIScrollView ScrollView;
	/// <summary>
	/// 項目なし表示ラベル
	/// </summary>
	public UILabel NoCellLabel;
	/// <summary>
	/// ScrollViewのテーブル
	/// </summary>
	protected Transform scrollViewTable;
	/// <summary>
	/// セルのテンプレート
	/// </summary>
	protected GameObject cellTemplate;
	/// <summary>
	/// セルリスト
	/// </summary>
	protected List<GameObject> cellList;

	protected AbstractListPanel() {}

	/// <summary>
	/// 初期化
	/// </summary>
	override protected void initialize() {
		base.initialize();
		
		// The label starts hidden; updateNoCellLabel decides later whether to show it.
		noCellLabelActive = false;
		
		if(ScrollView != null) {
			// "Grid"子オブジェクト取得
			scrollViewTable = ScrollView.transform.Find("Grid");
			if(scrollViewTable == null){
				// "Grid"がなければ"Table"子オブジェクト取得
				scrollViewTable = ScrollView.transform.Find("Table");
			}
			if(scrollViewTable != null) {
				// "CellTemplate"子オブジェクト取得
				Transform template = scrollViewTable.transform.Find("CellTemplate");
				if(template != null) {
					cellTemplate = template.gameObject;
					// 非表示
					cellTemplate.SetActive(false);
				}
			}
			
			// The vertical scrollbar's collider is destroyed, so the scrollbar no longer receives
			// input hits.
			if(ScrollView.verticalScrollBar != null) {
				Collider collider = ScrollView.verticalScrollBar.GetComponent<Collider>();
				if(collider != null) {
					Destroy(collider);
				}
			}
	
	        // isInitialize becomes true only when ScrollView is assigned.
	        isInitialize = true;
    	}
	}
	
	override protected void setPanelEnabled(bool enabled) {
		base.setPanelEnabled(enabled);
		if(ScrollView != null) {
			// The scroll view's own UIPanel is switched together with this panel.
			ScrollView.panel.enabled = enabled;
		}
	}
	
	/// <summary>
	/// 垂直スクロールバー
	/// </summary>
	protected GameObject verticalScrollBar {
		get {
			if(ScrollView != null && ScrollView.verticalScrollBar != null) {
				return ScrollView.verticalScrollBar.gameObject;
			}
			return null;
		}
	}
	
	//------------------------------------------------------------------------------------------
	// 項目なし表示
	//------------------------------------------------------------------------------------------
	
	/// <summary>
	/// セルが存在するか
	/// </summary>
	protected bool isExistCell {
		get {
			// This is false when the list has not been created yet as well as when it is empty.
			if(cellList != null && cellList.Count > 0) {
				return true;
			}
			return false;
		}
	}
	
	/// <summary>
	/// Noセル表示時の文字を指定
	/// </summary>
	/// <param name="text">表示する文字列</param>
	protected void setNoCellLabelText(string text) {
		if(NoCellLabel != null) {
			NoCellLabel.text = text;
		}
	}
	
	/// <summary>
	/// Noセル表示フラグ
	/// </summary>
	protected bool noCellLabelActive {
		get { return (NoCellLabel != null) ? NoCellLabel.gameObject.activeSelf : false; }
		set {
			if(NoCellLabel != null) {
				NoCellLabel.gameObject.SetActive(value);
			}
		}
	}
	
	/// <summary>
	/// Noセル表示の更新
	/// </summary>
	protected void updateNoCellLabel() {
		// Noセル更新(項目0ならNoセル表示)
		if(isExistCell){
			noCellLabelActive = false;
		}
		else{
			noCellLabelActive = true;
		}
	}
	
	//------------------------------------------------------------------------------------------
	// セル
	//------------------------------------------------------------------------------------------
	
	/// <summary>
	/// セルの親オブジェクト取得
	/// </summary>
	protected UIGrid scrollViewGrid {
		// Returns null when there is no table or when the table uses UITable rather than UIGrid.
		get { return (scrollViewTable != null) ? scrollViewTable.GetComponent<UIGrid>() : null; }
	}
	
	/// <summary>
	/// 名前順で降順にソート
	/// </summary>
	protected void cellCustomSortByNameDesc() {
		if(scrollViewTable != null) {
			UIGrid grid = scrollViewTable.GetComponent<UIGrid>();
			NGUIUtility.UIGridCustomSortByNameDesc(grid);
		}
	}
	
	/// <summary>
	/// 一番上までスクロールを戻す
	/// </summary>
	protected virtual void resetScrollViewPosition() {
		if(ScrollView != null) {
			ScrollView.ResetPosition();
			ScrollView.UpdateScrollbars();
		}
	}
	
	protected void updateScrollViewPosition() {
		if(ScrollView != null) {
			ScrollView.UpdatePosition();
			ScrollView.UpdateScrollbars();
		}
	}

	/// <summary>
	/// ScrollViewの再読み込み
	/// </summary>
	protected void refleshScrollView() {
		// 再ポジション
		if(scrollViewTable != null) {
			// UIGrid is preferred; a UITable is used only when the child has no grid.
			UIGrid grid = scrollViewTable.GetComponent<UIGrid>();
			if(grid != null){
				grid.Reposition();
			}
			else{
				UITable table = scrollViewTable.GetComponent<UITable>();
				if(table != null){
					table.Reposition();
				}
			}
		}
		
		// トップへ戻る
		resetScrollViewPosition();
		
		// リサイズ
		ScrollView.gameObject.SetActive(false);
		ScrollView.gameObject.SetActive(true);
	}

	/// <summary>
	/// ScrollViewの再読み込み
	/// </summary>
	public void RefleshScrollView() {
		refleshScrollView();
	}
	
	/// <summary>
    /// セルの数を返す
    /// </summary>
    public int CellCount {
		// Returns 0 before the first createCell call.
		get { return (cellList != null) ? cellList.Count : 0; }
	}
	
	/// <summary>
	/// 任意のセルを返す
	/// </summary>
	/// <param name="ofs">オフセット</param>
	protected GameObject getCell(int ofs) {
		// Returns null when ofs is at or past the end of the list.
		if(cellList != null && cellList.Count > ofs){ return cellList[ofs]; }
		return null;
	}
	
	/// <summary>
	/// セルを生成
	/// </summary>
	/// <param name="cellTemplate">セルのテンプレート</param>
	/// <param name="parent">親オブジェクト</param>
	protected GameObject createCell(GameObject cellTemplate, Transform parent) {
		GameObject result = Instantiate(cellTemplate) as GameObject;
		if(result != null) {
			result.transform.parent = parent;
			result.transform.localPosition = Vector3.zero;
			result.transform.localScale = Vector3.one;
			// 表示
			result.SetActive(true);
			
			if(cellList == null) {
				cellList = new List<GameObject>();
			}
			// Each name comes from the count before Add, so the third cell is "cell_2". After
			// destroyCellList clears the list, numbering starts again at "cell_0".
			result.name = "cell_" + cellList.Count;
			cellList.Add(result);
			
			return result;
		}
		return null;
	}
	
	/// <summary>
	/// セルを生成
	/// </summary>
	protected virtual GameObject createCell() {
		// Both the template and the table come from initialize, so this needs initialize to have
		// found them.
		return createCell(cellTemplate, scrollViewTable);
	}
	
	/// <summary>
	/// セルリスト生成
	/// </summary>
	protected virtual void createCellList() {
		
	}

	/// <summary>
	/// 項目リスト削除
	/// </summary>
	protected void destroyCellList() {
		if(cellList != null) {
			// 前の項目削除
			foreach(GameObject cell in cellList) {
				Destroy(cell);
			}
			// The list is cleared at once, but Unity completes the Destroy calls only at the end
			// of the frame.
			cellList.Clear();
		}
	}
	
	/// <summary>
	/// 項目リスト更新
	/// </summary>
	protected void refleshCellList() {
		// 項目リスト生成
		createCellList();
		// ScrollViewリフレッシュ
		refleshScrollView();
	}
	
	/// <summary>
    /// 項目リスト更新
    /// </summary>
    public virtual void RefleshCellList() {
		// 項目リスト削除
		destroyCellList();
		
		// Time.timeScale == 0 の時に Invoke が動かなくなる
		if(Time.timeScale > 0){
			// The rebuild is called by name after 0.01 s of scaled time, so it runs in a later
			// frame, once the destroyed cells are gone.
			Invoke("refleshCellList", 0.01f);
		}
		else{
			// １フレームおくと項目サイズやスクロールがおかしくなるので直に更新
			refleshCellList();
		}
	}
	
	/// <summary>
	/// 溢れた項目を削除
	/// </summary>
	/// <param name="count">余分なオブジェクトのインデックス値</param>
	protected void removeOverCells(int count) {
		// For example, with 5 cells and a count of 3, indices 4 and then 3 are removed. Null
		// entries are skipped and stay in the list.
		if(cellList != null && cellList.Count > count){
			// 後ろから削除していく
			for(int i = cellList.Count - 1; i >= count; i--){
				GameObject obj = cellList[i];
				if(obj != null){
					cellList.Remove(obj);
					Destroy(obj);
				}
			}
		}
	}
}
