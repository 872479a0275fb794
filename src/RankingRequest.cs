using System.Collections.Generic;

/// <summary>
/// ランキング用カスタムHttpRequest。
/// </summary>
public class RankingRequest : HttpRequest
{
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name="successDelegate">通信成功時のデリゲート。</param>
	/// <param name="errorDelegate">通信失敗時のデリゲート。</param>
	public RankingRequest(uint eID, string optkey, string optval, SuccessDelegate successDelegate = null, ErrorDelegate errorDelegate = null) : base(makeParam(eID, optkey, optval), successDelegate, errorDelegate)
	{
	}

	/// <summary>
	/// php名
	/// </summary>
	public override string File { get { return "rank.php"; } }

	/// <summary>
	/// Httpリクエストパラメーター辞書の作成
	/// </summary>
	/// <returns>Httpリクエストパラメーターの辞書</returns>
	protected static Dictionary< string, string > makeParam(uint eventId, string optkey, string optval)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["event_id"] = eventId.ToString();
		// The option is added only when both key and value are non-empty, so a view sends only the
		// skip parameters and event_id.
		if (string.IsNullOrEmpty(optkey) == false && string.IsNullOrEmpty(optval) == false)
		{
			param[optkey] = optval;
		}
		return param;
	}

	/// <summary>
	/// 成功時
	/// </summary>
	protected override void success()
	{
		// No extra handling. Success and failure go straight to the base delegates.
		base.success();
	}

	/// <summary>
	/// 失敗時
	/// </summary>
	protected override void error()
	{
		base.error();
	}
}
