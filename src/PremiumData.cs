/*
 * Keeps the premium end date sent by the server and answers whether premium is active, how much
 * time remains, and whether another purchase is allowed. UpdatePremium parses the "premium" field
 * into endPremium and mirrors it into chkPremium and tickPremium. LimitDate returns endPremium
 * only while all three agree; otherwise it sets GameSystem.IsCheater. Buy stores a PremiumRequest,
 * which UpdatePremium drops once a new date arrives. CleanCache resets all three to
 * DateTime.MinValue, whose ticks are zero.
 */
using System;
using System.Collections.Generic;

public static class PremiumData
{
    public const int BuyLimitDays = 30;

    private static PremiumRequest request;

    private static DateTime endPremium = DateTime.MinValue;

    private static DateTime chkPremium = DateTime.MinValue;

    private static long tickPremium = 0L;

    public static DateTime LimitDate
    {
        get
        {
            // Zero ticks means no date is loaded, so MinValue is returned without flagging
            // anything.
            if (tickPremium != 0L)
            {
                if (tickPremium == endPremium.Ticks && endPremium.Ticks == chkPremium.Ticks)
                {
                    return endPremium;
                }
                // After a mismatch the tick copy is cleared, so later reads return MinValue
                // quietly until UpdatePremium stores a date again.
                tickPremium = 0L;
                GameSystem.IsCheater = true;
            }
            return DateTime.MinValue;
        }
    }

    public static string LimitDateText
    {
        get
        {
            DateTime limitDate = LimitDate;
            return string.Format(SystemTextExt.GetText(SystemText.RealDateFormat), GameSystem.ChangeFormatDateStringJST2EST(GameSystem.Date2String(limitDate), false));
        }
    }

    public static void CleanCache()
    {
        endPremium = DateTime.MinValue;
        chkPremium = endPremium;
        tickPremium = chkPremium.Ticks;
    }

    public static bool IsPremium
    {
        get
        {
            if (!GameSystem.IsCheater)
            {
                DateTime getNowDateTime = GameSystem.Instance.GetNowDateTime;
                DateTime limitDate = LimitDate;
                if (getNowDateTime < limitDate)
                {
                    // An end date more than 90 days ahead counts as tampering. For example, 100
                    // days ahead sets IsCheater and returns false, and every later read is false.
                    if ((limitDate - getNowDateTime).Days > 90)
                    {
                        GameSystem.IsCheater = true;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    public static TimeSpan RemainTimeSpan
    {
        get
        {
            DateTime limitDate = LimitDate;
            // DateTime.MinValue is year 1, so with no date loaded this check fails and zero is
            // returned.
            if (limitDate.Year >= 2015)
            {
                DateTime getNowDateTime = GameSystem.Instance.GetNowDateTime;
                if (getNowDateTime < limitDate)
                {
                    return limitDate - getNowDateTime;
                }
            }
            return TimeSpan.Zero;
        }
    }

    public static int RemainTotalDays
    {
        get
        {
            // The cast truncates, so 29 days 23 hours gives 29.
            return (int)RemainTimeSpan.TotalDays;
        }
    }

    public static bool IsBuyPremium
    {
        get
        {
            // Buying is allowed only while fewer than 30 whole days remain. With 30 or more days
            // left, this returns false.
            if (RemainTotalDays >= BuyLimitDays)
            {
                return false;
            }
            return true;
        }
    }

    public static void Buy(uint what, int count)
    {
        // A count of five or more sets IsCheater and builds no request. Zero or a negative count
        // does nothing.
        if (count >= 5)
        {
            GameSystem.IsCheater = true;
        }
        else if (count > 0)
        {
            request = new PremiumRequest(what, count, 10);
        }
    }

    public static bool UpdatePremium(Dictionary<string, object> json)
    {
        if (json != null && json.ContainsKey("premium"))
        {
            string text = (string)json["premium"];
            if (!string.IsNullOrEmpty(text))
            {
                endPremium = GameSystem.DateString2Time(text, GameSystem.Instance.GetNowDateTime);
                if (request != null)
                {
                    request = null;
                }
                // The two copies are set after endPremium so LimitDate's three-way comparison
                // passes.
                chkPremium = endPremium;
                tickPremium = chkPremium.Ticks;
                return true;
            }
        }
        return false;
    }
}
