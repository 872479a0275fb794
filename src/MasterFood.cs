/*
 * Holds one food definition: its id, happiness and fullness values, three experience gains, an
 * effect id and a sound name. The JSON constructor treats food_id, manpuku and date as required
 * and routes the other keys through testIntJson and testStringJson, which turn a missing or empty
 * value into 0 or null. The deserialization constructor and GetObjectData use the JSON key names
 * speed, stamina and spirit for the three exp fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterFood : ISerializable
{
    private uint foodId;
    private int happy;
    private int manpuku;
    private uint expSpeed;
    private uint expStamina;
    private uint expSpirit;
    private uint effectId;
    private string se;
    private string date;

    public MasterFood(Dictionary<string, object> json)
    {
        // Indexed directly, so a dictionary without food_id, manpuku or date throws
        // KeyNotFoundException.
        this.foodId	    = uint.Parse((string)json["food_id"]);
        this.happy		= testIntJson(json, "happy");
        this.manpuku	= int.Parse((string)json["manpuku"]);
        this.expSpeed		= (uint)testIntJson(json, "speed");
        // A negative string is parsed as int and then cast, so "-1" becomes 4294967295 in an
        // unchecked context.
        this.expStamina	    = (uint)testIntJson(json, "stamina");
        this.expSpirit	    = (uint)testIntJson(json, "spirit");
		this.effectId      =(uint)testIntJson(json, "effect_id");
		this.se =testStringJson(json, "se");
        this.date   	= (string)json["date"];
    }
		
    public MasterFood(SerializationInfo info, StreamingContext context)
    {
        try { this.foodId = (uint)info.GetValue("food_id", typeof(uint)); } catch (SerializationException) { this.foodId = 0; }
        try { this.happy = (int)info.GetValue("happy", typeof(int)); } catch (SerializationException) { this.happy = 0; }
        try { this.manpuku = (int)info.GetValue("manpuku", typeof(int)); } catch (SerializationException) { this.manpuku = 0; }
        try { this.expSpeed = (uint)info.GetValue("speed", typeof(uint)); } catch (SerializationException) { this.expSpeed = 0; }
        try { this.expStamina = (uint)info.GetValue("stamina", typeof(uint)); } catch (SerializationException) { this.expStamina = 0; }
        try { this.expSpirit = (uint)info.GetValue("spirit", typeof(uint)); } catch (SerializationException) { this.expSpirit = 0; }
		try { this.effectId = (uint)info.GetValue("effect_id", typeof(uint)); } catch (SerializationException) { this.effectId = 0; }
		try { this.se = (string)info.GetValue("se", typeof(string)); } catch (SerializationException) { this.se = null; }
        try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
    }
	
    // ------ properties

    public uint FoodId
    {
        get { return foodId; }
    }

    public int Happy
    {
        get { return happy; }
    }

    public int Manpuku
    {
        get { return manpuku; }
    }

    public uint ExpSpeed
    {
        get { return expSpeed; }
    }

    public uint ExpStamina
    {
        get { return expStamina; }
    }

    public uint ExpSpirit
    {
        get { return expSpirit; }
    }

    public uint EffectId
    {
        get { return effectId; }
    }

    /// <summary>
    /// Resolved through Master.GetEffectName on every read, with nothing cached here.
    /// </summary>
    public string EffectName
    {
        get { return Master.GetEffectName(effectId); }
    }

    public string SE
    {
        get { return se; }
    }
		
    public string Date
    {
        get { return date; }
    }
    
    // --------- private

    private int testIntJson(Dictionary<string,object> json, string key)
    {
        if (json.ContainsKey(key))
        {
            string text = (string)json[key];
            if (string.IsNullOrEmpty(text) == false)
            {
                return int.Parse(text);
            }
        }
        return 0;
    }

    /// <summary>
    /// An empty string becomes null, so callers only need a null check on SE.
    /// </summary>
    private string testStringJson(Dictionary<string, object> json, string key)
    {
        if (json.ContainsKey(key))
        {
            string text = (string)json[key];
            if (string.IsNullOrEmpty(text) == false)
            {
                return text;
            }
        }
        return null;
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("food_id", this.foodId, typeof(uint));
        info.AddValue("happy", this.happy, typeof(int));
        info.AddValue("manpuku", this.manpuku, typeof(int));
        info.AddValue("speed", this.expSpeed, typeof(uint));
        info.AddValue("stamina", this.expStamina, typeof(uint));
        info.AddValue("spirit", this.expSpirit, typeof(uint));
        info.AddValue("effect_id", this.effectId, typeof(uint));
        info.AddValue("se", this.se, typeof(string));
        info.AddValue("date", this.date, typeof(string));
    }
}
