/*
 * Fills a quest detail panel from one quest and the human who holds it. Initialize is the entry
 * point: it builds a MissionUtilityInfo and caches report state, area and quest for callers. It
 * then drives UiUtility.Mission for the title, owner, three kinds of deadline, rewards and guide
 * message. It builds the requirement progress itself, one line per need with a matching check
 * object, and last shows the go button when isEnableGoButton allows it. Unassigned widget fields
 * are skipped, except the reward arrays, which must be non-null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestInfoDrawer : MonoBehaviour {
    #region Public
    public UILabel TitleLabel;
    public UILabel OwnerLabel;
    /// <summary>
    /// Optional format strings. When non-empty, each one receives its computed text through the
    /// matching UiUtility.Mission label method.
    /// </summary>
    public string OwnerFormat;

    /// <summary>
    /// Reward slots are paired by index with RewardTexts entries; extra labels are blanked and
    /// extra objects hidden.
    /// </summary>
    public UILabel[] RewardLabels;
    public GameObject[] RewardObjects;

    public UILabel LeftDayLabel;
    public string LeftDayFormat;

    public UILabel ProgressLabel;
    public GameObject ProgressObject;
    /// <summary>
    /// One check object per progress line, in the same order; each is active only when its need is
    /// met.
    /// </summary>
    public GameObject[] ProgressCheckObjects;
    public UILabel MessageLabel;

    public UIButton GoButton;

    public UILabel RealLeftDayLabel;
    public string RealLeftDayFormat;

    public UILabel GameLeftDayLabel;
    public string GameLeftDayFormat;

    public GuideView GuideImage;

    public UILabel ProgressHeaderLabel;
    #endregion

    #region GoButton
    /// <summary>
    /// Set by Initialize from the info it builds, and not updated until Initialize runs.
    /// </summary>
    public bool IsEnableButtonReport {
        get; private set;
    }

    public bool IsWaitReport {
        get; private set;
    }

    public AreaName Area {
        get; private set;
    }

    public QuestData.Current Quest {
        get; private set;
    }

    /// <summary>
    /// Decides whether the go button appears. A preview, a home-restrained or dead-view contractor,
    /// and a quest ready to report with no owner instance all get false. Otherwise an enabled quest
    /// area shows the button when it isn't the contractor's current area, the dungeon license test
    /// passes, and it isn't a Fomos area unless boost is on.
    /// </summary>
    private bool isEnableGoButton(MissionUtility.MissionUtilityInfo missionInfo) {
        if (missionInfo.Quest == null) {
            return false;
        }

        if (missionInfo.Contractor.IsHomeRestraint || missionInfo.Contractor.IsDeadViewPC) {
            return false;
        }

        if (!UiUtility.Mission.IsEnableButtonReport(missionInfo)) {
            AreaName area = missionInfo.Contractor.AreaQuest(missionInfo.Quest.QuestID);
            if (area.IsEnable()) {
                if (!area.IsEqual(missionInfo.Contractor.NowArea) &&
                    AreaData.TestDungeonLicense(missionInfo.Contractor, area, true, false)) {
                    if (!AreaData.IsFomosArea(area) || WorldData.IsBoost) {
                        return true;
                    }
                }
            } else if (UiUtility.Mission.IsWaitReport(missionInfo) &&
                   missionInfo.Contractor.OwnerQuest(missionInfo.Quest.QuestID) == MasterQuest.OwnerType.Human &&
                   missionInfo.Quest.Owner != null &&
                   missionInfo.Quest.Owner.IsLiving) {
                    // With no usable area, the button still appears for a reportable Human-owned
                    // quest whose owner exists and is living.
                    return true;
            }
        }

        return false;
    }
    #endregion

    #region Initialize
    /// <summary>
    /// notOrder shows the quest as a preview: Quest is left null so every helper renders master
    /// data. _quest itself must still be non-null, because its master is read either way.
    /// </summary>
    public void Initialize(HumanData _humanData, QuestData.Current _quest, bool notOrder = false) {

        MissionUtility.MissionUtilityInfo info;

        if (notOrder) {
            info = new MissionUtility.MissionUtilityInfo(null, _quest.GetMaster, _humanData);
        }
        else {
            info = new MissionUtility.MissionUtilityInfo(_quest, _quest.GetMaster, _humanData);
        }

        IsWaitReport = UiUtility.Mission.IsWaitReport(info);
        IsEnableButtonReport = UiUtility.Mission.IsEnableButtonReport(info);

        // A preview takes the id from the master, so area and needs can still be looked up through
        // the contractor.
        uint questId = info.Quest != null ? info.Quest.QuestID : info.MasterQuest.QuestId;
        Area = info.Contractor.AreaQuest(questId);
        Quest = info.Quest;

        UiUtility.Mission.TitleLabel(TitleLabel, info);
        UiUtility.Mission.OwnerLabel(OwnerLabel, info, OwnerFormat);

        UiUtility.Mission.LimitDaysLabel(LeftDayLabel, info, LeftDayFormat);
        UiUtility.Mission.PreEndLabel(RealLeftDayLabel, info, RealLeftDayFormat);
        UiUtility.Mission.GameLeftDayLabel(GameLeftDayLabel, info, GameLeftDayFormat);

        // Reward
        List<string> rewardTexts = UiUtility.Mission.RewardTexts(info);
        // RewardTexts never returns an empty list, so the first assigned slot always shows text,
        // at minimum None.
        for (int index = 0; index < RewardLabels.Length; ++index) {
            UILabel rewardLabel = RewardLabels[index];
            if (rewardLabel != null) {
                rewardLabel.text = rewardTexts.Count > index ? rewardTexts[index] : null;
            }
        }

        for (int index = 0; index < RewardObjects.Length; ++index) {
            GameObject gameObject = RewardObjects[index];
            if (gameObject != null) {
                gameObject.SetActive(rewardTexts.Count > index);
            }
        }

        if (ProgressHeaderLabel != null) {
            ProgressHeaderLabel.text = info.Quest != null ?
                SystemText.Progress.GetText() : SystemText.RequestedItem.GetText();
        }

        // Needs
        if (ProgressObject != null) {
            ProgressObject.SetActive(true);
        }

        if (ProgressLabel != null) {
            string resultText = string.Empty;

            string format = SystemText.MissionProgressFormat.GetText();
            List<bool> progressChecks = new List<bool>();
            // Needs come from the contractor for the quest id. Each requirement becomes one line
            // of name, amount held and goal, joined by newlines, and its met flag is added to
            // progressChecks in the same order.
            QuestData.QuestArg arg = info.Contractor.GetNeedInfoQuest(questId);
            if (arg != null) {
                if (arg.Items != null) {
                    for (int index = 0; index < arg.Items.Count; ++index) {
                        ItemData need = arg.Items[index];
                        // Only items flagged IsExist count. A skipped item adds neither a line nor
                        // a check, which keeps lines and checks aligned.
                        if (need.IsExist) {
                            if (!string.IsNullOrEmpty(resultText)) {
                                resultText += "\n";
                            }

                            int have = info.Contractor.CountItem(need.Id);
                            int goal = need.Count;
                            resultText += string.Format(SystemText.MissionProgressFormat.GetText(), need.Name, have, goal);

                            // A need is met when the amount held is at least the goal: needing 3
                            // with 5 held activates the check, while with 2 held it stays off.
                            progressChecks.Add(have >= goal);
                        }
                    }
                }

                // お金
                if (arg.Gold > 0) {
                    if (!string.IsNullOrEmpty(resultText)) {
                        resultText += "\n";
                    }

                    int have = info.Contractor.Money;
                    int goal = arg.Gold;
                    resultText += string.Format(format, SystemText.Money.GetText(), have, goal);

                    progressChecks.Add(have >= goal);
                }

                // 仕事Ｐ
                if (arg.JobPoint > 0) {
                    if (!string.IsNullOrEmpty(resultText)) {
                        resultText += "\n";
                    }

                    int have = info.Contractor.JobPointLocal;
                    int goal = arg.JobPoint;
                    resultText += string.Format(format, SystemText.JobP.GetText(), have, goal);

                    progressChecks.Add(have >= goal);
                }

                // 探索Ｐ
                if (arg.ExplorePoint > 0) {
                    if (!string.IsNullOrEmpty(resultText)) {
                        resultText += "\n";
                    }

                    int have = info.Contractor.ExplorePointLocal;
                    int goal = arg.ExplorePoint;
                    resultText += string.Format(format, SystemText.ExploreP.GetText(), have, goal);

                    progressChecks.Add(have >= goal);
                }

                // 学園Ｐ
                if (arg.SchoolPoint > 0) {
                    if (!string.IsNullOrEmpty(resultText)) {
                        resultText += "\n";
                    }

                    int have = info.Contractor.SchoolPointLocal;
                    int goal = arg.SchoolPoint;
                    resultText += string.Format(format, SystemText.SchoolP.GetText(), have, goal);

                    progressChecks.Add(have >= goal);
                }

                // 親密度系
                foreach (AnimalData.ParamCode code in AnimalData.ParamCodes) {
                    int goal = arg.Param3S(code);
                    if (goal > 0) {
                        if (!string.IsNullOrEmpty(resultText)) {
                            resultText += "\n";
                        }

                        // Parameter needs compare against the current value of the contractor's
                        // parameter.
                        int have = info.Contractor.GetParam(code).Now;
                        resultText += string.Format(format, AnimalData.GetParamText(code), have, goal);

                        progressChecks.Add(have >= goal);
                    }
                }
            }

            ProgressLabel.text = resultText;

            if (ProgressCheckObjects != null && ProgressCheckObjects.Length > 0) {
                for (int index = 0; index < ProgressCheckObjects.Length; ++index) {
                    if (ProgressCheckObjects[index] != null) {
                        // Check objects beyond the number of needs are turned off.
                        bool isActive = progressChecks.Count > index ? progressChecks[index] : false;
                        ProgressCheckObjects[index].SetActive(isActive);
                    }
                }
            }
        }

        if (GuideImage != null) {
            // The guide shows the master's character, using the enum name as the character key,
            // with the priority message from MessageText.
            string messageText = UiUtility.Mission.MessageText(info);

            if (string.IsNullOrEmpty(info.MasterQuest.Character.ToString())) {
                GuideImage.ChangeData(GuideCharacter.Wiala, messageText, null);
            }
            else {
                GuideImage.ChangeData(info.MasterQuest.Character.ToString(), messageText, null);
            }
        }

        if (GoButton != null) {
            // Runs last, after all labels are set; the result depends only on info, not on the
            // widgets.
            GoButton.gameObject.SetActive(isEnableGoButton(info));
        }
    }
    #endregion
}
