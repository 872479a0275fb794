/*
 * Holds one usage right as an item ID plus a kind, and converts it to and from a server row. The
 * kind is stored by its enum name.
 */
using System.Collections.Generic;

/// <summary>
/// 使用権（使用権の品を使って得た、武器・スキル・アイテムを使える権利）
/// </summary>
public class UserRight
{
	public enum Type
	{
		Item,
		Weapon,
		Skill,
	}

	private uint itemId;
	private Type type;

	public UserRight(uint itemId, Type type)
	{
		this.itemId = itemId;
		this.type = type;
	}

	/// <summary>user_right の行から</summary>
	public UserRight(Dictionary<string, object> json)
	{
		// A missing key or a non-numeric ID throws instead of falling back to a default.
		itemId = uint.Parse((string)json["item_id"]);
		type = EnumUtility.Parse<Type>((string)json["type"]);
	}

	public uint ItemId { get { return itemId; } }
	public Type ArticleType { get { return type; } }

	public Dictionary<string, object> JsonValue {
		get {
			var dic = new Dictionary<string, object>();
			dic.Add("item_id", itemId.ToString());
			dic.Add("type", type.ToString());
			return dic;
		}
	}
}
