/// <summary>
/// 武器のくじ引き
/// </summary>
public class FightGachaPanel : GachaPanel
{
	/// <summary>
	/// Only gachas whose IsGachaWeapon flag is set appear in this panel.
	/// </summary>
	protected override bool isTarget(MasterGacha gacha)
	{
		return gacha.IsGachaWeapon;
	}
}
