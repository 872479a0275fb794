/// <summary>
/// Holds a begin and an end time parsed from strings and reports whether the game's current time
/// lies from the begin up to, but not including, the end.
/// </summary>
public class RealRange
{
	System.DateTime	begDay;
	System.DateTime	endDay;

	public	RealRange( string strDate )
	{
		// If the string has no '-' these defaults stay, and because the default end comes before
		// the default begin, IsEnable is always false.
		begDay = new System.DateTime(2014, 1, 1, 0, 0, 0);
		endDay = new System.DateTime(2001, 1, 1, 0, 0, 0);
		var tmp = strDate.Split( '-' );
		if( tmp.Length >= 2 )
		{
			begDay = str2date( tmp[0] );
			endDay = str2date( tmp[1] );
		}
	}
	public	RealRange( string beg, string end )
	{
		begDay = str2date( beg );
		endDay = str2date( end );
	}
	public bool IsEnable{get{
		var nowtime = GameSystem.Instance.GetNowDateTime;
		if( nowtime >= endDay )
		{	// 終了したので終わり
			return false;
		}

		if( nowtime < begDay )
		{	// シーズン前
			return false;
		}
		return true;
	}}
	private System.DateTime str2date(string str)
	{
		var time = GameSystem.DateString2Time( str, new System.DateTime(2001, 1,1,0,0,0) );
		return time;
	}
}
