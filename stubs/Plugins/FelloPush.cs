// Stand-in for the push-notification SDK that GameSystem.GetFelloPush hands out: there is no device to notify,
// so it only keeps the scheduled local notifications.
using System;
using System.Collections.Generic;

public class FelloPush {
	readonly List<KeyValuePair<string, DateTime>> schedules = new List<KeyValuePair<string, DateTime>>();

	public void ScheduleLocalNotification(string message, DateTime when, string tag) {
		CancelLocalNotification(message);
		schedules.Add(new KeyValuePair<string, DateTime>(message, when));
	}

	public void CancelLocalNotification(string message) {
		schedules.RemoveAll(s => s.Key == message);
	}
}
