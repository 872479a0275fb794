/*
 * Defines the save-backed data for a small, non-romanceable animal tribe that lives in a fixed set
 * of areas. A new instance takes a recycled initial name, rolls whether it hides a monster, and
 * equips its fixed weapon and skill. Being sheared (Reset) turns it naked and sends it to a
 * different area from the Mofu area list. The Recover methods re-pick areas so its current and
 * target positions stay within that list. Save5792 and the protected constructor write and read
 * the extra fields in the same order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class MofuData : AnimalData
{
	private ushort		homeArea;
	[NonSerialized]
	private static int	initCount = 0;
	private string		name;
	/// <summary>
	/// Raw storage for flagMofu bits, kept as a byte so it can be written with SaveManager.
	/// </summary>
	private byte		flgM;
	[Flags]
	private enum flagMofu {
		None				= 0,
		Naked				= 0x0001,
		Monster				= 0x0002
	}
	[NonSerialized]
	private const  uint	mofuWeaponId = 2000;
	[NonSerialized]
	private const  uint	mofuSkillId = 2000;
	[NonSerialized]
	public const  uint	MofuRewardLotteryId = 800;
	
	public MofuData (GameDate today, AreaName home ) : base (today) {
		Tribe = TribeCode.Mofu;
		homeArea = (ushort)home;

		// Example: if names exist only for indices 0 to 2, the fourth Mofu asks for index 3 and
		// gets null. The counter is then reset, that Mofu takes index 0, and initCount becomes 1.
		name = getInitialName (initCount++);
		if (name == null) {
			initCount = 0;
			name = getInitialName (initCount++);
		}
		initFlag ();
		
		RemoveWeaponAll ();
		AddWeapon (mofuWeaponId);
		AddSkill (mofuSkillId, SkillSlot.Skill_1, 0);
	}
	/// <summary>
	/// Reads homeArea, name and flgM in exactly the order Save5792 writes them, so the two must
	/// change together.
	/// </summary>
	protected MofuData () : base (TribeCode.Mofu) {
		homeArea = SaveManager.ReadUShort ();
		name = SaveManager.ReadString ();
		flgM = SaveManager.ReadByte ();
	}

	public uint MofuId {
		get {
			return AnimalId;
		}
	}
	override public bool IsLiving {
		get {
			return true;
		}
	}
	override public bool IsFemale {
		get {
			return false;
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
	override public string BaseName {
		get {
			return "Mofu";
		}
	}
	override public string ModelName {
		get {
			return "mofu";
		}
	}
	public override ScaleSize GetScaleSize {
		get {
			return ScaleSize.S;
		}
	}
	public Mofu MofuObject {
		get {
			return (Mofu)ViewObject;
		}
	}

	public override int ActionWaitMin {
		get {
			return 3;
		}
	}
	public override int ActionWaitMax {
		get {
			return 6;
		}
	}
	public override AreaName HomeArea {
		get {
			return (AreaName)homeArea;
		}
	}
	public override string	FullName {
		get {
			return Name;
		}
	}
	public override string	Name {
		get {
			return name;
		}
	}
	private flagMofu  flags {
		get {
			return (flagMofu)flgM;
		}
	}
	public bool IsNaked {
		get {
			return ((this.flags & flagMofu.Naked) != 0);
		}
	}
	public bool IsInMonster {
		get {
			return ((this.flags & flagMofu.Monster) != 0);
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

	public override void Clean () {
		base.Clean ();
		name = null;
	}

	/// <summary>
	/// Sets the Naked bit and targets a random Mofu area other than the current one. The current
	/// area is removed from the choices so the move always leads somewhere else.
	/// </summary>
	public void SetNaked () {
		flgM = (byte)(flags | flagMofu.Naked);
		changeFlag = true;
		List<AreaName>		choices = new List<AreaName> (AreaData.MofuAreas);
		if (choices.FindIndex (delegate(AreaName  m) {return m.IsEqual (NowArea);}) >= 0) {
			choices.Remove (NowArea);
		}
		actionData = new ActionData (choices[UnityUtility.RangeRandom (0, choices.Count)]);
	}

	/// <summary>
	/// Overwrites all of flgM, so it also clears Naked. A non-zero EnemyGroupId from lottery 6000
	/// marks the Mofu as hiding a monster.
	/// </summary>
	void initFlag () {
		const uint		monsterCode = 6000;
		MasterEnemyLottery	lot =  Master.GetEnemyLotteryResult (monsterCode, GetHuman);
		if (lot.EnemyGroupId != 0) {
			flgM = (byte)flagMofu.Monster;
		} else {
			flgM = (byte)flagMofu.None;
		}
	}

	/// <summary>
	/// Re-rolls the flags, which drops Naked. If the Mofu is already headed elsewhere, its
	/// on-screen view is erased and released.
	/// </summary>
	public void InitialyzeMofuObject () {
		initFlag ();
		if (actionData.TargetArea != NowArea) {
			if (IsActive) {
				WorldData.EraseAnimalView (this);
			}
			ViewObject = null;
		}
	}

	/// <summary>
	/// Returns the given name as soon as the current area is found in the Mofu list and name is not
	/// the default. Otherwise it picks at random among the listed areas other than the current one,
	/// for example when the current area is not a Mofu area at all.
	/// </summary>
	public AreaName RecoverMofuArea (AreaName  name) {
		List<AreaName>	areas = new List<AreaName>();
		foreach (AreaName aN in AreaData.MofuAreas) {
			if (!aN.IsEqual (NowArea)) {
				areas.Add (aN);
			} else if (name != default(AreaName)) {
				return name;
			}
		}
		return areas [UnityEngine.Random.Range (0, areas.Count)];
	}

	public void RecoverMofuTargetArea () {
		AreaName	newName = RecoverMofuArea (actionData.TargetArea);
		if (!actionData.TargetArea.IsEqual (newName)) {
			actionData = new ActionData (newName);
		}
	}

	public void RecoverMofuNowArea () {
		RecoverMofuTargetArea ();
		AreaName	newName = RecoverMofuArea (NowArea);
		if (!NowArea.IsEqual (newName)) {
			// Moves to the target area that RecoverMofuTargetArea has just settled, not to
			// newName.
			ChangeCurrentArea (actionData.TargetArea, true);
		}
	}
	
	public void Reset (HumanData cutter) {
		if (cutter != null) {
			AddImpression (cutter, 2);
			cutter.GetMofuFur ();
		}
		// initFlag clears Naked first, and SetNaked below sets it again. SetNaked also changes the
		// target, so the following block then moves the Mofu and drops its view.
		initFlag ();
		if (actionData.TargetArea == NowArea) {
			SetNaked ();
		}
		if (actionData.TargetArea != NowArea) {
			if (IsActive) {
				WorldData.EraseAnimalView (this);
			}
			ChangeCurrentArea (actionData.TargetArea, true);
			ViewObject = null;
		}
	}

	public void ChangeParam (uint  initId) {
		MasterEnemy		enemy = Master.GetEnemyRecord (initId);
		if (enemy != null) {
			// Slots other than Agility and Strength all take Spirit. For example, with four
			// parameters the two remaining slots both get enemy.Spirit.
			for (int j = 0; j < param.Length; j++) {
				int v;
				switch ((ParamCode)j) {
					case ParamCode.Agility:
						v = (int)enemy.Agility;
						break;
					case ParamCode.Strength:
						v = (int)enemy.Strength;
						break;
					default:
						v = (int)enemy.Spirit;
						break;
				}
				param [j] = new Param (v);
			}
			AddWeapon (enemy.WeaponId);
			foreach (SkillSlot sl in Enum.GetValues(typeof(SkillSlot))) {
				if (sl == SkillSlot.None) {
					continue;
				}
				uint		skillId = enemy.GetSkillId (sl);
				if (skillId > 0) {
					AddSkill (skillId, sl);
				}
			}
		}
	}
	override public bool Save5792 () {
		if (base.Save5792 ()) {
			SaveManager.Write (homeArea);
			SaveManager.Write (name);
			SaveManager.Write (flgM);
			return true;
		}
		return false;
	}
	public static MofuData LoadMofu5792 () {
		return new MofuData ();
	}
}
