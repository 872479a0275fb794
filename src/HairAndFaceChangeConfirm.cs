/*
 * Shows a confirmation dialog for changing a human's face, hair color or hair style, listing the
 * items the change uses up and whether the player holds them. Set fills the item nodes, picks the
 * message and which footer to show, and stores the target, the new appearance, the item list and a
 * completion callback. UseButtonClick applies the stored appearance to the target according to the
 * change type, takes one of each listed item out of the player's bag, and then runs the callback.
 * CloseButtonClick only runs the callback. The callback is cleared before it runs, so whichever
 * path ends the dialog invokes it at most once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HairAndFaceChangeConfirm : MonoBehaviour
{
    public enum ChangeType
    {
        Face,
        HairColor,
        HairStyle
    }

    [SerializeField]
    private ItemInfoDrawer[] nodeArray;
    [SerializeField]
    private UITable table;
    [SerializeField]
    private UILabel message;
    [SerializeField]
    private GameObject NgFooter;
    [SerializeField]
    private GameObject OkFooter;

    private HumanData target;
    private AppearanceData appearanceData;
    /// <summary>
    /// Completion callback; finalAct sets it to null before invoking it, so any later call to
    /// finalAct does nothing.
    /// </summary>
    private Action finalAction;
    private ChangeType changeType;
    /// <summary>
    /// Items used up on confirmation; UseButtonClick removes one unit per entry, so an item listed
    /// twice is removed twice.
    /// </summary>
    private List<MasterItem> itemIdList;

    public AbstractRoot Root
    {
        get
        {
            return AbstractRoot.Find();
        }
    }

    /// <summary>
    /// Localized label for the change type, inserted into the message format strings in Set; a
    /// value outside the three cases gives an empty string.
    /// </summary>
    private string getChangeTypeText(ChangeType type)
    {
        switch (type)
        {
            case ChangeType.Face:
                return SystemText.ChangeFace.GetText();
            case ChangeType.HairColor:
                return SystemText.ChangeHairColor.GetText();
            case ChangeType.HairStyle:
                return SystemText.ChangeHairStyle.GetText();
        }
        return string.Empty;
    }

    private void finalAct()
    {
        if (finalAction != null)
        {
            // Copy and clear before calling, so if the callback re-enters finalAct, or both
            // buttons fire, it does not run a second time.
            Action act = finalAction;
            finalAction = null;
            act();
        }
    }

    /// <summary>
    /// When any checked reference is null or itemIdList is empty, Set falls through to finalAct, so
    /// the caller's callback runs at once and no dialog state is stored. notHaveList only selects
    /// the text and footer: an empty list shows the confirmation text with the OK footer, otherwise
    /// the error text with the NG footer.
    /// </summary>
    public void Set(ChangeType changeType, HumanData target, AppearanceData appearanceData, List<MasterItem> itemIdList, List<MasterItem> notHaveList, Action finalAction)
    {
        if (!UnityUtility.AnyNull(nodeArray, table, message, target, appearanceData, itemIdList, notHaveList, finalAction))
        {
            this.changeType = changeType;
            this.target = target;
            this.appearanceData = appearanceData;
            this.itemIdList = itemIdList;
            this.finalAction = finalAction;
            if (itemIdList.Count > 0)
            {
                for (int i = 0; i < nodeArray.Length; i++)
                {
                    // Node i shows item i, and nodes past the end of itemIdList get null and are
                    // hidden; for example, 3 items over 5 nodes hides the last 2.
                    nodeSet(nodeArray[i], (i < itemIdList.Count) ? itemIdList[i] : null);
                }
                // Re-lay out the table after node visibility has changed.
                table.Reposition();
                if (notHaveList.Count == 0)
                {
                    message.text = string.Format(SystemText.ChangeAppearanceMessage.GetText(), getChangeTypeText(changeType));
                    NgFooter.SetActive(false);
                    OkFooter.SetActive(true);
                }
                else
                {
                    message.text = string.Format(SystemText.ErrorChangeAppearanceMessage.GetText(), getChangeTypeText(changeType));
                    NgFooter.SetActive(true);
                    OkFooter.SetActive(false);
                }
                return;
            }
        }
        finalAct();
    }

    /// <summary>
    /// Hides the node for a null item. Otherwise it shows the player's bag entry, or a zero-count
    /// placeholder when the item is not in the bag, so a missing item still appears by name. Name
    /// and count are red when the count is 0 and dark brown otherwise.
    /// </summary>
    private void nodeSet(ItemInfoDrawer node, MasterItem mi)
    {
        if (!UnityUtility.AnyNull(node))
        {
            node.gameObject.SetActive(mi != null);
            if (mi != null)
            {
                ItemData item = WorldData.PlayerData.FindBagItem(mi.Id);
                if (!item.IsExist)
                {
                    item = new ItemData(mi.Id, 0);
                }
                node.Initialize(item);
                Color32 col = (item.Count == 0) ? new Color32(255, 0, 0, 255) : new Color32(84, 55, 51, 255);
                node.NameLabel.color = col;
                node.NumLabel.color = col;
            }
        }
    }

    public void CloseButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_cancel");
        finalAct();
    }

    /// <summary>
    /// Applies the change, then deducts the items, then refreshes the held-item display, and
    /// finally ends the dialog through finalAct.
    /// </summary>
    public void UseButtonClick()
    {
        GameSystem.Instance.AudioManager.PlaySE("se_ok");
        switch (changeType)
        {
            case ChangeType.Face:
                changeFace();
                break;
            case ChangeType.HairColor:
                changeHairColor();
                break;
            case ChangeType.HairStyle:
                changeHairStyle();
                break;
        }
        foreach (MasterItem item in itemIdList)
        {
            // A count of -1 removes one unit per entry from the player's bag, whichever human is
            // the target.
            WorldData.PlayerData.AddItem(item.Id, -1, false);
        }
        WorldData.PlayerData.HumanObject.UpdateHandItem();
        finalAct();
    }

    /// <summary>
    /// Face parts and skin color are always set, and a visible human gets a full model reload
    /// rather than a per-part update.
    /// </summary>
    private void changeFace()
    {
        target.ChangeEyebrow(appearanceData.EyeBrow);
        target.ChangeEyes(appearanceData.Eyes);
        target.ChangeMouth(appearanceData.Mouth);
        target.ChangeSkinColor(appearanceData.SkinColor);
        if (target.IsView)
        {
            target.HumanObject.ReloadModel();
        }
    }

    /// <summary>
    /// Hair style and beard are applied separately, and each visible-model update runs only when
    /// its Change call returns true.
    /// </summary>
    private void changeHairStyle()
    {
        if (target.ChangeHairStyle(appearanceData.HairStyle) && target.IsView)
        {
            target.HumanObject.UpdateHairStyle();
        }
        if (target.ChangeBeard(appearanceData.CurrentBeard) && target.IsView)
        {
            target.HumanObject.UpdateBeard();
        }
    }

    private void changeHairColor()
    {
        if (target.ChangeHairColor(appearanceData.CustomHairColor) && target.IsView)
        {
            target.HumanObject.UpdateHairColor();
        }
    }

    public void Cursor(uint pad)
    {

    }

    public void Click()
    {

    }
}
