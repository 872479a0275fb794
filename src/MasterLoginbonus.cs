using System;
using System.Collections.Generic;

/// <summary>
/// ログイン報酬マスター
/// </summary>
[Serializable]
public class MasterLoginbonus
{
	/// <summary>
	/// ログイン報酬条件の種類
	/// </summary>
	public enum Condition
	{
		/// <summary>
		/// Parsed by name from off_cond, so member names must match the server strings.
		/// </summary>
		None,			// 条件無
		EndTutorial,	// チュートリアル完了
		Gunner,
		End3600,
	}

	/// <summary>
	/// 内容区分
	/// </summary>
	public enum TypeLogin
	{
		Monthly,	// 月間報酬
		Short,		// ショート報酬
		Offline,	// オフライン報酬
		Premium,	// プレミアム報酬
	}

	/// <summary>
	/// ログインボーナス内容マスターのパラメータ
	/// </summary>
	private uint id;			// マスタ内ID
	private int day;			// ログイン日数
	private TypeLogin type;		// 内容区分
	private ArticleType kind;	// 物品種別
	private uint itemId;		// 報酬ID
	private MasterItem _item;	// 報酬アイテム詳細
	private MasterWeapon _weapon;	// 報酬武器詳細
	private MasterSkill _skill;		// 報酬スキル詳細
	private uint count;			// 報酬数
	private string msg;			// 表示メッセージ
	private string begDate;		// 配信開始日時
	private string endDate;		// 配信終了日時
	private string offName;		// オフライン報酬名
	private int offMinutes;		// オフライン報酬経過時間(分)
	private int offGold;		// オフライン報酬金額
	private Condition offCond;	// オフライン報酬の条件
	private int offSort;		// オフライン報酬の更新優先度
	private uint matId1;		// 報酬アイテムAのID
	private int matCount1;		// 報酬アイテムAの数
	private uint matId2;		// 報酬アイテムBのID
	private int matCount2;		// 報酬アイテムBの数
	private string license;		// ライセンス
	private int tab;			// タブ番号

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="json">取得したAPIパラメータ</param>
	public MasterLoginbonus(Dictionary<string, object> json)
	{
		// Fields read without ContainsKey are required; a missing one throws KeyNotFoundException.
		id = uint.Parse((string)json["id"]);
		day = int.Parse((string)json["day"]);
		type = EnumUtility.Parse<TypeLogin>((string)json["type"]);
		kind = EnumUtility.Parse<ArticleType>((string)json["kind"]);
		// The reward ID comes from the "what" key and is interpreted by kind: item, weapon or
		// skill.
		itemId = uint.Parse((string)json["what"]);
		count = uint.Parse((string)json["count"]);
		msg = json.ContainsKey("msg") ? (string)json["msg"] : null;
		begDate = (string)json["beg_date"];
		endDate = (string)json["end_date"];

		// The off_ and material fields are required only for Offline rows; every other type resets
		// them to zero or null.
		if(type == TypeLogin.Offline)
		{
			offName		= json.ContainsKey("off_name") ? (string)json["off_name"] : null;
			offMinutes	= int.Parse((string)json["off_minutes"]);
			offGold		= int.Parse((string)json["off_gold"]);
			offCond		= EnumUtility.Parse<Condition>((string)json["off_cond"]);
			// off_sort and tab are optional even for Offline rows and default to 0.
			offSort		= json.ContainsKey("off_sort") ? int.Parse((string)json["off_sort"]) : 0;
			matId1		= uint.Parse((string)json["material_item_a_id"]);
			matCount1	= int.Parse((string)json["material_item_a_count"]);
			matId2		= uint.Parse((string)json["material_item_b_id"]);
			matCount2	= int.Parse((string)json["material_item_b_count"]);
			license		= (string)json["license"];

			if(json.ContainsKey("tab"))
			{
				tab		= int.Parse((string)json["tab"]);
			}
			else
			{
				tab = 0;
			}
		}
		else
		{
			offName		= null;
			offMinutes	= 0;
			offGold		= 0;
			offCond		= Condition.None;
			offSort		= 0;
			matId1		= 0;
			matId2		= 0;
			matCount1	= 0;
			matCount2	= 0;
			license		= null;
			tab			= 0;
		}
	}

	/// <summary>
	/// マスタ内IDを取得.
	/// </summary>
	/// <returns>マスタ内ID</returns>
	public uint Id { get { return id; } }

	/// <summary>
	/// ログイン日数を取得.
	/// </summary>
	/// <returns>ログイン日数</returns>
	public int Day { get { return day; } }

	/// <summary>
	/// 内容区分を取得.
	/// </summary>
	/// <returns>内容区分</returns>
	public TypeLogin Type { get { return type; } }

	/// <summary>
	/// 月間かプレミアムかを判定する
	/// </summary>
	/// <returns>判定結果</returns>
	public bool IsMonthlyType
	{
		get
		{
			switch (type)
			{
			case TypeLogin.Monthly:
			case TypeLogin.Premium:
				return true;
			default:
				return false;
			}
		}
	}

	/// <summary>
	/// 物品種別.
	/// </summary>
	public ArticleType Kind { get { return kind; } }

	/// <summary>
	/// アイテムIDを取得.
	/// </summary>
	/// <returns>アイテムID</returns>
	public uint ItemId { get { return itemId; } }

