/*
 * Tracks the daily login reward with two PlayerPrefs entries: the running day number and the date
 * of the last claim as yyyyMMdd text. Receive checks the stored date against the game clock,
 * advances the day, picks that day's rewards, grants them to the given human and then writes both
 * entries back. Last rebuilds the most recent claim from the stored day without granting anything.
 * Both paths share findRewards, so a record it filters out is neither shown nor granted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ログイン報酬の受け取り状況. 何日目かと最後に受け取った日を端末に残す.
/// </summary>
public class LoginbonusData
{
	private const string keyDay = "loginbonus_day";
	private const string keyDate = "loginbonus_date";

	private int day;
	private List<MasterLoginbonus> rewards;

	private LoginbonusData(int day, List<MasterLoginbonus> rewards)
	{
		this.day = day;
		this.rewards = rewards;
	}

	/// <summary>
	/// 何日目か
	/// </summary>
	public int Day { get { return day; } }

	/// <summary>
	/// その日の報酬
	/// </summary>
	public List<MasterLoginbonus> Rewards { get { return rewards; } }

	/// <summary>
	/// 今日もう受け取ったか
	/// </summary>
	public static bool IsReceivedToday
	{
		get { return PlayerPrefs.GetString(keyDate, string.Empty) == GameSystem.Instance.GetNowDateTime.ToString("yyyyMMdd"); }
	}

	/// <summary>
	/// 最後に受け取った日の分
	/// </summary>
	public static LoginbonusData Last
	{
		get
		{
			// Before any claim the default day is 0, which yields an empty reward list because
			// findRewards requires a day above 0.
			int day = PlayerPrefs.GetInt(keyDay, 0);
			return new LoginbonusData(day, findRewards(day));
		}
	}

	private static List<MasterLoginbonus> findRewards(int day)
	{
		List<MasterLoginbonus> list = new List<MasterLoginbonus>();
		if (Master.Loginbonus != null && day > 0)
		{
			foreach (MasterLoginbonus m in Master.Loginbonus)
			{
				// A record counts when it is monthly, matches the day and is inside its date
				// window; a Premium-type record also needs the player to have premium.
				if (m.IsMonthlyType && m.Day == day && GameSystem.Instance.IsDateWithin(m.BegDate, m.EndDate)
					&& (m.Type != MasterLoginbonus.TypeLogin.Premium || PremiumData.IsPremium))
				{
					list.Add(m);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// 今日の分を受け取る(受け取り済みなら null). 日数は報酬のある最後の日の次で1日目に戻る.
	/// </summary>
	public static LoginbonusData Receive(HumanData man)
	{
		if (IsReceivedToday || man == null)
		{
			return null;
		}
		// Example: stored day 7 with no records for day 8 makes this claim wrap to day 1. If day 1
		// also has none, the rewards stay empty but the day and date are still saved.
		int day = PlayerPrefs.GetInt(keyDay, 0) + 1;
		List<MasterLoginbonus> rewards = findRewards(day);
		if (rewards.Count == 0)
		{
			day = 1;
			rewards = findRewards(day);
		}
		foreach (MasterLoginbonus m in rewards)
		{
			switch (m.Kind)
			{
			// Kinds other than these four grant nothing.
			case ArticleType.Item:		man.AddItem(m.ItemId, m.Count, false); break;
			case ArticleType.Weapon:	man.AddWeapon(m.ItemId); break;
			case ArticleType.Skill:		man.AddSkill(m.ItemId); break;
			case ArticleType.Gold:		man.AddMoney(m.Count); break;
			}
		}
		// Saved only after granting, so IsReceivedToday refuses a second claim on the same date.
		PlayerPrefs.SetInt(keyDay, day);
		PlayerPrefs.SetString(keyDate, GameSystem.Instance.GetNowDateTime.ToString("yyyyMMdd"));
		PlayerPrefs.Save();
		return new LoginbonusData(day, rewards);
	}
}
