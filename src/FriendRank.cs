/// <summary>
/// Relationship rank with another person, saved as a byte. The order is fixed by
/// FriendRankExt.GetLabel; each liking rank is followed by its disliking twin, so subtracting 2
/// steps a rank one tier down on the same side.
/// </summary>
public enum FriendRank
{
	Unknown,		// 未知
	Acquaintance,	// 知人
	DontLike,		// 苦手
	Friends,		// 友人
	Disagreeable,	// 不仲
	GoodFriend,		// 親友
	Rival,			// ライバル
	BestFriend,		// 大親友
	FreshLover,		// 恋人
	HandLover,
	KissLover,
	OldLover,
	Fiance,			// 婚約者
	Husband,		// 夫
}
