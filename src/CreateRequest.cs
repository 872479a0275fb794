/// <summary>
/// アカウント作成。The same exchange as a login, under a name and password the player chose; the
/// server refuses a name already used.
/// </summary>
public class CreateRequest : LoginRequest
{
	public CreateRequest(string name, string pass, SuccessDelegate successDelegate, ErrorDelegate errorDelegate)
		: base(name, pass, successDelegate, errorDelegate)
	{
	}

	public override string File { get { return "create.php"; } }
}
