/*
 * ProfileData holds one person's identity, sex, age, birth and death dates, appearance and family
 * links. Life stage comes from Age together with admission and graduation bits packed into one
 * byte. Spouse, parents, siblings and children are resolved on demand through WorldData and
 * FamilyData lookups, and the results are cached in non-serialized fields; SetMarriage,
 * SetBackPerson and SetNewPerson switch the current and old family ids and drop the cached family.
 * Most mutators raise a static changeFlag shared by all profiles, which callers read through
 * IsChanged and clear with ChangeCancel. Save5792 and the protected load constructor must keep the
 * same field order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ProfileData
{
	public enum SexCode {
		Unknown,
		Female,
		Male,
	}
	public enum FaceBaseType {
		Normal, Baby, Elder
	}
	public enum FacePartsType {
		AdultMale, AdultFemale,
		ChildMale, ChildFemale,
		Baby,
	}

	/// <summary>
	/// Packed into the single byte flgP. The Admission and King setters only ever set their bit,
	/// and HeroSlot ignores false; Graduation is the only bit that can be cleared.
	/// </summary>
	[Flags]
	private enum profFlags {
		None=0,
		Admission=1,
		Graduation=2,
		King=4,
		HeroSlot=8,
	}
	/// <summary>
	/// Backing store for profileFlags; this byte is what Save5792 writes and the load constructor
	/// reads, so every flag value must fit in eight bits.
	/// </summary>
	private byte flgP;
	private profFlags profileFlags {
		get {
			return (profFlags)flgP;
		}
		set {
			flgP = (byte)value;
		}
	}
	public bool IsHeroSlot {
		get {
			return (profileFlags & profFlags.HeroSlot) == profFlags.HeroSlot;
		}
		// Assigning true sets the bit; assigning false leaves it as it is, and this setter does
		// not touch changeFlag.
		set {
			bool old = (profileFlags & profFlags.HeroSlot) == profFlags.HeroSlot;
			bool set = value;
			if (set == true && old != set) {
				profileFlags |= profFlags.HeroSlot;
			}
		}
	}
	public bool IsAdmission {
		get {
			// Reading has a side effect: once Age exceeds AgeStudent (3), that is from age 4, the
			// Admission bit is set for good and changeFlag raised the first time.
			if (Age > AgeStudent) {
				IsAdmission = true;
			}
			return (profileFlags & profFlags.Admission) == profFlags.Admission;
		}
		set {
			bool old = (profileFlags & profFlags.Admission) == profFlags.Admission;
			bool set = value;
			if(set == true && old != set) {
				changeFlag = true;
				profileFlags |= profFlags.Admission;
			}
		}
	}
	public bool IsGraduation {
		get {
			// Same lazy promotion as IsAdmission: from age 7 (Age > AgeAdult, 6), reading this
			// sets Graduation, so IsAdult turns true without an explicit call.
			if (Age > AgeAdult) {
				IsGraduation = true;
			}
			return (profileFlags & profFlags.Graduation) == profFlags.Graduation;
		}
		// Any real change, on or off, raises changeFlag; assigning the current value does nothing.
		set {
			bool old = (profileFlags & profFlags.Graduation) == profFlags.Graduation;
			bool set = value;
			if (old != set) {
				changeFlag = true;
				if (set == true) {
					profileFlags |= profFlags.Graduation;
				} else {
					profileFlags &= ~(profFlags.Graduation);
				}
			}
		}
	}
	public bool IsKing {
		get {
			return (profileFlags & profFlags.King) == profFlags.King;
		}
		set {
			bool old = (profileFlags & profFlags.King) == profFlags.King;
			bool set = value;
			if (set && !old) {
				changeFlag = true;
				profileFlags |= profFlags.King;
			}
		}
	}
	/// <summary>
	/// Adulthood follows the Graduation bit, not age, so a 6-year-old stays a child until graduated
	/// explicitly or promoted at 7 by the getter.
	/// </summary>
	public bool IsAdult{ get { return IsGraduation; } }
	public bool IsChild { get {
			// Age 0 is excluded, so babies and unborn profiles are never children.
			return (Age != 0 && !IsAdult);
		} }
	public bool IsStudent{ get {
			// Masks both bits and compares with Admission alone: admitted and not yet graduated.
			return (profileFlags & (profFlags.Admission | profFlags.Graduation)) == profFlags.Admission;
		} }
	/// <summary>
	/// Thresholds in years, ordered Todder 1 &lt; Student 3 &lt; Adult 6 &lt; Prime 11 &lt; Old 18;
	/// IncDay derives Age as whole LimitDay spans since birth.
	/// </summary>
	public static int AgeOld{ get { return 18; } }
	public static int AgePrime{ get { return 11; } }
	public static int AgeAdult{ get { return 6; } }
	public static int AgeStudent{ get { return 3; } }
	public static int AgeTodder{ get { return 1; } }

	protected uint profileId;
	[NonSerialized]
	private static bool changeFlag = false;
	public static bool IsChanged {
		get {
			return changeFlag;
		}
	}
	/// <summary>
	/// Clears the shared flag for all profiles; the load constructor also resets it.
	/// </summary>
	public static void ChangeCancel()
	{
		changeFlag = false;
	}

	protected string name;
	protected GameDate birthDay;
	protected GameDate deathDay;
	protected AppearanceData appearanceData;
	[NonSerialized]
	protected HumanData lifeData;

	protected uint currentFamilyId;
	[NonSerialized]
	protected FamilyData curFamilyData;
	protected uint oldFamilyId;
	[NonSerialized]
	protected FamilyData oldFamilyData;

	protected byte sex;
	protected byte age;

	/// <summary>
	/// Filled by HusbandID; 0 means unknown, so a profile without a spouse repeats the lookup on
	/// each read. SetMarriage and SetBackPerson reset it.
	/// </summary>
	[NonSerialized]
	protected uint cacheHusband;
	/// <summary>
	/// Set once by Parents when parents are found; while null the lookup is repeated.
	/// </summary>
	[NonSerialized]
	protected List<uint> cacheParents;
	[NonSerialized]
	private ProfileData cacheMother;
	[NonSerialized]
	private ProfileData cacheFather;

	/// <summary>
	/// Newborn: age 0, flags clear, placed directly in the given family, appearance copied from
	/// appear.
	/// </summary>
	public ProfileData(uint _babyId, uint _familyId, string _name, GameDate _born, SexCode _sex, AppearanceData appear)
	{
		profileId = _babyId;
		name = _name;
		birthDay = _born;
		currentFamilyId = _familyId;
		sex = (byte)_sex;
		deathDay = null;
		oldFamilyId = 0;
		age = 0;
		appearanceData = new AppearanceData(appear);
		changeFlag = true;
	}
	/// <summary>
	/// Person created at a given age with no family. A null appear is replaced by a random one; for
	/// females the beard is removed on the passed object itself before it is copied.
	/// </summary>
	public ProfileData(uint _manId, string _name, GameDate _born, int _age, SexCode _sex, AppearanceData appear)
	{
		profileId = _manId;
		name = _name;
		birthDay = _born;
		age = (byte)_age;
		sex = (byte)_sex;
		currentFamilyId = 0;
		deathDay = null;
		oldFamilyId = 0;
		if (appear == null) {
			appear = AppearanceData.CreateRandom();
		}
		if (_sex == SexCode.Female) {
			appear.CurrentBeard = AppearanceData.BeardType.None;
		}
		appearanceData = new AppearanceData(appear);
		changeFlag = true;
	}
	/// <summary>
	/// birthDay must be non-null. Dates and appearance are rebuilt as new objects; caches and
	/// family references stay empty and are looked up again on use.
	/// </summary>
	public ProfileData(ProfileData copy)
	{
		changeFlag = true;
		profileId = copy.profileId;
		name = copy.name;
		birthDay = new GameDate(copy.birthDay.Value);
		age = copy.age;
		sex = copy.sex;
		currentFamilyId = copy.currentFamilyId;
		if (copy.deathDay != null) {
			deathDay = new GameDate(copy.deathDay.Value);
		} else {
			deathDay = null;
		}
		oldFamilyId = copy.oldFamilyId;
		appearanceData = new AppearanceData(copy.appearanceData);
		profileFlags = copy.profileFlags;
	}

	public uint ProfileId {
		get {
			return profileId;
		}
	}
	public bool IsPlayer {
		get {
			return (HumanData.PlayerId == profileId) ? true : false;
		}
	}
	public string Name {
		get {
			return name;
		}
	}
	public string FamilyName {
		get {
			FamilyData family = CurFamilyData;
			if (family != null) {
				return family.Name;
			}
			// CurFamilyData has already logged an error when it returns null here.
			return string.Empty;
		}
	}
	public string FullName {
		get {
			// The localized format decides the order: Name is argument 0, FamilyName argument 1.
			return string.Format(SystemTextExt.GetText(SystemText.FullNameFormat), Name, FamilyName);
		}
	}
	public bool Rename(string newName)
	{
		if(string.IsNullOrEmpty(newName) == false) {
			name = newName;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool BabyRename(string newName)
	{
		// Allowed for a living age-0 baby or anyone not graduated; reading IsGraduation may itself
		// promote someone 7 or older and refuse the rename.
		if (IsBaby == true || IsGraduation == false) {
			return Rename(newName);
		}
		return false;
	}
	public GameDate BirthDay {
		get {
			return birthDay;
		}
	}
	public GameDate DeathDay {
		get {
			return deathDay;
		}
	}
	public AppearanceData Appearance {
		get {
			return appearanceData;
		}
	}
	public AppearanceData.SkinColors SkinColor {
		get { 
			return appearanceData.SkinColor;
		}
	}
	public int Eyes {
		get {
			return appearanceData.Eyes;
		}
	}
	public int Eyebrow {
		get {
			return appearanceData.EyeBrow;
		}
	}
	public int Mouth {
		get {
			return appearanceData.Mouth;
		}
	}
	public int OriginalHairColor {
		get {
			return appearanceData.OriginalHairColor;
		}
	}
	public int CustomHairColor {
		get {
			return appearanceData.CustomHairColor;
		}
	}
	public AppearanceData.HairType HairStyle {
		get {
			return appearanceData.HairStyle;
		}
	}
	public AppearanceData.BeardType CurrentBeard {
		get {
			return appearanceData.CurrentBeard;
		}
	}
	/// <summary>
	/// Each Change* method follows the same pattern: write only on a difference, raise changeFlag,
	/// and report whether anything changed.
	/// </summary>
	public bool ChangeSkinColor(AppearanceData.SkinColors skinColor)
	{
		if (appearanceData.SkinColor != skinColor) {
			appearanceData.SkinColor = skinColor;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool ChangeEyes(int eyes)
	{
		if (appearanceData.Eyes != eyes) {
			appearanceData.Eyes = eyes;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool ChangeEyebrow(int eyebrow)
	{
		if (appearanceData.EyeBrow != eyebrow) {
			appearanceData.EyeBrow = eyebrow;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool ChangeMouth(int mouth)
	{
		if (appearanceData.Mouth != mouth) {
			appearanceData.Mouth = mouth;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool ChangeHairColor(int hColor)
	{
		// Only the custom colour is written; IncDay passes 0 here when a person turns old.
		if (appearanceData.CustomHairColor != hColor) {
			appearanceData.CustomHairColor = hColor;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool ChangeHairStyle(AppearanceData.HairType hType)
	{
		if (appearanceData.HairStyle != hType) {
			appearanceData.HairStyle = hType;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool ChangeBeard(AppearanceData.BeardType newBeard)
	{
		if (appearanceData.CurrentBeard != newBeard) {
			appearanceData.CurrentBeard = newBeard;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public HumanData LifeData {
		get {
			// Cached after the first non-null lookup; a null result is tried again next time.
			if (lifeData == null) {
				lifeData = WorldData.FindHuman(ProfileId);
			}
			return lifeData;
		}
	}
	public bool IsLiving {
		get {
			// Living means born on or before today and today still before the death day, so on the
			// death day itself this is false.
			if (BirthDay != null && BirthDay.Value <= WorldData.SaveData.Today.Value) {
				if(DeathDay == null || WorldData.SaveData.Today.Value < DeathDay.Value) {
					return true;
				}
			}
			return false;
		}
	}
	public uint CurrentFamilyId {
		get {
			return currentFamilyId;
		}
	}
	public FamilyData CurFamilyData {
		get {
			// Cleared by SetNewPerson, SetBackPerson and SetMarriage so the next read fetches the
			// new family; a failed lookup logs and retries on the next read.
			if (curFamilyData == null) {
				curFamilyData = WorldData.FindFamily(CurrentFamilyId);
				if(curFamilyData == null) {
					Debug.LogError("FamilyData is not found: id=" + currentFamilyId + ",name=" + Name);
				}
			}
			return curFamilyData;
		}
	}
	public uint OldFamilyId {
		get {
			return oldFamilyId;
		}
	}
	public FamilyData OldFamilyData {
		get {
			if (oldFamilyData == null) {
				oldFamilyData = WorldData.FindFamily(OldFamilyId);
			}
			return oldFamilyData;
		}
	}
	public SexCode Sex {
		get {
			return (SexCode)sex;
		}
	}
	public bool ChangeSex(SexCode sex)
	{
		// Unknown is refused, so this method cannot reset the sex to Unknown.
		if(sex != SexCode.Unknown && Sex != sex) {
			this.sex = (byte)sex;
			changeFlag = true;
			return true;
		}
		return false;
	}
	public bool IsFemale {
		get {
			return (Sex == SexCode.Female) ? true : false;
		}
	}
	public bool IsMale {
		get {
			return (Sex == SexCode.Male) ? true : false;
		}
	}
	public int Age {
		get {
			return age;
		}
	}
	public string AgeLevelText {
		get {
			string o = null;
			// First match wins. Example: age 3 without Admission falls to the toddler text; age 3
			// with Admission is a student. An unborn or dead age-0 profile matches nothing and
			// gets null.
			if (IsBaby)
				o = SystemTextExt.GetText(SystemText.AgeBaby);
			else if(IsStudent)
				o = SystemTextExt.GetText(SystemText.AgeStudent);
			else if (IsToddler || (age == AgeStudent && !IsAdmission))
				o = SystemTextExt.GetText(SystemText.AgeTodder);
			else if(IsYoung)
				o = SystemTextExt.GetText(SystemText.AgeYoung);
			else if(IsPrime)
				o = SystemTextExt.GetText(SystemText.AgePrime);
			else if(IsOld)
				o = SystemTextExt.GetText(SystemText.AgeOld);
			return o;
		}
	}
	public bool IsOld {
		get {
			return (AgeOld <= Age) ? true : false;
		}
	}
	public bool IsPrime {
		get {
			return (AgePrime <= Age && Age < AgeOld) ? true : false;
		}
	}
	public bool IsOverPrime {
		get {
			return (AgePrime <= Age) ? true : false;
		}
	}
	public bool IsYoung {
		get {
			// Keyed on Graduation, so a 7-year-old promoted by the getter is young until 11.
			return (IsGraduation == true && Age < AgePrime) ? true : false;
		}
	}
	public bool IsAdultAge {
		get {
			// Age only, unlike IsAdult, which follows the Graduation bit.
			return (Age >= AgeAdult) ? true : false;
		}
	}
	public bool IsStudentAge {
		get {
			return (!IsAdultAge && Age >= AgeStudent) ? true : false;
		}
	}
	public bool IsToddler {
		get {
			return (AgeTodder <= Age && Age < AgeStudent) ? true : false;
		}
	}
	public bool IsFetus {
		get {
			// Birthday still ahead and no death date: such a profile is neither living nor a baby.
			if (BirthDay != null && BirthDay.Value > WorldData.SaveData.Today.Value) {
				if (DeathDay == null)
					return true;
			}
			return false;
		}
	}
	public bool IsBaby {
		get {
			// Age 0 alone is not enough; an unborn or dead age-0 profile is not a baby.
			return (IsLiving && age == 0);
		}
	}
	#region Family member
	public bool IsMarriaged {
		get {
			// A spouse in the current family or any child in the led family counts, so a parent
			// with no recorded spouse is still married.
			return (HusbandID != 0 || CountChild != 0) ? true : false;
		}
	}
	public uint HusbandID {
		get {
			// Leader and Husband are each other's spouse; a profile in neither slot keeps 0.
			if (cacheHusband == 0) {
				FamilyData f = CurFamilyData;
				if (f != null) {
					if (f.Leader == ProfileId) {
						cacheHusband = f.Husband;
					} else if (f.Husband == ProfileId) {
						cacheHusband = f.Leader;
					}
				}
			}
			return cacheHusband;
		}
	}
	public List<uint> Parents {
		get {
			if (cacheParents == null) {
				// SetMarriage moves the previous family into OldFamilyId, so after a marriage the
				// parents are searched in that earlier family.
				FamilyData f = (OldFamilyId != 0) ? OldFamilyData : CurFamilyData;
				if (f != null) {
					FamilyData.FamilyIndex idx = f.Find(ProfileId);
					// Only the children (Successor and after) have parents listed. The Leader always
					// comes first.
					if (idx < FamilyData.FamilyIndex.Limit && FamilyData.FamilyIndex.Successor <= idx) {
						uint p = f.Who(FamilyData.FamilyIndex.Leader);
						if (p != 0) {
							List<uint> par = new List<uint>();
							par.Add(p);
							p = f.Who(FamilyData.FamilyIndex.Partner);
							if (p != 0) {
								par.Add(p);
							}
							cacheParents = par;
						}
					}
				}
			}
			return cacheParents;
		}
	}
	/// <summary>
	/// Takes the first parent whose profile is female; Father does the same for male, so two
	/// parents of one sex fill only one of these.
	/// </summary>
	public ProfileData Mother {
		get {
			if (cacheMother == null) {
				List<uint> p = Parents;
				if (p != null) {
					foreach (uint f in p) {
						ProfileData prof = WorldData.FindProfile(f);
						if (prof != null && prof.IsFemale) {
							cacheMother = prof;
							break;
						}
					}
				}
			}
			return cacheMother;
		}
	}
	public ProfileData Father {
		get {
			if (cacheFather == null) {
				List<uint> p = Parents;
				if (p != null) {
					foreach (uint f in p) {
						ProfileData prof = WorldData.FindProfile(f);
						if (prof != null && prof.IsMale) {
							cacheFather = prof;
							break;
						}
					}
				}
			}
			return cacheFather;
		}
	}
	public List<uint> AllBrothers {
		get {
			// Same family choice as Parents. The returned child list includes this profile's own
			// id; Brothers removes it.
			FamilyData f = (OldFamilyId != 0) ? OldFamilyData : CurFamilyData;
			if (f != null) {
				FamilyData.FamilyIndex idx = f.Find(ProfileId);
				if (idx < FamilyData.FamilyIndex.Limit && FamilyData.FamilyIndex.Successor <= idx) {
					return f.GetChildrenID;
				}
			}
			return null;
		}
	}
	public List<uint> Brothers {
		get {
			List<uint> brotherList = AllBrothers;
			if (brotherList != null) {
				// Removes the first occurrence of this profile's id from the list GetChildrenID
				// returned.
				brotherList.Remove(ProfileId);
			}
			return brotherList;
		}
	}
	/// <summary>
	/// The family where this profile sits in the Leader or Partner slot (index below Successor), or
	/// null.
	/// </summary>
	private FamilyData accessFamily {
		get {
			FamilyData family = CurFamilyData;
			if (family != null) {
				FamilyData.FamilyIndex idx = family.Find(ProfileId);
				// For a child of their current family who has married out, the family they lead is
				// the old one. Children are found only where the person is Leader or Partner.
				if (idx < FamilyData.FamilyIndex.Limit) {
					if (FamilyData.FamilyIndex.Successor <= idx && OldFamilyId != 0) {
						family = OldFamilyData;
						if (family != null) {
							idx = family.Find(ProfileId);
						}
					}
					// If the person is still in a child slot of the chosen family, null is
					// returned, so an unmarried child has no Children and CountChild is 0.
					if (idx < FamilyData.FamilyIndex.Successor) {
						return family;
					}
				}
			}
			return null;
		}
	}
	public List<uint> Children {
		get {
			FamilyData f = accessFamily;
			if (f != null) {
				return f.GetChildrenID;
			}
			return null;
		}
	}
	/// <summary>
	/// 0 when no led family is found.
	/// </summary>
	public uint LastChild {
		get {
			FamilyData f = accessFamily;
			if (f != null) {
				return f.GetLastChildID;
			}
			return 0;
		}
	}
	public uint FirstChild {
		get {
			FamilyData f = accessFamily;
			if (f != null) {
				return f.Who(FamilyData.FamilyIndex.Successor);
			}
			return 0;
		}
	}
	public int CountChild {
		get {
			FamilyData f = accessFamily;
			if (f != null) {
				return f.CountChildren;
			}
			return 0;
		}
	}
	#endregion
	/// <summary>
	/// Reuses the profile for a new traveler, keeping profileId, flags and family. With a first
	/// name, age is set to 0 first so that, with the new birthday not in the future, IsBaby holds
	/// and BabyRename accepts it; the real age is applied afterwards. CurFamilyData must resolve
	/// for the final family rename and home change.
	/// </summary>
	public void TravelerRecycle(GameDate _born, int _age, SexCode _sex,
		AreaName home, string name1st, AppearanceData appear)
	{
		birthDay = _born;
		sex = (byte)_sex;
		deathDay = null;
		oldFamilyId = 0;
		if(string.IsNullOrEmpty(name1st) == true) {
			name = NameData.Name(_sex);
		} else {
			age = 0;
			this.BabyRename(name1st);
		}
		age = (byte)_age;
		if (appear == null) {
			appear = AppearanceData.CreateRandom();
		}
		if (_sex == SexCode.Female) {
			appear.CurrentBeard = AppearanceData.BeardType.None;
		}
		appearanceData = new AppearanceData(appear);
		changeFlag = true;

		CurFamilyData.Name = NameData.Family;
		CurFamilyData.ChangeHome(home);
	}
	public void SetNewPerson(uint newFamilyId)
	{
		// Only the family id and its cache change; oldFamilyId is kept.
		changeFlag = true;
		currentFamilyId = newFamilyId;
		curFamilyData = null;
	}
	/// <summary>
	/// Undoes a marriage: the earlier family becomes current again and the family left is returned
	/// to the caller; 0 means there was no earlier family.
	/// </summary>
	public uint SetBackPerson()
	{
		if (oldFamilyId != 0) {
			uint backFamilyId = currentFamilyId;
			currentFamilyId = oldFamilyId;
			oldFamilyId = 0;
			curFamilyData = null;
			cacheHusband = 0;
			changeFlag = true;
			return backFamilyId;
		}
		return 0;
	}
	/// <summary>
	/// The current family becomes the old one; a second call overwrites the earlier old id.
	/// </summary>
	public void SetMarriage(uint newFamilyId)
	{
		changeFlag = true;
		oldFamilyId = currentFamilyId;
		currentFamilyId = newFamilyId;
		curFamilyData = null;
		cacheHusband = 0;
	}
	public bool IsElder(ProfileData prof)
	{
		if(prof != null) {
			// True when this profile was born later than prof, or on the same day with the larger
			// id; a null prof gives false.
			if(this.BirthDay.Value > prof.BirthDay.Value) {
				return true;
			}
			if(this.BirthDay.Value == prof.BirthDay.Value && ProfileId > prof.ProfileId) {
				return true;
			}
		}
		return false;
	}
	public void Kill(GameDate killedDay)
	{
		// Stores a copy, so later changes to killedDay leave the death day alone;
		// HouseLeader.Cleanup runs after the date is set.
		deathDay = new GameDate(killedDay.Value);
		changeFlag = true;
		HouseLeader.Cleanup();
	}
	public void ImpersonationBirthdayForNewWorld(int years, bool rndDay)
	{
		// Age only grows for someone already born. The birthday moves back years × LimitDay days,
		// plus a random RangeRandom(0, LimitDay) extra when rndDay is set.
		if(BirthDay.Value <= WorldData.SaveData.Today.Value) {
			age = (byte)(age + years);
		}
		int subDay = GameDate.LimitDay * years;
		if (rndDay == true) {
			subDay += UnityUtility.RangeRandom (0, GameDate.LimitDay);
		}
		birthDay = new GameDate(BirthDay.AddDay (-subDay));
		changeFlag = true;
	}
	public bool UpdateBeard()
	{
		// Returns whether the appearance reported a beard change; the scene Human is refreshed
		// only when one exists.
		if (appearanceData.OnChangeAdultBeard()) {
			if(LifeData != null) {
				Human human = (Human)LifeData.ViewObject;
				if(human != null) {
					human.UpdateBeard ();
				}
			}
			return true;
		}
		return false;
	}
	public void BackInitAge(int backAge)
	{
		// Only while initial world data is being made; the shift uses GameDate.YearToDay(backAge)
		// rather than LimitDay per year.
		if (WorldData.IsMakingInitialData == true && backAge > 0) {
			age = (byte)(Age + backAge);
			birthDay = new GameDate(birthDay.AddDay (-GameDate.YearToDay (backAge)));
			changeFlag = true;
		}
	}
	public bool IncDay ()
	{
		if (IsLiving) {
			// Captured before age changes so moving into or out of prime can be detected.
			bool isPrime = IsPrime;
			int diffDay = GameDate.DiffDay (BirthDay, WorldData.SaveData.Today);
			// Whole years since birth. Example: diffDay = 3 × LimitDay + 5 gives age 3.
			int newAge = diffDay / GameDate.LimitDay;
			if (Age != newAge) {
				changeFlag = true;
				age = (byte)newAge;
				// An age change that does not fall on the birthday still updates age but returns
				// false.
				if (BirthDay.ValueDay == WorldData.SaveData.Today.ValueDay) {
					// Leaving prime for old greys non-custom hair by setting colour 0, then
					// refreshes the scene object if present.
					if (isPrime && IsOld && !appearanceData.IsCustomHairColor) {
						ChangeHairColor (0);
						if(LifeData != null) {
							Human human = (Human) LifeData.ViewObject;
							if(human != null) {
								human.UpdateHairColor ();
							}
						}
					}
					if (IsMale) {
						// && binds tighter than ||: men update the beard when prime turns old or
						// when entering prime.
						if (isPrime && IsOld || !isPrime && IsPrime) {
							UpdateBeard ();
						}
					}
					return true;
				}
			}
		}
		return false;
	}
	public FaceBaseType GetFaceBaseType {
		get {
			FaceBaseType faceBase = FaceBaseType.Normal;
			if (IsBaby) {
				faceBase = FaceBaseType.Baby;
			} else if (IsOld) {
				faceBase = FaceBaseType.Elder;
			}
			return faceBase;
		}
	}
	public FacePartsType GetFacePartsType {
		get {
			// An age-0 profile that is not living is neither baby nor child here, so it gets adult
			// parts.
			FacePartsType faceParts = FacePartsType.AdultMale;
			if (IsBaby) {
				faceParts = FacePartsType.Baby;
			} else if (IsChild) {
				faceParts = (IsMale == true) ? FacePartsType.ChildMale : FacePartsType.ChildFemale;
			} else {
				faceParts = (IsMale == true) ? FacePartsType.AdultMale : FacePartsType.AdultFemale;
			}
			return faceParts;
		}
	}
	public string ModelBaseName {
		get {
			string n = null;
			// Null for an unborn profile; otherwise, for example, a graduated male gives
			// "HumanAdultMale".
			if (!IsFetus) {
				if (IsBaby)
					n = "HumanBaby";
				else {
					n = "Human";
					n += IsAdult ? "Adult" : "Child";
					n += IsMale ? "Male" : "Female";
				}
			}
			return n;
		}
	}
	public bool IsCanEquipCostume(uint itemId)
	{
		// Item id 0 is always accepted; any other id is mapped to a costume for this profile's
		// sex.
		if (itemId == 0) {
			return true;
		}
		return IsCanEquipCostume(MasterCostume.CvtItem2Costume(itemId, IsMale));
	}
	public bool IsCanEquipCostume(MasterCostume costume)
	{
		// A null costume or an unmatched target yields false.
		if (costume != null) {
			switch (costume.Target) {
			case CostumeTarget.AdultMale:
				return IsMale && IsAdult;
			case CostumeTarget.AdultFemale:
				return IsFemale && IsAdult;
			case CostumeTarget.ChildMale:
				return IsMale && IsChild;
			case CostumeTarget.ChildFemale:
				return IsFemale && IsChild;
			case CostumeTarget.Baby:
				return IsBaby;
			}
		}
		return false;
	}
	#region SaveLoad
	public void Save5792()
	{
		// The family id goes first as a presence marker; with 0 nothing else is written. The order
		// below must match the protected load constructor, and appearance is prefixed by a bool.
		SaveManager.Write(currentFamilyId);
		if (currentFamilyId != 0) {
			SaveManager.Write(flgP);
			SaveManager.Write(profileId);
			SaveManager.Write(name);
			SaveManager.Write(birthDay);
			SaveManager.Write(deathDay);
			if (appearanceData != null) {
				SaveManager.Write(true);
				appearanceData.Save5792();
			} else {
				SaveManager.Write(false);
			}
			SaveManager.Write(oldFamilyId);
			SaveManager.Write(sex);
			SaveManager.Write(age);
		}
	}
	/// <summary>
	/// Load5792 has already read the family id; the rest is read in Save5792's order. changeFlag is
	/// cleared so loading does not count as a change, and all caches start empty.
	/// </summary>
	protected ProfileData(uint _id)
	{
		currentFamilyId = _id;
		flgP = SaveManager.ReadByte();
		profileId = SaveManager.ReadUInt();
		name = SaveManager.ReadString();
		birthDay = SaveManager.ReadGameDate();
		deathDay = SaveManager.ReadGameDate();
		if (SaveManager.ReadBool()) {
			appearanceData = AppearanceData.Load5792();
		}
		oldFamilyId = SaveManager.ReadUInt();
		sex = SaveManager.ReadByte();
		age = SaveManager.ReadByte();
		changeFlag = false;
	}
	public static ProfileData Load5792()
	{
		// A profile saved with family id 0 wrote nothing else, so null is returned and no further
		// bytes are consumed.
		uint id = SaveManager.ReadUInt();
		if(id != 0) {
			return new ProfileData(id);
		}
		return null;
	}
	#endregion
}
