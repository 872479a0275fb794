/*
 * Shows one quest's details with report, order or go footer buttons. Initialize has to run first:
 * it caches the required QuestInfoDrawer, which the quest property and every button handler read,
 * and it chooses the visible footer buttons from notOrder and the drawer's report state. Reporting
 * opens the report panel, and when that finishes it completes the quest, runs the caller's
 * callbacks and closes. Going starts auto-move toward the drawer's area, or, when that area is not
 * enabled, toward the quest owner after a confirm panel.
 */
using UnityEngine;

/// <summary>
/// ミッション詳細パネル
/// </summary>
[RequireComponent(typeof(QuestInfoDrawer))]
public class MissionDetailsPanel : AbstractPanel
{
    #region プロパティ
    public delegate void ReportDelegate();
    public delegate void AutoMoveDelegate();

    public GameObject ReportFooterButton;
    public GameObject BlockReportFooterButton;
    public GameObject OrderFooterButton;

    public GameObject StampObject;

    protected ReportDelegate reportDelegate = null;
    protected AutoMoveDelegate autoMoveDelegate = null;
    #endregion

    private QuestInfoDrawer questInfoDrawer = null;
    /// <summary>
    /// True only when this panel started the mission pause, so Close never resumes a pause owned by
    /// someone else.
    /// </summary>
    private bool isPauseStart = false;
    private QuestData.Current questData = null;
    /// <summary>
    /// Reads the quest held by the drawer. questData keeps the quest passed to Initialize, and the
    /// order handlers use that instead.
    /// </summary>
    private QuestData.Current quest
    { 
        get { return questInfoDrawer == null ? null : questInfoDrawer.Quest; }
    }

	private void Awake()
	{
	}

    /// <summary>
    /// Use this for initialization
    /// </summary>
    private void Start()
    {
        if (questInfoDrawer != null && questInfoDrawer.IsWaitReport)
        {
            playSE("se_stamp");
        }
    }
    
    public void Initialize(QuestData.Current quest,
                           ReportDelegate reportDelegate = null,
                           AutoMoveDelegate autoMoveDelegate = null,
                           AbstractPanel.CloseDelegate closeDelegate = null,
                           bool notOrder = false)
	{
        this.questData = quest;
        questInfoDrawer = GetComponent<QuestInfoDrawer>();

        // すでに停止中の場合は、自分で停止解除しないようにする
        if (!WorldData.IsMission)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Mission);
            isPauseStart = true;
        }

        addCommonParts(SystemText.TitleMissionDetails.GetText(), true, true);
        base.initialize();

        this.reportDelegate = reportDelegate;
        this.autoMoveDelegate = autoMoveDelegate;
        this.closeDelegate = closeDelegate;

        questInfoDrawer.Initialize(playerData, quest, notOrder);


        // With notOrder only the order button shows. Otherwise exactly one of the report and
        // blocked-report buttons shows, chosen by IsEnableButtonReport.
        if(notOrder)
        {
            OrderFooterButton.SetActive(true);
            ReportFooterButton.gameObject.SetActive(false);
            BlockReportFooterButton.gameObject.SetActive(false);
        }
        else
        {
            if (ReportFooterButton != null)
            {
                ReportFooterButton.gameObject.SetActive(questInfoDrawer.IsEnableButtonReport);
            }
            if (BlockReportFooterButton != null)
            {
                BlockReportFooterButton.gameObject.SetActive(!questInfoDrawer.IsEnableButtonReport);
            }

            OrderFooterButton.SetActive(false);
        }



        if (StampObject != null)
        {
            StampObject.SetActive(questInfoDrawer.IsWaitReport);
        }
	}

    public void ReportButtonClick()
    {
        if(questInfoDrawer == null)
        {
            return;
        }

        if(quest == null)
        {
            return;
        }

        if (questInfoDrawer.IsEnableButtonReport)
        {
            // Runs after the report panel finishes, in this order: closeDelegate, quest
            // completion, reportDelegate, then Close. Each delegate is set to null after its call
            // so it runs at most once from here.
            Root.AddMissionReportPanel(quest, () => { 
                if (closeDelegate != null)
                {
                    closeDelegate();
                    closeDelegate = null;
                }

                playerData.ExecCompleteQuest(quest.QuestID);

                if (reportDelegate != null)
                {
                    reportDelegate();
                    reportDelegate = null;
                }
                Close();
            });
        }
        
    }

    public override void Close()
    {
        if (isPauseStart)
        {
            WorldData.ResumeAllAnimals(WorldData.PauseMode.Mission);
        }

        base.Close();
    }

    public void GoButtonClick()
    {
        if (questInfoDrawer == null)
        {
            return;
        }

        playSE("se_ok");

        // An enabled area starts auto-move there and closes through startAutoMove, then the second
        // check returns. Otherwise a confirm panel is opened with item id 3500u and the player's
        // count of it, and the flow continues in useAutoMoveItem.
        AreaName enableArea = questInfoDrawer.Area;
        if (enableArea.IsEnable())
        {
            playerData.StartAutoMove(enableArea);
            startAutoMove();
        }

        if (enableArea.IsEnable())
        {
            return;
        }
        // 無効の場合は会いにいくを利用する

        ItemData item = new ItemData(3500u, playerData.CountItem(3500u));
        Root.AddGoMeetConfirmPanel(quest.Owner, item, useAutoMoveItem);
    }

    private void useAutoMoveItem(ItemData item)
    {
        if (questInfoDrawer == null)
        {
            return;
        }

        if (quest == null)
        {
            return;
        }

        // One item is consumed and the Butterfly achievement is set only when auto-move actually
        // starts. The panel closes either way.
        bool isStarted = playerData.StartAutoMove(quest.Owner);
        if(isStarted)
        {
            playerData.AddItem(item.Id, -1, false);
            WorldData.Achievement.SetComplete(AchievementData.Kind.Butterfly);
        }

        startAutoMove();
    }
    
    /// <summary>
    /// autoMoveDelegate is cleared after its single call, then the panel closes, which resumes the
    /// pause if this panel took it.
    /// </summary>
    private void startAutoMove()
    {
        if (autoMoveDelegate != null)
        {
            autoMoveDelegate();
            autoMoveDelegate = null;
        }
        Close();
    }

    public void OrderButtonClick()
    {
        if (questInfoDrawer == null)
        {
            return;
        }

        playSE("se_ok");

        string text = string.Format(SystemText.AcceptOrders.GetText(), questData.GetMaster.Title);

        // The Yes button reaches onOrderButton by method name string.
        Root.AddAlertPanel(AbstractRoot.AlertType.Normal,
                           text,
                           new AlertPanel.ButtonParam[]{
                               new AlertPanel.ButtonParam(SystemText.No.GetText(), gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
                               new AlertPanel.ButtonParam(SystemText.Yes.GetText(), gameObject, "onOrderButton", true, AtlasImage.button_foot_green)
                                                         },
                           null,
                           true);

    }

    public void onOrderButton()
    {
        playSE("se_ok");

        MasterQuest quest = Master.GetQuestRecord(questData.QuestID);

        // ShopBeginQuest runs only for positive quest ids. The panel closes in either case.
        if (questData.QuestID > 0)
        {
            WorldData.PlayerData.ShopBeginQuest(questData.QuestID, quest.Owner);
        }

        Close();
    }
}
