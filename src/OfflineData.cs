/*
 * Keeps at most one running away action, stored in PlayerPrefs as its master id and start time,
 * and builds everything else from the login-bonus master rows of the Offline type. Begin checks
 * the player, takes the fee and materials and writes both keys. LeftFinishSec counts down from the
 * start time plus the row's minutes. Finish pays the reward once that reaches zero and deletes the
 * keys. Current rebuilds its OfflineInfo on every call, so nothing is cached between calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 留守中の行動（ログイン報酬マスターの Offline 行）：今している行動と終わるまでの時間（端末に保存）
/// </summary>
public static class OfflineData
{
	/// <summary>選べる行動一つ</summary>
	public class OfflineInfo
	{
		private MasterLoginbonus master;

		public OfflineInfo(MasterLoginbonus master)
		{
			this.master = master;
		}

		public MasterLoginbonus Master { get { return master; } }
		public uint Id { get { return master.Id; } }
		public string Name { get { return master.OfflineName; } }
		public int Minutes { get { return master.OfflineMinutes; } }
		public int Gold { get { return master.OfflineGold; } }

		/// <summary>条件・ライセンス・料金・素材を満たしているか</summary>
		public bool IsEnable(HumanData man)
		{
			// TestLicense must report ShopLicense.None and money must cover the fee. A material
			// slot whose id is 0 is treated as unused.
			if (man == null || ShopData.TestLicense(man, master.License) != ShopLicense.None || man.Money < Gold) {
				return false;
			}
			if (master.MaterialItemId1 != 0 && man.CountItem(master.MaterialItemId1) < master.MaterialItemCount1) {
				return false;
			}
			if (master.MaterialItemId2 != 0 && man.CountItem(master.MaterialItemId2) < master.MaterialItemCount2) {
				return false;
			}
			switch (master.OfflineCondition) {
			case MasterLoginbonus.Condition.Gunner:			return man.IsGunner;
			case MasterLoginbonus.Condition.EndTutorial:	return WorldData.SaveData.Today.IsBeforeBegin == false;
			default:										return true;
			}
		}
	}

	private const string keyId = "offline_id";
	private const string keyBegin = "offline_begin";

	/// <summary>選べる行動（並び順）</summary>
	public static List<OfflineInfo> ListInfo {
		get {
			var list = new List<OfflineInfo>();
			if (global::Master.Loginbonus != null) {
				foreach (MasterLoginbonus m in global::Master.Loginbonus) {
					if (m.Type == MasterLoginbonus.TypeLogin.Offline) {
						list.Add(new OfflineInfo(m));
					}
				}
			}
			// Sorted ascending by OfflineSort. A new list is built on every read, so a caller may
			// change it without affecting later reads.
			list.Sort((x, y) => x.Master.OfflineSort - y.Master.OfflineSort);
			return list;
		}
	}

	/// <summary>今している行動（なければ null）</summary>
	public static OfflineInfo Current {
		get {
			// An id of 0, or an id no longer found in the master, both mean that no action is
			// running.
			uint id = (uint)PlayerPrefs.GetInt(keyId, 0);
			MasterLoginbonus m = (id != 0) ? global::Master.GetLoginBonusRecord(id) : null;
			return (m != null) ? new OfflineInfo(m) : null;
		}
	}

	public static bool IsOfflineActive { get { return Current != null; } }

	/// <summary>終わるまでの秒（終わっていれば 0）</summary>
	public static double LeftFinishSec {
		get {
			OfflineInfo info = Current;
			if (info == null) {
				return 0d;
			}
			// Begin stores the start as DateTime.ToBinary text. Example: a 30-minute action begun
			// 10 minutes ago leaves 1200 seconds; once past the end, the value is clamped to 0.
			DateTime begin = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString(keyBegin, "0")));
			double left = (begin.AddMinutes(info.Minutes) - GameSystem.Instance.GetNowDateTime).TotalSeconds;
			return left > 0d ? left : 0d;
		}
	}

	/// <summary>報酬の確認が要るか（行動を始めている）</summary>
	public static bool IsCheckEnable { get { return IsOfflineActive; } }

	/// <summary>行動を始める（料金と素材を払う）</summary>
	public static bool Begin(OfflineInfo info, HumanData man)
	{
		if (info == null || IsOfflineActive || !info.IsEnable(man)) {
			return false;
		}
		// The fee and materials are taken before the keys are written. Materials are passed to
		// AddItem as negative counts.
		man.AddMoney(-info.Gold);
		if (info.Master.MaterialItemId1 != 0) {
			man.AddItem(info.Master.MaterialItemId1, -info.Master.MaterialItemCount1, false);
		}
		if (info.Master.MaterialItemId2 != 0) {
			man.AddItem(info.Master.MaterialItemId2, -info.Master.MaterialItemCount2, false);
		}
		PlayerPrefs.SetInt(keyId, (int)info.Id);
		PlayerPrefs.SetString(keyBegin, GameSystem.Instance.GetNowDateTime.ToBinary().ToString());
		// Save writes the keys right away, so the running action survives a restart.
		PlayerPrefs.Save();
		return true;
	}

	/// <summary>終わった行動の報酬を受け取る</summary>
	public static bool Finish(HumanData man)
	{
		OfflineInfo info = Current;
		if (info == null || LeftFinishSec > 0d || man == null) {
			return false;
		}
		// Gold and Money both pay Count as money. Any Kind not listed grants nothing, yet the
		// action is still cleared and true is returned.
		switch (info.Master.Kind) {
		case ArticleType.Item:		man.AddItem(info.Master.ItemId, info.Master.Count, false); break;
		case ArticleType.Weapon:	man.AddWeapon(info.Master.ItemId); break;
		case ArticleType.Skill:		man.AddSkill(info.Master.ItemId); break;
		case ArticleType.Gold:
		case ArticleType.Money:		man.AddMoney(info.Master.Count); break;
		}
		PlayerPrefs.DeleteKey(keyId);
		PlayerPrefs.DeleteKey(keyBegin);
		PlayerPrefs.Save();
		return true;
	}
}
