/*
 * Lists a human's friends on tab 1 and family on tab 2 as FriendListCell rows, pausing animals in
 * Menu mode until Close. Friends whose data is loaded get full rows, and the rest are looked up by
 * profile. For the player, a row's go button leads to a confirmation that, once auto-movement
 * starts, consumes an item. A count label and a shop button show the friend count against the
 * limit and depend on the slot item record.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListPanel : AbstractListPanel {
    public UIButton ShopButton = null;
    public UILabel FriendCountLabel = null;

    private HumanData humanData = null;
    private List<HumanData> listFamily = null;
    private MasterItem friendListSlotItem = null;
    private AnimalData goMeetTarget = null;

    private int currentTab = 0;

    public FriendListPanel()
	{
	}

    public HumanData Data { get { return humanData; } }

    public void Initialize(HumanData humanData, CloseDelegate closeDelegate = null)
    {
        WorldData.PauseAllAnimals(WorldData.PauseMode.Menu);

        this.humanData = humanData;
        this.closeDelegate = closeDelegate;

        // Item record used by the count label and the shop button; when it is missing the button
        // is hidden and the add hint is left out.
        friendListSlotItem = Master.GetItemRecord(4021);

        // The family list is captured once here, so tab 2 shows it as it was when the panel
        // opened.
        listFamily = humanData.ListFamily;

        addCommonParts(SystemTextExt.GetText(SystemText.TitleFriendList), true, true);
        setNoCellLabelText(SystemTextExt.GetText(SystemText.FriendListNoCell));

        initialize();
        // currentTab starts at 0, so this switch always takes effect and plays the tab sound; no
        // refresh is asked for because the list is built on the next line.
        changeTab(1, false);
        createCellList();

        updateFriendCountLabel();
    }

    protected override void createCellList()
    {
        if(currentTab == 1)
        {
            // friends
            if (humanData.ListFriends != null)
            {
                foreach (FriendInfo info in humanData.ListFriends)
                {
                    // Entries not marked as existing are skipped; loaded ones get an animal row,
                    // the rest a profile row if their profile is found.
                    if (info.IsExist)
                    {
                        if (info.Data != null)
                        {
                            createCell(info.Data);
                        }
                        else
                        {
                            var profile = WorldData.FindProfile(info.Who);
                            if (profile != null) { createCell(profile); }
                        }
                    }
                }
            }
        } else if(currentTab == 2)
        {
            // family
            if (listFamily != null)
            {
                foreach (HumanData human in listFamily)
                {
                    createCell(human);
                }
            }
        }
        updateNoCellLabel();
    }

    private void createCell(AnimalData data)
    {
        GameObject cell = createCell();
        if (cell != null)
        {
            var t = cell.GetComponent<FriendListCell>();
            if (t != null)
            {
                t.Initialize(this, data);
            }
        }
    }

    private void createCell(ProfileData profile)
    {
        GameObject cell = createCell();
        if (cell != null)
        {
            var t = cell.GetComponent<FriendListCell>();
            if (t != null)
            {
                t.Initialize(this, profile);
            }
        }
    }

    public void SelectCell(FriendListCell cell)
    {
        // Profile-only rows carry no data, so clicking them does nothing.
        if (cell.Data != null)
        {
            openProfilePanel(cell.Data);
        }
    }

    public void GoMeetConfirm(AnimalData target)
    {
        if (humanData.IsPlayer)
        {
            // The target is kept for useAutoMoveItem, which the confirmation panel calls back with
            // the chosen item.
            goMeetTarget = target;
            ItemData item = new ItemData(3500, playerData.CountItem(3500));
            Root.AddGoMeetConfirmPanel(target, item, useAutoMoveItem);
        }
    }

    private void useAutoMoveItem(ItemData item)
    {
        // The item and the achievement are applied only when auto-movement starts, but CloseAll
        // runs either way.
        if (playerData.StartAutoMove(goMeetTarget))
        {
            playerData.AddItem(item.Id, -1);
            WorldData.Achievement.SetComplete(AchievementData.Kind.Butterfly);
        }

        CloseAll();
    }

    override public void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Menu);
        base.Close();
    }

    private void updateFriendCountLabel()
    {
        // lactl drives both controls: the shop button shows, and the add hint is appended, only
        // when it is false and the slot item record exists.
        var lactl = humanData.IsLimitStackItem(4021, 1);
        if(ShopButton != null)
        {
            ShopButton.gameObject.SetActive((friendListSlotItem != null)? !lactl:false);
        }
        if(FriendCountLabel != null)
        {
            // The count and limit are wrapped in the default color code and closed with NGUI's [-]
            // tag, so that color ends before the appended hint.
            string text = AbstractRoot.DefaultTextColorHex + string.Format(SystemTextExt.GetText(SystemText.FriendListCountFormat), humanData.ListFriendsCount, humanData.LimitFriendCount) + "[-]";
            if(!lactl && friendListSlotItem != null)
            {
                text += string.Format(SystemTextExt.GetText(SystemText.FriendListAddLimitFormat), friendListSlotItem.Name);
            }
            FriendCountLabel.text = text;
        }
    }


    public void ShopButtonClick()
    {
        Root.AddShopPanel(113, shopCloseDelegate);
        playSE("se_ok");
    }

    /// <summary>
    /// Rebuilds the count label after the shop closes, since the count or limit text may differ.
    /// </summary>
    private void shopCloseDelegate()
    {
        updateFriendCountLabel();
    }

    public void Tab1ButtonClick()
    {
        changeTab(1, true);
    }

    public void Tab2ButtonClick()
    {
        changeTab(2, true);
    }

    private void changeTab(int tab, bool isReflesh)
    {
        // Choosing the current tab again is ignored; the toggle index is the tab number minus one.
        if(tab != currentTab)
        {
            currentTab = tab;
            toggleController.SetActiveToggle(tab-1);

            if(isReflesh)
            {
                RefleshCellList();
            }

            playSE("se_tab");
        }
    }
}
