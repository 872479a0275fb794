/*
 * Holds one experience table row: an id, a level and the experience for the next level. It is
 * loaded from a string-valued JSON dictionary or from a serialization stream and written back
 * under the same keys.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterExp : ISerializable
{
    public const int CountoryLevelId = 0;
    public const int ParamId = 1;

    private uint id;
    private int level;
    private int nextExp;
    private string date;

    /// <summary>
    /// Missing keys give 0 or null. A present value must be a numeric string, or int.Parse throws.
    /// </summary>
    public MasterExp(Dictionary<string, object> json)
    {
        this.id     = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
        this.level	    = json.ContainsKey("level") ? int.Parse((string)json["level"]) : 0;
        this.nextExp	= json.ContainsKey("next_exp") ? int.Parse((string)json["next_exp"]) : 0;
        this.date   = json.ContainsKey("date") ? (string)json["date"] : null;
    }

    /// <summary>
    /// Each field is read separately, so a key absent from the stream yields 0 or null instead of a
    /// SerializationException for the whole object.
    /// </summary>
    public MasterExp(SerializationInfo info, StreamingContext context)
    {
        try { this.id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { this.id = 0; }
        try { this.level = (int)info.GetValue("level", typeof(int)); } catch (SerializationException) { this.level = 0; }
        try { this.nextExp = (int)info.GetValue("next_exp", typeof(int)); } catch (SerializationException) { this.nextExp = 0; }
        try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
    }

    // ------ properties

    public uint Id
    {
        get { return this.id; }
    }

    public int Level
    {
        get { return this.level; }
    }

    public int NextExp
    {
        get { return this.nextExp; }
    }

    public string Date
    {
        get { return this.date; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", this.id, typeof(uint));
        info.AddValue("level", this.level, typeof(int));
        info.AddValue("next_exp", this.nextExp, typeof(int));
        info.AddValue("date", this.date, typeof(string));
    }
}
