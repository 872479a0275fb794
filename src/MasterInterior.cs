/*
 * Holds one interior master record that maps an item id to a prefab name and a placement category.
 * It is loaded from a JSON dictionary or restored through ISerializable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

[Serializable]
public class MasterInterior : ISerializable
{
	public enum Category
	{
		None,				//!< 無し
		Plant,				//!< 家具
		Wall,				//!< 壁掛け
		Window,				//!< 窓掛け
		Mantlepiece,		//!< 暖炉飾り
		Tabletop,			//!< 机飾り
	}

	private uint itemId;
	private string prefabName;
	private Category category;
	private string date;
	
	public MasterInterior( Dictionary<string,object> json )
	{
		// The keys are indexed directly with no ContainsKey check, so a missing key throws
		// KeyNotFoundException instead of taking a default.
		this.itemId = uint.Parse( (string)json[ "item_id" ] );
		this.prefabName = (string)json[ "prefab" ];
		this.category = EnumUtility.Parse<Category>((string)json["category"]);
		this.date = (string)json[ "date" ];
	}

	public MasterInterior( SerializationInfo info, StreamingContext context )
	{
		this.itemId = (uint)UnityUtility.GetSerializationInfoValue(info, "item_id", typeof(uint));
		this.prefabName = (string)UnityUtility.GetSerializationInfoValue(info, "prefab", typeof(string));
		// The category is stored as its member name by GetObjectData and parsed back into Category
		// here.
		this.category = EnumUtility.Parse<Category>( (string)UnityUtility.GetSerializationInfoValue(info, "category", typeof(string)) );
		this.date = (string)UnityUtility.GetSerializationInfoValue(info, "date", typeof(string));
	}

	public uint ItemId { get { return this.itemId; } }
	public string PrefabName { get { return this.prefabName; } }
	public Category InteriorType { get { return this.category; } }
	public string Date { get { return this.date; } }

	public void GetObjectData( SerializationInfo info, StreamingContext context )
	{
		 info.AddValue("item_id", this.itemId, typeof(uint));
		info.AddValue("prefab", this.prefabName, typeof(string));
		info.AddValue("category", this.category.ToString(), typeof(string));
		info.AddValue("date", this.date, typeof(string));
	} 
}
