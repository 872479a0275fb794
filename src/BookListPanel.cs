/*
 * Lists every master item of type Book. On selection it makes that book current in BookData and
 * opens the panel matching its BookType. Initialize pauses animals in the Etc mode and Close
 * resumes them, so the two calls stay paired.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookListPanel : ItemListPanel
{
	private BookData bookData{get{ return WorldData.BookData; } }

	void Start()
	{
		playSE("se_winopen");
	}

	public void Initialize()
	{
		WorldData.PauseAllAnimals( WorldData.PauseMode.Etc);
		addCommonParts( SystemText.TitleBookList.GetText());

		initialize();
		
		createCellList();
	}

	protected override List<ItemData> getItemList()
	{
		// Each book is wrapped as an ItemData with count 1, built from Master.Item rather than
		// from any count the player holds.
		var bookList = Master.Item.FindAll(f => f.Type == ItemType.Book);
		if (bookList != null) {
			var itemList = new List<ItemData>();
			foreach( var book in bookList) {
				itemList.Add( new ItemData( book.Id, 1));
			}
			return itemList;
		}
		return null;
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals( WorldData.PauseMode.Etc);
		base.Close();
	}

	public override void SelectCell( ItemListCell selectCell)
	{
		base.SelectCell( selectCell);
		// The selected item's EffectValue is taken as the book ID passed to SelectCurrentBookByID.
		uint bookID = (uint)selectCell.Item.EffectValue;
		bookData.SelectCurrentBookByID( bookID);
		// Only the Book type goes to the chapter list. The other types open their own panels, and
		// any unlisted type opens nothing.
		switch( bookData.CurrentType){
		case BookData.BookType.Dict:
			Root.AddItemDictionaryPanel();
			break;
		case BookData.BookType.History:
			Root.AddHistoryListPanel();
			break;
		case BookData.BookType.Recipe:
			Root.AddItemFusionListPanel(FusionPlace.Kitchen, true);
			break;
		case BookData.BookType.Guide:
			Root.AddGuideListPanel();
			break;
		case BookData.BookType.Book:
			Root.AddBookChapterListPanel( selectCell.Item);
			break;
		default:
			break;

		}
	}
}
