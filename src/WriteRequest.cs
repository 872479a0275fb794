/*
 * Base for requests to write.php: each instance adds the GetGemCount value as "zandaka", and
 * makeParam builds arguments from MakeSkipParam, a "target" name and every jDat value
 * JSON-serialized.
 */
using UnityEngine;
using System.Collections.Generic;


public abstract class WriteRequest : HttpRequest
{
	public WriteRequest( Dictionary<string,string> arg ) : base(arg, null, null)
	{
		Param["zandaka"] = ValbenixGem.GetGemCount().ToString();
	}
	public override string File {
		get {
			return "write.php";
		}
	}
	protected static Dictionary<string,string> makeParam( string name, Dictionary<string,object> jDat )
	{
		Dictionary<string,string> targ = WorldData.MakeSkipParam();
		targ["target"] = name;
		if( jDat != null ) {
			foreach( string key in jDat.Keys ){
				targ[key] = MiniJSON.Json.Serialize(jDat[key]);
			}
		}
		return targ;
	}
}
