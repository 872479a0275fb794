/*
 * Loads the stored mail and creates one server request per kind of user data, then is polled until
 * all requests are done. TestLoading reports Loading, Error or Finished. On retry it rebuilds,
 * from the same maker, any request that could not reach the server.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// ゲームを始める前に、サーバーのユーザーデータ（アイテム・図鑑・武器・スキル）と端末のメールを読む
/// タイトルが毎フレーム TestLoading で様子を見て、終わったら GameStart でエリアへ入る。
/// </summary>
public class LoadUserData
{
	public enum Result
	{
		Loading,
		Error,
		Finished,
	}

	private readonly Func<HttpRequest>[] makers = {
		() => new UserItemRequest(),
		() => new UserDictRequest(),
		() => new UserWeaponRequest(),
		() => new UserSkillRequest(),
	};

	private readonly HttpRequest[] requests;

	public LoadUserData()
	{
		User.LoadMail();
		requests = new HttpRequest[makers.Length];
		for (int i = 0; i < makers.Length; ++i)
		{
			// requests[i] always comes from makers[i], which the retry in TestLoading depends on.
			requests[i] = makers[i]();
		}
	}

	/// <summary>isRetry なら、届かなかった（NotReachable）通信を送り直して待つ</summary>
	public Result TestLoading(bool isRetry)
	{
		Result res = Result.Finished;
		for (int i = 0; i < requests.Length; ++i)
		{
			HttpRequest request = requests[i];
			if (!request.IsFinished)
			{
				res = Result.Loading;
			}
			else if (request.IsError)
			{
				// Any error that is not retried fails the whole load at once, even while other
				// requests are still running.
				if (isRetry && request.IsAbortCondition)
				{
					requests[i] = makers[i]();
					res = Result.Loading;
				}
				else
				{
					return Result.Error;
				}
			}
		}
		return res;
	}

	/// <summary>今いるエリアのシーンへ</summary>
	public void GameStart()
	{
		ValbenixKPI.SendStart(null);
		WorldData.LoadCurrentAreaScene();
	}
}
