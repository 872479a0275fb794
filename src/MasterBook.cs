using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// A library book. The server sends one row per chapter (book_id, type, chapter, title, message);
/// Master.AddBookRecord folds the rows of one book together through UpdateBook.
/// </summary>
[Serializable]
public class MasterBook : ISerializable
{
	/// <summary>
	/// One chapter, ordered by its number.
	/// </summary>
	public class Chapter
	{
		public int No { get; private set; }
		public string Title { get; private set; }
		public string Message { get; private set; }

		public Chapter(int no, string title, string message)
		{
			No = no;
			Title = title;
			Message = message;
		}
	}

	private uint bookId;
	private BookData.BookType bookType;
	private List<Chapter> listChapter;
	private string date;

	public MasterBook(Dictionary<string, object> json)
	{
		this.bookId = json.ContainsKey("book_id") ? uint.Parse((string)json["book_id"]) : 0;
		this.bookType = json.ContainsKey("type") ? EnumUtility.Parse<BookData.BookType>((string)json["type"]) : BookData.BookType.Unknown;
		int no = json.ContainsKey("chapter") ? int.Parse((string)json["chapter"]) : 0;
		string title = json.ContainsKey("title") ? (string)json["title"] : null;
		string message = json.ContainsKey("message") ? (string)json["message"] : null;
		this.listChapter = new List<Chapter> { new Chapter(no, title, message) };
		this.date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// Chapters are kept as three parallel arrays, in chapter order.
	/// </summary>
	public MasterBook(SerializationInfo info, StreamingContext context)
	{
		try { this.bookId = (uint)info.GetValue("book_id", typeof(uint)); } catch (SerializationException) { this.bookId = 0; }
		try { this.bookType = EnumUtility.Parse<BookData.BookType>((string)info.GetValue("type", typeof(string))); } catch (SerializationException) { this.bookType = BookData.BookType.Unknown; }
		this.listChapter = new List<Chapter>();
		try
		{
			int[] nos = (int[])info.GetValue("chapter", typeof(int[]));
			string[] titles = (string[])info.GetValue("title", typeof(string[]));
			string[] messages = (string[])info.GetValue("message", typeof(string[]));
			for (int i = 0; i < nos.Length; i++)
			{
				this.listChapter.Add(new Chapter(nos[i], titles[i], messages[i]));
			}
		}
		catch (SerializationException) { }
		try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
	}

	// ------ properties

	public uint BookId { get { return this.bookId; } }
	public BookData.BookType BookType { get { return this.bookType; } }
	public List<Chapter> ListChapter { get { return this.listChapter; } }

	/// <summary>
	/// Takes the type of the newer row and its chapters; a chapter with the same number is replaced.
	/// </summary>
	public void UpdateBook(MasterBook newRecord)
	{
		this.bookType = newRecord.bookType;
		foreach (Chapter ch in newRecord.listChapter)
		{
			this.listChapter.RemoveAll(c => c.No == ch.No);
			this.listChapter.Add(ch);
		}
		this.listChapter.Sort((a, b) => a.No - b.No);
		this.date = newRecord.date;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("book_id", this.bookId, typeof(uint));
		info.AddValue("type", this.bookType.ToString(), typeof(string));
		info.AddValue("chapter", this.listChapter.ConvertAll(c => c.No).ToArray(), typeof(int[]));
		info.AddValue("title", this.listChapter.ConvertAll(c => c.Title).ToArray(), typeof(string[]));
		info.AddValue("message", this.listChapter.ConvertAll(c => c.Message).ToArray(), typeof(string[]));
		info.AddValue("date", this.date, typeof(string));
	}
}
