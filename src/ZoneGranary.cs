/*
 * Represents a granary that offers actions only to people in farmer costume. A farmer takes wheat
 * seed on a plant day outside night, and delivers wheat at any other time. GetActionName turns
 * that into display text and returns null for everyone else.
 */
using UnityEngine;

//==========================================================================================
// 麦倉ゾーン 
//==========================================================================================
public class ZoneGranary : Zone
{
    //======================================================================================
    // Enums
    //======================================================================================
    public enum ActionType
    {
        None,
        TakeWheatSeed,
        DeliveryWheat,
    }

    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneGranary(){}

    public ActionType GetActionType(HumanData humanData)
    {
        if (humanData.IsFarmerCostume)
        {
            // 農家の人
            if (WorldData.SaveData.Today.IsWheatPlantDay &&
                !WorldData.SaveData.Today.IsNight)
            {
                return ActionType.TakeWheatSeed;      // 麦種取得
            }
            // Any other time gives a farmer DeliveryWheat, including night on a plant day and days
            // that are neither crop nor plant days.
            return ActionType.DeliveryWheat;  // 麦の収穫中
        }
        // People not in farmer costume never get an action here.
        return ActionType.None;
    }

    //--------------------------------------------------------------------------------------
    /**
    *   行動名取得.
    *   @param  humanData.IsFarmerCostume
    *   @return 行動名
    */
    //--------------------------------------------------------------------------------------
    public override string GetActionName(HumanData humanData)
    {
        switch (GetActionType(humanData))
        {
        case ActionType.TakeWheatSeed:      return SystemText.ActionTakeWheatSeed.GetText();
        case ActionType.DeliveryWheat:      return SystemText.ActionDeliveryWheat.GetText();
        }

        return null;
    }
}