	/// <summary>
	/// 報酬アイテム.
	/// </summary>
	private MasterItem item
	{
		get
		{
			if(kind == ArticleType.Item)
			{
				if(_item == null)
				{
					// The lookup is cached after the first non-null result; a null result is
					// retried on every read.
					_item = Master.GetItemRecord(itemId);
				}
				return _item;
			}
			return null;
		}
	}

	/// <summary>
	/// 報酬武器.
	/// </summary>
	private MasterWeapon weapon
	{
		get
		{
			if (kind == ArticleType.Weapon)
			{
				if(_weapon == null)
				{
					_weapon = Master.GetWeaponRecord(itemId);
				}
				return _weapon;
			}
			return null;
		}
	}

	/// <summary>
	/// 報酬スキル.
	/// </summary>
	private MasterSkill skill
	{
		get
		{
			if (kind == ArticleType.Skill)
			{
				if(_skill == null)
				{
					_skill = Master.GetSkillRecord(itemId);
				}
				return _skill;
			}
			return null;
		}
	}

	/// <summary>
	/// 物品名取得.
	/// </summary>
	/// <returns>物品名</returns>
	public string ItemName
	{
		get
		{
			switch(kind)
			{
			case ArticleType.Item:
				{
					var i = item;
					if(i != null)
					{
						// A count of 1 or less shows the bare name; 3 shows as "Namex3".
						if(count > 1)
						{
							return i.Name + "x" + count;
						}
						else
						{
							return i.Name;
						}
					}
					// A missing item record falls out to the final return null.
					break;
				}
			case ArticleType.Weapon:
				{
					var w = weapon;
					return w != null ? w.Name : null;
				}
			case ArticleType.Skill:
				{
					var s = skill;
					return s != null ? s.Name : null;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 物品画像を取得.
	/// </summary>
	/// <returns>物品画像</returns>
	public string IconName
	{
		get
		{
			switch(kind)
			{
			case ArticleType.Item:
				{
					var i = item;
					return i != null ? i.PictureName : null;
				}
			case ArticleType.Weapon:
				{
					var w = weapon;
					return w != null ? w.IconName : null;
				}
			case ArticleType.Skill:
				{
					var s = skill;
					return s != null ? s.IconName : null;
				}
			}
			return null;
		}
	}

	/// <summary>
	/// 数量を取得.
	/// </summary>
	/// <returns>数量</returns>
	public int Count { get { return (int)count; } }

	/// <summary>
	/// メッセージを取得.
	/// </summary>
	/// <returns>メッセージ</returns>
	public string Message { get { return msg; } }

	/// <summary>
	/// 開始日時を取得.
	/// </summary>
	/// <returns>開始日時</returns>
	public string BegDate { get { return begDate; } }

	/// <summary>
	/// 終了日時を取得.
	/// </summary>
	/// <returns>終了日時</returns>
	public string EndDate { get { return endDate; } }

	/// <summary>
	/// 報酬名を取得.
	/// </summary>
	/// <returns>報酬名</returns>
	public string OfflineName { get { return offName; } }

	/// <summary>
	/// 報酬経過時間(分)を取得.
	/// </summary>
	/// <returns>報酬経過時間(分)</returns>
	public int OfflineMinutes
	{
		get
		{
			int time = offMinutes;

			// プレミアム会員は報酬までの時間が少なくなる
			if(time > 0 && PremiumData.IsPremium)
			{
				// Premium halves the wait with integer division, clamped to at least 1: 90 becomes
				// 45 and 1 becomes 1 instead of 0. Zero or negative times are left unchanged.
				time /= 2;
				if(time <= 0)
				{
					time = 1;
				}
			}

			return time;
		}
	}

	/// <summary>
	/// 報酬金額を取得.
	/// </summary>
	/// <returns>報酬金額</returns>
	public int OfflineGold { get { return offGold; } }

	/// <summary>
	/// 報酬の条件を取得.
	/// </summary>
	/// <returns>オフライン報酬の条件</returns>
	public Condition OfflineCondition { get { return offCond; } }

	/// <summary>
	/// 優先度を取得.
	/// </summary>
	/// <returns>オフライン報酬の更新優先度</returns>
	public int OfflineSort { get { return offSort; } }

	/// <summary>
	/// 報酬アイテムAのIDを取得.
	/// </summary>
	/// <returns>報酬アイテムAのID</returns>
	public uint MaterialItemId1 { get { return matId1; } }

	/// <summary>
	/// 報酬アイテムAの数を取得.
	/// </summary>
	/// <returns>報酬アイテムAの数</returns>
	public int MaterialItemCount1 { get { return matCount1; } }

	/// <summary>
	/// 報酬アイテムBのIDを取得.
	/// </summary>
	/// <returns>報酬アイテムBのID</returns>
	public uint MaterialItemId2 { get { return matId2; } }

	/// <summary>
	/// 報酬アイテムBの数を取得.
	/// </summary>
	/// <returns>報酬アイテムBの数</returns>
	public int MaterialItemCount2 { get { return matCount2; } }

	/// <summary>
	/// ライセンスの取得
	/// </summary>
	/// <returns>ライセンス</returns>
	public ShopLicense License { get
		{
			// license is null for non-Offline rows, and that null is passed to EnumUtility.Parse.
			return EnumUtility.Parse<ShopLicense>(license);
		}
	}

	/// <summary>
	/// タブ番号の取得
	/// </summary>
	/// <returns>タブ番号</returns>
	public int Tab
	{
		get
		{
			return tab;
		}
	}
}
