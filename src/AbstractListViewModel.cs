/*
 * Runs a list view as an IViewModel. Initialize receives the owning panel, hides the cell template
 * and picks listRoot's UIGrid or UITable as the layout. createCell clones the template under
 * listRoot and records each clone in cellList. A relayout request sets a flag that LateUpdate
 * handles, and also starts a coroutine that waits until the layout's child count matches cellList
 * before repositioning.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 一覧表示系 基底クラス
/// </summary>
public class AbstractListViewModel : MonoBehaviour, IViewModel {
	
	protected AutoMovePanel panel;

	[SerializeField] private UIScrollView ScrollView;
	// ScrollViewのテーブル
	private Transform   scrollViewTable;
	[SerializeField] private GameObject listRoot;
	[SerializeField] private GameObject cellTemplate;
	
	private List<GameObject> cellList;
	
	/// <summary>
	/// Panel表示完了時に呼ばれます。
	/// </summary>
	public virtual void Initialize(IModel panel) {
		// The cast throws InvalidCastException if the model is not an AutoMovePanel.
		this.panel = (AutoMovePanel)panel;

		if(ScrollView != null && cellTemplate != null) {
			// 非表示
			cellTemplate.SetActive(false);
			
			// テーブル
			UIGrid grid = listRoot.GetComponent<UIGrid>();
			if(grid != null){
				scrollViewTable = grid.gameObject.transform;
			}
			else{
				UITable table = listRoot.GetComponent<UITable>();
				if(table != null){
					scrollViewTable = table.gameObject.transform;
				}
			}
		}
	}

	private void reposition() {
		// 再ポジション
		if(scrollViewTable != null) {
			UIGrid grid = scrollViewTable.GetComponent<UIGrid>();
			if(grid != null){
				grid.Reposition();
				return;
			}
			
			UITable table = scrollViewTable.GetComponent<UITable>();
			if(table != null){
				table.Reposition();
				return;
			}
		}
	}

	/// <summary>
	/// トップへ戻る
	/// </summary>
	protected void resetScrollViewPosition() {
		if(ScrollView != null) {
			ScrollView.ResetPosition();
			ScrollView.UpdateScrollbars();
		}
	}
	
	bool resetPositionFlag = false;
	/// <summary>
	/// Each request repositions once, in the late phase of a frame, and then clears the flag.
	/// </summary>
	private void LateUpdate() {
		// UIGrid.UpdatePositionOnFrameのおかしな挙動を避けるのにフレームを遅らせる
		if(resetPositionFlag) {
			reposition();
			resetPositionFlag = false;
		}
	}
	
	bool resetPositionBusy = false;

	private IEnumerator resetPosition() {
		// A call made while a run is still waiting ends at once, so only one wait runs at a time.
		if(!resetPositionBusy) {
			resetPositionBusy = true;
			if(scrollViewTable != null) {
				// 前オブジェクトを削除直後は逆から数えるテーブルの挙動がおかしくなるので、
				// オブジェクトの削除を待ってから_トップのリセットをする
				if(cellList != null && cellList.Count > 0) {
					// Destroyed children stay in childCount until Unity removes them. For example,
					// with 5 old cells destroyed and 3 new ones made, the count stays at 8 until
					// frame end, so the loop yields until it falls to 3.
					while(cellList.Count != scrollViewTable.childCount){
						yield return null;
					}
				}
				reposition();
			}
			resetPositionBusy = false;
		}
	}
	
	/// <summary>
	/// 並び直し(リフレッシュ)
	/// </summary>
	protected void resetPositionCoroutine() {
		resetPositionFlag = true;
		// The coroutine is started only while the component is enabled and its object is active;
		// the LateUpdate flag covers the other case.
		if(enabled && gameObject.activeSelf) {
			StartCoroutine(resetPosition());
		}
	}
	
	protected void stopPositionCoroutine() {
		StopCoroutine(resetPosition());
	}

	/// <summary>
	/// 項目生成
	/// </summary>
	protected GameObject createCell() {
		GameObject result = Instantiate(cellTemplate) as GameObject;
		if(result != null) {
			// Cells go under listRoot, not scrollViewTable; this is the same object only when
			// listRoot holds the grid or table.
			result.transform.parent = listRoot.transform;
			result.transform.localPosition = Vector3.zero;
			result.transform.localScale = Vector3.one;
			// 表示
			result.SetActive(true);
			
			if(cellList == null) {
				cellList = new List<GameObject>();
			}
			// The name index is the count before Add, so numbering restarts at "cell_0" after
			// destroyCellList.
			result.name = "cell_" + cellList.Count;
			cellList.Add(result);
			
			return result;
		}
		return null;
	}
	
	/// <summary>
	/// セルリスト削除
	/// </summary>
	protected void destroyCellList() {
		if(cellList != null) {
			// 前のセルリスト削除
			foreach(GameObject cell in cellList) {
				Destroy(cell);
			}
			cellList.Clear();
		}
	}
}
