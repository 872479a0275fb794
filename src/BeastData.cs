/*
 * Represents a single sacred-beast animal with fixed traits: living, neither male nor female,
 * medium scale, with no friend slots. It can never become a lover, fiance or husband. Beyond the
 * base animal data, its only saved field is its home area; its name is looked up lazily and not
 * serialized. ResetStartArea registers the beast in the world if needed and moves it to the beast
 * start area, updating the world's area and view lists around the move.
 */
using System;

[Serializable]
public class BeastData : AnimalData
{
    /// <summary>
    /// Stored as a ushort and cast back to AreaName by HomeArea.
    /// </summary>
    private ushort homeArea;

    [NonSerialized] private string name;

    public BeastData(GameDate today, AreaName home):
        base(today)
    {
        Tribe = AnimalData.TribeCode.SacredBeast;
        homeArea = (ushort)home;
    }

    protected BeastData():
        base(AnimalData.TribeCode.SacredBeast)
    {
        // Read in the position where Save5792 writes it, after the base data.
        homeArea = SaveManager.ReadUShort();
    }

    public uint BeastId
    {
        get { return AnimalId; }
    }

    public override bool IsLiving
    {
        get { return true; }
    }

    public override bool IsFemale
    {
        get { return false; }
    }

    public override bool IsMale
    {
        get { return false; }
    }

    public ProfileData.SexCode Isei
    {
        get { return ProfileData.SexCode.Unknown; }
    }

    protected override int limitFriendCount
    {
        get { return 0; }
    }

    public override string BaseName
    {
        get { return "SacredBeast"; }
    }

    public override string ModelName
    {
        get { return "sacred_beast"; }
    }

    public override AnimalData.ScaleSize GetScaleSize
    {
        get { return AnimalData.ScaleSize.M; }
    }

    public override float ArrivedGoalDistance
    {
        get { return 0.6f; }
    }

    public override AreaName HomeArea
    {
        get { return (AreaName)homeArea; }
    }

    public override string FullName
    {
        get { return Name; }
    }

    public override string Name
    {
        get
        {
            // Filled on first read from getInitialName and kept until Clean clears it.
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

	    // 改表が遅れると名前なしになるため、取得時に名前を設定
        name = null;
    }

    public void ResetStartArea()
    {
        // A beast missing from the world is added before being moved.
        if (!WorldData.IsExistAnimal(BeastId)) {
            WorldData.AddAnimal(this);
        }

        // An active beast is erased from view and taken out of its current area's list before the
        // area changes. It is then appended again so it is listed under the new area.
        if (IsActive) {
            WorldData.EraseAnimalView(this);
            WorldData.DeleteCurrentAreaAnimals(this);
        }

        NowArea = AreaData.BegBeastArea;
        OldArea = NowArea;

        if (IsActive) {
            WorldData.AppendCurrentAreaAnimals(this);
        }

        IsHide = false;
    }

    // セーブ
    public override bool Save5792()
    {

        // 派生先のセーブ
        if (base.Save5792()) {
            SaveManager.Write(homeArea);
            return true;
        }
        else {
            return false;
        }
    }

    // ロード
    public static BeastData LoadBeast5792()
    {
        return new BeastData();
    }
}
