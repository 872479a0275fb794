/*
 * Models one combatant in a battle, with its stats, field location and queued skill combo, and
 * runs its attacks. The BattleData and AnimalData it reads are looked up by id on first use and
 * cached in fields that are not serialized. A turn calls PrepareCombo, which clears the combo and
 * fills it automatically when asked, then StartCombo. From there startAttack starts an animation
 * coroutine, hitAttack runs from animation events or the catch-up loop in endAttack, and endAttack
 * either moves to the next skill or calls endCombo, which reports to the BattlePanel. Each attack
 * sets a defense result on its targets first, and hitAttack reads it back when damage lands.
 * Save5792 and the protected constructor used by Load5792 write and read the same fields in the
 * same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[System.Serializable]
public class BattleMember {
	/// <summary>
	/// Serialized id used to find the battle again after loading, because the BattleData reference
	/// itself is not serialized.
	/// </summary>
	uint battleId;
	[System.NonSerialized]
	BattleData _battleData;
	/// <summary>
	/// Looks the battle up on first access and caches it. A null result is not cached, so the
	/// lookup repeats on every access until it succeeds.
	/// </summary>
	BattleData battleData
	{
		get {
			if( _battleData == null )
				_battleData = WorldData.FindBattle( battleId );
			return _battleData;
		}
	}
	bool isDungeon
	{
		get {
			return battleData.IsDungeon;
		}
	}
	bool isMatch
	{
		get {
			return battleData.IsMatch;
		}
	}
	bool isBoss
	{
		get {
			return battleData.IsBoss;
		}
	}
	bool isEvent
	{
		get {
			return battleData.IsEvent;
		}
	}
	bool isPvp
	{
		get {
			return battleData.IsPvp;
		}
	}
	/// <summary>
	/// Id of the animal this member stands for, used by Data to fetch its AnimalData.
	/// </summary>
	uint who;
	public uint Who
	{
		get {
			return who;
		}
	}
	[System.NonSerialized]
	AnimalData animalData;
	/// <summary>
	/// Fetched lazily from WorldData and cached. As with battleData, a failed lookup is retried on
	/// the next access.
	/// </summary>
	public AnimalData Data
	{
		get {
			if( animalData == null )
				animalData = WorldData.FindAnimal( who );
			return animalData;
		}
	}
	/// <summary>
	/// This and the following pass-through properties return null or false when Data is null,
	/// instead of throwing.
	/// </summary>
	public string FullName
	{
		get {
			return ( Data != null ) ? Data.WrapFullName : null;
		}
	}
	public bool IsView
	{
		get {
			return ( Data != null ) ? Data.IsView : false;
		}
	}
	public Animal ViewObject
	{
		get {
			return ( Data != null ) ? Data.ViewObject : null;
		}
	}
	public bool IsPlayer
	{
		get {
			return ( Data != null ) ? Data.IsPlayer : false;
		}
	}
	public bool IsHuman
	{
		get {
			return ( Data != null ) ? Data.IsHuman : false;
		}
	}
	public HumanData GetHuman
	{
		get {
			return ( Data != null ) ? Data.GetHuman : null;
		}
	}
	public bool IsMonster
	{
		get {
			return ( Data != null ) ? Data.IsMonster : false;
		}
	}
	public EnchantData Enchant
	{
		get {
			return ( Data != null ) ? Data.Enchant : null;
		}
	}
	/// <summary>
	/// Returns 0 without data, so callers that add it to a base percentage or value keep the base
	/// unchanged.
	/// </summary>
	float enchantEffectValue( ItemType type )
	{
		return ( Data != null ) ? Data.GetEnchantEffectValue( type ) : 0f;
	}
	public bool IsWrapSlotPC
	{
		get {
			return ( Data != null ) ? Data.IsWrapSlotPC : false;
		}
	}
	/// <summary>
	/// Only acts for a visible member with human data and a nonzero face index, and passes that
	/// member's model, appearance and face-parts type to TalkData. Otherwise it returns false.
	/// </summary>
	bool changeFace( int face )
	{
		if( IsView && face != 0 ) {
			HumanData data = GetHuman;
			if( data != null ) {
				return TalkData.ChangeFaceParts(
					data.HumanObject.HumanModel,
					data.WrapAppearance,
					data.WrapFacePartsType,
					face );
			}
		}
		return false;
	}
	/// <summary>
	/// Assigned only in StartBattle and only for visible members. LockOn, startAttack, endAttack
	/// and endCombo use it without a null check, so StartBattle must run first.
	/// </summary>
	[System.NonSerialized]
	BattlePanel battlePanel;
	/// <summary>
	/// Dead members are ignored. Picking a member that is not the lock-on target makes it the
	/// target. Picking the current target again clears the lock, but only while the attack menu is
	/// shown.
	/// </summary>
	public void LockOn()
	{
		if( IsAlive ) {
			if( battlePanel.LockOnTarget == null || battlePanel.LockOnTarget != this ) {
				battlePanel.SetLockOnTarget( this );
			}
			else {
				if( battlePanel.IsShowAttackMenu ) {
					battlePanel.ResetLockOnTarget();
				}
			}
		}
	}
	[System.NonSerialized]
	BattleStatusDrawer statusDrawer;
	/// <summary>
	/// The drawer may stay null; showWeakness and HideWeakness skip their call when it is.
	/// </summary>
	public void SetStatusDrawer( BattleStatusDrawer drawer )
	{
		statusDrawer = drawer;
	}
	void showWeakness( SkillAttribute attribute )
	{
		if( statusDrawer != null ) {
			statusDrawer.ShowWeakness( attribute );
		}
	}
	public void HideWeakness()
	{
		if( statusDrawer != null ) {
			statusDrawer.HideWeakness();
		}
	}
	/// <summary>
	/// Escape is only set in endAttack when a monster's escape skill succeeds, and nowHP is set to
	/// 0 at the same time, so an escaped monster also reads as dead.
	/// </summary>
	public enum Conditions
	{
		Normal,
		Escape,
	}
	Conditions condition = Conditions.Normal;
	public bool IsEscape
	{
		get {
			return condition == Conditions.Escape;
		}
	}
	/// <summary>
	/// The three core parameters. They feed MaxCP, the attack and defense parameters,
	/// WeaponParamNow and the attack animation speed.
	/// </summary>
	int agility;
	int strength;
	int spirit;
	public int Agility
	{
		get {
			return agility;
		}
	}
	public int Strength
	{
		get {
			return strength;
		}
	}
	public int Spirit
	{
		get {
			return spirit;
		}
	}
	public int TotalValue3S
	{
		get {
			return agility + strength + spirit;
		}
	}
	/// <summary>
	/// Integer average, for example 100 + 50 + 30 = 180 gives 60. Damage divides by this value
	/// outside PvP.
	/// </summary>
	public int AverageValue3S
	{
		get {
			int total = TotalValue3S;
			return ( total != 0 ) ? ( total / 3 ) : 0;
		}
	}
	/// <summary>
	/// Uses the parameter that matches the weapon's attribute, or the average when there is no
	/// weapon or no attribute, and never returns less than 1. For example, a Blow weapon with
	/// strength 0 yields 1.
	/// </summary>
	public int WeaponParamNow
	{
		get {
			int param;
			switch( weaponAttribute ) {
			case WeaponAttribute.Slash:
				param = agility;
				break;
			case WeaponAttribute.Blow:
				param = strength;
				break;
			case WeaponAttribute.Shoot:
				param = spirit;
				break;
			case WeaponAttribute.None:
			default:
				param = AverageValue3S;
				break;
			}
			return ( param > 0 ) ? param : 1;
		}
	}
	/// <summary>
	/// Not serialized and not used inside this class. It only holds what SetSpeed stores for
	/// GetSpeed.
	/// </summary>
	[System.NonSerialized]
	int speed;
	public int GetSpeed()
	{
		return speed;
	}
	public void SetSpeed( int value )
	{
		speed = value;
	}
	/// <summary>
	/// Result is clamped to 1..384. 384 is the divisor in the non-PvP attack and defense formulas,
	/// so the ratio never exceeds 1. For example, None with 120, 90 and 60 gives 90. An attribute
	/// not listed here stays at 1.
	/// </summary>
	int getSkillAttributeParam( SkillAttribute attribute )
	{
		int param = 1;
		switch( attribute ) {
		case SkillAttribute.Slash:
			param = agility;
			break;
		case SkillAttribute.Blow:
			param = strength;
			break;
		case SkillAttribute.Shoot:
			param = spirit;
			break;
		case SkillAttribute.None:
			param = ( agility + strength + spirit ) / 3;
			break;
		}
		
		return UnityUtility.Range( 1, 384, param );
	}
	/// <summary>
	/// maxHP is the base value. MaxHP adds the amulet bonus on top of it.
	/// </summary>
	int nowHP;
	int maxHP;
	/// <summary>
	/// The setter clamps to 0..MaxHP and marks the battle as changed only when the value really
	/// changes. The constructor and the escape branch write nowHP directly and bypass both.
	/// </summary>
	public int NowHP
	{
		get {
			return nowHP;
		}
		set {
			value = UnityUtility.Range( 0, MaxHP, value );
			if( nowHP != value ) {
				nowHP = value;
				BattleData.IsChanged = true;
			}
		}
	}
	/// <summary>
	/// Fraction of MaxHP in 0..1, or 0 when either value is zero. nowHPPersent truncates it, so
	/// 37/120 = 0.308 becomes 30.
	/// </summary>
	float nowHPPersentF
	{
		get {
			int nowHP = NowHP;
			int maxHP = MaxHP;
			if( nowHP > 0 && maxHP > 0 ) {
				return UnityUtility.Range( 0f, 1f, (float)nowHP / (float)maxHP );
			}
			return 0f;
		}
	}
	int nowHPPersent
	{
		get {
			return (int)( nowHPPersentF * 100f );
		}
	}
	/// <summary>
	/// A negative change to an enemy whose base maxHP is under 10 adds 1 HP and sets
	/// GameSystem.IsCheater instead of dealing damage. Every other change goes through the clamping
	/// NowHP setter.
	/// </summary>
	public void AddHP( int value )
	{
		if( value < 0 && maxHP < 10 && IsEnemy ) {
			NowHP += 1;
			GameSystem.IsCheater = true;
			return;
		}
		NowHP += value;
	}
	/// <summary>
	/// Reads the raw field, so an escaped monster, whose nowHP was zeroed directly, counts as
	/// empty.
	/// </summary>
	public bool IsEmptyHP
	{
		get {
			return nowHP == 0;
		}
	}
	/// <summary>
	/// Uses integer halving, so with MaxHP 101 the threshold is 50 and 50 HP counts as half.
	/// </summary>
	public bool IsHalfHP
	{
		get {
			return nowHP <= ( MaxHP / 2 );
		}
	}
	public bool IsFullHP
	{
		get {
			return nowHP >= MaxHP;
		}
	}
	/// <summary>
	/// Adds the amulet's percentage to base HP, for example 200 with EffectValue 25 gives 250.
	/// Amulet is only present outside PvP.
	/// </summary>
	public int MaxHP
	{
		get {
			if( Amulet.IsExist ) {
				if( Amulet.EffectValue > 0f ) {
					return (int)( maxHP * ( 1 + ( Amulet.EffectValue / 100f ) ) );
				}
			}
			return maxHP;
		}
	}
	public bool IsAlive
	{
		get {
			return IsEmptyHP == false;
		}
	}
	public bool IsDead
	{
		get {
			return IsAlive == false;
		}
	}
	int nowSP;
	int maxSP;
	
	/// <summary>
	/// Clamped to 0..MaxSP. The battle is marked as changed only on a real change.
	/// </summary>
	public int NowSP
	{
		get {
			return nowSP;
		}
		set {
			value = UnityUtility.Range( 0, MaxSP, value );
			if( nowSP != value ) {
				BattleData.IsChanged = true;
				nowSP = value;
			}
		}
	}
	/// <summary>
	/// SP only moves for members whose data has an SP skill set, so others never gain SP from
	/// damage or combos. Data is used without a null check.
	/// </summary>
	public void AddSP( int value )
	{
		if( Data.IsSetSPSkill ) {
			NowSP += value;
		}
	}
	public int MaxSP
	{
		get {
			return maxSP;
		}
	}
	public bool IsMaxSP
	{
		get {
			return nowSP >= MaxSP;
		}
	}
	
	int nowCP;
	
	public int NowCP
	{
		get {
			return nowCP;
		}
		set {
			// Clamped to 0..MaxCP, which is recomputed on every access from the parameters and the
			// weapon.
			value = UnityUtility.Range( 0, MaxCP, value );
			if( nowCP != value ) {
				nowCP = value;
				BattleData.IsChanged = true;
			}
		}
	}
	public void AddCP( int value )
	{
		NowCP += value;
	}
	/// <summary>
	/// Spirit counts three times because of the multiplication. For example, agility 300, strength
	/// 200 and spirit 100 give (300 + 200 + 300) / 50 = 16, and a weapon with Cp 4 makes 20. A
	/// human is then raised to the floor of 24.
	/// </summary>
	public int MaxCP
	{
		get {
			int maxCp = ( agility + strength + spirit * 3 ) / 50;
			if( Weapon.IsExist ) {
				maxCp += Weapon.Cp;
			}
			// モンスター以外は、CP 24 を下限にする
			int cpMin = IsHuman ? 24 : 0;
			if( maxCp < cpMin ) {
				maxCp = cpMin;
			}
			return maxCp;
		}
	}
	public bool IsFullCP
	{
		get {
			return nowCP >= MaxCP;
		}
	}
	/// <summary>
	/// With MaxCP 24 and an enchant value of 10, the percentage is 85 and 24 × 0.85 = 20.4
	/// truncates to 20. The return value is the amount requested, which can exceed what the CP
	/// clamp lets through.
	/// </summary>
	public int RecoveryCP()
	{
		// CP回復は 75% + 強化効果値で回復する
		if( !IsFullCP ) {
			float percent= 75f;
			percent += enchantEffectValue( ItemType.RecoveryCp );
			int value = (int)( MaxCP * ( percent / 100f ) );
			AddCP( value );
			return value;
		}
		return 0;
	}
	
	/// <summary>
	/// One entry per AnimalData.ParamCode, allocated and zeroed by Reset or read back when loading.
	/// </summary>
	int[] paramExps;
	/// <summary>
	/// Positive experience is scaled by the share of enemies that did not escape. For example, exp
	/// 90 with 3 enemies and 1 escaped gives 90 / 3 × 2 = 60. It becomes 0 when every enemy escaped
	/// or the battle is missing.
	/// </summary>
	public int GetParamExp( AnimalData.ParamCode code )
	{
		int exp = paramExps[ (int)code ];
		if( exp > 0 ) {
			int max = ( battleData != null ) ? battleData.EnemyCount : 0;
			int min = ( battleData != null ) ? battleData.EscapeEnemyCount : 0;
			if( max > min ) {
				exp = (int)( ( (float)exp / (float)max ) * ( max - min ) );
			}
			else {
				exp = 0;
			}
		}
		return exp;
	}
	/// <summary>
	/// Ignored in PvP, for non-humans, and for wrap-slot PCs that are not the player. addSkillExp
	/// uses the same filters.
	/// </summary>
	public void SetParamExp( AnimalData.ParamCode code, int value )
	{
		if( !isPvp && IsHuman ) {
			if( IsPlayer || !IsWrapSlotPC ) {
				paramExps[ (int)code ] = value;
			}
		}
	}
	
	/// <summary>
	/// originalLocation keeps the starting slot so Reset can undo AdvanceLocation. Both are stored
	/// as ints and cast to BattleData.Location.
	/// </summary>
	int originalLocation;
	int location;
	public BattleData.Location GetOriginalLocation
	{
		get {
			return (BattleData.Location)originalLocation;
		}
	}
	public BattleData.Location GetLocation
	{
		get {
			return (BattleData.Location)location;
		}
	}
	/// <summary>
	/// Moves an enemy one row forward in the same column, back to middle and middle to front.
	/// Front-row enemies and allies return false and stay where they are.
	/// </summary>
	public bool AdvanceLocation()
	{
		switch( GetLocation ) {
		case BattleData.Location.EnemyMiddleCenter:
			location = (int)BattleData.Location.EnemyFrontCenter;
			return true;
		case BattleData.Location.EnemyMiddleLeft:
			location = (int)BattleData.Location.EnemyFrontLeft;
			return true;
		case BattleData.Location.EnemyMiddleRight:
			location = (int)BattleData.Location.EnemyFrontRight;
			return true;
		case BattleData.Location.EnemyBackCenter:
			location = (int)BattleData.Location.EnemyMiddleCenter;
			return true;
		case BattleData.Location.EnemyBackLeft:
			location = (int)BattleData.Location.EnemyMiddleLeft;
			return true;
		case BattleData.Location.EnemyBackRight:
			location = (int)BattleData.Location.EnemyMiddleRight;
			return true;
		}
		return false;
	}
	/// <summary>
	/// Returns the zero vector when the battle has no point defined for the current location.
	/// </summary>
	public Vector3 GetPosition()
	{
		GamePoint point = battleData.GetPoint( GetLocation );
		if( point != null ) {
			return point.Point;
		}
		return Vector3.zero;
	}
	public const float UpdatePositionTime = 1f;
	/// <summary>
	/// A positive duration tweens the view with iTween; otherwise the view snaps into place. A view
	/// object must exist.
	/// </summary>
	public void UpdatePosition( float duration = 0f )
	{
		Vector3 position = GetPosition();
		if( duration > 0f ) {
			iTween.MoveTo( ViewObject.gameObject, position, duration );
		}
		else {
			ViewObject.transform.position = position;
		}
	}
	/// <summary>
	/// Allies face the enemy front-center point and enemies face the AllyLeft point, so both sides
	/// look across the field.
	/// </summary>
	void initializeAngle()
	{
		GamePoint point = battleData.GetPoint( IsAlly ? BattleData.Location.EnemyFrontCenter : BattleData.Location.AllyLeft );
		if( point != null ) {
			ViewObject.transform.LookAt( point.Point );
		}
	}
	/// <summary>
	/// Side is derived from the location code, so a member's side follows wherever its location
	/// currently points.
	/// </summary>
	public bool IsAlly
	{
		get {
			return BattleData.IsAllyLocation( GetLocation );
		}
	}
	public bool IsEnemy
	{
		get {
			return BattleData.IsEnemyLocation( GetLocation );
		}
	}
	public bool IsEnemyFront
	{
		get {
			return BattleData.IsEnemyFrontLocation( GetLocation );
		}
	}
	public bool IsEnemyMiddle
	{
		get {
			return BattleData.IsEnemyMiddleLocation( GetLocation );
		}
	}
	public bool IsEnemyBack
	{
		get {
			return BattleData.IsEnemyBackLocation( GetLocation );
		}
	}
	
	/// <summary>
	/// The cache is refetched from Data whenever the cached weapon does not exist, so a member
	/// without a weapon queries Data on every access. Reset and loading set it to None.
	/// </summary>
	[System.NonSerialized]
	WeaponData cacheWeapon;
	public WeaponData Weapon
	{
		get {
			if( cacheWeapon.IsExist == false ) {
				cacheWeapon = Data.Weapon;
			}
			return cacheWeapon;
		}
	}
	/// <summary>
	/// Power and defense both take the enchant and the event flag into account, using WeaponData's
	/// own rules.
	/// </summary>
	int weaponPower
	{
		get {
			return WeaponData.GetPower( Weapon, Enchant, isEvent );
		}
	}
	int weaponDefense
	{
		get {
			return WeaponData.GetDefense( Weapon, Enchant, isEvent );
		}
	}
	WeaponAttribute weaponAttribute
	{
		get {
			return ( Weapon.IsExist ) ? Weapon.Attribute : WeaponAttribute.None;
		}
	}
	WeaponStance weaponStance
	{
		get {
			return ( Weapon.IsExist ) ? Weapon.Stance : WeaponStance.None;
		}
	}
	int weaponHit
	{
		get {
			return ( Weapon.IsExist ) ? Weapon.Hit : 0;
		}
	}
	int weaponCritical
	{
		get {
			return ( Weapon.IsExist ) ? Weapon.Critical : 0;
		}
	}
	int weaponRarity
	{
		get {
			return ( Weapon.IsExist ) ? Weapon.Rarity : 0;
		}
	}
	int weaponDodge
	{
		get {
			return ( Weapon.IsExist ) ? Weapon.Dodge : 0;
		}
	}
	
	/// <summary>
	/// One counter per SkillSlot. addSkillExp adds the weapon's rarity for each skill performed.
	/// </summary>
	int[] skillExps;
	public int GetSkillExp( SkillSlot slot )
	{
		return skillExps[ (int)slot ];
	}
	void addSkillExp( SkillSlot slot, int value )
	{
		if( !isPvp && IsHuman ) {
			if( IsPlayer || !IsWrapSlotPC ) {
				skillExps[ (int)slot ] += value;
				BattleData.IsChanged = true;
			}
		}
	}
	[System.NonSerialized]
	SkillData[] cacheSkills;
	/// <summary>
	/// Built once from Data's active skill in every SkillSlot value, in enum order, keeping only
	/// those that exist. Reset clears the cache.
	/// </summary>
	public SkillData[] Skills
	{
		get {
			if( cacheSkills == null ) {
				List<SkillData> skills = new List<SkillData>();
				foreach( SkillSlot slot in Enum.GetValues( typeof( SkillSlot ) ) ) {
					SkillData data = Data.GetActiveSkill( slot );
					if( data.IsExist ) {
						skills.Add( data );
					}
				}
				cacheSkills = skills.ToArray();
			}
			return cacheSkills;
		}
	}
	/// <summary>
	/// Returns the first cached skill in the given slot, or SkillData.None.
	/// </summary>
	public SkillData GetSkill( SkillSlot slot )
	{
		SkillData[] skills = Skills;
		if( skills != null ) {
			for( int i = 0; i < skills.Length; i++ ) {
				if( skills[ i ].Slot == slot ) {
					return skills[ i ];
				}
			}
		}
		return SkillData.None;
	}
	/// <summary>
	/// Enemies in the back row cannot use short- or middle-range skills, and middle-row enemies
	/// cannot use short ones. An SP skill also needs an empty combo and full SP. Any other skill
	/// needs enough remaining CP, which AddCombo has already reduced for the skills queued so far.
	/// </summary>
	public bool IsAvailableSkill( SkillData skill )
	{
		// スキルが使用可能かどうかを判定する
		// 各機能の利用に当たり行っているので、ここではスキルの各機能に対する装備状態と現在の CP による判定をしている
		if( skill.IsExist && skill.Type != SkillType.None && Data.IsSetSkill( skill.Slot ) ) {
			if( skill.IsForWeapon( weaponAttribute ) ) {
				if( IsEnemyBack ) {
					if( skill.IsShortRange || skill.IsMiddleRange ) {
						return false;
					}
				}
				else if( IsEnemyMiddle ) {
					if( skill.IsShortRange ) {
						return false;
					}
				}
				if( skill.IsSpSkill ) {
					return ( comboList.Count == 0 ) && ( MaxSP > 0 ) && ( NowSP >= MaxSP );
				}
				return NowCP >= skill.Cost;
			}
		}
		return false;
	}
	public bool IsAvailableSpSkill
	{
		get {
			return IsAvailableSkill( Data.SpSkill );
		}
	}
	public bool IsAvailableSkills
	{
		get {
			if( Skills != null ) {
				for( int i = 0; i < Skills.Length; i++ ) {
					if( IsAvailableSkill( Skills[ i ] ) ) {
						return true;
					}
				}
			}
			return false;
		}
	}
	/// <summary>
	/// Destruct is allowed only while an attack target exists and the HP fraction is below
	/// EffectValue2. For example, 25% HP is 0.25, which is under a threshold of 0.3.
	/// </summary>
	bool isEnableDestruct
	{
		get {
			if( currentComboType == SkillType.Destruct && attackTarget != null ) {
				if( ( (float)nowHPPersent / 100f ) < currentCombo.EffectValue2 ) {
					return true;
				}
			}
			return false;
		}
	}
	[System.NonSerialized]
	bool isGuard;
	/// <summary>
	/// The setter also drives the animator's "guard" bool on visible members.
	/// </summary>
	public bool IsGuard
	{
		get {
			return isGuard;
		}
		set {
			isGuard = value;
			if( IsView ) {
				ViewObject.AnimatorSetBool( "guard", value );
			}
		}
	}
	
	/// <summary>
	/// comboIndex points at the skill being performed. endAttack advances it, and clearCombo and
	/// loading reset or restore it.
	/// </summary>
	List<SkillData> comboList;
	int comboIndex;
	public const int ComboMax = 5;
	/// <summary>
	/// An index outside the list yields SkillData.None, so callers only need to test IsExist.
	/// </summary>
	SkillData prevCombo
	{
		get {
			int index = comboIndex - 1;
			if( index >= 0 && comboList.Count > index ) {
				return comboList[ index ];
			}
			return SkillData.None;
		}
	}
	SkillData currentCombo
	{
		get {
			int index = comboIndex;
			if( index >= 0 && comboList.Count > index ) {
				return comboList[ index ];
			}
			return SkillData.None;
		}
	}
	public SkillData CurrentCombo
	{
		get {
			return currentCombo;
		}
	}
	SkillType currentComboType
	{
		get {
			return ( currentCombo.IsExist ) ? currentCombo.Type : SkillType.None;
		}
	}
	/// <summary>
	/// Event battles use the skill's event effect value instead of its normal one.
	/// </summary>
	float currentComboValue
	{
		get {
			if( currentCombo.IsExist ) {
				return ( isEvent == false ) ? currentCombo.EffectValue : currentCombo.EventEffectValue;
			}
			return 0f;
		}
	}
	/// <summary>
	/// The number of hits depends on the current weapon's stance.
	/// </summary>
	int currentComboHitCount
	{
		get {
			return ( currentCombo.IsExist ) ? currentCombo.Count( weaponStance ) : 0;
		}
	}
	bool isFirstCombo
	{
		get {
			return comboIndex == 0;
		}
	}
	bool isLastCombo
	{
		get {
			return !isNextCombo;
		}
	}
	bool isNextCombo
	{
		get {
			return comboList.Count > ( comboIndex + 1 );
		}
	}
	public int ComboCount
	{
		get {
			return comboList.Count;
		}
	}
	public bool IsComboMax
	{
		get {
			return comboList.Count >= ComboMax;
		}
	}
	/// <summary>
	/// Sums Cost over every queued skill, including an SP skill. endCombo uses this total for SP
	/// recovery.
	/// </summary>
	int comboCost
	{
		get {
			if( comboList != null ) {
				int cost = 0;
				for( int i = 0; i < comboList.Count; i++ ) {
					if( comboList[ i ].IsExist ) {
						cost += comboList[ i ].Cost;
					}
				}
				return cost;
			}
			return 0;
		}
	}
	/// <summary>
	/// Percentage bonus for each combo position, starting at 0 for the first skill.
	/// </summary>
	static readonly int[] comboBonusDefault = {
		0,
		2,
		8,
		15,
		25,
	};
	/// <summary>
	/// The index is clamped to the table. For example, position 3 gives 15, and an enchant of 5
	/// makes 20, which getAttackPower turns into a coefficient of 1.20.
	/// </summary>
	public int GetComboBonus( int comboCount )
	{
		int bonus = comboBonusDefault[ UnityUtility.Range( 0, comboBonusDefault.Length, comboCount ) ];
		bonus += (int)enchantEffectValue( ItemType.ComboBonus );
		return bonus;
	}
	/// <summary>
	/// Fails for a missing skill, a full combo or a skill that is not available. An SP skill drains
	/// all CP and SP; any other skill pays its Cost in CP.
	/// </summary>
	public bool AddCombo( SkillData skill )
	{
		if( skill.IsExist ) {
			if( comboList.Count < ComboMax ) {
				if( IsAvailableSkill( skill ) ) {
					comboList.Add( skill );
					if( skill.IsSpSkill ) {
						AddCP( -NowCP );
						AddSP( -NowSP );
					}
					else {
						AddCP( -skill.Cost );
					}
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Refunds the removed skill's Cost as CP. An out-of-range index does nothing.
	/// </summary>
	public void RemoveCombo( int index )
	{
		if( index >= 0 && index < comboList.Count ) {
			SkillData removedSkill = comboList[ index ];
			comboList.RemoveAt( index );
			if( removedSkill.IsExist ) {
				AddCP( removedSkill.Cost );
			}
		}
	}
	
	/// <summary>
	/// Living opponents on the other side, rebuilt by updateComboTarget. The list is null, not
	/// empty, when there are none.
	/// </summary>
	[System.NonSerialized]
	List<BattleMember> comboTargets;
	[System.NonSerialized]
	List<BattleMember> attackTargets;
	/// <summary>
	/// Kept across attacks so an ally without a lock-on target keeps hitting the same member while
	/// it stays in range.
	/// </summary>
	[System.NonSerialized]
	BattleMember aimTarget;
	/// <summary>
	/// Order matters: clearing comes before target collection, and makeCombo reads comboTargetCount
	/// when it weighs area attacks.
	/// </summary>
	public void PrepareCombo( bool isAuto )
	{
		playIdleAnimation();
		initCombo();
		if( isAuto ) {
			makeCombo();
		}
	}
	
	/// <summary>
	/// attackTargets is dropped so targets from a previous turn are never reused.
	/// </summary>
	void initCombo()
	{
		clearCombo();
		updateComboTarget();
		attackTargets = null;
	}
	/// <summary>
	/// Creates the list on first use. It also resets the index, the defense result, the guard pose
	/// and the attack timer.
	/// </summary>
	void clearCombo()
	{
		if( comboList == null )
			comboList = new List<SkillData>();
		else
			comboList.Clear();
		comboIndex = 0;
		setDefenseResult( defenseResults.None );
		IsGuard = false;
		isAttackTimer = false;
	}
	/// <summary>
	/// Builds an automatic combo from the skills usable right now and returns false only when none
	/// is usable. AddCombo deducts CP as it goes, so each later step works with the CP that earlier
	/// steps left.
	/// </summary>
	bool makeCombo()
	{
		if( IsAvailableSkills == false ) {
			return false;
		}
		SkillData spSkill = SkillData.None;
		List<SkillData> attackSkills = new List<SkillData>();
		List<SkillData> guardSkills = new List<SkillData>();
		bool isAllRange = false;
		// Sorts usable skills into one SP skill (the last one found), guard skills and attack
		// skills, and notes whether any attack hits a whole area.
		for( int i = 0; i < Skills.Length; i++ ) {
			if( IsAvailableSkill( Skills[ i ] ) ) {
				if( Skills[ i ].IsSpSkill ) {
					spSkill = Skills[ i ];
				}
				else if( Skills[ i ].IsGuard ) {
					guardSkills.Add( Skills[ i ] );
				}
				else {
					attackSkills.Add( Skills[ i ] );
					if( isAllRange == false && Skills[ i ].IsAllRange ) {
						isAllRange = true;
					}
				}
			}
		}
		// SPスキルが使用可能ならそれを行う
		if( spSkill.IsExist ) {
			// An SP skill needs an empty combo and uses up all CP, so it is the only entry.
			AddCombo( spSkill );
			return true;
		}
		
		// For a human with a personality, the guard chance comes from the diligence tier (30, 50,
		// 80 or 100) plus 30 at half HP. For example, tier 1 at half HP gives 50 + 30 = 80. The
		// area-attack chance comes from the positive tier and only applies with at least two
		// targets.
		bool isUseGuard = false;
		bool useAllRange = false;
		PersonalityData personality = IsHuman ? GetHuman.WrapPersonality : null;
		if( personality != null ) {
			int percent;
			int diligence = personality.DiligenceValue;
			int positive = personality.PositiveValue;
			if( guardSkills.Count > 0 ) {
				if( personality.IsDiligent3 ) {
					percent = 100;
				}
				else if( personality.IsDiligent2 ) {
					percent = 80;
				}
				else if( personality.IsDiligent1 ) {
					percent = 50;
				}
				else {
					percent = 30;
				}
				if( IsHalfHP ) {
					percent += 30;
				}
				isUseGuard = ( percent < 100 ) ? ( ( UnityUtility.Random() % 100 ) < percent ) : true;
			}
			if( isAllRange && comboTargetCount >= 2 ) {
				if( personality.IsPositive3 ) {
					percent = 100;
				}
				else if( personality.IsPositive2 ) {
					percent = 80;
				}
				else if( personality.IsPositive1 ) {
					percent = 50;
				}
				else {
					percent = 30;
				}
				useAllRange = ( ( UnityUtility.Random() % 100 ) < percent );
			}
			if( isUseGuard && useAllRange ) {
				// 勤勉性が積極性より高ければ防御、それ以外は攻撃
				if( IsHalfHP ) {
					// 体力が 50% 以下なら防御優先
					useAllRange = false;
				}
				else if( diligence > positive ) {
					// 防御優先
					useAllRange = false;
				}
				else {
					// 攻撃優先
					isUseGuard = false;
				}
			}
		}
		else {
			// Without a personality, guard has a fixed 30% chance and an area attack 20%, and
			// guard wins if both come up.
			if( guardSkills.Count > 0 ) {
				isUseGuard = ( ( UnityUtility.Random() % 100 ) < 30 );
			}
			if( isAllRange ) {
				useAllRange = ( ( UnityUtility.Random() % 100 ) < 20 );
			}
			if( isUseGuard && useAllRange ) {
				// 防御優先(AIはダメージを優先して受けない)
				useAllRange = false;
			}
		}
		if( attackSkills.Count == 0 ) {
			// 攻撃スキル発動可能なものがない場合は防御する
			isUseGuard = true;
		}
		
		// 防御を使うなら
		if( isUseGuard ) {
			// Picks one usable guard skill at random.
			if( guardSkills.Count > 0 ) {
				SkillData skill = guardSkills[ UnityEngine.Random.Range( 0, guardSkills.Count ) ];
				AddCombo( skill );
			}
		}
		// 全体攻撃を使うなら
		else if( useAllRange ) {
			// Sorts by Slot2SortFunc and queues the first area skill in that order.
			if( attackSkills.Count > 1 ) {
				attackSkills.Sort( SkillData.Slot2SortFunc );
			}
			for( int i = 0; i < attackSkills.Count; i++ ) {
				if( attackSkills[ i ].IsExist ) {
					if( attackSkills[ i ].IsAllRange ) {
						AddCombo( attackSkills[ i ] );
						break;
					}
				}
			}
		}
		// スキルブックを装備しているか
		List<SkillData> specficSkills = attackSkills.FindAll( f => f.IsSpecfic );
		if( specficSkills != null && specficSkills.Count > 0 ) {
			// 使用可能なスキルブックからランダムをコンボに追加する
			if( ( UnityUtility.Random() % 100 ) < 30 ) {
				SkillData skill = specficSkills[ UnityEngine.Random.Range( 0, specficSkills.Count ) ];
				AddCombo( skill );
			}
		}
		// After sorting by spread, it queues the top skill repeatedly while slots and CP remain.
		// For example, with cost 6, 20 CP and one slot already used, it adds three copies and
		// leaves 2 CP.
		if( attackSkills.Count > 0 ) {
			if( attackSkills.Count > 1 ) {
				attackSkills.Sort( SkillData.BattleSpreadSortFunc );
			}
			
			// 最初のスキルはなるべくダメージの 大きい広いスキルを優先する
			SkillData firstSkill = attackSkills[ 0 ];
			if( firstSkill.IsExist ) {
				while( ComboCount < ComboMax && firstSkill.Cost <= nowCP ) {
					AddCombo( firstSkill );
				}
			}
			
			// 残った CP で最初のスキルを強いスキルに置き換える
			if( attackSkills.Count > 0 ) {
				if( attackSkills.Count > 1 ) {
					if( IsHuman ) {
						attackSkills.Sort( SkillData.BattleHumanPowerSortFunc );
					}
					else {
						attackSkills.Sort( SkillData.BattleMonsterPowerSortFunc );
					}
				}
				for( int i = comboList.Count - 1; i >= 0; i-- ) {
					SkillData skill;
					if( comboList.Count > i ) {
						skill = comboList[ i ];
					}
					else {
						skill = SkillData.None;
					}
					if( skill.IsExist && skill.SkillId == firstSkill.SkillId ) {
						SkillData newSkill = SkillData.None;
						for( int n = 0; n < attackSkills.Count; n++ ) {
							newSkill = attackSkills[ n ];
							if( nowCP >= ( newSkill.Cost - skill.Cost ) ) {
								break;
							}
							newSkill = SkillData.None;
						}
						if( newSkill.IsExist ) {
							RemoveCombo( i );
							AddCombo( newSkill );
						}
						else {
							break;
						}
					}
				}
			}
		}
		
		// 防御を使わない時、CP が足りれば防御スキルを追加する
		if( IsHuman && isUseGuard == false && ComboCount < ComboMax ) {
			if( guardSkills.Count > 0 ) {
				List<SkillData> guardFlags = new List<SkillData>();
				foreach( SkillData item in guardSkills ) {
					if( item.Cost <= nowSP ) {
						guardFlags.Add( item );
					}
				}
				SkillData guard = guardSkills[ UnityEngine.Random.Range( 0, guardFlags.Count ) ];
				if( guard.Cost <= nowCP ) {
					AddCombo( guard );
				}
				guardFlags.Clear();
			}
		}
		
		// 攻撃スキルを複数装備した際のスキルの順番見直し
		if( ComboCount > 1 ) {
			if( IsHuman ) {
				comboList.Sort( SkillData.BattleHumanComboSortFunc );
			}
			else {
				comboList.Sort( SkillData.BattleMonsterComboSortFunc );
			}
		}
		return true;
	}
	/// <summary>
	/// With no current skill or no opponent, it goes straight to endAttack, which still ends the
	/// combo and recovers CP.
	/// </summary>
	public void StartCombo()
	{
		if( currentCombo.IsExist && isExistComboTarget ) {
			startAttack();
		}
		else {
			endAttack();
		}
	}
	/// <summary>
	/// SP recovery is 15% of the combo's total cost, truncated, so a cost of 30 gives 4. An
	/// AttackGuard skill leaves the member guarding after the combo.
	/// </summary>
	void endCombo()
	{
		// コンボ終了時にCP回復
		int recoveryCP = RecoveryCP();
		// コンボ終了時にSP回復
		int recoverySP = 0;
		int comboCost = this.comboCost;
		if( comboCost > 0 ) {
			recoverySP = (int)( comboCost * 0.15f );
			AddSP( recoverySP );
		}
		if( currentComboType == SkillType.AttackGuard ) {
			IsGuard = true;
		}
		battlePanel.EndCombo();
	}

	// キャラ1人の行動にあわせて発生するエフェクトを対象にエフェクトを発生させる
	public void SelfComboEffect( string effectName, int targetNo ){
		// An empty effect name falls back to the current skill's self effect. Nothing is created
		// when that is empty too.
		if( currentCombo.IsExist ){
			if( string.IsNullOrEmpty(effectName) ) {
				effectName = currentCombo.SelfEffectName;
			}
			if( !string.IsNullOrEmpty(effectName) ) {
				createEffect( this, effectName, targetNo );
			}
		}
	}
	public void TargetsComboEffect( string effectName, int targetNo )
	{
		// Only living targets are handled. Hit and Scapegoat results also fire the "damage"
		// trigger before the effect is created.
		if( currentCombo.IsExist && attackTargets != null && attackTargets.Count>0 ){
			if( string.IsNullOrEmpty(effectName) ){
				effectName = currentCombo.TargetEffectName;
			}
			foreach( BattleMember t in attackTargets ){
				if( t.IsAlive ){
					if( t.getDefenseResult() == defenseResults.Hit ||
						t.getDefenseResult() == defenseResults.Scapegoat ){
						t.ViewObject.AnimatorSetTrigger( "damage" );
					}
					if( !string.IsNullOrEmpty(effectName) ){
						createEffect( t, effectName, targetNo );
					}
				}				
			}
		}
	}
	void createEffect( BattleMember target, string effectName, int targetNo )
	{
		// When the view reports no effect points, its own transform is added to the returned list.
		// Effects that are not parented are placed at each point's position and rotation.
		if( target != null && target.ViewObject != null ){
			List<Transform> targetList = target.ViewObject.GetEffectTargets(targetNo);
			if( targetList != null )
			{
				// エフェクトを発生させるポイントがない場合は体の中心から発生させる
				if( targetList.Count == 0 ) {
					targetList.Add(target.ViewObject.transform);
				}
				foreach( Transform targetTransform in targetList ){
					Effect e = Effect.Create( effectName, 11, targetTransform );
					if( e != null && !e.IsChild ) {
						e.transform.position = targetTransform.position;
						e.transform.eulerAngles = targetTransform.eulerAngles;
					}
				}
			}
		}
	}
	
	void updateComboTarget()
	{
		comboTargets = null;
		// Allies collect living enemies and enemies collect living allies.
		foreach( BattleMember member in battleData.Members ) {
			if( member.IsAlive ) {
				if( ( IsAlly && member.IsEnemy ) || ( IsEnemy && member.IsAlly ) ) {
					if( comboTargets == null ) {
						comboTargets = new List<BattleMember>();
					}
					comboTargets.Add( member );
				}
			}
		}
	}
	int comboTargetCount
	{
		get {
			return ( comboTargets != null ) ? comboTargets.Count : 0;
		}
	}
	bool isExistComboTarget
	{
		get {
			return ( comboTargetCount > 0 );
		}
	}
	BattleMember attackTarget
	{
		get {
			return ( attackTargets != null && attackTargets.Count > 0 ) ? attackTargets[ 0 ] : null;
		}
	}
	/// <summary>
	/// For an attacking ally the check depends on the target's row. For an attacking enemy it
	/// depends only on the attacker's own row, so a back-row enemy with a short skill has no
	/// targets at all. Long range always succeeds for a non-null target.
	/// </summary>
	bool isInRange( SkillRange range, BattleMember target )
	{
		if( target != null ) {
			if( IsAlly ) {
				switch( range ) {
				case SkillRange.ShortSingle:
				case SkillRange.ShortAll:
					return target.IsEnemyFront;
				case SkillRange.MiddleSingle:
				case SkillRange.MiddleAll:
					return target.IsEnemyFront || target.IsEnemyMiddle;
				case SkillRange.LongSingle:
				case SkillRange.LongAll:
					return true;
				}
			}
			else {
				switch( range ) {
				case SkillRange.ShortSingle:
				case SkillRange.ShortAll:
					if( IsEnemyFront ) {
						return true;
					}
					break;
				case SkillRange.MiddleSingle:
				case SkillRange.MiddleAll:
					if( IsEnemyFront || IsEnemyMiddle ) {
						return true;
					}
					break;
				case SkillRange.LongSingle:
				case SkillRange.LongAll:
					return true;
				}
			}
		}
		return false;
	}
	void updateAttackTargets()
	{
		attackTargets = null;
		// A guarding member gets no attack targets and loses its aim target.
		if( IsGuard == false ) {
			if( currentCombo.IsExist && isExistComboTarget ) {
				SkillRange range = currentCombo.Range;
				List<BattleMember> rangeTargets = comboTargets.FindAll( f => isInRange( range, f ) );
				if( rangeTargets != null && rangeTargets.Count > 0 ) {
					switch( range ) {
					case SkillRange.ShortSingle:
					case SkillRange.MiddleSingle:
					case SkillRange.LongSingle:
						attackTargets = new List<BattleMember>();
						if( IsAlly ) {
							// An ally's lock-on target wins when it is in range. Otherwise the aim
							// target is kept if it is still in range, or else a new one is chosen.
							if( battlePanel.LockOnTarget != null && rangeTargets.Contains( battlePanel.LockOnTarget ) ) {
								attackTargets.Add( battlePanel.LockOnTarget );
							}
							else {
								if( aimTarget != null ) {
									if( rangeTargets.Contains( aimTarget ) == false ) {
										aimTarget = null;
									}
								}
								if( aimTarget == null ) {
									// Damaged targets are preferred. With none damaged the choice
									// is random; with one it is that one. With several, the
									// diligence tier (30, 50, 70 or 100) decides between the
									// lowest HP percentage and a random pick. Allies without a
									// personality always pick at random.
									List<BattleMember> targets = rangeTargets.FindAll( f => f.IsFullHP == false );
									if( targets == null || targets.Count == 0 ) {
										aimTarget = rangeTargets[ UnityEngine.Random.Range( 0, rangeTargets.Count ) ];
									}
									else if( targets.Count == 1 ) {
										aimTarget = targets[ 0 ];
									}
									else {
										int percent = 0;
										PersonalityData personality = IsHuman ? GetHuman.WrapPersonality : null;
										if( personality != null ) {
											if( personality.IsDiligent3 ) {
												percent = 100;
											}
											else if( personality.IsDiligent2 ) {
												percent = 70;
											}
											else if( personality.IsDiligent1 ) {
												percent = 50;
											}
											else {
												percent = 30;
											}
										}
										bool isOptimize = ( percent < 100 ) ? ( ( UnityUtility.Random() % 100 ) < percent ) : true;
										if( isOptimize ) {
											targets.Sort( ( x, y ) => x.nowHPPersent - y.nowHPPersent );
											aimTarget = targets[ 0 ];
										}
										else {
											aimTarget = targets[ UnityEngine.Random.Range( 0, targets.Count ) ];
										}
									}
								}
								attackTargets.Add( aimTarget );
							}
						}
						else {
							// Enemies pick a random member in range every time and do not keep an
							// aim target.
							attackTargets.Add( rangeTargets[ UnityEngine.Random.Range( 0, rangeTargets.Count ) ] );
						}
						break;
					case SkillRange.ShortAll:
					case SkillRange.MiddleAll:
					case SkillRange.LongAll:
						attackTargets = rangeTargets;
						break;
					}
				}
				else {
					aimTarget = null;
				}
				return;
			}
		}
		aimTarget = null;
	}

	/// <summary>
	/// Fallback timer that ends the attack if the animation never finishes it, advanced by
	/// ProcAnimation.
	/// </summary>
	[System.NonSerialized]
	float attackTimerNow;
	[System.NonSerialized]
	float attackTimerLimit;
	[System.NonSerialized]
	bool isAttackTimer;
	[System.NonSerialized]
	int hitAttackCount;
	/// <summary>
	/// Rolled on the first skill of a combo and reused for the rest. The integer Random.Range
	/// excludes its upper bound, so the ranges are -10..9 and, in PvP, -30..29.
	/// </summary>
	[System.NonSerialized]
	int randomPowerCorrect;
	void startAttack()
	{
		// Ignores calls while an attack is already running.
		if( isAttackTimer ) {
			return;
		}
		// If the enemy rows shift, allies wait one second in a coroutine for the move to finish
		// and then try again.
		if( IsAlly && battleData.UpdateEnemyLocation() ) {
			battlePanel.StartCoroutine( waitUpdateEnemyLocation() );
			return;
		}
		// The fallback limit is the skill's EndTime divided by the animation speed. For example, 2
		// s at speed 1.25 gives 1.6 s. A non-positive result falls back to 10 s.
		float endTime = currentCombo.EndTime / attackAnimationSpeed;
		attackTimerLimit = ( endTime > 0f ) ? endTime : 10f;
		attackTimerNow = 0f;
		hitAttackCount = 0;
		// The guard flag is set from the skill before targeting, because updateAttackTargets
		// returns no targets while guarding.
		IsGuard = currentCombo.IsGuard;
		updateAttackTargets();
		if( attackTarget != null ) {
			// Destruct whose HP condition is not met is cancelled instead of performed.
			if( currentComboType == SkillType.Destruct && isEnableDestruct == false ) {
				cancelAttack();
				return;
			}
			if( isFirstCombo ) {
				if( !isPvp ) {
					randomPowerCorrect = UnityEngine.Random.Range( -10, 10 );
				}
				else {
					// 対人戦乱数ブースト
					randomPowerCorrect = UnityEngine.Random.Range( -30, 30 );
				}
			}
			// Each target is checked for a counter first, then a dodge, and is otherwise hit. For
			// single-target skills, a living teammate running a Scapegoat combo takes the hit and
			// is moved one unit from the target, in a direction derived from the target's yaw. If
			// several teammates qualify, the last one checked ends up in the slot.
			for( int i = 0; i < attackTargets.Count; i++ ) {
				BattleMember target = attackTargets[ i ];
				if( target != null ) {
					if( target.JudgeCounterAttack( this ) ) {
						target.setDefenseResult( defenseResults.Counter );
					}
					else if( target.JudgeDodgeAttack( this ) ) {
						target.setDefenseResult( defenseResults.Dodge );
					}
					else {
						target.setDefenseResult( defenseResults.Hit );
						if( currentCombo.IsSingleRange ) {
							List<BattleMember> guardTargets = ( target.IsAlly ) ? battleData.AllyMembers : battleData.EnemyMembers;
							if( guardTargets != null ) {
								foreach( BattleMember guardTarget in guardTargets ) {
									if( guardTarget.IsAlive ) {
										if( guardTarget != target && guardTarget.currentComboType == SkillType.Scapegoat ) {
											attackTargets[ i ] = guardTarget;
											guardTarget.setDefenseResult( defenseResults.Scapegoat );
											target.setDefenseResult( defenseResults.None );
											Vector3 position = target.GetPosition();
											float angle = 360 - target.ViewObject.transform.eulerAngles.y + 90;
											position.x += Mathf.Cos( angle * Mathf.Deg2Rad ) * 1f;
											position.z += Mathf.Sin( angle * Mathf.Deg2Rad ) * 1f;
											guardTarget.ViewObject.transform.position = position;
										}
									}
								}
							}
						}
					}
				}
			}
			// Attacker and first target turn to face each other over 0.5 s. The camera centres on
			// their midpoint only for the first skill of the combo.
			Vector3 selfPosition = ViewObject.transform.position;
			Vector3 targetPosition = attackTarget.ViewObject.transform.position;
			iTween.LookTo( ViewObject.gameObject, targetPosition, 0.5f );
			iTween.LookTo( attackTarget.ViewObject.gameObject, selfPosition, 0.5f );
			if( battlePanel.BattleCamera != null && isFirstCombo ) {
				Vector3 center = new Vector3( ( selfPosition.x + targetPosition.x ) * 0.5f, ( selfPosition.y + targetPosition.y ) * 0.5f, ( selfPosition.z + targetPosition.z ) * 0.5f );
				battlePanel.BattleCamera.SetCameraTargetPosition( center );
				battlePanel.BattleCamera.SetAttackState();
			}
			startAttackAnimation();
		}
		else if( IsGuard ) {
			initializeAngle();
			startAttackAnimation();
		}
		else {
			cancelAttack();
		}
	}
	IEnumerator waitUpdateEnemyLocation()
	{
		// 移動完了 1 秒
		yield return new WaitForSeconds( 1f );
		startAttack();
	}
	public void EscapeAnimation()
	{
		if( IsMonster && IsEscape ) {
			Monster monster = IsView ? ViewObject as Monster : null;
			if( monster != null && monster.IsFadeOut == false ) {
				monster.EscapeAnimation();
			}
		}
	}
	void startAttackAnimation()
	{
		if( isAnimationSkip == false ) {
			battlePanel.StartCoroutine( attackAnimation() );
		}
		else {
			battlePanel.StartCoroutine( skipAttackAnimation() );
		}
	}
	/// <summary>
	/// Waits in 0.1 s steps until the stand animation is playing. If the animation is the same as
	/// the previous skill's it restarts; otherwise it cross-fades over 0.2 s, or over 0.3 s for the
	/// first skill. Guards skip the animation but still start the timer.
	/// </summary>
	IEnumerator attackAnimation()
	{
		if( IsGuard == false ) {
			WaitForSeconds wait = new WaitForSeconds( 0.1f );
			while( isIdle == false ) {
				yield return wait;
			}
			string animationName = currentCombo.AnimationName;
			int layer = ViewObject.GetAnimationLayer();
			if( currentCombo.CameraType != SkillCamera.Types.None ) {
				battlePanel.CreateSkillCamera( currentCombo.CameraType, ViewObject.CameraTarget );
			}
			if( prevCombo.IsExist ) {
				if( animationName.Equals( prevCombo.AnimationName ) ) {
					ViewObject.AnimatorPlay( animationName, layer );
				}
				else {
					ViewObject.AnimatorCrossFade( animationName, 0.2f, layer );
				}
			}
			else {
				ViewObject.AnimatorCrossFade( animationName, 0.3f, layer );
			}
		}
		isAttackTimer = true;
		ViewObject.Animator.speed = attackAnimationSpeed;
	}
	const float attackAnimationSpeedMin = 0.75f;
	const float attackAnimationSpeedMax = 1.5f;
	/// <summary>
	/// Computed as 0.75 + param / 255 × 0.75 and clamped to 0.75..1.5. For example, a param of 102
	/// gives 1.05, and 255 reaches the 1.5 cap.
	/// </summary>
	float attackAnimationSpeed
	{
		get {
			return UnityUtility.Range( attackAnimationSpeedMin, attackAnimationSpeedMax, attackAnimationSpeedMin + ( WeaponParamNow / 255f * attackAnimationSpeedMin ) );
		}
	}
	/// <summary>
	/// In skip mode the attack ends after 0.5 s, and endAttack's catch-up loop applies every hit.
	/// </summary>
	IEnumerator skipAttackAnimation()
	{
		yield return new WaitForSeconds( 0.5f );
		endAttack();
	}
	/// <summary>
	/// Marks every hit as done so endAttack applies no damage.
	/// </summary>
	void cancelAttack()
	{
		hitAttackCount = currentComboHitCount;
		endAttack();
	}
	void endAttack()
	{
		isAttackTimer = false;
		// When this member's own result is Counter, its combo is cleared and nothing else runs,
		// including endCombo.
		if( getDefenseResult() == defenseResults.Counter ) {
			clearCombo();
			return;
		}
		if( attackTarget != null ) {
			// Applies any hits the animation events did not trigger, so skipped or timed-out
			// animations still deal every hit.
			for( int i = hitAttackCount; i < currentComboHitCount; i++ ) {
				hitAttack();
			}
		}
		ViewObject.Animator.speed = 1f;
		battlePanel.RemoveSkillCamera();
		if( currentCombo.IsExist && attackTargets != null ) {
			bool isClearCombo = false;
			// Each target that countered deals damage back to this member, where Percentage uses
			// this member's own HP. Scapegoat targets return to their slot and facing.
			foreach( BattleMember target in attackTargets ) {
				if( target != null ) {
					if( target.getDefenseResult() == defenseResults.Counter ) {
						isClearCombo = true;
						int power;
						int damage;
						if( currentCombo.Type == SkillType.Percentage ) {
							power = (int)( nowHP * currentCombo.EffectValue );
							damage = Damage( power );
						}
						else {
							power = getAttackPower( currentCombo, comboIndex );
							damage = Damage( power, currentCombo.Attribute, 0f );
						}
						battlePanel.AddDamageCell( this, -damage, false, BattlePanel.DamageType.Counter );
					}
					else if( target.getDefenseResult() == defenseResults.Scapegoat ) {
						target.UpdatePosition();
						target.initializeAngle();
					}
				}
			}
			// A Destruct that fired deals damage equal to the member's current HP to itself.
			if( currentCombo.Type == SkillType.Destruct && isEnableDestruct ) {
				int power = NowHP;
				int damage = Damage( power );
				battlePanel.AddDamageCell( this, -damage, false, BattlePanel.DamageType.None );
				isClearCombo = true;
			}
			if( isClearCombo ) {
				clearCombo();
			}
		}
		// Death animations run after all damage is applied, then the opponent list is rebuilt
		// without the dead.
		if( comboTargets != null ) {
			foreach( BattleMember target in comboTargets ) {
				if( target.IsDead ) {
					target.dieAnimation();
				}
			}
		}
		if( IsDead ) {
			dieAnimation();
		}
		updateComboTarget();
		
		if( currentCombo.IsExist ) {
			switch( currentCombo.Type ) {
			// 逃走
			case SkillType.Escape:
				// A monster escapes when EffectValue is at least a random 0..1 roll, so 0.4
				// succeeds about 40% of the time. nowHP is zeroed directly, without the HP setter.
				if( Data.IsMonster && !IsEscape ) {
					bool isEscaped = currentCombo.EffectValue >= UnityEngine.Random.Range( 0f, 1f );
					if( isEscaped ) {
						condition = Conditions.Escape;
						nowHP = 0;
					}
				}
				break;
			}
			addSkillExp( currentCombo.Slot, weaponRarity );
			
			// 連続攻撃に入る
			if( IsAlive && isNextCombo && isExistComboTarget && IsGuard == false ) {
				// Moves to the next skill while this member lives, opponents remain and it is not
				// guarding.
				comboIndex++;
				startAttack();
			}
			else {
				endCombo();
			}
		}
		else {
			endCombo();
		}
	}
	void hitAttack()
	{
		// Counts hits up to the skill's hit count and ignores calls after that. Guard skills never
		// deal damage here.
		if( IsGuard == false ) {
			if( hitAttackCount < currentComboHitCount ) {
				hitAttackCount++;
			}
			else {
				return;
			}
			if( currentCombo.IsAttack ) {
				int power = getAttackPower( currentCombo, comboIndex );
				for( int i = 0; i < attackTargets.Count; i++ ) {
					BattleMember target = attackTargets[ i ];
					if( target == null ) {
						continue;
					}
					if( target.getDefenseResult() == defenseResults.Hit || target.getDefenseResult() == defenseResults.Scapegoat ) {
						bool isCritical;
						bool properGuardBreak = false;
						if( currentCombo.IsEnableCritical ) {
							// A critical hit happens when a 0..99 roll is under the skill's
							// critical plus the weapon's critical.
							isCritical = UnityEngine.Random.Range( 0, 100 ) < currentCombo.Critical + weaponCritical;
						}
						else {
							isCritical = false;
						}
						int damage;
						// Percentage takes EffectValue of the target's current HP. Destruct uses
						// power from getAttackPower. Both skip defense and attributes by calling
						// the one-argument Damage.
						if( currentCombo.Type == SkillType.Percentage || currentCombo.Type == SkillType.Destruct ) {
							if( currentCombo.Type == SkillType.Percentage ) {
								power = (int)( target.nowHP * currentCombo.EffectValue );
							}
							damage = target.Damage( power );
						}
						else {
							// On a critical, damage is multiplied by the skill's EffectValue2.
							damage = target.Damage( power, currentCombo.Attribute, isCritical ? currentCombo.EffectValue2 : 0f );
							switch( currentCombo.Type ) {
							case SkillType.Drain:
								// Drain heals this member by the damage times EffectValue2, passed
								// through Heal.
								int heal = Heal( damage * CurrentCombo.EffectValue2 );
								if( heal > 0 ) {
									battlePanel.AddDamageCell( this, heal, false, BattlePanel.DamageType.None );
								}
								break;
							case SkillType.GuardBreak:
								// A critical GuardBreak against a guarding target shows as a
								// break. If the target is running Guard or AttackGuard, its combo
								// is cleared and it is marked Hit.
								if( isCritical && target.IsGuard ) {
									properGuardBreak = true;
									if( ( target.currentComboType == SkillType.Guard || target.currentComboType == SkillType.AttackGuard ) ) {
										target.clearCombo();
										target.setDefenseResult( defenseResults.Hit );
									}
								}
								break;
							}
						}
						BattlePanel.DamageType breakMode = BattlePanel.DamageType.None;
						if( properGuardBreak ) {
							breakMode = BattlePanel.DamageType.Break;
						}
						battlePanel.AddDamageCell( target, -damage, isCritical, breakMode );
						if( isCritical ) {
							if( isAnimationSkip == false ) {
								battlePanel.BattleCamera.StartShake( 0.05f, 0.002f );
							}
						}
					}
					else if( target.getDefenseResult() == defenseResults.Dodge ) {
						battlePanel.AddDamageCell( target, 0, false, BattlePanel.DamageType.None );
						target.ViewObject.AnimatorSetTrigger( "dodge" );
					}
					else if( target.getDefenseResult() == defenseResults.Counter && target.IsGuard )
					{
						// A counter from a guarding target marks this member Hit, plays the
						// target's skill animation, and aims the target back at this member with
						// its guard dropped.
						setDefenseResult( defenseResults.Hit );
						if( isAnimationSkip == false ) {
							target.ViewObject.AnimatorPlay( target.currentCombo.AnimationName, target.ViewObject.GetAnimationLayer() );
						}
						target.attackTargets = new List<BattleMember>();
						target.attackTargets.Add(this);
						target.IsGuard = false;
					}
				}
			}
			else if( currentCombo.Type == SkillType.Heal ) {
				float healValue = currentComboValue;
				// A single-range heal only heals this member. Otherwise allies heal every living
				// teammate.
				if( currentCombo.IsSingleRange ) {
					int healPower = Heal( healValue );
					battlePanel.AddDamageCell( this, healPower, false, BattlePanel.DamageType.None );
				}
				else {
					List<BattleMember> healers = IsAlly ? battleData.AllyMembers : battleData.EnemyMembers;
					if( healers != null ) {
						foreach( BattleMember healer in healers ) {
							if( healer != null && healer.IsAlive ) {
								// Enemies limit area heals by row: short range only reaches the
								// same row, and middle range skips front-to-back pairs.
								if( IsEnemy ) {
									if( currentCombo.IsShortRange ) {
										if( ( IsEnemyFront && !healer.IsEnemyFront ) || ( IsEnemyMiddle && !healer.IsEnemyMiddle ) || ( IsEnemyBack && !healer.IsEnemyBack ) ) {
											continue;
										}
									}
									else if( currentCombo.IsMiddleRange ) {
										if( ( IsEnemyFront && healer.IsEnemyBack ) || ( IsEnemyBack && healer.IsEnemyFront ) ) {
											continue;
										}
									}
								}
								int healPower = healer.Heal( healValue );
								battlePanel.AddDamageCell( healer, healPower, false, BattlePanel.DamageType.None );
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Set on each target when an attack starts and read when hits land. clearCombo and loading
	/// reset it to None.
	/// </summary>
	enum defenseResults
	{
		None,
		Hit,
		Dodge,
		Counter,
		Scapegoat,
	}
	[System.NonSerialized]
	defenseResults defenseResult = defenseResults.None;
	defenseResults getDefenseResult()
	{
		return defenseResult;
	}
	void setDefenseResult( defenseResults result )
	{
		defenseResult = result;
	}
	/// <summary>
	/// Chance = 0.05 × e^(0.01 × param difference) + weapon dodge% + dodge skill value × 1.2, 0.8
	/// or 1 by attribute − attacker hit%, clamped to 0..0.9. For example, 150 vs 100 gives about
	/// 0.082, plus 0.05 minus 0.10 is about 0.032. Members running a Counter skill never dodge.
	/// </summary>
	public bool JudgeDodgeAttack( BattleMember attacker )
	{
		bool dodge = false;
		if( ( currentCombo.IsExist == false || currentCombo.Type != SkillType.Counter/* 反撃中の敵には回避スキルは発動しない */ )
		   && attacker.CurrentCombo.IsExist && attacker.CurrentCombo.IsAttack ) {
			int selfParam = WeaponParamNow;
			int targetParam = attacker.WeaponParamNow;
			
			float skillDodge = ( currentCombo.IsExist && currentCombo.Type == SkillType.Dodge ) ? currentComboValue : 0f;
			SkillAttribute attackerAttribute = currentCombo.IsExist ? currentCombo.Attribute : SkillAttribute.None;
			float attributeCorrect;
			switch( SkillData.GetAttributeBonusType( attackerAttribute, attacker.CurrentCombo.Attribute ) ) {
			case SkillData.AttributeBonusType.Up:
				attributeCorrect = 1.2f;
				break;
			case SkillData.AttributeBonusType.Down:
				attributeCorrect = 0.8f;
				break;
			case SkillData.AttributeBonusType.None:
			default:
				attributeCorrect = 1f;
				break;
			}
			float basicChance = (float)( 0.05 * Math.Pow( Math.E, ( 0.01 * ( selfParam - targetParam ) ) ) );
			float attackerChance = attacker.CurrentCombo.Hit / 100f + attacker.weaponHit / 100f;
			float weaponChance = weaponDodge / 100f;
			float dodgeChance = UnityUtility.Range( 0f, 0.9f, basicChance + weaponChance + ( skillDodge * attributeCorrect ) - attackerChance );
			dodge = ( dodgeChance >= UnityEngine.Random.Range( 0f, 1f ) );
		}
		return dodge;
	}
	/// <summary>
	/// Requires this member's own Counter skill, a guard pose, both members in each other's range,
	/// and an attacker skill that allows counters. The chance is skill value + 0.002 × average
	/// difference − 0.4, 0 or 0.2 by attribute. For example, 0.5 + 0.04 − 0.2 = 0.34.
	/// </summary>
	public bool JudgeCounterAttack( BattleMember attacker )
	{
		bool counter = false;
		if( currentCombo.IsExist && currentCombo.Type == SkillType.Counter ) {
			if( attacker.CurrentCombo.IsExist && IsGuard ) {
				if( isInRange( currentCombo.Range, attacker ) &&
					attacker.isInRange( attacker.currentCombo.Range, this ) ) {
					if( attacker.CurrentCombo.IsCanCounter ) {
						float comparisonParam = ( AverageValue3S - attacker.AverageValue3S ) * 0.002f;
						float attributeCorrect;
						switch( SkillData.GetAttributeBonusType( currentCombo.Attribute, attacker.CurrentCombo.Attribute ) ) {
						case SkillData.AttributeBonusType.Up:
							attributeCorrect = 0.4f;
							break;
						case SkillData.AttributeBonusType.Down:
							attributeCorrect = 0f;
							break;
						case SkillData.AttributeBonusType.None:
						default:
							attributeCorrect = 0.2f;
							break;
						}
						float skillDodge = currentComboValue;
						float counterChance = UnityUtility.Range( 0f, 0.9f, skillDodge + comparisonParam - attributeCorrect );
						counter = ( counterChance >= UnityEngine.Random.Range( 0f, 1f ) );
					}
				}
			}
		}
		return counter;
	}
	/// <summary>
	/// Outside PvP: (weapon + skill + random) × (param / 384)² × combo coefficient. For example, 50
	/// + 30 with param 192 gives 80 × 0.25 = 20, and the third position with bonus 8 gives 21. PvP
	/// multiplies weapon power by 5 for SP skills and uses a halved, boosted linear formula.
	/// Negative power becomes 0 before the amulet bonus.
	/// </summary>
	int getAttackPower( SkillData skill, int comboCount )
	{
		if( skill.IsExist ) {
			if( skill.Type == SkillType.Destruct && isEnableDestruct ) {
				// Destruct power grows with lost HP measured from base maxHP, not from the
				// amulet-raised MaxHP.
				return (int)( ( maxHP - nowHP ) * currentCombo.EffectValue );
			}
			float skillValue = skill.IsExist
									? ( isEvent == false )
										? skill.EffectValue
										: skill.EventEffectValue
									: 0f;
			if( skillValue <= 0f ) {
				skillValue = 1f;
			}
			int skillParam = getSkillAttributeParam( skill.Attribute );
			int weaponPower = this.weaponPower;
			if( weaponPower <= 0 ) {
				weaponPower = 1;
			}
			float comboCoefficient = 1f + ( GetComboBonus( comboCount ) / 100f );
			int attackPower;
			if( !isPvp ) {
				attackPower = (int)( ( weaponPower + skillValue + randomPowerCorrect ) * Mathf.Pow( (float)skillParam / 384f, 2 ) * comboCoefficient );
			}
			else {
				if( skill.IsExist && skill.IsSpSkill ) {
					weaponPower *= 5;
				}
				attackPower = (int)( ( weaponPower + skillValue + ( randomPowerCorrect * 1.1f ) + ( skillParam / 5f ) ) * comboCoefficient * pvpBoostValue / 2f );
			}
			if(attackPower<0){attackPower=0;}
			if( Amulet.IsExist ) {
				attackPower = (int)( attackPower * ( 1 + ( Amulet.EffectValue / 100f ) ) );
			}
			return attackPower;
		}
		return 0;
	}
	/// <summary>
	/// Only Guard and Scapegoat skills (effect or event value) and AttackGuard (EffectValue2) add
	/// to defense. Outside PvP, weapon defense 40 plus 20 at param 192 gives 60 × 0.5 = 30.
	/// </summary>
	int getDefensePower( SkillData skill, int defenseParam )
	{
		float skillValue = 0f;
		int weaponDefense = this.weaponDefense;
		if( weaponDefense <= 0 ) {
			weaponDefense = 1;
		}
		if( skill.IsExist ) {
			if( skill.Type == SkillType.Guard || skill.Type == SkillType.Scapegoat ) {
				skillValue = ( isEvent == false ) ? skill.EffectValue : skill.EventEffectValue;
			}
			else if( skill.Type == SkillType.AttackGuard ) {
				skillValue = skill.EffectValue2;
			}
		}
		int defensePower;
		if( !isPvp ) {
			defensePower = (int)( ( weaponDefense + skillValue ) * ( defenseParam / 384f ) );
		}
		else {
			defensePower = (int)( ( weaponDefense + ( skillValue * 2f ) + ( defenseParam / 20f ) ) * pvpBoostValue );
		}
		if(defensePower<0){defensePower=0;}
		if( Amulet.IsExist ) {
			defensePower = (int)( defensePower * ( 1 + ( Amulet.EffectValue / 100f ) ) );
		}
		return defensePower;
	}
	/// <summary>
	/// A guard skill defends with its own attribute and parameter; otherwise the weapon's attribute
	/// and the average parameter are used. For example, power 60 with an Up bonus gives 72 − 30 =
	/// 42, and an average of 100 adds 60 × 25 / 100 = 15, for 57. A critical multiplies the total,
	/// and the one-argument Damage applies it.
	/// </summary>
	public int Damage( int attackPower, SkillAttribute attackAttribute, float criticalEnhance )
	{
		SkillData skill = currentCombo;
		SkillAttribute defenseAttribute;
		int defenseParam;
		if( skill.IsExist && skill.IsGuard ) {
			defenseAttribute = skill.Attribute;
			defenseParam = getSkillAttributeParam( defenseAttribute );
		}
		else {
			defenseAttribute = weaponAttribute.GetSkillAttribute();
			defenseParam = getSkillAttributeParam( SkillAttribute.None );
		}
		int defensePower = getDefensePower( skill, defenseParam );
		float attributeCorrect;
		SkillData.AttributeBonusType attributeBonusType = SkillData.GetAttributeBonusType( attackAttribute, defenseAttribute );
		switch( attributeBonusType ) {
		case SkillData.AttributeBonusType.Up:
			attributeCorrect = 1.2f;
			break;
		case SkillData.AttributeBonusType.Down:
			attributeCorrect = 0.8f;
			break;
		case SkillData.AttributeBonusType.None:
		default:
			attributeCorrect = 1f;
			break;
		}
		int damage = (int)( ( attackPower * attributeCorrect ) - defensePower );
		if( damage <= 0 ) {
			damage = 1;
		}
		int backDamage;
		int totalDamage;
		if( !isPvp ) {
			backDamage = ( attackPower * 25 ) / AverageValue3S;
			totalDamage = damage + backDamage;
		}
		else {
			backDamage = ( attackPower / 10 );
			totalDamage = (int)( ( damage + backDamage ) / 2f );
		}
		if( criticalEnhance > 0f ) {
			totalDamage = (int)( totalDamage * criticalEnhance );
		}
		totalDamage = Damage( totalDamage );
		if( attributeBonusType == SkillData.AttributeBonusType.Up ) {
			showWeakness( attackAttribute );
		}
		return totalDamage;
	}
	/// <summary>
	/// At least 1 damage is applied. A survivor gains SP of √damage × base, where base is 1.5
	/// outside PvP and 1.2 in it, plus the enchant. For example, 49 damage gives 7 × 1.5 = 10.
	/// </summary>
	public int Damage( int damage )
	{
		if( damage <= 0 ) {
			damage = 1;
		}
		AddHP( -damage );
		if( IsAlive ) {
			float spBase = ( isPvp == false ) ? attackAnimationSpeedMax : 1.2f;
			spBase += enchantEffectValue( ItemType.BoostAddSp);
			float addSp = Mathf.Abs( Mathf.Sqrt( (float)damage ) * spBase );
			AddSP( (int)addSp );
		}
		return damage;
	}
	/// <summary>
	/// Values up to 1 are a fraction of MaxHP, so 0.3 of 200 heals 60; larger values heal that flat
	/// amount. Dead members get 0. The return value is the requested amount, before the HP clamp.
	/// </summary>
	public int Heal( float skillValue )
	{
		if( IsAlive == false ) {
			return 0;
		}
		int heal = 0;
		if( skillValue > 0f ) {
			if( skillValue <= 1f ) {
				heal = (int)( MaxHP * skillValue );
			}
			else {
				heal = (int)skillValue;
			}
			if( heal > 0 ) {
				AddHP( heal );
			}
		}
		return heal;
	}
	/// <summary>
	/// Read from the local save settings on every access.
	/// </summary>
	bool isAnimationSkip
	{
		get {
			return GameSystem.Instance.SaveDataInfo.BattleAnimationMode == GameSystem.LocalSaveData.AnimationMode.Skip;
		}
	}
	bool isIdle
	{
		get {
			return ViewObject.IsPlayingAnimation( "attack_stand" );
		}
	}
	void playIdleAnimation()
	{
		ViewObject.BattleStandAnimation();
	}
	/// <summary>
	/// Animation event handler. Calls outside a running attack are ignored.
	/// </summary>
	public void HitAttackEvent()
	{
		if( isAttackTimer == false ) {
			return;
		}
		hitAttack();
	}
	public void EndAttackEvent()
	{
	}
	public void ReplayAttackEvent()
	{
	}
	/// <summary>
	/// Called every frame. It ends the attack once the fallback limit passes.
	/// </summary>
	public void ProcAnimation()
	{
		if (isAttackTimer) {
			attackTimerNow += Time.deltaTime;
			if (attackTimerNow >= attackTimerLimit) {
				endAttack();
			}
		}
	}
	void dieAnimation()
	{
		// Dead allies in a dungeon take their map point's angle before falling.
		if( IsAlly && battleData.IsDungeon ) {
			ViewObject.transform.eulerAngles = Data.NowPoint.Angle;
		}
		ViewObject.DieAnimation( true );
		HideWeakness();
	}
	
	/// <summary>
	/// Outside PvP, a human's hand item counts as an amulet only if it is of Amulet type with a
	/// positive effect value. It raises MaxHP, attack and defense by that percentage.
	/// </summary>
	public ItemData Amulet
	{
		get {
			if( !isPvp ) {
				HumanData human = GetHuman;
				if( human != null ) {
					ItemData data = human.HandItem;
					if( data.IsExist && data.Type == ItemType.Amulet && data.EffectValue > 0f ) {
						return data;
					}
				}
			}
			return ItemData.None;
		}
	}
	/// <summary>
	/// Takes the amulet out of the hand and removes one from the inventory. It returns true only
	/// when that happened.
	/// </summary>
	public bool RemoveAmulet()
	{
		if( !isPvp ) {
			HumanData human = GetHuman;
			if( human != null ) {
				ItemData data = human.HandItem;
				if( data.IsExist && data.Type == ItemType.Amulet ) {
					human.RemoveHandItem( true );
					human.AddItem( data.Id, -1 );
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Returns 1 outside PvP or without an AreaController, which leaves the PvP formulas unscaled.
	/// </summary>
	float pvpBoostValue
	{
		get {
			if( isPvp ) {
				AreaController controller = AreaController.Instance;
				if( controller != null ) {
					return controller.GetPvpBoostValue( Data );
				}
			}
			return 1f;
		}
	}
	
	/// <summary>
	/// Only visible members get the panel. A living member shows its model and restores its guard
	/// pose from a loaded combo. A dead monster is hidden, and a dead human is shown lying down.
	/// Every visible member is then snapped into place and turned to face the other side.
	/// </summary>
	public void StartBattle( BattlePanel battlePanel )
	{
		if( IsView ) {
			this.battlePanel = battlePanel;
			Animal viewObject = ViewObject;
			if( IsAlive ) {
				
				viewObject.SetEnableModel(true);
				viewObject.BattleStartAnimation(battleData.MatchGroup);
				if (currentCombo.IsExist) {
					IsGuard = currentCombo.IsGuard || currentComboType == SkillType.AttackGuard;
				}
				else {
					IsGuard = false;
				}
			}
			else if (IsMonster) {
				viewObject.SetEnableModel(false);
			}
			else {
				viewObject.SetEnableModel(true);
				viewObject.DieAnimation(false);
			}
			UpdatePosition(0f);
			initializeAngle();
			UnityUtility.SetLayer( viewObject.gameObject, 11 );
		}
	}
	public void WinBattle()
	{
		// Victory animations are skipped in skip mode and in matches. Outside matches, the face
		// index depends on a boss fight or HP at or below 35%.
		if( IsAlive && IsView ) {
			if( !( isAnimationSkip || isMatch ) ) {
				ViewObject.SetWoundedAnimation( nowHPPersentF );
				ViewObject.BattleEndAnimation();
				
				HumanData humanData = GetHuman;
				if( humanData != null ) {
					if( isBoss ) {
						ViewObject.BossVictoryAnimation();
					}
					else {
						ViewObject.VictoryAnimation();
					}
				}
			}
			if( isMatch == false ) {
				if( isBoss ) {
					changeFace( 2 );
				}
				else if( nowHPPersent <= 35 ) {
					changeFace( 9 );
				}
				else {
					changeFace( 2 );
				}
			}
		}
	}
	public void EndBattle()
	{
		// Outside dungeons, the player in PvP reports the opponent id (0 without arena data) and
		// the turn count, and the view resets to unwounded. In dungeons the end animation only
		// runs in skip mode. Every visible member then drops its weapon and changes face and
		// layer.
		if( IsView ) {
			if( isDungeon == false ) {
				if(IsPlayer && isPvp){
					uint senderId=0;
					AreaController areaController= AreaController.Instance;
					if(areaController!=null && areaController.ArenaData!=null){
						senderId=areaController.ArenaData.EnemyId();
					}
					ValbenixKPI.SendArena( senderId, battleData.Turn );
				}
				ViewObject.SetWoundedAnimation( 1f );
				ViewObject.BattleEndAnimation();
			}
			else if( isAnimationSkip ){
				ViewObject.BattleEndAnimation();
			}
			ViewObject.RemoveWeapon();
			changeFace( 1 );
			UnityUtility.SetLayer( ViewObject.gameObject, 15 );
		}
	}
	
    /// <summary>
    /// Allocates the experience arrays sized by their enums if missing and zeroes them. It clears
    /// the caches, resets the combo (which needs battleData.Members) and restores the starting
    /// location and normal condition.
    /// </summary>
    public void Reset()
	{
		if( paramExps == null ) {
			paramExps = new int[ EnumUtility.Length< AnimalData.ParamCode >() ];
		}
		for( int i = 0; i < paramExps.Length; i++ ) {
			paramExps[ i ] = 0;
		}
		if( skillExps == null ) {
			skillExps = new int[ EnumUtility.Length< SkillSlot >() ];
		}
		for( int i = 0; i < skillExps.Length; i++ ) {
			skillExps[ i ] = 0;
		}
		cacheSkills = null;
		cacheWeapon = WeaponData.None;
		initCombo();
		location = originalLocation;
		aimTarget = null;
		condition = Conditions.Normal;
	}

    /// <summary>
    /// The write order must match the protected constructor exactly. The combo count fits in a byte
    /// because at most ComboMax skills are queued, and each SkillData writes its own data.
    /// </summary>
    public void Save5792()
	{
		SaveManager.Write( battleId );
		SaveManager.Write( who );
		SaveManager.Write( (byte)condition );
		SaveManager.Write( agility );
		SaveManager.Write( strength );
		SaveManager.Write( spirit );
		SaveManager.Write( nowHP );
		SaveManager.Write( maxHP );
		SaveManager.Write( nowCP );
		SaveManager.Write( nowSP );
		SaveManager.Write( maxSP );
		SaveManager.Write( originalLocation );
		SaveManager.Write( location );
		SaveManager.Write( comboIndex );
		SaveManager.Write( paramExps );
		SaveManager.Write( skillExps );
		if( comboList != null && comboList.Count > 0 ) {
			SaveManager.Write( (byte)comboList.Count );
			for( int i = 0; i < comboList.Count; i++ ) {
				comboList[ i ].Save5792();
			}
		}
		else {
			SaveManager.Write( (byte)0 );
		}
	}

    /// <summary>
    /// Reads a member from SaveManager's current position through the protected constructor.
    /// </summary>
    public static BattleMember Load5792()
	{
		return new BattleMember();
	}
	
	/// <summary>
	/// Starting HP is raised by the amulet percentage of base maxHP, so 150 of 200 with 25 becomes
	/// 200. The amulet check looks up the battle, so it must be findable. CP starts at MaxCP, and
	/// Reset runs last.
	/// </summary>
	public BattleMember( uint battleId, uint who, int nowHP, int maxHP, int nowSP, int maxSP, int agility, int strength, int spirit, BattleData.Location location )
	{
		this.battleId = battleId;
		this.who = who;
		originalLocation = this.location = (int)location;
		this.nowHP = nowHP;
		this.maxHP = maxHP;
		if( Amulet.IsExist ) {
			if( Amulet.EffectValue > 0f ) {
				this.nowHP = nowHP + (int)( maxHP * ( Amulet.EffectValue / 100f ) );
			}
		}
		this.nowSP = nowSP;
		this.maxSP = maxSP;
		this.agility = agility;
		this.strength = strength;
		this.spirit = spirit;
		nowCP = MaxCP;
		Reset();
	}
	
	/// <summary>
	/// Reads fields in the order Save5792 writes them, rebuilds the combo list and resets transient
	/// state. Opponent lists are not rebuilt here, and StartBattle restores the guard pose.
	/// </summary>
	protected BattleMember()
	{
		battleId = SaveManager.ReadUInt();
		who = SaveManager.ReadUInt();
		condition = (Conditions)SaveManager.ReadByte();
		agility = SaveManager.ReadInt();
		strength = SaveManager.ReadInt();
		spirit = SaveManager.ReadInt();
		nowHP = SaveManager.ReadInt();
		maxHP = SaveManager.ReadInt();
		nowCP = SaveManager.ReadInt();
		nowSP = SaveManager.ReadInt();
		maxSP = SaveManager.ReadInt();
		originalLocation = SaveManager.ReadInt();
		location = SaveManager.ReadInt();
		comboIndex = SaveManager.ReadInt();
		paramExps = SaveManager.ReadArrayInt();
		skillExps = SaveManager.ReadArrayInt();
		int comboCount = SaveManager.ReadByte();
		comboList = new List<SkillData>();
		if( comboCount > 0 ) {
			for( int i = 0; i < comboCount; i++ ) {
				comboList.Add( SkillData.Load5792() );
			}
		}
		cacheSkills = null;
		cacheWeapon = WeaponData.None;
		setDefenseResult( defenseResults.None );
		IsGuard = false;
		isAttackTimer = false;
		aimTarget = null;
	}
}
