/*
 * Edits the enchant items fitted to a person or to a numbered slot. Initialize pauses all animals,
 * copies the current limit and item ids, and lists enchant items from the bag. Fitting an item
 * takes one from the bag, and removing returns the last fitted one. Close writes the result back
 * as a new EnchantData built from JSON and resumes the animals, so the pause and the resume stay
 * paired.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 魔法効果付き装備品(エンチャント)の付け替え. 袋の品を枠に付け, 外すと袋に戻る.
/// </summary>
public class EnchantChangeListPanel : ItemListPanel
{
	/// <summary>
	/// 付けている品
	/// </summary>
	public UILabel EquipLabel;

	private AnimalData target;
	private int slotNo;
	private int limitEquip;
	private List<uint> equipIds = new List<uint>();

	/// <summary>
	/// A nonzero slotNo edits the saved slot's enchant; zero edits target's.
	/// </summary>
	private bool isSlot
	{
		get { return slotNo != 0; }
	}

	public void Initialize(AnimalData target, int slotNo, CloseDelegate closeDelegate = null)
	{
		this.target = target;
		this.slotNo = slotNo;
		WorldData.PauseAllAnimals(WorldData.PauseMode.Equip);

		EnchantData enchant = isSlot ? WorldData.SaveData.GetSlotEnchant(slotNo) : target.Enchant;
		if (enchant != null)
		{
			// When no enchant exists, limitEquip stays 0, so nothing can be fitted.
			limitEquip = enchant.LimitEquip;
			foreach (ItemData item in enchant.Equips)
			{
				equipIds.Add(item.Id);
			}
		}

		Initialize(playerData.FindBagItemList(f => f.Item != null && f.Item.IsEnchant), SystemText.FitmentChange.GetText(), null, closeDelegate);
		refleshEquipLabel();
	}

	private void refleshEquipLabel()
	{
		if (EquipLabel != null)
		{
			StringBuilder text = new StringBuilder();
			foreach (uint id in equipIds)
			{
				text.AppendLine(new ItemData(id, 1).Name);
			}
			// Ends with the count over the limit, for example 2/3 after two items are fitted in
			// three frames.
			text.Append(string.Format("{0}/{1}", equipIds.Count, limitEquip));
			EquipLabel.text = text.ToString();
		}
	}

	/// <summary>
	/// 選んだ品を空いた枠に付ける
	/// </summary>
	public override void SelectCell(ItemListCell selectCell)
	{
		ItemData item = selectCell.Item;
		// Requires a free frame and at least one owned copy. The item then leaves both the
		// player's bag and this list's count.
		if (equipIds.Count < limitEquip && item.IsExist && playerData.CountItem(item.Id) > 0)
		{
			playSE("se_ok");
			equipIds.Add(item.Id);
			playerData.AddItem(item.Id, -1, false);
			addItem(item.Id, -1);
			RefleshCellList();
			refleshEquipLabel();
		}
		else
		{
			playSE("se_cancel");
		}
	}

	/// <summary>
	/// 最後に付けた品を外す
	/// </summary>
	public void RemoveButtonClick()
	{
		if (equipIds.Count > 0)
		{
			playSE("se_ok");
			// Removal is last in, first out.
			uint id = equipIds[equipIds.Count - 1];
			equipIds.RemoveAt(equipIds.Count - 1);
			playerData.AddItem(id, 1, false);
			addItem(id, 1);
			RefleshCellList();
			refleshEquipLabel();
		}
	}

	public override void Close()
	{
		if (!isClosed)
		{
			// Uses the same limit and equips shape that EnchantData's JSON constructor reads, with
			// numbers as strings.
			Dictionary<string, object> json = new Dictionary<string, object>();
			json["limit"] = limitEquip.ToString();
			json["equips"] = equipIds.ConvertAll(id => (object)id.ToString());
			EnchantData enchant = new EnchantData(MiniJSON.Json.Serialize(json));
			if (isSlot)
			{
				WorldData.SaveData.SetSlotEnchant(slotNo, enchant);
			}
			else if (target != null)
			{
				target.SetEnchant(enchant);
			}
			WorldData.ResumeAllAnimals(WorldData.PauseMode.Equip);
		}
		base.Close();
	}
}
