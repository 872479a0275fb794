/*
 * Works out which area this entrance leads into. LinkAreaName looks up the destination from the
 * current loaded area and this zone's Tag through WorldData.TagToEntranceArea, then keeps the
 * result for later reads.
 */
using UnityEngine;

//==========================================================================================
// 入り口ゾーン
//==========================================================================================
public class ZoneEntrance : Zone
{
    //======================================================================================
    // Values
    //======================================================================================

    private AreaName linkAreaName;       // リンク先のエリア


    //======================================================================================
    // Get & Set Functions
    //======================================================================================
    public AreaName LinkAreaName {
        get {
            // The lookup runs only while the stored value reports IsUnknown, so once an area is
            // resolved it is reused even if the current area changes later.
            if (linkAreaName.IsUnknown()) {
                linkAreaName = WorldData.TagToEntranceArea(WorldData.LoadCurrentAreaName, this.Tag);
            }
            return linkAreaName;
        }
    }  // 入場先のエリアを返す
}
