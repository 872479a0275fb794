/*
 * Defines data for a female steward NPC tied to a home area, with saved appearance, costume and
 * accessories. Her group (tavern or library) is worked out from the home area on demand and
 * decides her skin colour and setup when she is created. The name is not saved and is regenerated
 * from index 0. During NPC updates she heads home if her walk has stopped somewhere else.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StewardData : AnimalData
{
	private ushort				homeArea;
	[NonSerialized]
	private string				name;
	[NonSerialized]
	private Group				stewardGroup;
	private AppearanceData		appearanceData;
	private CostumeData			costumeData;
	private AccessoryData		accessoryData;

	public enum Group {
		Unknown		= 0,
		Tavern		= 1,			/**< 酒場にいる */
		Library		= 2,			/**< 図書館にいる */
	}
	public StewardData (GameDate today, AreaName home) : base (today) {
		Tribe = TribeCode.Steward;
		homeArea = (ushort)home;
		stewardGroup = Group.Unknown;
		costumeData = new CostumeData (0);
		accessoryData = new AccessoryData ();
		
		// ランダムな外見
		appearanceData = AppearanceData.CreateRandom ();
		appearanceData.OriginalHairColor = 2;
		appearanceData.HairStyle = AppearanceData.HairType.HairStyle01;
		// Company depends on homeArea, so homeArea must be assigned before this point.
		if (Company == Group.Tavern) {
			// 日焼け
			appearanceData.SkinColor = AppearanceData.SkinColors.Brown;
			appearanceData.SetupTavern ();
		} else if (Company == Group.Library) {
			// 色白
			appearanceData.SkinColor = AppearanceData.SkinColors.Caucasian;
			appearanceData.SetupLibrary ();
		}
	}
	protected StewardData () : base (TribeCode.Steward) {
		homeArea = SaveManager.ReadUShort ();
		// A boolean written by Save5792 tells whether appearance data follows.
		if (SaveManager.ReadBool ()) {
			appearanceData = AppearanceData.Load5792 ();
		}
		costumeData = SaveManager.ReadCostumeData ();
		accessoryData = SaveManager.ReadAccessoryData ();
	}

	public uint StewardId {
		get {
			return AnimalId;
		}
	}
	override public bool IsLiving {
		get {
			return true;
		}
	}
	override public ProfileData.SexCode Sex {
		get {
			return ProfileData.SexCode.Female;
		}
	}
	override public bool IsFemale {
		get {
			return true;
		}
	}
	override public bool IsMale {
		get {
			return false;
		}
	}
	public ProfileData.SexCode Isei {
		get {
			return ProfileData.SexCode.Unknown;
		}
	}
	protected override int limitFriendCount {
		get {
			return 4;
		}
	}

	public Steward StewardObject {
		get {
			return (Steward)ViewObject;
		}
	}
	override public string BaseName {
		get {
			// IsMale returns false in this class, so this gives the adult female base.
			return IsMale ? "HumanAdultMale" : "HumanAdultFemale";
		}
	}
	override public string ModelName {
		get {
			return costumeData.ModelName (this);
		}
	}
	override public string TextureName {
		get {
			return costumeData.TextureName (this);
		}
	}
	public override ScaleSize GetScaleSize {
		get {
			return ScaleSize.S;
		}
	}
	override public AreaName HomeArea {
		get {
			return (AreaName)homeArea;
		}
	}
	override public string FullName {
		get {
			return Name;
		}
	}
	override public string Name {
		get {
			if (string.IsNullOrEmpty (name)) {
				name = getInitialName (0);
			}
			return name;
		}
	}

	public override bool IsCanEngagement {
		get {
			return false;
		}
	}
	public override bool IsCanLover {
		get {
			return false;
		}
	}

	public override bool SetLover (HumanData  man) {
		return false;
	}
	public override bool SetFiance (HumanData  man) {
		return false;
	}
	public override bool SetHusband (HumanData  man, bool isCanCheck) {
		return false;
	}

	public Group  Company {
		get {
			// Home areas other than the tavern and library leave the group Unknown, so the lookup
			// runs again on each call.
			if (stewardGroup == Group.Unknown) {
				switch (HomeArea) {
					case AreaName.area_tavern1:
						stewardGroup = Group.Tavern;
						break;
					case AreaName.area_library:
						stewardGroup = Group.Library;
						break;
				}
			}
			return stewardGroup;
		}
	}
	
	public override void Clean () {
		base.Clean ();
		name = null;
	}
	override public AppearanceData Appearance {
		get {
			return appearanceData;
		}
	}
	public CostumeData CostumeData {
		get {
			return costumeData;
		}
	}
	override public bool SetCostume (uint itemId) {
		// Skips a costume that is already worn; a null costumeData always allows a new one.
		if ((costumeData == null) || (costumeData.Current != itemId)) {
			if (TestEquipCostume (itemId)) {
				changeFlag = true;
				costumeData = new CostumeData (itemId);
				return true;
			}
		}
		return false;
	}
	public bool TestEquipCostume (uint itemId) {
		// Id 0 means no costume and is always accepted. Any other costume must target adult
		// females.
		if (itemId == 0) { return true; }
		MasterCostume	cl = MasterCostume.CvtItem2Costume (itemId, IsMale);
		if (cl != null) {
			switch (cl.Target) {
			case CostumeTarget.AdultFemale:
				return true;
			}
		}
		return false;
	}

	override public uint CurrentCostumeItemId {
		get {
			return costumeData.Current;
		}
	}
	override public uint ViewCostumeId {
		get {
			return costumeData.GetCostumeID (this, false);
		}
	}

	public bool SetAccessory (AccessoryType aType, uint what) {
		// Success is judged by reading back the equipped id rather than by the returned value.
		uint	currentId = accessoryData.SetEquip (aType, what);
		if (GetCurrentAccessory (aType) == what) {
			changeFlag = true;
			return true;
		}
		return false;
	}
	public string AccessoryModelName (AccessoryType aType) {
		return accessoryData.ModelName (aType);
	}
	override public bool IsShowAccessory (AccessoryType aType) {
		return costumeData.IsShowAccessory (this, aType);
	}

	public ProfileData.FaceBaseType GetFaceBaseType {
		get {
			return ProfileData.FaceBaseType.Normal;
		}
	}
	public ProfileData.FacePartsType GetFacePartsType {
		get {
			return IsMale ? ProfileData.FacePartsType.AdultMale : ProfileData.FacePartsType.AdultFemale;
		}
	}

	public void ChangeHairColor (int hColor) {
		changeFlag = true;
		appearanceData.CustomHairColor = hColor;
	}
	public void ChangeHairStyle (AppearanceData.HairType  hType) {
		changeFlag = true;
		appearanceData.HairStyle = hType;
	}
	public void ChangeBeard (AppearanceData.BeardType  newBeard) {
		changeFlag = true;
		appearanceData.CurrentBeard = newBeard;
	}
	override public void ChangeFace (int face) {
		// Face 0 leaves the face unchanged.
		if (face != 0) {
			TalkData.ChangeFaceParts (this, face);
		}
	}

	override public bool UpdateActionNPC (bool hide) {
		// A steward stopped away from home resumes walking toward HomeArea before the base update
		// runs.
		if (IsStoppedWalk && !(NowArea.IsEqual (HomeArea))) {
			ResumeWalk ();
			setActionData (HomeArea);
		}
		return base.UpdateActionNPC (hide);
	}

	override public bool Save5792 () {
		if (base.Save5792 ()) {
			SaveManager.Write (homeArea);
			if (appearanceData != null) {
				SaveManager.Write (true);
				appearanceData.Save5792 ();
			} else {
				SaveManager.Write (false);
			}
			SaveManager.Write (costumeData);
			SaveManager.Write (accessoryData);
			return true;
		}
		return false;
	}
	public static StewardData LoadSteward5792 () {
		return new StewardData ();
	}
};
