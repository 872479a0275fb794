/*
 * Lists character slots in one of two modes. With no swap delegate the list is read-only and opens
 * profiles; otherwise the current player can be written into a slot. Opening pauses all animals
 * and Close resumes them. The add-slot row uses a slot item from the bag or opens the shop.
 * Writing into a slot ends with an alert whose button runs the swap delegate once and closes the
 * panel.
 */
using System;

public class CharacterSlotListPanel : AbstractListPanel
{
	public delegate void SwapPlayerDelegate();

	private SwapPlayerDelegate swapPlayerDelegate;

	public UILabel MessageLabel;

	public UILabel CloseButtonLabel;

	private CharacterSlotListCell selectCell;

	/// <summary>
	/// A missing swap delegate is what makes the panel read-only.
	/// </summary>
	private bool isReadOnly => swapPlayerDelegate == null;

	private string currentGeneration => WorldData.SaveData.GetCurrentSlotGenerationText();

	private string currentName => WorldData.SaveData.GetCurrentSlotFullName();

	public void Initialize(SwapPlayerDelegate swapPlayerDelegate = null)
	{
		// The Etc pause made here is undone in the Close override.
		WorldData.PauseAllAnimals(WorldData.PauseMode.Etc);
		this.swapPlayerDelegate = swapPlayerDelegate;
		if (MessageLabel != null)
		{
			if (!isReadOnly)
			{
				MessageLabel.text = string.Format(SystemTextExt.GetText(SystemText.CharacterSlotSelectMessage), currentGeneration, currentName);
			}
			else
			{
				MessageLabel.text = SystemTextExt.GetText(SystemText.CharacterSlotStatus);
			}
		}
		if (CloseButtonLabel != null)
		{
			CloseButtonLabel.text = ((!isReadOnly) ? SystemTextExt.GetText(SystemText.ButtonNotSave) : SystemTextExt.GetText(SystemText.Back));
		}
		addCommonParts(SystemTextExt.GetText(SystemText.CharacterSlot), true, true);
		base.initialize();
		createCellList();
	}

	protected override void createCellList()
	{
		// Saved slots are numbered from 1 because index 0 is kept for the player row, which only
		// the read-only list shows.
		if (isReadOnly)
		{
			createCell(0);
		}
		for (int i = 1; i <= WorldData.SaveData.LimitSlot; i++)
		{
			createCell(i);
		}
		if (WorldData.SaveData.IsAddLimitSlot(1))
		{
			createCell(-1);
		}
	}

	private void createCell(int index)
	{
		UnityEngine.GameObject gameObject = createCell();
		if (!(gameObject != null))
		{
			return;
		}
		CharacterSlotListCell component = gameObject.GetComponent<CharacterSlotListCell>();
		if (component != null)
		{
			component.Initialize(this, index);
		}
	}

	public override void CloseButtonClick()
	{
		playSE("se_cancel");
		// Read-only mode closes at once; save mode asks first, and its not-save button also goes
		// through finishedButtonClick.
		if (isReadOnly)
		{
			Close();
			return;
		}
		AlertPanel.ButtonParam[] buttons = new AlertPanel.ButtonParam[2]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Back), base.gameObject, "alertCloseButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.ButtonNotSave), base.gameObject, "finishedButtonClick", true, AtlasImage.button_foot_green)
		};
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CharacterSlotNotSaveWarning), buttons);
	}

	public override void Close()
	{
		WorldData.ResumeAllAnimals(WorldData.PauseMode.Etc);
		base.Close();
	}

	/// <summary>
	/// When the dead player is being viewed, that player's data is used if it exists, falling back
	/// to the live player.
	/// </summary>
	private HumanData getPlayerData
	{
		get
		{
			HumanData humanData = playerData;
			if (humanData.IsDeadViewPC)
			{
				humanData = humanData.GetDeadPlayer;
				if (humanData == null)
				{
					humanData = playerData;
				}
			}
			return humanData;
		}
	}

	public void SelectCell(CharacterSlotListCell cell)
	{
		selectCell = cell;
		if (cell.IsAddSlot)
		{
			// The bag cache is refreshed before the search so the slot item lookup sees the
			// current bag.
			getPlayerData.RefreshBagCache(false);
			ItemData itemData = getPlayerData.FindBagItem(ItemType.CharacterSlot);
			if (itemData.IsExist)
			{
				Root.AddItemUseConfirmPanel(itemData, useDelegate, itemData.UseConfirmText, itemData.UseButtonText);
			}
			else
			{
				Root.AddShopPanel(112u);
			}
		}
		else if (isReadOnly)
		{
			if (cell.IsPlayerSlot)
			{
				Root.AddCharacterSlotProfilePanel(CharacterSlotProfilePanel.Modes.Normal, cell.SlotPC, cell.Index);
			}
			else if (!cell.IsEmptySlot)
			{
				Root.AddCharacterSlotProfilePanel(CharacterSlotProfilePanel.Modes.Customize, cell.SlotPC, cell.Index);
			}
		}
		else if (cell.IsEmptySlot)
		{
			// In save mode an empty slot is written at once, while a filled slot first shows its
			// profile with an overwrite button.
			overwriteSlot();
		}
		else
		{
			Root.AddCharacterSlotProfilePanel(CharacterSlotProfilePanel.Modes.Normal, cell.SlotPC, cell.Index, SystemTextExt.GetText(SystemText.CharacterSlotOverwrite), overwriteConfirmButtonClick);
		}
	}

	/// <summary>
	/// Uses the slot item, then rebuilds the rows so a newly added slot appears.
	/// </summary>
	private void useDelegate(ItemData item)
	{
		getPlayerData.UseItem(item.Id);
		RefleshCellList();
	}

	private void overwriteConfirmButtonClick(int slotNo)
	{
		playSE("se_ok");
		// The overwrite handlers are called by method name, so renaming them breaks the alert
		// buttons.
		AlertPanel.ButtonParam[] buttons = new AlertPanel.ButtonParam[2]
		{
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Quit), base.gameObject, "overwriteCancelButtonClick", true, AtlasImage.button_foot_green),
			new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.ButtonOverwrite), base.gameObject, "overwriteButtonClick", true, AtlasImage.button_foot_green)
		};
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, SystemTextExt.GetText(SystemText.CharacterSlotOverwriteConfirm), buttons);
	}

	private void overwriteCancelButtonClick()
	{
		playSE("se_cancel");
	}

	private void finishedButtonClick()
	{
		playSE("se_ok");
		if (swapPlayerDelegate != null)
		{
			swapPlayerDelegate();
			swapPlayerDelegate = null;
		}
		Close();
	}

	private void overwriteButtonClick()
	{
		playSE("se_ok");
		overwriteSlot();
	}

	/// <summary>
	/// Writes the player into the slot of the selected cell, then shows the current generation and
	/// name read back from the save data.
	/// </summary>
	private void overwriteSlot()
	{
		WorldData.SaveData.SetPlayerCharacterSlot(selectCell.Index);
		string text = string.Format(SystemTextExt.GetText(SystemText.CharacterSlotOverwriteFinished), currentGeneration, currentName);
		Root.AddAlertPanel(AbstractRoot.AlertType.Normal, text, new AlertPanel.ButtonParam(SystemTextExt.GetText(SystemText.Close), base.gameObject, "finishedButtonClick", true, AtlasImage.button_foot_green));
	}
}
