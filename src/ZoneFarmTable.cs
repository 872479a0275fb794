/*
 * Represents a wheat table. The action it offers depends on the day, the time of day, the person's
 * costume and whether a drop record sits on the table. initialize looks up a Delivery drop on crop
 * days, or a Seed drop on plant days, at ItemPoint. GetActionType applies the rules and
 * GetActionName turns the result into display text.
 */
using UnityEngine;

//==========================================================================================
// 麦収穫台ゾーン
//==========================================================================================
public class ZoneFarmTable : Zone
{
    //======================================================================================
    // Enums
    //======================================================================================
    public enum ActionType
    {
        None,
        TakeWheat,
        DeliveryWheat,
        BuyWheatSeed,
        PutWheatSeed,
    }


    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneFarmTable() {}

    public ActionType GetActionType(HumanData humanData)
    {
        // Crop day is checked first, so when both the crop-day and plant-day flags hold, only the
        // crop-day rules apply.
        if (WorldData.SaveData.Today.IsWheatCropDay)
        {
            // 麦の収穫日
            if (humanData.IsFarmerCostume)
            {
                // 農家の人
                if (Info != null) {
                    return ActionType.TakeWheat;      // 麦が置いてあるなら受取
                }
            } else {
                // 一般の人
                if (Info == null && !WorldData.SaveData.Today.IsNight) {
                    return ActionType.DeliveryWheat;  // 麦がないなら納品
                }
            }
        }
        else if (WorldData.SaveData.Today.IsWheatPlantDay)
        {
            // 麦の作付け日
            if (humanData.IsFarmerCostume)
            {
                // 農家の人
                if (Info == null && !WorldData.SaveData.Today.IsNight) {
                    return ActionType.PutWheatSeed;     // 麦の種がないなら配置
                }
            } else {
                // 一般の人
                if (Info != null) {
                    return ActionType.BuyWheatSeed;      // 麦の種があるなら購入
                }
            }
        }

        // Every combination not matched above gives None, including days that are neither crop nor
        // plant days.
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
        case ActionType.TakeWheat:          return SystemText.ActionTakeWheat.GetText();
        case ActionType.DeliveryWheat:      return SystemText.ActionDeliveryWheat.GetText();
        case ActionType.BuyWheatSeed:       return SystemText.ActionBuyWheatSeed.GetText();
        case ActionType.PutWheatSeed:       return SystemText.ActionPutWheatSeed.GetText();
        }

        // None, or any unmapped type, gives a null action name.
        return null;
    }


    //======================================================================================
    // Protected Functions
    //======================================================================================

    protected override void initialize()
    {
        base.initialize();

        // On days that are neither crop nor plant days, Info is not assigned here.
        if (WorldData.SaveData.Today.IsWheatCropDay) {
            // 麦の収穫日は納品のドロップチェック
            Info = WorldData.DropData.Find(ItemPoint, DropData.Kind.Delivery);
        } else if (WorldData.SaveData.Today.IsWheatPlantDay) {
            // 麦の作付け日は種のドロップチェック
            Info = WorldData.DropData.Find(ItemPoint, DropData.Kind.Seed);
        }
    }

    /// <summary>
    /// The item marker is the child named "1".
    /// </summary>
    protected override Transform itemMarker { get { return transform.Find("1"); } }
}
