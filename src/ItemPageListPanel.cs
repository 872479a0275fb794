/*
 * Pages the item list so that only cellLimit cells exist at once. They show the slice of the
 * sorted list that starts at pageNow times cellLimit, and the next and previous buttons and the
 * page label are kept in step with it.
 */
using UnityEngine;
using System;

/// <summary>
/// 消耗品など(≒武器アイテムでは無い方のアイテム)のリストパネル。ページング対応。
/// </summary>
public class ItemPageListPanel : ItemListPanel
{
    private int pageNow;
    private int pageMax;

    public UIButton NextPageButton;
    public UIButton PrevPageButton;
    public UILabel PageLabel;

    public override void OnValueChangeTypePullDown()
    {
        // A new filter or order restarts at the first page.
        this.pageNow = 0;
        base.OnValueChangeTypePullDown();
    }

    public override void OnValueChangeSortPullDown()
    {
        this.pageNow = 0;
        base.OnValueChangeSortPullDown();
    }

    protected override void createCellList()
	{
        var list = getItemList();
        int count = 0;

		if (list != null && list.Count > 0)
		{
			if (this.SortPullDown != null)
			{
				list.Sort(this.pulldownSortFunc);
			}

			// 現在ページが無効だった場合、一つページを戻す。
			if (this.pageNow > 0 && this.pageNow * this.cellLimit >= list.Count)
			{
				// Steps back one page only. For example, on page 2 with 20 per page, a list that
				// shrinks to 40 items moves to page 1.
				this.pageNow--;
			}

			for (int i = 0; i < this.cellLimit; i++)
			{
				var index = i + (this.pageNow * this.cellLimit);
				if (index < list.Count)
				{
					var obj = getCell(i);
					if (obj == null) obj = createCell();
					initializeCell(obj, list[index]);
					count++;
				}
				else
				{
					break;
				}
			}

			// Holds the zero-based last page: 41 items at 20 per page give (41 - 1) / 20 = 2,
			// shown as 3 pages.
			this.pageMax = (list.Count - 1) / cellLimit;
		}
        else
        {
            this.pageMax = 0;
        }

        removeOverCells(count);

        updateNoCellLabel();
        updatePageButton();
	}

	/// <summary>
	/// 1ページに配置可能なセルの最大数
	/// </summary>
	protected virtual int cellLimit { get { return 20; } }

	public void NextPageButtonClick()
    {
        playSE("se_ok");
        // Both page buttons pass the new page through UnityUtility.Range with bounds 0 and pageMax
        // before rebuilding.
        pageNow = UnityUtility.Range(0, pageMax, pageNow + 1);
        RefleshCellList();
    }

    public void PrevPageButtonClick()
    {
        playSE("se_ok");
        pageNow = UnityUtility.Range(0, pageMax, pageNow - 1);
        RefleshCellList();
    }

    private void updatePageButton()
    {
        if (NextPageButton != null)
        {
            // Each button is enabled only when there is a page in its direction; the label shows
            // both values one-based.
            NextPageButton.isEnabled = (pageMax > 0 && pageNow < pageMax);
        }
        if (PrevPageButton != null)
        {
            PrevPageButton.isEnabled = (pageMax > 0 && pageNow > 0);
        }
        if(PageLabel != null)
        {
            PageLabel.text = string.Format("{0}/{1}", (pageNow + 1), (pageMax + 1));
        }
    }


}
