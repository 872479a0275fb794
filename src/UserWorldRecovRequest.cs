/// <summary>
/// サーバーからの世界データ復旧によるHttpリクエスト。
/// </summary>
public class UserWorldRecovRequest : RecovRequest
{
	public UserWorldRecovRequest(SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
				: base(RecovRequest.makeParam(), successDelegate, errorDelegate)
	{
	}

	protected override void success()
	{
		// If the world cannot be rebuilt from the response, this reports an error instead of
		// success and skips the cleanup below.
		if (GameSystem.Instance.FileManager.RecoverWorldFromServer(this.Response) == false) {
			base.error();
			return;
		}
		
		foreach (string k in  Response.Keys ) {
		}

		// クエスト回収できたという事は、中身は問題ないはずなので、保険のパラメータを削除
		FileSystem.CleanSafeSave();

		base.success();
		
		// 再送禁止
        UserArenaData.CancelPVP();
        // Both calls run only after a successful recovery, following base.success.
        GameSystem.Instance.ResetServerSaveCondition();
	}
	protected override void error()
	{
		base.error();
	}
}
