/*
 * Holds one fishing lottery row: a lottery group id, a hit or miss attribute, a wait, a country
 * level, a finished quest id, a season and the fish it yields. Attribute and season are kept as
 * raw strings and turned into enums only when their properties are read, so the stored text
 * round-trips through GetObjectData unchanged. Construction follows the other master rows: from a
 * string-valued JSON dictionary or a serialization stream, with per-key defaults.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterFishLottery : ISerializable
{

    /// <summary>
    /// The values that the Attribute property parses the attribute text into.
    /// </summary>
    public enum LotteryAttribute
    {
        Hit,
        Miss,
    }
    
    private uint id;
    private uint lotteryId;
    /// <summary>
    /// Raw text, null when the key is absent, and parsed again on every read of Attribute.
    /// </summary>
    private string attribute;
    private ushort wait;
    private int countryLevel;
    private uint finishedQuestId;
    private string season;
    private uint fishId;
    private string date;
    
    public MasterFishLottery(Dictionary<string, object> json)
    {
        this.id     = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
        this.lotteryId = json.ContainsKey("lottery_id") ? uint.Parse((string)json["lottery_id"]) : 0;
        this.attribute = json.ContainsKey("attribute") ? (string)json["attribute"] : null;
        this.wait   = json.ContainsKey("wait") ? ushort.Parse((string)json["wait"]) : (ushort)0;
        // Parsed as a signed int, unlike the unsigned ids, so a negative country level loads
        // without error.
        this.countryLevel = json.ContainsKey("country_level") ? int.Parse((string)json["country_level"]) : 0;
        this.finishedQuestId = json.ContainsKey("finished_quest_id") ? uint.Parse((string)json["finished_quest_id"]) : 0;
        this.season = json.ContainsKey("season") ? (string)json["season"] : null;
        this.fishId = json.ContainsKey("fish_id") ? uint.Parse((string)json["fish_id"]) : 0;
        this.date = json.ContainsKey("date") ? (string)json["date"] : null;
    }

    public MasterFishLottery(SerializationInfo info, StreamingContext context)
    {
        try { this.id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { this.id = 0; }
        try { this.lotteryId = (uint)info.GetValue("lottery_id", typeof(uint)); } catch (SerializationException) { this.lotteryId = 0; }
        try { this.attribute = (string)info.GetValue("attribute", typeof(string)); } catch (SerializationException) { this.attribute = null; }
        try { this.wait = (ushort)info.GetValue("wait", typeof(ushort)); } catch (SerializationException) { this.wait = 0; }
        try { this.countryLevel = (int)info.GetValue("country_level", typeof(int)); } catch (SerializationException) { this.countryLevel = 0; }
        try { this.finishedQuestId = (uint)info.GetValue("finished_quest_id", typeof(uint)); } catch (SerializationException) { this.finishedQuestId = 0; }
        try { this.season = (string)info.GetValue("season", typeof(string)); } catch (SerializationException) { this.season = null; }
        try { this.fishId = (uint)info.GetValue("fish_id", typeof(uint)); } catch (SerializationException) { this.fishId = 0; }
        try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
    }

    // ------ properties

    public uint Id
    {
        get { return this.id; }
    }

    public uint LotteryId
    {
        get { return this.lotteryId; }
    }

    public LotteryAttribute Attribute
    {
        // Parsing happens on each access, so a malformed attribute string is accepted at load time
        // and only surfaces here. The same holds for Season.
        get { return EnumUtility.Parse<LotteryAttribute>(attribute); }
    }

    public ushort Wait
    {
        get { return this.wait; }
    }

    public int CountryLevel
    {
        get { return this.countryLevel; }
    }

    public uint FinishedQuestId
    {
        get { return this.finishedQuestId; }
    }

    public GameDate.Season Season
    {
        get { return EnumUtility.Parse<GameDate.Season>(this.season); }
    }

    public uint FishId
    {
        get { return this.fishId; }
    }

    public string Date
    {
        get { return this.date; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", this.id, typeof(uint));
        info.AddValue("lottery_id", this.lotteryId, typeof(uint));
        info.AddValue("attribute", this.attribute, typeof(string));
        info.AddValue("wait", this.wait, typeof(ushort));
        info.AddValue("country_level", this.countryLevel, typeof(int));
        info.AddValue("finished_quest_id", this.finishedQuestId, typeof(uint));
        // Writes the stored season text rather than a parsed enum, so whatever string was loaded
        // is written back verbatim.
        info.AddValue("season", this.season, typeof(string));
        info.AddValue("fish_id", this.fishId, typeof(uint));
        info.AddValue("date", this.date, typeof(string));
    }
}
