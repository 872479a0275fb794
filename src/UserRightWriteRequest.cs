/*
 * Sends usage-right rows to the server as a write request under the Right table name.
 */
using System.Collections.Generic;

/// <summary>
/// 使用権の書き込み。Rows of UserRight.JsonValue.
/// </summary>
public class UserRightWriteRequest : WriteRequest
{
	public UserRightWriteRequest(Dictionary<string, object> json)
		: base(makeParam(User.GetName(User.Type.Right), json))
	{
	}
}
