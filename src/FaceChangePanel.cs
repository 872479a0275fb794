/*
 * Lets a human's skin color, eyebrows, eyes and mouth be edited on a preview model, then either
 * committed for one item or reverted. Initialize builds a working AppearanceData from a save slot
 * when slotNo is non-zero, or from the target otherwise. Every button handler changes only that
 * working instance, re-textures the preview and refreshes the labels and buttons. The isChanged*
 * properties compare the working values with the target's stored values. DecisionButtonClick
 * writes the differences back, passes the item, saves and closes, while CloseButtonClick first
 * reverts pending edits and closes only when nothing differs.
 */
using UnityEngine;

[RequireComponent(typeof(HumanModelDrawer))]
public class FaceChangePanel : AbstractPanel {
    private HumanModelDrawer humanModelDrawer = null;
    private HumanData user = null;
    private HumanData target = null;
    /// <summary>
    /// Zero means the live target is edited; any other value selects a save slot, and the costume,
    /// accessory, face types and starting appearance are then read from that slot.
    /// </summary>
    private int slotNo = 0;
    /// <summary>
    /// Working appearance changed by the buttons; the stored values are only compared against it
    /// until Decision writes them.
    /// </summary>
    private AppearanceData appearance = null;
    /// <summary>
    /// Expression shown on the preview only; it is not part of isChanged and is never written back.
    /// </summary>
    private HumanData.Expression currentExpression = HumanData.Expression.Normal;

    public UILabel SkinColorLabel = null;
    public UILabel EyebrowLabel = null;
    public UILabel EyesLabel = null;
    public UILabel MouthLabel = null;
    public UIButton DecisionButton = null;
    public UIButton CloseButton = null;

    /// <summary>
    /// Item record id whose name becomes the panel title and which is passed to AddItem with -1 on
    /// Decision.
    /// </summary>
    private uint magicCosume = 2501;
    public FaceChangePanel()
	{
	}

    private HumanModel model { get { return humanModelDrawer.HumanModel; } }
    private bool isSlot { get { return slotNo != 0; } }

    /// <summary>
    /// Each of these reads the save slot when isSlot is true and the target otherwise, so they
    /// follow the source chosen by slotNo in Initialize.
    /// </summary>
    private uint costumeId { get { return isSlot ? WorldData.SaveData.GetSlotCostumeId(slotNo) : target.RoomCostumeId; } }
    private MasterCostume costume { get { return Master.GetCostumeRecord(costumeId); } }
    private AccessoryData accessory { get { return isSlot ? WorldData.SaveData.GetSlotAccessory(slotNo) : target.Accessory; } }
    private ProfileData.FaceBaseType faceBaseType { get { return isSlot ? WorldData.SaveData.GetSlotFaceBaseType(slotNo) : target.GetFaceBaseType; } }
    private AppearanceData originalAppearance { get { return isSlot ? WorldData.SaveData.GetSlotAppearance(slotNo) : target.Appearance; } }

    /// <summary>
    /// True when any of the four editable parts differs from the target's stored value; a changed
    /// expression alone does not count.
    /// </summary>
    private bool isChanged { get { if (isChangedSkinColor || isChangedEyebrow || isChangedEyes || isChangedMouth) { return true; } return false; } }

    private void setEnabledModel(bool enabled)
    {
        if (humanModelDrawer != null)
        {
            humanModelDrawer.enabled = enabled;
        }
    }
    private void Awake()
    {
        humanModelDrawer = GetComponent<HumanModelDrawer>();
    }

    /// <summary>
    /// Order matters here: slotNo must be stored before originalAppearance and costumeId are read,
    /// and the working appearance must exist before the model drawer receives it. The loading panel
    /// added below is removed by modelLoaded once the model is ready.
    /// </summary>
    public void Initialize(HumanData user, HumanData target, int slotNo = 0, AbstractPanel.CloseDelegate closeDelegate = null)
    {
        initialize();

        MasterItem item = Master.GetItemRecord(magicCosume);
        // Falls back to a blank title when the item record is missing.
        addCommonParts((item != null) ? item.Name : " ", true, true);

        // Paired with ResumeAllAnimals in Close, which uses the same Etc mode.
        WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);

        this.user = user;
        this.target = target;
        this.slotNo = slotNo;
        this.closeDelegate = closeDelegate;

        appearance = new AppearanceData(originalAppearance);

        // Only for children, the viewport camera gets a fixed direction and a 5 degree field of
        // view before the model is initialized.
        if(target.IsChild)
        {
            humanModelDrawer.ModelViewport.CameraDirection = new Vector3(0.0f, 1.2f, 7.6f);
            humanModelDrawer.ModelViewport.CameraFieldOfView = 5.0f;
        }

        humanModelDrawer.Initialize(appearance, costumeId, accessory, faceBaseType, facePartsType, modelLoaded);

        addNowLoadingPanel();

