/*
 * Holds one costume record, from a server JSON row of strings or from .NET serialization of the
 * cache, with the same keys in both paths. The target says which body the costume fits, the
 * licence ties it to a group, and the flags integer packs the accessory visibility and dress
 * override bits that testFlag reads. Hair names are built by adding a two-digit style number to
 * the stored base names. CvtItem2Costume goes the other way, from an item id to the costume for
 * one sex, through CostumeData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// One costume (body model) from the server JSON. Items of type Costume point here through their
/// effect values, one id for females and one for everyone else.
/// </summary>
[Serializable]
public class MasterCostume : ISerializable
{
	/// <summary>
	/// Bits of "flags": which accessories stay visible over the costume, and which dress rules
	/// (white or black dress events, the thermae) the costume may override.
	/// </summary>
	[Flags]
	private enum Flags
	{
		None = 0,
		ShowGlass = 1 << 0,
		ShowHead = 1 << 1,
		ShowShoulder = 1 << 2,
		ShowHip = 1 << 3,
		OverwriteWhite = 1 << 4,
		OverwriteBlack = 1 << 5,
		OverwriteThermae = 1 << 6,
	}

	private uint id;
	private string modelName;
	private string textureName;
	private string hairModelName;
	private string hairTextureName;
	private CostumeTarget target;
	private HumanData.Group licence;
	private int period;
	/// <summary>
	/// Raw bit set tested against Flags. Bits outside the enum are kept and written back unchanged.
	/// </summary>
	private int flags;
	private string date;

	public MasterCostume(Dictionary<string, object> json)
	{
		this.id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		this.modelName = json.ContainsKey("model_name") ? (string)json["model_name"] : null;
		this.textureName = json.ContainsKey("texture_name") ? (string)json["texture_name"] : null;
		this.hairModelName = json.ContainsKey("hair_model_name") ? (string)json["hair_model_name"] : null;
		this.hairTextureName = json.ContainsKey("hair_texture_name") ? (string)json["hair_texture_name"] : null;
		// A missing target gives None, and a missing licence gives Unknown, which IsLicence treats
		// as no licence.
		this.target = json.ContainsKey("target") ? EnumUtility.Parse<CostumeTarget>((string)json["target"]) : CostumeTarget.None;
		this.licence = json.ContainsKey("licence") ? EnumUtility.Parse<HumanData.Group>((string)json["licence"]) : HumanData.Group.Unknown;
		this.period = json.ContainsKey("period") ? int.Parse((string)json["period"]) : 0;
		// Example: flags "18" is 16 + 2, so the costume overrides the white dress rule and keeps
		// head accessories visible.
		this.flags = json.ContainsKey("flags") ? int.Parse((string)json["flags"]) : 0;
		this.date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// Each value is read separately, so a missing entry falls back to the same default as in the
	/// JSON constructor.
	/// </summary>
	public MasterCostume(SerializationInfo info, StreamingContext context)
	{
		try { this.id = (uint)info.GetValue("id", typeof(uint)); } catch (SerializationException) { this.id = 0; }
		try { this.modelName = (string)info.GetValue("model_name", typeof(string)); } catch (SerializationException) { this.modelName = null; }
		try { this.textureName = (string)info.GetValue("texture_name", typeof(string)); } catch (SerializationException) { this.textureName = null; }
		try { this.hairModelName = (string)info.GetValue("hair_model_name", typeof(string)); } catch (SerializationException) { this.hairModelName = null; }
		try { this.hairTextureName = (string)info.GetValue("hair_texture_name", typeof(string)); } catch (SerializationException) { this.hairTextureName = null; }
		try { this.target = EnumUtility.Parse<CostumeTarget>((string)info.GetValue("target", typeof(string))); } catch (SerializationException) { this.target = CostumeTarget.None; }
		try { this.licence = EnumUtility.Parse<HumanData.Group>((string)info.GetValue("licence", typeof(string))); } catch (SerializationException) { this.licence = HumanData.Group.Unknown; }
		try { this.period = (int)info.GetValue("period", typeof(int)); } catch (SerializationException) { this.period = 0; }
		try { this.flags = (int)info.GetValue("flags", typeof(int)); } catch (SerializationException) { this.flags = 0; }
		try { this.date = (string)info.GetValue("date", typeof(string)); } catch (SerializationException) { this.date = null; }
	}

	// ------ properties

	public uint Id { get { return this.id; } }
	public string ModelName { get { return this.modelName; } }
	public string TextureName { get { return this.textureName; } }
	public CostumeTarget Target { get { return this.target; } }

	/// <summary>
	/// Imu and None targets count as neither adult nor child.
	/// </summary>
	public bool IsAdult { get { return this.target == CostumeTarget.AdultMale || this.target == CostumeTarget.AdultFemale; } }
	public bool IsChild { get { return this.target == CostumeTarget.ChildMale || this.target == CostumeTarget.ChildFemale; } }
	public bool IsImu { get { return this.target == CostumeTarget.Imu; } }

	/// <summary>
	/// The group whose licence the costume is; Unknown for a costume anybody may wear.
	/// </summary>
	public HumanData.Group Licence { get { return this.licence; } }
	public bool IsLicence { get { return this.licence != HumanData.Group.Unknown; } }

	/// <summary>
	/// Days a licence costume may be kept.
	/// </summary>
	public int Period { get { return this.period; } }

	public bool IsOverwriteWhite { get { return testFlag(Flags.OverwriteWhite); } }
	public bool IsOverwriteBlack { get { return testFlag(Flags.OverwriteBlack); } }
	public bool IsOverwriteThermae { get { return testFlag(Flags.OverwriteThermae); } }

	private bool testFlag(Flags flag)
	{
		// The test is for a nonzero result, so a flag counts whenever its bit is set, whatever the
		// other bits are.
		return (this.flags & (int)flag) != 0;
	}

	/// <summary>
	/// A costume hides every accessory type except those whose show bit is set.
	/// </summary>
	public bool IsShowAccessory(AccessoryType type)
	{
		switch (type)
		{
			case AccessoryType.Glass: return testFlag(Flags.ShowGlass);
			case AccessoryType.Head: return testFlag(Flags.ShowHead);
			case AccessoryType.Shoulder: return testFlag(Flags.ShowShoulder);
			case AccessoryType.Hip: return testFlag(Flags.ShowHip);
		}
		// Any other type, including None, counts as hidden.
		return false;
	}

	/// <summary>
	/// Hair style n of this costume, e.g. "hair_a" and HairStyle03 give "hair_a_03".
	/// </summary>
	public string GetHairModelName(AppearanceData.HairType hairType)
	{
		// The HairType value is shifted up by one before formatting. For example, value 0 gives
		// number 1 and the suffix _01. The byte cast keeps only the low eight bits.
		return GetHairModelName(this.hairModelName, (byte)((int)hairType + 1));
	}

	public string GetHairTextureName(AppearanceData.HairType hairType)
	{
		return GetHairTextureName(this.hairTextureName, (byte)((int)hairType + 1));
	}

	public static string GetHairModelName(string modelName, byte hairNo)
	{
		// {1:00} pads to two digits, so 3 becomes 03 and 12 stays 12. A null or empty base name
		// gives null rather than a bare suffix.
		return string.IsNullOrEmpty(modelName) ? null : string.Format("{0}_{1:00}", modelName, hairNo);
	}

	public static string GetHairTextureName(string textureName, byte hairNo)
	{
		return string.IsNullOrEmpty(textureName) ? null : string.Format("{0}_{1:00}", textureName, hairNo);
	}

	/// <summary>
	/// The costume a costume item gives a man or a woman; null for any other item.
	/// </summary>
	public static MasterCostume CvtItem2Costume(uint itemId, bool isMale)
	{
		// The item record is looked up by id and passed with the sex code; a false isMale maps to
		// Female.
		return CostumeData.GetItemCostume(Master.GetItemRecord(itemId), isMale ? ProfileData.SexCode.Male : ProfileData.SexCode.Female);
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("model_name", this.modelName, typeof(string));
		info.AddValue("texture_name", this.textureName, typeof(string));
		info.AddValue("hair_model_name", this.hairModelName, typeof(string));
		info.AddValue("hair_texture_name", this.hairTextureName, typeof(string));
		// Enums are written by name to match the serialization constructor, which parses the text
		// back.
		info.AddValue("target", this.target.ToString(), typeof(string));
		info.AddValue("licence", this.licence.ToString(), typeof(string));
		info.AddValue("period", this.period, typeof(int));
		info.AddValue("flags", this.flags, typeof(int));
		info.AddValue("date", this.date, typeof(string));
	}
}
