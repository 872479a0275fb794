/*
 * One row of the mission list. It shows a quest through the required QuestInfoDrawer plus report,
 * new and group marks, and forwards clicks to MissionListPanel. Awake caches the drawer that Quest
 * reads, and refleshNewMark also needs Initialize to have given the drawer a quest. The go button
 * mirrors the details panel, but it closes the whole list panel.
 */
using UnityEngine;

[RequireComponent(typeof(QuestInfoDrawer))]
public class MissionListCell : AbstractListCell
{
    #region プロパティ
    /// <summary>
    /// 親パネル
    /// </summary>
    private MissionListPanel parentPanel;

    private QuestInfoDrawer questInfoDrawer;
    public QuestData.Current Quest { get { return questInfoDrawer.Quest; } }

    public GameObject NewMark;
    public GameObject ReportMark;
    public UISprite GroupMark;
    public UILabel GroupLabel;
    public Color32 TutorialColor;
    public Color32 MissionColor;
    public Color32 EventColor;
    #endregion

    private void Awake()
    {
        questInfoDrawer = GetComponent<QuestInfoDrawer>();
    }

	public void Initialize(MissionListPanel parentPanel, QuestData.Current quest)
	{
        this.parentPanel = parentPanel;

        questInfoDrawer.Initialize(playerData, quest, false);

        bool isWaitReport = questInfoDrawer.IsWaitReport;

        if (ReportMark != null)
        {
            ReportMark.SetActive(isWaitReport);
        }

        // An empty group text hides the mark. Otherwise the mark color is EventColor,
        // TutorialColor, or MissionColor for any other group. The label receives the text even
        // when it is empty.
        MasterQuest.ViewGroup viewGroup = playerData.GroupQuest(quest.QuestID);

        string viewGroupText = MasterQuest.GetViewGroupText(viewGroup);

        if (GroupMark != null)
        {
            if (!string.IsNullOrEmpty(viewGroupText))
            {
                GroupMark.gameObject.SetActive(true);
                if (viewGroup == MasterQuest.ViewGroup.Event)
                {
                    GroupMark.color = EventColor;
                }
                else if (viewGroup == MasterQuest.ViewGroup.Tutorial)
                {
                    GroupMark.color = TutorialColor;
                }
                else
                {
                    GroupMark.color = MissionColor;
                }
            }
            else
            {
                GroupMark.gameObject.SetActive(false);
            }
        }

        if (GroupLabel != null)
        {
            GroupLabel.text = viewGroupText;
        }

        refleshNewMark();
	}

    private void refleshNewMark()
    {
        if (NewMark != null)
        {
            NewMark.SetActive(Quest.IsNew);
        }
    }

    public override void OnClick()
    {
        base.OnClick();

        // The quest is marked read before the mark is redrawn, so the new mark clears; then the
        // parent opens the details panel.
        playerData.SetReadedQuest(Quest.QuestID); // 読んだら「新着」マークを取る

        refleshNewMark();

        parentPanel.SelectCell(this);
    }

    public void GoButtonClick()
    {
        playSE("se_ok");

        // An enabled area starts auto-move and closes the list panel right away. Otherwise a
        // confirm panel is opened with item id 3500u and the player's count of it.
        AreaName enableArea = questInfoDrawer.Area;
        if (enableArea.IsEnable())
        {
            playerData.StartAutoMove(enableArea);
            parentPanel.Close();
        }

        if (enableArea.IsEnable())
        {
            return;
        }
        // 無効の場合は会いにいくを利用する

        ItemData item = new ItemData(3500u, playerData.CountItem(3500u));
        Root.AddGoMeetConfirmPanel(Quest.Owner, item, useAutoMoveItem);
    }

    private void useAutoMoveItem(ItemData item)
    {
        // One item is consumed and Butterfly is set only when auto-move starts. The list panel
        // closes either way.
        bool startAutoMove = playerData.StartAutoMove(Quest.Owner);
        if (startAutoMove)
        {
            playerData.AddItem(item.Id, -1, false);
            WorldData.Achievement.SetComplete(AchievementData.Kind.Butterfly);
        }

        parentPanel.Close();
    }
}
