/*
 * One row of the book chapter list. It shows a 1-based number and the chapter title from the
 * current book's CurrentChapterList, and on click hands itself to the parent panel, which reads
 * Index.
 */
using UnityEngine;

public class BookChapterListCell : AbstractListCell
{
	public UILabel IndexLabel;
	public UILabel ChapterLabel;

	private BookData bookData{get{ return WorldData.BookData; } }
	private BookChapterListPanel parentPanel;
	private int index;

	public int Index{ get { return index;} }

	public void Initialize(BookChapterListPanel parentPanel, int index)
	{
		this.parentPanel = parentPanel;
		this.index = index;
		if(IndexLabel != null ){
			// Index is zero-based and is shown plus one, so index 0 displays "1".
			IndexLabel.text = (index + 1).ToString();
		}
		if(ChapterLabel != null ){
			ChapterLabel.text = bookData.CurrentChapterList[index];
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell( this);
	}
}
