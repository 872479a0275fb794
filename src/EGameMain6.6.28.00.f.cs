/*
 * Keeps a log of in-game events per day. Each HistoryInfo holds a date value and the messages
 * recorded that day, and the add methods fill a text template from SystemText or a master history
 * record and append the result to today's entry. ListAll merges these recorded entries with
 * back-dated master history records into one list ordered by date for display. Save5792 writes a
 * ushort count and then each entry's date and message list, and the load constructor reads them
 * back in that order.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;


    [System.Serializable]
    public class HistoryData
    {
        /// <summary>
        /// Not serialized; set by addHistoryToday and the public constructor, and cleared by the
        /// load constructor.
        /// </summary>
        [NonSerialized] public bool IsChanged;

        /// <summary>
        /// Recorded entries. addHistoryToday appends to an existing entry with the same day value
        /// instead of adding a second one.
        /// </summary>
        private List<HistoryInfo> listHistory;

        //----------------------------------------------------------------------------
        // コンストラクタ.
        //----------------------------------------------------------------------------
        public HistoryData()
        {
            IsChanged = true;
            listHistory = new List<HistoryInfo>();
        }

        // Load用.
        protected HistoryData(bool load)
        {
            IsChanged = false;
            listHistory = new List<HistoryInfo>();
            // The count is a ushort, matching Save5792; each entry then reads its own date and
            // message list.
            int num = SaveManager.ReadUShort();
            if (num > 0)
            {
                for (int i = 0; i < num; i++)
            {
                    listHistory.Add(HistoryInfo.Load5792());
                }
            }
        }

        /// <summary>
        /// Builds a new list on each get, so changes to it do not reach the saved log.
        /// </summary>
        public List<HistoryInfo> ListAll
        {
            get
            {
                //----------------------------------------------------------------------------
                // マスターから取ったものを配置.
                //----------------------------------------------------------------------------
                List<HistoryInfo> listAll = new List<HistoryInfo>();
                // Master records flagged IsBackDate are placed first. Records sharing a date are
                // merged into one entry whose messages keep the sorted order.
                List<MasterHistory> list = Master.History.FindAll(h => { return h.IsBackDate; });
                if (list != null && list.Count > 0)
                {
                    // 日付で昇順.
                    list.Sort((x, y) => { return ((x.DateValue) - (y.DateValue)); });

                    foreach (MasterHistory hist in list)
                    {
                        int year = hist.Year;
                        int day = hist.Day;
                        string msg = hist.Message;

                        // Dates are set to the first period of the morning so that entries of the
                        // same year and day compare equal by value.
                        GameDate gDate = new GameDate(year, day, GameDate.Hour.Morning, GameDate.Koku.First);
                        int dVal = gDate.Value;

                        HistoryInfo feedInfo = null;
                        if (listAll.Count > 0)
                        {
                            feedInfo = listAll.Find(h => { return (h.WhenValue == dVal); });
                        }

                        if (feedInfo != null)
                        {
                            feedInfo.Append(msg);
                        }
                        else
                        {
                            listAll.Add(new HistoryInfo(year, day, msg));
                        }
                    }
                }

                // Recorded entries are merged in their stored order. Until one falls after every
                // master entry, each is split into one entry per message and inserted before the
                // first master entry with a later date. E.g. with master entries on days 10 and
                // 30, a recorded day 20 with two messages lands at indexes 1 and 2, ahead of day
                // 30.
                bool isStart = false;
                foreach (HistoryInfo cpy in listHistory)
                {
                    {
                        List<string> msgs = cpy.Messages;
                        if (msgs != null && msgs.Count > 0)
                        {
                            if (!isStart)
                            {
                                bool isInsert = false;
                                for (int i = 0; i < listAll.Count; i++)
                                {
                                    if (listAll[i].WhenValue > cpy.Date.Value)
                                    {
                                        for (int j = 0; j < msgs.Count; j++)
                                        {
                                            listAll.Insert(i++, new HistoryInfo(cpy.Date.ValueYear, cpy.Date.ValueDay, msgs[j]));
                                        }
                                        isInsert = true;
                                        break;
                                    }
                                }

                                if (isInsert)
                                    continue;

                                // From here on, starting with this entry, messages are appended at
                                // the end and no insertion point is sought.
                                isStart = true;
                            }

                            {
                                for (int i = 0; i < msgs.Count; i++)
                                {
                                    // Skips a message already present for the same year and day,
                                    // such as one a master record also holds. Empty messages are
                                    // skipped whenever the list already has an entry, since
                                    // CheckMulti returns true for them.
                                    if (listAll.FindIndex(a => { return a.CheckMulti(cpy.Date.ValueYear, cpy.Date.ValueDay, msgs[i]); }) < 0)
                                    {
                                        listAll.Add(new HistoryInfo(cpy.Date.ValueYear, cpy.Date.ValueDay, msgs[i]));
                                    }
                                }
                            }
                        }
                    }
                }

                return listAll;
            }
        }

        // 文章のひな形.
        public enum Kind
        {
            Unknown,
            DungeonSuccess,
            DungeonKillBoss,
            NewKing,
            KingDead,
            LoseDragon,
            NewQueen,
            QueenDead,
        }

        /// <summary>
        /// Maps a template kind to its localized text; Unknown and any unlisted value give null,
        /// which the callers treat as failure.
        /// </summary>
        private string getForm(Kind kind)
        {
            switch (kind)
            {
            case Kind.DungeonSuccess: return SystemText.HistoryDungeonSuccess.GetText();
            case Kind.DungeonKillBoss: return SystemText.HistoryDungeonKillBoss.GetText();
            case Kind.NewKing: return SystemText.HistoryNewKing.GetText();
            case Kind.NewQueen: return SystemText.HistoryNewQueen.GetText();
            case Kind.KingDead: return SystemText.HistoryKingDead.GetText();
            case Kind.QueenDead: return SystemText.HistoryQueenDead.GetText();
            case Kind.LoseDragon: return SystemText.HistoryLoseDragon.GetText();
            };
            return null;
        }

        /// <summary>
        /// Counts placeholders only in sequence: {1 is checked only after {0 is found, and {2 only
        /// after {1, so a text with {0} and {2} counts 1. Only the brace and digit are matched, so
        /// a format item such as {0:N} counts too.
        /// </summary>
        private int testArgCount(string form)
        {
            int count = 0;
            if (form != null && form.IndexOf("{0") >= 0)
            {
                count++;
                if (form.IndexOf("{1") >= 0)
                {
                    count++;
                    if (form.IndexOf("{2") >= 0)
                    {
                        count++;
                    }
                }
            }
            return count;
        }

        /// <summary>
        /// Adds a message to today's entry, creating the entry if needed. Before the game's start
        /// date nothing is added and IsChanged keeps its value.
        /// </summary>
        private void addHistoryToday(string str)
        {
            {
                if (WorldData.SaveData.Today.IsBeforeStart)
                {
                    return;
                }

                int day = WorldData.SaveData.Today.Value;
                HistoryInfo feedInfo = listHistory.Find(h => { return (h.WhenValue == day); });
                if (feedInfo != null)
                {
                    feedInfo.Append(str);
                }
                else
                {
                    listHistory.Add(new HistoryInfo(str));
                }
            }
            IsChanged = true;
        }


        // マスターレコードに登録された文章を追加.
        public bool AddHistoryFixed()
        {
            // Adds every master record flagged IsToday in ascending HistoryId order and returns
            // whether there were any.
            List<MasterHistory> list = Master.History.FindAll(n => { return n.IsToday; });
            if (list != null && list.Count > 0)
            {
                list.Sort((a, b) => { return (int)(a.HistoryId - (b.HistoryId)); });
                foreach (MasterHistory hist in list)
                {
                    addHistoryToday(hist.Message);
                }

                return true;
            }

            return false;
        }

        // クリアしたミッションの出来事を追加.
        public void AddHistoryMissionComplete(uint mission)
        {
            // The first discovery record for the mission gets the player's full name as its {0}
            // argument. Simple mission records are then added as plain text in HistoryId order.
            MasterHistory mDiscover = Master.History.Find(n => { return n.IsDiscover(mission); });
            if (mDiscover != null)
            {
                string str = string.Format(mDiscover.Message, WorldData.PlayerData.FullName);
                addHistoryToday(str);
            }

            List<MasterHistory> list = Master.History.FindAll(n => { return n.IsSimpleMission(mission); });
            if (list != null && list.Count > 0)
            {
                list.Sort((a, b) => { return (int)(a.HistoryId - (b.HistoryId)); });
                foreach (MasterHistory hist in list)
                {
                    addHistoryToday(hist.Message);
                }
            }
        }

        /// <summary>
        /// Adds through the log held by WorldData.History, not necessarily this instance. A male
        /// ruler uses the king template and any other uses the queen template.
        /// </summary>
        public void KingDead(HumanData dead)
        {
            if (dead != null)
            {
                Kind kind = dead.IsMale ? Kind.KingDead : Kind.QueenDead;
                WorldData.History.AddHistoryString(kind, dead.FullName);
            }
        }

        // 可変配置できるひな形の追加.
        public bool AddHistoryString(Kind kind, string name, string what = null)
        {
            // 女王.
            if (kind == Kind.NewKing)
            {
                // A new ruler is recorded with the queen template when the current king data is
                // female; with no king data the king template stays.
                KingData kingData = WorldData.SaveData.KingData;
                if (kingData != null && kingData.Data != null)
                {
                    if (kingData.Data.IsFemale)
                    {
                        kind = Kind.NewQueen;
                    }
                }
            }

            string form = getForm(kind);
            if (form != null)
            {
                string str;
                // The two-argument form needs a non-null what. A two-placeholder template with a
                // null what, or a template with none or three placeholders, adds nothing and
                // returns false. A one-placeholder template ignores what.
                int argCount = testArgCount(form);
                if (what != null && argCount == 2)
                {
                    str = string.Format(form, name, what);
                }
                else
                if (argCount == 1)
                {
                    str = string.Format(form, name);
                }
                else
                {
                    str = null;
                }

                if (str != null)
                {
                    addHistoryToday(str);
                    return true;
                }
            }
            return false;
        }

        public bool AddHistoryBossKill(string man, string place, string boss)
        {
            // Needs exactly three placeholders, filled in order: man as {0}, place as {1}, boss as
            // {2}.
            string form = getForm(Kind.DungeonKillBoss);
            if (form != null && testArgCount(form) == 3)
            {
                string str = string.Format(form, man, place, boss);
                addHistoryToday(str);
                return true;
            }
            return false;
        }

        //----------------------------------------------------------------------------
        // 保存.
        //----------------------------------------------------------------------------
        public void Save5792()
        {
            // Writes a ushort count and then each entry; a null or empty list writes count 0, so
            // the loader reads no entries.
            if (listHistory != null && listHistory.Count > 0)
            {
                SaveManager.Write((ushort)listHistory.Count);
                for (int i = 0; i < listHistory.Count; i++)
                {
                    listHistory[i].Save5792();
                }
            }
            else
            {
                SaveManager.Write((ushort)0);
            }
        }

        //----------------------------------------------------------------------------
        // Load用コンストラクタで読み込み.
        //----------------------------------------------------------------------------
        public static HistoryData Load5792()
        {
            return new HistoryData(true);
        }

        /// <summary>
        /// One day's messages: when is a GameDate value, and msg keeps the messages in the order
        /// they were appended.
        /// </summary>
        [Serializable]
        public class HistoryInfo
        {
            private int when;
            private List<string> msg;

            //----------------------------------------------------------------------------
            // コンストラクタ.
            //----------------------------------------------------------------------------
            public HistoryInfo(string str)
            {
                // Dates the entry with today's value unchanged, while the year/day constructor
                // sets it to the first morning period.
                when = WorldData.SaveData.Today.Value;
                msg = new List<string>();
                msg.Add(str);
            }

            public HistoryInfo(int year, int day, string str)
            {
                GameDate gDate = new GameDate(year, day, GameDate.Hour.Morning, GameDate.Koku.First);
                when = gDate.Value;
                msg = new List<string>();
                msg.Add(str);
            }

            // Load用.
            protected HistoryInfo(bool load)
            {
                // Reads in the order Save5792 writes: the int date, then the string list.
                when = SaveManager.ReadInt();
                msg = SaveManager.ReadListString();
            }

            public GameDate Date
            {
                get
                {
                    return new GameDate(when);
                }
            }

            public int WhenValue
            {
                get
                {
                    return when;
                }
            }

            public string WhenStr
            {
                get
                {
                    GameDate gDate = Date;
                    // ValueDay is shown plus one, so day 0 displays as day 1.
                    return string.Format(SystemText.YearDayFormat2.GetText(), gDate.ValueYear, gDate.ValueDay + 1);
                }
            }

            /// <summary>
            /// Returns a new list on each call, with one fixed message text replaced by another
            /// inside each non-empty message. The stored messages keep the original text, so the
            /// swap is applied on every read.
            /// </summary>
            public List<string> Messages
            {
                get
                {
                    {
                        string org1 = "ミアラの資料室に「皇帝魚」の化石標本が設置された";
                        string rep1 = "ミアラの資料室に「大王魚」の化石標本が設置された";

                        List<string> ret = new List<string>();
                        foreach (string str in msg)
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                ret.Add(str.Replace(org1, rep1));
                            }
                            else
                            {
                                ret.Add(str);
                            }
                        }
                        return ret;
                    }
                }
            }

            /// <summary>
            /// Adds to the stored list, not to the copy that Messages returns.
            /// </summary>
            public void Append(string str)
            {
                msg.Add(str);
            }

            /// <summary>
            /// True when str is null or empty. Otherwise true only when this entry's year and day
            /// match and its messages, after the text swap, contain str exactly.
            /// </summary>
            public bool CheckMulti(int year, int day, string str)
            {
                if (!string.IsNullOrEmpty(str))
                {
                    {
                        GameDate gDate = Date;
                        if (gDate.ValueYear == year && gDate.ValueDay == day)
                        {
                            var m = Messages;
                            if (m != null && m.Count > 0)
                            {
                                if (m.FindIndex(s => { return s.Equals(str); }) >= 0)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                    return false;
                }

                return true;
            }

            //----------------------------------------------------------------------------
            // 保存.
            //----------------------------------------------------------------------------
            public void Save5792()
            {
                // Writes the raw messages, so the text swap done in Messages is not saved.
                SaveManager.Write(when);
                SaveManager.Write(msg);
            }

            //----------------------------------------------------------------------------
            // Load用コンストラクタで読み込み.
            //----------------------------------------------------------------------------
            public static HistoryInfo Load5792()
            {
                return new HistoryInfo(true);
            }
        }

    }
