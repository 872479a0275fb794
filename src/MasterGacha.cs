/*
 * Holds one gacha definition: its type, the item it uses, three lottery ids, an active date range,
 * a banner and a link. Both constructors read the plain fields first and then hand the gacha_id
 * text to setCategory, which turns it into a GachaType, or Unknown when it is absent or empty. The
 * Is* properties group the types, and IsActiveDate asks GameSystem whether the current date falls
 * between the stored begin and end strings. GetObjectData writes the type as its enum name so the
 * stream constructor can parse it back through setCategory.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterGacha : ISerializable
{
    /// <summary>
    /// Unknown is 0 and the rest number upward from 1 in declared order, so Unknown is also what an
    /// unset gachaId holds.
    /// </summary>
    public enum GachaType
    {
        Unknown = 0,        // 未定義
        GachaTailor0,       // 初回無料ステータス仕立て券ガチャ
        GachaTailor1,       // ステータス仕立て券ガチャ1
        GachaTailor2,       // ステータス仕立て券ガチャ2
        GachaTailor3,       // ステータス仕立て券ガチャ3
        GachaWeapon,        // 期間限定武器ガチャ
        GachaInterior,      // 期間限定インテリアガチャ
        Amber1,             // 期間限定ポロンガチャ1
        Amber2,             // 期間限定ポロンガチャ2
    }

    private uint id;
    private GachaType gachaId;
    private uint itemId;
    private uint lottery1Id;
    private uint lottery2Id;
    private uint lottery3Id;
    private string begDate;
    private string endDate;
    private string banner;
    private string url;
    private string date;
    
    public MasterGacha(Dictionary<string, object> json)
    {
        this.id      = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;

        this.itemId  = json.ContainsKey("item_id") ? uint.Parse((string)json["item_id"]) : 0;
        this.lottery1Id = json.ContainsKey("lottery_1_id") ? uint.Parse((string)json["lottery_1_id"]) : 0;
        this.lottery2Id = json.ContainsKey("lottery_2_id") ? uint.Parse((string)json["lottery_2_id"]) : 0;
        this.lottery3Id = json.ContainsKey("lottery_3_id") ? uint.Parse((string)json["lottery_3_id"]) : 0;
        this.begDate = json.ContainsKey("beg_date") ? (string)json["beg_date"] : null;
        this.endDate 	= json.ContainsKey("end_date") ? (string)json["end_date"] : null;
        this.banner 	= json.ContainsKey("banner") ? (string)json["banner"] : null;
        this.url   = json.ContainsKey("url") ? (string)json["url"] : null;
        this.date   = json.ContainsKey("date") ? (string)json["date"] : null;
        // A missing key and an empty value both end in Unknown through setCategory.
        setCategory(json.ContainsKey("gacha_id") ? (string)json["gacha_id"] : null);
    }

    public MasterGacha(SerializationInfo info, StreamingContext context)
    {
        // Typed getters throw SerializationException for a missing name, and each catch supplies
        // the JSON constructor's default for that field.
        try { this.id = info.GetUInt32("id"); } catch (SerializationException) { this.id = 0; }
        try { this.itemId = info.GetUInt32("item_id"); } catch (SerializationException) { this.itemId = 0; }
        try { this.lottery1Id = info.GetUInt32("lottery_1_id"); } catch (SerializationException) { this.lottery1Id = 0; }
        try { this.lottery2Id = info.GetUInt32("lottery_2_id"); } catch (SerializationException) { this.lottery2Id = 0; }
        try { this.lottery3Id = info.GetUInt32("lottery_3_id"); } catch (SerializationException) { this.lottery3Id = 0; }
        try { this.begDate = info.GetString("beg_date"); } catch (SerializationException) { this.begDate = null; }
        try { this.endDate = info.GetString("end_date"); } catch (SerializationException) { this.endDate = null; }
        try { this.banner = info.GetString("banner"); } catch (SerializationException) { this.banner = null; }
        try { this.url = info.GetString("url"); } catch (SerializationException) { this.url = null; }
        try { this.date = info.GetString("date"); } catch (SerializationException) { this.date = null; }
        // If gacha_id is absent, the catch sets Unknown directly; if it is present but empty,
        // setCategory does.
        try { setCategory(info.GetString("gacha_id")); } catch (SerializationException) { this.gachaId = GachaType.Unknown; }
    }

    /// <summary>
    /// Only non-empty text is parsed: "Amber2" gives GachaType.Amber2, while null or "" gives
    /// Unknown.
    /// </summary>
    private void setCategory(string cat)
    {
        if (string.IsNullOrEmpty(cat) == false)
        {
            this.gachaId = EnumUtility.Parse<GachaType>(cat);
        }
        else
        {
            this.gachaId = GachaType.Unknown;
        }
    }

    // ------ properties

    public uint Id
    {
        get { return this.id; }
    }

    public GachaType Type
    {
        get { return this.gachaId; }
    }

    public uint ItemId
    {
        get { return this.itemId; }
    }
    
    public uint Lottery1Id
    {
        get { return lottery1Id; }
    }

    public uint Lottery2Id
    {
        get { return lottery2Id; }
    }

    public uint Lottery3Id
    {
        get { return lottery3Id; }
    }

    public string BegDate
    {
        get { return this.begDate; }
    }

    public string EndDate
    {
        get { return this.endDate; }
    }

    public string Banner
    {
        get { return this.banner; }
    }

    public string Url
    {
        get { return this.url; }
    }

    public string Date
    {
        get { return this.date; }
    }

    public bool IsActiveDate
    {
        // Passes the raw strings unchanged, including null when a date key was missing.
        get { return GameSystem.Instance.IsDateWithin(this.begDate, this.endDate); }
    }

    public bool IsGachaTailorGold
    {
        // Only GachaTailor0 counts here, and it is excluded from IsGachaTailor.
        get { return (this.gachaId == GachaType.GachaTailor0); }
    }
    
    public bool IsGachaTailor
    {
        // True for GachaTailor1 to GachaTailor3; GachaTailor0 and every other type give false.
        get { return (this.gachaId == GachaType.GachaTailor1 ||
                        this.gachaId == GachaType.GachaTailor2 ||
                        this.gachaId == GachaType.GachaTailor3);
        }
    }

    public bool IsAmber
    {
        get { return (this.gachaId == GachaType.Amber1 || this.gachaId == GachaType.Amber2); }
    }
    
    public bool IsGachaWeapon
    {
        get { return this.gachaId == GachaType.GachaWeapon; }
    }
    
    public bool IsGachaInterior
    {
        get { return this.gachaId == GachaType.GachaInterior; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", this.id, typeof(uint));
        info.AddValue("item_id", this.itemId, typeof(uint));
        info.AddValue("lottery_1_id", this.lottery1Id, typeof(uint));
        info.AddValue("lottery_2_id", this.lottery2Id, typeof(uint));
        info.AddValue("lottery_3_id", this.lottery3Id, typeof(uint));
        info.AddValue("beg_date", this.begDate, typeof(string));
        info.AddValue("end_date", this.endDate, typeof(string));
        info.AddValue("banner", this.banner, typeof(string));
        info.AddValue("url", this.url, typeof(string));
        info.AddValue("date", this.date, typeof(string));
        // Stored as the enum name, for example "GachaWeapon", which is what setCategory parses on
        // load.
        info.AddValue("gacha_id", this.gachaId.ToString(), typeof(string));
    }
}
