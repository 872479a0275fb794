/*
 * Turns quest state into the text, colors and visibility of mission list and detail widgets.
 * Callers wrap an ordered quest, its master definition and the contractor in a MissionUtilityInfo.
 * Each method then branches on whether Quest is present: it reads live per-contractor state
 * through HumanData when it is, and falls back to the master definition when it is not. Report,
 * message and go-button logic share the IsWaitReport and IsEnableButtonReport tests, reached
 * through the UiUtility.Mission instance rather than this. Label methods do nothing on a null
 * label, and several take an optional format string whose placeholder receives the computed text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionUtility {
    /// <summary>
    /// Bundle passed to every helper. A null Quest means the quest is only being previewed from its
    /// master entry. Most branches that read Quest also dereference Contractor without a null
    /// check, so Contractor must be set whenever Quest is.
    /// </summary>
    public class MissionUtilityInfo {
        public MissionUtilityInfo(QuestData.Current quest, MasterQuest masterQuest, HumanData contractor) {
            this.Quest = quest;
            this.MasterQuest = masterQuest;
            this.Contractor = contractor;
        }

        public QuestData.Current Quest { get; private set; }
        public MasterQuest MasterQuest { get; private set; }
        public HumanData Contractor { get; private set; }
    }

    #region Color
    /// <summary>
    /// Sprite tints used by GroupSticker: one for tutorial, one for event, and one for every other
    /// non-empty group. GroupSticker reads them from UiUtility.Mission, so changing them on another
    /// instance has no effect there.
    /// </summary>
    public readonly Color32 TutorialColor = new Color32(198, 214, 165, 255);
    public readonly Color32 MissionColor = new Color32(170, 153, 255, 255);
    public readonly Color32 EventColor = new Color32(255, 153, 34, 255);
    #endregion

    #region WaitReport
    /// <summary>
    /// True when an ordered quest is not past its day limit and passes the contractor's achievement
    /// test, meaning it can be reported. A preview (null Quest) never waits for a report.
    /// </summary>
    public bool IsWaitReport(MissionUtilityInfo info) {
        if (info.Quest == null) {
            return false;
        } else {
            return (!info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID) &&
                    info.Contractor.TestAchievementQuest(info.Quest.QuestID, false));
        }
    }
    #endregion

    #region EnableButtonReport
    /// <summary>
    /// Adds to IsWaitReport the requirement that the quest has no Owner instance. MessageText and
    /// QuestInfoDrawer use the difference between the two tests to pick wording and buttons.
    /// </summary>
    public bool IsEnableButtonReport(MissionUtilityInfo info) {
        if (info.Quest != null &&
                info.Quest.Owner == null &&
                UiUtility.Mission.IsWaitReport(info)) {
            return true;
        } else {
            return false;
        }
    }
    #endregion

    #region Owner
    /// <summary>
    /// Writes who issued the quest. A concrete Owner wins, showing a human's long auto name or
    /// otherwise the owner's plain name. Without one, the owner type picks one of the five shop
    /// texts, and every other type yields an empty string.
    /// </summary>
    public void OwnerLabel(UILabel label, MissionUtilityInfo info, string OwnerFormat) {
        if (label != null) {
            string result;
            if (info.Quest != null &&
                    info.Quest.Owner != null) {
                if (info.Quest.Owner.IsHuman) {
                    result = info.Quest.Owner.GetHuman.AutoNameLong;
                } else {
                    result = info.Quest.Owner.Name;
                }
            } else {
                // The quest's own master is preferred over info.MasterQuest when a quest is
                // present.
                switch (info.Quest != null ? info.Quest.GetMaster.Owner : info.MasterQuest.Owner) {
                case MasterQuest.OwnerType.Shop2:
                    result = SystemText.Shop2.GetText();
                    break;
                case MasterQuest.OwnerType.Shop3:
                    result = SystemText.Shop3.GetText();
                    break;
                case MasterQuest.OwnerType.Shop4:
                    result = SystemText.Shop4.GetText();
                    break;
                case MasterQuest.OwnerType.Shop5:
                    result = SystemText.Shop5.GetText();
                    break;
                case MasterQuest.OwnerType.Shop6:
                    result = SystemText.Shop6.GetText();
                    break;
                default:
                    result = string.Empty;
                    break;
                }
            }
            // The format is applied only to a non-empty name, so an unknown owner clears the label
            // instead of leaving the bare format text.
            if (!string.IsNullOrEmpty(OwnerFormat) && !string.IsNullOrEmpty(result)) {
                label.text = string.Format(SystemTextLabel.ParseText(OwnerFormat), result);
            } else {
                label.text = result;
            }
        }
    }
    #endregion

    #region Title
    /// <summary>
    /// Uses the contractor's per-quest title when both quest and contractor exist, and the master
    /// title otherwise; this method and GroupSticker tolerate a null contractor.
    /// </summary>
    public void TitleLabel(UILabel label, MissionUtilityInfo info) {
        if (label != null) {
            label.text = (info.Quest != null && info.Contractor != null) ?
                info.Contractor.TitleQuest(info.Quest.QuestID) : info.MasterQuest.Title;
        }
    }
    #endregion

    #region Group
    /// <summary>
    /// Shows a colored group sticker. The group comes from the contractor for an ordered quest and
    /// from the master otherwise. Event and Tutorial get their own tints and any other group gets
    /// the mission tint.
    /// </summary>
    public void GroupSticker(UISprite sprite, UILabel label, MissionUtilityInfo info) {
        bool result = false;

        if (sprite != null) {
            if (label != null) {
                MasterQuest.ViewGroup viewGroup = (info.Quest != null && info.Contractor != null) ?
                    info.Contractor.GroupQuest(info.Quest.QuestID) : info.MasterQuest.Group;
                string text = MasterQuest.GetViewGroupText(viewGroup);
                if (!string.IsNullOrEmpty(text)) {
                    if (viewGroup == MasterQuest.ViewGroup.Event) {
                        sprite.color = UiUtility.Mission.EventColor;
                    } else if (viewGroup == MasterQuest.ViewGroup.Tutorial) {
                        sprite.color = UiUtility.Mission.TutorialColor;
                    } else {
                        sprite.color = UiUtility.Mission.MissionColor;
                    }

                    label.text = text;
                    result = true;
                }
            }

            // The sprite is hidden when the label is missing or the group has no text, so no empty
            // sticker stays visible.
            sprite.gameObject.SetActive(result);
        }
    }
    #endregion

    #region Message
    /// <summary>
    /// Chooses the guide message by priority: a reportable quest first, then an overdue quest, then
    /// the master's Message; a preview shows ReqTalk. A reportable quest uses the master's Talk
    /// only when the owner type isn't Human and Talk is non-empty.
    /// </summary>
    public string MessageText(MissionUtilityInfo info) {
        string result;

        if (info.Quest != null) {
            if (UiUtility.Mission.IsWaitReport(info)) {
                if (info.MasterQuest.Owner == MasterQuest.OwnerType.Human ||
                        string.IsNullOrEmpty(info.MasterQuest.Talk)) {
                    // The wait-report case is already known here, so this picks variant 1 when the
                    // quest has no Owner instance and variant 2 when a concrete owner exists.
                    if (UiUtility.Mission.IsEnableButtonReport(info)) {
                        result = SystemText.MissionWaitReport1.GetText();
                    } else {
                        result = SystemText.MissionWaitReport2.GetText();
                    }

                } else {
                    result = info.MasterQuest.Talk;
                }
            } else if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID)) {
                // The overdue text is picked by the master's character, with the plain variant for
                // any character other than Wiala and Miala.
                switch (info.MasterQuest.Character) {
                case MasterQuest.CharacterType.Wiala:
                    result = SystemText.MissionLeftDayOverWiala.GetText();
                    break;
                case MasterQuest.CharacterType.Miala:
                    result = SystemText.MissionLeftDayOverMiala.GetText();
                    break;
                default:
                    result = SystemText.MissionLeftDayOver.GetText();
                    break;
                }
            } else {
                result = info.MasterQuest.Message;
            }
        } else {
            result = info.MasterQuest.ReqTalk;
        }

        return result;
    }

    public void MessageLabel(UILabel label, MissionUtilityInfo info) {
        if (label != null) {
            label.text = AbstractWidget.GetKinsokuText(label, MessageText(info));
        }
    }
    #endregion

    #region LimitDays
    /// <summary>
    /// Returns the deadline wording for repeating quests: today-only for Daily, until-Sunday for
    /// Weekly, and the weekday name plus the limited suffix for DayOfWeek. Any other mode gives an
    /// empty string, as does a DayOfWeek day that matches none of the seven cases. An empty result
    /// tells LimitDaysLabel to try its next source.
    /// </summary>
    private string leftDailyOrWeekTextQuest(MasterQuest.Mode mode, MasterQuest.Daily preWeekDaily) {
        if (mode == MasterQuest.Mode.Daily) {
            return SystemText.Today.GetText() + SystemText.Limited.GetText();
        } else if (mode == MasterQuest.Mode.Weekly) {
            return SystemText.UntilSunday.GetText();
        } else if (mode == MasterQuest.Mode.DayOfWeek) {
            switch (preWeekDaily) {
            case MasterQuest.Daily.Sun:
                return SystemText.Sunday.GetText() + SystemText.Limited.GetText();
            case MasterQuest.Daily.Mon:
                return SystemText.Monday.GetText() + SystemText.Limited.GetText();
            case MasterQuest.Daily.Tue:
                return SystemText.Tuesday.GetText() + SystemText.Limited.GetText();
            case MasterQuest.Daily.Wed:
                return SystemText.Wednesday.GetText() + SystemText.Limited.GetText();
            case MasterQuest.Daily.Thu:
                return SystemText.Thursday.GetText() + SystemText.Limited.GetText();
            case MasterQuest.Daily.Fri:
                return SystemText.Friday.GetText() + SystemText.Limited.GetText();
            case MasterQuest.Daily.Sat:
                return SystemText.Saturday.GetText() + SystemText.Limited.GetText();
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Fills the limit label from the first available source: repeating-quest wording, then a real
    /// end date, then the in-game day limit. A live quest reads mode, end date and remaining days
    /// from the contractor's QuestData, and a preview reads the same fields from the master.
    /// </summary>
    public void LimitDaysLabel(UILabel label, MissionUtilityInfo info, string LeftDayFormat) {
        if (label != null) {
            string result;
            if (info.Quest != null) {
                // 毎日/毎週クエスト
                string leftDailyOrWeek = leftDailyOrWeekTextQuest(info.Contractor.QuestData.Mode(info.Quest.QuestID), info.Contractor.QuestData.PreWeekDaily(info.Quest.QuestID));
                if (!string.IsNullOrEmpty(leftDailyOrWeek)) {
                    result = leftDailyOrWeek;
                } else {
                    string realEndDate = info.Contractor.QuestData.PreEndDate(info.Quest.QuestID);
                    if (!string.IsNullOrEmpty(realEndDate)) {
                        result = UiUtility.GetQuestRealEndDateFormat(realEndDate);
                    } else {
                        // Indefinite is checked before overdue, so an indefinite quest never shows
                        // as overdue here.
                        if (info.Contractor.IsIndefiniteQuest(info.Quest.QuestID)) {
                            result = SystemText.IndefinitePeriod.GetText();
                        } else if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID)) {
                            result = SystemText.Overdue.GetText();
                        }
                        else {
                            // Remaining days count today as the first day. With 3 days left the
                            // deadline is Today plus 2; with 1 left it is today itself.
                            int currentLeftDay = info.Contractor.LeftDayQuest(info.Quest.QuestID) - 1;
                            GameDate currentLimitDate = new GameDate(WorldData.SaveData.Today.AddDay(currentLeftDay));
                            result = string.Format(SystemText.QuestLeftDayFormat.GetText(), currentLimitDate.YearDayString);
                        }
                    }
                }
            } else {
                string leftDailyOrWeek = leftDailyOrWeekTextQuest(info.MasterQuest.QuestMode, info.MasterQuest.PreWeekDaily);
                if (!string.IsNullOrEmpty(leftDailyOrWeek)) {
                    result = leftDailyOrWeek;
                } else {
                    string realEndDate = info.MasterQuest.PreEndDate;
                    if (!string.IsNullOrEmpty(realEndDate)) {
                        result = UiUtility.GetQuestRealEndDateFormat(realEndDate);
                    } else {
                        // A master LimitDays of 0 marks an unlimited quest. Otherwise the deadline
                        // follows the same minus-one rule, so LimitDays 5 gives Today plus 4.
                        if (info.MasterQuest.LimitDays == 0) {
                            result = SystemText.IndefinitePeriod.GetText();
                        } else {
                            GameDate currentLimitDate = new GameDate(WorldData.SaveData.Today.AddDay(info.MasterQuest.LimitDays - 1));
                            result = string.Format(SystemText.QuestLeftDayFormat.GetText(), currentLimitDate.YearDayString);
                        }
                    }
                }
            }

            // An empty format writes the raw text; otherwise the text fills the format's
            // placeholder after SystemTextLabel.ParseText.
            if (!string.IsNullOrEmpty(LeftDayFormat)) {
                label.text = string.Format(SystemTextLabel.ParseText(LeftDayFormat), result);
            } else {
                label.text = result;
            }
        }
    }
    #endregion

    #region RealLeftDay
    /// <summary>
    /// Computes a real-clock deadline for repeating quests, which roll over at 10:00 and so end at
    /// 09:59. Daily and DayOfWeek quests end at 09:59 today before 10:00, and at 09:59 tomorrow
    /// from 10:00 on. Weekly quests end at 09:59 on the coming Monday. A supplied end date earlier
    /// than the computed time replaces it. Other modes just format the supplied end date, or return
    /// empty without one.
    /// </summary>
    private string realLeftDayTextQuest(MasterQuest.Mode mode, string realEndDate) {
        if (mode == MasterQuest.Mode.Daily ||
               mode == MasterQuest.Mode.DayOfWeek ||
               mode == MasterQuest.Mode.Weekly) {
            // それっぽく(冗長)計算
            const int Hour = 10;
            DateTime startTime = GameSystem.Instance.GetNowDateTime;
            const int EndHour = Hour - 1;

            if (mode == MasterQuest.Mode.Weekly) {
                // On a Monday at or after 10:00 this week's reset has passed, so the deadline
                // moves to the next Monday; before 10:00 it is today. The time is set to 09:59
                // here, and the end-date comparison below sees that value.
                if (startTime.DayOfWeek == DayOfWeek.Monday) {
                    if (startTime.Hour >= Hour) {
                        startTime = startTime.AddDays(7);
                    }
                    startTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, EndHour, 59, 0);
                } else {
                    // Moves to the next Monday. Wednesday (3) gives (6-3+1)%7+1 = 5 days, Saturday
                    // (6) gives 2, and Sunday (0) gives 1. The time of day is kept until
                    // answerTime replaces it.
                    startTime = startTime.AddDays((6 - (int)startTime.DayOfWeek + 1) % 7 + 1);
                }
            } else {
                // Hour never exceeds 23, so this is an at-or-after-10:00 test. For example, 14:00
                // Tuesday moves to Wednesday, while 08:00 Tuesday stays on Tuesday.
                if (Hour <= startTime.Hour && startTime.Hour <= 23) {
                    startTime = startTime.AddDays(1);
                }
            }
 
            // An end date earlier than the computed rollover wins, since the quest stops before
            // its next reset. If the parsed parts don't form a valid DateTime, the exception is
            // swallowed and the computed deadline is used.
            if (realEndDate != null) {
                int year = UnityUtility.ConvertServerDateYear(realEndDate);
                int month = UnityUtility.ConvertServerDateMonth(realEndDate);
                int day = UnityUtility.ConvertServerDateDay(realEndDate);
                int hour = UnityUtility.ConvertServerDateHour(realEndDate);
                int minute = UnityUtility.ConvertServerDateMinute(realEndDate);
                try {
                    DateTime endTime = new DateTime(year, month, day, hour, minute, 0);
                    if (endTime < startTime) {
                        return UiUtility.GetQuestRealEndDateFormat(realEndDate);
                    }
                } catch {
                }
            }

            // Only the date part of startTime is kept, so the result is 09:59 of that day. It is
            // converted to the server string form so it shares formatting with real end dates.
            DateTime answerTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, EndHour, 59, 0);
            return UiUtility.GetQuestRealEndDateFormat(GameSystem.Date2String(answerTime));
        } else if (!string.IsNullOrEmpty(realEndDate)) {
            return UiUtility.GetQuestRealEndDateFormat(realEndDate);
        } else {
            return string.Empty;
        }
    }

    /// <summary>
    /// Writes the real-clock deadline. An overdue live quest gets an empty result, which still
    /// passes through the format if one is set.
    /// </summary>
    public void PreEndLabel(UILabel label, MissionUtilityInfo info, string RealLeftDayFormat) {
        if (label != null) {
            string result;
            if (info.Quest != null) {
                if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID)) {
                    result = string.Empty;
                } else {
                    result = realLeftDayTextQuest(info.Contractor.QuestData.Mode(info.Quest.QuestID), info.Contractor.QuestData.PreEndDate(info.Quest.QuestID));
                }
            } else {
                result = realLeftDayTextQuest(info.MasterQuest.QuestMode, info.MasterQuest.PreEndDate);
            }

            if (!string.IsNullOrEmpty(RealLeftDayFormat)) {
                label.text = string.Format(SystemTextLabel.ParseText(RealLeftDayFormat), result);
            } else {
                label.text = result;
            }
        }
    }
    #endregion

    #region New
    /// <summary>
    /// Shows the New sticker only for a live quest flagged IsNew; a preview or a missing label
    /// hides it.
    /// </summary>
    public void NewSticker(UISprite sprite, UILabel label, MissionUtilityInfo info) {
        if (sprite != null) {
            if (info.Quest != null && label != null && info.Quest.IsNew) {
                label.text = "New";
                sprite.gameObject.SetActive(true);
            } else {
                sprite.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Report
    /// <summary>
    /// Uses the same not-overdue and achievement test as IsWaitReport, written out inline. It lacks
    /// the Owner check of IsEnableButtonReport, so the sticker appears even when a concrete owner
    /// exists.
    /// </summary>
    public void ReportSticker(UISprite sprite, UILabel label, MissionUtilityInfo info) {
        if (sprite != null) {
            if (info.Quest != null && label != null &&
                !info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID) &&
                info.Contractor.TestAchievementQuest(info.Quest.QuestID, false)) {

                label.text = SystemText.Report.GetText();
                sprite.gameObject.SetActive(true);
            } else {
                sprite.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region GameLimitDays
    /// <summary>
    /// Works like the game-day branch of LimitDaysLabel but without the repeating-quest and
    /// real-end-date steps. It tests overdue first, then indefinite, then shows the deadline date
    /// using remaining days minus one. A preview uses LimitDays, where 0 means indefinite.
    /// </summary>
    public void GameLeftDayLabel(UILabel label, MissionUtilityInfo info, string GameLeftDayFormat) {
        if (label != null) {
            string result;
            if (info.Quest != null) {
                if (info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID)) {
                    result = SystemText.Overdue.GetText();
                } else if (info.Contractor.IsIndefiniteQuest(info.Quest.QuestID)) {
                    result = SystemText.IndefinitePeriod.GetText();
                } else if (!info.Contractor.IsLeftDayOverQuest(info.Quest.QuestID)) {
                    int currentLeftDay = info.Contractor.LeftDayQuest(info.Quest.QuestID) - 1;
                    GameDate currentLimitDate = new GameDate(WorldData.SaveData.Today.AddDay(currentLeftDay));
                    result = string.Format(SystemText.QuestLeftDayFormat.GetText(), currentLimitDate.YearDayString);
                } else {
                    result = string.Empty;
                }
            } else {
                if (info.MasterQuest.LimitDays == 0) {
                    result = SystemText.IndefinitePeriod.GetText();
                } else {
                    GameDate currentLimitDate = new GameDate(WorldData.SaveData.Today.AddDay(info.MasterQuest.LimitDays - 1));
                    result = string.Format(SystemText.QuestLeftDayFormat.GetText(), currentLimitDate.YearDayString);
                }
            }

            if (!string.IsNullOrEmpty(GameLeftDayFormat)) {
                label.text = string.Format(SystemTextLabel.ParseText(GameLeftDayFormat), result);
            } else {
                label.text = result;
            }
        }
    }
    #endregion

    #region Reward
    /// <summary>
    /// Lists reward lines in a fixed order: items, money, job points, explore points, school
    /// points, then each AnimalData parameter. A live quest asks the contractor for reward info,
    /// and a preview wraps the master's ListRewards; a master without rewards yields no lines. The
    /// returned list is never empty, because with nothing to show it holds the single None text.
    /// </summary>
    public List<string> RewardTexts(MissionUtilityInfo info) {
        List<string> results = new List<string>();

        QuestData.QuestArg arg;
        if (info.Quest != null && info.Contractor != null) {
            arg = info.Contractor.GetRewardInfoQuest(info.Quest.QuestID);
        } else {
            if (info.MasterQuest.ListRewards != null) {
                arg = new QuestData.QuestArg(info.MasterQuest.ListRewards, null);
            } else {
                arg = null;
            }
        }

        if (arg != null) {
            string format = SystemText.MissionRewardFormat.GetText();
            // アイテム
            if (arg.Items != null) {
                for (int index = 0; index < arg.Items.Count; ++index) {
                    ItemData itemData = arg.Items[index];
                    // Items with a count of zero or less are skipped rather than shown as zero.
                    if (itemData.Count > 0) {
                        results.Add(string.Format(format, itemData.Name, itemData.Count));
                    }
                }
            }
            // お金
            if (arg.Gold > 0) {
                results.Add(string.Format(format, SystemText.Money.GetText(), arg.Gold));
            }
            // 仕事Ｐ
            if (arg.JobPoint > 0) {
                // The job-point figure shown is the value returned by Contractor.AddJobPoint with
                // true, not the raw reward amount.
                results.Add(string.Format(format, SystemText.JobP.GetText(), info.Contractor.AddJobPoint(arg.JobPoint, true)));
            }
            // 探索Ｐ
            if (arg.ExplorePoint > 0) {
                results.Add(string.Format(format, SystemText.ExploreP.GetText(), arg.ExplorePoint));
            }
            // 学園Ｐ
            if (arg.SchoolPoint > 0) {
                results.Add(string.Format(format, SystemText.SchoolP.GetText(), arg.SchoolPoint));
            }
            // 親密度系
            foreach (AnimalData.ParamCode code in AnimalData.ParamCodes) {
                int reward = arg.Param3S(code);
                if (reward > 0) {
                    results.Add(string.Format(format, AnimalData.GetParamText(code), reward));
                }
            }
        }

        if (results.Count == 0) {
            results.Add(SystemText.None.GetText());
        }

        return results;
    }
    #endregion
}
