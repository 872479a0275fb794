/*
 * Holds one fish definition: id, name, hp, tension, the linked item id and a picture name, plus a
 * date string. It is built from a string-valued JSON dictionary or from a serialization stream.
 * GetObjectData writes the fields back under the same keys the JSON uses, so both sources share
 * one key set.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterFish : ISerializable
{
    private uint fishId;
    private string name;
    private uint hp;
    private uint tension;
    private uint itemId;
    private string picture;
    private string date;

    /// <summary>
    /// Absent keys default to 0 for numbers and null for strings. A present numeric value must be a
    /// string holding a non-negative integer: uint.Parse rejects "-1" with OverflowException and ""
    /// with FormatException.
    /// </summary>
    public MasterFish(Dictionary<string, object> json)
    {
        this.fishId    = json.ContainsKey("fish_id") ? uint.Parse((string)json["fish_id"]) : 0;
        this.name		= json.ContainsKey("name") ? (string)json["name"] : null;
        this.hp	        = json.ContainsKey("hp") ? uint.Parse((string)json["hp"]) : 0;
        this.tension	= json.ContainsKey("tension") ? uint.Parse((string)json["tension"]) : 0;
        this.itemId	    = json.ContainsKey("item_id") ? uint.Parse((string)json["item_id"]) : 0;
        this.picture    = json.ContainsKey("picture") ? (string)json["picture"] : null;
        this.date   	= json.ContainsKey("date") ? (string)json["date"] : null;
    }

    /// <summary>
    /// Each GetValue sits in its own try block because a name missing from the stream throws
    /// SerializationException. That field then takes the same default the JSON constructor uses.
    /// </summary>
    public MasterFish(SerializationInfo info, StreamingContext context)
    {
        try { this.fishId = (uint)info.GetValue("fish_id", typeof(uint)); } catch (SerializationException) { this.fishId = 0; }
        try { this.name = (string)info.GetValue("name", typeof(string)); } catch (SerializationException) { this.name = null; }
        try { this.hp = (uint)info.GetValue("hp", typeof(uint)); } catch (SerializationException) { this.hp = 0; }
        try { this.tension = (uint)info.GetValue("tension", typeof(uint)); } catch (SerializationException) { this.tension = 0; }
        try { this.itemId = (uint)info.GetValue("item_id", typeof(uint)); } catch (SerializationException) { this.itemId = 0; }
        try { this.picture = (string)info.GetValue("picture", typeof(string)); } catch (SerializationException) { this.picture = null; }
        try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
    }
	
	// ------ properties

    public uint FishId
    {
        get { return fishId; }
    }

    public string Name
    {
        get { return name; }
    }

    public uint Hp
    {
        get { return hp; }
    }

    public uint Tension
    {
        get { return tension; }
    }

    public uint ItemId
    {
        get { return itemId; }
    }

    public string Picture
    {
        get { return picture; }
    }

    public string Date
    {
        get { return date; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("fish_id", this.fishId, typeof(uint));
        info.AddValue("name", this.name, typeof(string));
        info.AddValue("hp", this.hp, typeof(uint));
        info.AddValue("tension", this.tension, typeof(uint));
        info.AddValue("item_id", this.itemId, typeof(uint));
        info.AddValue("picture", this.picture, typeof(string));
        info.AddValue("date", this.date, typeof(string));
    }
}
