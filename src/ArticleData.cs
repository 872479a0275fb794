/*
 * Holds one owned thing as a kind (item, weapon or skill), a numeric id and a count, and looks up
 * its name, description and icon in the master record for that kind. An id of zero means empty:
 * None builds such a value, and for it every kind check is false and every master lookup is null.
 * The constructor forces weapons and skills to a count of one. Only items add the count to their
 * name.
 */
using UnityEngine;

[System.Serializable]
public struct ArticleData
{
  /// <summary>
  /// Zero is kept for "no article". IsExist tests only this field, so any nonzero id counts as
  /// present even if no master record matches it.
  /// </summary>
  private uint id;
  /// <summary>
  /// IDを取得します。
  /// </summary>
  public uint Id { get { return id; } }

  private ArticleType type;
  /// <summary>
  /// アイテムのタイプを取得します。
  /// </summary>
  public ArticleType Type { get { return type; } }

  /// <summary>
  /// アイテムかどうか
  /// </summary>
  public bool IsItem { get { return IsExist && this.type == ArticleType.Item; } }
  /// <summary>
  /// 武器かどうか
  /// </summary>
  public bool IsWeapon { get { return IsExist && this.type == ArticleType.Weapon; } }
  /// <summary>
  /// スキルかどうか
  /// </summary>
  public bool IsSKill { get { return IsExist && this.type == ArticleType.Skill; } }

  /// <summary>
  /// 新しいデータを生成します。
  /// </summary>
  /// <param name="type">アイテムのタイプを指定します</param>
  /// <param name="id">アイテムIDを指定します</param>
  /// <param name="count">数</param>
  public ArticleData(ArticleType type, uint id, int count = 1)
  {
    this.id = id;
    this.type = type;
    this.count = count;
    // Only counts above one are clamped. A zero or negative count is stored as given for every
    // kind, which is how None keeps its count of zero.
    if( this.count > 1 )
    {
      if( this.type == ArticleType.Weapon || this.type == ArticleType.Skill )
      {
        this.count = 1;
      }
    }
  }
  /// <summary>
  /// Only the constructor writes this field and there is no setter, so a different count means
  /// building a new value.
  /// </summary>
  private int count;
  /// <summary>
  /// 所持数を取得します。
  /// </summary>
  public int Count { get { return count; } }

  /// <summary>
  /// アイテムのマスターを返す
  /// </summary>
  public MasterItem Item { get { return IsItem? Master.GetItemRecord(id): null; } }

  /// <summary>
  /// 武器のマスターを返す
  /// </summary>
  public MasterWeapon Weapon { get { return IsWeapon? Master.GetWeaponRecord(id): null; } }

  /// <summary>
  /// スキルのマスターを返す
  /// </summary>
  public MasterSkill Skill { get { return IsSKill? Master.GetSkillRecord(id): null; } }

  /// <summary>
  /// 道具名を返す
  /// </summary>
  public string Name {
    // Goes through the master property for the kind, so an empty value or a missing record leaves
    // the result null. For example, an item with count 3 whose master name is "Potion" gives
    // "Potion×3", while a weapon or skill never shows a count.
    get {
      string ret = null;
      switch (this.type) {
        case ArticleType.Item:
          MasterItem item = Item;
          if (item != null) {
            ret = item.Name;
            if( count > 1 )
            {
              ret = ret + string.Format("×{0}", count);
            }
          }
          break;
        case ArticleType.Weapon:
          MasterWeapon weapon = Weapon;
          if (weapon != null) {
            ret = weapon.Name;
          }
          break;
        case ArticleType.Skill:
          MasterSkill skill = Skill;
          if (skill != null) {
            ret = skill.Name;
          }
          break;
      }
      return ret;
    }
  }

  /// <summary>
  /// 道具の説明を返す
  /// </summary>
  public string Description {
    // Uses the same dispatch as Name. Returns null when the value is empty, when the master record
    // is missing, or when the type is none of the three kinds.
    get {
      switch (this.type) {
        case ArticleType.Item:
          MasterItem item = Item;
          if (item != null) {
            return item.Description;
          }
          break;
        case ArticleType.Weapon:
          MasterWeapon weapon = Weapon;
          if (weapon != null) {
            return weapon.Description;
          }
          break;
        case ArticleType.Skill:
          MasterSkill skill = Skill;
          if (skill != null) {
            return skill.Description;
          }
          break;
      }
      return null;
    }
  }

  /// <summary>
  /// 道具の画像名を返す
  /// </summary>
  public string IconName {
    get {
      switch (this.type) {
        case ArticleType.Item:
          MasterItem item = Item;
          if (item != null) {
            // Items take their icon from the master's PictureName, while weapons and skills read
            // IconName.
            return item.PictureName;
          }
          break;
        case ArticleType.Weapon:
          MasterWeapon weapon = Weapon;
          if (weapon != null) {
            return weapon.IconName;
          }
          break;
        case ArticleType.Skill:
          MasterSkill skill = Skill;
          if (skill != null) {
            return skill.IconName;
          }
          break;
      }
      return null;
    }
  }

  /// <summary>
  /// 無の状態を返します。
  /// </summary>
  public static ArticleData None { get { return new ArticleData(ArticleType.Item, 0, 0); } }
  /// <summary>
  /// 存在確認
  /// </summary>
  public bool IsExist { get { return id != 0; } }
}