        // Sets every label and both buttons from the starting state before any edit is made.
        updateAllLabel();
    }

    private void updateAllLabel()
    {
        updateSkinColorLabel();
        updateEyebrowLabel();
        updateEyesLabel();
        updateMouthLabel();

        updateDecisionButton();
        updateCloseButton();
    }

    private void modelLoaded(AnimalModelDrawer amd)
    {
        removeNowLoadingPanel();
    }

    private ProfileData.FacePartsType facePartsType { get { return isSlot ? WorldData.SaveData.GetSlotFacePartsType(slotNo) : target.GetFacePartsType; } }
    private void updateFacePartsTexture()
    {
        // The current expression is passed three times, so all three expression arguments use the
        // same one.
        model.SetFacePartsTexture(appearance, facePartsType, currentExpression, currentExpression, currentExpression);
    }

    public void ExpressionChangeButtonClick()
    {
        // Steps to the next expression and wraps to 0 on reaching the enum's member count, so with
        // 4 members the value 3 goes to 0.
        int exp = (int)currentExpression;
        ++exp;
        exp = (exp >= EnumUtility.Length<HumanData.Expression>()) ? 0 : exp;
        changeExpression((HumanData.Expression)exp);
        playSE("se_switch");
    }

    private void changeExpression(HumanData.Expression expression)
    {
        currentExpression = expression;
        updateFacePartsTexture();
    }

    /// <summary>
    /// The original* getters read the target and their setters call its Change* methods, also in
    /// slot mode; they are written only from DecisionButtonClick.
    /// </summary>
    private AppearanceData.SkinColors originalSkinColor { get { return target.SkinColor; } set { target.ChangeSkinColor(value); } }
    private AppearanceData.SkinColors currentSkinColor { get { return appearance.SkinColor; } set { appearance.SkinColor = value; } }
    private bool isChangedSkinColor { get { return (originalSkinColor != currentSkinColor); } }
    public void SkinColorUpButtonClick()
    {
        int skin = (int)currentSkinColor;
        ++skin;
        // Wraps within 0 to CountSkinColor - 1: the last color steps up to 0, and 0 steps down to
        // the last.
        skin = (skin >= AppearanceData.CountSkinColor) ? 0 : skin;
        changeSkinColor((AppearanceData.SkinColors)skin);
        playSE("se_switch");
    }

    public void SkinColorDownButtonClick()
    {
        int skin = (int)currentSkinColor;
        --skin;
        skin = (skin < 0) ? AppearanceData.CountSkinColor - 1 : skin;
        changeSkinColor((AppearanceData.SkinColors)skin);
        playSE("se_switch");
    }

    private void changeSkinColor(AppearanceData.SkinColors skinColor)
    {
        currentSkinColor = skinColor;
        // The body texture name combines the costume's texture name with the skin color, so it is
        // rebuilt on every skin change.
        string textureName = HumanModel.GetBodyTextureName( costume.TextureName, skinColor);
        model.LoadBodyTexture(textureName);
        // The face base uses the target profile's type when the target is a human with a profile,
        // Normal otherwise, and is set together with the new skin color.
        model.SetFaceBaseTexture((target != null && target.IsHuman && target.Profile != null) ? target.Profile.GetFaceBaseType : ProfileData.FaceBaseType.Normal, skinColor);

        // Every change* method refreshes its own label and both buttons, because any edit can flip
        // isChanged.
        updateSkinColorLabel();
        updateDecisionButton();
        updateCloseButton();
    }

    private void updateSkinColorLabel()
    {
        if(SkinColorLabel != null)
        {
            SkinColorLabel.text = string.Format(SystemTextExt.GetText(SystemText.SkinColorFormat), AppearanceData.GetSkinColorText(currentSkinColor));
        }
    }

    private int originalEyebrow { get { return target.Eyebrow; } set { target.ChangeEyebrow(value); } }
    private int currentEyebrow { get { return appearance.EyeBrow; } set { appearance.EyeBrow = value; } }
    private bool isChangedEyebrow { get { return (originalEyebrow != currentEyebrow); } }
    public void EyebrowUpButtonClick()
    {
        int now = currentEyebrow;
        ++now;
        // Eyebrow, eyes and mouth all use indexes 0 to 29 that wrap: 29 stepped up gives 30, which
        // becomes 0, and 0 stepped down gives -1, which becomes 29.
        now = (now >= 30) ? 0 : now;
        changeEyebrow(now);
        playSE("se_switch");
    }

    public void EyebrowDownButtonClick()
    {
        int now = currentEyebrow;
        --now;
        now = (now < 0) ? 29 : now;
        changeEyebrow(now);
        playSE("se_switch");
    }

    private void changeEyebrow(int eyebrow)
    {
        currentEyebrow = eyebrow;
        updateFacePartsTexture();
        updateEyebrowLabel();
        updateDecisionButton();
        updateCloseButton();
    }

    private void updateEyebrowLabel()
    {
        if(EyebrowLabel != null)
        {
            // Shown one-based, so index 0 reads as 1 and index 29 as 30.
            EyebrowLabel.text = string.Format(SystemTextExt.GetText(SystemText.EyebrowFormat), currentEyebrow + 1);
        }
    }

    private int originalEyes { get { return target.Eyes; } set { target.ChangeEyes(value); } }
    private int currentEyes { get { return appearance.Eyes; } set { appearance.Eyes = value; } }
    private bool isChangedEyes { get { return (originalEyes != currentEyes); } }
    public void EyesUpButtonClick()
    {
        int now = currentEyes;
        ++now;
        now = (now >= 30) ? 0 : now;
        changeEyes(now);
        playSE("se_switch");
    }

    public void EyesDownButtonClick()
    {
        int now = currentEyes;
        --now;
        now = (now < 0) ? 29 : now;
        changeEyes(now);
        playSE("se_switch");
    }

    private void changeEyes(int eyes)
    {
        currentEyes = eyes;
        updateFacePartsTexture();
        updateEyesLabel();
        updateDecisionButton();
        updateCloseButton();
    }

    private void updateEyesLabel()
    {
        if(EyesLabel != null)
        {
            EyesLabel.text = string.Format(SystemTextExt.GetText(SystemText.EyesFormat), currentEyes + 1);
        }
    }

    private int originalMouth { get { return target.Mouth; } set { target.ChangeMouth(value); } }
    private int currentMouth { get { return appearance.Mouth; } set { appearance.Mouth = value; } }
    private bool isChangedMouth { get { return (originalMouth != currentMouth); } }
    public void MouthUpButtonClick()
    {
        int now = currentMouth;
        ++now;
        now = (now >= 30) ? 0 : now;
        changeMouth(now);
        playSE("se_switch");
    }

    public void MouthDownButtonClick()
    {
        int now = currentMouth;
        --now;
        now = (now < 0) ? 29 : now;
        changeMouth(now);
        playSE("se_switch");
    }

    private void changeMouth(int mouth)
    {
        currentMouth = mouth;
        updateFacePartsTexture();
        updateMouthLabel();
        updateDecisionButton();
        updateCloseButton();
    }

    private void updateMouthLabel()
    {
        if(MouthLabel != null)
        {
            MouthLabel.text = string.Format(SystemTextExt.GetText(SystemText.MouthFormat), currentMouth + 1);
        }
    }
    private void updateDecisionButton()
    {
        if(DecisionButton != null)
        {
            // Decision is enabled only while at least one part differs from the target.
            DecisionButton.isEnabled = isChanged;
        }
    }
    public void DecisionButtonClick()
    {
        playSE("se_ok");

        // Each setter forwards to the target's Change* method, so once all four are written
        // isChanged reads false.
        if(isChangedSkinColor)
        {
            originalSkinColor = currentSkinColor;
        }
        if(isChangedEyebrow)
        {
            originalEyebrow = currentEyebrow;
        }
        if(isChangedEyes)
        {
            originalEyes = currentEyes;
        }
        if(isChangedMouth)
        {
            originalMouth = currentMouth;
        }
        // Only a target that is currently in view has its scene model reloaded and its hand item
        // updated.
        if(target.IsView)
        {
            target.HumanObject.ReloadModel();
            target.HumanObject.UpdateHandItem();
        }
        // Runs after the face is written back.
        user.AddItem(magicCosume, -1, false);

        // The save comes after both the face edits and the item change, so it includes both.
        WorldData.SetDisableSimleSavePC();
        WorldData.SavePC(true, false);

        Close();
    }

    private void updateCloseButton()
    {
        if(CloseButton != null)
        {
            // Closing is allowed only for a slot edit or for the player; for anyone else the
            // button stays disabled but is still relabeled.
            bool isEnabled = (isSlot || target.IsPlayer);
            CloseButton.isEnabled = isEnabled;

            UILabel label = CloseButton.GetComponentInChildren<UILabel>();

            if(label != null)
            {
                // One button serves both roles: it reverts while edits are pending and closes
                // otherwise, the same choice CloseButtonClick makes.
                label.text = (isChanged) ? SystemTextExt.GetText(SystemText.Revoke) : SystemTextExt.GetText(SystemText.Close);
            }
        }
    }

    public override void CloseButtonClick()
    {
        // Reverts through the change* methods so the preview textures, labels and buttons follow
        // the restored values; the panel stays open, and a second press closes it because
        // isChanged is then false.
        if(isChanged)
        {
            if(isChangedSkinColor)
            {
                changeSkinColor(originalSkinColor);
            }
            if(isChangedEyebrow)
            {
                changeEyebrow(originalEyebrow);
            }
            if(isChangedEyes)
            {
                changeEyes(originalEyes);
            }
            if(isChangedMouth)
            {
                changeMouth(originalMouth);
            }
            // The expression is reset too, even though it does not count toward isChanged.
            if(currentExpression != HumanData.Expression.Normal)
            {
                changeExpression(HumanData.Expression.Normal);
            }

            playSE("se_cancel");
        }
        else
        {
            base.CloseButtonClick();
        }
    }

    public override void Close()
    {
        // Destroys the preview model and then ends the Etc pause begun in Initialize.
        if(model != null)
        {
            Object.Destroy(model);
        }
        WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
        base.Close();
    }
}
