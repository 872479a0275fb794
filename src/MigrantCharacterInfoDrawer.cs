/*
 * Fills a character detail view from one migrant character. Initialize stores the character,
 * writes each assigned label through its inspector format string, then redraws the costume,
 * accessory and enchant item slots. Every label and slot is optional, so unassigned references are
 * skipped. The three Reflesh methods read the stored character, so Initialize must run first; they
 * can be called again later to redraw only the equipment.
 */
using UnityEngine;

public class MigrantCharacterInfoDrawer : MonoBehaviour
{
	public UILabel FullNameLabel;
	public UILabel SexLabel;
	public string SexFormat;
	public UILabel AgeLabel;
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
	public UILabel CodeLabel;
	
	private MigrantData.MigrantCharacter character;
	
	public void Initialize(MigrantData.MigrantCharacter mc)
	{
		// Kept for the Reflesh methods, which read this field instead of taking a parameter.
		this.character = mc;
		
		if (FullNameLabel != null)
			FullNameLabel.text = mc.FullName;
		
		if (SexLabel != null)
		{
			string sex = mc.IsMale ? SystemText.AdultMale.GetText() : SystemText.AdultFemale.GetText();
			// Each inspector format string goes through parseFormat, so SystemTextLabel can
			// convert it before string.Format inserts the value at {0}.
			SexLabel.text = string.Format(parseFormat(SexFormat), sex);
		}
		
		if (AgeLabel != null)
		{
			// The numeric age and its level text are combined in the system age format, and the
			// result is then wrapped by the prefix format.
			string age = string.Format(SystemText.AgeDetailsFormat.GetText(), mc.Age, mc.AgeLevelText);
			AgeLabel.text = string.Format(parseFormat(AgePrefixFormat), age);
		}
		
		if (JobLabel != null)
		{
			string job = mc.Job().GetIndexLabel(mc.Sex);
			// An empty job label falls back to the shared "none" text, so the label is never left
			// blank.
			if (string.IsNullOrEmpty(job))
				job = SystemText.None.GetText();
			JobLabel.text = string.Format(parseFormat(JobFormat), job);
		}
		
		if (PersonalityLabel != null)
		{
			string personality = mc.Personality?.ToString;
			if (string.IsNullOrEmpty(personality))
				personality = SystemText.None.GetText();
			PersonalityLabel.text = string.Format(parseFormat(PersonalityFormat), personality);
		}
		
		if (AgilityLabel != null)
			AgilityLabel.text = string.Format(parseFormat(AgilityFormat), mc.GetParam(AnimalData.ParamCode.Agility));
		
		if (StrengthLabel != null)
			StrengthLabel.text = string.Format(parseFormat(StrengthFormat), mc.GetParam(AnimalData.ParamCode.Strength));
		
		if (SpiritLabel != null)
			SpiritLabel.text = string.Format(parseFormat(SpiritFormat), mc.GetParam(AnimalData.ParamCode.Spirit));
		
		if (CodeLabel != null)
			CodeLabel.text = mc.Code;
		
		// The equipment slots are redrawn last, after the character field has been set.
		RefleshCostumeInfo();
		RefleshAccessoryInfo();
		RefleshEnchantInfo();
	}
	
	public ItemInfoDrawer CostumeInfo;
	
	public void RefleshCostumeInfo()
	{
		if (CostumeInfo != null)
		{
			// A null character or a zero id gives ItemData.None. The drawer is still initialized
			// so the slot clears, and its name label then shows the "no equipment" text.
			uint itemCostumeId = character != null ? character.CostumeItemId : 0;
			ItemData itemdata = (itemCostumeId != 0) ? new ItemData(itemCostumeId, 1) : ItemData.None;
			
			this.CostumeInfo.Initialize(itemdata);
			if (!itemdata.IsExist && CostumeInfo.NameLabel != null)
				this.CostumeInfo.NameLabel.text = SystemText.EquipNone.GetText();
		}
	}
	
	/// <summary>
	/// Sized to the number of AccessoryType values, and index i maps to an accessory type through
	/// AccessoryTypeExt.ParseOffset.
	/// </summary>
	public ItemInfoDrawer[] AccessoryInfos = new ItemInfoDrawer[EnumUtility.Length<AccessoryType>()];
	
	public void RefleshAccessoryInfo()
	{
		for (int i = 0; i < AccessoryInfos.Length; i++)
		{
			ItemInfoDrawer item = AccessoryInfos[i];
			if (item != null)
			{
				uint itemAccessoryid = character != null ? character.GetCurrentAccessory(AccessoryTypeExt.ParseOffset(i)) : 0;
				ItemData itemdata = (itemAccessoryid != 0) ? new ItemData(itemAccessoryid, 1) : ItemData.None;
				
				item.Initialize(itemdata);
				if (!itemdata.IsExist && item.NameLabel != null)
					item.NameLabel.text = SystemText.EquipNone.GetText();
			}
		}
	}
	
	/// <summary>
	/// There are five enchant slots, and only those below the character's LimitEquipEnchant are
	/// filled.
	/// </summary>
	public ItemInfoDrawer[] EnchantInfos = new ItemInfoDrawer[5];
	
	public void RefleshEnchantInfo()
	{
		for (int i = 0; i < EnchantInfos.Length; i++)
		{
			ItemInfoDrawer item = EnchantInfos[i];
			if (item != null)
			{
				// Slots at or beyond the limit are deactivated. For example, a limit of 3 fills
				// slots 0 to 2 and hides slots 3 and 4.
				if (i < character.LimitEquipEnchant)
				{
					ItemData itemdata = character.GetEquipEnchant(i);
					item.Initialize(itemdata);
					if (!itemdata.IsExist && item.EnchantNameLabel != null)
						item.EnchantNameLabel.text = SystemText.EquipNone.GetText();
				}
				else
				{
					item.gameObject.SetActive(false);
				}
			}
		}
	}
	
	private static string parseFormat(string systemText)
	{
		return SystemTextLabel.ParseFormat(systemText);
	}
}
