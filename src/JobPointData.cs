/// <summary>
/// 仕事ごとの職業ポイント
/// </summary>
public static class JobPointData
{
	/// <summary>
	/// Work kinds that earn job points; each needs a case in Value, or it earns nothing.
	/// </summary>
	public enum Type
	{
		Feed,				// エキス採取
		Fishing,			// 釣り
		Fodder,				// 牧草
		Garden,				// 家庭菜園
		GetWheatSeed,		// 小麦の種
		Herb,				// 薬草
		HerbGunner,			// 薬草（紅師）
		Milking,			// 乳しぼり
		Mine,				// 鉱石
		MineStriker,		// 鉱石（鍛冶屋）
		Mofu,				// モフの世話
		MofuKnight,			// モフの世話（騎士）
		Plant,				// 植物
		StarFlower,			// 星光茸
		TropicalBee,		// ハチ
		TropicalFlower,		// 熱帯の花
		TropicalFruit,		// 熱帯の果実
		Vegetable,			// 野菜
		Wheat,				// 小麦
		AtriumFlower1,		// アトリウム左
		AtriumFlower2,		// アトリウム右
	}

	/// <summary>
	/// Returns fixed points for each kind of work, and role-specific variants earn more than the
	/// plain kind, e.g. Herb gives 20 and HerbGunner 40. Both atrium flowers share the 40 case, and
	/// an unlisted value yields 0.
	/// </summary>
	public static int Value(Type type)
	{
		switch (type) {
		case Type.Feed:				return 20;
		case Type.Fishing:			return 30;
		case Type.Fodder:			return 20;
		case Type.Garden:			return 30;
		case Type.GetWheatSeed:		return 10;
		case Type.Herb:				return 20;
		case Type.HerbGunner:		return 40;
		case Type.Milking:			return 30;
		case Type.Mine:				return 20;
		case Type.MineStriker:		return 40;
		case Type.Mofu:				return 20;
		case Type.MofuKnight:		return 40;
		case Type.Plant:			return 20;
		case Type.StarFlower:		return 50;
		case Type.TropicalBee:		return 40;
		case Type.TropicalFlower:	return 40;
		case Type.TropicalFruit:	return 40;
		case Type.Vegetable:		return 30;
		case Type.Wheat:			return 30;
		case Type.AtriumFlower1:
		case Type.AtriumFlower2:	return 40;
		default:					return 0;
		}
	}
}
