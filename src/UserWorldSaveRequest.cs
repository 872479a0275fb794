/// <summary>
/// 世界データ保存によるHttpリクエスト。
/// </summary>
public class UserWorldSaveRequest : SaveRequest
{
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name="world">保存データ。</param>
	public UserWorldSaveRequest(string world) : base(makeParam(world))
	{
	}

	/// <summary>
	/// 成功時
	/// </summary>
	protected override void success()
	{
		foreach( string k in Response.Keys )
		{
		}
		base.success();
	}

	/// <summary>
	/// エラー時
	/// </summary>
	protected override void error()
	{
		base.error();
		// Set after base.error(), so this failure code is the one reported.
		GameSystem.Instance.IsHttpFailed = GameSystem.HttpErrorCode.WorldSaveFailed;
		setErrorMsg();
	}
}
