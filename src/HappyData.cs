/// <summary>
/// 出来事ごとの幸福度の増減
/// </summary>
public static class HappyData
{
	public enum Type
	{
		Talk60up,			// 会話（満足度↑）
		UpFriend,			// 仲良くなった
		DownFriend,			// 仲が悪くなった
		Marry,				// 結婚
		BrokenHeart,		// 失恋
		BadSmell,			// 臭い
		MatchLose,			// 試合に負けた
		Brushing,			// ブラッシング
		LadaFeed,			// ラダのえさ
		MilkingHigh,		// 乳しぼり（たくさん）
		MilkingLow,			// 乳しぼり（少し）
		MilkingMiss,		// 乳しぼり（失敗）
		DungeonStageClear,	// ステージ踏破
		DungeonAreaClear,	// ダンジョン踏破
		DungeonDead,		// ダンジョンで倒れた
	}

	/// <summary>
	/// Maps an event to a fixed happiness change: good events add and bad ones subtract, e.g. Marry
	/// gives +100 and BrokenHeart −60. A value outside the listed cases yields 0, so a new enum
	/// member has no effect until it gets a case here.
	/// </summary>
	public static int Value(Type type)
	{
		switch (type) {
		case Type.Talk60up:				return 20;
		case Type.UpFriend:				return 10;
		case Type.DownFriend:			return -10;
		case Type.Marry:				return 100;
		case Type.BrokenHeart:			return -60;
		case Type.BadSmell:				return -10;
		case Type.MatchLose:			return -20;
		case Type.Brushing:				return 10;
		case Type.LadaFeed:				return 10;
		case Type.MilkingHigh:			return 20;
		case Type.MilkingLow:			return 5;
		case Type.MilkingMiss:			return -10;
		case Type.DungeonStageClear:	return 10;
		case Type.DungeonAreaClear:		return 30;
		case Type.DungeonDead:			return -30;
		default:						return 0;
		}
	}
}
