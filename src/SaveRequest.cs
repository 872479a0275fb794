using System.Collections.Generic;

/// <summary>
/// Http世界データ保存操作。
/// </summary>
public abstract class SaveRequest : HttpRequest
{
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	/// <param name="arg">Httpリクエストパラメーターの辞書。</param>
	public SaveRequest(Dictionary< string, string > arg)
					: base(arg, null, null)
	{
	}

	/// <summary>
	/// php名
	/// </summary>
	public override string File { get { return "save2.php"; } }

	/// <summary>
	/// Httpリクエストパラメーター辞書の作成
	/// </summary>
	/// <param name="saveData">保存データ</param>
	/// <returns>Httpリクエストパラメーターの辞書</returns>
	protected static Dictionary< string, string > makeParam( string saveData )
	{
		Dictionary< string, string > dictionary = WorldData.MakeSkipParam();
		// The save payload is added to the skip parameters under the "savedata" key.
		dictionary[ "savedata" ] = saveData;

		return dictionary;
	}
}
