/*
 * Defines world data for a battle monster whose stats, looks and equipment come from a master
 * enemy record chosen by enemyId. GetNewMonster reuses a stocked instance from the save data when
 * one exists, and EndOfUseMonster hands it back. Either way, initialyzeMonster resets position,
 * action, parameters, weapon and skills from the record. Only enemyId is saved; the record itself
 * is fetched again on demand.
 */
using UnityEngine;
using System;


[System.Serializable]
public class MonsterData : AnimalData
{
	private uint		enemyId;
	[NonSerialized]
	private MasterEnemy	masterEnemy;
	
	public MonsterData (uint enemyId, GameDate today, GamePoint point) : base (today) {
		initialyzeMonster (enemyId, today, point);
	}
	protected MonsterData () : base (TribeCode.Monster) {
		enemyId = SaveManager.ReadUInt ();
	}
	
	public MasterEnemy MasterEnemy {
		get {
			if (masterEnemy == null) {
				masterEnemy = Master.GetEnemyRecord (enemyId);
			}
			return masterEnemy;
		}
	}
	public override string Name {
		get {
			return MasterEnemy.Name;
		}
	}
	public int MaxHP {
		get {
			return MasterEnemy.Hp;
		}
	}
	public int MaxSP {
		get {
			return MasterEnemy.Sp;
		}
	}
	public override string ModelName {
		get {
			return MasterEnemy.ModelName;
		}
	}
	public override string TextureName {
		get {
			string	bN = ModelName;
			uint	tN = MasterEnemy.TextureId;
			if ((tN > 0) && (!string.IsNullOrEmpty (bN))) {
				// Example: ModelName "m" with TextureId 2 gives "m_2". A zero TextureId or an
				// empty model name yields null instead.
				return string.Format ("{0}_{1}", bN, tN);
			}
			return null;
		}
	}
	public override byte BodyColor {
		get {
			return MasterEnemy.Color;
		}
	}
	public override ScaleSize GetScaleSize {
		get {
			return MasterEnemy.Size;
		}
	}
	public EnemyType EnemyType {
		get {
			return MasterEnemy.Type;
		}
	}

	static public MonsterData GetNewMonster (uint  enemyId, GameDate today, GamePoint point) {
		MonsterData		ret = WorldData.SaveData.GetStockMonster ();
		if (ret != null) {
			ret.IsStockSave = false;
			// The recycled instance is fully re-initialized, so none of its earlier stats, weapons
			// or skills carry over.
			ret.initialyzeMonster (enemyId, today, point);
			changeFlag = true;
			return ret;
		}
		return new MonsterData (enemyId, today, point);
	}
	public void EndOfUseMonster () {
		if (WorldData.SaveData.AddStockMonster (this)) {
			changeFlag = true;
		}
	}

	void initialyzeMonster (uint enemyId, GameDate today, GamePoint point) {
		// バトルに入ったのでこれから行動を再開する為、初期化 
		lastActionDate = (today != null) ? new GameDate (today.Value) : null;
		OldArea = AreaName.unknown;
		nowPoint = point;
		WorldData.AppendAreaTraffic (nowPoint.Area);
		// 初期化終わり
		Tribe = TribeCode.Monster;
		ResetAction ();
		MasterEnemy		enemy = Master.GetEnemyRecord (enemyId);
		// If no record exists, enemyId and the cache keep their previous values, while position
		// and action are still reset.
		if (enemy != null) {
			this.enemyId = enemyId;
			masterEnemy = enemy;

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
			RemoveWeaponAll ();
			AddWeapon (enemy.WeaponId);
			RemoveSkillAll ();
			foreach (SkillSlot sl in Enum.GetValues(typeof(SkillSlot))) {
				if (sl == SkillSlot.None) {
					continue;
				}
				uint		skillId = enemy.GetSkillId (sl);
				if (skillId > 0) {
					AddSkill (skillId, sl);
				}
			}
			changeFlag = true;
		}
	}
	
	/// <summary>
	/// Monsters do not wander: any update takes the monster out of view and out of the world, and
	/// it reports false.
	/// </summary>
	override public bool UpdateActionNPC (bool hide) {
		if (IsView) {
			WorldData.EraseAnimalView (this);
		}
		WorldData.RemoveAnimal (this);
		return false;
	}

	override public bool IsCanDungeon {
		get {
			return IsLiving;
		}
	}

	override public void SetDungeonFlag (bool  value) {
		if (value) {
			setBasicFlags (animalFlags.Dungeon);
			setBasicFlags (animalFlags.NeedSaveBattle);
		} else {
			// Clearing leaves NeedSaveBattle set; only setting touches both flags.
			clrBasicFlags (animalFlags.Dungeon);
		}
		changeFlag = true;
		setDisableSimleSavePC ();
	}

	override public bool Save5792 () {
		if (base.Save5792 ()) {
			SaveManager.Write (enemyId);
			return true;
		}
		return false;
	}
	public static MonsterData LoadMonster5792 () {
		return new MonsterData ();
	}
}
