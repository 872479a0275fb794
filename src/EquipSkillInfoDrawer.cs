/*
 * Draws the player's active skill for Slot, on Start and on each Reflesh call.
 */
using UnityEngine;

/// <summary>
/// 装備しているスキル情報の描画
/// </summary>
public class EquipSkillInfoDrawer : SkillInfoDrawer
{
  public SkillSlot Slot;

  void Start()
  {
    Reflesh();
  }

  public void Reflesh()
  {
    Initialize(WorldData.PlayerData.GetActiveSkill(Slot));
  }
}
