/*
 * Holds one item name chosen by the player and converts it to and from a server row. In the row,
 * item_id is stored as text and parsed back as an unsigned number.
 */
using System.Collections.Generic;

/// <summary>
/// プレイヤーが付けた品の名前
/// </summary>
public class UserRename
{
	private uint itemId;
	private string name;

	public UserRename(uint itemId, string name)
	{
		this.itemId = itemId;
		this.name = name;
	}

	/// <summary>user_rename の行から</summary>
	public UserRename(Dictionary<string, object> json)
	{
		// A missing key or a non-numeric ID throws instead of falling back to a default.
		itemId = uint.Parse((string)json["item_id"]);
		name = (string)json["name"];
	}

	public uint ItemId { get { return itemId; } }
	public string Name { get { return name; } }

	public Dictionary<string, object> JsonValue {
		get {
			var dic = new Dictionary<string, object>();
			dic.Add("item_id", itemId.ToString());
			dic.Add("name", name);
			return dic;
		}
	}
}
