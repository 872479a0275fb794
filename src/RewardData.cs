/*
 * Holds one reward entry (article kind, id, count, treasure-box kind) and derives its name and
 * point totals from Master records looked up by id. Point totals are the per-unit value times Num,
 * or 0 for non-items, non-positive counts or missing records. Save5792 and Load5792 use the same
 * fixed field order and widths (byte, uint, int, int), so they must change together.
 */
using System;

[Serializable]
public class RewardData
{ 
	public enum TreasureTypes
	{
		None = 0,
		Normal,
		Monster,
		Imu,
		ExpChest,
		FullExpChest,
	};

	private ArticleType type;   //  記事タイプ
    private uint id;            // 記事のID
    private int num;            // 個数
	private int treasureType;   // 宝箱のタイプ

	public RewardData( ArticleType type, uint id, int num, TreasureTypes treasureType )
    {
        this.type = type;
        this.id = id;
        this.num = num;
		// Stored as int so it is saved as an int, and cast back by TreasureType.
		this.treasureType = (int)treasureType;
    }

    public ArticleType Type { get { return type;} }

    public uint Id { get { return id; } }

    public int Num { get { return num; } set { num = value; } }

	public TreasureTypes TreasureType { get{ return (TreasureTypes)treasureType; } }

    /// <summary>
    /// Builds a new ArticleData on each access, so changing the result leaves this reward
    /// unchanged.
    /// </summary>
    public ArticleData Data { get { return new ArticleData( type, id, num ); } }

    public string GetName
    {
        get {
			switch( type ){
				case ArticleType.Item:{
					var item = Master.GetItemRecord( id );
					return item != null ? item.Name : null;
				}
				case ArticleType.Skill:{
					var skill = Master.GetSkillRecord( id );
					return skill != null ? skill.Name : null;
				}
				case ArticleType.Weapon:{
					var weapon = Master.GetWeaponRecord( id );
					return weapon != null ? weapon.Name : null;
				}
			}
			// Any other article type has no name here.
			return null;
		}
	}

	// 探索pt取得
	public int ExplorePoint{
		get{
			if( type == ArticleType.Item && Num > 0 ){
				var item = Master.GetItemRecord( Id );
				if( item != null && item.PointType == ItemPointType.Explore ){
					// For example, Point 5 and Num 3 gives 15.
					return (int)item.Point * Num;
				}
			}
			return 0;
		}
	}

    // イベントpt取得
	public int EventPoint
	{
		get {
			if( type == ArticleType.Item && Num > 0 ){
				var item = Master.GetItemRecord( Id );
				if( item != null ){
					// Unlike ExplorePoint, this does not check the item's point type.
					return (int)item.EventPoint * Num;
				}
			}
			return 0;
		}
	}

    public void Save5792()
	{
		SaveManager.Write( (byte)type );
		SaveManager.Write( id );
		SaveManager.Write( num );
		SaveManager.Write( treasureType );
	}

    public static RewardData Load5792() {
		// The read order must match the write order in Save5792.
		ArticleType type          = (ArticleType)SaveManager.ReadByte( false );
		uint        id            = SaveManager.ReadUInt();
		int         num           = SaveManager.ReadInt();
		TreasureTypes treasureType= (TreasureTypes)SaveManager.ReadInt();

		return new RewardData(type, id, num, treasureType);
    }
};
