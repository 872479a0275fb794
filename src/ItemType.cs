/// <summary>
/// What an item does, parsed from the master by name; None comes first, so an unknown name reads
/// as None.
/// </summary>
public enum ItemType
{
	None,
	Generic,			// 汎用
	Food,				// 食べ物
	ImuFood,			// イムの餌
	StatusUp,			// 能力アップ
	Seed,				// 種
	GrowFarm,			// 成長促進
	Materials,			// 素材
	Jar1,				// 壺
	Jar2,
	Essence1,			// エキス
	Essence2,
	Mature,				// 熟成
	Delivery,			// 配達物
	Basket,				// カゴ
	Book,				// 本
	Interior,			// インテリア
	Costume,			// 衣装
	Accessory,			// アクセサリー
	Dye,				// 染料
	ImuDye,				// イムの染料
	Barber,				// 散髪
	Perfume,			// 香水
	Engage,				// 婚約指輪
	Toy,				// おもちゃ
	Personality,		// 性格変更
	CharacterSlot,		// キャラクター枠
	FatigueRecovery,	// 疲労回復
	FishingBait,		// 釣り餌
	MoveSpeed,			// 移動速度
	Summons,			// 召喚
	Skip,				// スキップ
	Rewind,				// 巻き戻し
	Annihilation,		// 殲滅
	Gacha,				// ガチャチケット
	Powerup,			// 強化
	Amulet,				// お守り
	Weapon,				// 武器
	Trap,				// 罠
	TrapAvoid,			// 罠回避
	EnemyAvoid,			// 敵回避
	StatusBoost,		// ステータスブースト
	ExpBoost,			// 経験値ブースト
	Regenerate,			// 復活
	BoostAddSp,			// 以下ブースト
	BoostAgility,
	BoostCharm,
	BoostJobPoint,
	BoostPCAgility,
	BoostPCSpirit,
	BoostPCStrength,
	BoostSpirit,
	BoostStrength,
	BusinessAcumen,		// 以下エンチャント
	ComboBonus,
	Defense,
	FishingRecovery,
	RecoveryCp,
	BattleRewardRetry,
	SpecializeOneHand,
	SpecializeTwoHand,
	SpecializeDuelWield,
}
