/*
 * Holds one login account: its name and password, a number and key set by the server, profile
 * flags, and a skip allowance that refills over time. Recovery is lazy. Every read or change of
 * the skip count first calls updateRecover, which turns the time since the stored start into
 * recovered skips and moves the start forward. Decreasing or increasing the count issues a
 * SaveSkipRequest, and UpdateCrypt writes the whole object through the file manager.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// アカウント情報（ws_account に暗号化して保存する）
/// スキップ回数は時間で回復する：残り回数と、回復の起点日時（サーバーの日付文字列）を持つ。
/// </summary>
[Serializable]
public class AccountData
{
	/// <summary>スキップ回数の上限（これ以上は時間では回復しない）</summary>
	public const int LimitSkipCount = 3;

	/// <summary>スキップ一回分の回復時間（分）</summary>
	public const int RicoverIntervalMin = 60;

	private string userName;
	private string userPass;
	private uint userNumber;
	private string cryptKey;
	private string nickname;
	private bool isStaff;
	private string lobiName;
	private string lobiEncryptedExternalId;
	private string lobiEncryptIv;

	/// <summary>残りスキップ回数（回復分を除く）</summary>
	private int skipCount;

	/// <summary>回復の起点（null なら回復なし）</summary>
	private string begSkip;

	/// <param name="left">サーバーの残りスキップ回数（-1 なら不明：前の値か上限）</param>
	public AccountData(string name, string pass, int left, string begSkip, AccountData prev)
	{
		userName = name;
		userPass = pass;
		// Server-side details carry over only when the previous account has the same name. A
		// different name leaves them at their defaults.
		if (prev != null && prev.userName == name)
		{
			userNumber = prev.userNumber;
			cryptKey = prev.cryptKey;
			nickname = prev.nickname;
			isStaff = prev.isStaff;
			lobiName = prev.lobiName;
			lobiEncryptedExternalId = prev.lobiEncryptedExternalId;
			lobiEncryptIv = prev.lobiEncryptIv;
		}
		// Where the skip state comes from: a non-negative server count comes first, then the
		// previous same-name account, then a full allowance with no recovery start.
		if (left >= 0)
		{
			skipCount = left;
			this.begSkip = begSkip;
		}
		else if (prev != null && prev.userName == name)
		{
			skipCount = prev.skipCount;
			this.begSkip = prev.begSkip;
		}
		else
		{
			skipCount = LimitSkipCount;
			this.begSkip = null;
		}
	}

	public string UserName { get { return userName; } }
	public string UserPass { get { return userPass; } }
	public uint UserNumber { get { return userNumber; } }
	public string Nickname { get { return nickname; } set { nickname = value; } }
	public bool IsStaff { get { return isStaff; } set { isStaff = value; } }
	public string LobiName { get { return lobiName; } }
	public string LobiEncryptedExternalId { get { return lobiEncryptedExternalId; } }
	public string LobiEncryptIv { get { return lobiEncryptIv; } }

	/// <summary>ログインに使う組</summary>
	public Dictionary<string, string> MakeParam
	{
		get
		{
			var res = new Dictionary<string, string>();
			res["user_name"] = userName;
			res["user_pass"] = userPass;
			return res;
		}
	}

	/// <summary>通信に付けるスキップ回数の状態</summary>
	public Dictionary<string, string> MakeParamHttp(Dictionary<string, string> res)
	{
		// Recovery is applied first so that the count and date sent agree with the current time.
		updateRecover();
		res["skip_count"] = skipCount.ToString();
		if (begSkip != null)
		{
			res["skip_date"] = begSkip;
		}
		return res;
	}

	public bool UpdateCrypt(uint uid, string cryptCode)
	{
		userNumber = uid;
		cryptKey = cryptCode;
		return GameSystem.Instance.FileManager.WriteCryptoObj(WorldData.FileNameAccount, this);
	}

	public void ChangeAccount(string name, string pass)
	{
		userName = name;
		userPass = pass;
	}

	#region スキップ
	/// <summary>サーバーから来たスキップ回数（begTime が null なら今から回復）</summary>
	public void UpdateSkipEnviron(string begTime, int leftCount)
	{
		skipCount = leftCount;
		// Without a server time, the recovery clock starts at the current game time.
		begSkip = (begTime != null) ? begTime : GameSystem.Date2String(GameSystem.Instance.GetNowDateTime);
	}

	public int GetLeftSkipCount
	{
		get
		{
			updateRecover();
			return skipCount;
		}
	}

	/// <summary>次の回復までの秒数（上限なら 0）</summary>
	public int GetLeftSkipSec
	{
		get
		{
			updateRecover();
			// At the cap, or with no start time, nothing is recovering, so the result is 0.
			if (skipCount >= LimitSkipCount || begSkip == null)
			{
				return 0;
			}
			DateTime beg = GameSystem.DateString2Time(begSkip, GameSystem.Instance.GetNowDateTime);
			double left = (beg.AddMinutes(RicoverIntervalMin) - GameSystem.Instance.GetNowDateTime).TotalSeconds;
			// Example: start 10:00 and now 10:20:30.2 give 3600 - 1230.2 = 2369.8 seconds, which
			// is rounded up to 2370.
			return (left > 0) ? (int)Math.Ceiling(left) : 0;
		}
	}

	public bool DecSkipCount(int dec)
	{
		updateRecover();
		// If fewer skips remain than requested, the call fails and changes nothing. A dec of 0
		// always passes this test.
		if (skipCount < dec)
		{
			return false;
		}
		// Only a decrease from the cap starts a new clock. Below the cap the existing start is
		// kept, so partial progress toward the next skip is not lost.
		if (skipCount >= LimitSkipCount)
		{
			// 上限から減ったので、ここから回復が始まる
			begSkip = GameSystem.Date2String(GameSystem.Instance.GetNowDateTime);
		}
		skipCount -= dec;
		new SaveSkipRequest(null, null);
		return true;
	}

	public bool AddSkipCount(int add)
	{
		// Zero or negative additions are refused. An addition can push the count above
		// LimitSkipCount, and updateRecover then does nothing until the count drops below the cap.
		if (add <= 0)
		{
			return false;
		}
		updateRecover();
		skipCount += add;
		new SaveSkipRequest(null, null);
		return true;
	}

	/// <summary>経過時間の分だけ回復させ、起点をずらす</summary>
	private void updateRecover()
	{
		if (begSkip == null || skipCount >= LimitSkipCount)
		{
			return;
		}
		DateTime now = GameSystem.Instance.GetNowDateTime;
		DateTime beg = GameSystem.DateString2Time(begSkip, now);
		// Only whole intervals count: 130 minutes elapsed with a 60-minute interval gives 2.
		int recover = (int)((now - beg).TotalMinutes / RicoverIntervalMin);
		if (recover > 0)
		{
			// Reaching the cap throws away leftover minutes: count 2, start 10:00, now 11:30 gives
			// count 3 and start 11:30. Below the cap the start moves forward by exactly the
			// recovered intervals, keeping the remainder: count 0, start 10:00, now 11:30 gives
			// count 1 and start 11:00.
			if (skipCount + recover >= LimitSkipCount)
			{
				skipCount = LimitSkipCount;
				beg = now;
			}
			else
			{
				skipCount += recover;
				beg = beg.AddMinutes(recover * RicoverIntervalMin);
			}
			begSkip = GameSystem.Date2String(beg);
		}
	}
	#endregion
}
