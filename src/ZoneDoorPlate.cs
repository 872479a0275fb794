/*
 * Links a door-plate zone to the house area behind it and answers which house it stands for, who
 * leads that house and whether an area is among its houses. The list is worked out on first use
 * from the tag and the current area's adjoining areas, then cached. Reload drops it so the next
 * read works it out again.
 */
using UnityEngine;

//==========================================================================================
// 表札ゾーン. 家の住人を見たり、空き家に引っ越したりする
//==========================================================================================
public class ZoneDoorPlate : Zone
{
    //======================================================================================
    // Values
    //======================================================================================

    protected AreaName[] targetHouses = null;   // 対象の家エリア


    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneDoorPlate(){}

    /// 家が替わった（引越し）ので対象を調べ直す.
    public void Reload()
    {
        targetHouses = null;
    }

    public AreaName GetTargetHouse(int index)
    {
        AreaName[] houses = TargetHouses;
        // An index out of range, or a plate with no house, gives unknown rather than throwing.
        if (houses != null && index >= 0 && index < houses.Length) {
            return houses[index];
        }
        return AreaName.unknown;
    }

    /// 家の主.
    public HumanData GetLeader(int index)
    {
        AreaName house = GetTargetHouse(index);
        // An index with no house gives unknown; the leader is looked up only when the area passes
        // IsEnable.
        return house.IsEnable() ? HouseLeader.GetLeader(house) : null;
    }

    public AreaName GetRandomTargetHouses()
    {
        AreaName[] houses = TargetHouses;
        if (houses != null && houses.Length > 0) {
            return houses[UnityUtility.RangeRandom(0, houses.Length)];
        }
        return AreaName.unknown;
    }

    public bool IsContainTargetHouses(AreaName area)
    {
        AreaName[] houses = TargetHouses;
        return houses != null && System.Array.IndexOf(houses, area) >= 0;
    }


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    // 対象の家エリアのリスト
    public virtual AreaName[] TargetHouses { get {
        // DoorPlate1..10 stand at the door of the area that Exit1..10 leads to.
        if (targetHouses == null) {
            // The nth door plate maps to the nth adjoining area: DoorPlate1 gives index 0, so
            // adjoining areas {A, B, C} make DoorPlate2's house B. A tag that is not a door plate,
            // or an index past the list, leaves targetHouses null, and the lookup then runs again
            // on every read.
            int index = (int)Tag - (int)WorldData.Tag.DoorPlate1;
            AreaName[] adjoins = LinkAreaData.GetAdjoin(WorldData.LoadCurrentAreaName);
            if (WorldData.IsDoorPlateTag(Tag) && adjoins != null && index < adjoins.Length) {
                targetHouses = new AreaName[] { adjoins[index] };
            }
        }
        return targetHouses;
    }}
}
