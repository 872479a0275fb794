/*
 * Lets the player preview and choose a hair style and, for adult males, a beard, either for a live
 * character (`target`) or for a saved slot, and then writes the choice back. Initialize stores the
 * user, target and slot, and seeds the current selections from the stored appearance. It then
 * starts the model drawer, whose load callback removes the loading panel. Each up/down click
 * changes the working value, reloads hair or beard on the preview, and refreshes the labels and
 * the decision button. The decision button either saves at once through finished, or first shows
 * an item confirm or alert panel while the model drawer is disabled; finished saves and then
 * closes, which destroys the model and resumes the paused animals.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(HumanModelDrawer))]
public class HairChangePanel : AbstractPanel
{
    public UIButton CloseButton;
	/// <summary>
	/// Fetched in Awake, so Initialize and every click handler depend on Awake having run first.
	/// </summary>
	private HumanModelDrawer humanModelDrawer;
	
	private HumanData user;
	private HumanData target;
	/// <summary>
	/// Zero means the live `target` is edited; any other value makes every appearance property
	/// below read from that save slot instead.
	/// </summary>
	private int slotNo = 0;

	public UILabel HairStyleLabel;
	/// <summary>
	/// Working selection; it starts equal to OriginalHairStyle and is compared with it in isChanged
	/// and in DecisionButtonClick.
	/// </summary>
	private AppearanceData.HairType currentHairStyle;
	public UILabel BeardLabel;
	public GameObject BeardSelecter;
	private AppearanceData.BeardType currentBeard;

	public UIButton DecisionButton;

	/// <summary>
	/// Holds the confirm or alert panel opened by the decision button; while it compares non-null,
	/// further decision clicks do nothing (a destroyed Unity object compares equal to null).
	/// </summary>
	private GameObject confirmPanel;

	// #LC ----------
	private uint titleItem = 2500;
	// end #LC

	// --------------------------------
	#region Property
	private GameObject model { get { return humanModelDrawer.Model; } }
	
	private bool isSlot { get { return (slotNo != 0); } }
	/// <summary>
	/// This property and the four below each choose one source: the save slot when isSlot,
	/// otherwise the `target`'s own data.
	/// </summary>
	private uint costumeId { get { return (isSlot ? WorldData.SaveData.GetSlotCostumeId(slotNo) : target.RoomCostumeId); } }
	private AccessoryData accessory { get { return (isSlot ? WorldData.SaveData.GetSlotAccessory(slotNo) : target.Accessory); } }
	private ProfileData.FaceBaseType faceBaseType { get { return (isSlot ? WorldData.SaveData.GetSlotFaceBaseType(slotNo) : target.GetFaceBaseType); } }
	private ProfileData.FacePartsType facePartsType { get { return isSlot ? WorldData.SaveData.GetSlotFacePartsType(slotNo) : target.GetFacePartsType; } }
	private AppearanceData appearance { get { return isSlot ? WorldData.SaveData.GetSlotAppearance(slotNo) : target.Appearance; } }
	/// <summary>
	/// Falls back to HairStyle01 when no appearance exists, so currentHairStyle always starts with
	/// a defined value.
	/// </summary>
	private AppearanceData.HairType OriginalHairStyle { get { AppearanceData app = appearance; if (app != null) return app.HairStyle; return AppearanceData.HairType.HairStyle01; } }
    private AppearanceData.BeardType OriginalBeard { get { AppearanceData app = appearance; if (app != null) return app.CurrentBeard; return AppearanceData.BeardType.None; } }
	/// <summary>
	/// The beard selector is offered only for an adult male; in slot mode a missing slot PC counts
	/// as not allowed.
	/// </summary>
	private bool isEnableBeard {
		get {
			if (isSlot) {
				SaveInfo.SlotPC spc = WorldData.SaveData.GetSlotPC(slotNo);
				if ((spc != null) && spc.IsMale && spc.IsAdult) return true;
			} else {
				if (target.IsMale && target.IsAdult) return true;
			}
			return false;
		}
	}
	
	private bool isChanged {
		get {
			// Outside slot mode, if either the user or the target is not the player, any selection
			// counts as a change, so the decision button stays enabled even with unchanged values.
			if (!isSlot) {
				if (!user.IsPlayer || !target.IsPlayer) return true; // #ED 存在しない？
			}
			
			// Otherwise only a real difference counts: for example, original HairStyle03 and
			// current HairStyle03 with an unchanged beard give false.
			if ((OriginalHairStyle != currentHairStyle) || (OriginalBeard != currentBeard)) return true;
			
			return false;
		}
	}
	
	private bool isChild {
		get {
			if (isSlot) {
				SaveInfo.SlotPC slot = WorldData.SaveData.GetSlotPC(slotNo);
				// In slot mode the child flag comes from the slot PC rather than from `target`.
				return slot.IsChild;
			}
			return target.IsChild;
		}
	}
	#endregion Property
	
	/// <summary>
	/// Turns the drawer component off while a confirm, alert or shop panel is on top, and back on
	/// when that panel closes; a missing drawer is ignored.
	/// </summary>
	private void setEnabledModel(bool enabled)
	{
		if (humanModelDrawer != null) {
			humanModelDrawer.enabled = enabled;
		}
	}

	// ########## Unity ########## 
	#region Unity
	private void Awake()
	{
		humanModelDrawer = GetComponent<HumanModelDrawer>();
    }
	#endregion Unity

	// --------------------------------
	#region Panel
	public new void /* virtual */ Initialize(HumanData user, HumanData target, int slotNo = 0, CloseDelegate closeDelegate = null)
	{
		base.initialize ();
        MasterItem mItem = Master.GetItemRecord(titleItem);
        // The title comes from the name of item `titleItem` in the master data.
        addCommonParts(mItem != null ? mItem.Name : " ", true, true);

		// Pauses animals in Etc mode; Close resumes the same mode, so each Initialize needs a
		// matching Close.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		
		this.user = user;
		this.target = target;
		this.slotNo = slotNo;
		this.closeDelegate = closeDelegate;
		
		// Seeding both selections from the stored values makes isChanged start false in slot mode
		// or when both humans are the player.
		currentHairStyle = OriginalHairStyle;
		currentBeard = OriginalBeard;

        // The close button appears only in slot mode or for the player's own target; otherwise the
        // panel is left through the decision button.
        if (CloseButton != null) CloseButton.gameObject.SetActive(isSlot || target.IsPlayer);
		if (BeardSelecter != null) {
			BeardSelecter.SetActive(isEnableBeard);
		}
		
		// Children get a different camera position and field of view, set before the drawer is
		// initialized with the appearance data.
		if (isChild) {
			humanModelDrawer.ModelViewport.CameraDirection = new Vector3(0.0f, 1.20f, 7.60f);
			humanModelDrawer.ModelViewport.CameraFieldOfView = 5.0f;
		}
		// modelLoaded is passed as the callback; it removes the loading panel added just below.
		humanModelDrawer.Initialize(appearance, costumeId, accessory, faceBaseType, facePartsType, modelLoaded);
		
		addNowLoadingPanel();
		
		updateHairStyleLabel();
		updateBeardLabel();
		updateDecisionButton();
    }
	
	public override void /* virtual */ Close()
    {
        if (model != null) Destroy(model);
		
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		
		base.Close ();
    }
	#endregion Panel
	
	private void modelLoaded(AnimalModelDrawer amd)
	{
		removeNowLoadingPanel();
	}
	
	public void HairStyleUpButtonClick()
	{
		// The literals keep the cycle within indices 0–9: from 9, Up gives 10, which wraps to 0;
		// from 0, Down gives −1, which wraps to 9.
		int hairStyle = (int)currentHairStyle + 1;
		hairStyle = (hairStyle >= 10) ? 0 : hairStyle;

		changeHairStyle((AppearanceData.HairType)hairStyle);
		playSE("se_switch");
	}
	
	public void HairStyleDownButtonClick()
	{
		int hairStyle = (int)currentHairStyle - 1;
		hairStyle = (hairStyle < 0) ? 9 : hairStyle;

		changeHairStyle((AppearanceData.HairType)hairStyle);
		playSE("se_switch");
	}

	private void changeHairStyle(AppearanceData.HairType hairStyle)
	{
		currentHairStyle = hairStyle;

        // Loading a new hair prefab for the current costume replaces the hair, so the custom hair
        // color is applied again right after.
        humanModelDrawer.HumanModel.LoadHairPrefab(costumeId, hairStyle);
		humanModelDrawer.HumanModel.SetHairColor(appearance.CustomHairColor);
		
		updateHairStyleLabel();
		updateDecisionButton();
	}

	private void updateHairStyleLabel()
	{
		if (HairStyleLabel != null) {
			HairStyleLabel.text = string.Format(SystemTextExt.GetText(SystemText.HairStyleFormat), AppearanceData.GetHairStyleText(currentHairStyle));
		}
	}

	public void BeardUpButtonClick()
	{
		int beardType = (int)currentBeard + 1;
		// Wraps using CountBeard: with a count of 4, Up from 3 gives 0 and Down from 0 gives 3.
		beardType = (beardType >= AppearanceData.CountBeard) ? 0 : beardType;

		changeBeard((AppearanceData.BeardType)beardType);
		playSE("se_switch");
	}

	public void BeardDownButtonClick()
	{
		int beardType = (int)currentBeard - 1;
		beardType = (beardType < 0) ? AppearanceData.CountBeard - 1: beardType;

		changeBeard((AppearanceData.BeardType)beardType);
		playSE("se_switch");
	}

	private void changeBeard(AppearanceData.BeardType beardType)
	{
		currentBeard = beardType;
		
		// The beard is tinted with the same custom hair color as the hair.
		humanModelDrawer.HumanModel.SetBeard(beardType, appearance.CustomHairColor);
		
		updateBeardLabel();
		updateDecisionButton();
	}

	private void updateBeardLabel()
	{
		if (BeardLabel != null) {
			BeardLabel.text = string.Format(SystemTextExt.GetText(SystemText.BeardFormat), AppearanceData.GetBeardText(currentBeard));
		}
	}

	private void updateDecisionButton()
	{
		if (DecisionButton != null) {
            // The button is usable only while isChanged is true.
            DecisionButton.isEnabled = isChanged;
		}
	}

	public void DecisionButtonClick()
	{
		playSE("se_ok");

		if (confirmPanel == null) {
			// Styles from HairStyle09 upward need one catalog item (2502), but only when the style
			// differs from the stored one; a beard change alone never costs an item.
			if ((currentHairStyle >= AppearanceData.HairType.HairStyle09) && (currentHairStyle != OriginalHairStyle)) {
				// Builds an ItemData for item 2502 carrying the player's current count of it, so
				// the branch below can check whether one is owned.
				ItemData item = new ItemData(2502, playerData.CountItem(2502));
				if (item.Count > 0) {
					// Using the item calls hairCatalogUsed, which spends one and finishes; closing
					// the panel calls hairCatalogClosed, which re-enables the model.
					confirmPanel = Root.AddItemUseConfirmPanel(item, hairCatalogUsed, item.UseConfirmText, item.UseButtonText, null, hairCatalogClosed);
				}
				else {
					// With none owned, an alert offers Back and Shop. Its buttons call
					// alertCloseButtonClick and hairCatalogShopButtonClick by name on this object,
					// so renaming those methods breaks the buttons.
					string checkText = string.Format(SystemTextExt.GetText(SystemText.DontHaveFormat2), item.Name);
					confirmPanel = Root.AddSmallAlertPanel(checkText,
					                                       new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), gameObject, "alertCloseButtonClick"),
					                                       new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Shop), gameObject, "hairCatalogShopButtonClick", true, AtlasImage.button_foot_red));
				}
				// The drawer is disabled in both branches, and each exit path above turns it back
				// on.
				setEnabledModel(false);
			}
            else {
				// No item is needed, for example for a style below HairStyle09 or a beard-only
				// change, so the change is applied straight away.
				finished();
			}
		}
	}
	
	private void hairCatalogUsed(ItemData item)
	{
		// One item 2502 is removed from the player's inventory before the change is saved.
		playerData.AddItem(2502, -1);
		finished();
	}
	
	private void hairCatalogClosed()
	{
		setEnabledModel(true);
	}
	
	protected override void alertCloseButtonClick()
	{
		// The Back button of the alert lands here; the base call closes the alert and the model is
		// then turned back on.
		base.alertCloseButtonClick ();
		
		setEnabledModel(true);
	}
	
	private void hairCatalogShopButtonClick()
	{
		// #LC ---------- 「閉じたので戻してね」と言われたのでClosedを入れ込みました。
		Root.AddTradeShopListPanel(3200, hairCatalogClosed);
		// end #LC
	}
	
	private void finished()
	{
		// Slot mode writes hair and beard into the save slot; live mode changes the target and
		// refreshes its scene object only when the change call reports true.
		if (isSlot) {
			WorldData.SaveData.SetSlotHairStyle(slotNo, currentHairStyle);
			WorldData.SaveData.SetSlotBeard(slotNo, currentBeard);

			WorldData.SetDisableSimleSavePC();
		} 
		else {
			if (target.ChangeHairStyle(currentHairStyle)) {
				target.HumanObject.UpdateHairStyle();
			}
			if (target.ChangeBeard(currentBeard)) {
				target.HumanObject.UpdateBeard();
			}
			
			ItemData handItem = user.HandItem;
			// A barber-type item held in the user's hand is consumed: one is removed and the hand
			// display is updated.
			if (handItem.IsExist && (handItem.Type == ItemType.Barber)) {
				user.AddItem(handItem.Id, -1);
                user.HumanObject.UpdateHandItem();
			}
		}
		// The PC is saved in both modes before the sound plays and the panel closes.
		WorldData.SavePC(false, true);
		
		playSE("se_hairdo");
		
		Close();
	}
}
