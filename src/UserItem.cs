/*
 * Tracks one owned item's count together with a repayment count that records changes, so they can
 * be rolled back or confirmed later. The Count setter marks the item changed and updates the
 * repayment count. JsonValue builds the server record and clears the changed flag. RetrySaveMark
 * flags the item again after a failed write.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

[Serializable]
public class UserItem : ISerializable
{
	[NonSerialized]
	private static bool enableIncrease;

	private uint itemId;

	private int count;

	private int repaymentCount;

	private bool changed;

	[NonSerialized]
	private MasterItem masterItem;

	public static bool IsEnableIncrease
	{
		get
		{
			return enableIncrease;
		}
		set
		{
			enableIncrease = value;
		}
	}

	public uint ItemId => itemId;

	public int Count
	{
		get
		{
			return count;
		}
		set
		{
			changed = true;
			MasterItem masterItem = null;
			// Decreases always look up the master record, but increases do so only while
			// IsEnableIncrease is true.
			if (count > value)
			{
				masterItem = this.MasterItem;
			}
			else if (count < value && IsEnableIncrease)
			{
				masterItem = this.MasterItem;
			}
			if (masterItem != null && masterItem.IsRollbackTarget)
			{
				// Tracked only for rollback-target items. For example, setting 10 to 7 adds 3 to
				// the repayment count, so a rollback restores 10; with increases enabled, raising
				// 7 to 12 subtracts 5.
				repaymentCount += count - value;
			}
			count = value;
		}
	}

	public int RepaymentCount => repaymentCount;

	public bool IsChanged => changed;

	public bool IsRightToUse
	{
		get
		{
			// False only when the master item needs a right and no UserRight holds this item id;
			// the right's type is not checked.
			if (this.MasterItem.IsRightToUse && User.Right.FindIndex((UserRight r) => r.ItemId == itemId) < 0)
			{
				return false;
			}
			return true;
		}
	}

	public Dictionary<string, object> JsonValue
	{
		get
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("item_id", itemId.ToString());
			dictionary.Add("count", count.ToString());
			dictionary.Add("repayment", repaymentCount.ToString());
			changed = false;
			return dictionary;
		}
	}

	public MasterItem MasterItem
	{
		get
		{
			if (masterItem == null)
			{
				masterItem = Master.GetItemRecord(ItemId);
			}
			return masterItem;
		}
	}

	public UserItem(Dictionary<string, object> json)
	{
		changed = false;
		itemId = uint.Parse((string)json["item_id"]);
		count = int.Parse((string)json["count"]);
		if (json.ContainsKey("repayment"))
		{
			repaymentCount = int.Parse((string)json["repayment"]);
		}
		else
		{
			repaymentCount = 0;
		}
	}

	public UserItem(SerializationInfo info, StreamingContext context)
	{
		changed = false;
		itemId = UnityUtility.GetSerializationInfoUInt32(info, "item_id");
		count = UnityUtility.GetSerializationInfoInt32(info, "count");
		repaymentCount = UnityUtility.GetSerializationInfoInt32(info, "repayment");
	}

	public UserItem(uint what, int count)
	{
		changed = true;
		itemId = what;
		this.count = count;
		repaymentCount = 0;
	}

	public void UseGachaTicket(int used)
	{
		// Any non-positive amount, or an amount of at least the whole count, empties the stack.
		// This neither marks the item changed nor touches the repayment count.
		if (used > 0 && count > used)
		{
			count -= used;
		}
		else
		{
			count = 0;
		}
	}

	public bool ResetRepaymentCount()
	{
		if (repaymentCount != 0)
		{
			repaymentCount = 0;
			changed = true;
			return true;
		}
		return false;
	}

	public bool RollbackRepaymentCount()
	{
		if (repaymentCount != 0)
		{
			// A negative repayment count can push count below 0, so the result is clamped at 0.
			count += repaymentCount;
			if (count < 0)
			{
				count = 0;
			}
			repaymentCount = 0;
			changed = true;
			return true;
		}
		return false;
	}

	public void RetrySaveMark()
	{
		changed = true;
	}

	public void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("item_id", itemId, typeof(uint));
		info.AddValue("count", count, typeof(int));
		info.AddValue("repayment", repaymentCount, typeof(int));
	}
}
