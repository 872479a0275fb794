/*
 * Holds a reading cursor over one book record fetched from Master. Choosing a book by ID resets
 * the cursor to its first chapter, and chapter choices are clamped into range. Getters expose the
 * book type, the chapter titles and the current chapter's message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BookData
{
	public enum BookType
	{
		Unknown = 0,
		Dict,
		History,
		Recipe,
		Book,
		Guide,
	}

	private MasterBook curBook;
	private int curChap;

	public BookData()
	{
		curBook = null;
		curChap = 0;
	}

	public void SelectCurrentBookByID(uint bId)
	{
		curBook = Master.GetBookRecord(bId);
		curChap = 0;
	}

	/// <summary>
	/// Does nothing when no book or no chapters are loaded. Otherwise the index is clamped: 7 on a
	/// three-chapter book becomes 2, and any negative index becomes 0.
	/// </summary>
	public void SelectCurrentChapter(int index)
	{
		if(curBook != null && curBook.ListChapter != null && curBook.ListChapter.Count > 0) {
			if(index <= 0) {
				index = 0;
			} else if(index >= curBook.ListChapter.Count) {
				index = (curBook.ListChapter.Count - 1);
			}
			curChap = index;
		}
	}

	public BookType CurrentType
	{
		get {
			if(curBook != null) {
				return curBook.BookType;
			}
			return BookType.Unknown;
		}
	}
	/// <summary>
	/// Returns null, not an empty list, when no book or no chapters are loaded.
	/// </summary>
	public List<string> CurrentChapterList
	{
		get {
			if(curBook != null && curBook.ListChapter != null && curBook.ListChapter.Count > 0) {
				List<string> result = new List<string>();
				foreach(MasterBook.Chapter ch in curBook.ListChapter) {
					result.Add(ch.Title);
				}
				return result;
			}
			return null;
		}
	}
	public string CurrentMessage
	{
		get {
			if(curBook != null && curBook.ListChapter != null && curBook.ListChapter.Count > 0 && curChap >= 0 && curChap < curBook.ListChapter.Count) {
				return curBook.ListChapter[curChap].Message;
			}
			return null;
		}
	}
}
