/*
 * Holds a first-in, first-out queue of up to 20 telop messages, with a flag marking unsaved
 * changes. A null list means the telop is off: Append refuses messages until EnableTelop creates
 * the list, and readers see Count 0 and null messages. Report methods fill system text templates
 * with names and queue the result; GetMessage reads the head and Delete removes it. Save5792
 * writes the list through SaveManager and Load5792 rebuilds it with the reading constructor.
 */
using System.Collections.Generic;

[System.Serializable]
public class TelopData
{
    /// <summary>
    /// Set to true by each change and read or reset by callers through IsChanged; NonSerialized
    /// keeps it out of serialized data.
    /// </summary>
    [System.NonSerialized]
    bool changed;
    List<string> listTelopMsgs;

    public int limitCount { get { return 20; } }


    /// <summary>
    /// A new instance starts with the telop off but marked as changed.
    /// </summary>
    public TelopData()
    {
        listTelopMsgs = null;
        changed = true;
    }

    protected TelopData(bool load)
    {
        changed = false;
        // The reading constructor takes the list from SaveManager and starts unchanged; its bool
        // argument is not used.
        listTelopMsgs = SaveManager.ReadListString();
    }

    public bool IsChanged { get { return changed; } set { changed = value; } }

    public int Count
    {
        get { return listTelopMsgs != null ? listTelopMsgs.Count : 0; }
    }

    public string GetMessage
    {
        get { return ( listTelopMsgs != null && listTelopMsgs.Count > 0 ) ? listTelopMsgs[0]: null; }
    }
    public string GetLastMessage
    {
        get { return ( listTelopMsgs != null && listTelopMsgs.Count > 0 ) ? listTelopMsgs[listTelopMsgs.Count - 1] : null; }
    }

    /// <summary>
    /// テロップ機能を有効化
    /// </summary>
    public void EnableTelop()
    {
        if (listTelopMsgs == null)
        {
            listTelopMsgs = new List<string>();
            changed = true;
        }
    }

    public bool Append(string msg)
    {
        // An empty message, a disabled telop or a full queue of 20 each return false without
        // queuing anything.
        if ( !string.IsNullOrEmpty(msg) && listTelopMsgs != null && listTelopMsgs.Count < limitCount )
        {
            listTelopMsgs.Add(msg);
            changed = true;
            return true;
        }
        return false;
    }

    public bool Delete()
    {
        if (listTelopMsgs != null && listTelopMsgs.Count > 0)
        {
            listTelopMsgs.RemoveAt(0);
            changed = true;
            return true;
        }
        return false;
    }

    public bool MarriageReport(HumanData male, HumanData female)
    {
        string format = SystemText.TelopMarriage.GetText();
        if (format != null)
        {
            // The template receives the male name as {0} and the female name as {1}.
            string tmp = string.Format(format, male.Name, female.Name);
            return Append(tmp);
        }
        return false;
    }

    public bool NewHouseReport(AreaName oldHouse, AreaName newHouse, HumanData leader)
    {
        string format = SystemText.TelopNewHouse.GetText();
        if (format != null)
        {
            // Arguments are the old area name, the leader's family name, then the new area name.
            string tmp = string.Format(format, AreaData.GetAreaName(oldHouse), leader.FamilyName, AreaData.GetAreaName(newHouse) );
            return Append(tmp);
        }
        return false;
    }
    public bool ChangeMarryDate(int year, int day)
    {
        string format = SystemText.ChangeMarryDayTelop.GetText();
        if (format != null)
        {
            var player = WorldData.PlayerData;
            // day is shifted by one before formatting, so day 0 is shown as 1.
            string tmp = string.Format(format, player.Name, year, day + 1);
            return Append(tmp);
        }
        return false;
    }

    public bool DebugReport(string msg)
    {
        if (listTelopMsgs != null)
        {
            return Append(msg);
        }
        return false;
    }

    public void Save5792()
    {
        SaveManager.Write(listTelopMsgs);
    }
    public static TelopData Load5792()
    {
        return new TelopData(true);
    }
}
