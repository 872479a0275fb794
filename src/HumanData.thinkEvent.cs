/*
 * Chooses a villager's farm-event action on wheat harvest, fruit harvest and wheat planting days.
 * Villagers in farmer costume staff the event stations, while others join when they carry barley
 * or have seed to plant. Evening cut-offs by koku end the work. Travelers are left out on both
 * wheat days. Returns true only when a start method reports success.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public partial class HumanData : AnimalData
{
    private bool thinkFarmerEvent()
    {
        if (WorldData.SaveData.Today.IsWheatCropDay && !IsTraveler)
        {
            // 小麦収穫日
            if (IsFarmerCostume)
            {
                if (WorldData.SaveData.Today.IsMorning)
                {
                    // 午前
                    if (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.First)
                    {
                        return StartFreeMove(AreaName.area_farmstreet);
                    }
                }
                else if (WorldData.SaveData.Today.IsEvening)
                {
                    // 夕方
                    if (IsInactive || WorldData.SaveData.Today.ValueKoku == GameDate.Koku.Fourth)
                    {
                        // A costumed worker stops in the evening when inactive or at the fourth
                        // koku.
                        return false;
                    }
                }
                // After the first morning koku, a costumed worker who gets barley in hand takes it
                // to the granary, and otherwise goes to the farm table.
                if (SetHandBarley())
                {
                    return StartGranary();
                }
                return StartFarmTable();
            }
            else
            {
                // A villager without the costume stops from the third koku of the evening.
                if (WorldData.SaveData.Today.IsEvening && WorldData.SaveData.Today.ValueKoku >= GameDate.Koku.Third)
                {
                    // 夕方
                    return false;
                }
            }

            if (SetHandBarley())
            {
                // 村人用
                return StartFarmTable();
            }

            // Without barley, the villager harvests a ready wheat field found for them. If there
            // is none, they may head to arena 1 when TestGayaDD5 holds.
            List<GardenData> list = WorldData.FarmDatas.Find(this, GardenType.Wheat, GardenStage.Harvest);
            if (list != null && list.Count > 0)
            {
                return StartWheat();
            }

            if (TestGayaDD5() && StartFreeMove(AreaName.area_arena1))
            {
                return true;
            }
        }
        else if (WorldData.SaveData.Today.IsFruitCropDay)
        {
            // 果物収穫日
            if (IsFarmerCostume)
            {
                if (FruitData.IsEnable)
                {
                    // On fruit days an inactive farmer admin does nothing. Other costumed workers
                    // stock apples when holding item 941, pick fruit when holding 940, and
                    // otherwise fetch a basket.
                    if (CurrentJob == JobTitle.Index.FarmerAdmin && IsInactive)
                    {
                        return false;
                    }

                    if (IsHaveItem(941U))
                    {
                        return StartStockApple();
                    }

                    if (IsHaveItem(940U))
                    {
                        return StartFruit();
                    }

                    return StartBasket();
                }
            }
        }
        else if (WorldData.SaveData.Today.IsWheatPlantDay && !IsTraveler)
        {
            // 小麦を植えてよい日
            if (IsFarmerCostume)
            {
                if (WorldData.SaveData.Today.IsMorning)
                {
                    // 午前
                    if (WorldData.SaveData.Today.ValueKoku == GameDate.Koku.First)
                    {
                        return StartFreeMove(AreaName.area_farmstreet);
                    }
                }
                else if (WorldData.SaveData.Today.IsEvening)
                {
                    // 夕方
                    if (IsInactive || WorldData.SaveData.Today.ValueKoku == GameDate.Koku.Fourth)
                    {
                        return false;
                    }
                }
                return StartFarmTable();
            }
            else
            {
                // A villager holding item 100 plants in an unplanted wheat field found for them.
                if (IsHaveItem(100U))
                {
                    List<GardenData> list = WorldData.FarmDatas.Find(this, GardenType.Wheat, GardenStage.None);
                    if (list != null && list.Count > 0)
                    {
                        return StartWheat();
                    }
                }
                else
                {
                    // Without that item, the villager goes to the farm table from the second koku
                    // of the morning through the second koku of the evening.
                    if (
                        (WorldData.SaveData.Today.IsMorning && WorldData.SaveData.Today.ValueKoku >= GameDate.Koku.Second) ||
                        (WorldData.SaveData.Today.IsAfternoon || (WorldData.SaveData.Today.IsEvening && WorldData.SaveData.Today.ValueKoku <= GameDate.Koku.Second)))
                    {
                        return StartFarmTable();
                    }
                }
            }
        }
        return false;
    }
}
