using UnityEngine;

//! エリア名列挙の拡張メソッド
public static class AreaNameExt
{
	/// <summary>
	/// unknown is the only value treated as not enabled.
	/// </summary>
	public static bool IsUnknown( this AreaName self ){ return self == AreaName.unknown ? true : false; }
	public static bool IsYomi( this AreaName self ){ return self == AreaName.area_yomi ? true : false; }
	public static bool IsEqual( this AreaName self, AreaName tgt ){ return self == tgt ? true : false; }
	/// <summary>
	/// Always the opposite of IsUnknown.
	/// </summary>
	public static bool IsEnable( this AreaName self ){ return self != AreaName.unknown ? true : false; }
}
