/*
 * Sends rename rows to the server as a write request under the Rename table name.
 */
using System.Collections.Generic;

/// <summary>
/// アイテム名変更の書き込み。Rows of UserRename.JsonValue.
/// </summary>
public class UserRenameWriteRequest : WriteRequest
{
	public UserRenameWriteRequest(Dictionary<string, object> json)
		: base(makeParam(User.GetName(User.Type.Rename), json))
	{
	}
}
