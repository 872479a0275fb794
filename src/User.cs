/*
 * Holds the player's server-backed data as static lists that are filled elsewhere, edited in
 * memory and sent back as change sets. Skills, weapons and items each have a JSON getter that
 * collects only records flagged as changed, keyed by 1-based list position. Each also has a Retry
 * method that re-flags records named in a failed write so the next getter sends them again.
 * Rights, renames and dictionary entries are appended one at a time, and each append starts its
 * own write request. Mail is read and written through the file manager's crypto calls, and read or
 * deleted mail is also reported to the server.
 */
using System;
using System.Collections.Generic;

public class User
{
	public enum Type
	{
		Skill,
		Weapon,
		Item,
		Right,
		Rename,
		Dict,
		Mail
	}

	public static List<SkillData> Skill;

	public static List<WeaponData> Weapon;

	public static List<UserItem> Item;

	public static List<UserRight> Right;

	public static List<UserRename> RenameItem;

	public static List<UserDict> DictItem;

	public static List<MailData> Mail;

	/// <summary>
	/// Indexed by (int)Type in GetName, so the order here must match the enum order; an enum member
	/// added without a name here makes GetName throw IndexOutOfRangeException.
	/// </summary>
	private static readonly string[] masterName = new string[] { "user_skill", "user_weapon", "user_item", "user_right", "user_rename", "user_dict", "user_mailbox" };

	public static string GetName(Type type)
	{
		return masterName[(int)type];
	}

	/// <summary>
	/// After this, EquippedSkill, RetrySkillSave, RetryWeaponSave, RetryItemSave and addRightRecord
	/// call straight into their lists without a null check and throw until the lists are loaded
	/// again.
	/// </summary>
	public static void ResetUserData()
	{
		Skill = null;
		Weapon = null;
		Item = null;
		Right = null;
		RenameItem = null;
		DictItem = null;
		Mail = null;
	}

	public static List<SkillData> EquippedSkill(WeaponAttribute attribute)
	{
		// Keeps skills that fit the weapon attribute and sit in a real slot, so unequipped skills
		// (SkillSlot.None) are left out.
		return new List<SkillData>(Skill.FindAll((SkillData f) => f.IsForWeapon(attribute) && f.Slot != SkillSlot.None));
	}

