/*
 * Holds one purchasable gem pack: store item id, price, gem amount, name, description and a
 * version number. The JSON constructor requires every key and reads the store id from android_id.
 * The stream constructor and GetObjectData store that same value under item_id.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterGem : ISerializable
{
    private uint id;
    private string itemId;
    private double price;
    private int gem;
    private string gName;
    private string description;
    private int ver;
    private string date;
    
    public MasterGem(Dictionary<string, object> json)
    {
        // Every key is indexed directly, so any missing one throws KeyNotFoundException, and each
        // numeric value must be a string.
        this.id     = uint.Parse((string)json["id"]);
        this.itemId = (string)json["android_id"];
        // double.Parse follows the current culture's number format, so the decimal separator in
        // price must match it.
        this.price	    = double.Parse((string)json["price"]);
        this.gem		= int.Parse((string)json["gem"]);
        this.gName		= (string)json["name"];
        this.description= (string)json["description"];
        this.ver        = int.Parse((string)json["ver"]);
        this.date   	= (string)json["date"];
    }

    public MasterGem(SerializationInfo info, StreamingContext context)
    {
        // Each typed getter sits in its own try block, so a name missing from the stream gives 0,
        // 0.0 or null for that field instead of an exception.
        try { this.id         = info.GetUInt32("id"); } catch (SerializationException) { this.id = 0; }
        // Read under item_id, the key GetObjectData writes, not the android_id key of the JSON.
        try { this.itemId     = info.GetString("item_id"); } catch (SerializationException) { this.itemId = null; }
        try { this.price	      = info.GetDouble("price"); } catch (SerializationException) { this.price = 0.0d; }
        try { this.gem        = info.GetInt32("gem"); } catch (SerializationException) { this.gem = 0; }
        try { this.gName      = info.GetString("name"); } catch (SerializationException) { this.gName = null; }
        try { this.description    = info.GetString("description"); } catch (SerializationException) { this.description = null; }
        try { this.ver        = info.GetInt32("ver"); } catch (SerializationException) { this.ver = 0; }
        try { this.date       = info.GetString("date"); } catch (SerializationException) { this.date = null; }
    }

    // ------ properties

    public uint Id
    {
        get { return id; }
    }

    public string ItemId
    {
        get { return itemId; }
    }

    public double Price
    {
        get { return price; }
    }

    public int Gem
    {
        get { return gem; }
    }

    public string GemName
    {
        get { return gName; }
    }

    public string Description
    {
        get { return description; }
    }

    public int Version
    {
        get { return ver; }
    }

    public string Date
    {
        get { return date; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", this.id, typeof(uint));
        info.AddValue("item_id", this.itemId, typeof(string));
        info.AddValue("price", this.price, typeof(double));
        info.AddValue("gem", this.gem, typeof(int));
        info.AddValue("name", this.gName, typeof(string));
        info.AddValue("description", this.description, typeof(string));
        info.AddValue("ver", this.ver, typeof(int));
        info.AddValue("date", this.date, typeof(string));
    }
}
