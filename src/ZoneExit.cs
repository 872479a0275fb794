/*
 * Finds this exit's destination, decides at initialization whether the exit should exist, and
 * shows the destination's name on its zone cell. initialize reads LinkAreaName, which is a cached
 * lookup through WorldData.TagToExitArea. It removes the zone for event dungeons and PvP areas
 * that are not currently open. Otherwise it calls addZoneCell, which labels the cell with
 * linkAreaNameText.
 */
using UnityEngine;

//==========================================================================================
// 出口ゾーン
//==========================================================================================
public class ZoneExit : Zone
{
    //======================================================================================
    // Values
    //======================================================================================
    private AreaName linkAreaName;       // リンク先のエリア


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    public AreaName LinkAreaName
    {
        get {
            // The lookup is cached the same way as the entrance zone: it runs only while the
            // stored area is unknown.
            if (linkAreaName.IsUnknown()) {
                linkAreaName = WorldData.TagToExitArea(WorldData.LoadCurrentAreaName, this.Tag);
            }
            return linkAreaName;
        }
    }  // 退場先のエリアを返す

    private string linkAreaNameText
    {
        get {
            AreaName area = LinkAreaName;
            // For a facility's entrance area, the label shows that facility's exit area instead.
            // When the player is already standing in that exit area, the entrance area's own name
            // is kept.
            if (area.IsEntranceArea()) {
                // 施設なら出口会場を返す
                AreaName exit = area.GetEntranceAreaExit();
                if (WorldData.PlayerData.NowArea != exit) {
                    area = exit;
                }
            }
            return area.GetAreaName();
        }
    }
    

    //======================================================================================
    // Override Functions
    //======================================================================================

    /// <summary>
    // 初期化
    /// </summary>
    protected override void initialize()
    {
        AreaName linkAreaName = this.LinkAreaName;
        // active is set to true when the zone must be removed. For an event dungeon, that happens
        // when there is no record or the record is outside its active date. For a PvP area, it
        // happens when there is no limited-event record, the event is not PvP, or it is not in its
        // holding period.
        bool active = false;
        if (linkAreaName.IsEventDungeon()) {
            // イベントダンジョンは日付が有効かどうかで表示を切り替える
            MasterDungeon record = Master.GetDungeonRecord(linkAreaName);
            if (record != null && record.IsActiveDate) {
                WorldData.CleanDungeonId5591(false);    // イベントダンジョンへの入り口ができたのでIDを数え直す
            } else {
                active = true;
            }
        } else if (linkAreaName.IsPvpArea()) {
            MasterLimitedEvent record = Master.GetLimitedEventRecord();
            if (record != null && record.IsPvp && record.IsHoldingPeriod) {
            } else {
                active = true;
            }
        }
        if (active) {
            // Deactivating the object and destroying this component means addZoneCell is never
            // reached for a removed exit.
            gameObject.SetActive(false);
            GameObject.Destroy(this);
        } else {
            addZoneCell();
        }
    }

    protected override void addZoneCell()
    {
        string name = linkAreaNameText;
        // A null or empty name leaves the zone with no cell and no camera-visibility listener.
        if (!string.IsNullOrEmpty(name)) {
            initializeVisibleInCameraListener();
            addZoneCell(AtlasImage.None, name);
        }
    }
}
