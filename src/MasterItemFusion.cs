/*
 * Holds one fusion recipe: a finished item made from two material items with their counts, plus a
 * tab, place, rank, country level, finishing quest id, season and fatigue. A recipe is built from
 * a JSON dictionary of string values or by the serialization constructor, and both use the key
 * names that GetObjectData writes. The finished and material items are kept only as ids. The item
 * properties fetch each record from Master on first read and cache it in a field that
 * GetObjectData never writes, so after deserialization each record is fetched again.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

//アイテム融合
[Serializable]
public class MasterItemFusion : ISerializable
{
	/// <summary>
	/// The three MasterItem fields are caches filled by the matching item properties, not loaded
	/// data.
	/// </summary>
	uint		id;
	uint		finishedItemId;
	[NonSerialized]
	MasterItem	finishedItem;
	uint		materialItemId_1;
	[NonSerialized]
	MasterItem	materialItem_1;
	ushort		materialNum_1;
	uint		materialItemId_2;
	[NonSerialized]
	MasterItem	materialItem_2;
	ushort		materialNum_2;
	byte		tab;
	string		place;
	string		rank;
	int			countryLevel;
	uint		finishedQuestId;
	string		season;
	byte		fatigue;
	string		date;
	
	/// <summary>
	/// Every value is cast to string and parsed; a missing key leaves the field at zero or null.
	/// Place, rank and season stay as raw strings and are parsed only when their properties are
	/// read.
	/// </summary>
	public MasterItemFusion(Dictionary<string,object> json)
	{
		id				= (json.ContainsKey("id"))							? uint.Parse((string)json["id"])			: 0;
		finishedItemId	= (json.ContainsKey("finished_item_id"))			? uint.Parse((string)json["finished_item_id"])	: 0;
		materialItemId_1	= (json.ContainsKey("material_item_id_1"))		? uint.Parse((string)json["material_item_id_1"]): 0;
		materialNum_1	= (json.ContainsKey("material_num_1"))				? ushort.Parse((string)json["material_num_1"]): (ushort)0;
		materialItemId_2	= (json.ContainsKey("material_item_id_2"))		? uint.Parse((string)json["material_item_id_2"]): 0;
		materialNum_2	= (json.ContainsKey("material_num_2"))				? ushort.Parse((string)json["material_num_2"]): (ushort)0;
		tab				= (json.ContainsKey("tab"))							? byte.Parse((string)json["tab"])		: (byte)0;
		place			= (json.ContainsKey("place"))						? (string)json["place"]					: null;
		rank			= (json.ContainsKey("rank"))						? (string)json["rank"]					: null;
		countryLevel	= (json.ContainsKey("country_level"))				? int.Parse((string)json["country_level"]): 0;
		finishedQuestId = (json.ContainsKey("finished_quest_id"))			? uint.Parse((string)json["finished_quest_id"])	: 0;
		season			= (json.ContainsKey("season"))						? (string)json["season"] : null;
		fatigue			= (json.ContainsKey("fatigue"))						? byte.Parse((string)json["fatigue"])		: (byte)0;
		date			= (json.ContainsKey("date"))						? (string)json["date"]					: null;
	}

	/// <summary>
	/// Each field is read in its own try block, so a missing entry only resets that field. Only
	/// SerializationException is caught.
	/// </summary>
	public MasterItemFusion(SerializationInfo info, StreamingContext context)
	{
		try { id				= (uint)info.GetValue("id", typeof(uint)); }							catch(SerializationException) {id = 0;}
		try { finishedItemId	= (uint)info.GetValue("finished_item_id", typeof(uint)); }				catch(SerializationException) {finishedItemId = 0;}
		try { materialItemId_1	= (uint)info.GetValue("material_item_id_1", typeof(uint)); }				catch(SerializationException) {materialItemId_1 = 0;}
		try { materialNum_1		= (ushort)info.GetValue("material_num_1", typeof(ushort)); }			catch(SerializationException) {materialNum_1 = 0;}
		try { materialItemId_2	= (uint)info.GetValue("material_item_id_2", typeof(uint)); }			catch(SerializationException) {materialItemId_2 = 0;}
		try { materialNum_2		= (ushort)info.GetValue("material_num_2", typeof(ushort)); }			catch(SerializationException) {materialNum_2 = 0;}
		try { tab				= (byte)info.GetValue("tab", typeof(byte)); }							catch(SerializationException) {tab = 0;}
		try { place				= (string)info.GetValue("place", typeof(string)); }						catch(SerializationException) {place = null;}
		try { rank				= (string)info.GetValue("rank", typeof(string)); }						catch(SerializationException) {rank = null;}
		try { countryLevel		= (int)info.GetValue("country_level", typeof(int)); }					catch(SerializationException) {countryLevel = 0;}
		try { finishedQuestId	= (uint)info.GetValue("finished_quest_id", typeof(uint)); }				catch(SerializationException) {finishedQuestId = 0;}
		try { season			= (string)info.GetValue("season", typeof(string)); }					catch(SerializationException) {season = null;}
		try { fatigue			= (byte)info.GetValue("fatigue", typeof(byte)); }						catch(SerializationException) {fatigue = 0;}
		try { date				= (string)info.GetValue("date", typeof(string)); }						catch(SerializationException) {date = null;}
	}

	public uint Id						{ get { return id; } }
	public uint FinishedItemId			{ get { return finishedItemId; } }
	/// <summary>
	/// The record is fetched again on each read as long as the lookup keeps returning null, for
	/// example when the id is 0.
	/// </summary>
	public MasterItem FinishedItem		{ get { if(finishedItem == null) {finishedItem = Master.GetItemRecord(finishedItemId);} return finishedItem; } }
	public uint MaterialItemId_1			{ get { return materialItemId_1; } }
	public MasterItem MaterialItem_1		{ get { if(materialItem_1 == null) {materialItem_1 = Master.GetItemRecord(materialItemId_1);} return materialItem_1; } }
	public ushort MaterialNum_1			{ get { return materialNum_1; } }
	public uint MaterialItemId_2			{ get { return materialItemId_2; } }
	public MasterItem MaterialItem_2		{ get { if(materialItem_2 == null) {materialItem_2 = Master.GetItemRecord(materialItemId_2);} return materialItem_2; } }
	public ushort MaterialNum_2			{ get { return materialNum_2; } }
	public byte Tab							{ get { return tab; } }
	/// <summary>
	/// Parsed from the stored string on every read; Rank and Season work the same way.
	/// </summary>
	public FusionPlace Place					{ get { return EnumUtility.Parse<FusionPlace>(place); } }
	public FusionRank Rank						{ get { return EnumUtility.Parse<FusionRank>(rank); } }
	public int CountryLevel					{ get { return countryLevel; } }
	public uint FinishedQuestId				{ get { return finishedQuestId; } }
	public GameDate.Season Season				{ get { return EnumUtility.Parse<GameDate.Season>(season); } }
	public byte Fatigue						{ get { return fatigue; } }
	public string Date						{ get { return date; } }

	#region ベイク 2014.02.04
	/// <summary>
	/// Writes only the ids and plain values; the cached MasterItem references are never written.
	/// </summary>
	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", id, typeof(uint));
		info.AddValue("finished_item_id", finishedItemId, typeof(uint));
		info.AddValue("material_item_id_1", materialItemId_1, typeof(uint));
		info.AddValue("material_num_1", materialNum_1, typeof(ushort));
		info.AddValue("material_item_id_2", materialItemId_2, typeof(uint));
		info.AddValue("material_num_2", materialNum_2, typeof(ushort));
		info.AddValue("tab", tab, typeof(byte));
		info.AddValue("place", place, typeof(string));
		info.AddValue("rank", rank, typeof(string));
		info.AddValue("country_level", countryLevel, typeof(int));
		info.AddValue("finished_quest_id", finishedQuestId, typeof(uint));
		info.AddValue("season", season, typeof(string));
		info.AddValue("fatigue", fatigue, typeof(byte));
		info.AddValue("date", date, typeof(string));
	}
	#endregion
}
