/// <summary>
/// セーブデータのバージョン（ws_version に書く日付コード yyyyMMddN）
/// </summary>
public class SaveVersion
{
	/// <summary>今のアプリが書くバージョン</summary>
	private const int currentCode = 201808130;

	/// <summary>5792 形式（SaveManager の連続バイナリ）になったバージョン</summary>
	private const int new5792Code = 201612010;

	/// <summary>
	/// Numeric version code; 0 means the text was missing or unreadable.
	/// </summary>
	private int code;

	public SaveVersion()
	{
		code = currentCode;
	}

	/// <summary>バージョンファイルの文字列から（読めなければ 0）</summary>
	public SaveVersion(string text)
	{
		// Trims whitespace such as a trailing newline before parsing. Null text fails the parse
		// and leaves code at 0.
		if (!int.TryParse((text != null) ? text.Trim() : null, out code))
		{
			code = 0;
		}
	}

	/// <summary>バージョンファイルに書く文字列</summary>
	public string Version { get { return code.ToString(); } }

	/// <summary>このアプリで読めるバージョンか（新しいアプリのセーブは読まない）</summary>
	public bool IsCurrentVersion { get { return 0 < code && code <= currentCode; } }

	/// <summary>
	/// A code of 0 is below the threshold, so an unreadable version counts as the older format.
	/// </summary>
	public bool IsNewSave5792 { get { return new5792Code <= code; } }

	public bool IsVersionBefore201610070 { get { return code < 201610070; } }
}
