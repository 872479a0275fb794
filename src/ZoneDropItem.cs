/*
 * Creates a zone for a dropped item and ties it to a DropData.DropInfo record. Create loads the
 * prefab through ResourceLoad.Etc. Initialize then stores the record, moves the object to the
 * record's point, resets its rotation and runs the base initialize. The Item, ItemId, Point and
 * Kind accessors read straight through Info, so they need Initialize to have run with a non-null
 * record.
 */
using UnityEngine;

//==========================================================================================
// きのみなどのドロップアイテムの置かれているゾーン. Humanにあたった時点で拾う
//==========================================================================================
public class ZoneDropItem : Zone
{
    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneDropItem(){}

    /// <summary>
    /// Returns null when info is null or the prefab cannot be loaded; otherwise the zone it returns
    /// is already initialized.
    /// </summary>
    public static ZoneDropItem Create(DropData.DropInfo info)
    {
        if (info != null) {
            GameObject obj = ResourceLoad.Etc("ZoneDropItem");
            if (obj != null) {
                ZoneDropItem zone = obj.GetComponent<ZoneDropItem>();
                zone.Initialize(info);
                return zone;
            }
        }
        return null;
    }

    public void Initialize(DropData.DropInfo info)
    {
        Info = info;
        // Point reads through Info, so the assignment above must come first; when the record has
        // no point, the prefab keeps its loaded position.
        if (Point != null) {
            transform.position = Point.Point;
        }
        transform.eulerAngles = Vector3.zero;
        initialize();
    }


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    public ItemData Item           { get { return Info.Item; } }
    public uint     ItemId         { get { return Info.ItemId; } }
    public GamePoint Point         { get { return Info.Point; } }
    public DropData.Kind Kind      { get { return Info.Kind; } }


    /// <summary>
    /// The item marker is the child named "itemMarker"; Find gives null when that child is absent.
    /// </summary>
    protected override Transform itemMarker { get { return transform.Find("itemMarker"); } }
}
