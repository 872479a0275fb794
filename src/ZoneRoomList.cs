/*
 * A door-plate variant that lists the houses reachable from an entrance area. On first read,
 * TargetHouses collects the home areas among the current area's adjoining areas and keeps them in
 * targetHouses.
 */
using UnityEngine;
using System.Collections.Generic;

//==========================================================================================
// ルームリストゾーン
//==========================================================================================
public class ZoneRoomList : ZoneDoorPlate
{
    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneRoomList(){}


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    // 対象の家エリアのリスト
    public override AreaName[] TargetHouses { get {
        // The list is built only while targetHouses is null. Outside an entrance area, or when
        // there is no adjoin list, it stays null and is checked again on every read.
        if (targetHouses == null) {
            AreaName area = WorldData.LoadCurrentAreaName;
            if (area.IsEntranceArea()) {
                AreaName[] adjoins = area.GetAdjoin();
                if (adjoins != null) {
                    List<AreaName> list = new List<AreaName>(adjoins);
                    // Walks backward so that removing an entry does not shift the entries not yet
                    // visited.
                    for (int i = list.Count - 1; i >= 0; --i) {
                        AreaName item = list[i];
                        if (!item.IsHomeArea()) {
                            list.Remove(item);
                        }
                    }
                    targetHouses = list.ToArray();
                }
            }
        }
        return targetHouses;
    }}
}
