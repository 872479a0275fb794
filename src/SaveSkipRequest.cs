using System.Collections.Generic;

/// <summary>
/// スキップ回数カスタムHttpRequest。
/// </summary>
public class SaveSkipRequest : HttpRequest
{
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name="successDelegate">通信成功時のデリゲート。</param>
	/// <param name="errorDelegate">通信失敗時のデリゲート。</param>
	public SaveSkipRequest( SuccessDelegate successDelegate, ErrorDelegate errorDelegate ) : base( makeBase(), successDelegate, errorDelegate )
	{
	}

	/// <summary>
	/// php名
	/// </summary>
	public override string File { get { return "skip.php"; } }
	
	private static Dictionary< string, string > makeBase()
	{
		// Sends only the skip parameters, with no extra fields.
		return WorldData.MakeSkipParam();
	}

	/// <summary>
	/// 成功時
	/// </summary>
	protected override void success()
	{
		base.success();
	}

	/// <summary>
	/// 失敗時
	/// </summary>
	protected override void error()
	{
		base.error();
		// No retry here. The failure code is set after base.error() so the skip-save error message
		// is shown.
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.SkipSaveFailed;
		setErrorMsg();
	}
}
