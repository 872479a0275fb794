/*
 * Lists the chapters of whichever book WorldData.BookData currently holds, one cell per
 * CurrentChapterList entry, each given its zero-based position. Selecting a cell opens the details
 * panel at that chapter for the stored item.
 */
using UnityEngine;

[RequireComponent( typeof( ItemInfoDrawer))]
public class BookChapterListPanel : AbstractListPanel
{

	ItemData itemData;

	/// <summary>
	/// This is read through on every access, so the loop and SelectCell see whichever book is
	/// current at that moment.
	/// </summary>
	BookData bookData{get{ return WorldData.BookData; } }

	public void Initialize(ItemData itemData)
	{
		this.itemData = itemData;
		GetComponent<ItemInfoDrawer>().Initialize(itemData);
		addCommonParts( SystemText.TitleBookChapter.GetText());

		initialize();

		createCellList();
	}

	protected override void createCellList()
	{

		for (int i = 0; i < bookData.CurrentChapterList.Count; ++i) {
			var cell = createCell();
			if( cell != null) {
				var cellObj = cell.GetComponent<BookChapterListCell>();
				if( cellObj != null) {
					cellObj.Initialize( this, i);
				}
			}
		}
	}

	public void SelectCell( BookChapterListCell cell)
	{
		Root.AddBookDetailsPanel( bookData, this.itemData, cell.Index);
	}

}
