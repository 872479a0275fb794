/*
 * Schedules local notifications for the login bonus, caravan completion and one event notice taken
 * from master data. All of them go through addLocalNotification, which skips scheduling on Android
 * SDK 26 and later and otherwise hands message, time and tag to the push object from GameSystem.
 * SetupLocalNotifications adds the event notice only once, until CleanupLocalNotifications clears
 * the flag.
 */
using UnityEngine;



public class NotificateData
{
	private static bool isAlreadySetup = false;

	public static void SetupLocalNotifications()
	{
		if (false == isAlreadySetup) {
			isAlreadySetup = true;

			addEventReport ();
		}
	}

	public static void CleanupLocalNotifications()
	{
		isAlreadySetup = false;
	}

	const int delayMinutes = 1;
	static public void AddNextLoginbonus( bool nextMonth ){
		string eventData = SystemTextExt.GetText( SystemText.NoticeLoginbonus );
		if( !string.IsNullOrEmpty(eventData) )
		{
			var date = System.DateTime.Now;
			// For example, called on day 15 of a 30-day month with nextMonth true, date becomes
			// day 30 and then day 1 of the next month; with nextMonth false it is simply tomorrow.
			// Either way the time is 10:01, converted with ConvertRealDate.
			if( nextMonth )
			{	// 月末にする
				var lastDay = System.DateTime.DaysInMonth( date.Year, date.Month );
				date = new System.DateTime( date.Year, date.Month, lastDay );
			}
			date = date.AddDays( 1 );	// 翌日

			// 当日 10:01 にセット
			var when = new System.DateTime( date.Year, date.Month, date.Day, 10, 1, 0 );
			addLocalNotification( GameSystem.Instance.ConvertRealDate(when), eventData, "login" );
		}
	}

	public static void AddFinishCaravan( int afterMin ){
		string eventData = SystemTextExt.GetText( SystemText.NoticeCaravan );
		if( !string.IsNullOrEmpty(eventData) )
		{
			// Adds one minute beyond afterMin and uses the device clock without ConvertRealDate.
			var when = System.DateTime.Now.AddMinutes( afterMin + 1 );
			addLocalNotification( when, eventData, "caravan" );
		}
	}
	public static void CancelNoticeCaravan()
	{
		var push = GameSystem.GetFelloPush ();
		if (push != null) {
			var caravan = SystemTextExt.GetText(SystemText.NoticeCaravan);
			// Cancels by the caravan message text, so it only matches notifications scheduled with
			// that same text.
			push.CancelLocalNotification (caravan);
		}
	}
	private static uint addEventReport()
	{
		var mlocalNotice = Master.GetNoticeRecord(new MasterLocalNotice.CategoryType[]{ MasterLocalNotice.CategoryType.Notice } );
		if( mlocalNotice != null )
		{
			var viewTm = mlocalNotice.ViewDate;
			var msgContents = mlocalNotice.Message;
			if( !(string.IsNullOrEmpty(viewTm) || string.IsNullOrEmpty(msgContents)) )
			{
				// ViewDate is expected as a date, a space, then H:M:S; only the time part is used,
				// on today's converted date. For example, 09:00:00 read at 10:00 gives tomorrow at
				// 09:00, and read at 08:00 gives today at 09:00.
				var dayClip = viewTm.Split(' ');
				if( dayClip.Length >= 2 )
				{
					var timeClip = dayClip[1].Split(':');
					if( timeClip.Length >= 3 )
					{	// 予約時刻を作成
						var nowTm = GameSystem.Instance.ConvertRealDate(System.DateTime.Now);
						var h = int.Parse(timeClip[0]);
						var m = int.Parse(timeClip[1]);
						var s = int.Parse(timeClip[2]);
						var push = new System.DateTime( nowTm.Year, nowTm.Month, nowTm.Day, h, m, s );
						if( push <= nowTm)
						{	// 過去なら翌日の同じ時刻にする
							push = nowTm.AddDays (1);
							push = new System.DateTime( push.Year, push.Month, push.Day, h, m, s );
						}

						// プッシュ通知開始前＆終了後はプッシュ通知しない
						if (!string.IsNullOrEmpty (mlocalNotice.BegDate) && !string.IsNullOrEmpty (mlocalNotice.EndDate)) {
							string datePush = GameSystem.Date2String (push);
							// Compares the strings lexically: the notice is added only when
							// BegDate <= push time < EndDate, which follows time order only if
							// both dates use the Date2String format. If either date is missing,
							// nothing is scheduled.
							if (0 >= mlocalNotice.BegDate.CompareTo (datePush) 
								&& mlocalNotice.EndDate.CompareTo (datePush) > 0) {
								addLocalNotification (push, msgContents, "event");
								return mlocalNotice.NoticeId;
							}
						}
					}
				}
			}
		}
		// 0 means nothing was scheduled; SetupLocalNotifications ignores the returned id.
		return 0;
	}
	private static void addLocalNotification( System.DateTime when, string msg, string tag )
	{
		// ここで Android のバージョンをチェックして、
		// 8.0 以降は、通知のチャンネルを用意して、通知条項を送らないといかんらしいぃ
		try{
			var os_ver_cls = new AndroidJavaClass("android.os.Build$VERSION");
			int sdk_ver = os_ver_cls.GetStatic<int>("SDK_INT");
			// On SDK 26 or later nothing is scheduled; if the Java lookup throws, the exception is
			// swallowed and scheduling goes ahead.
			if( sdk_ver >= 26 ){
				return;
			}
		}catch{
		}

		var push = GameSystem.GetFelloPush();
		if( push != null ){
			push.ScheduleLocalNotification( msg, when, tag );
		}
	}
}
