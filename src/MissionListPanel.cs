/*
 * Lists the player's current quests in one of four orders chosen from a popup, reusing existing
 * cells on each rebuild. Selecting a cell opens the details panel with two callbacks: one rebuilds
 * and saves after a report, the other closes the list when auto-move starts. The update button may
 * start new system quests and rebuilds the list when any start. Animals pause in mission mode
 * while the panel is open; Close resumes them and cancels the daily quest.
 */
using UnityEngine;

/// <summary>
/// ミッション一覧パネル
/// </summary>
public class MissionListPanel : AbstractListPanel
{
    /// <summary>
    /// Declaration order is also the popup item order, so OrderNew is the item selected first.
    /// </summary>
    private enum pullDownCategory
    {
        OrderNew = 0, // 受注順(新しい順)
        OrderOld = 1, // 受注順(古い順)
        FinishFast = 2, // 期限が近い順
        FinishSlow = 3, // 期限が遠い順
    }

    #region プロパティ
    public UIPopupList PullDown;
    private pullDownCategory pullDownValue = pullDownCategory.OrderNew;
    #endregion

    public void Initialize(AbstractPanel.CloseDelegate closeDelegate)
    {
        WorldData.PauseAllAnimals(WorldData.PauseMode.Mission);

        this.closeDelegate = closeDelegate;

        initializePullDown();

        addCommonParts(SystemText.TitleMission.GetText(), true, true);
        this.setNoCellLabelText(SystemText.MissionListNoCell.GetText());
        base.initialize();

        createCellList();
    }

    private System.Collections.Generic.List<QuestData.Current> getQuests()
    {
        // The player's list is copied, so Reverse and Sort here never change its stored order. A
        // null source returns null, and createCellList then only updates the no-cell label.
        System.Collections.Generic.List<QuestData.Current> questList = playerData.ListCurrentQuest == null ? null : new System.Collections.Generic.List<QuestData.Current>(playerData.ListCurrentQuest);
        if (questList != null)
        {
            switch (pullDownValue)
            {
                // OrderOld keeps the stored order, and OrderNew reverses it.
                case pullDownCategory.OrderNew:
                    questList.Reverse();
                    break;
                case pullDownCategory.OrderOld:
                    break;
                case pullDownCategory.FinishFast:
                    questList.Sort(finishSlowSortFunc);
                    break;
                case pullDownCategory.FinishSlow:
                    questList.Sort(finishFastSortFunc);
                    break;
            }

            return questList;
        }

        return null;
    }
    /// <summary>
    /// Sorts by ascending LeftDay with unlimited quests last, which gives nearest deadline first;
    /// it is used for FinishFast. For example, LeftDay 3 against 5 gives -2, so the 3-day quest
    /// comes first.
    /// </summary>
    static int finishSlowSortFunc(QuestData.Current x, QuestData.Current y)
    {
        if (x.Unlimited && y.Unlimited)
            return 0;
        if (x.Unlimited)
            return 1;
        if (y.Unlimited)
            return -1;
        return x.LeftDay - y.LeftDay;
    }
    /// <summary>
    /// The mirror of the comparer above: unlimited quests first, then larger LeftDay first; it is
    /// used for FinishSlow.
    /// </summary>
    static int finishFastSortFunc(QuestData.Current x, QuestData.Current y)
    {
        if (x.Unlimited && y.Unlimited)
            return 0;
        if (x.Unlimited)
            return -1;
        if (y.Unlimited)
            return 1;
        return y.LeftDay - x.LeftDay;
    }

    protected override void createCellList()
    {
        System.Collections.Generic.List<QuestData.Current> questList = getQuests();

        if (questList != null)
        {
            for (int i = 0; i < questList.Count; i++)
            {
                QuestData.Current data = questList[i];
                if (data != null)
                {
                    // The cell at index i is reused when it exists, and a new one is created only
                    // when it is missing. Cells past the new quest count are handed to
                    // removeOverCells afterwards.
                    GameObject obj = getCell(i);
                    if (obj == null)
                    {
                        obj = createCell();
                    }
                    if (obj != null)
                    {
                        MissionListCell cell = obj.GetComponent<MissionListCell>();
                        if (cell != null)
                        {
                            cell.Initialize(this, data);
                        }
                    }
                }
            }
            removeOverCells(questList.Count);
        }
        updateNoCellLabel();
    }

