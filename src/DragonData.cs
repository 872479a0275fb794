/*
 * Represents the dragon opponent: a male, non-marrying animal whose home is the arena area. Its
 * parameters, weapon and skills come from one of three enemy master records, picked by a
 * challenger's stat average. Its name is a serialized field written to the save. PushDragon
 * stashes the world's dragon to a compressed file and PopDragon restores its stats, weapon and
 * skills from it, with IsEnemyPvP marking that a stash exists. As an NPC it stays hidden except
 * while visible during an event or battle pause.
 */
using System;

[Serializable]
public class DragonData : AnimalData
{
    private string name;

    private const string dragonsFilename = "ps_dragon";

    public DragonData(GameDate today):base(today)
    {
        Tribe = AnimalData.TribeCode.Dragon;
    }

    protected DragonData():base(AnimalData.TribeCode.Dragon)
    {
        // The name is read after the base data, mirroring Save5792.
        name = SaveManager.ReadString();
    }

    public uint DragonId
    {
        get { return AnimalId; }
    }

    public override bool IsLiving
    {
        get { return true; }
    }

    public override ProfileData.SexCode Sex
    {
        get { return ProfileData.SexCode.Male; }
    }

    public override bool IsFemale
    {
        get { return false; }
    }

    public override bool IsMale {
        get { return true; }
    }

    public ProfileData.SexCode Isei
    {
        get { return ProfileData.SexCode.Unknown; }
    }

    protected override int limitFriendCount
    {
        get { return 4; }
    }

    public override string BaseName
    {
        get { return "dragon"; }
    }

    public override string ModelName
    {
        get { return "dragon"; }
    }

    public override AnimalData.ScaleSize GetScaleSize
    {
        get { return AnimalData.ScaleSize.M; }
    }

    public override AreaName HomeArea
    {
        get { return AreaName.area_arena2; }
    }

    public override string FullName
    {
        get { return Name; }
    }

    public override string Name
    {
        get
        {
            // A null or empty name is replaced from getInitialName on read, so after Clean the
            // next read fetches it again.
            if(string.IsNullOrEmpty(name)) {
                name = getInitialName();
            }

            return name;
        }
    }

    public override bool IsCanEngagement
    {
        get { return false; }
    }

    public override bool IsCanLover
    {
        get { return false; }
    }

    public override bool SetLover(HumanData man)
    {
        return false;
    }

    public override bool SetFiance(HumanData man)
    {
        return false;
    }

    public override bool SetHusband(HumanData man, bool isCanCheck)
    {
        return false;
    }

    public override void Clean()
    {
        base.Clean();
	    name = null;
    }

    public void InitialyzeDragon(HumanData challenger)
    {
        if (challenger != null) {
            // A null challenger leaves the dragon unchanged.
            int average = challenger.AverageValue3S;
            InitialyzeDragon(average);
        }
    }

    public void InitialyzeDragon(int average)
    {
        uint enemyId;
        // Below 165 uses record 10000, 165 to 199 uses 10100, and 200 and up uses 10200. An
        // average of 180 picks 10100.
        if (average < 165) {
            enemyId = 10000u;
        }
        else if (average < 200) {
            enemyId = 10100u;
        }
        else {
            enemyId = 10200u;
        }

        var record = Master.GetEnemyRecord(enemyId);
        // If the record is missing, nothing is changed.
        if (record != null) {
            for (int i = 0; i < param.Length; i++) {
                int value;

                // Strength and Agility come from their own record fields. Every other parameter
                // index takes the record's Spirit.
                switch ((AnimalData.ParamCode)i) {
                case AnimalData.ParamCode.Strength:
                    value = (int)record.Strength;
                    break;
                case AnimalData.ParamCode.Agility:
                    value = (int)record.Agility;
                    break;

                default:
                    value = (int)record.Spirit;
                    break;
                }

                param[i] = new Param(value);
            }

            changeFlag = true;
            // Weapons are cleared first, so the dragon ends with only the record's weapon.
            RemoveWeaponAll();
            AddWeapon(record.WeaponId);

            // スキル
            foreach (SkillSlot slot in Enum.GetValues(typeof(SkillSlot))) {
                if (slot == SkillSlot.None) {
                    continue;
                }

                // Slots whose record skill id is 0 are left as they were.
                uint skillId = record.GetSkillId(slot);
                if(skillId > 0) {
                    AddSkill(skillId, slot);
                }
            }
        }
    }

    // アクション
    public override bool UpdateActionNPC(bool hide)
    {
        // While visible during an event or battle pause, it stays shown and returns true.
        // Otherwise it is erased from view and hidden, and false is returned.
        if (IsView) {
            if (IsEvent || WorldData.IsBattlePause) {
                // イベント時
                // ヒドゥンになると続きを再生できなくなるため掻き出しておく。
                return true;
            }
            else {
                WorldData.EraseAnimalView(this);
                IsHide = true;
            }
        }

        if (!IsHide) {
            IsHide = true;
        }

        return false;
    }

    // ドラゴンのデータをファイルに退避
    public static bool PushDragon()
    {
        var dragonData = WorldData.SaveData.DragonData;
        if (dragonData != null) {
            // The file is written only once per stash. A dragon already marked IsEnemyPvP counts
            // as success without rewriting, and a failed write leaves the flag false.
            if (!dragonData.IsEnemyPvP) {
                if (GameSystem.Instance.FileManager.WriteCompressObj(dragonsFilename, dragonData)) {
                    dragonData.IsEnemyPvP = true;
                    return true;
                }
            }
            else {
                return true;
            }
        }

        return false;
    }

    public static bool PopDragon()
    {
        var dragonData = WorldData.SaveData.DragonData;
        if (dragonData != null && dragonData.IsEnemyPvP) {
            // The flag is cleared before reading, so a null read still ends the stash and returns
            // false.
            dragonData.IsEnemyPvP = false;

            object savedObject = GameSystem.Instance.FileManager.ReadCompressObj(dragonsFilename);
            if (savedObject != null) {
                DragonData savedData = (DragonData)savedObject;

                // Parameters are rebuilt from the saved copy index by index, so both arrays must
                // have the same length.
                for (int i = 0; i < dragonData.param.Length; i++) {
                    dragonData.param[i] = new Param(savedData.param[i]);
                }

                changeFlag = true;
                dragonData.RemoveWeaponAll();
                dragonData.AddWeapon(savedData.Weapon.WeaponId);

                // スキルも対象にする
                foreach (SkillSlot slot in Enum.GetValues(typeof(SkillSlot))) {
                    if (slot == SkillSlot.None) {
                        continue;
                    }

                    // Only slots where the saved dragon has an existing skill with a nonzero id
                    // are re-added.
                    SkillData skillData = savedData.GetActiveSkill(slot);
                    if (skillData.IsExist) {
                        uint skillId = skillData.SkillId;
                        if(skillId > 0) {
                            dragonData.AddSkill(skillId, slot);
                        }
                    }
                }

                return true;
            }
        }

        return false;
    }

    // セーブ
    public override bool Save5792()
    {

        // 派生先のセーブ
        if (base.Save5792()) {
            // Written only after a successful base save, in the position the protected constructor
            // reads it.
            SaveManager.Write(name);
            return true;
        }
        else {
            return false;
        }
    }

    // ロード
    public static DragonData LoadDragon5792()
    {
        return new DragonData();
    }
}
