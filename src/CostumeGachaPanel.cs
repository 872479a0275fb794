/// <summary>
/// 衣装(仕立て券)のくじ引き
/// </summary>
public class CostumeGachaPanel : GachaPanel
{
	protected override bool isTarget(MasterGacha gacha)
	{
		// Picks the tailor-ticket gachas, both the ordinary and the gold kind.
		return gacha.IsGachaTailor || gacha.IsGachaTailorGold;
	}
}
