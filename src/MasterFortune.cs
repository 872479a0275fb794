/*
 * Holds one fortune entry with a message, an optional age restriction and an optional item reward.
 * The JSON constructor requires id, msg and date, and uses testJsonValue to fall back when age or
 * item is missing or empty. Age is kept as text and compared with enum names in IsAdult and
 * IsChild. The message is stored raw and expanded only when Message is read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterFortune : ISerializable
{
    public enum Age
    {
        Unknown,
        Adult,
        Child,
    }
    
    private uint frotuneId;
    private string msg;
    private string age;
    private uint itemId;
    private string date;

    public MasterFortune(Dictionary<string, object> json)
    {
        this.frotuneId     = uint.Parse((string)json["id"]);
        this.msg		    = (string)json["msg"];
        if (testJsonValue(json, "age"))
        {
            this.age		= (string)json["age"];
        }
        else
        {
            // A missing age is stored as the name "Unknown", which makes both IsAdult and IsChild
            // false.
            this.age		= Age.Unknown.ToString();
        }
        if (testJsonValue(json, "item"))
        {
            this.itemId    = uint.Parse((string)json["item"]);
        }
        else
        {
            this.itemId    = 0;
        }
        this.date   	    = (string)json["date"];
    }

    public MasterFortune(SerializationInfo info, StreamingContext context)
    {
        try { this.frotuneId = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { this.frotuneId = 0; }
        try { this.msg = (string)info.GetValue("msg", typeof(string)); } catch (SerializationException) { this.msg = null; }
        // Unlike the JSON path, a stream without age leaves it null; IsAdult and IsChild still
        // both read false.
        try { this.age = (string)info.GetValue("age", typeof(string)); } catch (SerializationException) { this.age = null; }
        try { this.itemId = (uint)info.GetValue("item", typeof(uint)); } catch (SerializationException) { this.itemId = 0; }
        try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
    }
	
    // ------ properties

    public uint FortuneId
    {
        get { return frotuneId; }
    }

    public string Message
    {
        // Expanded against WorldData.PlayerData on each read; the raw msg is what GetObjectData
        // stores.
        get { return EventMessage.Convert(msg, WorldData.PlayerData, null); }
    }

    public bool IsAdult
    {
        // The comparison is exact and case-sensitive, so "adult" does not count as Adult.
        get { return (age== Age.Adult.ToString()) ? true : false; }
    }
    
    public bool IsChild
    {
        get { return (age == Age.Child.ToString()) ? true : false; }
    }

    public uint ItemId
    {
        get { return itemId; }
    }
    
    public string Date
    {
        get { return date; }
    }
    
    // --------- private

    private bool testJsonValue(Dictionary<string, object> json, string key)
    {
        if (json.ContainsKey(key))
        {
            string text = (string)json[key];
            if (string.IsNullOrEmpty(text) == false)
            {
                return true;
            }
        }
        return false;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", this.frotuneId, typeof(uint));
        info.AddValue("msg", this.msg, typeof(string));
        info.AddValue("age", this.age, typeof(string));
        info.AddValue("item", this.itemId, typeof(uint));
        info.AddValue("date", this.date, typeof(string));
    }
}
