/*
 * Tracks which accessory item is equipped in each accessory slot. dicCurrent maps the slot to an
 * item id, and a missing key counts as an empty slot. SetEquip validates an item, writes the entry
 * and returns the previous id. ModelName resolves a slot's model through a lazily built cache of
 * accessory master records. That cache is not serialized, and once it exists SetEquip keeps it in
 * step. Save5792 and Load5792 share one layout: a count byte, then a byte slot key and a uint item
 * id for each entry.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class AccessoryData
{
    //===================================================================
    //
    // コンストラクタ
    //
    //===================================================================
    public AccessoryData()
    {
        dicCurrent = null;
        dicMasterAccessory = null;
    }

    /// <summary>
    /// Copies only the equipped ids, into a new dictionary, so the two objects never share it. The
    /// cache starts null and is rebuilt on the next ModelName call.
    /// </summary>
    public AccessoryData(AccessoryData copy)
    {
        if (copy != null && copy.dicCurrent != null) {
            dicCurrent = new Dictionary<byte, uint>(copy.dicCurrent);
        }
        else {
            dicCurrent = null;
        }

        dicMasterAccessory = null;
    }

    //===================================================================
    //
    // 取得・設定
    //
    //===================================================================
    public uint GetCurrentEquip(AccessoryType aType)
    {
        // Keys are the slot enum cast to byte, matching how SetEquip and Load5792 write them. A
        // null dictionary or an absent slot reads as 0.
        if (dicCurrent != null) {
            byte key = (byte)aType;
            if (dicCurrent.ContainsKey(key)) {
                return dicCurrent[key];
            }
        }

        return 0;
    }
    
    // 現在装備アクセサリ設定。前の装備IDを返す。
    public uint SetEquip(AccessoryType aType, uint what)
    {
        MasterItem item;
        // A nonzero id whose item record is not an accessory is rejected with 0 and changes
        // nothing. An id with no item record at all passes this check with item left null.
        if (what != 0) {
            item = Master.GetItemRecord(what);
            if (item != null && item.Type != ItemType.Accessory) {
                return 0;
            }
        }
        else {
            item = null;
        }

        uint now = GetCurrentEquip(aType);
        // Only a real change touches the dictionaries. Re-equipping the same id just returns it.
        if (now != what) {
            if(dicCurrent == null) {
                dicCurrent = new Dictionary<byte, uint>();
            }

            // Unequipping deletes the key instead of storing 0, so Save5792 writes only occupied
            // slots.
            if (what == 0) {
                dicCurrent.Remove((byte)aType);
                if (dicMasterAccessory != null) {
                    dicMasterAccessory.Remove(aType);
                }
            }
            else {
                dicCurrent[(byte)aType] = what;

                // キャッシュを更新
                if (dicMasterAccessory != null && item == null) {
                    dicMasterAccessory.Remove(aType);
                }
                else if (dicMasterAccessory != null) {
                    uint accId = (uint)item.EffectValue;
                    MasterAccessory ma = Master.GetAccessoryRecord(accId);
                    if (ma != null) {
                        dicMasterAccessory[aType] = ma;
                    }
                    else {
                        // dicCurrent already holds the new id at this point, so this 0 result does
                        // not undo the equip.
                        return 0;
                    }
                }
            }
        }

        return now;
    }

    public uint SetEquip(MasterItem item)
    {
        // The slot comes from the first true flag in the order glass, shoulder, head, hip. A null
        // item, or one with none of these flags, returns 0 and changes nothing.
        if (item != null)
        {
            AccessoryType aType;
            if (item.IsGlass) {
                aType = AccessoryType.Glass;
            }
            else if (item.IsShoulder) {
                aType = AccessoryType.Shoulder;
            }
            else if (item.IsHead) {
                aType = AccessoryType.Head;
            }
            else if (item.IsHip) {
                aType = AccessoryType.Hip;
            }
            else {
                aType = AccessoryType.None;
            }

            if (aType != AccessoryType.None) {
                return SetEquip(aType, item.Id);
            }
        }

        return 0;
    }

    public string ModelName(AccessoryType aType)
    {
        if (dicCurrent != null) {
            // The cache is built in one pass over every equipped slot. Each item record is looked
            // up, then its accessory record through the item's EffectValue. Slots whose item is
            // not an accessory get no entry, so ModelName returns null for them.
            if (dicMasterAccessory == null) {
                dicMasterAccessory = new Dictionary<AccessoryType, MasterAccessory>();

                foreach (var record in dicCurrent) {
                    var mi = Master.GetItemRecord(record.Value);
                    if(mi != null && mi.Type == ItemType.Accessory) {
                        dicMasterAccessory[(AccessoryType)record.Key] = Master.GetAccessoryRecord((uint)mi.EffectValue);
                    }
                }
            }

            if (dicMasterAccessory != null && dicMasterAccessory.ContainsKey(aType)) {
                return dicMasterAccessory[aType].ModelName;
            }
        }

        return null;
    }



    //===================================================================
    //
    // セーブ＆ロード
    //
    //===================================================================
    // セーブ
    public void Save5792()
    {
        // A null or empty dictionary is saved as a single zero count byte. Load5792 turns that
        // back into a null dictionary.
        if (dicCurrent != null && dicCurrent.Count > 0) {
            SaveManager.Write((byte)dicCurrent.Count);
            foreach (var record in dicCurrent) {
                SaveManager.Write(record.Key);
                SaveManager.Write(record.Value);
            }
        }
        else {
            SaveManager.Write((byte)0);
        }
    }

    // ロード
    public static AccessoryData Load5792()
    {
        AccessoryData data = new AccessoryData();
        // Must read in Save5792's write order: a count byte, then a byte slot key and a uint item
        // id for each entry. The cache is left null to be rebuilt lazily.
        int count = SaveManager.ReadByte();
        if (count > 0) {
            data.dicCurrent = new Dictionary<byte, uint>();
            for (int i = 0; i < count; i++) {
                byte key = SaveManager.ReadByte();
                uint value = SaveManager.ReadUInt();
                data.dicCurrent[key] = value;
            }
        }

        return data;
    }



    //===================================================================
    //
    // Privateメンバ変数
    //
    //===================================================================
    protected Dictionary<byte, uint> dicCurrent;

    // アクセサリマスターキャッシュ
    [NonSerialized] private Dictionary<AccessoryType, MasterAccessory> dicMasterAccessory;
}
