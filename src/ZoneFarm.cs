/*
 * Represents one farm block. The block number comes from the object's name. On initialize, it
 * attaches a ZoneGarden component to the soil marker of each garden in this block of the current
 * area. Its zone cell shows the name of the block's owner, read from the farm plate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ExtensionMethods;

//==========================================================================================
// 農場ゾーン
//==========================================================================================
public class ZoneFarm : Zone
{
    //======================================================================================
    // Values
    //======================================================================================
    private int blockNo = 0;    // ブロック番号


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    public int BlockNo{ get { return blockNo; } }


    //======================================================================================
    // Override Functions
    //======================================================================================

    protected override void initialize()
    {
        // Parses the text after the first underscore, so a name like "Farm_3" gives block 3. With
        // no underscore, IndexOf returns -1 and the whole name is parsed.
        blockNo = ((gameObject.name.Substring(gameObject.name.IndexOf("_") + 1)).ParseInt());

        List<GardenData> gardens = WorldData.CurrentAreaGardens.FindAll(f=>{ return (f.BlockNo == blockNo); });
        // When this block has no gardens, no ZoneGarden components are added and the base
        // initialize is not called.
        if (gardens != null && gardens.Count > 0)
        {
            // Sorts ascending by soil number, so soils 3, 1, 2 are set up in the order 1, 2, 3.
            gardens.Sort((a, b) => { return a.SoilNo - b.SoilNo; });
            foreach(var garden in gardens)
            {
                // Soil markers are children named by soil number; a garden whose marker is missing
                // gets no zone.
                Transform marker = transform.Find(garden.SoilNo.ToString());
                if (marker != null) {
                    ZoneGarden zone = marker.gameObject.AddComponent<ZoneGarden>();
                    zone.Initialize(garden);
                }
            }
            base.initialize();

        }
    }

    protected override void addZoneCell()
    {
        // 持ち主の名前を表示
        uint blockId = (uint)blockNo;
        List<GardenData> gardens = WorldData.CurrentAreaGardens;
        if (gardens != null && gardens.Count > 0)
        {
            GardenData data = gardens.Find(f=>{ return (f.BlockNo == blockNo); });
            // The type of the first garden found for this block decides the plate. House wheat and
            // house vegetable gardens always read plate 1; every other type uses the block number
            // as the plate id.
            switch(data.Type) {
            case GardenType.HouseWheat:
            case GardenType.HouseVegetable:
                blockId = 1;
                break;
            }
        }
        FarmData.FarmPlate plate = WorldData.FarmDatas.GetFarmPlateFromBlockId(WorldData.LoadCurrentAreaName, blockId);
        if (plate != null) {
            string name = plate.OwnerName;
            // A null owner name falls back to the empty-garden text, so an unowned plate still
            // gets a label.
            name = name ?? SystemText.GardenEmpty.GetText();
            if (!string.IsNullOrEmpty(name)) {
                initializeVisibleInCameraListener();
                addZoneCell(AtlasImage.None, name);
            }
        }
    }
}
