/*
 * Represents a feed spot. On initialize it looks up a Feed drop record at its item point. While no
 * feed is placed it offers the base action; once a record exists it offers no action.
 */
using UnityEngine;

//==========================================================================================
// エサゾーン
//==========================================================================================
public class ZoneFeed : Zone
{
    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneFeed(){}


    //======================================================================================
    // Override Functions
    //======================================================================================

    protected override void initialize()
    {
        base.initialize();
        
        // Info stays null when no feed record exists at ItemPoint, which keeps the base action
        // available.
        Info = WorldData.DropData.Find(ItemPoint, DropData.Kind.Feed);
    }

    public override string GetActionName(HumanData humanData)
    {
        if (Info == null) {
            // With feed already present, the method returns null so nothing more can be done here.
            return base.GetActionName(humanData);
        }
        return null;
    }

    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    protected override Transform itemMarker { get { return transform; } }
}
