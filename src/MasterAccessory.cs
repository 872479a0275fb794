/*
 * Holds one accessory record, built either from a server JSON row whose fields arrive as strings
 * or from .NET serialization of the cache. GetObjectData writes the same keys that the
 * serialization constructor reads, with the type stored as its name, so the two must change
 * together. A missing key falls back to 0, None or null in both paths.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// One accessory model from the server JSON. Items of type Accessory hold this id in their effect
/// value; the group id picks the hair override for head accessories.
/// </summary>
[Serializable]
public class MasterAccessory : ISerializable
{
	private uint id;
	private AccessoryType type;
	private uint groupId;
	private string modelName;
	private string date;

	public MasterAccessory(Dictionary<string, object> json)
	{
		// Only a missing key falls back to 0; a value that is not numeric text makes uint.Parse
		// throw.
		this.id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		this.type = json.ContainsKey("type") ? EnumUtility.Parse<AccessoryType>((string)json["type"]) : AccessoryType.None;
		this.groupId = json.ContainsKey("group_id") ? uint.Parse((string)json["group_id"]) : 0;
		this.modelName = json.ContainsKey("model_name") ? (string)json["model_name"] : null;
		this.date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	public MasterAccessory(SerializationInfo info, StreamingContext context)
	{
		// Each field is read on its own, and a SerializationException for that field gives its
		// default, so a cache written without a field still loads.
		try { this.id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { this.id = 0; }
		try { this.type = EnumUtility.Parse<AccessoryType>((string)info.GetValue("type", typeof(string))); } catch (SerializationException) { this.type = AccessoryType.None; }
		try { this.groupId = (uint)info.GetValue("group_id", typeof(uint)); } catch (SerializationException) { this.groupId = 0; }
		try { this.modelName = (string)info.GetValue("model_name", typeof(string)); } catch (SerializationException) { this.modelName = null; }
		try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
	}

	// ------ properties

	public uint Id { get { return this.id; } }
	public AccessoryType Type { get { return this.type; } }
	public uint GroupId { get { return this.groupId; } }
	public string ModelName { get { return this.modelName; } }

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", this.id, typeof(uint));
		// Stored as the enum name and read back through EnumUtility.Parse, so the numeric values
		// of AccessoryType do not matter to the cache.
		info.AddValue("type", this.type.ToString(), typeof(string));
		info.AddValue("group_id", this.groupId, typeof(uint));
		info.AddValue("model_name", this.modelName, typeof(string));
		info.AddValue("date", this.date, typeof(string));
	}
}
