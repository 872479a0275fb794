/*
 * Holds one enemy lottery row, built from a string-valued JSON dictionary or a serialization
 * stream, and decides whether it may be drawn now. TestLottery runs testSeason, then testFlag, and
 * stops at the first false. testSeason compares against the current save date in WorldData.
 * testFlag checks the limited event from Master and, when a HumanData is given, its age, traveler
 * and weapon fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterEnemyLottery : ISerializable
{
    private uint id;
    private uint lotteryId;
    private ushort wait;
    private uint enemyGroupId;
    private GameDate.Season season;
    /// <summary>
    /// Bit field read by the Is* properties: bit 0 is the limited event, bit 2 is adult
    /// non-traveler, and bits 3 to 5 are the weapon kinds. For example, 9 (binary 1001) makes
    /// IsLimitedEvent and IsWeaponSlash true.
    /// </summary>
    private uint flag;
    private string date;
    
    /// <summary>
    /// Present values must be strings holding numbers in range: "" throws FormatException, and a
    /// wait above 65535 throws OverflowException. Missing keys give 0, None or null.
    /// </summary>
    public MasterEnemyLottery(Dictionary<string, object> json)
    {
        this.id     = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
        this.lotteryId = json.ContainsKey("lottery_id") ? uint.Parse((string)json["lottery_id"]) : 0;
        this.wait   = json.ContainsKey("wait") ? ushort.Parse((string)json["wait"]) : (ushort)0;
        this.enemyGroupId = json.ContainsKey("enemy_group_id") ? uint.Parse((string)json["enemy_group_id"]) : 0;
        this.season = json.ContainsKey("season") ? EnumUtility.Parse<GameDate.Season>((string)json["season"]) : GameDate.Season.None;
        this.flag = json.ContainsKey("flag") ? uint.Parse((string)json["flag"]) : 0;
        this.date = json.ContainsKey("date") ? (string)json["date"] : null;
    }

    /// <summary>
    /// GetValue throws SerializationException for a name absent from the stream, so each field has
    /// its own try block and falls back to its default on its own.
    /// </summary>
    public MasterEnemyLottery(SerializationInfo info, StreamingContext context)
    {
        try { this.id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { this.id = 0; }
        try { this.lotteryId = (uint)info.GetValue("lottery_id", typeof(uint)); } catch (SerializationException) { this.lotteryId = 0; }
        try { this.wait = (ushort)info.GetValue("wait", typeof(ushort)); } catch (SerializationException) { this.wait = 0; }
        try { this.enemyGroupId = (uint)info.GetValue("enemy_group_id", typeof(uint)); } catch (SerializationException) { this.enemyGroupId = 0; }
        try { this.season = EnumUtility.Parse<GameDate.Season>(info.GetString("season")); } catch (SerializationException) { this.season = GameDate.Season.None; }
        try { this.flag = (uint)info.GetValue("flag", typeof(uint)); } catch (SerializationException) { this.flag = 0; }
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

    public ushort Wait
    {
        get { return this.wait; }
    }

    public uint EnemyGroupId
    {
        get { return this.enemyGroupId; }
    }

    public GameDate.Season Season
    {
        get { return this.season; }
    }

    public bool IsLimitedEvent
    {
        get { return ((this.flag & (1<<0)) != 0); }
    }

    public bool IsAdultNotTraveler
    {
        get { return ((this.flag & (1<<2)) != 0); }
    }

    public bool IsWeaponSlash
    {
        get { return ((this.flag & (1<<3)) != 0); }
    }

    public bool IsWeaponBlow
    {
        get { return ((this.flag & (1<<4)) != 0); }
    }

    public bool IsWeaponShoot
    {
        get { return ((this.flag & (1<<5)) != 0); }
    }

    public string Date
    {
        get { return this.date; }
    }

    public void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        info.AddValue("id", this.id, typeof(uint));
        info.AddValue("lottery_id", this.lotteryId, typeof(uint));
        info.AddValue("wait", this.wait, typeof(ushort));
        info.AddValue("enemy_group_id", this.enemyGroupId, typeof(uint));
        info.AddValue("season", this.season.ToString(), typeof(string));
        info.AddValue("flag", this.flag, typeof(uint));
        info.AddValue("date", this.date, typeof(string));
    }

    public bool TestLottery(HumanData hd)
    {
        if (this.testSeason() == false)
        {
            return false;
        }
        if (this.testFlag(hd) == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes when season is None, which is also the default for a missing key, or when it equals
    /// either of today's two season values.
    /// </summary>
    private bool testSeason()
    {
        // シーズン不問.
        if (this.season == GameDate.Season.None)
        {
            return true;
        }

        // 「今」のシーズンに含まれるか.
        if (WorldData.SaveData.Today.ValueSeason4 == this.season)
        {
            return true;
        }
        if (WorldData.SaveData.Today.ValueSeasonDay == this.season)
        {
            return true;
        }

        // 一致したのが無ければ false.
        return false;
    }

    private bool testFlag(HumanData hd)
    {
        if (this.IsLimitedEvent)
        {
            // With bit 0 set, the row can be drawn only while an event record exists and reports
            // its holding period as active.
            var limitedEvent = Master.GetLimitedEventRecord();
            if (limitedEvent == null || limitedEvent.IsHoldingPeriod == false)
            {
                return false;
            }
        }

        // A null hd skips the age and weapon limits, so only the season and the limited event
        // decide.
        if (hd != null)
        {
            if (this.IsAdultNotTraveler)
            {
                if (hd.IsAdult == false || hd.IsTraveler == true)
                {
                    return false;
                }
            }
        
            // Each weapon bit demands an exact match, so with two weapon bits set every non-null
            // hd fails.
            if (this.IsWeaponSlash && hd.WeaponAttribute != WeaponAttribute.Slash)
            {
                return false;
            }
            if (this.IsWeaponBlow && hd.WeaponAttribute != WeaponAttribute.Blow)
            {
                return false;
            }
            if (this.IsWeaponShoot && hd.WeaponAttribute != WeaponAttribute.Shoot)
            {
                return false;
            }
        }
        
        return true;
    }
}
