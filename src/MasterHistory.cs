/*
 * Holds one history master entry whose category decides which extra fields apply. Fixed entries
 * carry a year and a one-based day, while Establish, Discover and Shop entries carry a mission id
 * instead. Both constructors and GetObjectData branch the same way, so the fields of the other
 * kind stay 0 and are never serialized. The date properties compare Fixed entries with the save's
 * current day, and the mission checks match an entry to a quest id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;
// -----------------------------------
// Master data : History
// -----------------------------------
[Serializable]
public class MasterHistory : ISerializable
{
	public enum Category
	{
		Fixed = 0,
		Establish,
		Discover,
		Shop,
	}

	private uint historyId;		//!< ID
	private Category catHistory;		//!< カテゴリ
	private ushort year;		//!< 年
	private ushort day;			//!< 日
	private uint mission;
	private string msg;
	private string date;		//!< 作成日時
	
	public MasterHistory( Dictionary<string,object> json )
	{
		this.historyId = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		// A missing category defaults to Fixed, so such an entry then reads year and day.
		this.catHistory = json.ContainsKey("category") ? EnumUtility.Parse<Category>((string)json["category"]) : Category.Fixed;
		this.date = json.ContainsKey("date") ? (string)json["date"] : null;	
		this.msg = json.ContainsKey("msg") ? (string)json["msg"] : null;

		switch( this.catHistory )
		{
		case Category.Fixed:
			this.year = json.ContainsKey("year") ? ushort.Parse((string)json["year"]) : (ushort)0;
			this.day = json.ContainsKey("day") ? ushort.Parse((string)json["day"]) : (ushort)0;
			this.mission = 0;
			break;
		case Category.Establish:
		case Category.Discover:
		case Category.Shop:
			this.year = this.day = 0;
			this.mission = json.ContainsKey("mission") ? uint.Parse((string)json["mission"]) : 0;
			break;
		}
	}

	public MasterHistory( SerializationInfo info, StreamingContext context )
	{
		try { this.historyId = (uint)info.GetValue("id", typeof(uint)); } 
		catch (SerializationException) { this.historyId = 0; }
		// Only SerializationException is caught here; the category travels as its member name,
		// written by ToString in GetObjectData.
		try { this.catHistory = EnumUtility.Parse<Category>((string)info.GetValue("category", typeof(string))); }
		catch (SerializationException) { this.catHistory = Category.Fixed; }
		try { this.date = (string)info.GetValue("date", typeof(string)); }
		catch (SerializationException) { this.date = null; }
		try { this.msg = (string)info.GetValue("msg", typeof(string)); }
		catch (SerializationException) { this.msg = null; }
		
		switch( this.catHistory )
		{
		case Category.Fixed:
			try { this.year = (ushort)info.GetValue("year", typeof(ushort)); }
			catch (SerializationException) { this.year = 0; }
			try { this.day = (ushort)info.GetValue("day", typeof(ushort)); }
			catch (SerializationException) { this.day = 0; }
			this.mission = 0;
			break;
		case Category.Establish:
		case Category.Discover:
		case Category.Shop:
			this.year = this.day = 0;
			try { this.mission = (uint)info.GetValue("mission", typeof(uint)); }
			catch (SerializationException) { this.mission = 0; }
			break;
		}
	}

	public uint HistoryId { get { return this.historyId; } }
	public Category CategoryId { get { return this.catHistory; } }
	public int Year { get { return this.year; } }
	/// <summary>
	/// Converts the stored one-based day to a zero-based one; for example, a stored 5 gives 4.
	/// </summary>
	public int Day { get { return this.day - 1; } }
	/// <summary>
	/// Packs year and day into one comparable number using 30 days per year. For example, year 2
	/// with a stored day of 5 gives 2*30+4 = 64. Non-Fixed entries have year and day 0, so they
	/// give -1.
	/// </summary>
	public int DateValue { get { return ( this.Year * 30 ) + ( this.Day ); } }
	public string Message { get { return  this.msg; } }
	public string Date { get { return this.date; } }

	public bool IsToday 
	{
		get {
			// The subtraction is done in int, so a stored day of 0 yields -1 rather than wrapping
			// around.
			if( this.catHistory == Category.Fixed && WorldData.SaveData.Today.ValueYear == this.year && WorldData.SaveData.Today.ValueDay == this.day - 1 ) {
				return true;
			}
			return false;
		}
	}
	public bool IsBackDate
	{
		get 
		{
			// The year is compared first, then the day. Today in year 3 against an entry in year 2
			// is true whatever the day. In the same year the day must be at least the zero-based
			// entry day, so the entry's own day counts.
			if( this.catHistory == Category.Fixed ) {
				if( WorldData.SaveData.Today.ValueYear > this.year )
					return true;
				else if( WorldData.SaveData.Today.ValueYear == this.year && WorldData.SaveData.Today.ValueDay >= this.day - 1 )
					return true;
			}
			return false;
		}
	}


	public bool IsDiscover( uint quest )
	{
		if( this.catHistory == Category.Discover && this.mission == quest )
			return true;
		return false;
	}

	/// <summary>
	/// A Discover entry with the same mission returns false here, so this check and IsDiscover
	/// never both hold.
	/// </summary>
	public bool IsSimpleMission( uint quest )
	{
		if( this.mission == quest )
		{
			switch( this.catHistory ) {
			case Category.Establish:
			case Category.Shop:
				return true;
			}
		}
		return false;
	}

	public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		info.AddValue("id", this.historyId, typeof(uint));
		info.AddValue("category", this.catHistory.ToString(), typeof(string));
		info.AddValue("msg", this.msg, typeof(string));
		info.AddValue("date", this.date, typeof(string));

		// Fixed entries write only year and day, and the others write only mission, mirroring the
		// constructor branches.
		switch( this.catHistory )
		{
		case Category.Fixed:
			info.AddValue("year", this.year, typeof(ushort));
			info.AddValue("day", this.day, typeof(ushort));
			break;
		case Category.Establish:
		case Category.Discover:
		case Category.Shop:
			info.AddValue("mission", this.mission, typeof(uint));
			break;
		}
	} 
}
