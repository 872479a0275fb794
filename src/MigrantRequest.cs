/*
 * Builds a migrant.php request from the skip parameters merged with the caller's data. On error,
 * unless under maintenance or without data, it constructs a replacement request with one fewer
 * retry, and once retries run out it reports the error and sets the failure code.
 */
using System;
using System.Collections.Generic;

public class MigrantRequest : HttpRequest
{
	private int retryCount;
	private Dictionary<string, string> retryArg;

	public MigrantRequest(Dictionary<string, string> data, SuccessDelegate successDelegate = null, ErrorDelegate errorDelegate = null, int retry = 10)
		: base(makeParam(data), successDelegate, errorDelegate)
	{
		this.retryArg = data;
		this.retryCount = retry;
	}

	public override string File
	{
		get
		{
			return "migrant.php";
		}
	}

	protected static Dictionary<string, string> makeParam(Dictionary<string, string> data)
	{
		Dictionary<string, string> temp = WorldData.MakeSkipParam();
		if (null != data)
		{
			foreach (KeyValuePair<string, string> v in data)
			{
				// Caller values overwrite skip parameters with the same key.
				temp[v.Key] = v.Value;
			}
		}
		return temp;
	}

	protected override void success()
	{
		this.retryArg = null;
		base.success();
	}

	protected override void error()
	{
		if (false == IsMaintenance && null != this.retryArg && 0 < this.retryArg.Count)
		{
			// The count drops before the test, so retry 10 allows at most ten attempts, and the
			// request built with 1 falls through to the error path.
			if (0 < --this.retryCount)
			{
				new MigrantRequest(this.retryArg, this.successDelegate, this.errorDelegate, this.retryCount);
				return;
			}
		}
		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.IlligalMigrant;
		setErrorMsg();
	}
}
