/*
 * Describes one dungeon entry: its area, stage count, first stage, item ids, difficulty,
 * description, license and an optional active date window. Unlike the crop and distribution
 * records, both constructors tolerate missing keys and leave 0 or null in place of absent values.
 * Static area arrays map each category to its areas. Category searches these arrays for the stored
 * Area and caches the match in a field that is not saved, so a restored instance recomputes it on
 * first read. Derived getters turn difficulty into star text, license into display text through
 * SystemTextExt, and the date window into IsActiveDate.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class MasterDungeon : ISerializable
{
#region Enums

	/// <summary>
	/// カテゴリ.
	/// </summary>
	public enum Categories
	{
				/// <summary>不明</summary>
		None		= 0,
				/// <summary>北の森</summary>
		NorthForest	= 1,
				/// <summary>竜のふもと山</summary>
		Mountain	= 2,
				/// <summary>地下の古代都市</summary>
		OldCity		= 3,
				/// <summary>挑戦ダンジョン</summary>
		Challenge	= 4,
	}
#endregion

	/// <summary>
	/// Lazy cache filled by Category. GetObjectData does not write it, so it starts as None after a
	/// restore as well as after web construction.
	/// </summary>
	[NonSerialized]
	private Categories category;

	/// <summary>
	/// 配列:北の森のダンジョンのエリア
	/// </summary>
	private static readonly AreaName[] category1Areas = new AreaName[] {
		AreaName.dungeon_1,
		AreaName.dungeon_1_k,
		AreaName.dungeon_2_k,
		AreaName.dungeon_3_k,
		AreaName.dungeon_4_k
	};

	/// <summary>
	/// 配列:竜のふもと山のエリア
	/// </summary>
	private static readonly AreaName[] category2Areas = new AreaName[] {
		AreaName.dungeon_1_s,
		AreaName.dungeon_2_s,
		AreaName.dungeon_3_s,
		AreaName.dungeon_4_s
	};

	/// <summary>
	/// 配列:地下の古代都市のエリア
	/// </summary>
	private static readonly AreaName[] category3Areas = new AreaName[] {
		AreaName.dungeon_1_m,
		AreaName.dungeon_2_m,
		AreaName.dungeon_3_m,
		AreaName.dungeon_4_m
	};
	/// <summary>
	/// 配列:挑戦ダンジョンのエリア
	/// </summary>
	private static readonly AreaName[] category4Areas = new AreaName[] {
		AreaName.dungeon_challenge1,
		AreaName.dungeon_challenge2,
		AreaName.dungeon_challenge3,
		AreaName.dungeon_challenge4
	};

	/// <summary>
	/// カテゴリにるエリアを返す.
	/// </summary>
	/// <returns> エリアリスト .</returns>
	/// <param name='category'> カテゴリ .</param>
	public static AreaName[] GetCategoryAreas( Categories category )
	{
		// None, and any value without a case below, returns null. The Category getter skips None,
		// so it never iterates that null.
		switch( category )
		{
		case Categories.NorthForest:	return( MasterDungeon.category1Areas );
		case Categories.Mountain:		return( MasterDungeon.category2Areas );
		case Categories.OldCity:		return( MasterDungeon.category3Areas );
		case Categories.Challenge:		return( MasterDungeon.category4Areas );
		}
		return null;
	}

	private uint id;
	/// <summary>
	/// 場所名ID.
	/// </summary>
	private ushort area;
	/// <summary>
	/// 名称.
	/// </summary>
	private string name;
	/// <summary>
	/// ステージ数.
	/// </summary>
	private uint stageNum;
	/// <summary>
	/// 最初のステージID.
	/// </summary>
	private uint firstStageId;
	/// <summary>
	/// 地上に戻った時に捨てるアイテムID (ダストボックス).
	/// </summary>
	private uint dustItemId;
	/// <summary>
	/// 部屋交換に必要なアイテムID.
	/// </summary>
	private uint swapItemId;
	/// <summary>
	/// 難易度.
	/// </summary>
	private byte difficulty;
	/// <summary>
	/// 最初ステージ冒険出発時GUI上部に表示される説明文.
	/// </summary>
	private string description;
	/// <summary>
	/// 戦闘資格.
	/// </summary>
	private string license;
	/// <summary>
	/// begDate and endDate are compared as strings in IsActiveDate. If either one is null or empty,
	/// the date window is disabled.
	/// </summary>
	private string begDate;
	private string endDate;
	private string date;
	
	/// <summary>
	/// Webデータからの生成時のコンストラクタ
	/// </summary>
	public MasterDungeon (Dictionary<string,object> json)
	{
		// Each key is optional, and a missing key yields 0 or null. Present keys are still parsed
		// strictly, so "abc" under "id" throws FormatException.
		id = json.ContainsKey("id") ? uint.Parse((string)json["id"]) : 0;
		// The area arrives as an AreaName member name. It is parsed to the enum and stored as its
		// ushort value, and Area casts it back. A missing key stores 0.
		area = json.ContainsKey("area") ? (ushort)EnumUtility.Parse<AreaName>((string)json["area"]) : (ushort)0;
		name = json.ContainsKey("name") ? (string)json["name"] : null;
		stageNum = json.ContainsKey("stage_num") ? uint.Parse((string)json["stage_num"]) : 0;
		firstStageId = json.ContainsKey("first_stage_id") ? uint.Parse((string)json["first_stage_id"]) : 0;
		dustItemId = json.ContainsKey("dust_item_id") ? uint.Parse((string)json["dust_item_id"]) : 0;
		swapItemId = json.ContainsKey("swap_item_id") ? uint.Parse((string)json["swap_item_id"]) : 0;
		difficulty = json.ContainsKey("difficulty") ? byte.Parse((string)json["difficulty"]) : (byte)0;
		description = json.ContainsKey("description") ? (string)json["description"] : null;
		license = json.ContainsKey("license") ? (string)json["license"] : null;
		begDate = json.ContainsKey("beg_date") ? (string)json["beg_date"] : null;
		endDate = json.ContainsKey("end_date") ? (string)json["end_date"] : null;
		date = json.ContainsKey("date") ? (string)json["date"] : null;
	}

	/// <summary>
	/// シリアライズからの生成時のコンストラクタ
	/// </summary>
	public MasterDungeon (SerializationInfo info, StreamingContext context)
	{
		// Each key is read in its own try, because SerializationInfo throws SerializationException
		// for a missing entry. One absent key then only defaults that field instead of failing the
		// whole restore.
		try { id = info.GetUInt32("id"); } catch (SerializationException) { id = 0; }
		try { area = info.GetUInt16("area"); } catch (SerializationException) { area = 0; }
		try { name = info.GetString("name"); } catch (SerializationException) { name = null; }
		try { stageNum = info.GetUInt32("stage_num"); } catch (SerializationException) { stageNum = 0; }
		try { firstStageId = info.GetUInt32("first_stage_id"); } catch (SerializationException) { firstStageId = 0; }
		try { dustItemId = info.GetUInt32("dust_item_id"); } catch (SerializationException) { dustItemId = 0; }
		try { swapItemId = info.GetUInt32("swap_item_id"); } catch (SerializationException) { swapItemId = 0; }
		try { difficulty = info.GetByte("difficulty"); } catch (SerializationException) { difficulty = 0; }
		try { description = info.GetString("description"); } catch (SerializationException) { description = null; }
		try { license = info.GetString("license"); } catch (SerializationException) { license = null; }
		try { begDate = info.GetString("beg_date"); } catch (SerializationException) { begDate = null; }
		try { endDate = info.GetString("end_date"); } catch (SerializationException) { endDate = null; }
		try { date = info.GetString("date"); } catch (SerializationException) { date = null; }
	}

	/// <summary>
	/// カテゴリ
	/// </summary>
	/// <returns> カテゴリ .</returns>
	public Categories Category
	{
		get
		{
			// Searches only while the cache is still None and Area.IsEnable() holds. The break
			// leaves only the inner loop, so the outer loop still visits later categories.
			// Example: Area dungeon_2_s is not in category1Areas but matches in category2Areas, so
			// category becomes Mountain and later reads return it without searching. An area found
			// in no array leaves None, so every read searches again.
			if( this.category == Categories.None && this.Area.IsEnable() )
			{
				foreach( Categories cat in System.Enum.GetValues( typeof(Categories) ) )
				{
					if( cat == Categories.None ) continue;
					foreach( AreaName armea in GetCategoryAreas( cat ) )
					{
						if( this.Area.IsEqual( armea ) ) { this.category = cat; break; }
					}
				}
			}
			return( this.category );
		}
	}


	public uint Id
	{
		get { return this.id; }
	}

	/// <summary>
	/// 場所名ID.
	/// </summary>
	public AreaName Area
	{
		get { return (AreaName)this.area; }
	}

	/// <summary>
	/// 名称.
	/// </summary>
	public string Name
	{
		get { return this.name; }
	}

	/// <summary>
	/// ステージ数.
	/// </summary>
	public uint StageNum
	{
		get { return this.stageNum; }
	}

	/// <summary>
	/// 最初のステージID.
	/// </summary>
	public uint FirstStageId
	{
		get { return this.firstStageId; }
	}

	/// <summary>
	/// 地上に戻った時に捨てるアイテムID (ダストボックス).
	/// </summary>
	public uint DustItemId
	{
		get { return this.dustItemId; }
	}

	/// <summary>
	/// 部屋交換に必要なアイテムID.
	/// </summary>
	public uint SwapItemId
	{
		get { return this.swapItemId; }
	}

	/// <summary>
	/// 難易度.
	/// </summary>
	public byte Difficulty
	{
		get { return this.difficulty; }
	}

	public string DifficultyText
	{
		get
		{
			string rtn = string.Empty;
			// Builds one star per difficulty point. A difficulty of 3 gives "★★★", and 0 gives an
			// empty string.
			for( int i = 0 ; i < this.difficulty ; i++ ) {
				rtn += "★";
			}
			return rtn;
		}
	}


	/// <summary>
	/// 最初ステージ冒険出発時GUI上部に表示される説明文.
	/// </summary>
	public string Description
	{
		get { return this.description; }
	}

	/// <summary>
	/// 戦闘資格.
	/// </summary>
	public DungeonLicense License
	{
		// A null license means no restriction and maps to DungeonLicense.All without parsing.
		get { return this.license != null ? EnumUtility.Parse<DungeonLicense>(this.license) : DungeonLicense.All; }
	}

	/// <summary>
	/// 戦闘資格文字列.
	/// </summary>
	public string LicenseText
	{
		get
		{
			// Any license value without a case below falls through to a null return, so callers
			// displaying this text must handle null.
			switch( this.License )
			{
			case DungeonLicense.All:					return( SystemTextExt.GetText( SystemText.DungeonLicenseAll ) );
			case DungeonLicense.Adult:					return( SystemTextExt.GetText( SystemText.DungeonLicenseAdult ) );
			case DungeonLicense.AdultNotTraveler:		return( SystemTextExt.GetText( SystemText.DungeonLicenseAdultNotTraveler ) );
			case DungeonLicense.Fighter:				return( SystemTextExt.GetText( SystemText.DungeonLicenseFighter ) );
			case DungeonLicense.Knight:					return( SystemTextExt.GetText( SystemText.DungeonLicenseKnight ) );
			case DungeonLicense.Striker:				return( SystemTextExt.GetText( SystemText.DungeonLicenseStriker ) );
			case DungeonLicense.Gunner:					return( SystemTextExt.GetText( SystemText.DungeonLicenseGunner ) );
			case DungeonLicense.DragonSlayer:			return( SystemTextExt.GetText( SystemText.DungeonLicenseDragonSlayer ) );
			case DungeonLicense.PlayerOnly:				return( SystemTextExt.GetText( SystemText.DungeonLicensePlayer ) );
			case DungeonLicense.Invittes:				return( SystemTextExt.GetText( SystemText.PlayerOfTheParty ) );
			}
			return( null );
		}
	}

	
	public string BegDate
	{
		get { return this.begDate; }
	}
	
	public string EndDate
	{
		get { return this.endDate; }
	}
	
	public bool IsActiveDate
	{
		get
		{
			// データ側で日付の指定がなければ常にアクティブ
			if( string.IsNullOrEmpty( this.begDate ) || string.IsNullOrEmpty( this.endDate ) ) return( true );
			
			// The window includes begDate and excludes endDate, and both are compared as strings
			// against GameSystem.Instance.NowDateString. With begDate "A", endDate "C" and now "B"
			// the entry is active; with now equal to "C" it is not. The ordering therefore relies
			// on all three strings sharing one sortable format.
			string nowDateString = GameSystem.Instance.NowDateString;
			if( this.begDate.CompareTo( nowDateString ) <= 0 && this.endDate.CompareTo( nowDateString ) > 0 ) return( true );
			
			return( false );
		}
	}
	
	public string Date
	{
		get { return this.date; }
	}
	/// <summary>
	/// シリアライズの実行.
	/// </summary>
	public void GetObjectData (SerializationInfo info, StreamingContext context)
	{
		// area is written as its ushort value, matching GetUInt16 in the restore constructor. The
		// cached category is not written.
		info.AddValue("id", this.id, typeof(uint));
		info.AddValue("area", this.area, typeof(ushort));
		info.AddValue("name", this.name, typeof(string));
		info.AddValue("stage_num", this.stageNum, typeof(uint));
		info.AddValue("first_stage_id", this.firstStageId, typeof(uint));
		info.AddValue("dust_item_id", this.dustItemId, typeof(uint));
		info.AddValue("swap_item_id", this.swapItemId, typeof(uint));
		info.AddValue("difficulty", this.difficulty, typeof(byte));
		info.AddValue("description", this.description, typeof(string));
		info.AddValue("license", this.license, typeof(string));
		info.AddValue("beg_date", this.begDate, typeof(string));
		info.AddValue("end_date", this.endDate, typeof(string));
		info.AddValue("date", this.date, typeof(string));
	}

}
