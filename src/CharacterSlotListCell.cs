/*
 * A row in the character slot list: index 0 is the current player, built fresh from playerData; -1
 * is the add-slot row; any other index is a saved slot. Filled rows hand the slot to
 * CharacterSlotInfoDrawer, while empty and add rows only clear the generation and show placeholder
 * text as the name. Clicks are forwarded to the parent panel.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterSlotInfoDrawer))]
public class CharacterSlotListCell : AbstractListCell
{
	private CharacterSlotInfoDrawer infoDrawer;

	private CharacterSlotListPanel parentPanel;

	private int index;

	public const int PlayerSlotIndex = 0;

	public const int AddSlotIndex = -1;

	private SaveInfo.SlotPC slotPC;

	private UILabel generationLabel => infoDrawer.GenerationLabel;

	private UILabel fullNameLabel => infoDrawer.FullNameLabel;

	public int Index => index;

	/// <summary>
	/// Asked of the save data on each read, so it follows the slot's changes after Initialize.
	/// </summary>
	public bool IsEmptySlot => WorldData.SaveData.IsEmptySlot(index);

	public bool IsPlayerSlot => index == 0;

	public bool IsAddSlot => index == -1;

	public SaveInfo.SlotPC SlotPC => slotPC;

	private string fullName => slotPC?.FullName;

	private void Awake()
	{
		infoDrawer = GetComponent<CharacterSlotInfoDrawer>();
	}

	public void Initialize(CharacterSlotListPanel parentPanel, int index)
	{
		this.parentPanel = parentPanel;
		this.index = index;
		// The player row is checked first so index 0 is never looked up as a saved slot; empty and
		// add rows keep a null slot.
		if (IsPlayerSlot)
		{
			slotPC = playerData.CreateSlotPC();
		}
		else if (!IsEmptySlot && !IsAddSlot)
		{
			slotPC = WorldData.SaveData.GetSlotPC(index);
		}
		else
		{
			slotPC = null;
		}
		if (!IsAddSlot)
		{
			if (!IsEmptySlot)
			{
				infoDrawer.Initialize(slotPC);
				// Returning here skips the placeholder text used by empty rows.
				return;
			}
			if (generationLabel != null)
			{
				generationLabel.text = null;
			}
			if (fullNameLabel != null)
			{
				fullNameLabel.text = SystemTextExt.GetText(SystemText.CharacterSlotEmpty);
			}
		}
		else
		{
			if (generationLabel != null)
			{
				generationLabel.text = null;
			}
			if (fullNameLabel != null)
			{
				fullNameLabel.text = SystemTextExt.GetText(SystemText.CharacterSlotAdd);
			}
		}
	}

	public override void OnClick()
	{
		base.OnClick();
		parentPanel.SelectCell(this);
	}
}
