/*
 * Keeps the premium currency balance on the device together with a masked copy used to detect
 * edits. Reads go through a cache. UseGem lowers the in-memory balance at once, but the stored
 * values change only when DoneSaveGem writes both of them. ErrorSaveGem drops the cache so the
 * next read returns the last stored balance.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// GEM（課金通貨）の残高
/// 端末には残高とその検査値を持ち、書き換えられていないかを起動時に確かめる。
/// 残高の変更は gem.php への保存が通ってから確定し（DoneSaveGem）、失敗したら保存済みの値に戻す（ErrorSaveGem）。
/// </summary>
public static class ValbenixGem
{
	private const string keyGem = "gem_count";
	private const string keyCheck = "gem_check";
	private const int maskCheck = 0x5792;

	/// <summary>読み込み済みの残高（-1 なら未読込）</summary>
	private static int cache = -1;

	/// <summary>検査値から求めた本来の残高（KPI 用）</summary>
	public static int GemValOriginalForKPI { get; private set; }

	/// <summary>保存されていた（書き換えられた）残高（KPI 用）</summary>
	public static int GemValCheatForKPI { get; private set; }

	public static int GetGemCount()
	{
		if (cache < 0)
		{
			// A missing stored key reads as 0.
			cache = PlayerPrefs.GetInt(keyGem, 0);
		}
		return cache;
	}

	/// <summary>次に読むときは保存された値から</summary>
	public static void ResetGemCache()
	{
		cache = -1;
	}

	/// <summary>お店を開く前に、保存された残高を読み直す</summary>
	public static void SetReady()
	{
		ResetGemCache();
		GetGemCount();
	}

	/// <summary>残高と検査値が合わなければ true（値は KPI 用に残す）</summary>
	public static bool ForKPI5978()
	{
		int stored = PlayerPrefs.GetInt(keyGem, 0);
		// A missing check key defaults to the mask itself, which unmasks to 0. So a device with no
		// stored balance reports no mismatch.
		int original = PlayerPrefs.GetInt(keyCheck, maskCheck) ^ maskCheck;
		GemValOriginalForKPI = original;
		GemValCheatForKPI = stored;
		return stored != original;
	}

	/// <summary>
	/// GEM で品を買う：残高から引き、gem.php に使った数と品を送る（サーバーは自分の残高を越える分を断る）
	/// </summary>
	public static void UseGem(int price, ArticleType type, uint what, int count)
	{
		// Only the cache changes here, and the new value is never written to preferences in this
		// method.
		cache = GetGemCount() - price;
		new UserGemRequest(new Dictionary<string, object> {
			{ "action", "use" },
			{ "gem", price.ToString() },
			{ "article_type", type.ToString() },
			{ "article_id", what.ToString() },
			{ "count", count.ToString() },
		});
		ValbenixKPI.SendGem(type, what, price);
	}

	/// <summary>サーバーへの保存が通った：今の残高を確定する</summary>
	public static void DoneSaveGem(bool isBuy)
	{
		int count = GetGemCount();
		PlayerPrefs.SetInt(keyGem, count);
		// Both values are written together so that the next ForKPI5978 check finds them in
		// agreement.
		PlayerPrefs.SetInt(keyCheck, count ^ maskCheck);
		PlayerPrefs.Save();
	}

	/// <summary>サーバーへの保存ができなかった：保存済みの残高に戻す</summary>
	public static void ErrorSaveGem()
	{
		ResetGemCache();
	}
}
