/*
 * Shows a scrollable list of ItemData as ItemListCell rows, filtered by a type pulldown and
 * ordered by a sort pulldown. Initialize stores the source list and sets up both pulldowns before
 * the base initialization, so their selected values exist by then. It then builds cells from
 * getItemList, which subclasses override to change where items come from. The pulldown change
 * handlers turn the shown label text back into an enum value and rebuild the cells through
 * RefleshCellList. The chosen cell is held in selectCell, and selectItem reads the item from it,
 * giving ItemData.None when nothing is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// アイテム選択リストパネル
/// </summary>
public class ItemListPanel : AbstractListPanel
{
	public UILabel MessageLabel;

    /// <summary>
    /// 現在の選択中Cell
    /// </summary>
    protected ItemListCell selectCell;

    /// <summary>
    /// 表示アイテムリスト
    /// </summary>
    protected List<ItemData> itemList;


    /// <summary> プルダウンのソート種類 </summary>
    public UIPopupList TypePullDown;

    /// <summary> プルダウンのソート選択値 </summary>
    protected ItemSortFlags typePullDownValue;

    /// <summary> プルダウンの並び替え選択値 </summary>
    public UIPopupList SortPullDown;

    /// <summary> プルダウンのコンテンツ並び方の種類 </summary>
    protected enum SortPullDownCategory
    {
        TypeAscending,	// 分類(昇順)
        TypeDescending,	// 分類(降順)
        CountAscending,	// 個数(昇順)
        CountDescending,// 個数(降順)
    }

    /// <summary> プルダウンのソート選択値 </summary>
    protected SortPullDownCategory sortPullDownValue;
    /// <summary>
    /// Each flag starts true and is cleared by the first call of its change handler, which then
    /// returns without refreshing; every later call does the full update.
    /// </summary>
    protected bool isFirstValueChangeTypePullDown = true;
    private bool isFirstValueChangeSortPullDown = true;


    /// <summary> 現在の選択アイテム </summary>
    protected ItemData selectItem { get { return (selectCell != null) ? selectCell.Item : ItemData.None; } }

    /// <summary> 現在の選択アイテム </summary>
    public ItemData SelectItem { get { return selectItem; } }

    /// <summary>
    ///  指定アイテムが現在選択中かどうか。
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    public virtual bool IsSelected(ItemData item) { return (item.IsExist && this.selectItem.Id == item.Id); }


    /// <summary>
    /// 初期化処理
    /// </summary>
    protected override void initialize()
    {
        // Both pulldowns are set up before base.initialize, so typePullDownValue and
        // sortPullDownValue already hold real choices when cells are first built.
        this.initializeTypePullDown();
        this.initializeSortPullDown();
        base.initialize();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void Initialize(List<ItemData> list, string title = null, string message = null, AbstractPanel.CloseDelegate closeDelegate = null)
	{
        // The list is held by reference, so addItem changes the caller's list, and getItemList
        // reads it again on every rebuild.
        this.itemList = list;
        this.closeDelegate = closeDelegate;

        initialize();

		createCellList();

		setMessage(message);

        // A null title falls back to the generic item-select title; an empty string is kept as
        // given.
        if (title == null) title = SystemText.TitleItemSelect.GetText();
        addCommonParts(title, enableFooter: true);
	}

	protected virtual void setMessage(string message)
	{
		if (MessageLabel != null) MessageLabel.text = message;
	}


    protected virtual List<ItemData> getItemList()
    {
        // FindAll returns a new list, so the sort in createCellList never reorders itemList. A
        // null itemList yields null, which sends createCellList to destroyCellList.
        return (itemList != null) ? itemList.FindAll(f => { return f.TestSortFlag(typePullDownValue); }) : null;
    }

	/// <returns>追加処理実行後の対象Itemの個数</returns>
	protected static int addItemList(List<ItemData> list, uint itemId, int count)
	{
		// Merges count into the entry with itemId and moves that entry to the end of the list.
		// Example: an entry with Count 3 plus 2 is removed, re-added with 5, and 5 is returned;
		// plus -3 leaves it removed and returns 0. An unknown id with a count of 0 or less adds
		// nothing and returns 0.
		if (list != null)
		{
			var item = list.Find(f => { return f.Id == itemId; });
			// An id with no entry leaves item not existing, which sends it to the else branch.
			if (item.IsExist)
			{
				// マージ用に一度削除
				list.RemoveAll(f => { return f.Id == itemId; });
				item.Count += count;
			}
			else if (count > 0)
			{
				item = new ItemData(itemId, count);
			}

			if (item.IsExist && item.Count > 0)
			{
				list.Add(item);
				return item.Count;
			}
		}
		return 0;
	}



	/// <returns>追加処理実行後の対象Itemの個数</returns>
	protected int addItem(uint itemId, int count)
    {
        return addItemList(itemList, itemId, count);
    }

    /// <summary>
    /// Returns 0 both when itemList is null and when no entry has the id.
    /// </summary>
    protected int countItem(uint itemId)
    {
        if (itemList != null)
        {
            var item = itemList.Find(f => { return f.Id == itemId; });
            if (item.IsExist)
            {
                return item.Count;
            }
        }
        return 0;
    }



	/// <summary>
	/// Item個数分のCellを作成
	/// </summary>
	protected override void createCellList()
	{
        // Cells are reused by index: slot i takes the i-th sorted item, and a new cell is made
        // only when getCell finds none. removeOverCells drops the slots past the item count, so 12
        // cells shrink to 5 for 5 items.
        var list = getItemList();
		if (list != null)
		{
            // Without a sort pulldown, the filtered list keeps the order of its source.
            if (this.SortPullDown != null)
            {
                list.Sort(this.pulldownSortFunc);
            }

			for (int i = 0; i < list.Count; i++)
			{
				var item = list[i];
				var obj = getCell(i);
				if (obj == null) obj = createCell();
				initializeCell(obj, item);
			}

			removeOverCells(list.Count);
		}
		else
		{
			destroyCellList();
		}

		updateNoCellLabel();
	}

    /// <summary>
    /// Returns null when the object is null or carries no ItemListCell, and that slot is then left
    /// uninitialised.
    /// </summary>
    protected ItemListCell initializeCell(GameObject go, ItemData item)
    {
        if (go != null)
        {
            var cell = go.GetComponent<ItemListCell>();
            if (cell != null)
            {
                cell.Initialize(this, item);
                return cell;
            }
        }
        return null;
    }

    public override void RefleshCellList()
	{
        // The count before rebuilding is kept so the scroll view is refreshed only when the number
        // of cells changes, for example when a filter takes 10 cells down to 4.
        var oldCount = (cellList != null) ? cellList.Count : 0;
		createCellList();

		if (cellList != null && cellList.Count != oldCount) refleshScrollView();
	}

	/// <summary>
	/// アイテム選択を行う。
	/// </summary>
	/// <param name="selectCell"></param>
	public virtual void SelectCell(ItemListCell selectCell)
	{
		// The previous cell's mark is redrawn so that only the new cell shows as selected. The
		// argument must be non-null, because its mark is updated unconditionally.
		var prevCell = this.selectCell;
		this.selectCell = selectCell;

		if (prevCell != null && prevCell != selectCell) prevCell.UpdateSelectedMark();

        selectCell.UpdateSelectedMark();
    }

    /// <summary>
    /// Lists every ItemSortFlags value in declaration order. The type pulldown shows its labels in
    /// this order, and an override narrows both the choices and the label lookup.
    /// </summary>
    protected virtual ItemSortFlags[] typeSortFlagArray { get { return (ItemSortFlags[])Enum.GetValues(typeof(ItemSortFlags)); } }

    /// <summary>
    /// プルダウンの種類初期化
    /// </summary>
    protected virtual void initializeTypePullDown()
    {
        if (this.TypePullDown != null)
        {
            // プルダウン初期化
            TypePullDown.Clear();

            ItemSortFlags[] flagsArray = typeSortFlagArray;
            foreach (var flags in flagsArray)
            {
                TypePullDown.AddItem(flags.GetLabelText());
            }

            // 初期表示を最初に設定する。
            TypePullDown.value = TypePullDown.items[0];

            // プルダウン操作した際に発生する値が初期化時にはセットされないので、ここでセットしておく。
            updateTypePullDownValue();
        }
    }

    /// <summary>
    /// The value falls back to ItemSortFlags.All when the pulldown is missing, has no value, or
    /// shows text that matches no flag label. If two flags share a label, the first one in the
    /// array wins.
    /// </summary>
    protected virtual void updateTypePullDownValue()
    {
        //set initial value

        // プルダウン操作した際に発生する値がsenderにセットされていないので値を取得するのにクラスの内部値を取得する。
        // 不定値の場合はILL指定になっているので適当に値を設定しておくか…
        typePullDownValue = ItemSortFlags.All;

        if (this.TypePullDown != null && this.TypePullDown.value != null)
        {
            var label = this.TypePullDown.value;

            ItemSortFlags[] flagsArray = typeSortFlagArray;
            foreach (var flags in flagsArray)
            {
                var title = flags.GetLabelText();
                if (label.Equals(title))
                {
                    typePullDownValue = flags;
                    break;
                }
            }
        }

    }

    /// <summary>
    /// プルダウン選択変更時の処理
    /// </summary>
    public virtual void OnValueChangeTypePullDown()
	{
        // OnValueChangeTypePullDownがinitialize内で呼ばれてしまい、
        // initializeでProcessCorutineが正常実行できず、フリーズ状態になったため、
        // 初回の呼び出しは処理しないようにします。
        if (this.isFirstValueChangeTypePullDown)
        {
            this.isFirstValueChangeTypePullDown = false;
            return;
        }

        // The flag is read from the label before rebuilding, so getItemList filters with the new
        // choice.
        updateTypePullDownValue();

        // テキストを更新して再描画
        RefleshCellList();

        playSE("se_input");
    }

    /// <summary>
    /// プルダウンボタンタップ
    /// </summary>
    public void TypePullDownButtonClick()
    {
        playSE("se_node");
    }

	/// <summary>
	/// 選択中のプルダウンカテゴリ表示テキスト取得
	/// </summary>
	/// <param name="category"></param>
	/// <returns></returns>
    protected static string getSortPullDownText(SortPullDownCategory category)
    {
		// Any unlisted value uses the TypeAscending text, which matches the fallback in
		// updateSortPullDownValue.
		switch (category)
		{
			case SortPullDownCategory.TypeAscending: default: return SystemText.TypeAscendingOrder.GetText();	// 分類(昇順)
			case SortPullDownCategory.TypeDescending: return SystemText.TypeDescendingOrder.GetText();		// 分類(降順)
			case SortPullDownCategory.CountAscending: return SystemText.CountAscendingOrder.GetText();		// 個数(昇順)
			case SortPullDownCategory.CountDescending: return SystemText.CountDescendingOrder.GetText();	// 個数(降順)
		}
	}


	/// <summary>
	/// 並び替えプルダウンの種類初期化
	/// </summary>
	protected virtual void initializeSortPullDown()
    {
        if (this.SortPullDown != null)
        {
            // プルダウン初期化
            SortPullDown.Clear();

            // Items are added in enum order, so the first item, which is selected by default, is
            // TypeAscending.
            foreach (SortPullDownCategory value in Enum.GetValues(typeof(SortPullDownCategory)))
            {
                SortPullDown.AddItem(getSortPullDownText(value));
            }

            // 初期表示を最初に設定する。
            SortPullDown.value = SortPullDown.items[0];

            // プルダウン操作した際に発生する値が初期化時にはセットされないので、ここでセットしておく。
            updateSortPullDownValue();
        }
    }

    /// <summary>
    /// Works like updateTypePullDownValue: the shown text is matched against each category's text,
    /// and TypeAscending is kept when nothing matches.
    /// </summary>
    protected virtual void updateSortPullDownValue()
    {
        //set initial value

        // プルダウン操作した際に発生する値がsenderにセットされていないので値を取得するのにクラスの内部値を取得する。
        // 不定値の場合はILL指定になっているので適当に値を設定しておくか…
        sortPullDownValue = SortPullDownCategory.TypeAscending;

        if (this.SortPullDown != null && this.SortPullDown.value != null)
        {
            var label = this.SortPullDown.value;

            foreach (SortPullDownCategory value in Enum.GetValues(typeof(SortPullDownCategory)))
            {
                if (label.Equals(getSortPullDownText(value)))
                {
                    sortPullDownValue = value;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 並び替えプルダウン選択変更時の処理
    /// </summary>
    public virtual void OnValueChangeSortPullDown()
	{
        // OnValueChangeSortPullDownがinitialize内で呼ばれてしまい、
        // initializeでProcessCorutineが正常実行できず、フリーズ状態になったため、
        // 初回の呼び出しは処理しないようにします。
        if (this.isFirstValueChangeSortPullDown)
        {
            this.isFirstValueChangeSortPullDown = false;
            return;
        }

        updateSortPullDownValue();

        /* テキストを更新して再描画 */
        RefleshCellList();

        playSE("se_input");
    }

    /// <summary>
    /// プルダウンボタンタップ
    /// </summary>
    public void SortPullDownButtonClick()
    {
        playSE("se_node");
    }

	/// <summary>
	/// アイテムの並び替え
	/// </summary>
	/// <param name="a"></param>
	/// <param name="b"></param>
	/// <returns></returns>
    protected virtual int pulldownSortFunc(ItemData a, ItemData b)
    {
		// Type and count orders compare as ints, and the descending cases swap the operands; equal
		// keys fall through to an Id comparison. Example: TypeDescending with a.Type 1 and b.Type
		// 3 returns 3 - 1 = 2, so b sorts first.
		switch (this.sortPullDownValue)
        {
			case SortPullDownCategory.TypeAscending/* 昇順 */:
			case SortPullDownCategory.TypeDescending/* 降順 */:
				if (a.Type != b.Type)
				{
					if(this.sortPullDownValue == SortPullDownCategory.TypeAscending)
					{
						return (int)a.Type - (int)b.Type;	// 昇順の場合
					}
					else
					{
						return (int)b.Type - (int)a.Type;	// 降順の場合
					}
				}
				break;
			case SortPullDownCategory.CountAscending/* 昇順 */:
			case SortPullDownCategory.CountDescending/* 降順 */:
				int aCount = a.Count;
				int bCount = b.Count;
				if (aCount != bCount)
				{
					if(this.sortPullDownValue == SortPullDownCategory.CountAscending)
					{
						return aCount - bCount;	// 昇順の場合
					}
					else
					{
						return bCount - aCount;	// 降順の場合
					}
				}
				break;
        }

        // とりあえずID順にならべておく
        return (int)(a.Id - b.Id);
    }
}
