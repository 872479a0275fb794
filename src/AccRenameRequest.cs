/*
 * Builds the parameter set for an account rename and sends it to rename.php. makeBase starts from
 * WorldData's skip parameters, adds the new name and password, then the stored login key, and
 * passes the result to HttpRequest along with the caller's callbacks.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

#region AccountRemameRequest
public class AccRenameRequest : HttpRequest
{
	static Dictionary<string, string> dicParam;
	
	/// <summary>
	/// アカウント名称変更
	/// </summary>
	public AccRenameRequest(string name, string pass, SuccessDelegate successDelegate, ErrorDelegate errorDelegate ) : 
		base(makeBase( name, pass ), successDelegate, errorDelegate)
	{

	}
	public override string File{ 
		get{ return "rename.php";}
	}
	
	private static Dictionary<string, string> makeBase(string name, string pass)
	{
		Dictionary<string, string> dictRet = WorldData.MakeSkipParam();

		dictRet["new_name"] = name;
		dictRet["new_pass"] = pass;
		
		// login_key is added only when PlayerPrefs holds a non-empty value. Any exception from
		// reading it is swallowed, so the request is still built, just without that key.
		try{
			string keyloc = "login_key";
			string login_key = UnityEngine.PlayerPrefs.GetString(keyloc);
			if( !string.IsNullOrEmpty( login_key ) ){
				dictRet[keyloc] = login_key;
			}
		}catch{
		}

		dictRet = addUniqArg (dictRet);

		return dictRet;
	}
	
	protected override void success()
	{
		base.success();
	}

	protected override void error()
	{
		base.error();
	}
}
#endregion
