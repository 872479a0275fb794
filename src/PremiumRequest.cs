/*
 * Posts a premium ticket purchase to premium.php, adding the ticket id and count to the skip
 * parameters. On a failure outside maintenance, it builds a new request with one fewer retry
 * instead of reporting. When retries run out, base error handling runs and PremiumFailed is set.
 */
using System.Collections.Generic;

/// <summary>
/// プレミアム購入用カスタムHttpRequest。
/// </summary>
public class PremiumRequest : HttpRequest
{
	int retryCount;
	uint retryArgWhat;
	int retryArgCount;
	
	static Dictionary<string, string> dicParam;

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public PremiumRequest(uint what, int count, int retry = 10)
					: base(
							makeBase(what, count), 
							null, 
							null)
	{
		retryCount = retry;
		
		retryArgWhat = what;
		retryArgCount = count;
	}

	/// <summary>
	/// php名
	/// </summary>
	public override string File { get { return "premium.php"; } }
	
	private static Dictionary<string, string> makeBase( uint what, int count )
	{
		// makeBase runs as an argument of the base constructor, so it and dicParam are static.
		// Each new request overwrites the shared dictionary.
		dicParam = WorldData.MakeSkipParam();
			
		dicParam[ "premium_ticket" ] = what.ToString();
		dicParam[ "premium_count" ] = count.ToString();
		return dicParam;
	}

	/// <summary>
	/// 成功時
	/// </summary>
	protected override void success()
	{
		// Zeroing the count makes any later error() on this instance skip the retry branch.
		retryArgCount = 0;
			
		base.success();
	}

	/// <summary>
	/// 失敗時
	/// </summary>
	protected override void error()
	{
		// リトライチェック
		        // メンテ以外で失敗し、リトライできる場合
        if (IsMaintenance == false && retryArgCount > 0)
        {
            // 残リトライ回数が 0 以下ならエラーをセット
            if ((--retryCount) > 0)
            {
                // もう一回
                new PremiumRequest(retryArgWhat, retryArgCount, retryCount);
                // With retry 10, the chain builds requests with 10, 9, …, 1 retries. The tenth
                // failure drops the counter to 0 and reports the error.
                return;
            }
        }
        
        		
		base.error();		
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.PremiumFailed;
		setErrorMsg();
	}
}
