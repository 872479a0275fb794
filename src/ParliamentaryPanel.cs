/*
 * Builds the parliamentary board from the world data: the leader's job and name, a fixed set of
 * member slots, and a fixed set of message board slots. Each slot is filled by finding child
 * labels by name, and a slot with no matching data is hidden. Each member button gets an IdObject
 * holding its slot index. When the button is pressed, MemberDetailsButtonClick reads that index to
 * open the member's profile. Opening the board pauses the animals in Etc mode, and Close resumes
 * them.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class ParliamentaryPanel : AbstractPanel {

    /// <summary>
    /// Holds a member slot index on a button, so the shared click handler can tell which member was
    /// pressed.
    /// </summary>
    public class IdObject : MonoBehaviour {
        public int Id;
    }

    //リーダーの役職
    public UILabel LeaderJobLabel;

    //リーダーのステータス名
    public UILabel LeaderNameLabel;

    //メンバー
    public GameObject[] MemberObjects;

    //掲示板
    public GameObject[] MessageObjects;

    // Use this for initialization
    public void Initialize() {

        addCommonParts(SystemTextExt.GetText(SystemText.ParliamentaryBoard), true, true);

        base.initialize();

        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

        HumanData liderHuman = WorldData.Companys.Leaders.Leader;
        if (LeaderJobLabel != null) {
            // With no leader, both leader labels are cleared instead of keeping their scene text.
            LeaderJobLabel.text = liderHuman != null ? liderHuman.JobTitleLabel : null;
        }

        if (LeaderNameLabel != null) {
            LeaderNameLabel.text = liderHuman != null ? liderHuman.AutoNameLong : null;
        }

        List<HumanData> memberHumens = WorldData.Companys.Leaders.Members;
        for (int i = 0; i < MemberObjects.Length; ++i) {
            GameObject memberObject = MemberObjects[i];
            if (memberObject != null) {

                // Slot i shows member i. Slots beyond the member count, or with a null member, are
                // hidden.
                HumanData humanData = memberHumens != null && memberHumens.Count > i ? memberHumens[i] : null;
                if (humanData != null) {

                    // The child objects must be named JobLabel and NameLabel for their text to be
                    // set; a missing child is skipped.
                    Transform target = memberObject.transform.Find("JobLabel");
                    UILabel label = target != null ? target.GetComponent<UILabel>() : null;
                    if (label != null) {
                        label.text = humanData.JobTitleLabel;
                    }

                    target = memberObject.transform.Find("NameLabel");
                    label = target != null ? target.GetComponent<UILabel>() : null;
                    if (label != null) {
                        label.text = humanData.AutoNameLong;
                    }

                    UIButton button = memberObject.GetComponentInChildren<UIButton>();
                    if (button != null) {
                        // The Id is the slot index, which is equal to the member's index in
                        // Members at build time.
                        IdObject idObject = button.gameObject.AddComponent<IdObject>();
                        idObject.Id = i;
                    }

                } else {
                    memberObject.SetActive(false);
                }

            }
        }

        List<ParliamentaryData.BoardMessage> list = WorldData.SaveData.GetBulletinBoardMessage;
        for (int i = 0; i < MessageObjects.Length; ++i) {
            GameObject gameObject = MessageObjects[i];
            if (gameObject != null) {

                // Messages are matched to slots by index in the same way, and the child label
                // names are TitleLabel, BodyLabel, DateLabel and PolicyLabel.
                ParliamentaryData.BoardMessage boardMessage = list != null && list.Count > i ? list[i] : null;
                if (boardMessage != null) {

                    Transform target = gameObject.transform.Find("TitleLabel");
                    UILabel label = target != null ? target.GetComponent<UILabel>() : null;
                    if (label != null) {
                        label.text = boardMessage.TitleStr;
                    }

                    target = gameObject.transform.Find("BodyLabel");
                    label = target != null ? target.GetComponent<UILabel>() : null;
                    if (label != null) {
                        label.text = boardMessage.OptionStr;
                    }

                    target = gameObject.transform.Find("DateLabel");
                    label = target != null ? target.GetComponent<UILabel>() : null;
                    if (label != null) {
                        label.text = boardMessage.DateStr;
                    }

                    target = gameObject.transform.Find("PolicyLabel");
                    label = target != null ? target.GetComponent<UILabel>() : null;
                    if (label != null) {
                        label.text = boardMessage.PolicyStr;
                    }

                } else {
                    gameObject.SetActive(false);
                }

            }
        }

    }

    /// <summary>
    /// The tabs only play a sound here.
    /// </summary>
    public void Tab1ButtonClick() {
        playSE("se_tab");
    }

    public void Tab2ButtonClick() {
        playSE("se_tab");
    }

    public override void Close() {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }

    public void LeaderDetailsButtonClick() {

        HumanData leaderHuman = WorldData.Companys.Leaders.Leader;
        if (leaderHuman != null) {

            playSE("se_ok");

            Root.AddProfilePanel(leaderHuman, null, null);
        }

    }

    /// <summary>
    /// UIButton.current is the button now being clicked. The Id is checked against the current
    /// member count before it is used as an index.
    /// </summary>
    public void MemberDetailsButtonClick() {

        List<HumanData> memberHumens = WorldData.Companys.Leaders.Members;
        GameObject gameObject = UIButton.current.gameObject;
        IdObject idObject = gameObject.GetComponent<IdObject>();
        if (idObject != null && idObject.Id >= 0 && idObject.Id < memberHumens.Count) {

            playSE("se_ok");

            HumanData humanData = memberHumens[idObject.Id];
            Root.AddProfilePanel(humanData, null, null);
        }

    }

}
