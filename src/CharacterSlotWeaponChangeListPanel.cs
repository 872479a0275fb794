/*
 * Weapon choice list for a character slot, built on the general weapon change list. It removes
 * weapons already equipped by the player or by any non-player slot character, so one weapon cannot
 * be used twice. It then adds the slot's own default weapon when that weapon fits. slotPC is
 * stored before the base Initialize runs, because createDefaultWeapon reads it.
 */
using System;
using System.Collections.Generic;

using static SaveInfo;

/// <summary>
/// キャラクタースロット用武器選択リストパネル
/// </summary>
public class CharacterSlotWeaponChangeListPanel : WeaponChangeListPanel
{
    private SlotPC slotPC = null;   ///< スロット情報

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize(SlotPC slotPC, WeaponData equipWeapon, DecisionDelegate decisionDelegate = null, CloseDelegate closeDelegate = null)
    {
        this.slotPC = slotPC;
        this.Initialize(equipWeapon, SystemTextExt.GetText(SystemText.WeaponChange), decisionDelegate, closeDelegate);
    }

    /// <summary>
    /// 所持している武器リストの取得
    /// </summary>
    protected override List<WeaponData> getWeaponList()
    {
        List<WeaponData> itemList = base.getWeaponList();
        if (itemList != null)
        {
            // プレイヤー武器を省く
            itemList.RemoveAll(
                delegate (WeaponData f)
                {
                    // Removes every weapon whose id matches the player's equipped weapon id.
                    return (f.WeaponId == this.playerData.WeaponId);
                }
                );

            // スロット上の武器全て
            for (int i = 1; i <= WorldData.SaveData.LimitSlot; ++i)
            {
                HumanData hd = WorldData.SaveData.GetSlotWrapHuman(i);
                if (hd != null && hd.IsPlayer == false)
                {
                    itemList.RemoveAll(
                        delegate (WeaponData f)
                        {
                            return (f.WeaponId == hd.WeaponId);
                        }
                    );
                }
            }
        }
        else
        {
            // An empty list replaces a null base list, so the default weapon can still be offered.
            itemList = new List<WeaponData>();
        }
        
        // 初期武器
        WeaponData dw = this.createDefaultWeapon();
        if (dw.IsExist == true)
        {
            itemList.Add(dw);
        }

        return itemList;
    }

    /// <summary>
    /// デフォルトの武器を作成
    /// </summary>
    private WeaponData createDefaultWeapon()
    {
        uint weaponId = this.slotPC.DefaultWeaponId;
        // An id of 0 means the slot has no default weapon. The default is also left out when it is
        // already the selected weapon.
        if (weaponId != 0 && this.selectedWeaponId != weaponId)
        {
            WeaponData dw = new WeaponData(weaponId);
            if (dw.IsExist == true && dw.Attribute == this.currentAttribute)
            {
                // Marks the entry as the slot's default weapon. It is returned only when its
                // attribute matches currentAttribute; otherwise None is returned and nothing is
                // added.
                dw.DefaultMark = true;
                return dw;
            }
        }
        return WeaponData.None;
    }
}
