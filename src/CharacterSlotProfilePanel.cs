/*
 * Shows one registered character slot and lets the user change its personality, hair, costume,
 * accessories, enchant and weapon. Initialize stores the mode, slot record and slot number, loads
 * the preview model behind a loading panel, and fills the info and weapon drawers. The mode
 * decides which of the three GameObject groups is active. Most change buttons hide the model and
 * open a sub-panel through Root, or open the premium induction panel when the user is not premium.
 * The matching callback writes the choice into WorldData.SaveData under slotNo, saves, and then
 * reloads the model or the drawers and shows the model again.
 */
using System;
using UnityEngine;

//==============================================================================
/**
@brief		キャラクタースロットプロフィール画面
@par		[説明]
			登録しているキャラクター情報の表示
 */
//==============================================================================
[RequireComponent(typeof(HumanModelDrawer))]
[RequireComponent(typeof(CharacterSlotInfoDrawer))]
[RequireComponent(typeof(WeaponInfoDrawer))]
public class CharacterSlotProfilePanel : AbstractPanel
{
    /// <summary>
    /// Set only by Initialize; the three is-mode properties read it to choose which object group is
    /// shown.
    /// </summary>
    private Modes mode = Modes.Normal;		///< モード

    /// <summary>
    /// Initialize activates each non-null entry only in Normal mode and deactivates it in the other
    /// two modes; the next two arrays follow the same rule for their own mode.
    /// </summary>
    public GameObject[] NormalObjects;		///< 通常の時のみ有功
    public GameObject[] CustomizeObjects;	///< カスタマイズのみの時のみ有効
	public GameObject[] LimitedEventObjects;///< 期間限定イベント時のみ有効
	
    /// <summary>
    /// Receives the message passed to Initialize; a null message clears the text.
    /// </summary>
    public UILabel MessageLabel;				///< メッセージ
    public GameObject MessageObject;			///< メッセージオブジェクト

    /// <summary>
    /// Key for every WorldData.SaveData read and write in this panel, and the value handed back
    /// through the decision delegate.
    /// </summary>
    private int slotNo = 0;		///< スロットID
    /// <summary>
    /// Source of appearance, costume, accessory and profile data for the model and info drawer;
    /// loadModel dereferences it, so Initialize must receive a non-null record.
    /// </summary>
    private SaveInfo.SlotPC slotPC = null;			///< プレイヤー情報
    /// <summary>
    /// Filled lazily by the infoDrawer property; the next two fields are cached the same way by
    /// their properties.
    /// </summary>
    private CharacterSlotInfoDrawer _infoDrawer = null;			///< 情報描画
    private WeaponInfoDrawer _weaponInfoDrawer = null;			///< 武器情報描画
	private HumanModelDrawer _modelDrawer = null;			///< モデル描画

    /// 更新ボタン
    public UIButton DecisionButton;


    /// 選択された場合のデリゲート
    public delegate void DecisionDelegate(int slotNo);
    /// 使用ボタン用デリゲート
    private DecisionDelegate decisionDelegate = null;



    /// モード
    public enum Modes
    {
        Normal,
        Customize,
        LimitedEvent,
    }



    /// 通常モードか？
    private bool isNormal
    {
        get
        {
            return this.mode == Modes.Normal;
        }
    }

    /// カスタマイズモードか？
    private bool isCustomize
    {
        get
        {
            return this.mode == Modes.Customize;
        }
    }

	/// LimitedEventモードか？
    private bool isLimitedEvent
    {
        get
        {
            return this.mode == Modes.LimitedEvent;
        }
    }

    /// スロットキャラクター人間データの取得
    private HumanData wrapHumanData
    {
        get
        {
            // Queried from save data on every access rather than cached, so it reflects weapons
            // written after Initialize; it can be null, and callers check for that.
            return WorldData.SaveData.GetSlotWrapHuman(this.slotNo);
        }
    }

    /// 情報描画
    private CharacterSlotInfoDrawer infoDrawer
    {
        get
        {
            // RequireComponent puts the component on the object, so this lookup normally runs once
            // and then the cached value is reused.
            if (this._infoDrawer == null)
            {
                this._infoDrawer = this.GetComponent<CharacterSlotInfoDrawer>();
            }
            return this._infoDrawer;
        }
    }

