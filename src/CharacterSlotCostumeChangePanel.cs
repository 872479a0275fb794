/*
 * Lets the player pick a costume, one of four accessory kinds, or a hair dye for a saved character
 * slot, with a live model preview. Initialize chooses a bag filter and title from the mode, lists
 * the matching items, marks the item the slot already wears, and starts loading the model. Picking
 * a cell changes the working costume id, accessory set or appearance, then reloads the whole model
 * or only the accessories. Update shows the model again once loading finishes. Confirming passes
 * the picked item to the use delegate and closes the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(HumanModelDrawer))]
public class CharacterSlotCostumeChangePanel : ItemListPanel
{
	public enum Modes
	{
		Costume,
		Glass,
		Shoulder,
		Head,
		Hip,
		HairColor,
	}

	public delegate void UseDelegate(ItemData item);

	private Modes mode;

	private UseDelegate useDelegate;

	private SaveInfo.SlotPC slotPC;

	private uint costumeItemId;

	private AccessoryData accessory;

	private AppearanceData appearance;

	/// <summary>
	/// A nonzero costume item is mapped to a costume id for the slot's sex; zero (no costume item)
	/// falls back to the slot's default costume.
	/// </summary>
	private uint costumeId
	{
		get
		{
			if (costumeItemId != 0)
			{
				return CostumeData.GetItemCostumeId(costumeItemId, slotPC.Sex);
			}
			return slotPC.DefaultCostumeId;
		}
	}

	public UIButton DecisionButton;

	private HumanModelDrawer _modelDrawer;

	/// <summary>
	/// Polled every frame: reloadModel and reloadAccessory hide the model and add a loading panel,
	/// and this reverses both once the drawer reports a loaded model.
	/// </summary>
	private void Update()
	{
		if (isNowLoading && modelDrawer != null && modelDrawer.IsLoadedModel)
		{
			setEnabledModel(enabled: true);
			removeNowLoadingPanel();
		}
	}

	/// <summary>
	/// The working state is set from the slot before the list is built, so the filter lambdas and
	/// the selection below see this slot's values.
	/// </summary>
	public void Initialize(Modes mode, SaveInfo.SlotPC slotPC, ItemData defaultItem, UseDelegate useDelegate = null, CloseDelegate closeDelegate = null)
	{
		this.mode = mode;
		this.useDelegate = useDelegate;
		this.slotPC = slotPC;
		costumeItemId = slotPC.CostumeItemId;
		accessory = new AccessoryData(slotPC.Accessory);
		appearance = new AppearanceData(slotPC.Appearance);
		string titleText = null;
		Predicate<ItemData> filter = null;
		switch (mode)
		{
		case Modes.Costume:
		default:
			titleText = SystemTextExt.GetText(SystemText.CostumeChange);
			// Costume rows leave out the Charges category and costume licences, and keep only
			// costumes this slot may equip.
			filter = (ItemData f) => f.Category != ArticleCategory.Charges && !ItemLabel.IsCostumeLicences(f.Id) && f.IsCostume && slotPC.IsCanEquipCostume(f.Id);
			break;
		case Modes.Glass:
			titleText = SystemTextExt.GetText(SystemText.FitmentChange);
			filter = (ItemData f) => f.Category != ArticleCategory.Charges && f.IsGlass && slotPC.IsCanEquipAccessory(f.Id);
			break;
		case Modes.Shoulder:
			titleText = SystemTextExt.GetText(SystemText.FitmentChange);
			filter = (ItemData f) => f.Category != ArticleCategory.Charges && f.IsShoulder && slotPC.IsCanEquipAccessory(f.Id);
			break;
		case Modes.Head:
			titleText = SystemTextExt.GetText(SystemText.FitmentChange);
			filter = (ItemData f) => f.Category != ArticleCategory.Charges && f.IsHead && slotPC.IsCanEquipAccessory(f.Id);
			break;
		case Modes.Hip:
			titleText = SystemTextExt.GetText(SystemText.FitmentChange);
			filter = (ItemData f) => f.Category != ArticleCategory.Charges && f.IsHip && slotPC.IsCanEquipAccessory(f.Id);
			break;
		case Modes.HairColor:
			titleText = SystemTextExt.GetText(SystemText.HairColorChange);
			// Dyes get no equip check, so any dye in the bag is listed.
			filter = (ItemData f) => f.Category != ArticleCategory.Charges && f.IsDye;
			break;
		}
		base.Initialize(playerData.FindBagItemList(filter), titleText, null, closeDelegate);
		setNoCellLabelText(SystemTextExt.GetText(SystemText.ItemSelectListNoCell));
		refleshDecisionButton();
		if (cellList != null)
		{
			foreach (GameObject cell in cellList)
			{
				ItemListCell component = cell.GetComponent<ItemListCell>();
				if (component != null)
				{
					if (mode == Modes.HairColor)
					{
						component.SetSelectedMarkLabel(SystemTextExt.GetText(SystemText.NowUse));
					}
					else
					{
						component.SetSelectedMarkLabel(SystemTextExt.GetText(SystemText.Equipped));
					}
					// Only the first cell that matches what the slot wears is preselected, because
					// selectCell is no longer null after that.
					if (selectCell == null && isEquip(component.Item))
					{
						selectCell = component;
						component.UpdateSelectedMark();
					}
				}
			}
		}
		loadModel();
	}

	/// <summary>
	/// A leading ItemData.None row lets costumes and accessories be removed; hair color gets no
	/// such row, so this list cannot clear it.
	/// </summary>
	protected override List<ItemData> getItemList()
	{
		List<ItemData> list = new List<ItemData>();
		if (mode != Modes.HairColor)
		{
			list.Add(ItemData.None);
		}
		list.AddRange(base.getItemList());
		return list;
	}

	/// <summary>
	/// Picking the already selected cell does nothing. For example, picking the None row in Glass
	/// mode sets the Glass equip to 0 and reloads only the accessories, while costume and hair
	/// color changes reload the whole model.
	/// </summary>
	public override void SelectCell(ItemListCell selectCell)
	{
		if (!(selectCell == this.selectCell))
		{
			base.SelectCell(selectCell);
			ItemData item = selectCell.Item;
			switch (mode)
			{
			case Modes.Costume:
				if (item.IsExist)
				{
					if (item.IsCostume && item.Id != costumeItemId)
					{
						costumeItemId = item.Id;
					}
				}
				else
				{
					costumeItemId = 0u;
				}
				reloadModel();
				break;
			case Modes.Glass:
				if (item.IsExist)
				{
					if (item.IsGlass && item.Id != accessory.GetCurrentEquip(AccessoryType.Glass))
					{
						accessory.SetEquip(AccessoryType.Glass, item.Id);
					}
				}
				else
				{
					accessory.SetEquip(AccessoryType.Glass, 0u);
				}
				reloadAccessory();
				break;
			case Modes.Shoulder:
				if (item.IsExist)
				{
					if (item.IsShoulder && item.Id != accessory.GetCurrentEquip(AccessoryType.Shoulder))
					{
						accessory.SetEquip(AccessoryType.Shoulder, item.Id);
					}
				}
				else
				{
					accessory.SetEquip(AccessoryType.Shoulder, 0u);
				}
				reloadAccessory();
				break;
			case Modes.Head:
				if (item.IsExist)
				{
					if (item.IsHead && item.Id != accessory.GetCurrentEquip(AccessoryType.Head))
					{
						accessory.SetEquip(AccessoryType.Head, item.Id);
					}
				}
				else
				{
					accessory.SetEquip(AccessoryType.Head, 0u);
				}
				reloadAccessory();
				break;
			case Modes.Hip:
				if (item.IsExist)
				{
					if (item.IsHip && item.Id != accessory.GetCurrentEquip(AccessoryType.Hip))
					{
						accessory.SetEquip(AccessoryType.Hip, item.Id);
					}
				}
				else
				{
					accessory.SetEquip(AccessoryType.Hip, 0u);
				}
				reloadAccessory();
				break;
			case Modes.HairColor:
				// The dye's EffectValue, cast to int, is the hair color; the model reloads only
				// when it differs from the slot's saved color.
				if (item.IsExist && (int)item.EffectValue != slotPC.Appearance.CustomHairColor)
				{
					appearance.CustomHairColor = (int)item.EffectValue;
					reloadModel();
				}
				break;
			}
			// The list and the decision button are refreshed after every real change, so selection
			// marks and the button's enabled state stay current.
			RefleshCellList();
			refleshDecisionButton();
		}
	}

	/// <summary>
	/// Compares an item with what the slot has saved, not with the working values. The type test is
	/// skipped for a row with no item, so the None row is judged by its Id alone.
	/// </summary>
	private bool isEquip(ItemData item)
	{
		switch (mode)
		{
		case Modes.Costume:
			if ((!item.IsExist || item.IsCostume) && item.Id == slotPC.CostumeItemId)
			{
				return true;
			}
			break;
		case Modes.Glass:
			if ((!item.IsExist || item.IsGlass) && item.Id == slotPC.GetCurrentAccessory(AccessoryType.Glass))
			{
				return true;
			}
			break;
		case Modes.Shoulder:
			if ((!item.IsExist || item.IsShoulder) && item.Id == slotPC.GetCurrentAccessory(AccessoryType.Shoulder))
			{
				return true;
			}
			break;
		case Modes.Head:
			if ((!item.IsExist || item.IsHead) && item.Id == slotPC.GetCurrentAccessory(AccessoryType.Head))
			{
				return true;
			}
			break;
		case Modes.Hip:
			if ((!item.IsExist || item.IsHip) && item.Id == slotPC.GetCurrentAccessory(AccessoryType.Hip))
			{
				return true;
			}
			break;
		case Modes.HairColor:
			if ((!item.IsExist || item.IsDye) && (int)item.EffectValue == slotPC.Appearance.CustomHairColor)
			{
				return true;
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// True only when a cell is selected and its item differs from what the slot has saved; this
	/// drives both the button and the early return on click.
	/// </summary>
	private bool isChanged
	{
		get
		{
			if (selectCell != null)
			{
				return !isEquip(selectCell.Item);
			}
			return false;
		}
	}

	private void refleshDecisionButton()
	{
		if (DecisionButton != null)
		{
			DecisionButton.isEnabled = isChanged;
		}
	}

	public void DecisionButtonClick()
	{
		// The sound plays even when nothing changed and the click does nothing else.
		playSE("se_ok");
		if (!isChanged)
		{
			return;
		}
		string text;
		if (SelectItem.IsExist)
		{
			text = string.Format(SystemTextExt.GetText(SystemText.CharacterSlotCostumeChangeConfirm), SelectItem.IsDye ? SystemTextExt.GetText(SystemText.Use2) : SystemTextExt.GetText(SystemText.Equip));
		}
		else
		{
			text = SystemTextExt.GetText(SystemText.RemoveEquipmentConfirm);
		}
		// The alert calls these handlers by method name on this GameObject, so renaming
		// decisionConfirmNoButtonClick or decisionConfirmYesButtonClick breaks the buttons.
		AlertPanel.ButtonParam[] buttons = new AlertPanel.ButtonParam[2]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.No), base.gameObject, "decisionConfirmNoButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Yes), base.gameObject, "decisionConfirmYesButtonClick", true, AtlasImage.button_foot_green)
		};
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, buttons);
		// The model is hidden while the alert is open; the No handler shows it again.
		setEnabledModel(enabled: false);
	}

	private void decisionConfirmYesButtonClick()
	{
		playSE("se_ok");
		if (useDelegate != null)
		{
			useDelegate(selectCell.Item);
			// The delegate is cleared after one call, so a second confirm cannot apply the item
			// twice.
			useDelegate = null;
		}
		Close();
	}

	private void decisionConfirmNoButtonClick()
	{
		playSE("se_cancel");
		setEnabledModel(enabled: true);
	}

	private HumanModelDrawer modelDrawer
	{
		get
		{
			// The drawer is fetched once and cached; RequireComponent guarantees it is on the same
			// GameObject.
			if (_modelDrawer == null)
			{
				_modelDrawer = GetComponent<HumanModelDrawer>();
			}
			return _modelDrawer;
		}
	}

	private void loadModel()
	{
		if (modelDrawer != null)
		{
			modelDrawer.Initialize(appearance, costumeId, accessory, slotPC.Prof.GetFaceBaseType, slotPC.Prof.GetFacePartsType, modelLoaded);
		}
	}

	/// <summary>
	/// Left empty because Update polls IsLoadedModel to notice that loading has finished.
	/// </summary>
	private void modelLoaded(AnimalModelDrawer amd)
	{
	}

	private void reloadModel()
	{
		setEnabledModel(enabled: false);
		loadModel();
		addNowLoadingPanel();
	}

	/// <summary>
	/// Accessories are placed using the record of the current costume; when costumeId has no
	/// record, nothing loads and no loading panel is added.
	/// </summary>
	private void reloadAccessory()
	{
		if (!(modelDrawer != null))
		{
			return;
		}
		MasterCostume costumeRecord = Master.GetCostumeRecord(costumeId);
		if (costumeRecord != null)
		{
			modelDrawer.LoadAccessoryModel(costumeRecord, accessory);
			addNowLoadingPanel();
		}
	}

	private void setEnabledModel(bool enabled)
	{
		if (modelDrawer != null)
		{
			modelDrawer.enabled = enabled;
		}
	}
}
