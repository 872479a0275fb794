/*
 * Stores one discovered dictionary entry: the item id, the finder's name and the discovery date.
 * It is built from server JSON, from binary serialization, or from a new discovery. JsonValue
 * turns it back into the server's string record.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class UserDict : ISerializable
{
	private uint itemId;

	private string name;

	private int findDate;

	private bool changed;

	/// <summary>
	/// Lazy cache filled by the MasterItem getter and left out of serialization.
	/// </summary>
	[NonSerialized]
	private MasterItem masterItem;

	public uint ItemId => itemId;

	public string Name => name;

	public GameDate FindDate => new GameDate(findDate);

	public bool IsChanged => changed;

	public Dictionary<string, object> JsonValue
	{
		get
		{
			// Reading the JSON clears the changed flag, so getting the record for a write counts
			// as having sent it.
			changed = false;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("item_id", itemId.ToString());
			dictionary.Add("name", name);
			dictionary.Add("find_date", findDate.ToString());
			return dictionary;
		}
	}

	public MasterItem MasterItem
	{
		get
		{
			if (masterItem == null)
			{
				masterItem = Master.GetItemRecord(ItemId);
			}
			return masterItem;
		}
	}

	public UserDict(Dictionary<string, object> json)
	{
		changed = false;
		itemId = uint.Parse((string)json["item_id"]);
		name = (string)json["name"];
		findDate = int.Parse((string)json["find_date"]);
	}

	/// <summary>
	/// The changed flag is never serialized, so deserialized entries always start unchanged.
	/// </summary>
	public UserDict(SerializationInfo info, StreamingContext context)
	{
		changed = false;
		itemId = UnityUtility.GetSerializationInfoUInt32(info, "item_id");
		name = (string)UnityUtility.GetSerializationInfoValue(info, "name", typeof(string));
		findDate = info.GetInt32("find_date");
	}

	public UserDict(uint what, HumanData man)
	{
		// A new discovery starts as changed and takes the current game day as its date.
		changed = true;
		itemId = what;
		name = man.FullName;
		findDate = WorldData.SaveData.Today.Value;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("item_id", itemId, typeof(uint));
		info.AddValue("name", name, typeof(string));
		info.AddValue("find_date", findDate, typeof(int));
	}
}