    /// 武器情報描画
    private WeaponInfoDrawer weaponInfoDrawer
    {
        get
        {
            if (this._weaponInfoDrawer == null)
            {
                this._weaponInfoDrawer = this.GetComponent<WeaponInfoDrawer>();
            }
            return this._weaponInfoDrawer;
        }
    }



    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(Modes mode, SaveInfo.SlotPC slotPC, int slotNo, string message = null, DecisionDelegate decisionDelegate = null, CloseDelegate closeDelegate = null)
    {
        // The fields are assigned before anything else, because reloadModel reads slotPC and
        // RefleshInfoDrawer reads slotNo.
        this.decisionDelegate = decisionDelegate;
        this.closeDelegate = closeDelegate;

        this.slotPC = slotPC;
        this.slotNo = slotNo;
        this.mode = mode;

        // インスタンスの初期化
        this.initialize();

        // ヘッダの追加
        this.addCommonParts(SystemTextExt.GetText(SystemText.CharacterSlot), true, true);

        // モデルの再読み込み
        this.reloadModel();


        // Runs after the model load has started, so the drawers fill while the loading panel is
        // shown.
        this.RefleshInfoDrawer();

        // メッセージ
        if (this.MessageLabel != null)
        {
            this.MessageLabel.text = message;
        }

        if (this.MessageObject != null)
        {
            // The message object is shown for any non-null message, including an empty string.
            this.MessageObject.SetActive(message != null);
        }

        // モードに応じて表示を切り替える
        foreach (GameObject gameObject in this.NormalObjects)
        {
            if (gameObject != null)
            {
                // Exactly one group ends up active. For example, in Customize mode
                // CustomizeObjects are turned on and NormalObjects and LimitedEventObjects are
                // turned off.
                gameObject.SetActive(this.isNormal);
            }
        }

        foreach (GameObject gameObject in this.CustomizeObjects)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(this.isCustomize);
            }
        }

		foreach (GameObject gameObject in this.LimitedEventObjects)
        {
            if (gameObject != null)
            {
                gameObject.SetActive(this.isLimitedEvent);
            }
        }

        // 更新ボタン
        if (this.DecisionButton != null)
        {
            // The decision button appears only when a decision delegate was given, matching
            // DecisionButtonClick's null check.
            this.DecisionButton.gameObject.SetActive(decisionDelegate != null);
        }
    }



    /// <summary>
    /// 情報の再描画
    /// </summary>
    public void RefleshInfoDrawer()
    {
        // Called from Initialize, personalityChangeFinished and weaponSelected; it rebuilds both
        // drawers from the current slot record and save data.
        if (this.infoDrawer != null)
        {
            this.infoDrawer.Initialize(this.slotPC);
        }

        if (this.weaponInfoDrawer != null)
        {
            // Stays None when the slot has no wrapped human, so the weapon drawer is still
            // initialised with an empty weapon.
            WeaponData weapon = WeaponData.None;

            HumanData hd = WorldData.SaveData.GetSlotWrapHuman(this.slotNo);
            if (hd != null)
            {
                weapon = hd.Weapon;
            }

            this.weaponInfoDrawer.Initialize(weapon);
        }
    }

    /// <summary>
    /// アラートの閉じるボタンを押した時(オーバーライド用)
    /// </summary>
    protected override void alertCloseButtonClick()
    {
        // The buttons hide the model before opening alerts and sub-panels, so closing the alert
        // has to show it again.
        base.alertCloseButtonClick();

        this.setEnabledModel(true);
    }

    /// <summary>
    /// プレミアムのパネルを閉じた
    /// </summary>
    private void premiumPanelClosed()
    {
        // Close callback for the premium induction panel that the change buttons open for
        // non-premium users; it only shows the model again.
        this.setEnabledModel(true);
    }

    /// <summary>
    /// モデル描画の取得
    /// </summary>
    private HumanModelDrawer modelDrawer
    {
        get
        {
            if (this._modelDrawer == null)
            {
                this._modelDrawer = this.GetComponent<HumanModelDrawer>();
            }
            return this._modelDrawer;
        }
    }

    /// <summary>
    /// モデルの読み込み
    /// </summary>
    private void loadModel()
    {
        if (this.modelDrawer != null)
        {
            // Starts the load only. Hiding the model and showing the loading panel are left to
            // reloadModel, and modelLoaded undoes both when the drawer calls back.
            this.modelDrawer.Initialize(this.slotPC.Appearance, this.costumeId, this.accessory, this.slotPC.Prof.GetFaceBaseType, this.slotPC.Prof.GetFacePartsType, this.modelLoaded);
        }
    }

    /// <summary>
    /// モデルの読み込み完了時
    /// </summary>
    private void modelLoaded(AnimalModelDrawer amd)
    {
        // Pairs with reloadModel: it shows the model again and removes the loading panel that
        // reloadModel added.
        this.setEnabledModel(true);
        this.removeNowLoadingPanel();
    }

    /// <summary>
    /// モデルの再読み込み
    /// </summary>
    private void reloadModel()
    {
        // The model is hidden before the load and the loading panel is added after the load
        // starts; modelLoaded later reverses both. The costume info is refreshed at the same time,
        // because the costume may have changed.
        this.setEnabledModel(false);
        this.loadModel();
        this.addNowLoadingPanel();

        if (this.infoDrawer != null)
        {
            this.infoDrawer.RefleshCostumeInfo();
        }
    }

    /// <summary>
    /// モデルの有効・無効
    /// </summary>
    private void setEnabledModel(bool enabled)
    {
        if (this.modelDrawer != null)
        {
            this.modelDrawer.SetEnabled(enabled);
        }
    }



    /// <summary>
    /// 使用ボタンが押された時
    /// </summary>
    public void DecisionButtonClick()
    {
        // The delegate is cleared after its single call, so a repeated click cannot report the
        // slot twice; the panel closes whether or not a delegate was set.
        this.playSE("se_ok");
        if (this.decisionDelegate != null)
        {
            this.decisionDelegate(this.slotNo);
            this.decisionDelegate = null;
        }
        this.Close();
    }

    /// <summary>
    /// 人格変更ボタン
    /// </summary>
    public void PersonalityChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);

        // Takes the first master item of Personality type and passes it to the personality change
        // panel along with the slot number.
        MasterItem item = Master.Item.Find(
            delegate (MasterItem f)
            {
                return f.Type == ItemType.Personality;
            }
            );
        Root.AddPersonalityChangePanel(item, this.playerData, this.slotNo, this.personalityChangeFinished);
    }

    /// <summary>
    /// 人格変更終了
    /// </summary>
    private void personalityChangeFinished()
    {
        // A personality change does not alter the model, so only the drawers are refreshed.
        this.setEnabledModel(true);
        this.RefleshInfoDrawer();
    }



    /// <summary>
    /// 髪型変更ボタン
    /// </summary>
    public void HairStyleChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);

        // Every premium-only button uses this same branch: premium users get the real sub-panel,
        // and others get the induction panel, whose close callback only shows the model again.
        if (PremiumData.IsPremium == true)
        {
            Root.AddHairChangePanel(this.playerData, null, this.slotNo, this.hairChangeFinished);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    /// <summary>
    /// 髪型変更終了
    /// </summary>
    private void hairChangeFinished()
    {
        // Reloads the model without re-adding the loading panel; modelLoaded still calls
        // setEnabledModel and removeNowLoadingPanel when the load finishes.
        this.loadModel();
    }



    /// <summary>
    /// 髪色変更ボタン
    /// </summary>
    public void HairColorChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            // ItemData.None is passed as the preselected item. The panel has two callbacks: one
            // for a selection and one for closing without a change.
            Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.HairColor, this.slotPC, ItemData.None, this.selectedHairColor, this.selectHairColorClosed);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    /// <summary>
    /// 髪色が選ばれた
    /// </summary>
    private void selectedHairColor(ItemData item)
    {
        // A dye is used up only when it exists, is a dye, and its EffectValue differs from the
        // current CustomHairColor. For example, if the current color is 4 and the dye's
        // EffectValue is 4, nothing is used up and the model is just shown again.
        if (item.IsExist == true && item.IsDye == true && this.slotPC.Appearance.CustomHairColor != (int)item.EffectValue)
        {
            // Removes one of the dye from the player's items before the slot color is written and
            // saved.
            this.playerData.AddItem(item.Id, -1);
            WorldData.SaveData.SetSlotHairColor(this.slotNo, (int)item.EffectValue);
            WorldData.SavePC(false, true);
            this.reloadModel();
        }
        else
        {
            this.setEnabledModel(true);
        }
    }

    /// <summary>
    /// 髪色選択画面を閉じた
    /// </summary>
    private void selectHairColorClosed()
    {
        // Shows the model again only once it is loaded; while a reload started by
        // selectedHairColor is running, the model stays hidden until modelLoaded shows it.
        if (this.modelDrawer.IsLoadedModel == true)
        {
            this.setEnabledModel(true);
        }
    }



    /// <summary>
    /// コスチュームIDの取得
    /// </summary>
    private uint costumeId
    {
        get
        {
            return this.slotPC.CostumeId;
        }
    }

    /// <summary>
    /// コスチュームを取得
    /// </summary>
    private MasterCostume costume
    {
        get
        {
            // Looks up the master record for the slot's current costume id; reloadAccessoryModel
            // passes it so the accessories can be placed on the current costume.
            return Master.GetCostumeRecord(this.costumeId);
        }
    }



    /// <summary>
    /// 衣装ボタンが押された時
    /// </summary>
    public void CostumeChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            // The slot's current costume item is passed as the preselected entry. No close
            // callback is passed, so selectedCostume is the path that shows the model again.
            Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Costume, this.slotPC, new ItemData(this.slotPC.CostumeItemId), this.selectedCostume);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    /// <summary>
    /// 衣装か選ばれた時
    /// </summary>
    private void selectedCostume(ItemData item)
    {
        // Picking the item already worn only shows the model again. An existing costume the player
        // owns costs one item and is written to the slot. An item that does not exist writes 0,
        // which removes the costume. Both branches then save and reload the whole model.
        if (this.slotPC.CostumeItemId != item.Id)
        {
            if (item.IsExist == true)
            {
                if (item.IsCostume == true && this.playerData.IsHaveItem(item.Id) == true)
                {
                    this.playerData.AddItem(item.Id, -1);
                    WorldData.SaveData.SetSlotCostume(this.slotNo, item.Id);
                }
            }
            else
            {
                WorldData.SaveData.SetSlotCostume(this.slotNo, 0);
            }
            WorldData.SavePC(false, true);
            this.reloadModel();
        }
        else
        {
            this.setEnabledModel(true);
        }
    }



    /// <summary>
    /// アクセサリデータ
    /// </summary>
    private AccessoryData accessory
    {
        get
        {
            return this.slotPC.Accessory;
        }
    }

    /// <summary>
    /// 現在の眼鏡
    /// </summary>
    private uint currentGlass
    {
        get
        {
            // Returns the accessory id currently equipped in this slot for one type; the next
            // three properties do the same for the shoulder, head and hip types.
            return this.slotPC.Accessory.GetCurrentEquip(AccessoryType.Glass);
        }
    }
    
    /// <summary>
    /// 現在の肩
    /// </summary>
    private uint currentShoulder
    {
        get
        {
            return this.slotPC.Accessory.GetCurrentEquip(AccessoryType.Shoulder);
        }
    }

    /// <summary>
    /// 現在の頭
    /// </summary>
    private uint currentHead
    {
        get
        {
            return this.slotPC.Accessory.GetCurrentEquip(AccessoryType.Head);
        }
    }

    /// <summary>
    /// 現在の腰
    /// </summary>
    private uint currentHip
    {
        get
        {
            return this.slotPC.Accessory.GetCurrentEquip(AccessoryType.Hip);
        }
    }

    /// <summary>
    /// アクセサリ部分のモデルを再読み込み
    /// </summary>
    private void reloadAccessoryModel()
    {
        // Reloads only the accessory parts on the current costume, with no loading panel and
        // without hiding the model.
        if (this.modelDrawer != null)
        {
            this.modelDrawer.LoadAccessoryModel(this.costume, this.accessory);
        }

        if (this.infoDrawer != null)
        {
            this.infoDrawer.RefleshAccessoryInfo();
        }
    }

	#region 眼鏡

	/// <summary>
    /// 眼鏡ボタンが押された時
    /// </summary>
    public void GlassChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            // Each accessory button passes the slot's current item of its own type as the
            // preselected entry, and its callback forwards to selectedAccessory with that type.
            Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Glass, this.slotPC, new ItemData(this.currentGlass), this.selectedGlass);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    private void selectedGlass(ItemData item)
    {
        this.selectedAccessory(AccessoryType.Glass, item);
    }

	#endregion


	#region  肩

	/// <summary>
    /// 肩ボタンが押された時
    /// </summary>
    public void ShoulderChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Shoulder, this.slotPC, new ItemData(this.currentShoulder), this.selectedShoulder);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    private void selectedShoulder(ItemData item)
    {
        this.selectedAccessory(AccessoryType.Shoulder, item);
    }

	#endregion


	#region 頭

	/// <summary>
    /// 頭ボタンが押された時
    /// </summary>
    public void HeadChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Head, this.slotPC, new ItemData(this.currentHead), this.selectedHead);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    private void selectedHead(ItemData item)
    {
        this.selectedAccessory(AccessoryType.Head, item);
    }

	#endregion

	#region 腰
	/// <summary>
    /// 腰ボタンが押された時
    /// </summary>
    public void HipChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            Root.AddCharacterSlotCostumeChangePanel(CharacterSlotCostumeChangePanel.Modes.Hip, this.slotPC, new ItemData(this.currentHip), this.selectedHip);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    private void selectedHip(ItemData item)
    {
        this.selectedAccessory(AccessoryType.Hip, item);
    }


    /// <summary>
    /// アクセサリが選ばれた
    /// </summary>
    private void selectedAccessory(AccessoryType aType, ItemData item)
    {
        // Follows the same rules as selectedCostume, but with no type check on the item. Only the
        // accessory model is reloaded, so the model is shown again right away in every case.
        if (this.slotPC.Accessory.GetCurrentEquip(aType) != item.Id)
        {
            if (item.IsExist == true)
            {
                if (this.playerData.IsHaveItem(item.Id) == true)
                {
                    // Uses up one of the chosen accessory item before it is recorded in the slot.
                    this.playerData.AddItem(item.Id, -1);
                    WorldData.SaveData.SetSlotAccessory(this.slotNo, aType, item.Id);
                }
            }
            else
            {
                WorldData.SaveData.SetSlotAccessory(this.slotNo, aType, 0);
            }
            WorldData.SavePC(false, true);
            this.reloadAccessoryModel();
        }

        this.setEnabledModel(true);
    }
	#endregion

    /// <summary>
    /// エンチャントボタンが押された時
    /// </summary>
    public void EnchantChangeButtonClick()
    {
        this.playSE("se_ok");
        this.setEnabledModel(false);
        if (PremiumData.IsPremium == true)
        {
            // Opens the enchant list for this slot number.
            Root.AddEnchantChangeListPanel(null, this.slotNo, this.enchantChangeFinished);
        }
        else
        {
            Root.AddPremiumPanel(PremiumPanel.Mode.Induction, this.premiumPanelClosed);
        }
    }

    /// <summary>
    /// エンチャント変更終了
    /// </summary>
    private void enchantChangeFinished()
    {
        this.slotPC.SetEnchant(this.slotPC.Enchant);
        if (this.infoDrawer != null)
        {
            // Only the enchant section of the info drawer is refreshed; the model does not change.
            this.infoDrawer.RefleshEnchantInfo();
        }
        this.setEnabledModel(true);
    }



    /// <summary>
    /// 武器選択ボタンが押された時
    /// </summary>
    public void WeaponSelectButtonClick()
    {
        // Does nothing when the slot has no wrapped human; the sound, panel and model hiding all
        // happen only when a human is present.
        HumanData humanData = this.wrapHumanData;
        if (humanData != null)
        {
            this.playSE("se_ok");
            Root.AddCharacterSlotWeaponChangeListPanel(this.slotPC, humanData.Weapon, this.weaponSelected, this.weaponChangeClosed);
            this.setEnabledModel(false);
        }
    }

    /// <summary>
    /// 武器が選ばれた時
    /// </summary>
    private void weaponSelected(uint weaponId)
    {
        HumanData humanData = this.wrapHumanData;
        if (humanData != null)
        {
            // Finds the owned weapon with the chosen id. If User.Weapon is null, None is used and
            // the slot keeps its weapon.
            WeaponData newWeapon = User.Weapon != null ? User.Weapon.Find(delegate (WeaponData f) { return f.WeaponId == weaponId; }) : WeaponData.None;
            if (newWeapon.IsExist == true)
            {
                // The slot's human gets a clone rather than the user's own entry. All of its
                // weapons are removed first, so it ends up holding exactly one.
                WeaponData current = WeaponData.Clone(newWeapon);
                humanData.RemoveWeaponAll();
                humanData.AddWeapon(current);
            }
        }
        // Runs even when nothing changed, so the weapon drawer always matches save data after a
        // selection.
        this.RefleshInfoDrawer();
    }

    /// <summary>
    /// 武器変更画面が閉じて来た時
    /// </summary>
    private void weaponChangeClosed()
    {
        this.setEnabledModel(true);
    }
}