	public static Dictionary<string, object> SkillJson
	{
		get
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (Skill != null && Skill.Count > 0)
			{
				for (int i = 0; i < Skill.Count; i++)
				{
					// The record is copied out, its flag is cleared, and the copy is stored back
					// at the same index, so the cleared flag is kept whether SkillData is a value
					// type or a reference type.
					SkillData skill = Skill[i];
					if (skill.IsChanged)
					{
						// Keys are list positions, not skill ids; the third skill goes out as "3".
						// Reading the getter clears the flags, so a second read returns an empty
						// dictionary.
						dictionary[(i + 1).ToString()] = Skill[i].JsonValue;
						skill.IsChanged = false;
						Skill[i] = skill;
					}
				}
			}
			return dictionary;
		}
	}

	public static void RetrySkillSave(Dictionary<string, object> retry)
	{
		if (retry != null && retry.Count > 0)
		{
			foreach (KeyValuePair<string, object> item in retry)
			{
				// Each retry value must be a record dictionary whose "skill_id" is a numeric
				// string; uint.Parse throws otherwise. An id of 0 is skipped, and only the first
				// skill with a matching id is flagged again.
				Dictionary<string, object> record = (Dictionary<string, object>)item.Value;
				if (record.ContainsKey("skill_id"))
				{
					uint what = uint.Parse((string)record["skill_id"]);
					if (what != 0)
					{
						int index = Skill.FindIndex((SkillData w) => w.SkillId == what);
						if (index >= 0)
						{
							SkillData skill = Skill[index];
							skill.IsChanged = true;
							Skill[index] = skill;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Reading this property also repairs state: extra equipped weapons are unequipped, and if none
	/// is equipped the best one is equipped. Either change triggers a weapon save, so a plain read
	/// can start a network write.
	/// </summary>
	public static WeaponData EquippedWeapon
	{
		get
		{
			if (Weapon != null && Weapon.Count > 0)
			{
				WeaponData equipped = WeaponData.None;
				WeaponData best = WeaponData.None;
				bool changed = false;
				for (int i = 0; i < Weapon.Count; i++)
				{
					if (!Weapon[i].IsExist)
					{
						continue;
					}
					// The first equipped weapon in list order wins, and every later equipped one
					// is switched off.
					if (Weapon[i].IsEquipped)
					{
						if (!equipped.IsExist)
						{
							equipped = Weapon[i];
						}
						else
						{
							Weapon[i].SetEquipped(false);
							changed = true;
						}
					}
					// Higher rarity wins, and on equal rarity higher Exp wins; a full tie keeps
					// the earlier weapon. For example, with best at rarity 3 and Exp 50, a rarity
					// 3 weapon with Exp 80 replaces it, while a rarity 2 weapon with Exp 999 does
					// not.
					if (best.IsExist && (Weapon[i].Rarity <= best.Rarity && (Weapon[i].Rarity != best.Rarity || Weapon[i].Exp <= best.Exp)))
					{
						continue;
					}
					best = Weapon[i];
				}
				if (!equipped.IsExist && best.IsExist)
				{
					equipped = best;
					// The best weapon is found again by WeaponId, and only the first existing
					// match is marked equipped.
					for (int j = 0; j < Weapon.Count; j++)
					{
						if (Weapon[j].IsExist && Weapon[j].WeaponId == best.WeaponId)
						{
							WeaponData weapon = Weapon[j];
							weapon.SetEquipped(true);
							Weapon[j] = weapon;
							changed = true;
							break;
						}
					}
				}
				if (changed)
				{
					UserWeaponWriteRequest.SaveWeapon();
				}
				return equipped;
			}
			return WeaponData.None;
		}
	}

	public static Dictionary<string, object> WeaponJson
	{
		get
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (Weapon != null && Weapon.Count > 0)
			{
				for (int i = 0; i < Weapon.Count; i++)
				{
					if (Weapon[i].IsChanged)
					{
						dictionary[(i + 1).ToString()] = Weapon[i].JsonValue;
						// The changed flag is cleared as the record is collected, so a failed
						// write must go through RetryWeaponSave to be sent again.
						Weapon[i].ClearChanged();
					}
				}
			}
			return dictionary;
		}
	}

	public static void DeleteWeapon()
	{
		if (Weapon != null && Weapon.Count > 0)
		{
			Weapon.RemoveAll((WeaponData r) => r.IsDelete);
		}
	}

	public static void RetryWeaponSave(Dictionary<string, object> retry)
	{
		if (retry != null && retry.Count > 0)
		{
			foreach (KeyValuePair<string, object> item in retry)
			{
				Dictionary<string, object> record = (Dictionary<string, object>)item.Value;
				if (record.ContainsKey("weapon_id"))
				{
					uint what = uint.Parse((string)record["weapon_id"]);
					if (what != 0)
					{
						int index = Weapon.FindIndex((WeaponData w) => w.WeaponId == what);
						if (index >= 0)
						{
							Weapon[index].RetrySaveMark();
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Zeroes every item's repayment count and saves if any count was non-zero. While Item is
	/// loaded, RankingData.FixedPointRequest runs even when nothing changed. Returns false when
	/// Item is null.
	/// </summary>
	public static bool ResetRepaymentItem()
	{
		bool result = false;
		if (Item != null)
		{
			foreach (UserItem item in Item)
			{
				if (item.ResetRepaymentCount())
				{
					result = true;
				}
			}
			if (result)
			{
				UserItemWriteRequest.SaveChages();
			}
			RankingData.FixedPointRequest();
		}
		return result;
	}

	/// <summary>
	/// Adds each repayment count back into its item's count, clamped at 0 by UserItem, then calls
	/// RankingData.RollbackRequest while Item is loaded.
	/// </summary>
	public static bool RollbackRepaymentItem()
	{
		bool result = false;
		if (Item != null)
		{
			foreach (UserItem item in Item)
			{
				if (item.RollbackRepaymentCount())
				{
					result = true;
				}
			}
			if (result)
			{
				UserItemWriteRequest.SaveChages();
			}
			RankingData.RollbackRequest();
		}
		return result;
	}

	public static Dictionary<string, object> ItemJson
	{
		get
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			if (Item != null && Item.Count > 0)
			{
				for (int i = 0; i < Item.Count; i++)
				{
					// No flag is cleared here, because UserItem.JsonValue clears its own changed
					// flag when read.
					if (Item[i].IsChanged)
					{
						dictionary[(i + 1).ToString()] = Item[i].JsonValue;
					}
				}
			}
			return dictionary;
		}
	}

	public static void RetryItemSave(Dictionary<string, object> retry)
	{
		if (retry != null && retry.Count > 0)
		{
			foreach (KeyValuePair<string, object> item in retry)
			{
				Dictionary<string, object> record = (Dictionary<string, object>)item.Value;
				if (record.ContainsKey("item_id"))
				{
					uint what = uint.Parse((string)record["item_id"]);
					if (what != 0)
					{
						int index = Item.FindIndex((UserItem w) => w.ItemId == what);
						if (index >= 0)
						{
							Item[index].RetrySaveMark();
						}
					}
				}
			}
		}
	}

	public static bool IsEnableRename(uint what)
	{
		// A rename is allowed once per item id, and only for items whose master record carries the
		// Rename flag.
		if (RenameItem != null && RenameItem.Find((UserRename r) => r.ItemId == what) != null)
		{
			return false;
		}
		MasterItem itemRecord = Master.GetItemRecord(what);
		if (itemRecord != null && itemRecord.TestFlag(MasterItem.Flags.Rename))
		{
			return true;
		}
		return false;
	}

	public static bool IsDictionaryItem(uint what)
	{
		MasterItem itemRecord = Master.GetItemRecord(what);
		if (itemRecord != null)
		{
			return itemRecord.IsDictionary;
		}
		return false;
	}

	public static bool SetItemUseToRight(uint what, UserRight.Type type)
	{
		switch (type)
		{
		case UserRight.Type.Item:
		{
			MasterItem itemRecord = Master.GetItemRecord(what);
			if (itemRecord != null && itemRecord.IsRightToUse)
			{
				return addRightRecord(what, type);
			}
			break;
		}
		case UserRight.Type.Weapon:
		{
			MasterWeapon weaponRecord = Master.GetWeaponRecord(what);
			if (weaponRecord != null && weaponRecord.IsRightToUse)
			{
				return addRightRecord(what, type);
			}
			break;
		}
		case UserRight.Type.Skill:
		{
			MasterSkill skillRecord = Master.GetSkillRecord(what);
			if (skillRecord != null && skillRecord.IsRightToUse)
			{
				return addRightRecord(what, type);
			}
			break;
		}
		}
		return false;
	}

	private static bool addRightRecord(uint what, UserRight.Type type)
	{
		// Duplicates are matched on both type and id. The new right is sent at once as a single
		// record keyed "1".
		if (Right.FindIndex((UserRight r) => r.ArticleType == type && r.ItemId == what) < 0)
		{
			UserRight userRight = new UserRight(what, type);
			Right.Add(userRight);
			new UserRightWriteRequest(new Dictionary<string, object>
			{
				["1"] = userRight.JsonValue
			});
			return true;
		}
		return false;
	}

	public static bool ChangeItemName(uint what, string name)
	{
		// An item id of 0 or an empty name is rejected. The list is created on first use, and an
		// item that already has a rename cannot be renamed again.
		if (what == 0 || string.IsNullOrEmpty(name))
		{
			return false;
		}
		if (RenameItem != null)
		{
			if (RenameItem.FindIndex((UserRename r) => r.ItemId == what) >= 0)
			{
				return false;
			}
		}
		else
		{
			RenameItem = new List<UserRename>();
		}
		UserRename userRename = new UserRename(what, name);
		RenameItem.Add(userRename);
		new UserRenameWriteRequest(new Dictionary<string, object>
		{
			["1"] = userRename.JsonValue
		});
		return true;
	}

	public static bool DiscoverItem(HumanData man, uint what)
	{
		MasterItem itemRecord = Master.GetItemRecord(what);
		// Only master items marked as dictionary entries count. Only the first discovery of an id
		// is recorded; it stores the finder's full name and today's game date.
		if (itemRecord != null && itemRecord.IsDictionary)
		{
			if (DictItem == null)
			{
				DictItem = new List<UserDict>();
			}
			else if (DictItem.FindIndex((UserDict d) => d.ItemId == what) >= 0)
			{
				return false;
			}
			UserDict userDict = new UserDict(what, man);
			DictItem.Add(userDict);
			new UserDictWriteRequest(new Dictionary<string, object>
			{
				["1"] = userDict.JsonValue
			});
			return true;
		}
		return false;
	}

	public static string mailFile => "pl_mbox";

	private static bool isChangeMail => Mail != null && Mail.FindIndex((MailData f) => f.IsChanged) >= 0;

	public static int LoadMail()
	{
		object stored = GameSystem.Instance.FileManager.ReadCryptoObj(mailFile, true);
		if (stored != null)
		{
			Mail = (List<MailData>)stored;
			// Stored mail that is not the player's own is dropped on load. If nothing is stored,
			// an empty list is used and 0 is returned.
			Mail.RemoveAll((MailData m) => !m.IsMyMail);
			return Mail.Count;
		}
		Mail = new List<MailData>();
		return 0;
	}

	public static bool SaveMail()
	{
		if (Mail != null && isChangeMail)
		{
			// Read mail is reported with the flag false and removed from the list before deleted
			// mail is handled, so a mail that is both read and deleted gets only the false
			// request. After a save, the list holds only unread, undeleted mail.
			List<MailData> readMails = Mail.FindAll((MailData f) => f.IsReaded);
			if (readMails != null && readMails.Count > 0)
			{
				foreach (MailData mail in readMails)
				{
					new UserMailRequest(mail.MessageId, false);
				}
				Mail.RemoveAll((MailData f) => f.IsReaded);
			}
			List<MailData> deletedMails = Mail.FindAll((MailData f) => f.IsDelete);
			if (deletedMails != null && deletedMails.Count > 0)
			{
				foreach (MailData mail in deletedMails)
				{
					new UserMailRequest(mail.MessageId, true);
				}
				Mail.RemoveAll((MailData f) => f.IsDelete);
			}
			// The list is sorted by MessageId from highest to lowest before writing, so the file
			// is stored in that order.
			Mail.Sort((MailData x, MailData y) => (int)(y.MessageId - x.MessageId));
			return GameSystem.Instance.FileManager.WriteCryptoObj(mailFile, Mail);
		}
		return false;
	}

	public static MailData FindMail(uint msgId)
	{
		return (Mail != null) ? Mail.Find((MailData m) => m.MessageId == msgId) : null;
	}

	public static bool DeleteMail(uint msgId)
	{
		MailData mailData = FindMail(msgId);
		if (mailData != null)
		{
			mailData.SetDelete();
			// The mail is flagged, then SaveMail reports it and removes it; the result is the file
			// write's result.
			return SaveMail();
		}
		return false;
	}

	public static bool SetReadedMail(uint msgId)
	{
		MailData mailData = FindMail(msgId);
		if (mailData != null)
		{
			mailData.SetReaded();
			return SaveMail();
		}
		return false;
	}

	/// <summary>
	/// Returns the last element. After SaveMail's sort this is the lowest MessageId; before any
	/// save it is whatever came last when the list was loaded.
	/// </summary>
	public static uint FindLastMailID()
	{
		if (Mail != null && Mail.Count > 0)
		{
			return Mail[Mail.Count - 1].MessageId;
		}
		return 0u;
	}

	public static bool IsUnreadMail()
	{
		if (Mail != null)
		{
			foreach (MailData item in Mail)
			{
				// The player has unread mail when any entry in the list is not read.
				if (!item.IsReaded)
				{
					return true;
				}
			}
		}
		return false;
	}
}
