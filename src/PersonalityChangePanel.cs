/*
 * Lets the player pay with a personality item to choose a new personality for a human or for a
 * save slot. Initialize accepts only a personality item: it pauses animals, builds every rank
 * triple, and places the cursor on the current personality, and with any other item it closes at
 * once. The up and down buttons move the cursor with wraparound, and updatePersonality refreshes
 * the label and enables the decision button only for a different choice. The decision button
 * checks stock and shows either a confirm alert or a shop alert; the Yes handler applies the
 * change, uses one item, and saves. Close resumes the animals.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 個性変更パネル
/// </summary>
public class PersonalityChangePanel : AbstractPanel
{
    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public UIButton CloseButton;
    /// <summary>
    /// 決定ボタン
    /// </summary>
    public UIButton DecisionButton;
    /// <summary>
    /// 説明ラベル
    /// </summary>
    public UILabel MessageLabel;
    /// <summary>
    /// 個性のラベル
    /// </summary>
    public UILabel PersonalityLabel;

    /// <summary>
    /// 対象となる相手
    /// </summary>
    private HumanData target;

    /// <summary>
    /// スロットのセット番号
    /// </summary>
    private int slotNo;

    /// <summary>
    /// 個性のリスト
    /// </summary>
    private List<PersonalityData> personalityList;
    /// <summary>
    /// 現在の個性
    /// </summary>
    private PersonalityData nowPersonality;
    /// <summary>
    /// 表示中の個性
    /// </summary>
    private PersonalityData currentPersonality;

    /// <summary>
    /// 現在の表示位置
    /// </summary>
    private int offset;
    /// <summary>
    /// 消費したアイテム
    /// </summary>
    private MasterItem item;

    /// <summary>
    /// スロット使用する時はtrue
    /// </summary>
    private bool isSlot
    {
        // Slot number 0 means the target human is edited instead of a save slot.
        get { return this.slotNo != 0; }
    }

    /// <summary>
    /// 変更前と変更後の個性が異なる時はtrue
    /// </summary>
    private bool isChanged
    {
        // Both personalities must already be set, which Initialize and updatePersonality ensure.
        get { return !this.nowPersonality.IsEqual(this.currentPersonality); }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="item">消費するアイテム</param>
    /// <param name="target">対象者</param>
    /// <param name="slotNo">スロット番号</param>
    public void Initialize(MasterItem item, HumanData target, int slotNo = 0, CloseDelegate closeDelegate = null)
    {
        this.target = target;
        this.slotNo = slotNo;
        this.closeDelegate = closeDelegate;
        this.item = item;

        // Any other item closes the panel without pausing, and Close still calls ResumeAllAnimals.
        if (item != null && item.Type == ItemType.Personality)
        {
            WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

            base.initialize();

            // In slot mode the starting personality comes from the save slot, and target is not
            // read.
            this.nowPersonality = this.isSlot ? WorldData.SaveData.GetSlotPersonality(slotNo) : target.Personality;
            this.offset = 0;

            if (this.MessageLabel != null)
                this.MessageLabel.text = string.Format(SystemText.PersonalityChangeMessage.GetText(), this.nowPersonality.ToString);

            // Only a player target can close without choosing.
            if (this.CloseButton != null)
                this.CloseButton.isEnabled = target.IsPlayer;

            this.personalityList = new List<PersonalityData>();
            // The triple loop adds one entry per combination of Rank values, so N ranks give N
            // cubed entries. For example, 3 ranks give 27. offset ends on the last entry equal to
            // the current personality, or stays at 0 if none matches.
            foreach (PersonalityData.Rank strong in System.Enum.GetValues(typeof(PersonalityData.Rank)))
            {
                foreach (PersonalityData.Rank fast in System.Enum.GetValues(typeof(PersonalityData.Rank)))
                {
                    foreach (PersonalityData.Rank wide in System.Enum.GetValues(typeof(PersonalityData.Rank)))
                    {
                        PersonalityData personality = new PersonalityData(strong, fast, wide);
                        personalityList.Add(personality);
                        if (personality.IsEqual(this.nowPersonality))
                            this.offset = this.personalityList.Count - 1;
                    }
                }
            }
            // This first call sets currentPersonality, which isChanged and the decision button
            // need.
            updatePersonality();
        }
        else
        {
            this.Close();
        }
    }

    /// <summary>
    /// Every close resumes the animals paused in Initialize.
    /// </summary>
    public override void Close()
    {
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);

        base.Close();
    }

    /// <summary>
    /// 決定ボタンをクリックした場合の処理
    /// </summary>
    public void DecisionButtonClick()
    {
        // An unchanged choice does nothing, matching the disabled decision button.
        if (this.isChanged)
        {
            // The owned count is read again on every click, so the alert always shows the current
            // stock.
            var num = this.playerData.CountItem(this.item.Id);
            if (0 < num)
            {
                var message = string.Format(SystemText.PersonalityChangeConfirm.GetText(),
                    this.item.Name, this.nowPersonality.ToString, this.currentPersonality.ToString, num);
                // The buttons name their handlers by string, so renaming
                // changePersonalityButtonClick would leave the Yes button without a target.
                this.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[] {
                    new AlertPanel.ButtonParam(SystemText.No.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
                    new AlertPanel.ButtonParam(SystemText.Yes.GetText(), this.gameObject, "changePersonalityButtonClick", true, AtlasImage.button_foot_green) }, null, true);
            }
            else
            {
                var message = string.Format(SystemText.PersonalityChangeNotHave.GetText(), this.item.Name, num);
                this.Root.AddAlertPanel(AbstractRoot.AlertType.Normal, message, new AlertPanel.ButtonParam[] {
                new AlertPanel.ButtonParam(SystemText.Close.GetText(), this.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
                new AlertPanel.ButtonParam(SystemText.Shop.GetText(), this.gameObject, "shopButtonClick", true, AtlasImage.button_foot_red) }, null, true);
            }
        }
    }

    /// <summary>
    /// ショップを開く
    /// </summary>
    private void shopButtonClick()
    {
        this.playSE("se_ok");
        this.Root.AddShopPanel(100u, null);
    }

    /// <summary>
    /// 個性を上にスライドさせる
    /// </summary>
    public void PersonalityUpButtonClick()
    {
        // Moving past the last entry wraps to index 0.
        if (++this.offset >= this.personalityList.Count)
            this.offset = 0;

        updatePersonality();
        this.playSE("se_switch");
    }

    /// <summary>
    /// 個性を下にスライドさせる
    /// </summary>
    public void PersonalityDownButtonClick()
    {
        // Moving below 0 wraps to the last entry.
        if (--this.offset < 0)
            this.offset = this.personalityList.Count - 1;

        updatePersonality();
        this.playSE("se_switch");
    }

    /// <summary>
    /// 個性を更新する
    /// </summary>
    private void updatePersonality()
    {
        // offset always stays within range, because Initialize and the two button handlers keep it
        // there.
        this.currentPersonality = this.personalityList[this.offset];

        if (this.PersonalityLabel != null)
            this.PersonalityLabel.text = this.currentPersonality.ToString;

        // The decision button is enabled only when the shown personality differs from the current
        // one.
        if (this.DecisionButton != null)
            this.DecisionButton.isEnabled = this.isChanged;
    }

    /// <summary>
    /// 個性を変更ボタンが押された時の処理
    /// </summary>
    private void changePersonalityButtonClick()
    {
        // The item is used only when the set call reports success, and the panel closes either
        // way.
        bool isUsed = false;
        if (this.isSlot == true)
        {
            if (WorldData.SaveData.SetSlotPersonality(this.slotNo, this.currentPersonality) == true)
                isUsed = true;
        }
        else
        {
            if (this.target.SetPersonality(this.currentPersonality) == true)
                isUsed = true;
        }

        if (isUsed == true)
        {
            // Exactly one item is removed, and the held item display is refreshed to match.
            this.playerData.AddItem(this.item.Id, -1, false);
            this.playerData.HumanObject.UpdateHandItem();
            WorldData.SavePC(false, true);
        }

        this.Close();
    }
}
