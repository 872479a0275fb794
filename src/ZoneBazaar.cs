using UnityEngine;

//==========================================================================================
// 露店ゾーン. 品物を並べ、並んだ品物を買う
//==========================================================================================
public class ZoneBazaar : Zone
{
    //======================================================================================
    // Enums
    //======================================================================================
    public enum ActionType
    {
        None,
        Take,       // 自分の品物を引き取る
        Buy,        // 他人の品物を買う
        Put,        // 品物を並べる
    }


    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneBazaar(){}

    /// <summary>
    /// A stall with goods is bought from, or emptied by the one who put them there; an empty stall
    /// takes goods from an adult.
    /// </summary>
    public ActionType GetActionType(HumanData humanData)
    {
        if (Info != null) {
            return (Info.Owner == humanData.AnimalId) ? ActionType.Take : ActionType.Buy;
        }
        if (humanData.IsAdult) {
            return ActionType.Put;
        }
        return ActionType.None;
    }

    public override string GetActionName(HumanData humanData)
    {
        if (GetActionType(humanData) != ActionType.None) {
            return base.GetActionName(humanData);
        }
        return null;
    }


    //======================================================================================
    // Protected Functions
    //======================================================================================

    protected override void initialize()
    {
        // Base setup runs first so ItemPoint is ready for the drop lookup.
        base.initialize();

        Info = WorldData.DropData.Find(ItemPoint, DropData.Kind.Bazaar);
    }

    protected override Transform itemMarker { get { return findMarker("1"); } }
}
