/*
 * Shows one chapter of a book and steps between chapters with next and previous buttons.
 * changeChapter is the single path that stores the index, selects the chapter in BookData, redraws
 * both labels, enables the buttons by bounds and refreshes the scroll view.
 */
using UnityEngine;

[RequireComponent( typeof( ItemInfoDrawer))]
public class BookDetailsPanel : AbstractListPanel
{

	public UILabel ChapterLabel;
	public UILabel MessageLabel;
	public UIButton NextButton;
	public UIButton PrevButton;

	BookData bookData;
	int index;

	public BookData BookData{ get {
			return bookData;
		}}

	public void Initialize(BookData bookData, ItemData itemData, int index)
	{
		this.bookData = bookData;
		GetComponent<ItemInfoDrawer>().Initialize(itemData);
		addCommonParts( itemData.Name);

		initialize();

		changeChapter( index);
	}

	private void changeChapter( int index)
	{
		this.index = index;
		bookData.SelectCurrentChapter( index);
		if( ChapterLabel != null) ChapterLabel.text = bookData.CurrentChapterList[index];
		if( MessageLabel != null) {
			// AssumeNaturalSize resizes the label to fit its text. Restoring the saved width keeps
			// the text column fixed while only the height follows the content.
			var beforeWidth = MessageLabel.width;
			MessageLabel.text = AbstractWidget.GetKinsokuText(MessageLabel, bookData.CurrentMessage);
			MessageLabel.AssumeNaturalSize();
			MessageLabel.width = beforeWidth;
		}

		// With 3 chapters at index 2, 3 < 3 is false, so Next is disabled. At index 0, Prev is
		// disabled.
		NGUIUtility.UIButtonSetEnabled( NextButton, index + 1 < bookData.CurrentChapterList.Count);
		NGUIUtility.UIButtonSetEnabled( PrevButton, index - 1 >= 0);

		refleshScrollView();
	}

	public void NextButtonClick()
	{
		// The click handlers repeat the same bound checks, so a stale button press cannot step
		// outside the list.
		if( index + 1 < bookData.CurrentChapterList.Count) {
			changeChapter( index + 1);
			playSE("se_switch");
		}
	}

	public void PrevButtonClick()
	{
		if( index - 1 >= 0) {
			changeChapter( index - 1);
			playSE("se_switch");
		}
	}

}
