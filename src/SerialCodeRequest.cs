using System.Collections.Generic;

/// <summary>
/// シリアルコードの送信。The server checks the code (each once per user) and puts its reward in
/// the player's gift box; an unknown or used code is answered with an error.
/// </summary>
public class SerialCodeRequest : HttpRequest
{
	public SerialCodeRequest(string code, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(makeParam(code), successDelegate, errorDelegate)
	{
	}

	public override string File { get { return "serial.php"; } }

	private static Dictionary<string, string> makeParam(string code)
	{
		Dictionary<string, string> param = WorldData.MakeSkipParam();
		param["serial_code"] = code;
		return param;
	}
}
