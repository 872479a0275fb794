/*
 * Sends arena requests to pvp.php, merging the caller's data over the skip parameters. On a
 * failure outside maintenance with non-empty data, it rebuilds the request with the same data and
 * delegates and one fewer retry. Success clears retryArg so no retry follows. Otherwise base error
 * handling runs and IlligalPvP is set.
 */
using System.Collections.Generic;

/// <summary>
/// 闘技場用カスタムHttpRequest。
/// </summary>
public class PvpArenaRequest : HttpRequest
{
	private int retryCount;
	private Dictionary< string, string > retryArg;

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name="successDelegate">通信成功時のデリゲート。</param>
	/// <param name="errorDelegate">通信失敗時のデリゲート。</param>
	/// <param name="retry">リトライ回数。</param>
	public PvpArenaRequest( Dictionary< string, string > data, SuccessDelegate successDelegate = null, ErrorDelegate errorDelegate = null, int retry = 10 )
					: base( makeParam( data ), successDelegate, errorDelegate )
	{
		// retryArg holds the caller's dictionary itself, so later changes by the caller affect a
		// retry.
		this.retryArg = data;
		this.retryCount = retry;
	}

	/// <summary>
	/// php名
	/// </summary>
	public override string File { get { return "pvp.php"; } }

	/// <summary>
	/// Httpリクエストパラメーター辞書の作成
	/// </summary>
	/// <returns>Httpリクエストパラメーターの辞書</returns>
	protected static Dictionary< string, string > makeParam( Dictionary< string, string > data )
	{
		Dictionary< string, string > src = WorldData.MakeSkipParam();
		if ( data != null )
		{
			foreach ( var item in data )
			{
				// The indexer overwrites any skip parameter of the same name, so caller values
				// win.
				src[item.Key] = item.Value;
			}
		}

		return src;
	}

	/// <summary>
	/// 成功時
	/// </summary>
	protected override void success()
	{
		this.retryArg = null;

		base.success();
	}

	/// <summary>
	/// 失敗時
	/// </summary>
	protected override void error()
	{
		// リトライチェック
		// メンテ以外で失敗し、リトライできる場合
		if ( !this.IsMaintenance && this.retryArg != null && retryArg.Count > 0 )
		{
			// With the default of 10, at most nine retries follow the first attempt. A null or
			// empty retryArg never retries.
			--this.retryCount;
			// 残リトライ回数が 0 以下ならエラーをセット
			if ( this.retryCount > 0 )
			{
				// もう一回
				new PvpArenaRequest( this.retryArg, this.successDelegate, this.errorDelegate, this.retryCount );
				return;
			}
		}

		base.error();
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.IlligalPvP;
		setErrorMsg();
	}
}
