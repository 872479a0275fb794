/*
 * Shows a saved character slot's profile: generation, name, sex, age, job, personality and three
 * stats, each written only if its label is assigned, plus item rows for costume, accessories and
 * enchants. Each format field set in the inspector goes through SystemTextLabel.ParseFormat before
 * string.Format inserts the value. The public Reflesh methods read the stored slot again, so the
 * item rows can be redrawn without calling Initialize.
 */
using UnityEngine;

public class CharacterSlotInfoDrawer : MonoBehaviour
{
	public UILabel GenerationLabel;

	public UILabel FullNameLabel;

	public UILabel SexLabel;

	public string SexFormat;

	public UILabel AgeDetailsLabel;

	public string AgePrefixFormat;

	public UILabel JobLabel;

	public string JobFormat;

	public UILabel PersonalityLabel;

	public string PersonalityFormat;

	public UILabel AgilityLabel;

	public string AgilityFormat;

	public UILabel StrengthLabel;

	public string StrengthFormat;

	public UILabel SpiritLabel;

	public string SpiritFormat;

	private SaveInfo.SlotPC slotPC;

	public ItemInfoDrawer CostumeInfo;

	/// <summary>
	/// One drawer per AccessoryType value, in the order given by AccessoryTypeExt.ParseOffset.
	/// </summary>
	public ItemInfoDrawer[] AccessoryInfos = new ItemInfoDrawer[EnumUtility.Length<AccessoryType>()];

	/// <summary>
	/// Five enchant rows; rows at or past the slot's LimitEquipEnchant are hidden.
	/// </summary>
	public ItemInfoDrawer[] EnchantInfos = new ItemInfoDrawer[5];

	public void Initialize(SaveInfo.SlotPC slotPC)
	{
		this.slotPC = slotPC;
		if (GenerationLabel != null)
		{
			GenerationLabel.text = slotPC.GenerationText;
		}
		if (FullNameLabel != null)
		{
			FullNameLabel.text = slotPC.FullName;
		}
		if (SexLabel != null)
		{
			string text = (slotPC.Prof.IsMale ? SystemTextExt.GetText(SystemText.Male) : SystemTextExt.GetText(SystemText.Female));
			SexLabel.text = string.Format(parseFormat(SexFormat), text);
		}
		if (AgeDetailsLabel != null)
		{
			// Age and age level are joined first, then placed into the prefix format.
			string arg = string.Format(SystemTextExt.GetText(SystemText.AgeDetailsFormat), slotPC.Prof.Age, slotPC.Prof.AgeLevelText);
			AgeDetailsLabel.text = string.Format(parseFormat(AgePrefixFormat), arg);
		}
		if (JobLabel != null)
		{
			string text2 = slotPC.Job.GetIndexLabel(slotPC.Sex);
			// An empty job label shows the None text instead of a blank.
			if (string.IsNullOrEmpty(text2))
			{
				text2 = SystemTextExt.GetText(SystemText.None);
			}
			JobLabel.text = string.Format(parseFormat(JobFormat), text2);
		}
		if (PersonalityLabel != null)
		{
			string text3 = SystemTextExt.GetText(SystemText.None);
			if (slotPC.Personality != null)
			{
				text3 = slotPC.Personality.ToString;
			}
			PersonalityLabel.text = string.Format(parseFormat(PersonalityFormat), text3);
		}
		if (AgilityLabel != null)
		{
			// Stats show the parameter's Now value.
			AgilityLabel.text = string.Format(parseFormat(AgilityFormat), slotPC.GetParam(AnimalData.ParamCode.Agility).Now);
		}
		if (StrengthLabel != null)
		{
			StrengthLabel.text = string.Format(parseFormat(StrengthFormat), slotPC.GetParam(AnimalData.ParamCode.Strength).Now);
		}
		if (SpiritLabel != null)
		{
			SpiritLabel.text = string.Format(parseFormat(SpiritFormat), slotPC.GetParam(AnimalData.ParamCode.Spirit).Now);
		}
		RefleshCostumeInfo();
		RefleshAccessoryInfo();
		RefleshEnchantInfo();
	}

	public void RefleshCostumeInfo()
	{
		if (CostumeInfo != null)
		{
			// A null slot or a zero costume id yields ItemData.None, and the name label is then
			// set to the EquipNone text after the drawer's own Initialize.
			uint num = ((slotPC != null) ? slotPC.CostumeItemId : 0u);
			ItemData itemData = ((num != 0) ? new ItemData(num, 1) : ItemData.None);
			CostumeInfo.Initialize(itemData);
			if (!itemData.IsExist && CostumeInfo.NameLabel != null)
			{
				CostumeInfo.NameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
			}
		}
	}

	public void RefleshAccessoryInfo()
	{
		for (int i = 0; i < AccessoryInfos.Length; i++)
		{
			ItemInfoDrawer itemInfoDrawer = AccessoryInfos[i];
			if (!(itemInfoDrawer != null))
			{
				continue;
			}
			// For example, drawer 0 shows the accessory of type ParseOffset(0); a null slot shows
			// every row as EquipNone.
			uint num = ((slotPC != null) ? slotPC.GetCurrentAccessory(AccessoryTypeExt.ParseOffset(i)) : 0u);
			ItemData itemData = ((num != 0) ? new ItemData(num, 1) : ItemData.None);
			itemInfoDrawer.Initialize(itemData);
			if (!itemData.IsExist && itemInfoDrawer.NameLabel != null)
			{
				itemInfoDrawer.NameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
			}
		}
	}

	public void RefleshEnchantInfo()
	{
		for (int i = 0; i < EnchantInfos.Length; i++)
		{
			ItemInfoDrawer itemInfoDrawer = EnchantInfos[i];
			if (!(itemInfoDrawer != null))
			{
				continue;
			}
			// Unlike the other refresh methods, this one reads slotPC without a null check, so
			// Initialize must already have set it. With LimitEquipEnchant 3, rows 0 to 2 are shown
			// and rows 3 and 4 are hidden.
			if (i < slotPC.LimitEquipEnchant)
			{
				((Component)itemInfoDrawer).gameObject.SetActive(value: true);
				ItemData equipEnchant = slotPC.GetEquipEnchant(i);
				itemInfoDrawer.Initialize(equipEnchant);
				if (!equipEnchant.IsExist && itemInfoDrawer.EnchantNameLabel != null)
				{
					itemInfoDrawer.EnchantNameLabel.text = SystemTextExt.GetText(SystemText.EquipNone);
				}
			}
			else
			{
				((Component)itemInfoDrawer).gameObject.SetActive(value: false);
			}
		}
	}

	private static string parseFormat(string systemText)
	{
		return SystemTextLabel.ParseFormat(systemText);
	}
}