    public override void RefleshCellList()
    {
        createCellList();

        // The scroll position is updated 0.01 seconds later through Invoke by method name.
        Invoke("updateScrollViewPosition", 0.01f);
    }

    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Mission);
        // Any daily quest left pending is cancelled on every close, including a close triggered by
        // auto-move.
        WorldData.PlayerData.CancelDailyQuest();

        base.Close();
    }

    public void SelectCell(MissionListCell selectCell)
    {
        Root.AddMissionDetailsPanel(selectCell.Quest, reportFinished, startAutoMove);
    }

    /// <summary>
    /// Runs after a quest is reported from the details panel. It rebuilds the list from the
    /// player's current quests and saves.
    /// </summary>
    private void reportFinished()
    {
        RefleshCellList();

        WorldData.SavePC(false, true);
    }

    private void startAutoMove()
    {
        Close();
    }

    public void UpdateButtonClick()
    {
        playSE("se_ok");

        // The returned count drives the outcome. Above zero, the message includes the count and
        // the list and scroll view are rebuilt; at zero, the no-update message is shown. An alert
        // appears in both cases.
        int newMissionCount = QuestData.StartNewSystemQuest(playerData);
        string message;
        if (newMissionCount > 0)
        {
            message = string.Format(SystemText.DailyBegMission.GetText(), newMissionCount);
            createCellList();
            refleshScrollView();
        }
        else
        {
            message = SystemText.MissionNoUpdate.GetText();

        }
        Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                       message,
                       new AlertPanel.ButtonParam("OK", gameObject, "alertOKButtonClick", true, AtlasImage.button_foot_green),
                       null,
                       true);
    }

    /// <summary>
    /// プルダウンのテキストを取得する
    /// </summary>
    /// <param name="category"></param>
    /// <returns></returns>
    private string getPullDownText(pullDownCategory category)
    {
        switch (category)
        {
            case pullDownCategory.OrderNew:
                return SystemText.MissionSortOrderNew.GetText();
            case pullDownCategory.OrderOld:
                return SystemText.MissionSortOrderOld.GetText();
            case pullDownCategory.FinishFast:
                return SystemText.MissionSortFinishFast.GetText();
            case pullDownCategory.FinishSlow:
                return SystemText.MissionSortFinishSlow.GetText();
            default:
                return null;
        }
    }

    /// <summary>
    /// プルダウンの値を更新
    /// </summary>
    private void updatePullDownValue()
    {
        // If the selected label matches no category text, pullDownValue keeps its previous value
        // rather than being reset.
        if (PullDown != null && PullDown.value != null)
        {
            string value = PullDown.value;
            foreach (pullDownCategory category in System.Enum.GetValues(typeof(pullDownCategory)))
            {
                if (value.Equals(getPullDownText(category)))
                {
                    pullDownValue = category;
                    break;
                }
            }
        }
    }

    private void initializePullDown()
    {
        if (PullDown != null)
        {
            PullDown.Clear();

            foreach (pullDownCategory category in System.Enum.GetValues(typeof(pullDownCategory)))
            {
                PullDown.AddItem(getPullDownText(category));
            }
            PullDown.value = PullDown.items[0];

            updatePullDownValue();
        }
    }


    /// <summary>
    /// プルダウンの現在値が変更された
    /// </summary>
    private bool isFirstValueChangePullDown = true;
    public void OnValueChangePullDown()
    {
        // The first notification is skipped because Initialize has already read the popup value
        // and built the list.
        if (isFirstValueChangePullDown)
        {
            isFirstValueChangePullDown = false;
            return;
        }

        updatePullDownValue();
        RefleshCellList();
        playSE("se_input");
    }

    /// <summary>
    /// プルダウンがくりっくされた
    /// </summary>
    public void PullDownButtonClick()
    {
        playSE("se_node");
    }

}
