/*
 * Represents a furniture slot whose tag fixes a furniture category: wall, plant, window,
 * mantlepiece or tabletop. It checks whether an item, or the player's held item, fits that
 * category. It offers Pickup when furniture already sits here, or Store when the slot is free and
 * the player is premium or at home, and turns that into tag-specific text. On initialize it finds
 * the Interior drop at ItemPoint. If there is none, it moves a record found at the old marker's
 * point over to the current point.
 */
using UnityEngine;

//==========================================================================================
// 家具ゾーン
//==========================================================================================
public class ZoneInterior : Zone
{
    //======================================================================================
    // Enums
    //======================================================================================
    public enum ActionType
    {
        None,
        Store,
        Pickup,
    }


    //======================================================================================
    // Public Functions
    //======================================================================================

    public ZoneInterior() { }


    //======================================================================================
    // Get & Set Functions
    //======================================================================================

    protected override Transform itemMarker { get { return transform.Find("1"); } }
    /// <summary>
    /// Child "0" marks the previous position that initialize checks; child "1" is the current item
    /// marker.
    /// </summary>
    protected override Transform itemOldMarker { get { return transform.Find("0"); } }
    public override Transform LookMarker { get { return itemMarker; } }


    //======================================================================================
    // Override Functions
    //======================================================================================

    private MasterInterior.Category getCategory()
    {
        // Tags not listed here map to None, which blocks both category matching and Store.
        switch(Tag)
        {
            case WorldData.Tag.InteriorWall:            return MasterInterior.Category.Wall;
            case WorldData.Tag.InteriorPlant:           return MasterInterior.Category.Plant;
            case WorldData.Tag.InteriorWindow:          return MasterInterior.Category.Window;
            case WorldData.Tag.InteriorMantlepiece:     return MasterInterior.Category.Mantlepiece;
            case WorldData.Tag.InteriorTabletop:        return MasterInterior.Category.Tabletop;
            default:                                    return MasterInterior.Category.None;
        }
    }
    
    //--------------------------------------------------------------------------------------
    /// <summary>
    /// アイテムデータが家具アイテムかつこのタグの家具タイプかどうか判定
    /// </summary>
    /// 
    public bool CheckInteriorItemType(ItemData what)
    {
        // An item matches only if it is furniture, this zone's tag has a category, and the item's
        // master record has that same category.
        if (what.IsInterior) {
            MasterInterior.Category category = getCategory();
            if (category != MasterInterior.Category.None) {
                MasterInterior master = Master.GetInteriorRecord(what.Id);
                if (master != null && category == master.InteriorType) {
                    return true;
                }
            }
        }
        return false;
    }

    //--------------------------------------------------------------------------------------
    /// <summary>
    /// 主人公が持ってる家具がこのゾーンの家具タイプかどうか判定
    /// </summary>
    public bool IsMatchHandInterior(HumanData humanData)
    {
        // Runs the same test as CheckInteriorItemType, but only for the player and only when the
        // held item exists.
        if (humanData.IsPlayer)
        {
            ItemData hand = humanData.HandItem;
            if (hand.IsExist && hand.IsInterior) {
                MasterInterior.Category category = getCategory();
                if (category != MasterInterior.Category.None) {
                    MasterInterior master = Master.GetInteriorRecord(hand.Id);
                    if (master != null && category == master.InteriorType) {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    //--------------------------------------------------------------------------------------
    /// <summary>
    /// 行動タイプ取得
    /// </summary>
    public ActionType GetActionType(HumanData humanData)
    {
        // People who are not the player always get None.
        if (humanData.IsPlayer) {
            // 置いている定位置家具
            if (Info != null && Info.Item.IsExist) {
                // 片づける
                return ActionType.Pickup;
            }
            // 空いている定位置家具
            MasterInterior.Category category = getCategory();
            // Store needs a known category and premium status or being at home; the item in hand
            // is not checked here.
            if (category != MasterInterior.Category.None &&
                ((PremiumData.IsPremium) ||       // プレミアムのときはいつでも置ける
                 (humanData.IsArrivedHome)))         // 家にいるなら置ける
            {
                return ActionType.Store;
            }
        }
        return ActionType.None;
    }

    //--------------------------------------------------------------------------------------
    /// <summary>
    /// 行動名取得
    /// </summary>
    public override string GetActionName(HumanData humanData)
    {
        ActionType type = GetActionType(humanData);
        if (type != ActionType.None) {
            switch(Tag)
            {
                case WorldData.Tag.InteriorWall:        return (type == ActionType.Store) ?
                                                                    SystemText.ActionInteriorWallStore.GetText() :
                                                                    SystemText.ActionInteriorWallPickup.GetText();

                case WorldData.Tag.InteriorPlant:       return (type == ActionType.Store) ?
                                                                    SystemText.ActionInteriorPlantStore.GetText() :
                                                                    SystemText.ActionInteriorPlantPickup.GetText();

                case WorldData.Tag.InteriorWindow:      return (type == ActionType.Store) ?
                                                                    SystemText.ActionInteriorWindowStore.GetText() :
                                                                    SystemText.ActionInteriorWindowPickup.GetText();

                case WorldData.Tag.InteriorMantlepiece:  return (type == ActionType.Store) ?
                                                                    SystemText.ActionInteriorMantlepieceStore.GetText() :
                                                                    SystemText.ActionInteriorMantlepiecePickup.GetText();

                case WorldData.Tag.InteriorTabletop:    return (type == ActionType.Store) ?
                                                                    SystemText.ActionInteriorTabletopStore.GetText() :
                                                                    SystemText.ActionInteriorTabletopPickup.GetText();

                // Tags outside the five listed have category None, so Store cannot reach this
                // branch and only Pickup uses the generic text. The break falls through to the
                // base action.
                default:                                switch(type) {
                                                            case ActionType.Store:  return SystemText.ActionInteriorStore.GetText();
                                                            case ActionType.Pickup: return SystemText.ActionInteriorPickup.GetText();
                                                        }
                                                        break;
            }
        }

        // None, or any type without text, falls back to the base zone's action name.
        return base.GetActionName(humanData);
    }

    //--------------------------------------------------------------------------------------
    /*
    * 初期化
    */
    //--------------------------------------------------------------------------------------
    protected override void initialize()
    {
        base.initialize();

        // The current point is searched first; the old point is checked only when nothing is
        // found.
        Info = WorldData.DropData.Find(ItemPoint, DropData.Kind.Interior);
        if (Info == null && itemOldMarker != null) { // 前回のポイントでどっちを使うかの判定に使用する過去位置のマーカーがあると過去データを不正に変更するかもしれないのでマーカーで確認
            // ヒットしない場合は、古い座標から情報が見つからないかチェック
            DropData.DropInfo info = WorldData.DropData.Find(ItemOldPoint, DropData.Kind.Interior);
            if (info != null) {
                // 古い位置から見つかったのなら拾いましょう
                uint itemId = info.ItemId;
                // The record is moved from the old point to the current one. Info is looked up
                // again only if the move succeeds; otherwise it stays null.
                if (WorldData.DropData.RescuePointInterior(itemId, ItemOldPoint, ItemPoint)) {
                    Info = WorldData.DropData.Find(ItemPoint, DropData.Kind.Interior);
                }
            }
        }
    }
}
