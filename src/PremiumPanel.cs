/*
 * Shows the player's premium membership state. One of two objects is shown for member or
 * non-member, with item info, caution and description text, the expiry date, the remaining time
 * and a shop button. Mode only changes the non-member caution text and its color. Nothing is
 * filled unless the master item record for id 4420 exists. The animals are paused in Alert mode
 * while the panel is open, and Close resumes them.
 */
using UnityEngine;

using System;

public class PremiumPanel : AbstractPanel {

    public enum Mode {
        Info,
        Induction,
    }


    public GameObject PremiumObject;

    public GameObject NotPremiumObject;

    public UILabel CautionLabel;

    public UILabel DescriptionLabel;

    public UILabel LimitTimeLabel;

    public UILabel RemainTimeLabel;

    public UIButton ShopButton;


    Mode mode;


    bool isInfo {
        get { return mode == Mode.Info; }
    }

    bool isInduction {
        get { return mode == Mode.Induction; }
    }

    public void Initialize(Mode mode, CloseDelegate closeDelegate = null) {

        base.initialize();

        this.mode = mode;
        this.closeDelegate = closeDelegate;

        WorldData.PauseAllAnimals(WorldData.PauseMode.Alert);

        //プレミアム会員加入用アイテムのマスターが存在したら
        MasterItem item = Master.GetItemRecord(4420);
        // With no item record, the labels keep their scene contents, but the animals stay paused
        // until Close.
        if (item != null) {

            bool isPremium = PremiumData.IsPremium;

            if (PremiumObject != null) {
                PremiumObject.SetActive(isPremium);
            }

            if (NotPremiumObject != null) {
                NotPremiumObject.SetActive(!isPremium);
            }

            {
                //アイテム初期化
                ItemInfoDrawer drawer = GetComponent<ItemInfoDrawer>();
                if (drawer != null) {
                    // The drawer gets the item id and how many of that item the player holds.
                    drawer.Initialize(item.Id, playerData.CountItem(item.Id));
                }

            }

            if (CautionLabel != null) {
                if (isPremium) {
                    // Members see no caution; non-members see the Info text in the default color,
                    // or the Induction text in the warning color.
                    CautionLabel.text = null;
                } else {
                    CautionLabel.text = isInfo ? SystemTextExt.GetText(SystemText.PremiumNotMemberInfoCaution) : SystemTextExt.GetText(SystemText.PremiumNotMemberInductionCaution);
                    CautionLabel.color = isInfo ? AbstractRoot.DefaultTextColor : AbstractRoot.WarningTextColor;
                }
            }

            DateTime limitDate = PremiumData.LimitDate;


            if (LimitTimeLabel != null) {
                // The date is made into a string with Date2String, and
                // ChangeFormatDateStringJST2EST then converts that string before it is put into
                // the format.
                LimitTimeLabel.text = string.Format(SystemTextExt.GetText(SystemText.PremiumLimitTime), GameSystem.ChangeFormatDateStringJST2EST(GameSystem.Date2String(limitDate)));
            }

            if (DescriptionLabel != null) {
                if (isPremium) {
                    DescriptionLabel.text = SystemTextExt.GetText(SystemText.PremiumMemberDescription);
                } else {
                    DescriptionLabel.text = string.Format(SystemTextExt.GetText(SystemText.PremiumNotMemberDescription), item.Name);
                }
            }

            if (RemainTimeLabel != null) {
                TimeSpan timeSpan = PremiumData.RemainTimeSpan;
                // Only the days, hours and minutes parts are shown. For example, 1 day, 2 hours
                // and 30 minutes fill the format with 1, 2 and 30.
                RemainTimeLabel.text = string.Format(SystemTextExt.GetText(SystemText.PremiumRemainTime), timeSpan.Days, timeSpan.Hours, timeSpan.Minutes);
            }

            if (ShopButton != null) {
                // The shop button is only visible when IsBuyPremium allows it.
                ShopButton.gameObject.SetActive(PremiumData.IsBuyPremium);
            }

        }

    }

    public override void Close() {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Alert);
        base.Close();
    }

    public void ShopButtonClick() {

        playSE("se_ok");

        // Passes this panel's Close as the callback, so the pause is released through Close.
        Root.AddShopPanel(101, Close);
    }

}
